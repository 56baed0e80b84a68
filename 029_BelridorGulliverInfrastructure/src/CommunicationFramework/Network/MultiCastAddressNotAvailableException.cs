using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Runtime.Serialization;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Network
{
    /// <summary>
    /// Defines the exception that occurs when a Multi-Cast address is not available in the topology
    /// </summary>
    [Serializable]
    public class MultiCastAddressNotAvailableException : BelridorException
    {
        /// <summary>
        /// Initializes a new instance of the MultiCastAddressNotAvailableException class with serialized data.
        /// </summary>
        /// <param name="info">The SerializationInfo that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The StreamingContext that contains contextual information about the source or destination.</param>
        [Obsolete]
        protected MultiCastAddressNotAvailableException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
