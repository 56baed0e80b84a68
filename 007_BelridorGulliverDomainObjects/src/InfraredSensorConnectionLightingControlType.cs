using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Enumeration for Lighting Control Type
    /// </summary>
    public enum InfraredSensorConnectionLightingControlType
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = 0x00,
        /// <summary>
        /// SameAreaAsSensor
        /// </summary>
        [I18NInformation(22193)]
        SameAreaAsSensor = 0x01,
        /// <summary>
        /// Specific Areas
        /// </summary>
        [I18NInformation(22194)]
        SpecificAreas = 0x02,
        /// <summary>
        /// Specific zones
        /// </summary>
        [I18NInformation(22195)]
        SpecificZones = 0x03,

        /// <summary>
        /// All zones in same same as sensor
        /// </summary>
        AllZonesInSameAreaAsSensor = 0x04,
        // named by 021's control-station display; numbers not in the first commit
        DIMMED_LIGHTING = 5,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        DefaultAreaControl = 6,
        DefaultZoneControl = 7,
        LabGrkVive = 8,
        // members named by 047, written here; numbers not in the first commit
        AllDevicesInCurrentArea = 9,
        AllDevicesInZone = 10,
        Ballast = 11,
        LightingDeviceTypeAllLighting = 12,
        LightingDeviceTypeSpecificZone = 13,
        Loadcontroller = 14,
        NotApplicable = 15,
        TopAndBottomButton = 16
    }
}
