/*
 * Exception thrown when connecting to a device fails; the message-only constructor also wraps the
 * message in a plain inner Exception.
 */
using System;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.UsbCommunicationFramework;

public class UsbConnectionDeniedException : BelridorException
{
    internal UsbConnectionDeniedException(string message, Exception innerException) : base(message, innerException)
    {
    }

    internal UsbConnectionDeniedException(string message) : this(message, new Exception(message))
    {
    }
}
