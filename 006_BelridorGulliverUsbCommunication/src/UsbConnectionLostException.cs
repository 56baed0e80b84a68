/*
 * Exception for losing an established device connection; the message-only constructor also wraps
 * the message in a plain inner Exception.
 */
using System;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.UsbCommunicationFramework;

public class UsbConnectionLostException : BelridorException
{
    internal UsbConnectionLostException(string message, Exception innerException) : base(message, innerException)
    {
    }

    internal UsbConnectionLostException(string message) : this(message, new Exception(message))
    {
    }
}
