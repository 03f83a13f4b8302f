/*
 * Start stores the parameters and start time, then hands stop loss and take profit to the base
 * run. The base calls IsLimitReached and GetNextAction each time a trade closes.
 */
using System;
using Client.GUI.Base.Data;
using Shared.Public;
using TradePlugin.Proxy.Communication;
using TradePlugin.Proxy.Data;

namespace Client.GUI.Base.Models
{
    // Auto trading that also stops after a number of trades or minutes, and picks each next action.
    public class AutoTradeModel : AutoTradeModelBase
    {
        private readonly Random _random = new Random();
        private AutoRequestParams _parameters = new AutoRequestParams();
        private DateTime _started;

        public AutoTradeModel(IProxyClientExt proxyClient)
            : base(proxyClient)
        {
        }

        public void Start(BoRequest request, AutoRequestParams parameters)
        {
            // A Start while running is ignored, so the running parameters stay unchanged.
            if (IsRunning)
                return;
            _parameters = parameters;
            _started = DateTime.Now;
            Start(request, parameters.StopLoss, parameters.TakeProfit);
        }

        protected override bool IsLimitReached()
        {
            // Checked only when a trade closes: NumberOfTrades 5 stops after the fifth close; Time
            // 30 stops at the first close 30 or more minutes after Start.
            return base.IsLimitReached()
                || _parameters.NumberOfTrades > 0 && TradesClosed >= _parameters.NumberOfTrades
                || _parameters.Time > 0 && DateTime.Now - _started >= TimeSpan.FromMinutes(_parameters.Time);
        }

        protected override TradeAction GetNextAction(TradeAction lastAction)
        {
            // pair holds the two actions of the last action's type; Opposite returns the other
            // one.
            var pair = lastAction.ToActionType().GetActions();
            switch (_parameters.Type)
            {
                case AutoSelectionEnum.Opposite:
                    return lastAction == pair.Item1 ? pair.Item2 : pair.Item1;
                case AutoSelectionEnum.Random:
                    return _random.Next(2) == 0 ? pair.Item1 : pair.Item2;
                default:
                    return lastAction;
            }
        }
    }
}
