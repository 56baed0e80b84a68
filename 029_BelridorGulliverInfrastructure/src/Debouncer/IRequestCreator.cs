namespace Belridor.Gulliver.Infrastructure.Debouncer
{
    /// <summary>
    /// Defines a creator for objects of type <see cref="IRequest"/>.
    /// </summary>
    /// <typeparam name="T">Type of <see cref="IRequest"/> to create.</typeparam>
    public interface IRequestCreator<out T> where T : IRequest
    {
        /// <summary>
        /// Creates a request.
        /// </summary>
        /// <param name="key">Unique object identifier</param>
        T Create(DebouncerKey key);
    }
}
