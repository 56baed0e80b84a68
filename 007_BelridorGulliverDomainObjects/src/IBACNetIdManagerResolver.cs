/*
 * Gives callers the IBACNetIdManager without binding them to its implementation.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public interface IBACNetIdManagerResolver
    {
        IBACNetIdManager ResolveBACNetIdManager();
    }
}
