/*
 * Builds a one-line entry for a contact-closure interface on a link. The constructor takes the
 * model number and display name from the device. It reads a function description from a standalone
 * template button group, collects the sensors wired to the device, and builds zone entries for
 * each assigned load. Power supplies for those sensors are added last, after the sensor list
 * exists. The shorter constructor passes 1 as the connected load wire.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    /// <summary>
    /// One line of a contact closure interface. A contact closure interface is simple at its core.
    /// Inputs, SceneWatch sensors,
    /// </summary>
    public class OneLineContactClosureInterface : OneLineDevice, IOneLineContactClosureInterface
    {
        /// <summary>
        /// Create a closed input one line given anchor device, its wire index and position on the link.
        /// </summary>
        /// <param name="enclosureDevice">The special device anchoring this one line</param>
        /// <param name="positionOnLink">Its wire index</param>
        /// <param name="devicePositionOnLink">Its position on the link the anchor was found on</param>
        public OneLineContactClosureInterface(EnclosureDevice enclosureDevice, int positionOnLink, DevicePositionOnLink devicePositionOnLink, IOneLineLink link)
            : this( enclosureDevice,  positionOnLink,  devicePositionOnLink,  link,  1)
        {
        }


        /// <summary>
        /// The function description of the Contact closure interface.
        /// </summary>
        public string Function { get; set; } = string.Empty;

        /// <summary>
        /// Create a closed input one line given anchor device, its wire index and position on the link.
        /// </summary>
        /// <param name="enclosureDevice">The special device anchoring this one line</param>
        /// <param name="positionOnLink">Its wire index</param>
        /// <param name="devicePositionOnLink">Its position on the link the anchor was found on</param>
        public OneLineContactClosureInterface(EnclosureDevice enclosureDevice, int positionOnLink, DevicePositionOnLink devicePositionOnLink, IOneLineLink link, int connectedToLoadWire)
      : base(OneLineItemType.ContactClosureInterface, positionOnLink, devicePositionOnLink, enclosureDevice, link)
        {
            // The model number comes from the enclosure device.
            this.ModelNumber = enclosureDevice.BelridorModelNumber;
            this.DisplayName = enclosureDevice.DisplayName;

            // If a qpanel, TSI, SCI..I.e any device that has buttons which can have 
            // a function name then this means that it has button groups.
            var buttonGroups = enclosureDevice.GetChildButtonGroups();
            // Only a single button group is checked; the function stays empty if there are several
            // groups or it has no standalone template info.
            if (buttonGroups.Count == 1 && buttonGroups[0].StandAloneQSTemplateButtonGroupInfo != null)
            {
                // If there are multiple button groups then it means that there is a user customized 
                // template in which case for report, users do not want to show the function description
                this.Function = buttonGroups[0].StandAloneQSTemplateButtonGroupInfo.GetDescription(Reports.ReportUtilities.ReportCultureInfo);
            }

            // Gets the raw sensors connected to this device, which are reduced to a distinct list
            // below.
            var mySensors = OneLineSensorHelper.GetSensorConnectedToDevice(enclosureDevice);

            // The sensors are reduced to distinct lists and tied to this item and to
            // connectedToLoadWire.
            this.Sensors = OneLineSensorHelper.GetDistinctSensorList(mySensors, this, enclosureDevice, connectedToLoadWire, true);

            // Get the zones for the assigned loads for each SCI/TSI
            var zones = new List<IOneLineZone>();
            // Controllers with no assigned leg are skipped, and each assigned leg adds its own
            // zone list. Duplicates are not removed here.
            foreach (var switchLegController in enclosureDevice.ChildSwitchLegControllers)
            {
                if (switchLegController.AssignedSwitchLeg != null)
                {
                    var oneLineZoneList = OneLineZoneBase.CreateOneLineZoneList(switchLegController.AssignedSwitchLeg, this);
                    zones.AddRange(oneLineZoneList);
                }
            }
            // The collected zones are exposed read-only as Zones.
            this.Zones = zones.AsReadOnly();

         
            // Must follow the Sensors assignment, because it is passed in to receive power
            // supplies.
            OneLineSensorHelper.AddPowerSuppliesForSensors(enclosureDevice.ObservableSensorConnections, Sensors);
        }

        /// <summary>
        /// Each inner list is one group returned by GetDistinctSensorList.
        /// </summary>
        public ReadOnlyCollection<List<IOneLineSensor>> Sensors { get; private set; }
        public ReadOnlyCollection<IOneLineZone> Zones { get; private set; }
    }
}
