using System;
using System.Runtime.Serialization;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.FirmwareUpdate
{
    /// <summary>
    /// Represents an error that occurs while updating the firmware of devices
    /// </summary>
    [Serializable]
    class FirmwareUpdateException : BelridorException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FirmwareUpdateException"/> class 
        /// with the specified I18NStringKey
        /// </summary>
        /// <param name="stringKey">I18NStringKey of the exception status update message</param>
        public FirmwareUpdateException(I18NStringKey stringKey)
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
        public FirmwareUpdateException(SerializationInfo info, StreamingContext context)
            :base(info, context)
        { }    
    }
}
