/*
 * Decides whether a sensor goes into the cloud export. It must be non-null, non-virtual and
 * supported by the optional model filter, and it must not be built into the wall-station device
 * that holds it.
 */
namespace Belridor.Gulliver.Quote.Common
{
    using DomainObjects;
    using InfoObjects.ModelInfo;
    using System.Linq;
    public class BelridorCloudSensorDataFilter : IBelridorCloudDataFilter<SensorBase>
    {
        protected IModelFilter modelFilter;

        public bool IsIncluded(SensorBase sensor)
        {
            var shouldInclude = false;
            if (sensor != null && !sensor.ModelInfo.IsModelVirtual)
            {
                if (modelFilter == null || modelFilter.IsModelSupported(sensor.ModelInfo, sensor))
                {
                    // A parent that is not a ControlStationDevice gives null here and passes this
                    // check.
                    var controlStationDevice = sensor.BelridorParent as ControlStationDevice;
                    if (controlStationDevice == null || !controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsSensorPartOfControlStationDevice())
                    {
                        // When the model has optional models and the lens masking kit or recessed
                        // bracket is chosen, the sensor is included at once and skips the
                        // supply-air check below.
                        if (sensor.ModelInfo.AvailableOptionalModelInfoList != null && sensor.ModelInfo.AvailableOptionalModelInfoList.Any())
                        {
                            if (sensor.UseLensMaskingKit || sensor.UseRecessedMountingBracket)
                            {
                                shouldInclude = true;
                                return shouldInclude;
                            }
                        }

                        // Every other sensor is kept unless it is a supply-air temperature sensor.
                        if (!sensor.IsSupplyAirTemperatureSensor)
                        {
                            shouldInclude = true;
                        }
                    }
                }
            }

            return shouldInclude;
        }
    }
}
