/*
 * An exception fixed to the BackEnd layer and ApplicationFatal severity, a severity that
 * IsExitApplication reports as exiting. The serialization constructor only forwards to the base.
 */
using System;
using System.Runtime.Serialization;

namespace Belridor.Gulliver.Infrastructure.ExceptionFramework
{
    /// <summary>
    /// Exception class for cache exceptions.
    /// </summary>
    [Serializable]
    public class DuplicateKeyInCacheException : BelridorException
    {
        public DuplicateKeyInCacheException(string message)
            : base(message, ApplicationLayer.BackEnd, ExceptionSeverity.ApplicationFatal)
        {
        }

        [Obsolete("This constructor is obsolete and was only required for runtimes prior to .NET 10. Retained for backwards compatibility.")]
        protected DuplicateKeyInCacheException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
