/*
 * The device-side counterpart: it exposes the sense input, the fire alarm panel and flag, and the
 * emergency lighting interface sensor it carries.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public interface IOneLineEmergencyLightingInterfaceDevice : IOneLineDevice, IOneLineItem
    {
        IOneLineItem SenseVoltageInput { get; }
        IOneLineItem FireAlarmControlPanel { get; }
        IOneLineEmergencyLightingInterface EmergencyLightingInterfaceSensor { get;}
        bool IsFireAlarmSelected { get; }
    }
}
