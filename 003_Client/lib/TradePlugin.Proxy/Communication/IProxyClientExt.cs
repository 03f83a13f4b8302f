using TradePlugin.Proxy.Data;

namespace TradePlugin.Proxy.Communication
{
    // The terminal's trading side: a request sent answers its callback, never throws.
    public interface IProxyClientExt : IProxyClient
    {
        BoRequestCallback SendRequest(BoRequest request);

        BoRequestCallback SendRequest(FxRequest request);
    }
}
