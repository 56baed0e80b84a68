namespace Belridor.Gulliver.Infrastructure.Debouncer
{
    /// <summary>
    /// Interface to store buffered objects to be debounced,
    /// that occur when debouncer doesn't have a establsihed 
    /// connection to a remote server.
    /// </summary>
    public interface IOfflineRequestBuffer<out TRequest> where TRequest : IRequest
    {
        /// <summary>
        /// Buffers offline requests.
        /// </summary>
        /// <param name="key"><see cref="DebouncerKey"/> for the object to be debounced.</param>
        void StoreOfflineRequest(DebouncerKey key);

        /// <summary>
        /// Process the stored requests using 
        /// passed in debouncer manager.
        /// </summary>
        /// <param name="debouncerManager">Debouncer Manager used to process these requests.</param>
        void ProcessBufferedRequests(IDebouncerManager<IRequest, IResponse> debouncerManager);

        /// <summary>
        /// Gets request type for this buffer.
        /// </summary>
        DebounceRequestType GetRequestType();

        /// <summary>
        /// Removes all items from the buffer.
        /// </summary>
        void PurgeBuffer();
    }
}
