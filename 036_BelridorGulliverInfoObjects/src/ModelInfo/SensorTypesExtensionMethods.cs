/*
 * Extension methods that classify a SensorTypes flags value and map it to other units and lists.
 * Most tests check whether all of a flag's bits are present, so they also answer true for combined
 * values; a few compare exact values and so reject combinations. AsList splits a combined value
 * into its named parts, IsSingle checks for at most one set bit, and GetInputConnectionType turns
 * flags into InputConnection kinds. The methods keep no state and build a new list on each call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public static class SensorTypesExtensionMethods
    {
        public static bool IsWirelessOrRFTemperatureSensor(this SensorTypes sensorType)
        {
            // Extends IsWireless with RFTemperature and RFPartialOnOccSensor; any one of these
            // bits is enough.
            if (IsWireless(sensorType) || (sensorType & SensorTypes.RFTemperature) == SensorTypes.RFTemperature || (sensorType & SensorTypes.RFPartialOnOccSensor) == SensorTypes.RFPartialOnOccSensor)
            {
                return true;
            }
            return false;
        }
        
        public static bool IsWireless(this SensorTypes sensorType)
        {
            // These are bit tests, so a value that combines Pico with wired flags still counts as
            // wireless.
            if ((sensorType & SensorTypes.Pico) == SensorTypes.Pico || (sensorType & SensorTypes.RFDaylight) == SensorTypes.RFDaylight || (sensorType & SensorTypes.RFOccupancy) == SensorTypes.RFOccupancy || (sensorType & SensorTypes.RFShadowSensor) == SensorTypes.RFShadowSensor || (sensorType & SensorTypes.RFVacancy) == SensorTypes.RFVacancy || (sensorType & SensorTypes.RFMullionSensor) == SensorTypes.RFMullionSensor)
            {
                return true;
            }
            return false;
        }
        
        public static bool IsShadowSensor(this SensorTypes sensorType)
        {
            if ((sensorType & SensorTypes.RFShadowSensor) == SensorTypes.RFShadowSensor)
            {
                return true;
            }
            return false;
        }

        public static bool IsMullionSensor(this SensorTypes sensorType)
        {
            if ((sensorType & SensorTypes.RFMullionSensor) == SensorTypes.RFMullionSensor)
            {
                return true;
            }
            return false;
        }
        public static bool IsFlashable(this SensorTypes sensorType)
        {
            // True when any of the Vacancy, Occupancy, LightLevel or Infrared bits is present.
            if (((sensorType & SensorTypes.Vacancy) == SensorTypes.Vacancy || (sensorType & SensorTypes.Occupancy) == SensorTypes.Occupancy) || ((sensorType & SensorTypes.LightLevel) == SensorTypes.LightLevel || (sensorType & SensorTypes.Infrared) == SensorTypes.Infrared))
            {
                return true;
            }
            return false;
        }

        public static bool IsWired(this SensorTypes sensorType)
        {
            // The bit-based counterpart of SensorInfo.IsWiredSensor. A value that mixes wired and
            // RF flags is reported as both wired and wireless.
            if (((sensorType & SensorTypes.Vacancy) == SensorTypes.Vacancy || (sensorType & SensorTypes.Occupancy) == SensorTypes.Occupancy || (sensorType & SensorTypes.LightLevel) == SensorTypes.LightLevel || (sensorType & SensorTypes.ContactClosureInput) == SensorTypes.ContactClosureInput || (sensorType & SensorTypes.Infrared) == SensorTypes.Infrared || (sensorType & SensorTypes.Partition) == SensorTypes.Partition || (sensorType & SensorTypes.MomentarySwitch) == SensorTypes.MomentarySwitch))
            {
                return true;
            }
            return false;
        }

        public static bool IsEmergency(this SensorTypes sensorTypes)
        {
            return (sensorTypes & SensorTypes.EmergencyLightingInterface) == SensorTypes.EmergencyLightingInterface;
        }

        public static bool IsOccVacSensor(this SensorTypes sensorTypes)
        {
            return (sensorTypes.IsOccupancySensor() || sensorTypes.IsVacancySensor());
        }

        public static bool IsCCISensor(this SensorTypes sensorTypes)
            => ((int)sensorTypes & ((int)SensorTypes.ContactClosureInput)) > 0;


        public static bool IsOccupancySensor(this SensorTypes sensorTypes)
        {
            // Enum.HasFlag behaves like the (x & f) == f tests used elsewhere. OccupancyVacancy
            // also counts as occupancy, so IsOccVacSensor is true for it as well.
            return (sensorTypes.HasFlag(SensorTypes.Occupancy) || sensorTypes.HasFlag(SensorTypes.RFOccupancy) || sensorTypes.HasFlag(SensorTypes.OccupancyVacancy));
        }

        public static bool IsVacancySensor(this SensorTypes sensorTypes)
        {
            return (((sensorTypes & SensorTypes.Vacancy) == SensorTypes.Vacancy) || ((sensorTypes & SensorTypes.RFVacancy) == SensorTypes.RFVacancy));
        }

        public static bool IsPhotoSensor(this SensorTypes sensorTypes)
        {
            // Any overlap with the photo mask counts; e.g. RFMullionSensor | Occupancy is a photo
            // sensor because the mask contains RFMullionSensor.
            return ((sensorTypes & GetPhotoSensorTypes()) != 0);
        }

        public static SensorTypes GetPhotoSensorTypes()
        {
            // Four photo flags. IsDayLightSensor uses a different rule and does not treat shadow
            // or mullion sensors as daylight sensors.
            return SensorTypes.LightLevel | SensorTypes.RFDaylight
                 | SensorTypes.RFShadowSensor | SensorTypes.RFMullionSensor;
        }

        public static bool IsPartitionSensor(this SensorTypes sensorTypes)
        {
            return ((sensorTypes & SensorTypes.Partition) == SensorTypes.Partition);
        }

        public static bool IsRFOccVacSensorType(this SensorTypes sensorTypes)
        {
            return ((sensorTypes & SensorTypes.RFOccupancy) == SensorTypes.RFOccupancy || (sensorTypes & SensorTypes.RFVacancy) == SensorTypes.RFVacancy);
        }

        public static bool IsOccVacDaylightAndMomentarySwitchType(this SensorTypes sensorTypes)
        {
            // MomentarySwitch must match exactly, and RFDaylight is tested through
            // IsRFDayLightSensor, which is also exact; RF occupancy and vacancy use bit tests.
            return (sensorTypes.IsRFOccVacSensorType() || sensorTypes.IsRFDayLightSensor()) || (sensorTypes == SensorTypes.MomentarySwitch);

        }

        public static bool IsTemperatureSensor(this SensorTypes sensorTypes)
        {
            return ((sensorTypes & SensorTypes.RFTemperature) == SensorTypes.RFTemperature || (sensorTypes & SensorTypes.QSTemperature) == SensorTypes.QSTemperature);
        }

        public static uint GetFCToTicksUnitsMultiplier(this SensorTypes sensorTypes)
        {
            // Exact matches only: a single RFDaylight, RFShadowSensor or RFMullionSensor gives 1.
            // Every other value, including None and combinations such as RFDaylight | Pico, gives
            // 4.
            uint unitMultiplier = 0;
            switch (sensorTypes)
            {
                case SensorTypes.RFDaylight:
                case SensorTypes.RFShadowSensor:
                case SensorTypes.RFMullionSensor:
                    unitMultiplier = 1;
                    break;
                default:
                    unitMultiplier = 4;
                    break;

            }

            return unitMultiplier;
        }

        public static List<SensorTypes> AsList(this SensorTypes sensorTypes)
        {
            List<SensorTypes> sensorTypesList = new List<SensorTypes>();

            // None gets a one-element list holding None, because the loop below skips None and
            // would otherwise return an empty list.
            if (sensorTypes == SensorTypes.None)
            {
                sensorTypesList.Add(sensorTypes);
                return sensorTypesList;
            }
            // Enum.GetValues yields the named values sorted by unsigned magnitude, and that sets
            // the order of the result.
            var cStructTypeEnumValues = Enum.GetValues(typeof(SensorTypes));

            foreach (SensorTypes currentValue in cStructTypeEnumValues)
            {
                // A named value is kept when all its bits are in the argument, so a named
                // combination is listed alongside its parts; bits that match no name are dropped.
                if (currentValue != SensorTypes.None && ((currentValue & sensorTypes) == currentValue))

                {
                    sensorTypesList.Add(currentValue);
                }
            }
            return sensorTypesList;
        }

        public static bool IsSingle(this SensorTypes sensorTypes)
        {
            // x & (x - 1) clears the lowest set bit, which leaves zero only when there is one bit
            // or none. With 4, 4 & 3 = 0, so true; with 6, 6 & 5 = 4, so false. None (0) also
            // returns true.
            if (((int)sensorTypes & ((int)sensorTypes - 1)) != 0)
            {
                return false;
            }
            return true;
        }

        public static bool IsFCJSensor(this SensorTypes sensorTypes)
        {
            // Exact comparison, so either value combined with any other flag does not match.
            return sensorTypes == SensorTypes.OccDaylightSensor || sensorTypes == SensorTypes.VacDaylightSensor;
        }

        public static ReadOnlyCollection<InputConnection> GetInputConnectionType(this SensorTypes sensorTypes)
        {
            List<InputConnection> inputConnectionTypeList = new List<InputConnection>();

            // The checks run in a fixed order and add at most one entry per connection kind; None
            // yields an empty list.
            if ((sensorTypes & SensorTypes.Occupancy) == SensorTypes.Occupancy || (sensorTypes & SensorTypes.Vacancy) == SensorTypes.Vacancy)
            {
                inputConnectionTypeList.Add(InputConnection.WiredOccupancyVacancy);
            }
            if ((sensorTypes & SensorTypes.ContactClosureInput) == SensorTypes.ContactClosureInput)
            {
                inputConnectionTypeList.Add(InputConnection.CCI);
            }
            if (sensorTypes.IsRFOccVacSensorType())
            {
                inputConnectionTypeList.Add(InputConnection.RFOccupancyVacancy);
            }
            if ((sensorTypes & SensorTypes.Pico) == SensorTypes.Pico)
            {
                inputConnectionTypeList.Add(InputConnection.Pico);
            }
            if ((sensorTypes & SensorTypes.Infrared) == SensorTypes.Infrared)
            {
                inputConnectionTypeList.Add(InputConnection.Infrared);
            }
            if ((sensorTypes & SensorTypes.LightLevel) == SensorTypes.LightLevel)
            {
                inputConnectionTypeList.Add(InputConnection.WiredDaylight);
            }
            if ((sensorTypes & SensorTypes.RFDaylight) == SensorTypes.RFDaylight)
            {
                inputConnectionTypeList.Add(InputConnection.RFDaylight);
            }
            // Shadow and mullion both map to RFShadow; when both bits are set, RFShadow is still
            // added only once.
            if (sensorTypes.IsShadowSensor() || ((sensorTypes & SensorTypes.RFMullionSensor) == SensorTypes.RFMullionSensor))
            {
                inputConnectionTypeList.Add(InputConnection.RFShadow);
            }
            if ((sensorTypes & SensorTypes.EmergencyLightingInterface) == SensorTypes.EmergencyLightingInterface)
            {
                inputConnectionTypeList.Add(InputConnection.Emergency);
            }
            if ((sensorTypes & SensorTypes.Partition) == SensorTypes.Partition)
            {
                inputConnectionTypeList.Add(InputConnection.Partition);
            }
            if ((sensorTypes & SensorTypes.MomentarySwitch) == SensorTypes.MomentarySwitch)
            {
                inputConnectionTypeList.Add(InputConnection.MomentarySwitch);
            }
            // RemoteTemperatureSensor shares the RFTemperature connection, while QSTemperature
            // maps to none of these kinds.
            if ((sensorTypes & SensorTypes.RFTemperature) == SensorTypes.RFTemperature ||
                (sensorTypes & SensorTypes.RemoteTemperatureSensor) == SensorTypes.RemoteTemperatureSensor)
            {
                inputConnectionTypeList.Add(InputConnection.RFTemperature);
            }                       

            return inputConnectionTypeList.AsReadOnly();
        }

        public static bool IsDayLightSensor(this SensorTypes sensorType)
        {
            switch (sensorType)
            {
                case SensorTypes.RFDaylight:
                case SensorTypes.OccDaylightSensor:
                case SensorTypes.VacDaylightSensor:
                    return true;
                default:
                    // Outside the three exact matches, a value counts only when it has both a
                    // LightLevel bit and an Infrared bit; LightLevel alone returns false here,
                    // unlike in IsPhotoSensor.
                    if(((int)sensorType & ((int)SensorTypes.LightLevel)) > 0 
                        && ((int)sensorType & ((int)SensorTypes.Infrared)) > 0) 
                        return true;

                    return false;
            };
        }

        public static bool IsRFDayLightSensor(this SensorTypes sensorType)
        {
            // Exact comparison, so RFDaylight combined with other flags returns false.
            if (sensorType == SensorTypes.RFDaylight)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// True when the two flag values share at least one sensor type (written for 007's SensorBase, which asks
        /// whether a sensor's types include any of the BACnet-compatible ones).
        /// </summary>
        public static bool HasAny(this SensorTypes sensorTypes, SensorTypes otherSensorTypes)
        {
            return (sensorTypes & otherSensorTypes) != 0;
        }
    }
}
