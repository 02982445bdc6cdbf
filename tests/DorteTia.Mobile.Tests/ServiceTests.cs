/*
 * Tests the app's own networking pieces without the UI. One test checks the Threading.Timer's due
 * time, period and stop on Dispose. The other checks HttpRestClient.PostHttpAsync against a local
 * HttpListener that answers exactly three requests. After those three the listener is stopped, so
 * the fourth call meets a closed port.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DorteTia.Mobile.Networking;
using Xunit;

namespace DorteTia.Mobile.Tests
{
    public class ServiceTests
    {
        public class Reply
        {
            public string Echo { get; set; }
        }

        [Fact]
        public void TimerRunsAfterTheDueTimeEveryPeriodUntilDisposed()
        {
            int ticks = 0;
            var started = DateTime.UtcNow;
            var firstTick = DateTime.MinValue;
            // The callback first runs after 200 ms and then every 50 ms.
            var timer = new Threading.Timer(state =>
            {
                // Callbacks can run on pool threads, so the counter is updated atomically and the
                // first tick's time is taken from the count that reaches 1.
                if (Interlocked.Increment(ref ticks) == 1)
                    firstTick = DateTime.UtcNow;
            }, null, 200, 50);

            // The test waits up to 10 seconds for at least two ticks, which proves the periodic
            // part runs.
            Assert.True(SpinWait.SpinUntil(() => Volatile.Read(ref ticks) >= 2, 10000));
            timer.Dispose();
            // A callback already in flight at Dispose may still finish. Waiting 150 ms before the
            // snapshot keeps it from counting as a later tick.
            Thread.Sleep(150);
            int afterDispose = Volatile.Read(ref ticks);
            // 200 ms is four periods, so any tick after Dispose would change the count.
            Thread.Sleep(200);

            // 190 rather than 200 ms allows for coarse clock resolution.
            Assert.True(firstTick - started >= TimeSpan.FromMilliseconds(190));
            Assert.Equal(afterDispose, Volatile.Read(ref ticks));
        }

        [Fact]
        public async Task PostHttpSendsJsonAndReadsTheReply()
        {
            using (var server = new HttpListener())
            {
                int port = FreePort();
                server.Prefixes.Add($"http://127.0.0.1:{port}/");
                server.Start();
                var serving = Task.Run(async () =>
                {
                    for (int i = 0; i < 3; i++)
                    {
                        var context = await server.GetContextAsync();
                        string body = new System.IO.StreamReader(context.Request.InputStream).ReadToEnd();
                        // /ok echoes the raw request body as a JSON string inside Echo, so ok.Echo
                        // holds the serialized request. Every other path gets a body that is not
                        // JSON.
                        string reply = context.Request.Url.AbsolutePath == "/ok" ? "{\"Echo\":" + Newtonsoft.Json.JsonConvert.SerializeObject(body) + "}" : "not json";
                        // /missing answers 404, while /garbled answers 200 with the unparsable
                        // body.
                        context.Response.StatusCode = context.Request.Url.AbsolutePath == "/missing" ? 404 : 200;
                        var bytes = Encoding.UTF8.GetBytes(reply);
                        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        context.Response.Close();
                    }
                });
                var client = new HttpRestClient();
                string baseAddress = $"http://127.0.0.1:{port}/";

                var ok = await client.PostHttpAsync<Reply, Reply>(baseAddress, "ok", new Reply { Echo = "hi" });
                var missing = await client.PostHttpAsync<Reply, Reply>(baseAddress, "missing", new Reply());
                var garbled = await client.PostHttpAsync<Reply, Reply>(baseAddress, "garbled", new Reply());
                // The test waits for all three requests to be served before the listener is
                // stopped.
                await serving;
                server.Stop();
                // The listener is stopped, so this call fails to connect.
                var unreachable = await client.PostHttpAsync<Reply, Reply>(baseAddress, "ok", new Reply());

                Assert.Equal("{\"Echo\":\"hi\"}", ok.Echo);
                // A 404 status, an unparsable body and a failed connection all yield null instead
                // of an exception.
                Assert.Null(missing);
                Assert.Null(garbled);
                Assert.Null(unreachable);
            }
        }

        static int FreePort()
        {
            // Port 0 lets the OS pick a free port. Stopping the listener releases the port so
            // HttpListener can bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
