/*
 * Wraps an exception that is not a BelridorException, so the processor can treat every exception as
 * a BelridorException.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.ExceptionFramework
{
    public class NonBelridorException : BelridorException
    {
        public NonBelridorException(string message, Exception innerException)
            : base (message, innerException)
        {}

    }
}
