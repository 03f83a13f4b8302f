using System;
using Client.GUI.Base.Data;
using TradePlugin.Proxy.Communication;
using TradePlugin.Proxy.Data;

namespace Client.GUI.Base.Models
{
    public interface IAutoTradeModelBase
    {
        IProxyClient ProxyClient { get; }

        bool IsRunning { get; }

        // The trade being made, and its ticket once the terminal opened it (else 0).
        BoRequest Request { get; }

        int Ticket { get; }

        void Start(BoRequest request, double stopLoss, double takeProfit);

        void Stop();

        event Action StatusChanged;

        // The terminal's answer to the request that Start was given.
        event Action<BoRequest, BoRequestCallback> BoCallback;

        event EventHandler<MessageEventArgs> MessageRequest;
    }
}
