/*
 * Loads update information over REST from base URL + "/update" as a name-to-value dictionary and
 * builds an UpdateInfo from it.
 */
using System;
using System.Collections.Generic;
using Client.Core.Communication;
using Microsoft.Practices.Prism.Events;
using Shared.Public;

namespace Client.GUI.Base.Communication.Rest
{
    public class UpdateRestClient : ConfigurationClientBase<UpdateInfo>
    {
        public UpdateRestClient(IClientConnection connection, IEventAggregator eventAggregator) : base(connection, eventAggregator)
        {
        }

        // UpdateInfo has no parameterless constructor for the serializer: it is built from the fields.
        protected override UpdateInfo Load(IClientConnection connection)
        {
            var fields = connection.Get<Dictionary<string, object>>("update");
            // A missing key throws KeyNotFoundException and a non-string value throws
            // InvalidCastException, which the base class logs before retrying; only Date becomes
            // null when it is not a DateTime.
            return new UpdateInfo(new Guid((string)fields["Id"]))
            {
                Version = (string)fields["Version"],
                Description = (string)fields["Description"],
                FileName = (string)fields["FileName"],
                Url = (string)fields["Url"],
                Date = fields["Date"] as DateTime?
            };
        }
    }
}
