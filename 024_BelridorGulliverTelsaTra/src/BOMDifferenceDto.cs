/*
 * One line of a bill-of-materials comparison: a model number and its type, the area it belongs to,
 * the source, target and released quantities, and the line item name.
 */
using Newtonsoft.Json;
using System;

namespace Belridor.Gulliver.TelsaTra
{
    public class AreaReferenceDto
    {
        public string AreaName { get; set; }
        public Guid AreaId { get; set; }
    }

    public class BOMDifferenceDto
    {
        public string ModelNumber { get; set; }

        public ModelNumberType ModelNumberType { get; set; }

        public AreaReferenceDto AreaReference { get; set; }

        public int SourceQuantity { get; set; }

        public int TargetQuantity { get; set; }

        public int ReleasedQuantity { get; set; }

        public string LineItemName { get; set; }
    }
}
