/*
 * Chooses the default Clear Connect Type X channel: the preferred channel that the fewest Pegasus
 * links in the project already use. Preferred channels come from the RF channel data provider,
 * with duplicates removed and at most three kept. The scan keeps the earliest channel on ties and
 * stops as soon as it finds an unused one. The pick is logged and always returned with the
 * least-used assignment type; an empty preferred list throws.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Provides the channel with the least amount of links for a Hub and/or links that are associated with the project.
    /// </summary>
    [BelridorLogging]
    public class CcxLeastUsedChannelProvider : ICcxChannelProvider
    {
        /// <summary>
        /// Gets the Belridor logging.
        /// </summary>
        private static ILogger<CcxLeastUsedChannelProvider> Log => BelridorLogging<CcxLeastUsedChannelProvider>.Log;

        /// <summary>
        /// Number of Preferred channels used for default channel assignment
        /// </summary>
        private const int numberOfPreferredChannels = 3;

        /// <summary>
        /// Gets the least used channel information for a provided link.
        /// </summary>
        /// <returns>The least used channel information for the link and the channel assignment type for logging purposes.</returns>
        public (ChannelInfo? channelInfo, DefaultChannelAssignmentType defaultChannelAssignmentType) GetNextChannelInfo()
        {
            // Duplicates are removed before the first three are taken, so three distinct channels
            // are weighed whenever the provider offers that many.
            List<ChannelInfo> preferredXChannelInfoList = [.. RFChannelInfoDataProvider.GetProvider().GetPreferredClearConnectTypeXChannels().Distinct().Take(numberOfPreferredChannels)];

            // An empty preferred list makes the method throw rather than return a null channel.
            if (preferredXChannelInfoList.Count == 0)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.CcxChannelIsInvalid);
            }

            IEnumerable<PegasusLink> pegasusLinkList = Project.Fetch().GetPegasusLinks();
            ChannelInfo selectedChannel = preferredXChannelInfoList[0];
            // The first preferred channel seeds the minimum, so it wins when every count ties; the
            // loop counts it again without effect.
            int minCount = pegasusLinkList.Count((lnk) => lnk.Channel == selectedChannel.Channel);

            foreach (ChannelInfo channel in preferredXChannelInfoList)
            {
                int currentCount = pegasusLinkList.Count((lnk) => lnk.Channel == channel.Channel);
                // The comparison is strict, so a later channel with an equal count never displaces
                // an earlier one. Counts 2, 0, 1 pick the second channel and stop there; counts 1,
                // 1, 3 keep the first.
                if (currentCount < minCount)
                {
                    selectedChannel = channel;
                    minCount = currentCount;
                    // No channel can be used by fewer than zero links, so the search stops here.
                    if (minCount == 0)
                    {
                        break;
                    }
                }
            }

            Log.LogInformation("GetNextChannelInfo Channel: {Channel} and DefaultChannelAssignmentType : {DefaultChannelAssignmentType}", selectedChannel.Channel, DefaultChannelAssignmentType.LeastUsedChannelAssignment);

            return (selectedChannel, DefaultChannelAssignmentType.LeastUsedChannelAssignment);
        }
    }
}
