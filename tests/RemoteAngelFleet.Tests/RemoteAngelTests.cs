using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Alrifen.InfoSmartCity.Common.Model.Integration;
using Alrifen.Mobile.SignalR;
using DorteTia.Mobile.Crypto;
using RemoteAngelFleet.Services.Business;
using Xunit;

namespace RemoteAngelFleet.Tests
{
    public class RemoteAngelTests
    {
        public RemoteAngelTests()
        {
            Fleet.Start();
        }

        static Task<UserProfile> Login(string user, string password) =>
            RemoteAngel.LoginAsync(new LoginRequestModel { Username = user, Password = new SHA1().CalculateHash(password) });

        [Fact]
        public async Task LoginKeepsOnlyAnAuthenticatedProfileAndItsRoles()
        {
            var profile = await Login("demo", "demo");
            var wrong = await Login("demo", "nope");

            Assert.True(profile.IsAuthenticated);
            Assert.False(wrong.IsAuthenticated);
            Assert.Same(profile, RemoteAngel.UserProfile);
            Assert.Equal(new SHA1().CalculateHash("demo"), RemoteAngel.UserProfile.Password);
            var roles = RemoteAngel.GetUserRoles().Select(r => r.ServiceCode).ToList();
            Assert.Equal("AUTH", roles[0]);
            Assert.Contains("REF", roles);
            Assert.DoesNotContain(roles, r => r.Contains("TRACKING"));
        }

        [Fact]
        public async Task FleetRouteAndRefuelingsAreTheCustomers()
        {
            await Login("demo", "demo");

            var fleetList = await RemoteAngel.GetFleetListAsync();
            Assert.Same(fleetList, RemoteAngel.GetCachedFleetList());
            var moving = fleetList.Fleet.First(v => v.Status == "V");

            var route = await RemoteAngel.GetVehicleRouteAsync(new GetVehicleRouteRequest { VehicleId = moving.VehicleId, StartDate = DateTime.Now.AddHours(-2), EndDate = DateTime.Now });
            Assert.Contains(route.VehiclePositionsList, p => !p.IsStopover);
            Assert.All(route.VehiclePositionsList.Where(p => !p.IsStopover), p => Assert.InRange(p.PositionDate, DateTime.Now.AddHours(-2).AddMinutes(-1), DateTime.Now));
            var all = await RemoteAngel.GetVehicleRouteAsync(new GetVehicleRouteRequest { VehicleId = moving.VehicleId });
            Assert.True(all.VehiclePositionsList.Count > route.VehiclePositionsList.Count);

            var before = (await RemoteAngel.GetRefuelingLogAsync(new GetRefuelingLogRequest { VehicleId = moving.VehicleId })).RefuelingList.Count;
            var refill = await RemoteAngel.PostRefillAsync(new GetRefillRequest { VehicleId = moving.VehicleId, Liters = 31.5, Amount = 60 });
            var after = (await RemoteAngel.GetRefuelingLogAsync(new GetRefuelingLogRequest { VehicleId = moving.VehicleId })).RefuelingList;
            Assert.True(refill.IsRefillRegistered);
            Assert.Equal(before + 1, after.Count);
            Assert.Contains(after, r => r.FuelLevel == "31.5");

            var foreign = await RemoteAngel.PostRefillAsync(new GetRefillRequest { VehicleId = 201 });
            Assert.False(foreign.IsRefillRegistered);
        }

        [Fact]
        public async Task HubSendAndPrivacyChangeTheDeviceSettings()
        {
            var profile = await Login("demo", "demo");
            var client = new SignalRClient(Fleet.BaseAddress);
            int messages = 0;
            client.OnMessageReceived += () => Interlocked.Increment(ref messages);
            await client.Start();
            Assert.True(SignalRClient.IsConnected);

            var vehicle = (await RemoteAngel.DeviceSettingsList((int)WSMessageCode.CMD_LOCK_ENGINE)).DeviceSettingsResultList.First();
            int toggled = 1 - vehicle.DeviceStatus;
            await SignalRClient.GetHubProxy.Invoke("Send", profile.CustomerId, vehicle.VehicleId, (int)WSMessageCode.CMD_LOCK_ENGINE, toggled);
            var locked = (await RemoteAngel.DeviceSettingsList(1)).DeviceSettingsResultList.First(d => d.VehicleId == vehicle.VehicleId);
            Assert.Equal(toggled, locked.DeviceStatus);

            var privacy = await RemoteAngel.SetPrivacy(new SetPrivacyRequestModel { CommandId = 6, VehicleId = vehicle.VehicleId, Enabled = true });
            Assert.True(privacy.Result);
            Assert.Equal(1, (await RemoteAngel.DeviceSettingsList(6)).DeviceSettingsResultList.First(d => d.VehicleId == vehicle.VehicleId).DeviceStatus);
            Assert.True(SpinWait.SpinUntil(() => messages >= 2, 5000));
        }

        [Fact]
        public async Task AWrongTokenIsRefused()
        {
            await Login("demo", "demo");
            RemoteAngel.UserProfile.Token = "stale";

            Assert.Null(await RemoteAngel.GetFleetListAsync());
            Assert.Null(await RemoteAngel.DeviceSettingsList(1));
        }
    }
}
