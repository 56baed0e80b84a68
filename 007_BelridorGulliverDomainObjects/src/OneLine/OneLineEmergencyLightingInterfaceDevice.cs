/*
 * Emergency lighting interface enclosure device placed on a link. It always adds sense-voltage and
 * fire-alarm information items. When one of its sensor's associated devices is assigned to any
 * link, it also gets the shared interface entry through GetEmergencyLightingInterface, which
 * registers this device as one of that entry's associations.
 */
namespace Belridor.Gulliver.DomainObjects.OneLine;

using System.Linq;

public class OneLineEmergencyLightingInterfaceDevice : OneLineDevice, IOneLineEmergencyLightingInterfaceDevice
{
    public OneLineEmergencyLightingInterfaceDevice(EnclosureDevice enclosureDevice, int positionOnLink, DevicePositionOnLink devicePositionOnLink, IOneLineLink link)
        : base(OneLineItemType.EmergencyLightingInterface, positionOnLink, devicePositionOnLink, enclosureDevice, link)
    {
        this.SenseVoltageInput = new OneLineInformationItem(OneLineItemType.EmergencyLightingInterfaceSenseVoltageInput, this);
        this.FireAlarmControlPanel = new OneLineInformationItem(OneLineItemType.EmergencyLightingInterfaceFireAlarmControlPanel, this);

        // Stays false when the sensor is null or has no associations. In that case
        // EmergencyLightingInterfaceSensor stays null, and IsFireAlarmSelected also stays false
        // when the sensor is null.
        bool isElPlacedOnLink = false;
        var sensor = enclosureDevice.Sensor;
        if (sensor != null)
        {
            if (sensor.ObservableAssignedDeviceSensorAssociation.Count > 0)
            {
                isElPlacedOnLink = sensor.ObservableAssignedDeviceSensorAssociation.Any(association => ((DomainDeviceBase)association.BelridorParent).GetLinksAssignedTo().Count() > 0);
            }

            this.IsFireAlarmSelected = sensor.IsSensorFireAlarmInterface();
        }

        if (isElPlacedOnLink)
        {
            this.EmergencyLightingInterfaceSensor = OneLineEmergencyLightingInterface.GetEmergencyLightingInterface(sensor, this);
        }
    }

    public IOneLineEmergencyLightingInterface? EmergencyLightingInterfaceSensor { get; private set; }

    public IOneLineItem? SenseVoltageInput { get; set; }

    public IOneLineItem? FireAlarmControlPanel { get; set; }

    public bool IsFireAlarmSelected { get; private set; }
}
