/*
 * Checks that the vehicle list rows and the device-settings rows pick the same icon for a given
 * icon type and status, including a null icon type. The checks run against the library that Fleet
 * starts.
 */
using Alrifen.InfoSmartCity.Common.Model.Integration;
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
            // TotalKm passes straight through to the row.
            var vehicle = VehicleItem.CreateFromVehicle(new Vehicle { VehicleId = 7, IconType = iconType, Status = status, TotalKm = "12" });
            // DeviceStatus 1 turns on the row's SettingStatus.
            var device = SetDeviceItem.CreateFromDeviceSettings(new DeviceSettings { VehicleId = 7, IconType = iconType, Status = status, DeviceStatus = 1 });

            Assert.Equal(icon, vehicle.ImageSource);
            Assert.Equal(icon, device.ImageSource);
            Assert.Equal("12", vehicle.TotalKm);
            Assert.True(device.SettingStatus);
        }
    }
}
