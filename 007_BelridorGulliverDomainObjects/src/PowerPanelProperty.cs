/*
 * Identifies which power panel property is meant; values run by position from Unknown 0, with a
 * middle block pinned explicitly.
 */
using System;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Alerts;
using Belridor.Gulliver.DomainObjects.Alerts.Wrappers;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Enum to hold various properties of panel/power panel which user can change during programming.
    /// </summary>
    public enum PowerPanelProperty
    {
        Unknown = 0,
        SupportedVoltage,
        PanelSize,
        MaximumLoadsSupported,
        TotalLinksSupported,
        CircuitBreaker,
        IsNemaRated,
        ModelNumber,
        PowerPanelFeed,
        PowerPanelFeedType,
        CustomBreakerSize,
        /// <summary>
        /// XPModuleCount to TVMModuleCount are pinned at 11 to 17, matching what position would
        /// give; adding a member before XPModuleCount would give the member just above it the value
        /// 11 as well. PowerPanelModelInfoId continues at 18 and IsCEDevice ends at 24.
        /// </summary>
        XPModuleCount = 11,
        DimmingModuleCount = 12,
        AdaptiveModuleCount = 13,
        ELVModuleCount = 14,
        FanSpeedModuleCount = 15,
        MotorModuleCount = 16,
        TVMModuleCount = 17,
        PowerPanelModelInfoId,
        PanelType,
        AICRating,
        FeedSize,
        NumberOfCircuitSelectors,
        SCCR,
        IsCEDevice,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        Voltage = 33,
        // members named by 047, written here; numbers not in the first commit
        AdaptiveVLEDModuleCount = 34,
        BreakerSize = 35,
        BreakerType = 36,
        MaximumLoadCount = 38,
        QSDeviceCount = 42,
        TenVoltModuleCount = 44
    }
}
