/*
 * Carries the details of a failed firmware update to event handlers: a reason, an error type, and
 * optionally the failed processor systems or a link with a device bitmap. Each constructor fills
 * only its own subset, so properties it does not set read as null or zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType;

namespace Belridor.Gulliver.DomainObjects.FirmwareUpdate
{
    public class FirmwareUpdateFailedEventArgs : EventArgs
    {
        // Fields

        private string reason;
        private UpdateDeviceFirmwareErrorType firmwareUpdateErrorType;
        private List<uint> processorSystemsFailed;
        private BitArray deviceBitmap;
        private uint linkId;

        // Properties

        public string Reason => this.reason;

        public UpdateDeviceFirmwareErrorType FirmwareUpdateErrorType => this.firmwareUpdateErrorType;

        public BitArray DeviceBitmap => this.deviceBitmap;

        public uint LinkId => this.linkId;

        public List<uint> ProcessorSystemsFailed => this.processorSystemsFailed;

        // Constructors

        internal FirmwareUpdateFailedEventArgs(string reason)
        {
            this.reason = reason;
            // Without an explicit error type, the general processor-failure value is used.
            firmwareUpdateErrorType = UpdateDeviceFirmwareErrorType.FirmwareUpdate_GeneralErrorProcessorFailed;
        }

        internal FirmwareUpdateFailedEventArgs(string reason, UpdateDeviceFirmwareErrorType firmwareUpdateErrorType)
        {
            this.reason = reason;
            this.firmwareUpdateErrorType = firmwareUpdateErrorType;
        }

        internal FirmwareUpdateFailedEventArgs(string reason, UpdateDeviceFirmwareErrorType firmwareUpdateErrorType, List<uint> processorSystemsFailed)
            : this(reason, firmwareUpdateErrorType)
        {
            // Only this overload sets ProcessorSystemsFailed; the list is kept by reference, so
            // later changes by the caller show through.
            this.processorSystemsFailed = processorSystemsFailed;
        }

        /// <summary>
        /// Bitmap and link variant; ProcessorSystemsFailed stays null and the BitArray is stored
        /// without copying.
        /// </summary>
        internal FirmwareUpdateFailedEventArgs(string reason, UpdateDeviceFirmwareErrorType firmwareUpdateErrorType, BitArray deviceBitmap, uint linkId)
        {
            this.reason = reason;
            this.firmwareUpdateErrorType = firmwareUpdateErrorType;
            this.deviceBitmap = deviceBitmap;
            this.linkId = linkId;
        }
    }
}
