/*
 * Serves the BO symbol list from the latest client configuration and forwards its update event,
 * next to the client info given at construction. The configuration is read anew at each call, so
 * after ConfigurationUpdated a new call sees the new symbols.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Client.Core;
using TradePlugin.Proxy.Data;

namespace Client.GUI.Base.Storages
{
    public class BoConfigurationStorage : IBoConfigurationStorage
    {
        private readonly IConfigurationClient<ClientConfiguration> _configurationClient;
        private readonly ClientInfo _clientInfo;

        public BoConfigurationStorage(IConfigurationClient<ClientConfiguration> configurationClient, ClientInfo clientInfo)
        {
            _configurationClient = configurationClient;
            _clientInfo = clientInfo;
        }

        public ClientInfo ClientInfo => _clientInfo;

        public IEnumerable<BoSymbolConfiguration> GetBoSymbols(bool isAuto)
        {
            // Before any configuration has arrived this gives an empty sequence, not null.
            var symbols = _configurationClient.ClientConfiguration?.BoSymbols ?? Enumerable.Empty<BoSymbolConfiguration>();
            // The filter is lazy and runs only when the caller enumerates the result.
            return isAuto ? symbols.Where(s => s.IsAutoTradeAllowed) : symbols;
        }

        public event Action ConfigurationUpdated
        {
            add => _configurationClient.ConfigurationUpdated += value;
            remove => _configurationClient.ConfigurationUpdated -= value;
        }
    }
}
