/*
 * Loads the client configuration by invoking the hub method GetConfiguration over SignalR. The
 * base class retries until the result is non-null.
 */
using Client.Core;
using Client.Core.Communication;
using Microsoft.Practices.Prism.Events;

namespace Client.GUI.Base.Communication.SignalR
{
    public class BoSignalrClient : ConfigurationClientBase<ClientConfiguration>
    {
        public BoSignalrClient(IClientConnection connection, IEventAggregator eventAggregator) : base(connection, eventAggregator)
        {
        }

        protected override ClientConfiguration Load(IClientConnection connection)
        {
            return connection.Get<ClientConfiguration>("GetConfiguration");
        }
    }
}
