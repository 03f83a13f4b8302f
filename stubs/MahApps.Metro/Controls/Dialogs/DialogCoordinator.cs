// Stand-in for the MahApps.Metro NuGet package, written from the callers in this project.
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace MahApps.Metro.Controls.Dialogs
{
    public interface IDialogCoordinator
    {
        Task<MessageDialogResult> ShowMessageAsync(object context, string title, string message,
            MessageDialogStyle style = MessageDialogStyle.Affirmative, MetroDialogSettings settings = null);

        Task ShowMetroDialogAsync(object context, BaseMetroDialog dialog, MetroDialogSettings settings = null);

        Task HideMetroDialogAsync(object context, BaseMetroDialog dialog, MetroDialogSettings settings = null);
    }

    // The context is a view model: the dialog goes to the MetroWindow showing it, else to the main window.
    public class DialogCoordinator : IDialogCoordinator
    {
        public Task<MessageDialogResult> ShowMessageAsync(object context, string title, string message,
            MessageDialogStyle style = MessageDialogStyle.Affirmative, MetroDialogSettings settings = null)
        {
            return DialogManager.Run(Application.Current.Dispatcher,
                () => FindWindow(context).ShowMessageAsync(title, message, style, settings));
        }

        public Task ShowMetroDialogAsync(object context, BaseMetroDialog dialog, MetroDialogSettings settings = null)
        {
            return DialogManager.Run(Application.Current.Dispatcher,
                () => FindWindow(context).ShowMetroDialogAsync(dialog, settings));
        }

        public Task HideMetroDialogAsync(object context, BaseMetroDialog dialog, MetroDialogSettings settings = null)
        {
            return DialogManager.Run(Application.Current.Dispatcher,
                () => FindWindow(context).HideMetroDialogAsync(dialog, settings));
        }

        /// <summary>
        /// MahApps instead finds the window through DialogParticipation.Register in the view,
        /// throws when the context is not registered, and has no main-window fallback.
        /// </summary>
        private static MetroWindow FindWindow(object context)
        {
            var app = Application.Current;
            return app.Windows.OfType<MetroWindow>().FirstOrDefault(w => ReferenceEquals(w.DataContext, context))
                ?? app.MainWindow as MetroWindow
                ?? throw new InvalidOperationException("No MetroWindow to show the dialog in.");
        }
    }
}
