/*
 * Subtype of BelridorTransferException built from a plain message only; its ExceptionList starts
 * empty through the base constructor.
 */
using System;
using System.Runtime.Serialization;

namespace Belridor.Gulliver.Infrastructure.ExceptionFramework
{
    [Serializable]
    public class BelridorTransferIncompatibleDatabaseException : BelridorTransferException
    {
        public BelridorTransferIncompatibleDatabaseException(string message) : base(message){}

        [Obsolete]
        protected BelridorTransferIncompatibleDatabaseException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }  
}
