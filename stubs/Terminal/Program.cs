// Stand-in for the MetaTrader 4 terminal (terminal.exe, product MetaTrader 4.x) with the plug-in's expert advisor.
using System;

namespace Terminal
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            Console.WriteLine("MetaTrader 4 terminal stand-in");
            return 0;
        }
    }
}
