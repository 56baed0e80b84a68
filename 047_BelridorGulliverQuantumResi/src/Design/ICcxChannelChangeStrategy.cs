/*
 * Channel change for a PegasusLink: prerequisite results are exposed as a state, and UpdateChannel
 * reports a CcxChannelChangeStatus.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.QuantumResi.Common;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public interface ICcxChannelChangeStrategy
    {
        ChannelChangePrerequisiteChecksState PrerequisiteChecksState { get; }

        /// <summary>
        /// previousChannel is nullable but defaults to 0, not null, when it is omitted.
        /// </summary>
        CcxChannelChangeStatus UpdateChannel(PegasusLink pegasusLink, byte channel, byte? previousChannel = 0);
    }
}
