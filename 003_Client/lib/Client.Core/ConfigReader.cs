using Client.Core.Communication;

namespace Client.Core
{
    public static class ConfigReader
    {
        // REST unless the base URL chosen for the server is a SignalR hub.
        public static bool IsHttpConnection(string server, string urls)
        {
            var baseUrl = UrlFactory.GetBaseUrl(server, new UrlConfigProvider(urls), new OverrideUrlsSource());
            return baseUrl?.EndsWith("/signalr") != true;
        }
    }
}
