/*
 * Hands out the next radio channel paired with how it was assigned. One call takes a bool allowing
 * the same RF frequency; the other works for a given Link.
 */
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public interface ICcaChannelProvider
    {
        (ChannelInfo channelInfo, DefaultChannelAssignmentType defaultChannelAssignmentType)
            GetNextChannelInfo(bool CanHaveSameRFFrequency);
        (ChannelInfo channelInfo, DefaultChannelAssignmentType defaultChannelAssignmentType)
            GetNextChannelInfoForLink(Link link);
    }
}
