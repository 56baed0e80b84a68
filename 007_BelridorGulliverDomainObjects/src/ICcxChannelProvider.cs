/*
 * Like the Cca provider but parameterless: returns the next ChannelInfo paired with its
 * DefaultChannelAssignmentType.
 */
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public interface ICcxChannelProvider
    {
        (ChannelInfo channelInfo, DefaultChannelAssignmentType defaultChannelAssignmentType)
            GetNextChannelInfo();
    }
}
