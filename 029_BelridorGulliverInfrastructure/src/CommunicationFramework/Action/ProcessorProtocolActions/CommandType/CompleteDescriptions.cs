/*
 * Lists the completion outcomes of processor addressing and assignment commands. Each member is
 * tied through I18NInformation to a localized text id, so a completion can be shown to the user.
 */
using System;

using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    public enum CompleteDescriptions
    {
        [I18NInformation(11822)] AddressModeActive,
        [I18NInformation(11823)] AddressModeIdle,
        [I18NInformation(11824)] AddressingFinalizedSuccessfully,
        [I18NInformation(11825)] AssignmentComplete,      
        [I18NInformation(11826)] ChangeAssignmentComplete,
        [I18NInformation(11827)] RemoveAssignmentComplete,
        [I18NInformation(11828)] ChannelUpdatesComplete,
        [I18NInformation(11829)] DeviceAddressAssigned,
        [I18NInformation(11830)] InitializationComplete,
        [I18NInformation(11831)] RandomizationComplete,
        [I18NInformation(11832)] SubnetDefenseSucceeded,
        [I18NInformation(20058)] RFAddressingModeActive,
        [I18NInformation(20059)] RFAddressingModeIdle,
        [I18NInformation(20060)] RFAddressingModeComplete,
        /// <summary>
        /// The members above take implicit values 0 through 13, so this explicit 15 leaves 14
        /// without a name. A raw value of 14 still casts to this enum, but it matches no member.
        /// </summary>
        [I18NInformation(32905)] PEGASUS_SUBNET_DEFENSE_SUCCEEDED = 15,
        /// <summary>
        /// MaxValue carries no text id, unlike every other member here.
        /// </summary>
        MaxValue = 255,
        // members named by 047, written here; numbers not in the first commit
        Began = 256,
        NoDevicesFoundError = 257
    }
}
