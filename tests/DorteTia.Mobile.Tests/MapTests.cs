/*
 * Tests the shared map manager (App.Map): point-in-polygon hit testing, polygon click reporting,
 * suspending and resuming redraws, tracking of the visible region, and the distance and centre
 * helpers. Hit testing is called directly, while click handling also forwards every click to
 * ApplicationManager.MapClickedObservers. The map is one static instance, so tests detach their
 * handlers and clear pins so later tests start empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorteTia.Mobile.Geo;
using DorteTia.Mobile.Model;
using Xamarin.Forms.Maps;
using Xunit;
using Point = DorteTia.Mobile.Model.Point;

namespace DorteTia.Mobile.Tests
{
    public class MapTests
    {
        /// <summary>
        /// The triangle is left open, with the last vertex not repeating the first. A point is
        /// inside only if the edge from (0,10) back to (10,0) is tested too.
        /// </summary>
        static readonly Point[] Triangle = { new Point(10, 0), new Point(0, 0), new Point(0, 10) };
        /// <summary>
        /// The rectangle is closed explicitly by repeating its first corner. It spans latitudes
        /// 45.00 to 45.01 and longitudes 7.68 to 7.70.
        /// </summary>
        static readonly Point[] Rectangle = { new Point(45.00, 7.68), new Point(45.00, 7.70), new Point(45.01, 7.70), new Point(45.01, 7.68), new Point(45.00, 7.68) };

        public MapTests()
        {
            Device.Start();
        }

        [Theory]
        [InlineData(2, 2, true)]    // the ray east crosses the closing edge only
        [InlineData(6, 6, false)]
        [InlineData(-1, 2, false)]
        [InlineData(45.005, 7.69, true)]    // the rectangle's east side runs along a meridian
        public void PointInPolygonUsesEveryEdge(double latitude, double longitude, bool inside)
        {
            // Latitudes below 40 pick the triangle. (6,6) lies past its hypotenuse because 6+6 >
            // 10, and (-1,2) lies below its bottom edge.
            Assert.Equal(inside, App.Map.isPointInPolygon(new Point(latitude, longitude), latitude < 40 ? Triangle : Rectangle));
        }

        [Fact]
        public void PointInPolygonHandlesDegenerateShapes()
        {
            // An empty polygon contains nothing.
            Assert.False(App.Map.isPointInPolygon(new Point(1, 1), new Point[0]));
            // A one-vertex polygon contains the point that equals that vertex.
            Assert.True(App.Map.isPointInPolygon(new Point(1, 1), new[] { new Point(1, 1) }));
        }

        [Fact]
        public void PolygonClickedReportsTheFirstShapeHitAndTheClick()
        {
            var hits = new List<Point>();
            MapManager.PolygonClickedEventHandler handler = (p, e) => hits.Add(p);
            App.Map.OnPolygonClicked += handler;
            var clicks = new List<double>();
            Action<double, double> clicked = (lat, lon) => clicks.Add(lat);
            ApplicationManager.MapClickedObservers.Register(clicked);
            // Both shapes are the same triangle, so a click inside hits two shapes.
            var shapes = new[] { (Shape)Triangle, (Shape)Triangle };

            Assert.True(App.Map.PolygonClicked(shapes, 2, 2));
            Assert.False(App.Map.PolygonClicked(shapes, 20, 20));

            App.Map.OnPolygonClicked -= handler;
            ApplicationManager.MapClickedObservers.Unregister(clicked);
            // X holds the first Point constructor argument, the clicked latitude 2.
            Assert.Equal(2, Assert.Single(hits).X);
            // Both clicks reach the observers whether or not a shape was hit.
            Assert.Equal(new[] { 2.0, 20.0 }, clicks);
        }

        [Fact]
        public void SuspendedRefreshRedrawsOnceOnResume()
        {
            int changes = 0, refreshes = 0;
            App.Map.PropertyChanged += (s, e) => { if (e.PropertyName == "PinPoints") changes++; };
            Action<object, ForceMapRefresh> refresh = (s, e) => refreshes++;
            ApplicationManager.Subscribe(refresh);

            // While suspended, AddPins raises neither a PinPoints change nor a ForceMapRefresh;
            // ResumeRefresh raises one of each. Clear raises another pair, giving 2 and 2 rather
            // than one per pin.
            App.Map.SuspendRefresh();
            App.Map.AddPins(Enumerable.Range(0, 5).Select(i => new PinPoint { Id = i.ToString() }).ToList());
            App.Map.ResumeRefresh();
            App.Map.Clear();

            ApplicationManager.Unsubscribe(refresh);
            Assert.Equal(2, changes);
            Assert.Equal(2, refreshes);
            Assert.Empty(App.Map.PinPoints);
        }

        [Fact]
        public void RegionFollowsTheMapAndFallsBackToTheLastReported()
        {
            var reported = MapSpan.FromCenterAndRadius(new Position(41.9, 12.5), Distance.FromKilometers(2));
            // Region returns the very instance the map reported.
            App.Map.OnMapVisibleRegionChanged(reported);
            Assert.Same(reported, App.Map.Region);

            var moved = MapSpan.FromCenterAndRadius(new Position(45, 9), Distance.FromKilometers(1));
            App.Map.Region = moved;
            // Assigning null does not overwrite LastMoveToRegion, which keeps the last region
            // moved to.
            App.Map.Region = null;
            Assert.Same(moved, App.Map.LastMoveToRegion);
        }

        [Fact]
        public void GeoHelpersMeasureAndCentre()
        {
            var rome = new Position(41.9028, 12.4964);
            var milan = new Position(45.4642, 9.19);

            // Rome to Milan is about 477 km. The default unit gives about 296 to 300, which
            // matches that distance in miles.
            Assert.InRange(Helpers.Distance(rome, milan, Helpers.Unit.Kilometers), 475, 485);
            Assert.InRange(Helpers.Distance(rome, milan), 295, 301);
            // LatLon.DistanceTo works in metres.
            Assert.InRange(new LatLon(41.9028, 12.4964).DistanceTo(new LatLon(45.4642, 9.19)), 475000, 485000);

            var center = Helpers.CalculateCenterAndRadius(new List<Position> { rome, milan }, out double radius);
            Assert.InRange(center.Latitude, 43.6, 43.8);
            Assert.InRange(radius, 145, 152);

            // One point yields a fixed radius of 0.1. No points yields a fixed default centre and
            // a radius of 350.
            Helpers.CalculateCenterAndRadius(new List<Position> { rome }, out radius);
            Assert.Equal(0.1, radius);
            Assert.Equal(41.933777, Helpers.CalculateCenterAndRadius(new List<Position>(), out radius).Latitude);
            Assert.Equal(350, radius);
        }
    }
}
