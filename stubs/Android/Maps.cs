// Stand-in for Google Maps for Android (Android.Gms.Maps, Android.Gms.Maps.Model): the map holds the
// markers, polylines, camera and map type it is given, and takes the user's taps on markers and map.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;

namespace Android.Gms.Maps.Model
{
    public sealed class LatLng : Java.Lang.Object
    {
        /// <summary>
        /// Latitude and longitude are stored as given. Android's LatLng clamps latitude to -90..90
        /// and wraps longitude into -180..180, so (95, 190) stays (95, 190) here but becomes (90,
        /// -170) there.
        /// </summary>
        public LatLng(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public sealed class LatLngBounds : Java.Lang.Object
    {
        /// <summary>
        /// The corners are not checked here. Android throws IllegalArgumentException when the
        /// northeast latitude is below the southwest latitude.
        /// </summary>
        public LatLngBounds(LatLng southwest, LatLng northeast) { Southwest = southwest; Northeast = northeast; }

        public LatLng Southwest { get; }
        public LatLng Northeast { get; }
        /// <summary>
        /// The centre is a plain average, so bounds that cross the 180th meridian get the wrong
        /// one. For example, southwest longitude 170 and northeast longitude -170 give 0 here,
        /// while Android's centre allows for the crossing.
        /// </summary>
        public LatLng Center => new LatLng((Southwest.Latitude + Northeast.Latitude) / 2, (Southwest.Longitude + Northeast.Longitude) / 2);
    }

    public sealed class BitmapDescriptor : Java.Lang.Object
    {
        internal BitmapDescriptor(int resourceId, float hue) { ResourceId = resourceId; Hue = hue; }

        public int ResourceId { get; }
        public float Hue { get; }
    }

    public static class BitmapDescriptorFactory
    {
        public const float HueOrange = 30, HueGreen = 120, HueAzure = 210;

        public static BitmapDescriptor FromResource(int resourceId) => new BitmapDescriptor(resourceId, -1);

        public static BitmapDescriptor DefaultMarker(float hue) => new BitmapDescriptor(0, hue);
    }

    public sealed class MarkerOptions : Java.Lang.Object
    {
        public LatLng Position { get; private set; }
        public string Title { get; private set; }
        public string Snippet { get; private set; }
        public BitmapDescriptor Icon { get; private set; }

        public MarkerOptions SetPosition(LatLng position) { Position = position; return this; }
        public MarkerOptions SetTitle(string title) { Title = title; return this; }
        public MarkerOptions SetSnippet(string snippet) { Snippet = snippet; return this; }
        public MarkerOptions SetIcon(BitmapDescriptor icon) { Icon = icon; return this; }
    }

    public sealed class Marker : Java.Lang.Object
    {
        internal GoogleMap Map;

        internal Marker(string id, MarkerOptions options)
        {
            Id = id;
            Position = options.Position;
            Title = options.Title;
            Snippet = options.Snippet;
            Icon = options.Icon;
        }

        public string Id { get; }
        public LatLng Position { get; }
        public string Title { get; set; }
        public string Snippet { get; set; }
        public BitmapDescriptor Icon { get; }
        public bool IsInfoWindowShown => Map?.InfoWindowMarker == this;

        /// <summary>The info window from the map's adapter (contents inside the default frame) or the default one.</summary>
        public void ShowInfoWindow()
        {
            if (Map == null)
                return;
            Map.InfoWindowMarker = this;
            Map.InfoWindow = Map.InfoWindowAdapter?.GetInfoWindow(this) ?? Map.InfoWindowAdapter?.GetInfoContents(this);
        }

        public void HideInfoWindow()
        {
            if (IsInfoWindowShown)
                Map.InfoWindowMarker = null;
        }

        public void Remove()
        {
            HideInfoWindow();
            Map?.Markers.Remove(this);
            Map = null;
        }
    }

    public sealed class PolylineOptions : Java.Lang.Object
    {
        public IList<LatLng> Points { get; } = new List<LatLng>();
        public int Color { get; private set; } = unchecked((int)0xFF000000);
        public float Width { get; private set; } = 10;

        public PolylineOptions Add(params LatLng[] points)
        {
            foreach (var point in points)
                Points.Add(point);
            return this;
        }

        public PolylineOptions InvokeColor(int color) { Color = color; return this; }
        public PolylineOptions InvokeWidth(float width) { Width = width; return this; }
    }

    public sealed class Polyline : Java.Lang.Object
    {
        internal Polyline(PolylineOptions options) { Points = options.Points.ToList(); Color = options.Color; Width = options.Width; }

        public IList<LatLng> Points { get; }
        public int Color { get; }
        public float Width { get; }
    }

    public sealed class VisibleRegion : Java.Lang.Object
    {
        internal VisibleRegion(LatLngBounds bounds) { LatLngBounds = bounds; }

        public LatLngBounds LatLngBounds { get; }
    }
}

namespace Android.Gms.Maps
{
    using Android.Gms.Maps.Model;

