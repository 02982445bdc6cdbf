/*
 * A static client for a remote fleet HTTP API: each method builds a request model, posts it
 * through one shared HttpRestClient to BaseAddress with an endpoint name appended to
 * RemoteAngelAPI, and returns the deserialized response. LoginAsync has to succeed first, because
 * it stores the UserProfile whose Token and CustomerId every later request reads. Calling those
 * methods before a successful login throws a NullReferenceException. The fleet list is also kept
 * in ApplicationManager under a fixed key, so GetCachedFleetList can skip the network after the
 * first successful fetch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using RemoteAngelFleet;

using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using DorteTia.Mobile.Networking;
using Plugin.Connectivity.Abstractions;
using Plugin.Connectivity;
using Alrifen.InfoSmartCity.Common.Model.Integration;
using static DorteTia.Mobile.App;
using Alrifen.Mobile;

namespace RemoteAngelFleet.Services.Business
{
    public static class RemoteAngel
    {
        /// <summary>
        /// Both addresses are read from Globals once, when the class is initialized, so later
        /// changes to Globals do not reach these fields. They stay public and writable.
        /// </summary>
        public static string BaseAddress = Globals.BaseAddress;
        public static string RemoteAngelAPI = Globals.RemoteAngelAPI;

        /// <summary>
        /// One client instance is shared by every call in this class.
        /// </summary>
        private static HttpRestClient _request = new HttpRestClient();

        /// <summary>
        /// Null until a login succeeds. A later failed login leaves the previous profile in place.
        /// </summary>
        public static UserProfile UserProfile { get; private set; } = null;

        public static async Task<UserProfile> LoginAsync(LoginRequestModel loginRequestModel)
        {
            var myResult = await _request.PostHttpAsync<LoginRequestModel, UserProfile>(BaseAddress, RemoteAngelAPI + "Login", loginRequestModel);

            // Only an authenticated response is stored, but myResult is returned either way, so
            // callers must check IsAuthenticated themselves.
            if (myResult != null && myResult.IsAuthenticated)
            {
                UserProfile = myResult;
                // The entered credentials are kept in memory on the stored profile for as long as
                // it lives.
                UserProfile.Username = loginRequestModel.Username;
                UserProfile.Password = loginRequestModel.Password;
                UserProfile.Token = myResult.Token;
                UserProfile.CustomerTypeId = myResult.CustomerTypeId;
            }

            return myResult;
        }

        public static bool IsAuthenticated
        {
            // False both before any login and when the stored profile is not authenticated.
            get { return UserProfile != null && UserProfile.IsAuthenticated; }
        }

        /// <summary>
        /// With no profile the result is an empty list. Otherwise a synthetic AUTH entry with
        /// CommandId 0 comes first if the user is authenticated, followed by the enabled features
        /// in their original order.
        /// </summary>
        public static List<ServiceDictionary> GetUserRoles()
        {

            List<ServiceDictionary> retVal = new List<ServiceDictionary>();
            if (UserProfile != null)
            {
                if (UserProfile.IsAuthenticated)
                {
                    Alrifen.InfoSmartCity.Common.Model.Integration.ServiceDictionary authRole = new Alrifen.InfoSmartCity.Common.Model.Integration.ServiceDictionary() { ServiceCode = "AUTH", CommandId = 0 };
                    retVal.Add(authRole);
                }

                if (UserProfile.FeaturesEnabled != null)
                {
                    foreach (var item in UserProfile.FeaturesEnabled)
                    {
                        // The match is case-sensitive and by substring. For example, features
                        // "GPS_TRACKING" and "REFUEL" give [AUTH, REFUEL].
                        if (!item.ServiceCode.Contains("TRACKING"))
                        {
                            retVal.Add(item);
                        }
                    }
                }
            }

            return retVal;
        }

        public static FleetList GetCachedFleetList()
        {
            // The as cast gives null both when the key is missing and when it holds something
            // other than a FleetList, and either case triggers a fetch.
            var fleetList = ApplicationManager.Get("CACHED_FLEETLIST") as FleetList;

            if (fleetList == null)
            {
                // Blocks the calling thread until the fetch completes; the fetch runs on the thread
                // pool, so a caller on the UI thread does not wait on its own continuations. If
                // UserProfile is null this throws, wrapped in an AggregateException. A null result
                // is returned as is and not cached, so the next call tries the network again.
                fleetList = Task.Run(GetFleetListAsync).Result;
            }

            return fleetList;
        }

        public static async Task<FleetList> GetFleetListAsync()
        {
            // Throws if no login has stored a UserProfile.
            var fleetListRequest = new FleetListRequestModel()
            {
                Token = UserProfile.Token,
                CustomerId = UserProfile.CustomerId,
            };

            var myResult = await _request.PostHttpAsync<FleetListRequestModel, FleetList>(BaseAddress, RemoteAngelAPI + "Fleet", fleetListRequest);

            if (myResult != null)
            {
                // Only non-null responses are cached, and each one replaces the previous list.
                // Nothing in this class removes the entry, so once it is set GetCachedFleetList
                // keeps returning it.
                ApplicationManager.Set("CACHED_FLEETLIST", myResult);
            }

            return myResult;
        }

        public static async Task<VehicleRoute> GetVehicleRouteAsync(GetVehicleRouteRequest vehicleRouteRequest)
        {
            var request = new VehicleRouteRequestModel()
            {
                Token = UserProfile.Token,
                VehicleId = vehicleRouteRequest.VehicleId,
                StartDate = vehicleRouteRequest.StartDate,
                EndDate = vehicleRouteRequest.EndDate,
            };

            // A date equal to default(DateTime), 1 January 0001, is sent as that same default
            // value. Any other date is passed through unchanged, and EndDate is handled the same
            // way below.
            if (!vehicleRouteRequest.StartDate.Equals(new DateTime()))
            {
                request.StartDate = vehicleRouteRequest.StartDate;
            }
            else
            {
                request.StartDate = new DateTime();
            }

            if (!vehicleRouteRequest.EndDate.Equals(new DateTime()))
            {
                request.EndDate = vehicleRouteRequest.EndDate;
            }
            else
            {
                request.EndDate = new DateTime();
            }

            var result = await _request.PostHttpAsync<VehicleRouteRequestModel, VehicleRoute>(BaseAddress, RemoteAngelAPI + "VehicleRoute", request);

            return result;
        }

        public static async Task<RefuelingLog> GetRefuelingLogAsync(GetRefuelingLogRequest refuelingLogRequest)
        {
            // This request model carries the session token in its Cookie field rather than in a
            // Token field.
            var request = new RefuelingLogRequestModel()
            {
                Cookie = UserProfile.Token,
                VehicleId = refuelingLogRequest.VehicleId,
                RefuelingMonth = refuelingLogRequest.RefuelingMonth,
            };

            var result = await _request.PostHttpAsync<RefuelingLogRequestModel, RefuelingLog>(BaseAddress, RemoteAngelAPI + "RefuelingLog", request);

            return result;
        }

        public static async Task<Refill> PostRefillAsync(GetRefillRequest refillRequest)
        {
            var request = new RefillRequestModel()
            {
                Cookie = UserProfile.Token,
                VehicleId = refillRequest.VehicleId,
                Liters = refillRequest.Liters,
                Amount = refillRequest.Amount,
                IsFullUp = refillRequest.IsFullUp,
                IsRealTime = refillRequest.IsRealTime,
                Latitude = refillRequest.Latitude,
                Longitude = refillRequest.Longitude,
                Place = refillRequest.Place,
                Description = refillRequest.Description
            };

            // All of the refill fields are copied one by one from the caller's request, and the
            // stored token is added.
            var result = await _request.PostHttpAsync<Alrifen.InfoSmartCity.Common.Model.Integration.RefillRequestModel, Refill>(BaseAddress, RemoteAngelAPI + "Refill", request);

            return result;
        }

        public static async Task<DeviceSettingsList> DeviceSettingsList(int commandId)
        {
            // The stored customer and token are sent along with the given command id.
            var request = new DeviceSettingsListRequestModel()
            {
                CommandId = commandId,
                CustomerId = UserProfile.CustomerId,
                Token = UserProfile.Token
            };

            var result = await _request.PostHttpAsync
                <DeviceSettingsListRequestModel, DeviceSettingsList>
                (BaseAddress, RemoteAngelAPI + "DeviceSettingsList", request);

            return result;
        }

        public static async Task<SetPrivacyResult> SetPrivacy(SetPrivacyRequestModel request)
        {
            // The caller's request object is modified in place: any CustomerId or Token it already
            // held is overwritten with the logged-in user's values.
            request.CustomerId = UserProfile.CustomerId;
            request.Token = UserProfile.Token;

            var result = await _request.PostHttpAsync
                <SetPrivacyRequestModel, SetPrivacyResult>
                (BaseAddress, RemoteAngelAPI + "SetPrivacyStatus", request);

            return result;
        }

        public static UserProfile GetUserProfile()
        {
            // Returns the same reference as the UserProfile property, which is null before a
            // successful login.
            return UserProfile;
        }
    }
}
