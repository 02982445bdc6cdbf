using System.Collections.Generic;
using DorteTia.Mobile;
using DorteTia.Mobile.Model;
using DorteTia.Mobile.Views;
using Xamarin.Forms;

namespace RemoteAngelFleet
{
    /// <summary>
    /// Receives the navigation commands and events dispatched through ApplicationManager and keeps
    /// the navigation menu view the pages are shown in.
    /// </summary>
    public abstract class BaseNavigationController
    {
        protected NavigationMenuView NavigationView { get; private set; }

        protected BaseNavigationController()
        {
            ApplicationManager.Subscribe<NavigateCommandArgs>(OnCommand);
            ApplicationManager.Subscribe<EventCommandArgs>(OnEvent);
        }

        protected abstract void OnCommand(object sender, NavigateCommandArgs args);

        protected abstract void OnEvent(object sender, EventCommandArgs args);

        public void Unregister()
        {
            ApplicationManager.Unsubscribe<NavigateCommandArgs>(OnCommand);
            ApplicationManager.Unsubscribe<EventCommandArgs>(OnEvent);
        }

        public static void NavigateTo(string target, params object[] parameters)
        {
            Dispatch(new NavigateCommandArgs(target, parameters));
        }

        public static void Notify(string eventName, params object[] parameters)
        {
            Dispatch(new EventCommandArgs(eventName, parameters));
        }

        /// <summary>
        /// Pages are touched on the main thread only, so a dispatch from another thread is posted
        /// there.
        /// </summary>
        private static void Dispatch<T>(T args) where T : CommandArgs
        {
            if (Device.IsInvokeRequired)
            {
                Device.BeginInvokeOnMainThread(() => ApplicationManager.DispatchCommand(App.ApplicationManager, args));
            }
            else
            {
                ApplicationManager.DispatchCommand(App.ApplicationManager, args);
            }
        }

        public void Initialize(List<UICommand> commands, bool setMainPage, ListView listView)
        {
            NavigationView = new NavigationMenuView(new ContentPage(), commands, listView);
            if (setMainPage)
            {
                App.SetMainPage(NavigationView);
            }
        }

        /// <summary>
        /// The page on screen: the main page, or the top of the navigation view's stack.
        /// </summary>
        protected Page GetCurrentPage()
        {
            var mainPage = Xamarin.Forms.Application.Current.MainPage;
            return mainPage == NavigationView ? ((NavigationPage)NavigationView.Detail).CurrentPage : mainPage;
        }
    }
}
