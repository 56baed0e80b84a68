/*
 * Builds a DIN rail panel entry from one enclosure device by reading everything from the device's
 * parent enclosure. It works out panel size and type, flags for DMX, PoE and QS network interface
 * content, the contact closure interfaces with their load-wire slots, an optional emergency
 * lighting interface placed after them, and the switch-leg total of the panel's ESN modules.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Reports.OneLine;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    /// <summary>
    /// QS DIN rail panel
    /// </summary>
    public class OneLineQSDinRailPanel : OneLineDevice, IOneLineQSPanel
    {
        public OneLineQSDinRailPanel(EnclosureDevice enclosureDevice, int positionOnLink, DevicePositionOnLink devicePositionOnLink, IOneLineLink link)
            : base(OneLineItemType.QSDinRailPanel, positionOnLink, devicePositionOnLink, enclosureDevice, link)
        {
            // The cast throws if the device's parent is not an Enclosure.
            Enclosure enclosure = (Enclosure)enclosureDevice.BelridorParent;
            this.ParentId = enclosure.Id;
            this.ModelNumber = enclosure.BelridorModelNumber;
            this.Description = enclosure.Description;
            // LV DIN rail panels take their appearance and size from the resi panel solution.
            // Other panels have a size only when they are 120V QS panels; otherwise the size is
            // None.
            if (enclosure.IsLVDinRailPanel)
            {
                this.ModelAppearanceValue = enclosure.ModelInfo.ModelAppearanceEnumerationValue;
                this.PanelSize = OneLineUtils.CalculatePowerPanelSizeForResiPanel(enclosure.ResiPanelSolution);
            }
            else
            {
                this.PanelSize = enclosure.Is120VQSDinRailPanel ? enclosure.QSPanelSolution.PanelSize : PowerPanelSize.None;
            }

            // The Athena panel type, PoE and QS network interface flags apply only to 120V QS
            // panels; any other panel gets None or false.
            this.AthenaDinPanelType = enclosure.Is120VQSDinRailPanel ? enclosure.QSPanelSolution.PanelType : AthenaDinPanelType.None;
            this.PanelType = PanelType.DinRailPanel;
            this.ContainsDMX = enclosure.ObservableEnclosureDevices.Any(device => device.EnclosureDeviceType == EnclosureDeviceType.HybridESN);
            this.ContainsPoE = enclosure.Is120VQSDinRailPanel && enclosure.ObservablePanelComponents.Any(components => components.ComponentModelInfo.IsProcessorOrPoESwitch());
            this.ContainsQSNetworkInterface = enclosure.Is120VQSDinRailPanel && enclosure.ObservablePanelComponents.Any(components => components.ComponentModelInfo.IsQSNetworkInterface());
            var contactClosures = new List<OneLineContactClosureInterface>();
            // Next free load-wire slot, starting at 1. Each contact closure interface is built
            // with the current value, which then advances by the load wire of the last sensor in
            // its last sensor group.
            int requiredProcessorSlotRequired = 1;
            foreach (var item in enclosure.ObservableEnclosureDevices)
            {
                if (item.EnclosureDeviceType == EnclosureDeviceType.ContactClosureInterface)
                {
                    var device = new OneLineContactClosureInterface(item, 0, DevicePositionOnLink.InMiddleOnLink, link, requiredProcessorSlotRequired);
                    // Example: interfaces whose last sensors sit on wires 2 and 4 start at slots 1
                    // and 3, leaving the counter at 7. An interface with no groups adds 0. Last()
                    // throws if the last group is empty.
                    requiredProcessorSlotRequired += device.Sensors.Count > 0 ? device.Sensors.Last().Last().ConnectedToLoadWire : 0;
                    contactClosures.Add(device);
                }
            }

            // When the enclosure has an associated emergency lighting interface sensor, it always
            // gets the slot after all contact closures, 7 in the example above. Its reference item
            // is not changed. Without one, the property stays null.
            var sensor = enclosure.GetAssociatedEmergencyLightingInterfaceSensor();
            if (sensor != null)
            {
                EmergencyLightingInterfaceSensor = OneLineEmergencyLightingInterface.GetEmergencyLightingInterface(sensor, this);
                EmergencyLightingInterfaceSensor.ConnectedToLoadWire = requiredProcessorSlotRequired;
            }

            this.DigitialIODevices = new ReadOnlyCollection<OneLineContactClosureInterface>(contactClosures);
            foreach (var item in enclosure.ObservableEnclosureDevices.Where(device => device.IsESNModuleOfDinRailPanel))
            {
                // SwitchLegsCount starts at 0 and sums the assigned switch legs over the panel's
                // ESN modules.
                this.SwitchLegsCount += item.GetAssignedSwitchLegs().Count;
            }
        }

        /// <summary>
        /// Gets Digital Io Devices
        /// </summary>
        public ReadOnlyCollection<OneLineContactClosureInterface> DigitialIODevices { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance contains a DMX device.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance contains a DMX device; otherwise, <c>false</c>.
        /// </value>
        public bool ContainsDMX { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance contains PoE certified Processing device.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance contains PoE certified Processing device; otherwise, <c>false</c>.
        /// </value>
        public bool ContainsPoE { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance contains QS Network Interface.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance contains QS Network Interface device; otherwise, <c>false</c>.
        /// </value>
        public bool ContainsQSNetworkInterface { get; private set; }

        /// <summary>
        /// Gets the switch legs count.
        /// </summary>
        /// <value>
        /// The switch legs count.
        /// </value>
        public int SwitchLegsCount { get; private set; }

        /// <summary>
        /// Gets value to specify Power Panel Size
        /// </summary>
        public PowerPanelSize PanelSize { get; private set; }

        /// <summary>
        /// Gets Athena Din Panel type
        /// </summary>
        public AthenaDinPanelType AthenaDinPanelType { get; private set; }

        /// <summary>
        /// Indicates the panel type for Athena Din Panel
        /// </summary>
        public PanelType PanelType { get; private set; }

        /// <summary>
        /// Gets or sets associated OneLine Load category Type for Athena Din Panel
        /// </summary>
        public OneLineLoadCategoryType OneLineLoadCategoryType { get; private set; }

        /// <summary>
        /// Gets if panel if 120V-Dali, the emergency lighting interface is stored here. 
        /// </summary>
        public IOneLineEmergencyLightingInterface EmergencyLightingInterfaceSensor { get; }

        /// <summary>
        /// Gets Parent Panel ID
        /// </summary>
        public uint ParentId { get; private set; }
    }
}
