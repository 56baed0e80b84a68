/*
 * A panel device with a switchleg count, panel size and type, load category and an emergency
 * lighting interface sensor.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public interface IOneLinePanel : IOneLineDevice, IOneLineItem
    {
        int SwitchLegsCount { get; }

        PowerPanelSize PanelSize { get; }

        PanelType PanelType { get; }

        OneLineLoadCategoryType OneLineLoadCategoryType { get; }
        IOneLineEmergencyLightingInterface EmergencyLightingInterfaceSensor { get;}
    }
}
