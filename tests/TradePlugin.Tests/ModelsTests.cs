/*
 * Runs the models over a ProxyClient connected to a TerminalServer on a free loopback port, with
 * one EURUSD symbol and a 10000 balance. The tests cover NewOrderModel's BO and FX callbacks, what
 * OrdersModel shows for closed trades, QuotesModel prices, and AutoTradeModel and
 * AutoTradeModelBase stopping by trade count, stop loss or error. ClientBaseTests checks that
 * SettingsModel reads back what it saved under XDG_CONFIG_HOME and that every trade value has
 * localized text.
 */
using System;
using System.IO;
using System.Linq;
using Client.GUI.Base.Data;
using Client.GUI.Base.Extensions;
using Client.GUI.Base.Models;
using Shared.Public;
using TradePlugin.Proxy.Communication;
using TradePlugin.Proxy.Data;
using Xunit;

namespace TradePlugin.Tests
{
    // The models against the terminal stand-in, whose EURUSD rises 10 points a tick: Up wins, Down loses.
    public class ModelsTests : TerminalTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own terminal, data
        /// file and proxy.
        /// </summary>
        private readonly ProxyClient _proxy;

        public ModelsTests()
        {
            var url = Loopback.FreeUrl();
            StartTerminal(url, "{ \"account\": { \"server\": \"Demo\", \"balance\": 10000 }, \"symbols\": " +
                "[ { \"name\": \"EURUSD\", \"digits\": 5, \"price\": 1.1, \"marginRequired\": 1000, \"deltaPerLot\": 100000, \"step\": 0.0001 } ] }");
            _proxy = new ProxyClient(new ProxyServiceFactory().CreateService(url));
        }

        private static BoRequest Request(TradeAction action, decimal amount, string symbol = "EURUSD")
        {
            // Interval 1, payout 80, slippage 100 and automatic; a one-second interval lets the
            // trades close while the test waits.
            return BoRequest.Create(action, amount, symbol, 1, 80, 100, true);
        }

        [Fact]
        public void BoRequestOpensTradeThatClosesWithResult()
        {
            var newOrder = new NewOrderModel(_proxy);
            var orders = new OrdersModel(_proxy);
            BoRequestCallback bo = null, fx = null;
            newOrder.BoCallback += (r, c) => bo = c;
            newOrder.FxCallback += (r, c) => fx = c;
            var request = BoRequest.Create(TradeAction.Up, 100, "EURUSD", 1, 80, 100, false);

            // An FX Ask goes first, and its answer arrives on FxCallback and not on BoCallback.
            newOrder.SendRequest(FxRequest.Create(TradeAction.Ask, 1, "EURUSD", 1.1m, 0, 0));
            Wait.For(() => fx != null);
            newOrder.SendRequest(request);
            Wait.For(() => bo != null);

            Assert.Equal(request.Guid, bo.Guid);
            Assert.False(fx.IsError || bo.IsError);
            // The trade shows up in OrdersModel only after it has closed on its one-second
            // interval.
            Wait.For(() => orders.Trades.Any(t => t.Id == bo.Ticket && t.CloseTime.HasValue));
            var trade = orders.Trades.Single();
            Assert.Equal(TradeAction.Up, trade.Action);
            Assert.Equal(80m, trade.Payout);
            Assert.False(trade.IsAutomatic);
            // The comment keeps whole seconds.
            Assert.InRange((trade.ExpirationTime - trade.OpenTime).TotalSeconds, -0.1, 1);
            // EURUSD only rises, so an Up trade wins.
            Assert.Equal(TradeResult.Win, trade.Action.GetResult((double) trade.OpenPrice, (double) trade.ClosePrice, trade.Digits));
            // Winning 100 at an 80% payout gives a profit of 80.
            Assert.Equal(80m, trade.Profit);
            // The terminal runs on this machine, so its time offset is near zero.
            Assert.InRange(orders.TimeOffset.TotalSeconds, -1, 1);
        }

        [Fact]
        public void PriceChangedAnswerReachesBoCallback()
        {
            var newOrder = new NewOrderModel(_proxy);
            BoRequestCallback callback = null;
            newOrder.BoCallback += (r, c) => callback = c;
            // With slippage 0 and a creation time two seconds back, once the price has moved past
            // 1.1 the terminal is expected to answer PriceChanged.
            var request = BoRequest.Create(TradeAction.Up, 100, "EURUSD", 1, 80, 0, false);
            request.Created = DateTime.Now.AddSeconds(-2);
            Wait.For(() => new QuotesModel(_proxy).GetCurrentPrice("EURUSD") > 1.1m);

            newOrder.SendRequest(request);

            Wait.For(() => callback != null);
            Assert.Equal(RetCodes.PriceChanged, callback.Error);
        }

