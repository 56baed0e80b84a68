using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Enumeration for misc modes
    /// </summary>
    [Flags]
    public enum MiscModes
    {
        /// <summary>
        /// Unknown
        /// </summary>
        [I18NInformation(18754)]
        Unknown = 0x00,
        /// <summary>
        /// Eco off schedule mode
        /// </summary>
        [I18NInformation(18755)]
        EcoOffs = 1 << 0,
        /// <summary>
        /// Schedule On Off
        /// </summary>
        [I18NInformation(19396)]
        ScheduleOnOff = 1 << 1,
        /// <summary>
        /// Schedule editable
        /// </summary>
        [I18NInformation(19397)]
        ScheduleEditable = 1 << 2,
        /// <summary>
        /// ScheduleVisible
        /// </summary>
        [I18NInformation(19398)]
        ScheduleVisible = 1 << 3,
        /// <summary>
        /// SingleSetPoint
        /// </summary>
        [I18NInformation(19399)]
        SingleSetPoint = 1 << 4,
        /// <summary>
        /// If true, indicates that the thermostat supports setpoint configuration with half degree precision.
        /// false otherwise
        /// </summary>
        SupportsHalfDegreeSetPoint = 1 << 5,
        /// <summary>
        /// ProcessorGenerateTemerature
        /// </summary>
        ProcessorGenerateTemerature = 1 << 6,

    }
}
