// Stand-in for the fleet back end: the seed data it ships and the state it keeps (tokens, refuelings, device commands).
using System.Globalization;
using System.Security.Cryptography;
using Alrifen.InfoSmartCity.Common.Model.Integration;
using Newtonsoft.Json;

namespace FleetServer;

public class SeedUser
{
    public string Username, PasswordSha1, Credits;
    public int CustomerId, CustomerTypeId;
    public Dictionary<string, int> Features; // ServiceCode -> CommandId
}

public class SeedVehicle
{
    public int VehicleId, CustomerId;
    public string IconText, LicensePlate, Model, IconType, Driver, TotalKm, Status;
    public Dictionary<int, int> States = new(); // CommandId -> 0/1
    public List<SeedPoint> Route;
}

public class SeedPoint
{
    public int Ago, Stop; // minutes before now; stopover minutes
    public double Lat, Lon;
    public string Speed, Km;
}

public class SeedRefueling
{
    public int RefuelingId, VehicleId, Ago; // hours before start
    public string PartialKm, FuelLevel;
}

public class Seed
{
    public List<SeedUser> Users;
    public List<SeedVehicle> Vehicles;
    public List<SeedRefueling> Refuelings;
}

public class FleetStore
{
    readonly object _gate = new();
    readonly Seed _seed;
    readonly Dictionary<string, SeedUser> _tokens = new();
    readonly List<(int VehicleId, Refueling R)> _refuelings;

    public FleetStore(string seedPath)
    {
        _seed = JsonConvert.DeserializeObject<Seed>(File.ReadAllText(seedPath));
        var start = DateTime.Now;
        _refuelings = _seed.Refuelings.Select(r => (r.VehicleId, new Refueling
        {
            RefuelingId = r.RefuelingId, Date = start.AddHours(-r.Ago), PartialKm = r.PartialKm, FuelLevel = r.FuelLevel
        })).ToList();
    }

    static Exception Status(int code) => new BadHttpRequestException("HTTP " + code, code);

    public UserProfile Login(LoginRequestModel req)
    {
        var u = _seed.Users.FirstOrDefault(x => x.Username == req.Username);
        if (u == null || !string.Equals(u.PasswordSha1, req.Password, StringComparison.OrdinalIgnoreCase))
            return new UserProfile { Username = req.Username };
        var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
        lock (_gate) _tokens[token] = u;
        return new UserProfile
        {
            Username = u.Username, IsAuthenticated = true, CustomerId = u.CustomerId, SessionId = Random.Shared.Next(1000, 1000000),
            FeaturesEnabled = u.Features.Select(f => new ServiceDictionary { ServiceCode = f.Key, CommandId = f.Value }).ToList(),
            Token = token, CustomerTypeId = u.CustomerTypeId
        };
    }

    SeedUser User(string token)
    {
        lock (_gate) return _tokens.GetValueOrDefault(token ?? "") ?? throw Status(401);
    }

    SeedVehicle Vehicle(int customerId, int vehicleId) =>
        _seed.Vehicles.FirstOrDefault(v => v.CustomerId == customerId && v.VehicleId == vehicleId);

    SeedVehicle Own(string token, int vehicleId) => Vehicle(User(token).CustomerId, vehicleId) ?? throw Status(404);

