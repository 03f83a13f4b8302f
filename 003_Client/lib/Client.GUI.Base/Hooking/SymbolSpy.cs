/*
 * Forwards the proxy client's ChartSymbolChanged event as SymbolSelected; subscribing here
 * subscribes on the proxy client directly.
 */
using System;
using TradePlugin.Proxy.Communication;

namespace Client.GUI.Base.Hooking
{
    public class SymbolSpy : ISymbolSpy
    {
        private readonly IProxyClient _proxyClient;

        public SymbolSpy(IProxyClient proxyClient)
        {
            _proxyClient = proxyClient;
        }

        public event Action<string> SymbolSelected
        {
            add => _proxyClient.ChartSymbolChanged += value;
            remove => _proxyClient.ChartSymbolChanged -= value;
        }
    }
}
