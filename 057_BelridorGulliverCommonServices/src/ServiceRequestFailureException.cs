/*
 * Exception carrying a ServiceRequestFailureType so callers can branch on the kind of failure. The
 * two-argument constructor passes a null inner exception.
 */
namespace Belridor.Gulliver.CommonServices
{
    using System;

    public class ServiceRequestFailureException : Exception
    {
        public ServiceRequestFailureType FailureType { get; private set; }

        public ServiceRequestFailureException(string message, ServiceRequestFailureType failureType)
            : this(message, failureType, null) { }

        public ServiceRequestFailureException(string message, ServiceRequestFailureType failureType, Exception innerException)
            : base(message, innerException)
        {
            this.FailureType = failureType;
        }
    }
}
