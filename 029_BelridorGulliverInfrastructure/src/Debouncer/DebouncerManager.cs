/*
 * Coalesces repeated requests for the same key. Each Debounce call pulls any already queued entry
 * for that key and starts or restarts a per-key timer. When the timer fires, the key leaves the
 * active set, is enqueued with its priority, and the processor is prompted to drain the queue. The
 * queue and processor are passed in and shared with other users; this class only holds references
 * to them.
 */
using System.Collections.Concurrent;
using System.Linq;

namespace Belridor.Gulliver.Infrastructure.Debouncer
{
    public class DebouncerManager<TRequest, TResponse> : IDebouncerManager<TRequest, TResponse>
        where TRequest : IRequest
        where TResponse : IResponse
    {
        private readonly IItemDebouncerFactory itemDebouncerFactory;
        /// <summary>
        /// Holds one debouncer per key whose timer is still running; an entry is removed when its
        /// timer completes.
        /// </summary>
        private readonly ConcurrentDictionary<DebouncerKey, IItemDebouncer> activeDebouncers;
        private readonly object syncRoot = new object();
        private IRequestProcessingQueue<TRequest> requestQueue;
        private IDebouncerRequestProcessor<TRequest, TResponse> requestProcessor;

        public DebouncerManager(IRequestProcessingQueue<TRequest> requestQueue, IDebouncerRequestProcessor<TRequest, TResponse> requestProcessor, IItemDebouncerFactory itemDebouncerFactory)
        {
            this.requestQueue = requestQueue;
            this.requestProcessor = requestProcessor;
            this.itemDebouncerFactory = itemDebouncerFactory;
            activeDebouncers = new ConcurrentDictionary<DebouncerKey, IItemDebouncer>();
        }

        private void ProcessNextRequest()
        {
            requestProcessor.ProcessNextRequest();
        }

        public void Debounce(DebouncerKey key, DebouncePriority debouncePriority = DebouncePriority.High)
        {
            // Pulling a waiting entry back out means a key that changes again before being sent is
            // sent only once, after the latest change.
            requestQueue.TryRemove(key);

            // Restart the debounce timer if it exists, else start a new timer
            lock (syncRoot)
            {
                activeDebouncers.AddOrUpdate(key,
                    _ => // value factory delegate - return new IItemDebouncer instance
                    {
                        // The callback captures the priority of the call that created the debouncer;
                        // later calls for the same key only restart the timer and keep that first
                        // priority.
                        IItemDebouncer itemDebouncer = null;
                        itemDebouncer = itemDebouncerFactory.Create(() => OnDebounceCompleted(key, itemDebouncer, debouncePriority));
                        itemDebouncer.StartDebounce();
                        return itemDebouncer;
                    },
                    (k, existingItemDebouncer) => // add or update delegate
                    {
                        existingItemDebouncer.StartDebounce(); // If it exists, start debouncing again
                        return existingItemDebouncer; // return the existing instance
                    });
            }
        }

        /// <summary>
        /// The key is removed before it is enqueued, so a Debounce that arrives afterwards creates
        /// a fresh debouncer instead of restarting the finished one. Only the debouncer that is
        /// still registered for the key completes it; any other is ignored.
        /// </summary>
        private void OnDebounceCompleted(DebouncerKey objectInfo, IItemDebouncer itemDebouncer, DebouncePriority debouncePriority)
        {
            // Debounce is completed. Now remove the debouncing element from the active debouncers
            lock (syncRoot)
            {
                if (!activeDebouncers.TryRemove(new KeyValuePair<DebouncerKey, IItemDebouncer>(objectInfo, itemDebouncer)))
                {
                    return;
                }
            }

            EnqueueForProcessing(objectInfo, debouncePriority);
        }

        public void EnqueueForProcessing(DebouncerKey key, DebouncePriority debouncePriority)
        {
            requestQueue.Enqueue(key, debouncePriority);
            ProcessNextRequest();
        }

        public bool TryRemoveFromQueue(DebouncerKey key)
        {
            return requestQueue.TryRemove(key);
        }

        public void ClearQueue()
        {
            requestQueue.Clear();
        }
    }
}
