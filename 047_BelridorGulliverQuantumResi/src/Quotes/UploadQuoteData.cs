/*
 * Two value types carry a quote request into a quote sender and carry the priced quote back out.
 * The cloud sender copies the label, description and currency onto the design option before
 * upload. Its result echoes the label and description alongside the returned quote number, link
 * and line-item errors.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.TelsaTra;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;

namespace Belridor.Gulliver.QuantumResi.Quotes
{
    [BelridorLogging]
    public struct UploadQuoteDataParameters
    {
        public string ProjectId { get; set; }

        public string QuoteLabel { get; set; }

        public RevisionType RevisionType { get; set; }

        public int ParentRevisionId { get; set; }

        public int RevisionId { get; set; }

        public List<int> ChangeOrderRevisionIds { get; set; }

        public string DesignOptionDescription { get; set; }

        public DesignOptionQuoteFilters FilterDtos { get; set; }

        public string OpportunityId { get; set; }

        public OqtQuoteOpportunityData OqtQuoteData { get; set; }

        public OqtQuoteProjectData OqtProjectData { get; set; }

        public int LineItems { get; set; }

        /// <summary>
        /// A blank or whitespace currency is sent to the service as null, not as an empty code.
        /// </summary>
        public string QuoteCurrency { get; set; }

        private static ILogger<UploadQuoteDataParameters> Log => BelridorLogging<UploadQuoteDataParameters>.Log;
    }


    [BelridorLogging]
    public struct UploadQuoteResult
    {
        public string QuoteUrl { get; set; }

        public List<ErrorResponse> ErrorDetails { get; set; }

        public string QuoteNumber { get; set; }

        public string QuoteLabel { get; set; }

        public string QuoteDescription { get; set; }
        private static ILogger<UploadQuoteResult> Log => BelridorLogging<UploadQuoteResult>.Log;
    }
}
