/*
 * Serializable BelridorException subtype whose message comes from an I18N string key. The
 * constructor taking info and context rebuilds the exception during deserialization.
 */
using System;
using System.Runtime.Serialization;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.Infrastructure.ClientServerFramework
{
    [Serializable]
    public class ClientNotSubscribedException : BelridorException
    {
        public ClientNotSubscribedException(I18NStringKey stringKey): base(stringKey)
        {            
        }

        #region Remoting and Serialization
            [Obsolete]
            public ClientNotSubscribedException(SerializationInfo info, StreamingContext context) : base(info,context)
            {
            }  
        #endregion
    }
}
