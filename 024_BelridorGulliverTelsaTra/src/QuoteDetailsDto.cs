/*
 * Quote details returned by the service: project, quote and revision identifiers, plus a nested
 * service response. That response holds a response type string and a list of per-operation
 * results, each with its own type string and message. No property has JSON attributes, so the keys
 * follow the C# names.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Belridor.Gulliver.TelsaTra
{
    public class QuoteDetailsDto
    {
        public string ProjectId { get; set; }
        public string QuoteNumber { get; set; }
        public string RevisionNumber { get; set; }
        public string RevisionRID { get; set; }
        public string RevisionDisplayName { get; set; }

        public ServiceResponseTypeDto InnerResponse { get; set; }
    }

    public class ServiceResponseTypeDto
    {
        public string MyBelridorServiceResponseType { get; set; }

        public List<OperationResponseDto> OperationResponse { get; set; }
    }

    public class OperationResponseDto
    {
        public string ServiceOperationResponseType { get; set; }

        public string Message { get; set; }
    }
}
