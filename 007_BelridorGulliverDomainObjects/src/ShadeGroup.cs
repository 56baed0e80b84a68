#region Namespace Declarations
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.CoreInfrastructure;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.DatabaseIntegrity;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
#endregion

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// <para>This is a type of Shade group object that controls 1 or more shades.</para>
    /// <p> A Shade group controls either a Venetian shade, Roller
    ///    shade, Static shade, Tensioned Roller Shade or a Denkai Roller Shade.
    ///    It can be assigned to one or more areas or sub-areas.
    ///    It can be assigned one Scene controller and many keypad buttons.
    ///    If required, it can be assigned to many wall stations and other
    ///    control stations or Belridor panels which have keypad
    ///    buttons.
    /// </p>
    /// </summary>
    public class ShadeGroup : AssignableObjectBase,
        IAssociationObject<ShadeGroup, HyperionShadowSettings>,
        IAssociationObject<ShadeGroup, HyperionBrightnessSettings>,
        IAssociationObject<ShadeGroup, HyperionIndirectBrightnessSettings>,
        IAssociationObject<ShadeGroup, HyperionHoldVisorOverrideSettings>,
        IHyperionOverrideSettingsRealOwner<HyperionShadowSettings>,
        IHyperionOverrideSettingsOwner<HyperionShadowSettings>,
        IHyperionOverrideSettingsRealOwner<HyperionBrightnessSettings>,
        IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>,
        IHyperionOverrideSettingsRealOwner<HyperionIndirectBrightnessSettings>,
        IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>,
        IHyperionOverrideSettingsRealOwner<HyperionHoldVisorOverrideSettings>,
        IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>,
        IAssociationObject<ShadeGroup, WindowType>, IAssociationObject<ShadeGroup, FacingDirection>,
        IAssociationObject<ShadeGroup,NaturalLightOptimizerShow>,
        IAreaBasedAssignableObject,
        IObjectActivationState,
        IMyProjectSyncable
    {
        #region constants
        /// <summary>
        /// This is the allowable maximum number for shade group number.
        /// </summary>
        public const int MaxShadeGroupNumber = 999;

        /// <summary>
        /// This is the allowable maximum number for shadegroup in a processor.
        /// </summary>
        public const int MaxShadeGroupCount = 100;

        /// <summary>
        /// This is the allowable maximum number for shades in a shadegroup.
        /// </summary>
        public const int MaxShadesPerShadeGroup = 99;

        /// <summary>
        /// This is the property name for ObjectActivationState property.
        /// </summary>
        private const string ObjectActivationStatePropertyName = "ObjectActivationState";
        #endregion

        #region instance variables
        /// <summary>
        /// This is a list of shade zones that belong to this shade group.
        /// </summary>
        private AssociationList<ShadeZone, ShadeGroup> assignedZones;

        /// <summary>
        /// Fabric type.
        /// </summary>
        private FabricType fabric;

        /// <summary>
        /// Shade type
        /// </summary>
        private ShadeType shadeType;

        /// <summary>
        /// This is the Scene Controller that belongs to this Shade Group.
        /// </summary>
        private SceneControllerSingleChild sceneControllerSingleChild;

        /// <summary>
        /// This is a list of TimeclockAssignableObjectAssociations that contain Timeclock Events
        /// that this Shade Group is to be associated with.
        /// </summary>
        private AssociationList<TimeclockAssignableObjectAssociation, ProjectDomainObjectBase>
            timeclockAssignableObjectAssociations;

        /// <summary>
        /// This is a runtime shade group domain object that is associated with this shade group.
        /// </summary>
        private ShadeGroupRuntimeDomainObject runtimeShadeGroup;

        /// <summary>
        /// The Visor position
        /// </summary>
        private uint visorPosition = HyperionDefaultsConfiguration.Instance.VisorPosition;

        /// <summary>
        /// ShadeGroup Number
        /// </summary>
        private uint shadeGroupNumber;

        /// <summary>
        /// Touchscreen Zone UI list
        /// </summary>
        private AssociationList<TouchscreenZoneUserInterface, ShadeGroup> associatedTouchscreenZoneUserInterfaces;

        /// <summary>
        /// Child shade group sensor association list
        /// </summary>
        private ShadeGroupSensorAssociationList childShadeGroupSensorAssociations;

        /// <summary>
        /// Associated WindowType.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, WindowType> associatedWindowType;

        /// <summary>
        /// Associated Natural light optimizer show.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, NaturalLightOptimizerShow> associatedNaturalLightOptimizerShow;

        /// <summary>
        /// Associated FacingDirection.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, FacingDirection> associatedFacingDirection;

        /// <summary>
        /// IsShadeGroupParticipating.
        /// </summary>
        private bool isShadeGroupParticipating;

        /// <summary>
        /// The end of day preset number.
        /// </summary>
        private byte endOfDayPresetNumber;

        /// <summary>
        /// Sun rise dark ramp start level.
        /// </summary>
        private ushort sunriseDarkRampStart = 0;

        /// <summary>
        /// Sun rise dark low angle cut off level.
        /// </summary>
        private ushort sunriseDarkLowAngleCutOff = 23;

        /// <summary>
        /// Sun rise dark ramp end level.
        /// </summary>
        private ushort sunriseDarkRampEnd = 150;

        /// <summary>
        /// Sun set dark ramp start level.
        /// </summary>
        private ushort sunsetDarkRampStart = 0;

        /// <summary>
        /// Sun set dark low angle cut off level.
        /// </summary>
        private ushort sunsetDarkLowAngleCutOff = 23;

        /// <summary>
        /// Sun set dark ramp end level.
        /// </summary>
        private ushort sunsetDarkRampEnd = 150;

        /// <summary>
        /// Guarantee Execution required for ocs.
        /// </summary>
        private bool guaranteedExecutionRequired;

        /// <summary>
        /// Guarantee Execution timeout for ocs.
        /// </summary>
        private ushort guaranteedExecutionTimeout = 1000;

        /// <summary>
        /// The activation state of this object.
        /// </summary>
        private ObjectActivationState objectActivationState;
        #endregion

        #region static constructor
        /// <summary>
        /// Registers the business rules of the <see cref="ShadeGroup"/> class.
        /// </summary>
        static ShadeGroup()
        {
            // The static constructor runs once, before the first ShadeGroup is created or any
            // static member is used, so every rule below is in place before any instance can be
            // edited. Each call pairs a rule class with this type and either a property name,
            // matching a case name in SetPropertyInternal, or a command type such as
            // AssignItemCommand, together with the message key for a failure. The first rule
            // covers name uniqueness among groups at the same level.
            ShadeGroupNameUniqueAtSameLevel.Create(typeof(ShadeGroup), "Name", I18NStringKey.ShadeGroupNameNotUnique);
            // Shade group numbers get two rules on the same property name, one for uniqueness at
            // the same level and one for range; the class also publishes MaxShadeGroupNumber, 999,
            // as its upper number.
            ShadeGroupNumberUniqueAtSameLevel.Create(typeof(ShadeGroup), "ShadeGroupNumber", I18NStringKey.ShadeGroupNumberNotUnique);
            ShadeGroupNumberRangeChecking.Create(typeof(ShadeGroup), "ShadeGroupNumber", I18NStringKey.ShadeGroupNumberOutOfRange);
            // Zone assignment through AssignItemCommand is checked here for assignability and
            // further down for shade count, power supply compatibility, manual shades and
            // processors, so a single AssignZone call can be refused for several separate reasons.
            IsZoneAssignableToShadeGroup.Create(typeof(ShadeGroup), typeof(AssignItemCommand), I18NStringKey.ZoneNotAssignableToShadeGroup);
            // Integration ids are checked by property name; a new group only receives one in the
            // constructor when the product type check there passes.
            ValidateIntegrationId.Create(typeof(ShadeGroup), "IntegrationId", I18NStringKey.InvalidIntegrationId);
            // Zone name uniqueness is registered twice: once for creating a shade with
            // AddNewShadeCommand, as AddNewShadeAndAssign does, and once for assigning an existing
            // zone with AssignItemCommand.
            ZoneNameUniqueAtSameLevel.Create(typeof(ShadeGroup), typeof(AddNewShadeCommand), I18NStringKey.ZoneNameNotUnique);
            ZoneNameUniqueAtSameLevel.Create(typeof(ShadeGroup), typeof(AssignItemCommand), I18NStringKey.ZoneNameNotUnique);
            // Visor position edits are checked by property name; CopySingleChildPropertyInternal
            // also sets VisorPosition through the property when a group is pasted.
            ValidateHyperionVisorPosition.Create(typeof(ShadeGroup), "VisorPosition", I18NStringKey.InvalidHyperionVisorPosition);
            // Attached to AssignItemCommand, so it runs when a zone is assigned through
            // AssignZone, but not when zones are filled in by LoadItemInternal during a database
            // fetch, which uses no command.
            Max99ShadesPerShadegroup.Create(typeof(AssignItemCommand), typeof(ShadeGroup), I18NStringKey.MaxShadesPerShadeGroupExceeded);
            // Creating a shade with AddNewShadeCommand is also checked for automatic placement on
            // a link; AssignItemInternal is where a newly assigned zone's switch leg is actually
            // connected when the first zone sits on a processor link.
            CanAutoAssignDeviceOnLink.Create(typeof(ShadeGroup), typeof(AddNewShadeCommand), I18NStringKey.CannotAutoAssignDeviceOnLink);
            // Adding a sensor association through AddNewShadeGroupSensorAssociationCommand is
            // checked for link compatibility; both AddNewShadeGroupSensorAssociation and
            // AssignSensor create that command.
            CannotAssignShadeGroupToIncompatibleLink.Create(typeof(AddNewShadeGroupSensorAssociationCommand), typeof(ShadeGroup), I18NStringKey.ShadeGroupIncompatibleWithSensorLink);
            // Each of the four override settings kinds gets its own range rule keyed on the
            // generic update command for that kind; shadow and brightness also get visor position
            // rules, while indirect brightness and hold visor do not.
            HyperionOverrideParameterRangeValidations<HyperionShadowSettings>.Create(typeof(UpdateHyperionOverrideParameterCommand<HyperionShadowSettings>), typeof(ShadeGroup), I18NStringKey.InvalidHyperionOverrideParameters);
            ValidateOverrideVisorPositions<HyperionShadowSettings>.Create(typeof(UpdateHyperionOverrideParameterCommand<HyperionShadowSettings>), typeof(ShadeGroup), I18NStringKey.InvalidDarkOverrideVisorPosition);
            HyperionOverrideParameterRangeValidations<HyperionBrightnessSettings>.Create(typeof(UpdateHyperionOverrideParameterCommand<HyperionBrightnessSettings>), typeof(ShadeGroup), I18NStringKey.InvalidHyperionOverrideParameters);
            ValidateOverrideVisorPositions<HyperionBrightnessSettings>.Create(typeof(UpdateHyperionOverrideParameterCommand<HyperionBrightnessSettings>), typeof(ShadeGroup), I18NStringKey.InvalidBrightOverrideVisorPosition);
            HyperionOverrideParameterRangeValidations<HyperionIndirectBrightnessSettings>.Create(typeof(UpdateHyperionOverrideParameterCommand<HyperionIndirectBrightnessSettings>), typeof(ShadeGroup), I18NStringKey.InvalidHyperionOverrideParameters);
            HyperionOverrideParameterRangeValidations<HyperionHoldVisorOverrideSettings>.Create(typeof(UpdateHyperionOverrideParameterCommand<HyperionHoldVisorOverrideSettings>), typeof(ShadeGroup), I18NStringKey.InvalidHyperionOverrideParameters);
            // A second layer of per-kind settings validation follows, again keyed on the generic
            // update command of each of the four kinds.
            ValidateHyperionOverrideSettings<HyperionShadowSettings>.Create(typeof(UpdateHyperionOverrideParameterCommand<HyperionShadowSettings>), typeof(ShadeGroup), I18NStringKey.InvalidHyperionOverrideParameters);
            ValidateHyperionOverrideSettings<HyperionBrightnessSettings>.Create(typeof(UpdateHyperionOverrideParameterCommand<HyperionBrightnessSettings>), typeof(ShadeGroup), I18NStringKey.InvalidHyperionOverrideParameters);
            ValidateHyperionOverrideSettings<HyperionHoldVisorOverrideSettings>.Create(typeof(UpdateHyperionOverrideParameterCommand<HyperionHoldVisorOverrideSettings>), typeof(ShadeGroup), I18NStringKey.InvalidHyperionOverrideParameters);
            ValidateHyperionOverrideSettings<HyperionIndirectBrightnessSettings>.Create(typeof(UpdateHyperionOverrideParameterCommand<HyperionIndirectBrightnessSettings>), typeof(ShadeGroup), I18NStringKey.InvalidHyperionOverrideParameters);
            // The non-generic update command, which UpdateHyperionOverrideParameters builds from a
            // dictionary of all kinds, is validated as a whole by this rule.
            ValidateAllHyperionOverrideSettings.Create(typeof(UpdateHyperionOverrideParameterCommand), typeof(ShadeGroup), I18NStringKey.InvalidHyperionOverrideParameters);
            // The shared constant is used for the property name so this rule, the
            // SetPropertyInternal case and the column names in InitializeFromDatabase and
            // WriteProperties all refer to the same text.
            ValidateObjectActivationState.Create(typeof(ShadeGroup), ObjectActivationStatePropertyName, I18NStringKey.InvalidObjectActivationState);
            // The extra argument is a localized string read once, when the type initializes, so it
            // stays in whatever language was active at that moment for the rest of the process.
            CannotAssignDeviceToIncompatiblePowerSupplyDevice.Create(typeof(AssignItemCommand), typeof(ShadeGroup), I18NStringKey.IncompatiblePowerSupplyDevice,
                new object[] { BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PowerSupplyIncompatibleShadeAssignment, null) });
            // The same power supply rule is attached to the AssignedFixture property, whose
            // SetPropertyInternal case pushes the fixture to every switch leg of every zone.
            CannotAssignDeviceToIncompatiblePowerSupplyDevice.Create(typeof(ShadeGroup), "AssignedFixture", I18NStringKey.IncompatiblePowerSupplyDevice,
                new object[] { BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PowerSupplyIncompatibleFixtureAssignment, null) });
            // Manual shade rules are attached to four entry points: the AssignedFixture and
            // ShadeCommunicationType property names, the sensor association command and the zone
            // assignment command.
            CannotAssignManualShades.Create(typeof(ShadeGroup), "AssignedFixture", I18NStringKey.CannotAssignManualShades);
            CannotAssignManualShades.Create(typeof(ShadeGroup), "ShadeCommunicationType", I18NStringKey.CannotAssignManualShades);
            CannotAssignManualShades.Create(typeof(AddNewShadeGroupSensorAssociationCommand), typeof(ShadeGroup), I18NStringKey.CannotAssignManualShades);
            CannotAssignManualShades.Create(typeof(AssignItemCommand), typeof(ShadeGroup), I18NStringKey.CannotAssignManualShades);
            // Hyperion eligibility is registered with the type alone, without a property name or
            // command type.
            ShadeGroupEligibleForHyperion.Create(typeof(ShadeGroup), I18NStringKey.ShadeGroupNotEligibleForHyperion);
            // Both Fabric and ShadeType changes pass the Hyperion style rule, each by its own
            // property name.
            ShadeGroupStyleHyperionValidation.Create(typeof(ShadeGroup), "Fabric", I18NStringKey.ShadeGroupStyleNotSupportedForHyperion);
            ShadeGroupStyleHyperionValidation.Create(typeof(ShadeGroup), "ShadeType", I18NStringKey.ShadeGroupStyleNotSupportedForHyperion);
            // ShadeType.Unspecified is rejected as a value for the ShadeType property;
            // RecalculateShadeType writes Unspecified straight into the field for mixed zones, so
            // that path does not pass through this rule.
            InvalidValueRule<ShadeType>.Create(typeof(ShadeGroup), "ShadeType", I18NStringKey.ShadeTypeNotSpecified, ShadeType.Unspecified);
            // ShadeType is the third target of the power supply rule, after the zone assignment
            // command and the AssignedFixture property.
            CannotAssignDeviceToIncompatiblePowerSupplyDevice.Create(typeof(ShadeGroup), "ShadeType", I18NStringKey.IncompatiblePowerSupplyDevice,
                new object[] { BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PowerSupplyIncompatibleShadeAssignment, null) });
            // A shade type change is also checked for compatibility with links.
            CannotAssignShadeGroupToIncompatibleLink.Create(typeof(ShadeGroup), "ShadeType", I18NStringKey.ShadeTypeIncompatibleWithLink);
            // Both shade creation and zone assignment are checked by the existing device processor
            // rule.
            CanAssignDevicesToExistingDeviceProcessor.Create(typeof(ShadeGroup), typeof(AddNewShadeCommand), I18NStringKey.CannotAssignDevicesToExistingDeviceProcessor);
            CanAssignDevicesToExistingDeviceProcessor.Create(typeof(ShadeGroup), typeof(AssignItemCommand), I18NStringKey.CannotAssignDevicesToExistingDeviceProcessor);
            // This is the fifth rule on ShadeType, after the style, unspecified value, power
            // supply and link rules, so a shade type change can be refused for many reasons.
            CanChangeShadeTypeForShadeInProject.Create(typeof(ShadeGroup), "ShadeType", I18NStringKey.CannotChangeShadeTypeForShade);
        }
        #endregion

        #region constructors


        /// <summary>
        /// Initializes an instance of the <see cref="ShadeGroup"/> class.
        /// </summary>
        private ShadeGroup()
        {
            // Used only by FetchInternal, which fills every other field through DBFetch or
            // InitializeFromDatabase right away; no scene controller is added here, so a loaded
            // group gets its controller when SceneControllerSingleChild is first read and fetched.
            ObjectType = ObjectType.ShadeGroup;
        }

        /// <summary>
        /// Initializes a newly created
        /// <see cref="ShadeGroup"/> object for the
        /// Belridor Designer application.
        /// </summary>
        /// <param name="shadeType">Type of shade.</param>
        /// <param name="fabric">Fabric of shade</param>
        /// <param name="name">This is the display name
        /// of the object to be associated with this Shade Group.</param>
        /// <param name="belridorParent">This needs to be valid instance
        /// of type <see cref="Area"/>.</param>
        /// <param name="shadeGroupNumber">Shade group number.</param>
        private ShadeGroup(ShadeType shadeType, FabricType fabric, string name, Area belridorParent, uint shadeGroupNumber)
            : base(
            ObjectType.ShadeGroup, name, belridorParent)
        {
            // Fields are set directly instead of through the properties, so no business rule and
            // no change notification runs while the group is built.
            this.shadeType = shadeType;
            this.fabric = fabric;
            this.shadeGroupNumber = shadeGroupNumber;
            // Every new group gets its scene controller at once through AddNewChildCommand for
            // ObjectType.SceneController, the only child type AddNewChildInternal accepts, so
            // later code such as AssignItemInternal can add zones to scenes straight away.
            AddSceneController();
            // Integration ids are only assigned up front for the product types this check accepts;
            // other products leave IntegrationId as the base class sets it.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                SetIntegrationId();
            }
        }
        #endregion

        #region private properties
        /// <summary>
        /// Gets or sets a reference to the <see cref="FacingDirection"/> associated with the <see cref="ShadeGroup"/>.
        /// </summary>
        [Exportable("Facade", 3)]
        public FacingDirection FacingDirection
        {
            get
            {
                // Reads through the lazy reference; null means no facing direction has ever been
                // assigned to this instance.
                return LazyLoadedAssociatedFacingDirection;
            }
            set
            {
                // The setter never stores the value itself: it asks the facing direction to take
                // this group, and the association is completed through the callbacks this group
                // registers in SetAssociationCallback, where SetAssociatedFacingDirection stores
                // it and reevaluates IsAffectedbyHyperion.
                if (value != null)
                {
                    value.AssignShadeGroup(this);
                }
                else if (value == null && FacingDirection != null)
                {
                    // Setting null only acts when a facing direction is present, which is then
                    // asked to drop this group; on a group without one, setting null does nothing.
                    FacingDirection.UnassignShadeGroup(this);
                }
            }
        }


        /// <summary>
        /// This is a lazy loaded FacingDirection object.
        /// </summary>
        private FacingDirection LazyLoadedAssociatedFacingDirection
        {
            get
            {
                // Without a wrapper there has never been an association, so null is returned and
                // nothing is loaded.
                if (associatedFacingDirection != null)
                {
                    return associatedFacingDirection.Value;
                }
                return null;
            }
            set
            {
                // The first assignment only creates the wrapper around the value and raises
                // nothing; every later assignment replaces the wrapped value, raises
                // FacingDirection and marks the group dirty. Example: the first
                // LoadAssociatedFacingDirection on a loaded group is silent, but a second call
                // through the same path marks the group dirty.
                if (associatedFacingDirection != null)
                {
                    associatedFacingDirection.Value = value;
                    RaisePropertyChangeAndMarkDirty("FacingDirection");
                }
                else
                {
                    associatedFacingDirection = new ReferenceLazyLoad<uint, ObjectType, FacingDirection>(value);
                }
            }
        }


        /// <summary>
        /// Gets or sets a reference to the <see cref="WindowType"/> associated with the <see cref="ShadeGroup"/>.
        /// </summary>
        [Exportable("Window Type", 2)]
        public WindowType WindowType
        {
            get
            {
                // Reads through the lazy reference, giving null for a group that has never had a
                // window type.
                return LazyLoadedAssociatedWindowType;
            }
            set
            {
                // As with FacingDirection, the value is handed to the window type, which completes
                // the association through the callbacks registered in SetAssociationCallback;
                // SetAssociatedWindowType is where the field changes.
                if (value != null)
                {
                    value.AssignShadeGroup(this);
                }
                else if (WindowType != null)
                {
                    // A null value only unassigns when a window type is present; otherwise nothing
                    // happens.
                    WindowType.UnassignShadeGroup(this);
                }
            }
        }

        /// <summary>
        /// This is a lazy loaded WindowType object.
        /// </summary>
        private WindowType LazyLoadedAssociatedWindowType
        {
            get
            {
                // No wrapper means no association has ever been set, so null is returned.
                if (associatedWindowType != null)
                {
                    return associatedWindowType.Value;
                }
                return null;
            }
            set
            {
                // The first assignment only creates the wrapper and raises nothing; later
                // assignments replace the value, raise WindowType and mark the group dirty.
                if (associatedWindowType != null)
                {
                    associatedWindowType.Value = value;
                    RaisePropertyChangeAndMarkDirty("WindowType");
                }
                else
                {
                    associatedWindowType = new ReferenceLazyLoad<uint, ObjectType, WindowType>(value);
                }
            }
        }
        #endregion

        #region public properties
        /// <summary>
        /// Gets or sets the enum value of ObjectActivationState
        /// </summary>
        public ObjectActivationState ObjectActivationState
        {
            get
            {
                // The value comes from the database column of the same name and only changes
                // through the SetPropertyInternal case, which stores and announces it only when it
                // differs.
                return objectActivationState;
            }
            set
            {
                // Uses the shared property name constant, so ValidateObjectActivationState is
                // consulted for this edit.
                SetProperty(ObjectActivationStatePropertyName, value);
            }
        }

        /// <summary>
        /// This is the natural light show assigned to this window type
        /// </summary>
        public NaturalLightOptimizerShow NaturalLightOptimizerShow
        {
            // Read-only; the show changes only through the association callbacks,
            // SetAssociatedNaturalLightOptimizerShow and LoadAssociatedNaturalLightOptimizerShow.
            get { return LazyLoadedAssociatedNaturalLightOptimizerShow; }
        }

        /// <summary>
        /// natural light optimizer show
        /// </summary>
        private NaturalLightOptimizerShow LazyLoadedAssociatedNaturalLightOptimizerShow
        {
            get
            {
                // For a loaded group with a stored show id the wrapper holds that id and
                // NaturalLightOptimizerShow.Fetch, so the show is resolved when Value is first
                // read.
                if (associatedNaturalLightOptimizerShow != null)
                {
                    return associatedNaturalLightOptimizerShow.Value;
                }
                return null;
            }
            set
            {
                // Unlike the window type and facing direction wrappers, this setter raises nothing
                // in either branch; its callers raise NaturalLightOptimizerShow themselves.
                if (associatedNaturalLightOptimizerShow != null)
                {
                    associatedNaturalLightOptimizerShow.Value = value;
                }
                else
                {
                    associatedNaturalLightOptimizerShow = new ReferenceLazyLoad<uint, ObjectType, NaturalLightOptimizerShow>(value);
                }

            }
        }

        /// <summary>
        /// This indicates whether shadegroup is affected by Hyperion or not.
        /// </summary>
        [Exportable("Participating in hyperion", 1)]
        public bool IsAffectedbyHyperion
        {
            get
            {
                // Both associations are required: a group with a window type but no facing
                // direction is not affected, and every Dark, Bright, IndirectBright and HoldVisor
                // export value below then returns null, or Custom for the ramp slopes.
                return this.WindowType != null
                    && this.FacingDirection != null;
            }
        }

        /// <summary>
        /// This indicates whether shadegroup is participating in hyperion or not.
        /// </summary>
        public bool IsShadeGroupParticipating
        {
            get
            {
                // Returns the in-memory flag; neither InitializeFromDatabase nor WriteProperties
                // reads or writes it.
                return isShadeGroupParticipating;
            }
            set
            {
                // Turning participation off clears the window type and facing direction through
                // their setters, which unassigns this group from both objects and so makes
                // IsAffectedbyHyperion false. Turning it on changes nothing else.
                isShadeGroupParticipating = value;
                if (!isShadeGroupParticipating)
                {
                    if (this.WindowType != null)
                    {
                        this.WindowType = null;
                    }
                    if (this.FacingDirection != null)
                    {
                        this.FacingDirection = null;
                    }
                }
                // All three notifications fire on every set, even when the value did not change
                // and nothing was cleared.
                OnPropertyChanged("IsShadeGroupParticipating");
                OnPropertyChanged("WindowType");
                OnPropertyChanged("FacingDirection");
            }
        }

        /// <summary>
        /// This gets the full path with out root area and processor system name.
        /// </summary>
        [Exportable("Area name\\Shade name", 0)]
        internal string FullPathWithoutRootAreaAndProcessorSystemName
        {
            get
            {
                // The pattern matches every character outside the range 0 to 127, so non-ASCII
                // characters are removed from the exported path: a name such as Café becomes Caf.
                return System.Text.RegularExpressions.Regex.Replace(Path.FullPathWithoutRootAreaAndProcessorSystemName, @"[^\u0000-\u007F]", "");
            }
        }

        /// <summary>
        /// This is the VisorPosition of the Shade Group when Sun is Dark
        /// </summary>
        [Exportable("Dark override position", 14)]
        internal int? DarkVisorPosition
        {
            get
            {
                // Null unless the group is affected by Hyperion, the shadow container exists and
                // shadow settings are assigned, so the export has no value in this column rather
                // than a default position.
                int? result = null;
                if (IsAffectedbyHyperion && HyperionShadowSettingsContainer != null && ((IHyperionOverrideSettingsRealOwner<HyperionShadowSettings>)this).Settings != null)
                {
                    // The visor position is reported as the container holds it; only threshold and
                    // hysteresis values go through the light unit converter.
                    result = Convert.ToInt32(HyperionShadowSettingsContainer.VisorPosition);
                }
                return result;
            }
        }

        /// <summary>
        /// This is the LightLevelThresholdValue of the Shade Group when Sun is Dark
        /// </summary>
        [Exportable("Dark override threshold", 15)]
        internal int? DarkLightLevelThresholdValue
        {
            get
            {
                int? result = null;
                // Same three conditions as DarkVisorPosition, checked against the shadow container
                // and the shadow settings.
                if (IsAffectedbyHyperion && HyperionShadowSettingsContainer != null && ((IHyperionOverrideSettingsRealOwner<HyperionShadowSettings>)this).Settings != null)
                {
                    // The stored threshold is cast to uint and passed through
                    // LightIntensityUnitConverter.ConvertLuxToFcIfRequired, so the exported number
                    // is whatever that converter returns for the stored value.
                    result = Convert.ToInt32(LightIntensityUnitConverter.ConvertLuxToFcIfRequired((uint)HyperionShadowSettingsContainer.LightLevelThresholdValue));
                }
                return result;
            }
        }

        /// <summary>
        /// This is the TimeUntilOverride of the Shade Group when Sun is Dark
        /// </summary>
        [Exportable("Dark override delay", 16)]
        internal int? DarkTimeUntilOverride
        {
            get
            {
                int? result = null;
                if (IsAffectedbyHyperion && HyperionShadowSettingsContainer != null && ((IHyperionOverrideSettingsRealOwner<HyperionShadowSettings>)this).Settings != null)
                {
                    // The delay is exported without unit conversion.
                    result = Convert.ToInt32(HyperionShadowSettingsContainer.TimeUntilOverride);
                }
                return result;
            }
        }

        /// <summary>
        /// This is the Hysteresis value of the Shade Group when Sun is Dark
        /// </summary>
        [Exportable("Dark hysteresis", 17)]
        internal int? DarkHysteresis
        {
            get
            {
                int? result = null;
                if (IsAffectedbyHyperion && HyperionShadowSettingsContainer != null && ((IHyperionOverrideSettingsRealOwner<HyperionShadowSettings>)this).Settings != null)
                {
                    // Hysteresis uses the same conversion path as the threshold.
                    result = Convert.ToInt32(LightIntensityUnitConverter.ConvertLuxToFcIfRequired((uint)HyperionShadowSettingsContainer.Hysteresis));
                }
                return result;
            }
        }

        /// <summary>
        /// Gets or sets the dark ramp slope type.
        /// </summary>
        [Exportable("Dark Ramp Slope", 18)]
        public RampSlopeType DarkRampSlope
        {
            get
            {
                // Custom doubles as the answer when the group is not affected or has no shadow
                // settings, so a Custom result alone does not show that custom parameters exist.
                RampSlopeType resultType = RampSlopeType.Custom;
                if (IsAffectedbyHyperion && HyperionShadowSettingsContainer != null && ((IHyperionOverrideSettingsRealOwner<HyperionShadowSettings>)this).Settings != null)
                {
                    // The current parameters are classified by comparing them with the Default and
                    // then the Conservative references in HyperionShadowSettings.Defaults.
                    resultType = IsDarkDefaultConservativeOrCustom(HyperionShadowSettingsContainer.RampSlopeParameter);
                }
                return resultType;
            }
            set
            {
                // Only Default and Conservative write anything: each replaces the whole
                // RampSlopeParameters with the six reference values. Setting Custom leaves the
                // existing parameters as they are, so reading back may still report Default or
                // Conservative.
                if (value == RampSlopeType.Default)
                {
                    HyperionShadowSettingsContainer.RampSlopeParameter = new RampSlopeParameters(HyperionShadowSettings.Defaults.DefaultRampSlopeParameter.sunriseDarkRampStart, HyperionShadowSettings.Defaults.DefaultRampSlopeParameter.sunriseDarkLowAngleCutOff, HyperionShadowSettings.Defaults.DefaultRampSlopeParameter.sunriseDarkRampEnd, HyperionShadowSettings.Defaults.DefaultRampSlopeParameter.sunsetDarkRampStart, HyperionShadowSettings.Defaults.DefaultRampSlopeParameter.sunsetDarkLowAngleCutOff, HyperionShadowSettings.Defaults.DefaultRampSlopeParameter.sunsetDarkRampEnd);
                }
                else if (value == RampSlopeType.Conservative)
                {
                    // The conservative branch copies the same six fields from the conservative
                    // reference, in the same constructor order as the default branch.
                    HyperionShadowSettingsContainer.RampSlopeParameter = new RampSlopeParameters(HyperionShadowSettings.Defaults.ConservativeRampSlopeParameter.sunriseDarkRampStart, HyperionShadowSettings.Defaults.ConservativeRampSlopeParameter.sunriseDarkLowAngleCutOff, HyperionShadowSettings.Defaults.ConservativeRampSlopeParameter.sunriseDarkRampEnd, HyperionShadowSettings.Defaults.ConservativeRampSlopeParameter.sunsetDarkRampStart, HyperionShadowSettings.Defaults.ConservativeRampSlopeParameter.sunsetDarkLowAngleCutOff, HyperionShadowSettings.Defaults.ConservativeRampSlopeParameter.sunsetDarkRampEnd);
                }
            }
        }

        /// <summary>
        /// This is the VisorPosition of the Shade Group when Sun is Bright
        /// </summary>
        [Exportable("Bright override position", 20)]
        internal int? BrightVisorPosition
        {
            get
            {
                int? result = null;
                // Same gating as the dark values, but against the brightness container and the
                // brightness settings.
                if (IsAffectedbyHyperion && HyperionBrightnessSettingsContainer != null && ((IHyperionOverrideSettingsRealOwner<HyperionBrightnessSettings>)this).Settings != null)
                {
                    // Reported unconverted, like the dark visor position.
                    result = Convert.ToInt32(HyperionBrightnessSettingsContainer.VisorPosition);
                }
                return result;
            }
        }

        /// <summary>
        /// This is the LightLevelThresholdValue of the Shade Group when Sun is Bright
        /// </summary>
        [Exportable("Direct bright override threshold", 21)]
        internal int? BrightLightLevelThresholdValue
        {
            get
            {
                int? result = null;
                if (IsAffectedbyHyperion && HyperionBrightnessSettingsContainer != null && ((IHyperionOverrideSettingsRealOwner<HyperionBrightnessSettings>)this).Settings != null)
                {
                    // Threshold converted through the light unit converter, as for the dark
                    // threshold.
                    result = Convert.ToInt32(LightIntensityUnitConverter.ConvertLuxToFcIfRequired((uint)HyperionBrightnessSettingsContainer.LightLevelThresholdValue));
                }
                return result;
            }
        }

        /// <summary>
        /// This is the TimeUntilOverride of the Shade Group when Sun is Bright
        /// </summary>
        [Exportable("Hyperion re-enable delay", 22)]
        internal int? BrightTimeUntilOverride
        {
            get
            {
                int? result = null;
                // Exported under the column Hyperion re-enable delay, while reading the brightness
                // container's TimeUntilOverride.
                if (IsAffectedbyHyperion && HyperionBrightnessSettingsContainer != null && ((IHyperionOverrideSettingsRealOwner<HyperionBrightnessSettings>)this).Settings != null)
                {
                    result = Convert.ToInt32(HyperionBrightnessSettingsContainer.TimeUntilOverride);
                }
                return result;
            }
        }

        /// <summary>
        /// This is the Hysteresis value of the Shade Group when Sun is Bright
        /// </summary>
        [Exportable("Direct bright hysteresis", 23)]
        internal int? BrightHysteresis
        {
            get
            {
                int? result = null;
                if (IsAffectedbyHyperion && HyperionBrightnessSettingsContainer != null && ((IHyperionOverrideSettingsRealOwner<HyperionBrightnessSettings>)this).Settings != null)
                {
                    // Converted like the other hysteresis values.
                    result = Convert.ToInt32(LightIntensityUnitConverter.ConvertLuxToFcIfRequired((uint)HyperionBrightnessSettingsContainer.Hysteresis));
                }
                return result;
            }
        }

        /// <summary>
        /// This is the LightLevelThresholdValue of the Shade Group when Sun is Indirectly Bright
        /// </summary>
        [Exportable("Indirect bright override threshold", 24)]
        internal int? IndirectBrightLightLevelThresholdValue
        {
            get
            {
                int? result = null;
                // Indirect brightness exports only threshold and hysteresis; it has no visor
                // position or delay column here.
                if (IsAffectedbyHyperion && HyperionIndirectBrightnessSettingsContainer != null && ((IHyperionOverrideSettingsRealOwner<HyperionIndirectBrightnessSettings>)this).Settings != null)
                {
                    result = Convert.ToInt32(LightIntensityUnitConverter.ConvertLuxToFcIfRequired((uint)HyperionIndirectBrightnessSettingsContainer.LightLevelThresholdValue));
                }
                return result;
            }
        }

        /// <summary>
        /// This is the Hysteresis value of the Shade Group when Sun is Indirectly Bright
        /// </summary>
        [Exportable("Indirect bright hysteresis", 25)]
        internal int? IndirectBrightHysteresis
        {
            get
            {
                int? result = null;
                if (IsAffectedbyHyperion && HyperionIndirectBrightnessSettingsContainer != null && ((IHyperionOverrideSettingsRealOwner<HyperionIndirectBrightnessSettings>)this).Settings != null)
                {
                    // Converted through the light unit converter before export.
                    result = Convert.ToInt32(LightIntensityUnitConverter.ConvertLuxToFcIfRequired((uint)HyperionIndirectBrightnessSettingsContainer.Hysteresis));
                }
                return result;
            }
        }

        /// <summary>
        /// This is the LightLevelThresholdValue of the Shade Group when Sun is Hold Visor
        /// </summary>
        [Exportable("Hold visor override threshold", 26)]
        internal int? HoldVisorLightLevelThresholdValue
        {
            get
            {
                int? result = null;
                // Hold visor values are gated on the hold visor container and the hold visor
                // settings.
                if (IsAffectedbyHyperion && HyperionHoldVisorOverrideSettingsContainer != null && ((IHyperionOverrideSettingsRealOwner<HyperionHoldVisorOverrideSettings>)this).Settings != null)
                {
                    result = Convert.ToInt32(LightIntensityUnitConverter.ConvertLuxToFcIfRequired((uint)HyperionHoldVisorOverrideSettingsContainer.LightLevelThresholdValue));
                }
                return result;
            }
        }

        /// <summary>
        /// This is the TimeUntilOverride of the Shade Group when Sun is Hold Visor
        /// </summary>
        [Exportable("Hold visor override delay", 27)]
        internal int? HoldVisorTimeUntilOverride
        {
            get
            {
                int? result = null;
                if (IsAffectedbyHyperion && HyperionHoldVisorOverrideSettingsContainer != null && ((IHyperionOverrideSettingsRealOwner<HyperionHoldVisorOverrideSettings>)this).Settings != null)
                {
                    // The hold visor delay is exported unconverted.
                    result = Convert.ToInt32(HyperionHoldVisorOverrideSettingsContainer.TimeUntilOverride);
                }
                return result;
            }
        }

        /// <summary>
        /// This is the Hysteresis value of the Shade Group when Sun is Hold Visor
        /// </summary>
        [Exportable("Hold visor hysteresis", 28)]
        internal int? HoldVisorHysteresis
        {
            get
            {
                int? result = null;
                if (IsAffectedbyHyperion && HyperionHoldVisorOverrideSettingsContainer != null && ((IHyperionOverrideSettingsRealOwner<HyperionHoldVisorOverrideSettings>)this).Settings != null)
                {
                    // Converted like the other hysteresis values.
                    result = Convert.ToInt32(LightIntensityUnitConverter.ConvertLuxToFcIfRequired((uint)HyperionHoldVisorOverrideSettingsContainer.Hysteresis));
                }
                return result;
            }
        }

        /// <summary>
        /// Gets or sets the hold visor ramp slope type.
        /// </summary>
        [Exportable("Hold visor Ramp Slope", 29)]
        public RampSlopeType HoldVisorRampSlope
        {
            get
            {
                // As for DarkRampSlope, Custom is also returned when the gating conditions fail.
                RampSlopeType resultType = RampSlopeType.Custom;
                if (IsAffectedbyHyperion && HyperionShadowSettingsContainer != null && ((IHyperionOverrideSettingsRealOwner<HyperionHoldVisorOverrideSettings>)this).Settings != null)
                {
                    // The parameters are compared with the hold visor Default and Conservative
                    // references from HyperionHoldVisorOverrideSettings.Defaults.
                    resultType = IsHoldVisorDefaultConservativeOrCustom(HyperionHoldVisorOverrideSettingsContainer.RampSlopeParameter);
                }
                return resultType;
            }
            set
            {
                // Setting Default or Conservative replaces all six hold visor ramp parameters;
                // Custom writes nothing.
                if (value == RampSlopeType.Default)
                {
                    HyperionHoldVisorOverrideSettingsContainer.RampSlopeParameter = new RampSlopeParameters(HyperionHoldVisorOverrideSettings.Defaults.DefaultRampSlopeParameter.sunriseDarkRampStart, HyperionHoldVisorOverrideSettings.Defaults.DefaultRampSlopeParameter.sunriseDarkLowAngleCutOff, HyperionHoldVisorOverrideSettings.Defaults.DefaultRampSlopeParameter.sunriseDarkRampEnd, HyperionHoldVisorOverrideSettings.Defaults.DefaultRampSlopeParameter.sunsetDarkRampStart, HyperionHoldVisorOverrideSettings.Defaults.DefaultRampSlopeParameter.sunsetDarkLowAngleCutOff, HyperionHoldVisorOverrideSettings.Defaults.DefaultRampSlopeParameter.sunsetDarkRampEnd);
                }
                else if (value == RampSlopeType.Conservative)
                {
                    HyperionHoldVisorOverrideSettingsContainer.RampSlopeParameter = new RampSlopeParameters(HyperionHoldVisorOverrideSettings.Defaults.ConservativeRampSlopeParameter.sunriseDarkRampStart, HyperionHoldVisorOverrideSettings.Defaults.ConservativeRampSlopeParameter.sunriseDarkLowAngleCutOff, HyperionHoldVisorOverrideSettings.Defaults.ConservativeRampSlopeParameter.sunriseDarkRampEnd, HyperionHoldVisorOverrideSettings.Defaults.ConservativeRampSlopeParameter.sunsetDarkRampStart, HyperionHoldVisorOverrideSettings.Defaults.ConservativeRampSlopeParameter.sunsetDarkLowAngleCutOff, HyperionHoldVisorOverrideSettings.Defaults.ConservativeRampSlopeParameter.sunsetDarkRampEnd);
                }
            }
        }

        /// <summary>
        /// Re-evaluate the IsAffectedByHyperion flags on all of the ShadeGroups in the project.
        /// </summary>
        private void ReevaluateIsAffectedByHyperion()
        {
            ((Area)BelridorParent).ReevaluateFacingDirection();
            // The parent area reevaluates facing directions first, then the derived
            // IsAffectedbyHyperion is announced and the group marked dirty;
            // SetAssociatedFacingDirection and SetAssociatedWindowType call this after a real
            // change.
            RaisePropertyChangeAndMarkDirty("IsAffectedbyHyperion");
        }

        #endregion

        /// <summary>
        /// This is a List of TimeclockAssignableObjectAssociations that contain Timeclock Events
        /// that this Shade Group is to be associated with.
        /// </summary>
        private AssociationList<TimeclockAssignableObjectAssociation, ProjectDomainObjectBase>
          TimeclockAssignableObjectAssociations
        {
            get
            {
                // Fetched on first access only; afterwards the same list instance serves reads,
                // assignments and deletion, so changes made through commands are visible without
                // refetching.
                if (timeclockAssignableObjectAssociations == null)
                {
                    FetchTimeclockAssignableObjectAssociationsForThisShadeGroup();
                }

                return timeclockAssignableObjectAssociations;
            }
        }

        /// <summary>
        /// This returns the list of Timeclock Assignable Objects that are associated with this ShadeGroup.
        /// </summary>
        /// <returns>A ReadOnlyCollection of type <see cref="TimeclockAssignableObjectAssociation"/>.</returns>
        public ReadOnlyCollection<TimeclockAssignableObjectAssociation>
            GetAssignedTimeclockAssignableObjectAssociations()
        {
            // The first call may trigger the database fetch; the result is a read-only view of the
            // list contents.
            return TimeclockAssignableObjectAssociations.GetContents();
        }

          /// <summary>
        /// Gets the AssignedTimeclockAssignableObjectAssociations as an Observable Collection
        /// </summary>
        public BelridorObservableReadOnlyCollection<TimeclockAssignableObjectAssociation>
            ObservableAssignedTimeclockAssignableObjectAssociations
        {
            // Observable form of the same list, for bound views.
            get { return TimeclockAssignableObjectAssociations.GetObservableContents(); }
        }

        /// <summary>
        /// This is the list of shade zones that belong to his shade group.
        /// </summary>
        private AssociationList<ShadeZone, ShadeGroup> AssignedZones
        {
            get
            {
                // Loaded lazily on first access, and the list also carries the clear handler that
                // can delete the group.
                if (assignedZones == null)
                {
                    FetchAssignedZonesForThisShadeGroup();
                }
                return assignedZones;
            }
        }

        /// <summary>
        /// Returns the Fixture associated with the ShadeGroup.
        /// </summary>
        public ReadOnlyCollection<Fixture> AssignedFixture
        {
            get
            {
                // Collects every fixture of every zone in zone order; a group without zones gives
                // an empty collection and a zone with two fixtures contributes both.
                List<Fixture> assignedFixtures = new List<Fixture>();
                foreach (ShadeZone zone in GetAssignedZones())
                {
                    assignedFixtures.AddRange(zone.AssignedFixture);
                }

                return assignedFixtures.AsReadOnly();
            }
        }

        /// <summary>
        /// This is the type shade.
        /// </summary>
        public ShadeType ShadeType
        {
            get { return shadeType; }
            // Routed to the ShadeType case in SetPropertyInternal, which also writes the new type
            // to every zone's switch leg and may raise ControlType.
            set { SetProperty("ShadeType", value); }
        }

        /// <summary>
        /// This is the fabric of the shade.
        /// </summary>
        public FabricType Fabric
        {
            get { return fabric; }
            // Routed to the Fabric case, which pushes the fabric to every zone's switch leg;
            // RecalculateFabricType works the other way and derives the field from those switch
            // legs.
            set { SetProperty("Fabric", value); }
        }


        /// <summary>
        /// The shadegroup number of the ShadeGroup.
        /// </summary>
        public uint ShadeGroupNumber
        {
            get { return shadeGroupNumber; }
            // Routed to the ShadeGroupNumber case, where the uniqueness and range rules for this
            // property name apply.
            set { SetProperty("ShadeGroupNumber", value); }
        }

        /// <summary>
        /// Method wich indicates what are the BACNet object ids that this device type supports.
        /// For shadegroups the level object type ids are returned.
        /// </summary>
        /// <returns>this list of a device BACNet object ids and their instance ids; null if no BACNet id assigned to this object.</returns>
        public Dictionary<BACnetObjectInstanceType, uint> GetAllObjectInstanceIdsForBacnet()
        {
            // The result is never null: it is empty when BACNetId has no value and otherwise holds
            // a single Level entry, for example Level mapped to 42 for a BACNetId of 42.
            Dictionary<BACnetObjectInstanceType, uint> instanceIdDictionary = new Dictionary<BACnetObjectInstanceType, uint>();

            if (BACNetId.HasValue)
            {
                instanceIdDictionary[BACnetObjectInstanceType.Level] = BACNetId.Value;
            }

            return instanceIdDictionary;
        }

        /// <summary>
        /// This is the single Scene Controller Child of this Shade Group.
        /// </summary>
        private SceneControllerSingleChild SceneControllerSingleChild
        {
            get
            {
                // Created on first access with the localized SceneController name and fetched once
                // right after creation; later reads reuse the same holder.
                if (sceneControllerSingleChild == null)
                {
                    sceneControllerSingleChild = new SceneControllerSingleChild(this, stringManager.GetString(I18NStringKey.SceneController, null));
                    sceneControllerSingleChild.Fetch();
                }
                return sceneControllerSingleChild;
            }
        }

        /// <summary>
        /// Gets or sets the scene controller for this Shade Group.
        /// </summary>
        public SceneController SceneController
        {
            get { return SceneControllerSingleChild.Value; }
            set
            {
                // Assigning the controller already held is ignored, so no change event or dirty
                // mark results.
                if (SceneControllerSingleChild.Value != value)
                {
                    SceneControllerSingleChild.Set(value);
                    RaisePropertyChangeAndMarkDirty("SceneController");
                }
            }
        }

        /// <summary>
        /// This is an associated Runtime Domain Object for the Shade Group.
        /// </summary>
        public override Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.IRuntimeDomainObject
            RuntimeDomainObject
        {
            get
            {
                // Created once on demand and then reused; LoadAllObjectsFromDB reads this property
                // to force creation when the cache asks for runtime objects.
                if (runtimeShadeGroup == null)
                {
                    runtimeShadeGroup = new ShadeGroupRuntimeDomainObject(this);
                }
                return runtimeShadeGroup;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="VisorPosition"/>.
        /// </summary>
        [Exportable("Visor Position", 4)]
        public uint VisorPosition
        {
            // A new group starts with the default from HyperionDefaultsConfiguration; loaded
            // groups replace it with the stored value, and edits go through the VisorPosition
            // case.
            get { return visorPosition; }
            set { SetProperty("VisorPosition", value); }
        }

         /// <summary>
        /// Get Default Shade Type For all Controller Id's.
        /// </summary>
         public static ShadeType DefaultShadeType
        {
            get 
            {
                // Checked in order: the FLOLink product always gives GreenwattRoller; otherwise
                // products with advanced Canvas features give Vignette when that type is supported
                // in the selected state's country; otherwise the Load_DefaultShadeType
                // preference; only without that preference VenetianOneLevelHeadrail.
                if (GulliverConfiguration.Instance.ProductType == ProductType.FLOLink)
                {
                    return ShadeType.GreenwattRoller;
                }
                else if (GulliverConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures() && ShadeTypeExtensionMethods.IsShadeTypeSupportedForLocation(ShadeType.Vignette, Project.Fetch().SelectedState.LocationCountry.Id))
                {
                    return ShadeType.Vignette;
                }

                // The preference value is cast directly to ShadeType, so it must hold a ShadeType
                // number.
                PreferenceDomainObjectBase preferenceDomainObject = Singleton<PreferenceManager>.Instance.GetPreference(
                    PreferenceInfoType.Load_DefaultShadeType,
                    PreferenceTypes.General);
                if (preferenceDomainObject != null)
                {
                    return (ShadeType)preferenceDomainObject.PreferenceValue;
                }
                else
                {
                    return ShadeType.VenetianOneLevelHeadrail;
                }
            }
            
        }
      

        /// <summary>
        /// Get Default Shade Fabric Type.
        /// </summary>
        public static FabricType DefaultFabricType
        {
            // New groups start with an unspecified fabric, which RecalculateFabricType can later
            // replace.
            get { return FabricType.Unspecified; }
        }

        /// <summary>
        /// Get and sets the shade's communication type.
        /// </summary>
        public ShadeCommunicationType ShadeCommunicationType
        {
            get
            {
                // Each zone that has switch legs contributes its fixture; zones without them are
                // skipped. The first fixture's type is taken, and any later fixture with a
                // different type ends the loop with NotApplicable. Example: fixtures of type A and
                // A give A, A and B give NotApplicable, and no fixtures give NotApplicable.
                ShadeFixture fixture = null;
                ShadeCommunicationType shadeCommunicationType = ShadeCommunicationType.NotApplicable;
                foreach (ShadeZone zone in GetAssignedZones())
                {
                    fixture = GetFixtureForZone(zone);
                    if (fixture != null)
                    {
                        if (shadeCommunicationType == ShadeCommunicationType.NotApplicable)
                        {
                            shadeCommunicationType = fixture.ShadeCommunicationType;
                        }
                        if (shadeCommunicationType != fixture.ShadeCommunicationType)
                        {
                            shadeCommunicationType = ShadeCommunicationType.NotApplicable;
                            break;
                        }
                    }
                }

                return shadeCommunicationType;
            }

            set
            {
                // Every fixture is written directly; this setter does not call SetProperty on the
                // group.
                ShadeFixture fixture = null;
                foreach (ShadeZone zone in GetAssignedZones())
                {
                    fixture = GetFixtureForZone(zone);
                    if (fixture != null)
                    {
                        fixture.ShadeCommunicationType = value;
                    }
                }
                // A manual communication type removes every preset assignment associated with the
                // group; the assignments are copied into a list first so deleting them cannot
                // disturb the collection being walked.
                if (value.IsManualShade())
                {
                    List<PresetAssignment> presetAssignmentsToBeDeleted = new List<PresetAssignment>();
                    presetAssignmentsToBeDeleted.AddRange(GetAllAssociatedPresetAssignments());
                    foreach (PresetAssignment assignment in presetAssignmentsToBeDeleted)
                    {
                        assignment.Delete();
                    }
                }
                // Announced after all fixtures were updated and any preset assignments were
                // deleted.
                OnPropertyChanged("ShadeCommunicationType");
            }

        }

        /// <summary>
        /// Gets or sets the drive type.
        /// </summary>
        public DriveType DriveType
        {
            get
            {
                // Same rule as ShadeCommunicationType, on each fixture's drive type: the first
                // value is taken and any disagreement gives NotApplicable.
                ShadeFixture fixture = null;
                DriveType driveType = DriveType.NotApplicable;
                foreach (ShadeZone zone in GetAssignedZones())
                {
                    fixture = GetFixtureForZone(zone);
                    if (fixture != null)
                    {
                        if (driveType == DriveType.NotApplicable)
                        {
                            driveType = fixture.DriveType;
                        }
                        if (driveType != fixture.DriveType)
                        {
                            driveType = DriveType.NotApplicable;
                            break;
                        }
                    }
                }

                return driveType;
            }

            set
            {
                // The drive type is written to every fixture that exists; zones without switch
                // legs are skipped.
                ShadeFixture fixture = null;
                foreach (ShadeZone zone in GetAssignedZones())
                {
                    fixture = GetFixtureForZone(zone);
                    if (fixture != null)
                    {
                        fixture.DriveType = value;
                    }
                }
                OnPropertyChanged("DriveType");
            }

        }

        /// <summary>
        /// Gets or sets the power type.
        /// </summary>
        public PowerType PowerType
        {
            get
            {
                // The first fixture sets the value and a later differing one gives NotApplicable.
                // Example: power types P, P, Q end at Q with NotApplicable; no fixtures give
                // NotApplicable.
                ShadeFixture fixture = null;
                PowerType powerType = PowerType.NotApplicable;
                foreach (ShadeZone zone in GetAssignedZones())
                {
                    fixture = GetFixtureForZone(zone);
                    if (fixture != null)
                    {
                        if (powerType == PowerType.NotApplicable)
                        {
                            powerType = fixture.PowerType;
                        }
                        else if (powerType != fixture.PowerType)
                        {
                            powerType = PowerType.NotApplicable;
                            break;
                        }
                    }
                }

                return powerType;
            }

            set
            {
                // Written to every fixture found, then announced once.
                ShadeFixture fixture = null;
                foreach (ShadeZone zone in GetAssignedZones())
                {
                    fixture = GetFixtureForZone(zone);
                    if (fixture != null)
                    {
                        fixture.PowerType = value;
                    }
                }
                OnPropertyChanged("PowerType");
            }

        }


        /// <summary>
        /// Gets or sets the window height.
        /// </summary>
        public double? WindowHeight
        {
            get
            {
                // Read from each zone's associated switch leg rather than its fixture, so every
                // zone must have one. Example: heights 48 and 48 give 48, 48 and 60 give null, and
                // no zones give null.
                double? windowHeight = null;

                foreach (ShadeZone zone in GetAssignedZones())
                {
                    if (windowHeight == null)
                    {
                        windowHeight = zone.AssociatedShadeSwitchLeg.WindowHeight;
                    }

                    if (windowHeight != zone.AssociatedShadeSwitchLeg.WindowHeight)
                    {
                        windowHeight = null;
                        break;
                    }
                }

                return windowHeight;
            }

            set
            {
                // Null is the getter's answer for mixed or unknown heights, so it is ignored here
                // instead of being written to the zones.
                if (value == null)
                {
                    return;
                }

                foreach (ShadeZone zone in GetAssignedZones())
                {
                    // The same height is written to every zone's switch leg.
                    zone.AssociatedShadeSwitchLeg.WindowHeight = (double)value;
                }

                OnPropertyChanged("WindowHeight");
            }
        }

        /// <summary>
        /// Gets or sets the window width.
        /// </summary>
        public List<double?> WindowWidths
        {
            get
            {
                // Builds at most six entries, one per width index. For each index all zones are
                // compared: the first zone's width is taken, a differing one makes the entry null
                // and stops later zones from setting it again, and a zone with too few widths ends
                // the whole list at that index.
                List<double?> windowWidths = new List<double?>();

                for (int i = 0; i < 6; i++)
                {
                    double? windowWidth = null;
                    bool isIndexPresent = true;
                    bool isWindowWidthFound = true;

                    foreach (ShadeZone zone in GetAssignedZones())
                    {
                        if (zone.AssociatedShadeSwitchLeg.WindowWidths.Count <= i)
                        {
                            isIndexPresent = false;
                            break;
                        }

                        // isWindowWidthFound turns false after a mismatch, which keeps the entry
                        // null even when a later zone's width is non-null.
                        if (windowWidth == null && isWindowWidthFound)
                        {
                            windowWidth = zone.AssociatedShadeSwitchLeg.WindowWidths[i];
                        }
                        else if (windowWidth != zone.AssociatedShadeSwitchLeg.WindowWidths[i])
                        {
                            windowWidth = null;
                            isWindowWidthFound = false;
                        }
                    }

                    // Example: zones with widths 30, 40 and 30, 45 give 30 at index 0, null at
                    // index 1, and at index 2 the first zone has only two widths, so the result is
                    // 30, null.
                    if (!isIndexPresent || GetAssignedZones().Count <= 0)
                    {
                        break;
                    }
                    
                    windowWidths.Add(windowWidth);
                }

                // With no zones, or a zone with no widths, the list stays empty and a single 0 is
                // returned, so callers always get at least one entry.
                if (windowWidths.Count == 0)
                {
                    return new List<double?>() { 0 };
                }

                return windowWidths;
            }

            set
            {
                // Null is ignored; every entry of a non-null list must itself be non-null, since
                // Cast of double unboxes each element.
                if (value == null)
                {
                    return;
                }

                foreach (ShadeZone zone in GetAssignedZones())
                {
                    // A separate copy of the same list replaces the widths of each zone's switch
                    // leg entirely.
                    zone.AssociatedShadeSwitchLeg.WindowWidths = value.Cast<double>().ToList();
                }

                OnPropertyChanged("WindowWidths");
            }
        }

        /// <summary>
        /// Gets or sets the window width.
        /// </summary>
        public double? WindowWidth
        {
            get
            {
                // Taken from each fixture, skipping zones without switch legs; the first width is
                // kept and a differing one gives null.
                double? windowWidth = null;
                ShadeFixture fixture = null;
                foreach (ShadeZone zone in GetAssignedZones())
                {
                    fixture = GetFixtureForZone(zone);
                    if (fixture != null)
                    {
                        if (windowWidth == null)
                        {
                            windowWidth = fixture.WindowWidth;
                        }

                        if (windowWidth != fixture.WindowWidth)
                        {
                            windowWidth = null;
                            break;
                        }
                    }
                }

                return windowWidth;
            }

            set
            {
                // Null is ignored, so the mixed answer from the getter cannot be written back.
                if (value == null)
                {
                    return;
                }

                ShadeFixture fixture = null;
                foreach (ShadeZone zone in GetAssignedZones())
                {
                    fixture = GetFixtureForZone(zone);
                    if (fixture != null)
                    {
                        // Every existing fixture receives the same width.
                        fixture.WindowWidth = (double)value;
                    }
                }

                OnPropertyChanged("WindowWidth");
            }
        }

        /// <summary>
        /// Gets or sets the TopTreatment.
        /// </summary>
        public TopTreatment TopTreatment
        {
            get
            {
                // NotApplicable is both the not-yet-set marker and the mixed result, so if the
                // first switch leg holds NotApplicable, the next zone's value takes its place.
                TopTreatment topTreatment = TopTreatment.NotApplicable;

                foreach (ShadeZone zone in GetAssignedZones())
                {
                    if (topTreatment == TopTreatment.NotApplicable)
                    {
                        topTreatment = zone.AssociatedShadeSwitchLeg.TopTreatment;
                    }

                    if (topTreatment != zone.AssociatedShadeSwitchLeg.TopTreatment)
                    {
                        topTreatment = TopTreatment.NotApplicable;
                        break;
                    }
                }

                return topTreatment;
            }

            set
            {
                // Every zone's switch leg receives the value, then one change is announced.
                foreach (ShadeZone zone in GetAssignedZones())
                {
                    zone.AssociatedShadeSwitchLeg.TopTreatment = value;
                }

                OnPropertyChanged("TopTreatment");
            }
        }

        /// <summary>
        /// Gets  Shade Operator Type.
        /// </summary>
        public ShadeOperatorType ShadeOperatorType
        {
            get
            {
                // Same first-value rule as TopTreatment, using NotApplicable as the marker and the
                // mixed result.
                ShadeOperatorType shadeOperatorType = ShadeOperatorType.NotApplicable;

                foreach (ShadeZone zone in GetAssignedZones())
                {
                    if (shadeOperatorType == ShadeOperatorType.NotApplicable)
                    {
                        shadeOperatorType = zone.AssociatedShadeSwitchLeg.ShadeOperator;
                    }

                    if (shadeOperatorType != zone.AssociatedShadeSwitchLeg.ShadeOperator)
                    {
                        shadeOperatorType = ShadeOperatorType.NotApplicable;
                        break;
                    }
                }

                return shadeOperatorType;
            }
        }

        /// <summary>
        /// Indicates whether the assigned zones use more than one shade operator type.
        /// </summary>
        /// <returns>True if the shade operator types are mixed.</returns>
        public bool HasMixedShadeOperatorType()
        {
            bool isMixed = false;
            // Fewer than two zones can never be mixed; otherwise every zone, the first included,
            // is compared with the first zone's operator.
            if (GetAssignedZones().Count > 1)
            {
                ShadeOperatorType firstOperGroup = GetAssignedZones().First().AssociatedShadeSwitchLeg.ShadeOperator;
                isMixed = GetAssignedZones().Any(zone => zone.AssociatedShadeSwitchLeg.ShadeOperator != firstOperGroup);
            }

            return isMixed;
        }

        /// <summary>
        /// Gets or sets side channels.
        /// </summary>
        public SideChannelTypes SideChannels
        {
            get
            {
                // The distinct query is deferred and evaluated again for each Count and First
                // call. Two or more distinct values give Mixed, exactly one gives that value, and
                // no zones give Unspecified.
                IEnumerable<SideChannelTypes> sideChannels =
                    GetAssignedZones().Select(shadeZone => shadeZone.AssociatedShadeSwitchLeg.SideChannels).Distinct
                        ();

                SideChannelTypes result = SideChannelTypes.Unspecified;

                if (sideChannels.Count() > 1)
                {
                    result = SideChannelTypes.Mixed;
                }
                else if (sideChannels.Count() > 0)
                {
                    result = sideChannels.First();
                }

                return result;
            }

            set
            {
                // The zones are copied into a list so ForEach can set the side channels on each
                // switch leg.
                GetAssignedZones().ToList().ForEach(shadeZone => shadeZone.AssociatedShadeSwitchLeg.SideChannels = value);
                OnPropertyChanged("SideChannels");
            }

        }

        /// <summary>
        /// Gets or sets the mount type.
        /// </summary>
        public string MountType
        {
            get
            {
                // While the result is empty or whitespace, the zone's value becomes the result, so
                // leading blank zones are skipped. Comparison is trimmed and case-insensitive, and
                // the first non-blank text is returned untrimmed. Example: Inside and inside give
                // Inside, an empty value then Outside gives Outside, Inside and Outside give null,
                // and no zones give an empty string.
                string result = string.Empty;

                foreach (ShadeZone zone in GetAssignedZones())
                {
                    if (string.Compare(result.Trim(), string.Empty, true, I18NManager.InvariantCulture) == 0)
                    {
                        result = zone.AssociatedShadeSwitchLeg.MountType;
                    }

                    if (string.Compare(result.Trim(), zone.AssociatedShadeSwitchLeg.MountType.Trim(), true,
                        I18NManager.InvariantCulture) != 0)
                    {
                        return null;
                    }
                }

                return result;
            }

            set
            {
                // Null is ignored, so the mixed answer from the getter is never written back.
                if (value == null)
                {
                    return;
                }

                foreach (ShadeZone zone in GetAssignedZones())
                {
                    zone.AssociatedShadeSwitchLeg.MountType = value;
                }

                OnPropertyChanged("MountType");
            }

        }

        /// <summary>
        /// Gets or sets the other shade.
        /// </summary>
        public string OtherShadeDetails
        {
            get
            {
                // Same blank-skipping, trimmed, case-insensitive comparison as MountType; mixed
                // values give null.
                string result = string.Empty;

                foreach (ShadeZone zone in GetAssignedZones())
                {
                    if (string.Compare(result.Trim(), string.Empty, true, I18NManager.InvariantCulture) == 0)
                    {
                        result = zone.AssociatedShadeSwitchLeg.OtherShadeDetails;
                    }

                    if (string.Compare(result.Trim(),
                        zone.AssociatedShadeSwitchLeg.OtherShadeDetails.Trim(), true,
                        I18NManager.InvariantCulture) != 0)
                    {
                        return null;
                    }
                }

                return result;
            }

            set
            {
                if (value == null)
                {
                    return;
                }

                // The details text is written to every zone's switch leg unchanged.
                foreach (ShadeZone zone in GetAssignedZones())
                {
                    zone.AssociatedShadeSwitchLeg.OtherShadeDetails = value;
                }

                OnPropertyChanged("OtherShadeDetails");
            }

        }

        /// <summary>
        /// Gets or sets the window count.
        /// </summary>
        public ushort? WindowCount
        {
            get
            {
                // Read-only; the first zone's count is kept unless a later zone differs, which
                // gives null, as does a group without zones.
                ushort? windowCount = null;

                foreach (ShadeZone zone in GetAssignedZones())
                {
                    if (windowCount == null)
                    {
                        windowCount = zone.AssociatedShadeSwitchLeg.WindowCount;
                    }

                    if (windowCount != zone.AssociatedShadeSwitchLeg.WindowCount)
                    {
                        windowCount = null;
                        break;
                    }
                }

                return windowCount;
            }
        }

        /// <summary>
        /// Gets the hyperion behavior based on the area in which this device is present.
        /// </summary>
        public HyperionBehavior? HyperionBehavior
        {
            // Taken from the parent area's Hyperion settings, so the parent must be an Area for
            // this read to succeed.
            get { return (BelridorParent as Area).HyperionSettings.HyperionBehavior; }
        }

        /// <summary>
        /// This is the shade group sensor association list for the sensor.
        /// </summary>
        private ShadeGroupSensorAssociationList ChildShadeGroupSensorAssociations
        {
            get
            {
                // Created and fetched once, on first access, under the list name
                // ChildShadeGroupSensorAssociations.
                if (childShadeGroupSensorAssociations == null)
                {
                    childShadeGroupSensorAssociations =
                        new ShadeGroupSensorAssociationList(this, "ChildShadeGroupSensorAssociations");
                    childShadeGroupSensorAssociations.Fetch();
                }
                return childShadeGroupSensorAssociations;
            }
        }

        /// <summary>
        /// Gets the ShadeGroupSensorAssociation collection as a Observable Collection.
        /// </summary>
        public BelridorObservableReadOnlyCollection<ShadeGroupSensorAssociation>
          ObservableChildShadeGroupSensorAssociations
        {
            // Observable form of the sensor association list; its Count is what
            // IsHyperionProgrammedAndAssignedOnSensor tests.
            get { return ChildShadeGroupSensorAssociations.GetObservableContents(); }
        }

        /// <summary>
        /// Gets the list of ShadeGroupSensorAssociation of this ShadeGroup.
        /// </summary>
        /// <returns>collection of ShadeGroupSensorAssociations</returns>
        public ReadOnlyCollection<ShadeGroupSensorAssociation> GetChildShadeGroupSensorAssociations()
        {
            // Read-only view of the same list that the observable property exposes.
            return ChildShadeGroupSensorAssociations.GetContents();
        }

        /// <summary>
        /// This property indicates if Shade Group is assigned on QS Link
        /// </summary>
        public bool IsShadeGroupAssignedOnQSLink
        {
            get
            {
                // True when any switch leg of any zone is assigned to a zonable controller whose
                // parent enclosure device links to a communications master whose link type is a
                // processor QS link type; switch legs with no controller count as false.
                EnclosureDevice device = null;
                return ObservableAssignedZones.SelectMany((zone) => zone.GetAssignedShadeSwitchLegs())
                    .Any((switchLeg) =>
                    {
                        if (switchLeg.ZonableControllerAssignedTo != null)
                        {
                            device = (EnclosureDevice)switchLeg.ZonableControllerAssignedTo.BelridorParent;
                            return device.LinkToCommunicationsMasterDevice != null
                            && device.LinkToCommunicationsMasterDevice.LinkInfo.LinkType.IsProcessorQSLinkType();
                        }
                        return false;
                    });
            }
        }

        /// <summary>
        /// Gets or sets the end of day position number.
        /// </summary>
        public byte EndOfDayPresetNumber
        {
            get
            {
                return endOfDayPresetNumber;
            }

            set
            {
                // Routed to the EndOfDayPresetNumber case, which stores and announces only a
                // different value.
                SetProperty("EndOfDayPresetNumber", value);
            }
        }

        /// <summary>
        /// This returns the GuaranteeExecutionRequired.
        /// </summary>
        internal bool GuaranteedExecutionRequired
        {
            // Read-only here; the value comes from the database, and a new group keeps the field
            // default of false.
            get { return guaranteedExecutionRequired; }
        }

        /// <summary>
        /// This returns the GuaranteeExecutionTimeout.
        /// </summary>
        internal ushort GuaranteedExecutionTimeout
        {
            // A new group keeps the initial 1000 until a stored value is loaded; both values are
            // written back by WriteProperties.
            get { return guaranteedExecutionTimeout; }
        }

        /// <summary>
        /// This property gives information about the projects containing NLO show/adaptive scene for the specific shadegroup object
        /// </summary>
        public bool HasNLOProgramming
        {
            get
            {
                // Stays false unless the product supports NLO programming and the parent area
                // already has a natural light optimizer. Only the first zone is consulted: its
                // switch leg's facade selects the optimizer's programming entry, and the group
                // counts as programmed when the first preset of any stage in that entry has a
                // preset assignment whose assignable object is this group.
                bool hasNLOProgramming = false;

                if (GulliverConfiguration.Instance.ProductType.IsNLOProgrammingSupported())
                {
                    NaturalLightOptimizer naturalLightOptimizer = Singleton<NaturalLightOptimizerManager>.Instance.GetNaturalLightOptimizer((Area)BelridorParent, false);
                    if (naturalLightOptimizer != null)
                    {
                        var cachedAssignedZones = GetAssignedZones();
                        var assignedZone = cachedAssignedZones.FirstOrDefault();
                        if (assignedZone != null)
                        {
                            var facade = assignedZone.AssociatedShadeSwitchLeg.FacadeAssignedTo;
                            if (facade != null)
                            {
                                hasNLOProgramming = naturalLightOptimizer.ChildNaturalLightOptimizerFadeFighterProgramming
                                                    .First(programming => programming.AssociatedFacade.Id == facade.Id)
                                                    .AssociatedNLOStages
                                                    .Any(stage => stage.ProgrammingModel.ObservablePresets[0].GetChildPresetAssignments().Any(pa => ((pa.AssignableObject as ShadeGroup).Id == this.Id)));
                            }
                        }
                    }
                }

                return hasNLOProgramming;

            }

        }

        /// <summary>
        /// Fetches the TimeclockAssignableObjectAssociations assigned to this ShadeGroup.
        /// </summary>
        private void FetchTimeclockAssignableObjectAssociationsForThisShadeGroup()
        {
            // Loading must neither fire events nor make the group look changed, so the current
            // SuppressEvent and IsDirty values are saved first and restored at the end.
            bool isDirty = false;
            bool suppressEventStatus = SuppressEvent;
            SuppressEvent = true;

            isDirty = IsDirty;

            timeclockAssignableObjectAssociations = new AssociationList<TimeclockAssignableObjectAssociation, ProjectDomainObjectBase>(this, "TimeclockAssignableObjectAssociations");

            // A new group has no rows in the database yet, so it starts with an empty list and no
            // query runs.
            if (!IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_TmclkAsnbleObjAssnAsndToObj"))
                {
                    provider.Add("@InpAssignableObjectAssignedToID", Id);
                    IBelridorDataReader reader = provider.ExecuteReader();

                    while (reader.Read())
                    {
                        TimeclockAssignableObjectAssociation association = TimeclockAssignableObjectAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        // The association's own dirty state is remembered before loading; it is
                        // only marked clean afterwards when it had no pending changes, so edits
                        // made before the fetch are kept.
                        bool isObjectChanged = association.IsDirty;
                        LoadItemInternal(association);
                        if (!isObjectChanged)
                        {
                            association.MarkClean();
                        }
                        // Marked old because the row already exists in the database.
                        association.MarkOld();
                    }
                }
            }

            // The group is only marked clean when it was clean before the fetch, so pending
            // changes made earlier are still saved.
            if (!isDirty)
            {
                MarkClean();
            }

            // The previous suppression state is restored rather than set to false, so a fetch
            // started while events were already suppressed leaves them suppressed.
            SuppressEvent = suppressEventStatus;
        }

        /// <summary>
        /// Fetches a shade group from the cache, the given reader or the database.
        /// </summary>
        /// <param name="id">Shade group id.</param>
        /// <param name="reader">Reader to initialize from; null to read from the database.</param>
        /// <returns>The shade group, or null if it has been deleted.</returns>
        private static ShadeGroup FetchInternal(uint id, IBelridorDataReader reader)
        {
            // An id registered for deletion is treated as gone: null is returned even if a cached
            // instance still exists.
            if (DeleteManager.IsContained(ObjectType.ShadeGroup, id))
            {
                return null;
            }

            // A cached instance wins over the reader row, so repeated loads return one shared
            // object per id and the row is not read again.
            ShadeGroup shadeGroup = Cache.GetCache().Get(ObjectType.ShadeGroup, id) as ShadeGroup;
            if (shadeGroup == null)
            {
                shadeGroup = new ShadeGroup();
                // Without a reader the row is queried by id; with one, the current row is used
                // directly.
                if (reader == null)
                {
                    shadeGroup.DBFetch(id);
                }
                else
                {
                    shadeGroup.InitializeFromDatabase(reader);
                }
            }
            return ValidateAndReturn<ShadeGroup>(shadeGroup);
        }

        /// <summary>
        /// Creates a new shade group.
        /// </summary>
        /// <param name="shadeType">Type of shade.</param>
        /// <param name="fabric">Fabric of shade.</param>
        /// <param name="name">Name of the shade group.</param>
        /// <param name="belridorParent">Parent area.</param>
        /// <param name="shadeGroupNumber">Shade group number.</param>
        /// <returns>The new shade group.</returns>
        internal static ShadeGroup Create(ShadeType shadeType, FabricType fabric, string name, Area belridorParent, uint shadeGroupNumber)
        {
            return new ShadeGroup(shadeType, fabric, name, belridorParent, shadeGroupNumber);
        }

        /// <summary>
        /// Returns the cached shade group for the reader's row, or creates it from the reader.
        /// </summary>
        /// <param name="reader">Reader positioned on a shade group row.</param>
        /// <returns>The shade group.</returns>
        internal static ShadeGroup CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The id is read from the same row that FetchInternal may then use to initialize a new
            // instance.
            return FetchInternal(GetShadeGroupIdFromReader(reader), reader);
        }

        /// <summary>
        /// Fetches the shade group with the given id.
        /// </summary>
        /// <param name="id">Shade group id.</param>
        /// <returns>The shade group.</returns>
        public static ShadeGroup Fetch(uint id)
        {
            // Passes no reader, so a group missing from the cache is loaded with its own query.
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Reads the shade group id from the reader.
        /// </summary>
        /// <param name="reader">Reader positioned on a shade group row.</param>
        /// <returns>The shade group id.</returns>
        public static uint GetShadeGroupIdFromReader(IBelridorDataReader reader)
        {
            // The ShadeGroupID column must be non-null, since Value is read from the nullable
            // result.
            return reader.GetUInt32("ShadeGroupID").Value;
        }

        /// <summary>
        /// Loads this shade group from the database.
        /// </summary>
        /// <param name="id">Shade group id.</param>
        protected void DBFetch(uint id)
        {
            // If no row matches, the group is left as the private constructor made it.
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_ShadeGroup"))
            {
                provider.Add("@InpShadeGroupID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Initializes this shade group from a database row.
        /// </summary>
        /// <param name="reader">Reader positioned on a shade group row.</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay suppressed while the fields are filled straight from the row, so the
            // load raises no change notifications.
            SuppressEvent = true;
            id = GetShadeGroupIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            SetWhereUsed(whereUsedId);
            name = reader.GetNotNullString("Name");
            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            sortOrder = reader.GetNotNullInt32("SortOrder");
            // The shade type is stored as a byte and cast back to ShadeType without any check.
            shadeType = (ShadeType)reader.GetByte("ShadeType");
            // Fabric is optional in the row; a null leaves the field at its default value.
            if (reader.GetUInt16("Fabric").HasValue)
            {
                fabric = (FabricType)reader.GetUInt16("Fabric").Value;
            }
            shadeGroupNumber = reader.GetNotNullUInt32("ShadeGroupNumber");
            needsTransfer = reader.GetBool("NeedsTransfer");
            visorPosition = reader.GetNotNullUInt32("VisorPosition");
            // The parent is held as a lazy reference that calls Area.Fetch with ParentAreaID only
            // when first needed.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentAreaID"), Area.Fetch));
            objectActivationState = (ObjectActivationState)reader.GetByte(ObjectActivationStatePropertyName);
            // Marked old so the group counts as already stored.
            MarkOld();
            xid = reader.GetString("Xid");
            // A row without an Xid gets one generated here.
            if (xid == null)
            {
                generateXID(true);
            }
            // Events resume and the group enters the cache before any related object below is
            // fetched, so a lookup of this id through FetchInternal during that work returns this
            // instance instead of loading a second copy.
            SuppressEvent = false;
            Cache.GetCache().Add(this);

            // This group keeps no field for the stored facing direction or window type id; it
            // fetches the related object and has it load its assigned shade groups.
            if (reader.GetUInt32("FacingDirectionId").HasValue)
            {
                FacingDirection facingDirection = FacingDirection.Fetch(reader.GetNotNullUInt32("FacingDirectionId"));
                if (facingDirection != null)
                {
                    facingDirection.GetAssignedShadeGroups();
                }
            }

            if (reader.GetUInt32("WindowTypeId").HasValue)
            {
                WindowType windowType = WindowType.Fetch(reader.GetNotNullUInt32("WindowTypeId"));
                if (windowType != null)
                {
                    windowType.GetAssignedShadeGroups();
                }
            }

            if (reader.GetUInt32("HypShdwSettingsAssnedToID").HasValue)
            {
                HyperionShadowSettings shadowSettings = (HyperionShadowSettings)HyperionOverrideSettings.Fetch(reader.GetNotNullUInt32("HypShdwSettingsAssnedToID"));
                // Deleted settings are skipped, but the override status is still read whenever the
                // settings id column holds a value.
                if (shadowSettings != null && !shadowSettings.IsDeleted)
                {
                    shadowSettings.GetAssignedShadeGroups();
                }
                isHyperionShadowOverrideEnabled = (HyperionSensorOverrideStatus)reader.GetByte("IsHypShdwOverrideEnabled");
            }
            else
            {
                // Without shadow settings the status is forced to Disabled regardless of any
                // stored byte.
                isHyperionShadowOverrideEnabled = HyperionSensorOverrideStatus.Disabled;
            }

            if (reader.GetUInt32("HypBrghtnssSettingsAssnedToID").HasValue)
            {
                HyperionBrightnessSettings brightnessSettings = (HyperionBrightnessSettings)HyperionOverrideSettings.Fetch(reader.GetNotNullUInt32("HypBrghtnssSettingsAssnedToID"));
                if (brightnessSettings != null && !brightnessSettings.IsDeleted)
                {
                    brightnessSettings.GetAssignedShadeGroups();
                }
                isHyperionBrightnessOverrideEnabled = (HyperionSensorOverrideStatus)reader.GetByte("IsHypBrghtnssOverrideEnabled");
            }
            else
            {
                // The brightness status follows the same rule: Disabled whenever no brightness
                // settings id is stored.
                isHyperionBrightnessOverrideEnabled = HyperionSensorOverrideStatus.Disabled;
            }

            // Guaranteed execution values are only ever set here; the class offers no setter for
            // them.
            guaranteedExecutionRequired = reader.GetBool("GuaranteedExecutionRequired");
            guaranteedExecutionTimeout = reader.GetNotNullUInt16("GuaranteedExecutionTimeout");

            // Indirect brightness settings are loaded the same way, but no status column of its
            // own is read for them.
            if (reader.GetUInt32("HypIndBrghtnssSettingsAssnedToID").HasValue)
            {
                HyperionIndirectBrightnessSettings indirectBrightnessSettings = (HyperionIndirectBrightnessSettings)HyperionOverrideSettings.Fetch(reader.GetNotNullUInt32("HypIndBrghtnssSettingsAssnedToID"));
                if (indirectBrightnessSettings != null && !indirectBrightnessSettings.IsDeleted)
                {
                    indirectBrightnessSettings.GetAssignedShadeGroups();
                }
            }

            // Unlike shadow and brightness, a missing hold visor settings id leaves the hold visor
            // status at its current value instead of forcing Disabled.
            if (reader.GetUInt32("HypHoldVisorOverrideSettingsAssnedToID").HasValue)
            {
                HyperionHoldVisorOverrideSettings holdVisorSettings = (HyperionHoldVisorOverrideSettings)HyperionOverrideSettings.Fetch(reader.GetNotNullUInt32("HypHoldVisorOverrideSettingsAssnedToID"));
                if (holdVisorSettings != null && !holdVisorSettings.IsDeleted)
                {
                    holdVisorSettings.GetAssignedShadeGroups();
                }
                isHyperionHoldVisorOverrideEnabled = (HyperionSensorOverrideStatus)reader.GetByte("IsHypHoldVisorOverrideEnabled");
            }

            // Only the id is kept; the show itself is fetched on first access through the lazy
            // reference.
            uint? naturalLightOptimizerShowId = reader.GetUInt32("NaturalLightOptimizerShowID");
            if (naturalLightOptimizerShowId.HasValue)
            {
                associatedNaturalLightOptimizerShow = new ReferenceLazyLoad<uint, ObjectType, NaturalLightOptimizerShow>(naturalLightOptimizerShowId.Value, NaturalLightOptimizerShow.Fetch);
            }

            // The project items map is fetched by this group's id at the end of every load.
            myProjectItemsToDomainObjectMap = MyProjectItemsToDomainObjectMap.Fetch(Id);
        }

        /// <summary>
        /// Deletes the children of this shade group.
        /// </summary>
        protected override void DeleteDescendants()
        {
            // Children owned by the group are removed before the group itself: the scene
            // controller, every sensor association and the project items map.
            SceneControllerSingleChild.Clear();
            ChildShadeGroupSensorAssociations.DeleteAll();
            DeleteMyProjectItemsToDomainObjectMap();
        }

        /// <summary>
        /// Deletes this shade group together with its associations and zones.
        /// </summary>
        protected override void DeleteInternal()
        {
            // Timeclock associations are copied into a separate list before deletion so deleting
            // them cannot disturb the collection being walked.
            List<TimeclockAssignableObjectAssociation> timeclockAssociationsToDelete = new List<TimeclockAssignableObjectAssociation>();
            timeclockAssociationsToDelete.AddRange(TimeclockAssignableObjectAssociations.GetContents());
            foreach (TimeclockAssignableObjectAssociation association in timeclockAssociationsToDelete)
            {
                association.Delete();
            }

            // Each zone is deleted together with its zonables, walking a snapshot of the zone list
            // for the same reason.
            foreach (ShadeZone zone in new List<ShadeZone>(AssignedZones.GetContents()))
            {
                zone.DeleteZoneAndAssociatedZonables();
            }

            // Touchscreen zone UIs are deleted from a copied list too, as they do not outlive the
            // group.
            List<TouchscreenZoneUserInterface> touchscreenZoneUserInterfacesToDelete = new List<TouchscreenZoneUserInterface>();
            touchscreenZoneUserInterfacesToDelete.AddRange(AssociatedTouchscreenZoneUserInterfaces.GetContents());
            foreach (TouchscreenZoneUserInterface touchscreenZoneUserInterface in touchscreenZoneUserInterfacesToDelete)
            {
                touchscreenZoneUserInterface.Delete();
            }

            // Base deletion runs only after all associations above were removed, and the OCS
            // programming model update comes last.
            base.DeleteInternal();
            DomainObjectUtilities.UpdateOCSProgrammingModelWhenNoCompatibleObjectExist();
        }

        /// <summary>
        /// Creates a copy of this shade group in the given parent area.
        /// </summary>
        /// <param name="parent">The area to paste into.</param>
        /// <returns>The copied shade group, or null if the parent is not an area.</returns>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            ShadeGroup clonedShadeGroup = null;
            // Shade validations are suspended for the whole paste and resume when the using block
            // ends, even if an exception is thrown.
            using (ShadeValidationServiceManager.Instance.SuspendValidationsBlock())
            {
                Area parentArea = parent as Area;
                // Only an Area can receive a pasted group; any other parent makes the method
                // return null without copying.
                if (parentArea != null)
                {
                    // The copy gets a name not yet used in the target area, based on this group's
                    // name.
                    string newName = parentArea.GetNextAvailableNameInList(ObjectType, Name);
                    // The copy starts with this group's shade type but no zones; zones and switch
                    // legs are pasted into the area separately and only assigned to the copy later
                    // in CloneAssociations.
                    clonedShadeGroup = parentArea.AddNewShadeGroup(ShadeType, newName, null);
                    foreach (ShadeZone zone in AssignedZones)
                    {
                        zone.PasteIn(parentArea);
                        foreach (SwitchLeg switchLeg in zone.GetAssignedSwitchLegs())
                        {
                            switchLeg.PasteIn(parentArea);
                        }
                    }

                    // Recording the original-to-copy pair in the clipboard cache is what lets
                    // CloneAssociations and IsCloneOfInternal find the copy later.
                    ClipboardContext.Instance.Cache.Add(this, clonedShadeGroup);
                    CopySingleChildPropertyInternal(clonedShadeGroup);

                    // The copy already owns the scenes of its new scene controller. A scene with
                    // the same number there is renamed and recorded in the cache, and a scene with
                    // no counterpart is pasted into the copy's controller. Example: scenes 1 and 2
                    // here and only scene 1 on the copy give a rename of 1 and a paste of 2.
                    foreach (Scene scene in SceneController.GetChildScenes())
                    {
                        Scene clonedScene = clonedShadeGroup.SceneController.GetChildScenes().FirstOrDefault(p => p.Number == scene.Number);
                        if (clonedScene != null)
                        {
                            clonedScene.Name = scene.Name;
                            ClipboardContext.Instance.Cache.Add(scene, clonedScene);
                        }
                        else
                        {
                            scene.PasteIn(clonedShadeGroup.SceneController);
                        }
                    }
                }
                // Returned from inside the using block, so validations resume only after the
                // result is fixed.
                return clonedShadeGroup;
            }
        }

        /// <summary>
        /// Copies the single child properties of this shade group to the target.
        /// </summary>
        /// <param name="target">The target shade group.</param>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            // Window type and facing direction are shared objects, so the copy is assigned to the
            // same instances instead of receiving new ones.
            ShadeGroup targetShadeGroup = (ShadeGroup)target;
            if (WindowType != null)
            {
                WindowType.AssignShadeGroup(targetShadeGroup);
            }
            if (FacingDirection != null)
            {
                FacingDirection.AssignShadeGroup(targetShadeGroup);
            }
            // Shade type and fabric are only set when they differ, which avoids running their
            // rules and pushing values to every zone when nothing would change.
            if (targetShadeGroup.ShadeType != ShadeType)
            {
                targetShadeGroup.ShadeType = ShadeType;
            }
            if (targetShadeGroup.Fabric != Fabric)
            {
                targetShadeGroup.Fabric = Fabric;
            }
            // The visor position is always set, which runs the VisorPosition case and marks the
            // copy dirty even when the value is the same.
            targetShadeGroup.VisorPosition = VisorPosition;
        }

        /// <summary>
        /// Updates one window width on all shades of this group.
        /// </summary>
        /// <param name="windowWidthIdentifier">Index of the window width.</param>
        /// <param name="windowWidthValue">The new window width.</param>
        public void UpdateWindowWidths(int windowWidthIdentifier, double windowWidthValue)
        {
            // Each zone's switch leg updates the width at the given index, and one WindowWidths
            // notification follows for the whole group.
            foreach (ShadeZone zone in GetAssignedZones())
            {
                zone.AssociatedShadeSwitchLeg.UpdateWindowWidths(windowWidthIdentifier, windowWidthValue);
            }
            OnPropertyChanged("WindowWidths");
        }

        /// <summary>
        /// Copies the zone assignments and preset assignments to the pasted shade group.
        /// </summary>
        internal override void CloneAssociations()
        {
            // Acts only when this group was copied in the current clipboard operation, that is,
            // when CloneInternal recorded it in the cache.
            if (ClipboardContext.Instance.Cache.ContainsKey(this))
            {
                ShadeGroup clonedShadeGroup = (ShadeGroup)ClipboardContext.Instance.Cache[this];
                foreach (ShadeZone zone in AssignedZones)
                {
                    ShadeZone clonedZone = (ShadeZone)ClipboardContext.Instance.Cache[zone];
                    // Zones already assigned to the copy are skipped, so a repeated run does not
                    // assign a zone twice; a zone's own associations are cloned before it is
                    // assigned to the copy.
                    if (!clonedShadeGroup.GetAssignedZones().Contains(clonedZone))
                    {
                        zone.CloneAssociations();
                        clonedShadeGroup.AssignZone(clonedZone);
                    }
                }

                // Scenes are paired through the cache entries made in CloneInternal. For each
                // preset assignment, the copied scene's assignment for the copied assignable
                // object receives the original's settings, and such an assignment must exist, as
                // First is used.
                foreach (Scene scene in SceneController.GetChildScenes())
                {
                    Scene clonedScene = (Scene)ClipboardContext.Instance.Cache[scene];
                    foreach (PresetAssignment presetAssignment in scene.GetChildPresetAssignments())
                    {
                        object assignableObject = ClipboardContext.Instance.Cache[presetAssignment.AssignableObject];
                        PresetAssignment clonedPresetAssignment = clonedScene.GetChildPresetAssignments().First(p => p.AssignableObject == assignableObject);
                        presetAssignment.CopySingleChildProperty(clonedPresetAssignment);
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether the target is a clone of this shade group.
        /// </summary>
        /// <param name="target">The shade group to compare.</param>
        /// <returns>True if the target is a clone.</returns>
        protected override bool IsCloneOfInternal(DomainObjectBase target)
        {
            ShadeGroup targetShadeGroup = (ShadeGroup)target;
            // Window type and facing direction are compared by reference, since a clone shares
            // them with its original; a mismatch in these or in Hyperion state, shade type, fabric
            // or visor position fails at once.
            if (targetShadeGroup.FacingDirection != FacingDirection
                || targetShadeGroup.WindowType != WindowType
                || targetShadeGroup.IsAffectedbyHyperion != IsAffectedbyHyperion
                || targetShadeGroup.ShadeType != ShadeType
                || targetShadeGroup.Fabric != Fabric
                || targetShadeGroup.VisorPosition != VisorPosition)
            {
                return false;
            }

            // Every zone of the target is mapped through the clipboard cache and must belong to
            // this group and match as a clone; each of its switch legs is checked the same way.
            foreach (ShadeZone targetZone in targetShadeGroup.GetAssignedZones())
            {
                ShadeZone zone = (ShadeZone)ClipboardContext.Instance.Cache[targetZone];
                if (!GetAssignedZones().Contains(zone) || !zone.IsCloneOf(targetZone))
                {
                    return false;
                }

                foreach (SwitchLeg targetSwitchLeg in targetZone.GetAssignedSwitchLegs())
                {
                    ShadeSwitchLeg switchLeg = (ShadeSwitchLeg)ClipboardContext.Instance.Cache[targetSwitchLeg];
                    if (!zone.GetAssignedSwitchLegs().Contains(switchLeg) || !switchLeg.IsCloneOf(targetSwitchLeg))
                    {
                        return false;
                    }
                }
            }
            // Reached only when all top-level values, every zone and every switch leg matched.
            return true;
        }

        /// <summary>
        /// Sets the given property after validation.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="propertyValue">New value.</param>
        /// <returns>The previous value.</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Business rules are consulted with the proposed value before the switch changes
            // anything.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            object oldValue;

            switch (propertyName)
            {
                case "ShadeGroupNumber":
                    {
                        oldValue = ShadeGroupNumber;
                        uint newShadeGroupNumber = Convert.ToUInt32(propertyValue);
                        // Only a different number is stored and announced; Convert.ToUInt32
                        // accepts any convertible numeric value.
                        if (shadeGroupNumber != newShadeGroupNumber)
                        {
                            shadeGroupNumber = newShadeGroupNumber;
                            RaisePropertyChangeAndMarkDirty("ShadeGroupNumber");
                        }
                        break;
                    }
                case "VisorPosition":
                    {
                        oldValue = VisorPosition;
                        // The visor position is stored and announced on every call, even when
                        // unchanged.
                        visorPosition = Convert.ToUInt32(propertyValue);
                        RaisePropertyChangeAndMarkDirty("VisorPosition");
                        break;
                    }
                case "IsHyperionShadowOverrideEnabled":
                    {
                        oldValue = ((IHyperionOverrideSettingsOwner<HyperionShadowSettings>)this).IsHyperionSensorOverrideEnabled;
                        HyperionSensorOverrideStatus newStatus = (HyperionSensorOverrideStatus)propertyValue;
                        // Setting the current status again changes nothing and skips the parent
                        // recalculation.
                        if (isHyperionShadowOverrideEnabled == newStatus)
                        {
                            break;
                        }
                        // When the shadow override goes from Disabled to Enabled, its visor
                        // position is raised so it is never below a floor: the group's own
                        // position when the group is affected and its position is not 0xFF00,
                        // otherwise an enabled brightness override's position. Example: group 60
                        // and shadow 40 give shadow 60, while shadow 80 is left alone.
                        if (isHyperionShadowOverrideEnabled == HyperionSensorOverrideStatus.Disabled && newStatus == HyperionSensorOverrideStatus.Enabled)
                        {
                            if (IsAffectedbyHyperion && VisorPosition != 0xFF00)
                            {
                                if (visorPosition > HyperionShadowSettingsContainer.VisorPosition)
                                {
                                    HyperionShadowSettingsContainer.VisorPosition = Convert.ToInt32(visorPosition);
                                }
                            }
                            else if (IsHyperionBrightnessOverrideEnabled == HyperionSensorOverrideStatus.Enabled
                                && HyperionBrightnessSettingsContainer.VisorPosition > HyperionShadowSettingsContainer.VisorPosition)
                            {
                                HyperionShadowSettingsContainer.VisorPosition = HyperionBrightnessSettingsContainer.VisorPosition;
                            }
                        }
                        // The status is stored only after the visor adjustment, then announced,
                        // and the parent owner recalculates its derived status.
                        isHyperionShadowOverrideEnabled = newStatus;
                        RaisePropertyChangeAndMarkDirty("IsHyperionShadowOverrideEnabled");
                        CalculateIsHyperionShadowOverrideEnabledForParentOwner();
                        break;
                    }
                case "IsHyperionBrightnessOverrideEnabled":
                    {
                        oldValue = ((IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>)this).IsHyperionSensorOverrideEnabled;
                        HyperionSensorOverrideStatus newStatus = (HyperionSensorOverrideStatus)propertyValue;
                        if (isHyperionBrightnessOverrideEnabled == newStatus)
                        {
                            break;
                        }
                        // Brightness works the other way round: its visor position is lowered to
                        // the group's when the group's is smaller, or else to an enabled shadow
                        // override's. Example: group 60 and brightness 80 give brightness 60.
                        if (isHyperionBrightnessOverrideEnabled == HyperionSensorOverrideStatus.Disabled && newStatus == HyperionSensorOverrideStatus.Enabled)
                        {
                            if (IsAffectedbyHyperion && VisorPosition != 0xFF00)
                            {
                                if (visorPosition < HyperionBrightnessSettingsContainer.VisorPosition)
                                {
                                    HyperionBrightnessSettingsContainer.VisorPosition = Convert.ToInt32(visorPosition);
                                }
                            }
                            else if (IsHyperionShadowOverrideEnabled == HyperionSensorOverrideStatus.Enabled
                                && HyperionShadowSettingsContainer.VisorPosition < HyperionBrightnessSettingsContainer.VisorPosition)
                            {
                                HyperionBrightnessSettingsContainer.VisorPosition = HyperionShadowSettingsContainer.VisorPosition;
                            }
                        }
                        isHyperionBrightnessOverrideEnabled = newStatus;
                        RaisePropertyChangeAndMarkDirty("IsHyperionBrightnessOverrideEnabled");
                        CalculateIsHyperionBrightnessOverrideEnabledForParentOwner();
                        break;
                    }
                case "IsHyperionHoldVisorOverrideEnabled":
                    {
                        oldValue = ((IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>)this).IsHyperionSensorOverrideEnabled;
                        HyperionSensorOverrideStatus newStatus = (HyperionSensorOverrideStatus)propertyValue;
                        // The hold visor status has no visor adjustment; it is stored, announced
                        // and recalculated only when it differs.
                        if (isHyperionHoldVisorOverrideEnabled != newStatus)
                        {
                            isHyperionHoldVisorOverrideEnabled = newStatus;
                            RaisePropertyChangeAndMarkDirty("IsHyperionHoldVisorOverrideEnabled");
                            CalculateIsHyperionHoldVisorOverrideEnabledForParentOwner();
                        }
                        break;
                    }
                case "ShadeType":
                    {
                        oldValue = ShadeType;
                        ShadeType newShadeType = (ShadeType)propertyValue;
                        // A new shade type is written to every zone's switch leg before the change
                        // is announced; UpdateControlType then raises ControlType only if the
                        // mapped control type differs.
                        if (shadeType != newShadeType)
                        {
                            shadeType = newShadeType;
                            foreach (ShadeZone zone in AssignedZones)
                            {
                                zone.AssociatedShadeSwitchLeg.ShadeType = newShadeType;
                            }
                            RaisePropertyChangeAndMarkDirty("ShadeType");
                            UpdateControlType((ShadeType)oldValue, newShadeType);
                        }
                        break;
                    }
                case "Fabric":
                    {
                        oldValue = Fabric;
                        FabricType newFabric = (FabricType)propertyValue;
                        // A new fabric is pushed to every zone's switch leg and then announced.
                        if (fabric != newFabric)
                        {
                            fabric = newFabric;
                            foreach (ShadeZone zone in AssignedZones)
                            {
                                zone.AssociatedShadeSwitchLeg.Fabric = newFabric;
                            }
                            RaisePropertyChangeAndMarkDirty("Fabric");
                        }
                        break;
                    }
                case "EndOfDayPresetNumber":
                    {
                        oldValue = EndOfDayPresetNumber;
                        // The cast unboxes directly, so the value must arrive as a boxed byte; a
                        // boxed int of 3 would fail here, unlike the Convert.ToUInt32 call used
                        // for the group number.
                        byte newEndOfDayPresetNumber = (byte)propertyValue;
                        if (endOfDayPresetNumber != newEndOfDayPresetNumber)
                        {
                            endOfDayPresetNumber = newEndOfDayPresetNumber;
                            RaisePropertyChangeAndMarkDirty("EndOfDayPresetNumber");
                        }
                        break;
                    }
                case ObjectActivationStatePropertyName:
                    {
                        // The activation state is stored and announced only when different.
                        oldValue = ObjectActivationState;
                        ObjectActivationState newObjectActivationState = (ObjectActivationState)propertyValue;
                        if (ObjectActivationState != newObjectActivationState)
                        {
                            objectActivationState = newObjectActivationState;
                            RaisePropertyChangeAndMarkDirty(ObjectActivationStatePropertyName);
                        }
                        break;
                    }
                case "AssignedFixture":
                    {
                        // The first current fixture is compared by reference with the new one;
                        // when they differ, every switch leg of every zone receives the new
                        // fixture through its own SetProperty, so the switch leg rules apply to
                        // each.
                        oldValue = AssignedFixture[0];
                        if (oldValue != (propertyValue as Fixture))
                        {
                            foreach (ShadeZone zone in AssignedZones)
                            {
                                foreach (SwitchLeg switchLeg in zone.GetAssignedSwitchLegs())
                                {
                                    switchLeg.SetProperty("AssignedFixture", propertyValue as Fixture);
                                }
                            }
                            RaisePropertyChangeAndMarkDirty("AssignedFixture");
                        }
                        break;
                    }
                default:
                    // Any other property name is handled by the base class, which supplies the old
                    // value the same way.
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return oldValue;
        }

        /// <summary>
        /// Raises a change of ControlType when the shade type change changes the control type.
        /// </summary>
        /// <param name="oldShadeType">The previous shade type.</param>
        /// <param name="newShadeType">The new shade type.</param>
        private void UpdateControlType(ShadeType oldShadeType, ShadeType newShadeType)
        {
            // Example: changing from a type that maps to ShadeGroupState to ShadeType.Drapery maps
            // to DraperyState and raises ControlType; two types that both map to ShadeGroupState
            // raise nothing.
            if (GetControlTypeForShadeType(oldShadeType) != GetControlTypeForShadeType(newShadeType))
            {
                RaisePropertyChangeAndMarkDirty("ControlType");
            }
        }

        /// <summary>
        /// Assigns a shade zone, timeclock association or touchscreen zone UI to this shade group.
        /// </summary>
        /// <param name="child">The object to assign.</param>
        internal override void AssignItemInternal(ProjectDomainObjectBase child)
        {
            // A null child is refused with an exception naming this type.
            if (child == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ChildCannotBeNull,
                                                        new object[] { typeof(ShadeGroup).ToString() });
            }

            switch (child.ObjectType)
            {
                case ObjectType.ShadeZone:
                case ObjectType.ShadeZoneWith2ButtonsPerShade:
                case ObjectType.BoltOrVeluxShade:
                    {
                        ShadeZone shadeZone = child as ShadeZone;
                        // A zone under another parent is first moved under this group's parent, so
                        // a group's zones always share its area.
                        if (shadeZone.BelridorParent != BelridorParent)
                        {
                            BelridorParent.MoveChildInternal(shadeZone);
                        }
                        AssignedZones.AddItem(shadeZone);

                        // The first zone in the list, which is the new one when the group was
                        // empty, supplies the connection owner of its first link. Only when that
                        // owner is a Processor does the auto-assignment handler for the new zone's
                        // switch leg type, if one exists, connect that switch leg on the link.
                        ShadeZone firstZone = AssignedZones.GetObservableContents().FirstOrDefault();
                        IConnectionOwner connectionOwner = firstZone == null
                            ? null
                            : firstZone.GetLinksAssignedTo().FirstOrDefault()?.ConnectionOwner;
                        Processor processor = connectionOwner as Processor;
                        if (processor != null)
                        {
                            AutoLinkConnectionHandlerProvider.GetAutoAssignmentHandler(shadeZone.AssociatedShadeSwitchLeg.ObjectType, processor, false)?.ConnectOnLink(shadeZone.AssociatedShadeSwitchLeg);
                        }
                        // The new zone is added to the group's scenes, which relies on the scene
                        // controller every group receives in its constructor or from the database.
                        SceneController.AddZoneToScenes(shadeZone);
                        break;
                    }
                case ObjectType.TimeclockAssignableObjectAssociation:
                    // Timeclock associations are simply added to their lazily fetched list.
                    TimeclockAssignableObjectAssociations.AddItem((TimeclockAssignableObjectAssociation)child);
                    break;
                case ObjectType.TouchscreenZoneUserInterface:
                    // Touchscreen zone UIs are added to their own lazily fetched list.
                    AssociatedTouchscreenZoneUserInterfaces.AddItem((TouchscreenZoneUserInterface)child);
                    break;
                default:
                    // Any other object type is refused.
                    throw new BelridorInvalidArgumentException(I18NStringKey.InvalidAssignmentType,
                                                            new object[] { typeof(ShadeGroup).ToString() });
            }
        }

        /// <summary>
        /// Loads an assigned object without raising assignment logic.
        /// </summary>
        /// <param name="child">The object to load.</param>
        internal void LoadItemInternal(ProjectDomainObjectBase child)
        {
            // Used while fetching from the database: it only adds the child to the matching list,
            // without moving the zone, connecting links or touching scenes as AssignItemInternal
            // does.
            if (child == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ChildCannotBeNull,
                                                        new object[] { typeof(ShadeGroup).ToString() });
            }

            switch (child.ObjectType)
            {
                case ObjectType.ShadeZone:
                case ObjectType.ShadeZoneWith2ButtonsPerShade:
                case ObjectType.BoltOrVeluxShade:
                    AssignedZones.LoadItem(child as ShadeZone);
                    break;
                case ObjectType.TimeclockAssignableObjectAssociation:
                    TimeclockAssignableObjectAssociations.LoadItem((TimeclockAssignableObjectAssociation)child);
                    break;
                case ObjectType.TouchscreenZoneUserInterface:
                    AssociatedTouchscreenZoneUserInterfaces.LoadItem((TouchscreenZoneUserInterface)child);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.InvalidAssignmentType,
                                                            new object[] { typeof(ShadeGroup).ToString() });
            }
        }

        /// <summary>
        /// Unassigns a shade zone, timeclock association or touchscreen zone UI from this shade group.
        /// </summary>
        /// <param name="child">The object to unassign.</param>
        internal override void UnassignItemInternal(ProjectDomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.ShadeZone:
                case ObjectType.ShadeZoneWith2ButtonsPerShade:
                case ObjectType.BoltOrVeluxShade:
                    // The zone is removed from every scene before it leaves the list.
                    SceneController.RemoveAssignableObjectFromScenes((ShadeZone)child);
                    AssignedZones.RemoveItem((ShadeZone)child);
                    break;
                case ObjectType.TimeclockAssignableObjectAssociation:
                    TimeclockAssignableObjectAssociations.RemoveItem((TimeclockAssignableObjectAssociation)child);
                    break;
                case ObjectType.TouchscreenZoneUserInterface:
                    AssociatedTouchscreenZoneUserInterfaces.RemoveItem((TouchscreenZoneUserInterface)child);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.InvalidAssignmentType,
                                                            new object[] { typeof(ShadeGroup).ToString() });
            }
        }

        /// <summary>
        /// Registers the processors this shade group has to be transferred to.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            // Processor ids from all zones and then from the parent area are merged in first-seen
            // order without duplicates. Example: zones with 3, 5 and 5 and an area with 7, 3 give
            // 3, 5, 7.
            List<uint> processorIds = new List<uint>();
            foreach (ShadeZone zone in GetAssignedZones())
            {
                foreach (uint processorId in zone.ProcessorsToTransferToIds)
                {
                    if (!processorIds.Contains(processorId))
                    {
                        processorIds.Add(processorId);
                    }
                }
            }

            Area parentArea = BelridorParent as Area;
            foreach (uint processorId in parentArea.ProcessorsToTransferToIds)
            {
                if (!processorIds.Contains(processorId))
                {
                    processorIds.Add(processorId);
                }
            }

            // With ids, the group is mapped to them together with the area's master processor;
            // with none, only the group id is recorded.
            if (processorIds.Count > 0)
            {
                ObjectToProcessorMap.Add(this, processorIds, parentArea.MasterProcessorId);
            }
            else
            {
                ObjectToProcessorMap.Add(Id);
            }
        }

        /// <summary>
        /// Gets the links the assigned zones are on.
        /// </summary>
        /// <returns>The distinct links.</returns>
        public override IEnumerable<Link> GetLinksAssignedTo()
        {
            // Links from all zones are flattened and duplicates removed, so a link shared by two
            // zones appears once.
            return ObservableAssignedZones.SelectMany(zone => zone.GetLinksAssignedTo()).Distinct();
        }

        /// <summary>
        /// Checks the association integrity of this object and fixes it where possible.
        /// </summary>
        /// <returns>The issues found.</returns>
        public override List<DatabaseIntegrityIssueDetail> CheckObjectIntegrityAndAttemptToFix()
        {
            // The shared resolver checks and repairs this group's associations and reports what it
            // found.
            return DomainObjectAssociationIntegrityIssueResolver.FixAssociationDatabaseIntegrity(this);
        }

        /// <summary>
        /// Gets the control type for the given shade type.
        /// </summary>
        /// <param name="shadeType">The shade type.</param>
        /// <returns>The control type.</returns>
        public static ControlType GetControlTypeForShadeType(ShadeType shadeType)
        {
            // Drapery is checked first, then soft sheer types, and everything else uses
            // ShadeGroupState; ControlType, UpdateControlType and the display parameter lists all
            // rely on this mapping.
            ControlType controlType = ControlType.ShadeGroupState;
            if (shadeType == ShadeType.Drapery)
            {
                controlType = ControlType.DraperyState;
            }
            else if (shadeType.IsSoftSheerShade())
            {
                controlType = ControlType.SoftSheerShadeGroupState;
            }
            return controlType;
        }

        /// <summary>
        /// Gets the Hyperion settings of this shade group for export.
        /// </summary>
        /// <returns>Pairs of exported column names and values.</returns>
        internal override List<KeyValuePair<string, object>> GetExportableData()
        {
            // Reflection collects every instance property with an Exportable attribute, public or
            // not, so the internal Dark, Bright, IndirectBright and HoldVisor properties are
            // included.
            List<System.Reflection.PropertyInfo> exportableProperties = GetType()
                .GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                .Where(property => property.IsDefined(typeof(Exportable), false))
                .ToList();
            List<string> hyperionSettingsPropertyNames = ImportExportCsvUtility.HyperionSettingsPropertyNames;
            List<KeyValuePair<string, object>> exportableData = new List<KeyValuePair<string, object>>();
            List<string> shadeGroupPropertyNames = ImportExportCsvUtility.ShadeGroupPropertyNames;

            // Columns follow HyperionSettingsPropertyNames in order; names outside
            // ShadeGroupPropertyNames get null, so every group produces the same set of columns.
            foreach (string propertyName in hyperionSettingsPropertyNames)
            {
                object value = null;
                if (shadeGroupPropertyNames.Contains(propertyName))
                {
                    value = GetShadeGroupPropertyValue(exportableProperties, propertyName);
                }
                exportableData.Add(new KeyValuePair<string, object>(propertyName, value));
            }
            return exportableData;
        }

        /// <summary>
        /// Determines whether the dark ramp slope matches the default or conservative values.
        /// </summary>
        /// <param name="RampSlopeParameter">The ramp slope parameters.</param>
        /// <returns>The matching ramp slope type.</returns>
        private RampSlopeType IsDarkDefaultConservativeOrCustom(RampSlopeParameters RampSlopeParameter)
        {
            // Classifies dark ramp parameters against the shadow settings references.
            return GetRampSlopeType(RampSlopeParameter,
                HyperionShadowSettings.Defaults.DefaultRampSlopeParameter,
                HyperionShadowSettings.Defaults.ConservativeRampSlopeParameter);
        }

        /// <summary>
        /// Determines whether the hold visor ramp slope matches the default or conservative values.
        /// </summary>
        /// <param name="RampSlopeParameter">The ramp slope parameters.</param>
        /// <returns>The matching ramp slope type.</returns>
        private RampSlopeType IsHoldVisorDefaultConservativeOrCustom(RampSlopeParameters RampSlopeParameter)
        {
            // Classifies hold visor ramp parameters against the hold visor references.
            return GetRampSlopeType(RampSlopeParameter,
                HyperionHoldVisorOverrideSettings.Defaults.DefaultRampSlopeParameter,
                HyperionHoldVisorOverrideSettings.Defaults.ConservativeRampSlopeParameter);
        }

        /// <summary>
        /// Classifies ramp slope parameters against default and conservative reference values.
        /// </summary>
        private static RampSlopeType GetRampSlopeType(RampSlopeParameters rampSlopeParameter, RampSlopeParameters defaultParameter, RampSlopeParameters conservativeParameter)
        {
            // Default is tested first, so if both reference sets were identical the match would be
            // reported as Default.
            if (MatchesRampSlope(rampSlopeParameter, defaultParameter))
            {
                return RampSlopeType.Default;
            }
            if (MatchesRampSlope(rampSlopeParameter, conservativeParameter))
            {
                return RampSlopeType.Conservative;
            }
            return RampSlopeType.Custom;
        }

        /// <summary>
        /// Compares ramp slope parameters with reference values.
        /// </summary>
        private static bool MatchesRampSlope(RampSlopeParameters rampSlopeParameter, RampSlopeParameters reference)
        {
            // Any difference in a compared field makes GetRampSlopeType move on to the next
            // reference or to Custom.
            return rampSlopeParameter.sunriseDarkRampStart == reference.sunriseDarkRampStart
                && rampSlopeParameter.sunriseDarkLowAngleCutOff == reference.sunriseDarkLowAngleCutOff
                && rampSlopeParameter.sunriseDarkRampEnd == reference.sunriseDarkRampEnd
                && rampSlopeParameter.sunsetDarkRampStart == reference.sunsetDarkRampStart
                && rampSlopeParameter.sunsetDarkLowAngleCutOff == reference.sunsetDarkLowAngleCutOff
                && rampSlopeParameter.sunsetDarkRampEnd == reference.sunsetDarkRampEnd;
        }

        /// <summary>
        /// Gets the export value of the property with the given exportable name.
        /// </summary>
        /// <param name="propertyInfos">The exportable properties.</param>
        /// <param name="exportablePropertyName">The exportable name.</param>
        /// <returns>The value to export, or null.</returns>
        internal object GetShadeGroupPropertyValue(List<System.Reflection.PropertyInfo> propertyInfos, string exportablePropertyName)
        {
            object value = null;
            // The property is found by its Exportable name rather than its C# name.
            System.Reflection.PropertyInfo propertyInfo = propertyInfos.FirstOrDefault(property =>
                ((Exportable)Attribute.GetCustomAttribute(property, typeof(Exportable))).Name == exportablePropertyName);

            // Only properties declared on ShadeGroup itself are exported; a name that matches an
            // inherited property yields null.
            if (propertyInfo != null && propertyInfo.DeclaringType == typeof(ShadeGroup))
            {
                switch (exportablePropertyName)
                {
                    case "Participating in hyperion":
                        // Exported as the localized Yes or No text instead of a boolean.
                        value = IsAffectedbyHyperion ? GetYesNoString(true) : GetYesNoString(false);
                        break;
                    case "Facade":
                        // Facade, window type and visor position are only exported when the group
                        // is affected by Hyperion, so an unaffected group leaves these columns
                        // null even if one association exists.
                        if (FacingDirection != null && IsAffectedbyHyperion)
                        {
                            value = FacingDirection.Name;
                        }
                        break;
                    case "Window Type":
                        if (WindowType != null && IsAffectedbyHyperion)
                        {
                            value = WindowType.Name;
                        }
                        break;
                    case "Visor Position":
                        if (IsAffectedbyHyperion)
                        {
                            value = VisorPosition;
                        }
                        break;
                    case "Dark override enable":
                        // Enable flags and ramp slopes are exported only when the group is
                        // affected and has at least one sensor association.
                        if (IsHyperionShadowOverrideEnabled.HasValue && IsHyperionProgrammedAndAssignedOnSensor())
                        {
                            value = GetYesNoString(IsHyperionShadowOverrideEnabled == HyperionSensorOverrideStatus.Enabled);
                        }
                        break;
                    case "Bright override enabled":
                        if (IsHyperionBrightnessOverrideEnabled.HasValue && IsHyperionProgrammedAndAssignedOnSensor())
                        {
                            value = GetYesNoString(IsHyperionBrightnessOverrideEnabled == HyperionSensorOverrideStatus.Enabled);
                        }
                        break;
                    case "Hold visor Ramp Slope":
                        if (IsHyperionHoldVisorOverrideEnabled.HasValue && IsHyperionProgrammedAndAssignedOnSensor())
                        {
                            value = HoldVisorRampSlope.ToString();
                        }
                        break;
                    case "Dark Ramp Slope":
                        if (IsHyperionShadowOverrideEnabled.HasValue && IsHyperionProgrammedAndAssignedOnSensor())
                        {
                            value = DarkRampSlope.ToString();
                        }
                        break;
                    default:
                        // Every other exportable property is read by reflection, so its own null
                        // rules apply; for example DarkVisorPosition gives null for an unaffected
                        // group.
                        value = propertyInfo.GetValue(this, null);
                        break;
                }
            }
            return value;
        }

        /// <summary>
        /// Gets the localized yes or no text.
        /// </summary>
        private static string GetYesNoString(bool isYes)
        {
            // Looks up the localized Yes or No string at call time.
            return BelridorI18NReader.GetReader().GetInstance().GetString(isYes ? I18NStringKey.Yes : I18NStringKey.No, null);
        }

        /// <summary>
        /// Indicates whether this shade group takes part in Hyperion and has sensors assigned.
        /// </summary>
        private bool IsHyperionProgrammedAndAssignedOnSensor()
        {
            // Affected by Hyperion and at least one sensor association; used to gate the enable
            // and ramp slope exports.
            return IsAffectedbyHyperion && ObservableChildShadeGroupSensorAssociations.Count > 0;
        }

        #region private methods

        /// <summary>
        /// This fetches the set of shade zones that belong to this shade group.
        /// </summary>
        private void FetchAssignedZonesForThisShadeGroup()
        {
            // The list is created with OnAssignedZonesClear as its clear handler before any zone
            // is loaded.
            assignedZones = new AssociationList<ShadeZone, ShadeGroup>(this, "AssignedZones",
              new OnItemsClearHandler<ShadeZone>(OnAssignedZonesClear));

            // A new group has no stored zones, so no query runs and the list starts empty.
            if (!IsNew)
            {
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_AssignedZonesInShadeGroup"))
                {
                    dbProvider.Add("@ShadeGroupID", Id);


                    IBelridorDataReader reader = dbProvider.ExecuteReader();
                    while (reader.Read())
                    {
                        // Rows may describe zones that are not shade zones; those are read through
                        // the cache but not added to the list.
                        Zone zone = Zone.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        if (zone is ShadeZone)
                        {
                            LoadItemInternal(zone);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This is a callback method for handling when a shade zone from the shade group
        /// is cleared. If list is empty, remove Shade Group object
        /// </summary>
        /// <param name="shadeZone">This is the shade zone object cleared from the assigned zones list.</param>
        private void OnAssignedZonesClear(ShadeZone shadeZone)
        {
            // When the list reports a cleared shade zone of any of the three shade object types,
            // the whole group deletes itself.
            ObjectType objectType = shadeZone.ObjectType;
            if (objectType == ObjectType.ShadeZone || objectType == ObjectType.ShadeZoneWith2ButtonsPerShade || objectType == ObjectType.BoltOrVeluxShade)
            {
                Delete();
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Adds a new shade to this Shade Group, and associates the new Shade
        /// Zone generated, to this Shade Group. 
        /// </summary>
        /// <param name="shadeName">The name of the shade to be created..</param>
        /// <returns>The Shade Zone associated to the newly generated Shade.</returns>
        public ShadeZone AddNewShadeAndAssign(string shadeName)
        {
            // The new shade takes the group's current shade type and fabric, and the rules
            // registered for AddNewShadeCommand apply.
            AddNewShadeCommand command = new AddNewShadeCommand(this, shadeName, ShadeType, fabric);
            command.Execute();
            return command.Zone;
        }

        /// <summary>
        /// Adds a new shade to this Shade Group, and associates the new Shade
        /// Zone generated, to this Shade Group. 
        /// </summary>
        /// <returns>The Shade Zone associated to the newly generated Shade.</returns>
        public ShadeZone AddNewShadeAndAssign()
        {
            // Passes a null name to the command, leaving the naming to it.
            AddNewShadeCommand command = new AddNewShadeCommand(this, null, ShadeType, fabric);
            command.Execute();
            return command.Zone;
        }

        /// <summary>
        /// Assigns a shade zone to this Shade Group.
        /// </summary>
        /// <param name="shadeZone">
        ///The Shade Zone which is to be associated to this Shade Group.
        ///The Shade Zone needs to be a valid, non null instance of
        ///type <see cref="ShadeZone"/>.
        ///</param>
        public void AssignZone(ShadeZone shadeZone)
        {
            // Runs as a command, so the zone assignment rules registered for AssignItemCommand
            // apply.
            AssignItemCommand command = new AssignItemCommand(this, shadeZone);
            command.Execute();
        }


        /// <summary>
        /// Unassigns a ShadeZone from this Shadegroup.
        /// </summary>
        /// <param name="shadeZone">
        ///The Shadezone which is to be unassigned from this Shadegroup.
        ///This denotes a non-null instance of type <see cref="ShadeZone"/>.
        ///</param>
        public void UnassignZone(ShadeZone shadeZone)
        {
            // Runs as a command; the work ends in UnassignItemInternal, which removes the zone
            // from the scenes and the list.
            UnassignItemCommand command = new UnassignItemCommand(this, shadeZone);
            command.Execute();
        }


        /// <summary>
        /// Returns the list of all Shade Zones that belong to this Shade Group.
        /// </summary>
        /// <returns>A ReadOnlyCollection of type <see cref="ShadeZone"/>.</returns>
        public ReadOnlyCollection<ShadeZone> GetAssignedZones()
        {
            // May trigger the database fetch on the first call; afterwards it reflects the
            // in-memory list.
            return AssignedZones.GetContents();
        }

        /// <summary>
        /// All the ShadeZones assigned to the ShadeGroup
        /// </summary>
        public BelridorObservableReadOnlyCollection<ShadeZone> ObservableAssignedZones
        {
            get { return AssignedZones.GetObservableContents(); }
        }

        /// <summary>
        /// Method to return Shade Fixture assigned to Shade Zone
        /// </summary>
        /// <param name="shadeZone">Shade Zone.</param>
        /// <returns>Shade Fixture.</returns>
        private ShadeFixture GetFixtureForZone(ShadeZone shadeZone)
        {
            // A zone without switch legs has no fixture. Otherwise the first fixture assignment of
            // the zone's associated switch leg is cast to ShadeFixture, and callers such as
            // DriveType and PowerType skip the null.
            if (shadeZone.GetAssignedSwitchLegs().Any())
            {
                return (ShadeFixture)shadeZone.AssociatedShadeSwitchLeg.ChildFixtureAssignments[0].AssignedFixture;
            }
            return null;
        }

        /// <summary>
        /// Update the shade count of a shadegroup.
        /// </summary>
        /// <param name="newShadeCount">The new shade count.</param>
        public void UpdateShadeCount(uint newShadeCount)
        {
            // Runs as a command that changes the number of shades in the group.
            UpdateShadeCountForShadeGroupCommand command = new UpdateShadeCountForShadeGroupCommand(this, newShadeCount);
            command.Execute();
        }

        /// <summary>
        /// Use to recalculate the *derived* property for Fabric type on a ShadeGroup.
        /// </summary>
        internal void RecalculateFabricType()
        {
            // NotApplicable is the result when the switch legs disagree; at least one shade switch
            // leg must exist, since First is called on the sequence.
            FabricType shadeGroupFabric = FabricType.NotApplicable;

            IEnumerable<ShadeSwitchLeg> shadeSwitchLegs =
                GetAssignedZones().SelectMany(zone => zone.GetAssignedSwitchLegs()).OfType<ShadeSwitchLeg>();

            FabricType firstFabricType = shadeSwitchLegs.First().Fabric;
            if (shadeSwitchLegs.All(swl => swl.Fabric.Equals(firstFabricType)))
            {
                shadeGroupFabric = firstFabricType;
            }

            if (shadeGroupFabric != Fabric)
            {
                // The field is written directly rather than through Fabric, so the value is not
                // pushed back to the switch legs it was derived from and no Fabric rule runs.
                fabric = shadeGroupFabric;
                RaisePropertyChangeAndMarkDirty("Fabric");
            }
        }

        /// <summary>
        /// Update the *derived* shade type prop on shade group depending on the type of
        /// the child assignables assigned to it.
        /// </summary>
        public void RecalculateShadeType()
        {
            // Example: legs of one type give that type, and two different types give Unspecified;
            // the field is written directly, so no ShadeType rule and no push to the zones takes
            // place.
            ShadeType groupShadeType = ShadeType.Unspecified;

            IEnumerable<ShadeSwitchLeg> shadeSwitchLegs =
                GetAssignedZones().SelectMany(zone => zone.GetAssignedSwitchLegs()).OfType<ShadeSwitchLeg>();

            ShadeType firstShadeType = shadeSwitchLegs.First().ShadeType;
            if (shadeSwitchLegs.All(swl => swl.ShadeType.Equals(firstShadeType)))
            {
                groupShadeType = firstShadeType;
            }

            if (groupShadeType != ShadeType)
            {
                shadeType = groupShadeType;
                RaisePropertyChangeAndMarkDirty("ShadeType");
            }
        }

        /// <summary>
        /// Update the *derived* TopTreatmentType  property on shade group depending on the type of
        /// the child assignables assigned to it.
        /// </summary>
        public void RecalculateTopTreatmentType()
        {
            // Mixed legs give Unspecified; as above, at least one shade switch leg must exist.
            TopTreatment groupTopTreatment = TopTreatment.Unspecified;

            IEnumerable<ShadeSwitchLeg> shadeSwitchLegs =
                GetAssignedZones().SelectMany(zone => zone.GetAssignedSwitchLegs()).OfType<ShadeSwitchLeg>();

            TopTreatment firstTopTreatment = shadeSwitchLegs.First().TopTreatment;
            if (shadeSwitchLegs.All(swl => swl.TopTreatment.Equals(firstTopTreatment)))
            {
                groupTopTreatment = firstTopTreatment;
            }

            if (groupTopTreatment != TopTreatment)
            {
                // This goes through the TopTreatment property, whose setter writes the value to
                // every zone's switch leg and announces it, and then the change is raised once
                // more with a dirty mark.
                TopTreatment = groupTopTreatment;
                RaisePropertyChangeAndMarkDirty("TopTreatment");
            }
        }


        /// <summary>
        /// Adds a new Scene Controller as a Child to this Shade Group.
        /// </summary>
        /// <param name="childObjectType">Only ObjectType.SceneController allowed for child type.</param>
        /// <returns>The Scene Controller object.</returns>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType)
        {
            // Only a scene controller can be added as a child; SetNew creates it and installs it
            // as the group's single controller.
            if (childObjectType == ObjectType.SceneController)
            {
                return SceneControllerSingleChild.SetNew();
            }
            else
            {
                // Any other child type is refused.
                throw new BelridorInvalidArgumentException(I18NStringKey.ChildNotSupportedInRequestedParent,
                                                        new object[] { typeof(ShadeGroup).ToString() });
            }
        }

        /// <summary>
        /// Adds a new Scene Controller as a Child to this Shade Group.
        /// </summary>
        /// <param name="childObjectType">Only ObjectType.SceneController allowed for child type.</param>
        /// <param name="name">The name of the Scene Controller.</param>
        /// <returns>The Scene Controller object.</returns>
        internal override DomainObjectBase
            AddNewChildInternal(ObjectType childObjectType, string name)
        {
            if (childObjectType == ObjectType.SceneController)
            {
                // The assignment expression returns the controller just set, after the
                // SceneController setter raised its change.
                return SceneController = SceneController.Create(name, this);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ChildNotSupportedInRequestedParent,
                                                        new object[] { typeof(ShadeGroup).ToString() });
            }
        }

        /// <summary>
        /// Creates a new shade group sensor association.
        /// </summary>
        /// <param name="name">Shade group sensor association name.</param>
        /// <param name="sensorBase">Sensor to associate.</param>
        /// <returns>The new sensor association object.</returns>
        internal DomainObjectBase AddNewShadeGroupSensorAssociationInternal(string name, SensorBase sensorBase)
        {
            // Named variant; the name is passed on to the list's AddNew.
            return CreateShadeGroupSensorAssociation(name, sensorBase);
        }

        /// <summary>
        /// Creates a new shade group sensor association.
        /// </summary>
        /// <param name="sensorBase">Sensor to associate.</param>
        /// <returns>The new sensor association object.</returns>
        internal DomainObjectBase AddNewShadeGroupSensorAssociationInternal(SensorBase sensorBase)
        {
            // Unnamed variant; the list picks the name.
            return CreateShadeGroupSensorAssociation(null, sensorBase);
        }

        /// <summary>
        /// Add a new scene controller object.
        /// </summary>
        /// <returns>The new scene controller.</returns>
        private SceneController AddSceneController()
        {
            // The command returns the parent it worked on, so the result is cast back to
            // ShadeGroup and its controller read.
            ShadeGroup shadeGroup = (ShadeGroup)new AddNewChildCommand(this, ObjectType.SceneController).Execute();
            return shadeGroup.SceneController;
        }

        /// <summary>
        /// Add a new ShadeGroupSensorAssociation object.
        /// </summary>
        /// <param name="sensorBase">Sensor to associate.</param>
        /// <returns>The new sensor association object.</returns>
        public ShadeGroupSensorAssociation AddNewShadeGroupSensorAssociation(SensorBase sensorBase)
        {
            // The command returns the group, and the new association is taken to be the last item
            // in the list after it ran.
            ShadeGroup shadeGroup =
                (ShadeGroup)
                new AddNewShadeGroupSensorAssociationCommand(this, sensorBase)
                    .Execute();
            return shadeGroup.ChildShadeGroupSensorAssociations[shadeGroup.ChildShadeGroupSensorAssociations.Count - 1];
        }

        /// <summary>
        /// This method indicates whether shadegroupsensorassociationlist is associated to sensor
        /// </summary>
        /// <param name="sensor">input sensor object</param>
        /// <returns>boolean to indicate sensor associated with shadegroupsensorassociation</returns>
        public bool IsSensorInShadeGroupSensorAssociationList(SensorBase sensor)
        {
            // Sensors are compared by reference against each association's assigned sensor.
            return ObservableChildShadeGroupSensorAssociations
                .Where(x => x.SensorAssignedTo == sensor)
                .Any();
        }

        /// <summary>
        /// Creates a new Shade group sensor association.
        /// </summary>
        /// <param name="name">Name of the shade group sensor association.</param>
        /// <param name="sensorBase">Sensor to associate.</param>
        /// <returns>The new shade group sensor association object.</returns>
        private DomainObjectBase CreateShadeGroupSensorAssociation(string name, SensorBase sensorBase)
        {
            ShadeGroupSensorAssociation shadeGroupSensorAssociation = null;
            // A null name selects the unnamed AddNew overload.
            if (name != null)
            {
                shadeGroupSensorAssociation = ChildShadeGroupSensorAssociations.AddNew(name, sensorBase);
            }
            else
            {
                shadeGroupSensorAssociation = ChildShadeGroupSensorAssociations.AddNew(sensorBase);
            }
            return shadeGroupSensorAssociation;
        }


        /// <summary>
        /// Writes the properties of the shade group to the current database.
        /// </summary>
        /// <param name="writer">The IDatabaseWriter implementation with the transaction to commit the changes</param>
        internal override void WriteProperties(Belridor.Gulliver.Infrastructure.DomainObjectFramework.IWriter writer)
        {
            // The id is always written, so a deleted group still identifies its row; the columns
            // in the next block are written only for a live group.
            writer.Write("Id", Id);

            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());

                // The template id is refreshed from the parent before it is written.
                SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", TemplateID);


                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
                writer.Write("ObjectType", (ushort)ObjectType);
                writer.Write("ParentId", BelridorParent.Id);
                writer.Write("ParentType", (ushort)BelridorParent.ObjectType);

                //Write the design version of the database.
                ushort designRevision = 1;
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", DatabaseRevision);
                writer.Write("SortOrder", SortOrder);
                writer.Write("IntegrationId", IntegrationId);
                writer.Write("Name", Name);
                writer.Write("ShadeGroupNumber", shadeGroupNumber);
                writer.Write("ShadeType", (byte)ShadeType);
                writer.Write("Fabric", (byte)Fabric);
                writer.Write("BACNetId", BACNetId);

                // A missing association is written as a typed null so the column receives a
                // database null rather than zero.
                if (LazyLoadedAssociatedFacingDirection == null)
                {
                    writer.Write("FacingDirectionId", (uint?)null);
                }
                else
                {
                    writer.Write("FacingDirectionId", LazyLoadedAssociatedFacingDirection.Id);
                }

                // Window type follows the same null rule as facing direction.
                if (LazyLoadedAssociatedWindowType == null)
                {
                    writer.Write("WindowTypeId", (uint?)null);
                }
                else
                {
                    writer.Write("WindowTypeId", LazyLoadedAssociatedWindowType.Id);
                }

                writer.Write("VisorPosition", visorPosition);

                // The NLO show id is written the same way, with a typed null when there is no
                // show.
                if (NaturalLightOptimizerShow != null)
                {
                    writer.Write("NaturalLightOptimizerShowID", NaturalLightOptimizerShow.Id);
                }
                else
                {
                    writer.Write("NaturalLightOptimizerShowID", (uint?)null);
                }
                // The processor form of the visor position is computed by
                // Utilities.CalculateShadeLevelForProcessor and written next to the design value.
                writer.Write("VisorPositionForProcessor", Utilities.CalculateShadeLevelForProcessor(visorPosition));

                // Without shadow settings both the settings id and its status are cleared, the
                // status to 0.
                if (((IHyperionOverrideSettingsRealOwner<HyperionShadowSettings>)this).Settings != null)
                {
                    writer.Write("HyperionShadowSettingsAssignedTo",
                        ((IHyperionOverrideSettingsRealOwner<HyperionShadowSettings>)this).Settings.Id);
                    writer.Write("IsHyperionShadowSensorOverrideEnabled",
                        (byte)((IHyperionOverrideSettingsOwner<HyperionShadowSettings>)this).
                            IsHyperionSensorOverrideEnabled);
                }
                else
                {
                    writer.Write("HyperionShadowSettingsAssignedTo", (uint?)null);
                    writer.Write("IsHyperionShadowSensorOverrideEnabled", (byte)0);
                }

                // Brightness settings follow the same rule, with the status written only alongside
                // a settings id.
                if (((IHyperionOverrideSettingsRealOwner<HyperionBrightnessSettings>)this).Settings != null)
                {
                    writer.Write("HyperionBrightnessSettingsAssignedTo",
                        ((IHyperionOverrideSettingsRealOwner<HyperionBrightnessSettings>)this).Settings.Id);
                    writer.Write("IsHyperionBrightnessSensorOverrideEnabled",
                        (byte)((IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>)this).
                            IsHyperionSensorOverrideEnabled);
                }
                else
                {
                    writer.Write("HyperionBrightnessSettingsAssignedTo", (uint?)null);
                    writer.Write("IsHyperionBrightnessSensorOverrideEnabled", (byte)0);
                }


                // The parent area's Hyperion behavior is stored in the ShadeGroupAttributes column
                // as a byte.
                writer.Write("ShadeGroupAttributes", (byte)this.HyperionBehavior); 
            }

            // These columns are written even for a deleted group.
            writer.Write("NeedsTransfer", NeedsTransfer);
            writer.Write("EndOfDayPresetNumber", EndOfDayPresetNumber);
            // The six ramp fields keep their declared starting values, 0, 23 and 150 for sunrise
            // and the same for sunset, since no code in this class assigns them afterwards.
            writer.Write("SunriseDarkRampStart", this.sunriseDarkRampStart);
            writer.Write("SunriseDarkLowAngleCutOff", this.sunriseDarkLowAngleCutOff);
            writer.Write("SunriseDarkRampEnd", this.sunriseDarkRampEnd);
            writer.Write("SunsetDarkRampStart", this.sunsetDarkRampStart);
            writer.Write("SunsetDarkLowAngleCutOff", this.sunsetDarkLowAngleCutOff);
            writer.Write("SunsetDarkRampEnd", this.sunsetDarkRampEnd);
            // Guaranteed execution values are written back as loaded, or as their initial values
            // for a new group.
            writer.Write("GuaranteedExecutionRequired", GuaranteedExecutionRequired);
            writer.Write("GuaranteedExecutionTimeout", GuaranteedExecutionTimeout);
            writer.Write("Xid", Xid);

            if (!IsDeleted)
            {
                // Indirect brightness writes only its settings id; it has no status column here.
                if (((IHyperionOverrideSettingsRealOwner<HyperionIndirectBrightnessSettings>)this).Settings != null)
                {
                    writer.Write("HyperionIndirectBrightnessSettingsAssignedTo",
                        ((IHyperionOverrideSettingsRealOwner<HyperionIndirectBrightnessSettings>)this).Settings.Id);
                }
                else
                {
                    writer.Write("HyperionIndirectBrightnessSettingsAssignedTo", (uint?)null);
                }

                // Hold visor writes its settings id and status together, or null and 0 without
                // settings.
                if (((IHyperionOverrideSettingsRealOwner<HyperionHoldVisorOverrideSettings>)this).Settings != null)
                {
                    writer.Write("HyperionHoldVisorOverrideSettingsAssignedTo",
                        ((IHyperionOverrideSettingsRealOwner<HyperionHoldVisorOverrideSettings>)this).Settings.Id);
                    writer.Write("IsHyperionHoldVisorOverrideEnabled",
                        (byte)((IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>)this).
                            IsHyperionSensorOverrideEnabled);
                }
                else
                {
                    writer.Write("HyperionHoldVisorOverrideSettingsAssignedTo", (uint?)null);
                    writer.Write("IsHyperionHoldVisorOverrideEnabled", (byte)0);
                }

                // The activation state is written under the shared property name constant.
                writer.Write(ObjectActivationStatePropertyName, (byte)ObjectActivationState);
                // The project items map is written only when one exists.
                if(myProjectItemsToDomainObjectMap != null)
                {
                    myProjectItemsToDomainObjectMap.Write();
                }
            }
        }

        /// <summary>
        /// Loads all shade groups in all result sets of the reader, using cached
        /// instances where available.
        /// </summary>
        /// <param name="reader">The data reader holding the shade group rows.</param>
        public static void LoadAllObjectsFromDB(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader)
        {
            // A null reader is refused with an exception naming the parameter.
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.NotNullAndValidAllowed,
                                                        new object[] { "reader" });
            }

            // The do-while walks every result set the reader returned, and each row goes through
            // the cache, so a group already loaded is reused.
            do
            {
                while (reader.Read())
                {
                    ShadeGroup shadeGroupInstance = CreateNewIfNotInCacheElseReturnCachedVersion(reader);

                    // Load Runtime objects on off chance that running runtime programming variations.
                    if (shadeGroupInstance != null && Cache.GetCache().LoadRuntimeDomainObjects)
                    {
                        // Reading RuntimeDomainObject forces the runtime object to be created; the
                        // local variable itself is not used.
                        ShadeGroupRuntimeDomainObject shadeGroupRuntimeObject = (ShadeGroupRuntimeDomainObject)shadeGroupInstance.RuntimeDomainObject;
                    }
                }
            }
            while (reader.NextResult());
        }

        /// <summary>
        /// Assigns sensor base to the shadegroup.
        /// </summary>
        /// <param name="sensorBase">SensorBase object</param>
        public void AssignSensor(SensorBase sensorBase)
        {
            // Same as AddNewShadeGroupSensorAssociation, with the returned association discarded.
            AddNewShadeGroupSensorAssociation(sensorBase);
        }

        /// <summary>
        /// Unassigns sensor assigned to this shadegroup.
        /// </summary>
        /// <param name="sensor">Sensor object.</param>
        public void UnassignSensor(SensorBase sensor)
        {
            // Unassignment is driven from the sensor side.
            sensor.UnassignFromShadeGroup(this);
        }

        /// <summary>
        /// Gets the control type of the shade group.
        /// </summary>
        public override ControlType ControlType
        {
            // Derived from the current shade type on every read.
            get { return GetControlTypeForShadeType(ShadeType); }
        }


        /// <summary>
        /// Returns a List of ParameterValueDisplayObject for a given AssignmentCommandGroup.
        /// </summary>
        /// <param name="assignmentCommandGroup">The given group of assignment commands.</param>
        /// <returns>List of ParameterValueDisplayObject's for the given group of commands
        /// </returns>
        public override System.Collections.ObjectModel.ReadOnlyCollection<ParameterValueDisplayObject> GetListOfDisplayParameterValues(AssignmentCommandGroup assignmentCommandGroup)
        {
            // For the two scene-related command groups the group's own scenes come first, each as
            // ManualSceneAdjust with its name and number, followed by the defaults for the current
            // control type.
            List<ParameterValueDisplayObject> returnList = new List<ParameterValueDisplayObject>();
            if (assignmentCommandGroup == AssignmentCommandGroup.ShadeGroupPreset ||
                assignmentCommandGroup == AssignmentCommandGroup.VenetianShadeGroupPreset)
            {
                foreach (Scene scene in SceneController.GetChildScenes())
                {
                    ParameterValueDisplayObject parameterValueDisplayObject = new ParameterValueDisplayObject(scene.Name, (int)scene.Number, AssignmentCommandType.ManualSceneAdjust);
                    returnList.Add(parameterValueDisplayObject);
                }
                returnList.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(ControlType, assignmentCommandGroup));
            }
            // For this shade type the lower and raise emulation entries for BTOM and TOP get the
            // localized close-small and open-small labels while keeping their values.
            if (ShadeType == ShadeType.SawdustRollerTrackAndTubeType)
            {
                //Update Default OPEN and CLOSE to OPEN SMALL and CLOSE SMALL
                UpdateDefaultValuesForSawDust(returnList, AssignmentCommandType.LowerButtonEmulation, LevelValuesForShadeGroupStateControlType.BTOM, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CloseSmall, null));
                UpdateDefaultValuesForSawDust(returnList, AssignmentCommandType.RaiseButtonEmulation, LevelValuesForShadeGroupStateControlType.TOP, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.OpenSmall, null));
            }
            else if (ShadeType.IsSoftSheerShade())
            {
                //Remove TILT from OPEN and CLOSE button physical commands.
                ParameterValueDisplayObject tiltLower = returnList.FirstOrDefault(p =>
                    p.DisplayObjectCommand == AssignmentCommandType.LowerOnOffButtonEmulation && p.DisplayValue == (int)LevelValuesForShadeGroupStateControlType.TILT);
                if (tiltLower != null)
                {
                    returnList.Remove(tiltLower);
                }

                //Remove Tilt From Raise on/off button emulation
                ParameterValueDisplayObject tiltRaise = returnList.FirstOrDefault(p =>
                    p.DisplayObjectCommand == AssignmentCommandType.RaiseOnOffButtonEmulation && p.DisplayValue == (int)LevelValuesForShadeGroupStateControlType.TILT);
                if (tiltRaise != null)
                {
                    returnList.Remove(tiltRaise);
                }
            }

            // Shade type adjustments above run for every command group, and simply find nothing
            // when the list holds no matching entries.
            return returnList.AsReadOnly();
        }

        /// <summary>
        /// Function to get list of parameter to display in NLO
        /// </summary>
        /// <returns>List of scenes to display in NLO dialog</returns>
        public ReadOnlyCollection<ParameterValueDisplayObject> GetListOfDisplayParameterValuesForNLO()
        {
            // Scenes only, with no default parameters and no shade type adjustments.
            List<ParameterValueDisplayObject> returnList = new List<ParameterValueDisplayObject>();
            foreach (Scene scene in SceneController.GetChildScenes())
            {
                ParameterValueDisplayObject parameterValueDisplayObject = new ParameterValueDisplayObject(scene.Name, (int)scene.Number, AssignmentCommandType.ManualSceneAdjust);
                returnList.Add(parameterValueDisplayObject);
            }

            return returnList.AsReadOnly();
        }

        /// <summary>
        /// This method updates the default values for Sawdust shades.
        /// </summary>
        /// <param name="returnList">List of ParameterValueDisplayObject</param>
        /// <param name="commandType">AssignmentCommandType for which the default values list to be updated.</param>
        /// <param name="levelType">The Tilt/Open/Close level.</param>
        /// <param name="displayString">The new string to be displayed.</param>
        private void UpdateDefaultValuesForSawDust(List<ParameterValueDisplayObject> returnList, AssignmentCommandType commandType, LevelValuesForShadeGroupStateControlType levelType,
            string displayString)
        {
            // The matching entry is replaced at the same index by a new object carrying the new
            // label and the original value, command and parameter type, so list order is kept; no
            // match leaves the list unchanged.
            ParameterValueDisplayObject openDisplayObject = returnList.FirstOrDefault(p => p.DisplayObjectCommand == commandType && p.DisplayValue == (int)levelType);
            if (openDisplayObject != null)
            {
                ParameterValueDisplayObject newOpenDisplayObject = new ParameterValueDisplayObject(displayString, openDisplayObject.DisplayValue, openDisplayObject.DisplayObjectCommand, openDisplayObject.ParameterType);
                returnList[returnList.FindIndex(p => p.DisplayObjectCommand == commandType && p.DisplayValue == (int)levelType)] = newOpenDisplayObject;
            }
        }

        /// <summary>
        /// Returns a List of ParameterValueDisplayObject for a given AssignmentCommandType.
        /// </summary>
        /// <param name="assignmentCommandType">The given assignment command type.</param>
        /// <returns>List of ParameterValue Objects for the given commandtype.
        /// </returns>
        public override ReadOnlyCollection<ParameterValueDisplayObject> GetListOfDisplayParameterValues(AssignmentCommandType assignmentCommandType)
        {
            List<ParameterValueDisplayObject> returnList = new List<ParameterValueDisplayObject>();

            // Open and close venetian commands always use the Venetian lists, whatever the shade
            // type; any other command is mapped to its command group for the current control type
            // and handed to the group overload, so its scene and shade type adjustments apply.
            switch (assignmentCommandType)
            {
                case AssignmentCommandType.OpenVenetianBlind:
                    returnList.AddRange(ControlTypeCommandTypeParameterTypeReference.Instance.GetRaiseParameterValuesForVenetianShades());
                    break;
                case AssignmentCommandType.CloseVenetianBlind:
                    returnList.AddRange(ControlTypeCommandTypeParameterTypeReference.Instance.GetLowerParameterValuesForVenetianShades());
                    break;
                default:
                    returnList.AddRange(GetListOfDisplayParameterValues(ControlTypeCommandTypeParameterTypeReference.Instance.GetAssignmentCommandGroup(ControlType, assignmentCommandType)));
                    break;
            }
            return returnList.AsReadOnly();
        }

        /// <summary>
        /// This is the list of touchscreen zone user interfaces associated with this Shade Group.
        /// </summary>
        private AssociationList<TouchscreenZoneUserInterface, ShadeGroup> AssociatedTouchscreenZoneUserInterfaces
        {
            get
            {
                // Fetched on first access, then reused for assignment, unassignment and deletion.
                if (associatedTouchscreenZoneUserInterfaces == null)
                {
                    FetchTouchscreenZoneUserInterfaceForThisShadeGroup();
                }

                return associatedTouchscreenZoneUserInterfaces;
            }
        }

        /// <summary>
        /// Fetches the TouchscreenZoneUserInterface in contained by this ShadeGroup
        /// </summary>
        private void FetchTouchscreenZoneUserInterfaceForThisShadeGroup()
        {
            // Same pattern as the timeclock fetch: events are suppressed and the dirty state saved
            // so loading leaves the group as it was.
            bool isDirty = false;
            bool suppressEventStatus = SuppressEvent;
            SuppressEvent = true;

            isDirty = IsDirty;

            associatedTouchscreenZoneUserInterfaces = new AssociationList<TouchscreenZoneUserInterface, ShadeGroup>(this, "TouchscreenZoneUserInterfaces");

            if (!IsNew)
            {
                // The query is keyed by this group's id through the zone object parameter.
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_TscrZoneUisAssignedToZone"))
                {
                    provider.Add("@InpZoneObjectId", Id);
                    IBelridorDataReader reader = provider.ExecuteReader();

                    while (reader.Read())
                    {
                        TouchscreenZoneUserInterface touchscreenZoneUserInterface = TouchscreenZoneUserInterface.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        // Each UI keeps the dirty state it had before loading, as in the timeclock
                        // fetch.
                        bool isObjectChanged = touchscreenZoneUserInterface.IsDirty;
                        associatedTouchscreenZoneUserInterfaces.LoadItem(touchscreenZoneUserInterface);
                        if (!isObjectChanged)
                        {
                            touchscreenZoneUserInterface.MarkClean();
                        }
                        touchscreenZoneUserInterface.MarkOld();
                    }
                }
            }

            // The group is only marked clean when it was clean before the fetch.
            if (!isDirty)
            {
                MarkClean();
            }

            SuppressEvent = suppressEventStatus;
        }

        /// <summary>
        /// This method is used to assign a Touchscreen zone ui to this shadegroup.
        /// </summary>
        /// <param name="touchscreenZoneUserInterface">This is the touchscreenzoneui objectType <see cref="TouchscreenZoneUserInterface"/>.</param>
        internal void AssignTouchscreenZoneUserInterface(TouchscreenZoneUserInterface touchscreenZoneUserInterface)
        {
            // Runs as a command, ending in AssignItemInternal for touchscreen zone UIs.
            AssignItemCommand command = new AssignItemCommand(this, touchscreenZoneUserInterface);
            command.Execute();
        }

        /// <summary>
        /// This method is used to unassign a touchscreenzoneui from this shadegroup.
        /// </summary>
        /// <param name="touchscreenZoneUserInterface">This is the touchscreenzoneui objectType <see cref="TouchscreenZoneUserInterface"/>.</param>
        public void UnassignTouchscreenZoneUserInterface(TouchscreenZoneUserInterface touchscreenZoneUserInterface)
        {
            // The touchscreen zone UI is deleted after being unassigned, so it does not outlive
            // its link to this group.
            UnassignItemCommand command = new UnassignItemCommand(this, touchscreenZoneUserInterface);
            command.Execute();
            touchscreenZoneUserInterface.Delete();
        }

        /// <summary>
        /// This returns the list of touchscreenzoneui that are assigned
        /// to this shadegroup.
        /// </summary>
        /// <returns>List of touchscreenzoneui.</returns>
        public ReadOnlyCollection<TouchscreenZoneUserInterface> GetAssignedTouchscreenZoneUserInterface()
        {
            // May trigger the database fetch on the first call.
            return AssociatedTouchscreenZoneUserInterfaces.GetContents();
        }

        /// <summary>
        /// Loads a shadegroup's child.
        /// </summary>
        /// <param name="child">This is the child object.</param>
        internal override void LoadChildInternal(DomainObjectBase child)
        {
            // Only a scene controller can be loaded as a child; any other type throws
            // NotSupportedException.
            if (child.ObjectType == ObjectType.SceneController)
            {
                SceneControllerSingleChild.Set((SceneController)child);
            }
            else
            {
                throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.InvalidChildTypeForLoad, new object[] { child.ObjectType.ToString(), ObjectType.ToString() }));
            }
        }

        /// <summary>
        /// Calculates the operand value based on the enum passed.
        /// </summary>
        /// <param name="propertyEnum">Enum used to condition on.</param>
        /// <param name="conditionType">Used when condition is an advanced conditioon with a specific sub a specific sub condition.</param>
        /// <returns>operand value used in the condition for this domain object.</returns>
        public override ConditionOperandValueBase GetConditionOperandValue(RuntimePropertyNumberEnum propertyEnum, ConditionType conditionType)
        {
            // For these two hidden BACnet properties the operand offers the group's scenes as its
            // choices; any other property uses the base class.
            if (propertyEnum == RuntimePropertyNumberEnum.HiddenBACNetShadeGroupSceneWhichStarted ||
                propertyEnum == RuntimePropertyNumberEnum.HiddenBACNetShadeGroupAdaptiveSceneWhichStarted)
            {
                IList<object> viewList = new List<object>();
                foreach (Scene scene in this.SceneController.GetChildScenes())
                {
                    viewList.Add(scene);
                }
                return new DomainObjectBasedConditionOperand(viewList);
            }
            else
            {
                return base.GetConditionOperandValue(propertyEnum, conditionType);
            }
        }

        /// <summary>
        /// Get the associated hyperion shadow settings.
        /// </summary>
        /// <returns>HyperionShadowSettings</returns>
        public HyperionShadowSettings GetAssociatedHyperionShadowSettings()
        {
            // Returns the same field the explicit Settings member exposes, for use as the
            // association getter.
            return ((IHyperionOverrideSettingsRealOwner<HyperionShadowSettings>)this).Settings;
        }

        #endregion

        #region IAssociationObject<ShadeGroup,HyperionShadowSettings> Members

        /// <summary>
        /// Manages the callback for associating HyperionShadowSettings.
        /// </summary>
        /// <param name="callbackMethods">AssociationCallbackMethods object.</param>
        void IAssociationObject<ShadeGroup, HyperionShadowSettings>.SetAssociationCallback(AssociationCallbackMethods<ShadeGroup, HyperionShadowSettings> callbackMethods)
        {
            // The unassign delegate is chosen when the callbacks are set: with no settings it is
            // the null delegate, otherwise it is bound to the settings object assigned at that
            // moment.
            callbackMethods.SetCallbackMethods(
                    new AssociationBase<ShadeGroup, HyperionShadowSettings>.GetAssignedObjectMethod(GetAssociatedHyperionShadowSettings),
                    new AssociationBase<ShadeGroup, HyperionShadowSettings>.SetAssignedObjectMethod(SetAssociatedHyperionShadowSettings),
                    (hyperionShadowSettingsAssignedTo == null)
                        ? callbackMethods.NullUnassignDelegate
                        : new AssociationBase<ShadeGroup, HyperionShadowSettings>.UnassignObjectMethod(hyperionShadowSettingsAssignedTo.UnassignHyperionOverrideSettingsOwner<HyperionShadowSettings>),
                    new AssociationBase<ShadeGroup, HyperionShadowSettings>.LoadAssignedObjectMethod(LoadAssociatedHyperionShadowSettings)
            );
        }

        /// <summary>
        /// Sets the associated HyperionShadowSettings.
        /// </summary>
        /// <param name="newHyperionShadowSettings">Associated HyperionShadowSettings to set.</param>
        private void SetAssociatedHyperionShadowSettings(HyperionShadowSettings newHyperionShadowSettings)
        {
            // A real change is logged at debug level with the group id and the old and new
            // settings ids, the text null standing for none, before the field is replaced and the
            // change announced.
            if (((IHyperionOverrideSettingsRealOwner<HyperionShadowSettings>)this).Settings != newHyperionShadowSettings)
            {
                ProgrammingCorruptionsHelper.Log.LogDebug("Tracking Hyperion Override Settings Changes \r\n Hyperion Shadow Settings changed \r\n ShadeGroup ID : {ShadeGroupId}\r\n Old HyperionShadowSettings ID : {OldHyperionShadowSettingsId}\r\n New HyperionShadowSettings ID : {NewHyperionShadowSettingsId}\r\n", new object[] { this.Id, hyperionShadowSettingsAssignedTo == null ? "null" : hyperionShadowSettingsAssignedTo.Id.ToString(), (newHyperionShadowSettings == null ? "null" : newHyperionShadowSettings.Id.ToString()) });
                
                hyperionShadowSettingsAssignedTo = newHyperionShadowSettings;
                RaisePropertyChangeAndMarkDirty("HyperionShadowSettingsAssignedTo");
            }
        }

        /// <summary>
        /// Loads associated HyperionShadowSettings.
        /// </summary>
        /// <param name="newHyperionShadowSettings">HyperionShadowSettings to load.</param>
        private void LoadAssociatedHyperionShadowSettings(HyperionShadowSettings newHyperionShadowSettings)
        {
            // Used during loading: the field is replaced without any event or dirty mark.
            if (((IHyperionOverrideSettingsRealOwner<HyperionShadowSettings>)this).Settings != newHyperionShadowSettings)
            {
                hyperionShadowSettingsAssignedTo = newHyperionShadowSettings;
            }
        }

        #endregion

        #region IHyperionOverrideSettingsRealOwner<HyperionShadowSettings> Members

        HyperionShadowSettings IHyperionOverrideSettingsRealOwner<HyperionShadowSettings>.Settings
        {
            // The explicit member reads the backing field that the association callbacks maintain.
            get { return hyperionShadowSettingsAssignedTo; }
        }

        /// <summary>
        /// Gets the HyperionOverrideSettingsContainer for the Dark Override.
        /// </summary>
        public IHyperionOverrideSettingsContainer<HyperionShadowSettings> HyperionShadowSettingsContainer
        {
            // Public shortcut to the explicit container, so callers need no interface cast.
            get { return ((IHyperionOverrideSettingsOwner<HyperionShadowSettings>)this).HyperionOverrideSettingsContainer; }
        }

        /// <summary>
        /// Hyperion settings container.
        /// </summary>
        private IHyperionOverrideSettingsContainer<HyperionShadowSettings> hyperionShadowSettingsContainer;

        /// <summary>
        /// Hyperion settings container.
        /// </summary>
        IHyperionOverrideSettingsContainer<HyperionShadowSettings> IHyperionOverrideSettingsOwner<HyperionShadowSettings>.HyperionOverrideSettingsContainer
        {
            get
            {
                // The container is created once by the factory for this group and then reused.
                if (hyperionShadowSettingsContainer == null)
                {
                    hyperionShadowSettingsContainer = HyperionOverrideSettingsContainerFactory<HyperionShadowSettings>.GetHyperionOverrideSettingsContainer(this);
                }
                return hyperionShadowSettingsContainer;
            }
        }

        /// <summary>
        /// Hyperion override status for Hyperion Shadow Settings Owner.
        /// </summary>
        private HyperionSensorOverrideStatus isHyperionShadowOverrideEnabled;

        /// <summary>
        /// Hyperion override status for Hyperion Shadow Settings Owner.
        /// </summary>
        HyperionSensorOverrideStatus? IHyperionOverrideSettingsOwner<HyperionShadowSettings>.IsHyperionSensorOverrideEnabled
        {
            // The nullable interface type is backed by a non-nullable field, so the getter never
            // returns null.
            get { return isHyperionShadowOverrideEnabled; }
            set
            {
                // Writes go through SetProperty, so the enable logic in SetPropertyInternal
                // adjusts visor positions and recalculates the parent owner.
                SetProperty("IsHyperionShadowOverrideEnabled", value);
            }
        }
        /// <summary>
        /// Hyperion override status for Hyperion Shadow Settings Owner.
        /// </summary>
        [Exportable("Dark override enable", 13)]
        public HyperionSensorOverrideStatus? IsHyperionShadowOverrideEnabled
        {
            // Public forwarding to the explicit member, used by export and by callers outside the
            // interface.
            get { return ((IHyperionOverrideSettingsOwner<HyperionShadowSettings>)this).IsHyperionSensorOverrideEnabled; }
            set { ((IHyperionOverrideSettingsOwner<HyperionShadowSettings>)this).IsHyperionSensorOverrideEnabled = value; }
        }

        /// <summary>
        ///Calculate the relevant IsHyperionShadowOverrideEnabled value for the owned HyperionOverrideSettingsContainer.
        /// </summary>
        internal void CalculateIsHyperionShadowOverrideEnabledForParentOwner()
        {
            // The parent owner is the group's parent seen through the calculated owner interface;
            // when present it recalculates.
            IHyperionOverrideSettingsCalculatedOwner<HyperionShadowSettings> parentOwner = ((IHyperionOverrideSettingsOwner<HyperionShadowSettings>)this).ParentOwner;
            if (parentOwner != null)
            {
                parentOwner.Recalculate(true);
            }
        }

        /// <summary>
        /// The parent owner to recalc the override status after updating the Hyperion Shadow Settings Owner.
        /// </summary>
        IHyperionOverrideSettingsCalculatedOwner<HyperionShadowSettings> IHyperionOverrideSettingsOwner<HyperionShadowSettings>.ParentOwner
        {
            // The parent is cast directly, so it must implement the calculated owner interface for
            // shadow settings.
            get { return (IHyperionOverrideSettingsCalculatedOwner<HyperionShadowSettings>)BelridorParent; }
        }

        #endregion

        /// <summary>
        /// Update Hyperion override parameters for this ShadeGroup.
        /// </summary>
        /// <param name="overrideParameters">Hyperion override parameters.</param>
        public void UpdateHyperionOverrideParameters(Dictionary<ObjectType, HyperionOverrideParameters> overrideParameters)
        {
            // The command validates all kinds together through the rule registered for the
            // non-generic update command.
            UpdateHyperionOverrideParameterCommand updateCommand = new UpdateHyperionOverrideParameterCommand(this, overrideParameters);
            updateCommand.Execute();
        }

        /// <summary>
        /// Updates Hyperion dark override parameters for this ShadeGroup.
        /// </summary>
        /// <param name="overrideParameters">Hyperion dark override parameters.</param>
        internal void SetAllHyperionOverrideParameters(Dictionary<ObjectType, HyperionOverrideParameters> overrideParameters)
        {
            // Each key selects its container, which receives every property of the given
            // parameters; keys are applied one at a time, so an unsupported key throws after
            // earlier keys were applied.
            foreach (ObjectType parameterType in overrideParameters.Keys)
            {
                switch (parameterType)
                {
                    case ObjectType.HyperionBrightnessSettings:
                        HyperionBrightnessSettingsContainer.SetAllProperties(overrideParameters[parameterType], true);
                        break;

                    case ObjectType.HyperionShadowSettings:
                        HyperionShadowSettingsContainer.SetAllProperties(overrideParameters[parameterType], true);
                        break;

                    case ObjectType.HyperionIndirectBrightnessSettings:
                        HyperionIndirectBrightnessSettingsContainer.SetAllProperties(overrideParameters[parameterType], true);
                        break;

                    case ObjectType.HyperionHoldVisorOverrideSettings:
                        HyperionHoldVisorOverrideSettingsContainer.SetAllProperties(overrideParameters[parameterType], true);
                        break;

                    default:
                        throw new NotSupportedException(parameterType.ToString());
                }
            }
        }

        #region IAssociationObject<ShadeGroup,HyperionBrightnessSettings> Members
        /// <summary>
        /// Manages the callback for associating HyperionBrightnessSettings.
        /// </summary>
        /// <param name="callbackMethods">AssociationCallbackMethods object.</param>
        public void SetAssociationCallback(AssociationCallbackMethods<ShadeGroup, HyperionBrightnessSettings> callbackMethods)
        {
            // Same callback registration as for shadow settings, with the unassign delegate bound
            // to the brightness settings present at this moment.
            callbackMethods.SetCallbackMethods(
                    new AssociationBase<ShadeGroup, HyperionBrightnessSettings>.GetAssignedObjectMethod(GetAssociatedHyperionBrightnessSettings),
                    new AssociationBase<ShadeGroup, HyperionBrightnessSettings>.SetAssignedObjectMethod(SetAssociatedHyperionBrightnessSettings),
                    (hyperionBrightnessSettingsAssignedTo == null)
                        ? callbackMethods.NullUnassignDelegate
                        : new AssociationBase<ShadeGroup, HyperionBrightnessSettings>.UnassignObjectMethod(hyperionBrightnessSettingsAssignedTo.UnassignHyperionOverrideSettingsOwner<HyperionBrightnessSettings>),
                    new AssociationBase<ShadeGroup, HyperionBrightnessSettings>.LoadAssignedObjectMethod(LoadAssociatedHyperionBrightnessSettings)
            );
        }

        /// <summary>
        /// Get the associated hyperion brightness settings.
        /// </summary>
        /// <returns>HyperionBrightnessSettings</returns>
        public HyperionBrightnessSettings GetAssociatedHyperionBrightnessSettings()
        {
            // Returns the brightness settings field for the association getter.
            return ((IHyperionOverrideSettingsRealOwner<HyperionBrightnessSettings>)this).Settings;
        }

        /// <summary>
        /// Sets the associated HyperionBrightnessSettings.
        /// </summary>
        /// <param name="newHyperionBrightnessSettings">Associated HyperionBrightnessSettings to set.</param>
        private void SetAssociatedHyperionBrightnessSettings(HyperionBrightnessSettings newHyperionBrightnessSettings)
        {
            // A real change is logged at debug level with the old and new ids before the field is
            // replaced and announced.
            if (((IHyperionOverrideSettingsRealOwner<HyperionBrightnessSettings>)this).Settings != newHyperionBrightnessSettings)
            {
                ProgrammingCorruptionsHelper.Log.LogDebug("Tracking Hyperion Override Settings Changes \r\n Hyperion Brightness Settings changed \r\n ShadeGroup ID : {ShadeGroupId}\r\n Old HyperionBrightnessSettings ID : {OldHyperionBrightnessSettingsId}\r\n New HyperionBrightnessSettings ID : {NewHyperionBrightnessSettingsId}\r\n", new object[] { this.Id, hyperionBrightnessSettingsAssignedTo == null ? "null" : hyperionBrightnessSettingsAssignedTo.Id.ToString(), (newHyperionBrightnessSettings == null ? "null" : newHyperionBrightnessSettings.Id.ToString()) });
                
                hyperionBrightnessSettingsAssignedTo = newHyperionBrightnessSettings;
                RaisePropertyChangeAndMarkDirty("HyperionBrightnessSettingsAssignedTo");
            }
        }

        /// <summary>
        /// Loads associated HyperionBrightnessSettings.
        /// </summary>
        /// <param name="newHyperionBrightnessSettings">HyperionBrightnessSettings to load.</param>
        private void LoadAssociatedHyperionBrightnessSettings(HyperionBrightnessSettings newHyperionBrightnessSettings)
        {
            // Loading replaces the field silently, without events or a dirty mark.
            if (((IHyperionOverrideSettingsRealOwner<HyperionBrightnessSettings>)this).Settings != newHyperionBrightnessSettings)
            {
                hyperionBrightnessSettingsAssignedTo = newHyperionBrightnessSettings;
            }
        }

        /// <summary>
        /// Hyperion override status for Hyperion Brightness Settings Owner.
        /// </summary>
        private HyperionSensorOverrideStatus isHyperionBrightnessOverrideEnabled;

        /// <summary>
        /// Hyperion override status for Hyperion Brightness Settings Owner.
        /// </summary>
        HyperionSensorOverrideStatus? IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>.IsHyperionSensorOverrideEnabled
        {
            // The non-nullable backing field means this getter never returns null.
            get { return isHyperionBrightnessOverrideEnabled; }
            set
            {
                // Goes through SetProperty, so enabling adjusts the brightness visor position in
                // SetPropertyInternal.
                SetProperty("IsHyperionBrightnessOverrideEnabled", value);
            }
        }

        /// <summary>
        /// Hyperion override status for Hyperion Brightness Settings Owner.
        /// </summary>
        [Exportable("Bright override enabled", 19)]
        public HyperionSensorOverrideStatus? IsHyperionBrightnessOverrideEnabled
        {
            // Public forwarding to the explicit brightness member.
            get { return ((IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>)this).IsHyperionSensorOverrideEnabled; }
            set { ((IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>)this).IsHyperionSensorOverrideEnabled = value; }
        }

        /// <summary>
        ///Calculate the relevant IsHyperionBrightnessOverrideEnabled value for the owned HyperionOverrideSettingsContainer.
        /// </summary>
        internal void CalculateIsHyperionBrightnessOverrideEnabledForParentOwner()
        {
            // The parent owner recalculates when the parent implements the brightness interface.
            IHyperionOverrideSettingsCalculatedOwner<HyperionBrightnessSettings> parentOwner = ((IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>)this).ParentOwner;
            if (parentOwner != null)
            {
                parentOwner.Recalculate(true);
            }
        }

        HyperionBrightnessSettings IHyperionOverrideSettingsRealOwner<HyperionBrightnessSettings>.Settings
        {
            // Reads the backing field maintained by the brightness association callbacks.
            get { return hyperionBrightnessSettingsAssignedTo; }
        }

        /// <summary>
        /// Gets the HyperionOverrideSettingsContainer for the Direct Bright Override.
        /// </summary>
        public IHyperionOverrideSettingsContainer<HyperionBrightnessSettings> HyperionBrightnessSettingsContainer
        {
            // Public shortcut to the explicit brightness container.
            get { return ((IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>)this).HyperionOverrideSettingsContainer; }
        }
        /// <summary>
        /// Hyperion settings container.
        /// </summary>
        private Belridor.Gulliver.DomainObjects.IHyperionOverrideSettingsContainer<HyperionBrightnessSettings> hyperionBrightnessSettingsContainer;

        /// <summary>
        /// Hyperion settings container.
        /// </summary>
        IHyperionOverrideSettingsContainer<HyperionBrightnessSettings> IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>.HyperionOverrideSettingsContainer
        {
            get
            {
                // The brightness and indirect brightness containers are linked to each other. The
                // field is assigned before the indirect container is read, so the indirect getter
                // finds it set and links back without recursing. Example: reading brightness first
                // creates brightness, then indirect, which links to brightness and sets
                // brightness's link to indirect; the two lines here then set the same links again.
                if (hyperionBrightnessSettingsContainer == null)
                {
                    hyperionBrightnessSettingsContainer = HyperionOverrideSettingsContainerFactory<HyperionBrightnessSettings>.GetHyperionOverrideSettingsContainer(this);

                    hyperionBrightnessSettingsContainer.AssociatedContainer = HyperionIndirectBrightnessSettingsContainer;
                    HyperionIndirectBrightnessSettingsContainer.AssociatedContainer = hyperionBrightnessSettingsContainer;
                }
                return hyperionBrightnessSettingsContainer;
            }
        }

        /// <summary>
        /// The parent owner to recalc the override status after updating the Hyperion Brightness Settings Owner.
        /// </summary>
        IHyperionOverrideSettingsCalculatedOwner<HyperionBrightnessSettings> IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>.ParentOwner
        {
            // Direct cast of the parent for brightness recalculation.
            get { return (IHyperionOverrideSettingsCalculatedOwner<HyperionBrightnessSettings>)BelridorParent; }
        }

        #endregion


        #region IAssociationObject<ShadeGroup,HyperionHoldVisorOverrideSettings> Members
        /// <summary>
        /// Manages the callback for associating HyperionHoldVisorOverrideSettings.
        /// </summary>
        /// <param name="callbackMethods">AssociationCallbackMethods object.</param>
        public void SetAssociationCallback(AssociationCallbackMethods<ShadeGroup, HyperionHoldVisorOverrideSettings> callbackMethods)
        {
            // Hold visor callbacks follow the same pattern, binding the unassign delegate to the
            // settings present now.
            callbackMethods.SetCallbackMethods(
                    new AssociationBase<ShadeGroup, HyperionHoldVisorOverrideSettings>.GetAssignedObjectMethod(GetAssociatedHyperionHoldVisorOverrideSettings),
                    new AssociationBase<ShadeGroup, HyperionHoldVisorOverrideSettings>.SetAssignedObjectMethod(SetAssociatedHyperionHoldVisorOverrideSettings),
                    (hyperionHoldVisorSettingsAssignedTo == null)
                        ? callbackMethods.NullUnassignDelegate
                        : new AssociationBase<ShadeGroup, HyperionHoldVisorOverrideSettings>.UnassignObjectMethod(hyperionHoldVisorSettingsAssignedTo.UnassignHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>),
                    new AssociationBase<ShadeGroup, HyperionHoldVisorOverrideSettings>.LoadAssignedObjectMethod(LoadAssociatedHyperionHoldVisorOverrideSettings)
            );
        }
        /// <summary>
        /// Get the associated hyperion hold visor override settings.
        /// </summary>
        /// <returns>HyperionHoldVisorOverrideSettings</returns>
        public HyperionHoldVisorOverrideSettings GetAssociatedHyperionHoldVisorOverrideSettings()
        {
            // Returns the hold visor settings field for the association getter.
            return ((IHyperionOverrideSettingsRealOwner<HyperionHoldVisorOverrideSettings>)this).Settings;
        }

        /// <summary>
        /// Sets the associated HyperionHoldVisorOverrideSettings.
        /// </summary>
        /// <param name="newHyperionHoldVisorOverrideSettings">Associated HyperionHoldVisorOverrideSettings to set.</param>
        private void SetAssociatedHyperionHoldVisorOverrideSettings(HyperionHoldVisorOverrideSettings newHyperionHoldVisorOverrideSettings)
        {
            // Same check-then-set as the other Set methods, announcing the change with a dirty
            // mark.
            if (((IHyperionOverrideSettingsRealOwner<HyperionHoldVisorOverrideSettings>)this).Settings != newHyperionHoldVisorOverrideSettings)
            {
                hyperionHoldVisorSettingsAssignedTo = newHyperionHoldVisorOverrideSettings;
                RaisePropertyChangeAndMarkDirty("HyperionHoldVisorOverrideSettingsAssignedTo");
            }
        }

        /// <summary>
        /// Loads associated HyperionHoldVisorOverrideSettings.
        /// </summary>
        /// <param name="newHyperionHoldVisorOverrideSettings">HyperionHoldVisorOverrideSettings to load.</param>
        private void LoadAssociatedHyperionHoldVisorOverrideSettings(HyperionHoldVisorOverrideSettings newHyperionHoldVisorOverrideSettings)
        {
            // Loading replaces the field silently.
            if (((IHyperionOverrideSettingsRealOwner<HyperionHoldVisorOverrideSettings>)this).Settings != newHyperionHoldVisorOverrideSettings)
            {
                hyperionHoldVisorSettingsAssignedTo = newHyperionHoldVisorOverrideSettings;
            }
        }

        /// <summary>
        /// Hyperion override status for Hyperion Hold Visor Override Settings Owner.
        /// </summary>
        HyperionSensorOverrideStatus? IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>.IsHyperionSensorOverrideEnabled
        {
            // Returns the non-nullable hold visor status field.
            get { return isHyperionHoldVisorOverrideEnabled; }
            set
            {
                // Goes through SetProperty, reaching the hold visor case that recalculates the
                // parent owner.
                SetProperty("IsHyperionHoldVisorOverrideEnabled", value);
            }
        }

        /// <summary>
        /// Hyperion override status for Hyperion Hold Visor Override Settings Owner.
        /// </summary>
        [Exportable("Hold visor hysteresis", 18)]
        public HyperionSensorOverrideStatus? IsHyperionHoldVisorOverrideEnabled
        {
            // Public forwarding to the explicit hold visor member.
            get { return ((IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>)this).IsHyperionSensorOverrideEnabled; }
            set { ((IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>)this).IsHyperionSensorOverrideEnabled = value; }
        }

        /// <summary>
        ///Calculate the relevant IsHyperionHoldVisorOverrideEnabled value for the owned HyperionOverrideSettingsContainer.
        /// </summary>
        internal void CalculateIsHyperionHoldVisorOverrideEnabledForParentOwner()
        {
            // The parent owner recalculates when the parent implements the hold visor interface.
            IHyperionOverrideSettingsCalculatedOwner<HyperionHoldVisorOverrideSettings> parentOwner = ((IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>)this).ParentOwner;
            if (parentOwner != null)
            {
                parentOwner.Recalculate(true);
            }
        }

        HyperionHoldVisorOverrideSettings IHyperionOverrideSettingsRealOwner<HyperionHoldVisorOverrideSettings>.Settings
        {
            // Reads the backing field maintained by the hold visor callbacks.
            get { return hyperionHoldVisorSettingsAssignedTo; }
        }

        /// <summary>
        /// Gets the HyperionOverrideSettingsContainer for the HoldVisor Override.
        /// </summary>
        public IHyperionOverrideSettingsContainer<HyperionHoldVisorOverrideSettings> HyperionHoldVisorOverrideSettingsContainer
        {
            // Public shortcut to the explicit hold visor container.
            get { return ((IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>)this).HyperionOverrideSettingsContainer; }
        }

        /// <summary>
        /// Hyperion settings container.
        /// </summary>
        private Belridor.Gulliver.DomainObjects.IHyperionOverrideSettingsContainer<HyperionHoldVisorOverrideSettings> hyperionHoldVisorOverrideSettingsContainer;

        /// <summary>
        /// Hyperion settings container.
        /// </summary>
        IHyperionOverrideSettingsContainer<HyperionHoldVisorOverrideSettings> IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>.HyperionOverrideSettingsContainer
        {
            get
            {
                if (hyperionHoldVisorOverrideSettingsContainer == null)
                {
                    // Created once by the factory for this group and reused on later reads.
                    hyperionHoldVisorOverrideSettingsContainer = HyperionOverrideSettingsContainerFactory<HyperionHoldVisorOverrideSettings>.GetHyperionOverrideSettingsContainer(this);

                    hyperionHoldVisorOverrideSettingsContainer.AssociatedContainer = HyperionHoldVisorOverrideSettingsContainer;
                }
                return hyperionHoldVisorOverrideSettingsContainer;
            }
        }

        /// <summary>
        /// The parent owner to recalc the override status after updating the Hyperion Hold Visor Override Settings Owner.
        /// </summary>
        IHyperionOverrideSettingsCalculatedOwner<HyperionHoldVisorOverrideSettings> IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>.ParentOwner
        {
            // Direct cast of the parent for hold visor recalculation.
            get { return (IHyperionOverrideSettingsCalculatedOwner<HyperionHoldVisorOverrideSettings>)BelridorParent; }
        }

        #endregion

        #region IAssociationObject<ShadeGroup,HyperionIndirectBrightnessSettings> Members

        /// <summary>
        /// Manages the callback for associating HyperionIndirectBrightnessSettings.
        /// </summary>
        /// <param name="callbackMethods">AssociationCallbackMethods object.</param>
        void IAssociationObject<ShadeGroup, HyperionIndirectBrightnessSettings>.SetAssociationCallback(AssociationCallbackMethods<ShadeGroup, HyperionIndirectBrightnessSettings> callbackMethods)
        {
            // Indirect brightness callbacks bind the unassign delegate to the settings present
            // when they are set.
            callbackMethods.SetCallbackMethods(
                    new AssociationBase<ShadeGroup, HyperionIndirectBrightnessSettings>.GetAssignedObjectMethod(GetAssociatedHyperionIndirectBrightnessSettings),
                    new AssociationBase<ShadeGroup, HyperionIndirectBrightnessSettings>.SetAssignedObjectMethod(SetAssociatedHyperionIndirectBrightnessSettings),
                    (hyperionIndirectBrightnessSettingsAssignedTo == null)
                        ? callbackMethods.NullUnassignDelegate
                        : new AssociationBase<ShadeGroup, HyperionIndirectBrightnessSettings>.UnassignObjectMethod(hyperionIndirectBrightnessSettingsAssignedTo.UnassignHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>),
                    new AssociationBase<ShadeGroup, HyperionIndirectBrightnessSettings>.LoadAssignedObjectMethod(LoadAssociatedHyperionIndirectBrightnessSettings)
            );
        }

        /// <summary>
        /// Get the associated hyperion indirect brightness settings.
        /// </summary>
        /// <returns>HyperionIndirectBrightnessSettings</returns>
        public HyperionIndirectBrightnessSettings GetAssociatedHyperionIndirectBrightnessSettings()
        {
            // Returns the indirect brightness settings field for the association getter.
            return ((IHyperionOverrideSettingsRealOwner<HyperionIndirectBrightnessSettings>)this).Settings;
        }

        /// <summary>
        /// Sets the associated HyperionIndirectBrightnessSettings.
        /// </summary>
        /// <param name="newHyperionBrightnessSettings">Associated HyperionIndirectBrightnessSettings to set.</param>
        private void SetAssociatedHyperionIndirectBrightnessSettings(HyperionIndirectBrightnessSettings newHyperionBrightnessSettings)
        {
            // Only a real change is stored and announced with a dirty mark.
            if (((IHyperionOverrideSettingsRealOwner<HyperionIndirectBrightnessSettings>)this).Settings != newHyperionBrightnessSettings)
            {
                hyperionIndirectBrightnessSettingsAssignedTo = newHyperionBrightnessSettings;
                RaisePropertyChangeAndMarkDirty("HyperionIndirectBrightnessSettingsAssignedTo");
            }
        }

        /// <summary>
        /// Loads associated HyperionIndirectBrightnessSettings.
        /// </summary>
        /// <param name="newHyperionBrightnessSettings">HyperionIndirectBrightnessSettings to load.</param>
        private void LoadAssociatedHyperionIndirectBrightnessSettings(HyperionIndirectBrightnessSettings newHyperionBrightnessSettings)
        {
            // Loading replaces the field silently.
            if (((IHyperionOverrideSettingsRealOwner<HyperionIndirectBrightnessSettings>)this).Settings != newHyperionBrightnessSettings)
            {
                hyperionIndirectBrightnessSettingsAssignedTo = newHyperionBrightnessSettings;
            }
        }

        /// <summary>
        /// Hyperion override status for Hyperion Indirect Brightness Settings Owner.
        /// </summary>
        HyperionSensorOverrideStatus? IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>.IsHyperionSensorOverrideEnabled
        {
            get { return isHyperionBrightnessOverrideEnabled; }
            set
            {
                SetProperty("IsHyperionBrightnessOverrideEnabled", value);
            }
        }

        /// <summary>
        /// Hyperion override status for Hyperion Indirect Brightness Settings Owner.
        /// </summary>
        public HyperionSensorOverrideStatus? IsHyperionIndirectBrightnessOverrideEnabled
        {
            get { return ((IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>)this).IsHyperionSensorOverrideEnabled; }
            set { ((IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>)this).IsHyperionSensorOverrideEnabled = value; }
        }

        HyperionIndirectBrightnessSettings IHyperionOverrideSettingsRealOwner<HyperionIndirectBrightnessSettings>.Settings
        {
            // Reads the backing field maintained by the indirect brightness callbacks.
            get { return hyperionIndirectBrightnessSettingsAssignedTo; }
        }

        /// <summary>
        /// Gets the HyperionOverrideSettingsContainer for the indirect bright override.
        /// </summary>
        public IHyperionOverrideSettingsContainer<HyperionIndirectBrightnessSettings> HyperionIndirectBrightnessSettingsContainer
        {
            // Public shortcut to the explicit indirect brightness container.
            get { return ((IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>)this).HyperionOverrideSettingsContainer; }
        }
        /// <summary>
        /// Hyperion settings container.
        /// </summary>
        private IHyperionOverrideSettingsContainer<HyperionIndirectBrightnessSettings> hyperionIndirectBrightnessSettingsContainer;

        /// <summary>
        /// Hyperion settings container.
        /// </summary>
        IHyperionOverrideSettingsContainer<HyperionIndirectBrightnessSettings> IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>.HyperionOverrideSettingsContainer
        {
            get
            {
                // Mirror of the brightness getter: the indirect field is set first, then the
                // brightness container is read and the two are linked both ways, so whichever
                // container is read first, each ends up pointing at the other.
                if (hyperionIndirectBrightnessSettingsContainer == null)
                {
                    hyperionIndirectBrightnessSettingsContainer = HyperionOverrideSettingsContainerFactory<HyperionIndirectBrightnessSettings>.GetHyperionOverrideSettingsContainer(this);

                    hyperionIndirectBrightnessSettingsContainer.AssociatedContainer = HyperionBrightnessSettingsContainer;
                    HyperionBrightnessSettingsContainer.AssociatedContainer = hyperionIndirectBrightnessSettingsContainer;
                }
                return hyperionIndirectBrightnessSettingsContainer;
            }
        }

        /// <summary>
        /// The parent owner to recalc the override status after updating the Hyperion Indirect Brightness Settings Owner.
        /// </summary>
        IHyperionOverrideSettingsCalculatedOwner<HyperionIndirectBrightnessSettings> IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>.ParentOwner
        {
            // Direct cast of the parent for indirect brightness recalculation.
            get { return (IHyperionOverrideSettingsCalculatedOwner<HyperionIndirectBrightnessSettings>)BelridorParent; }
        }

        #endregion

        #region IAssociationObject<ShadeGroup,FacingDirection> Members
        /// <summary>
        /// Sets the associated FacingDirection.
        /// </summary>
        /// <param name="newFacingDirection">Associated FacingDirection to set.</param>
        private void SetAssociatedFacingDirection(FacingDirection newFacingDirection)
        {
            // Only a real change is stored; it is then announced and the parent area reevaluates
            // facing directions through ReevaluateIsAffectedByHyperion.
            if (LazyLoadedAssociatedFacingDirection != newFacingDirection)
            {
                LazyLoadedAssociatedFacingDirection = newFacingDirection;
                RaisePropertyChangeAndMarkDirty("FacingDirection");
                ReevaluateIsAffectedByHyperion();
            }
        }

        /// <summary>
        /// Loads associated FacingDirection.
        /// </summary>
        /// <param name="newFacingDirection">FacingDirection to load.</param>
        private void LoadAssociatedFacingDirection(FacingDirection newFacingDirection)
        {
            // Loading goes through the lazy property setter, which is silent only when it creates
            // the wrapper.
            LazyLoadedAssociatedFacingDirection = newFacingDirection;
        }

        /// <summary>
        /// Returns the current facing direction for the association framework; same value as the
        /// FacingDirection property.
        /// </summary>
        public FacingDirection GetAssociatedFacingDirection()
        {
            return LazyLoadedAssociatedFacingDirection;
        }

        /// <summary>
        /// Forces a refresh of FacingDirection property. This means that the 
        /// INotifyPropertyChanged interface will be invoked.
        /// </summary>
        public void RefreshFacingDirection()
        {
            // Raises the notification without changing anything, so bound views reread the value.
            OnPropertyChanged("FacingDirection");
        }

        /// <summary>
        /// Window type counterpart of SetAssociatedFacingDirection, also reevaluating
        /// IsAffectedbyHyperion after a real change.
        /// </summary>
        private void SetAssociatedWindowType(WindowType newWindowType)
        {
            if (LazyLoadedAssociatedWindowType != newWindowType)
            {
                LazyLoadedAssociatedWindowType = newWindowType;
                RaisePropertyChangeAndMarkDirty("WindowType");
                ReevaluateIsAffectedByHyperion();
            }
        }

        /// <summary>
        /// Loads associated WindowType.
        /// </summary>
        /// <param name="newWindowType">WindowType to load.</param>
        private void LoadAssociatedWindowType(WindowType newWindowType)
        {
            // Loading goes through the lazy property setter, silent only on the first assignment.
            LazyLoadedAssociatedWindowType = newWindowType;
        }

        /// <summary>
        /// Returns the current window type for the association framework.
        /// </summary>
        public WindowType GetAssociatedWindowType()
        {
            return LazyLoadedAssociatedWindowType;
        }

        /// <summary>
        /// Forces a refresh of WindowType property. This means that the 
        /// INotifyPropertyChanged interface will be invoked.
        /// </summary>
        public void RefreshWindowType()
        {
            // Raises the notification only, so bound views reread the window type.
            OnPropertyChanged("WindowType");
        }

        /// <summary>
        /// Manages the callback for associating WindowType.
        /// </summary>
        /// <param name="callbackMethods">AssociationCallbackMethods object.</param>
        void IAssociationObject<ShadeGroup, WindowType>.SetAssociationCallback(AssociationCallbackMethods<ShadeGroup, WindowType> callbackMethods)
        {
            // The unassign delegate is bound to the window type present when the callbacks are
            // set, or is the null delegate when there is none.
            callbackMethods.SetCallbackMethods(
                    new AssociationBase<ShadeGroup, WindowType>.GetAssignedObjectMethod(GetAssociatedWindowType),
                    new AssociationBase<ShadeGroup, WindowType>.SetAssignedObjectMethod(SetAssociatedWindowType),
                    (LazyLoadedAssociatedWindowType == null)
                        ? callbackMethods.NullUnassignDelegate
                        : new AssociationBase<ShadeGroup, WindowType>.UnassignObjectMethod(LazyLoadedAssociatedWindowType.UnassignItemInternal),
                    new AssociationBase<ShadeGroup, WindowType>.LoadAssignedObjectMethod(LoadAssociatedWindowType)
            );
        }

        /// <summary>
        /// Manages the callback for associating FacingDirection.
        /// </summary>
        /// <param name="callbackMethods">AssociationCallbackMethods object.</param>
        void IAssociationObject<ShadeGroup, FacingDirection>.SetAssociationCallback(AssociationCallbackMethods<ShadeGroup, FacingDirection> callbackMethods)
        {
            // Facing direction callbacks follow the same pattern, binding unassignment to the
            // facing direction present now.
            callbackMethods.SetCallbackMethods(
                    new AssociationBase<ShadeGroup, FacingDirection>.GetAssignedObjectMethod(GetAssociatedFacingDirection),
                    new AssociationBase<ShadeGroup, FacingDirection>.SetAssignedObjectMethod(SetAssociatedFacingDirection),
                    (LazyLoadedAssociatedFacingDirection == null)
                        ? callbackMethods.NullUnassignDelegate
                        : new AssociationBase<ShadeGroup, FacingDirection>.UnassignObjectMethod(LazyLoadedAssociatedFacingDirection.UnassignItemInternal),
                    new AssociationBase<ShadeGroup, FacingDirection>.LoadAssignedObjectMethod(LoadAssociatedFacingDirection)
            );
        }
        #endregion

        #region IAssociationObject<ShadeGroup,NaturalLightOptimizerShow> Members

        /// <summary>
        /// Manages the callback for associating NaturalLightOptimizerShow.
        /// </summary>
        /// <param name="callbackMethods">AssociationCallbackMethods object.</param>
        void IAssociationObject<ShadeGroup, NaturalLightOptimizerShow>.SetAssociationCallback(AssociationCallbackMethods<ShadeGroup, NaturalLightOptimizerShow> callbackMethods)
        {
            // The unassign delegate uses the show's UnassignShadeGroup, bound to the show present
            // when the callbacks are set.
            callbackMethods.SetCallbackMethods(
                    new AssociationBase<ShadeGroup, NaturalLightOptimizerShow>.GetAssignedObjectMethod(GetAssociatedNaturalLightOptimizerShow),
                    new AssociationBase<ShadeGroup, NaturalLightOptimizerShow>.SetAssignedObjectMethod(SetAssociatedNaturalLightOptimizerShow),
                    (LazyLoadedAssociatedNaturalLightOptimizerShow == null)
                        ? callbackMethods.NullUnassignDelegate
                        : new AssociationBase<ShadeGroup, NaturalLightOptimizerShow>.UnassignObjectMethod(LazyLoadedAssociatedNaturalLightOptimizerShow.UnassignShadeGroup),
                    new AssociationBase<ShadeGroup, NaturalLightOptimizerShow>.LoadAssignedObjectMethod(LoadAssociatedNaturalLightOptimizerShow)
            );
        }

        /// <summary>
        /// Gets the associated NaturalLightOptimizerShow.
        /// </summary>
        /// <returns>The associated show.</returns>
        internal NaturalLightOptimizerShow GetAssociatedNaturalLightOptimizerShow()
        {
            // Resolves the lazy show reference, fetching it on first access for loaded groups.
            return LazyLoadedAssociatedNaturalLightOptimizerShow;
        }

        /// <summary>
        /// Sets the associated NaturalLightOptimizerShow.
        /// </summary>
        /// <param name="newNaturalLightOptimizerShowAssignedTo">The show to associate.</param>
        internal void SetAssociatedNaturalLightOptimizerShow(NaturalLightOptimizerShow newNaturalLightOptimizerShowAssignedTo)
        {
            // Only a real change is stored and announced with a dirty mark.
            if (LazyLoadedAssociatedNaturalLightOptimizerShow != newNaturalLightOptimizerShowAssignedTo)
            {
                LazyLoadedAssociatedNaturalLightOptimizerShow = newNaturalLightOptimizerShowAssignedTo;
                RaisePropertyChangeAndMarkDirty("NaturalLightOptimizerShow");
            }
        }

        /// <summary>
        /// Loads associated NaturalLightOptimizerShow.
        /// </summary>
        /// <param name="newNaturalLightOptimizerShow">NaturalLightOptimizerShow to load.</param>
        internal void LoadAssociatedNaturalLightOptimizerShow(NaturalLightOptimizerShow newNaturalLightOptimizerShow)
        {
            // Unlike the other Load methods in this class, this one also raises the change and
            // marks the group dirty when the show differs.
            if (LazyLoadedAssociatedNaturalLightOptimizerShow != newNaturalLightOptimizerShow)
            {
                LazyLoadedAssociatedNaturalLightOptimizerShow = newNaturalLightOptimizerShow;
                RaisePropertyChangeAndMarkDirty("NaturalLightOptimizerShow");
            }
        }

        #endregion
        /// <summary>
        /// Determines if the preset is used in programming
        /// </summary>
        /// <param name="sceneNumber">the scene number to verify</param>
        /// <param name="checkForSpecificScene">true-checks if the provided scene is used in programming  false-checks if any non NLO scene from the given scene number upwards is used</param>
        /// <returns>True if the preset is used in programming.</returns>
        public bool IsPresetUsedInProgramming(uint sceneNumber, bool checkForSpecificScene)
        {
            // Only ManualSceneAdjust assignments count. With checkForSpecificScene true the
            // parameter must equal sceneNumber; with false any parameter at or above it counts,
            // except the special NaturalLightOptimizer preset number. Example: assignments to
            // scenes 2 and 5 with a sceneNumber of 4 give true for the range check and false for
            // the specific check.
            foreach (PresetAssignment presetAssignment in GetAllAssociatedPresetAssignments())
            {
                if (presetAssignment.AssignmentCommandType == AssignmentCommandType.ManualSceneAdjust)
                {
                    AssignmentCommandParameter cmdParameter = presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.PresetAssignmentManualSceneAdjustParam);
                    if ((checkForSpecificScene && cmdParameter.ParameterValue == sceneNumber) ||
                        (!checkForSpecificScene && cmdParameter.ParameterValue != (int)SceneControllerSingleChild.SceneControllerSpecialPresetNumber.NaturalLightOptimizer
                        && cmdParameter.ParameterValue >= sceneNumber))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        #region IAreaBasedAssignableObject Members
        private AreaBasedAssignableObject assignableObjectHelper;
        private AreaBasedAssignableObject AssignableObjectHelper
        {
            get
            {
                // The helper is created on first use and then reused for both events and both
                // notifications.
                if (assignableObjectHelper == null)
                {
                    assignableObjectHelper = new AreaBasedAssignableObject(this);
                }
                return assignableObjectHelper;
            }
        }


        /// <summary>
        /// Gets the associated area.
        /// </summary>
        /// <returns>the associated areas</returns>
        public ReadOnlyCollection<Area> GetAssociatedAreas()
        {
            // At most one area is returned: the nearest Area ancestor, or an empty collection when
            // there is none.
            List<Area> returnAssociatedAreasList = new List<Area>();
            Area area = (Area)GetAncestorObject(ObjectType.Area);

            if (area != null)
            {
                returnAssociatedAreasList = new List<Area>() { area };
            }

            return returnAssociatedAreasList.AsReadOnly();
        }

        /// <summary>
        /// event is triggered when Area is associated
        /// </summary>
        event AreaAssociated IAreaBasedAssignableObject.AreaAssociatedEvent
        {
            // Subscribing creates the helper on first use and forwards the handler to it.
            add { AssignableObjectHelper.AreaAssociatedEvent += value; }
            remove { AssignableObjectHelper.AreaAssociatedEvent -= value; }
        }

        /// <summary>
        /// event is triggered when Area is Unassociated
        /// </summary>
        event AreaUnassociated IAreaBasedAssignableObject.AreaUnAssociatedEvent
        {
            // The unassociation event is forwarded to the same helper.
            add { AssignableObjectHelper.AreaUnAssociatedEvent += value; }
            remove { AssignableObjectHelper.AreaUnAssociatedEvent -= value; }
        }

        /// <summary>
        /// The function triggers <see cref="AreaBasedAssignableObject"/> to invoke AreaAssociated event 
        /// </summary>
        /// <param name="area">the area which is to be Associated with the <see cref="AreaBasedAssignableObject"/></param>
        public void OnAreaAssociated(Area area)
        {
            // The helper raises the association event for the given area.
            AssignableObjectHelper.OnAreaAssociated(area);
        }

        /// <summary>
        /// The function triggers <see cref="AreaBasedAssignableObject"/> to invoke AreaUnAssociated event 
        /// </summary>
        /// <param name="area">the area which is to be Unassociated from the <see cref="AreaBasedAssignableObject"/></param>
        public void OnAreaUnAssociated(Area area)
        {
            // The helper raises the unassociation event for the given area.
            AssignableObjectHelper.OnAreaUnAssociated(area);
        }
        #endregion
        /// <summary>
        /// Gets or creates the <see cref="MyProjectItemsToDomainObjectMap"/>.
        /// </summary>
        /// <returns>The map of this shade group.</returns>
        public MyProjectItemsToDomainObjectMap GetMyProjectItemsToDomainObjectMap()
        {
            // Created on first request with this group's id and object type, then kept until
            // DeleteMyProjectItemsToDomainObjectMap runs.
            if(myProjectItemsToDomainObjectMap == null)
            {
                myProjectItemsToDomainObjectMap = new MyProjectItemsToDomainObjectMap(this.Id, (ushort)ObjectType);
            }
            return myProjectItemsToDomainObjectMap;
        }

        /// <summary>
        /// Removes the <see cref="MyProjectItemsToDomainObjectMap"/>.
        /// </summary>
        public void DeleteMyProjectItemsToDomainObjectMap()
        {
            // The map is deleted and the field cleared, so WriteProperties no longer writes it and
            // the next request creates a fresh one.
            if (myProjectItemsToDomainObjectMap != null)
            {
                myProjectItemsToDomainObjectMap.Delete();
                myProjectItemsToDomainObjectMap = null;
            }
        }


        /// <summary>
        /// The map of this shade group to its synchronized project items.
        /// </summary>
        private MyProjectItemsToDomainObjectMap myProjectItemsToDomainObjectMap;
        #region instance variables
       
        /// <summary>
        /// Associated HyperionShadowSettings for this object.
        /// </summary>
        private HyperionShadowSettings hyperionShadowSettingsAssignedTo;

        /// <summary>
        /// Associated HyperionBrightnessSettings for this object.
        /// </summary>
        private HyperionBrightnessSettings hyperionBrightnessSettingsAssignedTo;

        /// <summary>
        /// Associated HyperionHoldVisorOverrideSettings for this object.
        /// </summary>
        private HyperionHoldVisorOverrideSettings hyperionHoldVisorSettingsAssignedTo;

        /// <summary>
        /// Hyperion override status for Hyperion Hold Visor Override Settings Owner.
        /// </summary>
        private HyperionSensorOverrideStatus isHyperionHoldVisorOverrideEnabled;

        /// <summary>
        /// Associated HyperionIndirectBrightnessSettings for this object.
        /// </summary>
        private HyperionIndirectBrightnessSettings hyperionIndirectBrightnessSettingsAssignedTo;

        #endregion
    }
}
