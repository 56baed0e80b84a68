/*
 * Collects package quote entries for an area by running the shared package processor, which
 * appends to the list through a quote adder bound to it. Afterwards it drops entries whose model
 * number is among the excluded materials. Filtering works only on what the processor produced, so
 * with no filters every produced entry is returned.
 */
namespace Belridor.Gulliver.QuantumResi.PlaceDataServices;

using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Container;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Managers;
using Belridor.Gulliver.Infrastructure.Container;
using Belridor.Gulliver.TelsaTra;

/// <summary>
/// Builds <see cref="NonPhysicalProductDto"/>s for Area Packages.
/// </summary>
public class BelridorCloudPackageDataService : INonPhysicalProductDataService
{
    /// <summary>
    /// Creates a collection of <see cref="NonPhysicalProductDto"/> from an Area's packages.
    /// </summary>
    /// <param name="area">The Area.</param>
    /// <param name="filterDtos">Optional. The list of products or standards to be excluded from package quote.</param>
    /// <returns>The created collection of <see cref="NonPhysicalProductDto"/>.</returns>
    public IEnumerable<NonPhysicalProductDto> CreateNonPhysicalProductDtos(Area area, DesignOptionQuoteFilters? filterDtos = null)
    {
        var nonPhysicalProductDtos = new List<NonPhysicalProductDto>();
        // Only materials whose IsIncluded is explicitly false are excluded, and an unset value
        // keeps the material. With no filters or no material filters this is null, and nothing is
        // removed. The query is deferred and runs when it is tested below.
        var excludedModelNumbers = filterDtos?.MaterialFilters?.SelectMany(category => category.Children).Where(material => material.IsIncluded.HasValue && !material.IsIncluded.Value).Select(material => material.Name);

        UnifiedBomQuoteLogicContainer container = BaseSingletonContainer<UnifiedBomQuoteLogicContainer>.Instance;
        var packageCalculator = container.GetPackageCalculator();
        var packageProcessorManager = container.GetDomainObjectProcessorManager<PackageProcessorManager>(packageCalculator);
        // The adder holds the list, so the processing call fills nonPhysicalProductDtos in place.
        var itemAdder = container.GetNonPhysicalQuoteAdder(nonPhysicalProductDtos);

        packageProcessorManager.ProcessDomainObject(area, itemAdder);

        if (excludedModelNumbers is not null && excludedModelNumbers.Any())
        {
            // The filtered result replaces the list with a new one.
            nonPhysicalProductDtos = nonPhysicalProductDtos.Where(dto => !excludedModelNumbers.Contains(dto.ProductDescription.ModelNumber)).ToList();
        }

        return nonPhysicalProductDtos;
    }
}
