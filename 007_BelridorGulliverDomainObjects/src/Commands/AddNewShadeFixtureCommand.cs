/*
 * Adds a shade fixture to the project as a command. The constructors store the shade type, a name
 * and an insertion index, and work out a communication type from the shade's name. A second
 * constructor can replace that communication type. ExecuteDo asks the project to create the
 * fixture, choosing the object type from the shade type, and exposes the result through
 * AddedChildShadeFixture.
 */
namespace Belridor.Gulliver.DomainObjects.Commands
{
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using System.Linq;

    /// <summary>
    /// Implement command for Adding shade fixture
    /// </summary>
    internal class AddNewShadeFixtureCommand : CommandBase
    {
        #region Fields
        private const string UndoDoMethodName = "UndoDo";
        /// <summary>
        /// GetName returns this value.
        /// </summary>
        private const string CommandName = "AddNewShadeFixtureCommand";
        #endregion

        #region  Constructor
        ShadeType shadeType;
        string name;
        int index;
        /// <summary>
        /// The first constructor calculates this and the second one overrides it. ExecuteDo passes
        /// it to the project unchanged.
        /// </summary>
        ShadeCommunicationType shadeCommunicationType;

        /// <summary>
        /// Implement command for Adding shade fixture
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="shadeType">Type of the shade.</param>
        /// <param name="name">The name.</param>
        /// <param name="index">The index.</param>
        public AddNewShadeFixtureCommand(Project parent, ShadeType shadeType, string name, int index)
            : base(parent)
        {
            this.shadeType = shadeType;
            this.name = name;
            this.index = index;
            // FirstOrDefault gives the enum's default value when no communication type is listed
            // for this shade name.
            this.shadeCommunicationType = Singleton<ShadeTypeCalculator>.Instance.GetShadeCommunicationTypes(shadeType.GetShadeName()).FirstOrDefault();
        }

        /// <summary>
        /// Implement command for Adding shade fixture
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="shadeType">Type of the shade.</param>
        /// <param name="shadeCommunicationType">Communication type of the fixture shade</param>
        /// <param name="name">The name.</param>
        /// <param name="index">The index.</param>
        public AddNewShadeFixtureCommand(Project parent, ShadeType shadeType, ShadeCommunicationType shadeCommunicationType, string name, int index)
            : this(parent, shadeType, name, index)
        {
            // This runs after the chained constructor, so it replaces the calculated communication
            // type.
            this.shadeCommunicationType = shadeCommunicationType;
        }
        #endregion

        /// <summary>
        /// Gets the communication type of the fixture shade.
        /// </summary>
        public ShadeCommunicationType ShadeCommunicationType
        {
            get
            {
                return shadeCommunicationType;
            }
        }

        #region Execute Methods
        /// <summary>
        /// virtual method(inherited from CommandBase )
        /// defines the following actions 
        /// 1. Create instance of the child object.
        /// Parent will automatically add the child to its list of
        /// Child Object when this field is created.
        /// </summary>
        protected override void ExecuteDo()
        {
            // IsShadeSameAsVenetian chooses the object type. A venetian-like shade gets
            // ObjectType.VenetianBlindFixture, and any other shade gets ObjectType.ShadeFixture.
            // The returned fixture is stored, so AddedChildShadeFixture is available only after
            // execution.
            AddedChildShadeFixture = ((Project)Target).AddNewShadeFixtureInternal(shadeType.IsShadeSameAsVenetian() ? ObjectType.VenetianBlindFixture : ObjectType.ShadeFixture, name, shadeType, shadeCommunicationType, index);
        }

        /// <summary>
        /// virtual method(inherited from CommandBase )
        /// Undo is not supported for this command.
        /// </summary>
        protected override void UndoDo()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Gets the name of this command.
        /// </summary>
        protected override string GetName()
        {
            return CommandName;
        }

        #endregion

        /// <summary>
        /// Gets the added child shade fixture.
        /// </summary>
        /// <value>
        /// The added child shade fixture.
        /// </value>
        public ShadeFixture AddedChildShadeFixture { get; private set; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
            get
            {
                return name;
            }
        }

        /// <summary>
        /// Gets the type of the shade.
        /// </summary>
        /// <value>
        /// The type of the shade.
        /// </value>
        public ShadeType ShadeType
        {
            get
            {
                return shadeType;
            }
        }
    }
}
