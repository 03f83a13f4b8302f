/*
 * Title and text of a message to show, as raised by AutoTradeModelBase.MessageRequest.
 */
using System;

namespace Client.GUI.Base.Data
{
    public class MessageEventArgs : EventArgs
    {
        public MessageEventArgs(string title, string message)
        {
            Title = title;
            Message = message;
        }

        public string Title { get; }

        public string Message { get; }
    }
}
