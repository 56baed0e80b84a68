/*
 * The physical-product instances of one kind of an area's objects
 * (BelridorCloudSyncableToPhysicalProductInstanceDtoConverter); the area service joins those of
 * every converter the list gives for the area.
 */
namespace Belridor.Gulliver.QuantumResi.PlaceDataServices
{
    using System.Collections.Generic;

    using Belridor.Gulliver.TelsaTra;

    /// <summary>
    /// The physical-product instances of one kind of an area's objects.
    /// </summary>
    public interface IBelridorCloudSyncableToPhysicalProductInstanceDtoConverter
    {
        IEnumerable<PhysicalProductInstanceDto> GetPhysicalProductInstanceDtos(IEnumerable<DesignOptionQuoteFilterDto> filterDtos = null);
    }
}
