/*
 * Loads symbol translations by invoking the hub method GetTranslations over SignalR. The base
 * class retries until the result is non-null.
 */
using Client.Core;
using Client.Core.Communication;
using Microsoft.Practices.Prism.Events;

namespace Client.GUI.Base.Communication.SignalR
{
    public class TranslationSignalrClient : ConfigurationClientBase<ClientTranslationConfiguration>
    {
        public TranslationSignalrClient(IClientConnection connection, IEventAggregator eventAggregator) : base(connection, eventAggregator)
        {
        }

        protected override ClientTranslationConfiguration Load(IClientConnection connection)
        {
            return connection.Get<ClientTranslationConfiguration>("GetTranslations");
        }
    }
}
