using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Runtime.Serialization;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Network
{
    /// <summary>
    /// Creates an instance of the network exception.    
    /// </summary>
    [Serializable]
    public class NetworkException : BelridorException
    {
        /// <summary>
        /// Initializes a new instance of the NetworkException class
        /// using the specified string key.
        /// </summary>
        /// <param name="stringKey">The I18N string key</param>        
        public NetworkException(I18NStringKey stringKey) : base(stringKey)
        {
        }

        /// <summary>
        /// Initializes a new instance of the NetworkException class
        /// using the specified string key and exception.
        /// </summary>
        /// <param name="stringKey">The I18N string key.</param>        
        /// <param name="innerException">The exception that is being wrapped 
        ///               by this instance.</param>       
        public NetworkException(I18NStringKey stringKey, Exception innerException) : 
            base(stringKey, innerException)
        {
        }


        /// <summary>
        /// Initializes a new instance of the NetworkException class
        /// using the specified serialization info and streaming context
        /// </summary>
        /// <param name="info">The serialization info that stores the 
        ///               seriialized data</param>
        /// <param name="context">The streaming context that holds contextual
        ///                   information</param>
        [Obsolete]
        protected NetworkException(SerializationInfo info, 
                StreamingContext context) :
                base(info, context)
        {
        }
    }
}
