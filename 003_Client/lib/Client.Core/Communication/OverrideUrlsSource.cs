using System.Configuration;

namespace Client.Core.Communication
{
    // The appSetting "Urls" of the client's App.config; wins over the Urls resource.
    public class OverrideUrlsSource : UrlConfigProvider
    {
        public OverrideUrlsSource() : base(ConfigurationManager.AppSettings["Urls"])
        {
        }
    }
}
