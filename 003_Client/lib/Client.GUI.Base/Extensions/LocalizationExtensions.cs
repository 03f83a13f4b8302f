/*
 * Turns trade actions, results, return codes, and BO and FX requests into user text from the Texts
 * resources. For a request, the resource string is the format string and the request fields fill
 * it.
 */
using System;
using Client.GUI.Base.Properties;
using Shared.Public;
using TradePlugin.Proxy.Data;

namespace Client.GUI.Base.Extensions
{
    public static class LocalizationExtensions
    {
        public static string ToStringLocalized(this TradeAction action)
        {
            return Texts.Get(action);
        }

        public static string ToStringLocalized(this TradeResult result)
        {
            return Texts.Get(result);
        }

        public static string ToStringLocalized(this RetCodes code)
        {
            return Texts.Get(code);
        }

        public static string ToStringLocalized(this BoRequest request)
        {
            // The interval is in seconds: 90 becomes the TimeSpan 00:01:30 before ToStringExt
            // formats it.
            return string.Format(Texts.BoRequest, request.Action.ToStringLocalized(), request.Amount, request.Symbol,
                TimeSpan.FromSeconds(request.Interval).ToStringExt(), request.Payout);
        }

        public static string ToStringLocalized(this FxRequest request)
        {
            // Arguments fill the FxRequest resource's placeholders in order: action, amount,
            // symbol, price, stop loss, take profit.
            return string.Format(Texts.FxRequest, request.Action.ToStringLocalized(), request.Amount, request.Symbol,
                request.Price, request.StopLoss, request.TakeProfit);
        }
    }
}
