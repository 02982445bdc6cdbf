using System.Globalization;
using Alrifen.Mobile.Model;
using Android.Gms.Maps.Model;
using DorteTia.Mobile.Droid;

namespace RemoteAngelFleet.Droid.Adapters
{
    /// <summary>
    /// The app's markers: a vehicle icon per state (as the vehicle lists show it) for the vehicles and
    /// the route's EndRoutePinPoint, a coloured pin for its StartRoutePinPoint, its stopovers and
    /// clusters; title and snippet from the pin.
    /// </summary>
    public static class CustomMapRendererAdapter
    {
        public static MarkerOptions CreateMarkerOptions(CustomMapRenderer renderer, MarkerOptions options, DroidAnnotation annotation)
        {
            var pinPoint = annotation.PinPoint;
            if (annotation.Cluster != null)
            {
                return options.SetIcon(BitmapDescriptorFactory.DefaultMarker(BitmapDescriptorFactory.HueAzure))
                    .SetTitle(annotation.Cluster.Annotations.Count.ToString())
                    .SetSnippet(string.Join(", ", annotation.Cluster.Annotations.ConvertAll(a => a.Pin.Label)));
            }
            if (pinPoint is VehiclePinPoint vehicle)
            {
                return options.SetIcon(VehicleIcon(vehicle.State)).SetTitle(vehicle.GetTitle()).SetSnippet(vehicle.GetSnippet());
            }
            if (pinPoint is StartRoutePinPoint start)
            {
                return options.SetIcon(BitmapDescriptorFactory.DefaultMarker(BitmapDescriptorFactory.HueGreen)).SetTitle(Format(start.PositionDate)).SetSnippet(start.Speed + " km/h");
            }
            if (pinPoint is EndRoutePinPoint end)
            {
                return options.SetIcon(VehicleIcon(end.State)).SetTitle(Format(end.PositionDate)).SetSnippet(end.Speed + " km/h");
            }
            if (pinPoint is StopoverPinPoint stop)
            {
                return options.SetIcon(BitmapDescriptorFactory.DefaultMarker(BitmapDescriptorFactory.HueOrange)).SetTitle(stop.Duration).SetSnippet(Format(stop.StartDate) + " - " + Format(stop.EndDate));
            }
            return options;
        }

        /// <summary>
        /// Halt ("V" in the fleet list) is the active icon and Run ("R") the stopped one, as in the lists.
        /// </summary>
        public static BitmapDescriptor VehicleIcon(VehiclePinPointState state)
        {
            switch (state)
            {
                case VehiclePinPointState.Halt:
                    return BitmapDescriptorFactory.FromResource(Resource.Drawable.ic_mezzo_attivo);
                case VehiclePinPointState.Run:
                    return BitmapDescriptorFactory.FromResource(Resource.Drawable.ic_mezzo_fermo);
                case VehiclePinPointState.Stopover:
                    return BitmapDescriptorFactory.FromResource(Resource.Drawable.ic_privacy_list);
                default:
                    return BitmapDescriptorFactory.FromResource(Resource.Drawable.ic_mezzo_no_gps);
            }
        }

        private static string Format(System.DateTime date)
        {
            return date.ToString("g", CultureInfo.CurrentCulture);
        }
    }
}
