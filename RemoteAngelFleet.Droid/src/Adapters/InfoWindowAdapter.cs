/*
 * Initialize stores one shared instance in the renderer's static InfoWindowAdapter property, and
 * GetInfoContents then builds new views on every call.
 */
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Views;
using Android.Widget;

namespace RemoteAngelFleet.Droid.Adapters
{
    /// <summary>
    /// The info window of a marker: its title over its snippet, inside the map's default frame.
    /// </summary>
    public class InfoWindowAdapter : Java.Lang.Object, GoogleMap.IInfoWindowAdapter
    {
        public static void Initialize()
        {
            DorteTia.Mobile.Droid.CustomMapRenderer.InfoWindowAdapter = new InfoWindowAdapter();
        }

        public View GetInfoContents(Marker marker)
        {
            var context = Xamarin.Forms.Forms.Context;
            var layout = new LinearLayout(context) { Orientation = Orientation.Vertical };
            // A null title or snippet leaves that line empty.
            layout.AddView(new TextView(context) { Text = marker.Title });
            layout.AddView(new TextView(context) { Text = marker.Snippet });
            return layout;
        }

        /// <summary>
        /// Google Maps puts the GetInfoContents view inside its default frame only when this
        /// returns null.
        /// </summary>
        public View GetInfoWindow(Marker marker)
        {
            return null;
        }
    }
}
