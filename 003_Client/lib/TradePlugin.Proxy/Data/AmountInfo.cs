/*
 * An FX symbol's limits from the client configuration: amount range and step, price digits, and
 * margin and profit currencies. In lists it shows as its symbol.
 */
namespace TradePlugin.Proxy.Data
{
    public class AmountInfo
    {
        public string Symbol { get; set; }

        public int Digits { get; set; }

        public string CurrencyMargin { get; set; }

        public string CurrencyProfit { get; set; }

        public decimal Min { get; set; }

        public decimal Max { get; set; }

        public decimal Step { get; set; }

        public override string ToString()
        {
            return Symbol;
        }
    }
}
