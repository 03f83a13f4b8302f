/*
 * A trade's data: symbol, action, prices, amount, times, payout, profit, price digits and whether
 * it was automatic.
 */
using System;

namespace Shared.Public
{
	public class Trade
    {
        public int Id { get; set; }

        public string Symbol { get; set; }

        public TradeAction Action { get; set; }

        public decimal OpenPrice { get; set; }

        public decimal ClosePrice { get; set; }

        public decimal Amount { get; set; }

        public DateTimeOffset OpenTime { get; set; }

        public DateTimeOffset ExpirationTime { get; set; }

        /// <summary>
        /// Nullable, unlike OpenTime and ExpirationTime, so a trade may hold no close time.
        /// </summary>
        public DateTimeOffset? CloseTime { get; set; }

        public decimal Payout { get; set; }
        
        public decimal Profit { get; set; }
        
        public int Digits { get; set; }

        public bool IsAutomatic { get; set; }
    }
}
