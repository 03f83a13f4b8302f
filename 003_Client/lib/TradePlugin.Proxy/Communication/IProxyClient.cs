using System;
using TradePlugin.Proxy.Data;

namespace TradePlugin.Proxy.Communication
{
    // The terminal as the client sees it: the last polled state, and an event for each change.
    public interface IProxyClient
    {
        double Balance { get; }
        event Action<double> BalanceUpdated;

        double FreeMargin { get; }
        event Action<double> FreeMarginUpdated;

        DateTime ServerTime { get; }
        event Action<DateTime> ServerTimeUpdated;

        BoQuote[] Quotes { get; }
        event Action<BoQuote> QuoteUpdated;

        Order[] Orders { get; }
        event Action<Order[]> OrdersUpdated;

        event Action<string> ChartSymbolChanged;

        bool IsForeground { get; }
        event Action<bool> IsForegroundChanged;
    }
}
