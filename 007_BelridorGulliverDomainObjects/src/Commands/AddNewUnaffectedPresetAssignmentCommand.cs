/*
 * Undoable command that creates a new preset assignment for an assignable object under a Preset
 * target and keeps the created child so that undo can delete it. The index given at construction
 * decides which overload of the preset's internal add method runs. A value of -1 calls the
 * overload that takes no position, and any other value is passed through as the position.
 */
using System.Linq;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    class AddNewUnaffectedPresetAssignmentCommand : Belridor.Gulliver.Infrastructure.CommandFramework.CommandBase
    {
        PresetAssignment child;
        IAssignableObject assignableObject;
        /// <summary>
        /// Insert position for the new assignment. The value -1 means no position was given, and it
        /// is what the shorter constructor passes.
        /// </summary>
        int index;
        AssignmentCommandGroup assignmentCommandGroup;

        /// <summary>
        /// Constructor invoked from DPBV command
        /// </summary>
        /// <param name="index">index position of the newly created preset assignment</param>
        /// <param name="parent">target: the preset where the new preset assignment will be created</param>
        /// <param name="assignableObject"> the assignable object</param>
        /// <param name="assignmentCommandGroup"> assignment command group</param>
        internal AddNewUnaffectedPresetAssignmentCommand(int index, ProjectDomainObjectBase parent, IAssignableObject assignableObject, AssignmentCommandGroup assignmentCommandGroup)
            : base(parent)
        {
            this.assignableObject = assignableObject;
            this.assignmentCommandGroup = assignmentCommandGroup;
            this.index = index;
        }
        internal AddNewUnaffectedPresetAssignmentCommand(ProjectDomainObjectBase parent, IAssignableObject assignableObject, AssignmentCommandGroup assignmentCommandGroup)
          : this(-1, parent, assignableObject, assignmentCommandGroup)
        {
        }
        protected override void ExecuteDo()
        {
            // this conditional is necessary to support a previously used constructor.
            if (this.index == -1)
            {
                // Target is cast to Preset, so a command built on any other parent throws
                // InvalidCastException here.
                child = (PresetAssignment)((Preset)Target).AddNewUnaffectedPresetAssignmentInternal(this.assignableObject, this.assignmentCommandGroup);
            }
            else
            {
                child = (PresetAssignment)((Preset)Target).AddNewUnaffectedPresetAssignmentInternal(this.index, this.assignableObject, this.assignmentCommandGroup);
            }
        }

        protected override void UndoDo()
        {
            // Deletes the child captured by the most recent ExecuteDo. Undo therefore depends on
            // an execution having run first, because child is set nowhere else.
            child.Delete();
        }

        protected override string GetName()
        {
            return this.GetType().Name;
        }

        public override object[] CommandParameters
        {
            // Reports the target preset, the assignable object and the index. The assignment
            // command group is not included.
            get { return new object[] { Target, this.assignableObject, this.index }; }
        }
    }
}
