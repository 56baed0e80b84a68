using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Runtime.Serialization;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Network
{
    /// <summary>
    /// Creates an instance of the disconnection exception.    
    /// </summary>
    [Serializable]
    public class DisconnectionException : BelridorException
    {
        /// <summary>
        /// Initializes a new instance of the DisconnectionException class
        /// using the specified string key.
        /// </summary>
        /// <param name="stringKey">The I18N string key</param>        
        public DisconnectionException(I18NStringKey stringKey) : base(stringKey)
        {
        }

        /// <summary>
        /// Initializes a new instance of the DisconnectionException class
        /// using the specified serialization info and streaming context
        /// </summary>
        /// <param name="info">The serialization info that stores the 
        ///               seriialized data</param>
        /// <param name="context">The streaming context that holds contextual
        ///                   information</param>
        [Obsolete]
        protected DisconnectionException(SerializationInfo info,
                StreamingContext context) :
                base(info, context)
        {
        }
    }
}
