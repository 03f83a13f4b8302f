using System;
using TradePlugin.Proxy.Communication;
using TradePlugin.Proxy.Data;

namespace Client.GUI.Base.Models
{
    // What the Forex tab follows: the quotes and the free margin.
    public class ForexTradeModel
    {
        private readonly IProxyClient _proxyClient;

        public ForexTradeModel(IProxyClient proxyClient)
        {
            _proxyClient = proxyClient;
        }

        public event Action<BoQuote> QuotesUpdated
        {
            add => _proxyClient.QuoteUpdated += value;
            remove => _proxyClient.QuoteUpdated -= value;
        }

        // A new handler gets the current free margin at once: it may not change for long.
        public event Action<double> FreeMarginUpdated
        {
            add
            {
                _proxyClient.FreeMarginUpdated += value;
                value(_proxyClient.FreeMargin);
            }
            remove => _proxyClient.FreeMarginUpdated -= value;
        }
    }
}
