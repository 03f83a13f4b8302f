/*
 * Translations loaded from the server, mapping each symbol to its display name.
 */
using System.Collections.Generic;

namespace Client.Core
{
    public class ClientTranslationConfiguration
    {
        // Symbol name -> display name.
        public Dictionary<string, string> Symbols { get; set; }
    }
}
