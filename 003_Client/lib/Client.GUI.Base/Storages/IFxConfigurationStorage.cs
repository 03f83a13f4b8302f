/*
 * Gives the FX symbols and signals when the configuration holding them changes.
 */
using System;
using System.Collections.Generic;
using TradePlugin.Proxy.Data;

namespace Client.GUI.Base.Storages
{
    public interface IFxConfigurationStorage
    {
        IEnumerable<AmountInfo> GetFxSymbols();

        event Action ConfigurationUpdated;
    }
}
