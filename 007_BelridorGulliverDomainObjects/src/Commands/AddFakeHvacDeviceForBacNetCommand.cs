/*
 * Builds an HVAC enclosure device in the thermostat's area and joins it to the thermostat when no
 * controller of the Palladiom thermostat HVAC class exists yet. The device gets a switch leg
 * controller that drives the switch leg of the thermostat's assigned phantom HVAC zone; when no
 * zone is assigned, AssignPhantomHVACZoneOnDevice creates a new zone, switch leg and controller.
 * Any owned HVAC link node on the thermostat is then linked to the device, and the thermostat's
 * first zone control UI is pointed at the device's first zone. Every created object is recorded so
 * that a PreValidationException can undo the whole build.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// This command should be used when a new fake hvac device need to be added and then
    /// be assigned to the Palladio thermostat to create a device and zone relationship for
    /// BACnet device
    /// </summary>
    [BelridorLogging]
    public class AddFakeHvacDeviceForBacNetCommand : CommandBase
    {
        /// <summary>
        /// Name of the Command
        /// </summary>
        private const string CommandName = "AddFakeHvacDeviceForBacNetCommand";

        private static ILogger<AddFakeHvacDeviceForBacNetCommand> Log => BelridorLogging<AddFakeHvacDeviceForBacNetCommand>.Log;

        /// <summary>
        /// Initializes a new instance of the AddFakeHvacDeviceForBacNetCommand class
        /// </summary>
        /// <param name="palladiomThermostat">The Palladiom Thermostat device to be assigned the device</param>
        public AddFakeHvacDeviceForBacNetCommand(ControlStationDevice palladiomThermostat)
            : base(palladiomThermostat)
        { }

        /// <summary>
        /// Do for the command
        /// </summary>
        protected override void ExecuteDo()
        {
            ControlStationDevice palladiomThermostatDevice = (ControlStationDevice)Target;
            // The guard makes the command do nothing when a controller already exists, so running
            // it twice does not add a second enclosure.
            if (!palladiomThermostatDevice.DoesHVACControllerExistsForThermostat(DeviceClass.HVAC_CONTROLLER_PALLADIOM_THERMOSTAT))
            {
                AddFakeHVACDeviceForBACnet(palladiomThermostatDevice);
            }
        }

        protected override void UndoDo()
        {
            throw new NotImplementedException();
        }

        private void AddFakeHVACDeviceForBACnet(ControlStationDevice palladiomThermostatDevice)
        {
            // Autosave stays disabled until the using block ends, including when an exception
            // leaves it.
            using (AutoSaveManager.Instance.DisableBlock())
            {
                // Records creation order; the rollback deletes in the reverse of this order.
                var listOfObjectsCreated = new List<DomainObjectBase>();
                try
                {
                    Log.LogInformation("AddFakeHVACDeviceForBACnet called and starting to create new objects");
                    // The enclosure model comes from the thermostat model's BaseHvac optional
                    // model.
                    var enclosureModelInfo = palladiomThermostatDevice.ModelInfo.GetAvailableOptionModelInfo(Belridor.Gulliver.InfoObjects.ModelInfo.AvailableOptionalModelType.BaseHvac);
                    Area parentArea = (Area)palladiomThermostatDevice.GetAncestorObject(ObjectType.Area);
                    Enclosure hvacEnclosure = parentArea.AddNewEnclosure(enclosureModelInfo, true);
                    listOfObjectsCreated.Add(hvacEnclosure);
                    // The first device of the new enclosure is used as the HVAC device.
                    EnclosureDevice hvacDevice = hvacEnclosure.GetEnclosureDevices()[0];
                    // The explicit cast leaves null as null but throws InvalidCastException if the
                    // assigned zone is another zone type.
                    PhantomHVACZone phantomHVACZone = (PhantomHVACZone)palladiomThermostatDevice.ChildZoneControlUIs[0].AssignedZone;

                    if (phantomHVACZone != null)
                    {
                        SwitchLegController switchLegController = hvacDevice.AddNewHVACSwitchLegController();
                        listOfObjectsCreated.Add(switchLegController);
                        // First throws InvalidOperationException if the phantom zone has no
                        // assigned switch leg.
                        switchLegController.AssignSwitchLeg(phantomHVACZone.GetAssignedSwitchLegs().First());
                    }
                    else
                    {
                        Log.LogInformation("AddFakeHvacDeviceForBacNetCommand : Copy Paste of thermostat is in progress");
                        AssignPhantomHVACZoneOnDevice(parentArea, hvacDevice, listOfObjectsCreated);
                    }

                    // Create link to EnclosureDevice LinkNode if the palladiom thermostat device has one
                    palladiomThermostatDevice.ChildLinkNodes.FirstOrDefault(linkNode =>
                                                                            linkNode.LinkNodeInfo.IsLinkOwner &&
                                                                            linkNode.LinkType == Belridor.Gulliver.InfoObjects.ModelInfo.LinkType.HVAC)
                                             ?.LinkAssignedTo.AssignLinkNodeAndReArrange(hvacDevice.ChildLinkNodes[0]);

                    // The link step above is skipped when the thermostat owns no HVAC link node,
                    // because of the null-conditional. In both branches the device's first
                    // assigned zone is read back, and the control UI is reassigned only when it
                    // differs, which covers the newly created zone.
                    Zone zoneForFakeHVACDevice = hvacDevice.GetAssignedZones()[0];

                    if (palladiomThermostatDevice.ChildZoneControlUIs[0].AssignedZone != zoneForFakeHVACDevice)
                    {
                        palladiomThermostatDevice.ChildZoneControlUIs[0].AssignZone(zoneForFakeHVACDevice);
                    }

                    Log.LogInformation("AddFakeHVACDeviceForBACnet finsihed and all objects created");
                }
                catch (PreValidationException ex)
                {
                    Log.LogError(ex, "AddFakeHvacDeviceForBacNetCommand : Exception was thrown while creating Adding and assigning new fake HVAC device HVAC controller\r\nDeleting all objects created while adding the fake hvac controller");
                    if (listOfObjectsCreated.Any())
                    {
                        // Only PreValidationException triggers this rollback. Objects are deleted
                        // newest first, for example controller, switch leg, zone, then enclosure,
                        // and the exception is rethrown to the caller.
                        listOfObjectsCreated = listOfObjectsCreated.AsEnumerable().Reverse().ToList();
                        foreach (var objectCreated in listOfObjectsCreated)
                        {
                            objectCreated.Delete();
                            Log.LogInformation("AddFakeHvacDeviceForBacNetCommand : objectCreated {ObjectType} is deleted", objectCreated.ObjectType);
                        }
                    }
                    Log.LogInformation("AddFakeHvacDeviceForBacNetCommand: All created objects deleted after prevalidation exception in AddFakeHVACDeviceForBACnet command");
                    throw;
                }
            }
        }

        /// <summary>
        /// Creates a phantom HVAC zone with a unique name derived from the area name, a switch leg
        /// assigned to it with load type Unknown, and a controller on the device bound to that
        /// switch leg. Each object is added to the shared list right after creation so the caller's
        /// rollback can reach it.
        /// </summary>
        private void AssignPhantomHVACZoneOnDevice(Area parentArea, EnclosureDevice enclosureDevice, List<DomainObjectBase> listOfObjectsCreated)
        {
            string phantomHVACZoneName = HVACZone.GetUniqueNameForHVACZone(parentArea.Name);
            var phantomHVACZone = parentArea.AddNewPhantomHVACZone(phantomHVACZoneName);
            listOfObjectsCreated.Add(phantomHVACZone);
            var switchLeg = parentArea.AddNewSwitchLegAndAssign(phantomHVACZone, Belridor.Gulliver.Infrastructure.DomainObjectFramework.LoadType.Unknown, true);
            listOfObjectsCreated.Add(switchLeg);
            // Indexing [0] expects the new switch leg to have at least one fixture assignment.
            switchLeg.ChildFixtureAssignments[0].AssignedFixture.UpdateHVACFixtureProperties(switchLeg);
            SwitchLegController switchLegController = enclosureDevice.AddNewHVACSwitchLegController();
            listOfObjectsCreated.Add(switchLegController);
            switchLegController.AssignSwitchLeg(switchLeg);
        }

        /// <summary>
        /// Get the name of the command
        /// </summary>
        protected override string GetName()
        {
            return CommandName;
        }
    }
}
