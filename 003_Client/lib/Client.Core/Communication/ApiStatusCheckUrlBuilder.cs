/*
 * Builds the URL RestClientConnection probes in Start by appending "/status" to the base URL,
 * which has no trailing '/'.
 */
namespace Client.Core.Communication
{
    public class ApiStatusCheckUrlBuilder : IApiStatusCheckUrlBuilder
    {
        private readonly IUrlFactory _urlFactory;

        public ApiStatusCheckUrlBuilder(IUrlFactory urlFactory)
        {
            _urlFactory = urlFactory;
        }

        public string Build()
        {
            return _urlFactory.BaseUrl + "/status";
        }
    }
}
