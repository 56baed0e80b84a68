/*
 * Supplies the CCA-specific inputs to the shared channel choice in ModulasBaseChannelProviderBase.
 * These are whether any CCA link in the current project already has an RF channel, the project's
 * default RF channel list, and where the last assigned channel sits in that list. The base class
 * uses them to step to the next channel or, when no channel is assigned yet, to derive one from
 * room and floor names. The floor and room provider is passed in by the caller.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.PlaceFirst
{
    /// <summary>
    /// Return the next channel for the modulas based accessories in the CCA installation type.
    /// </summary>
    public class CcaModulasBaseChannelProvider : ModulasBaseChannelProviderBase, ICcaChannelProvider
    {
        /// <summary>
        /// CcaModulasBaseChannelProvider constructor.
        /// </summary>
        /// <param name="areaSummaryProvider"></param>
        public CcaModulasBaseChannelProvider(PlaceFloorsAndRoomsInfoProvider areaSummaryProvider) : base(areaSummaryProvider)
        {
        }

        /// <summary>
        /// Gets the next channel info.
        /// </summary>
        /// <returns>
        /// The RF channel info.
        /// </returns>
        public (ChannelInfo, DefaultChannelAssignmentType) GetNextChannelInfo(bool CanHaveSameRFFrequency)
        {
            // Hands the choice straight to the base-class GetNextChannelInfo.
            return GetNextChannelInfo();
        }

        /// <summary>
        /// Determines whether any channel is assigned.
        /// </summary>
        protected override bool IsAnyRFChannelAssigned()
        {
            return Project.Instance.GetCcaLinks().Any(link => link.IsRFChannelAssigned);
        }

        /// <summary>
        /// Gets the default channel infos.
        /// </summary>
        protected override IEnumerable<ChannelInfo> GetDefaultChannelInfos()
        {
            return Project.Instance.DefaultRFChannels;
        }

        /// <summary>
        /// Gets the index of the last channel used.
        /// </summary>
        protected override int GetLastChannelUsedIndex()
        {
            var lastLinkWithRFChannelAssigned = Project.Instance.GetCcaLinks()
                .Where(link => link.IsRFChannelAssigned)
                .OrderBy(link => link.SortOrder).LastOrDefault();

            var lastChannelUsedInProject = lastLinkWithRFChannelAssigned?.SystemRFChannel;
            // FindIndex returns -1 when no link has a channel or when the last one's
            // SystemRFChannel is not among the defaults. The base class then turns -1 + 1 into
            // index 0.
            return GetDefaultChannelInfos().ToList().FindIndex(chnl => chnl.Channel == (int?)lastChannelUsedInProject);
        }
    }
}
