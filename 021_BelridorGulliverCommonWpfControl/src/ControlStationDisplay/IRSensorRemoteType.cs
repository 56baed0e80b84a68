/*
 * The IR remotes that the control-station display draws (ControlStationDeviceControl.Create and
 * GetStaticIRRemote switch on them). Declared nowhere in the first commit; written from those callers,
 * in their order.
 */
namespace Belridor.Gulliver.CommonWpfControls.ControlStationDisplay
{
    public enum IRSensorRemoteType
    {
        Unknown = 0,
        CFLRC,
        MIRITFS,
        GRX4IT,
        GRX8IT,
        SVIT_GRX_MIR,
        SVIT,
        SVIT_SH_DR,
        SVQ,
        SVIT_GROUPS_DISTINGUISH
    }
}
