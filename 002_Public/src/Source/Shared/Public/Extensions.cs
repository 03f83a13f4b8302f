/*
 * Maps trade actions to their paired types and back, and settles a trade's outcome from its open
 * and close prices. GetResult picks one of three rules by action. Up/Down compares the two prices.
 * Odd/Even checks the parity of the close's last decimal digit. Big/Small checks whether that
 * digit is below 5. Ask and Bid fall outside every switch and throw ArgumentOutOfRangeException. A
 * TimeSpan formatter for compact display is also here.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Shared.Public
{
    public static class Extensions
    {
        /// <summary>
        /// Each pair of opposite actions maps to one type, and GetActions performs the inverse.
        /// </summary>
        public static TradeActionType ToActionType(this TradeAction action)
        {
            switch (action)
            {
                case TradeAction.Up:
                case TradeAction.Down:
                    return TradeActionType.UpDown;
                case TradeAction.Odd:
                case TradeAction.Even:
                    return TradeActionType.OddEven;
                case TradeAction.Big:
                case TradeAction.Small:
                    return TradeActionType.BigSmall;
                default:
                    throw new ArgumentOutOfRangeException("action");
            }
        }

        public static Tuple<TradeAction, TradeAction> GetActions(this TradeActionType type)
        {
            switch (type)
            {
                case TradeActionType.UpDown:
                    return Tuple.Create(TradeAction.Up, TradeAction.Down);
                case TradeActionType.OddEven:
                    return Tuple.Create(TradeAction.Odd, TradeAction.Even);
                case TradeActionType.BigSmall:
                    return Tuple.Create(TradeAction.Big, TradeAction.Small);
                default:
                    throw new ArgumentOutOfRangeException("type");
            }
        }

        public static TradeResult GetResultUpDown(this TradeAction action, double open, double close)
        {
            // Prices within 1e-7 of each other are a draw before direction is checked. For
            // example, open 1.2345 and close 1.2346 gives Up a Win and Down a Loss.
            if (Math.Abs(open - close) < 0.0000001)
            {
                return TradeResult.Draw;
            }

            switch (action)
            {
                case TradeAction.Up:
                    return close > open ? TradeResult.Win : TradeResult.Loss;
                case TradeAction.Down:
                    return close < open ? TradeResult.Win : TradeResult.Loss;
                default:
                    throw new ArgumentOutOfRangeException("action");
            }
        }

        public static TradeResult GetResultOddEven(this TradeAction action, double close, int digits)
        {
            // The close is rounded to digits places and scaled to an integer, so its last decimal
            // digit decides. For example, close 1.23457 with digits 5 gives 123457, which is odd,
            // so Odd wins. decimal.ToInt32 throws OverflowException when the scaled value leaves
            // the Int32 range.
            var closeRounded = Math.Round((decimal)close, digits);
            var diff = (decimal)Math.Pow(10, digits);
            var isOdd = decimal.ToInt32(Math.Round(closeRounded * diff)) % 2 != 0;

            switch (action)
            {
                case TradeAction.Odd:
                    return isOdd ? TradeResult.Win : TradeResult.Loss;
                case TradeAction.Even:
                    return isOdd ? TradeResult.Loss : TradeResult.Win;
                default:
                    throw new ArgumentOutOfRangeException("action");
            }
        }

        public static TradeResult GetResultBigSmall(this TradeAction action, double close, int digits)
        {
            var closeRounded = Math.Round((decimal)close, digits);
            var diff = (decimal)Math.Pow(10, digits);
            // A last digit of 0 to 4 is Small and 5 to 9 is Big. Close 1.23457 with digits 5 ends
            // in 7, so Big wins.
            var isSmall = decimal.ToInt32(Math.Round(closeRounded * diff)) % 10 < 5;

            switch (action)
            {
                case TradeAction.Big:
                    return isSmall ? TradeResult.Loss : TradeResult.Win;
                case TradeAction.Small:
                    return isSmall ? TradeResult.Win : TradeResult.Loss;
                default:
                    throw new ArgumentOutOfRangeException("action");
            }
        }

        /// <summary>
        /// open is used only for Up and Down, and digits only for the other four actions.
        /// </summary>
        public static TradeResult GetResult(this TradeAction action, double open, double close, int digits)
        {
            switch (action)
            {
                case TradeAction.Up:
                    return GetResultUpDown(action, open, close);
                case TradeAction.Down:
                    return GetResultUpDown(action, open, close);
                case TradeAction.Odd:
                    return GetResultOddEven(action, close, digits);
                case TradeAction.Even:
                    return GetResultOddEven(action, close, digits);
                case TradeAction.Big:
                    return GetResultBigSmall(action, close, digits);
                case TradeAction.Small:
                    return GetResultBigSmall(action, close, digits);
                default:
                    throw new ArgumentOutOfRangeException("action");
            }
        }

        public static bool IsDraw(double open, double close)
        {
	        // The tolerance is 1e-6, ten times the one in GetResultUpDown. A gap of 5e-7 is a draw
	        // here but not there.
	        const double epsilon = 0.000001;
            return Math.Abs(open - close) < epsilon;
        }

        /// <summary>
        /// Shows only non-zero day, hour and minute parts. Seconds appear when non-zero or when
        /// nothing else was added. For example, 1d 2h 0m 5s gives "1d 2h 5s" and zero gives "0s".
        /// Milliseconds are dropped, and a negative span shows only its seconds.
        /// </summary>
        public static string ToStringExt(this TimeSpan timespan)
        {
            var parts = new List<string>();

            if (timespan.Days > 0)
            {
                parts.Add(timespan.Days + "d");
            }
            if (timespan.Hours > 0)
            {
                parts.Add(timespan.Hours + "h");
            }
            if (timespan.Minutes > 0)
            {
                parts.Add(timespan.Minutes + "m");
            }
            if (!parts.Any() || timespan.Seconds > 0)
            {
                parts.Add(timespan.Seconds + "s");
            }

            return string.Join(" ", parts);
        }
    }
}
