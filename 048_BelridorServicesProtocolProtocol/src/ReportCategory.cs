/*
 * Groups reports into broad kinds such as energy, maintenance, activity, alerts and space use;
 * zero is Unknown.
 */
#nullable disable

namespace Belridor.Services.Protocol.ProtocolDataContract
{
    public enum ReportCategory
    {
        Unknown,
        LightingEnergy,
        LampMaintenance,
        SystemActivity,
        SystemTroubleshooting,
        EnergyMetering,
        AlertHistory,
        SpaceUtilization
    }
}
