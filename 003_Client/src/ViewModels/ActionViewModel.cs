/*
 * Collects the user's choices for one trade (symbol, action type, interval, amount, deviation) and
 * turns them into a request that must be confirmed before it goes out. The symbol list is rebuilt
 * from the configuration storage, filtered by the auto flag, and then renamed from the translation
 * dictionary; both storages trigger these rebuilds again when they change. Quote updates and
 * symbol picks from the spy arrive as events and update the price and selection. Submitting builds
 * a BoRequest, asks the progress view for confirmation, and then raises RequestSubmitted. Failures
 * along that path become an error callback on the progress view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Client.GUI.Base.Data;
using Client.GUI.Base.Extensions;
using Client.GUI.Base.Hooking;
using Client.GUI.Base.Models;
using Client.GUI.Base.Storages;
using Microsoft.Practices.Prism.Commands;
using Unity;
using Shared.Public;
using TradePlugin.Client.Views;
using TradePlugin.Proxy.Data;

namespace TradePlugin.Client.ViewModels
{
    internal sealed class ActionViewModel : BindableBaseExt, IActionViewModel
    {
        #region Properties

        private LocalizedSymbolInfo _selectedSymbol;
        public LocalizedSymbolInfo SelectedSymbol
        {
            get { return _selectedSymbol; }
            set
            {
                // The price is reset before the symbol changes, so the old symbol's price is not
                // shown until a quote for the new symbol arrives.
                CurrentPrice = 0;
                SetProperty(ref _selectedSymbol, value);
            }
        }

        private TradeActionType _selectedActionType;
        public TradeActionType SelectedActionType
        {
            get { return _selectedActionType; }
            set { SetProperty(ref _selectedActionType, value); }
        }

        private IntervalPayout _selectedInterval;
        public IntervalPayout SelectedInterval
        {
            get { return _selectedInterval; }
            set
            {
                SetProperty(ref _selectedInterval, value);
                // Profit depends on both interval and amount, so both setters recompute it after
                // storing the new value.
                RecalculateProfit();
            }
        }

        private double _selectedAmount;
        public double SelectedAmount
        {
            get { return _selectedAmount; }
            set
            {
                SetProperty(ref _selectedAmount, value);
                RecalculateProfit();
            }
        }

        /// <summary>
        /// Profit is the amount times the interval's win payout percentage, rounded to two places
        /// with decimal Math.Round's default to-even rule. For example, an amount of 100 with a
        /// payout of 80 gives 80.00, and 33.333 at 85 gives 28.33305, which rounds to 28.33. With
        /// no interval selected, the previous Profit is left unchanged.
        /// </summary>
        private void RecalculateProfit()
        {
            if (SelectedInterval != null)
            {
                var val = ((decimal) SelectedAmount) * SelectedInterval.PayoutInfo.WinPayout / 100;
                Profit = Math.Round(val, 2);
            }
        }

        private int _selectedDeviation;
        public int SelectedDeviation
        {
            get { return _selectedDeviation; }
            set { SetProperty(ref _selectedDeviation, value); }
        }

        private decimal _currentPrice;
        public decimal CurrentPrice
        {
            get { return _currentPrice; }
            set { SetPropertyWithoutLogging(ref _currentPrice, value); }
        }

        private decimal _profit;
        public decimal Profit
        {
            get { return _profit; }
            set { SetPropertyWithoutLogging(ref _profit, value); }
        }

        public int DeviationInterval
        {
            // Step size for the deviation input.
            get { return 1; }
        }

        private List<LocalizedSymbolInfo> _symbols;
        public List<LocalizedSymbolInfo> Symbols
        {
            get { return _symbols; }
            private set { SetProperty(ref _symbols, value); }
        }

        /// <summary>
        /// Read live from storage on each get; no change notification is raised for it here.
        /// </summary>
        public string Currency
        {
            get { return _boConfigurationStorage.ClientInfo.AccountInfo.Currency; }
        }

        /// <summary>
        /// The no-op default handler means the event can be raised without a null check.
        /// </summary>
        public event Action<BoRequest> RequestSubmitted = _ => { };

        public void Callback(BoRequest request, BoRequestCallback callback)
        {
            _progress.Callback(request, callback);
        }

        public System.Windows.Input.ICommand Command { get; private set; }

        private bool _isAuto;
        public bool IsAuto
        {
            get { return _isAuto; }
            set
            {
                // Does not raise a property notification; it only rebuilds the symbol list for the
                // new auto/manual mode.
                _isAuto = value;
                UpdateConfiguration();
            }
        }

        /// <summary>
        /// Cleared while an auto trade is running (see AutoTradeViewModelBase.IsRunning), so symbol
        /// picks from the spy are ignored then.
        /// </summary>
        public bool CanChangeSymbol { get; set; }

        #endregion

        #region Init

        private readonly IBoConfigurationStorage _boConfigurationStorage;
        private readonly IProgressViewModel _progress;
        private readonly OrdersModel _model;
        private readonly QuotesModel _quotesModel;
        private readonly ISymbolsTranslationStorage _symbolsTranslationStorage;
        private IDictionary<string, string> _symbolsTranslation;

        public ActionViewModel(IBoConfigurationStorage boConfigurationStorage,
            ISymbolSpy symbolSpy,
            IProgressViewModel progressViewModel,
            OrdersModel model,
            QuotesModel quotesModel,
            ISymbolsTranslationStorage symbolsTranslationStorage)
        {
            _boConfigurationStorage = boConfigurationStorage;
            _progress = progressViewModel;
            _model = model;
            _quotesModel = quotesModel;
            _symbolsTranslationStorage = symbolsTranslationStorage;
            _symbolsTranslationStorage.ConfigurationUpdated += UpdateLocalization;

            boConfigurationStorage.ConfigurationUpdated += UpdateConfiguration;
            // UpdateConfiguration runs before UpdateLocalization, so the first localization pass
            // returns early because no dictionary is loaded yet. UpdateLocalization then applies
            // the names once the dictionary is set.
            UpdateConfiguration();
            UpdateLocalization();

            _quotesModel.QuotesUpdated += _quotesModel_QuotesUpdated;

            symbolSpy.SymbolSelected += SymbolSpyOnSymbolSelected;
            CanChangeSymbol = true;
            Command = new DelegateCommand<object>(OnSubmit);
        }

        private void UpdateLocalization()
        {
            _symbolsTranslation = _symbolsTranslationStorage.SymbolsDictionary;
            UpdateLocalizationSymbols();
        }

        private void _quotesModel_QuotesUpdated(BoQuote obj)
        {
            // Only quotes whose symbol name matches the selected symbol's configuration name
            // change the displayed price, which is the quote's bid.
            if (SelectedSymbol?.Configuration?.Name == obj?.Symbol)
            {
                CurrentPrice = obj.Bid;
            }
        }

        private void SymbolSpyOnSymbolSelected(string symbol)
        {
            if (!CanChangeSymbol)
            {
                return;
            }
            // Symbols are matched by configuration name; an unknown name leaves the selection as
            // it is.
            var movingSymbol = Symbols.FirstOrDefault(s => s.Configuration.Name == symbol);
            if (movingSymbol != null)
            {
                SelectedSymbol = movingSymbol;
            }
        }

        private void UpdateConfiguration()
        {
            // The list is replaced before it is filled, and the filter passed to storage is the
            // current IsAuto value.
            Symbols = new List<LocalizedSymbolInfo>();
            foreach (var s in _boConfigurationStorage.GetBoSymbols(IsAuto))
            {
                Symbols.Add(new LocalizedSymbolInfo(s));
            }
            UpdateLocalizationSymbols();
        }

        private void UpdateLocalizationSymbols()
        {
            // Nothing is translated while either the list or the dictionary is missing or empty.
            if (Symbols == null || _symbolsTranslation == null || !Symbols.Any() || !_symbolsTranslation.Any())
            {
                return;
            }
            var list = new List<LocalizedSymbolInfo>();
            foreach (var symbol in Symbols)
            {
                string translated;
                var hasTranslation = _symbolsTranslation.TryGetValue(symbol.Configuration.Name, out translated);
                // A symbol with no dictionary entry shows its configuration name.
                symbol.LocalizedName = hasTranslation ? translated : symbol.Configuration.Name;
                list.Add(symbol);
            }
            // Assigning a fresh list gives the setter a different reference, so bindings see the
            // translated names.
            Symbols = list;
        }

        #endregion

        #region Submit

        /// <summary>
        /// arg is the command parameter and is cast to TradeAction. Any exception here, such as no
        /// symbol, no interval, or a parameter of another type, goes to SubmitExceptionHandler,
        /// with request still null if building it failed.
        /// </summary>
        private void OnSubmit(object arg)
        {
            BoRequest request = null;
            try
            {
                if (SelectedSymbol == null)
                    throw new InvalidOperationException("SelectedSymbol == null");
                var tradeAction = (TradeAction) arg;
                request = BoRequest.Create(tradeAction, (decimal) SelectedAmount, SelectedSymbol.Configuration.Name,
                    SelectedInterval.Interval, SelectedInterval.PayoutInfo.WinPayout, SelectedDeviation, IsAuto);
                Logger.Info("Action button pressed: " + request);
                DoRequest(request);
            }
            catch (Exception ex)
            {
                SubmitExceptionHandler(request, ex);
            }
        }

        public void DoRequest(BoRequest request)
        {
            try
            {
                // The request is only handed on after the user answers the confirmation; the
                // continuation receives that answer as a bool.
                _progress.Confirm(request.ToStringLocalized()).ContinueWith(t => OnSubmitConfirmed(t.Result, request));
            }
            catch (Exception ex)
            {
                SubmitExceptionHandler(request, ex);
            }
        }

        private void OnSubmitConfirmed(bool confirmed, BoRequest request)
        {
            // A declined confirmation ends the flow silently, with no callback.
            if (!confirmed)
                return;
            try
            {
                _progress.ShowProgress(request.Guid, request.ToStringLocalized());
                // The creation time is stamped at confirmation, not when the button was pressed.
                request.Created = DateTime.Now;
                RequestSubmitted(request);
            }
            catch (Exception ex)
            {
                SubmitExceptionHandler(request, ex);
            }
        }

        private void SubmitExceptionHandler(BoRequest request, Exception ex)
        {
            Logger.Warn("Unable to open trade " + request, ex);
            // The error callback uses Guid.Empty rather than the request's Guid, together with the
            // InvalidData code and its translated text.
            _progress.Callback(request,
                BoRequestCallback.CreateError(Guid.Empty, RetCodes.InvalidData, Properties.Translations.InvalidData));
        }

        #endregion
    }
}
