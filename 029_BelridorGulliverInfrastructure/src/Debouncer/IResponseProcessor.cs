/*
 * Handles a debouncer response for the object identified by its DebouncerKey.
 */
namespace Belridor.Gulliver.Infrastructure.Debouncer
{
    /// <summary>
    /// Interface for handling debouncer responses.
    /// </summary>
    public interface IResponseProcessor<in T>
        where T : IResponse
    {
        void ProcessResponse(T response, DebouncerKey key);
    }
}
