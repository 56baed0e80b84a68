/*
 * Builds a one-line power panel entry from an enclosure device whose parent is an Enclosure. Size,
 * breaker and model number come from the parent's power panel model solution, and the description
 * is built in the report culture. The circuit count and load category both come from the device's
 * assigned switch legs. An emergency lighting interface entry is attached only when a suitable
 * sensor is connected.
 */
using System.Linq;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public class OneLineXPPanel: OneLineDevice, IOneLinePanel
    {
        public OneLineXPPanel(EnclosureDevice enclosureDevice, int positionOnLink, DevicePositionOnLink devicePositionOnLink, IOneLineLink link)
            : base(OneLineItemType.XPPanel, positionOnLink, devicePositionOnLink, enclosureDevice, link)
        {
            var panelEnclosure = enclosureDevice.BelridorParent as Enclosure;
            SwitchLegsCount = enclosureDevice.GetAssignedSwitchLegs().Count;
            PanelSize = panelEnclosure.PowerPanelModelSolution.PanelSize;
            HasCircuitBreaker = panelEnclosure.PowerPanelModelSolution.HasCircuitBreaker;
            ModelNumber =  panelEnclosure.PowerPanelModelSolution.ModelNumber;
            Description = panelEnclosure.GetPowerPanelDescription(EnclosureType.XPPanel, ReportUtilities.ReportCultureInfo);
            // The load category is derived from the same assigned switch legs counted above.
            OneLineLoadCategoryType = OneLineUtils.GetLoadCategoryType(enclosureDevice.GetAssignedSwitchLegs());

            // Only the first connected sensor whose type equals EmergencyLightingPowerInterface is
            // used; with no such sensor, EmergencyLightingInterfaceSensor stays null.
            var sensor = OneLineSensorHelper.GetSensorConnectedToDevice(enclosureDevice)
                .FirstOrDefault(sensor => sensor.SensorTypes == SensorTypes.EmergencyLightingPowerInterface);
            if (sensor != null)
            {
                EmergencyLightingInterfaceSensor = OneLineEmergencyLightingInterface.GetEmergencyLightingInterface(sensor, this);
            }
        }
        public int SwitchLegsCount { get; private set; }
        public PowerPanelSize PanelSize { get; private set; }
        public bool HasCircuitBreaker { get; private set; }
        public PanelType PanelType { get; private set; }
        public OneLineLoadCategoryType OneLineLoadCategoryType { get; private set; }
        public IOneLineEmergencyLightingInterface EmergencyLightingInterfaceSensor { get; private set; }
    }
}
