// Stand-in for the MetaTrader 4 terminal with the plug-in's expert advisor, and for the BO server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;
using Shared.Public;
using TradePlugin.Proxy.Data;

namespace Terminal
{
    // The terminal's proxy API (clientinfo, state, request, fxrequest) and the BO server's REST API
    // (status, configuration, translations, update) on one loopback prefix.
    public class TerminalServer
    {
        private const int TickMilliseconds = 250;
        private readonly JavaScriptSerializer _serializer = new JavaScriptSerializer();
        private readonly HttpListener _listener = new HttpListener();
        private readonly Random _random = new Random();
        private readonly object _lock = new object();
        private readonly List<Position> _positions = new List<Position>();
        private readonly Dictionary<string, object> _sections;
        private readonly TerminalData _data;
        private decimal _balance;
        private string _chartSymbol;
        private bool _isForeground = true;
        private Timer _timer;
        private Thread _thread;

        public TerminalServer(string prefix, string dataFile)
        {
            var json = File.ReadAllText(dataFile);
            _sections = (Dictionary<string, object>)_serializer.DeserializeObject(json);
            _data = _serializer.Deserialize<TerminalData>(json);
            _balance = _data.Account.Balance;
            _chartSymbol = _data.ChartSymbol ?? _data.Symbols[0].Name;
            Tick();
            _listener.Prefixes.Add(prefix.TrimEnd('/') + "/");
        }

        public void Start()
        {
            _listener.Start();
            _timer = new Timer(_ => Tick(), null, TickMilliseconds, TickMilliseconds);
            _thread = new Thread(Listen) { IsBackground = true };
            _thread.Start();
        }

        public void Stop()
        {
            _timer.Dispose();
            _listener.Stop();
            _listener.Close();
            _thread.Join();
        }

