namespace Belridor.Gulliver.Infrastructure.Debouncer
{
    /// <summary>
    /// Interface to allow the storage of objects to be debounced, in a processing queue, with priority order,
    /// for retrieval.
    /// </summary>
    public interface IRequestProcessingQueue<T> where T : IRequest
    {
        /// <summary>
        /// Enqueue method to store objects to be debounced in processing queue.
        /// </summary>
        /// <param name="key">unique object identifiers</param>
        /// <param name="priority">priority of object, influences how its stored in queue for retrieval</param>
        void Enqueue(DebouncerKey key, DebouncePriority priority);

        /// <summary>
        /// Dequeue method to retrive objects based on storage priority in queue.
        /// </summary>
        /// <returns>Retrieved object; null if no object exists.</returns>
        DebouncerKey? Dequeue();

        /// <summary>
        /// Tries to remove key from the queue.
        /// </summary>
        /// <param name="key">Unique identifier of object to remove from queue.</param>
        /// <returns>True if object successfully removed; false otherwise.</returns>
        bool TryRemove(DebouncerKey key);

        /// <summary>
        /// Clears all items in the queue.
        /// </summary>
        void Clear();
    }
}
