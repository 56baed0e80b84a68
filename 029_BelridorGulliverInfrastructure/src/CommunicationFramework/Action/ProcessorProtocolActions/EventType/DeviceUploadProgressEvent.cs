/*
 * Decodes a device upload progress message into an activity record reporting which component is
 * being uploaded, what kind of upload it is and its status. After the shared event data the
 * payload is read as a 16-bit component number, a status byte and an upload type byte, and the
 * three values are kept in fields exposed read-only and also added to the record. Marshalling is
 * not supported.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType
{
    public class DeviceUploadProgressEvent : EventAction
    {
        /// <summary>
        /// Byte-backed so the type byte maps directly; 0x00 is Unknown and is also the field
        /// default.
        /// </summary>
        public enum UploadType : byte
        {
            Unknown = 0x00,
            Link = 0x01,
            Device = 0x02,
            Component = 0x03,
            Preset = 0x04,
            FilterTable = 0x05,
            CompressedDatabase = 0x06,
            // members named by 047, written here; numbers not in the first commit
            PresetDevice = 10,
        }

        /// <summary>
        /// Failure sits at 0xFF; bytes 0x08 to 0xFE have no name but still cast.
        /// </summary>
        public enum UploadStatus : byte
        {
            Unknown = 0x00,
            Started = 0x01,
            Retry = 0x02,
            Success = 0x03,
            Unaddressed = 0x04,
            Disconnected = 0x05,
            InProgress = 0x06,
            DeviceSkipped = 0x07,
            Failure = 0xFF,
            // members named by 007, written here; numbers not in the first commit
            Completed = 0x8,
            Failed = 0x9,
            CompletedWithWarning = 0xA,
            DisconnectedWithWarning = 0xB,
            // members named by 047, written here; numbers not in the first commit (the byte enum is full above its max, so the lowest unused values)
            FirmwareUpdate = 14,
            PstFailure = 15,
            RefDeviceMalfuntionFound = 16,
            StartUploadCompressedDatabase = 18,
        }

        public enum FirmwareUpdateStatus
        {
            None = 0x00,
            True = 0x01,
            False = 0x02,
            // named by 033 (ModelViews), written here; numbers not in the first commit
            UpdateComplete = 0x3,
            UpdateRequired = 0x4
        }

        /// <summary>
        /// These three fields stay at zero, which is Unknown for both enums, until UnmarshalData
        /// has run.
        /// </summary>
        private UInt16 componentNumber;
        private UploadStatus status;
        private UploadType updateType;

        public DeviceUploadProgressEvent()
        {
        }

        public UInt16 ComponentNumber
        {
            get { return componentNumber; }
        }

        public UploadStatus Status
        {
            get { return status; }
        }

        public UploadType UpdateType
        {
            get { return updateType; }
        }

        public override void MarshalPayload(Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol.GulliverProtocolWriter writer)
        {
            throw new BelridorException(I18NStringKey.NotSupportedException);
        }

        public override Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.ActivityValue UnmarshalData(Belridor.Gulliver.Infrastructure.CommunicationFramework.Message.MessageHeader messageHeader, Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol.GulliverProtocolReader reader)
        {
            if (messageHeader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.InvalidArgumentExceptionWithArgument, "messageHeader");
            }

            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.InvalidArgumentExceptionWithArgument, "reader");
            }
            MessageHeader = messageHeader;
            ProcessorEventId = Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.EventAction.ProcessorEventIdType.DeviceUploadProgress;
            UnmarshalEventActionData(reader);
            // The read order is fixed at two bytes, then status, then type; swapping the last two
            // would mislabel every message because both are single bytes.
            componentNumber = reader.ReadUInt16();
            // Example: a status byte of 0x06 gives InProgress and 0xFF gives Failure.
            status = (UploadStatus)reader.ReadByte();
            updateType = (UploadType)reader.ReadByte();

            ActivityIdentifier activityIdentifier = new ActivityIdentifier(ObjectId, ObjectType, ActivityType.DeviceUploadProgress);
            ActivityValue = new ActivityValue(activityIdentifier);

            // Parameters are added component, type, status, which differs from the wire order; the
            // properties return the values just read.
            ActivityValue.AddParameters(ParameterTypeInActivityParametersDictionary.ComponentNumber, this.ComponentNumber);
            ActivityValue.AddParameters(ParameterTypeInActivityParametersDictionary.UpdateType, this.UpdateType);
            ActivityValue.AddParameters(ParameterTypeInActivityParametersDictionary.UploadStatus, this.Status);
            return ActivityValue;
        }
    }
}
