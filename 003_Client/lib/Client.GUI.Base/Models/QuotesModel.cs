/*
 * Passes quote events straight through from the proxy client and looks up the current price of one
 * symbol in its last polled quotes.
 */
using System;
using System.Linq;
using TradePlugin.Proxy.Communication;
using TradePlugin.Proxy.Data;

namespace Client.GUI.Base.Models
{
    public class QuotesModel
    {
        private readonly IProxyClient _proxyClient;

        public QuotesModel(IProxyClient proxyClient)
        {
            _proxyClient = proxyClient;
        }

        public event Action<BoQuote> QuotesUpdated
        {
            add => _proxyClient.QuoteUpdated += value;
            remove => _proxyClient.QuoteUpdated -= value;
        }

        // The latest Bid of the symbol, 0 while the terminal has no quote of it.
        public decimal GetCurrentPrice(string symbol)
        {
            // This is a linear search on the exact symbol name, and the first match wins if a
            // symbol appears twice.
            return _proxyClient.Quotes.FirstOrDefault(q => q.Symbol == symbol)?.Bid ?? 0;
        }
    }
}
