/*
 * Supplies the shared cache that maps each toolbox platform member to the channel types from its
 * ChannelAttribute. Instance goes through the static resolver on every access. The default
 * resolver keeps one map for its whole life, so entries added by GetSupportedChannelTypes persist
 * across calls.
 */
using Belridor.Gulliver.Infrastructure.myBelridorService;
using System.Collections.Concurrent;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class SingletonToolboxPlatformTypeChannelTypeMapResolver : IToolboxPlatformTypeChannelTypeMapResolver
    {
        /// <summary>
        /// Created once with this resolver and then returned on every resolve.
        /// </summary>
        private readonly ToolboxPlatformTypeChannelTypeMap ToolboxPlatformTypeChannelTypeMap = new ToolboxPlatformTypeChannelTypeMap();
        public IToolboxPlatformTypeChannelTypeMap ResolveToolboxPlatformTypeChannelTypeMap()
        {
            return ToolboxPlatformTypeChannelTypeMap;
        }
    }

    public class ToolboxPlatformTypeChannelTypeMap : IToolboxPlatformTypeChannelTypeMap
    {
        /// <summary>
        /// A concurrent dictionary lets several threads TryAdd and read entries at the same time.
        /// </summary>
        ConcurrentDictionary<ToolboxPlatformTypes, ChannelTypes> supportedChannelTypes = new ConcurrentDictionary<ToolboxPlatformTypes, ChannelTypes>();

        /// <summary>
        /// Internal, so maps can only be created within this assembly, such as by the resolver
        /// above.
        /// </summary>
        internal ToolboxPlatformTypeChannelTypeMap()
        {

        }

        /// <summary>
        /// Does not store anything itself. Replacing ToolboxPlatformTypeChannelTypeMapResolver
        /// changes which map every later call uses.
        /// </summary>
        public static IToolboxPlatformTypeChannelTypeMap Instance { get { return GetToolboxPlatformTypeChannelTypeMap(); } }

        public ConcurrentDictionary<ToolboxPlatformTypes, ChannelTypes> SupportedChannelTypes { get { return supportedChannelTypes; } }

        public static IToolboxPlatformTypeChannelTypeMapResolver ToolboxPlatformTypeChannelTypeMapResolver { get; set; } = new SingletonToolboxPlatformTypeChannelTypeMapResolver();

        public static IToolboxPlatformTypeChannelTypeMap GetToolboxPlatformTypeChannelTypeMap()
        {
            return ToolboxPlatformTypeChannelTypeMapResolver.ResolveToolboxPlatformTypeChannelTypeMap();
        }
    }
}
