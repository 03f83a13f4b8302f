/*
 * Picks the window icon for a server name from the icons embedded in this assembly.
 */
using System.Drawing;

namespace TradePlugin.Client
{
    internal static class IconFactory
    {
        // Icons/<server>.ico is embedded for each known server.
        public static Icon GetIcon(string server)
        {
            var stream = typeof(IconFactory).Assembly.GetManifestResourceStream("TradePlugin.Client.Icons." + server + ".ico");
            // A server with no embedded icon gives a null stream, and the system's generic
            // application icon is used instead.
            return stream == null ? SystemIcons.Application : new Icon(stream);
        }
    }
}
