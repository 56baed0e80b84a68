/*
 * Bundles the area and material filter trees with the grouping choice for a quote report. GroupBy
 * can be set only through the constructor.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.TelsaTra
{
    public class DesignOptionQuoteFilters
    {
        /// <summary>
        /// Top-level filter nodes. Each one may carry its own child nodes.
        /// </summary>
        public IEnumerable<DesignOptionQuoteFilterDto> AreaFilters { get; set; }
        public IEnumerable<DesignOptionQuoteFilterDto> MaterialFilters { get; set; }
        public ReportGroupBy GroupBy { get; private set; }

        public DesignOptionQuoteFilters(IEnumerable<DesignOptionQuoteFilterDto> areaFilters,
                                        IEnumerable<DesignOptionQuoteFilterDto> materialFilters,
                                        ReportGroupBy groupBy)
        {
            AreaFilters = areaFilters;
            MaterialFilters = materialFilters;
            GroupBy = groupBy;
        }
    }
}
