/*
 * Request to compare a source design option against a target quote revision for one opportunity.
 */
using System;

namespace Belridor.Gulliver.TelsaTra
{
    [Serializable]
    public class DifferenceRequestDto
    {
        public string OpportunityId { get; set; }
        public TargetQuoteRevisionDto TargetQuoteRevision { get; set; }
        public DesignOptionDto SourceDesignOption { get; set; }
    }
}
