using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// Interface for ReferenceInfoObjectCache.
    /// </summary>
    public interface IReferenceInfoObjectCache
    {
        /// <summary>
        /// Gets cache.
        /// </summary>
        ThreadSafeInfoObjectCache<uint, ReferenceInfoObjectType, ReferenceInfoObjectBase> Cache { get; }
    }
}
