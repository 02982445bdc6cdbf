/*
 * Maps navigation target strings to Xamarin.Forms pages and reacts to app events such as pin
 * clicks, list selections and timer ticks. The constructor loads the navigation commands from an
 * embedded script and filters them by the user's roles for the menu and the home page. It also
 * starts a timer whose ticks come back through OnEvent. OnCommand picks and prepares a page for
 * each target and records the area in CurrentNavigationState. It then shows the page inside
 * NavigationView or makes it the app's main page. OnEvent turns events into further NavigateTo
 * calls, so control often loops back into OnCommand; most pages are cached in static fields that
 * every instance shares.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alrifen.Mobile.Model;

namespace RemoteAngelFleet
{
    public class NavigationController : BaseNavigationController
    {
        /// <summary>
        /// Target keys matched in OnCommand's switch; an unmatched target makes OnCommand throw
        /// NotSupportedException.
        /// </summary>
        public const string ERRORPAGE = "ERRORPAGE";
        public const string CONSUMPTIONINPUT = "CONSUMPTIONINPUT";
        public const string FLEETMANAGEMENT = "FLEETMANAGEMENT";
        public const string VEHICLETRACKING = "VEHICLETRACKING";
        public const string REPORTS = "REPORTS";
        public const string VEHICLESLISTTRACKING = "VEHICLESLISTTRACKING";
        public const string VEHICLESLISTREPORT = "VEHICLESLISTREPORT";
        public const string VEHICLESLISTMAP = "VEHICLESLISTMAP";
        public const string CREDITSPAGE = "CREDITSPAGE";
        public const string HOMEPAGE = "HOMEPAGE";
        public const string SPLASHSCREEN = "SPLASHSCREEN";
        public const string LOGIN = "LOGIN";
        public const string LOGOUT = "LOGOUT";
        /// <summary>
        /// Event name that the timer callback passes to Notify and that OnEvent matches; its value
        /// differs from the constant's name.
        /// </summary>
        public const string TIMEREVENT = "TimerEvent";
        /// <summary>
        /// Event name matched in OnEvent for a list selection; its string value is
        /// "CustomListItemClickedEvent", not the constant's name.
        /// </summary>
        public const string VEHICLESELECTEDEVENT = "CustomListItemClickedEvent";
        public const string VEHICLESLISTENGINELOCK = "VEHICLESLISTENGINELOCK";
        public const string VEHICLESLISTSERVICE = "VEHICLESLISTSERVICE";
        public const string PARKINGPROTECTION = "PARKING_PROTECTION";
        public const string PRIVACY = "PRIVACY";

        /// <summary>
        /// Full, unfiltered command list built once in the constructor; RefreshNavigationMenu and
        /// GetHomePageFeatures each re-filter it by the current roles on every call.
        /// </summary>
        private List<DorteTia.Mobile.Model.UICommand> _navigationCommands;

        /// <summary>
        /// Page caches are created on first use with the ?? pattern and then reused, so a page
        /// keeps its state between visits. _setDevicePage is replaced on every set-device
        /// navigation, and _homePage is cleared on WinPhone logout.
        /// </summary>
        private static RemoteAngelFleet.Views.FleetManagementPage _fleetManagementPage;
        private static RemoteAngelFleet.Views.CreditsPage _creditsPage;
        private static RemoteAngelFleet.Views.VehiclesListPage _vehiclesListPage;
        private static RemoteAngelFleet.Views.SetDevicePage _setDevicePage;
        private static RemoteAngelFleet.Views.ReportPage _reportsPage;
        private static RemoteAngelFleet.Views.ConsumptionInputPage _consumptionInputPage;
        private static RemoteAngelFleet.Views.HomePage _homePage;
        private static RemoteAngelFleet.Views.SplashscreenPage _splashScreenPage;
        private static RemoteAngelFleet.Views.LoginPage _loginPage;
        private static RemoteAngelFleet.Views.ErrorPage _errorPage;

        /// <summary>
        /// Kept in a field for the controller's lifetime; its callback raises TIMEREVENT.
        /// </summary>
        private DorteTia.Mobile.Threading.Timer _timer;
        private static int _commandId;

        /// <summary>
        /// Records the area last shown. Besides being kept up to date, it is read only to decide
        /// doLoseFocus for the vehicle list and set-device pages. The splash screen leaves it
        /// unchanged.
        /// </summary>
        private enum NavigationState
        {
            Unkwown,
            Login,
            MainMenu,
            Fleet,
            FleetDetails,
            VehicleList,
            SetDeviceList,
            Report,
            Consumption,
            Credits,
            Error
        }

        /// <summary>
        /// Determine the state where NavigationController is currently on
        /// </summary>
        static NavigationState CurrentNavigationState { get; set; }

        /// <summary>
        /// Chosen per target in OnCommand and passed to SetDevicePage.SetDeviceMode.
        /// </summary>
        [Flags]
        public enum SetDeviceMode
        {
            EngineLock = 2,
            Service = 1,
            ParkingProtection = 3,
            Privacy = 4
        }

        /// <summary>
        /// Sets the vehicle list's mode in OnCommand. It comes back as e.Parameters[1] of a list
        /// selection, where it decides whether a vehicle opens tracking or reports.
        /// </summary>
        [Flags]
        public enum VehicleMode
        {
            Tracking = 0,
            Report = 1,
            Map = 2,
        }

        /// <summary>
        /// Order matters: the command list comes from calling getMainViewCommands, so the embedded
        /// NavigationController.js resource is evaluated first.
        /// </summary>
        public NavigationController()
        {
            DorteTia.Mobile.ApplicationManager.Evaluate<object>(App.GetResource("RemoteAngelFleet.Resources.Scripts.NavigationController.js"));

            // The localized labels are passed positionally as quoted arguments in this fixed
            // order: locate, vehicle list, report, engine lock, service, parking protection,
            // privacy, home, logout, credits.
            _navigationCommands = DorteTia.Mobile.ApplicationManager.Evaluate<List<DorteTia.Mobile.Model.UICommand>>("getMainViewCommands(\"" + Resources.AppResources.LocalizzaLblNavigation + "\",\"" + Resources.AppResources.VehicleListLblNavigation + "\",\"" + Resources.AppResources.ReportLblNavigation + "\",\"" + Resources.AppResources.EngineLockStr + "\",\"" + Resources.AppResources.ServiceStr + "\",\"" + Resources.AppResources.ParkingProtectionStr + "\",\"" + Resources.AppResources.PrivacyStr + "\",\"" + Resources.AppResources.HomeLblNavigation + "\",\"" + Resources.AppResources.LogoutLblNavigation + "\",\"" + Resources.AppResources.CreditsLblNavigation + "\")");

            // Builds the role-filtered menu and passes true so base.Initialize also sets up the
            // main page.
            RefreshNavigationMenu(true);

            // The callback is posted through BeginInvokeOnMainThread, so Notify, and therefore
            // OnEvent's page access, runs on the UI thread.
            _timer = new DorteTia.Mobile.Threading.Timer(
                (state) =>
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                    {
                        Notify(TIMEREVENT);
                    });
                }, this, 0, 1000, true);
        }

        /// <summary>
        /// Reads the user roles again on each call, so calling it later rebuilds the menu for the
        /// current roles. The same filtered list feeds both base.Initialize and the new
        /// CustomMenuListView.
        /// </summary>
        public void RefreshNavigationMenu(bool setMainPage = false)
        {
            List<Alrifen.InfoSmartCity.Common.Model.Integration.ServiceDictionary> userRoles = Services.Business.RemoteAngel.GetUserRoles();
            List<DorteTia.Mobile.Model.UICommand> commands = new List<DorteTia.Mobile.Model.UICommand>();

            foreach (DorteTia.Mobile.Model.UICommand command in _navigationCommands)
            {
                // A command with no Roles list is shown to every user. Otherwise it is shown once
                // when one of the user's service codes appears in its Roles.
                if (command.Roles == null || userRoles.Any(role => command.Roles.Contains(role.ServiceCode)))
                {
                    commands.Add(command);
                }
            }

            base.Initialize(commands, setMainPage, new Views.CustomMenuListView(commands));
        }

        /// <summary>
        /// Uses the menu's role filter, but a command whose Roles contains "AUTH" is left out even
        /// when the user matches. Example: Roles {"AUTH","X"} with a user holding X appears in the
        /// menu but not on the home page. Commands with null Roles always appear.
        /// </summary>
        public List<Models.Feature> GetHomePageFeatures()
        {
            List<Alrifen.InfoSmartCity.Common.Model.Integration.ServiceDictionary> userRoles = Services.Business.RemoteAngel.GetUserRoles();
            List<Models.Feature> features = new List<Models.Feature>();

            //take all elements from _navigationcommands of NavigationController.js 
            //to build homepage featured button
            foreach (DorteTia.Mobile.Model.UICommand command in _navigationCommands)
            {
                if (command.Roles == null || (userRoles.Any(role => command.Roles.Contains(role.ServiceCode)) && !command.Roles.Contains("AUTH")))
                {
                    // The command key serves as both the first and third argument of the feature.
                    features.Add(new Models.Feature(command.Key, command.HomePageIcon, command.Key));
                }
            }

            return features;
        }

        /// <summary>
        /// Returns the customer type
        /// </summary>
        /// <returns></returns>
        public int GetCustomerType()
        {
            // Prefers the first UserProfile stored locally and only asks the remote service when
            // none is stored. The initial 0 is overwritten in both branches.
            Alrifen.InfoSmartCity.Common.Model.Integration.UserProfile userProfile = new DorteTia.Mobile.DataAccess.DataAccess<Alrifen.InfoSmartCity.Common.Model.Integration.UserProfile>().GetItems().FirstOrDefault();
            int customerType = 0;

            if (userProfile != null)
            {
                customerType = userProfile.CustomerTypeId;
            }
            else
            {
                customerType = RemoteAngelFleet.Services.Business.RemoteAngel.GetUserProfile().CustomerTypeId;
            }

            return customerType;
        }

        /// <summary>
        /// Each case picks a page, sets the state and adjusts three flags. By default the page is
        /// not docked, focus is kept, and the page is shown inside NavigationView.
        /// </summary>
        protected override void OnCommand(object sender, DorteTia.Mobile.Model.NavigateCommandArgs args)
        {
            bool dockWhenOverlapping = false;
            bool doLoseFocus = false;
            bool setAsMainPage = true;
            Xamarin.Forms.Page pageToShow = null;

            switch (args.Target)
            {
                case ERRORPAGE:
                    pageToShow = _errorPage = _errorPage ?? new Views.ErrorPage();
                    CurrentNavigationState = NavigationState.Error;
                    break;
                case CONSUMPTIONINPUT:
                    pageToShow = _consumptionInputPage = _consumptionInputPage ?? new Views.ConsumptionInputPage();
                    CurrentNavigationState = NavigationState.Consumption;
                    break;
                case FLEETMANAGEMENT:
                    dockWhenOverlapping = true;
                    // The same cached fleet page also serves VEHICLETRACKING. This entry clears it
                    // and forces Default mode each time.
                    pageToShow = _fleetManagementPage = _fleetManagementPage ?? new Views.FleetManagementPage(Views.FleetMode.Default);
                    _fleetManagementPage.Clear();
                    CurrentNavigationState = NavigationState.Fleet;
                    _fleetManagementPage.FleetMode = Views.FleetMode.Default;
                    break;
                case VEHICLETRACKING:
                    dockWhenOverlapping = true;
                    pageToShow = _fleetManagementPage = _fleetManagementPage ?? new Views.FleetManagementPage(Views.FleetMode.Default);
                    _fleetManagementPage.Clear();
                    CurrentNavigationState = NavigationState.Fleet;

                    // A map pin arrives as a CustomPinPoint. Any other parameter, such as the
                    // list's VehicleItem, takes the else branch.
                    if (args.Parameters[0] is Alrifen.Mobile.Model.CustomPinPoint)
                    {
                        var pinpoint = args.Parameters.Count() > 0 ? (args.Parameters[0] as Alrifen.Mobile.Model.VehiclePinPoint) : null;

                        // Stationary maps to RealtimeTracking. Any other state, a null pinpoint,
                        // or a pin that is not a VehiclePinPoint maps to HistoryTracking.
                        if (pinpoint?.State == VehiclePinPointState.Stationary)
                        {
                            _fleetManagementPage.FleetMode = Views.FleetMode.RealtimeTracking;
                        }
                        else
                        {
                            _fleetManagementPage.FleetMode = Views.FleetMode.HistoryTracking;
                        }

                        if (pinpoint != null)
                        {
                            _fleetManagementPage.VehicleId = pinpoint.VehicleId;
                            _fleetManagementPage.DoCenterRegion = true;
                            _fleetManagementPage.VehicleState = pinpoint.State;
                        }

                        // NavigateBack reads OriginCaller to decide where back goes; only this map
                        // path refreshes the page here.
                        _fleetManagementPage.OriginCaller = Views.OriginCaller.FleetMap;
                        _fleetManagementPage.Refresh();
                    }
                    else
                    {
                        // On the list path, FleetMode, VehicleId and VehicleState stay as OnEvent
                        // set them before calling NavigateTo.
                        _fleetManagementPage.OriginCaller = Views.OriginCaller.FleetList;
                    }

                    break;
                case CREDITSPAGE:
                    dockWhenOverlapping = true;
                    pageToShow = _creditsPage = _creditsPage ?? new Views.CreditsPage();
                    CurrentNavigationState = NavigationState.Credits;
                    break;
                case VEHICLESLISTTRACKING:
                case VEHICLESLISTREPORT:
                case VEHICLESLISTMAP:
                    dockWhenOverlapping = true;
                    // Focus is dropped only when arriving from the fleet map.
                    doLoseFocus = CurrentNavigationState == NavigationState.Fleet;
                    // One cached list page serves all three targets; only its title and
                    // VehicleMode change.
                    pageToShow = _vehiclesListPage = _vehiclesListPage ?? new Views.VehiclesListPage();
                    CurrentNavigationState = NavigationState.VehicleList;

                    switch (args.Target)
                    {
                        case VEHICLESLISTTRACKING:
                            _vehiclesListPage.Title = Resources.AppResources.VehiclesListBarTitle;
                            _vehiclesListPage.VehicleMode = VehicleMode.Tracking;
                            break;
                        case VEHICLESLISTREPORT:
                            _vehiclesListPage.Title = Resources.AppResources.ReportVehicleListTitleBar;
                            _vehiclesListPage.VehicleMode = VehicleMode.Report;
                            break;
                        case VEHICLESLISTMAP:
                            _vehiclesListPage.Title = Resources.AppResources.VehiclesListStr;
                            _vehiclesListPage.VehicleMode = VehicleMode.Map;
                            break;
                    }
                    break;
                case VEHICLESLISTENGINELOCK:
                case VEHICLESLISTSERVICE:
                case PARKINGPROTECTION:
                case PRIVACY:
                    dockWhenOverlapping = true;
                    // True when moving from one set-device target to another. Each of these
                    // targets builds a fresh SetDevicePage and stores it, so GetDevicePage returns
                    // the latest one.
                    doLoseFocus = CurrentNavigationState == NavigationState.SetDeviceList;
                    CurrentNavigationState = NavigationState.SetDeviceList;
                    switch (args.Target)
                    {
                        case VEHICLESLISTENGINELOCK:
                            pageToShow = _setDevicePage = new Views.SetDevicePage();
                            _setDevicePage.Title = Resources.AppResources.EngLockVehiclesListTitleBar;
                            _setDevicePage.SetDeviceMode=SetDeviceMode.EngineLock;
                            break;
                        case VEHICLESLISTSERVICE:
                            pageToShow = _setDevicePage = new Views.SetDevicePage();
                            _setDevicePage.Title = Resources.AppResources.ServiceVehiclesListTitleBar;
                            _setDevicePage.SetDeviceMode = SetDeviceMode.Service;
                            break;
                        case PARKINGPROTECTION:
                            pageToShow = _setDevicePage = new Views.SetDevicePage();
                            _setDevicePage.Title = Resources.AppResources.ParkingProtectionListBarTitle;
                            _setDevicePage.SetDeviceMode = SetDeviceMode.ParkingProtection;
                            break;
                        case PRIVACY:
                            pageToShow = _setDevicePage = new Views.SetDevicePage();
                            _setDevicePage.Title = Resources.AppResources.PrivacyStr;
                            _setDevicePage.SetDeviceMode = SetDeviceMode.Privacy;
                            break;
                    }
                    break;
                case REPORTS:
                    dockWhenOverlapping = true;
                    pageToShow = _reportsPage = _reportsPage ?? new Views.ReportPage();
                    // Parameters[0] must be a boxed int vehicle id. OnEvent supplies
                    // pinpoint.VehicleId or vehicle.ID.
                    _reportsPage.VehicleId = (int)args.Parameters[0];
                    CurrentNavigationState = NavigationState.Report;
                    break;
                case HOMEPAGE:
                    // On WinPhone with an existing home page, the stack is popped back to it. The
                    // method returns early, so the state and main page are left untouched.
                    if (Xamarin.Forms.Device.RuntimePlatform == "WinPhone" && _homePage != null)
                    {
                        base.NavigationView.PopToPageAsync(_homePage);
                        return;
                    }
                    pageToShow = _homePage = _homePage ?? new Views.HomePage();
                    // Closes the side menu before showing home.
                    base.NavigationView.SetIsPresented(false);
                    CurrentNavigationState = NavigationState.MainMenu;
                    break;
                case SPLASHSCREEN:
                    pageToShow = _splashScreenPage = _splashScreenPage ?? new Views.SplashscreenPage();
                    // setAsMainPage is false, so the splash page alone becomes the app's main
                    // page, replacing NavigationView; the navigation state is not changed.
                    setAsMainPage = false;
                    break;
                case LOGIN:
                    // Like the splash screen, login replaces NavigationView as the main page.
                    pageToShow = _loginPage = _loginPage ?? new Views.LoginPage();
                    CurrentNavigationState = NavigationState.Login;
                    setAsMainPage = false;
                    break;
                case LOGOUT:
                    pageToShow = _loginPage = _loginPage ?? new Views.LoginPage();
                    CurrentNavigationState = NavigationState.Login;
                    // DoLogout runs on the cached login page. It must come before ToggleButtonsFlag,
                    // and _homePage must already exist at this point.
                    _loginPage.DoLogout();
                    // Resets the home page's buttons while the cached instance still exists.
                    _homePage.ToggleButtonsFlag();
                    if (Xamarin.Forms.Device.RuntimePlatform == "WinPhone")
                    {
                        // On WinPhone the next HOMEPAGE then builds a new page instead of taking
                        // the PopToPageAsync shortcut with the old one.
                        _homePage = null;
                    }
                    setAsMainPage = false;
                    // Closes the side menu so it is not open when the navigation view is shown
                    // again.
                    base.NavigationView.IsPresented = false;
                    break;
                default:
                    throw new NotSupportedException(args.Target);
            }

            // When setAsMainPage is true, navigation happens only if the page differs from the
            // current one. NavigationView is made the main page either way, which restores the
            // shell after login or splash.
            if (pageToShow != null)
            {
                if (setAsMainPage)
                {
                    if (pageToShow != base.GetCurrentPage())
                    {
                        base.NavigationView.NavigateAsync(pageToShow, dockWhenOverlapping, doLoseFocus);
                    }

                    DorteTia.Mobile.App.SetMainPage(base.NavigationView);
                }
                else
                {
                    DorteTia.Mobile.App.SetMainPage(pageToShow);
                }
            }
        }

        /// <summary>
        /// Only a FleetManagementPage is handled. Example: from FleetMap in RealtimeTracking, it
        /// switches back to Default, refreshes and returns true; in Default it returns false. From
        /// FleetList it opens the tracking list and returns true. Any other origin opens that list
        /// but returns false.
        /// </summary>
        public static bool NavigateBack(Xamarin.Forms.Page fromPage)
        {
            if (fromPage is Views.FleetManagementPage)
            {
                Views.FleetManagementPage fleetManagementPage = fromPage as Views.FleetManagementPage;

                switch (fleetManagementPage.OriginCaller)
                {
                    case Views.OriginCaller.FleetMap:
                        var fleetMode = fleetManagementPage.FleetMode;
                        if (fleetMode == Views.FleetMode.HistoryTracking || fleetMode == Views.FleetMode.RealtimeTracking)
                        {
                            fleetManagementPage.FleetMode = Views.FleetMode.Default;
                            fleetManagementPage.Refresh();
                            return true;
                        }

                        return false;
                    case Views.OriginCaller.FleetList:
                        NavigateTo(VEHICLESLISTTRACKING);
                        return true;
                    default:
                        NavigateTo(VEHICLESLISTTRACKING);
                        return false;
                }
            }
            return false;
        }

        protected override void OnEvent(object s, DorteTia.Mobile.Model.EventCommandArgs e)
        {
            // The current page is read once and compared with the cached fleet page in each case
            // below.
            Xamarin.Forms.Page currentPage = base.GetCurrentPage();

            switch (e.EventName)
            {
                case "CustomPinClicked":
                    // Pin clicks act only while the fleet page is current.
                    if (currentPage == _fleetManagementPage)
                    {
                        switch (_fleetManagementPage.FleetMode)
                        {
                            case Views.FleetMode.HistoryTracking:
                            case Views.FleetMode.RealtimeTracking:
                                // In a tracking mode, a pin opens reports for its vehicle.
                                Alrifen.Mobile.Model.CustomPinPoint pinpoint = e.Parameters[0] as CustomPinPoint;
                                NavigateTo(REPORTS, pinpoint.VehicleId);
                                break;
                            case Views.FleetMode.Default:
                                // In Default mode, the pin is passed on whole, so VEHICLETRACKING
                                // sees a CustomPinPoint and records FleetMap as the origin.
                                NavigateTo(VEHICLETRACKING, e.Parameters[0]);
                                break;
                        }
                    }
                    break;
                case TIMEREVENT:
                    // Ticks refresh the countdown only in RealtimeTracking on the current fleet
                    // page; otherwise they are ignored.
                    if (currentPage == _fleetManagementPage && _fleetManagementPage.FleetMode == Views.FleetMode.RealtimeTracking)
                    {
                        _fleetManagementPage.RefreshCountdown(true);
                    }
                    break;
                case VEHICLESELECTEDEVENT:
                    // Expects Parameters[0] to be the selected VehicleItem and Parameters[1] to be
                    // the boxed VehicleMode of the list.
                    Views.VehicleItem vehicle = e.Parameters[0] as Views.VehicleItem;
                        
                    switch ((VehicleMode)e.Parameters[1])
                    {
                        case VehicleMode.Tracking:
                        case VehicleMode.Map:
                            // The page is created here if needed, because its fields are set
                            // before NavigateTo reaches OnCommand.
                            currentPage = _fleetManagementPage = _fleetManagementPage ?? new Views.FleetManagementPage(Views.FleetMode.Default);

                            // State "V" is paired with RealtimeTracking and Stationary. Any other
                            // state or a null vehicle gives HistoryTracking and Moving.
                            if (vehicle?.State == "V")
                            {
                                _fleetManagementPage.FleetMode = Views.FleetMode.RealtimeTracking;
                                _fleetManagementPage.VehicleState = VehiclePinPointState.Stationary;
                            }
                            else
                            {
                                _fleetManagementPage.FleetMode = Views.FleetMode.HistoryTracking;
                                _fleetManagementPage.VehicleState = VehiclePinPointState.Moving;
                            }
                            
                            if (vehicle != null)
                            {
                                _fleetManagementPage.VehicleId = vehicle.ID;
                                _fleetManagementPage.DoCenterRegion = true;
                            }
                            // Passes the VehicleItem, so OnCommand's VEHICLETRACKING case takes
                            // its list branch when this is not a CustomPinPoint. That branch keeps
                            // the values set above and records FleetList as the origin.
                            NavigateTo(VEHICLETRACKING, vehicle);
                            break;
                        case VehicleMode.Report:
                            // A report needs a vehicle id, so a null selection does nothing in
                            // Report mode.
                            if (vehicle != null)
                            {
                                NavigateTo(REPORTS, vehicle.ID);
                            }
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns the SetDevicePage that OnCommand built last, or creates and stores one if none
        /// exists yet.
        /// </summary>
        public static RemoteAngelFleet.Views.SetDevicePage GetDevicePage()
        {
            return _setDevicePage = _setDevicePage ?? new Views.SetDevicePage();
        }
    }
}
