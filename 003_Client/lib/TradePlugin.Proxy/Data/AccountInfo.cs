/*
 * The terminal's trading account: login, server and account currency.
 */
namespace TradePlugin.Proxy.Data
{
    public class AccountInfo
    {
        public int Login { get; set; }

        public string Server { get; set; }

        public string Currency { get; set; }
    }
}
