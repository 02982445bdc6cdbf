/*
 * Extends the Xamarin.Forms Map with its own observable collections of pin points and shapes,
 * raising PropertyChanged for "PinPoints" or "Shapes" whenever either changes. Factory methods
 * build pins and positions. Adding pins or shapes notifies the static observer lists in
 * ApplicationManager. PolygonClicked notifies map-click observers, then ray-casts to find the
 * first shape containing the tap. Several members act on App.Map rather than this instance, and
 * SuspendRefresh/ResumeRefresh bracket batched changes.
 */
using DorteTia.Mobile.Model;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Point = DorteTia.Mobile.Model.Point;

namespace DorteTia.Mobile
{
    public class MapManager : Map
    {
        public bool IsClusteringEnabled { get; set; }

        /// <summary>
        /// Has a setter, but the CollectionChanged handler is attached only to the collection
        /// created at construction; a replacement collection raises no "PinPoints" change.
        /// </summary>
        public SmartObservableCollection<PinPoint> PinPoints { get; set; } = new SmartObservableCollection<PinPoint>();
        public SmartObservableCollection<Shape> Shapes { get; } = new SmartObservableCollection<Shape>();

        private MapSpan _visibleRegion;

        public MapManager() : base()
        {
            PinPoints.CollectionChanged += (s, e) =>
            {
                OnPropertyChanged("PinPoints");
            };
            Shapes.CollectionChanged += (s, e) =>
              {
                  OnPropertyChanged("Shapes");
              };
        }

        private void PinPoints_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }

        public Pin CreatePin()
        {
            return CreatePinEx(PinType.Generic);
        }

        public Pin CreatePinEx(PinType type)
        {
            return new Pin { Type = type };
        }

        public PinPoint CreatePinPoint()
        {
            return new PinPoint();
        }
        public Position CreatePosition(double latitude, double longitude)
        {
            return new Position(latitude, longitude);
        }

        /// <summary>
        /// Sends no notification; AddPins notifies once after the loop, even for an empty list.
        /// </summary>
        private void AddPin(PinPoint pin)
        {
            PinPoints.Add(pin);
        }

        public void AddShape(Shape shape)
        {
            // Adds to App.Map.Shapes, not this instance's Shapes, then passes the shape to
            // observers.
            App.Map.Shapes.Add(shape);
            ApplicationManager.MapShapeAddedObservers.Notify(new object[] { shape });
        }

        /// <exclude />
        public void OnMapClicked(double latitude, double longitude)
        {
            ApplicationManager.MapClickedObservers.Notify(new object[] { latitude, longitude });
        }

        /// <exclude />
        public void onMapPinAdded(PinPoint pin)
        {
            // The pin is ignored; observers are notified with no arguments.
            ApplicationManager.MapPinAddedObservers.Notify(new object[] { });
        }

        public void AddPins(List<PinPoint> pins)
        {
            foreach (var pin in pins)
            {
                AddPin(pin);
            }

            ApplicationManager.MapPinAddedObservers.Notify(new object[] { });
        }


        public void OnMapVisibleRegionChanged(MapSpan visibleRegion)
        {
           _visibleRegion = visibleRegion;
        }

        public MapSpan Region
        {
            get
            {
                // Falls back to the last region recorded by OnMapVisibleRegionChanged while
                // App.Map.VisibleRegion is null; the setter ignores null.
                return App.Map.VisibleRegion!=null ? App.Map.VisibleRegion : _visibleRegion;
            }
            set
            {
                if (value != null)
                {
                    App.Map.MoveToRegion(value);
                }
            }
        }

        public void SetSize(double width, double height)
        {
            WidthRequest = width;
            HeightRequest = height;
        }

        /// <summary>
        /// Map-click observers are notified before the hit test. The loop stops at the first shape
        /// containing the tap, raises OnPolygonClicked once, and returns true.
        /// </summary>
        public bool PolygonClicked(IEnumerable<Shape> shapes, double latitude, double longitude)
        {
            OnMapClicked(latitude, longitude);
            bool ret = false;
            Point tap = new Point(latitude, longitude);
            foreach (Shape shape in shapes)
            {
                if (isPointInPolygon(tap, shape.Points))
                {
                    if (OnPolygonClicked != null)
                    {
                        OnPolygonClicked(tap, new EventArgs());
                    }
                    ret = true;
                    break;
                }
            }
            return ret;
        }


        public delegate void PolygonClickedEventHandler(Point position, System.EventArgs e);
        public event PolygonClickedEventHandler OnPolygonClicked;

        public bool isPointInPolygon(Point tap, IEnumerable<Point> points)
        {
            int intersectCount = 0;
            // j is Count-2, so the loop walks every edge from 0-1 up to (Count-2)-(Count-1), then
            // the closing edge from the last point back to the first.
            int j = points.Count() - 2;
            // No points gives j = -2 and returns false.
            if (j < -1)
            {
                return false;
            }
            var vertices = points.ToArray();
            Point vertA = vertices[0];
            if (j < 0)
            {
                // A single point counts as hit only on an exact coordinate match.
                return (tap.X == vertA.X && tap.Y == vertA.Y);
            }
            Point vertB = vertices[1];
            for (int i = 0; i <= j + 1; i++)
            {
                vertB = vertices[(i + 1) % vertices.Length];
                if (RayCastIntersect(tap, vertA, vertB))
                {
                    intersectCount++;
                }
                vertA = vertB;
            }
            return ((intersectCount % 2) == 1); // odd = inside, even = outside;
        }

        public void Clear()
        {
            // Suspending notifications stops the cleared collections from each raising a change;
            // ResumeRefresh then triggers one refresh.
            SuspendRefresh();
            Pins.Clear();
            PinPoints.Clear();
            Shapes.Clear();
            ResumeRefresh();
        }

        private bool RayCastIntersect(Point tap, Point vertA, Point vertB)
        {

            // Point holds latitude in X (see PolygonClicked), so latitude becomes the vertical
            // axis and the ray runs east along the tap's latitude.
            double aY = vertA.X;
            double bY = vertB.X;
            double aX = vertA.Y;
            double bX = vertB.Y;
            double pY = tap.X;
            double pX = tap.Y;

            if ((aY > pY && bY > pY)
                || (aY < pY && bY < pY)
                || (aX < pX && bX < pX))
            {
                return false; // a and b can't both be above or below pt.y, and a or
                              // b must be east of pt.x
            }

            // Line through A and B solved for the longitude at the tap's latitude. Example:
            // A(0,0), B(2,2), tap latitude 1 gives m=1, bee=0, x=1. A side along a meridian has
            // no slope to solve: it crosses the ray when it lies east of the tap.
            if (aX == bX)
            {
                return aX > pX;
            }
            double m = (aY - bY) / (aX - bX);
            double bee = (-aX) * m + aY;
            double x = (pY - bee) / m;

            return x > pX;
        }

        public void Refresh()
        {
            // Sends ForceMapRefresh to its DependencyService handler and its observers.
            ApplicationManager.DispatchCommand(this, new ForceMapRefresh());
        }

        public void SuspendRefresh()
        {
            App.Map.PinPoints._SuspendCollectionChangeNotification();
            App.Map.Shapes._SuspendCollectionChangeNotification();
        }

        public void ResumeRefresh()
        {
            App.Map.PinPoints._ResumeCollectionChangeNotification();
            App.Map.Shapes._ResumeCollectionChangeNotification();
            // Runs after notifications are re-enabled.
            App.Map.Refresh();
        }
    }
}
