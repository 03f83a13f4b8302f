using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Client.Core;
using Microsoft.Practices.Prism.Events;
using Client.GUI.Base.Hooking;
using Client.GUI.Base.Models;
using Client.GUI.Base.Storages;
using Shared.Public;
using Terminal;
using TradePlugin.Client.Extensions;
using TradePlugin.Client.ViewModels;
using TradePlugin.Proxy.Communication;
using TradePlugin.Proxy.Data;
using Unity;
using Xunit;

namespace TradePlugin.Tests
{
    // The client's view models without a window, against the terminal stand-in (account balance 10000, EURUSD margin 1000).
    public class ClientTests : IDisposable
    {
        private readonly TerminalServer _terminal;
        private readonly string _url;
        private readonly ProxyClient _proxyClient;

        public ClientTests()
        {
            // Each test leaves a ProxyClient polling on the pool (it has no stop); 2 pool threads starve under that.
            ThreadPool.SetMinThreads(16, 16);
            _url = Loopback.FreeUrl();
            _terminal = new TerminalServer(_url, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "terminal.json"));
            _terminal.Start();
            _proxyClient = new ProxyClient(new ProxyServiceFactory().CreateService(_url));
        }

        public void Dispose()
        {
            _terminal.Stop();
        }

        [Theory]
        [InlineData(true, 20000, 10000)]
        [InlineData(true, 4000, 4000)]
        [InlineData(false, 5000, 10000)]
        [InlineData(false, 15000, 15000)]
        public void StopLossIsAtMostAndTakeProfitAtLeastTheBalance(bool stopLoss, double value, double expected)
        {
            var limits = new AutoBalanceValuesBase(new AutoTradeModelBase(_proxyClient));

            if (stopLoss)
                limits.StopLoss = value;
            else
                limits.TakeProfit = value;

            Assert.Equal(expected, stopLoss ? limits.StopLoss : limits.TakeProfit);
        }

        [Fact]
        public async Task ManualTradeIsSubmittedWithTheProfitOfItsInterval()
        {
            var action = CreateActionViewModel();
            var submitted = new TaskCompletionSource<BoRequest>();
            action.RequestSubmitted += request => submitted.TrySetResult(request);

            action.SelectedSymbol = action.Symbols.Single(s => s.Configuration.Name == "EURUSD");
            action.SelectedInterval = action.SelectedSymbol.Configuration.Intervals[0];
            action.SelectedAmount = 25;
            action.Command.Execute(TradeAction.Up);

            Assert.Equal(20m, action.Profit);
            Assert.Same(submitted.Task, await Task.WhenAny(submitted.Task, Task.Delay(5000)));
            var sent = await submitted.Task;
            Assert.Equal((TradeAction.Up, 25m, "EURUSD", 60, 80m, false), (sent.Action, sent.Amount, sent.Symbol, sent.Interval, sent.Payout, sent.IsAutomatic));
        }

        [Fact]
        public async Task ForexAmountFollowsTheMarginAndBuysItsLots()
        {
            var orders = new NewOrderModel(_proxyClient);
            var midline = new MidlineTradingViewModel(new SymbolSpy(_proxyClient), new FxConfigurationStorage(new Configuration()),
                new Progress(), orders, new ForexTradeModel(_proxyClient), new EventAggregator());
            var callback = new TaskCompletionSource<(FxRequest, BoRequestCallback)>();
            orders.FxCallback += (request, answer) => callback.TrySetResult((request, answer));

            midline.SelectedSymbol = midline.Symbols.Single();
            Assert.True(SpinWait.SpinUntil(() => midline.AmountMax > 0, 5000));
            midline.SelectedAmount = 2500;
            midline.BidCommand.Execute(null);

            Assert.Equal((10m, 10000m), (midline.AmountMin, midline.AmountMax));
            Assert.Same(callback.Task, await Task.WhenAny(callback.Task, Task.Delay(5000)));
            var (sent, result) = await callback.Task;
            Assert.Equal((TradeAction.Bid, 2.5m, false), (sent.Action, sent.Amount, result.IsError));
        }

        [Theory]
        [InlineData(null, "80 (80%)")]
        [InlineData(-25.5, "-25.5")]
        public void TradeShowsItsPayoutUntilClosedThenItsProfit(double? profit, string expected)
        {
            var trade = new Trade { Amount = 100, Payout = 80, Profit = (decimal)(profit ?? 0) };
            if (profit.HasValue)
                trade.CloseTime = DateTimeOffset.Now;

            Assert.Equal(expected, new TradeViewModel(trade, TimeSpan.Zero).ProfitDescription);
        }

