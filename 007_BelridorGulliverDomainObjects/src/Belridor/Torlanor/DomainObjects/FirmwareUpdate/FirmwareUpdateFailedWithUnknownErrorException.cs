/*
 * Exception whose message comes from an I18N string key handed to BelridorException; it adds no
 * fields of its own.
 */
using System;
using System.Runtime.Serialization;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.FirmwareUpdate
{
    /// <summary>
    /// Marked serializable; the serialization constructor below is flagged obsolete but still
    /// forwards info and context to the base.
    /// </summary>
    [Serializable]
    public class FirmwareUpdateFailedWithUnknownErrorException : BelridorException
    {
        /// <summary>
        /// The key selects the localized message; this overload takes no inner exception.
        /// </summary>
        public FirmwareUpdateFailedWithUnknownErrorException(I18NStringKey stringKey)
            :base(stringKey)
        { }

        /// <summary>
        /// Initializes a new instance of the System.Runtime.Serialization.SerializationException
        /// class with serialized data.
        /// </summary>
        /// <param name="info">The System.Runtime.Serialization.SerializationInfo that holds the serialized object
        /// data about the exception being thrown.</param>
        /// <param name="context">context The System.Runtime.Serialization.StreamingContext that contains
        /// contextual information about the source or destination.</param>
        [Obsolete]
        public FirmwareUpdateFailedWithUnknownErrorException(SerializationInfo info, StreamingContext context)
            :base(info, context)
        { }    
    }
}
