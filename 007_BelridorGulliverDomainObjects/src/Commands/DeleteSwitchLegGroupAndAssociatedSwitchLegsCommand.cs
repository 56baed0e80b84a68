/*
 * Deletes a switch leg group and its switch legs through the group's internal routine, passing
 * through a flag about associated switch leg groups.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class DeleteSwitchLegGroupAndAssociatedSwitchLegsCommand : CommandBase
    {
        public bool deleteAssociatedSwitchLegGroups = false;
        public DeleteSwitchLegGroupAndAssociatedSwitchLegsCommand(DomainObjectBase target, bool deleteAssociatedSwitchLegGroups)
            :base(target)
        {
            this.deleteAssociatedSwitchLegGroups = deleteAssociatedSwitchLegGroups;
        }

        protected override void ExecuteDo()
        {
            // Any other target type makes execution a silent no-op rather than an error.
            if (Target is SwitchLegGroup)
                ((SwitchLegGroup)Target).DeleteSwitchLegGroupAndAssociatedSwitchLegsInternal(deleteAssociatedSwitchLegGroups);
        }

        protected override void UndoDo()
        {
            
        }

        protected override string GetName()
        {
            return "DeleteSwitchLegGroupAndAssociatedSwitchLegsCommand";
        }
    }
}
