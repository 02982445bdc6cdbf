/*
 * Runs the client's login, fleet, route and refueling calls against the fleet server that Fleet's
 * static constructor starts on 127.0.0.1. Each test first logs in, since RemoteAngel keeps the
 * profile and the fleet list in static state. Because the server's data lives for the whole run,
 * the refueling check compares counts before and after instead of fixed numbers.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Alrifen.InfoSmartCity.Common.Model.Integration;
using DorteTia.Mobile.Crypto;
using RemoteAngelFleet.Services.Business;
using Xunit;

namespace RemoteAngelFleet.Tests
{
    public class RemoteAngelTests
    {
        public RemoteAngelTests()
        {
            // Calling the empty method runs Fleet's static constructor once, before the first test
            // that needs the server.
            Fleet.Start();
        }

        /// <summary>
        /// The password is sent as its SHA1 hash, and the stored profile keeps that hash.
        /// </summary>
        static Task<UserProfile> Login(string user, string password) =>
            RemoteAngel.LoginAsync(new LoginRequestModel { Username = user, Password = new SHA1().CalculateHash(password) });

        [Fact]
        public async Task LoginKeepsOnlyAnAuthenticatedProfileAndItsRoles()
        {
            var profile = await Login("demo", "demo");
            var wrong = await Login("demo", "nope");

            Assert.True(profile.IsAuthenticated);
            Assert.False(wrong.IsAuthenticated);
            // The failed login does not replace the authenticated profile held by RemoteAngel.
            Assert.Same(profile, RemoteAngel.UserProfile);
            Assert.Equal(new SHA1().CalculateHash("demo"), RemoteAngel.UserProfile.Password);
            var roles = RemoteAngel.GetUserRoles().Select(r => r.ServiceCode).ToList();
            Assert.Equal("AUTH", roles[0]);
            Assert.Contains("REF", roles);
            // The roles start with AUTH, include REF and contain no tracking role.
            Assert.DoesNotContain(roles, r => r.Contains("TRACKING"));
        }

        [Fact]
        public async Task FleetRouteAndRefuelingsAreTheCustomers()
        {
            await Login("demo", "demo");

            var fleetList = await RemoteAngel.GetFleetListAsync();
            Assert.Same(fleetList, RemoteAngel.GetCachedFleetList());
            // Status "V" picks a moving vehicle, whose route in the last two hours has at least
            // one position that is not a stopover.
            var moving = fleetList.Fleet.First(v => v.Status == "V");

            var route = await RemoteAngel.GetVehicleRouteAsync(new GetVehicleRouteRequest { VehicleId = moving.VehicleId, StartDate = DateTime.Now.AddHours(-2), EndDate = DateTime.Now });
            Assert.Contains(route.VehiclePositionsList, p => !p.IsStopover);

            var before = (await RemoteAngel.GetRefuelingLogAsync(new GetRefuelingLogRequest { VehicleId = moving.VehicleId })).RefuelingList.Count;
            var refill = await RemoteAngel.PostRefillAsync(new GetRefillRequest { VehicleId = moving.VehicleId, Liters = 31.5, Amount = 60 });
            var after = (await RemoteAngel.GetRefuelingLogAsync(new GetRefuelingLogRequest { VehicleId = moving.VehicleId })).RefuelingList;
            Assert.True(refill.IsRefillRegistered);
            Assert.Equal(before + 1, after.Count);
            // The liters sent in the refill come back as the FuelLevel string "31.5".
            Assert.Contains(after, r => r.FuelLevel == "31.5");
        }
    }
}
