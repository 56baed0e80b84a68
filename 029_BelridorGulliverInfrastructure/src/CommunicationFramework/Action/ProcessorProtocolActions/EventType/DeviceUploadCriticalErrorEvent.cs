/*
 * Decodes a device upload critical error message: after the shared event data, a single byte names
 * the error, which is kept in errorType and added to an activity record. ErrorTypes lists the
 * codes the byte may carry. DeviceUploadCriticalErrorEventArgs is a separate read-only holder
 * pairing an object id, object type and error code for passing such an error through a .NET event,
 * and it is filled only through its constructor.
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
    public class DeviceUploadCriticalErrorEvent : EventAction
    {
        /// <summary>
        /// Byte-backed so a wire byte converts directly; values 0x0A to 0xFE have no name.
        /// </summary>
        public enum ErrorTypes : byte
        {
            /// <summary>
            /// Too many enabled devices in the database
            /// </summary>
            TooManyDevicesInDatabase = 0x01,

            /// <summary>
            /// Too many enabled zones in the database
            /// </summary>
            TooManyZonesInDatabase = 0x02,

            /// <summary>
            /// More than one GPD group in database
            /// </summary>
            MoreThanOneGPDGroup = 0x03,

            /// <summary>
            /// A group control device has no doors
            /// </summary>
            NoDoorForGPD = 0x04,

            /// <summary>
            /// Only six doors allowed per group
            /// </summary>
            TooManyDoorsForGPD = 0x05,

            /// <summary>
            /// A group control device has no occupancy sensors
            /// </summary>
            NoOccupancySensorsForGPD = 0x06,

            /// <summary>
            /// Only 4 occupancy sensors allowed per group
            /// </summary>
            TooManyOccupancySensorsForGPD = 0x07,

            /// <summary>
            /// Logical time corresponding to physical time does not exist for GPD
            /// </summary>
            InvalidPhysicalTimeoutForGPD = 0x08,

            /// <summary>
            /// More than one occ Sensor physical timeout exist per group
            /// </summary>
            MultipleOccSensorTimeouts = 0x09,

            /// <summary>
            /// Unknown or undefined critical error.
            /// </summary>
            UnknownError = 0xFF,
            // members named by 047, written here; numbers not in the first commit (the byte enum is full above its max, so the lowest unused values)
            ExtendedReferenceChannelInconsistency = 0,
            InvalidConfiguration = 10,
            MaximumReferenceChannels = 11,
            MaximumTransferSize = 12,
            ProcessorFailure = 13,
            ReferenceChannelAllocationError = 14,
            RoutingTable = 15,
            UploadError = 16,
            UploadTimeout = 17,
        }

        /// <summary>
        /// Holds the default value 0 until UnmarshalData runs, and 0 is not a named member, so
        /// reading ErrorType before decoding yields an unnamed value.
        /// </summary>
        private ErrorTypes errorType;

        public DeviceUploadCriticalErrorEvent()
        {
        }

        public ErrorTypes ErrorType
        {
            get { return errorType; }
        }

        /// <summary>
        /// Only decoding is supported; this always throws.
        /// </summary>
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
            // The event id is fixed to DeviceUploadCriticalError before the base read, and
            // ObjectId and ObjectType are used only after it.
            ProcessorEventId = Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.EventAction.ProcessorEventIdType.DeviceUploadCriticalError;
            UnmarshalEventActionData(reader);
            // The cast accepts any byte: 0x03 gives MoreThanOneGPDGroup, but 0x0A stays the
            // unnamed value 10 rather than becoming UnknownError, so code switching on the result
            // needs a default case.
            errorType = (ErrorTypes)reader.ReadByte();

            ActivityIdentifier activityIdentifier = new ActivityIdentifier(ObjectId, ObjectType, ActivityType.DeviceUploadCriticalError);
            ActivityValue = new ActivityValue(activityIdentifier);

            // The enum value, not the raw byte, is stored under the ErrorType key.
            ActivityValue.AddParameters(ParameterTypeInActivityParametersDictionary.ErrorType, errorType);
            return ActivityValue;
        }
    }

    /// <summary>
    /// Every field is set once in the constructor and exposed through getters only.
    /// </summary>
    public class DeviceUploadCriticalErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Declared nullable, but the only constructor takes a plain uint, so through the shown
        /// code it always has a value.
        /// </summary>
        private uint? domainObjectId;
        private ObjectType objectType;
        private DeviceUploadCriticalErrorEvent.ErrorTypes errorType;

        public uint? DomainObjectId
        {
            get
            {
                return domainObjectId;
            }
        }

        public ObjectType ObjectType
        {
            get
            {
                return objectType;
            }
        }

        public DeviceUploadCriticalErrorEvent.ErrorTypes ErrorType
        {
            get
            {
                return errorType;
            }
        }

        /// <summary>
        /// No validation is done; the error code is stored as given, even if unnamed.
        /// </summary>
        public DeviceUploadCriticalErrorEventArgs(uint domainObjectId, ObjectType objectType, DeviceUploadCriticalErrorEvent.ErrorTypes errorType)
        {
            this.domainObjectId = domainObjectId;
            this.objectType = objectType;
            this.errorType = errorType;
        }
    }
}
