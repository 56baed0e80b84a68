using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.Services.myProjects
{
    /// <summary>
    /// Data Dto.
    /// </summary>
    public class DataDto
    {
        /// <summary>
        /// Id/TraceId of the request.
        /// </summary>
        public string RequestId { get; set; }

        /// <summary>
        /// Id to identify Project.
        /// </summary>
        public string ProjectDisplayId { get; set; }

        /// <summary>
        /// Status of the processing request
        /// </summary>
        public string Stage { get; set; }

        /// <summary>
        /// Status of request submission.
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// Error messages of the request.
        /// </summary>
        public List<string> ErrorMessage { get; set; }

        /// <summary>
        /// Line items that failed.
        /// </summary>
        public List<string> FailedLineItems { get; set; }

        /// <summary>
        /// Callback link.
        /// </summary>
        public LinkDto CallbackHref { get; set; }
    }
}
