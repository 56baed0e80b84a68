/*
 * Feeds offline requests of one priority into the given debouncer manager for processing.
 */
namespace Belridor.Gulliver.Infrastructure.Debouncer
{
    public interface IDebouncerDatabaseSyncer<out TRequest> where TRequest : IRequest
    {
        void ProcessOfflineRequests(IDebouncerManager<IRequest, IResponse> debouncerManager, DebouncePriority priority);
    }
}
