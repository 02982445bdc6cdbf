/*
 * Shows an HTML splash screen in the web view, then tries an automatic login with the first
 * locally stored user profile and navigates to the home page or the login page.
 * GetLoginRequestModel builds the request from the local repository, or returns null when there is
 * none. Any login result ends in SetMainPage, whose timer callback performs the navigation.
 */
using DorteTia.Mobile;
using DorteTia.Mobile.DataAccess;
using DorteTia.Mobile.Application;
using DorteTia.Mobile.Threading;
using Alrifen.InfoSmartCity.Common.Model.Integration;
using RemoteAngelFleet.Services.Business;
using System;
using System.Linq;
using Xamarin.Forms;
using XLabs;

namespace RemoteAngelFleet.Views
{
    public class SplashscreenPage : WebViewPage
    {
        private Timer _timer;

        public SplashscreenPage()
        {
        }

        async protected override void OnInitializeWebViewAsync(ExtendedWebView webView)
        {
            WebView.LoadHTMLFromFile("SplashScreenView.html", "Content");            
            // Script in the page can invoke SampleCall through the name "splashTest".
            WebView.RegisterCallback("splashTest", SampleCall);
            WebView.Navigating += WebView_Navigating;
            WebView.Navigated += WebView_Navigated;

            var login = GetLoginRequestModel();
            
            // A null model means no stored profile, so the login page is chosen without contacting
            // the server.
            if (login != null)
            {
                var loginResult = await RemoteAngel.LoginAsync(login);
                                
                // A failed login yields IsAuthenticated false and leads to the login page.
                SetMainPage(loginResult.IsAuthenticated);
            } else
            {                
                SetMainPage(false);
            }                   
        }

        /// <summary>
        /// Only the first profile returned by the repository is used when several exist.
        /// </summary>
        static private LoginRequestModel GetLoginRequestModel()
        {
            var repo = new DataAccess<UserProfile>();

            var user = repo.GetItems().FirstOrDefault();

            if (user != null)
            {
                // Device type and registration id are sent as empty strings.
                return new LoginRequestModel() { Username = user.Username, Password = user.Password, DeviceType = "", RegistrationId = "" };
            }
            return null;
        }

        public void SetMainPage(bool isAuthenticated)
        {
            // Each call replaces the field with a new timer, and navigation happens in its
            // callback rather than directly here.
            _timer = new Timer((state) =>
            {
                // navigate to next page
                BaseNavigationController.NavigateTo(isAuthenticated ? NavigationController.HOMEPAGE : NavigationController.LOGIN);
            }, this, 1000, -1, true);
        }

        private void SampleCall(string result)
        {
            DisplayAlert("Chiamata da JS", "callback called with param : " + result, "OK");
        }

        private void WebView_Navigating(object sender, EventArgs<Uri> args)
        {

        }

        /// <summary>
        /// Only the cookie count is read.
        /// </summary>
        private void WebView_Navigated(object sender, CookieNavigatedEventArgs args)
        {
            var x = args.Cookies.Count;
        }
    }
}
