/*
 * Builds quote entries for a sensor by handing it to the shared sensor processor, which appends to
 * the returned list through a quote adder bound to that list. The injected filter first decides
 * whether the sensor is included, and an excluded sensor yields an empty list.
 */
namespace Belridor.Gulliver.QuantumResi.PlaceDataServices;

using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Container;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Interfaces;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Managers;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.Quote.Common;

/// <summary>
/// Builds <see cref="PhysicalProductInstanceDto"/>s for Sensors.
/// </summary>
public class BelridorCloudSensorDataService : PhysicalProductDataServiceBase
{
    /// <summary>
    /// Decides for each sensor whether it goes into the quote.
    /// </summary>
    private readonly IBelridorCloudDataFilter<SensorBase> sensorDataFilter;

    /// <summary>
    /// Initializes a new instance of the <see cref="BelridorCloudSensorDataService"/> class.
    /// </summary>
    /// <param name="sensorDataFilter">The filter for sensor data.</param>
    /// <param name="filterHelper">Helper for product instance filtering.</param>
    private BelridorCloudSensorDataService(IBelridorCloudDataFilter<SensorBase> sensorDataFilter, IProductInstanceFilterHelper filterHelper)
        : base(filterHelper)
    {
        this.sensorDataFilter = sensorDataFilter;
    }

    /// <inheritdoc />
    protected override IEnumerable<PhysicalProductInstanceDto> CreatePhysicalProductInstanceDto(IBelridorCloudSyncable belridorCloudSyncable)
    {
        List<PhysicalProductInstanceDto> instanceDtos = new();
        // The soft cast turns anything that is not a SensorBase into null, which reaches the
        // filter call below through the null-forgiving operator.
        var sensor = belridorCloudSyncable as SensorBase;

        var container = UnifiedBomQuoteLogicContainer.Instance;
        var packageCalculator = container.GetPackageCalculator();
        var sensorManager = container.GetDomainObjectProcessorManager<SensorProcessorManager>(packageCalculator);
        var itemAdder = container.GetQuoteAdder(instanceDtos);

        // The processor runs only for included sensors, so for any other sensor the list stays
        // empty.
        if (sensorDataFilter.IsIncluded(sensor!))
        {
            sensorManager.ProcessDomainObject(sensor!, itemAdder);
        }

        return instanceDtos;
    }
}
