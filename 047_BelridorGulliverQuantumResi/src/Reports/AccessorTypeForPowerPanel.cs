/*
 * The column layouts of the panel schedule, one for each kind of power panel and enclosure.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// The column layouts of the panel schedule, one for each kind of power panel and enclosure.
    /// </summary>
    public enum AccessorTypeForPowerPanel
    {
        ESN,
        HighVoltageControl,
        XP,
        XPWithCircuitBreaker,
        GP,
        GPWithFeedThrough,
        GenericPanel,
        GenericPanelWithFeedThrough,
        LP,
        CCP,
        CCPWithFeedThrough,
        QSDinRail,
        QSDinRailWithFeedThrough
    }
}
