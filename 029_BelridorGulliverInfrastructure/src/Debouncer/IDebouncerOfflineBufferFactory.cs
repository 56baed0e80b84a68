namespace Belridor.Gulliver.Infrastructure.Debouncer
{
    /// <summary>
    /// Creates offline request buffers.
    /// </summary>
    public interface IDebouncerOfflineBufferFactory
    {
        /// <summary>
        /// Returns an offline buffer.
        /// </summary>
        IOfflineRequestBuffer<IRequest> GetOfflineBuffer(DebounceRequestType debounceRequestType);
    }
}
