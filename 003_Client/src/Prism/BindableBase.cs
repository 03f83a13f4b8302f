/*
 * Base for the client's view models: SetProperty stores a new value and raises PropertyChanged
 * only when it differs from the stored one.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TradePlugin.Client.Prism
{
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The compiler fills in the calling property's name. The method returns false and raises
        /// nothing when the value is equal under the type's default comparer.
        /// </summary>
        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;
            storage = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected void OnPropertyChanged(string propertyName)
        {
            // The ?. operator reads the handler once, so a null handler, meaning no subscribers,
            // is simply skipped.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
