/*
 * Exception carrying a plain message and a severity chosen by the caller; with no string key,
 * Message returns that text unchanged and the layer stays Unknown.
 */
using System;
using System.Runtime.Serialization;

namespace Belridor.Gulliver.Infrastructure.ExceptionFramework
{
    [Serializable()]
    public class BelridorSQLiteException : BelridorException
    {
        /// <summary>
        /// Goes through BelridorException's message-and-severity constructor, which resets the
        /// logged flag first.
        /// </summary>
        public BelridorSQLiteException(string message, ExceptionSeverity exceptionSeverity) : base(message, exceptionSeverity) { }

        #region Constructors
        ///<summary>
        /// A constructor to intitialize members from the serialization deserialization.
        ///</summary>
        ///<param name="info"></param>
        ///<param name="context"></param>
        [Obsolete]
        protected BelridorSQLiteException(SerializationInfo info, StreamingContext context) : base(info, context)
        {

        }
        #endregion
    }
}
