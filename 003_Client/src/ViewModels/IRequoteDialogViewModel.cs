/*
 * The requote dialog's view model; its RequestClose event makes the view hide the dialog.
 */
using System;

namespace TradePlugin.Client.ViewModels
{
    public interface IRequoteDialogViewModel
    {
        event EventHandler RequestClose;
    }
}
