/*
 * Holds the one shared dictionary that caches, for each channel-types value, the toolbox platform
 * flags it allows. GetTypes asks the static resolver, and the default resolver always returns the
 * same implementation, so every caller fills and reads one dictionary. Assigning a different
 * resolver swaps in whatever dictionary that resolver returns.
 */
using Belridor.Gulliver.Infrastructure.myBelridorService;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{

    public static class SupportedToolboxTypes
    {
        public static ISupportedToolboxTypes GetTypes()
        {
            return SupportedToolboxTypesResolver.ResolveSupportedToolboxTypes();
        }

        /// <summary>
        /// Settable at any time. Cached entries live in the dictionary of whichever resolver is
        /// current.
        /// </summary>
        public static ISupportedToolboxTypesResolver SupportedToolboxTypesResolver { get; set; } = new SingletonSupportedToolboxTypesResolver();
    }

    public class SingletonSupportedToolboxTypesResolver : ISupportedToolboxTypesResolver
    {
        /// <summary>
        /// Created once per resolver instance, so the cache lasts as long as the resolver does.
        /// </summary>
        private readonly SupportedToolboxTypesImplementation supportedToolboxTypesImplementation = new SupportedToolboxTypesImplementation();
        public ISupportedToolboxTypes ResolveSupportedToolboxTypes()
        {
            return supportedToolboxTypesImplementation;
        }
    }

    public class SupportedToolboxTypesImplementation : ISupportedToolboxTypes
    {
        /// <summary>
        /// Starts empty. Entries are added lazily by
        /// GetSupportedToolboxPlatformTypesForChannelType.
        /// </summary>
        public Dictionary<ChannelTypes, ToolboxPlatformTypes> SupportedToolboxTypes { get; } = new Dictionary<ChannelTypes, ToolboxPlatformTypes>() ;
    }
}
