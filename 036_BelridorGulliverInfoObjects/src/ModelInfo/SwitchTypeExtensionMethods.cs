/*
 * Answers two yes/no questions about a switch type by checking membership in fixed arrays: whether
 * it can own a connection and whether it accepts incoming ones.
 */
using System.Linq;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public static class SwitchTypeExtensionMethods
{
    private static readonly SwitchType[] ConnectionOwnerTypes = { SwitchType.PoESwitch, SwitchType.LTEModem, SwitchType.EmergencyPortsSwitch };
    public static bool CanBeConnectionOwner(this SwitchType switchType)
    {
        bool enabled = ConnectionOwnerTypes.Contains(switchType);
        return enabled;
    }

    /// <summary>
    /// PoESwitch and EmergencyPortsSwitch are in both arrays. LTEModem can only own connections,
    /// and InputPoESwitch can only accept incoming ones.
    /// </summary>
    private static readonly SwitchType[] IncomingCapableTypes = { SwitchType.PoESwitch, SwitchType.InputPoESwitch, SwitchType.EmergencyPortsSwitch };
    public static bool DoesSupportIncomingConnection(this SwitchType switchType)
    {
        bool enabled = IncomingCapableTypes.Contains(switchType);
        return enabled;
    }
}
