/*
 * Tests ProxyClient directly against a TerminalServer on a free loopback port, and each test
 * writes its own account and EURUSD symbol. The tests read client info, open a BO order and read
 * back its comment and the balance, get refusals from the terminal, and see a connection error
 * once the terminal has stopped.
 */
using System;
using System.Linq;
using Shared.Public;
using TradePlugin.Proxy.Communication;
using TradePlugin.Proxy.Data;
using Xunit;

namespace TradePlugin.Tests
{
    public class ProxyTests : TerminalTests
    {
        private readonly string _url;

        public ProxyTests()
        {
            _url = Loopback.FreeUrl();
        }

        private ProxyClient Start(string account = "", decimal step = 0)
        {
            // The account text is inserted inside the account object and step inside the symbol,
            // so a test can add fields such as tradeDisabled or make the price move.
            StartTerminal(_url, "{\"account\": {\"login\": 7, \"server\": \"Demo-Server1\", \"balance\": 1000" + account +
                "}, \"symbols\": [{\"name\": \"EURUSD\", \"digits\": 5, \"price\": 1.1, \"marginRequired\": 1000, \"step\": " + step + "}]}");
            return new ProxyClient(new ProxyServiceFactory().CreateService(_url.TrimEnd('/')));
        }

        private static BoRequest Request(decimal amount = 100, int interval = 60, int slippage = 1000) =>
            BoRequest.Create(TradeAction.Up, amount, "EURUSD", interval, 80, slippage, true);

        [Fact]
        public void ClientInfoIsReadFromTheTerminal()
        {
            Start();

            // GetClientInfo is called on a service created from the URL with its trailing slash,
            // unlike in Start.
            var info = new ProxyServiceFactory().CreateService(_url).GetClientInfo();

            Assert.Equal(7, info.AccountInfo.Login);
            Assert.Equal("Demo-Server1", info.AccountInfo.Server);
        }

        [Fact]
        public void BoRequestOpensAnOrderWithItsComment()
        {
            var client = Start();
            double balance = 0;
            client.BalanceUpdated += b => balance = b;
            var request = Request();

            var callback = client.SendRequest(request);

            Assert.False(callback.IsError);
            Assert.Equal(request.Guid, callback.Guid);
            // The balance drops by the amount when the order opens: 1000 − 100 = 900.
            Wait.For(() => client.Orders.Any(o => o.Ticket == callback.Ticket) && balance == 900);
            var comment = TradeComment.Parse(client.Orders.Single().Comment);
            Assert.Equal(TradeAction.Up, comment.Action);
            Assert.Equal(80, comment.Payout);
            Assert.True(comment.IsAutomatic);
        }

        /// <summary>
        /// Step 0.001 with slippage 0 gives PriceChanged, an amount of 1001 against a 1000 balance
        /// gives NotEnoughMoney, and tradeDisabled gives TradeNotAllowed.
        /// </summary>
        [Theory]
        [InlineData("", 0.001, 100, 0, RetCodes.PriceChanged)]
        [InlineData("", 0, 1001, 1000, RetCodes.NotEnoughMoney)]
        [InlineData(", \"tradeDisabled\": true", 0, 100, 1000, RetCodes.TradeNotAllowed)]
        public void TerminalRefusesWhatItCanCheck(string account, double step, int amount, int slippage, RetCodes error)
        {
            var client = Start(account, (decimal)step);
            var request = Request(amount, slippage: slippage);
            // When the price moves, the test waits for it to leave 1.1 so that the request's price
            // is out of date.
            Wait.For(() => step == 0 || client.Quotes[0].Bid != 1.1m);

            Assert.Equal(error, client.SendRequest(request).Error);
        }

        [Fact]
        public void StoppedTerminalAnswersConnectionError()
        {
            var client = Start();
            Terminal.Stop();
            // Clearing Terminal keeps Dispose from stopping it a second time.
            Terminal = null;

            Assert.Equal(RetCodes.ConnectionError, client.SendRequest(Request()).Error);
        }
    }
}
