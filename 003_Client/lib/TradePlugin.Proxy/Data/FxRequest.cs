/*
 * A forex order request with price, stop loss and take profit. Create stamps a new Guid and the
 * local creation time.
 */
using System;
using Shared.Public;

namespace TradePlugin.Proxy.Data
{
    public class FxRequest
    {
        public Guid Guid { get; set; }

        public DateTime Created { get; set; }

        public TradeAction Action { get; set; }

        public decimal Amount { get; set; }

        public string Symbol { get; set; }

        public decimal Price { get; set; }

        public decimal StopLoss { get; set; }

        public decimal TakeProfit { get; set; }

        public static FxRequest Create(TradeAction action, decimal amount, string symbol, decimal price,
            decimal stopLoss, decimal takeProfit)
        {
            return new FxRequest
            {
                Guid = Guid.NewGuid(),
                Created = DateTime.Now,
                Action = action,
                Amount = amount,
                Symbol = symbol,
                Price = price,
                StopLoss = stopLoss,
                TakeProfit = takeProfit,
            };
        }

        public override string ToString()
        {
            // Used in the log line on sending, e.g. "<action> 1 EURUSD at 1.1 SL 1.09 TP 1.12".
            return $"{Action} {Amount} {Symbol} at {Price} SL {StopLoss} TP {TakeProfit}";
        }
    }
}
