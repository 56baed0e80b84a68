/*
 * Thrown by the zip operations in place of the original error, which is kept as the inner
 * exception.
 */
using System;

namespace Belridor.Gulliver.Infrastructure
{
    public class ZipException : ApplicationException
    {
        public ZipException() : base() { }
        public ZipException(string message) : base(message) { }
        public ZipException(string message, Exception innerException) : base(message, innerException) { }
    }
}
