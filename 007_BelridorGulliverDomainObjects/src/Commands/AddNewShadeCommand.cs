/*
 * Adds a shade to an area, or to the area that owns a shade group, as a command, and exposes the
 * new shade zone and its first switch leg. The area constructors take a name, shade type, fabric,
 * an optional drawn object and a communication type. The communication type defaults to the first
 * one the calculator lists for the shade type. The group constructors take only name, type and
 * fabric. Constructors without a shade type use the project's default type for new shades.
 * ExecuteDo branches on the target's runtime type and calls the matching
 * AddNewShadeAndAssignInternal overload on the area.
 */
namespace Belridor.Gulliver.DomainObjects.Commands
{
    using System;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using System.Linq;

    /// <summary>
    /// Add shade to the project
    /// </summary>
    internal class AddNewShadeCommand : CommandBase
    {
        /// <summary>
        /// The shade group constructors leave this at its default value, because only the area
        /// constructors compute or receive it.
        /// </summary>
        private ShadeCommunicationType shadeCommunicationType;

        /// <summary>
        /// An optional drawn object that is passed through to the area. It is null when the
        /// constructor used does not take one.
        /// </summary>
        private GraphicalDomainObjectBase graphicalObject;

        /// <summary>
        /// Gets the shade communication type.
        /// </summary>
        /// <value>
        /// The shade communication type.
        /// </value>
        public ShadeCommunicationType ShadeCommunicationType
        {
            get
            {
                return this.shadeCommunicationType;
            }
        }

        internal string ShadeName { get; private set; }

        internal ShadeType ShadeType { get; private set; }

        internal FabricType Fabric { get; private set; }

        internal ShadeSwitchLeg Switchleg { get; private set; }

        internal ShadeZone Zone { get; private set; }

        private Belridor.Gulliver.Infrastructure.I18N.IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        public AddNewShadeCommand(Area area, string shadeName, ShadeType shadeType, FabricType fabric, GraphicalDomainObjectBase graphicalObject)
            : base(area)
        {
            this.ShadeType = shadeType;
            this.Fabric = fabric;
            this.ShadeName = shadeName;
            this.graphicalObject = graphicalObject;
            // FirstOrDefault returns the enum's default value when the calculator lists no
            // communication type for this shade type.
            shadeCommunicationType = Singleton<ShadeTypeCalculator>.Instance.GetShadeCommunicationTypes(shadeType).FirstOrDefault();
        }

        public AddNewShadeCommand(Area area, string shadeName, ShadeType shadeType, FabricType fabric, ShadeCommunicationType shadeCommunicationType, GraphicalDomainObjectBase graphicalObject)
            : this(area, shadeName, shadeType, fabric, graphicalObject)
        {
            // This is assigned after the chained constructor has run, so it replaces the
            // calculated type.
            this.shadeCommunicationType = shadeCommunicationType;
        }

        public AddNewShadeCommand(Area area, ShadeType shadeType, ShadeCommunicationType shadeCommunicationType)
            : this(area, null, shadeType, ShadeGroup.DefaultFabricType, null)
        {
            this.shadeCommunicationType = shadeCommunicationType;
        }

        public AddNewShadeCommand(Area area, string shadeName, ShadeType shadeType)
            : this(area, shadeName, shadeType, ShadeGroup.DefaultFabricType, null)
        {
        }

        public AddNewShadeCommand(ShadeGroup shadeGroup, string shadeName, ShadeType shadeType)
            : this(shadeGroup, shadeName, shadeType, ShadeGroup.DefaultFabricType)
        {
        }

        /// <summary>
        /// The target here is the group, not an area. ExecuteDo reaches the area later through the
        /// group's BelridorParent.
        /// </summary>
        public AddNewShadeCommand(ShadeGroup shadeGroup, string shadeName, ShadeType shadeType, FabricType fabric)
            : base(shadeGroup)
        {
            this.ShadeType = shadeType;
            this.Fabric = fabric;
            this.ShadeName = shadeName;
        }

        /// <summary>
        /// Project.Fetch() runs while the command is being built, so the default shade type is
        /// fixed at construction, not at execution.
        /// </summary>
        public AddNewShadeCommand(Area area, string shadeName)
            : this(area, shadeName, Project.Fetch().GetDefaultShadeTypeForShadeAddedInProject())
        {
        }

        public AddNewShadeCommand(ShadeGroup shadeGroup, string shadeName)
            : this(shadeGroup, shadeName, Project.Fetch().GetDefaultShadeTypeForShadeAddedInProject(), ShadeGroup.DefaultFabricType)
        {
        }

        protected override void ExecuteDo()
        {
            // If the target is neither an Area nor a ShadeGroup, nothing is added, and Zone and
            // Switchleg stay null.
            if (this.Target is Area)
            {
                Area parentArea = null;
                parentArea = this.Target as Area;
                this.Zone = parentArea.AddNewShadeAndAssignInternal(this.ShadeName, this.ShadeType, this.Fabric, shadeCommunicationType, graphicalObject);
                // First() throws InvalidOperationException if the new zone reports no assigned
                // switch legs.
                this.Switchleg = this.Zone.GetAssignedShadeSwitchLegs().First();
            }
            else if (this.Target is ShadeGroup)
            {
                var shadeGroup = this.Target as ShadeGroup;
                // The as-cast gives null when the group's parent is not an Area, and the next line
                // then throws NullReferenceException.
                var parentArea = shadeGroup.BelridorParent as Area;
                // The group overload receives the group itself instead of separate type, fabric
                // and communication type.
                this.Zone = parentArea.AddNewShadeAndAssignInternal(this.ShadeName, shadeGroup, graphicalObject);
                this.Switchleg = this.Zone.GetAssignedShadeSwitchLegs().First();
            }
        }

        protected override void UndoDo()
        {
            throw new Exception(this.stringManager.GetExceptionString(I18NStringKey.OperationNotSupportedException, "AddNewShadeCommand", "UndoDo"));
        }

        protected override string GetName()
        {
            return "AddNewShadeCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                return new object[] { this.Target };
            }
        }
    }
}
