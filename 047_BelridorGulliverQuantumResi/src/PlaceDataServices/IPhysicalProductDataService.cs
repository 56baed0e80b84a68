/*
 * Turns one cloud-syncable domain object (a switch leg, station, enclosure, lamp, tape reel, line
 * item...) into the physical-product instances of a design option, and records the cloud ids the
 * design cloud gives back (PhysicalProductDataServiceBase).
 */
namespace Belridor.Gulliver.QuantumResi.PlaceDataServices
{
    using System.Collections.Generic;

    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.TelsaTra;

    /// <summary>
    /// Makes the physical-product instances of one kind of domain object.
    /// </summary>
    public interface IPhysicalProductDataService
    {
        IEnumerable<PhysicalProductInstanceDto> CreatePhysicalProductInstanceDto(IBelridorCloudSyncable belridorCloudSyncable, IEnumerable<DesignOptionQuoteFilterDto> filterDtos = null);

        void UpdateDomainObjectAndDtoMapping(PhysicalProductInstanceDto physicalProductInstanceDto);
    }
}
