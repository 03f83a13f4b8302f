/*
 * Connects a NewOrderModel to the shared action view model. Requests submitted in the action view
 * model are sent through the model, model callbacks are forwarded back to it, and model message
 * requests are shown as dialogs. It also copies server time updates into ServerTime. BoRequest
 * events published on the event aggregator are routed to the action view model, and Dispose
 * removes that subscription.
 */
using System;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Practices.Prism.Events;
using Client.GUI.Base.Data;
using Client.GUI.Base.Extensions;
using Client.GUI.Base.Models;
using TradePlugin.Proxy.Data;

namespace TradePlugin.Client.ViewModels
{
    public class NewOrderViewModel : BindableBaseExt, IDisposable
    {
        private readonly IActionViewModel _baseViewModel;
        private readonly IDialogCoordinator _dialogCoordinator;
        private IEventAggregator _eventAggregator;
        private readonly ServerTimeModel _serverTimeModel;
        private DateTime _serverTime;

        public IActionViewModel Base => _baseViewModel;

        public DateTime ServerTime
        {
            get => _serverTime;
            private set => SetPropertyWithoutLogging(ref _serverTime, value);
        }

        public NewOrderViewModel(NewOrderModel model, IActionViewModel baseViewModel,
            IDialogCoordinator dialogCoordinator, IEventAggregator eventAggregator, ServerTimeModel serverTimeModel)
        {
            _baseViewModel = baseViewModel;
            _dialogCoordinator = dialogCoordinator;
            _baseViewModel.RequestSubmitted += model.SendRequest;
            _eventAggregator = eventAggregator;
            _serverTimeModel = serverTimeModel;
            _serverTimeModel.ServerTimeUpdated += dateTime => ServerTime = dateTime;
            // Published BoRequest events go straight to the action view model's DoRequest; this is
            // the subscription Dispose undoes.
            _eventAggregator.GetEvent<CompositePresentationEvent<BoRequest>>().Subscribe(_baseViewModel.DoRequest);
            model.BoCallback += ModelOnCallback;
            model.MessageRequest += Model_MessageRequest;
        }

        private void Model_MessageRequest(object sender, MessageEventArgs e)
        {
            // The dialog uses this view model as its context, and its task is not awaited.
            _dialogCoordinator.ShowDefaultMessageAsync(this, e.Title, e.Message);
        }

        private void ModelOnCallback(BoRequest request, BoRequestCallback callback)
        {
            _baseViewModel.Callback(request, callback);
        }

        public void Dispose()
        {
            _eventAggregator.GetEvent<CompositePresentationEvent<BoRequest>>().Unsubscribe(_baseViewModel.DoRequest);
        }
    }
}
