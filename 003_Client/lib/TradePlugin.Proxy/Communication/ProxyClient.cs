/*
 * Polls the terminal through ProxyService on a timer thread and keeps the last state. A scalar
 * fires its event when it differs from the stored value. Each quote whose bid or ask changed fires
 * on its own. The orders fire as one array when the list changed. All events are raised on the
 * polling thread, so UI handlers must marshal. Requests go through the service on the caller's
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using NLog;
using TradePlugin.Proxy.Data;

namespace TradePlugin.Proxy.Communication
{
    // Polls the terminal's state and raises an event for each change since the last poll.
    public class ProxyClient : IProxyClientExt
    {
        private const int PollMilliseconds = 250;
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly ProxyService _service;
        private readonly Timer _timer;
        private double _balance;
        private double _freeMargin;
        private DateTime _serverTime;
        private BoQuote[] _quotes = new BoQuote[0];
        private Order[] _orders = new Order[0];
        private string _chartSymbol;
        private bool _isForeground;

        public ProxyClient(ProxyService service)
        {
            _service = service;
            // With no due time given, the timer does not fire until Poll schedules it.
            _timer = new Timer(_ => Poll());
            // The first poll runs synchronously, so the state is filled (or the failure logged)
            // before the constructor returns.
            Poll();
        }

        public double Balance => _balance;
        public event Action<double> BalanceUpdated;

        public double FreeMargin => _freeMargin;
        public event Action<double> FreeMarginUpdated;

        public DateTime ServerTime => _serverTime;
        public event Action<DateTime> ServerTimeUpdated;

        public BoQuote[] Quotes => _quotes;
        public event Action<BoQuote> QuoteUpdated;

        public Order[] Orders => _orders;
        public event Action<Order[]> OrdersUpdated;

        public event Action<string> ChartSymbolChanged;

        public bool IsForeground => _isForeground;
        public event Action<bool> IsForegroundChanged;

        public BoRequestCallback SendRequest(BoRequest request)
        {
            return Send(request.Guid, () => _service.SendRequest(request));
        }

        public BoRequestCallback SendRequest(FxRequest request)
        {
            return Send(request.Guid, () => _service.SendRequest(request));
        }

        private static BoRequestCallback Send(Guid guid, Func<BoRequestCallback> send)
        {
            try
            {
                return send();
            }
            catch (Exception e)
            {
                Logger.Error(e, "Sending request {0} failed", guid);
                // A failed send becomes a ConnectionError callback under the request's Guid, with
                // the exception text as its description.
                return BoRequestCallback.CreateError(guid, RetCodes.ConnectionError, e.Message);
            }
        }

        private void Poll()
        {
            try
            {
                Apply(_service.GetState());
            }
            catch (Exception e)
            {
                Logger.Warn(e, "Polling the terminal state failed");
            }
            // The timer is rescheduled one-shot after every poll, failed or not, so polls never
            // overlap and each 250 ms wait starts when the previous poll ends.
            _timer.Change(PollMilliseconds, Timeout.Infinite);
        }

        private void Apply(TerminalState state)
        {
            // Each value is stored before its event is raised, so a handler reading the property
            // sees the new value.
            Update(ref _balance, state.Balance, BalanceUpdated);
            Update(ref _freeMargin, state.FreeMargin, FreeMarginUpdated);
            Update(ref _serverTime, state.ServerTime, ServerTimeUpdated);
            Update(ref _chartSymbol, state.ChartSymbol, ChartSymbolChanged);
            Update(ref _isForeground, state.IsForeground, IsForegroundChanged);

            // A quote counts as changed when no old quote has the same symbol, bid and ask. E.g. a
            // new EURUSD bid fires one event. Symbols missing from the new state fire nothing.
            var changed = state.Quotes
                .Where(q => !_quotes.Any(o => o.Symbol == q.Symbol && o.Bid == q.Bid && o.Ask == q.Ask)).ToArray();
            _quotes = state.Quotes;
            foreach (var quote in changed)
            {
                QuoteUpdated?.Invoke(quote);
            }

            // Orders are compared by position on ticket, close time and profit only. A different
            // length or order counts as a change, but a change to another field alone does not.
            if (state.Orders.Length != _orders.Length || state.Orders.Where((o, i) => o.Ticket != _orders[i].Ticket
                    || o.CloseTime != _orders[i].CloseTime || o.Profit != _orders[i].Profit).Any())
            {
                _orders = state.Orders;
                OrdersUpdated?.Invoke(_orders);
            }
        }

        private static void Update<T>(ref T field, T value, Action<T> changed)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return;
            }
            field = value;
            changed?.Invoke(value);
        }
    }
}
