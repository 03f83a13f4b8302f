/*
 * An order from the terminal state. OrdersModel turns those with a parseable Comment into trades,
 * and gives a trade no close time while CloseTime is null.
 */
using System;

namespace TradePlugin.Proxy.Data
{
    // An order as the terminal has it.
    public class Order
    {
        public int Ticket { get; set; }

        public string Symbol { get; set; }

        public int Digits { get; set; }

        public decimal Amount { get; set; }

        public decimal OpenPrice { get; set; }

        public DateTime OpenTime { get; set; }

        public decimal ClosePrice { get; set; }

        public DateTime? CloseTime { get; set; }

        public decimal Profit { get; set; }

        public string Comment { get; set; }
    }
}
