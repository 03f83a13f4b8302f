/*
 * Sends manual BO and FX requests to the terminal on a thread-pool task, so the caller never
 * waits, and raises BoCallback or FxCallback with the request and the terminal's answer. If the
 * send or any handler throws, the exception is logged and raised as a MessageRequest with the
 * error text.
 */
using System;
using System.Threading.Tasks;
using Client.GUI.Base.Data;
using Client.GUI.Base.Properties;
using NLog;
using TradePlugin.Proxy.Communication;
using TradePlugin.Proxy.Data;

namespace Client.GUI.Base.Models
{
    // Sends manual requests in the background and raises their answers.
    public class NewOrderModel
    {
        private static readonly Logger Logger = LogManager.GetLogger(nameof(NewOrderModel));
        private readonly IProxyClientExt _proxyClient;

        public NewOrderModel(IProxyClientExt proxyClient)
        {
            _proxyClient = proxyClient;
        }

        /// <summary>
        /// Each event starts with an empty handler, so raising it needs no null check.
        /// </summary>
        public event Action<BoRequest, BoRequestCallback> BoCallback = (r, c) => { };

        public event Action<FxRequest, BoRequestCallback> FxCallback = (r, c) => { };

        public event EventHandler<MessageEventArgs> MessageRequest = (s, e) => { };

        public void SendRequest(BoRequest request)
        {
            Send(request, () => BoCallback(request, _proxyClient.SendRequest(request)));
        }

        public void SendRequest(FxRequest request)
        {
            Send(request, () => FxCallback(request, _proxyClient.SendRequest(request)));
        }

        private void Send(object request, Action send)
        {
            Logger.Info("Sending " + request);
            // The task is not awaited, so the handlers of all three events run on a thread-pool
            // thread, not on the caller's.
            Task.Run(() =>
            {
                try
                {
                    send();
                }
                catch (Exception e)
                {
                    // An exception thrown by a BoCallback or FxCallback handler also ends up here
                    // and is shown as an error.
                    Logger.Error(e, "Request {0} failed", request);
                    MessageRequest(this, new MessageEventArgs(Texts.Error, e.Message));
                }
            });
        }
    }
}
