/*
 * Signals protocol encoding errors, such as a string too long for its field in
 * GulliverProtocolWriter, with the standard message and inner-exception constructors.
 */
using System;
using System.Runtime.Serialization;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol
{
    [Serializable]
    public class ProtocolException : Exception
    {
        public ProtocolException() { }
        public ProtocolException(string message) : base(message) { }
        public ProtocolException(string message, Exception innerException) : base(message, innerException) { }
        [Obsolete]
        protected ProtocolException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
