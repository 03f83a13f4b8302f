/*
 * Picks the base URL once, at construction, for the account's server. An App.config override entry
 * wins, otherwise the Urls entry is used, and the result is null when neither matches.
 */
using TradePlugin.Proxy.Data;

namespace Client.Core.Communication
{
    public class UrlFactory : IUrlFactory
    {
        private readonly string _baseUrl;

        public UrlFactory(UrlConfigProvider urls, OverrideUrlsSource overrides, AccountInfo accountInfo)
        {
            _baseUrl = GetBaseUrl(accountInfo.Server, urls, overrides);
        }

        public string BaseUrl => _baseUrl;

        public static string GetBaseUrl(string server, UrlConfigProvider urls, OverrideUrlsSource overrides)
        {
            return overrides.GetBaseUrl(server) ?? urls.GetBaseUrl(server);
        }
    }
}
