/*
 * UI tests for the fleet map, realtime and history tracking, the report page and its interval
 * dialog. They read the GoogleMap behind App.Map's renderer, treating a marker with an azure icon
 * as a cluster whose title is its vehicle count. Several tests continue from the screen the
 * previous one leaves: B03 taps a marker on the fleet page left by B02, B04 taps a pin of B03's
 * route, and B05 uses B04's report page. Each server address change is restored in a finally
 * block.
 */
using System;
using System.Linq;
using Alrifen.Mobile.Model;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Views;
using DorteTia.Mobile.Droid;
using DorteTia.Mobile.Geo.QuadTree;
using DorteTia.Mobile.Model;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Platform.Android;
using Xunit;
using FleetMode = RemoteAngelFleet.Views.FleetMode;
using Point = DorteTia.Mobile.Model.Point;
using static RemoteAngelFleet.Droid.Tests.Phone;

namespace RemoteAngelFleet.Droid.Tests
{
    /// <summary>The fleet map, tracking and the report, as the map renderer draws them.</summary>
    public partial class AppTests
    {
        static GoogleMap NativeMap => RendererOf<Alrifen.Mobile.Droid.CustomMapRenderer>(App.Map).Control.Map;

        /// <summary>
        /// Counts vehicles, not markers: a cluster counts as its title number and every other
        /// marker as 1, so one cluster titled "4" and four single pins both give 4.
        /// </summary>
        static int PinsDrawn(GoogleMap map) => MainThread.Invoke(() => map.Markers.Sum(m => m.Title != null && NativeClusterSize(m) > 0 ? NativeClusterSize(m) : 1));

        /// <summary>
        /// Only an azure marker's title is parsed, and int.Parse throws if that title is not a
        /// number; a null Icon gives 0.
        /// </summary>
        static int NativeClusterSize(Marker marker) => marker.Icon?.Hue == BitmapDescriptorFactory.HueAzure ? int.Parse(marker.Title) : 0;

        static Marker MarkerTitled(string title) => MainThread.Invoke(() => NativeMap.Markers.FirstOrDefault(m => m.Title == title));

        /// <summary>
        /// Matches on exact equality of latitude and longitude; First throws if no marker sits at
        /// the pin's position.
        /// </summary>
        static Marker MarkerOf(PinPoint pin) =>
            MainThread.Invoke(() => NativeMap.Markers.First(m => m.Position.Latitude == pin.Pin.Position.Latitude && m.Position.Longitude == pin.Pin.Position.Longitude));

        static void Tap(Marker marker)
        {
            MainThread.Invoke(() => NativeMap.TapMarker(marker));
            // Waiting for idle lets the tap's handlers finish before the caller asserts.
            MainThread.WaitIdle();
        }

        /// <summary>The device's back key.</summary>
        static void Back()
        {
            MainThread.Invoke(() => Android.App.Activity.Current.OnBackPressed());
            MainThread.WaitIdle();
        }

        static Views.FleetManagementPage FleetPage(FleetMode mode) =>
            WaitForScreen<Views.FleetManagementPage>().FleetMode == mode ? (Views.FleetManagementPage)Screen : throw new Xunit.Sdk.XunitException("fleet page in " + ((Views.FleetManagementPage)Screen).FleetMode);

        static Alrifen.Dialogs.IntervalDialog OpenIntervalFromToolbar(Page page)
        {
            var item = MainThread.Invoke(() => page.ToolbarItems.Single(t => t.Text == Resources.AppResources.SelectIntervalStr));
            MainThread.Invoke(() => ((IMenuItemController)item).Activate());
            WaitFor(() => Find<Alrifen.Dialogs.IntervalDialog>(page).Any(), "interval dialog");
            return Find<Alrifen.Dialogs.IntervalDialog>(page).Single();
        }

        static void Press(Alrifen.Dialogs.IntervalDialog dialog, string text) =>
            MainThread.Invoke(() => Find<Button>(dialog).Single(b => b.Text == text).SendClicked());

