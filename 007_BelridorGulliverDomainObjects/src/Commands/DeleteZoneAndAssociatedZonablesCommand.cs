/*
 * Deletes a zone along with the zonable items tied to it by delegating to the zone's internal
 * routine; undo throws a localized not-supported error.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class DeleteZoneAndAssociatedZonablesCommand : CommandBase
    {
        /// <summary>
        /// Same instance as Target, kept typed as Zone.
        /// </summary>
        Zone zoneToBeDeleted;

        public DeleteZoneAndAssociatedZonablesCommand(Zone zoneToBeDeleted) : base(zoneToBeDeleted)
        {
            this.zoneToBeDeleted = zoneToBeDeleted;
        }

        protected override void ExecuteDo()
        {
            zoneToBeDeleted.DeleteZoneAndAssociatedZonablesInternal();
        }

        protected override void UndoDo()
        {
            throw new BelridorException(I18NStringKey.UNDO_NOT_SUPPORTED);
        }

        protected override string GetName()
        {
            return "DeleteZoneAndAssociatedZonables";
        }

        public override object[] CommandParameters
        {
            // Target is the zone itself, so the zone appears twice in the parameter list.
            get { return new object[] { Target, zoneToBeDeleted }; }
        }
    }
}
