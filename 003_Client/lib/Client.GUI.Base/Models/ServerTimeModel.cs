/*
 * Exposes only the proxy client's server time event; handlers are added to and removed from the
 * proxy client itself, so each change it reports reaches them directly.
 */
using System;
using TradePlugin.Proxy.Communication;

namespace Client.GUI.Base.Models
{
    public class ServerTimeModel
    {
        private readonly IProxyClient _proxyClient;

        public ServerTimeModel(IProxyClient proxyClient)
        {
            _proxyClient = proxyClient;
        }

        public event Action<DateTime> ServerTimeUpdated
        {
            add => _proxyClient.ServerTimeUpdated += value;
            remove => _proxyClient.ServerTimeUpdated -= value;
        }
    }
}
