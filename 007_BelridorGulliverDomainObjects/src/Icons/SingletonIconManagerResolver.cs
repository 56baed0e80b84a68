/*
 * Hands out one IconManager per resolver object.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.DomainObjects.Icons
{
    /// <summary>
    /// IconManager is implemented as Singleton Object
    /// It provides IconInfo object based icon id.
    /// </summary>
    [BelridorLogging]
    public class SingletonIconManagerResolver : IIconManagerResolver
    {
        /// <summary>
        /// Built once when the resolver is constructed; every ResolveIconManager call on this
        /// resolver returns that same instance.
        /// </summary>
        readonly IIconManager iconManager = new IconManager();

        public IIconManager ResolveIconManager()
        {
            return iconManager;
        }
    }
}