        [Fact]
        public void B01_FleetMapShowsEveryVehicleCentredWithListAndMapType()
        {
            TapMenu("FLEETMANAGEMENT");
            var page = FleetPage(FleetMode.Default);
            // PinsDrawn equals 4 with four single pins or with clusters, so this only proves all
            // four vehicles are on the map.
            WaitFor(() => NativeMap.Markers.Count > 0 && PinsDrawn(NativeMap) == 4 && App.Map.VisibleRegion != null, "the demo fleet drawn");
            var region = MainThread.Invoke(() => App.Map.VisibleRegion);
            foreach (var pin in MainThread.Invoke(() => App.Map.PinPoints.ToList()))
            {
                Assert.IsType<VehiclePinPoint>(pin);
                // Each pin must lie within half the region's span on either side of its centre.
                Assert.InRange(pin.Pin.Position.Latitude, region.Center.Latitude - region.LatitudeDegrees / 2, region.Center.Latitude + region.LatitudeDegrees / 2);
                Assert.InRange(pin.Pin.Position.Longitude, region.Center.Longitude - region.LongitudeDegrees / 2, region.Center.Longitude + region.LongitudeDegrees / 2);
            }
            var panda = MarkerTitled("FG512KL");
            // The moving and the stopped vehicle carry different icons, and the snippet joins
            // driver and model.
            Assert.Equal(Resource.Drawable.ic_mezzo_attivo, panda.Icon.ResourceId);
            Assert.Equal("Mario Rossi - Fiat Panda", panda.Snippet);
            Assert.Equal(Resource.Drawable.ic_mezzo_fermo, MarkerTitled("EK204RT").Icon.ResourceId);

            // Button texts are trimmed before comparing, so padding in the labels does not stop
            // the match.
            MainThread.Invoke(() => Find<Button>(page).Single(b => b.Text.Trim() == Resources.AppResources.SatString).SendClicked());
            WaitFor(() => NativeMap.MapType == GoogleMap.MapTypeHybrid, "hybrid map");
            MainThread.Invoke(() => Find<Button>(page).Single(b => b.Text.Trim() == Resources.AppResources.MapString).SendClicked());
            WaitFor(() => NativeMap.MapType == GoogleMap.MapTypeNormal, "street map");

            var list = MainThread.Invoke(() => page.ToolbarItems.Single(t => t.Text == Resources.AppResources.VehiclesListStr));
            MainThread.Invoke(() => ((IMenuItemController)list).Activate());
            // The toolbar's vehicle list opens in tracking mode.
            Assert.Equal(NavigationController.VehicleMode.Tracking, WaitForScreen<Views.VehiclesListPage>().VehicleMode);
        }

        [Fact]
        public void B02_ZoomedOutVehiclesFallTogetherInOneCluster()
        {
            TapMenu("FLEETMANAGEMENT");
            FleetPage(FleetMode.Default);
            WaitFor(() => PinsDrawn(NativeMap) == 4 && App.Map.VisibleRegion != null, "the fleet");
            var region = MainThread.Invoke(() => App.Map.VisibleRegion);
            // Zoom 3 around the same centre is expected to merge all four vehicles into a single
            // marker.
            MainThread.Invoke(() => NativeMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(new LatLng(region.Center.Latitude, region.Center.Longitude), 3)));
            WaitFor(() => NativeMap.Markers.Count == 1, "one cluster");
            var cluster = MainThread.Invoke(() => NativeMap.Markers.Single());
            Assert.Equal("4", cluster.Title);
            // The cluster's snippet names the vehicles it holds, FG512KL among them.
            Assert.Contains("FG512KL", cluster.Snippet);
            Tap(cluster);
            // The tap on a cluster shows its info window while the page stays in default mode.
            FleetPage(FleetMode.Default);
            Assert.True(cluster.IsInfoWindowShown);
            var info = (Android.Widget.LinearLayout)MainThread.Invoke(() => NativeMap.InfoWindow);
            Assert.Equal("4", ((Android.Widget.TextView)info.GetChildAt(0)).Text);

            // Moving back to the saved region must split the cluster again.
            MainThread.Invoke(() => App.Map.MoveToRegion(region));
            WaitFor(() => NativeMap.Markers.Count > 1 && PinsDrawn(NativeMap) == 4, "the fleet apart again");
        }

