// Stand-in for the MetaTrader 4 terminal (terminal.exe, product MetaTrader 4.x) with the plug-in's expert advisor,
// and for the BO server: serves both APIs on a loopback prefix from a JSON data file (see TerminalServer).
using System;
using System.IO;

namespace Terminal
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("Usage: mono terminal.exe <loopback prefix, e.g. http://127.0.0.1:8765/> [data file]");
                return 1;
            }
            var dataFile = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "terminal.json");
            var server = new TerminalServer(args[0], dataFile);
            server.Start();
            Console.WriteLine($"MetaTrader 4 terminal stand-in on {args[0]} ({dataFile}); "
                + "type chart SYMBOL, foreground on or foreground off; an empty line stops it");
            while (server.Input(Console.ReadLine()))
            {
            }
            server.Stop();
            return 0;
        }
    }
}
