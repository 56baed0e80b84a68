/*
 * Appends a switch leg group into a fixture group within an area, optionally with a graphical item
 * for the group. Both constructors store the area apart from Target and record the fixture group,
 * the group to append and the graphical item. The graphical item is null when it is not supplied.
 * ExecuteDo hands all three to the area's internal method. CommandParameters exposes them together
 * with the target.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// Add a switchleg to an existing switchleg group's switchleg
    /// </summary>
    internal class AddNewSwitchLegGroupChildCommand : CommandBase
    {
        #region Member variables

        /// <summary>
        /// The same object as Target, kept typed as Area so that ExecuteDo needs no cast.
        /// </summary>
        private Area parentArea;

        #endregion

        #region Properties

        internal SwitchLegGroup SwitchLegGroupToAppend
        {
            get;
            private set;
        }

        internal FixtureGroup FixtureGroup
        {
            get;
            private set;
        }

        /// <summary>
        /// Null when the three-argument constructor is used, and the area method then receives
        /// null.
        /// </summary>
        public GraphicalDomainObjectBase SwitchLegGroupGraphicalItem
        {
            get;
            private set;
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewSwitchLegGroupChildCommand"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="switchLegGroupToAppend">The switch leg group to append.</param>
        public AddNewSwitchLegGroupChildCommand(Area parent, FixtureGroup fixtureGroup, SwitchLegGroup switchLegGroupToAppend, GraphicalDomainObjectBase switchLegGroupGraphicalItem)
            : base(parent)
        {
            SwitchLegGroupToAppend = switchLegGroupToAppend;
            parentArea = parent;
            FixtureGroup = fixtureGroup;
            SwitchLegGroupGraphicalItem = switchLegGroupGraphicalItem;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewSwitchLegGroupChildCommand"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="switchLegGroupToAppend">The switch leg group to append.</param>
        public AddNewSwitchLegGroupChildCommand(Area parent, FixtureGroup fixtureGroup, SwitchLegGroup switchLegGroupToAppend)
            : base(parent)
        {
            parentArea = parent;
            SwitchLegGroupToAppend = switchLegGroupToAppend;
            FixtureGroup = fixtureGroup;
            SwitchLegGroupGraphicalItem = null;
        }

        #endregion

        protected override void ExecuteDo()
        {
            // The area method's result is not kept by the command.
            parentArea.AddNewSwitchLegGroupChildInternal(FixtureGroup, SwitchLegGroupToAppend, SwitchLegGroupGraphicalItem);
        }

        protected override void UndoDo()
        {
        }

        protected override string GetName()
        {
            return "MoveSwitchlegToZoneCommand";
        }

        /// <summary>
        /// Gets the array of command parameters
        /// </summary>
        public override object[] CommandParameters
        {
            get { return new object[] { Target, SwitchLegGroupToAppend, FixtureGroup, SwitchLegGroupGraphicalItem }; }
        }
    }
}