    // Positions are dated back from now, in whole minutes so that dates stay put within a minute.
    static List<VehiclePosition> Positions(SeedVehicle v)
    {
        var now = DateTime.Now;
        now = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerMinute));
        return v.Route.Select(p =>
        {
            DateTime at = now.AddMinutes(-p.Ago), none = default;
            var stop = TimeSpan.FromMinutes(p.Stop);
            return new VehiclePosition
            {
                PositionDate = at, Latitude = p.Lat, Longitude = p.Lon, Speed = p.Speed, IsStopover = p.Stop > 0,
                StopoverStartDate = p.Stop > 0 ? at : none, StopoverEndDate = p.Stop > 0 ? at + stop : none,
                StopoverDuration = p.Stop > 0 ? stop.ToString(@"hh\:mm\:ss") : null,
                IconType = v.IconType, LicensePlate = v.LicensePlate, Driver = v.Driver, PartialKm = p.Km
            };
        }).OrderBy(p => p.PositionDate).ToList();
    }

    public FleetList Fleet(FleetListRequestModel req)
    {
        var cid = User(req.Token).CustomerId;
        return new FleetList
        {
            Fleet = _seed.Vehicles.Where(v => v.CustomerId == cid).Select(v =>
            {
                var last = Positions(v).LastOrDefault() ?? new VehiclePosition { Speed = "0" };
                return new Vehicle
                {
                    VehicleId = v.VehicleId, IconText = v.IconText, LicensePlate = v.LicensePlate, Model = v.Model,
                    IconType = v.IconType, Driver = v.Driver, TotalKm = v.TotalKm, Status = v.Status, Speed = last.Speed,
                    PositionDate = last.PositionDate.ToString("yyyy-MM-ddTHH:mm:ss"), Latitude = last.Latitude, Longitude = last.Longitude
                };
            }).ToList()
        };
    }

    public VehicleRoute Route(VehicleRouteRequestModel req)
    {
        var v = Own(req.Token, req.VehicleId);
        // A date left unset (year 1) is no bound; a UTC date is compared in local time like the seed dates.
        static DateTime? Bound(DateTime d) => d.Year <= 1 ? null : d.Kind == DateTimeKind.Utc ? d.ToLocalTime() : d;
        DateTime from = Bound(req.StartDate) ?? DateTime.MinValue, to = Bound(req.EndDate) ?? DateTime.MaxValue;
        return new VehicleRoute
        {
            VehiclePositionsList = Positions(v).Where(p => p.IsStopover
                ? p.StopoverStartDate <= to && p.StopoverEndDate >= from
                : p.PositionDate >= from && p.PositionDate <= to).ToList()
        };
    }

    public RefuelingLog Refuelings(RefuelingLogRequestModel req)
    {
        var v = Own(req.Cookie, req.VehicleId);
        lock (_gate)
            return new RefuelingLog
            {
                RefuelingList = _refuelings.Where(r => r.VehicleId == v.VehicleId && (req.RefuelingMonth == 0 || r.R.Date.Month == req.RefuelingMonth))
                    .Select(r => r.R).OrderBy(r => r.Date).ToList()
            };
    }

    public Refill Refill(RefillRequestModel req)
    {
        var v = Vehicle(User(req.Cookie).CustomerId, req.VehicleId);
        if (v == null) return new Refill { ErrorCode = 1 };
        lock (_gate)
            _refuelings.Add((v.VehicleId, new Refueling
            {
                RefuelingId = _refuelings.Max(r => r.R.RefuelingId) + 1, Date = req.RefuelingDate, PartialKm = "0",
                FuelLevel = req.Liters.ToString(CultureInfo.InvariantCulture)
            }));
        return new Refill { IsRefillRegistered = true };
    }

    public DeviceSettingsList DeviceSettings(DeviceSettingsListRequestModel req)
    {
        var u = User(req.Token);
        lock (_gate)
            return new DeviceSettingsList
            {
                GTFleetCredits = u.Credits,
                DeviceSettingsResultList = _seed.Vehicles.Where(v => v.CustomerId == u.CustomerId).Select(v => new DeviceSettings
                {
                    VehicleId = v.VehicleId, IconText = v.IconText, LicensePlate = v.LicensePlate, IconType = v.IconType,
                    Status = v.Status, DeviceStatus = v.States.GetValueOrDefault(req.CommandId), Enabled = true
                }).ToList()
            };
    }

    /// <summary>Stores a command state (0/1) of a customer's vehicle; returns an error text, or null when stored.</summary>
    public string SetState(int customerId, int vehicleId, int commandId, int value)
    {
        var v = Vehicle(customerId, vehicleId);
        if (v == null) return $"Vehicle {vehicleId} does not belong to customer {customerId}";
        if (commandId is not (1 or 2 or 5 or 6)) return "Unknown command " + commandId;
        if (value is not (0 or 1)) return "Value must be 0 or 1";
        lock (_gate) v.States[commandId] = value;
        return null;
    }

    public SetPrivacyResult SetPrivacy(SetPrivacyRequestModel req, Action<int, int, int, int> push)
    {
        var v = Own(req.Token, req.VehicleId);
        SetState(v.CustomerId, v.VehicleId, 6, req.Enabled ? 1 : 0);
        push(v.CustomerId, v.VehicleId, 6, req.Enabled ? 1 : 0);
        return new SetPrivacyResult { Result = true, CustomerId = v.CustomerId, VehicleId = v.VehicleId };
    }
}
