/*
 * Decodes a time-clock execute event from a processor into an ActivityValue of type TimeClockEvent
 * for the object the event names; writing this event always throws. UnmarshalData tags the
 * instance with the header and event id, lets the base EventAction read the object id and type,
 * logs both at debug level and attaches a fixed user id. It reads no payload beyond the base
 * fields.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType
{
    [BelridorLogging( )]
    public class TimeClockExecuteEvent : EventAction
    {
        /// <summary>
        /// Fixed value recorded as the User parameter of every decoded time-clock value.
        /// </summary>
        private const Int32 TimeClockUserId = 8546;

        /// <summary>
        /// base initializer
        /// </summary>
        public TimeClockExecuteEvent()
            : base()
        {

        }


        /// <summary>
        /// Marshals this event action to the output stream.
        /// Not supported.
        /// </summary>
        /// <param name="writer">Data destination</param>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            // Always throws, so this event can only be decoded from the stream and never written
            // to it.
            throw new BelridorException(I18NStringKey.System_Unexpected_Occutted);//not supported
        }


        /// <summary>
        /// Reads in the time clock execute event's data and stores it in an activity value object
        /// </summary>
        /// <param name="messageHeader"></param>
        /// <param name="reader"></param>
        /// <returns></returns>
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
            ProcessorEventId = ProcessorEventIdType.TimeClockExecute;

            // Fills ObjectId and ObjectType, which the debug logging and the activity identifier
            // below both read.
            UnmarshalEventActionData(reader);


            Log.LogDebug("***********Button Press Event*****************");
            Log.LogDebug("ObjectId : {ObjectId}", this.ObjectId);
            // Logs the object type twice, once as its numeric UInt16 value and once as its enum
            // name.
            Log.LogDebug("ObjectType: {ObjectTypeValue} {ObjectType}", Convert.ToUInt16(this.ObjectType), this.ObjectType);
            Log.LogDebug("**********************************");

            ActivityIdentifier activityIdentifier = new ActivityIdentifier(ObjectId, ObjectType, ActivityType.TimeClockEvent);
            ActivityValue = new ActivityValue(activityIdentifier);

            

            // Add user ID to record who to attribute change to.
            ActivityValue.AddParameters(ParameterTypeInActivityParametersDictionary.User, TimeClockUserId);

            return ActivityValue;
        }

        /// <summary>
        /// Static logger from BelridorLogging; the expression-bodied property resolves it again on
        /// each access.
        /// </summary>
        private static ILogger<TimeClockExecuteEvent> Log => BelridorLogging<TimeClockExecuteEvent>.Log;
    }
}