        [Fact]
        public void CurrentPriceFollowsQuotes()
        {
            var quotes = new QuotesModel(_proxy);
            var price = quotes.GetCurrentPrice("EURUSD");

            // The price starts at 1.1 and only goes up.
            Assert.True(price >= 1.1m);
            Wait.For(() => quotes.GetCurrentPrice("EURUSD") > price);
        }

        [Fact]
        public void AutoTradingSendsNextTradeUntilTradeCount()
        {
            var auto = new AutoTradeModel(_proxy);
            var orders = new OrdersModel(_proxy);

            // Opposite makes the second trade Down after the first Up, and NumberOfTrades 2 ends
            // the run after it.
            auto.Start(Request(TradeAction.Up, 100), new AutoRequestParams { NumberOfTrades = 2, Type = AutoSelectionEnum.Opposite });

            // Start sets IsRunning before returning.
            Assert.True(auto.IsRunning);
            Wait.For(() => !auto.IsRunning);
            Wait.For(() => orders.Trades.Length == 2 && orders.Trades.All(t => t.CloseTime.HasValue));
            Assert.Equal(new[] { TradeAction.Up, TradeAction.Down }, orders.Trades.Select(t => t.Action).ToArray());
            Assert.True(orders.Trades[1].IsAutomatic);
        }

        [Fact]
        public void AutoTradingStopsAtStopLoss()
        {
            var auto = new AutoTradeModelBase(_proxy);

            // Down trades of 1000 always lose here: 10000 falls to 9000 and then to 8000, where
            // the 8000 stop loss ends the run after two orders.
            auto.Start(Request(TradeAction.Down, 1000), 8000, 0);

            Wait.For(() => !auto.IsRunning);
            Assert.Equal(2, _proxy.Orders.Length);
            Assert.Equal(8000, _proxy.Balance);
        }

        [Fact]
        public void AutoTradingAnswersTheStartedTradeAndStopsOnALaterErrorWithMessage()
        {
            var auto = new AutoTradeModelBase(_proxy);
            BoRequestCallback started = null;
            MessageEventArgs message = null;
            auto.BoCallback += (r, c) => started = c;
            auto.MessageRequest += (s, e) => message = e;

            // The first Down trade of 6000 opens against 10000 and loses, which leaves 4000; the
            // next 6000 trade is refused with NotEnoughMoney.
            auto.Start(Request(TradeAction.Down, 6000), 0, 0);

            Wait.For(() => message != null);
            Assert.False(started.IsError);
            Assert.False(auto.IsRunning);
            // The message carries the error's localized text.
            Assert.Contains(RetCodes.NotEnoughMoney.ToStringLocalized(), message.Message);
        }
    }

    /// <summary>
    /// XDG_CONFIG_HOME is process-wide, so this class shares a collection with SetupTests, which
    /// also sets it, and the two never run in parallel.
    /// </summary>
    [Collection("XDG_CONFIG_HOME")]
    public class ClientBaseTests
    {
        [Fact]
        public void SavedSettingsAreReadBack()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // A fresh folder means the second SettingsModel can only read what this test saved.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
            var model = new SettingsModel();
            Settings updated = null;
            model.Updated += s => updated = s;

            // Setting Settings saves them and raises Updated with the same object.
            model.Settings = new Settings { OneClickEnabled = true, TopmostType = TopmostType.Always };

            // A new model reads the settings back from the folder.
            var read = new SettingsModel().Settings;
            // The folder is deleted before the asserts, so it is removed even when an assert
            // fails.
            Directory.Delete(folder, true);
            Assert.Same(model.Settings, updated);
            Assert.True(read.OneClickEnabled);
            Assert.Equal(TopmostType.Always, read.TopmostType);
        }

        [Fact]
        public void EveryValueHasLocalizedText()
        {
            // Covers every value of the three enums and one BO and one FX request.
            var values = Enum.GetValues(typeof(TradeAction)).Cast<TradeAction>().Select(v => v.ToStringLocalized())
                .Concat(Enum.GetValues(typeof(TradeResult)).Cast<TradeResult>().Select(v => v.ToStringLocalized()))
                .Concat(Enum.GetValues(typeof(RetCodes)).Cast<RetCodes>().Select(v => v.ToStringLocalized()))
                .Concat(new[] { BoRequest.Create(TradeAction.Up, 1, "EURUSD", 60, 80, 0, false).ToStringLocalized(),
                    FxRequest.Create(TradeAction.Ask, 1, "EURUSD", 1, 0, 0).ToStringLocalized() });

            Assert.All(values, v => Assert.False(string.IsNullOrEmpty(v)));
        }
    }
}
