/*
 * Thrown by UpdateService.CheckForUpdate when no update client is registered.
 */
using System;

namespace Client.GUI.Base.Communication
{
    public class UpdateNotAvailableException : Exception
    {
        public UpdateNotAvailableException(string message) : base(message)
        {
        }
    }
}
