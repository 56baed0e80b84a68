/*
 * Project loader kinds: DefaultDomainLoader 0 as default, AcrossProcessLoader 1.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum ProjectLoaderType
    {
        DefaultDomainLoader,
        AcrossProcessLoader
    }
}
