/*
 * A binary-option trade request, sent to the terminal as JSON. Create gives each request a new
 * Guid, and the request's callback and any failure log use that Guid.
 */
using System;
using Shared.Public;

namespace TradePlugin.Proxy.Data
{
    public class BoRequest
    {
        public Guid Guid { get; set; }

        public DateTime Created { get; set; }

        public TradeAction Action { get; set; }

        public decimal Amount { get; set; }

        public string Symbol { get; set; }

        public int Interval { get; set; }

        public decimal Payout { get; set; }

        public int Slippage { get; set; }

        public bool IsAutomatic { get; set; }

        public static BoRequest Create(TradeAction action, decimal amount, string symbol, int interval, decimal payout,
            int slippage, bool isAutomatic)
        {
            return new BoRequest
            {
                Guid = Guid.NewGuid(),
                Created = DateTime.Now,
                Action = action,
                Amount = amount,
                Symbol = symbol,
                Interval = interval,
                Payout = payout,
                Slippage = slippage,
                IsAutomatic = isAutomatic,
            };
        }

        public override string ToString()
        {
            // E.g. an amount of 10 on EURUSD for 60 s at 85 with slippage 3 gives "<action> 10
            // EURUSD 60s 85% slippage 3", with " auto" added only for automatic requests.
            return $"{Action} {Amount} {Symbol} {Interval}s {Payout}% slippage {Slippage}{(IsAutomatic ? " auto" : "")}";
        }
    }
}
