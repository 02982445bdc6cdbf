/*
 * Credits page that shows a bundled HTML file in the inherited web view and, once that file has
 * finished loading, asks the page's script to translate its text into the device's UI culture.
 */
using System;
using System.Globalization;
using RemoteAngelFleet.Resources;

using DorteTia.Mobile.Application;

using Xamarin.Forms;

namespace RemoteAngelFleet.Views
{
    public class CreditsPage : WebViewPage
    {
        private static string userLanguage;


        public CreditsPage() : base()
        {
            this.Title = AppResources.CreditsBarTitle;
        }

         protected override void OnInitializeWebViewAsync(ExtendedWebView webView)
        {
            WebView.LoadHTMLFromFile("CreditViewPage.html", "Content");
            userLanguage = CultureInfo.CurrentUICulture.ToString();
            WebView.Navigated += WebView_Navigated;
        }

        void WebView_Navigated(object sender, CookieNavigatedEventArgs args)
        {
            // Only the credits file itself triggers translation, so navigating elsewhere, such as
            // following a link inside it, does not call the script.
            if (args.Url.EndsWith("CreditViewPage.html"))
            {
                SetLanguage();
            }
        }

        private void SetLanguage()
        {
            // Passes the culture name, for example "de-DE", to the page's JavaScript translate
            // function.
            WebView.CallJsFunction("translate", userLanguage);
        }
    }
}
