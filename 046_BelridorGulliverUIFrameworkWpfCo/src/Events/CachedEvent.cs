/*
 * A Prism event that holds payloads back until the event has a subscriber. Publish queues each
 * payload and Subscribe delivers the queue, so nothing published early is lost.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore.Events
{
    using System;
    using System.Collections.Generic;

    using Microsoft.Practices.Composite.Events;
    using Microsoft.Practices.Composite.Presentation.Events;

    public abstract class CachedEvent<TPayload> : CompositePresentationEvent<TPayload>
    {
        private readonly List<TPayload> cache = new List<TPayload>();

        private bool HasSubscribers
        {
            get
            {
                return Subscriptions.Count > 0;
            }
        }

        /// <summary>
        /// With no subscribers the payload just waits in the cache. Otherwise it goes out at once,
        /// after any that were already queued.
        /// </summary>
        public override void Publish(TPayload payload)
        {
            this.cache.Add(payload);
            Flush();
        }

        public override SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            var result = base.Subscribe(action, threadOption, keepSubscriberReferenceAlive, filter);
            Flush();
            return result;
        }

        /// <summary>
        /// Sends the cached payloads in the order they were published, then empties the cache. Once
        /// any subscription exists, every cached payload is published and dropped, whatever each
        /// subscriber's filter does with it.
        /// </summary>
        public void Flush()
        {
            if (!HasSubscribers) return;

            while (cache.Count > 0)
            {
                var item = cache[0];
                cache.RemoveAt(0);
                base.Publish(item);
            }
        }
    }
}
