/*
 * Routes typed UI events through an injected CommunityToolkit IMessenger, and separately attaches
 * property and collection change handlers directly to their sources. Publishing builds the event
 * message from its args by reflection and sends it, optionally on a token channel. Subscribing
 * registers a closure that unwraps the args, applies the optional filter and runs the action
 * either inline or through the UI thread dispatcher. Change handlers are wrapped lambdas kept in a
 * per-recipient SubscriptionTracker, so specific or all subscriptions can later be detached.
 * UnsubscribeAll clears both kinds for a recipient, while Reset clears only the messenger.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using CommunityToolkit.Mvvm.Messaging;

namespace Belridor.Gulliver.UIFramework.WpfCore.Events
{
    public class UIEventMessenger : IUIEventMessenger
    {
        /// <summary>
        /// Every publish, register and unregister goes to this one instance, so publishers and
        /// subscribers only reach each other when they share it.
        /// </summary>
        private IMessenger messenger;
        /// <summary>
        /// Used only by ExecuteAction, when a subscription asks for runOnUIThread.
        /// </summary>
        private IUIThreadDispatcher uiThreadDispatcher;
        // Storage for per-subscriber event handler subscription management. Currently property
        // changed and collection changed handlers have this special handling, whereas UIEvents use the
        // messenger. Subscribers are weakly referenced keys; an entry goes away when its subscriber is garbage collected.

        // We need this because we wrap the action in a lambda, and we need a
        // non-anonymous storage option in order to remove that handler on unsubscribe.
        private readonly ConditionalWeakTable<object, SubscriptionTracker> trackers;

        public UIEventMessenger(IMessenger messenger, IUIThreadDispatcher uIThreadDispatcher)
        {
            this.messenger = messenger;
            uiThreadDispatcher = uIThreadDispatcher;
            // ConditionalWeakTable matches keys by reference identity, so two recipients that
            // compare equal still get separate trackers.
            this.trackers = [];
        }

        /// <summary>
        /// Publish the specified UIEventArgs
        /// </summary>
        /// <param name="args"></param>
        public void PublishEvent<TEventType, TArgs>(TArgs args)
            where TEventType : UIEventBase<TArgs>
            where TArgs : EventArgs
        {
            // The message is created by calling the TEventType constructor that takes the args,
            // and Activator throws if no such public constructor exists. Only recipients
            // registered for this exact type on the default channel receive it, not those
            // registered with a token.
            messenger.Send((TEventType)Activator.CreateInstance(typeof(TEventType), new object[] { args })!);
        }

        /// <summary>
        /// Publish the specified UIEventArgs with token
        /// </summary>
        /// <param name="args"></param>
        /// <param name="token"></param>
        public void PublishEvent<TEventType, TArgs, TToken>(TArgs args, TToken token)
            where TEventType : UIEventBase<TArgs>
            where TArgs : EventArgs
            where TToken : IEquatable<TToken>
        {
            // Construction is the same as in the untokened overload, but delivery goes only to
            // recipients registered for TEventType with an equal token. For example, a subscriber
            // registered with X gets an event sent with X but not one sent with Y.
            messenger.Send((TEventType)Activator.CreateInstance(typeof(TEventType), new object[] { args })!, token);
        }

        /// <summary>
        /// Subscribe to the type of publish event, the callback specified is invoked on the UI thread.
        /// </summary>
        /// <typeparam name="UIEventType"></typeparam>
        /// <param name="recipient">Recipient that subscribes</param>
        /// <param name="action">Action to be specified to be invoked on publish</param>
        public void SubscribeToEvent<TEventType, TArgs>(object recipient, Action<TArgs> action, Predicate<TArgs>? filter = null, bool runOnUIThread = false)
            where TEventType : UIEventBase<TArgs>
            where TArgs : EventArgs
        {
            // The closure ignores the recipient argument and captures action, filter and
            // runOnUIThread. The messenger throws if this recipient is already registered for
            // TEventType on the default channel, so subscribing twice needs an unsubscribe in
            // between.
            messenger.Register<object, TEventType>(recipient, (_, message) => ExecuteAction(action, filter, runOnUIThread, message));
        }

        /// <summary>
        /// Subscribe to the type of publish event, the callback specified is invoked on the UI thread.
        /// </summary>
        /// <typeparam name="UIEventType"></typeparam>
        /// <param name="recipient">Recipient that subscribes</param>
        /// <param name="action">Action to be specified to be invoked on publish</param>
        public void SubscribeToEvent<TEventType, TArgs, TToken>(object recipient, Action<TArgs> action, TToken token, Predicate<TArgs>? filter = null, bool runOnUIThread = false)
            where TEventType : UIEventBase<TArgs>
            where TArgs : EventArgs
            where TToken : IEquatable<TToken>
        {
            // Registration is per token, so one recipient can subscribe to the same event type
            // under several tokens, each with its own action.
            messenger.Register<object, TEventType, TToken>(recipient, token, (_, message) => ExecuteAction(action, filter, runOnUIThread, message));
        }

        /// <summary>
        /// Unsubscribes the specified UIEventType
        /// </summary>
        /// <typeparam name="UIEventType"></typeparam>
        /// <param name="recipient"></param>
        public void UnsubscribeToEvent<TEventType, TArgs>(object recipient)
            where TEventType : UIEventBase<TArgs>
            where TArgs : EventArgs
        {
            // Removes only the default-channel registration; registrations made with a token stay
            // until they are unregistered with that token or through UnsubscribeAll.
            messenger.Unregister<TEventType>(recipient);
        }

        /// <summary>
        /// Unsubscribes the specified UIEventType with token
        /// </summary>
        /// <typeparam name="UIEventType"></typeparam>
        /// <param name="recipient"></param>
        public void UnsubscribeToEvent<TEventType, TArgs, TToken>(object recipient, TToken token)
            where TEventType : UIEventBase<TArgs>
            where TToken : IEquatable<TToken>
        {
            // Removes only the registration under this token; other tokens and the default channel
            // are unaffected.
            messenger.Unregister<TEventType, TToken>(recipient!, token);
        }

        public void UnsubscribeAll(object recipient)
        {
            // UnregisterAll drops the recipient's registrations for every event type and token,
            // and then the directly attached change handlers are detached.
            messenger.UnregisterAll(recipient);
            UnsubscribeAllPropertyAndCollectionChanges(recipient);
        }

        public void Reset()
        {
            // Clears registrations for every recipient. Property and collection handlers stay
            // attached to their sources and can still be removed per recipient.
            messenger.Reset();
            // Don't reset the trackers, we can't do that safely.
        }

        /// <summary>
        /// Subscribes to PropertyChanged events raised by the source. This allow the observer
        /// to be notified that any property of the source is changed.
        /// This method does not fire a current value notification, subscriber is responsible
        /// for initializing the state it wants to observe.
        /// </summary>
        /// <param name="recipient"></param>
        /// <param name="source"></param>
        /// <param name="action"></param>
        public void SubscribeToPropertyChange(object recipient, INotifyPropertyChanged source, Action<PropertyChangeEventArgs> action)
        {
            // Null arguments are rejected before a tracker is created, so a failed call leaves no
            // empty entry behind.
            ArgumentNullException.ThrowIfNull(recipient);
            ArgumentNullException.ThrowIfNull(source);
            ArgumentNullException.ThrowIfNull(action);

            // Creates an empty tracker on first use; the entry lives as long as the recipient
            // unless UnsubscribeAll removes it.
            SubscriptionTracker subscriberEntry = this.trackers.GetOrCreateValue(recipient);

            lock (subscriberEntry.SyncRoot)
            {
                // The key pairs source with action, so one recipient may watch the same source
                // with different actions. Lookups rely on source and delegate equality, so an
                // equal delegate, such as the same method on the same target, finds this entry
                // later.
                var subscriptionKey = (source, action);
                if (subscriberEntry.PropertyHandlers.ContainsKey(subscriptionKey))
                {
                    // Subscribing the same source and action twice for one recipient fails here
                    // without attaching a second handler, unlike the collection variant, which
                    // replaces the earlier handler.
                    throw new InvalidOperationException($"Duplicate subscription for {source}");
                }

                // We need to store a reference to the lambda to allow a future unsubscribe.
                var handler = new PropertyChangedEventHandler((sender, args) => action(new PropertyChangeEventArgs(sender, args)));
                // Attaching before storing means that if the add throws, no tracked entry is left
                // to be detached later from a source it never joined.
                source.PropertyChanged += handler;
                subscriberEntry.PropertyHandlers[subscriptionKey] = handler;
            }
        }

        /// <summary>
        /// Unsubscribes from PropertyChanged. Specific unsubscribe as opposed to UnsubscribeAll
        /// in the case that the object needs to continue to participate in event emission/receipt.
        /// </summary>
        /// <param name="recipient"></param>
        /// <param name="source"></param>
        /// <param name="action"></param>
        public void UnsubscribeFromPropertyChange(object recipient, INotifyPropertyChanged source, Action<PropertyChangeEventArgs> action)
        {
            // Unlike subscribe, null input is ignored silently, as is an unknown recipient or key,
            // so calling this twice does nothing the second time.
            if (recipient is null || source is null || action is null)
            {
                return;
            }
            // TryGetValue avoids creating an empty tracker for a recipient that never subscribed.
            if (this.trackers.TryGetValue(recipient, out var subscription))
            {
                lock (subscription.SyncRoot)
                {
                    var subscriptionKey = (source, action);
                    if (subscription.PropertyHandlers.TryGetValue(subscriptionKey, out var handler))
                    {
                        // The stored wrapper is removed rather than action, since only the wrapper
                        // was ever added to the source.
                        source.PropertyChanged -= handler;
                        subscription.PropertyHandlers.Remove(subscriptionKey);
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes to CollectionChanged events raised by the source. This allows the observer
        /// to be notified that a collection has changed in some way (an item was added or removed, for instance).
        /// </summary>
        /// <param name="recipient"></param>
        /// <param name="source"></param>
        /// <param name="action"></param>
        public void SubscribeToCollectionChange(object recipient, INotifyCollectionChanged source, Action<CollectionChangeEventArgs> action)
        {
            ArgumentNullException.ThrowIfNull(recipient);
            ArgumentNullException.ThrowIfNull(source);
            ArgumentNullException.ThrowIfNull(action);

            SubscriptionTracker subscriberEntry = this.trackers.GetOrCreateValue(recipient);

            lock (subscriberEntry.SyncRoot)
            {
                var subscriptionKey = (source, action);
                if (subscriberEntry.CollectionHandlers.ContainsKey(subscriptionKey))
                {
                    // Re-subscribing the same source and action first detaches the earlier
                    // wrapper. The nested call takes the same lock again, which Monitor allows on
                    // the same thread. Subscribing twice therefore leaves one handler on the
                    // source and one action call per change.
                    UnsubscribeFromCollectionChange(recipient, source, action);
                }

                // Each CollectionChanged raise calls action once, with sender and args wrapped in
                // CollectionChangeEventArgs.
                var handler = new NotifyCollectionChangedEventHandler((sender, args) => action(new CollectionChangeEventArgs(sender, args)));
                source.CollectionChanged += handler;
                subscriberEntry.CollectionHandlers[subscriptionKey] = handler;
            }
        }

        /// <summary>
        /// Unsubscribes from CollectionChanged events. Specific unsubscribe as opposed to UnsubscribeAll
        /// in the case that the object needs to continue to participate in event emission/receipt.
        /// </summary>
        /// <param name="recipient"></param>
        /// <param name="source"></param>
        /// <param name="action"></param>
        public void UnsubscribeFromCollectionChange(object recipient, INotifyCollectionChanged source, Action<CollectionChangeEventArgs> action)
        {
            if (recipient is null || source is null || action is null)
            {
                return;
            }
            if (this.trackers.TryGetValue(recipient, out var entry))
            {
                lock (entry.SyncRoot)
                {
                    var subscriptionKey = (source, action);
                    if (entry.CollectionHandlers.TryGetValue(subscriptionKey, out var handler))
                    {
                        source.CollectionChanged -= handler;
                        entry.CollectionHandlers.Remove(subscriptionKey);
                    }
                }
            }
        }

        // Unsubscribes all handlers; we need to remove our anonymous lambda handlers tracked in PropertyHandlers and CollectionHandlers
        // because they are never GC'd while the subscriber is subscribed to those event sources (which can have a very long lifetime,
        // e.g. configEditor and project which live the lifetime of the app).
        private void UnsubscribeAllPropertyAndCollectionChanges(object subscriber)
        {
            if (subscriber is null)
            {
                return;
            }
            // A recipient with no tracker has no change handlers, so nothing is done.
            if (this.trackers.TryGetValue(subscriber, out var entry))
            {
                lock (entry.SyncRoot)
                {
                    // Unsubscribe all property changed events. We clear after enumerating
                    // because we can't modify the dictionary during enumeration.
                    foreach (var subscription in entry.PropertyHandlers)
                    {
                        // Each stored wrapper is detached from the source held in its key, releasing
                        // the source's reference to the wrapper and, through its closure, to action.
                        subscription.Key.Source.PropertyChanged -= subscription.Value;
                    }
                    entry.PropertyHandlers.Clear();

                    // Unsubscribe all collection changed events
                    foreach (var subscription in entry.CollectionHandlers)
                    {
                        subscription.Key.Source.CollectionChanged -= subscription.Value;
                    }
                    entry.CollectionHandlers.Clear();
                    // Removing the entry lets a later subscribe for the same recipient start with a
                    // fresh tracker.
                    trackers.Remove(subscriber);
                }
            }
        }

        private void ExecuteAction<TEventType, TArgs>(Action<TArgs> action, Predicate<TArgs>? filter, bool runOnUIThread, TEventType message)
            where TEventType : UIEventBase<TArgs>
            where TArgs : EventArgs
        {
            // args is read once on the publishing thread and captured by the dispatched closure.
            var args = message.UIEventArgs;
            if (runOnUIThread)
            {
                // The returned operation is not awaited, so Send returns before the action runs,
                // and the filter is also evaluated later on the UI thread.
                uiThreadDispatcher.RunOnUIThreadAsync(() => {
                    if (filter == null || filter(args))
                    {
                        action(args);
                    }
                }, System.Windows.Threading.DispatcherPriority.Normal, null);
            }
            else
            {
                // Without runOnUIThread, the filter and action run synchronously on the thread
                // that called Send, before the publish call returns.
                if (filter == null || filter(args))
                {
                    action(args);
                }
            }
        }

        // Store handlers in a structure that tolerates weak references. Unsubscribes are keyed by the object that subscribed.
        // When the subscriber is garbage collected, the stored subscription entry is removed.
        private sealed record SubscriptionTracker
        {
            /// <summary>
            /// Each recipient has its own lock object, so subscribe and unsubscribe calls for
            /// different recipients never wait on each other.
            /// </summary>
            public object SyncRoot { get; } = new();
            // Use composite keys to store all of the info we need for an unsubscribe.

            // Property changed handlers
            public Dictionary<(INotifyPropertyChanged Source, Action<PropertyChangeEventArgs> Action), PropertyChangedEventHandler> PropertyHandlers { get; } = new();
            // Collection changed handlers
            public Dictionary<(INotifyCollectionChanged Source, Action<CollectionChangeEventArgs> Action), NotifyCollectionChangedEventHandler> CollectionHandlers { get; } = new();
        }
    }

    /// <summary>
    /// These wrappers use a payload's communication type as the messenger token, so only
    /// subscribers registered with an equal type receive the event.
    /// </summary>
    public static class UIEventMessengerExtensionMethods
    {
        // Recipients subscribed with persistsUntilUnsubscribed, held until they unsubscribe.
        private static readonly HashSet<object> persistentRecipients = new(ReferenceEqualityComparer.Instance);

        // The form without a type argument that 066, 015, 030 and 047 call: the application's UICommunicationEvent.
        public static void PublishUICommunicationEvent(this IUIEventMessenger eventMessenger, UICommunicationEventArgs eventArgs)
            => eventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);

        public static void SubscribeToUICommunicationEvent(this IUIEventMessenger eventMessenger, object recipient, Action<UICommunicationEventArgs> action, UICommunicationType communicationType, Predicate<UICommunicationEventArgs>? filter = null, bool runOnUIThread = false)
            => eventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(recipient, action, communicationType, filter, runOnUIThread);

        public static void UnsubscribeToUICommunicationEvent(this IUIEventMessenger eventMessenger, object recipient, UICommunicationType communicationType)
            => eventMessenger.UnsubscribeToUICommunicationEvent<UICommunicationEvent>(recipient, communicationType);

        /// <summary>
        /// Subscribes the specified action to the UICommunicationType
        /// Publish UIEventType
        /// </summary>
        public static void PublishUICommunicationEvent<TEventType>(this IUIEventMessenger eventMessenger, UICommunicationEventArgs eventArgs)
            where TEventType : UIEventBase<UICommunicationEventArgs>
        {
            // For example, args whose UICommunicationType equals T reach subscribers registered
            // through SubscribeToUICommunicationEvent with T and the same TEventType.
            eventMessenger.PublishEvent<TEventType, UICommunicationEventArgs, UICommunicationType>(eventArgs, eventArgs.UICommunicationType);
        }

        /// <summary>
        /// Subscribes the specified action to the UICommunicationType
        /// Subscribe to UIEventType
        /// </summary>
        public static void SubscribeToUICommunicationEvent<TEventType>(this IUIEventMessenger eventMessenger, object recipient, Action<UICommunicationEventArgs> action, UICommunicationType communicationType, Predicate<UICommunicationEventArgs>? filter = null, bool runOnUIThread = false, bool persistsUntilUnsubscribed = false)
            where TEventType : UIEventBase<UICommunicationEventArgs>
        {
            // The messenger holds recipients weakly; with persistsUntilUnsubscribed the recipient is
            // held here until it unsubscribes, so its subscription outlives its other references.
            if (persistsUntilUnsubscribed)
            {
                lock (persistentRecipients) persistentRecipients.Add(recipient);
            }
            // The communicationType given here is the token, so the action runs only for published
            // args whose UICommunicationType equals it.
            eventMessenger.SubscribeToEvent<TEventType, UICommunicationEventArgs, UICommunicationType>(recipient, action, communicationType, filter, runOnUIThread);
        }

        /// <summary>
        /// Unsubscribes the action based on the specified communication type
        /// Unsubscribe from the UIEventType
        /// </summary>
        public static void UnsubscribeToUICommunicationEvent<TEventType>(this IUIEventMessenger eventMessenger, object recipient, UICommunicationType communicationType)
            where TEventType : UIEventBase<UICommunicationEventArgs>
        {
            lock (persistentRecipients) persistentRecipients.Remove(recipient);
            // Removes only the registration for this communication type; others for the same
            // TEventType remain.
            eventMessenger.UnsubscribeToEvent<TEventType, UICommunicationEventArgs, UICommunicationType>(recipient, communicationType);
        }

        /// <summary>
        /// Publish drag and drop messages/actions
        /// Publish UIEventType
        /// </summary>
        public static void PublishDragDropEvent<TEventType>(this IUIEventMessenger eventMessenger, DragDropEventArgs eventArgs)
            where TEventType : UIEventBase<DragDropEventArgs>
        {
            // The drag-drop communication type becomes the token, so subscribers must register
            // through SubscribeToEvent with DragDropCommunicationType as the token type and an
            // equal value.
            eventMessenger.PublishEvent<TEventType, DragDropEventArgs, DragDropCommunicationType>(eventArgs, eventArgs.DragDropCommunicationType);
        }
    }
}
