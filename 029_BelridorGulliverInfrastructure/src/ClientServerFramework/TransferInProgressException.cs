/*
 * Serializable BelridorException subtype that takes its message from an I18N string key. The
 * constructor taking info and context restores the exception from serialized data.
 */
using System;
using System.Runtime.Serialization;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.Infrastructure.ClientServerFramework
{
    [Serializable]
    public class TransferInProgressException : BelridorException
    {        
        public TransferInProgressException(I18NStringKey stringKey): base(stringKey)
        {            
        }

        #region Remoting and Serialization
            [Obsolete]
            public TransferInProgressException(SerializationInfo info, StreamingContext context) : base(info,context)
            {
            }  
        #endregion
    }
}
