/*
 * Maps each of six HVAC zones to a BACnet object number, with None (0) for a zone that has none.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.HVAC
{
    public enum HVACZoneBACnetIDEnum
    {
        [I18NInformation(ResourceIndex.HVACZoneBACnetIDEnumNone)]
        None = 0,

        /// <summary>
        /// Zone numbers are spaced 33 apart: 7100 + 33 gives Zone2's 7133, and Zone6 is 7100 + 5 ×
        /// 33 = 7265, so zone n is 7100 + 33 × (n − 1).
        /// </summary>
        [I18NInformation(ResourceIndex.HVACZoneBACnetIDEnumAREA_HVAC_Zone1)]
        AREA_HVAC_Zone1 = 7100, // - AV:7100 -- originally Zone1AHU1

        [I18NInformation(ResourceIndex.HVACZoneBACnetIDEnumAREA_HVAC_Zone2)]
        AREA_HVAC_Zone2 = 7133, // - AV:7133 -- originally Zone1AHU2

        [I18NInformation(ResourceIndex.HVACZoneBACnetIDEnumAREA_HVAC_Zone3)]
        AREA_HVAC_Zone3 = 7166, // - AV:7166 -- originally Zone1AHU3

        [I18NInformation(ResourceIndex.HVACZoneBACnetIDEnumAREA_HVAC_Zone4)]
        AREA_HVAC_Zone4 = 7199, // - AV:7199 -- originally Zone1AHU4

        [I18NInformation(ResourceIndex.HVACZoneBACnetIDEnumAREA_HVAC_Zone5)]
        AREA_HVAC_Zone5 = 7232, // - AV:7232 -- originally Zone1AHU5

        [I18NInformation(ResourceIndex.HVACZoneBACnetIDEnumAREA_HVAC_Zone6)]
        AREA_HVAC_Zone6 = 7265  // - AV:7265 -- originally Zone1AHU6
    }
}
