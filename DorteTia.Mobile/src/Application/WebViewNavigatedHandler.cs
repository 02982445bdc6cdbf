/*
 * Delegate signature for navigation events that carry cookies and a navigation mode.
 */
namespace DorteTia.Mobile.Application
{
    public delegate void WebViewNavigatedHandler(object sender, CookieNavigatedEventArgs args);
}
