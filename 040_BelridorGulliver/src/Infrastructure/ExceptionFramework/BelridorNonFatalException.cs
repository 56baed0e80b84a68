/*
 * Wraps another exception under a new message and reports that exception's stack trace, captured
 * at construction, as its own.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.ExceptionFramework
{
    public class BelridorNonFatalException : Exception
    {
        readonly string stackTrace;
        public BelridorNonFatalException(string message, Exception innerException) : base(message, innerException)
        {
            // A null inner exception gives a null StackTrace.
            stackTrace = innerException == null ? null : innerException.StackTrace;
        }

        public override string StackTrace
        {
            get { return stackTrace; }
        }
    }
}
