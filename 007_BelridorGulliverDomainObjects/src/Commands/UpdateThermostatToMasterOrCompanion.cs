/*
 * Command that switches a thermostat's zone control between master and companion roles. Demoting a
 * master removes the sensor device on its owned sensor link. Its zone then goes to a companion in
 * the same enclosure, or else the companions are deleted. A zone still held is deleted, and the
 * control is pointed at the given zone as a remote zone. Demoting a non-master only moves it to
 * the given zone, while promoting runs a nested command that adds dependent devices and then sets
 * fan coil control.
 */
namespace Belridor.Gulliver.DomainObjects.Commands
{
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using System.Linq;
    using System;

    public class UpdateThermostatToMasterOrCompanion : CommandBase
    {
        /// <summary>
        /// The zone the control is pointed at; null by default.
        /// </summary>
        readonly Zone zoneToBeUpdated;
        /// <summary>
        /// Defaults to true, so the command promotes unless told otherwise.
        /// </summary>
        readonly bool updateThermostatToMaster;
        public UpdateThermostatToMasterOrCompanion(ControlStationDevice palladiomThermostat, bool updatetoMaster = true, Zone zone = null) : base(palladiomThermostat)
        {
            this.zoneToBeUpdated = zone;
            this.updateThermostatToMaster = updatetoMaster;
        }

        protected override void ExecuteDo()
        {
            var palladiomThermostatDevice = Target as ControlStationDevice;
            // Only the device's first zone control UI is changed.
            var zoneControlUI = palladiomThermostatDevice.GetZoneControlUIs().First();
            // The zone held before the change; later steps delete it, hand it over or unassign it.
            var zoneObject = zoneControlUI.AssignedZone;

            if (!updateThermostatToMaster)
            {
                if (palladiomThermostatDevice.IsMasterPalladiomThermostat)
                {
                    // Both are read before the deletions below change the link and companion
                    // state.
                    var hasConvertibleCompanion = palladiomThermostatDevice.HasConvertibleCompanionThermostat();
                    var companionThermostats = palladiomThermostatDevice.GetCompanionThermostats();
                    // Finds the sensor link this thermostat owns and takes the first third-party
                    // device directly assigned on it, if any.
                    var leafLevelDevice = palladiomThermostatDevice.ChildLinkNodes.First(linkNode => linkNode.LinkNodeInfo.IsLinkOwner
                            && linkNode.LinkType == InfoObjects.ModelInfo.LinkType.SensorLink)
                        .LinkAssignedTo.GetDirectAssignedDevices(true).OfType<ThirdPartyDevice>().FirstOrDefault();
                    if (leafLevelDevice is not null)
                    {
                        // When the device exists, the first sensor on its first sensor connection
                        // is deleted before the device's parent.
                        if (leafLevelDevice.ObservableSensorConnections.First().ObservableAssignedSensors.Count > 0)
                        {
                            leafLevelDevice.ObservableSensorConnections.First().ObservableAssignedSensors.First().Delete();
                        }
                        leafLevelDevice.BelridorParent.Delete();
                    }


                    if (hasConvertibleCompanion)
                    {
                        // The companion in the same enclosure becomes master of the old zone.
                        // Clearing zoneObject keeps that zone from being deleted below.
                        companionThermostats.First(companion => companion.GetAncestorObject(ObjectType.Enclosure) == palladiomThermostatDevice.GetAncestorObject(ObjectType.Enclosure)).SwitchToMasterThermostat(zoneObject);
                        zoneObject = null;
                    }
                    else
                    {
                        // Without a convertible companion, each companion's parent is deleted.
                        companionThermostats?.ForEach(tstat => tstat.BelridorParent.Delete());
                    }

                    // Deletes the old zone and its zonables only when no companion took it over.
                    zoneObject?.DeleteZoneAndAssociatedZonables();
                    palladiomThermostatDevice.SelectedControlType = PalladiomThermostatControlType.RemoteZone;
                    // The control is then pointed at the given zone and flagged as remote.
                    zoneControlUI.AssignZone(zoneToBeUpdated);
                    zoneControlUI.IsRemoteZone = true;
                }
                else
                {
                    // A non-master thermostat only swaps its zone.
                    zoneControlUI.UnassignZone(zoneObject);
                    zoneControlUI.AssignZone(zoneToBeUpdated);
                }
            }
            else
            {
                // The old zone is unassigned before the nested command runs directly through
                // ICommand. The control type is then set to fan coil unit and the remote flag is
                // cleared.
                zoneControlUI.UnassignZone(zoneObject);
                ((ICommand)new AddAndAssignThermostatDependentDevicesCommand(palladiomThermostatDevice, zoneToBeUpdated)).Execute(); 
                palladiomThermostatDevice.SelectedControlType = PalladiomThermostatControlType.FanCoilUnit;
                zoneControlUI.IsRemoteZone = false;
            }
        }

        protected override void UndoDo()
        {
            throw new NotImplementedException();
        }
    }
}
