/*
 * Holds one opportunity from a revisions search: its quote id, name, and the revisions listed
 * under it.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.TelsaTra
{
    public class OpportunityInfo : DtoBase
    {
        public string QuoteId { get; set; }

        public string OpportunityId { get; set; }

        public string OpportunityName { get; set; }

        public IList<RevisionInfo> Revisions { get; set; }
    }
}
