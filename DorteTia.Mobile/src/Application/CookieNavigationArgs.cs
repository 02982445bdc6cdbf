/*
 * Lists the cookie navigation modes and the base event data that holds a URL.
 */
using System;

namespace DorteTia.Mobile.Application
{
    public enum CookieNavigationMode
    {
        Back,
        Forward,
        New,
        Refresh,
        Reset
    }

    public class CookieNavigationEventArgs : EventArgs
    {
        public string Url { get; set; }
    }
}
