/*
 * Response of the revision lookups: a project with its opportunities, plus a service response code
 * and inner detail describing how the request fared.
 */
using Belridor.Gulliver.Infrastructure;
using System.Collections.Generic;

namespace Belridor.Gulliver.TelsaTra
{
    /// <summary>
    /// Revisions Search Result.
    /// </summary>
    public class RevisionsSearchResult
    {
        public string ProjectId { get; set; }

        public string ProjectName { get; set; }

        public List<OpportunityInfo> Opportunities { get; set; }

        public ServiceResponseCode ResponseCode { get; set; }

        public ResponseDetailDto InnerResponse { get; set; }
    }
}
