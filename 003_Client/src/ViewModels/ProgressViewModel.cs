/*
 * Runs the dialogs around a trade request. Confirm asks for approval unless one-click trading is
 * on, and ShowProgress opens a cancellable progress dialog keyed by the request Guid. The two
 * Callback overloads, for BoRequest and FxRequest, close that dialog when the answer with the same
 * Guid arrives and then report success or a localized error. A PriceChanged error opens a requote
 * dialog whose action publishes a new request with the same values on the event aggregator, and a
 * ConnectionError publishes ConnectionStartEvent. A long-running background loop closes the
 * progress dialog when the user cancels it, and Dispose stops that loop.
 */
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Client.Core.Prism;
using Client.GUI.Base.Extensions;
using Client.GUI.Base.Models;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Practices.Prism.Events;
using Unity;
using NLog;
using Shared.Public;
using TradePlugin.Client.Properties;
using TradePlugin.Client.Views;
using TradePlugin.Proxy.Data;

namespace TradePlugin.Client.ViewModels
{
    internal class ProgressViewModel : IProgressViewModel, IDisposable
    {
        private readonly ISettingsModel _settingsModel;
        private readonly IDialogCoordinator _dialogCoordinator;
        private readonly IUnityContainer _container;

        private readonly IEventAggregator _eventAggregator;
        private static readonly Logger Logger = LogManager.GetLogger("ProgressViewModel");

        /// <summary>
        /// Cancelled by Dispose to end the CheckCancelled loop.
        /// </summary>
        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        private readonly Task _isCancelledChecker;
        /// <summary>
        /// The single tracked progress dialog, keyed by request Guid. ShowProgress sets it;
        /// Callback and CheckCancelled clear it. Readers copy it to a local first because these run
        /// on different threads, and the tuple keeps Guid and controller consistent.
        /// </summary>
        private Tuple<Guid, ProgressDialogController> _dialogController;

        private static readonly MetroDialogSettings ConfirmDialogSettings = new MetroDialogSettings
        {
            AnimateHide = false,
            AnimateShow = false,
            AffirmativeButtonText = Translations.Ok,
            NegativeButtonText = Translations.Cancel
        };

        /// <summary>
        /// The negative button is the dialog's cancel button, which CheckCancelled watches.
        /// </summary>
        private static readonly MetroDialogSettings ProgressDialogSettings = new MetroDialogSettings
        {
            AnimateHide = false,
            AnimateShow = false,
            NegativeButtonText = Translations.Ok
        };

        MetroWindow _mainWindow;

        /// <summary>
        /// Looked up on first use and cached.
        /// </summary>
        private MetroWindow MainWindow
        {
            get { return _mainWindow ?? (_mainWindow = (MetroWindow)Application.Current.MainWindow); }
        }

        public ProgressViewModel(ISettingsModel settingsModel, IDialogCoordinator dialogCoordinator, IUnityContainer container, IEventAggregator eventAggregator)
        {
            _settingsModel = settingsModel;
            _dialogCoordinator = dialogCoordinator;
            _container = container;
            _eventAggregator = eventAggregator;
            // LongRunning gives the polling loop its own thread instead of tying up a pool thread.
            _isCancelledChecker = Task.Factory.StartNew(CheckCancelled, TaskCreationOptions.LongRunning);
        }

