namespace Belridor.Gulliver.Infrastructure.Debouncer
{
    /// <summary>
    /// Interface to order a given debouncer to process given configs at given debounce priority.
    /// </summary>
    public interface IDebouncerService
    {
        /// <summary>
        /// Orders the debouncer manager to process <paramref name="priority"/> object of <paramref name="key"/>.
        /// </summary>
        /// <param name="key">Objected to be processed.</param>
        /// <param name="priority">The priority of the object.</param>
        /// <param name="requestType">Request type of object to be processed.</param>
        void Process(DebouncerKey key, DebouncePriority priority, DebounceRequestType requestType);
    }
}
