/*
 * Extends the auto-trade view model with session limits: a cap on trade size derived from the
 * balance, a time limit, a trade count, a selection type, and the server clock. On submit these
 * values, the action view model's profit and the base's take-profit and stop-loss are packed into
 * AutoRequestParams and passed to the AutoTradeModel.
 */
using System;
using Client.GUI.Base.Data;
using Client.GUI.Base.Models;
using MahApps.Metro.Controls.Dialogs;
using TradePlugin.Proxy.Data;

namespace TradePlugin.Client.ViewModels
{
    public class AutoTradeViewModel : AutoTradeViewModelBase
    {
        private double _limit;
        public double Limit
        {
            get { return _limit; }
            private set { SetProperty(ref _limit, value); }
        }

        /// <summary>
        /// Balances from 5,000 up map to fixed caps of 5,000, 10,000, 20,000 or 50,000. Below 5,000
        /// the balance itself is returned. For example, 75,000 gives 10,000 and 3,000 gives 3,000.
        /// </summary>
        private double GetValidLimit(double balance)
        {
            if (balance >= 5000 && balance < 50000)
                return 5000;
            if (balance >= 50000 && balance < 100000)
                return 10000;
            if (balance >= 100000 && balance < 300000)
                return 20000;
            if (balance >= 300000)
                return 50000;
            return balance;
        }

        private int _minutesLimit;
        public int MinutesLimit
        {
            get { return _minutesLimit; }
            set { SetProperty(ref _minutesLimit, value); }
        }

        private int _numberOfTrades;
        public int NumberOfTrades
        {
            get { return _numberOfTrades; }
            set { SetProperty(ref _numberOfTrades, value); }
        }

        private AutoSelectionEnum _tradeType;
        public AutoSelectionEnum TradeType
        {
            get { return _tradeType; }
            set { SetProperty(ref _tradeType, value); }
        }

        private DateTime _serverTime;
        public DateTime ServerTime
        {
            get { return _serverTime; }
            private set { SetPropertyWithoutLogging(ref _serverTime, value); }
        }

        public AutoTradeViewModel(AutoTradeModel tradeModel,
            IActionViewModel actionViewModel,
            IDialogCoordinator dialogCoordinator,
            ServerTimeModel serverTimeModel)
            : base(tradeModel, actionViewModel, dialogCoordinator)
        {
            // The base constructor has already set Balance before this handler is attached, so the
            // limit is computed once here by hand.
            BalanceChanged += Base_BalanceChanged;
            serverTimeModel.ServerTimeUpdated += ServerTimeModelOnServerTimeUpdated;
            Base_BalanceChanged(Balance);
        }

        private void Base_BalanceChanged(double balance)
        {
            Limit = GetValidLimit(balance);
        }

        private void ServerTimeModelOnServerTimeUpdated(DateTime dateTime)
        {
            ServerTime = dateTime;
        }

        /// <summary>
        /// Replaces the base submit entirely, so InitialBalance is not set here and the
        /// stop-loss/take-profit Start overload is not called.
        /// </summary>
        protected override void OnSubmit(BoRequest request)
        {
            var parameters = new AutoRequestParams
            {
                Profit = (double) Base.Profit,
                InitialBalance = Balance,
                TakeProfit = TakeProfit,
                StopLoss = StopLoss,
                Time = MinutesLimit,
                NumberOfTrades = NumberOfTrades,
                Type = TradeType
            };
            // If the injected model is not an AutoTradeModel, the request is dropped without
            // notice.
            var autoTradeModel = _tradeModel as AutoTradeModel;
            if (autoTradeModel != null)
                autoTradeModel.Start(request, parameters);
        }
    }
}
