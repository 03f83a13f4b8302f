/*
 * Wraps a BO symbol configuration with a settable display name that starts as the symbol name.
 * Equality and hash use only the symbol name, so two wrappers of one symbol with different display
 * names are equal.
 */
using Client.Core;

namespace Client.GUI.Base.Data
{
    // A BO symbol with the name the user sees.
    public class LocalizedSymbolInfo
    {
        public LocalizedSymbolInfo(BoSymbolConfiguration configuration)
        {
            Configuration = configuration;
            LocalizedName = configuration.Name;
        }

        public BoSymbolConfiguration Configuration { get; }

        public string LocalizedName { get; set; }

        public override bool Equals(object obj)
        {
            return obj is LocalizedSymbolInfo other && other.Configuration.Name == Configuration.Name;
        }

        public override int GetHashCode()
        {
            return Configuration.Name?.GetHashCode() ?? 0;
        }

        public override string ToString()
        {
            return LocalizedName;
        }
    }
}
