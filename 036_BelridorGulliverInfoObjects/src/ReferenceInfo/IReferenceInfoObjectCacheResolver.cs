namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// IReferenceInfoObjectCacheResolver.
    /// </summary>
    public interface IReferenceInfoObjectCacheResolver
    {
        /// <summary>
        /// Resolves IReferenceInfoObjectCache.
        /// </summary>
        IReferenceInfoObjectCache ResolveReferenceInfoObjectCache();
    }
}
