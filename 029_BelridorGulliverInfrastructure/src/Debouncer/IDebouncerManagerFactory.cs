namespace Belridor.Gulliver.Infrastructure.Debouncer
{
    /// <summary>
    /// Defines the contract for a service that creates instances of <see cref="IDebouncerManager{TRequest, TResponse}"/> 
    /// based on the provided <see cref="DebounceRequestType"/>.
    /// </summary>
    public interface IDebouncerManagerFactory
    {
        /// <summary>
        /// Gets an instance of <see cref="IDebouncerManager{TRequest, TResponse}"/> using the provided
        /// <see cref="DebounceRequestType"/>.
        /// </summary>
        /// <param name="requestType">A value of <see cref="DebounceRequestType"/> indicating the 
        /// type of request to create.
        /// </param>
        IDebouncerManager<IRequest, IResponse> GetManager(DebounceRequestType requestType);
    }
}
