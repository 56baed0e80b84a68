/*
 * Kinds of device shown in the network-power report; None is value zero and therefore the default
 * of an unset field.
 */
namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData
{
    public enum PoEDeviceType
    {
        None,
        PoESwitch,
        CCX,
        QP6,
        ScarletMacawTouchScreenKeypad,
        LTEModem,
        QP_1L,
        QP_2L,
        InputPOESwitch,
        EmergencyPortsSwitch,
        Q_POE_EmergencySwitch
    }
}
