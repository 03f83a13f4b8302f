/*
 * One symbol's latest prices; ProxyClient compares only Symbol, Bid and Ask to detect a change.
 */
namespace TradePlugin.Proxy.Data
{
    public class BoQuote
    {
        public string Symbol { get; set; }

        public decimal Bid { get; set; }

        public decimal Ask { get; set; }

        public decimal MarginRequired { get; set; }

        public decimal DeltaPerLot { get; set; }
    }
}
