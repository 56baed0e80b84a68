/*
 * Exception type for the runtime server that forwards each constructor unchanged to
 * BelridorException, taking an I18N key, a key with format tokens, a plain message, or
 * serialization data. A call with only a key binds to the single-argument constructor rather than
 * the params form with an empty array, because C# prefers the non-expanded overload.
 */
using System;
using System.Runtime.Serialization;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.RuntimeServer
{
    /// <summary>
    /// The class declares no fields, so serialization carries only the state kept by the base
    /// class.
    /// </summary>
    [Serializable()]
    class RuntimeServerException : BelridorException
    {
        /// <summary>
        /// General constructor that helps to pass the key to the Resource manager of I18N component to retrive localized string.
        /// </summary>
        /// <param name="stringKey">A key identifing the localized string.
        /// </param>

        public RuntimeServerException( I18NStringKey stringKey ) : base( stringKey ) { }
        /// <summary>
        /// General constructor that helps to pass the key to the Resource manager of I18N component to retrive localized string.
        /// </summary>
        /// <param name="stringKey">A key identifing the localized string.
        /// </param> 
        /// <param name="replacementTokens">specified replacement text for format items. </param>

        public RuntimeServerException( I18NStringKey stringKey, params object[] replacementTokens ) : base( stringKey, replacementTokens ) { }

        /// <summary>
        /// Init with a message.
        /// </summary>
        /// <param name="exception">A message to give some info of 
        /// the exception.
        /// </param> 
        public RuntimeServerException( string exception ) : base( exception ) { }

        /// <summary>
        /// Constructor needed for serialization 
        /// when exception propagates from a remoting server to the client. 
        /// </summary>
        [Obsolete]
        public RuntimeServerException( SerializationInfo info, StreamingContext context ) : base( info, context ) { }
    }
}
