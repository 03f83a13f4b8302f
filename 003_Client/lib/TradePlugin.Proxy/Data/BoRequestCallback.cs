/*
 * The terminal's answer to a request: the Guid it answers and the ticket opened, or an error code
 * with its text.
 */
using System;
using System.Web.Script.Serialization;

namespace TradePlugin.Proxy.Data
{
    public class BoRequestCallback
    {
        public Guid Guid { get; set; }

        public int Ticket { get; set; }

        public RetCodes Error { get; set; }

        public string ErrorDescription { get; set; }

        /// <summary>
        /// Computed from Error and left out of the JSON; every code but Ok counts as an error.
        /// </summary>
        [ScriptIgnore]
        public bool IsError => Error != RetCodes.Ok;

        public static BoRequestCallback CreateError(Guid guid, RetCodes error, string description)
        {
            return new BoRequestCallback { Guid = guid, Error = error, ErrorDescription = description };
        }
    }
}
