/*
 * Checks the view models the window binds to: clamping of the auto limits, manual and automatic BO
 * trades, the forex tab's amount range and price guard, and how a TradeViewModel shows profit and
 * elapsed time. Most tests resolve a view model from a fresh container, set its properties,
 * execute its commands and then wait for Progress, the registered IProgressViewModel, to record
 * what was sent and what came back. The TradeViewModel tests build Trade objects directly and need
 * no terminal.
 */
using System;
using System.Linq;
using Shared.Public;
using TradePlugin.Client.ViewModels;
using TradePlugin.Proxy.Communication;
using TradePlugin.Proxy.Data;
using Unity;
using Xunit;

namespace TradePlugin.Tests
{
    // The client's view models without a window, through the program's container on the terminal stand-in
    // (account balance 10000, EURUSD margin 1000).
    [Collection("CoreTest")]
    public class ClientTests : ProgramContainer
    {
        /// <summary>
        /// StopLoss above the 10000 balance is cut to 10000 and 4000 is kept; TakeProfit below the
        /// balance is raised to 10000 and 15000 is kept.
        /// </summary>
        [Theory]
        [InlineData(true, 20000, 10000)]
        [InlineData(true, 4000, 4000)]
        [InlineData(false, 5000, 10000)]
        [InlineData(false, 15000, 15000)]
        public void StopLossIsAtMostAndTakeProfitAtLeastTheBalance(bool stopLoss, double value, double expected)
        {
            var limits = CreateContainer().Resolve<AutoTradeViewModelBase>();

            if (stopLoss)
                limits.StopLoss = value;
            else
                limits.TakeProfit = value;

            Assert.Equal(expected, stopLoss ? limits.StopLoss : limits.TakeProfit);
        }

        [Fact]
        public void ManualTradeOpensWithTheProfitOfItsInterval()
        {
            var action = ManualTab();
            action.SelectedSymbol = action.Symbols.Single(s => s.Configuration.Name == "EURUSD");
            action.SelectedInterval = action.SelectedSymbol.Configuration.Intervals[0];
            action.SelectedAmount = 25;
            action.SelectedDeviation = 1000;
            // Everything the request needs is set before Command runs, because the command builds
            // the request from these selections.
            action.Command.Execute(TradeAction.Up);

            // Profit is ready at once: an amount of 25 at the interval's 80% payout gives 20.
            Assert.Equal(20m, action.Profit);
            // The request reaches Progress asynchronously, so the test waits for the answer before
            // reading what was sent.
            Wait.For(() => Progress.Answer != null);
            var sent = (BoRequest)Progress.Request;
            // Interval 60 and payout 80 come from EURUSD's first interval, and a trade from the
            // Manual tab is not automatic.
            Assert.Equal((TradeAction.Up, 25m, "EURUSD", 60, 80m, false), (sent.Action, sent.Amount, sent.Symbol, sent.Interval, sent.Payout, sent.IsAutomatic));
            Assert.True(Progress.Answer.Ticket > 0);
        }

        [Fact]
        public void ManualTabFollowsTheTerminalsChartSymbol()
        {
            var action = ManualTab();

            // The terminal's chart change reaches the view model on another thread, so the test
            // polls.
            Terminal.Input("chart GBPUSD");

            Wait.For(() => action.SelectedSymbol?.Configuration.Name == "GBPUSD");
        }

        [Fact]
        public void ForexAmountFollowsTheMarginAndBuysItsLots()
        {
            var midline = CreateContainer().Resolve<MidlineTradingViewModel>();
            Wait.For(() => midline.Symbols.Any());
            // Entered before any quote, when the margin is still 0.
            midline.SelectedAmount = 2500;

            midline.SelectedSymbol = midline.Symbols.First();
            Wait.For(() => midline.AmountMax > 0);
            // Once the first quote arrives, the amount range becomes 10 to 10000.
            Assert.Equal((10m, 10000m), (midline.AmountMin, midline.AmountMax));
            // Pressed on another symbol before its quote: nothing goes out at the first symbol's price.
            midline.SelectedSymbol = midline.Symbols.Last();
            midline.BidCommand.Execute(null);
            Wait.For(() => !midline.IsProcessing);
            Assert.Null(Progress.Request);

            // After GBPUSD's own quote arrives, the same command goes out; the 2500 entered before
            // any quote was kept and is sent as 2.5.
            Wait.For(() => midline.CurrentQuote.Symbol == "GBPUSD");
            midline.BidCommand.Execute(null);

            Wait.For(() => Progress.Answer != null);
            var sent = (FxRequest)Progress.Request;
            Assert.Equal((TradeAction.Bid, 2.5m, "GBPUSD", false), (sent.Action, sent.Amount, sent.Symbol, Progress.Answer.IsError));
            Assert.InRange(sent.Price, 1.2m, 1.3m);
        }

