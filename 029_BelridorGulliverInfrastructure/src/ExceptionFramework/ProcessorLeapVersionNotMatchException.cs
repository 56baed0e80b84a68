/*
 * Declared nowhere in the first commit; written from its callers: 047's CCA device activation manager
 * throws it with a localized message when a processor of the link is below the LEAP version that
 * addressing needs; the activation screens catch it by type.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.ExceptionFramework
{
    public class ProcessorLeapVersionNotMatchException : Exception
    {
        public ProcessorLeapVersionNotMatchException(string message)
            : base(message)
        {
        }
    }
}
