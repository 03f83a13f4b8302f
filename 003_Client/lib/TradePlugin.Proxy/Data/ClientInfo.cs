/*
 * The proxy's answer to clientinfo: the logged-in account.
 */
namespace TradePlugin.Proxy.Data
{
    public class ClientInfo
    {
        public AccountInfo AccountInfo { get; set; }
    }
}
