/*
 * Holds the balance-linked limits of an auto trade and the running state shown to the user.
 * AutoBalanceValuesBase follows the proxy client's balance and keeps stop loss at or below it and
 * any positive take profit at or above it. Balance, stop loss and take profit change under one
 * lock. AutoTradeViewModelBase adds the running flag, which also blocks symbol changes in the
 * action view model, a request description, and a submit that records the starting balance and
 * starts the model.
 */
using System;
using MahApps.Metro.Controls.Dialogs;

using Client.GUI.Base.Data;
using Client.GUI.Base.Models;
using Client.GUI.Base.Storages;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Unity;
using TradePlugin.Proxy.Data;
using Client.GUI.Base.Extensions;
using System.Windows;

namespace TradePlugin.Client.ViewModels
{
    public class AutoBalanceValuesBase : BindableBaseExt
    {
        /// <summary>
        /// Raised inside the lock after the limits have been adjusted to the new balance.
        /// </summary>
        public event Action<double> BalanceChanged = b => { };
        private double _stopLoss;
        private double _takeProfit;
        private double _balance;
        private double _tplimit;
        private readonly IAutoTradeModelBase _tradeModel;
        /// <summary>
        /// Guards Balance, StopLoss and TakeProfit together. The Balance setter calls the other two
        /// setters while holding it, which works because C# lock (Monitor) is reentrant on the same
        /// thread.
        /// </summary>
        private readonly object _lock = new object();

        public AutoBalanceValuesBase(IAutoTradeModelBase tradeModel)
        {
            _tradeModel = tradeModel;

            _tradeModel.ProxyClient.BalanceUpdated += balance =>
                {
                    Balance = balance;
                };

            Balance = _tradeModel.ProxyClient.Balance;
        }

        public double StopLoss
        {
            get
            {
                return _stopLoss;
            }
            set
            {
                lock (_lock)
                {
                    // Changes smaller than half a cent are ignored.
                    if (Math.Abs(_stopLoss - value) < 0.005)
                        return;
                    // While the current stop loss is zero or below, or when the new value exceeds
                    // the balance, it is replaced by the balance rounded down. For example, with a
                    // balance of 1234.56 and a stop loss of 0, setting 500 stores 1234.
                    if (_stopLoss <= 0 || value > Balance)
                        value = Math.Floor(Balance);
                    SetProperty(ref _stopLoss, value);
                }
            }
        }

        public double TakeProfit
        {
            get
            {
                return _takeProfit;
            }
            set
            {
                lock (_lock)
                {
                    if (Math.Abs(_takeProfit - value) < 0.005)
                        return;
                    // A positive value below the balance is raised to the balance rounded up. For
                    // example, with a balance of 1234.56, setting 1000 stores 1235. Zero or
                    // negative values are kept as given.
                    if (value > 0 && value < Balance)
                        value = Math.Ceiling(Balance);

                    SetProperty(ref _takeProfit, value);
                }
            }
        }

        public double Balance
        {
            get { return _balance; }
            private set
            {
                lock (_lock)
                {
                    // The field is updated first so the StopLoss and TakeProfit setters below
                    // compare against the new balance.
                    SetPropertyWithoutLogging(ref _balance, value);

                    // The take-profit ceiling is kept 50,000 above the current balance.
                    TPlimit = _balance + 50000;

                    // When the balance passes a positive take profit, the take profit follows it
                    // up. When the stop loss is about zero or above the new balance, it is reset
                    // to the balance rounded down.
                    if (TakeProfit > 0 && value > TakeProfit)
                        TakeProfit = Math.Ceiling(value);
                    if (Math.Abs(StopLoss) < 0.05 || value < StopLoss)
                        StopLoss = Math.Floor(value);

                    BalanceChanged(value);
                }
            }
        }

        public double TPlimit
        {
            get { return _tplimit; }
            private set { SetPropertyWithoutLogging(ref _tplimit, value); }
        }
    }

    public partial class AutoTradeViewModelBase : AutoBalanceValuesBase
    {
        protected readonly IAutoTradeModelBase _tradeModel;
        private readonly IDialogCoordinator _dialogCoordinator;

        public IActionViewModel Base { get; private set; }

        private bool _isRunning;
        public bool IsRunning
        {
            get { return _isRunning; }
            set
            {
                // Symbol changes in the action view model are blocked while running and allowed
                // again when stopped.
                Base.CanChangeSymbol = !value;
                SetProperty(ref _isRunning, value);
            }
        }

        private string _requestDescription;
        public string RequestDescription
        {
            get
            {
                return _requestDescription;
            }
            private set { SetProperty(ref _requestDescription, value); }
        }

        private double _initialBalance;
        public double InitialBalance
        {
            get { return _initialBalance; }
            private set { SetProperty(ref _initialBalance, value); }
        }

        public ICommand StopCommand { get; private set; }

        private void TradeModelMessageRequest(object sender, MessageEventArgs e)
        {
            _dialogCoordinator.ShowDefaultMessageAsync(this, e.Title, e.Message, null);
        }

        /// <summary>
        /// Mirrors the model's running flag. While running, the description is the localized
        /// request, with ": #" and the ticket appended once the ticket is positive. Otherwise the
        /// description is cleared.
        /// </summary>
        private void StatusChanged()
        {
            IsRunning = _tradeModel.IsRunning;
            if (IsRunning)
            {
                var description = _tradeModel.Request.ToStringLocalized();
                if (_tradeModel.Ticket > 0)
                    description = description + ": #" + _tradeModel.Ticket;
                RequestDescription = description;
                return;
            }
            RequestDescription = null;
        }

        protected virtual void OnSubmit(BoRequest request)
        {
            // The balance at submit time is kept so later values can be compared with the starting
            // point.
            InitialBalance = Balance;
            _tradeModel.Start(request, StopLoss, TakeProfit);
        }
    }
}
