using System;
using TradePlugin.Client.Setup;

// Does the installer's part: counts the MT4 installations, then asks for each one's folders.
internal static class Program
{
    private static void Main()
    {
        var count = Functions.GetCount();
        Console.WriteLine("MT4 installations: {0}", count);
        for (var i = 0; i < count; i++)
        {
            string installationDir, expertsDir;
            if (Functions.GetItem(i, out installationDir, out expertsDir))
            {
                Console.WriteLine("{0}: {1} -> {2}", i, installationDir, expertsDir);
            }
        }
    }
}
