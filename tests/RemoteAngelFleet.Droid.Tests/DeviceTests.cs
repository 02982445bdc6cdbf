/*
 * UI tests for the device-settings screens, the restart with a stored profile, the custom
 * renderers, localization and logout. The settings tests open a screen through OpenSettings, which
 * waits until four rows are loaded and the hub is connected. They then flip a row's switch with
 * Toggle and read fresh snapshots of the rows through DeviceItems. Where a test changes the alert
 * answer, the server address or the current culture, it puts it back in a finally block so the
 * later tests start from the same state.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using Alrifen.Mobile.Components;
using Alrifen.Mobile.Droid.Renderers;
using Android.Graphics.Drawables;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static RemoteAngelFleet.Droid.Tests.Phone;

namespace RemoteAngelFleet.Droid.Tests
{
    /// <summary>Device settings, the restart with a stored profile, logout, and the head's services.</summary>
    public partial class AppTests
    {
        /// <summary>
        /// Cast throws if any row is not a SetDeviceItem; ToArray returns a snapshot, so callers
        /// poll it again instead of holding one array.
        /// </summary>
        static Models.SetDeviceItem[] DeviceItems(ListView list) =>
            MainThread.Invoke(() => ((IEnumerable)list.ItemsSource).Cast<Models.SetDeviceItem>().ToArray());

        /// <summary>The user flips the switch in the vehicle's row.</summary>
        static Components.ListSwitch Toggle(ListView list, int vehicleId)
        {
            // The row index comes from ItemsSource and is reused on TemplatedItems, so both must
            // list the rows in the same order; an unknown vehicleId gives FindIndex -1 and the
            // indexer throws.
            return MainThread.Invoke(() =>
            {
                var items = ((IEnumerable)list.ItemsSource).Cast<Models.SetDeviceItem>().ToList();
                var cell = (ViewCell)list.TemplatedItems[items.FindIndex(i => i.ID == vehicleId)];
                var toggle = Find<Components.ListSwitch>(cell.View).Single();
                // A disabled switch is what C02 waits to clear after a failed request, so flipping
                // only an enabled one keeps each toggle to one request.
                Assert.True(toggle.IsEnabled);
                toggle.IsToggled = !toggle.IsToggled;
                // The switch is returned so a caller can wait on its IsEnabled after the request
                // ends.
                return toggle;
            });
        }

        static ListView OpenSettings(string target)
        {
            // Capturing the current screen first keeps the wait from passing on a settings page
            // that was already showing.
            var before = Screen;
            TapMenu(target);
            WaitFor(() => Screen is Views.SetDevicePage && Screen != before, target);
            var list = Find<Components.SetDeviceListView>(Screen).Single();
            // The toggles below depend on the hub's push to reload the list, so the connection is
            // awaited along with the four rows.
            WaitSteady(() => DeviceItems(list).Length == 4 && Alrifen.Mobile.SignalR.SignalRClient.IsConnected, "device list and hub");
            return list;
        }

        [Fact]
        public void C01_EngineLockAsksThenSendsAndTheListReloadsFromThePush()
        {
            var list = OpenSettings("VEHICLESLISTENGINELOCK");
            Assert.DoesNotContain(DeviceItems(list), i => i.ID == 102 && i.SettingStatus);
            int before = Platform.Alerts.Count;
            var answer = Platform.AlertAnswer;
            try
            {
                // An answer of false cancels the confirmation; the switch must fall back to off
                // without any change being sent.
                Platform.AlertAnswer = _ => false;
                Toggle(list, 102);
                NextAlert(before, "confirmation to cancel");
                WaitFor(() => !DeviceItems(list).Single(i => i.ID == 102).SettingStatus, "the switch back off on cancel");
            }
            finally
            {
                // Restored before the second toggle, so that one is answered by the previous
                // handler.
                Platform.AlertAnswer = answer;
            }
            before = Platform.Alerts.Count;
            // Keeping the old row object lets the wait below require a different instance, which
            // passes only when the list is rebuilt from the push, not when the old row's switch
            // flips.
            var toggled = DeviceItems(list).Single(i => i.ID == 102);
            Toggle(list, 102);
            Assert.Equal(Resources.AppResources.EngineLockConfirmationStr, NextAlert(before, "confirmation").Message);
            WaitFor(() => DeviceItems(list).Any(i => i.ID == 102 && i.SettingStatus && i != toggled), "engine locked after the hub's message");

            // Typing "DZ8" leaves exactly one row, DZ871MN.
            MainThread.Invoke(() => Find<SearchBar>(Screen).Single().Text = "DZ8");
            Assert.Equal("DZ871MN", Assert.Single(DeviceItems(list)).LicensePlate);
        }

        [Fact]
        public void C02_PrivacyGoesThroughTheServerAndReloads()
        {
            var list = OpenSettings("PRIVACY");
            // Privacy starts on for vehicle 104, and the toggle below turns it off.
            Assert.Contains(DeviceItems(list), i => i.ID == 104 && i.SettingStatus);
            int before = Platform.Alerts.Count;
            var toggled = DeviceItems(list).Single(i => i.ID == 104);
            Toggle(list, 104);
            WaitFor(() => DeviceItems(list).Any(i => i.ID == 104 && !i.SettingStatus && i != toggled), "privacy off after the server's message");
            // Privacy changes show no confirmation, so the alert count is unchanged.
            Assert.Equal(before, Platform.Alerts.Count);

            var server = Services.Business.RemoteAngel.BaseAddress;
            try
            {
                // With the address pointing here the request fails; the switch must become enabled
                // again, and the finally block restores the real address.
                Services.Business.RemoteAngel.BaseAddress = "http://127.0.0.1:9/";
                var toggle = Toggle(list, 104);
                WaitFor(() => toggle.IsEnabled, "the switch enabled again after the request failed");
            }
            finally
            {
                Services.Business.RemoteAngel.BaseAddress = server;
            }
        }

        [Fact]
        public void C03_RestartWithStoredProfileLogsInAgainAndShowsHome()
        {
            // The test waits for Process.Killed to be set after finishing the activity; the
            // assertion message states that OnDestroy kills the process, so Launch starts a fresh
            // one that must log in from the stored profile.
            MainThread.Invoke(() => Android.App.Activity.Current.Finish());
            Assert.True(Android.OS.Process.Killed.Wait(TimeSpan.FromSeconds(5)), "MainActivity.OnDestroy kills the process");
            Launch();
            WaitForScreen<Views.HomePage>();
            // The profile restored on start carries the user "demo".
            Assert.Equal("demo", Services.Business.RemoteAngel.UserProfile.Username);
        }

        [Fact]
        public void C04_LabelAndFrameRenderersDrawTheRoundedBackground()
        {
            MainThread.Invoke(() => BaseNavigationController.NavigateTo("CONSUMPTIONINPUT"));
            var page = WaitForScreen<Views.ConsumptionInputPage>();
            // The label is built in code and placed on a real page, so its renderer is created and
            // can be inspected.
            var label = new CustomLabel { Text = "42", CurvedBackgroundColor = Color.FromRgb(0, 119, 119), CurvedCornerRadius = 10 };
            var frame = new CustomFrame();
            MainThread.Invoke(() => page.Content = new StackLayout { Children = { label, frame } });
            var renderer = RendererOf<CustomLabelRender>(label);
            var background = Assert.IsType<GradientDrawable>(renderer.Control.Background);
            Assert.Equal(new Android.Graphics.Color(0, 119, 119, 255).ToArgb(), background.Color);
            Assert.Equal(ShapeType.Rectangle, background.Shape);
            // The radius given on the label is 10, but the drawable is expected to carry 30.
            Assert.Equal(30f, background.CornerRadius);
            Assert.Equal(9, renderer.Control.PaddingLeft);
            Assert.Equal("42", renderer.Control.Text);
            // The frame renderer is only checked to be attached to the frame.
            Assert.Same(frame, RendererOf<CustomFrameRenderer>(frame).Element);
        }

        [Fact]
        public void C05_LocalizeFollowsTheDeviceLocale()
        {
            var culture = CultureInfo.CurrentCulture;
            try
            {
                // Localize is first created directly and then resolved through DependencyService;
                // both must follow whichever culture is current.
                CultureInfo.CurrentCulture = new CultureInfo("it-IT");
                Assert.Equal("it-IT", new Localize().GetCurrentCultureInfo().Name);
                CultureInfo.CurrentCulture = new CultureInfo("sr-Latn-RS");
                Assert.Equal("sr-Latn-RS", DependencyService.Get<ILocalize>().GetCurrentCultureInfo().Name);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void C06_LogoutDeletesTheStoredProfile()
        {
            // Exactly one profile must be stored before logout, and none after it.
            Assert.Single(StoredProfiles());
            TapMenu("LOGOUT");
            WaitForScreen<Views.LoginPage>();
            Assert.Empty(StoredProfiles());
            Browser("Content/LoginView.html");
        }
    }
}
