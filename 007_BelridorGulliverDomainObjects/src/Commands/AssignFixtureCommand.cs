/*
 * Assigns a fixture to a smart lamp. The lamp is the command target, and ExecuteDo passes the
 * stored fixture to the lamp's internal assignment method. A target that is not a smart lamp is
 * ignored without error, undo does nothing, and the target and fixture are exposed as the command
 * parameters.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// This command assigns the fixture found on a smart lamp.
    /// </summary>
    public class AssignFixtureCommand : CommandBase
    {
        /// <summary>
        /// The fixture to assign to a smart lamp.
        /// </summary>
        protected Fixture fixture;

        /// <summary>
        /// Initializes a new instance of the <see cref="AssignFixtureCommand"/> class.
        /// </summary>
        /// <param name="target">[in] The <see cref="SmartLampBase"/> to which the <see cref="Fixture"/> should be assigned.</param>
        /// <param name="fixture">[in] The <see cref="Fixture"/> to be assigned to the <see cref="SmartLampBase"/>.</param>
        public AssignFixtureCommand(ProjectDomainObjectBase target, Fixture fixture)
            : base(target)
        {
            // Stored as given; no check for null is made here or in ExecuteDo.
            this.fixture = fixture;
        }

        /// <summary>
        /// Assigns the fixture to the smart lamp.
        /// </summary>
        protected override void ExecuteDo()
        {
            // A type test is used rather than a cast, so a target of any other type leaves the
            // command without effect and without an exception.
            if (Target is SmartLampBase smartLampBase)
            {
                smartLampBase.AssignFixtureInternal(this.fixture);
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
            return "AssignFixtureCommand";
        }

        /// <summary>
        /// Builds and returns the parameters to be passed to the protobuf with which the command will be created later.
        /// </summary>
        public override object[] CommandParameters
        {
            get
            {
                // Lists the target and then the fixture, in the same order the constructor takes
                // them.
                return new object[] { Target, fixture };
            }
        }

        /// <summary>
        /// Gets the fixture that is assigned to a smart lamp.
        /// </summary>
        public Fixture Fixture
        {
            get
            {
                return fixture;
            }
        }
    }
}
