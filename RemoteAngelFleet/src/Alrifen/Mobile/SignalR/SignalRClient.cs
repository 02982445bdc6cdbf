using System;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR.Client;

namespace Alrifen.Mobile.SignalR
{
    /// <summary>
    /// Command ids of the device settings, as the hub's Send takes them.
    /// </summary>
    public enum WSMessageCode
    {
        CMD_LOCK_ENGINE = 1,
        CMD_MOVEMENT_LOCK = 2
    }

    /// <summary>
    /// The one hub connection of the process. The newest client gets the messages the hub pushes.
    /// </summary>
    public class SignalRClient
    {
        private const string HubName = "FleetHub";

        private static HubConnection _connection;
        private static IHubProxy _hubProxy;
        private static SignalRClient _current;

        public event Action OnMessageReceived;

        public SignalRClient(string url)
        {
            if (_connection == null)
            {
                _connection = new HubConnection(url);
                _hubProxy = _connection.CreateHubProxy(HubName);
                _connection.Received += message => _current?.OnMessageReceived?.Invoke();
            }
            _current = this;
        }

        public static bool IsConnected
        {
            get { return _connection != null && _connection.State == ConnectionState.Connected; }
        }

        public static IHubProxy GetHubProxy
        {
            get { return _hubProxy; }
        }

        public Task Start()
        {
            return _connection.Start();
        }
    }
}
