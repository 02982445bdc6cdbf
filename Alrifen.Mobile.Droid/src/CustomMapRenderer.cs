namespace Alrifen.Mobile.Droid
{
    using Xamarin.Forms;

    using Android.Gms.Maps.Model;

    public class CustomMapRenderer : DorteTia.Mobile.Droid.CustomMapRenderer
    {
        public delegate MarkerOptions CreateMarkerOptionsStrategyDelegate(DorteTia.Mobile.Droid.CustomMapRenderer customMapRenderer, MarkerOptions markerOptions, DorteTia.Mobile.Droid.DroidAnnotation annotation);

        public static CreateMarkerOptionsStrategyDelegate CreateMarkerOptionsStrategy;

        /// <summary>
        /// Android uses this constructor when re-creating the wrapper from a native handle; it
        /// defers to the default constructor.
        /// </summary>
        public CustomMapRenderer(System.IntPtr p, Android.Runtime.JniHandleOwnership o) : this()
        {
        }

        public CustomMapRenderer()
        {
        }

        public override MarkerOptions CreateMarkerOptions(DorteTia.Mobile.Droid.DroidAnnotation annotation)
        {
            var markerOptions = base.CreateMarkerOptions(annotation);

            // With no strategy set, the base options are returned unchanged; a set strategy
            // replaces them with whatever it returns.
            return CreateMarkerOptionsStrategy != null ? CreateMarkerOptionsStrategy(this, markerOptions, annotation) : markerOptions;
        }

        /// <summary>
        /// Calling with no argument clears any earlier strategy, since the field is shared by every
        /// renderer.
        /// </summary>
        public static void Initialize(CreateMarkerOptionsStrategyDelegate createMarkerOptionsStrategy = null)
        {
            CreateMarkerOptionsStrategy = createMarkerOptionsStrategy;
        }

        public override PolylineOptions CreatePolylineOptions(DorteTia.Mobile.Model.Shape shape)
        {
            // The color is ARGB, so the 0x7F alpha byte gives roughly half opacity; unchecked is
            // needed because the literal exceeds int.MaxValue.
            var polylineOptions = new PolylineOptions().InvokeColor(unchecked((int)0x7F007777)).InvokeWidth(8f);

            foreach (var point in shape.Points)
            {
                // Point.X is passed as latitude and Point.Y as longitude, so shapes must store
                // coordinates in that order.
                polylineOptions.Add(new LatLng(point.X, point.Y));
            }

            return polylineOptions;
        }
    }
}
