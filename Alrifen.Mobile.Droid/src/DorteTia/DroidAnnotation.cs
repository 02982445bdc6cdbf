using Android.Gms.Maps.Model;
using DorteTia.Mobile.Geo.QuadTree;
using DorteTia.Mobile.Model;

namespace DorteTia.Mobile.Droid
{
    /// <summary>
    /// What the map renderer draws as one marker: a pin of the map, or a cluster of pins.
    /// </summary>
    public class DroidAnnotation
    {
        public DroidAnnotation(PinPoint pinPoint)
        {
            PinPoint = pinPoint;
        }

        public PinPoint PinPoint { get; }

        /// <summary>
        /// Set when the marker stands for several pins; its Annotations list them.
        /// </summary>
        public AnnotationCluster<DroidAnnotation, Point> Cluster => PinPoint as AnnotationCluster<DroidAnnotation, Point>;

        public LatLng Position => new LatLng(PinPoint.Pin.Position.Latitude, PinPoint.Pin.Position.Longitude);

        public string Title => PinPoint.Pin.Label;

        public string Snippet => PinPoint.Pin.Address;
    }
}
