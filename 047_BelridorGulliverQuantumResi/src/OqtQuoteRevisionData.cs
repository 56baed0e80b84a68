/*
 * Data record for one quote revision: the opportunity it belongs to, its ids, creation time,
 * status, revision type and the design option it refers to. It has no behavior.
 */
using System;
using Belridor.Gulliver.TelsaTra;

namespace Belridor.Gulliver.QuantumResi
{
    public class OqtQuoteRevisionData
    {
        public string OpportunityId { get; set; }

        public string RevisionId { get; set; }

        public DateTime CreatedOn { get; set; }

        public int RevisionRID { get; set; }

        public OrderStatus Status { get; set; }

        public RevisionType RevisionType { get; set; }

        public string RevisionName { get; set; }

        public Guid DesignOptionId { get; set; }

        public string DesignOptionName { get; set; }

        public string DesignOptionDescription { get; set; }
    }
}
