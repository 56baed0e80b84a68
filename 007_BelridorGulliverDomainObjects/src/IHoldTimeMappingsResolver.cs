/*
 * Gives callers the IHoldTimeMappings without binding them to its implementation.
 */
namespace Belridor.Gulliver.DomainObjects
{
    interface IHoldTimeMappingsResolver
    {
        IHoldTimeMappings ResolveHoldTimeMappings();
    }
}
