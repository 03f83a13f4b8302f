/*
 * Loads symbol translations over REST from base URL + "/translations". The base class retries the
 * load until it returns a non-null result.
 */
using Client.Core;
using Client.Core.Communication;
using Microsoft.Practices.Prism.Events;

namespace Client.GUI.Base.Communication.Rest
{
    public class TranslationRestClient : ConfigurationClientBase<ClientTranslationConfiguration>
    {
        public TranslationRestClient(IClientConnection connection, IEventAggregator eventAggregator) : base(connection, eventAggregator)
        {
        }

        protected override ClientTranslationConfiguration Load(IClientConnection connection)
        {
            return connection.Get<ClientTranslationConfiguration>("translations");
        }
    }
}