        public void Callback(BoRequest request, BoRequestCallback callback)
        {
            var requestString = request?.ToStringLocalized();

            var dialogController = _dialogController;
            // A mismatched Guid leaves the dialog open and skips the success message; errors are
            // still reported below. This covers the Guid.Empty error callbacks and dialogs already
            // closed by cancellation.
            if (dialogController != null && dialogController.Item1 == callback.Guid)
            {
                _dialogController = null;
                // Blocks until the progress dialog has closed, so the result message does not open
                // underneath it.
                dialogController.Item2.CloseAsync().Wait();

                if (!callback.IsError)
                {
                    Translations.TradeOpened.ShowMessageAsync(requestString + " (#" + callback.Ticket + ")",
                        ConfirmDialogSettings);
                }
            }

            if (callback.IsError)
            {
                var sb = new StringBuilder();
                sb.AppendLine(requestString);
                sb.AppendLine(callback.Error.ToStringLocalized());
                switch (callback.Error)
                {
                    case RetCodes.TradeNotAllowed:
                        sb.AppendLine(TranslationsRetCodes.TradeNotAllowedDescription1);
                        sb.AppendLine(TranslationsRetCodes.TradeNotAllowedDescription2);
                        break;
                }

                // For BoRequest a price change shows only the requote dialog, without the generic
                // failure message.
                if (callback.Error == RetCodes.PriceChanged)
                {
                    GenerateRequoteDialog(request);
                }
                else
                {
                    Translations.UnableOpen.ShowMessageAsync(sb.ToString(), ConfirmDialogSettings);
                }

                // Asks listeners to start reconnecting.
                if (callback.Error == RetCodes.ConnectionError)
                {
                    _eventAggregator.GetEvent<ConnectionStartEvent>()
                        .Publish(null);
                }
            }
        }

        /// <summary>
        /// Unlike the BoRequest overload, unlisted errors append the server's ErrorDescription.
        /// PriceChanged shows the failure message and then also the requote dialog.
        /// </summary>
        public void Callback(FxRequest request, BoRequestCallback callback)
        {
            var requestString = request?.ToStringLocalized();
            var dialogController = _dialogController;
            if (dialogController != null && dialogController.Item1 == callback.Guid)
            {
                _dialogController = null;
                dialogController.Item2.CloseAsync().Wait();

                if (!callback.IsError)
                {
                    Translations.TradeOpened.ShowMessageAsync(requestString + " (#" + callback.Ticket + ")",
                        ConfirmDialogSettings);
                }
            }

            if (callback.IsError)
            {
                var sb = new StringBuilder();
                sb.AppendLine(requestString);
                sb.AppendLine(callback.Error.ToStringLocalized());
                switch (callback.Error)
                {
                    case RetCodes.TooManyOrders:
                        sb.AppendLine(TranslationsRetCodes.TooManyOrders);
                        break;
                    case RetCodes.InvalidStops:
                        sb.AppendLine(TranslationsRetCodes.InvalidStops);
                        break;
                    case RetCodes.TradeNotAllowed:
                        sb.AppendLine(TranslationsRetCodes.TradeNotAllowedDescription1);
                        break;
                    default:
                        sb.AppendLine(callback.ErrorDescription);
                        break;
                }

                Translations.UnableOpen.ShowMessageAsync(sb.ToString(), ConfirmDialogSettings);
                if (callback.Error == RetCodes.PriceChanged)
                {
                    GenerateRequoteDialog(request);
                }

                if (callback.Error == RetCodes.ConnectionError)
                {
                    _eventAggregator.GetEvent<ConnectionStartEvent>()
                        .Publish(null);
                }
            }
        }

