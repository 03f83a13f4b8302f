/*
 * The progress view's contract: confirm a request, show progress keyed by the request's Guid, then
 * take the terminal's answer to a BO or a Forex request.
 */
using System;
using System.Threading.Tasks;
using TradePlugin.Proxy.Data;

namespace TradePlugin.Client.ViewModels
{
    public interface IProgressViewModel
    {
        Task<bool> Confirm(string requestLocalizedString);

        void ShowProgress(Guid requestGuid, string requestLocalizedString);

        void Callback(BoRequest request, BoRequestCallback callback);

        void Callback(FxRequest request, BoRequestCallback callback);
    }
}
