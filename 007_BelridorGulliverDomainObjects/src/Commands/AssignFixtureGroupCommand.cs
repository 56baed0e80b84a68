/*
 * Assigns a child object to a switch leg group or a switch leg, optionally together with a fixture
 * assignment. ExecuteDo branches on the target's object type. A switch leg group takes the child
 * with or without the assignment. A switch leg always receives the child cast to a fixture group
 * together with the assignment, which may be null. Other target types are ignored, and undo does
 * nothing.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// This command assigns a child to a switch leg group or switch leg.
    /// </summary>
    public class AssignFixtureGroupCommand : CommandBase
    {
        #region Fields

        /// <summary>
        /// The child in this assignment.
        /// </summary>
        protected ProjectDomainObjectBase child;

        /// <summary>
        /// The fixture assignment.
        /// </summary>
        private FixtureAssignment fixtureAssignment; 

        #endregion Fields

        /// <summary>
        /// Initializes a new instance of the <see cref="AssignFixtureGroupCommand" /> class.
        /// </summary>
        /// <param name="parent">The target.</param>
        /// <param name="child">The child.</param>
        public AssignFixtureGroupCommand(ProjectDomainObjectBase parent, ProjectDomainObjectBase child) :
            this(parent, child, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssignFixtureGroupCommand" /> class.
        /// </summary>
        /// <param name="parent">[in] Item to which the child has to be assigned.</param>
        /// <param name="child">[in] Item to be assigned.</param>
        /// <param name="fixtureAssignment"> the fixture assignment.</param>
        public AssignFixtureGroupCommand(ProjectDomainObjectBase parent, ProjectDomainObjectBase child, FixtureAssignment fixtureAssignment)
            : base(parent)
        {
            this.child = child;
            // Null when the two-argument constructor was used.
            this.fixtureAssignment = fixtureAssignment;
        }

        /// <summary>
        /// Gets the child.
        /// </summary>
        internal ProjectDomainObjectBase Child
        {
            get
            {
                return this.child;
            }
        }

        /// <summary>
        /// Gets the fixture assignment.
        /// </summary>
        internal FixtureAssignment FixtureAssignment
        {
            get
            {
                return this.fixtureAssignment;
            }
        }

        /// <summary>
        /// Assigns the child to the switch leg group or switch leg.
        /// </summary>
        protected override void ExecuteDo()
        {
            // Dispatch uses the reported object type value rather than the runtime type, and only
            // then casts the target.
            if (this.Target.ObjectType == ObjectType.SwitchLegGroup)
            {
                // A null assignment selects the overload without it, so a group never receives a
                // null assignment argument.
                if (this.fixtureAssignment != null)
                {
                    ((SwitchLegGroup)Target).AssignFixtureGroupInternal(this.child, this.fixtureAssignment);
                }
                else
                {
                    ((SwitchLegGroup)Target).AssignFixtureGroupInternal(this.child);
                }
            }
            else if (this.Target.ObjectType == ObjectType.SwitchLeg)
            {
                ((SwitchLeg)Target).AssignFixtureGroupInternal((FixtureGroup)this.child, this.fixtureAssignment);
            }
        }

        /// <summary>
        /// Dummy implementation.
        /// </summary>
        protected override void UndoDo()
        {
        }

        /// <summary>
        /// Returns the name of the Assign Item Command
        /// </summary>
        protected override string GetName()
        {
            return "AssignFixtureGroupCommand";
        }

        /// <summary>
        /// Builds and returns the parameters to be passed to the protobuf with which the command will be created later.
        /// </summary>
        public override object[] CommandParameters
        {
            get
            {
                // The fixture assignment is included even when null, so the array always has three
                // entries.
                return new object[] { Target, child, fixtureAssignment };
            }
        }
    }
}
