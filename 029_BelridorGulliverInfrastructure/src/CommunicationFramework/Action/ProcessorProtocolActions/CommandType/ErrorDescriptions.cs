/*
 * Lists the error outcomes of processor addressing, assignment and bitmap commands, each with an
 * I18NInformation text id for display. Most members take implicit values in declaration order,
 * while the last few fix their values explicitly.
 */
using System;

using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    public enum ErrorDescriptions
    {
        [I18NInformation(11844)] AddressModeNotActive,
        [I18NInformation(11845)] AddressModeNotIdle,
        [I18NInformation(11846)] InvalidState,
        [I18NInformation(11847)] ChannelUpdatesFailed,      
        [I18NInformation(11848)] RemoveAssignmentFailed,
        [I18NInformation(11849)] ChangeAssignmentFailed,
        [I18NInformation(11850)] SubnetDefenseFailed,
        [I18NInformation(11851)] AddressModeDefenseFailed,
        [I18NInformation(11852)] BitmapQueryParameterError,
        [I18NInformation(11853)] BitmapSizeError,
        [I18NInformation(11854)] CommandRunning,
        [I18NInformation(11855)] ComponentInitializationError,
        [I18NInformation(11856)] DeviceFailedToRespond,
        [I18NInformation(11857)] DuplicateOrOutOfRangeChannelNumber,
        [I18NInformation(11858)] InvalidBitmapRequested,
        /// <summary>
        /// This text id falls outside the consecutive run that its neighbours use.
        /// </summary>
        [I18NInformation(25016)] InvalidDevice,
        [I18NInformation(11860)] InvalidSubnetAddressOrChannel,
        [I18NInformation(11861)] WrongComponentFinalized,
        [I18NInformation(11862)] UnableToFinalize,
        [I18NInformation(11863)] UnableToIdentifyComponent,
        [I18NInformation(11864)] UnknownCommError,
        [I18NInformation(11865)] WrongAddressTaken,
        [I18NInformation(11866)] UnsupportedOperation,
        [I18NInformation(20147)] UnableToCarryOutRemoteAddressing,
        [I18NInformation(20148)] OutOfBoundRemoteAddressing,
        [I18NInformation(22892)] RFChannelConfigurationError,
        /// <summary>
        /// The implicit members end with RFChannelConfigurationError at 25, so values 26 through 31
        /// have no name. NotSupported, None and Unknown all share text id 22891, so they show the
        /// same text.
        /// </summary>
        [I18NInformation(22891)] NotSupported = 32,
        [I18NInformation(22891)] None = 33,
        [I18NInformation(22891)] Unknown = 254,
        /// <summary>
        /// LinkUninitialized is declared after Unknown, but at 34 its value lies between None and
        /// Unknown. It and MaxValue carry no text id.
        /// </summary>
        LinkUninitialized = 34,
        MaxValue = 255,
        // members named by 047, written here; numbers not in the first commit
        BootLoaderActive = 256,
        LinkInPanicMode = 257
    }
}
