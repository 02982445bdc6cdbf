/*
 * Event data that adds a cookie collection and navigation mode to a URL.
 */
using System.Net;

namespace DorteTia.Mobile.Application
{
    public class CookieNavigatedEventArgs : CookieNavigationEventArgs
    {
        public  CookieCollection Cookies { get; set; }
        public CookieNavigationMode NavigationMode { get; set; }

    }
}
