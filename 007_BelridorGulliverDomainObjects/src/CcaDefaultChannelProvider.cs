/*
 * Holds the process-wide Clear Connect Type A channel provider, which is a
 * CcaNextAvailableChannelProvider until SetProvider replaces it. Alongside it are helpers that
 * compare a link's devices against the project's default RF channels. Unsupported channels come
 * from each device's ControlStationDeviceInfo, and a device without that info counts as supporting
 * every channel. The supported list for a link is what the next-available provider picks from; the
 * other helpers find devices that cannot use a channel number and look up the ChannelInfo for a
 * link's current channel.
 */
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Class that holds the default Clear Connect Type A channel provider for PO.
    /// </summary>
    public static class CcaDefaultChannelProvider
    {
        /// <summary>
        /// Gets the Clear Connect Type A channel provider.
        /// </summary>
        /// <returns>Clear Connect Type A channel provider</returns>
        public static ICcaChannelProvider GetProvider()
        {
            return ccaChannelProvider;
        }

        /// <summary>
        /// Sets the Clear Connect Type A channel provider.
        /// </summary>
        /// <param name="provider">Clear Connect Type A channel provider to set</param>
        public static void SetProvider(ICcaChannelProvider provider)
        {
            // The field is static, so the new provider applies to every later GetProvider call; no
            // null check is made.
            ccaChannelProvider = provider;
        }

        /// <summary>
        /// Method to get unsupported project RF channels for a device.
        /// </summary>
        /// <param name="device"> Device to get the unsupported project RF channels for.</param>
        /// <returns>List of unsupported project RF channels for the device.</returns>
        public static IEnumerable<ChannelInfo> GetUnSupportedProjectRFChannelsForDevice(DomainDeviceBase device)
        {
            // If any step of the chain is missing, the result is null and the method returns an
            // empty sequence.
            IEnumerable<ChannelInfo>? unsupportedChannels = device.ModelInfo?.ControlStationDeviceInfo?.UnSupportedRFChannels;

            // Only channels found both in the project defaults and in the device's unsupported
            // list are returned, in project order, so an unsupported channel the project does not
            // offer is left out.
            return unsupportedChannels?.Any() == true ? Project.Fetch().DefaultRFChannels.Where((channel) => unsupportedChannels.Contains(channel)) : [];
        }

        /// <summary>
        /// Gets the supported project RF channels for a specified link.
        /// </summary>
        /// <param name="link">Link to get the supported project RF channels for</param>
        /// <returns>List of supported project RF channels for the link</returns>
        public static IEnumerable<ChannelInfo> GetSupportedProjectRFChannelsForLink(Link link)
        {
            IEnumerable<ChannelInfo> availableChannelInfoList = Project.Fetch().DefaultRFChannels;

            // This is a deferred query, so it runs again for Any and for each Contains below, and
            // it reflects the link nodes as they are at that moment.
            IEnumerable<ChannelInfo> unSupportedChannelInfoList = link
                .GetAssignedLinkNodes()
                .Where(ln => ln.BelridorParent is DomainDeviceBase)
                .Select(ln => (DomainDeviceBase)ln.BelridorParent)
                .Where(device => device.ModelInfo?.ControlStationDeviceInfo != null)
                .SelectMany(device => device.ModelInfo!.ControlStationDeviceInfo!.UnSupportedRFChannels)
                .Distinct();

            // Example: defaults 1, 2, 3, with one device not supporting 2 and another not
            // supporting 2 and 3, give the distinct set 2, 3 and the result 1. The result is
            // deferred as well.
            availableChannelInfoList = unSupportedChannelInfoList.Any() ? availableChannelInfoList.Where(channel => !unSupportedChannelInfoList.Contains(channel)) : availableChannelInfoList;

            return availableChannelInfoList;
        }

        /// <summary>
        /// Checks if a channel is not supported by a device
        /// </summary>
        /// <param name="device"> Device to check if the channel is not supported by</param>
        /// <param name="channel">Channel to check if it is not supported by the device</param>
        /// <returns>True if the channel is not supported by the device, false otherwise</returns>
        public static bool IsChannelNotSupportedByDevice(DomainDeviceBase device, byte channel)
        {
            // Matches by channel number only, and only among the project's default channels, so a
            // number outside them always counts as supported.
            return GetUnSupportedProjectRFChannelsForDevice(device).Any(c => c.Channel == channel);
        }

        /// <summary>
        /// Gets the list of devices incompatible with a channel in a link.
        /// </summary>
        /// <param name="link">Link to get the list of incompatible devices for</param>
        /// <param name="systemRFChannel">Channel to check compatibility for.</param>
        /// <returns>List of devices incompatible with the channel in the link</returns>
        public static IEnumerable<DomainDeviceBase> GetDevicesIncompatibleWithChannel(Link link, byte systemRFChannel)
        {
            // Devices without ControlStationDeviceInfo are dropped up front, which agrees with
            // IsChannelNotSupportedByDevice returning false for them.
            return link.GetAssignedLinkNodes()
                        .Where(ln => ln.BelridorParent is DomainDeviceBase)
                        .Select(ln => (DomainDeviceBase)ln.BelridorParent)
                        .Where(device => device.ModelInfo?.ControlStationDeviceInfo != null)
                        .Where(device => IsChannelNotSupportedByDevice(device, systemRFChannel));
        }

        /// <summary>
        /// Gets the channel info for a link.
        /// </summary>
        /// <param name="link">Link to get the channel info for</param>
        /// <returns>Channel info for the link</returns>
        public static ChannelInfo GetChannelInfoForLink(Link link)
        {
            // Returns null when the link's SystemRFChannel matches none of the project's default
            // channels, despite the non-nullable return type.
            return Project.Fetch().DefaultRFChannels.FirstOrDefault((c) => c.Channel == link.SystemRFChannel)!;
        }

        /// <summary>
        /// Clear Connect Type A channel provider.
        /// </summary>
        private static ICcaChannelProvider ccaChannelProvider = new CcaNextAvailableChannelProvider();
    }
}
