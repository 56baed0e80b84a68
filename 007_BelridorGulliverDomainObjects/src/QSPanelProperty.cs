/*
 * Identifies which QS panel property is meant, numbered by position from Unknown 0 to
 * DinModuleCount 13. No member carries display text, and inserting a member renumbers all later
 * ones.
 */
using System;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Alerts;
using Belridor.Gulliver.DomainObjects.Alerts.Wrappers;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Enum to hold various properties of qspanel which user can change during programming.
    /// </summary>
    public enum QSPanelProperty
    {
        Unknown,
        QSPanelInfoID,
        ModelInfoID,
        VoltageListSupported,
        BreakerSize,
        PanelBreakerType,
        FeedType,
        PanelSize,
        PanelType,
        IsObsolete,
        MaximumModuleCount,
        TotalModuleCount,
        ControlModuleCount,
        DinModuleCount,
    }
}
