/*
 * Exception raised when no response arrives. It adds nothing to BelridorException beyond
 * constructors for a message, a message with an inner exception, and serialized data.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Services.Core.LAPFramework
{
    /// <summary>
    /// The attribute together with the protected constructor taking SerializationInfo and
    /// StreamingContext lets serializers that follow that pattern rebuild the exception from
    /// serialized data.
    /// </summary>
    [Serializable]
    public class BelridorNoResponseException : BelridorException
    {
        #region Constructor      

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">Message from exception</param>
        public BelridorNoResponseException(string message) : base(message)
        {
        }

        /// <summary>
        /// Constructor with inner exception
        /// </summary>
        /// <param name="message">Message from exception</param>
        /// <param name="innerException">The base or original exception that occurred</param>
        public BelridorNoResponseException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Constructor with serialization information and streaming context
        /// </summary>
        /// <param name="info">Serialized object data</param>
        /// <param name="context">Destination context for deserialization</param>
        protected BelridorNoResponseException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #endregion
    }
}
