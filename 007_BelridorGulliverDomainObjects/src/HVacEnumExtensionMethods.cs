/*
 * Translates between zone-side OperatingModes and FanSpeeds values and device-side
 * HvacOperatingMode and HvacFanSpeed values. The forward methods are explicit switches. The
 * reverse methods run the forward switch over every zone value and return the first whose result
 * matches, so both directions share one table.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    public static class HvacEnumExtensionMethods
    {
        public static HvacOperatingMode GetDeviceOperatingModeCorrespondingToHvacZoneOperatingMode(this OperatingModes operatingMode)
        {
            switch (operatingMode)
            {
                case OperatingModes.Off:
                    return HvacOperatingMode.Off;
                case OperatingModes.Heat:
                    return HvacOperatingMode.Heat;
                case OperatingModes.EmergencyHeat:
                    return HvacOperatingMode.EmergencyHeat;
                case OperatingModes.Cool:
                    return HvacOperatingMode.Cool;
                case OperatingModes.FanOnly:
                    return HvacOperatingMode.FanOnly;
                case OperatingModes.DryAir:
                    return HvacOperatingMode.DryAirMode;
                case OperatingModes.Auto:
                    return HvacOperatingMode.Auto;
                case OperatingModes.Unknown:
                    // A zone Unknown maps to NotExist, not to any device Unknown value. Values
                    // without a case fall to PowerOff.
                    return HvacOperatingMode.NotExist;
                default:
                    return HvacOperatingMode.PowerOff;
            }
        }

        public static OperatingModes GetHvacZoneOperatingModeCorrespondingToDeviceOperatingMode(this HvacOperatingMode operatingMode)
        {
            // Enum.GetValues lists members in ascending underlying order, so if two zone modes map
            // to one device mode, the lower one wins. Example: DryAirMode is found when the scan
            // reaches DryAir. A device mode that no zone mode produces makes First throw
            // InvalidOperationException.
            return System.Enum.GetValues(typeof(OperatingModes)).OfType<OperatingModes>().First(mode => mode.GetDeviceOperatingModeCorrespondingToHvacZoneOperatingMode() == operatingMode);
        }

        public static HvacFanSpeed GetDeviceFanSpeedCorrespondingToHvacZoneFanSpeed(this FanSpeeds fanSpeed)
        {
            switch (fanSpeed)
            {
                case FanSpeeds.Off:
                    return HvacFanSpeed.Off;
                case FanSpeeds.Auto:
                    return HvacFanSpeed.Auto;
                case FanSpeeds.On:
                    return HvacFanSpeed.On;
                case FanSpeeds.High:
                    return HvacFanSpeed.High;
                case FanSpeeds.Low:
                    return HvacFanSpeed.Low;
                case FanSpeeds.Medium:
                    return HvacFanSpeed.Medium;
                case FanSpeeds.Circulate:
                    return HvacFanSpeed.Circulate;
                case FanSpeeds.Unknown:
                    // Likewise, FanSpeeds.Unknown becomes NotExist; HvacFanSpeed.Unknown is only
                    // the fallback for values without a case.
                    return HvacFanSpeed.NotExist;
                default:
                    return HvacFanSpeed.Unknown;
            }
        }

        public static FanSpeeds GetHvacZoneFanSpeedCorrespondingToDeviceFanSpeed(this HvacFanSpeed fanMode)
        {
            // Uses the same reverse scan as the operating modes. HvacFanSpeed.Medium returns
            // FanSpeeds.Medium, and a device speed that no zone value maps to makes First throw.
            return System.Enum.GetValues(typeof(FanSpeeds)).OfType<FanSpeeds>().First(mode => mode.GetDeviceFanSpeedCorrespondingToHvacZoneFanSpeed() == fanMode);
        }
    }
}
