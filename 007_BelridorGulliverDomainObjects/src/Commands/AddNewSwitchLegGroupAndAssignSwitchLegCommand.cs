/*
 * Creates a new switch leg group in an area, with a given switch leg as its member, as one
 * undoable step. ExecuteDo casts the target to Area and keeps the returned group in child. UndoDo
 * deletes that group. The constructor accepts any DomainObjectBase, but ExecuteDo requires the
 * target to be an Area.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    ///  This class represents the command used tu Add new switchleg group and set the switchleg as its child.
    /// </summary> 
    public class AddNewSwitchLegGroupAndAssignSwitchLegCommand : CommandBase
    {
        #region Data Elements

        /// <summary>
        /// The SwitchLeg Group (child).
        /// </summary>
        protected DomainObjectBase child;
        
        /// <summary>
        /// The Switch Leg to be added to the SwitchLeg Group.
        /// </summary>
        private SwitchLeg switchLeg;

        #endregion
        
        #region "Constructors/Destructor"

        /// <summary>
        /// Constructor for the command. Should only allow creation with valid SwitchLeg.
        /// </summary>
        /// <param name="parent">The parent of the new child to be created</param>
        /// <param name="switchLeg">The switchLeg to be added to the child</param>
        public AddNewSwitchLegGroupAndAssignSwitchLegCommand(DomainObjectBase parent, SwitchLeg switchLeg) : base(parent)
        {
            this.switchLeg = switchLeg;
        }

        #endregion

        /// <summary>
        /// Performs the action.
        /// </summary>
        protected override void ExecuteDo()
        {
            // Keeps the returned group so that UndoDo can delete it. child is null until this line
            // has run.
            child = ((Area)Target).AddNewSwitchLegGroupAndAssignSwitchLegInternal(switchLeg);
        }

        /// <summary>
        /// Performs the undo command
        /// </summary> 
        protected override void UndoDo()
        {
            // Deleting the group reverses the command. What happens to the member switch leg is
            // decided by Delete.
            child.Delete();
        }

        /// <summary>
        /// Get the name of the command
        /// </summary> 
        /// <returns>The name of the command</returns>
        protected override string GetName()
        {
            return "AddNewSwitchLegGroupAssociationCommand";
        }

        /// <summary>
        /// Gets the array of command parameters
        /// </summary>
        public override object[] CommandParameters
        {
            get { return new object[] { Target, switchLeg }; }
        }
    }
}
