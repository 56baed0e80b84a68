/*
 * Project loader kinds: DefaultDomainLoader 0 as default, AcrossProcessLoader 1.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum ProjectLoaderType
    {
        DefaultDomainLoader,
        AcrossProcessLoader,
        // named by 047's as-built wizard: the loaders of its LD (several files) and Q file steps; numbers not in the first commit
        MultiFileProject = 2,
        QFileOnlyProject = 3
    }
}
