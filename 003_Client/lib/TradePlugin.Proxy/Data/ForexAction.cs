/*
 * Which side of a quote a forex price is taken from.
 */
namespace TradePlugin.Proxy.Data
{
    public enum ForexAction
    {
        Bid,
        Ask,
    }
}
