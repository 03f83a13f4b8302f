/*
 * The trade action panel's contract: it raises RequestSubmitted for a new request and takes the
 * terminal's answer through Callback.
 */
using System;
using TradePlugin.Proxy.Data;

namespace TradePlugin.Client.ViewModels
{
    public interface IActionViewModel
    {
        decimal Profit { get; }

        bool IsAuto { get; set; }

        bool CanChangeSymbol { get; set; }

        event Action<BoRequest> RequestSubmitted;

        void DoRequest(BoRequest request);

        void Callback(BoRequest request, BoRequestCallback callback);
    }
}
