/*
 * Builds the diagram item for a generic power panel from one of its enclosure devices, whose
 * parent must be an Enclosure. The switch-leg count and load category cover either the whole
 * enclosure or just this device, chosen by PanelType, so PanelType is set before both are
 * computed. An emergency lighting interface is added when a switch-closure-unit sensor is
 * connected.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects.OneLine.Interfaces;
using Belridor.Gulliver.DomainObjects.Properties;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public class OneLineGenericPanel : OneLineDevice, IOneLinePanel
    {
        public OneLineGenericPanel(EnclosureDevice enclosureDevice, int positionOnLink, DevicePositionOnLink devicePositionOnLink, IOneLineLink link)
                : base(OneLineItemType.GenericPanel, positionOnLink, devicePositionOnLink, enclosureDevice, link)
        {
            var enc = enclosureDevice.BelridorParent as Enclosure;

            ModelNumber = enc.PowerPanelModelSolution.ModelNumber;
            Description = enc.GetPowerPanelDescription(EnclosureType.GenericPanel, ReportUtilities.ReportCultureInfo);
            PanelType = enc.PowerPanelModelSolution.PanelType;
            // Must come after PanelType is set, because CalculateSwitchlegCount reads it.
            SwitchLegsCount = CalculateSwitchlegCount(enclosureDevice, enc);

            this.OneLineLoadCategoryType = GetLoadCategoryType(enclosureDevice, enc);

            var observerableSensors = OneLineSensorHelper.GetSensorConnectedToDevice(enclosureDevice);
            // Only the first switch-closure-unit sensor is used, and it gets no wire index.
            var emergencyInterfaceSensor = observerableSensors.FirstOrDefault(sensor => sensor.SensorTypes == SensorTypes.SwitchClosureUnit);
            if (emergencyInterfaceSensor != null)
            {
                EmergencyLightingInterfaceSensor = OneLineEmergencyLightingInterface.GetEmergencyLightingInterface(emergencyInterfaceSensor, this);
            }
        }
        /// <summary>
        /// A GenericMultiZoneTest panel counts the switch legs on every enclosure device in the
        /// enclosure, so devices with 4 and 6 legs give 10; any other type counts only this
        /// device's legs.
        /// </summary>
        private int CalculateSwitchlegCount(EnclosureDevice enclosureDevice, Enclosure enclosure)
        {
            var switchLegCount = 0;
            if (PanelType == PanelType.GenericMultiZoneTest)
            {
                var enclosures = enclosure.GetEnclosureDevices();
                foreach (var item in enclosures)
                {
                    switchLegCount += item.GetAssignedSwitchLegs().Count;
                }
            }
            else
            {
                switchLegCount = enclosureDevice.GetAssignedSwitchLegs().Count;
            }
            return switchLegCount;
        }
        /// <summary>
        /// Gathers switch legs by the same rule as CalculateSwitchlegCount and lets
        /// OneLineUtils.GetLoadCategoryType derive one category from them.
        /// </summary>
        private OneLineLoadCategoryType GetLoadCategoryType(EnclosureDevice enclosureDevice, Enclosure enclosure)
        {
            var switchLegs = new List<SwitchLeg>();

            if (PanelType == PanelType.GenericMultiZoneTest)
            {
                var enclosures = enclosure.GetEnclosureDevices();
                foreach (var item in enclosures)
                {
                    switchLegs.AddRange(item.GetAssignedSwitchLegs());
                }

            }
            else
            {
                switchLegs = enclosureDevice.GetAssignedSwitchLegs().ToList();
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
