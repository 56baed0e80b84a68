/*
 * Gives code a single static entry point to the shared ILinkDataManager, which holds the list of
 * link ObjectTypes and a flag for suppressing link events. GetManager asks whichever resolver is
 * installed, so replacing LinkDataManagerResolver changes what later calls return. The default
 * resolver keeps one LinkDataManagerImplementation for its lifetime.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

    /// <summary>
    /// LinkDataManager class which uses ILinkDataManagerResolver to reslove an instance of ILinkDataManager which is implmented in MVC and 
    /// used in Editor ViewModel
    /// </summary>
    public static class LinkDataManager
    {
        /// <summary>
        /// Gets or sets the link data manager resolver.
        /// </summary>
        /// <value>
        /// The link data manager resolver.
        /// </value>
        public static ILinkDataManagerResolver LinkDataManagerResolver { get; set; } = new SingletonLinkDataManagerResolver();

        /// <summary>
        /// Resolves and return the ILinkDataManager instance
        /// </summary>
        /// <returns>ILinkDataManager</returns>
        public static ILinkDataManager GetManager()
        {
            // With the default resolver, every call returns the same object, so LinkTypes and
            // SuppressLinkEvents set by one caller are seen by all.
            return LinkDataManagerResolver.ResolveLinkDataManager();
        }
    }

    /// <summary>
    /// Singleton implementation of the Link Data Resolver
    /// </summary>
    public class SingletonLinkDataManagerResolver : ILinkDataManagerResolver
    {
        /// <summary>
        /// Created together with the resolver, so installing a new SingletonLinkDataManagerResolver
        /// yields a fresh manager whose LinkTypes is null and SuppressLinkEvents false until they
        /// are set.
        /// </summary>
        private readonly LinkDataManagerImplementation linkDataManagerImplementation = new LinkDataManagerImplementation();

        /// <summary>
        /// Resolves this instance.
        /// </summary>
        /// <returns>The shared link data manager.</returns>
        public ILinkDataManager ResolveLinkDataManager()
        {
            return linkDataManagerImplementation;
        }
    }

    /// <summary>
    /// LinkDataManager implementation
    /// </summary>
    public class LinkDataManagerImplementation : ILinkDataManager
    {
        /// <summary>
        /// Gets or sets the Link types.
        /// </summary>
        /// <value>
        /// The link types.
        /// </value>
        public System.Collections.Generic.List<ObjectType> LinkTypes { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [suppress link events].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [suppress link events]; otherwise, <c>false</c>.
        /// </value>
        public bool SuppressLinkEvents { get; set; }
    }
}
