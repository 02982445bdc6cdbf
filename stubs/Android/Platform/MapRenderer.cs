// Stand-in for Xamarin.Forms.Maps.Android (FormsMaps.Init and the MapRenderer base): the map view with
// its GoogleMap; map type, MoveToRegion and the camera's visible region follow the Map element.
// Also stands in for XLabs.Platform (its AndroidDevice).
using System.ComponentModel;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Xamarin.Forms.Platform.Android;

namespace Xamarin
{
    public static class FormsMaps
    {
        /// <summary>
        /// Init does nothing in this stub, whereas the real one initializes the Google Maps library
        /// before any map is used.
        /// </summary>
        public static void Init(global::Android.App.Activity activity, global::Android.OS.Bundle bundle) { }
    }
}

namespace Xamarin.Forms.Maps.Android
{
    public class MapRenderer : ViewRenderer<Map, MapView>, GoogleMap.IOnMapReadyCallback
    {
        const string MoveMessageName = "MapMoveToRegion";

        public MapRenderer() { }

        public MapRenderer(Context context) : base(context) { }

        protected GoogleMap NativeMap { get; private set; }

        protected Map Map => Element;

        protected override void OnElementChanged(ElementChangedEventArgs<Map> e)
        {
            base.OnElementChanged(e);
            if (e.OldElement != null)
                MessagingCenter.Unsubscribe<Map, MapSpan>(this, MoveMessageName);
            if (e.NewElement == null)
                return;
            if (Control == null)
            {
                SetNativeControl(new MapView(Context));
                Control.GetMapAsync(this);
            }
            MessagingCenter.Subscribe<Map, MapSpan>(this, MoveMessageName, (map, span) => MoveToRegion(span), e.NewElement);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                MessagingCenter.Unsubscribe<Map, MapSpan>(this, MoveMessageName);
            base.Dispose(disposing);
        }

        void GoogleMap.IOnMapReadyCallback.OnMapReady(GoogleMap map)
        {
            NativeMap = map;
            OnMapReady(map);
        }

        protected virtual void OnMapReady(GoogleMap map)
        {
            map.CameraIdle += (s, e) => UpdateVisibleRegion();
            UpdateMapType();
            if (Element.LastMoveToRegion != null)
                MoveToRegion(Element.LastMoveToRegion);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Map.MapTypeProperty.PropertyName)
                UpdateMapType();
        }

        void UpdateMapType()
        {
            if (NativeMap != null)
                NativeMap.MapType = Element.MapType == MapType.Hybrid ? GoogleMap.MapTypeHybrid : Element.MapType == MapType.Satellite ? GoogleMap.MapTypeSatellite : GoogleMap.MapTypeNormal;
        }

        void MoveToRegion(MapSpan span)
        {
            if (NativeMap == null)
                return;
            var southwest = new LatLng(span.Center.Latitude - span.LatitudeDegrees / 2, span.Center.Longitude - span.LongitudeDegrees / 2);
            var northeast = new LatLng(span.Center.Latitude + span.LatitudeDegrees / 2, span.Center.Longitude + span.LongitudeDegrees / 2);
            NativeMap.MoveCamera(CameraUpdateFactory.NewLatLngBounds(new LatLngBounds(southwest, northeast), 0));
        }

        void UpdateVisibleRegion()
        {
            var bounds = NativeMap.Projection.VisibleRegion.LatLngBounds;
            var center = bounds.Center;
            Element?.SetVisibleRegion(new MapSpan(new Position(center.Latitude, center.Longitude),
                bounds.Northeast.Latitude - bounds.Southwest.Latitude, bounds.Northeast.Longitude - bounds.Southwest.Longitude));
        }
    }
}

namespace XLabs.Platform.Device
{
    /// <summary>Stand-in for XLabs.Platform's Android device.</summary>
    public class AndroidDevice : IDevice
    {
        public static IDevice CurrentDevice { get; } = new AndroidDevice();
    }
}
