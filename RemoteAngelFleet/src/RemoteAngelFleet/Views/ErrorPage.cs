/*
 * A web view page titled with the app title that loads the splash-screen HTML and shows the
 * connection error alert each time it appears.
 */
using DorteTia.Mobile.Application;
using RemoteAngelFleet.Resources;
using Xamarin.Forms;

namespace RemoteAngelFleet.Views
{
    public class ErrorPage : WebViewPage
    {
        public ErrorPage()
        {
            this.Title = AppResources.AppTitle;
        }

        protected override void OnInitializeWebViewAsync(ExtendedWebView webView)
        {
            this.WebView.LoadHTMLFromFile("SplashScreenView.html", "Content");
        }

        protected override void OnAppearing()
        {
            // The alert is not awaited, so base.OnAppearing runs while the dialog is still open.
            Views.AlertHelper.ConnectionErrorAlert(this);
            base.OnAppearing();
        }
    }
}
