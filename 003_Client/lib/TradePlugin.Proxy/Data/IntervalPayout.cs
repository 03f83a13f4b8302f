/*
 * An expiry interval in seconds with its payout.
 */
using System;
using Shared.Public;

namespace TradePlugin.Proxy.Data
{
    public class IntervalPayout
    {
        public int Interval { get; set; }

        public PayoutInfo PayoutInfo { get; set; }

        /// <summary>
        /// Equality and the hash use only Interval, so two entries with the same interval and
        /// different payouts are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is IntervalPayout other && other.Interval == Interval;
        }

        public override int GetHashCode()
        {
            return Interval;
        }

        public override string ToString()
        {
            return $"{TimeSpan.FromSeconds(Interval).ToStringExt()} ({PayoutInfo.WinPayout}%)";
        }
    }
}