        [Fact]
        public void B03_MarkerTapOpensRealtimeTrackingWithCountdownAndScreenOn()
        {
            // The window is read before the tap so its flags can be checked once tracking runs.
            var window = MainThread.Invoke(() => Android.App.Activity.Current.Window);
            Tap(MarkerTitled("FG512KL"));
            var page = FleetPage(FleetMode.RealtimeTracking);
            Assert.Equal(101, page.VehicleId);
            // The vehicle's own marker gives way to the route's pins, so FG512KL disappears while
            // more than two markers show.
            WaitFor(() => NativeMap.Polylines.Count == 1 && MarkerTitled("FG512KL") == null && NativeMap.Markers.Count > 2, "the route");
            var route = MainThread.Invoke(() => NativeMap.Polylines.Single());
            Assert.True(route.Points.Count >= 5);
            Assert.Equal(unchecked((int)0x7F007777), route.Color);
            Assert.True(window.Flags.HasFlag(WindowManagerFlags.KeepScreenOn));
            // The label may show the value or the value plus one, allowing for a tick between
            // reading the label and the countdown.
            WaitFor(() => page.CountdownValue < 59 && Find<Label>(page).Any(l => l.Text == page.CountdownValue.ToString() || l.Text == (page.CountdownValue + 1).ToString()), "the countdown", 6);
            Assert.Contains(MainThread.Invoke(() => App.Map.PinPoints.ToList()), p => p is StartRoutePinPoint);
            Assert.Contains(MainThread.Invoke(() => App.Map.PinPoints.ToList()), p => p is StopoverPinPoint);
        }

        [Fact]
        public void B04_TapOnTrackedPinOpensTheReportWithItsData()
        {
            // Needs the StartRoutePinPoint of the realtime route B03 left on the map.
            var last = MainThread.Invoke(() => App.Map.PinPoints.OfType<StartRoutePinPoint>().Single());
            // Clearing the cached fleet list forces the report page to fetch it.
            MainThread.Invoke(() => App.ApplicationManager.Set("CACHED_FLEETLIST", null));
            // The tap and the wait run on a pool thread, so the test gives up after 30 s instead
            // of hanging if the fetch blocks.
            var shown = System.Threading.Tasks.Task.Run(() => { Tap(MarkerOf(last)); return WaitForScreen<Views.ReportPage>(); });
            Assert.True(shown.Wait(TimeSpan.FromSeconds(30)), "the report page fetches the fleet list it has not cached without blocking the main thread");
            var report = shown.Result;
            Assert.False(MainThread.Invoke(() => Android.App.Activity.Current.Window.Flags.HasFlag(WindowManagerFlags.KeepScreenOn)));
            Assert.Equal(101, report.VehicleId);
            Assert.EndsWith("FG512KL", report.Title);
            var browser = Browser("Content/ReportPageView.html");
            WaitFor(() => Script(browser, "setReportData") != null, "report data");
            // The JSON is taken from the recorded call by cutting the "setReportData(" prefix and
            // trimming trailing ';' and ')' characters.
            var data = Newtonsoft.Json.Linq.JObject.Parse(Script(browser, "setReportData").Substring("setReportData(".Length).TrimEnd(';', ')'));
            Assert.True((bool)data["RefuelingEnabled"]);
            Assert.NotEmpty(data["StopItems"]);
            Assert.Equal("41.93400, 12.52620", (string)data["LastPosition"]["Address"]);
            Assert.Equal(3, data["StopItems"].Count());
            Assert.NotNull(Script(browser, "translate"));
        }

