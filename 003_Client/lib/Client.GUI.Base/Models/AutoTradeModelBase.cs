/*
 * Start sends the first request. Send sends each request on a pool thread, records the answered
 * ticket and then checks the orders. OnOrdersUpdated runs on each proxy orders update and after
 * each answer. When the recorded ticket has closed, it counts the close and either sends the next
 * request or stops. StatusChanged follows each change of request, ticket or running state.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Client.GUI.Base.Data;
using Client.GUI.Base.Extensions;
using Client.GUI.Base.Properties;
using NLog;
using Shared.Public;
using TradePlugin.Proxy.Communication;
using TradePlugin.Proxy.Data;

namespace Client.GUI.Base.Models
{
    // Auto trading: one trade at a time; when it closes, the next one is sent, until stopped or a limit is reached.
    public class AutoTradeModelBase : IAutoTradeModelBase
    {
        private static readonly Logger Logger = LogManager.GetLogger(nameof(AutoTradeModelBase));
        private readonly IProxyClientExt _proxyClient;
        private readonly object _lock = new object();
        private double _stopLoss;
        private double _takeProfit;
        private bool _isRunning;
        private BoRequest _request;
        /// <summary>
        /// 0 means no trade is awaited; it is cleared before each send and at each close, so a
        /// close is counted once.
        /// </summary>
        private int _ticket;
        private int _tradesClosed;

        public AutoTradeModelBase(IProxyClientExt proxyClient)
        {
            _proxyClient = proxyClient;
            _proxyClient.OrdersUpdated += OnOrdersUpdated;
        }

        public IProxyClient ProxyClient => _proxyClient;

        public bool IsRunning => _isRunning;

        public BoRequest Request => _request;

        public int Ticket => _ticket;

        protected int TradesClosed => _tradesClosed;

        /// <summary>
        /// Events start with empty handlers, so they are raised without a null check.
        /// </summary>
        public event Action StatusChanged = () => { };

        public event EventHandler<MessageEventArgs> MessageRequest = (s, e) => { };

        public event Action<BoRequest, BoRequestCallback> BoCallback = (r, c) => { };

        public void Start(BoRequest request, double stopLoss, double takeProfit)
        {
            lock (_lock)
            {
                if (_isRunning)
                    return;
                _isRunning = true;
                _stopLoss = stopLoss;
                _takeProfit = takeProfit;
                // Resetting here makes TradesClosed count only this run.
                _tradesClosed = 0;
            }
            Logger.Info("Auto trading started: {0}, stop loss {1}, take profit {2}", request, stopLoss, takeProfit);
            Send(request, true);
        }

        public void Stop()
        {
            lock (_lock)
            {
                if (!_isRunning)
                    return;
                _isRunning = false;
            }
            Logger.Info("Auto trading stopped");
            StatusChanged();
        }

        // Checked when a trade has closed: whether no next trade is sent.
        protected virtual bool IsLimitReached()
        {
            var balance = _proxyClient.Balance;
            // With stop loss 900 and take profit 1200, the run stops at a balance of 900 or less,
            // or 1200 or more; take profit 0 removes only the upper bound.
            return balance <= _stopLoss || _takeProfit > 0 && balance >= _takeProfit;
        }

        protected virtual TradeAction GetNextAction(TradeAction lastAction)
        {
            return lastAction;
        }

        // The answer to the started request goes to BoCallback; a later failure is a message.
        private void Send(BoRequest request, bool started = false)
        {
            _request = request;
            // Clearing the ticket first keeps an orders update from matching the previous trade
            // while this request is pending.
            _ticket = 0;
            StatusChanged();
            Task.Run(() =>
            {
                // SendRequest returns the answer directly, so it runs on a pool thread and Start
                // returns before the answer.
                var callback = _proxyClient.SendRequest(request);
                if (started)
                    BoCallback(request, callback);
                if (callback.IsError)
                {
                    Logger.Warn("Auto trade {0} failed: {1} {2}", request, callback.Error, callback.ErrorDescription);
                    // A failed request ends the run; Stop raises StatusChanged.
                    Stop();
                    if (!started)
                        MessageRequest(this, new MessageEventArgs(Texts.AutoTradingStopped,
                            request.ToStringLocalized() + Environment.NewLine + callback.Error.ToStringLocalized()));
                    return;
                }
                _ticket = callback.Ticket;
                StatusChanged();
                // The trade may have closed before its answer came.
                OnOrdersUpdated(_proxyClient.Orders);
            });
        }

        private void OnOrdersUpdated(Order[] orders)
        {
            BoRequest next = null;
            lock (_lock)
            {
                // Only a close of the awaited ticket during a run moves on; any other orders
                // update is ignored.
                if (!_isRunning || _ticket == 0 || !orders.Any(o => o.Ticket == _ticket && o.CloseTime.HasValue))
                    return;
                // Cleared under the lock, so a second update or the call from Send cannot count
                // the same close again.
                _ticket = 0;
                _tradesClosed++;
                // The next request copies amount, symbol, interval, payout and slippage; only the
                // action may change, via GetNextAction.
                if (!IsLimitReached())
                    next = BoRequest.Create(GetNextAction(_request.Action), _request.Amount, _request.Symbol,
                        _request.Interval, _request.Payout, _request.Slippage, true);
            }
            // Send and Stop run after the lock is released, so the handlers they raise don't run
            // while it is held.
            if (next == null)
                Stop();
            else
                Send(next);
        }
    }
}
