// Stand-in for the Blend Interactivity NuGet package (Microsoft.Expression.Interactions), written from the callers in this project.
using System;
using System.Windows.Input;

namespace Microsoft.Expression.Interactivity.Core
{
    public class ActionCommand : ICommand
    {
        private readonly Action _action;

        public ActionCommand(Action action)
        {
            _action = action ?? throw new ArgumentNullException(nameof(action));
        }

        // Always executable, so the event is never raised.
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _action();
        }
    }
}
