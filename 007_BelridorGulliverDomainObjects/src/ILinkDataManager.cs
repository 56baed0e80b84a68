using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// The link data manager interface
    /// </summary>
    public interface ILinkDataManager
    {
        /// <summary>
        /// The link types list
        /// </summary>
        List<ObjectType> LinkTypes { get; set; }
        /// <summary>
        /// True to suppress link events
        /// </summary>
        bool SuppressLinkEvents { get; set; }
    }

    /// <summary>
    /// Linkdata manager resolver
    /// </summary>
    public interface ILinkDataManagerResolver
    {
        /// <summary>
        /// resolves link data managers
        /// </summary>
        /// <returns></returns>
        ILinkDataManager ResolveLinkDataManager();
    }
}
