/*
 * Request results; every code but Ok marks a callback as an error.
 */
namespace TradePlugin.Proxy.Data
{
    public enum RetCodes
    {
        Ok,
        ConnectionError,
        InvalidData,
        TradeNotAllowed,
        PriceChanged,
        TooManyOrders,
        InvalidStops,
        NotEnoughMoney,
    }
}
