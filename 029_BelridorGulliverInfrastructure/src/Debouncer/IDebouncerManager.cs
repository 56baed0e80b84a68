namespace Belridor.Gulliver.Infrastructure.Debouncer
{
    /// <summary>
    /// Handles debouncing and queueing for configuration updates
    /// for a given request and associated response type.
    /// </summary>
    /// <typeparam name="TRequest">Request type for debouncer manager.</typeparam>
    /// <typeparam name="TResponse">Response type for debouncer manager.</typeparam>
    public interface IDebouncerManager<out TRequest, out TResponse>
        where TRequest : IRequest where TResponse : IResponse
    {
        /// <summary>
        /// Enqueue a delay if no delay is pending.
        /// Will enqueue the config at the requested priority for processing on completion of the debounce delay.
        /// Otherwise, reset the timer with high priority.
        /// </summary>
        /// <param name="key">Unique object identifier that's debounced.</param>
        /// <param name="debouncePriority">Priority of debounced object.</param>
        void Debounce(DebouncerKey key, DebouncePriority debouncePriority = DebouncePriority.High);

        /// <summary>
        /// Directly enqueues a config for immediate processing with given priority.
        /// </summary>
        /// <param name="key">Unique object identifier that's immediately put on the queue.</param>
        /// <param name="debouncePriority">Priotity of object taht's put on the queue.</param>
        void EnqueueForProcessing(DebouncerKey key, DebouncePriority debouncePriority);

        /// <summary>
        /// Directly removes a given key from the debouncer queue. Fails if key doesn't exist in queue.
        /// </summary>
        /// <param name="key">Key to remove from debouncer queue.</param>
        /// <returns>True if succesful, false otherwise.</returns>
        bool TryRemoveFromQueue(DebouncerKey key);

        /// <summary>
        /// Clears all items in the processing queue.
        /// </summary>
        void ClearQueue();
    }
}
