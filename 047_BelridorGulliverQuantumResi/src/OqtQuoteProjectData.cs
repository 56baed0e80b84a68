/*
 * Holds a quote project's id and name together with the opportunities that belong to it.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.QuantumResi
{
    public class OqtQuoteProjectData
    {
        /// <summary>
        /// Chains to the private constructor so that Opportunities starts as an empty list rather
        /// than null.
        /// </summary>
        public OqtQuoteProjectData(string quoteProjectId, string quoteProjectName)
            : this()
        {
            this.QuoteProjectId = quoteProjectId;
            this.QuoteProjectName = quoteProjectName;
        }

        private OqtQuoteProjectData()
        {
            Opportunities = new List<OqtQuoteOpportunityData>();
        }

        public string QuoteProjectId { get; set; }

        public string QuoteProjectName { get; set; }

        public IList<OqtQuoteOpportunityData> Opportunities { get; set; }
    }
}