        [Theory]
        [InlineData(-3600, 0)]
        [InlineData(30, 30)]
        [InlineData(3600, 60)]
        public void ElapsedTimeStaysWithinTheInterval(int serverOffsetSeconds, int expectedSeconds)
        {
            var open = DateTimeOffset.Now;
            var trade = new Trade { OpenTime = open, ExpirationTime = open.AddMinutes(1) };

            var elapsed = new TradeViewModel(trade, TimeSpan.FromSeconds(serverOffsetSeconds)).Elapsed;

            Assert.InRange(elapsed.TotalSeconds, expectedSeconds - 1, expectedSeconds + 1);
        }

        [Fact]
        public void ContainerBuildsTheViewModelsTheWindowShows()
        {
            var container = CreateContainer();

            Assert.NotNull(container.Resolve<NewOrderViewModel>());
            Assert.NotNull(container.Resolve<OrdersViewModel>());
            Assert.NotNull(container.Resolve<MidlineTradingViewModel>());
            Assert.Same(container.Resolve<IProxyClient>(), container.Resolve<IProxyClientExt>());
        }

        [Fact]
        public void AutoTabTradesAutomaticallyUntilStopped()
        {
            var container = CreateContainer();
            var auto = Assert.IsType<AutoTradeViewModel>(container.Resolve<AutoTradeViewModelBase>());
            var action = (ActionViewModel)auto.Base;

            action.SelectedSymbol = action.Symbols.Single();
            action.SelectedInterval = action.SelectedSymbol.Configuration.Intervals[0];
            action.SelectedAmount = 10;
            action.SelectedDeviation = 1000;
            action.Command.Execute(TradeAction.Up);

            Assert.True(SpinWait.SpinUntil(() => auto.RequestDescription?.Contains("#") == true, 5000));
            Assert.True(auto.IsRunning && !action.CanChangeSymbol);
            Assert.False(((Progress)container.Resolve<IProgressViewModel>()).Answer.IsError);
            auto.StopCommand.Execute(null);
            Assert.False(auto.IsRunning);
            Assert.Null(auto.RequestDescription);
        }

        // The window's container; Mono cannot load ProgressViewModel (its MetroWindow field needs WPF), and no Urls point at the stand-in.
        private IUnityContainer CreateContainer()
        {
            var container = UnityExtensions.CreateContainer(_url);
            container.RegisterInstance<IProgressViewModel>(new Progress());
            container.RegisterInstance<IConfigurationClient<ClientConfiguration>>(new Configuration());
            return container;
        }

        private ActionViewModel CreateActionViewModel()
        {
            return new ActionViewModel(new BoConfigurationStorage(new Configuration(), new ProxyServiceFactory().CreateService(_url).GetClientInfo()),
                new SymbolSpy(_proxyClient), new Progress(), new OrdersModel(_proxyClient), new QuotesModel(_proxyClient), new Translations());
        }

        private class Configuration : IConfigurationClient<ClientConfiguration>
        {
            public ClientConfiguration ClientConfiguration { get; } = new ClientConfiguration
            {
                BoSymbols = new[]
                {
                    new BoSymbolConfiguration
                    {
                        Name = "EURUSD", Digits = 5, ActionTypes = new[] { TradeActionType.UpDown }, AmountMin = 1, AmountMax = 1000, AmountStep = 1,
                        IsAutoTradeAllowed = true, Intervals = new[] { new IntervalPayout { Interval = 60, PayoutInfo = new PayoutInfo { WinPayout = 80 } } }
                    },
                    new BoSymbolConfiguration { Name = "GBPUSD" }
                },
                FxSymbols = new[] { new AmountInfo { Symbol = "EURUSD", Digits = 5, Min = 0.01m, Max = 10, Step = 0.01m } }
            };

            public event Action ConfigurationUpdated { add { } remove { } }
        }

        private class Translations : ISymbolsTranslationStorage
        {
            public System.Collections.Generic.IDictionary<string, string> SymbolsDictionary { get; } = new System.Collections.Generic.Dictionary<string, string>();

            public event Action ConfigurationUpdated { add { } remove { } }
        }

        // Confirms every request at once, as ProgressViewModel does with one-click trading on.
        private class Progress : IProgressViewModel
        {
            public Task<bool> Confirm(string requestLocalizedString) => Task.FromResult(true);

            public void ShowProgress(Guid requestGuid, string requestLocalizedString) { }

            public BoRequestCallback Answer;

            public void Callback(BoRequest request, BoRequestCallback callback) => Answer = callback;

            public void Callback(FxRequest request, BoRequestCallback callback) { }
        }
    }
}
