/*
 * Adds to a client symbol's settings its interval payouts and whether auto trading is allowed.
 */
using Shared.Public;
using TradePlugin.Proxy.Data;

namespace Client.Core
{
    public class BoSymbolConfiguration : ClientSymbolConfiguration
    {
        public IntervalPayout[] Intervals { get; set; }

        public bool IsAutoTradeAllowed { get; set; }
    }
}
