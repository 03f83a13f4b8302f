/*
 * Presents one Trade for display: profit text, WPF elements for the profit and progress columns,
 * and timing values derived from the open and expiration times. Open trades show expected profit
 * and a ProgressBlock bound to this view model. Closed trades show the stored profit and a
 * coloured result computed from open and close prices. ClosePrice starts at the trade's close
 * price and follows live quotes only while the trade is open.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Client.GUI.Base.Extensions;
using Shared.Public;
using TradePlugin.Client.Prism;
using TradePlugin.Client.Views.UserControls;

namespace TradePlugin.Client.ViewModels
{
    public class TradeViewModel : BindableBase
    {
        private readonly TimeSpan _timeOffset;
        private decimal _closePrice;

        public decimal ClosePrice
        {
            get => _closePrice;
            private set => SetProperty(ref _closePrice, value);
        }

        public Trade Trade { get; private set; }

        public TradeViewModel(Trade trade, TimeSpan timeOffset)
        {
            _timeOffset = timeOffset;
            Trade = trade;
            ClosePrice = trade.ClosePrice;
        }

        public string ProfitDescription
        {
            get
            {
                if (Trade.CloseTime.HasValue)
                    return Trade.Profit.ToString();
                // Payout is a percentage of the amount; for example, Amount 100 with Payout 80
                // shows "80 (80%)".
                var profit = Trade.Amount * Trade.Payout / 100;
                return $"{profit} ({Trade.Payout}%)";
            }
        }

        public object ProfitContent
        {
            get
            {
                // A new TextBlock is created on every read of this property.
                var tb = new TextBlock
                {
                    HorizontalAlignment = HorizontalAlignment.Center,
                    TextAlignment = TextAlignment.Center,
                    Text = ProfitDescription
                };
                if (Trade.CloseTime.HasValue)
                {
                    tb.Foreground = GetResultColor();
                    tb.FontWeight = FontWeights.Bold;
                }
                return tb;
            }
        }

        public object ProgressContent
        {
            get
            {
                if (Trade.CloseTime.HasValue)
                {
                    // The result uses Trade.ClosePrice, not the quote-driven ClosePrice property.
                    var res = Trade.Action.GetResult(decimal.ToDouble(Trade.OpenPrice), decimal.ToDouble(Trade.ClosePrice), Trade.Digits);
                    return new TextBlock
                    {
                        HorizontalAlignment = HorizontalAlignment.Center,
                        TextAlignment = TextAlignment.Center,
                        FontWeight = FontWeights.Bold,
                        Text = res.ToStringLocalized(),
                        Foreground = res.ToBrush(),
                        ToolTip = Trade.CloseTime.Value.ToString("s")
                    };
                }
                return new ProgressBlock { Model = this };
            }
        }

        public TimeSpan Interval => Trade.ExpirationTime - Trade.OpenTime;

        public TimeSpan Elapsed
        {
            get
            {
                // Local time shifted by the offset approximates server time. The span is clamped
                // to zero before the open and to Interval after expiry; for example, a 60 s trade
                // opened 90 s ago reports 60 s elapsed and 0 s remaining.
                var span = DateTime.Now + _timeOffset - Trade.OpenTime.DateTime;
                var duration = Interval;
                if (span.Ticks < 0)
                    return TimeSpan.Zero;
                return span > duration ? duration : span;
            }
        }

        public void SetCurrentPrice(decimal price)
        {
            // Quotes are ignored once the trade is closed, so its final close price stays fixed.
            if (!Trade.CloseTime.HasValue)
                ClosePrice = price;
        }

        public TimeSpan Remaining => Interval - Elapsed;

        private Brush GetResultColor()
        {
            return Trade.Action.GetResult(decimal.ToDouble(Trade.OpenPrice), decimal.ToDouble(Trade.ClosePrice), Trade.Digits).ToBrush();
        }
    }
}
