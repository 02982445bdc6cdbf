namespace RemoteAngelFleet
{
    using System;
    using System.Reflection;

    using DorteTia.Mobile.DataAccess;
    using DorteTia.Mobile.Threading;

    using Alrifen.InfoSmartCity.Common.Model.Integration;
    using RemoteAngelFleet.Services.Business;

    using Xamarin.Forms;
    using System.Linq;

    using Alrifen.Mobile;
    using Resources;
    using DorteTia.Mobile;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Loading point of remote monitoring
    /// </summary>
    /// <seealso cref="Alrifen.Mobile.App" />
    public class App : Alrifen.Mobile.App
    {
        private static NavigationController _navigationController;

        /// <value>Gets the main view of the application.</value>
        public static Layout<View> MainView
        {
            get;
            private set;
        }

        /// <summary>Initializes a new instance of the <see cref="App" /> class.</summary>
        public App()
        {
            // On "WinPhone" the resource culture is not taken from ILocalize and keeps its current
            // value.
            if (Device.RuntimePlatform != "WinPhone")
            {
                AppResources.Culture = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();
            }
                // This runs on every platform, whatever the culture check above decides.
                DefaultApplicationAssembly = GetType().GetTypeInfo().Assembly;
        }

        /// <value>Gets the navigation controller of the application.</value>
        public static NavigationController NavigationController
        {
            get
            {
                return _navigationController;
            }
        }

        /// <summary>Gets the resource.</summary>
        /// <param name="path">The path.</param>
        /// <returns>The contents of the resource.</returns>
        public static string GetResource(string path)
        {
            return GetResourceFromStream(typeof(App).GetTypeInfo().Assembly.GetManifestResourceStream(path));
        }

        /// <summary>When overridden, allows application developers to customize behavior immediately prior to the application becoming visible to the user.</summary>
        protected override void OnStart()
        {
            // The old controller is unregistered before it is replaced, so only one controller
            // stays registered after a restart.
            if (_navigationController != null)
            {
                _navigationController.Unregister();
                _navigationController = null;
            }

            _navigationController = new NavigationController();

            Startup();
        }

        /// <summary>When overridden, allows application developers to customize behavior as the application goes to sleep.</summary>
        protected override void OnSleep()
        {
        }

        /// <summary>When overridden, allows application developers to customize behavior immediately after the application returns from being asleep.</summary>
        protected override void OnResume()
        {
            // A controller and a new Startup are created only when none exists. A normal resume
            // keeps the current page.
            if (_navigationController == null)
            {
                _navigationController = new NavigationController();                
                Startup();
            }
        }

        /// <summary>Setup the login with first open of application.</summary>
        private async void Startup()
        {            
            // The login page is the default. It is replaced only when a stored profile exists and
            // the returned profile is authenticated.
            string mainPage = NavigationController.LOGIN;
            var currentUser = GetLoginRequestModel();
            if (currentUser != null)
            {
                var profile = await RemoteAngel.LoginAsync(currentUser);
                if (profile != null) 
                {
                    mainPage = profile.IsAuthenticated ? NavigationController.HOMEPAGE : NavigationController.LOGIN;
                    // The menu is refreshed whenever a profile comes back, even an unauthenticated
                    // one.
                    NavigationController.RefreshNavigationMenu(false);
                }
            }
            SetMainPage(mainPage);
        }

        private static LoginRequestModel GetLoginRequestModel()
        {
            // Only the first stored profile is used. With no profile this returns null, and
            // Startup skips the login call.
            var profile = new DataAccess<UserProfile>().GetItems().FirstOrDefault();
            
            if (profile != null)
            {
                return new LoginRequestModel
                {
                    Username = profile.Username,
                    Password = profile.Password,
                    DeviceType = "",
                    RegistrationId = ""
                };
            }

            return null;
        }

        private void SetMainPage(string mainPage)
        {
            // The page change goes through a Timer instead of happening inline.
            new Timer(delegate { BaseNavigationController.NavigateTo(mainPage); }, this, 1000, -1, true);
        }
    }
}
