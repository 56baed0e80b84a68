/*
 * Stand-in for the events of Prism 2's Composite Application Library (not served here), written from
 * the members that 046 calls: an event aggregator that hands out one event object per type, and
 * CompositePresentationEvent<T>, which keeps subscriptions (each with its thread option, an optional
 * filter, and a strong or weak reference to its action) and calls the live ones whose filter
 * accepts a published payload. IActiveAware is the activity contract that commands implement.
 */
using System.Windows;
using System.Windows.Threading;
using Microsoft.Practices.Composite.Presentation.Events;

namespace Microsoft.Practices.Composite
{
    public interface IActiveAware
    {
        bool IsActive { get; set; }

        event EventHandler IsActiveChanged;
    }
}

namespace Microsoft.Practices.Composite.Events
{
    /// <summary>Where a subscriber's action runs when the event is published.</summary>
    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread
    }

    /// <summary>Identifies one subscription, so that it can be removed again.</summary>
    public sealed class SubscriptionToken : IEquatable<SubscriptionToken>
    {
        private readonly Guid id = Guid.NewGuid();

        public bool Equals(SubscriptionToken other) => other != null && other.id == id;

        public override bool Equals(object obj) => Equals(obj as SubscriptionToken);

        public override int GetHashCode() => id.GetHashCode();
    }

    /// <summary>One subscription: it yields the action to run for a payload, or null when the
    /// payload is filtered out; a subscription whose subscriber is gone yields nothing and is dropped.</summary>
    public interface IEventSubscription
    {
        SubscriptionToken SubscriptionToken { get; set; }

        Action<object[]> GetExecutionStrategy();
    }

    /// <summary>
    /// Holds a delegate strongly, or (keepReferenceAlive false) only as long as its target object
    /// lives: Target then gives the delegate again, or null once the target has been collected.
    /// </summary>
    public class DelegateReference
    {
        private readonly Delegate strongDelegate;
        private readonly WeakReference weakTarget;
        private readonly System.Reflection.MethodInfo method;
        private readonly Type delegateType;

        public DelegateReference(Delegate @delegate, bool keepReferenceAlive)
        {
            ArgumentNullException.ThrowIfNull(@delegate);
            if (keepReferenceAlive || @delegate.Target == null)
            {
                strongDelegate = @delegate;
            }
            else
            {
                weakTarget = new WeakReference(@delegate.Target);
                method = @delegate.Method;
                delegateType = @delegate.GetType();
            }
        }

        public Delegate Target
        {
            get
            {
                if (strongDelegate != null)
                {
                    return strongDelegate;
                }
                object target = weakTarget.Target;
                return target == null ? null : method.CreateDelegate(delegateType, target);
            }
        }
    }

    public abstract class EventBase
    {
        private readonly List<IEventSubscription> subscriptions = new();

        protected ICollection<IEventSubscription> Subscriptions => subscriptions;

        protected SubscriptionToken InternalSubscribe(IEventSubscription eventSubscription)
        {
            eventSubscription.SubscriptionToken = new SubscriptionToken();
            lock (subscriptions)
            {
                subscriptions.Add(eventSubscription);
            }
            return eventSubscription.SubscriptionToken;
        }

        protected void InternalPublish(params object[] arguments)
        {
            List<Action<object[]>> strategies = new();
            lock (subscriptions)
            {
                for (int i = subscriptions.Count - 1; i >= 0; i--)
                {
                    Action<object[]> strategy = subscriptions[i].GetExecutionStrategy();
                    if (strategy == null)
                    {
                        subscriptions.RemoveAt(i);
                    }
                    else
                    {
                        strategies.Insert(0, strategy);
                    }
                }
            }
            foreach (Action<object[]> strategy in strategies)
            {
                strategy(arguments);
            }
        }

        public virtual void Unsubscribe(SubscriptionToken token)
        {
            lock (subscriptions)
            {
                subscriptions.RemoveAll(s => s.SubscriptionToken.Equals(token));
            }
        }
    }

    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    /// <summary>Hands out one event object per event type.</summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> events = new();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (events)
            {
                if (!events.TryGetValue(typeof(TEventType), out EventBase existing))
                {
                    existing = new TEventType();
                    events[typeof(TEventType)] = existing;
                }
                return (TEventType)existing;
            }
        }
    }
}

namespace Microsoft.Practices.Composite.Presentation.Events
{
    using Microsoft.Practices.Composite.Events;

    public class CompositePresentationEvent<TPayload> : EventBase
    {
        public virtual SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            ArgumentNullException.ThrowIfNull(action);
            return InternalSubscribe(new Subscription(action, threadOption, keepSubscriberReferenceAlive, filter ?? (_ => true),
                threadOption == ThreadOption.UIThread ? CurrentDispatcher() : null));
        }

        // Apart, so that WPF's assemblies are loaded only for subscriptions on the UI thread.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static object CurrentDispatcher() => Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void BeginInvoke(object dispatcher, Action<TPayload> action, TPayload payload) =>
            ((Dispatcher)dispatcher).BeginInvoke(action, payload);

        public virtual void Publish(TPayload payload) => InternalPublish(payload);

        private sealed class Subscription : IEventSubscription
        {
            private readonly DelegateReference actionReference;
            private readonly ThreadOption threadOption;
            private readonly Predicate<TPayload> filter;
            private readonly object dispatcher;

            public Subscription(Action<TPayload> action, ThreadOption threadOption, bool keepAlive, Predicate<TPayload> filter, object dispatcher)
            {
                actionReference = new DelegateReference(action, keepAlive);
                this.threadOption = threadOption;
                this.filter = filter;
                this.dispatcher = dispatcher;
            }

            public SubscriptionToken SubscriptionToken { get; set; }

            private Action<TPayload> GetAction() => (Action<TPayload>)actionReference.Target;

            public Action<object[]> GetExecutionStrategy()
            {
                Action<TPayload> action = GetAction();
                if (action == null)
                {
                    return null;
                }
                return arguments =>
                {
                    TPayload payload = arguments != null && arguments.Length > 0 && arguments[0] != null ? (TPayload)arguments[0] : default;
                    if (!filter(payload))
                    {
                        return;
                    }
                    switch (threadOption)
                    {
                        case ThreadOption.UIThread:
                            BeginInvoke(dispatcher, action, payload);
                            break;
                        case ThreadOption.BackgroundThread:
                            ThreadPool.QueueUserWorkItem(_ => action(payload));
                            break;
                        default:
                            action(payload);
                            break;
                    }
                };
            }
        }
    }
}
