/*
 * What the update view binds to: the version, the availability and request flags, and the update
 * click command.
 */
using System.Windows.Input;

namespace TradePlugin.Client.ViewModels
{
    public interface IUpdateViewModel
    {
        ICommand UpdateClick { get; }

        bool UpdateAvailable { get; }

        bool UpdateRequested { get; }

        string Version { get; }

        void ShowUpdateDialogAsync(IMainWindowViewModel viewModel);
    }
}
