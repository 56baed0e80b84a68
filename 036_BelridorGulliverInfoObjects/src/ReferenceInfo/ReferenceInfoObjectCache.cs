/*
 * Gives access to the shared thread-safe cache of reference objects. GetCache asks the replaceable
 * static resolver for the cache instance. Cache creates the underlying ThreadSafeInfoObjectCache
 * on its first read and returns that same one afterwards.
 */
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public class ReferenceInfoObjectCache : IReferenceInfoObjectCache
    {
        private ThreadSafeInfoObjectCache<uint, ReferenceInfoObjectType, ReferenceInfoObjectBase> cache;
        private readonly object cacheLock = new object();

        /// <summary>
        /// Replacing this resolver changes which cache every reference-object Fetch method reads
        /// from and adds to.
        /// </summary>
        public static IReferenceInfoObjectCacheResolver ReferenceInfoObjectCacheResolver { get; set; } = new SingletonReferenceInfoObjectCacheResolver();

        public static IReferenceInfoObjectCache GetCache()
        {
            return ReferenceInfoObjectCacheResolver.ResolveReferenceInfoObjectCache();
        }

        internal ReferenceInfoObjectCache() { }

        public ThreadSafeInfoObjectCache<uint, ReferenceInfoObjectType, ReferenceInfoObjectBase> Cache
        {
            get
            {
                lock (cacheLock)
                {
                    if (cache == null)
                    {
                        cache = new ThreadSafeInfoObjectCache<uint, ReferenceInfoObjectType, ReferenceInfoObjectBase>();
                    }
                    return cache;
                }
            }
        }
    }
}
