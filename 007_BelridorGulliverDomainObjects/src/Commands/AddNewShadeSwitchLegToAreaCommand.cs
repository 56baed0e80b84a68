/*
 * Adds one shade switch leg to an area as an undoable command. The constructors take a shade type,
 * a fabric, an optional name and an optional insertion index, and fill any gap with
 * default(FabricType), an empty name or -1. They also work out a communication type from the shade
 * type unless the caller passes one in. ExecuteDo picks one of the area's AddNewShadeInternal
 * overloads based on whether a name and an index were given, and keeps the switch leg it returns.
 * UndoDo deletes that leg, so it can only run after ExecuteDo.
 */
namespace Belridor.Gulliver.DomainObjects.Commands
{
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using System.Linq;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.InfoObjects.ModelInfo;

    /// <summary>
    /// Command for adding a shade switch leg to an area
    /// </summary>
    internal class AddNewShadeSwitchLegToAreaCommand : CommandBase
    {
        /// <summary>
        /// Means "no insertion position". ExecuteDo compares index with this value to choose
        /// between the indexed and unindexed AddNewShadeInternal overloads.
        /// </summary>
        private const int invalidIndexValue = -1;
        private int index;
        private ShadeType shadeType;
        private FabricType fabric;
        /// <summary>
        /// Only ExecuteDo sets this, and UndoDo dereferences it, so undoing a command that never
        /// executed fails on null.
        /// </summary>
        private ShadeSwitchLeg switchLeg;
        private string switchLegName;
        private ShadeCommunicationType shadeCommunicationType;

        internal ShadeCommunicationType ShadeCommunicationType
        {
            get
            {
                return this.shadeCommunicationType;
            }
        }

        internal ShadeType ShadeType
        {
            get
            {
                return this.shadeType;
            }
        }

        /// <summary>
        /// Each shorter constructor chains to the five-argument one and passes default(FabricType),
        /// string.Empty and -1 for any value it does not take.
        /// </summary>
        internal AddNewShadeSwitchLegToAreaCommand(Area parentArea, ShadeType shadeType)
            : this(parentArea, shadeType, default(FabricType), string.Empty, invalidIndexValue)
        {
        }

        internal AddNewShadeSwitchLegToAreaCommand(Area parentArea, ShadeType shadeType, FabricType fabric, string shadeName)
            : this(parentArea, shadeType, fabric, shadeName, invalidIndexValue)
        {
        }

        internal AddNewShadeSwitchLegToAreaCommand(Area parentArea, ShadeType shadeType, string switchLegName)
            : this(parentArea, shadeType, default(FabricType), switchLegName, invalidIndexValue)
        {
        }

        internal AddNewShadeSwitchLegToAreaCommand(Area parentArea, ShadeType shadeType, int index)
            : this(parentArea, shadeType, default(FabricType), string.Empty, index)
        {
        }

        internal AddNewShadeSwitchLegToAreaCommand(Area parentArea, ShadeType shadeType, string switchLegName, int index)
            : this(parentArea, shadeType, default(FabricType), switchLegName, index)
        {
        }

        public AddNewShadeSwitchLegToAreaCommand(Area parentArea, ShadeType shadeType, FabricType fabric, string switchLegName, int index)
            : base(parentArea)
        {
            this.shadeType = shadeType;
            this.fabric = fabric;
            this.switchLegName = switchLegName;
            this.index = index;
            // Takes the first communication type the calculator lists for the shade's name.
            // FirstOrDefault gives the enum's default value when that list is empty.
            this.shadeCommunicationType = Singleton<ShadeTypeCalculator>.Instance.GetShadeCommunicationTypes(shadeType.GetShadeName()).FirstOrDefault();
        }

        internal AddNewShadeSwitchLegToAreaCommand(Area parentArea, ShadeType shadeType, FabricType fabric, string shadeName, ShadeCommunicationType shadeCommunucationType)
            : this(parentArea, shadeType, fabric, shadeName, invalidIndexValue)
        {
            // This runs after the chained constructor, so the caller's communication type replaces
            // the one the calculator chose.
            this.shadeCommunicationType = shadeCommunucationType;
        }

        internal string ChildName
        {
            get
            {
                return this.switchLegName;
            }
        }

        internal int Index
        {
            get
            {
                return this.index;
            }
        }

        protected override void ExecuteDo()
        {
            // The branch depends on whether a name was given and whether the index is -1. For
            // example, an empty name with index 2 takes the second branch, the indexed overload
            // with no name. A name of "Leg A" with index -1 takes the third branch.
            if (string.IsNullOrEmpty(switchLegName) && this.index == AddNewShadeSwitchLegToAreaCommand.invalidIndexValue)
            {
                switchLeg = ((Area)this.Target).AddNewShadeInternal(shadeType, fabric, null);
            }
            else if (string.IsNullOrEmpty(switchLegName) && this.index != AddNewShadeSwitchLegToAreaCommand.invalidIndexValue)
            {
                switchLeg = ((Area)this.Target).AddNewShadeInternal(shadeType, fabric, index, null);
            }
            else if (!string.IsNullOrEmpty(switchLegName) && this.index == AddNewShadeSwitchLegToAreaCommand.invalidIndexValue)
            {
                switchLeg = ((Area)this.Target).AddNewShadeInternal(shadeType, fabric, switchLegName, shadeCommunicationType, null);
            }
            else if (!string.IsNullOrEmpty(switchLegName) && this.index != AddNewShadeSwitchLegToAreaCommand.invalidIndexValue)
            {
                switchLeg = ((Area)this.Target).AddNewShadeInternal(shadeType, fabric, index, switchLegName, null);
            }
        }

        protected override void UndoDo()
        {
            // Removes from the model the leg that ExecuteDo created.
            this.switchLeg.Delete();
        }

        protected override string GetName()
        {
            return "AddNewShadeSwitchLegToAreaCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                return new object[] { this.Target, this.shadeType, this.switchLegName, this.index };
            }
        }
    }
}
