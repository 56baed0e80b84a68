/*
 * Gives callers the IControlImageProviderManager without binding them to its implementation.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public interface IControlImageProviderManagerResolver
    {
        IControlImageProviderManager ResolveControlImageProviderManager();
    }
}
