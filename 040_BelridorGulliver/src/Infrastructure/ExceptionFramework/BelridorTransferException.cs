/*
 * Exception that carries a plain message together with a list of further exceptions.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Belridor.Gulliver.Infrastructure.ExceptionFramework
{
    [Serializable]
    public class BelridorTransferException : BelridorException
    {
        public BelridorTransferException(string message) : base(message)
        {
            // Starts with an empty list so callers can add to it without a null check.
            ExceptionList = new List<Exception>();
        }
        public BelridorTransferException(string message,List<Exception> exceptionList) : base(message)
        {
            // Keeps the caller's list itself, which may be null.
            ExceptionList = exceptionList;
        }
        /// <summary>
        /// ExceptionList is not serialized, so it is null after deserialization.
        /// </summary>
        [Obsolete]
        protected BelridorTransferException(SerializationInfo info, StreamingContext context) : base(info, context)
        {

        }

        public List<Exception> ExceptionList { get; set; }
    }
}
