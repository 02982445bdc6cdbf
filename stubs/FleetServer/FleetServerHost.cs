// Stand-in for the fleet back end: the host (127.0.0.1 only), the REST API under /api/v1/RemoteAngel/ and Main.
using System.Net;
using Alrifen.InfoSmartCity.Common.Model.Integration;
using Newtonsoft.Json;

namespace FleetServer;

public static class FleetServerHost
{
    public const string DefaultUrl = "http://127.0.0.1:5080";

    /// <summary>Starts the server on 127.0.0.1 at the url's port (0 = any free port, see app.Urls); the caller stops it.</summary>
    public static async Task<WebApplication> StartAsync(string url)
    {
        var port = new Uri(url).Port;
        var dir = Path.GetDirectoryName(typeof(FleetServerHost).Assembly.Location);
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = dir });
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port));
        var app = builder.Build();
        var store = new FleetStore(Path.Combine(dir, "seed.json"));
        var hub = new SignalRHub(store, app.Lifetime.ApplicationStopping);

        void Post<T>(string name, Func<T, object> handle) => app.MapPost("/api/v1/RemoteAngel/" + name, async ctx =>
        {
            T request;
            try { request = JsonConvert.DeserializeObject<T>(await new StreamReader(ctx.Request.Body).ReadToEndAsync()); }
            catch (JsonException) { request = default; }
            if (request == null)
            {
                ctx.Response.StatusCode = 400;
                return;
            }
            object result;
            try { result = handle(request); }
            catch (BadHttpRequestException e)
            {
                ctx.Response.StatusCode = e.StatusCode;
                return;
            }
            ctx.Response.ContentType = "application/json; charset=utf-8";
            await ctx.Response.WriteAsync(JsonConvert.SerializeObject(result));
        });

        Post<LoginRequestModel>("Login", store.Login);
        Post<FleetListRequestModel>("Fleet", store.Fleet);
        Post<VehicleRouteRequestModel>("VehicleRoute", store.Route);
        Post<RefuelingLogRequestModel>("RefuelingLog", store.Refuelings);
        Post<RefillRequestModel>("Refill", store.Refill);
        Post<DeviceSettingsListRequestModel>("DeviceSettingsList", store.DeviceSettings);
        Post<SetPrivacyRequestModel>("SetPrivacyStatus", r => store.SetPrivacy(r, hub.Push));
        app.Map("/signalr/{action}", ctx => hub.Handle(ctx, ((string)ctx.Request.RouteValues["action"]).ToLowerInvariant()));

        await app.StartAsync();
        return app;
    }
}

public static class Program
{
    public static async Task Main(string[] args)
    {
        var i = Array.FindIndex(args, a => a.StartsWith("--urls"));
        var url = i < 0 ? FleetServerHost.DefaultUrl : args[i].StartsWith("--urls=") ? args[i][7..] : args[i + 1];
        await using var app = await FleetServerHost.StartAsync(url.Split(';')[0]);
        Console.WriteLine("FleetServer (stand-in fleet back end) listening on " + string.Join(", ", app.Urls));
        await app.WaitForShutdownAsync();
    }
}
