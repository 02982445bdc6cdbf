using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using DorteTia.Mobile.Geo.QuadTree;
using DorteTia.Mobile.Model;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Maps.Android;
using Xamarin.Forms.Platform.Android;
using Point = DorteTia.Mobile.Model.Point;

[assembly: ExportRenderer(typeof(DorteTia.Mobile.MapManager), typeof(Alrifen.Mobile.Droid.CustomMapRenderer))]
namespace DorteTia.Mobile.Droid
{
    /// <summary>
    /// Draws App.Map on the Google map: a marker per PinPoint (or per cluster of pins that fall
    /// together while clustering is on) and a polyline per Shape, and reports the user's taps and
    /// the camera's region back to the map.
    /// </summary>
    public class CustomMapRenderer : MapRenderer
    {
        /// <summary>
        /// Pins closer than this fraction of the visible span are drawn as one cluster.
        /// </summary>
        private const int ClusterCellsPerSpan = 8;

        /// <summary>
        /// Marker id to the pin it was drawn for. It is rebuilt on every redraw, because
        /// NativeMap.Clear drops all markers and their ids.
        /// </summary>
        private readonly Dictionary<string, PinPoint> _markerPins = new Dictionary<string, PinPoint>();
        private bool _redrawPending;

        /// <summary>
        /// The info window adapter every map gets; set by the app (Adapters.InfoWindowAdapter).
        /// </summary>
        public static GoogleMap.IInfoWindowAdapter InfoWindowAdapter { get; set; }

        public CustomMapRenderer()
        {
        }

        /// <summary>
        /// Null when the element is not a MapManager. Redraw and the callbacks then do nothing.
        /// </summary>
        protected MapManager MapManager => Element as MapManager;

        public virtual MarkerOptions CreateMarkerOptions(DroidAnnotation annotation)
        {
            return new MarkerOptions()
                .SetPosition(annotation.Position)
                .SetTitle(annotation.Title)
                .SetSnippet(annotation.Snippet);
        }

        public virtual PolylineOptions CreatePolylineOptions(Shape shape)
        {
            var polylineOptions = new PolylineOptions();
            foreach (var point in shape.Points)
            {
                // X is taken as latitude and Y as longitude, the same order Cluster uses for its
                // points.
                polylineOptions.Add(new LatLng(point.X, point.Y));
            }
            return polylineOptions;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Map> e)
        {
            base.OnElementChanged(e);
            // The old element's subscription is dropped before the new one is added, so swapping
            // elements leaves exactly one handler.
            if (e.OldElement != null)
            {
                ApplicationManager.Unsubscribe<ForceMapRefresh>(OnForceMapRefresh);
            }
            if (e.NewElement != null)
            {
                ApplicationManager.Subscribe<ForceMapRefresh>(OnForceMapRefresh);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The handler is also dropped here, so a renderer disposed while still attached
                // stops receiving ForceMapRefresh.
                ApplicationManager.Unsubscribe<ForceMapRefresh>(OnForceMapRefresh);
            }
            base.Dispose(disposing);
        }

        protected override void OnMapReady(GoogleMap map)
        {
            base.OnMapReady(map);
            map.SetInfoWindowAdapter(InfoWindowAdapter);
            map.MarkerClick += OnMarkerClick;
            map.MapClick += OnMapClick;
            map.CameraIdle += OnCameraIdle;
            // Redraws asked for before the map was ready returned early on a null NativeMap. This
            // call draws the current pins and shapes.
            Redraw();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == "PinPoints" || e.PropertyName == "Shapes")
            {
                ScheduleRedraw();
            }
        }

        private void OnForceMapRefresh(object sender, ForceMapRefresh args)
        {
            ScheduleRedraw();
        }

        /// <summary>
        /// Several changes in a row are drawn once, on the main thread.
        /// </summary>
        private void ScheduleRedraw()
        {
            if (_redrawPending)
            {
                return;
            }
            // The flag is set before posting, so later requests add no second post until Redraw
            // runs.
            _redrawPending = true;
            Device.BeginInvokeOnMainThread(Redraw);
        }

        private void Redraw()
        {
            // The flag is cleared first, so a change made during the draw schedules a fresh
            // redraw.
            _redrawPending = false;
            if (NativeMap == null || MapManager == null)
            {
                return;
            }
            NativeMap.Clear();
            _markerPins.Clear();
            // ToList copies the collection, so a change while drawing does not break the
            // enumeration.
            foreach (var shape in MapManager.Shapes.ToList())
            {
                NativeMap.AddPolyline(CreatePolylineOptions(shape));
            }
            // Pins without a Pin have no position and are not drawn.
            foreach (var pinPoint in Cluster(MapManager.PinPoints.Where(p => p.Pin != null).ToList()))
            {
                var marker = NativeMap.AddMarker(CreateMarkerOptions(new DroidAnnotation(pinPoint)));
                _markerPins[marker.Id] = pinPoint;
            }
        }

