/*
 * The constructor of the auto trade view model, which links the trade model's events to the shared
 * action view model.
 */
using Client.GUI.Base.Models;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Practices.Prism.Commands;

namespace TradePlugin.Client.ViewModels
{
    public partial class AutoTradeViewModelBase
    {
        public AutoTradeViewModelBase(IAutoTradeModelBase tradeModel, IActionViewModel actionViewModel,
            IDialogCoordinator dialogCoordinator)
            : base(tradeModel)
        {
            _tradeModel = tradeModel;
            _dialogCoordinator = dialogCoordinator;
            Base = actionViewModel;
            // The action view model passed in is switched to auto mode here, whatever mode it was
            // in before.
            Base.IsAuto = true;
            StopCommand = new DelegateCommand(_tradeModel.Stop);
            _tradeModel.StatusChanged += StatusChanged;
            // Terminal answers from the model go straight to the action view model's Callback, and
            // requests submitted there return through OnSubmit.
            _tradeModel.BoCallback += Base.Callback;
            _tradeModel.MessageRequest += TradeModelMessageRequest;
            Base.RequestSubmitted += OnSubmit;
        }
    }
}