        /// <summary>
        /// Runs synchronously on the UI thread at ContextIdle priority. The retry action builds a
        /// fresh FxRequest from the old values, and MidlineTradingViewModel.DoRequest picks it up
        /// through the FxRequest event.
        /// </summary>
        void GenerateRequoteDialog(FxRequest request)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.ContextIdle, new Action(() =>
            {
                var requoteDialog = _container.Resolve<RequoteDialog>();
                var requoteDialogViewModel = (RequoteDialogViewModel)requoteDialog.DataContext;
                requoteDialogViewModel.Message =
                    $"{request.Action}," +
                    $"Amount: {request.Amount}," +
                    $"Symbol: {request.Symbol}," +
                    $"Price: {request.Price}";
                requoteDialogViewModel.TradeAction = () => _container.Resolve<IEventAggregator>()
                    .GetEvent<CompositePresentationEvent<FxRequest>>()
                    .Publish(FxRequest.Create(request.Action, request.Amount,
                        request.Symbol, request.Price, request.StopLoss, request.TakeProfit));
                _dialogCoordinator.ShowMetroDialogAsync(_container.Resolve<MainWindowViewModel>(), requoteDialog);
            }));
        }

        /// <summary>
        /// Same as the FxRequest version, with the interval shown as a formatted time span and the
        /// retry published on the BoRequest event.
        /// </summary>
        void GenerateRequoteDialog(BoRequest request)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.ContextIdle, new Action(() =>
            {
                var requoteDialog = _container.Resolve<RequoteDialog>();
                var requoteDialogViewModel = (RequoteDialogViewModel)requoteDialog.DataContext;
                requoteDialogViewModel.Message =
                    string.Format(
                        "{0},Amount: {1},Symbol: {2},Interval: {3},Slippage: {4},Payout: {5}.",
                        request.Action,
                        request.Amount,
                        request.Symbol,
                        TimeSpan.FromSeconds(request.Interval).ToStringExt(),
                        request.Slippage,
                        request.Payout);
                requoteDialogViewModel.TradeAction = () => _container.Resolve<IEventAggregator>()
                    .GetEvent<CompositePresentationEvent<BoRequest>>()
                    .Publish(BoRequest.Create(request.Action, request.Amount, request.Symbol,
                        request.Interval, request.Payout, request.Slippage, request.IsAutomatic));
                _dialogCoordinator.ShowMetroDialogAsync(_container.Resolve<MainWindowViewModel>(), requoteDialog);
            }));
        }

        /// <summary>
        /// With one-click trading the task completes with true and no dialog is shown. Otherwise
        /// only the affirmative button counts as approval.
        /// </summary>
        public Task<bool> Confirm(string requestLocalizedString)
        {
            if (!_settingsModel.Settings.OneClickEnabled)
            {
                return DialogManager.ShowMessageAsync(MainWindow, Translations.ConfirmTrade, requestLocalizedString,
                    MessageDialogStyle.AffirmativeAndNegative, ConfirmDialogSettings)
                    .ContinueWith(t => t.Result == MessageDialogResult.Affirmative);
            }
            else
            {
                return Task.Factory.StartNew(() => true);
            }
        }

        public void ShowProgress(Guid requestGuid, string requestLocalizedString)
        {
            // With one-click trading no progress dialog exists, so Callback finds no controller:
            // errors are still shown, but no success message is.
            if (_settingsModel.Settings.OneClickEnabled)
                return;
            // Returns once the dialog is shown, so that the answer to the request finds its controller.
            var controller = Application.Current.Dispatcher.Invoke(() =>
                DialogManager.ShowProgressAsync(MainWindow, Translations.InProgress, requestLocalizedString, true,
                    ProgressDialogSettings)).Result;
            // Replaces any previously tracked dialog; only the latest is followed.
            _dialogController = new Tuple<Guid, ProgressDialogController>(requestGuid, controller);
        }

        /// <summary>
        /// Checks about every millisecond for a cancelled dialog. The field is cleared before the
        /// close is posted to the UI thread, so a late Callback no longer finds the dialog and does
        /// not try to close it again. Cancellation ends the loop quietly, and other exceptions are
        /// logged and also end it.
        /// </summary>
        private void CheckCancelled()
        {
            var token = _cancellationTokenSource.Token;

            try
            {
                while (true)
                {
                    Thread.Sleep(1);
                    token.ThrowIfCancellationRequested();

                    var result = _dialogController;
                    if (result == null) continue;

                    var controller = result.Item2;
                    if (!controller.IsCanceled) continue;

                    _dialogController = null;
                    Action closeProgress = () => controller.CloseAsync();
                    MainWindow.Dispatcher.BeginInvoke(closeProgress);
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                Logger.Warn("Exception occured", e);
            }
        }

        /// <summary>
        /// Signals the loop and waits for it to exit; any failure while waiting is logged instead
        /// of thrown.
        /// </summary>
        public void Dispose()
        {
            try
            {
                _cancellationTokenSource.Cancel();
                _isCancelledChecker.Wait();
            }
            catch (Exception e)
            {
                Logger.Warn("Exception occured", e);
            }
        }
    }
}
