/*
 * Picks a default Clear Connect Type A channel, either for the whole project or for one link, and
 * logs the pick. Both public methods feed one private method. The project version offers all
 * default RF channels; the link version offers only the channels every device on the link supports
 * and passes the link's CanHaveSameRFFrequency flag. When the flag allows a shared frequency, the
 * first offered channel wins. Otherwise the first offered channel the project lists as free wins,
 * falling back to the first offered one.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Provides the next available channel for a Hub and/or links that are associated with the project.
    /// </summary>
    [BelridorLogging]
    public class CcaNextAvailableChannelProvider : ICcaChannelProvider
    {

        /// <summary>
        /// Gets the Belridor logging.
        /// </summary>
        private static ILogger<CcaNextAvailableChannelProvider> Log => BelridorLogging<CcaNextAvailableChannelProvider>.Log;

        /// <summary>
        /// Gets the next available channel information from the project channels.
        /// </summary>
        /// <param name="CanHaveSameRFFrequency">Determines whether the link assigned channel can have the same RF frequency.</param>
        /// <returns>The next available channel information for the link and the channel assignment type for logging purposes.</returns>
        public (ChannelInfo? channelInfo, DefaultChannelAssignmentType defaultChannelAssignmentType) GetNextChannelInfo(bool CanHaveSameRFFrequency)
        {
            return this.GetNextChannelInfo(Project.Fetch().DefaultRFChannels, CanHaveSameRFFrequency);
        }

        /// <summary>
        /// Gets the next available channel information for a provided link.
        /// </summary>
        /// <param name="link">Link we are trying to assign the next available channel.</param>
        /// <returns>The next available channel information for the link and the channel assignment type for logging purposes.</returns>
        public (ChannelInfo? channelInfo, DefaultChannelAssignmentType defaultChannelAssignmentType) GetNextChannelInfoForLink(Link link)
        {
            // The offered list already excludes channels any device on the link cannot use, so
            // neither branch below can pick one of those.
            return this.GetNextChannelInfo(CcaDefaultChannelProvider.GetSupportedProjectRFChannelsForLink(link), link.CanHaveSameRFFrequency);
        }

        /// <summary>
        /// Gets the next available channel information for a provided link.
        /// </summary>
        /// <param name="availableChannelInfoList">The list of channel infos.</param>
        /// <param name="canHaveSameRFFrequency">Determines whether the link assigned channel can have the same RF frequency.</param>
        /// <returns>The next available channel information for the link and the channel assignment type for logging purposes.</returns>
        private (ChannelInfo? channelInfo, DefaultChannelAssignmentType defaultChannelAssignmentType) GetNextChannelInfo(IEnumerable<ChannelInfo> availableChannelInfoList, bool canHaveSameRFFrequency)
        {
            ChannelInfo? preferredRFChannelInfo;
            DefaultChannelAssignmentType defaultChannelAssignmentType;

            // Free channels are not consulted on this path, so the first offered channel is
            // returned whether or not the project lists it as free.
            if (canHaveSameRFFrequency)
            {
                preferredRFChannelInfo = availableChannelInfoList.FirstOrDefault();
                defaultChannelAssignmentType = DefaultChannelAssignmentType.FirstDefaultChannelAssignment;
            }
            else
            {
                IEnumerable<byte> freeChannels = Project.Fetch().FreeRFChannels;
                // List order decides, not the order of the free set. For example, offered channels
                // 5, 8, 11 with 11 and 8 free give 8, and with none free they give 5. The result
                // is null only when nothing is offered.
                preferredRFChannelInfo = availableChannelInfoList.FirstOrDefault(p => freeChannels.Contains(p.Channel)) ?? availableChannelInfoList.FirstOrDefault();
                defaultChannelAssignmentType = DefaultChannelAssignmentType.NextAvailableChannelAssignment;
            }

            // The channel is logged as null when nothing was found.
            Log.LogInformation("GetNextChannelInfo Channel: {Channel} and DefaultChannelAssignmentType : {DefaultChannelAssignmentType}", preferredRFChannelInfo?.Channel, defaultChannelAssignmentType);

            return (preferredRFChannelInfo, defaultChannelAssignmentType);
        }
    }
}
