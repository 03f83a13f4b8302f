// Stand-in for the MahApps.Metro NuGet package, written from the callers in this project.
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;

namespace MahApps.Metro.Controls.Dialogs
{
    public class ProgressDialogController
    {
        private readonly Window _window;
        private readonly bool _isCancelable;
        private volatile bool _isOpen = true;
        private volatile bool _isCanceled;
        private bool _isClosing;

        internal ProgressDialogController(Window window, bool isCancelable)
        {
            _window = window;
            _isCancelable = isCancelable;
            _window.Closing += OnClosing;
            _window.Closed += (sender, e) => _isOpen = false;
        }

        public bool IsOpen => _isOpen;

        public bool IsCanceled => _isCanceled;

        // May be called from any thread; the window is closed on its own Dispatcher.
        public Task CloseAsync()
        {
            return DialogManager.Run(_window.Dispatcher, () =>
            {
                if (_isOpen)
                {
                    _isClosing = true;
                    _window.Close();
                }
                return Task.CompletedTask;
            });
        }

        internal void Cancel()
        {
            _isCanceled = true;
        }

        // Only CloseAsync closes the dialog; the window's close box acts as the cancel button.
        private void OnClosing(object sender, CancelEventArgs e)
        {
            if (_isClosing) return;
            e.Cancel = true;
            if (_isCancelable) Cancel();
        }
    }
}
