/*
 * Models one fixture entry inside a load (switch leg): which fixture the entry uses, how many of
 * that fixture there are, and how that count matches the items drawn on the floor plan. The static
 * constructor registers the validation rules that run when this type changes its assigned fixture
 * or its fixture count, on zone-type change commands and on delete commands. Changes come in
 * through SetPropertyInternalWithoutValidation and through SetAssociatedFixture and
 * SetAssignedFixture. These keep the per-fixture assignment counts, the per-floor shade counts,
 * the project licenses and the parent load's links, interfaces and auto-added controller up to
 * date. fixture_PropertyChanged reacts to edits made on the fixture itself. Almost every member
 * reads or changes the parent through BelridorParent and casts it to SwitchLeg, so a SwitchLeg
 * parent is a precondition for nearly all of the class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using System.Drawing;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Point = System.Windows.Point;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This class represents a SwitchLegFixtureAssignment.
    /// </summary>
    public partial class SwitchLegFixtureAssignment : FixtureAssignment, IQuotableProduct, IConfigurableProduct
    {
        #region Constructors

        /// <summary>
        /// Runs once per type, before first use, so each rule below is registered a single time.
        /// Each Create call ties a rule to a trigger and to the message key shown when the rule
        /// fails. The trigger is either a property name on this type or a command type. A rule that
        /// must fire on several triggers is registered once per trigger, which is why several rule
        /// types appear two or three times.
        /// </summary>
        static SwitchLegFixtureAssignment()
        {
            // Rules keyed on Fixture.AssignedFixturePropertyName are checked when a different
            // fixture is set on this assignment, which happens through the AssignedFixture case of
            // SetPropertyInternalWithoutValidation.
            LoadTypeCompatibleWithLoad.Create(typeof (SwitchLegFixtureAssignment), Fixture.AssignedFixturePropertyName,
                I18NStringKey.fixtureAssign_fixtureAssignmentValidation_IncompatibleLTHTFT_errorMessage);
            LoadAssignedToCompatibleLinkRule.Create(typeof (SwitchLegFixtureAssignment),
                Fixture.AssignedFixturePropertyName, I18NStringKey.cannotAssignLoadToLinkFailureMessage);
            // For command triggers, the argument order follows each rule's own Create overload.
            // This rule passes the command type first, while the next rule passes it second, so
            // keep each rule's own order when adding triggers.
            LoadAssignedToCompatibleLinkRule.Create(typeof (ChangeZoneTypeCommand), typeof (SwitchLegFixtureAssignment),
                I18NStringKey.cannotAssignLoadToLinkFailureMessage);

            // Checks the load against its switch leg controller, both on fixture change and, in
            // the next call, on a zone-type change command.
            SwitchLegAssignedToCompatibleSwitchLegController.Create(typeof (SwitchLegFixtureAssignment),
                Fixture.AssignedFixturePropertyName, I18NStringKey.cannotAssignLoadToLinkFailureMessage);
            SwitchLegAssignedToCompatibleSwitchLegController.Create(typeof (SwitchLegFixtureAssignment),
                typeof(ChangeZoneTypeCommand), I18NStringKey.cannotAssignLoadToLinkFailureMessage);

            // Emergency and night-light compatibility is checked for both fixture changes and
            // zone-type changes, with the same message key for each.
            LoadTypeIsCompatibleWithEmergencyAndNightLightMode.Create(typeof(SwitchLegFixtureAssignment),
                Fixture.AssignedFixturePropertyName, I18NStringKey.fixtureAssign_fixtureAssignmentValidation_EmergencyAndNightLightorOnlyOneFixture_errorMessage);
            LoadTypeIsCompatibleWithEmergencyAndNightLightMode.Create(typeof(SwitchLegFixtureAssignment),
                typeof(ChangeZoneTypeCommand), I18NStringKey.fixtureAssign_fixtureAssignmentValidation_EmergencyAndNightLightorOnlyOneFixture_errorMessage);

            // Registered only for the fixture trigger. A zone-type change command does not run
            // this rule from this constructor.
            SWLwithDaliEmergencyUnitLoadCannotBeZoned.Create(typeof(SwitchLegFixtureAssignment), Fixture.AssignedFixturePropertyName,
                I18NStringKey.fixtureAssign_cannotAssignDaliEmergencyLoadSwitchlegToZone_failureMessage);

            // Registered only for the fixture trigger, with its own message key.
            MultiSWLZonesCannotBeAssignedtoZCUIWithSWLC.Create(typeof (SwitchLegFixtureAssignment),
                Fixture.AssignedFixturePropertyName,
                I18NStringKey.fixtureAssignmentValidation_MultiSWLZonesCannotBeAssignedtoZCUIWithSWLC_ErrorMessage);
            
            // Link capacity is checked only on fixture change here. No count trigger is registered
            // for this rule in this constructor.
            MaxNumOfLoadsPerLinkRule.Create(typeof (SwitchLegFixtureAssignment), Fixture.AssignedFixturePropertyName,
                I18NStringKey.fixtureAssignmentValidation_maxNumOfLoadsPerLinkRule_failureMessage);

            // Sensor compatibility with a non-eco device and, below, device compatibility are both
            // checked only when the fixture changes.
            IsSensorCompatibleToNonEcoDevice.Create(typeof (SwitchLegFixtureAssignment),
                Fixture.AssignedFixturePropertyName,
                I18NStringKey.fixtureAssign_fixtureAssignmentValidation_IsSensorCompatibleToNonEcoDevice_errorMessage);

            LUTELICompatibleDeviceRule.Create(typeof (SwitchLegFixtureAssignment), Fixture.AssignedFixturePropertyName, I18NStringKey.fixtureAssign_equAssignment_NotCompatibleToDevice_error);

            // Applies to the emergency status of all loads on a non-eco device. It runs when this
            // assignment's fixture changes.
            NonEcoDeviceHasLoadsWithSameEmergencyStatus.Create(typeof(SwitchLegFixtureAssignment), Fixture.AssignedFixturePropertyName, I18NStringKey.allLoadsConnectedToANonEcoDeviceMustHaveEitherNormalOrEmergencyStatus_rule_errorMessage);

            // Keyed by the literal "NumberOfFixtures" rather than a constant. Every string-keyed
            // registration below depends on that text matching the property name that
            // NumberOfFixtures changes raise.
            FixtureQuantityEditable.Create(typeof (SwitchLegFixtureAssignment), "NumberOfFixtures", I18NStringKey.fixtureAssignNumberOfFixtures_fixtureQuantityEditable_error);

            // Registered under a warning message key and triggered only by a fixture change.
            MaxChannelCountOnDMX.Create(typeof (SwitchLegFixtureAssignment), Fixture.AssignedFixturePropertyName, I18NStringKey.dmxOutputMustNotExceedMaxChannelCount_warningMessage);

            // These two calls pass no message key. They cover both triggers because a different
            // fixture or a different count each change the total wattage that the NumberOfFixtures
            // setter reports.
            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(SwitchLegFixtureAssignment), Fixture.AssignedFixturePropertyName );
            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(SwitchLegFixtureAssignment), "NumberOfFixtures");
            // Registered for both triggers, with different message keys: a count change reports
            // the power message, and a fixture change reports the power-and-voltage message.
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof (SwitchLegFixtureAssignment), "NumberOfFixtures", I18NStringKey.fixtureAssign_powerCompatibleWithSwitchLegController_Rule_failureMessage);
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(SwitchLegFixtureAssignment), Fixture.AssignedFixturePropertyName, I18NStringKey.fixtureAssign_powerAndVoltageCompatibleWithSwitchLegController_Rule_failureMessage);

            // Checks that the switch legs in the zone are of compatible types, and reports a
            // warning text when they are not.
            ZoneHasCompatibleSwitchLegsAssigned.Create(typeof (SwitchLegFixtureAssignment),
                Fixture.AssignedFixturePropertyName, I18NStringKey.switchLegTypeMismatchWarningText);

            // Checks zone compatibility with a remote controller when the fixture changes.
            ZoneCompatibleToRemoteMaestro.Create(typeof (SwitchLegFixtureAssignment),
                Fixture.AssignedFixturePropertyName,
                I18NStringKey.switchLeg_assignedLoad_IncompatibleTypesForRemoteMaestro_errorMessage);

            // Registered with the same message key as the link compatibility rules above.
            ZoneAssignedToCompatibleRemoteZoneControlUI.Create(typeof (SwitchLegFixtureAssignment),
                Fixture.AssignedFixturePropertyName, I18NStringKey.cannotAssignLoadToLinkFailureMessage);

            // Checks the phase control setting against a phase-selectable device whenever the
            // fixture is swapped.
            PhaseControlCompatibleForPhaseSelectableDevice.Create(typeof (SwitchLegFixtureAssignment),
                Fixture.AssignedFixturePropertyName,
                I18NStringKey.fixtureAssign_loadPhaseCompatibleWithDevice_errorMessage);

            // Checks that an auto load type fits the device already selected, so a fixture whose
            // load type auto-selects a controller cannot be set against an incompatible one.
            IsAutoLoadTypeCompatibleWithSelectedDevice.Create(typeof (SwitchLegFixtureAssignment),
                Fixture.AssignedFixturePropertyName,
                I18NStringKey.fixtureAssign_autoTypeCompatibleWithSelectedDevice_failureMessage);
            
            // These five merge rules check wiring control type, voltage, matching properties and
            // single use of a fixture within one load. Each one runs whenever the fixture changes.
            OnlySameWiringControlTypesCanBeMergedInLoad.Create(typeof(SwitchLegFixtureAssignment), Fixture.AssignedFixturePropertyName, I18NStringKey.validation_controlType_mergeLoadRules_failureMessage);
            
            FixtureVoltageShouldBeSameWithinLoad.Create(typeof(SwitchLegFixtureAssignment), Fixture.AssignedFixturePropertyName, I18NStringKey.validation_voltage_mergeLoadRules_failureMessage);

            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(SwitchLegFixtureAssignment), Fixture.AssignedFixturePropertyName, I18NStringKey.validation_mergeLoads_failureMessage);

            LoadCannotHaveMultipleFixtureAssignmentsWithSameFixture.Create(typeof(SwitchLegFixtureAssignment), Fixture.AssignedFixturePropertyName, I18NStringKey.validation_fixtureSingleAssignmentWithinLoad_failureMessage);

            // Enclosure power limit for the fixture trigger. The count trigger for the same rule
            // is registered further down.
            MaximumPowerLimitForEnclosure.Create(typeof(SwitchLegFixtureAssignment), Fixture.AssignedFixturePropertyName, I18NStringKey.maximumPowerLimitForEnclosure);

            // These two rules are keyed by the literal "AssignedFixture" rather than the Fixture
            // constant used elsewhere.
            MaxZonesPerLoopRule.Create(typeof (SwitchLegFixtureAssignment), "AssignedFixture", I18NStringKey.validation_maximumZonesPerControlLink);
            MaxAssignedZoneCountOnLink.Create(typeof (SwitchLegFixtureAssignment), "AssignedFixture", I18NStringKey.validation_maximumTemplateZonesPerControlLink);

            // Range and count limits on zones across the configuration and per area, both checked
            // when the fixture changes.
            ZoneNumberRangeChecking.Create(typeof(SwitchLegFixtureAssignment), Fixture.AssignedFixturePropertyName, I18NStringKey.validation_maximumZonesPerConfiguration);

            MaxNumberOfZonesPerArea.Create(typeof(SwitchLegFixtureAssignment), Fixture.AssignedFixturePropertyName, I18NStringKey.validation_maximumDeviceAndZonesPerLocation);

            // A tunable fixture must belong to a fixture group. This ties in with the
            // fixture-group branch of fixture_PropertyChanged, which assigns the group to the
            // load.
            TunableFixtureMustBeInFixtureGroup.Create(typeof(SwitchLegFixtureAssignment), Fixture.AssignedFixturePropertyName, I18NStringKey.validation_tunableFixtureMustBeInFixtureGroup); 

            // The extra argument is read from the localisation reader while the type initialises.
            // It therefore holds the text for the language that is active when this type is first
            // used, and later language changes do not update it.
            CannotAssignDeviceToIncompatiblePowerSupplyDevice.Create(typeof(SwitchLegFixtureAssignment), Fixture.AssignedFixturePropertyName, I18NStringKey.validation_CannotAssignDeviceToIncompatiblePowerSupplyDevice, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ControlLink));

            // Fixture-trigger registration. A second registration of the same rule for
            // ChangeZoneTypeCommand sits at the end of this constructor.
            CannotUpdateFixtureControllerForLoadAlreadyConnected.Create(typeof(SwitchLegFixtureAssignment),
                Fixture.AssignedFixturePropertyName, I18NStringKey.validation_CannotUpdateFixtureControllerForLoadAlreadyConnected);

            // Registered for the fixture trigger and, in the next call, for the zone-type change
            // command, with the message key shown.
            DaylightSensorMustOnDeviceForLoadDaylighting.Create(typeof(SwitchLegFixtureAssignment),
                Fixture.AssignedFixturePropertyName, I18NStringKey.validation_CannotUpdateFixtureControllerForLoadAlreadyConnected);

            DaylightSensorMustOnDeviceForLoadDaylighting.Create(typeof(SwitchLegFixtureAssignment),
                typeof(ChangeZoneTypeCommand), I18NStringKey.validation_CannotUpdateFixtureControllerForLoadAlreadyConnected);

            // Fixture compatibility is checked on both fixture change and zone-type change, with
            // the same sensor-related message key.
            FixtureAssignedToFixtureAssignmentIsCompatible.Create(typeof(SwitchLegFixtureAssignment),
                Fixture.AssignedFixturePropertyName, I18NStringKey.validation_switchLeg_NewAutoTypeIsNotcompatibleWithSensor);

            FixtureAssignedToFixtureAssignmentIsCompatible.Create(typeof(SwitchLegFixtureAssignment), typeof(ChangeZoneTypeCommand),
                I18NStringKey.validation_switchLeg_NewAutoTypeIsNotcompatibleWithSensor);

            // Ballast and fixture count range for PFC loads is registered three times: for the
            // fixture, for the count and, further down, for deletion. The fixture trigger uses a
            // different message key from the other two.
            BallastAndFixtureCountWithinRangeForPFCLoads.Create(typeof(SwitchLegFixtureAssignment), Fixture.AssignedFixturePropertyName,
                I18NStringKey.fixtureAssignment_fixtureAssignmentValidation_errorMessage);

            BallastAndFixtureCountWithinRangeForPFCLoads.Create(typeof(SwitchLegFixtureAssignment), "NumberOfFixtures",
                I18NStringKey.fixtureAssign_numberoffixtures_editable_fixtureassignments_tooltip);

            // Caps how many fixtures one assignment can hold. It is evaluated only on count edits.
            MaxNumFixturesPerLoad.Create(typeof(SwitchLegFixtureAssignment), "NumberOfFixtures",
               I18NStringKey.validation_maximumFixtureCountOnLoad);

            // Circuit length is checked on both triggers, because either a longer fixture or more
            // fixtures lengthen the circuit.
            ValidateFixtureLengthInCircuit.Create(typeof(SwitchLegFixtureAssignment), "NumberOfFixtures", I18NStringKey.validation_fixtureLength_circuitError);
            ValidateFixtureLengthInCircuit.Create(typeof(SwitchLegFixtureAssignment), Fixture.AssignedFixturePropertyName, I18NStringKey.validation_fixtureLength_circuitError);

            // Count trigger for the enclosure power limit registered earlier for the fixture
            // trigger.
            MaximumPowerLimitForEnclosure.Create(typeof(SwitchLegFixtureAssignment), "NumberOfFixtures", I18NStringKey.maximumPowerLimitForEnclosure);

            // Rules triggered by DeleteCommand recheck the wattage, power and PFC count limits
            // when an assignment of this type is deleted.
            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(SwitchLegFixtureAssignment), typeof(DeleteCommand),
                  I18NStringKey.fixtureAssign_powerCompatibleWithSwitchLegController_Rule_failureMessage);

            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(SwitchLegFixtureAssignment), typeof(DeleteCommand),
                  I18NStringKey.fixtureAssign_powerCompatibleWithSwitchLegController_Rule_failureMessage);

            BallastAndFixtureCountWithinRangeForPFCLoads.Create(typeof(SwitchLegFixtureAssignment), typeof(DeleteCommand),
                  I18NStringKey.fixtureAssign_numberoffixtures_editable_fixtureassignments_tooltip);

            // This rule passes the command type first. It applies to deleting an assignment of
            // this type. DeleteInternal separately handles a parent that holds exactly one
            // assignment.
            CannotDeleteLastFixtureAssignmentInASwitchLeg.Create(typeof(DeleteCommand), typeof(SwitchLegFixtureAssignment),
                  I18NStringKey.fixtureAssignment_cannotDodeleteLastFixtureAssignment);

            // Checks inline dimmer compatibility when the fixture changes.
            CanAssignLoadToInlineDimmer.Create(typeof(SwitchLegFixtureAssignment), Fixture.AssignedFixturePropertyName, I18NStringKey.validation_CanAssignLoadToInlineDimmer);

            //When a user-defined fixture is changed from a load type that auto-selects a controller to a load type that doesn't
            //If the user-defined fixture is used on a load, updating it would break compatibility with controller
            CannotUpdateFixtureControllerForLoadAlreadyConnected.Create(typeof(SwitchLegFixtureAssignment),
                typeof(ChangeZoneTypeCommand), I18NStringKey.validation_CannotUpdateFixtureControllerForLoadAlreadyConnected);
        }

        /// <summary>
        /// Reached only through the parameterless Create(). It sets no fixture and no count, so the
        /// object relies on later property loading or cloning to fill them.
        /// </summary>
        private SwitchLegFixtureAssignment()
        {
        }

        //DESIGN: Create() calls are handled in SwitchLeg NewChild. When it calls AddNewFixtureAssignment()
        private SwitchLegFixtureAssignment(String name, SwitchLeg parentSwitchLeg)
            : base(name, parentSwitchLeg)
        {
            // The parent's object type chooses the placeholder fixture. Shade and shutter loads
            // get a ShadeFixture of the matching kind, and any other load gets a plain Fixture.
            // All are named "Override Fixture" and are owned by this assignment.
            switch (parentSwitchLeg.ObjectType)
            {
                case ObjectType.ShadeSwitchLeg:
                case ObjectType.VenetianBlindSwitchLeg:
                    // No fixture is set yet, so SetAssignedFixture takes its first-assignment
                    // branch. That branch accepts this fixture even though it is not user-defined.
                    SetAssignedFixture(ShadeFixture.Create(ObjectType.ShadeFixture, "Override Fixture", this));
                    break;
                case ObjectType.ShutterSwitchLeg:
                    SetAssignedFixture(ShadeFixture.Create(ObjectType.ShutterFixture, "Override Fixture", this));
                    break;
                default:
                    SetAssignedFixture(Fixture.Create("Override Fixture", this));
                    break;
            }
            
            // Every new assignment starts at one fixture. The field is written directly, so the
            // NumberOfFixtures setter's drawing, notification and feed updates do not run during
            // construction.
            numberOfFixtures = 1;
            // SetAssignedFixture already recalculated the fixture's assignment count, but that
            // happened before the count was set. It is recalculated here with the count of one.
            this.AssignedFixture.RecalculateFixtureAssignmentCount(this);
        }

        #endregion

        /// <summary>
        /// Gets the parent switch leg
        /// </summary>
        private SwitchLeg ParentSwitchLeg
        {
            // Returns null when the parent is not a SwitchLeg. Most members below use the result
            // without a null check.
            get
            {
                return this.BelridorParent as SwitchLeg;
            }
        }

        #region IQuotableProduct Members

        /// <summary>
        /// Gets or sets the number of fixtures.
        /// </summary>
        /// <value>The number of fixtures.</value>
        public override uint NumberOfFixtures
        {
            get
            {
                // Returns the backing field, which the constructor, the setter and the split and
                // merge helpers keep in step with the drawn items.
                return this.numberOfFixtures;
            }
            // Does work only on a real change. Drawn items are reconciled while the field still
            // holds the old count. Then the field is written, the fixture's assignment count is
            // refreshed, count and wattage changes are raised on this object, the total quantity
            // is raised on the parent, and the feed is updated.
            protected set
            {
                if (this.numberOfFixtures != value)
                {
                    // Acts on the current drawn-item collection. For example, going from 3
                    // fixtures to 5 with three drawn items adds two items, while a load with a
                    // single drawn item keeps that one item.
                    this.AddOrRemoveGraphicalObjectsIfRequired((int)value);
                    this.numberOfFixtures = value;
                    // The fixture keeps a count across its assignments, so it is recalculated
                    // after the new count is stored.
                    this.AssignedFixture.RecalculateFixtureAssignmentCount(this);
                    this.RaisePropertyChangeAndMarkDirty(NumberOfFixturesPropertyName);
                    this.RaisePropertyChangeAndMarkDirty(TotalWattagePropertyName);
                    // The parent's total fixture quantity depends on this count, so the parent
                    // raises its own change after this object has updated.
                    this.BelridorParent.RaisePropertyChangeAndMarkDirty(TotalFixtureQuantityPropertyName);
                    this.UpdateSelectedFeed();
                }
            }
        }
        #endregion
        #region Public Properties

        /// <summary>
        /// Keeps the parent's switch leg groups that are not deleted and whose fixture group equals
        /// this fixture's group. Where is lazy, so the filter runs again on each enumeration.
        /// </summary>
        public override IEnumerable<SwitchLegGroup> AssociatedSwitchLegGroups
        {
            get
            {
                return this.ParentSwitchLeg.GetAssociatedSwitchLegGroups().Where(
                    swlg => !swlg.IsDeleted && swlg.AssociatedFixtureGroup.Equals(this.AssignedFixture.AssociatedFixtureGroup));
            }
        }

        /// <summary>
        /// Returns the communications master device of the parent's zonable controller only when a
        /// fixture is set and that device was auto-added with a load. In every other case,
        /// including a load with no controller, it returns null.
        /// </summary>
        public override DomainDeviceBase AutoAssociatedControllerDevice
        {
            get
            {
                SwitchLeg parentSLeg = this.BelridorParent as SwitchLeg;
                if(this.AssignedFixture != null &&
                    parentSLeg.ZonableControllerAssignedTo != null && 
                    parentSLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice!= null &&
                    parentSLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice.IsAutoAddedWithLoad)
                {
                    return parentSLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice;
                }
                return null;
            }
        }


        /// <summary>
        /// Gets or sets the default assigned graphical object.
        /// </summary>
        /// <value>The default assigned graphical object.</value>
        public override GraphicalDomainObjectBase DefaultAssignedGraphicalObject
        {
            get
            {
                // For a device-hosted load, the drawn item kept on the device switch leg takes
                // priority over the stored default. The setter always writes the base value, so
                // for such parents the getter does not return what was set.
                DeviceSwitchLeg deviceSwitchLeg = BelridorParent as DeviceSwitchLeg;
                if(deviceSwitchLeg != null)
                {
                    return deviceSwitchLeg.GetAssignedGraphicalObject();
                }
                return base.DefaultAssignedGraphicalObject;
            }
            set
            {
                base.DefaultAssignedGraphicalObject = value;
            }
        }

        #region IBallast Members

        internal override EmergencyModeType EmergencyModeType
        {
            get
            {
                // Emergency mode and eligibility come from the parent load, so every assignment in
                // one load reports the same values.
                return this.ParentSwitchLeg.EmergencyModeType;
            }
        }

        internal override bool CanSetAsEmergency
        {
            get
            {
                return this.ParentSwitchLeg.CanSetAsEmergency;
            }
        }

        /// <summary>
        /// Gets the associated controller device if any, else null
        /// </summary>
        /// <value>The associated controller device.</value>
        public override DomainDeviceBase ControllerDevice
        {
            get
            {
                // The controller device is the parent of the zonable controller the load is
                // assigned to. It is null when the load is unassigned, or when that parent is not
                // a DomainDeviceBase.
                return this.ParentSwitchLeg.ZonableControllerAssignedTo?.BelridorParent as DomainDeviceBase;
            }
        }

        /// <summary>
        /// Gets the associated ballast link if any, else null
        /// </summary>
        /// <value>The associated ballast link.</value>
        public override Link AssociatedBallastLink
        {
            get
            {
                // Ballast link and link colour are both read from the parent load, so all
                // assignments of a load share them.
                return this.ParentSwitchLeg.AssociatedBallastLink;
            }
        }

        public override GraphicalLinkColorAssociation AssociatedGraphicalLinkColorAssociation
        {
            get
            {
                return this.ParentSwitchLeg.AssociatedGraphicalLinkColorAssociation;
            }
        }
        #endregion

        #endregion

        #region IFabricared Members

        public bool IsConfigurableProduct
        {
            // The configurable-product members forward to the assigned fixture. With no fixture
            // set they return false, ConfigurableProductFamily.Undefined or null.
            get { return this.AssignedFixture?.IsConfigurableProduct ?? false; }
        }

        public ConfigurableProductFamily ConfigurableProductFamily
        {
            get { return this.AssignedFixture?.ConfigurableProductFamily ?? ConfigurableProductFamily.Undefined; }
        }

        public IProductConfigurationInformation ConfigurationInformation
        {
            get { return this.AssignedFixture?.ConfigurationInformation; }
        }


        #endregion
        #region Public Method

        /// <summary>
        /// Creates an assignment already bound to its parent load, with a placeholder fixture
        /// matched to the load kind and a count of one.
        /// </summary>
        internal static SwitchLegFixtureAssignment Create(string name, SwitchLeg parentSwitchLeg)
        {
            return new SwitchLegFixtureAssignment(name, parentSwitchLeg);
        }


        /// <summary>
        /// Creates a new object by using specified data.
        /// </summary>
        /// <returns>A new instance of FixtureAssignment.</returns>
        internal static SwitchLegFixtureAssignment Create()
        {
            // Creates an empty instance with no parent, fixture or count.
            return new SwitchLegFixtureAssignment();
        }

        #endregion

        #region Overriden Methods
        /// <summary>
        /// Delete This SwitchLeg FixtureAssignment.
        /// Unassign from the parent zone.
        /// </summary>
        protected override void DeleteInternal()
        {
            // Receptacle devices are handled first. If any associated device points back to this
            // assignment, every associated receptacle device is deleted, together with any control
            // station that ends up empty.
            if (GetAssociatedReceptacleDevices().Any(device => this.Equals(device.AssociatedFixtureAssignment)))
            {
                GetAssociatedReceptacleDevices().ToList().ForEach(device=>DeleteReceptacleDevice(device));
            }

            // Once the object is already marked deleted, a repeat call does nothing beyond the
            // receptacle step.
            if (!this.IsDeleted)
            {
                // The fixture is kept before the base delete so the auto-added controller check at
                // the end can compare the old fixture with what remains.
                Fixture oldFixture = null;
                if (this.AssignedFixture != null)
                {
                    oldFixture = this.AssignedFixture;
                }
                SwitchLeg parentSwitchLeg = this.BelridorParent as SwitchLeg;

                DomainObjectBase oldController = null;
                // When this is the parent's only assignment, the auto-added controller is captured
                // and the parent is told its last assignment is going. Both happen before the base
                // delete runs, and only in that case can the controller be deleted at the end.
                if (parentSwitchLeg.GetFixtureAssignments().Count == 1)
                {
                    oldController = this.AutoAssociatedController;
                    parentSwitchLeg.OnLastFixtureAssignmentDeleted();
                }

                // The base delete runs after that capture. The parent is refreshed only if it is
                // still alive, which guards against a parent deleted along the way.
                base.DeleteInternal();
                if (!parentSwitchLeg.IsDeleted)
                {
                    // The load type is recomputed without this assignment, then the wattage change
                    // is raised and the load interface and feed are refreshed.
                    parentSwitchLeg.RecalculateLoadType();
                    OnPropertyChanged(TotalWattagePropertyName);// Raised for TotalWattage as Fixture wattage is always fixture.FixtureWattage + EB overhead
                    parentSwitchLeg.UpdateLoadInterface();
                    parentSwitchLeg.UpdateSelectedFeed();
                }
                //CleanUp
                if (this.AssignedFixture != null)
                {
                    // When IsDeleted is already set, SetAssociatedFixture only adjusts the
                    // per-floor shade counts, re-evaluates the license for the fixture's load type
                    // and clears the lazy fixture reference.
                    this.SetAssociatedFixture(null);
                }
                // A controller is captured only when this was the last assignment. It is deleted
                // only if ShouldDeleteAutoAddedController, given the old fixture and the fixture
                // that remains, agrees.
                if (oldController != null && ShouldDeleteAutoAddedController(oldFixture, this.AssignedFixture, oldController))
                {
                    oldController.Delete(false);
                }
            }
        }

        /// <summary>
        /// Decides whether FixtureAssignment object's GraphicalObject could be created
        /// On Switch Leg, shouldn't support Graphical Item,
        /// When it is created (i.e. assogned to Zone)
        /// GraphicalFixture Assignment should be created 
        /// </summary>
        /// <returns>Returns false if BelridorParent's ObjectType is SwitchLeg(i.e. undefined switch leg) else true is returned</returns>
        internal override bool SupportGraphicalObject()
        {
            // Receptacle loads on products that support receptacle loads skip both inner checks
            // and return false.
            if (this.AssignedFixture.LoadType != LoadType.ReceptacleDevice
                || !GulliverConfiguration.Instance.ProductType.IsReceptacleDeviceWithLoadSupported())
            {
                // HVAC loads go on only when the second product check passes. All other loads
                // reach the parent-type test.
                if (!LoadTypeExtensionMethods.IsHvac(this.AssignedFixture.LoadType)
                    || GulliverConfiguration.Instance.ProductType.IsQuantumResiProduct())
                {
                    // True only for a parent whose type is exactly ObjectType.SwitchLeg. Any more
                    // specific switch leg type gets false.
                    return (this.BelridorParent.ObjectType == ObjectType.SwitchLeg);
                }
            }
            return false;
        }

        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            // Stays null, and is returned as null, when the target parent is neither an Area nor a
            // SwitchLeg.
            FixtureAssignment fixtureAssignment = null;
            if (parent is Area) // Clone to Area or from Undefined Switchleg to Area
            {
                // Cloning into an area clones the whole parent load. This assignment's clone is
                // then looked up in the clipboard cache rather than created here.
                SwitchLeg parentSWLeg = this.BelridorParent as SwitchLeg;

                parentSWLeg.Clone(parent);

                // True only when every drawn fixture item of this assignment is new-style. An
                // assignment with no drawn fixture items also gives true, because All returns true
                // for an empty sequence.
                bool iserAllNewStyle = GetAssignedGraphicalObjects()
                    .OfType<GraphicalFixtureAssignment>().All(gfa => gfa.IsNewStyleAssignment);

                fixtureAssignment = ClipboardContext.Instance.Cache[this] as FixtureAssignment; //Clipboard context will have the cloned SL

                // Each sibling's clone is taken from the cache. It is deleted, and its cache entry
                // removed, when this assignment is all new-style or when the sibling's own items
                // are all new-style. Old-style siblings survive only when this assignment has an
                // old-style item.
                foreach (FixtureAssignment fa in parentSWLeg.GetFixtureAssignments())
                {
                    FixtureAssignment clonedFA = ClipboardContext.Instance.Cache[fa] as FixtureAssignment;
                    IEnumerable<GraphicalFixtureAssignment> graphicalFAs = fa.GetAssignedGraphicalObjects().OfType<GraphicalFixtureAssignment>();
                    if (clonedFA != fixtureAssignment)
                    {
                        if (iserAllNewStyle || graphicalFAs.All(gfa => gfa.IsNewStyleAssignment))
                        {
                            clonedFA.Delete();
                            ClipboardContext.Instance.Cache.Remove(fa);
                        }
                    }
                }
            }
            else if (parent is SwitchLeg)  // Clone to Load (SwitchLeg)
            {
                SwitchLeg parentSwLeg = parent as SwitchLeg;
                // Cloning into a load reuses a cached clone or adds a new assignment to the target
                // load.
                fixtureAssignment = this.CloneFixtureAssignment(parentSwLeg, this);

                // If any drawn item of this assignment is old-style, every sibling assignment that
                // also has an old-style item is cloned into the same target load. Because of the
                // cache, each sibling is cloned at most once per clipboard operation.
                if(GetAssignedGraphicalObjects().OfType<GraphicalFixtureAssignment>().Any(gfa => !gfa.IsNewStyleAssignment))// If the fa is cloned, from load window then clone other simple shade level fas 
                {
                    foreach (FixtureAssignment oldFA in ParentSwitchLeg.ObservableFixtureAssignments.Where(fa => fa != this && fa.GetAssignedGraphicalObjects().OfType<GraphicalFixtureAssignment>().Any(gfa => !gfa.IsNewStyleAssignment)))
                    {
                        this.CloneFixtureAssignment(parentSwLeg, oldFA);
                    }
                }
            }

            return fixtureAssignment;
        }

        /// <summary>
        /// The clipboard cache maps a source assignment to its clone, so repeated calls for the
        /// same source return the same clone. Properties are copied only when a new clone is
        /// created.
        /// </summary>
        private FixtureAssignment CloneFixtureAssignment(SwitchLeg parentSWL, FixtureAssignment oldFA)
        {
            FixtureAssignment cloneFA;
            if (ClipboardContext.Instance.Cache.ContainsKey(oldFA))
            {
                cloneFA = ClipboardContext.Instance.Cache[oldFA] as FixtureAssignment;
            }
            else
            {
                // The clone is added to the cache right after creation and before properties are
                // copied. A nested lookup for the same source during the copy therefore finds it.
                cloneFA = parentSWL.AddNewFixtureAssignment();
                ClipboardContext.Instance.Cache.Add(oldFA, cloneFA);
                this.CopySingleChildProperty(cloneFA);
            }
            return cloneFA;
        }

        /// <summary>
        /// Assign child object to the current parent object.This method assign the parent
        /// to the child object.It also raise the relevent events and set the Dirty flag.
        /// </summary>
        /// <param name="child">The domain object to be assign.</param>
        internal override void AssignItemInternal(ProjectDomainObjectBase child)
        {
            // Drawn fixture items are assigned through the base and then forced into emergency
            // when the parent is always-emergency. They are also forced when the load type
            // supports emergency only with an emergency controller and the mode is an emergency
            // mode. && binds tighter than ||, so that last pair is tested together.
            if (child.ObjectType == ObjectType.GraphicalFixtureAssignment)
            {
                GraphicalFixtureAssignment graphicalFixAss = (GraphicalFixtureAssignment)child;
                base.AssignItemInternal(graphicalFixAss);
                // If the Parent Switchleg is emergency then it should be only emergency, so set as emergency
                if (ParentSwitchLeg.IsAlwaysEmergency() || ParentSwitchLeg.LoadType.SupportsEmergencyOnlyWithEmergencyController() && ParentSwitchLeg.EmergencyModeType.IsEmergencyModeType())
                {
                    graphicalFixAss.IsSetAsEmergency = true;
                }
            }
            else
            {
                // Every other child type is assigned by the base with no extra handling.
                base.AssignItemInternal(child);
            }
        }

        #region Property ReSetter

        /// <summary>
        /// For the two properties handled here, returns the value held before the call. Other names
        /// go to the base, whose return value is passed through.
        /// </summary>
        internal override object SetPropertyInternalWithoutValidation(string propertyName, object propertyValue)
        {
            object returnValue;
            switch (propertyName)
            {
                    #region AssignedFixture
                case Fixture.AssignedFixturePropertyName:
                    returnValue = this.AssignedFixture;
                    // The value is cast to Fixture, so any other type throws. The comparison is by
                    // reference, and setting the same fixture does nothing but return it.
                    if (returnValue != (Fixture)propertyValue)
	                {
                        // The base applies the new fixture. After this call, oldFixture holds the
                        // previous fixture and AssignedFixture the new one.
                        base.SetPropertyInternalWithoutValidation(propertyName, propertyValue);

                        Fixture oldFixture = (Fixture)returnValue;
	                    SwitchLeg loadItem = BelridorParent as SwitchLeg;
                        // Moving from a user-defined fixture to a standard one gives the default
                        // drawn item the parent's emergency state. All other drawn items are then
                        // deleted, leaving only the default.
                        if (oldFixture.IsUserDefined && !this.AssignedFixture.IsUserDefined)
                        {
                            GraphicalFixtureAssignment gFa = (GraphicalFixtureAssignment)this.DefaultAssignedGraphicalObject;
                            if(gFa != null)
                            {
                                gFa.IsSetAsEmergency = ((SwitchLeg)this.BelridorParent).EmergencyModeType.IsEmergencyModeType();
                            }

                            this.AssignedGraphicalObjectReadOnlyCollection.Where(gDO => gDO != this.DefaultAssignedGraphicalObject).ToList().ForEach(gFA =>
                            {
                                gFA.Delete();
                            });
                        }
                        // The parent's drawn item is refreshed for every change of fixture,
                        // whichever branch ran.
                        loadItem.UpdateAssociatedGraphicalObject(true);
                    }
                    break;
                #endregion

                #region Number of Fixtures
                case NumberOfFixturesPropertyName:
                    if (propertyValue != null)
                    {
                        // Parses the value's text, so a boxed uint, an int or a numeric string are
                        // all accepted. A negative or non-numeric value throws from uint.Parse.
                        uint numberOfFixtureValue = uint.Parse(propertyValue.ToString());
                        returnValue = this.NumberOfFixtures;
                        if (this.NumberOfFixtures != numberOfFixtureValue)
                        {
                            // Goes through the property setter, so drawn items, counts and
                            // notifications are updated first. The interface, the parent's default
                            // drawn item and its emergency mode are refreshed afterwards.
                            this.NumberOfFixtures = numberOfFixtureValue;
                            UpdateInterfaceAndELCD(true);
                            SwitchLeg switchLeg = this.BelridorParent as SwitchLeg;
                            switchLeg.UpdateDefaultGraphicalObjectELCD();
                            switchLeg.ResetEmergencyModeType();
                        }
                    }
                    else
                    {
                        // A null count is rejected with an argument exception naming
                        // propertyValue.
                        throw new BelridorInvalidArgumentException(I18NStringKey.propertyValueCannotBeNull,
                            nameof(propertyValue));
                    }
                    break;
                #endregion

                default:
                    // Every other property goes to the base, which supplies the returned previous
                    // value.
                    returnValue = base.SetPropertyInternalWithoutValidation(propertyName, propertyValue);
                    break;
            }
            return returnValue;
        }
        #endregion

        /// <summary>
        /// Starts from the base parameters and overrides only the emergency fixture count, and only
        /// when the parent is in an emergency mode.
        /// </summary>
        public override FixtureParameters GetFixtureParameters()
        {
            var fixtureParameters = base.GetFixtureParameters();

            SwitchLeg switchLeg = this.BelridorParent as SwitchLeg;
            if (switchLeg != null && switchLeg.EmergencyModeType.IsEmergencyModeType())
            {
                var numEmergencyFixtures = this.NumberOfFixtures;

                // With one drawn item the whole count counts as emergency. With several, only the
                // items flagged as emergency are counted. For example, 4 fixtures drawn as one
                // item give 4, and 4 drawn items with 2 flagged give 2.
                if(this.GetAssignedGraphicalObjects().Count() > 1)
                {
                    numEmergencyFixtures = (uint)GetAssignedGraphicalObjects().Count(gdo => gdo.IsSetAsEmergengy());
                }

                fixtureParameters.NumberOfEmergencyFixtures = numEmergencyFixtures;
            }

            return fixtureParameters;
        }

        #region UnassignItemInternal
        internal override void UnassignItemInternal(ProjectDomainObjectBase child)
        {
            // Receptacle devices are cast directly to ReceptacleControlStationDevice, so a
            // receptacle child of another class throws here.
            if (child.ObjectType == ObjectType.ReceptacleDevice)
            {
                var receptacleDevice = (ReceptacleControlStationDevice)child;

                // On a deleted assignment the device is deleted, and so is its control station if
                // that leaves it empty. On a live one the base only unassigns it.
                if (IsDeleted)
                {
                    DeleteReceptacleDevice(receptacleDevice);
                }
                else
                {
                    base.UnassignItemInternal(receptacleDevice);
                }
            }
            else
            {
                base.UnassignItemInternal(child);
            }
        }
        #endregion

        #region SetParent
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            // Ignores the parent type argument. The parent is always resolved lazily from its id
            // through SwitchLeg.Fetch.
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, SwitchLeg.Fetch));
        }
        #endregion

        #region Hidden Members

        internal override GraphicalDomainObjectBase GetDefaultGraphicalObjectOfParent()
        {
            // Both parent-graphics lookups delegate to the parent load.
            return this.ParentSwitchLeg.GetDefaultGraphicalObject();
        }

        public override IEnumerable<GraphicalDomainObjectBase> GetGraphicalObjectsOfParent()
        {
            return ParentSwitchLeg.GetAssignedGraphicalObjects();
        }
        #endregion

        /// <summary>
        /// Dispatches on the name of the fixture property that changed. Most branches first check
        /// that the sender is the current fixture and otherwise do nothing. The product type, size,
        /// fixture group, options and deletion branches have no such check.
        /// </summary>
        protected override void fixture_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The sender is cast directly, so an event raised by anything other than a Fixture
            // throws.
            Fixture changedFixture = (Fixture)sender;
            if (e.PropertyName == FixtureWattagePropertyName)
            {
                // A wattage change on the current fixture marks this object dirty, raises total
                // wattage and takes the interface update path that may recalculate the ballast
                // interface. It then refreshes the feed.
                if (changedFixture.Equals(this.AssignedFixture))
                {
                    this.RaisePropertyChangeAndMarkDirty(e.PropertyName);
                    this.RaisePropertyChangeAndMarkDirty(TotalWattagePropertyName);// Raised for TotalWattage as Fixture wattage is always fixture.FixtureWattage + EB overhead
                    this.UpdateInterfaceAndELCD(true);
                    this.UpdateSelectedFeed();
                }
            }
            else if (e.PropertyName == JogTimePropertyName || e.PropertyName == TimeToOffPropertyName || e.PropertyName == InterlockDelayPropertyName 
                || e.PropertyName == JogToLatchTimePropertyName || e.PropertyName == PhaseControlPropertyName || e.PropertyName == VoltageCompensationAlgorithmPropertyName)
            {
                // Timing, phase-control and voltage-compensation changes raise the same property
                // name on this object and refresh the interface and drawing info, without asking
                // for a ballast interface recalculation.
                if (changedFixture.Equals(this.AssignedFixture))
                {
                    this.RaisePropertyChangeAndMarkDirty(e.PropertyName);
                    this.UpdateInterfaceAndELCD();
                }
            }
            else if (e.PropertyName == LoadTypePropertyName)
            {
                // On a load-type change the parent recomputes its load type first, so the
                // daylighting and interface updates that follow see the new type. The power panel
                // solution is refreshed last.
                if (changedFixture.Equals(this.AssignedFixture))
                {
                    ((SwitchLeg)this.BelridorParent).RecalculateLoadType();
                    this.RemoveDaylightingIfNotCompatible();
                    this.RaisePropertyChangeAndMarkDirty(TotalWattagePropertyName);
                    //Fixture wattage is always fixture.FixtureWattage + EB overhead
                    this.UpdateInterfaceAndELCD();
                    this.RaisePropertyChangeAndMarkDirty("FixtureLoadType");
                    this.UpdatePowerPanelModelSolution();
                }
            }
            else if(e.PropertyName == FixtureProductTypePropertyName)
            {
                ((SwitchLeg) BelridorParent).RaisePropertyChanged(FixtureProductTypePropertyName);
            }
            else if(e.PropertyName == FixtureSizePropertyName)
            {
                // Size changes are passed on under the same property name without checking which
                // fixture sent them.
                OnPropertyChanged(FixtureSizePropertyName);
            }
            else if (e.PropertyName == ShadeTypePropertyName)
            {
                // A shade-type change on the current fixture first detaches a cellular power
                // supply from the enclosure when the fixture's shade group is not keypad-only. The
                // shade type is then recomputed and the zone's preset assignments refreshed.
                if (changedFixture.Equals(this.AssignedFixture))
                {
                    ShadeSwitchLeg shadeSwitchLeg = this.BelridorParent as ShadeSwitchLeg;
                    // Walks from the load's controller up to its enclosure device. The result is
                    // null when the load has no controller or no such ancestor.
                    var power = shadeSwitchLeg.ZonableControllerAssignedTo?.GetAncestorObject (ObjectType.EnclosureDevice) as EnclosureDevice;
                    if (power != null)
                    {
                        var powerSupply = power?.PowerSupplyOutputAssignedTo;
                        if (powerSupply != null && ((powerSupply.BelridorParent as DomainDeviceBase).ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType).IsCellularPowerSupply()
                            && (this.AssignedFixture as ShadeFixture).ShadeGroupType != ShadeGroupType.KeypadOnly)
                        {
                            powerSupply.UnassignPowerDrawnDevice(power);
                        }
                    }
                    // The type is read before and after RecalculateShadeType, so the link and
                    // panel work below runs only when the shade type actually changed.
                    var oldType = shadeSwitchLeg.ShadeType;
                    shadeSwitchLeg.RecalculateShadeType();
                    ShadeType newType = shadeSwitchLeg.ShadeType;
                    if (shadeSwitchLeg.AssociatedZone != null)
                    {
                        shadeSwitchLeg.AssociatedZone.AddRemoveIhaPresetAssignment();
                    }

                    if (oldType != newType)
                    {
                        shadeSwitchLeg = this.BelridorParent as ShadeSwitchLeg;
                        shadeSwitchLeg.UpdateSwitchLegLinks();
                        // Panels are split into separate loads when the first fixture does not
                        // support couplers. Otherwise the current widths are applied again.
                        if (!(shadeSwitchLeg.AssignedFixture[0] as ShadeFixture).IsShadeCouplerSupported)
                        {
                            SplitFabricPanels();
                        }
                        else
                        {
                            UpdateFabricPanels();
                        }

                    }
                }
            }
            else if (e.PropertyName == FabricPropertyName)
            {
                // Fabric and fabric model number changes each make the shade load recompute the
                // matching value.
                if (changedFixture.Equals(this.AssignedFixture))
                {
                    ((ShadeSwitchLeg)this.BelridorParent).RecalculateFabricType();
                }
            }
            else if (e.PropertyName == FabricModelNumberPropertyName)
            {
                if (changedFixture.Equals(this.AssignedFixture))
                {
                    ((ShadeSwitchLeg)this.BelridorParent).RecalculateFabricModelNumber();
                }
            }
            else if (e.PropertyName == ShadeFixture.DrawSidePropertyName)
            {
                if (changedFixture.Equals(this.AssignedFixture))
                {
                    // After the editability is recomputed, the operator side is reset when it is
                    // not editable, or when it is editable but still at Default. A side the user
                    // chose on an editable load is kept.
                    ShadeSwitchLeg shadeSwitchLeg = this.BelridorParent as ShadeSwitchLeg;
                    shadeSwitchLeg.RecalculateIsOperatorSideEditable();
                    if (!shadeSwitchLeg.IsOperatorSideEditable || (shadeSwitchLeg.IsOperatorSideEditable && shadeSwitchLeg.OperatorSideType == OperatorSideType.Default))
                    {
                        shadeSwitchLeg.ResetShadeOperatorSide();
                    }
                }
            }
            else if (e.PropertyName == IsSmartLoadFixturePropertyName)
            {
                // A smart-load flag change is raised on the parent load, and the count drops to
                // one if the fixture now allows only a single fixture.
                if (changedFixture.Equals(this.AssignedFixture))
                {
                    ((SwitchLeg)this.BelridorParent).RaiseSmartLoadType();
                    MakeSingleFixtureIfCanHaveSingleFixtureOnlyLoad();
                }
            }
            else if (e.PropertyName == SwitchLeg.LowEndPropertyName || e.PropertyName == SwitchLeg.HighEndPropertyName
                    || e.PropertyName == SwitchLeg.PhysicalLowEndPropertyName || e.PropertyName == SwitchLeg.PhysicalHighEndPropertyName)
            {
                // Any of the four end-trim properties changing on the current fixture raises
                // IsCustomized on the load.
                if (changedFixture.Equals(this.AssignedFixture))
                {
                    ((SwitchLeg)this.BelridorParent).RaisePropertyChanged("IsCustomized");
                }
            }
            else if (e.PropertyName == BallastInfoPropertyName)
            {
                if (changedFixture.Equals(this.AssignedFixture))
                {
                    SwitchLeg parentSL = this.BelridorParent as SwitchLeg;
                    // Links and interface are rebuilt only when the load has exactly one ballast
                    // info. The low and high ends are recalculated for the fixture's load type in
                    // every case.
                    if (parentSL.BallastInfo.Count == 1) //Recalculate SwitchLeg Links only when ballast info count is 1
                    {
                        parentSL.UpdateSwitchLegLinks();
                        UpdateInterfaceAndELCD();
                    }
                    parentSL.RecalculateLowEndAndHighEnd(AssignedFixture.LoadType);
                }
            }
            else if (e.PropertyName == BallastInterfacePropertyName)
            {
                if (changedFixture.Equals(this.AssignedFixture))
                {
                    // A ballast interface change can only reduce the count to one, and only when
                    // the fixture now allows a single fixture.
                    MakeSingleFixtureIfCanHaveSingleFixtureOnlyLoad();
                }
            }
            else if (e.PropertyName == ShadeFixture.ShadeCommunicationTypePropertyName)
            {
                // A change of shade communication type detaches the controller device from its
                // shared link and removes power supplies that no longer fit. It then splits or
                // updates the panels, and on DIN clears the shade group's BACnet and integration
                // ids.
                ShadeFixture shadeFixture = changedFixture as ShadeFixture;
                if (changedFixture.Equals(this.AssignedFixture))
                {
                    ShadeSwitchLeg shadeSwitchLeg = this.BelridorParent as ShadeSwitchLeg;
                    if (shadeSwitchLeg == null)
                    {
                        // A non-shade parent ends the handler here, before any other step.
                        return;
                    }

                    if (shadeSwitchLeg.ZonableControllerAssignedTo != null)
                    {
                        var link = (shadeSwitchLeg.ZonableControllerAssignedTo.BelridorParent as DomainDeviceBase).LinkToCommunicationsMasterDevice;
                        if (link != null)
                        {
                            foreach (var linkNode in (shadeSwitchLeg.ZonableControllerAssignedTo.BelridorParent as DomainDeviceBase).ChildLinkNodes)
                            {
                                // Only nodes that are not the link owner are unassigned from the
                                // controller device's link to its communications master.
                                if (!linkNode.LinkNodeInfo.IsLinkOwner)
                                {
                                    link.UnassignLinkNode(linkNode);
                                }
                            }
                        }

                        var power = shadeSwitchLeg.ZonableControllerAssignedTo?.GetAncestorObject(ObjectType.EnclosureDevice) as EnclosureDevice;
                        if (power != null)
                        {
                            var powerSupply = power?.PowerSupplyOutputAssignedTo;
                            if (powerSupply != null)
                            {
                                var newModelType = (powerSupply.BelridorParent as DomainDeviceBase).ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType;
                                // Two supply types stay attached only while the fixture uses the
                                // communication type tested here. Cellular supplies stay attached
                                // only for keypad-only shade groups. A mismatch in either case
                                // unassigns the enclosure device from its supply.
                                if ((newModelType == EnclosureDeviceType.LQRSPS2BTN
                                    || newModelType == EnclosureDeviceType.GRAFIKEyeQuantumPowerSupply) && shadeFixture.ShadeCommunicationType != ShadeCommunicationType.GrafikeEye)
                                {
                                    powerSupply.UnassignPowerDrawnDevice(power);
                                }
                                else if (((newModelType).IsCellularPowerSupply())
                                    && shadeFixture.ShadeGroupType != ShadeGroupType.KeypadOnly)
                                {
                                    powerSupply.UnassignPowerDrawnDevice(power);
                                }
                            }
                        }
                    }

                    // Unlike the shade-type branch, panels are split or updated on every
                    // communication type change, whether or not the shade type changed.
                    if (!shadeFixture.IsShadeCouplerSupported)
                    {
                        SplitFabricPanels();
                    }
                    else
                    {
                        UpdateFabricPanels();
                    }

                    var shadegroup = shadeSwitchLeg.AssociatedZone as ShadeZone;
                    // Applies only to DIN communication on a zone that is a ShadeZone with an
                    // assigned shade group.
                    if (shadeSwitchLeg.ShadeCommunicationType == ShadeCommunicationType.DIN && shadegroup != null && shadegroup.ShadeGroupAssignedTo != null)
                    {
                        // Each id flag is changed inside its own manager's BeginEdit and EndEdit
                        // pair, BACnet first and then integration.
                        BACNetIdManager.GetManager().BeginEdit();
                        shadegroup.ShadeGroupAssignedTo.HasBACNetId = false;
                        BACNetIdManager.GetManager().EndEdit();
                        IntegrationIdManager.GetManager().BeginEdit();
                        shadegroup.ShadeGroupAssignedTo.HasIntegrationId = false;
                        IntegrationIdManager.GetManager().EndEdit();
                    }
                }
            }
            else if(e.PropertyName == "Voltage")
            {
                // Keyed by the literal "Voltage". It raises the voltage property and takes the
                // interface update path that recalculates the ballast interface.
                if (changedFixture.Equals(this.AssignedFixture))
                {
                    this.RaisePropertyChangeAndMarkDirty(VoltagePropertyName);
                    UpdateInterfaceAndELCD(true);
                }
            }
            else if (e.PropertyName == FamilyPropertyName)
            {
                // Any family change deletes the auto-associated device when the load has a
                // controller, even when the sender is not the current fixture. The single-fixture
                // rule then applies only for the current fixture.
                if(((SwitchLeg)BelridorParent).ZonableControllerAssignedTo != null)
                {
                    DeleteAutoAssociatedDevice();
                }
                if (changedFixture.Equals(this.AssignedFixture))
                {
                    MakeSingleFixtureIfCanHaveSingleFixtureOnlyLoad();
                }
            }
            else if(e.PropertyName == AssociatedFixtureGroupPropertyName)
            {
                // When the fixture joins a fixture group that none of the load's switch leg groups
                // already uses, the load is assigned to that group through this assignment.
                if(this.AssignedFixture.AssociatedFixtureGroup != null
                    && !this.ParentSwitchLeg.GetAssociatedSwitchLegGroups().Any(swlg => this.AssignedFixture.AssociatedFixtureGroup.Equals(swlg.AssociatedFixtureGroup)))
                {
                    this.ParentSwitchLeg.AssignFixtureGroup(this.AssignedFixture.AssociatedFixtureGroup, this);
                }
            }
            else if (e.PropertyName == "Options")
            {
                var switchleg = (SwitchLeg)(this.BelridorParent);
                // Options and OptionTypes are handled the same way. An always-emergency fixture
                // puts the load and all its drawn items into emergency mode, and drawing info is
                // refreshed either way.
                if (this.AssignedFixture.IsAlwaysEmergency)
                {
                    switchleg.SetEmergencyForSWLAndGraphicalItem(EmergencyModeType.Emergency, this.GetAssignedGraphicalObjects().OfType<GraphicalObjectBase>().ToList());
                }                
                switchleg.UpdateELCDInfo(true);
            }            
            else if (e.PropertyName == "OptionTypes")
            {
                SwitchLeg switchleg = (SwitchLeg)(this.BelridorParent);
                if (this.AssignedFixture.IsAlwaysEmergency)
                {
                    switchleg.SetEmergencyForSWLAndGraphicalItem(EmergencyModeType.Emergency, this.GetAssignedGraphicalObjects().OfType<GraphicalObjectBase>().ToList());
                }                
                switchleg.UpdateELCDInfo(true);
            }
            else if (e.PropertyName == IsDeletedPropertyName)
            {
                // Deleting a stairwell fixture deletes the device that was auto-added for it.
                if (changedFixture.IsStairwellFixture)
                {
                    DeleteAutoAssociatedDevice();
                }
            }
            else
            {
                // Any other property is left to the base handler.
                base.fixture_PropertyChanged(sender, e);
            }
        }

        /// <summary>
        /// Assigns a copy of the current widths back to the load, so the WindowWidths setter runs
        /// again with the same values.
        /// </summary>
        private void UpdateFabricPanels()
        {
            ShadeSwitchLeg parentsl = (ShadeSwitchLeg)this.BelridorParent;
            var panelWidths = parentsl.WindowWidths.ToList();
            parentsl.WindowWidths = panelWidths;
        }

        /// <summary>
        /// Turns one shade load with N panels into N single-panel loads. The first panel stays on
        /// the original load. Each further panel gets a new shade load in the same area, with the
        /// same fabric and fixture, placed at that panel's point and rotated like the original. For
        /// example, widths [40, 60] with two fixtures leave 40 on the original and give 60 to one
        /// new load.
        /// </summary>
        private void SplitFabricPanels()
        {
            ShadeSwitchLeg oldSwitchLeg = (ShadeSwitchLeg)this.BelridorParent;
            Area parentArea = (Area)oldSwitchLeg.BelridorParent;
            var windowWidths = oldSwitchLeg.WindowWidths.ToList();

            // so as to keep percentages correct when reversing non-symmetrical panels; swap widths on split
            if(oldSwitchLeg.OperatorSideType == OperatorSideType.Right)
            {
                // Reverses the first NumberOfFixtures widths. With widths [30, 50, 20] and three
                // fixtures, the original keeps 20 and the new loads get 50 and 30. The list must
                // hold at least NumberOfFixtures widths, or Reverse and the indexing below throw.
                windowWidths.Reverse(0, (int)NumberOfFixtures);
            }

            var defaultShadeSwitchleg = oldSwitchLeg.DefaultAssignedGraphicalObject as GraphicalShadeSwitchLeg;

            PointData panelPoints = null;
            RotateTransform rotation = null;

            // Panel points and rotation come from the original's drawn item. The rotation pivots
            // on the first panel point, so panel 0 stays where it was.
            if (defaultShadeSwitchleg != null)
            {
                panelPoints = defaultShadeSwitchleg.GetFabricPanelsPoints();
                rotation = new RotateTransform(defaultShadeSwitchleg.DrawingData.RotationAngle, panelPoints.Points[0].X, panelPoints.Points[0].Y);
             }

                ShadeSwitchLeg newSwitchLeg = oldSwitchLeg;

            // Loop index 0 reuses the original load. Only later indexes create new loads.
            for (int i = 0; i < NumberOfFixtures; i++)
                {
                    if (i > 0)
                    {
                        // Each new load is added to the parent area with the original's shade type
                        // and communication type.
                        newSwitchLeg = (ShadeSwitchLeg)parentArea.AddNewShade(oldSwitchLeg.ShadeType, oldSwitchLeg.ShadeCommunicationType);
                        newSwitchLeg.Fabric = oldSwitchLeg.Fabric;
                        // A user-defined fixture is shared by assigning the same object. A
                        // standard fixture has its properties copied into the new load's own
                        // single fixture.
                        if (this.AssignedFixture.IsUserDefined)
                        {
                            newSwitchLeg.SetProperty(Fixture.AssignedFixturePropertyName, this.AssignedFixture);
                        }
                        else
                        {
                            this.AssignedFixture.CopySingleChildProperty(newSwitchLeg.AssignedFixture.Single());
                        }
                        GraphicalShadeSwitchLeg gSwitchLeg = newSwitchLeg.DefaultAssignedGraphicalObject as GraphicalShadeSwitchLeg;

                         if (gSwitchLeg != null) // can be null in case of quantum
                        {
                            // When the new load was drawn on a different floor, its item is moved
                            // onto the original's floor. One count moves from the old floor id to
                            // the new one: in a user-defined fixture's per-floor shade table, else in
                            // the project's undefined shade count.
                            if (defaultShadeSwitchleg.DefaultParentFloor != gSwitchLeg.DefaultParentFloor)
                            {
                                uint oldFloorId = gSwitchLeg.DefaultParentFloor.Id;
                                defaultShadeSwitchleg.DefaultParentFloor.MoveGraphicalitem(gSwitchLeg);
                                if (this.AssignedFixture.IsUserDefined)
                                {
                                    ((ShadeFixture)this.AssignedFixture).ShadeSwitchLegCountOnFloors.Move(oldFloorId, gSwitchLeg.DefaultParentFloor.Id,1);
                                }
                                else
                                {
                                    Project.Fetch().UndefinedShadeCountOnFloors.Move(oldFloorId, gSwitchLeg.DefaultParentFloor.Id, 1);
                                }
                            }

                            // Panel point i is rotated about the first point to give the new
                            // item's centre on the plan.
                            Point newCentroid = rotation.Transform(panelPoints.Points[i]);
                            // The centre decides which area owns the new load. If that is not the
                            // parent area, the load's shade group is moved there.
                            Area underLyingArea = GetUnderLyingArea(parentArea, defaultShadeSwitchleg.DefaultParentFloor, newCentroid);
                            if (underLyingArea != parentArea)
                                underLyingArea.MoveShadeGroup(((ShadeZone)newSwitchLeg.AssociatedZone).ShadeGroupAssignedTo);
                            // The new drawing is a single centred point that keeps the original's
                            // rotation angle.
                            gSwitchLeg.DrawingData = new CompositeShapeData(new SinglePointData(newCentroid, ContentAlignment.MiddleCenter) { RotationAngle = defaultShadeSwitchleg.DrawingData.RotationAngle });
                        }
                    }
                    // Every resulting load, including the original, ends with exactly one width:
                    // the width of its own panel.
                    newSwitchLeg.WindowWidths = new List<double>() { windowWidths[i] };
                    newSwitchLeg.UpdateAssociatedGraphicalObject(true);
                }
        }

        /// <summary>
        /// Picks the area whose drawn shape contains the point. That is the parent area if any of
        /// its shapes contain it, otherwise the first area shape on the sheet that contains it,
        /// otherwise the sheet's warehouse area.
        /// </summary>
        private Area GetUnderLyingArea(Area parentArea, GraphicalSheet graphicalFloorPlan, Point newCentroid)
        {
            Area underLyingArea;
            if (parentArea.AssignedGraphicalObjectReadOnlyCollection.OfType<GraphicalArea>().Any(gA => gA.DrawingData.IsPointWithinShape(newCentroid)))
            {
                underLyingArea = parentArea;
            }
            else
            {
                GraphicalArea graphicalArea = graphicalFloorPlan.ObservableGraphicalObjects
                                                    .OfType<GraphicalArea>()
                                                    .FirstOrDefault(item => item.DrawingData.IsPointWithinShape(newCentroid));//Project or Plug-In imported new Floors may not have Undefined Area.
                if (graphicalArea != null)
                {
                    underLyingArea = graphicalArea.AssociatedDomainObject;
                }
                else
                {
                    underLyingArea = graphicalFloorPlan.GetWarehouseArea();
                }
            }
            return underLyingArea;
        }

        /// <summary>
        /// Setting the count through the property trims drawn items and raises notifications. The
        /// setter does nothing when the count is already 1.
        /// </summary>
        private void MakeSingleFixtureIfCanHaveSingleFixtureOnlyLoad()
        {
            // Remove all the stairwell fixture assignments from Switchleg, if it is stairwell.
            if (!this.AssignedFixture.CanAllowMultipleFixtures || this.AssignedFixture.IsStairwellFixture)
            {
                NumberOfFixtures = 1;
            }
        }

        /// <summary>
        /// Addition and Removal of GraphicalObject if required with number of fixtures
        /// </summary>
        /// <param name="numberOfFixtures"></param>
        private void AddOrRemoveGraphicalObjectsIfRequired(int numberOfFixtures)
        {
            if (DefaultAssignedGraphicalObject != null
                && numberOfFixtures != this.AssignedGraphicalObjectReadOnlyCollection.Count
                && this.AssignedGraphicalObjectReadOnlyCollection.Count != 1)
            {
                if (this.AssignedGraphicalObjectReadOnlyCollection.Count > numberOfFixtures)
                {
                    // Deletes from the end of the collection. The loop ends only because each
                    // Delete removes that item from the collection.
                    while (this.AssignedGraphicalObjectReadOnlyCollection.Count > numberOfFixtures)
                    {
                        this.AssignedGraphicalObjectReadOnlyCollection.Last().Delete();
                    }
                }
                else
                {
                    var graphicalItemsCount = numberOfFixtures - this.AssignedGraphicalObjectReadOnlyCollection.Count;
                    for (int i = 0; i < graphicalItemsCount; i++)
                    {
                        AddGraphicalItem();
                    }
                }
            }
            // Runs whether or not any item was added or removed.
            ResetDefaultAssignedGraphicalObjectIfRequired();
        }

        private void DeleteReceptacleDevice(ReceptacleControlStationDevice receptacleDevice)
        {
           // The control station is read before the device is deleted. It is deleted too when that
           // leaves it with no devices.
           var controlStation = (ControlStation) receptacleDevice.BelridorParent;
            receptacleDevice.Delete();
            if(controlStation.ObservableControlStationDevices.Count ==0)
            {
                controlStation.Delete();
            }
        }

        /// <summary>
        /// Keeps the auto-added controller consistent with the new fixture, then tops up drawn
        /// items, revalidates area daylight use and removes incompatible daylighting. Nothing
        /// happens when the fixture did not change.
        /// </summary>
        protected override void OnAssignedFixtureChanged(Fixture oldFixture, DomainObjectBase oldController)
        {
            SwitchLeg parentSwitchLeg = (SwitchLeg)this.BelridorParent;

            if(oldFixture != this.AssignedFixture)
            {
                // Gaining an integrated controller, from no fixture or from a fixture without one,
                // auto-adds a device. This happens only when the load belongs to no matching
                // switch leg group.
                if (((oldFixture == null || !oldFixture.HasIntegratedController) && this.AssignedFixture != null && this.AssignedFixture.HasIntegratedController)
                    && (AssociatedSwitchLegGroups.Any() == false))
                {
                    this.AutoAddDeviceAndAssignLoad();
                }
                else if (oldFixture is ShadeFixture && this.AssignedFixture is ShadeFixture)
                {
                    // A shade-to-shade change keeps the controller and only swaps its model for
                    // the new fixture's communication type.
                    RecalculateShadeCommunicationType(((ShadeFixture)this.AssignedFixture).ShadeCommunicationType);
                }
                else if (oldFixture != null && oldFixture.HasIntegratedController && this.AssignedFixture != null && this.AssignedFixture.HasIntegratedController)
                {
                    // Between two integrated-controller fixtures, a change in the stairwell flag
                    // replaces the controller outright.
                    if (oldFixture.IsStairwellFixture != AssignedFixture.IsStairwellFixture)
                    {
                        oldController.Delete(false);
                        this.AutoAddDeviceAndAssignLoad();
                    }
                    else if (this.AssignedFixture.FixtureControllerModelInfo != null)
                    {

                        // Flipping the smart-load flag either way unassigns the load first.
                        // AssignLoad connects smart loads to a digital link and other loads to a
                        // switch leg controller.
                        if (oldFixture.IsSmartLoadFixture && !this.AssignedFixture.IsSmartLoadFixture ||
                            !oldFixture.IsSmartLoadFixture && this.AssignedFixture.IsSmartLoadFixture)
                        {
                            UnassignSwitchLeg(parentSwitchLeg);
                        }

                        Enclosure oldEnclosure = oldController as Enclosure;
                        // Controller types come from each fixture's controller model info through
                        // the calculator. A type change replaces the controller, while the same
                        // type with a different model info object only changes the model.
                        FixtureControllerType oldType = FixtureControllerCalculator.GetCalculator().GetFixtureControllerInfo(oldFixture.FixtureControllerModelInfo).FixtureControllerType;
                        FixtureControllerType newType = FixtureControllerCalculator.GetCalculator().GetFixtureControllerInfo(this.AssignedFixture.FixtureControllerModelInfo).FixtureControllerType;

                        if (oldType != newType)
                        {
                            oldController.Delete(false);
                            this.AutoAddDeviceAndAssignLoad();
                        }
                        else if (!ReferenceEquals(oldFixture.FixtureControllerModelInfo, this.AssignedFixture.FixtureControllerModelInfo))
                        {
                            this.ChangeAssociatedControllerModelInfo(oldEnclosure);
                        }
                        // A load left without a controller after these steps is assigned again to
                        // the old enclosure.
                        if (parentSwitchLeg.ZonableControllerAssignedTo == null)
                        {
                            this.AssignLoadOnAutoAssociatedController(oldEnclosure);
                        }
                    }
                }

                //Create Graphical Fixture Assignment if required.
                AddNewGraphicalObjectsIfNeeded();

                // Compared by reference. Area daylight use is revalidated only when the auto
                // controller object changed, and the flag tells the area whether there was an old
                // controller.
                if (!ReferenceEquals(oldController, this.AutoAssociatedController))
                {
                    Area parentArea = GetAncestorObject(ObjectType.Area) as Area;
                    if (parentArea != null)
                    {
                        parentArea.ValidateAreaItemType(oldController != null, AreaItemType.Daylight);
                    }
                }
                this.RemoveDaylightingIfNotCompatible();
            }
        }

        private void UnassignSwitchLeg(SwitchLeg parentSwitchLeg)
        {
            // A load on a link leaves its link. Any other load is removed from its zonable
            // controller, which must be set at that point.
            if (parentSwitchLeg.IsAssignedToLink)
            {
                parentSwitchLeg.UnassignFromLink();
            }
            else
            {
                parentSwitchLeg.ZonableControllerAssignedTo.UnassignZonable(parentSwitchLeg);
            }
        }

        /// <summary>
        /// Creates Graphical Fixture Assignment Objects up to the number of fixtures when the assigned fixture
        /// has available fixture lengths.
        /// </summary>
        private void AddNewGraphicalObjectsIfNeeded()
        {
            // Acts only for fixtures with available lengths that already have a first drawn
            // fixture item, which is used as the template.
            GraphicalFixtureAssignment baseGraphicalFA = this.AssignedGraphicalObjectReadOnlyCollection.FirstOrDefault() as GraphicalFixtureAssignment;
            if (this.AssignedFixture.AvailableFixtureLengths.Any() && baseGraphicalFA != null)
            {
                int graphicalItemCount = this.AssignedGraphicalObjectReadOnlyCollection.Count;
                // graphicalItemCount is at least 1 here because the template exists. For example,
                // 3 fixtures with 1 item add 2 clones. A count below the item count gives a
                // negative difference, and the loop adds nothing.
                int difference = graphicalItemCount > 0 ? (int)this.NumberOfFixtures - graphicalItemCount : 0;
                for (int i = 0; i < difference; i++)
                {
                    AddGraphicalItem();
                    //All New items registered to PropertyChanged events automatically. 
                    ((GraphicalFixtureAssignment)this.AssignedGraphicalObjectReadOnlyCollection.LastOrDefault()).DrawingData = ((IShapeData)((IGraphicalDomainObject)baseGraphicalFA).GetDrawingData()).Clone();
                }
            }
        }

        private void AssignZonesOnChangingLoadType(Fixture oldFixture, Fixture fixture)
        {
            // Only on the design-tool product type, when the fixture moves from a non-zoning to a
            // zoning load type and the load has no zone: a new zone is added to the parent area
            // and the load is assigned to it.
            if (GulliverConfiguration.Instance.ProductType.IsDesignToolProduct() 
                && !oldFixture.LoadType.DoesLoadTypeSupportZoning() && fixture.LoadType.DoesLoadTypeSupportZoning()
                && this.ParentSwitchLeg != null && this.ParentSwitchLeg.AssociatedZone == null)
            {
                var area = this.ParentSwitchLeg.BelridorParent as Area;
                Zone zone = area.AddNewZone();
                zone.AssignZonable(this.ParentSwitchLeg);
            }
        }

        private void UpdateGraphicalDataForParentSwitchLeg(Fixture newFixture)
        {
            SwitchLeg parentSwitchLeg = this.BelridorParent as SwitchLeg;
            // Fixtures whose product type does not support cables have the load's graphical data
            // cleared. Others have it refreshed for each drawn item.
            if (!SmartLampFixtureTypeExtenstionMethods.DoesSupportCables(newFixture.FixtureProductType))
            {
                parentSwitchLeg.ClearGraphicalData();
            }
            else
            {
                GetAssignedGraphicalObjects().ForEach(gfa => parentSwitchLeg.UpdateGraphicalData(gfa));
            }
        }

        /// <summary>
        /// Assigns load on auto associated controller.
        /// </summary>
        /// <param name="controller"></param>
        protected override void AssignLoad(Enclosure controller)
        {
            // Three routes by fixture. A fixture with emitter controller infos goes to the first
            // emitter controller. A smart-load fixture goes to the first digital link. Anything
            // else goes to the first switch leg controller. Each route reads index 0 of the
            // enclosure's devices and child lists, so those must exist.
            SwitchLeg parentSwitchLeg = (SwitchLeg)this.BelridorParent;
            if (AssignedFixture?.FixtureControllerModelInfo?.EmitterControllerInfoInfoList?.Any() == true)
            {
                controller.ObservableEnclosureDevices[0].ObservableEmitterControllers[0].AssignZonable(parentSwitchLeg);
            }
            else if (this.AssignedFixture.IsSmartLoadFixture)
            {
                var digitalLink = controller.ObservableEnclosureDevices[0].GetDigitalLinks().FirstOrDefault();
                if (digitalLink != null)
                {
                    // If the digital link's type is not compatible with the load type, the owner
                    // node is given the first compatible type. The link is then read from the node
                    // again after the change.
                    var compatibleLinkTypes = ((SwitchLeg)this.BelridorParent).LoadType.GetCompatibleBallastLinkTypes();
                    if (!compatibleLinkTypes.Contains(digitalLink.LinkInfo.LinkType))
                    {
                        LinkNode linkNode = digitalLink.GetOwnerLinkNode();
                        linkNode.LinkType = compatibleLinkTypes.First();
                        digitalLink = linkNode.LinkAssignedTo;
                    }

                    if (AssociatedSwitchLegGroups.Any())
                    {
                        // Every load in this assignment's switch leg groups is linked, Distinct
                        // ensures a load shared by two groups is handled once, and loads already
                        // on a link are skipped.
                        var switchlegs = AssociatedSwitchLegGroups.SelectMany(swlg => swlg.GetAssociatedSwitchLegs()).Distinct();
                        switchlegs.ForEach(swl =>
                        {
                            if (!swl.IsAssignedToLink)
                            {
                                swl.AssignToLinkInternal(digitalLink, null);
                            }
                        });
                    }
                    else
                    {
                        parentSwitchLeg.AssignToLinkInternal(digitalLink, null);
                    }
                }
            }
            else
            {
                controller.ObservableEnclosureDevices[0].ChildSwitchLegControllers[0].AssignSwitchLeg(parentSwitchLeg);
            }

        }

        private bool ShouldUpdateBallastInterface(Fixture oldFixture)
        {
            // True only for the listed product types, when neither fixture has controller model
            // info and the load sits on a controller of the enclosure type tested below.
            bool shouldUpdateBallastInterface = false;
            SwitchLeg parentSwitchLeg = (SwitchLeg)this.BelridorParent;

            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct()
                && oldFixture.FixtureControllerModelInfo == null && this.AssignedFixture.FixtureControllerModelInfo == null //Previous and New FixtureAssignment is not on G3 Controller
                && parentSwitchLeg.ZonableControllerAssignedTo != null) //Switchleg is assigned to G3C
            {
                DomainDeviceBase device = parentSwitchLeg.ZonableControllerAssignedTo.BelridorParent as DomainDeviceBase;
                if (device.ModelInfo.EnclosureInfo != null
                    && device.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.GrafikEye)//G3C
                {
                    // When the zone has UIs and the load type is unchanged, the first UI decides.
                    // If it wants the load on the link the result is true. If not, a user-defined
                    // fixture only raises LoadType on the load. In every other case on that
                    // enclosure type the result is true.
                    if (parentSwitchLeg.AssociatedZone != null
                        && parentSwitchLeg.AssociatedZone.ObservableAssignedZoneControlUIs.Count > 0 //Zone is assigned on Link
                        //Load type changes caused wiring control change
                        && oldFixture.LoadType == this.AssignedFixture.LoadType)//If loadtype change causes and DayHold/ClearConnect load change, the ballast interface calculation happen in UpdateSwitchLegLinks
                    {
                        if(parentSwitchLeg.AssociatedZone.ObservableAssignedZoneControlUIs[0].ShouldSwitchLegBeAssignedOnLink(parentSwitchLeg))
                        {
                            shouldUpdateBallastInterface = true;
                        }
                        else if (this.AssignedFixture.IsUserDefined)
                        {
                            //If ZoneControlUI doesn't support SwitchLeg, update the ballast interface in Switchleg property window
                            parentSwitchLeg.RaisePropertyChangeAndMarkDirty(LoadTypePropertyName);
                        }
                    }
                    else
                    {
                        shouldUpdateBallastInterface = true;
                    }
                }
                else if(this.AssignedFixture.IsSmartLoadFixture && oldFixture.LoadType == this.AssignedFixture.LoadType)
                {
                    parentSwitchLeg.RaisePropertyChangeAndMarkDirty(LoadTypePropertyName);
                }
            }
            return shouldUpdateBallastInterface;
        }

        private bool ShouldUpdateSwitchLegLinks(Fixture oldAssignedFixture)
        {
            // Starts true. It is cleared when load type, ballast info and ballast interface are
            // all unchanged.
            bool shouldUpdateSwitchLegLinks = true;

            var switchLeg = this.BelridorParent as SwitchLeg;
            // For a zone whose ShouldSwitchLegsBeAssignedOnQSGLink check passes, a load type
            // change also clears it. For example, the same load type with a different ballast
            // interface gives true, while a new load type gives false.
            if (switchLeg.AssociatedZone != null && switchLeg.AssociatedZone.ShouldSwitchLegsBeAssignedOnQSGLink())
            {
                if (oldAssignedFixture.LoadType != AssignedFixture.LoadType || (oldAssignedFixture.BallastInfo == this.AssignedFixture.BallastInfo &&
                    oldAssignedFixture.BallastInterface == this.AssignedFixture.BallastInterface))
                {
                    shouldUpdateSwitchLegLinks = false;
                }
            }
            // If load type is not changed, no need to update switch leg for ballast settings.
            if (oldAssignedFixture.LoadType == AssignedFixture.LoadType && (oldAssignedFixture.BallastInfo == this.AssignedFixture.BallastInfo &&
                oldAssignedFixture.BallastInterface == this.AssignedFixture.BallastInterface))
            {
                shouldUpdateSwitchLegLinks = false;
            }
            return shouldUpdateSwitchLegLinks;
        }

        private void UpdateInterfaceAndELCD(bool updateBallastInterface = false)
        {
            var swl = BelridorParent as SwitchLeg;
            // With the flag set and the load on a link, the ballast interface is recalculated only
            // when the load has exactly one ballast info, and the drawn item's connections are
            // rebuilt. Without the flag or a link, the load interface is updated instead.
            if (swl.IsAssignedToLink && updateBallastInterface)
            {
                if (swl.BallastInfo.Count == 1)
                {
                    swl.UpdateBallastInterface();
                }

                var graphicalObject = GetAssignedGraphicalObject();
                if (graphicalObject != null)
                {
                    graphicalObject.RecreateConnections();
                }
            }
            else
            {
                swl.UpdateLoadInterface();
            }

            // ELCD info is refreshed on every call, whichever branch ran.
            swl.UpdateELCDInfo(false);
        }

        private void UpdatePowerPanelModelSolution()
        {
            var switchLeg = (SwitchLeg) BelridorParent;
            // Applies only to loads whose controller sits on an enclosure device. The enclosure
            // two levels up is cast directly to Enclosure.
            if (switchLeg.ZonableControllerAssignedTo?.BelridorParent is EnclosureDevice)
            {
                var enclosure = (Enclosure)switchLeg.ZonableControllerAssignedTo.BelridorParent.BelridorParent;
                // Skips generic panels and panels with no solution. Otherwise the solution is
                // updated when its stored TVM module count differs from the panel's current total,
                // passing the new and old counts.
                if (!enclosure.IsGenericPanel && enclosure.PowerPanelModelSolution != null &&
                    enclosure.PowerPanelModelSolution.TVMModuleCount != enclosure.TotalTVMOnPanel)
                {
                    enclosure.UpdatePowerPanelModelSolution(new PowerPanelPropertyChangeArguments(
                        PowerPanelProperty.TVMModuleCount,
                        enclosure.TotalTVMOnPanel,
                        enclosure.PowerPanelModelSolution.TVMModuleCount));
                }
            }
        }

        /// <summary>
        /// Sets the associated fixture.
        /// </summary>
        /// <param name="newFixture">The fixture.</param>
        protected override void SetAssociatedFixture(Fixture newFixture)
        {
            // The fixture is read before any change, so UpdateShadeCount and the comparisons below
            // see the old fixture.
            Fixture oldFixture = this.AssignedFixture;

            // Per-floor shade counts are adjusted before anything else, even on a deleted object.
            UpdateShadeCount(oldFixture, newFixture);

            // A deleted assignment only re-evaluates the license for its fixture's load type and
            // drops the fixture reference.
            if (this.IsDeleted)
            {
                QuantumLicenseManager.Instance.ReEvaluateLicenseForLoadType(this.LazyLoadedAssignedFixture.LoadType);
                this.LazyLoadedAssignedFixture = null;
                return;
            }

            if (!ReferenceEquals(oldFixture, newFixture))
            {
                // The steps below run only for a different fixture. Setting it first means every
                // later step reads the new AssignedFixture.
                this.SetAssignedFixture(newFixture);
                // An always-emergency fixture puts the load and all of this assignment's drawn
                // items into emergency mode straight away.
                if(newFixture != null && newFixture.IsAlwaysEmergency)
                {
                    var switchleg = (SwitchLeg)(this.BelridorParent);
                    switchleg.SetEmergencyForSWLAndGraphicalItem(EmergencyModeType.Emergency, this.GetAssignedGraphicalObjects().OfType<GraphicalObjectBase>().ToList());
                }

                // When both fixtures are smart loads, links are rebuilt only if
                // ShouldUpdateSwitchLegLinks finds a change.
                if (oldFixture.IsSmartLoadFixture && this.AssignedFixture.IsSmartLoadFixture && this.ShouldUpdateSwitchLegLinks(oldFixture))
                {
                    //When packlighting loadtype to power over ethernet pack loadtype, Cookie cutter or cloning hapens
                    //Cable can change in this case. Hence recalculating 
                    (this.BelridorParent as SwitchLeg).UpdateSwitchLegLinks();
                }

                // When either fixture is not a smart load, links are rebuilt only when
                // ShouldUpdateBallastInterface says the ballast interface must change.
                if (!oldFixture.IsSmartLoadFixture || !this.AssignedFixture.IsSmartLoadFixture)
                {
                    if (this.ShouldUpdateBallastInterface(oldFixture))
                    {
                        //UpdateSwitchLegLinks will update ballast interface calculation, BallastInfo change etc
                        (this.BelridorParent as SwitchLeg).UpdateSwitchLegLinks();
                    }
                }

                SwitchLeg parentSwitchLeg = this.BelridorParent as SwitchLeg;
                // A load on a link, in a zone that wants its loads on a link, resets the ballast
                // interface of every load in the zone. Any other load only updates its own
                // interface.
                if (parentSwitchLeg.IsAssignedToLink && parentSwitchLeg.AssociatedZone != null && parentSwitchLeg.AssociatedZone.ShouldSwitchLegsBeAssignedOnLink())
                {
                    parentSwitchLeg.ResetBallastInterfaceOfAllAssignedSwitchLegsOfZone();
                }
                else
                {
                    UpdateInterfaceAndELCD();
                }

                UpdatePowerPanelModelSolution();

                if (newFixture != null)
                {
                    // Zone creation and graphical data depend on the new fixture, so both are
                    // skipped when the new fixture is null.
                    AssignZonesOnChangingLoadType(oldFixture, newFixture);
                    UpdateGraphicalDataForParentSwitchLeg(newFixture);
                }

                // Moving from a user-defined fixture to a standard one copies the old ballast
                // interface back onto the load, on the one enclosure type RetainBallastInterface
                // checks.
                if(oldFixture.IsUserDefined && !this.AssignedFixture.IsUserDefined) // Calculate ballast interface while changing from user defined to normal fixture
                {
                    this.RetainBallastInterface(oldFixture);
                }
                // DALI emergency load types add the emergency license. A load type then adds the
                // shade license or, failing that, the lighting license, so it adds at most one of
                // the two.
                if (this.AssignedFixture.LoadType.IsDALIEmergency())
                {
                    QuantumLicenseManager.Instance.UpdateSelectedProjectLicenses(RentaTiawareLicenseType.DaliEmergency, true);
                }

                if (this.AssignedFixture.LoadType.IsShadeLoadType())
                {
                    QuantumLicenseManager.Instance.UpdateSelectedProjectLicenses(RentaTiawareLicenseType.Shades, true);
                }
                else if (this.AssignedFixture.LoadType.RequiredLoadTypePropertiesType().IsLighting())
                {
                    QuantumLicenseManager.Instance.UpdateSelectedProjectLicenses(RentaTiawareLicenseType.Lights, true);
                }

                // The old load type's license is re-evaluated after the new licenses are added,
                // and only when it was a shade or lighting type.
                if (oldFixture.LoadType.IsShadeLoadType() || oldFixture.LoadType.RequiredLoadTypePropertiesType().IsLighting())
                {
                    QuantumLicenseManager.Instance.ReEvaluateLicenseForLoadType(oldFixture.LoadType);
                }

                // Both fixtures are recounted after all the updates above.
                oldFixture.RecalculateFixtureAssignmentCount(this);
                if (newFixture != null)
                {
                    newFixture.RecalculateFixtureAssignmentCount(this);
                }

                // Passes null when the old fixture is not a shade fixture. The method acts only
                // when the parent is a shade load.
                UpdateShadeSwitchlegProperties(oldFixture as ShadeFixture);
            }
        }

        protected override void SetAssignedFixture(Fixture newFixture)
        {
            // Nothing happens for the same fixture object. The branches that follow decide which
            // replacements are allowed.
            if (!ReferenceEquals(this.LazyLoadedAssignedFixture, newFixture))
            {
                Fixture oldFixture = this.LazyLoadedAssignedFixture;

                // A null fixture, which means the assignment is being deleted, is allowed only
                // when the current fixture is user-defined. Otherwise it throws.
                if (newFixture == null)
                {
                    //Null fixture means deleting the assignment, So lazy load not required.
                    if (AssignedFixture.IsUserDefined)
                    {
                        this.LazyLoadedAssignedFixture.PropertyChanged -= this.fixture_PropertyChanged;
                        // After the shared user fixture is unhooked, the assignment keeps a
                        // private clone of it, so it never holds a null fixture.
                        this.LazyLoadedAssignedFixture = this.LazyLoadedAssignedFixture.CloneFixture(this);
                    }
                    else
                    {
                        throw new BelridorInvalidArgumentException(I18NStringKey.exp_argumentNull_fixtureAssignment_fixture);
                    }
                }

                else if (newFixture.IsUserDefined && this.LazyLoadedAssignedFixture != null)
                {
                    //Delete or Detach old assigned fixture, if it is userdefined or not respectively.
                    if (this.LazyLoadedAssignedFixture.IsUserDefined)
                    {
                        this.LazyLoadedAssignedFixture.PropertyChanged -= this.fixture_PropertyChanged;
                    }
                    else
                    {
                        this.LazyLoadedAssignedFixture.Delete();
                    }

                    //Assign new user defined fixture
                    this.LazyLoadedAssignedFixture = newFixture;

                    SwitchLeg switchLeg = this.BelridorParent as SwitchLeg;

                    // The load type is recomputed as soon as the new user fixture is in place,
                    // before end trims, lamp life and daylighting are adjusted.
                    switchLeg.RecalculateLoadType();

                    LoadType oldLoadType = switchLeg.LoadType;

                    // End trims are copied from the fixture only for lighting fixtures whose load
                    // type allows editing. AnalogFluo control uses the physical ends, and other
                    // control types use the logical ends.
                    if (this.LazyLoadedAssignedFixture.CurrentLoadTypePropertiesType.IsLighting() && LoadTypeDefaultValues.GetAreHighEndAndLowEndEditable(oldLoadType))
                    {
                        if (LoadTypeReference.Instance.GetControlTypeForGivenLoadType(this.LazyLoadedAssignedFixture.LoadType) == ControlType.AnalogFluo)
                        {
                            switchLeg.SetHighEndAndLowEndValues(this.LazyLoadedAssignedFixture.PhysicalHighEnd, this.LazyLoadedAssignedFixture.PhysicalLowEnd);
                        }
                        else
                        {
                            switchLeg.SetHighEndAndLowEndValues(this.LazyLoadedAssignedFixture.HighEnd, this.LazyLoadedAssignedFixture.LowEnd);
                        }
                    }

                    if(switchLeg.IsLightingSwitchLeg)
                    {
                        switchLeg.UpdateLampLifeExpectancy();
                    }

                    // Daylighting compatibility, the single-fixture limit and the smart-load flag
                    // are all checked again for the new user fixture.
                    this.RemoveDaylightingIfNotCompatible();
                    MakeSingleFixtureIfCanHaveSingleFixtureOnlyLoad();
                    switchLeg.RaiseSmartLoadType();
                }
                else if (this.LazyLoadedAssignedFixture == null)
                {
                    this.LazyLoadedAssignedFixture = newFixture;
                }
                else
                {
                    // Any other replacement throws: a fixture is already set and the new one is
                    // not user-defined.
                    throw new BelridorInvalidArgumentException(I18NStringKey.exp_fixtureAssign_usefixtureMustBeUserDefinedFixtureUsingCustomizeFixture);
                }

                //Unhook/Update old fixture
                if (oldFixture != null)
                {
                    // The old fixture is recounted after the swap, so this assignment no longer
                    // counts toward it.
                    oldFixture.RecalculateFixtureAssignmentCount(this);
                }

                //Hook/Update new fixture
                if (this.LazyLoadedAssignedFixture != null)
                {
                    this.LazyLoadedAssignedFixture.RecalculateFixtureAssignmentCount(this);
                }

                //Utilities
                this.HookFixturePropertyChange();
                // Notifications are raised after the fixture is hooked, so listeners read the new
                // fixture's wattage and voltage.
                this.RaisePropertyChangeAndMarkDirty(FixtureAssignment.AssignedFixturePropertyName);
                this.RaisePropertyChangeAndMarkDirty("FixtureLoadType");
                this.RaisePropertyChangeAndMarkDirty(FixtureWattagePropertyName);// Raised for TotalWattage as Fixture wattage is always fixture.FixtureWattage + EB overhead
                this.RaisePropertyChangeAndMarkDirty(TotalWattagePropertyName);// Raised for TotalWattage as Fixture wattage is always fixture.FixtureWattage + EB overhead
                this.RaisePropertyChangeAndMarkDirty("Voltage");
                this.UpdateSelectedFeed();
            }
        }

        private void UpdateShadeSwitchlegProperties(ShadeFixture oldFixture)
        {
            var shadeSwitchLeg = this.BelridorParent as ShadeSwitchLeg;
            // Applies only to shade loads. Shade type, fabric type and fabric model number are
            // recomputed first.
            if (shadeSwitchLeg != null)
            {
                shadeSwitchLeg.RecalculateShadeType();
                shadeSwitchLeg.RecalculateFabricType();
                shadeSwitchLeg.RecalculateFabricModelNumber();
                var shadeFixture = (ShadeFixture)this.AssignedFixture;
                // On a communication type change the controller model is swapped, and the area's
                // motorized and manual shade item types are revalidated.
                if (oldFixture.ShadeCommunicationType != shadeFixture.ShadeCommunicationType)
                {
                    RecalculateShadeCommunicationType(shadeFixture.ShadeCommunicationType);

                    Area parentArea = GetAncestorObject(ObjectType.Area) as Area;
                    if (parentArea != null)
                    {
                        parentArea.ValidateAreaItemType(shadeFixture.ShadeCommunicationType.IsMotorizedShade(), AreaItemType.Shades);
                        parentArea.ValidateAreaItemType(shadeFixture.ShadeCommunicationType.IsManualShade(), AreaItemType.ManualShades);
                    }
                }
                if (this.AssignedFixture != null)
                {
                    // Panels are split when the new fixture does not support couplers. Otherwise
                    // the existing widths are applied again.
                    if (!shadeFixture.IsShadeCouplerSupported)
                    {
                        SplitFabricPanels();
                    }
                    else
                    {
                        UpdateFabricPanels();
                    }
                }
            }
        }

        /// <summary>
        /// Keeps per-floor counts of shade loads. A user-defined shade fixture has its own count
        /// per floor, and other shade loads share the project's undefined count.
        /// </summary>
        private void UpdateShadeCount(Fixture oldFixture, Fixture newFixture)
        {
            var shadeFixture = oldFixture as ShadeFixture;
            uint oldValue;

            var newShadeFixture = newFixture as ShadeFixture;

            // Runs only for shade loads that have a default floor. The old fixture's count for
            // that floor drops by one.
            if (this.BelridorParent is ShadeSwitchLeg && this.DefaultParentFloor != null)
            {
                if (shadeFixture != null)
                {
                    if (shadeFixture.IsUserDefined)
                    {
                        oldValue = shadeFixture.ShadeSwitchLegCountOnFloors[this.DefaultParentFloor.Id];
                        shadeFixture.ShadeSwitchLegCountOnFloors[this.DefaultParentFloor.Id] = oldValue - 1;
                    }
                    else
                    {
                        oldValue = Project.Fetch().UndefinedShadeCountOnFloors[this.DefaultParentFloor.Id];
                        Project.Fetch().UndefinedShadeCountOnFloors[this.DefaultParentFloor.Id] = oldValue - 1;
                    }
                }

                // The new fixture's count rises by one when it is a user-defined shade. Otherwise
                // the project count rises, but never on a deleted object. For example, replacing a
                // standard shade with a user-defined one moves one count from the project table to
                // the fixture's table for that floor.
                if (newShadeFixture!=null && newShadeFixture.IsUserDefined)
                {
                    oldValue = newShadeFixture.ShadeSwitchLegCountOnFloors[this.DefaultParentFloor.Id];
                    newShadeFixture.ShadeSwitchLegCountOnFloors[this.DefaultParentFloor.Id] = oldValue + 1;
                }
                else if (!IsDeleted)
                {
                    oldValue = Project.Fetch().UndefinedShadeCountOnFloors[this.DefaultParentFloor.Id];
                    Project.Fetch().UndefinedShadeCountOnFloors[this.DefaultParentFloor.Id] = oldValue + 1;
                }
            }
        }

        private void RetainBallastInterface(Fixture fixture)
        {
            // The old fixture's ballast interface is written to the load only when the controller
            // is on an enclosure of the type tested. A null interface is never written.
            ModelInfo ballastInterface = null;
            var parentSwitchLeg = (SwitchLeg) this.BelridorParent;

            if (parentSwitchLeg.ZonableControllerAssignedTo != null)
            {
                DomainDeviceBase device = parentSwitchLeg.ZonableControllerAssignedTo.BelridorParent as DomainDeviceBase;
                if (device.ModelInfo.EnclosureInfo != null
                    && device.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.GrafikEye)//G3C
                {
                    ballastInterface = fixture.BallastInterface;
                }
            }
            if (ballastInterface != null) 
            {
                parentSwitchLeg.BallastInterface = ballastInterface;
            }
        }
        /// <summary>
        /// Sources are tried in order and the first that applies wins: the switch leg groups' drawn
        /// items, then the device switch leg's items, then the receptacle devices' items, and
        /// finally the base collection.
        /// </summary>
        public override IEnumerable<GraphicalDomainObjectBase> GetAssignedGraphicalObjects()
        {
            var switchleg = this.BelridorParent as DeviceSwitchLeg;
            var switchlegGroups = ParentSwitchLeg.GetAssociatedSwitchLegGroups();
            if (switchlegGroups.Any())
            {
                return switchlegGroups.SelectMany(swlg => swlg.AssignedGraphicalObjectReadOnlyCollection);
            }
            else if (switchleg != null)// Unassigned Mounting Base will be stored in DeviceSwitchLeg
            {
                 return ((DeviceSwitchLeg)this.BelridorParent).GetAssignedGraphicalObjects();
            }
            else if (GetAssociatedReceptacleDevices().Any())
            {
               return GetAssociatedReceptacleDevices().SelectMany(device => device.GetAssignedGraphicalObjects());
            }
            return base.GetAssignedGraphicalObjects();
        }

        public override GraphicalDomainObjectBase GetAssignedGraphicalObject()
        {
            var switchleg = this.BelridorParent as DeviceSwitchLeg;
            var switchlegGroups = ParentSwitchLeg.GetAssociatedSwitchLegGroups();
            if (switchlegGroups.Any())
            {
                //Decoraconnect Kit switchlegs will be associated to one of the Switchleggroup.
                // Need to get the current switchleg's related switchleggroup, not the very first group.
                if(!this.AssignedFixture.CanAllowMultipleFixtures)
                {
                   // A load that allows only one fixture uses the group that actually contains its
                   // parent load. First throws if no group contains it.
                   return(switchlegGroups.First(swlg => swlg.GetAssociatedSwitchLegs().Contains(this.BelridorParent))).GetAssignedGraphicalObject();
                }
                // DALI Modular controller with loaded left fixture or right fixture
                // If right fixture assignemnt is deleted, then default graphical object should be left fixture assignment.
                // Else if left fixture assignemnt is deleted, then default graphical object should be right fixture assignment.
                return switchlegGroups.First().DefaultAssignedGraphicalObject;
            }
            else if (switchleg != null)// Unassigned Mounting Base will be stored in DeviceSwitchLeg
            {
                return ((DeviceSwitchLeg)this.BelridorParent).GetAssignedGraphicalObject();
            }
            else if (GetAssociatedReceptacleDevices().Any())
            {
                // The first receptacle device's item is used when the load has neither groups nor
                // a device switch leg parent. Otherwise the stored default is used.
                return GetAssociatedReceptacleDevices().First().GetAssignedGraphicalObject();
            }
            return this.DefaultAssignedGraphicalObject;
        }

        public override ConnectionResult GetConnections(ConnectionType connectionType)
        {
            // Connections come from the auto-added controller when it owns connections. Otherwise
            // they come from the parent load.
            var autoAssociatedControllerAsConnection = this.AutoAssociatedController as IConnectionOwner;
            if (autoAssociatedControllerAsConnection != null)
            {
                return autoAssociatedControllerAsConnection.GetConnections(connectionType);
            }
            else
            {
                var parentSwitchLeg = this.BelridorParent as SwitchLeg;
                return parentSwitchLeg.GetConnections(connectionType);
            }
        }

        public override ConnectionResult GetAllConnections(ConnectionType connectionType)
        {
            // Same source choice as GetConnections, for all connections of the type.
            var autoAssociatedControllerAsConnection = this.AutoAssociatedController as IConnectionOwner;
            if (autoAssociatedControllerAsConnection != null)
            {
                return autoAssociatedControllerAsConnection.GetAllConnections(connectionType);
            }
            else
            {
                var parentSwitchLeg = this.BelridorParent as SwitchLeg;
                return parentSwitchLeg.GetAllConnections(connectionType);
            }
        }

        public override IEnumerable<IConnectable> GetConnectedObjects()
        {
            // Unlike GetConnections, both sources can contribute: the auto controller's connected
            // objects and, for a load on a link, those of its controller's parent.
            List<IConnectable> connectedObjects = new List<IConnectable>();
            
            var autoAssociatedControllerAsConnection = this.AutoAssociatedController as IConnectionOwner;
            if (autoAssociatedControllerAsConnection != null)
            {
                connectedObjects.AddRange(autoAssociatedControllerAsConnection.GetConnectedObjects());
            }

            var parentSwitchLeg = (SwitchLeg)this.BelridorParent;
            if (parentSwitchLeg.IsAssignedToLink)
            {
                connectedObjects.AddRange(((IConnectionOwner)parentSwitchLeg.ZonableControllerAssignedTo.BelridorParent).GetConnectedObjects());
            }
            return connectedObjects;
        }

        public override IEnumerable<IConnection> ConnectedTo(ConnectionType connectionType)
        {
            List<IConnection> returnValue = new List<IConnection>();
            // A daylight request returns at most the gain group. Any other type returns the
            // non-daylight connections without filtering them by type.
            if (connectionType == ConnectionType.Daylight)
            {
                var daylightConnection = this.GetDaylightConnection();
                if (daylightConnection != null)
                {
                    returnValue.Add(daylightConnection);
                }
            }
            else
            {
                returnValue.AddRange(this.GetNonDaylightConnections());
            }
            return returnValue;
        }

        public override IEnumerable<IConnection> ConnectedTo()
        {
            // Combines both kinds: the gain group first, when present, then the non-daylight
            // connections.
            List<IConnection> returnValue = new List<IConnection>();
            var daylightConnection = this.GetDaylightConnection();
            if (daylightConnection != null)
            {
                returnValue.Add(daylightConnection);
            }

            returnValue.AddRange(this.GetNonDaylightConnections());

            return returnValue;
        }

        private IConnection GetDaylightConnection()
        {
            return ((SwitchLeg)this.BelridorParent).GainGroupAssignedTo;
        }

        private IEnumerable<IConnection> GetNonDaylightConnections()
        {
            List<IConnection> connections = new List<IConnection>();
            // A load on a ballast link connects to the zone's local UI if there is one, otherwise
            // to the link.
            Link associatedBallastLink = ((SwitchLeg)this.BelridorParent).AssociatedBallastLink;
            Zone associatedZone = ((SwitchLeg)BelridorParent).AssociatedZone;
            if (associatedBallastLink != null)
            {
                if (associatedZone != null && associatedZone.LocallyAssignedZoneControlUI != null)
                {
                    connections.Add(associatedZone.LocallyAssignedZoneControlUI);
                }
                else
                {
                    connections.Add(associatedBallastLink);
                }
            }
            else if (!((SwitchLeg)BelridorParent).IsStairwellLoad && ((SwitchLeg)BelridorParent).SwitchLegControllerAssignedTo != null && !IsAssignedOnDMXOutputDevice())
            {
                if (!this.AssignedFixture.LoadType.IsHvac() &&
                    associatedZone != null && associatedZone.LocallyAssignedZoneControlUI != null)
                {
                    connections.Add(associatedZone.LocallyAssignedZoneControlUI);
                }
                else
                {
                    connections.Add(((SwitchLeg)BelridorParent).SwitchLegControllerAssignedTo);
                }
            }
            return connections;
        }

        public bool IsAssignedOnDMXOutputDevice()
        {
            SwitchLeg parentSwitchLeg = this.BelridorParent as SwitchLeg;
            // True only when the load has a controller whose parent is an enclosure device flagged
            // as a DMX output device.
            return (parentSwitchLeg.ZonableControllerAssignedTo != null
                && parentSwitchLeg.ZonableControllerAssignedTo.BelridorParent is EnclosureDevice
                && (parentSwitchLeg.ZonableControllerAssignedTo.BelridorParent as EnclosureDevice).IsDMXOutputDevice);
        }

        public override IEnumerable<ConnectionType> ConnectionTypes
        {
            get
            {
                // Assignments linked to receptacle devices report load and receptacle connection
                // types, plus the zone type when the load is zoned. A new list is built on each
                // read.
                if (GetAssociatedReceptacleDevices().Any())
                {
                    List<ConnectionType> connectionTypes = new List<ConnectionType>();
                    connectionTypes.Add(OutputConnection.Load);
                    connectionTypes.Add(OutputConnection.ReceptacleConnection);
                    if (this.ParentSwitchLeg.AssociatedZone != null)
                    {
                        connectionTypes.Add(OutputConnection.NonEcoDaliZone);
                    }

                    return connectionTypes;
                }
                return ParentSwitchLeg.ConnectionTypes;
            }
        }

        public override IConnectableOwner ConnectableOwner
        {
            get
            {
                // The owner is the device switch leg's owner when there is one, otherwise the
                // load's first switch leg group, otherwise this assignment.
                DeviceSwitchLeg deviceSWL = this.BelridorParent as DeviceSwitchLeg;
                if(deviceSWL != null)
                {
                    return deviceSWL.ConnectableOwner;
                }
                SwitchLeg parentSWL = this.BelridorParent as SwitchLeg;
                if (parentSWL.GetAssociatedSwitchLegGroups().Count > 0)
                {
                    return parentSWL.GetAssociatedSwitchLegGroups().First();
                }
                return this;
            }
        }

        internal void MergeFixtureCircuitInternal(SwitchLegFixtureAssignment destinationFixtureAssignment)
        {
            // Moves all drawn fixture items from the destination assignment onto this one, deletes
            // the destination, then sets the summed count so drawn items are reconciled. For
            // example, 2 fixtures plus 3 fixtures gives 5.
            List<GraphicalFixtureAssignment> mergingGraphicalFixtureAssignments = destinationFixtureAssignment.AssignedGraphicalObjects.OfType<GraphicalFixtureAssignment>().ToList();
            // A connection-representative item is looked for only when both assignments share a
            // parent load. Otherwise no reference item is used.
            GraphicalFixtureAssignment referenceGfaForFixtureAssignment = destinationFixtureAssignment.BelridorParent.Equals(this.BelridorParent) ?
                                mergingGraphicalFixtureAssignments.FirstOrDefault(gFA => ((SinglePointData)gFA.DrawingData).IsConnectionRepresentative) : null;
            foreach (GraphicalFixtureAssignment gFA in mergingGraphicalFixtureAssignments)
            {
                // Each item is removed from the destination before being assigned here. Its ELCD
                // default is reset, and it is hooked to this parent's changes.
                destinationFixtureAssignment.AssignedGraphicalObjects.RemoveItem(gFA); //Remain if deleted in upper level
                gFA.ResetDefaultGDOForELCD();
                AssignItemInternal(gFA);
                gFA.HookPropertyChangeOfParent();
            }
            // The sum is taken from both fields before the destination is deleted.
            var calcNumberOfFixtures = this.numberOfFixtures + destinationFixtureAssignment.numberOfFixtures;
            destinationFixtureAssignment.DeleteInternal();


            // A snapshot taken before the count changes, so Except can find the items the setter
            // adds.
            List<GraphicalDomainObjectBase> assignedGraphicalObjects = this.AssignedGraphicalObjectReadOnlyCollection.ToList();
            this.SetPropertyInternalWithoutValidation(Fixture.NumberOfFixturesPropertyName, calcNumberOfFixtures); //Redo Number of Fixtures and Graphical objects calculation
            if (assignedGraphicalObjects.Any())
            {
                // Items added by the count change get a clone of the first pre-existing item's
                // drawing.
                IDrawingData defaultItemDrawingData = ((IGraphicalDomainObject)assignedGraphicalObjects.FirstOrDefault()).GetDrawingData();
                //To reset the drawing data, After NumberOfFixtures redo
                this.AssignedGraphicalObjectReadOnlyCollection.Except(assignedGraphicalObjects).ToList().ForEach(gDO => gDO.SetProperty(nameof(GraphicalFixtureAssignment.DrawingData), ((IShapeData)defaultItemDrawingData).Clone()));
                
                // If the reference item becomes the default, its connections stand. Otherwise each
                // moved item's graphical data is refreshed and the default item's connections are
                // rebuilt. A null reference skips the call because || short-circuits.
                if(referenceGfaForFixtureAssignment == null || !referenceGfaForFixtureAssignment.SetFixtureAssignmentAsDefault())
                { 
                    //New FA is not becoming default only
                    foreach (GraphicalFixtureAssignment gFA in mergingGraphicalFixtureAssignments)
                    {
                        gFA.UpdateGraphicalData(true); //After Remerge of destination gFAs, update Graphical data and bring back connections, if the gFA is not the becoming default gFA for mergingGraphicalFixtureAssignments
                    }
                    if (this.DefaultAssignedGraphicalObject != null)
                    {
                        this.DefaultAssignedGraphicalObject.RecreateConnections();
                    }
                }
            }
        }

        /// <summary>
        /// The method is used to update the switchlegFixtureassignment while merging the fixture assignment
        /// </summary>
        /// <param name="destinationFixtureAssignment"></param>
        internal void UpdateFixtureAssignmetOnMerge(SwitchLegFixtureAssignment destinationFixtureAssignment)
        {
            // Simpler merge than MergeFixtureCircuitInternal. The count is set through SetProperty
            // rather than the WithoutValidation path.
            var numberOfFixtures = this.NumberOfFixtures+destinationFixtureAssignment.NumberOfFixtures;
            destinationFixtureAssignment.DeleteInternal();
            this.SetProperty(NumberOfFixturesPropertyName, numberOfFixtures);
        }

        internal void SplitGraphicalFixtureAssignments(List<GraphicalFixtureAssignment> graphicalFAs)
        {
            // Each item is unhooked before it is removed from this assignment's collection.
            graphicalFAs.ForEach(gfa =>
            {
                //Cause of SwitchLeg Level Clipboard Mess
                //SwitchLeg level Graphical Items are added to both source and destination dictionary while cloning. So UnHookPropertyChange and RemoveItem
                //is required in both scenarios, while doing Undo delete.
                gfa.UnHookPropertyChange();
                this.AssignedGraphicalObjects.RemoveItem(gfa);
            });

            // The count drops by the number of items split off. When it reaches zero the
            // assignment deletes itself. For example, 4 fixtures with 1 item split leave 3, while
            // 2 items split from 2 fixtures delete the assignment.
            uint numberOfFixtures = this.numberOfFixtures - (uint)graphicalFAs.Count;
            if(numberOfFixtures > 0)
            {
                SetPropertyInternalWithoutValidation(NumberOfFixturesPropertyName, numberOfFixtures);
                if(this.DefaultAssignedGraphicalObject != null)
                {
                    this.DefaultAssignedGraphicalObject.UpdateGraphicalData(true);
                }
            }
            else
            {
                Delete();
            }
        }
        #endregion


        /// <summary>
        /// Skipped while a paste is in progress, so pasted loads keep whatever controller the paste
        /// supplies.
        /// </summary>
        internal override void AutoAddDeviceAndAssignLoad()
        {
            //When copy paste, don't auto assign device
            if(!ClipboardContext.Instance.IsPasteInProgress)
            {
                var parentSwitchLeg = (SwitchLeg)this.BelridorParent;
                var area = (Area)parentSwitchLeg.BelridorParent;
                var zone = parentSwitchLeg.AssociatedZone;
                // A zoning load type without a zone first gets a new zone in its area, so the UI
                // and controller steps below have a zone to use.
                if (zone == null && parentSwitchLeg.LoadType.DoesLoadTypeSupportZoning())
                {
                    zone = area.AddNewZone();
                    zone.AssignZonable(parentSwitchLeg);
                }

                // Stairwell fixtures use their own model info. Other fixtures use their controller
                // model info, and nothing is added when that is null.
                var modelInfo = this.AssignedFixture.IsStairwellFixture
                                ? this.AssignedFixture.FixtureInfo.ModelInfo
                                : this.AssignedFixture.FixtureControllerModelInfo;
                if (modelInfo != null)
                {
                    if (modelInfo.ControlStationDeviceInfo != null)
                    {
                        // Reuses a control station in the area that has a device of the same type
                        // whose first UI has no zone. Otherwise a station of that model is added.
                        var existingControlStation = area.GetControlStations().FirstOrDefault(cs => cs.ObservableControlStationDevices.Any(
                            csd => csd.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == modelInfo.ControlStationDeviceInfo.ControlStationDeviceType
                                    && csd.GetZoneControlUIs()[0].AssignedZone == null));
                        if (existingControlStation == null)
                        {
                            existingControlStation = (ControlStation)area.AddNewChildInternal(ObjectType.ControlStation, area.GetControlStations().Count, modelInfo);
                        }
                        // The zone goes to the first UI of the station's first device, and the
                        // load registers the delegate that deletes the auto device with it.
                        existingControlStation.ObservableControlStationDevices[0].ChildZoneControlUIs[0].AssignZone(zone);
                        parentSwitchLeg.RegisterDeleteDelegateForAutoAssociatedDevice();
                    }
                    else if (modelInfo.EnclosureInfo != null)
                    {
                        Enclosure associatedEnclosure = null;
                        //If the load type is added along with already added loads, then join the load to existing enclosures
                        //If the new added enclosure is going beyond the Max number of sub switchlegs, then add new enclosure
                        //If the new added load type is Smart load (like packlighting,spacelighting,xypicoshade etc), solve the real time device into enclosure.
                        // On recalculation, the real time device on the enclosure will be replaced with the generic enclosure
                        var existingFA = this.ConnectableOwner.GetConnectables()
                            .FirstOrDefault(conn => conn.ConnectedTo().Any()) as FixtureAssignment;

                        if(existingFA == null || existingFA.AutoAssociatedController == null)
                        {
                            var autoGeneratedDeviceName = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.gan_autoGeneratedDefaultDevice, null);
                            // A new enclosure is added under a generated name. When it is drawn on
                            // another floor, its default item is moved onto this assignment's
                            // floor.
                            associatedEnclosure = area.AddNewEnclosure(area.GetNextDomainObjectListName(ObjectType.Enclosure, autoGeneratedDeviceName, 3),modelInfo, true);
                            //When loading indigo device, if enclosure doesnt exist in ELcD, add to the current floor.
                            if (associatedEnclosure != null && associatedEnclosure.DefaultAssignedGraphicalObject!=null)
                            {
                                //In 2.3 and older versions, default graphical object will not be assigned to global object after loading project. Hence checking for null.
                                if (this.DefaultParentFloor != null && associatedEnclosure.DefaultParentFloor != this.DefaultParentFloor)
                                {
                                    this.DefaultParentFloor.MoveChildInternal(associatedEnclosure.DefaultAssignedGraphicalObject);
                                }
                            }
                        }
                        else
                        {
                            associatedEnclosure = existingFA.AutoAssociatedController as Enclosure;
                        }
                        // The load is assigned only if this assignment still has no auto
                        // controller.
                        if (associatedEnclosure != null && this.AutoAssociatedController == null)
                        {
                            this.AssignLoadOnAutoAssociatedController(associatedEnclosure);
                            parentSwitchLeg.RegisterDeleteDelegateForAutoAssociatedDevice();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Swaps the controller device's model for the one that matches the current shade type and
        /// the given communication type. Nothing happens for non-shade loads, unassigned loads, or
        /// a controller parent that is not a device.
        /// </summary>
        internal void RecalculateShadeCommunicationType(ShadeCommunicationType shadeCommunicationType)
        {
            ShadeSwitchLeg parentSwitchLeg = this.BelridorParent as ShadeSwitchLeg;
            if (parentSwitchLeg != null && parentSwitchLeg.ZonableControllerAssignedTo != null)
            {
                var device = parentSwitchLeg.ZonableControllerAssignedTo.BelridorParent as DomainDeviceBase;
                if (device != null)
                {
                    device.ChangeModelInfo(ModelInfoController.GetController().GetShadeModelInfo(((ShadeFixture)this.AssignedFixture).ShadeType, shadeCommunicationType));
                }
            }
        }

        /// <summary>
        /// Returns the default drawn item of each control station whose device holds a remote UI
        /// for this load's zone. Non-zoning load types give an empty result. Zoning loads must have
        /// a zone, because AssociatedZone is used without a check.
        /// </summary>
        public IEnumerable<GraphicalDomainObjectBase> GetRemotelyAssignedZones()
        {
            List<ControlStationDevice> rzZczCs = new List<ControlStationDevice>();
            IZonable zonable = this.BelridorParent as IZonable;

            if (this.AssignedFixture.LoadType.DoesLoadTypeSupportZoning())
            {
                rzZczCs.AddRange(
                    zonable.AssociatedZone.GetRemotelyAssignedZoneControlUIs()
                    .Select(zcui => zcui.BelridorParent).OfType<ControlStationDevice>());
            }
            return rzZczCs.Select(csd => (csd.BelridorParent as ControlStation).DefaultAssignedGraphicalObject);
        }
    }
}
