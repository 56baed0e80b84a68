/*
 * Switch kinds with display text; LTEModem and InputPoESwitch share identifier 34046, and
 * EmergencyPortsSwitch has no identifier.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public enum SwitchType
{
    [I18NInformation(6218)] Unknown = 0,
    [I18NInformation(34097)] PoESwitch = 1,
    [I18NInformation(34046)] LTEModem = 2,
    [I18NInformation(34046)] InputPoESwitch = 3,
    EmergencyPortsSwitch = 4,
    // members named by 007, written here; numbers not in the first commit
    PhoenixClearConnectXSw1_16_1 = 5,
    EthernetSwitch320 = 6,
    // named by 033, written here; numbers not in the first commit
    GhubEnclosureSwitch = 7,
    // members named by 047, written here; numbers not in the first commit
    LTE = 8
}
