/*
 * Builds the diagram item for a GP power panel from one of its enclosure devices, counting switch
 * legs and deriving the load category over all devices in the parent Enclosure. Panel size comes
 * from the power panel solution, and an emergency lighting interface is added when a
 * switch-closure-unit sensor is connected.
 */
using Belridor.Gulliver.DomainObjects.OneLine.Interfaces;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public class OneLineGPPanel : OneLineDevice, IOneLinePanel
    {
        public OneLineGPPanel(EnclosureDevice enclosureDevice, int positionOnLink, DevicePositionOnLink devicePositionOnLink, IOneLineLink link)
            : base(OneLineItemType.GPPanel, positionOnLink, devicePositionOnLink, enclosureDevice, link)
        {
            var panel = enclosureDevice.BelridorParent as Enclosure;
            // Always sums over every enclosure device in the panel, not just the one passed in.
            foreach (EnclosureDevice enDevice in panel.GetEnclosureDevices())
            {
                SwitchLegsCount += enDevice.GetAssignedSwitchLegs().Count;
            }
            PanelSize = panel.PowerPanelModelSolution.PanelSize;
            // A panel supporting more than 36 loads is shown as XLarge whatever the
            // solution's size is: 48 loads override it, while exactly 36 keeps it.
            if (panel.PowerPanelModelSolution.MaximumLoadsSupported > 36)
            {
                PanelSize = PowerPanelSize.XLarge;
            }

            ModelNumber = panel.PowerPanelModelSolution.ModelNumber;
            // The description uses the enclosure's own type, where the generic panel always passes
            // GenericPanel.
            Description = panel.GetPowerPanelDescription(panel.ModelInfo.EnclosureInfo.EnclosureType, ReportUtilities.ReportCultureInfo);

            OneLineLoadCategoryType = GetLoadCategoryType(panel);

            var observerableSensors = OneLineSensorHelper.GetSensorConnectedToDevice(enclosureDevice);
            var emergencyInterfaceSensor = observerableSensors.FirstOrDefault(sensor => sensor.SensorTypes == SensorTypes.SwitchClosureUnit);
            if (emergencyInterfaceSensor != null)
            {
                EmergencyLightingInterfaceSensor = OneLineEmergencyLightingInterface.GetEmergencyLightingInterface(emergencyInterfaceSensor, this);
            }
        }

        /// <summary>
        /// Collects switch legs from every enclosure device so the category reflects the whole
        /// panel.
        /// </summary>
        private OneLineLoadCategoryType GetLoadCategoryType(Enclosure enclosure)
        {
            var switchLegs = new List<SwitchLeg>();

            var enclosures = enclosure.GetEnclosureDevices();
            foreach (var item in enclosures)
            {
                switchLegs.AddRange(item.GetAssignedSwitchLegs());
            }

            return OneLineUtils.GetLoadCategoryType(switchLegs);
        }
        public int SwitchLegsCount { get; private set; }
        public PowerPanelSize PanelSize { get; private set; }
        public PanelType PanelType { get; private set; }
        public OneLineLoadCategoryType OneLineLoadCategoryType { get; private set; }
        public IOneLineEmergencyLightingInterface EmergencyLightingInterfaceSensor { get; private set; }
    }

}
