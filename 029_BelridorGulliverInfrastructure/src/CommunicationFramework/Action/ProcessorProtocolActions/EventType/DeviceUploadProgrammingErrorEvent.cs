/*
 * Decodes a device upload programming error message: after the shared event data, one byte is read
 * as an ErrorTypes code, stored in errorType and added to an activity record tagged
 * DeviceUploadProgrammingError. ErrorTypes names the codes 0x01 to 0x08 plus 0xFF.
 * DeviceUploadProgrammingErrorEventArgs is an immutable holder of object id, object type and error
 * code for raising such an error as a .NET event, and it mirrors the critical-error args type
 * field for field. Marshalling always throws.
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
    public class DeviceUploadProgrammingErrorEvent : EventAction
    {
        /// <summary>
        /// Byte-backed so the cast from ReadByte needs no conversion; any byte outside the listed
        /// values still yields an unnamed member.
        /// </summary>
        public enum ErrorTypes : byte
        {
            /// <summary>
            /// Unsupported Device Programming Model
            /// </summary>
            UnsupportedProgrammingModel = 0x01,

            /// <summary>
            /// Unsupported Preset Assignment
            /// </summary>
            UnsupportedPresetAssignment = 0x02,

            /// <summary>
            /// Unsupported occupancy programming i.e. Secs. of operation set
            /// </summary>
            UnsupportedOccupancyProgramming = 0x03,

            /// <summary>
            /// Advanced Toggle - programming for this column is not supported by processor -
            /// it will be ignored.
            /// Processor is returning this error condition to Designer 
            /// based on user programming in the design and not reflective of the run-time
            /// state when running a design.
            /// It will be posted for the full duration of the design update.
            /// </summary>
            AdvancedToggleOffStateIgnored = 0x04,

            /// <summary>
            /// After Hours is not supported in Photocell mode of operation
            /// </summary>
            AfterHoursNotSupported = 0x05,

            /// <summary>
            /// Unsupported Sensor Type 
            /// Fingerprint Readers, etc
            /// </summary>
            UnsupportedSensorType = 0x06,

            /// <summary>
            /// Unsupported Load Type
            /// Exit lights on push buttons, etc
            /// </summary>
            UnsupportedLoadType = 0x07,

            /// <summary>
            /// Designer Stop shade if moving feature is ignores as processor does not have 
            /// any shade movement start event 
            /// </summary>
            StopShadeIfMovingFeatureIgnored = 0x08,

            /// <summary>
            /// Unknown or undefined error.
            /// </summary>
            UnknownError = 0xFF,
            // members named by 047, written here; numbers not in the first commit (the byte enum is full above its max, so the lowest unused values)
            BadROMdata = 0,
            ButtonTypeError = 9,
            ButtonTypeError_DualAction = 10,
            ButtonTypeError_DualAction_Off = 11,
            FireAlarmInvalid = 12,
            FireAlarmMissing = 13,
            GPDCheckFail = 14,
            LEDNumberCheckFail = 15,
            LEDSelectError = 16,
            StepError = 17,
            TimeClockProcessorAssignmentMissing = 18,
            Unknown = 19,
        }

        /// <summary>
        /// Zero until UnmarshalData runs, which has no named member here, so ErrorType is
        /// meaningful only after a successful decode.
        /// </summary>
        private ErrorTypes errorType;
        public DeviceUploadProgrammingErrorEvent()
        {
        }
        public ErrorTypes ErrorType
        {
            get { return errorType; }
        }
        /// <summary>
        /// Always throws; this event is never sent from here.
        /// </summary>
        public override void MarshalPayload(Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol.GulliverProtocolWriter writer)
        {
            throw new BelridorException(I18NStringKey.NotSupportedException);
        }

        public override Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.ActivityValue UnmarshalData(Belridor.Gulliver.Infrastructure.CommunicationFramework.Message.MessageHeader messageHeader, Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol.GulliverProtocolReader reader)
        {
            // Both checks run before any field is assigned, so a rejected call leaves state from
            // an earlier decode untouched.
            if (messageHeader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.InvalidArgumentExceptionWithArgument, "messageHeader");
            }

            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.InvalidArgumentExceptionWithArgument, "reader");
            }
            MessageHeader = messageHeader;
            // The event id is set before the base read and ObjectId and ObjectType are used only
            // after it; keep this order when adding fields.
            ProcessorEventId = Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.EventAction.ProcessorEventIdType.DeviceUploadProgrammingError;
            UnmarshalEventActionData(reader);
            // Example: 0x04 gives AdvancedToggleOffStateIgnored, while 0x09 is not listed and
            // stays as the unnamed value 9 rather than mapping to UnknownError.
            errorType = (ErrorTypes)reader.ReadByte();

            ActivityIdentifier activityIdentifier = new ActivityIdentifier(ObjectId, ObjectType, ActivityType.DeviceUploadProgrammingError);
            ActivityValue = new ActivityValue(activityIdentifier);

            // The same ErrorType parameter key as the critical error event is used, so the
            // ActivityType on the identifier is what tells the two apart.
            ActivityValue.AddParameters(ParameterTypeInActivityParametersDictionary.ErrorType, errorType);
            return ActivityValue;
        }
    }

    /// <summary>
    /// Values are fixed at construction and only readable afterwards.
    /// </summary>
    public class DeviceUploadProgrammingErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Nullable in type, yet always assigned from a non-null uint by the only constructor.
        /// </summary>
        private uint? domainObjectId;
        private ObjectType objectType;
        private DeviceUploadProgrammingErrorEvent.ErrorTypes errorType;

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

        public DeviceUploadProgrammingErrorEvent.ErrorTypes ErrorType
        {
            get
            {
                return errorType;
            }
        }

        /// <summary>
        /// The error code is stored as given with no range check.
        /// </summary>
        public DeviceUploadProgrammingErrorEventArgs(uint domainObjectId, ObjectType objectType, DeviceUploadProgrammingErrorEvent.ErrorTypes errorType)
        {
            this.domainObjectId = domainObjectId;
            this.objectType = objectType;
            this.errorType = errorType;
        }
    }
}
