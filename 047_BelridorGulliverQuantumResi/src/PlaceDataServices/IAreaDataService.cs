/*
 * The design-area tree of a design option, made from the project's areas (AreaDataService), and
 * the cloud ids recorded back on the areas.
 */
namespace Belridor.Gulliver.QuantumResi.PlaceDataServices
{
    using System.Collections.Generic;

    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.TelsaTra;

    /// <summary>
    /// Makes the design areas of a design option.
    /// </summary>
    public interface IAreaDataService
    {
        List<DesignAreaDto> CreateAreaDtos(Area area, DesignOptionQuoteFilters filterDtos);

        void UpdateDomainObjectAndDtoMapping(DesignAreaDto designAreaDto);
    }
}
