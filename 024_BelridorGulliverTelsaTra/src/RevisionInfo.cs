/*
 * Holds one quote revision returned in a search, with its creator, status and type, plus both the
 * design option's id and the design option object itself.
 */
using System;

namespace Belridor.Gulliver.TelsaTra
{
    public class RevisionInfo : DtoBase
    {
        public string RevisionId { get; set; }

        public string RevisionName { get; set; }

        public string CreatedBy { get; set; }

        public DateTime? CreatedOn { get; set; }

        public int RevisionRID { get; set; }

        public OrderStatus OrderStatus { get; set; }

        public RevisionType RevisionType { get; set; }

        public Guid DesignOptionId { get; set; }

        public DesignOptionDto DesignOption { get; set; }
    }
}
