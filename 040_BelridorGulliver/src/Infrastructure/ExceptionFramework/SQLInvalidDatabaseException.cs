/*
 * Database exception that adds an SQL error code to a NonBelridorException built from a key, inner
 * exception, severity and tokens; the layer stays Unknown. Message appends the code to the
 * localized text.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.ExceptionFramework
{
    /// <summary>
    /// A Belridor Exception that is used to indicate that some database exception 
    /// occurred while trying to insert / update / delete.
    /// </summary>
    public class SQLInvalidDatabaseException : NonBelridorException
    {
        /// <summary>
        /// Constructor for SQLInvalidDatabaseException.
        /// </summary>
        /// <param name="sqlErrorCode"></param>
        /// <param name="stringKey"></param>
        /// <param name="innerException"></param>
        /// <param name="severity"></param>
        /// <param name="tokenReplacementValues"></param>
        public SQLInvalidDatabaseException(int sqlErrorCode, I18NStringKey stringKey, Exception innerException, ExceptionSeverity severity,params object[] tokenReplacementValues) 
        : base(stringKey, innerException, severity, tokenReplacementValues)
        {
            // Kept apart from the base ErrorCode, which stays null, so the base Message adds no
            // code of its own.
            this.SQLErrorCode = sqlErrorCode;
        }
        /// <summary> 
        /// The SQL error code of the exception.
        /// </summary>
        public int SQLErrorCode { get; private set; }

        /// <summary>
        /// The SQL error code is appended to the message.
        /// </summary>
        public override string Message
        {
            get
            {
                // With code 42 the base text is followed by " -- SQLException Occurred - Error
                // Code :: 42".
                return base.Message + " -- SQLException Occurred - Error Code :: " + SQLErrorCode.ToString();
            }
        }
    }
}
