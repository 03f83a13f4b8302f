using Microsoft.Practices.Prism.Events;

namespace Client.Core.Prism
{
    // Published on a connection error: the connection starts again and the configurations reload.
    public class ConnectionStartEvent : CompositePresentationEvent<object>
    {
    }
}
