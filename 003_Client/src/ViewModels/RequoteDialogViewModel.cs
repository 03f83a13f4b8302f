/*
 * Backs the requote dialog. It holds the rejected request and a message prefixed with a translated
 * requote notice. Cancel and TradeAgain both ask the view to close through RequestClose, and
 * TradeAgain also runs TradeAction.
 */
using System;
using System.Windows.Input;
using Microsoft.Expression.Interactivity.Core;
using Shared.Public;
using TradePlugin.Client.Prism;
using TradePlugin.Proxy.Data;

namespace TradePlugin.Client.ViewModels
{
    public class RequoteDialogViewModel : BindableBase, IRequoteDialogViewModel
    {
        public BoRequest Request;

        private string _message;

        public ICommand Cancel { get; private set; }

        public ICommand TradeAgain { get; private set; }

        public string Message
        {
            get => _message;
            set
            {
                // The prefix, a newline and the given text are stored together, so reading Message
                // never returns exactly the assigned value.
                _message = $"{Properties.Translations.TradeDisabledRequote} {Environment.NewLine}{value}";
                OnPropertyChanged(nameof(Message));
            }
        }

        public Action TradeAction { get; set; }

        public event EventHandler RequestClose;

        public RequoteDialogViewModel()
        {
            Cancel = new ActionCommand(OnRequestClose);
            TradeAgain = new ActionCommand(OnTrade);
        }

        private void OnTrade()
        {
            // Close is requested before TradeAction runs; TradeAction is optional and is skipped
            // when null.
            OnRequestClose();
            if (TradeAction != null)
                TradeAction();
        }

        protected void OnRequestClose()
        {
            RequestClose?.Invoke(this, EventArgs.Empty);
        }

        public string RequestStringFormat()
        {
            // With no request there is nothing to describe, so an empty string is returned.
            if (Request == null)
                return "";

            var r = Request;
            // Interval is read as seconds; for example, 60 becomes a one-minute TimeSpan that
            // ToStringExt formats.
            return $"{r.Action},Amount: {r.Amount},Symbol: {r.Symbol},Interval: {TimeSpan.FromSeconds(r.Interval).ToStringExt()},Slippage: {r.Slippage},Payout: {r.Payout}.";
        }
    }
}
