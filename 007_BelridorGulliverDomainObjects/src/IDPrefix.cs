/*
 * Written for the build: the rentable-space lists pass IDPrefix.System to GetNextObjectName(int numberLength), which
 * names the item from the list's DefaultItemBaseName; the first commit declares it nowhere. The length (three digits)
 * is inferred, as most of the list callers that pass a length pass 3.
 */
namespace Belridor.Gulliver.DomainObjects
{
    internal static class IDPrefix
    {
        internal const int System = 3;
    }
}
