/*
 * Serves the FX symbols with their amount limits from the latest client configuration, read anew
 * at each call, and forwards the configuration's update event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Client.Core;
using TradePlugin.Proxy.Data;

namespace Client.GUI.Base.Storages
{
    public class FxConfigurationStorage : IFxConfigurationStorage
    {
        private readonly IConfigurationClient<ClientConfiguration> _configurationClient;

        public FxConfigurationStorage(IConfigurationClient<ClientConfiguration> configurationClient)
        {
            _configurationClient = configurationClient;
        }

        public IEnumerable<AmountInfo> GetFxSymbols()
        {
            // An empty sequence stands for a configuration that has not been received yet.
            return _configurationClient.ClientConfiguration?.FxSymbols ?? Enumerable.Empty<AmountInfo>();
        }

        public event Action ConfigurationUpdated
        {
            add => _configurationClient.ConfigurationUpdated += value;
            remove => _configurationClient.ConfigurationUpdated -= value;
        }
    }
}
