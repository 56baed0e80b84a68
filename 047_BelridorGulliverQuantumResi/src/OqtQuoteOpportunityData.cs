/*
 * Describes one quote opportunity and its revisions, and answers whether any revision is a blanket
 * order or a change order.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.TelsaTra;

namespace Belridor.Gulliver.QuantumResi
{
    public class OqtQuoteOpportunityData
    {
        public string QuoteId { get; set; }

        public string OpportunityId { get; set; }

        public string OpportunityName { get; set; }

        public IList<OqtQuoteRevisionData> Revisions { get; set; }

        public bool HasBlanketRevision
        {
            get
            {
                // False when Revisions is null or empty; true as soon as one revision has the
                // matching type. The same rule applies to HasChangeOrderRevision.
                return this.Revisions != null && this.Revisions.Any(revision => revision.RevisionType == RevisionType.BL);
            }
        }

        public bool HasChangeOrderRevision
        {
            get
            {
                return this.Revisions != null && this.Revisions.Any(revision => revision.RevisionType == RevisionType.C);
            }
        }
    }
}
