/*
 * What the main window binds to: its icon, its title and whether it stays on top, with change
 * notification.
 */
using System.ComponentModel;

namespace TradePlugin.Client.ViewModels
{
    public interface IMainWindowViewModel : INotifyPropertyChanged
    {
        System.Drawing.Icon Icon { get; }

        string Title { get; }

        bool IsTopmost { get; }
    }
}
