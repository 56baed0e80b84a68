/*
 * Gives callers the IIntegrationIdManager without binding them to its implementation.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public interface IIntegrationIdManagerResolver
    {
        IIntegrationIdManager ResolveIntegrationIdManager();
    }
}
