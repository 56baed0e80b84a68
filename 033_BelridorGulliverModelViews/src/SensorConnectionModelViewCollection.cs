/*
 * Turns each sensor connection of a device into a model view of the matching concrete type, for a
 * collection owned by a device model view. The base collection calls InstantiateModelView for each
 * item. This class picks the model view type by testing the item's runtime type in a fixed order,
 * then asks GetModelView for an instance of that type.
 */
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews;

public class SensorConnectionModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<SensorConnection, SensorConnectionModelViewBase>
{
    public SensorConnectionModelViewCollection(BelridorObservableReadOnlyCollection<SensorConnection> sensorConnectionCollection, DeviceModelViewBase deviceModelView) 
        : base(sensorConnectionCollection, deviceModelView)
    {
    }

    /// <summary>
    /// The first matching test wins. If any listed connection type derives from one tested earlier,
    /// it never reaches its own branch, so keep a more derived type above its base. An item that
    /// matches none of the types, and a null item, yield null.
    /// </summary>
    protected override SensorConnectionModelViewBase InstantiateModelView(SensorConnection domainObject)
    {
        SensorConnectionModelViewBase result = null;

        if (domainObject is PicoSensorConnection)
        {
            result = GetModelView<PicoSensorConnectionModelView>(domainObject);
        }
        else if(domainObject is RFDaylightingSensorConnection)
        {
            result = GetModelView<RFDaylightingSensorConnectionModelView>(domainObject);
        }
        else if(domainObject is RFOccupancyVacancySensorConnection)
        {
            result = GetModelView<RFOccupancyVacancySensorConnectionModelView>(domainObject);
        }
        else if(domainObject is ContactClosureInputSensorConnection)
        {
            result = GetModelView<ContactClosureInputSensorConnectionModelView>(domainObject);
        }
        else if (domainObject is InfraredSensorConnection)
        {
            result = GetModelView<InfraredSensorConnectionModelView>(domainObject);
        }
        else if(domainObject is DaylightingSensorConnection)
        {
            result = GetModelView<DaylightingSensorConnectionModelView>(domainObject);
        }
        else if (domainObject is RFTemperatureSensorConnection)
        {
            result = GetModelView<RFTemperatureSensorConnectionModelView>(domainObject);
        }
        else if (domainObject is HumiditySensorConnection)
        {
            result = GetModelView<HumiditySensorConnectionModelView>(domainObject);
        }
        else if (domainObject is QSTemperatureSensorConnection)
        {
            result = GetModelView<QSTemperatureSensorConnectionModelView>(domainObject);
        }
        else if (domainObject is OccVacSensorConnection)
        {
            result = GetModelView<OccVacSensorConnectionModelView>(domainObject);
        }

        return result;
    }
}
