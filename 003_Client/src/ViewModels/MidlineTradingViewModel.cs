/*
 * Drives a forex order panel. The user picks a symbol, either from the configured list or through
 * a symbol spy event, and enters an amount in account money plus take-profit and stop-loss
 * fractions. The view model keeps lots, profit target, largest loss and the allowed amount range
 * in step with incoming quotes and free margin. Bid or Ask turns these values into an FxRequest
 * and passes it to DoRequest, which asks the progress view model for confirmation, opens a
 * progress dialog and sends the request through the order model. The order model's FxCallback
 * returns the answer to the progress view model and clears IsProcessing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Client.GUI.Base.Data;
using Client.GUI.Base.Hooking;
using Client.GUI.Base.Models;
using Client.GUI.Base.Storages;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using NLog;
using Shared.Public;
using TradePlugin.Client.Prism;
using TradePlugin.Client.Properties;
using TradePlugin.Proxy.Data;
using System.Linq;
using Client.GUI.Base.Extensions;

namespace TradePlugin.Client.ViewModels
{
    public class MidlineTradingViewModel : BindableBase
    {
        private readonly ForexTradeModel _forexModel;
        private readonly NewOrderModel _newOrderModel;
        private readonly ISymbolSpy _symbolSpy;
        private readonly IFxConfigurationStorage _fxConfigurationStorage;
        private readonly IProgressViewModel _progressViewModel;

        /// <summary>
        /// Named after the runtime type, so a derived class logs under its own name.
        /// </summary>
        protected readonly Logger Logger;

        /// <summary>
        /// Both commands are created in the constructor and differ only in the side they pass to
        /// SendForexRequest.
        /// </summary>
        public ICommand BidCommand { get; private set; }
        public ICommand AskCommand { get; private set; }

        private AmountInfo _selectedSymbol;
        /// <summary>
        /// When the symbol changes, the quote is first replaced by one with zero Ask and Bid, so
        /// the previous symbol's prices are not shown until a QuotesUpdated for the new symbol
        /// arrives. The amount limits are recomputed after the new symbol is stored.
        /// </summary>
        public AmountInfo SelectedSymbol
        {
            get { return _selectedSymbol; }
            set
            {
                if (CurrentQuote.Symbol != value?.Symbol) CurrentQuote = new BoQuote {Ask = decimal.Zero, Bid = decimal.Zero};
                SetProperty(ref _selectedSymbol, value);
                ResetAmountLimits();
            }
        }

        private IEnumerable<AmountInfo> _symbols;
        public IEnumerable<AmountInfo> Symbols
        {
            get { return _symbols; }
            private set { SetProperty(ref _symbols, value); }
        }

        private BoQuote _currentquote;
        /// <summary>
        /// Order matters here: the displayed prices are pushed first, then the quote is stored, and
        /// only then is IsTradeAvailable derived from the stored quote's MarginRequired. A quote
        /// without a margin therefore disables trading.
        /// </summary>
        public BoQuote CurrentQuote
        {
            get { return _currentquote; }
            set
            {
                CurrentAskPrice = value.Ask;
                CurrentBidPrice = value.Bid;
                SetProperty(ref _currentquote, value);
                IsTradeAvailable = CurrentQuote.MarginRequired != decimal.Zero;
            }
        }

        private decimal _currentAskPrice;
        public decimal CurrentAskPrice
        {
            get { return _currentAskPrice; }
            set { SetProperty(ref _currentAskPrice, value); }
        }

        private decimal _currentBidPrice;
        public decimal CurrentBidPrice
        {
            get { return _currentBidPrice; }
            set { SetProperty(ref _currentBidPrice, value); }
        }

        private decimal _selectedAmount;
        /// <summary>
        /// Every change of amount recomputes the money targets and the lot count. Example: amount
        /// 1000, TakeProfit 0.05 and StopLoss 0.02 give ProfitTarget 50 and LargestLoss 20; with
        /// MarginRequired 400, CurrentLots is 2.5.
        /// </summary>
        public decimal SelectedAmount
        {
            get { return _selectedAmount; }
            set
            {
                SetProperty(ref _selectedAmount, value);
                ProfitTarget = TakeProfit*value;
                LargestLoss = StopLoss*value;
                CurrentLots = CalculateCurrentLots(CurrentQuote.MarginRequired);
            }
        }

        /// <summary>
        /// Used for the invalid-amount message shown by SendForexRequest.
        /// </summary>
        private static readonly MetroDialogSettings ConfirmDialogSettings = new MetroDialogSettings
        {
            AnimateHide = false,
            AnimateShow = false,
            AffirmativeButtonText = Translations.Ok,
            NegativeButtonText = Translations.Cancel
        };

        private decimal _amountMin;
        /// <summary>
        /// Inclusive lower bound checked by SendForexRequest; it is set only by ResetAmountLimits.
        /// </summary>
        public decimal AmountMin
        {
            get { return _amountMin; }
            set { SetProperty(ref _amountMin, value); }
        }

        private decimal _amountMax;
        public decimal AmountMax
        {
            get { return _amountMax; }
            set { SetProperty(ref _amountMax, value); }
        }

        /// <summary>
        /// Set from the FreeMarginUpdated event and read only in ResetAmountLimits. It raises no
        /// change notification, so a new value takes effect at the next quote or symbol change.
        /// </summary>
        private decimal FreeMargin { get; set; }

        private decimal _marginPerLot;
        /// <summary>
        /// Setting this value reruns ResetAmountLimits.
        /// </summary>
        public decimal MarginPerLot
        {
            get { return _marginPerLot; }
            set
            {
                SetProperty(ref _marginPerLot, value);
                ResetAmountLimits();
            }
        }

        private decimal _takeProfit;
        /// <summary>
        /// A fraction of the amount; SendForexRequest logs it multiplied by 100 as a percentage.
        /// </summary>
        public decimal TakeProfit
        {
            get { return _takeProfit; }
            set
            {
                ProfitTarget = SelectedAmount * value;
                SetProperty(ref _takeProfit, value);
            }
        }

        private decimal _stopLoss;
        public decimal StopLoss
        {
            get { return _stopLoss; }
            set
            {
                LargestLoss = SelectedAmount * value;
                SetProperty(ref _stopLoss, value);
            }
        }

        private decimal _askLargestLoss;
        /// <summary>
        /// Rounded to the selected symbol's Digits, in the same way as ProfitTarget and
        /// LargestLoss.
        /// </summary>
        public decimal AskLargestLoss
        {
            get { return _askLargestLoss; }
            set
            {
                if (SelectedSymbol != null) value = Math.Round(value, SelectedSymbol.Digits);
                SetProperty(ref _askLargestLoss, value);
            }
        }

        private decimal _profitTarget;
        /// <summary>
        /// Math.Round uses banker's rounding by default, so with Digits 2, 12.345 is stored as
        /// 12.34. Without a selected symbol the value is stored unrounded.
        /// </summary>
        public decimal ProfitTarget
        {
            get { return _profitTarget; }
            set
            {
                if (SelectedSymbol != null) value = Math.Round(value, SelectedSymbol.Digits);
                SetProperty(ref _profitTarget, value);
            }
        }

        private decimal _largestLoss;
        public decimal LargestLoss
        {
            get { return _largestLoss; }
            set
            {
                if (SelectedSymbol != null) value = Math.Round(value, SelectedSymbol.Digits);
                SetProperty(ref _largestLoss, value);
            }
        }

        private decimal _currentLots;
        /// <summary>
        /// Amount divided by MarginRequired, rounded down to hundredths of a lot.
        /// </summary>
        public decimal CurrentLots
        {
            get { return _currentLots; }
            set { SetProperty(ref _currentLots, value); }
        }

        private bool _isProcessing;
        /// <summary>
        /// True from a button press until the request fails validation, throws, is declined at
        /// confirmation, or gets its FxCallback.
        /// </summary>
        public bool IsProcessing
        {
            get { return _isProcessing; }
            set { SetProperty(ref _isProcessing, value); }
        }

        private bool _isTradeAvailable;
        public bool IsTradeAvailable
        {
            get { return _isTradeAvailable; }
            set { SetProperty(ref _isTradeAvailable, value); }
        }

        /// <summary>
        /// The zero quote is assigned before anything can set SelectedSymbol, whose setter reads
        /// CurrentQuote.Symbol. That zero quote turns IsTradeAvailable off, and
        /// UpdateFxConfiguration then sets it to whether any symbols exist.
        /// </summary>
        public MidlineTradingViewModel(ISymbolSpy symbolSpy, IFxConfigurationStorage fxConfigurationStorage,
            IProgressViewModel progressViewModel, NewOrderModel newOrderModel, ForexTradeModel forexModel,
            IEventAggregator eventAggregator)
        {
            Logger = LogManager.GetLogger(GetType().Name);
            _symbolSpy = symbolSpy;
            _fxConfigurationStorage = fxConfigurationStorage;
            _progressViewModel = progressViewModel;
            _newOrderModel = newOrderModel;
            _forexModel = forexModel;
            _newOrderModel.FxCallback += _newOrderModel_FxCallback;
            // Requests published on the aggregator, such as requote retries from
            // ProgressViewModel, enter the same confirm-and-send path without the amount check.
            eventAggregator.GetEvent<CompositePresentationEvent<FxRequest>>().Subscribe(DoRequest);
            _symbolSpy.SymbolSelected += SymbolSpyOnSymbolSelected;
            _fxConfigurationStorage.ConfigurationUpdated += UpdateFxConfiguration;
            _forexModel.QuotesUpdated += _forexModel_QuotesUpdated;
            _forexModel.FreeMarginUpdated += obj => FreeMargin = Convert.ToDecimal(obj);

            BidCommand = new DelegateCommand(() => SendForexRequest(ForexAction.Bid));
            AskCommand = new DelegateCommand(() => SendForexRequest(ForexAction.Ask));
            CurrentQuote = new BoQuote {Ask = decimal.Zero, Bid = decimal.Zero};
            IsProcessing = false;
            UpdateFxConfiguration();
        }

        /// <summary>
        /// The progress view model closes the matching progress dialog and shows the outcome; only
        /// then is the panel re-enabled.
        /// </summary>
        private void _newOrderModel_FxCallback(FxRequest request, BoRequestCallback callback)
        {
            _progressViewModel.Callback(request, callback);
            IsProcessing = false;
        }

        /// <summary>
        /// Quotes for other symbols are ignored. A matching quote can carry a new margin, so the
        /// amount limits are recomputed.
        /// </summary>
        private void _forexModel_QuotesUpdated(BoQuote obj)
        {
            if (SelectedSymbol?.Symbol == obj.Symbol)
            {
                CurrentQuote = obj;
                ResetAmountLimits();
            }
        }

        /// <summary>
        /// ToList takes a snapshot, so later reads of Symbols do not re-run the storage query.
        /// </summary>
        private void UpdateFxConfiguration()
        {
            Symbols = _fxConfigurationStorage.GetFxSymbols().ToList();
            IsTradeAvailable = Symbols.Any();
        }

        /// <summary>
        /// An unknown symbol, or no symbol list yet, leaves the current selection unchanged.
        /// </summary>
        private void SymbolSpyOnSymbolSelected(string symbol)
        {
            var s = Symbols?.FirstOrDefault(_ => _.Symbol == symbol);
            if (s != null) SelectedSymbol = s;
        }

        /// <summary>
        /// Any exception thrown below, including the explicit throws and a division by zero when
        /// lots or DeltaPerLot are zero, lands in the catch. The catch logs the exception and
        /// re-enables the buttons.
        /// </summary>
        private void SendForexRequest(ForexAction action)
        {
            IsProcessing = true;
            FxRequest request = null;

            Logger.Info($"{action} button pressed");
            try
            {
                if (SelectedSymbol == null) throw new InvalidOperationException("SelectedSymbol == null");

                // Bounds are inclusive. The message task is not awaited, so the method returns
                // while the dialog is still open.
                if (!(AmountMin <= SelectedAmount && SelectedAmount <= AmountMax))
                {
                    Translations.InvalidData.ShowMessageAsync(Translations.Amount, ConfirmDialogSettings);
                    Logger.Warn($"Wrong selected amount {AmountMin} < {SelectedAmount} < {AmountMax}");
                    IsProcessing = false;
                    return;
                }

                Logger.Debug($"SelectedSymbol: {SelectedSymbol}," +
                             $"Currency: margin={SelectedSymbol.CurrencyMargin} profit={SelectedSymbol.CurrencyProfit}," +
                             $"Digits: {SelectedSymbol.Digits}" +
                             $"Lots: {SelectedSymbol.Min}-{SelectedSymbol.Max}, step: {SelectedSymbol.Step}");

                Logger.Debug("Amount: " + SelectedAmount);
                Logger.Debug("SL %: " + StopLoss*100);
                Logger.Debug("TP %: " + TakeProfit*100);

                var marginPerLot = CurrentQuote.MarginRequired;
                Logger.Debug("Margin per Lot: " + marginPerLot);

                var currentLots = CalculateCurrentLots(marginPerLot);
                Logger.Debug("Current lots: " + currentLots);

                var deltaPerLot = CurrentQuote.DeltaPerLot;
                Logger.Debug("Delta Per Lot " + deltaPerLot);

                // The money targets are divided by DeltaPerLot times lots. Example: amount 1000,
                // TakeProfit 0.05, DeltaPerLot 10 and 2.5 lots give 1000*0.05/(10*2.5) = 2;
                // StopLoss 0.02 gives 0.8.
                var takeProfit = SelectedAmount*TakeProfit/(deltaPerLot*currentLots);
                var stopLoss = SelectedAmount*StopLoss/(deltaPerLot*currentLots);
                var price = GetCurrentQuotePrice(action);
                Logger.Debug($"CurrentPrice {price}");

                request = FxRequest.Create(ToTradeAction(action), currentLots, SelectedSymbol.Symbol, price,
                    stopLoss, takeProfit);

                // IsProcessing stays true here; it is cleared by the callback or by the
                // confirmation outcome.
                DoRequest(request);
            }
            catch (Exception ex)
            {
                IsProcessing = false;
                Logger.Warn("Unable to open forex trade " + request, ex);
            }
        }

        private decimal GetCurrentQuotePrice(ForexAction action)
        {
            // Any action other than Ask takes the Bid price.
            return action == ForexAction.Ask
                ? CurrentQuote.Ask
                : CurrentQuote.Bid;
        }

        private TradeAction ToTradeAction(ForexAction action)
        {
            // An unmapped action throws, and SendForexRequest catches the exception.
            switch (action)
            {
                case ForexAction.Ask:
                    return TradeAction.Ask;
                case ForexAction.Bid:
                    return TradeAction.Bid;
                default:
                    throw new Exception("Wrong Action cast");
            }
        }

        /// <summary>
        /// The try covers only starting the confirmation. Errors after the user answers are handled
        /// inside OnSubmitConfirmed.
        /// </summary>
        private void DoRequest(FxRequest request)
        {
            try
            {
                _progressViewModel.Confirm(request.ToStringLocalized())
                    .ContinueWith(t => OnSubmitConfirmed(t.Result, request));
            }
            catch (Exception e)
            {
                SubmitExceptionHandler(request, e);
            }
        }

        /// <summary>
        /// The progress dialog is registered under request.Guid before the request is sent, so an
        /// early answer can still be matched to it. Created is stamped just before sending.
        /// </summary>
        private void OnSubmitConfirmed(bool confirmed, FxRequest request)
        {
            if (!confirmed)
            {
                IsProcessing = false;
                return;
            }
            try
            {
                _progressViewModel.ShowProgress(request.Guid, request.ToStringLocalized());
                request.Created = DateTime.Now;
                _newOrderModel.SendRequest(request);
            }
            catch (Exception e)
            {
                SubmitExceptionHandler(request, e);
            }
        }

        /// <summary>
        /// The error callback carries Guid.Empty, so it does not match a progress dialog registered
        /// under the request's Guid. Its ConnectionError code also makes ProgressViewModel publish
        /// ConnectionStartEvent.
        /// </summary>
        private void SubmitExceptionHandler(FxRequest request, Exception ex)
        {
            Logger.Warn("Unable to open forex trade" + request, ex);
            _progressViewModel.Callback(request,
                BoRequestCallback.CreateError(Guid.Empty, RetCodes.ConnectionError,
                    Translations.InvalidData));
        }

        /// <summary>
        /// A zero margin gives zero lots instead of dividing. Example: amount 1000 with margin 300
        /// gives 3.333…, rounded down to 3.33.
        /// </summary>
        private decimal CalculateCurrentLots(decimal margin)
        {
            return margin == decimal.Zero ? decimal.Zero : RoundDown(SelectedAmount/margin, 2);
        }

        /// <summary>
        /// Skipped when no symbol is selected or the margin is zero, which leaves the previous
        /// limits in place. Example: lot range 0.01–100 and margin 400 give limits 4 to 40000. With
        /// free margin 1050, the cap is 1050/400 = 2.625, rounded down to 2.62, times 400 = 1048.
        /// </summary>
        private void ResetAmountLimits()
        {
            if (SelectedSymbol != null && CurrentQuote.MarginRequired != decimal.Zero)
            {
                AmountMin = Math.Ceiling(SelectedSymbol.Min*CurrentQuote.MarginRequired);
                AmountMax = Math.Floor(SelectedSymbol.Max*CurrentQuote.MarginRequired);

                if (AmountMax > FreeMargin)
                {
                    AmountMax = RoundDown(FreeMargin/CurrentQuote.MarginRequired, 2)*CurrentQuote.MarginRequired;
                }
            }
        }

        /// <summary>
        /// Math.Floor rounds toward negative infinity, so negative inputs move away from zero. The
        /// final rounding to 2 places caps the result at hundredths whatever digits is. Example:
        /// 2.625 with 2 digits becomes 262.5, floored to 262, giving 2.62.
        /// </summary>
        private static decimal RoundDown(decimal number, int digits)
        {
            number *= 1.00m;
            var multiplier = Convert.ToDecimal(Math.Pow(10, digits));
            number = Math.Floor(number*multiplier)/multiplier;
            return decimal.Round(number*1.00m, 2, MidpointRounding.AwayFromZero);
        }
    }
}