        [Fact]
        public void B05_ReportIntervalDialogKeepsTo24HoursAndItsTimePickerSetsTheTime()
        {
            var report = WaitForScreen<Views.ReportPage>();
            var browser = Browser("Content/ReportPageView.html");
            // The page's setInterval call with an empty string opens the interval dialog.
            PageCalls(browser, "setInterval", "\"\"");
            WaitFor(() => Find<Alrifen.Dialogs.IntervalDialog>(report).Any(), "interval dialog");
            var dialog = Find<Alrifen.Dialogs.IntervalDialog>(report).Single();

            var picker = dialog.EndPicker.TimePicker;
            var renderer = RendererOf<Alrifen.Mobile.Droid.Renderers.CustomTimePickerRenderer>(picker);
            // Before any change, the renderer's text is the picker's time formatted with the
            // picker's own Format.
            Assert.Equal(MainThread.Invoke(() => DateTime.Today.Add(picker.Time).ToString(picker.Format)), renderer.Control.Text);
            MainThread.Invoke(() => renderer.Control.PerformClick());
            var shown = Android.App.TimePickerDialog.Shown;
            Assert.NotNull(shown);
            // Choosing 23:45 in the native dialog must reach both the Forms picker and the shown
            // text.
            MainThread.Invoke(() => { shown.UpdateTime(23, 45); shown.ClickOk(); });
            Assert.Equal(new TimeSpan(23, 45, 0), MainThread.Invoke(() => picker.Time));
            Assert.Equal(DateTime.Today.AddHours(23.75).ToString("HH:mm"), renderer.Control.Text);

            int before = Platform.Alerts.Count;
            // A start two days back makes the interval longer than 24 hours, so OK raises the
            // warning.
            MainThread.Invoke(() => dialog.StartPicker.DatePicker.Date = DateTime.Today.AddDays(-2));
            Press(dialog, Resources.AppResources.OkString);
            Assert.Equal(Resources.AppResources.WarningIntervalMsg, NextAlert(before, "24 h alert").Message);
            MainThread.Invoke(() => { dialog.StartPicker.DatePicker.Date = DateTime.Today; dialog.StartPicker.TimePicker.Time = new TimeSpan(8, 0, 0); });
            // Clearing the recorded scripts means the setReportData the wait looks for must come
            // from the reload after this OK.
            MainThread.Invoke(() => browser.Scripts.Clear());
            Press(dialog, Resources.AppResources.OkString);
            WaitFor(() => !Find<Alrifen.Dialogs.IntervalDialog>(report).Any() && Script(browser, "setReportData") != null, "reload for the interval");
            // Detaching the renderer from its element ends the test.
            MainThread.Invoke(() => renderer.SetElement(null));
        }

        [Fact]
        public void B06_ListTapOpensHistoryTrackingWithTheIntervalRule()
        {
            TapMenu("VEHICLESLISTTRACKING");
            var list = WaitForScreen<Views.VehiclesListPage>();
            var listView = Find<Views.VehicleListView>(list).Single();
            // WaitSteady needs at least four items before the refresh checks.
            WaitSteady(() => ((System.Collections.IEnumerable)listView.ItemsSource).Cast<Views.VehicleItem>().Count() >= 4, "the list");
            var server = Services.Business.RemoteAngel.BaseAddress;
            try
            {
                Services.Business.RemoteAngel.BaseAddress = "http://127.0.0.1:9/";
                int failed = Platform.Alerts.Count;
                // A pull-to-refresh against the failing address must raise the communication error
                // alert.
                MainThread.Invoke(() => ((IListViewController)listView).SendRefreshing());
                Assert.Equal(Resources.AppResources.ComunicationErrorTitle, NextAlert(failed, "connection alert for the unreachable server").Title);
            }
            finally
            {
                Services.Business.RemoteAngel.BaseAddress = server;
            }
            MainThread.Invoke(() => ((IListViewController)listView).SendRefreshing());
            WaitFor(() => !listView.IsRefreshing && ((System.Collections.IEnumerable)listView.ItemsSource).Cast<Views.VehicleItem>().Count() == 4, "the list pulled to refresh");
            var items = MainThread.Invoke(() => ((System.Collections.IEnumerable)listView.ItemsSource).Cast<Views.VehicleItem>().ToList());
            // After a successful refresh the four vehicles arrive in this order.
            Assert.Equal(new[] { "DZ871MN", "FG512KL", "EK204RT", "GB339TS" }, items.Select(i => i.LicensePlate));
            // Clearing one row's Driver makes the filter below run over a row with a null Driver.
            items[0].Driver = null;
            // The lowercase "ek2" must still find EK204RT.
            MainThread.Invoke(() => Find<SearchBar>(list).Single().Text = "ek2");
            var found = MainThread.Invoke(() => ((System.Collections.IEnumerable)listView.ItemsSource).Cast<Views.VehicleItem>().ToList());
            Assert.Equal("EK204RT", Assert.Single(found).LicensePlate);
            // Row 0 of the filtered list is EK204RT, so history tracking opens for vehicle 102.
            MainThread.Invoke(() => listView.NotifyRowTapped(0, null));

            var page = FleetPage(FleetMode.HistoryTracking);
            Assert.Equal(102, page.VehicleId);
            WaitFor(() => NativeMap.Polylines.Count == 1 && NativeMap.Markers.Count > 1, "the history route");
            var end = MainThread.Invoke(() => App.Map.PinPoints.OfType<EndRoutePinPoint>().Single());
            Assert.Equal(Resource.Drawable.ic_mezzo_fermo, MarkerOf(end).Icon.ResourceId);
            // Unlike realtime tracking, history tracking does not keep the screen on.
            Assert.False(MainThread.Invoke(() => Android.App.Activity.Current.Window.Flags.HasFlag(WindowManagerFlags.KeepScreenOn)));

            var dialog = OpenIntervalFromToolbar(page);
            int before = Platform.Alerts.Count;
            MainThread.Invoke(() => dialog.StartPicker.DatePicker.Date = DateTime.Today.AddDays(-3));
            Press(dialog, Resources.AppResources.OkString);
            NextAlert(before, "24 h alert");
            // After the 24-hour warning the dialog stays open until Cancel.
            Assert.Contains(dialog, Find<Alrifen.Dialogs.IntervalDialog>(page));
            Press(dialog, Resources.AppResources.CancelString);
            WaitFor(() => !Find<Alrifen.Dialogs.IntervalDialog>(page).Any(), "dialog closed");

            dialog = OpenIntervalFromToolbar(page);
            // Starting yesterday at the current time of day keeps the interval near 24 hours, and
            // OK is accepted and reloads.
            MainThread.Invoke(() => { dialog.StartPicker.DatePicker.Date = DateTime.Today.AddDays(-1); dialog.StartPicker.TimePicker.Time = DateTime.Now.TimeOfDay; });
            Press(dialog, Resources.AppResources.OkString);
            WaitFor(() => !Find<Alrifen.Dialogs.IntervalDialog>(page).Any() && page.FleetMode == FleetMode.HistoryTracking, "history reloaded");

            // Back from history tracking returns to the vehicle list.
            Back();
            WaitForScreen<Views.VehiclesListPage>();
        }

