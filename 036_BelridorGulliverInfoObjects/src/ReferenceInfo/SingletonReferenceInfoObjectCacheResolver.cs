/*
 * Creates one ReferenceInfoObjectCache when the resolver is constructed and returns that same
 * cache on every call.
 */
namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public class SingletonReferenceInfoObjectCacheResolver : IReferenceInfoObjectCacheResolver
    {
        private readonly IReferenceInfoObjectCache referenceInfoObjectCache = new ReferenceInfoObjectCache();

        public IReferenceInfoObjectCache ResolveReferenceInfoObjectCache()
        {
            return referenceInfoObjectCache;
        }
    }
}
