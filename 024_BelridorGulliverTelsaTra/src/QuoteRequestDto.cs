/*
 * Quote request for one design option. It carries the project and quote names and ids, the
 * opportunity, the system category, the city, state and country, the revision type, the revision
 * id and any change order revision ids. It has no JSON attributes, so the keys follow the C#
 * names.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.TelsaTra
{
    [Serializable]
    public class QuoteRequestDto
    {
        public string ProjectId { get; set; }
        public string ProjectName { get; set; }
        public string QuoteNumber { get; set; }
        public string QuoteName { get; set; }
        public string OpportunityId { get; set; }
        public Guid DesignOptionId { get; set; }
        public string SystemCategory { get; set; }
        public RevisionType RevisionType { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public int RevisionId { get; set; }
        public List<int> ChangeOrderRevisionIds { get; set; }
    }
}
