// Stand-in for the fleet back end: its SignalR hub "FleetHub" under /signalr, speaking the ASP.NET SignalR 2
// wire protocol (negotiate, connect/reconnect/poll over serverSentEvents or longPolling, start, send, ping, abort).
using System.Collections.Concurrent;
using System.Security.Cryptography;
using Microsoft.AspNetCore.WebUtilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FleetServer;

public class SignalRHub
{
    const int KeepAliveSeconds = 5, PollSeconds = 30;
    readonly FleetStore _store;
    readonly CancellationToken _stopping;
    readonly ConcurrentDictionary<string, CancellationTokenSource> _connections = new(); // by connection token
    readonly List<(long Id, JObject Message)> _log = new();
    long _last;
    TaskCompletionSource _tick = new(TaskCreationOptions.RunContinuationsAsynchronously);

    public SignalRHub(FleetStore store, CancellationToken stopping) => (_store, _stopping) = (store, stopping);

    /// <summary>Sends commandResult(customerId, vehicleId, commandId, value) to every connected client.</summary>
    public void Push(int customerId, int vehicleId, int commandId, int value)
    {
        var m = new JObject { ["H"] = "FleetHub", ["M"] = "commandResult", ["A"] = new JArray(customerId, vehicleId, commandId, value) };
        TaskCompletionSource tick;
        lock (_log)
        {
            _log.Add((++_last, m));
            if (_log.Count > 1000) _log.RemoveAt(0);
            tick = _tick;
            _tick = new(TaskCreationOptions.RunContinuationsAsynchronously);
        }
        tick.TrySetResult();
    }

    (string Json, int Count, Task Tick) Since(ref long cursor, bool init)
    {
        lock (_log)
        {
            if (cursor > _last) cursor = _last;
            long c = cursor;
            var messages = _log.Where(x => x.Id > c).Select(x => x.Message).ToList();
            cursor = _last;
            var envelope = new JObject { ["C"] = cursor.ToString(), ["M"] = new JArray(messages) };
            if (init) envelope["S"] = 1;
            return (envelope.ToString(Formatting.None), messages.Count, _tick.Task);
        }
    }

    public async Task Handle(HttpContext ctx, string action)
    {
        var q = ctx.Request.Query;
        string token = q["connectionToken"], transport = q["transport"];
        if (action == "negotiate")
        {
            token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
            _connections[token] = new CancellationTokenSource();
            await Json(ctx, new JObject
            {
                ["Url"] = ctx.Request.PathBase + "/signalr", ["ConnectionToken"] = token, ["ConnectionId"] = Guid.NewGuid().ToString(),
                ["KeepAliveTimeout"] = 20.0, ["DisconnectTimeout"] = 30.0, ["ConnectionTimeout"] = (double)PollSeconds,
                ["TryWebSockets"] = false, ["ProtocolVersion"] = (string)q["clientProtocol"] ?? "1.5",
                ["TransportConnectTimeout"] = 5.0, ["LongPollDelay"] = 0.0
            });
            return;
        }
        if (action == "ping")
        {
            await Json(ctx, new JObject { ["Response"] = "pong" });
            return;
        }
        if (token == null || !_connections.TryGetValue(token, out var conn))
        {
            ctx.Response.StatusCode = 403;
            return;
        }
        switch (action)
        {
            case "start":
                await Json(ctx, new JObject { ["Response"] = "started" });
                break;
            case "abort":
                if (_connections.TryRemove(token, out var cts)) cts.Cancel();
                break;
            case "send":
                var form = QueryHelpers.ParseQuery(await new StreamReader(ctx.Request.Body).ReadToEndAsync());
                await Json(ctx, Invoke(form.GetValueOrDefault("data")));
                break;
            case "connect" or "reconnect" or "poll":
                // a new connection gets what is pushed from now on; a reconnect or poll what followed its messageId
                long cursor = long.TryParse(q["messageId"], out var m) ? m : long.MaxValue;
                using (var linked = CancellationTokenSource.CreateLinkedTokenSource(ctx.RequestAborted, _stopping, conn.Token))
                {
                    if (transport == "serverSentEvents") await Sse(ctx, cursor, action == "connect", linked.Token);
                    else if (transport == "longPolling") await Poll(ctx, cursor, action == "connect", linked.Token);
                    else ctx.Response.StatusCode = 400;
                }
                break;
            default:
                ctx.Response.StatusCode = 404;
                break;
        }
    }

    async Task Sse(HttpContext ctx, long cursor, bool init, CancellationToken ct)
    {
        ctx.Response.ContentType = "text/event-stream";
        try
        {
            await Event(ctx, "initialized", ct);
            var (json, count, tick) = Since(ref cursor, init);
            if (init || count > 0) await Event(ctx, json, ct);
            while (!ct.IsCancellationRequested)
            {
                await Task.WhenAny(tick, Task.Delay(KeepAliveSeconds * 1000, ct));
                if (ct.IsCancellationRequested) break;
                (json, count, tick) = Since(ref cursor, false);
                await Event(ctx, count > 0 ? json : "{}", ct);
            }
        }
        catch (Exception e) when (ct.IsCancellationRequested || e is IOException) { }
    }

    static async Task Event(HttpContext ctx, string data, CancellationToken ct)
    {
        await ctx.Response.WriteAsync("data: " + data + "\n\n", ct);
        await ctx.Response.Body.FlushAsync(ct);
    }

    async Task Poll(HttpContext ctx, long cursor, bool init, CancellationToken ct)
    {
        var (json, count, tick) = Since(ref cursor, init);
        if (!init && count == 0)
        {
            await Task.WhenAny(tick, Task.Delay(PollSeconds * 1000, ct));
            if (ctx.RequestAborted.IsCancellationRequested) return;
            (json, _, _) = Since(ref cursor, false);
        }
        ctx.Response.ContentType = "application/json; charset=utf-8";
        await ctx.Response.WriteAsync(json);
    }

    // A hub call {"H":"FleetHub","M":"Send","A":[customerId, vehicleId, commandId, value],"I":"0"}; the reply {"I":"0"} or {"I":"0","E":error}.
    JObject Invoke(string data)
    {
        var reply = new JObject();
        try
        {
            var call = JObject.Parse(data);
            reply["I"] = call["I"];
            if (!"FleetHub.Send".Equals(call["H"] + "." + call["M"], StringComparison.OrdinalIgnoreCase) || call["A"] is not JArray { Count: 4 } a)
                throw new ArgumentException("FleetHub has one method: Send(customerId, vehicleId, commandId, value)");
            int[] n = a.Select(x => x.Type == JTokenType.Boolean ? ((bool)x ? 1 : 0) : (int)x).ToArray();
            var error = _store.SetState(n[0], n[1], n[2], n[3]);
            if (error != null) reply["E"] = error;
            else Push(n[0], n[1], n[2], n[3]);
        }
        catch (Exception e)
        {
            reply["E"] = e.Message;
        }
        return reply;
    }

    static Task Json(HttpContext ctx, JObject o)
    {
        ctx.Response.ContentType = "application/json; charset=utf-8";
        return ctx.Response.WriteAsync(o.ToString(Formatting.None));
    }
}
