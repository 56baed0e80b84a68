/*
 * Makes the non-physical products of an area (packages, licences and services) for a design
 * option; PlaceDataServicesContainer hands each out by its class name.
 */
namespace Belridor.Gulliver.QuantumResi.PlaceDataServices
{
    using System.Collections.Generic;

    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.TelsaTra;

    /// <summary>
    /// Makes the non-physical products of an area.
    /// </summary>
    public interface INonPhysicalProductDataService
    {
        IEnumerable<NonPhysicalProductDto> CreateNonPhysicalProductDtos(Area area, DesignOptionQuoteFilters filterDtos = null);
    }
}
