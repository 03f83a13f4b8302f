/*
 * The configuration loaded from the server: BO symbols and FX symbol amounts.
 */
using TradePlugin.Proxy.Data;

namespace Client.Core
{
    public class ClientConfiguration
    {
        public BoSymbolConfiguration[] BoSymbols { get; set; }

        public AmountInfo[] FxSymbols { get; set; }
    }
}
