/*
 * Written here from the five partial-update object-type providers that call it: the objects of one
 * type that a partial transfer must send, and whether the project has a single processor subsystem.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.NetworkFormatter
{
    internal static class PartialTransferHelper
    {
        /// <summary>
        /// Gets the objects of a type that need transfer: those the type's need-transfer procedure
        /// selects are loaded into the cache first, then the cached objects flagged NeedsTransfer are
        /// returned. The domain types are returned only when the domain is transferred too.
        /// </summary>
        internal static IEnumerable<IDomainObject> GetObjectsNeedingTransferForType(ObjectType objectType, bool shouldTransferDomain)
        {
            if (!shouldTransferDomain && (objectType == ObjectType.Domain || objectType == ObjectType.DomainListType))
            {
                return Enumerable.Empty<IDomainObject>();
            }

            if (WriterInfo.InfoDictionary.TryGetValue(objectType, out WriterInfoItem writerInfoItem) && writerInfoItem.SelectObjectsThatNeedTransferStoredProcedure != null)
            {
                CacheLoader.CacheLoader.GetAllObjectsThatNeedTransfer(objectType);
            }

            return Cache.GetCache().GetAll(objectType).Where(domainObject => domainObject.NeedsTransfer).ToList();
        }

        /// <summary>
        /// True when the project holds exactly one processor system (subsystem).
        /// </summary>
        internal static bool IsSingleSubSystemProject()
        {
            return Project.Fetch().AllProcessorSystems.Count == 1;
        }
    }
}
