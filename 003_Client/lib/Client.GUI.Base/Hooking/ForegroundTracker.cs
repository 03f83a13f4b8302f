/*
 * Passes the proxy client's foreground state and change event through unchanged. Handlers added
 * here are attached to the proxy client itself.
 */
using System;
using TradePlugin.Proxy.Communication;

namespace Client.GUI.Base.Hooking
{
    // Whether the terminal is the window in front.
    public class ForegroundTracker
    {
        private readonly IProxyClient _proxyClient;

        public ForegroundTracker(IProxyClient proxyClient)
        {
            _proxyClient = proxyClient;
        }

        public bool IsForeground => _proxyClient.IsForeground;

        public event Action<bool> IsForegroundChanged
        {
            add => _proxyClient.IsForegroundChanged += value;
            remove => _proxyClient.IsForegroundChanged -= value;
        }
    }
}
