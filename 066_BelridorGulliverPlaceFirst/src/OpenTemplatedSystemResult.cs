/*
 * Carries the outcome of opening a templated system: a status code, an optional failure type and
 * error text, the update result, and the path of the system file.
 */
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.PlaceFirst.MessagePayload;

namespace Belridor.Gulliver.PlaceFirst
{
    /// <summary>
    /// Class Defining Open-TemplatedSystem Results.
    /// </summary>
    public class OpenTemplatedSystemResult
    {
        /// <summary>
        /// Gets or sets the StatusCode.
        /// </summary>
        public StatusCode StatusCode
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the ServiceRequestFailureType.
        /// </summary>
        public ServiceRequestFailureType? ServiceRequestFailureType
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the TemplatedSystemUpdateResult.
        /// </summary>
        public TemplatedSystemUpdateResult? UpdateResult
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the ErrorDetails.
        /// </summary>
        public string? ErrorDetails
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the SystemFilePath.
        /// </summary>
        public string? SystemFilePath
        {
            get;
            set;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="OpenTemplatedSystemResult" /> class.
        /// </summary>
        public OpenTemplatedSystemResult()
        {
            // Starts as Error, so a result returned before any step sets StatusCode reports
            // failure. The optional fields stay null until they are filled.
            StatusCode = StatusCode.Error;
        }
    }
}
