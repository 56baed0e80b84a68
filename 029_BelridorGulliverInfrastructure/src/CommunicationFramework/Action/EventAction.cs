/*
 * Base class for event messages whose data is parsed into an ActivityValue. A derived event
 * implements UnmarshalData to read its fields from the reader and fill the properties, which only
 * derived classes can set. The shared helper UnmarshalEventActionData reads the object id and then
 * the object type. The operation id is not fixed per class but taken from whichever MessageHeader
 * has been stored, so it reads 0 until a derived class assigns one. As an IAction it is an
 * Event-type message with an operation id and a payload, never unicast.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action
{
    /// <summary>
    /// Litrature from gullier book
    /// Event Actions contain the data communicated between plugins and the runtime system. 
    /// What differentiates them from the other actions you've seen so far—defined solely 
    /// by polymorphism—is that Event Actions are processed by the plugin's event handler.
    /// </summary> 
    public abstract class EventAction : IAction
    {
        public abstract void MarshalPayload(GulliverProtocolWriter writer);

        /// <summary>
        /// A derived event reads its fields from the reader here and returns the resulting
        /// ActivityValue; storing the header in MessageHeader is what gives GetOperationId a
        /// non-zero result.
        /// </summary>
        public abstract ActivityValue UnmarshalData(MessageHeader messageHeader, GulliverProtocolReader reader);

        protected EventAction() { }

        /// <summary>
        /// These properties have public getters and protected setters, so only a derived event can
        /// change them.
        /// </summary>
        public ActivityValue ActivityValue
        {
            get { return activityValue; }
            protected set { activityValue = value; }
        }

        public MessageHeader MessageHeader
        {
            get { return messageHeader; }
            protected set { messageHeader = value; }
        }

        /// <summary>
        /// Filled by UnmarshalEventActionData from the 32-bit value it reads first.
        /// </summary>
        public uint ObjectId
        {
            get { return objectId; }
            protected set { objectId = value; }
        }

        /// <summary>
        /// Filled by UnmarshalEventActionData from the 16-bit value it reads second.
        /// </summary>
        public ObjectType ObjectType
        {
            get { return objectType; }
            protected set { objectType = value; }
        }

        public ProcessorEventIdType ProcessorEventId
        {
            get { return processorEventId; }
            protected set { processorEventId = value; }
        }

        /// <summary>
        /// This enummeration is used to uniquely identify a processor event.
        /// </summary>
        public enum ProcessorEventIdType : ushort
        {
            /// <summary>
            /// Values are not contiguous: 14, 19 to 21, 23 to 33, 36 to 46, 48 to 50 and 53 to 59
            /// have no name, so a ushort cast to this type may match none of the members.
            /// </summary>
            ButtonPress                    = 0,
            ButtonRelease                  = 1,
            ButtonMultiTap                 = 2,
            ButtonHold                     = 3,
            LogEntry                       = 4,
            CriticalFailure                = 5,
            OccupancyStateChange           = 6,
            TimeClockExecute               = 7,
            DeviceParameterVerification    = 8,
            DeviceUploadProgress           = 9,
            SceneSave                      = 10,
            DeviceUpdateError              = 11,
            LinkUpdateComplete             = 12,
            AfterHoursEvent                = 13,
            BACnetEvent                    = 15,
            HyperionEvent                  = 16,
            HyperionEndOfDay               = 17,
            AutoReplaceEvent               = 18,
            InfraRedSensorEvent            = 22,
            CordlessWakeupPressEvent       = 34,
            CordlessWakeupReleaseEvent     = 35,
            IPAnnouncementEvent            = 47,
            DeviceUploadProgrammingError   = 51,
            DeviceUploadCriticalError      = 52,
            IntegrationCommandEvent        = 60,
        }

        #region IAction Members

        public CommunicationManager.MessageType GetMessageType()    {  return CommunicationManager.MessageType.Event; }
        
        public bool HasOperationId()                                {  return true; }
        
        /// <summary>
        /// Returns 0 while no header has been stored; once one is set, its OperationId is returned
        /// unchanged.
        /// </summary>
        public ushort GetOperationId()                              {  return (messageHeader == null) ? (ushort)0 : messageHeader.OperationId; }
        
        public bool HasPayload()                                    {  return true; }
        
        public bool UnicastMessage()                                {  return false; }
        #endregion
        // Data Members
        private ActivityValue activityValue;
        private MessageHeader messageHeader;
        private uint objectId;
        private ObjectType objectType;
        private ProcessorEventIdType processorEventId;

        /// <summary>
        /// Reads a 32-bit object id and then a 16-bit object type, in that order, so the reader
        /// must be positioned at the object id; swapping the reads would mix up the two fields. The
        /// cast to ObjectType accepts any 16-bit value, including one with no named member.
        /// </summary>
        protected void UnmarshalEventActionData (GulliverProtocolReader reader)
        {
            ObjectId   = reader.ReadUInt32();
            ObjectType = (ObjectType)reader.ReadUInt16();
        }
    }
}
