/*
 * One poll's snapshot, which ProxyClient compares with the previous one to raise change events.
 */
using System;

namespace TradePlugin.Proxy.Data
{
    // What the terminal answers to "state".
    public class TerminalState
    {
        public double Balance { get; set; }

        public double FreeMargin { get; set; }

        public DateTime ServerTime { get; set; }

        public string ChartSymbol { get; set; }

        public bool IsForeground { get; set; }

        public BoQuote[] Quotes { get; set; }

        public Order[] Orders { get; set; }
    }
}
