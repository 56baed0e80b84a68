/*
 * Written for the build: ChangeZoneTypeCommand and the zone editors call Zone.UpdateAssignedFixture,
 * and DeviceZone overrides it, but no piece of Zone declares it. Like the other public edits of the
 * model, it runs the matching UpdateAssignedFixtureCommand, so the change can be undone (the graphical form returns the
 * zone the command ends with).
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Zone
    {
        /// <summary>
        /// Replaces the fixture assigned to this zone's loads (oldFixture) through an undoable command.
        /// </summary>
        public virtual void UpdateAssignedFixture(DomainObjectBase oldFixture)
        {
            new UpdateAssignedFixtureCommand(this, oldFixture).Execute();
        }

        /// <summary>
        /// Moves this zone's assignments of oldFixture to newFixture through an undoable command.
        /// </summary>
        public virtual void UpdateAssignedFixture(DomainObjectBase oldFixture, DomainObjectBase newFixture)
        {
            new UpdateAssignedFixtureCommand(this, oldFixture, newFixture).Execute();
        }

        /// <summary>
        /// Assigns newFixture to the given fixture assignments of this zone through an undoable command;
        /// the switch legs that move go to newZoneForSwitchLegsToUpdate when it is given.
        /// </summary>
        public virtual void UpdateAssignedFixture(List<FixtureAssignment> fixtureAssignmentsToUpdate, DomainObjectBase newFixture, Zone newZoneForSwitchLegsToUpdate = null)
        {
            new UpdateAssignedFixtureCommand(this, fixtureAssignmentsToUpdate, newFixture, newZoneForSwitchLegsToUpdate).Execute();
        }

        /// <summary>
        /// Assigns newFixture to the loads behind the given graphical objects through the command's graphical form (047's
        /// replace-fixture dialog); returns the zone that ends up holding them, or null when nothing changed.
        /// </summary>
        public Zone UpdateAssignedFixture(List<GraphicalDomainObjectBase> graphicalObjectsToUpdate, DomainObjectBase newFixture, Zone newZoneForSwitchLegsToUpdate = null)
        {
            UpdateAssignedFixtureCommand command = new UpdateAssignedFixtureCommand(this, newFixture, newZoneForSwitchLegsToUpdate, graphicalObjectsToUpdate);
            command.Execute();
            return command.NewZoneCreated;
        }
    }
}
