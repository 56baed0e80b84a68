/*
 * Keeps one shared emergency lighting interface entry per sensor within a processor system,
 * however many devices connect to it. GetEmergencyLightingInterface looks the sensor id up in the
 * system's dictionary. It creates the entry only on first sight and appends each connecting device
 * to AllDeviceAssociations. The constructor takes the name and description from the interface
 * device and its parent, and gets the emergency-controller and fire-alarm status from the sensor.
 * It then adds a power supply when an option allows one and creates the information items drawn
 * next to the entry.
 */
namespace Belridor.Gulliver.DomainObjects.OneLine;

using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.DomainObjects.Reports.OneLine;

public class OneLineEmergencyLightingInterface : OneLineSensor, IOneLineEmergencyLightingInterface
{
    /// <summary>
    /// The base is built with no connected item and then given the EmergencyLightingInterface item
    /// type; the connected item is attached later by SetDeviceConnectedTo.
    /// </summary>
    private OneLineEmergencyLightingInterface(SensorBase sensorBase, IOneLineItem deviceConnectedTo)
        : base(sensorBase, null)
    {
        this.OneLineItemType = OneLineItemType.EmergencyLightingInterface;
        SensorBase sensor = sensorBase;
        DomainDeviceBase lightingInterface = sensorBase.BelridorParent as DomainDeviceBase;
        this.Name = lightingInterface.BelridorParent.Name;
        this.Description = lightingInterface.ModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo);
        if (sensor is Sensor enclosureSensor)
        {
            IEnumerable<SwitchLeg> controlledSwitchLegs = enclosureSensor.ObservableAssignedDeviceSensorAssociation.SelectMany(x => ((DomainDeviceBase)x.BelridorParent).GetLocallyAssignedSwitchLegs());
            // True when the sensor controls no switch legs or at least one controlled leg has an
            // emergency mode type. Example: two controlled legs, neither in emergency mode, gives
            // false. The power supply then receives true as its second argument, and no
            // SenseVoltageInput is created.
            this.IsConnectedToEmergencyController = controlledSwitchLegs.Count() == 0 || controlledSwitchLegs.Any(load => EmergencyModeTypeExtensionMethods.IsEmergencyModeType(load.EmergencyModeType));

            this.IsFireAlarmSelected = enclosureSensor.IsSensorFireAlarmInterface();
        }

        // A power supply is added only when at least one available option has a non-null
        // AvailableOptionalModelInfo; an empty option list adds none.
        if (this.CanAddPowerSuply(lightingInterface.ObservableAvailableOptions, deviceConnectedTo))
        {
            this.PowerSupply = new OneLineLightingInterfacePowerSupply(lightingInterface.ObservableAvailableOptions, !this.IsConnectedToEmergencyController);
        }

        this.SetDeviceConnectedTo(deviceConnectedTo, false, sensorBase);

        // The flag is true when any connected item is a OneLineDevice whose enclosure type is an
        // emergency panel.
        if (this.PowerSupply != null && this.DevicesConnectedTo != null)
        {
            this.PowerSupply.IsPoweringTelneriaELIConnectedToEmergencyPanel = this.DevicesConnectedTo.Any(device => device is OneLineDevice { EnclosureType: var x } && x.IsEmergencyPanel());
        }

        // Starts empty; GetEmergencyLightingInterface adds the first association right after
        // construction.
        this.AllDeviceAssociations = [];

        if (this.IsConnectedToEmergencyController)
        {
            this.SenseVoltageInput = new OneLineInformationItem(OneLineItemType.EmergencyLightingInterfaceSenseVoltageInput, this);
        }

        this.FireAlarmControlPanel = new OneLineInformationItem(OneLineItemType.EmergencyLightingInterfaceFireAlarmControlPanel, this);
        this.ToReferenceItem = new OneLineInformationItem(OneLineItemType.EmergencyLightingInterfaceToReference, this);
        this.FromReferenceItem = new OneLineInformationItem(OneLineItemType.EmergencyLightingInterfaceFromReference, this);

        // Placement is judged only from the first enclosure device of the parent enclosure. The
        // entry counts as placed when any child link node is a device link node assigned to a
        // link.
        var enclosureDevice = ((Enclosure)lightingInterface.BelridorParent).ObservableEnclosureDevices[0];
        this.IsItemPlaced = enclosureDevice.ChildLinkNodes.Any(node => node.LinkType == LinkType.DeviceLink && node.LinkAssignedTo != null);
    }

    public IList<IOneLineItem> AllDeviceAssociations { get; private set; }

    public IOneLineLightingInterfacePowerSupply? PowerSupply { get; private set; }

    public IOneLineItem? SenseVoltageInput { get; private set; }

    public IOneLineItem? FireAlarmControlPanel { get; private set; }

    public IOneLineItem? ToReferenceItem { get; private set; }

    public IOneLineItem? FromReferenceItem { get; private set; }

    public int ReferenceNumber { get; set; }

    public bool IsItemPlaced { get; set; }

    public bool IsConnectedToEmergencyController { get; private set; }

    public bool IsFireAlarmSelected { get; private set; }

    public static IOneLineEmergencyLightingInterface? GetEmergencyLightingInterface(
            SensorBase sensor,
            IOneLineItem deviceConnectedTo)
    {
        IOneLineEmergencyLightingInterface? oneLineLightingInterface = null;
        // Returns null when the connected item is not an IOneLineDevice. The cast to OneLineDevice
        // requires that concrete type.
        if (deviceConnectedTo is IOneLineDevice device)
        {
            OneLineRootAreaParent? processorSystem = ((OneLineDevice)device).GetAncestorProcessorSystem();
            // Later calls with the same sensor id in the same system reuse the existing entry. Its
            // properties therefore reflect the first caller's connected device, while every caller
            // is added to AllDeviceAssociations.
            if (processorSystem.OneLineEmergencyLightingInterfaces.ContainsKey(sensor.Id))
            {
                oneLineLightingInterface = processorSystem.OneLineEmergencyLightingInterfaces[sensor.Id];
            }
            else
            {
                oneLineLightingInterface = new OneLineEmergencyLightingInterface(sensor, deviceConnectedTo);
                processorSystem.OneLineEmergencyLightingInterfaces.Add(sensor.Id, oneLineLightingInterface);
            }

            oneLineLightingInterface.AllDeviceAssociations.Add(deviceConnectedTo);
        }

        return oneLineLightingInterface;
    }

    /// <summary>
    /// Returns true as soon as any option has a non-null AvailableOptionalModelInfo.
    /// </summary>
    private bool CanAddPowerSuply(IEnumerable<AvailableOption> availableOptions, IOneLineItem deviceConnectedTo)
    {
        return !availableOptions.All(option => option.AvailableOptionalModelInfo == null);
    }
}
