/*
 * REST connection to the BO server. Start probes the status URL and reports whether the server
 * answered. Get downloads base URL plus "/" plus name as UTF-8 and deserializes the JSON into T.
 * No state is kept between calls, and each download uses a new WebClient.
 */
using System;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;
using Client.Core.Communication;
using NLog;

namespace Client.Core.REST
{
    public class RestClientConnection : IClientConnection
    {
        private static readonly Logger Logger = LogManager.GetLogger("RestClientConnection");
        private readonly IUrlFactory _urlFactory;
        private readonly IApiStatusCheckUrlBuilder _statusUrlBuilder;

        public RestClientConnection(IUrlFactory urlFactory, IApiStatusCheckUrlBuilder statusUrlBuilder)
        {
            _urlFactory = urlFactory;
            _statusUrlBuilder = statusUrlBuilder;
        }

        public bool Start()
        {
            try
            {
                // Only reachability counts here; the status body is discarded.
                Download(_statusUrlBuilder.Build());
                return true;
            }
            catch (Exception e) when (e is WebException || e is ArgumentException)
            {
                Logger.Warn("BO server does not answer: " + e.Message);
                return false;
            }
        }

        public T Get<T>(string name)
        {
            // A failing download or unreadable JSON throws to the caller; the configuration
            // clients catch it and retry.
            return new JavaScriptSerializer().Deserialize<T>(Download(_urlFactory.BaseUrl + "/" + name));
        }

        private static string Download(string url)
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                return client.DownloadString(url);
            }
        }
    }
}
