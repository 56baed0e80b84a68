/*
 * Wraps update failures, which GetPackageInfo throws and progress events carry; the protected
 * constructor supports serialization under the Serializable attribute.
 */
using System;
using System.Runtime.Serialization;

namespace Belridor.Gulliver.AppAutoUpdater
{
    [Serializable]
    public class AppUpdateException : Exception
    {
        public AppUpdateException(string message) : base(message)
        {

        }

        public AppUpdateException(string message, Exception innerException) : base(message, innerException)
        {

        }

        protected AppUpdateException(SerializationInfo info, StreamingContext context) : base(info, context)
        {

        }
    }
}
