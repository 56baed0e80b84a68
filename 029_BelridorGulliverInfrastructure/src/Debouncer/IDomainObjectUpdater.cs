/*
 * Applies a debouncer response to the domain object identified by its DebouncerKey.
 */
namespace Belridor.Gulliver.Infrastructure.Debouncer
{
    /// <summary>
    /// Interface to update object of type <typeparamref name="T"/>
    /// </summary>
    public interface IDomainObjectUpdater<in T>
        where T : IResponse
    {
        void Update(T response, DebouncerKey key);
    }
}
