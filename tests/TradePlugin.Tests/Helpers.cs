using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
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
            Assert.True(SpinWait.SpinUntil(condition, TimeSpan.FromSeconds(15)));
        }
    }
}
