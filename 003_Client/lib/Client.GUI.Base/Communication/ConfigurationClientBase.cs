/*
 * Each load runs on its own background thread. The thread calls Start and then the subclass's Load
 * until a result is non-null, sleeping RetryDelay (1000 ms) between tries, then stores it and
 * raises ConfigurationUpdated on that thread. _loading, guarded by the lock, lets only one such
 * thread run, and a start requested meanwhile is dropped.
 */
using System;
using System.Threading;
using Client.Core;
using Client.Core.Communication;
using Client.Core.Prism;
using Microsoft.Practices.Prism.Events;
using NLog;

namespace Client.GUI.Base.Communication
{
    // Loads a configuration over the connection in the background, again after a short delay until it has one,
    // and once more on each ConnectionStartEvent.
    public abstract class ConfigurationClientBase<T> : IConfigurationClient<T> where T : class
    {
        private const int RetryDelay = 1000;
        private static readonly Logger Logger = LogManager.GetLogger("ConfigurationClient");
        private readonly IClientConnection _connection;
        private readonly object _lock = new object();
        private T _clientConfiguration;
        private bool _loading;

        protected ConfigurationClientBase(IClientConnection connection, IEventAggregator eventAggregator)
        {
            _connection = connection;
            eventAggregator.GetEvent<ConnectionStartEvent>().Subscribe(_ => StartLoading());
            // The thread starts here, before any subclass constructor body runs, so Load must rely
            // only on its argument.
            StartLoading();
        }

        public T ClientConfiguration => _clientConfiguration;

        public event Action ConfigurationUpdated;

        protected abstract T Load(IClientConnection connection);

        private void StartLoading()
        {
            lock (_lock)
            {
                if (_loading)
                    return;
                _loading = true;
            }
            new Thread(LoadUntilLoaded) { IsBackground = true }.Start();
        }

        private void LoadUntilLoaded()
        {
            T configuration = null;
            // A null result from Load counts as a failure just like an exception, so the loop
            // tries again every second.
            while (configuration == null)
            {
                try
                {
                    if (_connection.Start())
                        configuration = Load(_connection);
                }
                catch (Exception e)
                {
                    Logger.Warn(e, typeof(T).Name + " not loaded");
                }
                if (configuration == null)
                    Thread.Sleep(RetryDelay);
            }
            // The field is set before _loading clears and before the event, so handlers read the
            // new value.
            _clientConfiguration = configuration;
            lock (_lock)
                _loading = false;
            Logger.Info(typeof(T).Name + " loaded");
            // Handlers run on this background thread, not the UI thread.
            ConfigurationUpdated?.Invoke();
        }
    }
}
