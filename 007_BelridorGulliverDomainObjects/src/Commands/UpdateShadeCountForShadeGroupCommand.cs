/*
 * Command that grows or shrinks a shade group to a requested number of shades. ExecuteDo compares
 * the request with the current count of assigned zones. It then either adds and assigns new shades
 * or deletes zones from the end of the list. Undo is refused.
 */
namespace Belridor.Gulliver.DomainObjects.Commands
{
    using Infrastructure.CommandFramework;
    using System.Linq;
    using Belridor.Gulliver.Infrastructure;
    using Infrastructure.ExceptionFramework;
    using Infrastructure.I18N;

    public class UpdateShadeCountForShadeGroupCommand : CommandBase
    {
        /// <summary>
        /// The requested count; being unsigned, zero asks to remove every assigned zone.
        /// </summary>
        private uint newShadeCount;
        public UpdateShadeCountForShadeGroupCommand(ShadeGroup shadeGroup, uint newShadeCount) : base(shadeGroup)
        {
            this.newShadeCount = newShadeCount;
        }

        protected override void ExecuteDo()
        {
            var shadeGroup = Target as ShadeGroup;
            // Each assigned zone counts as one shade.
            var currentShadeCount = (uint)shadeGroup.ObservableAssignedZones.Count;
            if (newShadeCount > currentShadeCount)
            {
                // Example: a current count of 3 and a request of 5 adds two shades; equal counts
                // change nothing.
                for (int countIndex = 0; countIndex < (newShadeCount - currentShadeCount); countIndex++)
                {
                    shadeGroup.AddNewShadeAndAssign();
                }
            }
            else if (newShadeCount < currentShadeCount)
            {
                // Example: a current count of 5 and a request of 2 runs three times, each time
                // deleting the then-last zone with its zonables.
                for (var countIndex = newShadeCount; countIndex < currentShadeCount; countIndex++)
                {
                    shadeGroup.ObservableAssignedZones.Last().DeleteZoneAndAssociatedZonables();
                }
            }
        }

        protected override void UndoDo()
        {
            // Undo is not supported: it always throws a BelridorException with the localized
            // unsupported-operation text.
            throw new BelridorException(I18NGulliver.UnsupportedOperation);
        }

        protected override string GetName()
        {
            return "UpdateShadeCountForShadeGroupCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                return new object[] { Target, newShadeCount };
            }
        }
    }
}
