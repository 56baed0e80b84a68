/*
 * Reports a communication timeout, optionally naming the processor and system involved.
 * ProcessorId and SystemId are nullable and stay null when only a message is given; the other
 * constructors set both. For binary serialization, GetObjectData writes the two ids under fixed
 * keys before the base data, and the protected constructor reads them back under the same keys.
 */
using System;
using System.Runtime.Serialization;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework
{
    [Serializable]
    public class BelridorCommunicationTimeoutOccurredException : BelridorException
    {
        /* No-arg constructor is not defined for classes derived from SystemException */

        public BelridorCommunicationTimeoutOccurredException(string specialMessage) : base(specialMessage) { }

        public BelridorCommunicationTimeoutOccurredException(string specialMessage, byte processorId, ushort systemId)
            : base(specialMessage)
        {
            this.processorId = processorId;
            this.systemId = systemId;
        }

        public BelridorCommunicationTimeoutOccurredException(I18NStringKey stringKey, byte processorId, ushort systemId, Exception innerException, params object[] tokenReplacementValues)
            : base(stringKey, innerException, tokenReplacementValues)
        {
            this.systemId = systemId;
            this.processorId = processorId;
        }

        [Obsolete]
        protected BelridorCommunicationTimeoutOccurredException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Starts both ids at null so they stay null when no serialization info is supplied.
            IntializeMembers();

            if (info != null)
            {
                processorId = (byte?)info.GetValue(propertyNameProcessorId, typeof(byte?));
                systemId = (ushort?)info.GetValue(propertyNameSystemId, typeof(ushort?));
            }
        }

        public byte? ProcessorId
        {
            get { return processorId; }
        }

        public ushort? SystemId
        {
            get { return systemId; }
        }

        [Obsolete]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info != null)
            {
                // Nullable values are stored as they are, so an exception built without ids comes
                // back with null ids.
                info.AddValue(propertyNameProcessorId, ProcessorId); /* Nullable... could be null */
                info.AddValue(propertyNameSystemId, SystemId); /* Nullable ... could be null */
            }

            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Key names shared by GetObjectData and the serialization constructor; both sides must use
        /// the same strings for the ids to be read back.
        /// </summary>
        private const string propertyNameProcessorId = "ProcessorId";
        private const string propertyNameSystemId = "SystemId";

        private void IntializeMembers()
        {
            processorId = null;
            systemId = null;
        }

        private byte? processorId;
        private ushort? systemId;
    }
}
