/*
 * An exception carrying the fixed message that an HTTP listener was already disposed.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.ExceptionFramework
{
    public class HttpListenerDisposedException : Exception
    {
        public HttpListenerDisposedException() : base("Http Listener Already Disposed") { }
    }
}
