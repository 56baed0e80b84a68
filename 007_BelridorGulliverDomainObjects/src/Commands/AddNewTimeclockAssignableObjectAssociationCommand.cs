/*
 * Associates an assignable object with a timeclock as an undoable step, passing along an
 * assignment command group. The two constructors differ only in whether a child name is supplied;
 * an empty name lets the timeclock choose one. ExecuteDo casts the target to TimeClock, calls the
 * named or unnamed internal method, and keeps the association so that UndoDo can delete it.
 */
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// This class represents the command for adding a new timeclock assignable object association
    /// </summary>
    internal class AddNewTimeclockAssignableObjectAssociationCommand : CommandBase
    {
        #region Constructors <Destructor>

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewTimeclockAssignableObjectAssociationCommand"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="childName">Name of the child.</param>
        /// <param name="assignableObject">The assignable object assigned.</param>
        public AddNewTimeclockAssignableObjectAssociationCommand(DomainObjectBase parent, string childName, ProjectDomainObjectBase assignableObject, AssignmentCommandGroup assignmentCommandGroup)
            : base(parent)
        {
            // Stores the values unchanged. Null or empty names are not checked until ExecuteDo
            // runs.
            this.childName = childName;
            this.assignableObject = assignableObject;
            this.assignmentCommandGroup = assignmentCommandGroup;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewTimeclockAssignableObjectAssociationCommand"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="assignableObject">The assignable object assigned.</param>
        public AddNewTimeclockAssignableObjectAssociationCommand(DomainObjectBase parent, ProjectDomainObjectBase assignableObject, AssignmentCommandGroup assignmentCommandGroup)
            : this(parent, string.Empty, assignableObject, assignmentCommandGroup)
        { }

        #endregion

        #region Member variables

        /// <summary>
        /// Null until ExecuteDo runs. UndoDo deletes this association.
        /// </summary>
        private DomainObjectBase child;

        /// <summary>
        /// The two-argument constructor sets this to an empty string, which selects the unnamed
        /// overload.
        /// </summary>
        private string childName;

        private ProjectDomainObjectBase assignableObject;

        /// <summary>
        /// Passed unchanged to the timeclock in both overloads.
        /// </summary>
        private AssignmentCommandGroup assignmentCommandGroup;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the name of the child.
        /// </summary>
        /// <value>The name of the child.</value>
        internal string ChildName
        {
            get { return childName; }
        }

        /// <summary>
        /// Gets the assignable object assigned.
        /// </summary>
        /// <value>The assignable object assigned.</value>
        internal ProjectDomainObjectBase AssignableObject
        {
            get { return assignableObject; }
        }

        #endregion
        
        #region Methods

        protected override void ExecuteDo()
        {
            // Example: the name "Evening" creates an association with that name. Null or empty
            // calls the overload that takes no name.
            if (!string.IsNullOrEmpty(childName))
            {
                // The constructor accepts any DomainObjectBase, but this cast requires the target
                // to be a TimeClock.
                child = ((TimeClock)Target).AddNewTimeClockAssignableObjectAssociationInternal(childName, assignableObject, assignmentCommandGroup);
            }
            else
            {
                child = ((TimeClock)Target).AddNewTimeClockAssignableObjectAssociationInternal(assignableObject, assignmentCommandGroup);
            }
        }

        protected override void UndoDo()
        {
            // Removes only the association made by ExecuteDo. The assignable object itself is not
            // deleted by this command.
            child.Delete();
        }

        protected override string GetName()
        {
            return "AddNewTimeclockAssignableObjectAssociationCommand";
        }

        #endregion
    }
}
