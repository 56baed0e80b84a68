/*
 * Exception for a connection that yields no data; the message-only constructor also wraps the
 * message in a plain inner Exception.
 */
using System;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.UsbCommunicationFramework;

public class NoDataFoundOnConnection : BelridorException
{
    internal NoDataFoundOnConnection(string message, Exception innerException) : base(message, innerException)
    {
    }

    internal NoDataFoundOnConnection(string message) : this(message, new Exception(message))
    {
    }
}
