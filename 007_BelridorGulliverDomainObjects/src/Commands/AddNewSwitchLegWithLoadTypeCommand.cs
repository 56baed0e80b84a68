/*
 * Adds a switch leg with a given load type to an area, with an optional name and a flag that is
 * passed through to the area. ExecuteDo calls the named or the unnamed overload of
 * AddNewSwitchLegInternal and keeps the new leg. UndoDo deletes that leg, so it needs ExecuteDo to
 * have run first.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// This class is used to add new  Switch Leg with LoadType by assinging the fixture to switchleg.
    /// </summary>
    internal class AddNewSwitchLegWithLoadTypeCommand : CommandBase
    {
        #region Properties

        private LoadType loadType;
        /// <summary>
        /// Null until ExecuteDo runs. UndoDo deletes this leg.
        /// </summary>
        private SwitchLeg childSwitchLeg;
        /// <summary>
        /// Null or empty selects the unnamed overload, which lets the area pick the name.
        /// </summary>
        private string name;

        /// <summary>
        /// Type of load
        /// </summary>
        internal LoadType LoadType
        {
            get { return loadType; }
        }

        private bool addGO;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewSwitchLegWithLoadTypeCommand"/> class.
        /// </summary>
        /// <param name="parent">The parent area</param>
        /// <param name="loadType">The load type</param>
        public AddNewSwitchLegWithLoadTypeCommand(Area parent, LoadType loadType, bool addGO)
            : base(parent)
        {
            this.loadType = loadType;
            this.addGO = addGO;
        }
        /// <summary>
        /// addGO defaults to true here, while the three-argument constructor makes the caller
        /// supply it.
        /// </summary>
        public AddNewSwitchLegWithLoadTypeCommand(Area parent, string name, LoadType loadType, bool addGO = true) : this(parent, loadType, addGO) { this.name = name; }

        #endregion

        protected override void ExecuteDo()
        {
            var target = (Area)Target;
            // Example: name "Hall" calls AddNewSwitchLegInternal("Hall", loadType, addGO). A null
            // or empty name calls the two-argument form.
            if (string.IsNullOrEmpty(name))
            {
                childSwitchLeg = (SwitchLeg)target.AddNewSwitchLegInternal(loadType, addGO);
            }
            else
            {
                childSwitchLeg = (SwitchLeg)target.AddNewSwitchLegInternal(name, loadType, addGO);
            }
        }

        protected override void UndoDo()
        {
            childSwitchLeg.Delete();
        }

        protected override string GetName()
        {
            return "AddNewSwitchLegWithLoadTypeCommand";
        }

        /// <summary>
        /// Gets the array of command parameters
        /// </summary>
        public override object[] CommandParameters
        {
            get { return new object[] { Target, loadType }; }
        }
    }
}
