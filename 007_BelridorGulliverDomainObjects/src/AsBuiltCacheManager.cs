/*
 * Hands out one as-built cache per project GUID from a thread-safe map, creating each cache on
 * first request and disposing caches as they are dropped. It can also merge one kind's target IDs
 * across every project, and clears everything when the singleton is cleaned up.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class AsBuiltCacheManager : Singleton<AsBuiltCacheManager>
    {
        private ConcurrentDictionary<Guid, AsBuiltCache> projectToAsBuiltCacheMap;

        private AsBuiltCacheManager()
        {
            projectToAsBuiltCacheMap = new ConcurrentDictionary<Guid, AsBuiltCache>();    
        }

        /// <summary>
        /// If two threads request the same GUID at once, GetOrAdd keeps only the first cache and
        /// returns that one to both.
        /// </summary>
        public AsBuiltCache GetCache(Guid dataProviderGuid)
        {
            return projectToAsBuiltCacheMap.GetOrAdd(dataProviderGuid, guid => new AsBuiltCache());
        }

        /// <summary>
        /// Removes the cache and disposes it; returns false when the GUID had no cache.
        /// </summary>
        public bool RemoveCache(Guid dataProviderGuid)
        {
            AsBuiltCache storedCacheInfo;
            if (projectToAsBuiltCacheMap.TryRemove(dataProviderGuid, out storedCacheInfo))
            {
                storedCacheInfo.Dispose();
                return true;
            }
            return false;
        }

        public void RemoveAllCache()
        {
            projectToAsBuiltCacheMap.Values.ForEach(cache => cache.Dispose());
            projectToAsBuiltCacheMap.Clear();
        }

        /// <summary>
        /// Distinct drops IDs shared between projects: targets {5, 7} in one project and {7} in
        /// another yield 5 and 7.
        /// </summary>
        public IEnumerable<uint> GetAllTargetIds(ObjectType objectType)
        {
            List<uint> targetIds = new List<uint>();
            projectToAsBuiltCacheMap.Values.ForEach(cache => 
            {
                var objectsTargetIds = cache.GetAllTargetIds(objectType);
                if (objectsTargetIds != null)
                {
                    targetIds.AddRange(objectsTargetIds);
                }
            });

            return targetIds.Distinct();
        }

        protected override void OnCleanUp()
        {
            RemoveAllCache();
            // Every cache has already been emptied by RemoveAllCache before the map itself is
            // dropped.
            projectToAsBuiltCacheMap = null;
            base.OnCleanUp();
        }
    }
}
