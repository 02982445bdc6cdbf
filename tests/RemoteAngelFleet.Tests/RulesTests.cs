using System;
using System.Collections.Generic;
using Alrifen.Dialogs;
using Alrifen.InfoSmartCity.Common.Model.Integration;
using Alrifen.Mobile.Model;
using DorteTia.Mobile;
using DorteTia.Mobile.Model;
using RemoteAngelFleet.Models;
using RemoteAngelFleet.Views;
using Xunit;

namespace RemoteAngelFleet.Tests
{
    public class RulesTests
    {
        public RulesTests()
        {
            Fleet.Start();
        }

        [Theory]
        [InlineData("1", "V", "ic_mezzo_attivo.png")]
        [InlineData("2", "R", "ic_auto_ferma.png")]
        [InlineData("8", "X", "ic_bus_no_gps.png")]
        [InlineData("19", "V", "ic_privacy_list.png")]
        [InlineData(null, "R", "ic_mezzo_fermo.png")]
        public void ListItemsTakeTheIconOfTheirTypeAndStatus(string iconType, string status, string icon)
        {
            var vehicle = VehicleItem.CreateFromVehicle(new Vehicle { VehicleId = 7, IconType = iconType, Status = status, TotalKm = "12" });
            var device = SetDeviceItem.CreateFromDeviceSettings(new DeviceSettings { VehicleId = 7, IconType = iconType, Status = status, DeviceStatus = 1 });

            Assert.Equal(icon, vehicle.ImageSource);
            Assert.Equal(icon, device.ImageSource);
            Assert.Equal("12", vehicle.TotalKm);
            Assert.True(device.SettingStatus);
        }

        [Fact]
        public void MapAndListStatesAgree()
        {
            Assert.Equal(VehiclePinPointState.Stationary, VehiclePinPointState.Halt);
            Assert.Equal(VehiclePinPointState.Moving, VehiclePinPointState.Run);
        }

        [Fact]
        public void MenuScriptGivesOneCommandPerTargetThatNavigatesThere()
        {
            ApplicationManager.Evaluate<object>(App.GetResource("RemoteAngelFleet.Resources.Scripts.NavigationController.js"));
            var commands = ApplicationManager.Evaluate<List<UICommand>>("getMainViewCommands('l1','l2','l3','l4','l5','l6','l7','l8','l9','l10')");
            var targets = new List<string>();
            Action<object, NavigateCommandArgs> navigated = (s, e) => targets.Add(e.Target);
            ApplicationManager.Subscribe(navigated);

            foreach (var command in commands)
                command.Execute(this, new UIMenuCommandArgs { Command = command });

            ApplicationManager.Unsubscribe(navigated);
            Assert.Equal(new[] { "HOMEPAGE", "FLEETMANAGEMENT", "VEHICLESLISTTRACKING", "VEHICLESLISTREPORT", "VEHICLESLISTENGINELOCK", "VEHICLESLISTSERVICE", "PARKING_PROTECTION", "PRIVACY", "CREDITSPAGE", "LOGOUT" }, targets);
            Assert.Equal("l2", commands.Find(c => c.Key == "VEHICLESLISTTRACKING").Title);
            Assert.Equal(new[] { "AUTH" }, commands.Find(c => c.Key == "LOGOUT").Roles);
            Assert.Equal(new[] { "REPORT" }, commands.Find(c => c.Key == "VEHICLESLISTREPORT").Roles);
        }

        [Fact]
        public void IntervalDialogReportsTheChosenDatesWithItsButton()
        {
            var start = new DateTime(2026, 12, 1, 8, 30, 0);
            var dialog = new CustomIntervalDialog(start, start.AddHours(3), "dd/MM/yyyy");
            var events = new List<IntervalDialogEventArgs>();
            dialog.OnButtonClicked += (s, e) => events.Add(e);

            dialog.EndPicker.TimePicker.Time = new TimeSpan(12, 0, 0);
            var buttons = ((Xamarin.Forms.StackLayout)((Xamarin.Forms.StackLayout)dialog.Content).Children[3]).Children;
            ((Xamarin.Forms.Button)buttons[0]).SendClicked();
            ((Xamarin.Forms.Button)buttons[1]).SendClicked();

            Assert.Equal("SET", events[0].Target);
            Assert.Equal(start, events[0].StartDate);
            Assert.Equal(start.Date.AddHours(12), events[0].EndDate);
            Assert.Equal("CANCEL", events[1].Target);
            Assert.Equal(Xamarin.Forms.Color.White, dialog.StartPicker.TextBackroundColor);
        }
    }
}
