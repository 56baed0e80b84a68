/*
 * Deletes the enclosure linked to a thermostat over HVAC. It finds the thermostat's first HVAC
 * link node, then the first enclosure device on the link that node is assigned to, then that
 * device's parent Enclosure, and deletes it with autosave disabled. The null-conditional steps
 * mean a missing link node, enclosure device or enclosure parent leaves the project unchanged. The
 * public method can also be called directly. Undo throws.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class RemoveFakeHvacDeviceForBacNetCommand : CommandBase
    {
        private const string CommandName = "RemoveFakeHvacDeviceForBacNetCommand";

        public RemoveFakeHvacDeviceForBacNetCommand(ControlStationDevice palladiomThermostat)
            : base(palladiomThermostat) { }

        protected override void ExecuteDo()
        {
            ControlStationDevice palladiomThermostatDevice = (ControlStationDevice)this.Target;
            this.RemoveFakeHVACDeviceForBACnet(palladiomThermostatDevice);

        }

        protected override void UndoDo()
        {
            throw new NotImplementedException();
        }

        protected override string GetName()
        {
            return RemoveFakeHvacDeviceForBacNetCommand.CommandName;
        }

        public void RemoveFakeHVACDeviceForBACnet(ControlStationDevice palladiomThermostatDevice)
        {
            // The handle from DisableBlock is disposed when the block exits, even if Delete
            // throws, so the suppression covers exactly the lookup and the delete.
            using (AutoSaveManager.Instance.DisableBlock())
            {
                var linknodeToDelete = palladiomThermostatDevice.ObservableLinkNodes.FirstOrDefault(linknode => linknode.LinkType == InfoObjects.ModelInfo.LinkType.HVAC);
                var enclosureDevice = linknodeToDelete?.LinkAssignedTo.DevicesOnLink.FirstOrDefault(device => device is EnclosureDevice);
                // Only a parent that is an Enclosure is deleted; any other parent type results in
                // null and nothing is removed.
                Enclosure enclosure = (enclosureDevice as EnclosureDevice)?.BelridorParent as Enclosure;
                if (enclosure != null)
                {
                    enclosure.Delete();
                }
            }
        }
    }
}
