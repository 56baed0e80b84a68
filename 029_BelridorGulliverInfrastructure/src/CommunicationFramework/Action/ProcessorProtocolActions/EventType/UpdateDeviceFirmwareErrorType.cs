/*
 * Byte codes for the results of a device firmware update, each set explicitly from 0x00 to 0x11
 * and most tied to a localized text id. UpdateStarted is 0, so a zero code reads as a start rather
 * than as an error.
 */
using System;

using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType
{
    public enum UpdateDeviceFirmwareErrorType : byte
    {
        [I18NInformation(3466)] UpdateStarted = 0x00,
        [I18NInformation(3467)] FileNotFound = 0x01,
        [I18NInformation(3468)] InvalidLinkNumber = 0x02,
        [I18NInformation(3469)] InvalidDeviceFamily = 0x03,
        [I18NInformation(3470)] DeviceOfSpecifiedFamilyNotFoundOnLink = 0x04,
        [I18NInformation(18307)] UpdateAlreadyStartedOnLink = 0x05,
        [I18NInformation(3472)] DatabaseDownloadingProgressOnLink = 0x06,
        [I18NInformation(3473)] Unknown = 0x07,
        [I18NInformation(3474)] NA = 0x08,
        [I18NInformation(3499)] TimedOut = 0x09,
        [I18NInformation(3500)] PreviousCommandTimedOut = 0x0A,
        /// <summary>
        /// DeviceFamilyTimedOut through DevicesFound reuse TimedOut's text id 3499, so these five
        /// codes all show the same message.
        /// </summary>
        [I18NInformation(3499)] DeviceFamilyTimedOut = 0x0B,
        [I18NInformation(3499)] NoDevicesFound = 0x0C,
        [I18NInformation(3499)] InvalidDeviceRevision = 0x0D,
        [I18NInformation(3499)] DevicesFound = 0x0E,
        [I18NInformation(3501)] FileUploadFailed = 0x0F,
        /// <summary>
        /// The last two codes carry no text id.
        /// </summary>
        InvalidFileName = 0x10,
        UpdateNeedsGuiRestartForLink = 0x11,
        // members named by 007, written here; numbers not in the first commit
        FirmwareUpdate_GeneralErrorProcessorFailed = 0x12,
        FirmwareUpdateOngoingForLink = 0x13,
        FirmwareUpdate_NoFailure = 0x14,
        UpdateTimedOut = 0x15,
        NoUpdatesAllowedAsLastCommandTimedOut = 0x16,
        FirmwareFileNotReady = 0x17,
        NoDevicesFoundOnLink = 0x18,
        LinkFamilyTimedOut = 0x19,
        LastCommandFailedWithUnknownError = 0x1A,
        DeviceCommandInterrupted = 0x1B,
        UpdateCommandSucceeded = 0x1C,
        GenericFailure = 0x1D,
        IOException = 0x1E,
        IOExceptionInUploadingFile = 0x1F,
        AckWaitPeriodElapsed = 0x20,
        InvalidOSFileNameLength = 0x21,
        // members named by 007, written here; numbers not in the first commit
        NoError = 0x23,
        S7ReporedBlockLockedErrorType = 0x26,
        // members named by 047 (the device firmware upgrade screen), written here; numbers not in the first commit
        InLowPowerMode = 0x27,
        ModelMismatch = 0x28,
        WrongFile = 0x29,
        DeviceBusy = 0x2A,
        OutOfMemory = 0x2B,
        ErrorFromQSProcessor = 0x2C
    }
}
