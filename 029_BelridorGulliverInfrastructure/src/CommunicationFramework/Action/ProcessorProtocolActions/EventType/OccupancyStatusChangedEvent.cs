/*
 * Decodes an occupancy-change event sent by a processor into an ActivityValue; encoding this event
 * always throws. UnmarshalData tags the instance with the header and event id, lets the base
 * EventAction read the common object id and type, picks a sensor-specific or general activity type
 * from that object type, then reads one status byte. AreSameValue compares two decoded values and
 * reports whether they carry the same occupancy status.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure.Logging;


namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType
{
    /// <summary>
    /// Represents an event of occupancy status change on sensor
    /// </summary>
    public class OccupancyStatusChangedEvent : EventAction
    {
        /// <summary>
        /// Fixed value stored as the User parameter on every ActivityValue this class decodes.
        /// </summary>
        private const Int32 OccupancySensorUserId = 8549;

        /// <summary>
        /// Holds the status from the most recent UnmarshalData call and is overwritten on each
        /// decode.
        /// </summary>
        OccupancyStatus status;
        /// <summary>
        /// base initializer
        /// </summary>
        public OccupancyStatusChangedEvent() : base() { }

        /// <summary>
        /// Marshals this event action to the output stream.
        /// Not supported.
        /// </summary>
        /// <param name="writer">Data destination</param>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            // Always throws, so this event can only be decoded from the stream and never written
            // to it.
            throw new BelridorException(I18NStringKey.System_Unexpected_Occutted);
        }

        /// <summary>
        /// Reads in the occupancy state change event data and stores it in an
        /// activity value object
        /// </summary>
        /// <param name="messageHeader">The message header for this event</param>
        /// <param name="reader">The reader to read data from</param>
        /// <returns>An activity value</returns>
        public override ActivityValue UnmarshalData(MessageHeader messageHeader, GulliverProtocolReader reader)
        {
            if (messageHeader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Common_Argument_Must_Not_Be_Null, "messageHeader");
            }
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Common_Argument_Must_Not_Be_Null, "reader");
            }
            // needed by the database routing model - OK to set up here
            MessageHeader = messageHeader;
            ProcessorEventId = ProcessorEventIdType.OccupancyStateChange;

            // Reads the common event fields through the base class and fills ObjectId and
            // ObjectType; this must happen before the type check below and before the status byte,
            // which comes after those fields in the stream.
            UnmarshalEventActionData(reader);

            ActivityIdentifier activityIdentifier;
            // Contact-closure inputs and RF occupancy/vacancy sensors get
            // SensorOccupancyStatusChanged, and every other object type gets
            // OccupancyStatusChanged; AreSameValue only matches two values from the same branch.
            if ((ObjectType == ObjectType.ContactClosureInputSensorConnection ) || (ObjectType == ObjectType.RFOccupancyVacancySensorConnection))
            {
                activityIdentifier = new ActivityIdentifier(ObjectId, ObjectType, ActivityType.SensorOccupancyStatusChanged);
            }
            else
            {
                activityIdentifier = new ActivityIdentifier(ObjectId, ObjectType, ActivityType.OccupancyStatusChanged);
            }
            ActivityValue = new ActivityValue(activityIdentifier);

            // The single byte after the common fields is cast straight to OccupancyStatus, so a
            // byte with no named member is still stored as it is.
            status = (OccupancyStatus)reader.ReadByte();
            ActivityValue.AddParameters(ParameterTypeInActivityParametersDictionary.Value, status);
            ActivityValue.AddParameters(ParameterTypeInActivityParametersDictionary.User, OccupancySensorUserId);
            return ActivityValue;
        }

        /// <summary>
        /// Checks if two occupancy status changed events have the same state
        /// </summary>
        /// <param name="value1">First event parameters value</param>
        /// <param name="value2">Second event parameters value</param>
        /// <returns>Returns true if the event states are same</returns>
        public static Boolean AreSameValue(ActivityValue value1, ActivityValue value2)
        {
            // Starts false, so mismatched activity types, a missing Value parameter or a failed
            // cast all report the values as different.
            Boolean result = false;
            // Both values must share one activity type, either two OccupancyStatusChanged or two
            // SensorOccupancyStatusChanged. A mixed pair is never equal, even when the statuses
            // match, because && binds tighter than ||.
            if (((value1.ActivityIdentifier.ActivityType == ActivityType.OccupancyStatusChanged)
                && (value2.ActivityIdentifier.ActivityType) == ActivityType.OccupancyStatusChanged)
                || (value1.ActivityIdentifier.ActivityType == ActivityType.SensorOccupancyStatusChanged)
                && (value2.ActivityIdentifier.ActivityType) == ActivityType.SensorOccupancyStatusChanged)
            {
                if (((value1.ContainsParameter(ParameterTypeInActivityParametersDictionary.Value)) && (value2.ContainsParameter(ParameterTypeInActivityParametersDictionary.Value))))
                {
                    // An exception from reading or unboxing a stored parameter, such as one
                    // holding an object that is not an OccupancyStatus, is swallowed and treated
                    // as a mismatch.
                    try
                    {
                        OccupancyStatus value1State = (OccupancyStatus)value1.GetParameterValue(ParameterTypeInActivityParametersDictionary.Value);
                        OccupancyStatus value2State = (OccupancyStatus)value2.GetParameterValue(ParameterTypeInActivityParametersDictionary.Value);
                        result = (value1State == value2State);
                    }
                    catch
                    {
                        result = false;
                    }
                }
            }
            return (result);
        }
    }
}
