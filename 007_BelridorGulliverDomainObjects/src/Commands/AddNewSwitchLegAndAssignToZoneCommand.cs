/*
 * Creates a switch leg in an area and assigns it to a zone in the same area. The constructors
 * store the zone and resolve a load type; when none is given, or Undefined is given, they use the
 * default for the zone's control type. The longest constructor also records voltage and wattage.
 * ExecuteDo checks that the zone belongs to the target area and chooses the kind of switch leg
 * from the zone's object type and the product type. It then writes load data onto the leg's first
 * fixture assignment and assigns the leg to the zone. Undo throws a localized exception.
 */
using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// This class is used to add new Switch Leg and assigning it into zone
    /// </summary>
    internal class AddNewSwitchLegAndAssignToZoneCommand : CommandBase
    {
        #region Data members

        /// <summary>
        /// Passed to AddNewSwitchLegInternal only on the design-tool default path. The other paths
        /// do not read it.
        /// </summary>
        private bool addGO;

        #endregion

        #region Private Properties

        /// <summary>
        /// Resolved once, at construction, from the zone's control type when the caller gives none.
        /// Later changes to the zone's control type do not affect it.
        /// </summary>
        private LoadType loadType;

        /// <summary>
        /// Type of load
        /// </summary>
        internal LoadType LoadType
        {
            get { return loadType; }
        }

        /// <summary>
        /// Stays at its default unless the six-argument constructor is used. ExecuteDo writes it
        /// only when it differs from VoltageTypes.Undefined.
        /// </summary>
        private VoltageTypes voltage;

        /// <summary>
        /// Zero unless the six-argument constructor is used. It is written to the fixture whenever
        /// the load type supports zoning, so the other overloads set a wattage of 0.
        /// </summary>
        private uint wattage;

        private Zone zone;

        #endregion

        /// <summary>
        /// Read only by UndoDo, to build the localized error text.
        /// </summary>
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewSwitchLegAndAssignToZoneCommand"/> class.
        /// </summary>
        /// <param name="parentArea">The parent area</param>
        /// <param name="zone">The zone to add to</param>
        /// <param name="addGO">Flag to determine if Pico Buttons Graphical Objects should be added to the Pico Control.</param>
        public AddNewSwitchLegAndAssignToZoneCommand(Area parentArea, Zone zone, bool addGO)
            : base(parentArea)
        {
            this.addGO = addGO;
            this.zone = zone;
            // zone is dereferenced here, so a null zone fails at construction rather than when the
            // command executes.
            loadType = Belridor.Gulliver.InfoObjects.ReferenceInfo.LoadTypeReference.Instance.GetDefaultLoadTypeForControlType(zone.ControlType);
        }

        /// <summary>
        /// Intializes a new isntance of the <see cref="AddNewSwitchLegAndAssignToZoneCommand"/> class.
        /// </summary>
        /// <param name="parentArea">The parent area</param>
        /// <param name="zone">The zone</param>
        /// <param name="loadType">The load type to assign</param>
        /// <param name="addGO">Flag to determine if Pico Buttons Graphical Objects should be added to the Pico Control.</param>
        public AddNewSwitchLegAndAssignToZoneCommand(Area parentArea, Zone zone, LoadType loadType, bool addGO)
            : base(parentArea)
        {
            this.addGO = addGO;
            this.zone = zone;

            // Example: passing LoadType.Undefined behaves exactly like the three-argument
            // constructor and takes the zone's default load type.
            if (loadType != LoadType.Undefined)
            {
                this.loadType = loadType;
            }
            else
            {
                this.loadType = Belridor.Gulliver.InfoObjects.ReferenceInfo.LoadTypeReference.Instance.GetDefaultLoadTypeForControlType(zone.ControlType);
            }
        }



        /// <summary>
        /// Intializes a new isntance of the <see cref="AddNewSwitchLegAndAssignToZoneCommand"/> class.
        /// </summary>
        /// <param name="parentArea">The parent area</param>
        /// <param name="zone">The zone</param>
        /// <param name="loadType">The load type to assign</param>
        /// <param name="addGO">Flag to determine if Pico Buttons Graphical Objects should be added to the Pico Control.</param>
        public AddNewSwitchLegAndAssignToZoneCommand(Area parentArea, Zone zone, LoadType loadType, VoltageTypes voltage, uint wattage, bool addGO)
            : this(parentArea, zone, loadType, addGO)
        {
            // The chained constructor has already resolved the load type before voltage and
            // wattage are stored.
            this.voltage = voltage;
            this.wattage = wattage;
        }

        #endregion
        
        /// <summary>
        /// Performs the actions.
        /// </summary>
        protected override void ExecuteDo()
        {
            var target = (Area)Target;

            // The check runs before any child is created, so a zone from another area leaves the
            // target area unchanged.
            if (!target.Equals(zone.BelridorParent))
            {
                throw new ArgumentException("The new switchleg's area and the zone's area need to be the same for zoning.");
            }

			SwitchLeg switchLeg;
			// Shade zones get dedicated shade switch-leg types. Every other zone falls to the
			// default case.
			switch (zone.ObjectType)
            {
                case ObjectType.SpectrSerenaUltraWaveShade:
                    switchLeg = (SwitchLeg)target.AddNewChildInternal(ObjectType.UltraWaveShadeSwitchLeg);
                    break;
                case ObjectType.SpectrUnthemedUltraWaveShade:
                case ObjectType.ShadeSelectUltraWaveShadeRoller:
                    switchLeg = (SwitchLeg)target.AddNewChildInternal(ObjectType.UltraWaveRollerShadeSwitchLeg);
                    break;
				default:
					// Design-tool products create the leg with the resolved load type and the
					// graphical flag. Other products add a bare SwitchLeg child.
					if (Belridor.Gulliver.Infrastructure.Configuration.GulliverConfiguration.Instance.ProductType.IsDesignToolProduct())
					{
                        switchLeg = (SwitchLeg)target.AddNewSwitchLegInternal(LoadType, addGO);
					}
					else
					{
                        switchLeg = (SwitchLeg)target.AddNewChildInternal(ObjectType.SwitchLeg);
                    }
                    break;
            }

			// LoadType is the property, which returns the load type resolved at construction.
			if (LoadType.DoesLoadTypeSupportZoning())
            {
                // Index 0 requires the newly created leg to carry at least one fixture assignment.
                switchLeg.GetFixtureAssignments()[0].AssignedFixture.LoadType = LoadType;
                switchLeg.GetFixtureAssignments()[0].AssignedFixture.FixtureWattage = wattage;
                if (voltage != VoltageTypes.Undefined)
                {
                    switchLeg.GetFixtureAssignments()[0].AssignedFixture.Voltage = voltage;
                }
            }
            else
            {
                // For load types that do not support zoning, the requested type is not written.
                // The fixture takes the zone's default instead, and its wattage and voltage are
                // left as the area created them.
                switchLeg.GetFixtureAssignments()[0].AssignedFixture.LoadType = Belridor.Gulliver.InfoObjects.ReferenceInfo.LoadTypeReference.Instance.GetDefaultLoadTypeForControlType(zone.ControlType);
            }

            // Assignment comes last, so the zone receives a leg whose fixture data is already set.
            zone.AssignItemInternal(switchLeg);
        }

        protected override void UndoDo()
        {
            throw new Exception(stringManager.GetExceptionString(I18NStringKey.CommandDoesNotSupportInternal, GetName(), "UndoDo"));
        }

        protected override string GetName()
        {
            return "AddNewSwitchLegAndAssignToZoneCommand";
        }

        /// <summary>
        /// Gets the array of command parameters
        /// </summary>
        public override object[] CommandParameters
        {
            get { return new object[] { zone, Target, loadType }; }
        }
    }
}
