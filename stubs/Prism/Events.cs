// Stand-in for the Prism NuGet package (Microsoft.Practices.Prism), written from the callers in this project.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.Events
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public abstract class EventBase
    {
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEventType), out var existing))
                {
                    existing = new TEventType();
                    _events.Add(typeof(TEventType), existing);
                }
                return (TEventType)existing;
            }
        }
    }

    public class CompositePresentationEvent<TPayload> : EventBase
    {
        private readonly List<Action<TPayload>> _subscribers = new List<Action<TPayload>>();

        public void Subscribe(Action<TPayload> action)
        {
            if (action == null) throw new ArgumentNullException(nameof(action));
            lock (_subscribers)
            {
                // The delegate is held by a strong reference, so a subscriber stays alive until it
                // unsubscribes, unlike Prism's default Subscribe, which keeps only a weak
                // reference.
                _subscribers.Add(action);
            }
        }

        public void Unsubscribe(Action<TPayload> action)
        {
            lock (_subscribers)
            {
                _subscribers.Remove(action);
            }
        }

        // Subscribers run synchronously on the publishing thread.
        public void Publish(TPayload payload)
        {
            Action<TPayload>[] snapshot;
            lock (_subscribers)
            {
                snapshot = _subscribers.ToArray();
            }
            foreach (var action in snapshot)
            {
                action(payload);
            }
        }
    }
}
