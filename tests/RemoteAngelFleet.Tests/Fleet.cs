extern alias fleet;
using System;
using System.Linq;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RemoteAngelFleet.Tests
{
    /// <summary>
    /// The fleet server stand-in on a free port of 127.0.0.1, the app pointed at it through
    /// REMOTEANGEL_BASEADDRESS, and the shared library started as the platform starts it.
    /// </summary>
    public static class Fleet
    {
        static Fleet()
        {
            var server = fleet::FleetServer.FleetServerHost.StartAsync("http://127.0.0.1:0").GetAwaiter().GetResult();
            Environment.SetEnvironmentVariable("REMOTEANGEL_BASEADDRESS", server.Urls.First() + "/");
            Forms.Init(null, null);
            new DorteTia.Mobile.App();
        }

        public static void Start()
        {
        }
    }
}
