/*
 * Declared nowhere in the first commit; written from its callers: 047's CCA device activation manager
 * throws it with a localized message when the link status read from the processor is not usable; the
 * activation screens show its Message.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.ExceptionFramework
{
    public class UninitializedLinkStatusResponseException : Exception
    {
        public UninitializedLinkStatusResponseException(string message)
            : base(message)
        {
        }
    }
}
