/*
 * SetProperty stores a changed value, raises PropertyChanged with the caller's property name, and
 * logs the change at Debug. SetPropertyWithoutLogging does the same but writes no log entry.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using NLog;

namespace Client.GUI.Base.Extensions
{
    // A view model base whose property changes are logged.
    public abstract class BindableBaseExt : INotifyPropertyChanged
    {
        protected BindableBaseExt()
        {
            // GetType() gives the derived class, so each view model logs under its own name.
            Logger = LogManager.GetLogger(GetType().Name);
        }

        protected Logger Logger { get; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (!SetPropertyWithoutLogging(ref storage, value, propertyName))
                return false;
            Logger.Debug("{0} = {1}", propertyName, value);
            return true;
        }

        protected bool SetPropertyWithoutLogging<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            // Equal values, by EqualityComparer<T>.Default, change nothing, raise no event and
            // return false.
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;
            storage = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