    public sealed class CameraUpdate : Java.Lang.Object
    {
        internal CameraUpdate(LatLngBounds bounds) { Bounds = bounds; }

        internal LatLngBounds Bounds { get; }
    }

    public static class CameraUpdateFactory
    {
        /// <summary>
        /// The padding is ignored here. On Android it insets the bounds by that many pixels from
        /// the view's edges.
        /// </summary>
        public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int padding) => new CameraUpdate(bounds);

        public static CameraUpdate NewLatLngZoom(LatLng target, float zoom)
        {
            // The bounds are a square reaching 180/2^zoom degrees from the target in each
            // direction. Zoom 2 at (10, 20) gives half = 45 and bounds (-35, -25) to (55, 65). On
            // Android the visible region also depends on the view's size and the map projection.
            double half = 180 / Math.Pow(2, zoom);
            return new CameraUpdate(new LatLngBounds(new LatLng(target.Latitude - half, target.Longitude - half), new LatLng(target.Latitude + half, target.Longitude + half)));
        }
    }

    public sealed class Projection : Java.Lang.Object
    {
        internal Projection(LatLngBounds bounds) { VisibleRegion = new VisibleRegion(bounds); }

        public VisibleRegion VisibleRegion { get; }
    }

    public sealed class GoogleMap : Java.Lang.Object
    {
        public const int MapTypeNormal = 1, MapTypeSatellite = 2, MapTypeHybrid = 4;

        LatLngBounds _bounds = new LatLngBounds(new LatLng(-60, -180), new LatLng(60, 180));
        int _nextId;

        public int MapType { get; set; } = MapTypeNormal;

        /// <summary>What the map shows (the device's screen).</summary>
        public List<Marker> Markers { get; } = new List<Marker>();
        public List<Polyline> Polylines { get; } = new List<Polyline>();
        public IInfoWindowAdapter InfoWindowAdapter { get; private set; }
        public Marker InfoWindowMarker { get; internal set; }
        public Android.Views.View InfoWindow { get; internal set; }

        public Projection Projection => new Projection(_bounds);

        public event EventHandler<MarkerClickEventArgs> MarkerClick;
        public event EventHandler<MapClickEventArgs> MapClick;
        public event EventHandler CameraIdle;

        public Marker AddMarker(MarkerOptions options)
        {
            var marker = new Marker("m" + _nextId++, options) { Map = this };
            Markers.Add(marker);
            return marker;
        }

        public Polyline AddPolyline(PolylineOptions options)
        {
            var polyline = new Polyline(options);
            Polylines.Add(polyline);
            return polyline;
        }

        public void Clear()
        {
            InfoWindowMarker = null;
            Markers.Clear();
            Polylines.Clear();
        }

        public void SetInfoWindowAdapter(IInfoWindowAdapter adapter) => InfoWindowAdapter = adapter;

        /// <summary>The camera moves, then (once drawn) the map reports it idle.</summary>
        public void MoveCamera(CameraUpdate update)
        {
            _bounds = update.Bounds;
            MainThread.Post(() => CameraIdle?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>The user taps a marker: unless a handler consumes it, its info window opens.</summary>
        public void TapMarker(Marker marker)
        {
            var args = new MarkerClickEventArgs(false, marker);
            MarkerClick?.Invoke(this, args);
            // Only the info window opens here. Android's default handling also moves the camera so
            // the marker is centred.
            if (!args.Handled)
                marker.ShowInfoWindow();
        }

        /// <summary>The user taps the map away from the markers.</summary>
        public void TapMap(LatLng point)
        {
            InfoWindowMarker = null;
            MapClick?.Invoke(this, new MapClickEventArgs(point));
        }

        public interface IInfoWindowAdapter
        {
            Android.Views.View GetInfoContents(Marker marker);

            Android.Views.View GetInfoWindow(Marker marker);
        }

        public interface IOnMapReadyCallback
        {
            void OnMapReady(GoogleMap googleMap);
        }

        public class MarkerClickEventArgs : EventArgs
        {
            public MarkerClickEventArgs(bool handled, Marker marker) { Handled = handled; Marker = marker; }

            public bool Handled { get; set; }
            public Marker Marker { get; }
        }

        public class MapClickEventArgs : EventArgs
        {
            public MapClickEventArgs(LatLng point) { Point = point; }

            public LatLng Point { get; }
        }
    }

    public class MapView : Android.Views.View
    {
        readonly GoogleMap _map = new GoogleMap();

        public MapView(Android.Content.Context context) : base(context) { }

        /// <summary>The map on screen (for the user's taps).</summary>
        public GoogleMap Map => _map;

        /// <summary>The map is handed over once it is ready, after the caller's work.</summary>
        public void GetMapAsync(GoogleMap.IOnMapReadyCallback callback) => MainThread.Post(() => callback.OnMapReady(_map));
    }
}
