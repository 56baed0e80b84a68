using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Enumeration for Shade Group Control Type
    /// </summary>
    public enum InfraredSensorConnectionShadeGroupControlType
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = 0x00,
        /// <summary>
        /// Sunscreen shade groups in same area as sensor
        /// </summary>
        [I18NInformation(22198)]
        SunscreenShadeGroupsInSameAreaAsSensor = 0x01,
        /// <summary>
        /// Blackout shade groups in same area as sensor
        /// </summary>
        [I18NInformation(22199)]
        BlackoutShadeGroupsInSameAreaAsSensor = 0x02,
        /// <summary>
        /// Specific shade groups
        /// </summary>
        [I18NInformation(22200)]
        SpecificShadeGroups = 0x03,
        // members named by 047, written here; numbers not in the first commit
        Preset = 4,
        ShadeGroupControlTypeNoControls = 5,
        ShadeGroupControlTypeShadeGroupOne = 6,
        ShadeGroupControlTypeShadeGroupTwo = 7,
        TwoAdaptive = 8,
        Zone = 9
    }
}
