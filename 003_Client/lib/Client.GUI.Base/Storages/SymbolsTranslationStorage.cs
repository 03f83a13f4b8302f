/*
 * Serves symbol display names from the latest translation configuration and forwards its update
 * event.
 */
using System;
using System.Collections.Generic;
using Client.Core;

namespace Client.GUI.Base.Storages
{
    public class SymbolsTranslationStorage : ISymbolsTranslationStorage
    {
        private readonly IConfigurationClient<ClientTranslationConfiguration> _translationClient;

        public SymbolsTranslationStorage(IConfigurationClient<ClientTranslationConfiguration> translationClient)
        {
            _translationClient = translationClient;
        }

        /// <summary>
        /// Without a configuration, each read returns a new empty dictionary, so entries added to
        /// it are lost.
        /// </summary>
        public IDictionary<string, string> SymbolsDictionary =>
            _translationClient.ClientConfiguration?.Symbols ?? new Dictionary<string, string>();

        public event Action ConfigurationUpdated
        {
            add => _translationClient.ConfigurationUpdated += value;
            remove => _translationClient.ConfigurationUpdated -= value;
        }
    }
}