        // A line typed on the terminal's input, where the MT4 user would change the chart or the window in front:
        // "chart SYMBOL" or "foreground on|off". False for an empty line or the end of input, which stop the stand-in.
        public bool Input(string line)
        {
            var words = line?.Split((char[])null, StringSplitOptions.RemoveEmptyEntries) ?? new string[0];
            if (words.Length == 0)
            {
                return false;
            }
            lock (_lock)
            {
                switch (words.Length == 2 ? words[0] : null)
                {
                    case "chart":
                        _chartSymbol = words[1];
                        break;
                    case "foreground" when words[1] == "on" || words[1] == "off":
                        _isForeground = words[1] == "on";
                        break;
                    default:
                        Console.Error.WriteLine($"Not understood: {line} (chart SYMBOL, foreground on, foreground off)");
                        break;
                }
            }
            return true;
        }

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception) when (!_listener.IsListening)
                {
                    return;
                }
                using (var response = context.Response)
                {
                    string body;
                    using (var reader = new StreamReader(context.Request.InputStream))
                    {
                        body = reader.ReadToEnd();
                    }
                    try
                    {
                        var answer = Answer(context.Request.Url.AbsolutePath.TrimEnd('/').Split('/').Last(), body);
                        response.StatusCode = answer == null ? 404 : 200;
                        body = _serializer.Serialize(answer);
                    }
                    catch (Exception e)
                    {
                        response.StatusCode = 500;
                        body = e.Message;
                    }
                    var bytes = Encoding.UTF8.GetBytes(body);
                    response.ContentType = "application/json";
                    response.OutputStream.Write(bytes, 0, bytes.Length);
                }
            }
        }

        private object Answer(string name, string body)
        {
            lock (_lock)
            {
                switch (name)
                {
                    case "clientinfo":
                        var account = _data.Account;
                        return new ClientInfo { AccountInfo = new AccountInfo { Login = account.Login, Server = account.Server, Currency = account.Currency } };
                    case "state":
                        // Free margin here is the balance minus the margin of open Forex
                        // positions, with no floating profit or loss, unlike MT4, where free
                        // margin is equity minus used margin.
                        return new TerminalState
                        {
                            Balance = (double)_balance,
                            FreeMargin = (double)(_balance - _positions.Where(p => p.Expiration == null).Sum(p => p.Margin)),
                            ServerTime = DateTime.UtcNow,
                            ChartSymbol = _chartSymbol,
                            IsForeground = _isForeground,
                            Quotes = _data.Symbols.Select(s => s.ToQuote()).ToArray(),
                            Orders = _positions.Select(p => p.Order).ToArray(),
                        };
                    case "request":
                        return Open(_serializer.Deserialize<BoRequest>(body));
                    case "fxrequest":
                        return Open(_serializer.Deserialize<FxRequest>(body));
                    case "status":
                        return new { Status = "Ok", _data.Account.Server };
                    case "configuration":
                    case "translations":
                    case "update":
                        return _sections.TryGetValue(name, out var section) ? section : null;
                    default:
                        return null;
                }
            }
        }

        private BoRequestCallback Open(BoRequest request)
        {
            var symbol = _data.Symbols.FirstOrDefault(s => s.Name == request.Symbol);
            var error = Check(symbol, request.Amount, request.Amount > _balance,
                request.Interval <= 0 || request.Action == TradeAction.Ask || request.Action == TradeAction.Bid);
            if (error == RetCodes.Ok)
            {
                var moved = Math.Abs(symbol.Price - symbol.PriceAt(request.Created.ToUniversalTime())) / symbol.Point;
                if (moved > request.Slippage)
                {
                    return BoRequestCallback.CreateError(request.Guid, RetCodes.PriceChanged, $"Price moved {moved} points");
                }
                var now = DateTime.UtcNow;
                var comment = new TradeComment
                {
                    Action = request.Action,
                    Payout = request.Payout,
                    Expiration = now.AddSeconds(request.Interval),
                    IsAutomatic = request.IsAutomatic,
                };
                _balance -= request.Amount;
                return Add(request.Guid, symbol, request.Amount, symbol.Price, new Position
                {
                    Action = request.Action,
                    Payout = request.Payout,
                    Expiration = comment.Expiration,
                }, comment);
            }
            return BoRequestCallback.CreateError(request.Guid, error, $"{error}: {request}");
        }

        private BoRequestCallback Open(FxRequest request)
        {
            var symbol = _data.Symbols.FirstOrDefault(s => s.Name == request.Symbol);
            var margin = request.Amount * symbol?.MarginRequired ?? 0;
            var freeMargin = _balance - _positions.Where(p => p.Expiration == null).Sum(p => p.Margin);
            var error = Check(symbol, request.Amount, margin > freeMargin,
                request.Action != TradeAction.Ask && request.Action != TradeAction.Bid);
            if (error == RetCodes.Ok)
            {
                var price = request.Action == TradeAction.Ask ? symbol.Ask : symbol.Price;
                return Add(request.Guid, symbol, request.Amount, price, new Position { Action = request.Action, Margin = margin }, null);
            }
            return BoRequestCallback.CreateError(request.Guid, error, $"{error}: {request}");
        }

        private RetCodes Check(SymbolData symbol, decimal amount, bool overFunds, bool invalid)
        {
            if (symbol == null || invalid)
            {
                return RetCodes.InvalidData;
            }
            if (_data.Account.TradeDisabled)
            {
                return RetCodes.TradeNotAllowed;
            }
            return amount <= 0 || overFunds ? RetCodes.NotEnoughMoney : RetCodes.Ok;
        }

        private BoRequestCallback Add(Guid guid, SymbolData symbol, decimal amount, decimal price, Position position, string comment)
        {
            // Tickets here count up from 1 by the number of positions, unlike MT4, where the trade
            // server assigns them.
            position.Order = new Order
            {
                Ticket = _positions.Count + 1,
                Symbol = symbol.Name,
                Digits = symbol.Digits,
                Amount = amount,
                OpenPrice = price,
                OpenTime = DateTime.UtcNow,
                Comment = comment,
            };
            _positions.Add(position);
            return new BoRequestCallback { Guid = guid, Ticket = position.Order.Ticket };
        }

        private void Tick()
        {
            lock (_lock)
            {
                var now = DateTime.UtcNow;
                foreach (var symbol in _data.Symbols)
                {
                    symbol.Move(_random, now);
                }
                foreach (var position in _positions.Where(p => p.Expiration <= now && p.Order.CloseTime == null))
                {
                    var order = position.Order;
                    var close = _data.Symbols.First(s => s.Name == order.Symbol).Price;
                    var result = position.Action.GetResult((double)order.OpenPrice, (double)close, order.Digits);
                    var paid = result == TradeResult.Win ? order.Amount * (1 + position.Payout / 100)
                        : result == TradeResult.Draw ? order.Amount : 0;
                    order.ClosePrice = close;
                    order.CloseTime = now;
                    order.Profit = paid - order.Amount;
                    _balance += paid;
                }
            }
        }
    }
}
