// Stand-in for Prism 4's Microsoft.Practices.Prism.Events (the library is not served by any
// registry): an event aggregator that really delivers. ThreadOption.UIThread subscribers run
// through the synchronization context of the thread that built the aggregator (the WPF
// dispatcher in the shell); where there is none they run on the publisher's thread.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Microsoft.Practices.Prism.Events
{
    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread
    }

    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public abstract class EventBase
    {
        internal SynchronizationContext UIContext { get; set; }
    }

    public class SubscriptionToken
    {
    }

    public class CompositePresentationEvent<TPayload> : EventBase
    {
        private class Subscription
        {
            public SubscriptionToken Token;
            public Action<TPayload> Action;
            public ThreadOption Option;
            public Predicate<TPayload> Filter;
        }

        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        public SubscriptionToken Subscribe(Action<TPayload> action)
        {
            return Subscribe(action, ThreadOption.PublisherThread, false, null);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption)
        {
            return Subscribe(action, threadOption, false, null);
        }

        /// <summary>
        /// keepSubscriberReferenceAlive is ignored: every subscriber is held by a strong reference,
        /// whereas Prism 4 keeps only a weak reference unless that flag is true.
        /// </summary>
        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            Subscription subscription = new Subscription { Token = new SubscriptionToken(), Action = action, Option = threadOption, Filter = filter };
            lock (_subscriptions)
                _subscriptions.Add(subscription);
            return subscription.Token;
        }

        public void Unsubscribe(Action<TPayload> subscriber)
        {
            // Removes every subscription with this delegate; Prism 4 removes only the first match.
            lock (_subscriptions)
                _subscriptions.RemoveAll(s => s.Action == subscriber);
        }

        public void Publish(TPayload payload)
        {
            List<Subscription> subscriptions;
            lock (_subscriptions)
                subscriptions = new List<Subscription>(_subscriptions);

            foreach (Subscription subscription in subscriptions)
            {
                if (subscription.Filter != null && !subscription.Filter(payload))
                    continue;

                Action<TPayload> action = subscription.Action;
                switch (subscription.Option)
                {
                    case ThreadOption.UIThread:
                        if (UIContext != null && SynchronizationContext.Current != UIContext)
                            UIContext.Post(o => action(payload), null);
                        else
                            action(payload);
                        break;
                    case ThreadOption.BackgroundThread:
                        Task.Factory.StartNew(() => action(payload));
                        break;
                    default:
                        action(payload);
                        break;
                }
            }
        }
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();
        private readonly SynchronizationContext _uiContext = SynchronizationContext.Current;

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                EventBase existing;
                if (!_events.TryGetValue(typeof(TEventType), out existing))
                {
                    existing = new TEventType();
                    existing.UIContext = _uiContext;
                    _events[typeof(TEventType)] = existing;
                }
                return (TEventType)existing;
            }
        }
    }
}
