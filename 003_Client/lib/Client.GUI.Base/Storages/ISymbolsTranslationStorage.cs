using System;
using System.Collections.Generic;

namespace Client.GUI.Base.Storages
{
    public interface ISymbolsTranslationStorage
    {
        // Symbol name -> display name; empty until loaded.
        IDictionary<string, string> SymbolsDictionary { get; }

        event Action ConfigurationUpdated;
    }
}
