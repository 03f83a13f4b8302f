/*
 * Loads the client configuration over REST from base URL + "/configuration". The retrying loader
 * in ConfigurationClientBase calls Load until the result is non-null.
 */
using Client.Core;
using Client.Core.Communication;
using Microsoft.Practices.Prism.Events;

namespace Client.GUI.Base.Communication.Rest
{
    public class BoRestClient : ConfigurationClientBase<ClientConfiguration>
    {
        public BoRestClient(IClientConnection connection, IEventAggregator eventAggregator) : base(connection, eventAggregator)
        {
        }

        protected override ClientConfiguration Load(IClientConnection connection)
        {
            return connection.Get<ClientConfiguration>("configuration");
        }
    }
}
