/*
 * Takes physical product instance DTOs and design-option quote filter DTOs and returns the
 * instances left after filtering.
 */
using Belridor.Gulliver.TelsaTra;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Interfaces
{
    public interface IProductInstanceFilterHelper
    {
        IEnumerable<PhysicalProductInstanceDto> GetFilteredProductInstanceDtos(IEnumerable<PhysicalProductInstanceDto> physicalProductInstanceDtos, IEnumerable<DesignOptionQuoteFilterDto> filterDtos);
    }
}
