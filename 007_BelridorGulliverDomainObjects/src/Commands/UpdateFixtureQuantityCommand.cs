/*
 * Sets a new quantity for a fixture or fixture group in a zone by passing both to the zone's
 * internal update on execute. The stored values are fixed at construction, and undo is not
 * supported.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class UpdateFixtureQuantityCommand : CommandBase
    {
        private const string UndoDoMethodName = "UndoDo";
        private const string CommandName = "UpdateFixtureQuantityCommand";
        private DomainObjectBase fixtureObject;
        /// <summary>
        /// Unsigned, so a negative quantity cannot be passed in; zero is allowed here.
        /// </summary>
        private uint newFixtureQuantity;

        public UpdateFixtureQuantityCommand(Zone zone, DomainObjectBase fixtureObject, uint newFixtureQuantity)
            : base(zone)
        {
            this.fixtureObject = fixtureObject;
            this.newFixtureQuantity = newFixtureQuantity;
        }

        protected override void ExecuteDo()
        {
            // The target must be a Zone or this cast yields null.
            Zone zoneToAdd = Target as Zone;
            zoneToAdd.UpdateFixtureQuantityInternal(fixtureObject, newFixtureQuantity);
        }

        protected override void UndoDo()
        {
            throw new System.NotSupportedException();
        }

        protected override string GetName()
        {
            return CommandName;
        }
    }
}