        [Fact]
        public void B07_BackKeyLeavesTrackingForTheOverviewMapThenThePage()
        {
            TapMenu("FLEETMANAGEMENT");
            var page = FleetPage(FleetMode.Default);
            WaitFor(() => PinsDrawn(NativeMap) == 4, "the fleet");
            Tap(MarkerTitled("FG512KL"));
            FleetPage(FleetMode.RealtimeTracking);
            WaitFor(() => NativeMap.Polylines.Count == 1, "the route");

            Back();
            // The first back press stays on the same page and leaves tracking for the overview
            // map.
            Assert.Same(page, FleetPage(FleetMode.Default));
            WaitFor(() => NativeMap.Polylines.Count == 0 && PinsDrawn(NativeMap) == 4, "the overview map");
            Back();
            WaitFor(() => !(Screen is Views.FleetManagementPage), "the fleet page left");
        }

        [Fact]
        public void B08_MapTapReachesTheScriptAndTheClosedShapeUnderIt()
        {
            TapMenu("FLEETMANAGEMENT");
            FleetPage(FleetMode.Default);
            var hits = new System.Collections.Generic.List<Point>();
            // The square's ring repeats its first point at the end, closing the shape.
            var square = (Shape)new[] { new Point(41.90, 12.50), new Point(41.90, 12.55), new Point(41.95, 12.55), new Point(41.95, 12.50), new Point(41.90, 12.50) };
            DorteTia.Mobile.MapManager.PolygonClickedEventHandler hit = (p, e) => hits.Add(p);
            MainThread.Invoke(() =>
            {
                // The script records the latitude of each tap, inside the polygon or not.
                DorteTia.Mobile.ApplicationManager.Evaluate("var taps = []; onMapClicked(function (lat, lon) { taps.push(lat); });");
                App.Map.Shapes.Add(square);
                App.Map.OnPolygonClicked += hit;
                // The first tap is inside the square and the second is north of it, so only the
                // first reaches the polygon handler.
                NativeMap.TapMap(new LatLng(41.92, 12.52));
                NativeMap.TapMap(new LatLng(41.99, 12.52));
                // The handler and the square are removed in the same call, so later tests don't
                // see them.
                App.Map.OnPolygonClicked -= hit;
                App.Map.Shapes.Remove(square);
            });

            // X holds the latitude, the first constructor argument.
            Assert.Equal(41.92, Assert.Single(hits).X);
            Assert.Equal("41.92,41.99", MainThread.Invoke(() => DorteTia.Mobile.ApplicationManager.Evaluate<object>("taps.join(',')").ToString()));
        }
    }
}
