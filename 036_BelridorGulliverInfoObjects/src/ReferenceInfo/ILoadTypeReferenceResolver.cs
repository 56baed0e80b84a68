/*
 * Supplies the ILoadTypeReference instance through a single resolve call.
 */
namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public interface ILoadTypeReferenceResolver
    {
        ILoadTypeReference ResolveLoadTypeReference();
    }
}
