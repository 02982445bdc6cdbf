/*
 * Drives the Android app end to end through the Phone helpers, which wait on the main thread for
 * screens, alerts and page scripts. The tests run in name order and share one running app, so each
 * relies on the state the previous tests left. A04 logs in without remembering and A05 logs out.
 * A06 stores a profile, which A09's splash sign-in uses. All UI and storage reads go through
 * MainThread.Invoke.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Alrifen.InfoSmartCity.Common.Model.Integration;
using Android.OS;
using DorteTia.Mobile.DataAccess;
using DorteTia.Mobile.Model;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static RemoteAngelFleet.Droid.Tests.Phone;

namespace RemoteAngelFleet.Droid.Tests
{
    /// <summary>
    /// The app's jobs through the real start (launcher -> MainActivity -> App.OnStart), in the order
    /// a user meets them; the names give the order, since the app's state carries over.
    /// </summary>
    public partial class AppTests
    {
        public AppTests()
        {
            Start();
        }

        /// <summary>
        /// The alert count is taken before the action, so the alert at that index is the first one
        /// raised by it.
        /// </summary>
        static AlertArguments NextAlert(int before, string what)
        {
            WaitFor(() => Platform.Alerts.Count > before, what);
            return Platform.Alerts[before];
        }

        static void Login(string user, string password, bool remember)
        {
            var browser = Browser("Content/LoginView.html");
            // Doubled braces produce literal JSON braces, and the flag is written as lowercase
            // true or false as JSON requires.
            PageCalls(browser, "login", $"{{\"Username\":\"{user}\",\"Password\":\"{password}\",\"RememberMe\":{(remember ? "true" : "false")}}}");
        }

        static List<UICommand> Menu(out ListView list)
        {
            // Single requires exactly one menu list in the main page's tree.
            var menu = list = Find<Views.CustomMenuListView>(Xamarin.Forms.Application.Current.MainPage).Single();
            return MainThread.Invoke(() => ((IEnumerable<UICommand>)menu.ItemsSource).ToList());
        }

        static void TapMenu(string key)
        {
            var commands = Menu(out var list);
            // The tap goes to the row at the entry's index in the menu's current items.
            MainThread.Invoke(() => list.NotifyRowTapped(commands.FindIndex(c => c.Key == key), null));
        }

        static List<UserProfile> StoredProfiles() => MainThread.Invoke(() => new DataAccess<UserProfile>().GetItems().ToList());

        [Fact]
        public void A01_StartWithoutProfileShowsLoginTranslated()
        {
            WaitForScreen<Views.LoginPage>();
            var browser = Browser("Content/LoginView.html");
            // The login page is translated with the current UI culture name, for example
            // translate("en-US");.
            Assert.Equal("translate(\"" + CultureInfo.CurrentUICulture + "\");", Script(browser, "translate"));
            // HOME is a fresh temp folder, so no profile is stored yet.
            Assert.Empty(StoredProfiles());
        }

        [Fact]
        public void A02_WrongCredentialsAlertAndClearTheForm()
        {
            int before = Platform.Alerts.Count;
            Login("demo", "wrong", true);
            Assert.Equal(Resources.AppResources.WrongLoginAlert, NextAlert(before, "failed login alert").Title);
            // A failed login also runs the page's clearLogin script.
            Assert.NotNull(Script(Browser("Content/LoginView.html"), "clearLogin"));
            Assert.IsType<Views.LoginPage>(Screen);
        }

        [Fact]
        public void A03_OfflineLoginAlertsConnectionError()
        {
            var online = CrossConnectivity.Current;
            // A stub that reports no connection replaces the shared connectivity instance. The
            // finally block restores it so later tests are online.
            CrossConnectivity.Current = new Offline();
            try
            {
                int before = Platform.Alerts.Count;
                Login("demo", "demo", true);
                Assert.Equal(Resources.AppResources.ComunicationErrorTitle, NextAlert(before, "connection alert").Title);
                Assert.IsType<Views.LoginPage>(Screen);
            }
            finally
            {
                CrossConnectivity.Current = online;
            }
        }

        class Offline : IConnectivity
        {
            public bool IsConnected => false;
        }

        [Fact]
        public void A04_BasicUserSeesOnlyHerFeatures()
        {
            Login("basic", "basic", false);
            WaitForScreen<Views.HomePage>();
            var browser = Browser("Content/HomePageView.html");
            WaitFor(() => Script(browser, "getCustomerType") != null, "getCustomerType");
            // The basic account is reported to the page as customer type 2.
            Assert.Equal("getCustomerType(2);", Script(browser, "getCustomerType"));
            var features = Script(browser, "enableFeatures");
            Assert.Contains("FLEETMANAGEMENT", features);
            Assert.Contains("VEHICLESLISTREPORT", features);
            Assert.DoesNotContain("VEHICLESLISTENGINELOCK", features);
            Assert.DoesNotContain("HOMEPAGE", features);
            var menu = Menu(out _).Select(c => c.Key).ToList();
            Assert.Contains("FLEETMANAGEMENT", menu);
            Assert.DoesNotContain("PRIVACY", menu);
            // RememberMe was false, so the login stores no profile.
            Assert.Empty(StoredProfiles());
        }

        [Fact]
        public void A05_LogoutShowsLogin()
        {
            TapMenu("LOGOUT");
            WaitForScreen<Views.LoginPage>();
            // Logout leaves the profile store empty.
            Assert.Empty(StoredProfiles());
        }

        [Fact]
        public void A06_RememberedLoginStoresProfileAndShowsEveryFeature()
        {
            Login("demo", "demo", true);
            WaitForScreen<Views.HomePage>();
            // Remembering stores exactly one profile for the user.
            var profile = Assert.Single(StoredProfiles());
            Assert.Equal("demo", profile.Username);
            var browser = Browser("Content/HomePageView.html");
            // The wait lasts until PRIVACY appears, because the feature list is read repeatedly
            // and may change after the page first loads.
            WaitFor(() => Script(browser, "enableFeatures")?.Contains("PRIVACY") == true, "demo's features");
            Assert.Contains("VEHICLESLISTENGINELOCK", Script(browser, "enableFeatures"));
            // Any script run on the page, not just the latest, may contain the setLanguage call.
            Assert.Contains("setLanguage(", string.Join("", MainThread.Invoke(() => browser.Scripts.ToList())));
            Assert.Contains("PARKING_PROTECTION", Menu(out _).Select(c => c.Key));
        }

        [Fact]
        public void A07_MenuEntryAndHomeButtonNavigate()
        {
            TapMenu("CREDITSPAGE");
            var credits = WaitForScreen<Views.CreditsPage>();
            WaitFor(() => Script(Browser("Content/CreditViewPage.html"), "translate") != null, "credits translated");
            TapMenu("HOMEPAGE");
            WaitForScreen<Views.HomePage>();
            // The home page's menuCommand call navigates the same way a menu tap does, here to the
            // vehicles list in Report mode.
            PageCalls(Browser("Content/HomePageView.html"), "menuCommand", "\"VEHICLESLISTREPORT\"");
            var list = WaitForScreen<Views.VehiclesListPage>();
            Assert.Equal(NavigationController.VehicleMode.Report, list.VehicleMode);
        }

        [Theory]
        [InlineData("ERRORPAGE", typeof(Views.ErrorPage))]
        [InlineData("CONSUMPTIONINPUT", typeof(Views.ConsumptionInputPage))]
        [InlineData("VEHICLESLISTMAP", typeof(Views.VehiclesListPage))]
        public void A08_EachTargetShowsItsPage(string target, Type page)
        {
            int before = Platform.Alerts.Count;
            // Navigation runs on the main thread, as the app's own calls do.
            MainThread.Invoke(() => BaseNavigationController.NavigateTo(target));
            WaitFor(() => page.IsInstanceOfType(Screen), target);
            if (target == "ERRORPAGE")
            {
                // The error page raises the communication error alert and shows the splash page in
                // its browser.
                Assert.Equal(Resources.AppResources.ComunicationErrorTitle, NextAlert(before, "error page alert").Title);
                Browser("Content/SplashScreenView.html");
            }
        }

        [Fact]
        public void A09_SplashSignsInWithTheStoredProfileThenShowsHome()
        {
            // The token is saved before navigating. Signing in again from the stored profile saved
            // in A06 must give a different token.
            var token = Services.Business.RemoteAngel.UserProfile.Token;
            MainThread.Invoke(() => BaseNavigationController.NavigateTo("SPLASHSCREEN"));
            WaitForScreen<Views.SplashscreenPage>();
            Browser("Content/SplashScreenView.html");
            WaitForScreen<Views.HomePage>();
            Assert.Equal("demo", Services.Business.RemoteAngel.UserProfile.Username);
            Assert.NotEqual(token, Services.Business.RemoteAngel.UserProfile.Token);
        }

        [Fact]
        public void A10_HomePageOpensTheDeviceBrowserAndShowsItsBusyIndicator()
        {
            var page = WaitForScreen<Views.HomePage>();
            var browser = Browser("Content/HomePageView.html");
            // The URL is passed as a JSON string and is expected as the last entry in
            // Platform.OpenedUris.
            PageCalls(browser, "openDeviceBrowser", "\"https://example.org/fleet?id=7\"");
            Assert.Equal(new Uri("https://example.org/fleet?id=7"), Platform.OpenedUris.Last());
            var indicator = Find<ActivityIndicator>(page).Single();
            PageCalls(browser, "showBusyIndicator", "null");
            // Showing the busy state makes the indicator visible and running, marks the page busy
            // and disables its content.
            Assert.True(MainThread.Invoke(() => indicator.IsVisible && indicator.IsRunning && page.IsBusy && !page.Content.IsEnabled));
            PageCalls(browser, "hideBusyIndicator", "null");
            // Hiding undoes all four, so no part of the busy state is left on.
            Assert.False(MainThread.Invoke(() => indicator.IsVisible || indicator.IsRunning || page.IsBusy || !page.Content.IsEnabled));
        }
    }
}
