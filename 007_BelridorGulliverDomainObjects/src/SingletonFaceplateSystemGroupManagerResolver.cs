/*
 * Gives every caller of one resolver the same faceplate group manager instance.
 */
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// <see cref="SingletonFaceplateSystemGroupManagerResolver"/> resolver provides a default instance of the FaceplateSystemGroup
    /// manager.
    /// </summary>
    public class SingletonFaceplateSystemGroupManagerResolver : IFaceplateSystemGroupManagerResolver
    {
        /// <summary>
        /// Created once with the resolver and returned unchanged on every call.
        /// </summary>
        private readonly IFaceplateSystemGroupManager faceplateSystemGroupManager = new FaceplateSystemGroupManager();

        public IFaceplateSystemGroupManager ResolveFaceplateSystemGroupManager()
        {
            return faceplateSystemGroupManager;
        }
    }
}
