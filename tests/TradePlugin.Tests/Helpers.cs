using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Terminal;
using Xunit;

namespace TradePlugin.Tests
{
    internal static class Loopback
    {
        // A URL on a loopback port that is free now, for a terminal stand-in.
        public static string FreeUrl()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/";
            listener.Stop();
            return url;
        }
    }

    internal static class Wait
    {
        // The terminal stand-in and the pollers answer on their own threads.
        public static void For(Func<bool> condition)
        {
            // Fails the test after 15 s instead of hanging it.
            Assert.True(SpinWait.SpinUntil(condition, TimeSpan.FromSeconds(15)));
        }
    }

    // A test against the terminal stand-in, which serves from a data file of the test's own until the test ends.
    public abstract class TerminalTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own data file.
        /// </summary>
        private readonly string _dataFile = Path.GetTempFileName();
        protected TerminalServer Terminal;

        // Without data, the terminal starts again on the data written before.
        protected void StartTerminal(string url, string data = null)
        {
            if (data != null)
                File.WriteAllText(_dataFile, data);
            Terminal = new TerminalServer(url, _dataFile);
            Terminal.Start();
        }

        public void Dispose()
        {
            Terminal?.Stop();
            File.Delete(_dataFile);
        }
    }
}
