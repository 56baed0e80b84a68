/*
 * Gives callers the IFaceplateSystemGroupManager without binding them to its implementation.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public interface IFaceplateSystemGroupManagerResolver
    {
        IFaceplateSystemGroupManager ResolveFaceplateSystemGroupManager();
    }
}
