/*
 * Hosts the home screen as an HTML page inside a web view and connects it to app navigation. On
 * initialization it records the UI culture, loads HomePageView.html, routes the page's
 * "menuCommand" strings to BaseNavigationController.NavigateTo, and listens for navigation. Each
 * time the home HTML finishes navigating, it pushes the enabled features and customer type into
 * the page's JavaScript. The language is sent only while the static setButtons flag is true.
 */
using System;
using DorteTia.Mobile.Application;
using DorteTia.Mobile.DataAccess;
using Alrifen.InfoSmartCity.Common.Model.Integration;
using RemoteAngelFleet.Resources;
using RemoteAngelFleet.Services.Business;
using XLabs.Forms.Controls;
using Xamarin.Forms;

namespace RemoteAngelFleet.Views
{
    public class HomePage : WebViewPage
    {
        private static string userLanguage = null;
        /// <summary>
        /// Static, so one flag is shared by every HomePage instance; true means the next home-page
        /// load also sends the language.
        /// </summary>
        private static bool setButtons = true;

        public HomePage() : base()
        {
            this.Title = AppResources.HomeBarTitle;
			// Each new page resets the shared flag, so its first load sends the language.
			setButtons = true;
        }

		protected override void OnInitializeWebViewAsync(ExtendedWebView webView)
		{
			userLanguage = System.Globalization.CultureInfo.CurrentUICulture.ToString();
			WebView.LoadHTMLFromFile("Content/HomePageView.html");
			WebView.RegisterCallback("menuCommand", new Action<String>(MenuCommandCallback));
			WebView.Navigated += WebView_Navigated;
		}

        private void SetMenuEnabledFeatures()
        {
            WebView.CallJsFunction("enableFeatures", App.NavigationController.GetHomePageFeatures());
			// Sends the language once per raised flag; later loads refresh only the features until
			// the flag is raised again.
			if (setButtons == true)
			{
				WebView.CallJsFunction("setLanguage", userLanguage);
				setButtons = false;
			}
        }

		private void SetCustomerType()
		{
			WebView.CallJsFunction("getCustomerType", App.NavigationController.GetCustomerType());
		}

        /// <summary>
        /// Callback event for a certain navigation to another view page
        /// </summary>
        /// <param name="command"></param>
        private void MenuCommandCallback(String command)
        {
            BaseNavigationController.NavigateTo(command);
        }

		private void WebView_Navigated(object sender, CookieNavigatedEventArgs args)
		{
			if (args.Url.EndsWith("HomePageView.html"))
			{
				SetMenuEnabledFeatures();
				SetCustomerType();
			}
		}

		public void ToggleButtonsFlag()
		{
			// Flips rather than sets, so calling it twice leaves the flag unchanged.
			setButtons = !setButtons;
		}
    }
}