        /// <summary>
        /// With clustering on, the pins are put in a quad tree and each cell of the visible span that
        /// holds more than one becomes an AnnotationCluster at their mean position.
        /// </summary>
        private IEnumerable<PinPoint> Cluster(List<PinPoint> pins)
        {
            var region = MapManager.Region;
            // Fewer than two pins can form no cluster. Without a region there is no span to size
            // the cells from.
            if (!MapManager.IsClusteringEnabled || region == null || pins.Count < 2)
            {
                return pins;
            }
            var world = ClusteringManager.GetWorldRect();
            // A world rect of zero or negative width falls back to the whole globe. The far edges
            // sit just past 90 and 180 because the tree's boxes exclude their far edge.
            var tree = new QuadTree<PinPoint>(world.Width > 0
                ? new BoundingBox { x0 = world.X, y0 = world.Y, xf = world.X + world.Width, yf = world.Y + world.Height }
                : new BoundingBox { x0 = -90, y0 = -180, xf = 90.000001, yf = 180.000001 });
            foreach (var pin in pins)
            {
                tree.Insert(new Point(pin.Pin.Position.Latitude, pin.Pin.Position.Longitude), pin);
            }

            // Cell size in degrees comes from the larger span. A region 2° high and 1° wide gives
            // 0.25°, so a pin at 45.3, 9.1 falls in cell (181, 36), the box 45.25–45.5 by
            // 9.0–9.25.
            double cell = Math.Max(region.LatitudeDegrees, region.LongitudeDegrees) / ClusterCellsPerSpan;
            // Distinct keeps one key per occupied cell, so each cell is queried once.
            var cells = pins.Select(p => Tuple.Create(Math.Floor(p.Pin.Position.Latitude / cell), Math.Floor(p.Pin.Position.Longitude / cell))).Distinct();
            var drawn = new List<PinPoint>();
            foreach (var key in cells)
            {
                var members = new List<PinPoint>();
                tree.Query(new BoundingBox { x0 = key.Item1 * cell, y0 = key.Item2 * cell, xf = (key.Item1 + 1) * cell, yf = (key.Item2 + 1) * cell }, members);
                // A lone pin is drawn as itself, not as a cluster of one.
                if (members.Count == 1)
                {
                    drawn.Add(members[0]);
                    continue;
                }
                var center = new Point(members.Average(p => p.Pin.Position.Latitude), members.Average(p => p.Pin.Position.Longitude));
                // The cluster sits at the members' mean position and is labelled with their count.
                // Its Annotations keep each member with its own position.
                var cluster = new AnnotationCluster<DroidAnnotation, Point>(center)
                {
                    Id = string.Join(",", members.Select(p => p.Id)),
                    Pin = new Pin { Position = new Position(center.X, center.Y), Label = members.Count.ToString() },
                    Annotations = members.Select(p => new PinPoint<DroidAnnotation, Point>
                    {
                        Id = p.Id,
                        Pin = p.Pin,
                        Annotation = new DroidAnnotation(p),
                        Coordinate = new Point(p.Pin.Position.Latitude, p.Pin.Position.Longitude)
                    }).ToList()
                };
                cluster.Annotation = new DroidAnnotation(cluster);
                drawn.Add(cluster);
            }
            return drawn;
        }

        /// <summary>
        /// A tap on a pin is the app's CustomPinClicked event; a cluster stands for no single pin.
        /// </summary>
        private void OnMarkerClick(object sender, GoogleMap.MarkerClickEventArgs e)
        {
            // The tap is left unhandled, so the map still does its default: it moves the camera
            // and opens the info window.
            e.Handled = false;
            // A tap on a cluster dispatches nothing.
            if (_markerPins.TryGetValue(e.Marker.Id, out var pinPoint) && !(pinPoint is AnnotationCluster<DroidAnnotation, Point>))
            {
                ApplicationManager.DispatchCommand(this, new EventCommandArgs("CustomPinClicked", new object[] { pinPoint }));
            }
        }

        private void OnMapClick(object sender, GoogleMap.MapClickEventArgs e)
        {
            MapManager?.PolygonClicked(MapManager.Shapes.ToList(), e.Point.Latitude, e.Point.Longitude);
        }

        private void OnCameraIdle(object sender, EventArgs e)
        {
            if (MapManager == null)
            {
                return;
            }
            MapManager.OnMapVisibleRegionChanged(MapManager.VisibleRegion);
            // Cells are sized from the visible span, so a zoom has to regroup the pins.
            if (MapManager.IsClusteringEnabled)
            {
                ScheduleRedraw();
            }
        }
    }
}
