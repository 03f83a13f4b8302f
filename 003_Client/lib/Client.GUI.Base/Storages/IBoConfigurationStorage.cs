using System;
using System.Collections.Generic;
using Client.Core;
using TradePlugin.Proxy.Data;

namespace Client.GUI.Base.Storages
{
    public interface IBoConfigurationStorage
    {
        ClientInfo ClientInfo { get; }

        // The BO symbols with their intervals and payouts; only those allowed for auto trading when isAuto.
        IEnumerable<BoSymbolConfiguration> GetBoSymbols(bool isAuto);

        event Action ConfigurationUpdated;
    }
}
