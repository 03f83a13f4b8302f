/*
 * Talks to the terminal's proxy over HTTP with a new WebClient for each call. Calls without a body
 * are GETs on a path, requests are POSTed as JSON, and each answer is deserialized into the
 * expected type.
 */
using System.Net;
using System.Text;
using System.Web.Script.Serialization;
using TradePlugin.Proxy.Data;

namespace TradePlugin.Proxy.Communication
{
    // The terminal's proxy at a URL: HTTP + JSON relative to it.
    public class ProxyService
    {
        private readonly JavaScriptSerializer _serializer = new JavaScriptSerializer();
        private readonly string _url;

        internal ProxyService(string url)
        {
            // A trailing slash is added so paths join correctly: a base of .../api becomes
            // .../api/, and "state" then goes to .../api/state.
            _url = url.EndsWith("/") ? url : url + "/";
        }

        public ClientInfo GetClientInfo()
        {
            return Call<ClientInfo>("clientinfo", null);
        }

        public TerminalState GetState()
        {
            return Call<TerminalState>("state", null);
        }

        public BoRequestCallback SendRequest(BoRequest request)
        {
            return Call<BoRequestCallback>("request", request);
        }

        public BoRequestCallback SendRequest(FxRequest request)
        {
            return Call<BoRequestCallback>("fxrequest", request);
        }

        private T Call<T>(string path, object body)
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                // With no body this is a GET, otherwise a POST (UploadString's default method).
                // Network and HTTP errors surface to the caller as WebException.
                var json = body == null
                    ? client.DownloadString(_url + path)
                    : client.UploadString(_url + path, _serializer.Serialize(body));
                return _serializer.Deserialize<T>(json);
            }
        }
    }
}
