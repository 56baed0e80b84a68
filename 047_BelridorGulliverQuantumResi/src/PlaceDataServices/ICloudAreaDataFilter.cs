/*
 * Whether an area passes the area filters of a quote (CloudQTTAreaDataFilter).
 */
namespace Belridor.Gulliver.QuantumResi.PlaceDataServices
{
    using System.Collections.Generic;

    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.TelsaTra;

    /// <summary>
    /// Whether an area is in a quote.
    /// </summary>
    public interface ICloudAreaDataFilter
    {
        bool IsIncluded(Area area, IEnumerable<DesignOptionQuoteFilterDto> filterDtos);
    }
}
