using System;
using System.Collections.Generic;
using System.Linq;

namespace Client.Core.Communication
{
    // Parses "ServerPrefix=BaseUrl" entries separated by line breaks or spaces.
    public class UrlConfigProvider
    {
        private readonly List<KeyValuePair<string, string>> _urls = new List<KeyValuePair<string, string>>();

        public UrlConfigProvider(string urls)
        {
            foreach (var entry in (urls ?? "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = entry.Split(new[] { '=' }, 2);
                if (parts.Length == 2)
                    _urls.Add(new KeyValuePair<string, string>(parts[0], parts[1].TrimEnd('/')));
            }
        }

        // The base URL (without a trailing '/') of the first entry whose prefix starts the server name; null if none.
        public string GetBaseUrl(string server)
        {
            return _urls.FirstOrDefault(u => server.StartsWith(u.Key, StringComparison.OrdinalIgnoreCase)).Value;
        }
    }
}
