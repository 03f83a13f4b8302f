/*
 * Lets code outside this assembly create a ProxyService, whose constructor is internal.
 */
namespace TradePlugin.Proxy.Communication
{
    public class ProxyServiceFactory
    {
        public ProxyService CreateService(string url)
        {
            return new ProxyService(url);
        }
    }
}
