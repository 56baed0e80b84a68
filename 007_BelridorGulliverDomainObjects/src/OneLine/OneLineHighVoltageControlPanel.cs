/*
 * Builds the one-line item for a high-voltage control panel from an enclosure device. Model number
 * and description come from the parent Enclosure. The switch leg count and load category come from
 * the switch legs assigned to the device. An emergency lighting interface item is created only for
 * the first such sensor connected to the device, and the item itself uses the LPPanel type.
 */
using System.Linq;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    /// <summary>
    /// Most likely type assigned switchlegs show up as one column under OneLineHighvoltage panel. 
    /// CCOX style enclosures may show up as a mix of Controller OneLine componets. Currently migrated only to show Controllers, not controller onelines
    /// </summary>
    public class OneLineHighVoltageControlPanel : OneLineDevice, IOneLinePanel
    {
        public OneLineHighVoltageControlPanel(
                    EnclosureDevice enclosureDevice,
                    int positionOnLink,
                    DevicePositionOnLink devicePositionOnLink,
                    IOneLineLink link)
            : base(OneLineItemType.LPPanel, positionOnLink, devicePositionOnLink, enclosureDevice, link)
        {
            // Model number, description and enclosure type are read from this parent enclosure,
            // not from the enclosure device passed in.
            Enclosure hvPanelEnclosure = enclosureDevice.BelridorParent as Enclosure;

            this.SwitchLegsCount = enclosureDevice.GetAssignedSwitchLegs().Count;
            PowerPanelSize hvPanelSize = hvPanelEnclosure.PowerPanelModelSolution.PanelSize;

            this.ModelNumber = hvPanelEnclosure.BelridorModelNumber;
            this.Description = hvPanelEnclosure.Description;

            // The load category is derived from all assigned switch legs taken together, not per
            // leg.
            this.OneLineLoadCategoryType = OneLineUtils.GetLoadCategoryType(enclosureDevice.GetAssignedSwitchLegs());

            //Emergency lighting interface connected to the device
            SensorBase? emergencyLightingSensor = OneLineSensorHelper.GetSensorConnectedToDevice(enclosureDevice).
                                                            FirstOrDefault(sensor => sensor.SensorTypes == SensorTypes.EmergencyLightningInterface);

            // With no emergency lighting interface sensor connected,
            // EmergencyLightingInterfaceSensor keeps its null initial value.
            if (emergencyLightingSensor != null)
            {
                EmergencyLightingInterfaceSensor = OneLineEmergencyLightingInterface.GetEmergencyLightingInterface(emergencyLightingSensor, this);

            }
        }

        public int SwitchLegsCount { get; private set; }
        public PowerPanelSize PanelSize { get; private set; }
        public PanelType PanelType { get; private set; }
        public OneLineLoadCategoryType OneLineLoadCategoryType { get; private set; }
        public IOneLineEmergencyLightingInterface EmergencyLightingInterfaceSensor { get; private set; } = null!;
    }
}
