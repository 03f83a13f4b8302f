// Stand-in for the MetaTrader 4 terminal and the BO server: the data file the terminal stand-in serves from.
using System;
using System.Collections.Generic;
using System.Linq;
using Shared.Public;
using TradePlugin.Proxy.Data;

namespace Terminal
{
    // The data file's account and symbols (its BO server sections are served as they are).
    internal class TerminalData
    {
        public AccountData Account { get; set; }

        public string ChartSymbol { get; set; }

        public SymbolData[] Symbols { get; set; }
    }

    internal class AccountData
    {
        public int Login { get; set; }

        public string Server { get; set; }

        public string Currency { get; set; }

        public decimal Balance { get; set; }

        public bool TradeDisabled { get; set; }
    }

    internal class SymbolData
    {
        private const int HistorySeconds = 60;
        private readonly List<Tuple<DateTime, decimal>> _history = new List<Tuple<DateTime, decimal>>();

        public string Name { get; set; }

        public int Digits { get; set; }

        // The bid; the ask is two points above it.
        public decimal Price { get; set; }

        public decimal MarginRequired { get; set; }

        public decimal DeltaPerLot { get; set; }

        // A fixed move per tick; without it the price walks at random.
        public decimal Step { get; set; }

        public decimal Point => 1m / (decimal)Math.Pow(10, Digits);

        public decimal Ask => Price + 2 * Point;

        public void Move(Random random, DateTime now)
        {
            if (_history.Count > 0)
            {
                Price += Step != 0 ? Step : random.Next(-1, 2) * Point;
            }
            _history.Add(Tuple.Create(now, Price));
            _history.RemoveAll(h => h.Item1 < now.AddSeconds(-HistorySeconds));
        }

        public decimal PriceAt(DateTime time)
        {
            return (_history.LastOrDefault(h => h.Item1 <= time) ?? _history[0]).Item2;
        }

        public BoQuote ToQuote()
        {
            return new BoQuote { Symbol = Name, Bid = Price, Ask = Ask, MarginRequired = MarginRequired, DeltaPerLot = DeltaPerLot };
        }
    }

    // An order with what the terminal needs to close it (no expiration: a Forex position, holding its margin).
    internal class Position
    {
        public Order Order { get; set; }

        public TradeAction Action { get; set; }

        public decimal Payout { get; set; }

        public DateTime? Expiration { get; set; }

        public decimal Margin { get; set; }
    }
}
