/*
 * Describes a PoE panel for the report, built from its enclosure rather than from an enclosure
 * device. Model number, voltage, description and name come from the enclosure and its model info.
 * The area ID, multiplier, label and name come from the nearest Area ancestor when one exists. For
 * emergency panel types it also collects emergency lighting interface entries from the LPHB
 * sensors associated with the panel's devices.
 */
using Belridor.Gulliver.DomainObjects.Reports.OneLine;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.CoreInfrastructure;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    /// <summary>
    /// One line PoePanel
    /// </summary>
    public class OneLinePOEPanel : OneLineDevice, IOneLinePOEPanel
    {
        /// <summary>
        /// Constructor OneLinePOEPanel
        /// </summary>
        /// <param name="enclosure">Panel enclosure</param>
        /// <param name="positionOnLink">Logical position on the link</param>
        /// <param name="devicePositionOnLink">Device position on the link</param>
        /// <param name="link">Parent link for one line processor</param>
        public OneLinePOEPanel(Enclosure enclosure, OneLineRootAreaParent processorSystem, DevicePositionOnLink devicePositionOnLink, IOneLineLink link) :
            base(OneLineItemType.POEPanel, -1, devicePositionOnLink, false, false, link)
        {
            // The area fields keep their defaults when the enclosure has no Area ancestor.
            Area area = enclosure.GetAncestorObject(ObjectType.Area) as Area;
            ModelNumber = enclosure.BelridorModelNumber ;
            Voltage = OneLineUtils.GetModelInfoVoltageString(enclosure.ModelInfo, "-");
            Description = enclosure.ModelInfo.GetModelInfoDescription( ReportUtilities.ReportCultureInfo);
            DisplayName = enclosure.Name;
            if (area != null)
            {
                AreaId = area.Id;
                AreaMultiplier = area.MultiplierCount;
                AreaLabel = area.Path.FullPathWithoutRootArea.ToString();
                AreaName = OneLineItem.AreaNameField(enclosure);
            }
            ModelAppearanceValue = enclosure.ModelInfo.ModelAppearanceEnumerationValue;
            // EnclosureType keeps its default unless the model info carries enclosure info. That
            // value decides whether emergency sensors are gathered.
            if (enclosure.ModelInfo.EnclosureInfo != null)
            {
                EnclosureType = enclosure.ModelInfo.EnclosureInfo.EnclosureType;
            }
            // For panels that are not emergency panels, EmergencyLightingInterfaceSensors stays
            // null rather than empty.
            if (EnclosureType.IsEmergencyPanel())
            {
                AddEmergencyLightingInterfaceSensor(enclosure);
            }
        }

        /// <summary>
        /// Get all emergency lighting interface sensors associated to the panel enclosure
        /// </summary>
        public IList<IOneLineEmergencyLightingInterface> EmergencyLightingInterfaceSensors { get; private set; }

        /// <summary>
        /// Creates the list before looping, so an emergency panel with no matching sensors ends up
        /// with an empty list, not null.
        /// </summary>
        private void AddEmergencyLightingInterfaceSensor(Enclosure enclosure)
        {
            EmergencyLightingInterfaceSensors = new List<IOneLineEmergencyLightingInterface>();
            // Flattens the sensors associated with every device in the enclosure, in device order,
            // and keeps only the LPHB ones.
            foreach (var senor in enclosure.ObservableEnclosureDevices.SelectMany(enclosureDevice => OneLineSensorHelper.GetSensorsFromDeviceSensorAssociation(enclosureDevice)).Where(sensor => sensor.SensorTypes == SensorTypes.LPHB))
            {
                var eliPanelSensor = OneLineEmergencyLightingInterface.GetEmergencyLightingInterface(senor, this);
                EmergencyLightingInterfaceSensors.Add(eliPanelSensor);
                // For enclosure types where ShouldTelneriaEliAssignToWholeUnit holds, only the first
                // matching sensor is kept. Otherwise each matching sensor gets its own entry.
                if (enclosure.ModelInfo.EnclosureInfo.EnclosureType.ShouldTelneriaEliAssignToWholeUnit())
                {
                    break;
                }
            }
        }
    }
}
