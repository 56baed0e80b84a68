/*
 * Exception for failed service requests. It carries a failure type and, when the third constructor
 * is used, the HTTP status code. The other constructors leave StatusCode at its default value 0,
 * which matches no HTTP status. As a result, the 401 check in QTTServiceManager only fires for
 * exceptions built with a status code.
 */
using System.ServiceModel;

namespace Belridor.Gulliver.Infrastructure
{
    /// <summary>
    /// Service request failure exception
    /// </summary>
    public class ServiceRequestFailureException : ExceptionFramework.BelridorException
    {
        /// <summary>
        /// Gets Failure type
        /// </summary>
        public ServiceRequestFailureType FailureType { get; private set; }

        /// <summary>
        /// Gets the HTTP status code of the failed request
        /// </summary>
        public System.Net.HttpStatusCode StatusCode { get; private set; }

        /// <summary>
        /// Class Constructor
        /// </summary>
        /// <param name="message"></param>
        /// <param name="failureType"></param>
        public ServiceRequestFailureException(string message, ServiceRequestFailureType failureType)
            : this(message, failureType, null)
        {
        }

        /// <summary>
        /// Class Constructor
        /// </summary>
        /// <param name="message"></param>
        /// <param name="failureType"></param>
        /// <param name="innerException">Inner Exception</param>
        public ServiceRequestFailureException(string message, ServiceRequestFailureType failureType, System.Exception innerException)
            : base(message, innerException)
        {
            // Every constructor ends up here, so FailureType is always set; StatusCode is not set
            // here.
            this.FailureType = failureType;
        }

        /// <summary>
        /// Class Constructor
        /// </summary>
        /// <param name="message"></param>
        /// <param name="failureType"></param>
        /// <param name="statusCode">HTTP status code</param>
        public ServiceRequestFailureException(string message, ServiceRequestFailureType failureType, System.Net.HttpStatusCode statusCode)
            : this(message, failureType, (System.Exception)null)
        {
            // The cast picks the inner-exception constructor with no inner exception, so
            // FailureType gets the same value twice.
            this.FailureType = failureType;
            // Only this constructor sets StatusCode; a 401 given here is what makes
            // QTTServiceManager refresh the token and retry.
            this.StatusCode = statusCode;
        }
    }
}
