/*
 * Keeps the terminal's orders whose comment parses as a trade comment, as Trade objects. The array
 * is rebuilt in full each time the proxy reports changed orders, and TradesUpdated then gets the
 * new array. It also tracks the server clock's distance from the local one. The constructor
 * subscribes first and then reads the current values, so the model starts filled.
 */
using System;
using System.Linq;
using Shared.Public;
using TradePlugin.Proxy.Communication;
using TradePlugin.Proxy.Data;

namespace Client.GUI.Base.Models
{
    // The terminal's BO trades: the orders whose comment is a trade comment.
    public class OrdersModel
    {
        private Trade[] _trades;
        private TimeSpan _timeOffset;

        public OrdersModel(IProxyClient proxyClient)
        {
            proxyClient.ServerTimeUpdated += UpdateTimeOffset;
            proxyClient.OrdersUpdated += UpdateTrades;
            UpdateTimeOffset(proxyClient.ServerTime);
            UpdateTrades(proxyClient.Orders);
        }

        public Trade[] Trades => _trades;

        // Server time less local time.
        public TimeSpan TimeOffset => _timeOffset;

        public event Action<Trade[]> TradesUpdated = _ => { };

        private void UpdateTimeOffset(DateTime serverTime)
        {
            // Recomputed on each server time event; e.g. a server time of 12:00:05 handled at
            // local 12:00:00 gives +5 s.
            _timeOffset = serverTime - DateTime.Now;
        }

        private void UpdateTrades(Order[] orders)
        {
            // Orders whose comment does not parse give null and are dropped, so Trades can hold
            // fewer items than the terminal has orders.
            _trades = orders.Select(ToTrade).Where(t => t != null).ToArray();
            TradesUpdated(_trades);
        }

        private static Trade ToTrade(Order order)
        {
            TradeComment comment;
            try
            {
                comment = TradeComment.Parse(order.Comment);
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException)
            {
                // Only these two exception types mark an order that is not a trade; any other
                // exception from Parse propagates out of UpdateTrades.
                return null;
            }
            return new Trade
            {
                Id = order.Ticket,
                Symbol = order.Symbol,
                Action = comment.Action,
                OpenPrice = order.OpenPrice,
                ClosePrice = order.ClosePrice,
                Amount = order.Amount,
                OpenTime = AtServerTime(order.OpenTime),
                ExpirationTime = AtServerTime(comment.Expiration),
                CloseTime = order.CloseTime.HasValue ? AtServerTime(order.CloseTime.Value) : (DateTimeOffset?) null,
                Payout = comment.Payout,
                Profit = order.Profit,
                Digits = order.Digits,
                IsAutomatic = comment.IsAutomatic,
            };
        }

        // All times are the server's clock, kept as they read whatever their kind.
        private static DateTimeOffset AtServerTime(DateTime time)
        {
            // E.g. 14:30 of any DateTimeKind becomes 14:30 +00:00, with no conversion to UTC.
            return new DateTimeOffset(time.Ticks, TimeSpan.Zero);
        }
    }
}
