/*
 * Keeps one SignalR connection to the hub named ClientHub. Start reuses it while it is connected
 * and no ConnectionStartEvent has come since. Otherwise Start disposes it, connects anew, waits
 * and returns whether it is connected. Get invokes the hub method of that name and blocks for its
 * result. The lock keeps concurrent Start calls from building two connections.
 */
using System;
using Client.Core.Communication;
using Client.Core.Prism;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.Practices.Prism.Events;
using NLog;

namespace Client.Core.SignalR
{
    public class SignalRClientConnection : IClientConnection
    {
        private const string HubName = "ClientHub";
        private static readonly Logger Logger = LogManager.GetLogger("SignalRClientConnection");
        private readonly IUrlFactory _urlFactory;
        private readonly object _lock = new object();
        private HubConnection _connection;
        private IHubProxy _hubProxy;
        private bool _restart;

        public SignalRClientConnection(IUrlFactory urlFactory, IEventAggregator eventAggregator)
        {
            _urlFactory = urlFactory;
            // The event only flags a restart; the next Start rebuilds the connection.
            eventAggregator.GetEvent<ConnectionStartEvent>().Subscribe(_ => _restart = true);
        }

        public bool Start()
        {
            lock (_lock)
            {
                if (!_restart && _connection?.State == ConnectionState.Connected)
                    return true;
                _restart = false;
                _connection?.Dispose();
                // The base URL already ends in /signalr.
                _connection = new HubConnection(_urlFactory.BaseUrl, false);
                _hubProxy = _connection.CreateHubProxy(HubName);
                try
                {
                    // Start blocks here; a failed connect arrives as AggregateException, is
                    // logged, and the state check below then returns false.
                    _connection.Start().Wait();
                }
                catch (AggregateException e)
                {
                    Logger.Warn("SignalR hub does not answer: " + e.InnerException?.Message);
                }
                return _connection.State == ConnectionState.Connected;
            }
        }

        public T Get<T>(string name)
        {
            // Start must have run first, since the proxy is created there.
            return _hubProxy.Invoke<T>(name).Result;
        }
    }
}
