/*
 * Supplies the CCX-specific inputs to the shared channel choice in ModulasBaseChannelProviderBase,
 * working on the project's Pegasus links. Its candidates are the first four distinct channels from
 * GetPreferredClearConnectTypeXChannels. Unlike the CCA provider, it builds its own
 * PlaceFloorsAndRoomsInfoProvider from isLocalPlace.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.PlaceFirst
{
    /// <summary>
    /// Return the next channel for the modulas based accessories in the CCX installation type.
    /// </summary>
    public class CcxModulasBaseChannelProvider : ModulasBaseChannelProviderBase, ICcxChannelProvider
    {
        /// <summary>
        /// The number of preferred channels.
        /// </summary>
        private const int numberOfPreferredChannels = 4;

        /// <summary>
        /// CcxModulasBaseChannelProvider constructor.
        /// </summary>
        /// <param name="isLocalPlace"></param>
        public CcxModulasBaseChannelProvider(bool isLocalPlace) : base(new PlaceFloorsAndRoomsInfoProvider(isLocalPlace))
        {
        }

        /// <summary>
        /// Determines whether any channel is assigned.
        /// </summary>
        protected override bool IsAnyRFChannelAssigned()
        {
            return Project.Instance.GetPegasusLinks().Any(link => link.IsRFChannelAssigned);
        }

        /// <summary>
        /// Gets the default channel infos.
        /// </summary>
        protected override IEnumerable<ChannelInfo> GetDefaultChannelInfos()
        {
            var channelInfos = new List<ChannelInfo>();
            // Distinct removes repeats before Take, so the list holds up to four different
            // channels. With exactly four, the base class uses its four-channel table; one to
            // three would make that sequence path throw, since it accepts only 4, 6 or 15.
            channelInfos.AddRange(RFChannelInfoDataProvider.GetProvider()
                .GetPreferredClearConnectTypeXChannels().Distinct().Take(numberOfPreferredChannels));

            return channelInfos;
        }

        /// <summary>
        /// Gets the index of the last channel used.
        /// </summary>
        protected override int GetLastChannelUsedIndex()
        {
            var lastLinkWithRFChannelAssigned = Project.Instance.GetPegasusLinks()
                .Where(link => link.IsRFChannelAssigned)
                .OrderBy(link => link.SortOrder).LastOrDefault();

            var lastChannelUsedInProject = lastLinkWithRFChannelAssigned?.Channel;
            // Matches the Channel of the last assigned Pegasus link by SortOrder against the
            // candidates. The result is -1 when nothing matches, which the base class turns into
            // index 0.
            return GetDefaultChannelInfos().ToList().FindIndex(chnl => chnl.Channel == (int?)lastChannelUsedInProject);
        }
    }
}