        /// <summary>
        /// An open trade of 100 at payout 80 shows "80 (80%)", while a closed trade shows its
        /// profit.
        /// </summary>
        [Theory]
        [InlineData(null, "80 (80%)")]
        [InlineData(-25.5, "-25.5")]
        public void TradeShowsItsPayoutUntilClosedThenItsProfit(double? profit, string expected)
        {
            // An open trade gets Profit 0, and only a closed trade gets a CloseTime.
            var trade = new Trade { Amount = 100, Payout = 80, Profit = (decimal)(profit ?? 0) };
            if (profit.HasValue)
                trade.CloseTime = DateTimeOffset.Now;

            Assert.Equal(expected, new TradeViewModel(trade, TimeSpan.Zero).ProfitDescription);
        }

        /// <summary>
        /// On a one-minute trade, a server offset of -3600 s gives 0, 30 gives 30 and 3600 gives
        /// 60, so Elapsed stays within 0 to 60 s.
        /// </summary>
        [Theory]
        [InlineData(-3600, 0)]
        [InlineData(30, 30)]
        [InlineData(3600, 60)]
        public void ElapsedTimeStaysWithinTheInterval(int serverOffsetSeconds, int expectedSeconds)
        {
            var open = DateTimeOffset.Now;
            var trade = new Trade { OpenTime = open, ExpirationTime = open.AddMinutes(1) };

            var elapsed = new TradeViewModel(trade, TimeSpan.FromSeconds(serverOffsetSeconds)).Elapsed;

            // One second either way allows for the time between creating the trade and reading
            // Elapsed.
            Assert.InRange(elapsed.TotalSeconds, expectedSeconds - 1, expectedSeconds + 1);
        }

        [Fact]
        public void ContainerBuildsTheViewModelsTheWindowShows()
        {
            var container = CreateContainer();

            Assert.NotNull(container.Resolve<NewOrderViewModel>());
            Assert.NotNull(container.Resolve<OrdersViewModel>());
            Assert.NotNull(container.Resolve<MidlineTradingViewModel>());
            // One instance serves both proxy interfaces.
            Assert.Same(container.Resolve<IProxyClient>(), container.Resolve<IProxyClientExt>());
        }

        [Fact]
        public void AutoTabTradesAutomaticallyUntilStopped()
        {
            // The container resolves AutoTradeViewModelBase to an AutoTradeViewModel, whose Base
            // is the order form.
            var auto = Assert.IsType<AutoTradeViewModel>(CreateContainer().Resolve<AutoTradeViewModelBase>());
            var action = (ActionViewModel)auto.Base;
            Wait.For(() => action.Symbols.Any());

            action.SelectedSymbol = action.Symbols.Single();
            action.SelectedInterval = action.SelectedSymbol.Configuration.Intervals[0];
            action.SelectedAmount = 10;
            action.SelectedDeviation = 1000;
            action.Command.Execute(TradeAction.Up);

            // The test treats a "#" in RequestDescription as the sign that the automatic run has
            // started a trade.
            Wait.For(() => auto.RequestDescription?.Contains("#") == true);
            // The symbol stays locked while the run is going.
            Assert.True(auto.IsRunning && !action.CanChangeSymbol);
            Assert.False(Progress.Answer.IsError);
            // Stopping takes effect at once: IsRunning turns false and the description clears
            // without waiting.
            auto.StopCommand.Execute(null);
            Assert.False(auto.IsRunning);
            Assert.Null(auto.RequestDescription);
        }

        // The Manual tab's view model once the BO configuration has loaded.
        private ActionViewModel ManualTab()
        {
            // The Manual tab is the Base of NewOrderViewModel.
            var action = (ActionViewModel)CreateContainer().Resolve<NewOrderViewModel>().Base;
            Wait.For(() => action.Symbols.Any());
            return action;
        }
    }
}
