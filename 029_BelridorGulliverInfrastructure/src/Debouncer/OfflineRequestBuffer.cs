/*
 * Keeps the set of keys changed while offline for one request type, using the dictionary as a
 * concurrent set, so repeats collapse and the bool value is ignored. Replay hands each key to a
 * manager at Low priority and removes it; a purge discards them all.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.Debouncer
{
    public class OfflineRequestBuffer<TRequest> : IOfflineRequestBuffer<TRequest> where TRequest : IRequest
    {
        private readonly DebounceRequestType requestType;
        private readonly ConcurrentDictionary<DebouncerKey, bool> bufferedRequests = new ConcurrentDictionary<DebouncerKey, bool>();

        public OfflineRequestBuffer(DebounceRequestType requestType)
        {
            this.requestType = requestType;
        }

        public void StoreOfflineRequest(DebouncerKey key)
        {
            bufferedRequests.TryAdd(key, true);
        }

        public void ProcessBufferedRequests(IDebouncerManager<IRequest, IResponse> debouncerManager)
        {
            // Keys returns a snapshot, so removing entries during the loop is allowed; keys stored
            // while the loop runs are not replayed and stay buffered.
            foreach (var key in bufferedRequests.Keys)
            {
                debouncerManager.EnqueueForProcessing(key, DebouncePriority.Low);
                bufferedRequests.TryRemove(key, out _);
            }
        }

        public DebounceRequestType GetRequestType()
        {
            return requestType;
        }

        public void PurgeBuffer()
        {
            bufferedRequests.Clear();
        }        
    }
}
