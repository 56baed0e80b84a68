using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.DatabaseIntegrity;
using Belridor.Gulliver.DomainObjects.ELCD;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using ConnectionType = Belridor.Gulliver.InfoObjects.ModelInfo.ConnectionType;
using LinkConnection = Belridor.Gulliver.InfoObjects.ModelInfo.LinkConnection;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// A load whose behaviour depends on its parent: under an Area it owns fixture assignments and
    /// can be deleted on its own, while under a SmartLamp or LinearSmartLamp it reads its fixture,
    /// control type and graphics from the lamp.
    /// </summary>
    public partial class Emitter : AssignableObjectBase, ILampSettingsContainerOwner, IZonable, IAssociationObject<IZonable, Zone>,
        IAssociationObject<IZonable, ZonableControllerBase>, IEmergencyLoad, IDaylightable, IAssociationObject<IDaylightable, GainGroup>, IConnectable,
        IAssociationObject<Emitter, EmitterChannelConfig>
    {
        #region Private Fields

        /// <summary>
        /// A null lazy field means the association was never set or loaded, so the matching
        /// property getter returns null without touching the database.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, Zone> associatedZone;
        private ReferenceLazyLoad<uint, ObjectType, ZonableControllerBase> associatedZonableController;
        private ReferenceLazyLoad<uint, ObjectType, PowerOnState> lazyLoadedEmergencyPowerOnState;
        /// <summary>
        /// Created on first read of DaylightValueObject or replaced while loading; its
        /// PropertyChanged is forwarded through DaylightValueObject_PropertyChanged.
        /// </summary>
        private DaylightValueObject daylightValueObject;
        /// <summary>
        /// Null means no output number; WriteProperties saves that case as ushort.MaxValue (65535)
        /// rather than as a database null.
        /// </summary>
        private UInt16? outputNumberOnLink;
        private Byte absoluteMinimumLevel;
        private Boolean isNightLight;
        /// <summary>
        /// Built on first read of LampSettingsContainer with this emitter as its owner, so its
        /// changes come back through ILampSettingsContainerOwner.RaisePropertyChange.
        /// </summary>
        private LampSettingsContainer lampSettingsContainer;
        private ObjectActivationState objectActivationState;
        private EmitterRuntimeDomainObject runtimeEmitter;
        /// <summary>
        /// Created and filled from the database on first read of ChildFixtureAssignments, not in
        /// the constructors.
        /// </summary>
        private FixtureAssignmentList childFixtureAssignments;
        private UInt16 physicalHighEnd;
        private UInt16 physicalLowEnd;
        /// <summary>
        /// The load type of the parent lamp's fixture captured in ParentSmartLamp_PropertyChanging,
        /// then compared with the new fixture's load type once the change has happened.
        /// </summary>
        private LoadType previousAssignedLoadType;
        public const int NoHundredValue = -1;
        protected ReferenceLazyLoad<uint, ObjectType, EmitterChannelConfig> emitterChannelConfigAssignedTo;
        private EmergencyModeType emergencyModeType = EmergencyModeType.Normal;
        /// <summary>
        /// Field defaults of 100 and 1 hold until preferences, the parent fixture or a database row
        /// overwrite them; the smart-lamp constructor copies only the high end, so lowEnd stays 1
        /// there.
        /// </summary>
        private UInt16 highEnd = 100;
        private UInt16 lowEnd = 1;

        #endregion

        #region Constructors

        /// <summary>
        /// Used only by FetchInternal, which fills every field through InitializeFromDatabase right
        /// after construction.
        /// </summary>
        private Emitter()
        {
            ObjectType = ObjectType.Emitter;
        }
        /// <summary>
        /// Runs once per type and registers the business rules that SetPropertyInternal
        /// pre-validates against, keyed either by property name or by AssignToLinkCommand for
        /// link-assignment checks.
        /// </summary>
        static Emitter()
        {
            LoadNameUniqueAtSameLevel.Create(typeof(Emitter), "Name", I18NStringKey.NameIsNotUniqueAtSameLevel);
            MaxAssignedZoneCountOnLink.Create(typeof(Emitter), typeof(AssignToLinkCommand), I18NStringKey.MaxAssignedZoneCountError);
            MaximumLoadSupportedForQSDinPanel.Create(typeof(Emitter), typeof(AssignToLinkCommand), I18NStringKey.QSDinPanelMaximumLoadSupportError);
            LoadAssignedToCompatibleLinkRule.Create(typeof(AssignToLinkCommand), typeof(Emitter), I18NStringKey.LoadAssignedToCompatibleLinkRuleInfoMessageKey);
            RestrictLoadOnSwlcAndBallastLinkTogetherOnSameDevice.Create(typeof(AssignToLinkCommand), typeof(Emitter), I18NStringKey.RestrictLoadOnSwlcAndBallastLinkTogetherOnSameDeviceInfoMessageKey);
            MaxNumOfLoadsPerLinkRule.Create(typeof(AssignToLinkCommand), typeof(Emitter), I18NStringKey.LinkMaximumLoadSupportRuleInfoMessageKey);
            SingleRoomLinkRestrictionsRule.Create(typeof(AssignToLinkCommand), typeof(Emitter), I18NStringKey.SingleRoomLinkRestrictionsRuleInfoMessageKey);
            // Range rules cover both the user limits (HighEnd, LowEnd) and the physical limits
            // registered a few lines below.
            AbsoluteMinimumLevelWithInRange.Create(typeof(Emitter), "AbsoluteMinimumLevel", I18NStringKey.AbsoluteMinimumLevelWithInRange);
            HighEndsWithinRange.Create(typeof(Emitter), "HighEnd", I18NStringKey.HighEndsWithinRange);
            LowEndsWithinRange.Create(typeof(Emitter), "LowEnd", I18NStringKey.HighEndsWithinRange);
            EmitterWithZeroWattage.Create();
            HighEndsWithinRange.Create(typeof(Emitter), "PhysicalHighEnd", I18NStringKey.HighEndsWithinRange);
            LowEndsWithinRange.Create(typeof(Emitter), "PhysicalLowEnd", I18NStringKey.HighEndsWithinRange);
            OutputsAndInputsForFCShouldBeInSameArea.Create(typeof(Emitter), typeof(AssignToLinkCommand), I18NStringKey.OutputsAndInputsForFCShouldBeInSameArea);
            RestrictZonableAssignmentOnZonableController.Create(typeof(AssignToLinkCommand), typeof(Emitter), I18NStringKey.AssignmentNotValidRuleInfoMessageKey);
            ValidateDaylightingDesignType.Create(typeof(Emitter), "DaylightingDesignType", I18NStringKey.DaylightingDesignTypeNotSameAllAssociations);
        }
        /// <summary>
        /// Creates an emitter that lives under a lamp and takes its physical limits and high end
        /// from the lamp's assigned fixture.
        /// </summary>
        private Emitter(string name, SmartLampBase parent) : base(ObjectType.Emitter, name, parent)   
        {
            // Only a lamp with a channel config id joins a config: the first project config
            // comparing equal to the parent gets this emitter assigned, and nothing happens if
            // none matches.
            if (parent.SmartLampInfo.ChannelConfigID != null)
            {
                var emittercConfig = Project.Fetch().GetEmitterChannelConfigs().FirstOrDefault(config => config.Equals(parent));
                emittercConfig?.AssignEmitter(this);
            }
            physicalHighEnd = parent.AssignedFixture.PhysicalHighEnd;
            physicalLowEnd = parent.AssignedFixture.PhysicalLowEnd;
            highEnd = parent.AssignedFixture.HighEnd;
            // These three subscriptions keep the emitter in sync with its lamp; DeleteInternal
            // removes them, and InitializeFromDatabase adds them again for emitters loaded from
            // the database.
            parent.PropertyChanged += ParentSmartLamp_PropertyChanged;
            parent.PropertyChanging += ParentSmartLamp_PropertyChanging;
            parent.AssignedFixture.PropertyChanged += ParentSmartLampAssignedFixture_PropertyChanged;
        }

        /// <summary>
        /// Creates an area-owned emitter with one fixture assignment of its own, whose voltage is
        /// set by AddNewChildInternal.
        /// </summary>
        private Emitter(string name, Area parent) : base(ObjectType.Emitter, name, parent)
        {
            FixtureAssignment newFixtureAssignment = (FixtureAssignment)AddNewChildInternal(ObjectType.FixtureAssignment);
            // The load type is set before preferences are read, because
            // InitializeDefaultValuesFromPreference looks up its preferences through LoadType,
            // which comes from this first fixture.
            newFixtureAssignment.AssignedFixture.LoadType = LoadType.Incandescent;
            physicalHighEnd = newFixtureAssignment.AssignedFixture.PhysicalHighEnd;
            physicalLowEnd = newFixtureAssignment.AssignedFixture.PhysicalLowEnd;
            InitializeDefaultValuesFromPreference(true);
        }

        /// <summary>
        /// Each project preference that exists overrides one default; values are parsed from their
        /// string form, so a preference of "80" sets HighEnd to 80, and text that does not parse
        /// makes ushort.Parse or bool.Parse throw.
        /// </summary>
        private void InitializeDefaultValuesFromPreference(bool suppressEvent)
        {
            var preferences = LoadType.GetPreferences();
            var highEndPreferenceValue = GetProjectPreference(preferences.HighEndPreference);

            if (highEndPreferenceValue != null)
            {
                // Goes through the HighEnd property, so the value passes SetProperty and the range
                // rules like any user edit.
                HighEnd = ushort.Parse(highEndPreferenceValue.PreferenceValue.ToString());
            }

            var lowEndPreferenceValue = GetProjectPreference(preferences.LowEndPreference);

            if (lowEndPreferenceValue != null)
            {
                LowEnd = ushort.Parse(lowEndPreferenceValue.PreferenceValue.ToString());
            }

            var voltageCompensationPreferenceValue = GetProjectPreference(preferences.VoltageCompensationPreference);

            if (voltageCompensationPreferenceValue != null)
            {
                // First() needs at least one associated fixture; the area constructor has just
                // created one before calling this method.
                GetAssociatedFixtures().First().VoltageCompensationAlgorithm = bool.Parse(voltageCompensationPreferenceValue.PreferenceValue.ToString());
            }
            SuppressEvent = false;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Returns a model only for emergency emitters that need one, else null.
        /// </summary>
        public ModelInfo ELCDModelInfo
        {
            get
            {
                ModelInfo emergencyModelInfo = null;
                // True when at least one fixture assignment has a controller model for which
                // IsHerculesController holds; fixtures without a controller model are skipped.
                bool isControlledByAWN = GetFixtureAssignments().Any(fa =>
                {
                    ModelInfo fixtureControllerModelInfo = fa.AssignedFixture.FixtureControllerModelInfo;
                    return fixtureControllerModelInfo != null && fixtureControllerModelInfo.IsHerculesController();
                });

                // Null both when there is no controller and when the controller is not an
                // EmitterController, in which case only the fixture check above can make a model
                // needed.
                var projectDevice = EmitterController?.CommunicationsMasterDevice as DomainDeviceBase;

                if (IsEmergency && (isControlledByAWN || (projectDevice != null && projectDevice.IsELCDRequired())))
                {
                    // The zone parameters use this emitter's load type and the voltage of its
                    // first fixture assignment, with a single fixture entry carrying the
                    // controller flag.
                    var zoneParameters = new ZoneParameters
                    {
                        LoadType = LoadType,
                        Voltage = GetFixtureAssignments()[0].AssignedFixture.Voltage,
                        FixtureParameters = new List<FixtureParameters>
                        {
                            new FixtureParameters{
                                IsControlledByAWN = isControlledByAWN
                                }
                        }
                    };
                    // projectDevice can still be null here when only the fixture check held, and
                    // then the emergency-controller flag falls back to false.
                    emergencyModelInfo = ELCDCalculator.GetELCDDeviceModelInfo(zoneParameters, projectDevice?.IsEmergencyController ?? false);
                }
                return emergencyModelInfo;
            }
        }

        public Boolean IsEmergency
        {
            // Only the Emergency value counts; every other EmergencyModeType reads as not
            // emergency.
            get { return emergencyModeType == EmergencyModeType.Emergency; }
        }

        /// <summary>
        /// Gets the LoadType of this object.
        /// </summary>
        public LoadType LoadType
        {
            // The load type is that of the first associated fixture, which for a lamp-owned
            // emitter is the lamp's assigned fixture.
            get
            {
                return GetAssociatedFixtures().FirstOrDefault().LoadType;
            }
        }

        /// <summary>
        /// The limit setters all route through SetProperty into SetPropertyInternal, where
        /// validation runs and events fire only when the stored value changes.
        /// </summary>
        public UInt16 HighEnd
        {
            get { return highEnd; }
            set
            {
                SetProperty("HighEnd", value);
            }
        }

        public UInt16 LowEnd
        {
            get { return lowEnd; }
            set
            {
                SetProperty("LowEnd", value);
            }
        }

        /// <summary>
        /// Physical limits are kept separately from the user limits HighEnd and LowEnd;
        /// IsCustomized compares both pairs against the fixture.
        /// </summary>
        public UInt16 PhysicalHighEnd
        {
            get { return physicalHighEnd; }
            set
            {
                SetProperty("PhysicalHighEnd", value);
            }
        }

        public UInt16 PhysicalLowEnd
        {
            get { return physicalLowEnd; }
            set
            {
                SetProperty("PhysicalLowEnd", value);
            }
        }

        public Zone AssociatedZone
        {
            get
            {
                if (associatedZone != null)
                {
                    return associatedZone.Value;
                }
                else
                {
                    return null;
                }
            }
            // Reuses the existing lazy holder when there is one, so a loaded id-based reference is
            // replaced in place instead of discarded.
            private set
            {
                if (associatedZone != null)
                {
                    associatedZone.Value = value;
                }
                else
                {
                    associatedZone = new ReferenceLazyLoad<uint, ObjectType, Zone>(value);
                }
            }
        }

        public EmitterController EmitterController
        {
            get
            {
                // Null when the assigned controller is some other ZonableControllerBase type.
                return ZonableControllerAssignedTo as EmitterController;
            }
        }

        public ZonableControllerBase ZonableControllerAssignedTo
        {
            get
            {
                if (associatedZonableController != null)
                {
                    return associatedZonableController.Value;
                }
                else
                {
                    return null;
                }
            }
            private set
            {
                if (associatedZonableController != null)
                {
                    associatedZonableController.Value = value;
                }
                else
                {
                    associatedZonableController = new ReferenceLazyLoad<uint, ObjectType, ZonableControllerBase>(value);
                }
            }
        }

        public EmergencyModeType EmergencyModeType
        {
            get { return emergencyModeType; }
            set
            {
                SetProperty("EmergencyModeType", value);
            }
        }

        public WiringControlType WiringControlType
        {
            get
            {
                // Derived from the first fixture's load type; First() throws if there are no
                // associated fixtures.
                return LoadTypeReference.Instance.GetWiringControlTypeForGivenLoadType(GetAssociatedFixtures().First().LoadType);
            }
        }

        /// <summary>
        /// Created on demand so that Gain, GainGroupAssignedTo and DaylightingDesignType never meet
        /// a null object; subscribing at creation forwards its changes as this emitter's changes.
        /// </summary>
        internal DaylightValueObject DaylightValueObject
        {
            get
            {
                if (daylightValueObject == null)
                {
                    daylightValueObject = new DaylightValueObject();
                    daylightValueObject.PropertyChanged += DaylightValueObject_PropertyChanged;
                }
                return daylightValueObject;
            }
        }

        public GainGroup GainGroupAssignedTo
        {
            get { return DaylightValueObject.GainGroupAssignedTo; }
        }

        public Area ParentArea
        {
            // The nearest ancestor of type Area, cast to Area.
            get { return (Area)GetAncestorObject(ObjectType.Area); }
        }

        public UInt32? Gain
        {
            get { return DaylightValueObject.Gain; }
        }

        public UInt16? OuputNumberOnLink
        {
            get { return outputNumberOnLink; }
            // Raises and marks dirty only when the number actually changes, including changes to
            // or from null.
            internal set
            {
                if (outputNumberOnLink != value)
                {
                    outputNumberOnLink = value;
                    RaisePropertyChangeAndMarkDirty("OuputNumberOnLink");
                }
            }
        }

        public EmitterChannelConfig EmitterChannelConfigAssignedTo
        {
            get { return LazyLoadedEmitterChannelConfigAssignedTo; }
        }
        /// <summary>
        /// Every assignment notifies PhysicalHighEnd and PhysicalLowEnd listeners, whether or not
        /// the reference itself changed; the plain change notification for this property is raised
        /// by SetAssociatedEmitterChannelConfig instead.
        /// </summary>
        protected EmitterChannelConfig LazyLoadedEmitterChannelConfigAssignedTo
        {
            get
            {
                return emitterChannelConfigAssignedTo?.Value;
            }
            set
            {
                if (emitterChannelConfigAssignedTo != null)
                {
                    emitterChannelConfigAssignedTo.Value = value;
                }
                else
                {
                    emitterChannelConfigAssignedTo = new ReferenceLazyLoad<uint, ObjectType, EmitterChannelConfig>(value);
                }
                OnPropertyChanged("PhysicalHighEnd");
                OnPropertyChanged("PhysicalLowEnd");
            }
        }

        public Byte AbsoluteMinimumLevel
        {
            get { return absoluteMinimumLevel; }
            // Internal setter; SetProperty applies the AbsoluteMinimumLevelWithInRange rule
            // registered for this property name.
            internal set
            {
                SetProperty("AbsoluteMinimumLevel", value);
            }
        }

        public Boolean IsNightLight
        {
            get { return isNightLight; }
            internal set
            {
                SetProperty("IsNightLight", value);
            }
        }

        public LampSettingsContainer LampSettingsContainer
        {
            get
            {
                if (lampSettingsContainer == null)
                {
                    // Owner is this emitter, which also answers LampSettingsContainerParent with
                    // null.
                    lampSettingsContainer = new LampSettingsContainer(this);
                }
                return lampSettingsContainer;
            }
        }

        ILampSettingsContainerOwner ILampSettingsContainerOwner.LampSettingsContainerParent
        {
            // The emitter is the top of the lamp settings owner chain, so it reports no parent
            // container.
            get { return null; }
        }

        /// <summary>
        /// Gets/Sets the Activation state of this object.
        /// </summary>
        public ObjectActivationState ObjectActivationState
        {
            get { return objectActivationState; }
            set { SetProperty("ObjectActivationState", value); }
        }

        /// <summary>
        /// To denote either emitter is customized or not.
        /// </summary>
        public Boolean IsCustomized
        {
            // Only user-defined fixtures can be customized; for example a user fixture with
            // HighEnd 100 and an emitter with HighEnd 90 reads as customized, while a non-user
            // fixture always reads false.
            get
            {
                Boolean isCustomized = false;
                Fixture fixture = GetAssociatedFixtures().FirstOrDefault();
                if (fixture != null && fixture.IsUserDefined)
                {
                    isCustomized = (PhysicalHighEnd != fixture.PhysicalHighEnd) || (PhysicalLowEnd != fixture.PhysicalLowEnd)
                                     || (HighEnd != fixture.HighEnd) || (LowEnd != fixture.LowEnd);
                }

                return isCustomized;
            }
        }

        internal CompositeEmitter AssociatedCompositeEmitter
        {
            get
            {
                // A composite emitter exists only for emitters under a LinearSmartLamp; every
                // other parent yields null.
                if (BelridorParent.ObjectType != ObjectType.LinearSmartLamp)
                {
                    return null;
                }
                return ((LinearSmartLamp)BelridorParent).CompositeEmitter;
            }
        }

        /// <summary>
        /// Gets ControlType of Emitter
        /// </summary>
        public override ControlType ControlType
        {
            get
            {
                // Without a lamp parent the control type follows the first fixture's load type;
                // with one it is taken from the lamp.
                if (ParentSmartLamp == null)
                {
                    return LoadTypeReference.Instance.GetControlTypeForGivenLoadType(GetAssociatedFixtures().First().LoadType);
                }
                else
                {
                    return ParentSmartLamp.ControlType;
                }
            }
        }

        public override IRuntimeDomainObject RuntimeDomainObject
        {
            get
            {
                // Built once and reused, so every caller shares the same runtime wrapper.
                if (runtimeEmitter == null)
                {
                    runtimeEmitter = new EmitterRuntimeDomainObject(this);
                }
                return runtimeEmitter;
            }
        }

        private FixtureAssignmentList ChildFixtureAssignments
        {
            get
            {
                if (childFixtureAssignments == null)
                {
                    // OnFixtureAssignmentListClear is handed to the list so this emitter can react
                    // when assignments are removed.
                    childFixtureAssignments = new FixtureAssignmentList(this, "ChildFixtureAssignments", OnFixtureAssignmentListClear);
                    childFixtureAssignments.Fetch();
                }
                return childFixtureAssignments;
            }
        }

        public BelridorObservableReadOnlyCollection<FixtureAssignment> ObservableFixtureAssignments
        {
            get
            {
                return ChildFixtureAssignments.GetObservableContents();
            }
        }

        /// <summary>
        /// Non-null only when the controller sits in an EnclosureDevice whose enclosure is of type
        /// BallastAndEmitterInterface; the link is that device's link to its communications master.
        /// </summary>
        public Link AssociatedBallastLink
        {
            get
            {
                Link associatedBallastLink = null;
                if (ZonableControllerAssignedTo != null)
                {
                    var enclosureDevice = ZonableControllerAssignedTo.BelridorParent as EnclosureDevice;
                    if (enclosureDevice != null && (enclosureDevice.BelridorParent as Enclosure).ModelInfo.EnclosureInfo.EnclosureType ==
                        EnclosureType.Ballast)
                    {
                        associatedBallastLink = enclosureDevice.LinkToCommunicationsMasterDevice;
                    }
                }
                return associatedBallastLink;
            }
        }

        public PowerOnState EmergencyPowerOnState
        {
            // Null only when no holder was ever created; loading always creates one, even when its
            // stored id is null.
            get
            {
                if (lazyLoadedEmergencyPowerOnState == null) { return null; }
                return lazyLoadedEmergencyPowerOnState.Value;
            }
            // Raises and marks dirty on first creation of the holder, and afterwards only when the
            // referenced state changes.
            private set
            {
                if (lazyLoadedEmergencyPowerOnState == null)
                {
                    lazyLoadedEmergencyPowerOnState = new ReferenceLazyLoad<uint, ObjectType, PowerOnState>(value);
                    RaisePropertyChangeAndMarkDirty("EmergencyPowerOnState");
                }
                else
                {
                    if (lazyLoadedEmergencyPowerOnState.Value != value)
                    {
                        lazyLoadedEmergencyPowerOnState.Value = value;
                        RaisePropertyChangeAndMarkDirty("EmergencyPowerOnState");
                    }
                }
            }
        }
        public GraphicalLinkColorAssociation AssociatedGraphicalLinkColorAssociation
        {
            get
            {
                GraphicalLinkColorAssociation graphicalLinkColorAssociation = null;
                // The ballast link is preferred, otherwise the first link this emitter is assigned
                // to.
                var assignedLink = AssociatedBallastLink ?? GetLinksAssignedTo().FirstOrDefault();
                var enclosureDevice = assignedLink?.GetOwnerLinkNode().BelridorParent as EnclosureDevice;
                // An association is returned only for non-processor enclosure devices that own the
                // link node, and only when the link says one is required.
                if (enclosureDevice != null
                    && enclosureDevice.IsProcessor == false
                    && assignedLink.IsGraphicalLinkColorAssociationRequired(false))
                {
                    graphicalLinkColorAssociation = assignedLink.AssociatedGraphicalLinkColorAssociation;
                }

                return graphicalLinkColorAssociation;
            }
        }
        /// <summary>
        /// True only when every fixture assignment has an integrated controller; with no
        /// assignments it returns false, not the vacuous true that All would give.
        /// </summary>
        public Boolean HasIntegratedController
        {
            get 
            {
                if (ObservableFixtureAssignments.Count > 0)
                {
                    return ObservableFixtureAssignments.All(fa => fa.AssignedFixture.HasIntegratedController);
                }
                return false;
            }
        }

        public override String DisplayName
        {
            get
            {
                // With a zone the name reads as zone then emitter, for example "Kitchen (Emitter
                // 3)"; without one it is just the emitter name.
                if (AssociatedZone != null)
                {
                    return String.Format("{0} ({1})", AssociatedZone.Name, Name);
                }
                return Name;
            }
        }

        public DaylightingDesignType DaylightingDesignType
        {
            // The design type is kept on the daylight object; the setter runs the
            // ValidateDaylightingDesignType rule registered in the static constructor.
            get { return DaylightValueObject.DaylightingDesignType; }
            set { SetProperty("DaylightingDesignType", value); }
        }

        public SmartLamp ParentSmartLamp
        {
            get
            {
                return BelridorParent as SmartLamp;
            }
        }

        #endregion

        #region Internal Methods

        internal void UpdateGraphicalData()
        {
            // Forces a refresh of every graphical fixture assignment drawn for any of this
            // emitter's fixture assignments.
            GetFixtureAssignments().SelectMany(fa => fa.GetAssignedGraphicalObjects().OfType<GraphicalFixtureAssignment>()).ForEach(gfa => gfa.UpdateGraphicalData(true));
        }

        /// <summary>
        /// Once no fixture assignment is left, the emitter is taken off its ballast link and out of
        /// its zone and gain group.
        /// </summary>
        internal void OnLastFixtureAssignmentDeleted()
        {
            UnassignFromLinkInternal();
            AssociatedZone?.UnassignZonable(this);
            GainGroupAssignedTo?.UnassignDaylightable(this);
        }

        void ILampSettingsContainerOwner.RaisePropertyChange(string propertyName)
        {
            // Lamp settings changes surface as this emitter's own property changes and mark it
            // dirty for saving.
            RaisePropertyChangeAndMarkDirty(propertyName);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Forwards every daylight change as this emitter's change; a new gain group redraws the
        /// graphics, and a new design type is pushed to the parent area.
        /// </summary>
        private void DaylightValueObject_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChangeAndMarkDirty(e.PropertyName);
            if (e.PropertyName == "GainGroupAssignedTo")
            {
                GetAssignedGraphicalObjects().ForEach(gO => gO.UpdateGraphicalData(true));
            }
            else if (e.PropertyName == "DaylightingDesignType")
            {
                ParentArea.UpdateDaylightingDesignType(this);
            }
        }

        #endregion

        #region Static methods

        internal static Emitter Create(String name, SmartLampBase parent)
        {
            return new Emitter(name, parent);
        }

        internal static Emitter Create(String name, Area parent)
        {
            return new Emitter(name, parent);
        }

        /// <summary>
        /// Reads the id from the reader's current row and returns the cached emitter if there is
        /// one, else builds it from that same row.
        /// </summary>
        internal static Emitter CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(GetEmitterIdFromReader(reader), reader);
        }

        public static Emitter Fetch(UInt32 id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Returns null for ids queued for deletion; a cache hit skips the database, and a miss
        /// builds a new emitter from the given reader or, when the reader is null, by its own
        /// query.
        /// </summary>
        private static Emitter FetchInternal(UInt32 id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.Emitter, id)) { return null; }

            Emitter emitter = Cache.GetCache().Get(ObjectType.Emitter, id) as Emitter;
            if (emitter == null)
            {
                emitter = new Emitter();
                if (reader == null)
                {
                    emitter.DBFetch(id);
                }
                else
                {
                    emitter.InitializeFromDatabase(reader);
                }
            }
            return ValidateAndReturn<Emitter>(emitter);
        }

        /// <summary>
        /// Runs the sel_Emitter procedure for one id; when no row comes back,
        /// InitializeFromDatabase is not called, so nothing is added to the cache.
        /// </summary>
        private void DBFetch(UInt32 id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_Emitter"))
            {
                provider.Add("@EmitterID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Builds or reuses an emitter for every row of every result set the reader returns, moving
        /// on with NextResult once each set runs out.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if(reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ArgumentNull, "reader");
            }
            do
            {
                while(reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while(reader.NextResult());
        }

        /// <summary>
        /// Fills fields directly instead of through the property setters, so no business rules run
        /// and nothing is marked dirty; events stay suppressed until the original flag is restored
        /// at the end.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Boolean oldSuppressEvent = SuppressEvent;
            SuppressEvent = true;
            id = GetEmitterIdFromReader(reader);
            name = reader.GetNotNullString("Name");
            SetParent((ObjectType)reader.GetInt16("ParentType"), reader.GetUInt32("ParentID"));
            sortOrder = reader.GetInt32("SortOrder").Value;
            SetWhereUsed(reader.GetNotNullUInt32("WhereUsedId"));
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            // Association ids are read first and turned into lazy references further down, so
            // related objects are fetched only when first used.
            UInt32? zoneId = reader.GetUInt32("AssociatedZoneID");
            UInt32? controllerID = reader.GetUInt32("ControllerID");
            UInt32? gainGroupId = reader.GetUInt32("GainGroupID");
            outputNumberOnLink = reader.GetUInt16("OutputNumberOnLink");
            absoluteMinimumLevel = reader.GetByte("AbsoluteMinimumLevel");
            isNightLight = reader.GetBool("IsNightLight");
            LampSettingsContainer.InitializeFromDatabase(reader);
            objectActivationState = (ObjectActivationState)reader.GetByte("ObjectActivationState");
            highEnd = reader.GetNotNullUInt16("HighEnd");
            lowEnd = reader.GetNotNullUInt16("LowEnd");
            physicalHighEnd = reader.GetNotNullUInt16("PhysicalHighEnd");
            physicalLowEnd = reader.GetNotNullUInt16("PhysicalLowEnd");
            emergencyModeType = (EmergencyModeType)reader.GetByte("EmergencyModeType");
            // The holder is always created, even when the stored id is null, so
            // EmergencyPowerOnState only returns null after resolving it.
            lazyLoadedEmergencyPowerOnState = new ReferenceLazyLoad<uint, ObjectType, PowerOnState>(reader.GetUInt32("EmergencyPowerOnStateID"), PowerOnState.Fetch);

            if (zoneId != null)
            {
                associatedZone = new ReferenceLazyLoad<uint, ObjectType, Zone>(zoneId.Value, Zone.Fetch);
            }
            var emitterChannelConfigId = reader.GetUInt32("EmitterChannelConfigID");
            if (emitterChannelConfigId != null)
            {
                emitterChannelConfigAssignedTo = new ReferenceLazyLoad<uint, ObjectType, EmitterChannelConfig>(emitterChannelConfigId.Value, EmitterChannelConfig.Fetch);
            }
            if (controllerID != null)
            {
                // The field is typed as ZonableControllerBase, but ids loaded here always resolve
                // through EmitterController.Fetch.
                associatedZonableController = new ReferenceLazyLoad<uint, ObjectType, ZonableControllerBase>(controllerID.Value, EmitterController.Fetch);
            }
            if (daylightValueObject != null)
            {
                daylightValueObject.PropertyChanged -= DaylightValueObject_PropertyChanged;
            }
            if (gainGroupId != null)
            {
                daylightValueObject = new DaylightValueObject(gainGroupId.Value);
            }
            if (daylightValueObject == null)
            {
                daylightValueObject = new DaylightValueObject();
            }
            daylightValueObject.DaylightingDesignType = (DaylightingDesignType)reader.GetNotNullInt32("DaylightingDesignType");
            daylightValueObject.PropertyChanged += DaylightValueObject_PropertyChanged;
            // Reading ParentSmartLamp resolves the lazy parent set above; loaded emitters hook the
            // lamp events here just as the lamp constructor does for new ones.
            if (ParentSmartLamp != null)
            {
                ParentSmartLamp.PropertyChanged += ParentSmartLamp_PropertyChanged;
                ParentSmartLamp.PropertyChanging += ParentSmartLamp_PropertyChanging;
                ParentSmartLamp.AssignedFixture.PropertyChanged += ParentSmartLampAssignedFixture_PropertyChanged;
            }
            // Marks the object as already stored, so later saves treat it as an existing row.
            MarkOld();
            xid = reader.GetString("Xid");
            // Rows without an Xid get one generated here.
            if (xid == null)
            {
                generateXID(true);
            }
            SuppressEvent = oldSuppressEvent;
            // The cache entry is added last, after all fields are filled, so a concurrent cache
            // lookup does not return a half-loaded emitter from this path.
            Cache.GetCache().Add(this);
        }

        private static UInt32 GetEmitterIdFromReader(IBelridorDataReader reader)
        {
            // Value throws if the EmitterID column is null; every row is expected to carry an id.
            return reader.GetUInt32("EmitterID").Value;
        }

        internal void OnAncestorAreaUpdated()
        {
            // Uses the first fixture assignment, and indexing throws if there are none.
            var assignedGraphicalObject = GetFixtureAssignments()[0].GetAssignedGraphicalObject();

            assignedGraphicalObject?.UpdateAllCrossSheetReferences();
        }

        private Zone GetAssociatedZone()
        {
            return AssociatedZone;
        }

        /// <summary>
        /// Lamp-owned emitters cannot be deleted on their own, so deleting the zonable deletes the
        /// parent lamp instead.
        /// </summary>
        public void DeleteZonable()
        {
            if (!CanBeDeletedExternally())
            {
                BelridorParent.Delete();
            }
            else
            {
                Delete();
            }
        }

        public String ZonableName
        {
            get
            {
                // Lamp-owned emitters show under their lamp's name.
                return (this.ParentSmartLamp == null) ? this.Name : ParentSmartLamp.Name;
            }
        }

        public IEnumerable<ConnectionType> ConnectionTypes
        {
            get
            {
                List<ConnectionType> connectionTypes = new List<ConnectionType>();
                // Only dimmable emitters offer a connection type, DaliCCT; all others return an
                // empty list.
                if (ControlType == ControlType.DIM)
                {
                    connectionTypes.Add(LinkConnection.DaliCCT);
                }

                return connectionTypes;
            }
        }

        public IConnectableOwner ConnectableOwner
        {
            get
            {
                IConnectableOwner connectableOwner = null;
                // Only a SmartLamp parent acts as connectable owner; any other parent,
                // LinearSmartLamp included, yields null.
                if (BelridorParent.ObjectType == ObjectType.SmartLamp)
                {
                    connectableOwner = (IConnectableOwner)BelridorParent;
                }
                return connectableOwner;
            }
        }

        public bool CanConnectOnCanvas
        {
            get
            {
                return (BelridorParent.ObjectType == ObjectType.SmartLamp);
            }
        }

        /// <summary>
        /// The "set" callback for the zone association: it marks the emitter dirty and redraws its
        /// graphics when a zone is assigned.
        /// </summary>
        private void SetAssociatedZone(Zone newZone)
        {
            if (AssociatedZone != newZone)
            {
                AssociatedZone = newZone;
                RaisePropertyChangeAndMarkDirty("AssociatedZone");
                if (AssociatedZone != null)
                {
                    GetAssignedGraphicalObjects().ForEach(gdo => gdo.UpdateGraphicalData(true));
                }
            }
        }

        /// <summary>
        /// The "load" callback only restores the reference, with no dirty flag or redraw.
        /// </summary>
        private void LoadAssociatedZone(Zone newZone)
        {
            AssociatedZone = newZone;
        }

        /// <summary>
        /// The unassign delegate is chosen when the callbacks are registered and is bound to the
        /// zone assigned at that moment, or to the null delegate if there is none.
        /// </summary>
        void IAssociationObject<IZonable, Zone>.SetAssociationCallback(AssociationCallbackMethods<IZonable, Zone> callbackMethods)
        {
            callbackMethods.SetCallbackMethods(GetAssociatedZone,
                                               SetAssociatedZone,
                                                                                              AssociatedZone != null ? AssociatedZone.UnassignZonable : callbackMethods.NullUnassignDelegate,
                                                                                              LoadAssociatedZone);
        }

        private ZonableControllerBase GetAssociatedZonableController()
        {
            return ZonableControllerAssignedTo;
        }

        /// <summary>
        /// Changing the controller also notifies EmitterController listeners, since that property
        /// is derived from this one, and updates each fixture assignment's graphical object.
        /// </summary>
        private void SetAssociatedZonableController(ZonableControllerBase newZonableControllerBase)
        {
            if (ZonableControllerAssignedTo != newZonableControllerBase)
            {
                ZonableControllerAssignedTo = newZonableControllerBase;
                RaisePropertyChangeAndMarkDirty("ZonableControllerAssignedTo");
                OnPropertyChanged("EmitterController");
                UpdateAssociatedGraphicalObject();
            }
        }

        /// <summary>
        /// On load, emitters with an integrated controller register delete delegates on their
        /// emitter fixture assignments for the device that came with the controller.
        /// </summary>
        private void LoadAssociatedZonableController(ZonableControllerBase newZonableControllerBase)
        {
            ZonableControllerAssignedTo = newZonableControllerBase;
            if (HasIntegratedController && ZonableControllerAssignedTo != null)
            {
                GetFixtureAssignments().OfType<EmitterFixtureAssignment>().ForEach(fa => fa.RegisterDeleteDelegateForAutoAssociatedDevice());
            }
        }

        private void UpdateAssociatedGraphicalObject()
        {
            foreach (FixtureAssignment fixtureAssignment in ObservableFixtureAssignments)
            {
                fixtureAssignment.UpdateAssociatedGraphicalObject();
            }
        }

        void IAssociationObject<IZonable, ZonableControllerBase>.SetAssociationCallback(AssociationCallbackMethods<IZonable, ZonableControllerBase> callbackMethods)
        {
            callbackMethods.SetCallbackMethods(GetAssociatedZonableController,
                                               SetAssociatedZonableController,
                                                                                              ZonableControllerAssignedTo != null ? ZonableControllerAssignedTo.UnassignZonable : callbackMethods.NullUnassignDelegate,
                                                                                              LoadAssociatedZonableController);
        }

        public ReadOnlyCollection<FixtureAssignment> GetFixtureAssignments()
        {
            return ChildFixtureAssignments.GetContents();
        }

        /// <summary>
        /// An area-owned emitter deletes itself when its list reports an affected assignment, but
        /// not while the list is deleting everything, as DeleteDescendants does during this
        /// emitter's own deletion.
        /// </summary>
        private void OnFixtureAssignmentListClear(FixtureAssignment objectAffected)
        {
            if (CanBeDeletedExternally() && !((FixtureAssignmentList)objectAffected.ParentList).IsDeletingAll)
            {
                Delete();
            }
        }

        public override bool CanBeDeletedExternally()
        {
            // Only area-owned emitters may be deleted directly; lamp-owned ones go through their
            // lamp.
            return BelridorParent is Area;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Lamp events are unhooked first, then the gain group and emergency power-on state are
        /// released before the base delete, and the remaining associations are cleared through
        /// their set paths so they mark dirty and notify.
        /// </summary>
        protected override void DeleteInternal()
        {
            if (ParentSmartLamp != null)
            {
                ParentSmartLamp.PropertyChanged -= ParentSmartLamp_PropertyChanged;
                ParentSmartLamp.PropertyChanging -= ParentSmartLamp_PropertyChanging;
                // The fixture may already be gone, so its handler is removed only when one is
                // present.
                if (ParentSmartLamp.AssignedFixture != null)
                {
                    ParentSmartLamp.AssignedFixture.PropertyChanged -= ParentSmartLampAssignedFixture_PropertyChanged;
                }
            }
            GainGroupAssignedTo?.UnassignInternal(this);
            EmergencyPowerOnState?.Delete();
            base.DeleteInternal();
            if (AssociatedZone != null)
            {
                SetAssociatedZone(null);
            }

            if (ZonableControllerAssignedTo != null)
            {
                SetAssociatedZonableController(null);
            }

            if (EmitterChannelConfigAssignedTo != null)
            {
                SetAssociatedEmitterChannelConfig(null);
            }
        }

        protected override void DeleteDescendants()
        {
            // Removes every fixture assignment through DeleteAll, which
            // OnFixtureAssignmentListClear checks so it does not call Delete again.
            ChildFixtureAssignments.DeleteAll();
        }

        /// <summary>
        /// Copies settings onto a target emitter in an order that matters, so keep the steps as
        /// they are when changing this method.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            Emitter emitter = (Emitter)target;

            emitter.AbsoluteMinimumLevel = AbsoluteMinimumLevel;
            ChildFixtureAssignments.CopyChildrenProperties(emitter.ChildFixtureAssignments);
            // The ordered setters keep the target's low end from passing above its high end while
            // both values change.
            emitter.SetHighEndAndLowEndValues(HighEnd, LowEnd);
            emitter.SetPhysicalHighEndAndPhysicalLowEndValues(PhysicalHighEnd, PhysicalLowEnd);
            // Setting Emergency on the target creates its emergency power-on state in
            // SetPropertyInternal, so the copy below finds a state to fill when the source is
            // emergency.
            emitter.EmergencyModeType = EmergencyModeType;
            if (emitter.EmergencyPowerOnState != null && EmergencyPowerOnState != null)
            {
                EmergencyPowerOnState.CopySingleChildProperty(emitter.EmergencyPowerOnState);
            }
        }

        internal override void WriteProperties(IWriter visitor)
        {
            // Deleted emitters write only their id.
            visitor.Write("Id", Id);
            if (!IsDeleted)
            {
                visitor.Write("IntegrationId", IntegrationId);
                visitor.Write("Name", Name);
                visitor.Write("ParentId", BelridorParent.Id);
                visitor.Write("ParentType", (UInt16)BelridorParent.ObjectType);
                visitor.Write("SortOrder", SortOrder);
                visitor.Write("WhereUsedId", GetWhereUsedId());
                visitor.Write("TemplateID", TemplateID);
                visitor.Write("TemplateUsedID", TemplateUsedID);
                visitor.Write("TemplateReferenceID", TemplateReferenceID);
                visitor.Write("TemplateInstanceNumber", TemplateInstanceNumber);
                visitor.Write("AssociatedZoneId", AssociatedZone?.Id);
                visitor.Write("GainGroupId", GainGroupAssignedTo?.Id);
                visitor.Write("ControllerID", ZonableControllerAssignedTo?.Id);
                // The controller type is written next to its id, and both are null when there is
                // no controller.
                visitor.Write("ControllerType", ZonableControllerAssignedTo == null ? (UInt16?)null : (UInt16)ZonableControllerAssignedTo.ObjectType);
                // A null output number is saved as ushort.MaxValue (65535).
                visitor.Write("OutputNumberOnLink", outputNumberOnLink.HasValue ? outputNumberOnLink : (UInt16?)ushort.MaxValue);
                visitor.Write("AbsoluteMinimumLevel", AbsoluteMinimumLevel);
                // A processor-side copy of the minimum level is saved alongside the raw byte,
                // converted by Compiler.Utilities.CalculateProcessorLevel.
                visitor.Write("AbsoluteMinimumLevel_PROCESSOR", Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.Utilities.CalculateProcessorLevel(AbsoluteMinimumLevel));
                visitor.Write("IsNightLight", IsNightLight);
                LampSettingsContainer.WriteProperties(visitor);
                visitor.Write("ObjectActivationState", (byte)this.ObjectActivationState);
                visitor.Write("HighEnd", HighEnd);
                visitor.Write("LowEnd", LowEnd);
                visitor.Write("PhysicalHighEnd", PhysicalHighEnd);
                visitor.Write("PhysicalLowEnd", PhysicalLowEnd);
                visitor.Write("EmergencyModeType", (Byte)EmergencyModeType);
                if (EmergencyPowerOnState == null)
                {
                    visitor.Write("EmergencyPowerOnStateID", (Int32?)null);
                }
                else
                {
                    visitor.Write("EmergencyPowerOnStateID", EmergencyPowerOnState.Id);
                }
                // The channel config type is written with its id, and both are null when no config
                // is assigned.
                if (EmitterChannelConfigAssignedTo == null)
                {
                    visitor.Write("EmitterChannelConfigID", (Int32?)null);
                    visitor.Write("EmitterChannelConfigType", (UInt16?)null);
                }
                else
                {
                    visitor.Write("EmitterChannelConfigID", EmitterChannelConfigAssignedTo.Id);
                    visitor.Write("EmitterChannelConfigType", (UInt16)EmitterChannelConfigAssignedTo.ChannelConfigType);
                }
                visitor.Write("DaylightingDesignType", (UInt16)DaylightingDesignType);
                visitor.Write("Xid", Xid);
            }
        }

        /// <summary>
        /// The parent becomes a lazy reference with the fetch method of its type; any parent type
        /// other than SmartLamp, LinearSmartLamp or Area throws.
        /// </summary>
        protected override void SetParent(ObjectType parentObjectType, UInt32? parentID)
        {
            switch (parentObjectType)
            {
                case ObjectType.SmartLamp:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, SmartLamp.Fetch));
                    break;
                case ObjectType.LinearSmartLamp:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, LinearSmartLamp.Fetch));
                    break;
                case ObjectType.Area:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Area.Fetch));
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.EmitterUnknownChildType);
            }
        }

        public override IEnumerable<Link> GetLinksAssignedTo()
        {
            IEnumerable<Link> linksAssignedTo;
            // An area-owned emitter with a controller reports the controller's links; in every
            // other case the parent's links are used, including an Area parent with no controller.
            if (ZonableControllerAssignedTo != null && BelridorParent is Area)
            {
                linksAssignedTo = ZonableControllerAssignedTo.GetLinksAssignedTo();
            }
            else
            {
                linksAssignedTo = ((ProjectDomainObjectBase)BelridorParent).GetLinksAssignedTo();
            }

            return linksAssignedTo;
        }

        /// <summary>
        /// Rule pre-validation runs before any field changes; the old value is returned, and names
        /// not handled here fall through to the base class.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            object oldValue;
            switch (propertyName)
            {
                case "AbsoluteMinimumLevel":
                    oldValue = AbsoluteMinimumLevel;
                    // A direct unboxing cast, so the value must be a boxed byte; a boxed int
                    // throws InvalidCastException.
                    byte newabsoluteMinimumLevelValue = (byte)propertyValue;
                    if (absoluteMinimumLevel != newabsoluteMinimumLevelValue)
                    {
                        absoluteMinimumLevel = newabsoluteMinimumLevelValue;
                        RaisePropertyChangeAndMarkDirty("AbsoluteMinimumLevel");
                    }
                    break;
                case "IsNightLight":
                    oldValue = IsNightLight;
                    bool newIsNightLightValue = (bool)propertyValue;
                    if (isNightLight != newIsNightLightValue)
                    {
                        isNightLight = newIsNightLightValue;
                        RaisePropertyChangeAndMarkDirty("IsNightLight");
                    }
                    break;

                case "EmergencyModeType":
                    oldValue = emergencyModeType;
                    if (emergencyModeType != (EmergencyModeType)propertyValue)
                    {
                        emergencyModeType = (EmergencyModeType)propertyValue;

                        // Entering Emergency creates a new project power-on state seeded from the
                        // control type and physical limits; leaving it deletes any existing state.
                        if (emergencyModeType == EmergencyModeType.Emergency)
                        {
                            // Assigning through the private setter also raises the
                            // EmergencyPowerOnState change.
                            EmergencyPowerOnState = Project.Fetch().AddNewPowerOnState();
                            EmergencyPowerOnState.SetDefaultPowerOnStateValues(ControlType, PhysicalHighEnd, PhysicalLowEnd);
                        }
                        else
                        {
                            if (EmergencyPowerOnState != null)
                            {
                                EmergencyPowerOnState.Delete();
                                EmergencyPowerOnState = null;
                            }
                        }

                        RaisePropertyChangeAndMarkDirty("EmergencyModeType");
                        // The lamp re-raises IsEmergency and redraws, since it shows its emitter's
                        // emergency state.
                        if (ParentSmartLamp != null)
                        {
                            ParentSmartLamp.RaisePropertyChange("IsEmergency");
                            ParentSmartLamp.UpdateGraphicalData();
                        }
                        //When changed from normal to emergency and vice versa, update HasAWNEmergencyFixture property for the Enclosure.
                        var selectedLink = GetLinksAssignedTo()?.FirstOrDefault(link => link.LinkInfo.LinkType == InfoObjects.ModelInfo.LinkType.ControlLink);
                        // The enclosure is reached through the first control link's connection
                        // owner; with no such link or owner, no refresh happens.
                        var modelOwner = selectedLink?.ConnectionOwner as EnclosureDevice;
                        if (modelOwner?.BelridorParent is Enclosure enclosure)
                        {
                            enclosure.RefreshGraphicalDataIfRequired("HasAWNEmergencyFixture");
                        }
                        // Every graphical fixture assignment gets the same emergency flag as the
                        // emitter.
                        foreach (FixtureAssignment currentFixtureAssignment in ObservableFixtureAssignments)
                        {
                            currentFixtureAssignment.GetAssignedGraphicalObjects()
                                                    .OfType<GraphicalFixtureAssignment>().ForEach(graphicalFixtureAssignment => 
                                                            graphicalFixtureAssignment.IsSetAsEmergency = IsEmergency);
                        }
                        ((Area)GetAncestorObject(ObjectType.Area)).ValidateAreaItemType(emergencyModeType.IsEmergencyModeType(), AreaItemType.EmergencyLights);
                        // A communications master device that was added automatically with the
                        // load follows the emitter's emergency state.
                        if (ZonableControllerAssignedTo?.CommunicationsMasterDevice?.IsAutoAddedWithLoad == true)
                        {
                            ZonableControllerAssignedTo.CommunicationsMasterDevice.IsEmergencyController = IsEmergency;
                        }
                    }
                    break;

                case "LowEnd":
                    oldValue = LowEnd;
                    // Convert with the invariant culture accepts any convertible value, for
                    // example int 80 or the string "80"; values outside 0 to 65535 throw
                    // OverflowException.
                    var newLowEndValue = Convert.ToUInt16(propertyValue, System.Globalization.CultureInfo.InvariantCulture);
                    if (LowEnd != newLowEndValue)
                    {
                        lowEnd = newLowEndValue;
                        RaisePropertyChangeAndMarkDirty("LowEnd");
                    }
                    break;

                case "HighEnd":
                    oldValue = HighEnd;
                    var newHighEndValue = Convert.ToUInt16(propertyValue, System.Globalization.CultureInfo.InvariantCulture);
                    if (HighEnd != newHighEndValue)
                    {
                        highEnd = newHighEndValue;
                        RaisePropertyChangeAndMarkDirty("HighEnd");
                    }
                    break;

                case "PhysicalHighEnd":
                    oldValue = PhysicalHighEnd;
                    UInt16 newPhysicalHighEndValue = Convert.ToUInt16(propertyValue, System.Globalization.CultureInfo.InvariantCulture);
                    if (PhysicalHighEnd != newPhysicalHighEndValue)
                    {
                        physicalHighEnd = newPhysicalHighEndValue;
                        // The physical high end also becomes the maximum CCT of the emergency
                        // power-on state's color model, when that state exists.
                        if (EmergencyPowerOnState != null)
                        {
                            EmergencyPowerOnState.ColorModel.MaximumCCTValue = physicalHighEnd;
                        }
                        RaisePropertyChangeAndMarkDirty("PhysicalHighEnd");
                    }
                    break;

                case "PhysicalLowEnd":
                    oldValue = PhysicalLowEnd;
                    UInt16 newphysicalLowEndValue = Convert.ToUInt16(propertyValue, System.Globalization.CultureInfo.InvariantCulture);
                    if (PhysicalLowEnd != newphysicalLowEndValue)
                    {
                        physicalLowEnd = newphysicalLowEndValue;
                        // The physical low end likewise becomes the minimum CCT of that color
                        // model.
                        if (EmergencyPowerOnState != null)
                        {
                            EmergencyPowerOnState.ColorModel.MinimumCCTValue = physicalLowEnd;
                        }
                        RaisePropertyChangeAndMarkDirty("PhysicalLowEnd");
                    }
                    break;

                case "DaylightingDesignType":
                    oldValue = DaylightingDesignType;
                    DaylightingDesignType newDaylightingDesignTypeValue = (DaylightingDesignType)propertyValue;
                    // The value lives on the daylight object; the change is then raised and marked
                    // dirty on the emitter.
                    if (DaylightingDesignType != newDaylightingDesignTypeValue)
                    {
                        DaylightValueObject.DaylightingDesignType = newDaylightingDesignTypeValue;
                        RaisePropertyChangeAndMarkDirty("DaylightingDesignType");
                    }
                    break;

                default:
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return oldValue;
        }

        /// <summary>
        /// Pasting is handled only into an Area; for any other parent nothing is created and null
        /// is returned.
        /// </summary>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            Emitter cloned = null;
            Area parentArea = parent as Area;
            if (parentArea != null)
            {
                string newName = parentArea.GetNextAvailableNameInList(ObjectType, Name);
                // Prefers the zone already pasted for the source's zone, taken from the clipboard
                // cache and cast directly to ChromaZone.
                var clipboardId = AssociatedZone != null && ClipboardContext.Instance.Cache.ContainsKey(AssociatedZone) ? (ChromaZone)ClipboardContext.Instance.Cache[AssociatedZone] : null;
                // A pasted zone that already holds 99 or more zonables is dropped, and the area's
                // zone with the same fixture is used instead.
                if (clipboardId?.GetAssignedZonables()?.Count >= 99)
                {
                    clipboardId = null;
                }                
                if (clipboardId == null)
                {
                    clipboardId = parentArea.GetZoneWithSameFixture(ChildFixtureAssignments[0].AssignedFixture) as ChromaZone;
                }

                // The new emitter goes into that zone, or into none when the fallback finds no
                // ChromaZone.
                cloned = parentArea.AddNewEmitter(newName, clipboardId);

                if (HasIntegratedController && !ClipboardContext.Instance.Cache.ContainsKey(ZonableControllerAssignedTo.CommunicationsMasterDevice)) //if BAI is copy/pasted along with EmitterController, it would get pasted automatically
                {
                    ZonableControllerAssignedTo.CommunicationsMasterDevice.PasteIn(parentArea);
                }

                // Registering the pair lets CloneAssociations and later paste steps find this
                // emitter's copy.
                ClipboardContext.Instance.Cache.Add(this, cloned);

                //Set voltage value before copy PasteIn, to prevent default assignment. Else, fixture data lost!
                cloned.ChildFixtureAssignments[0].AssignedFixture.Voltage = ChildFixtureAssignments[0].AssignedFixture.Voltage;
                // The first fixture assignments are paired in the clipboard cache as well, so
                // their own association cloning can find the target.
                ClipboardContext.Instance.Cache.Add(ChildFixtureAssignments[0], cloned.ChildFixtureAssignments[0]);
                // Limits, emergency mode and fixture properties are copied only after the clone
                // exists and the mappings are registered.
                CopySingleChildPropertyInternal(cloned);
            }

            return cloned;
        }

        internal override void CloneAssociations()
        {
            // Associations are cloned only for emitters that were pasted, meaning those found in
            // the clipboard cache.
            if (ClipboardContext.Instance.Cache.ContainsKey(this))
            {
                ChildFixtureAssignments.CloneAssociations();
            }
        }

        public override List<DatabaseIntegrityIssueDetail> CheckObjectIntegrityAndAttemptToFix()
        {
            // Association integrity checks and repairs are left to the shared resolver.
            return DomainObjectAssociationIntegrityIssueResolver.FixAssociationDatabaseIntegrity(this);
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Only fixture assignments can be added; each new one gets the project's most common
        /// voltage for the selected location, set without validation.
        /// </summary>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType)
        {
            if (childObjectType == ObjectType.FixtureAssignment)
            {
                FixtureAssignment fixtureAssignment = ChildFixtureAssignments.AddNew();
                fixtureAssignment.AssignedFixture.SetPropertyInternalWithoutValidation("Voltage", Project.Fetch().SelectedLocationMostCommonVoltage);
                return fixtureAssignment;
            }
            throw new BelridorInvalidArgumentException(I18NStringKey.X_Child_AddNewChildInternal_NotSupported, typeof(Emitter).ToString());
        }

        public override void CompileProcessorsToTransferTo()
        {
            // The emitter is mapped to its controller's processors only when the controller has at
            // least one target processor and a master processor; otherwise it is added by id
            // alone.
            if (ZonableControllerAssignedTo != null)
            {
                var processorsToTransferToIds = ZonableControllerAssignedTo.ProcessorsToTransferToIds;
                var controllerMasterProcessorId = ZonableControllerAssignedTo.MasterProcessorId;

                if (processorsToTransferToIds.Count > 0 && controllerMasterProcessorId.HasValue)
                {
                    ObjectToProcessorMap.Add(this, processorsToTransferToIds, controllerMasterProcessorId);
                }
                else
                {
                    ObjectToProcessorMap.Add(Id);
                }
            }
            else
            {
                ObjectToProcessorMap.Add(Id);
            }
        }

        /// <summary>
        /// Assigns the Emitter to link and creates an Emitter Interface. It adds or create the Emitter Controller on its own,
        /// </summary>
        /// <param name="link"></param>
        public void AssignToLink(Link link)
        {
            // Goes through AssignToLinkCommand so the link rules registered for that command apply
            // before AssignToLinkInternal runs.
            AssignToLinkCommand assignToLinkCommand = new AssignToLinkCommand(this, link);
            assignToLinkCommand.Execute();
        }

        internal void AssignToLinkInternal(Link link)
        {
            // An emitter that already has a controller cannot be assigned again.
            if (ZonableControllerAssignedTo != null) { throw new ArgumentException("Already Assigned"); }
            Fixture associatedFixture = GetAssociatedFixtures().FirstOrDefault();
            if (associatedFixture != null)
            {
                var ballastInfo = associatedFixture.BallastInfo;
                // A new enclosure is added to the area for the first fixture's ballast info, and
                // its first enclosure device supplies the emitter controller.
                EnclosureDevice newEnclosureDevice = ((Area)GetAncestorObject(ObjectType.Area)).AddNewEnclosureForCalculatedInterface(ballastInfo).GetEnclosureDevices().First();
                EmitterController emitterController = newEnclosureDevice.GetEmitterControllers().FirstOrDefault();

                if (emitterController != null)
                {
                    // The emitter joins the device's first emitter controller, and every link node
                    // of that device is assigned to the link; without a controller nothing is
                    // linked.
                    emitterController.AssignItemInternal(this);
                    newEnclosureDevice.GetLinkNodes().ForEach(linkNode => link.AssignLinkNode(linkNode));
                }
                UpdateAssociatedGraphicalObject();
            }
        }

        /// <summary>
        /// Unassigns the Emitter from Link and Removes the Emitter Controller along with the Emitter Interface,
        /// if the Emitter Controller is part of the Emitter Interface
        /// </summary>
        public void UnassignFromLink()
        {
            UnassignFromLinkCommand unassignFromLinkCommand = new UnassignFromLinkCommand(this);
            unassignFromLinkCommand.Execute();
        }

        internal void UnassignFromLinkInternal()
        {
            // Only emitters assigned through a ballast link are affected, and then the whole
            // enclosure holding the controller is deleted rather than just the link.
            if (ZonableControllerAssignedTo != null && AssociatedBallastLink != null)
            {
                var enc = ZonableControllerAssignedTo.GetAncestorObject(ObjectType.Enclosure);
                if (enc != null && !enc.IsDeleted)
                {
                    enc.Delete();
                }
            }
        }

        /// <summary>
        ///  To check if we can Assigne a Emitter to Link
        /// </summary>
        /// <param name="link"></param>
        /// <returns></returns>
        public bool CanAssignToLink(Link link)
        {
            // Builds the command with the extra arguments null and false, and only asks
            // CanExecute, so nothing is assigned.
            AssignToLinkCommand assignToLinkCommand = new AssignToLinkCommand(this, link, null, false);
            return assignToLinkCommand.CanExecute();
        }


        private void SetPhysicalLowEnd(ushort lowEndValue)
        {
            // The physical low end is applied only for incandescent loads, while IsCustomized is
            // notified in every case.
            if (LoadType == LoadType.Incandescent)
            {
                PhysicalLowEnd = lowEndValue;
            }
            OnPropertyChanged("IsCustomized");
        }

        /// <summary>
        /// The order keeps the low end from rising above the high end mid-update: with 20..100 and
        /// a new 5..10, LowEnd goes to 5 first and then HighEnd to 10; with 1..50 and a new 60..80,
        /// HighEnd goes to 80 before LowEnd moves to 60.
        /// </summary>
        public void SetHighEndAndLowEndValues(ushort newHighEnd, ushort newLowEnd)
        {
            if (newHighEnd <= LowEnd)
            {
                LowEnd = newLowEnd;
                HighEnd = newHighEnd;
            }
            else
            {
                HighEnd = newHighEnd;
                LowEnd = newLowEnd;
            }
        }

        /// <summary>
        ///  Set Physical High End and Physical Low End values
        /// </summary>
        public void SetPhysicalHighEndAndPhysicalLowEndValues(ushort newHighEnd, ushort newLowEnd)
        {
            if (newHighEnd <= PhysicalLowEnd)
            {
                SetPhysicalLowEnd(newLowEnd);
                PhysicalHighEnd = newHighEnd;
            }
            else
            {
                PhysicalHighEnd = newHighEnd;
                SetPhysicalLowEnd(newLowEnd);
            }
        }

        public Link GetAssociatedLink()
        {
            return GetLinksAssignedTo().FirstOrDefault();
        }

        /// <summary>
        /// Area-owned emitters return one fixture per assignment, possibly none; lamp-owned
        /// emitters return only the lamp's fixture.
        /// </summary>
        public IEnumerable<Fixture> GetAssociatedFixtures()
        {
            if (ParentSmartLamp == null)
            {
                return GetFixtureAssignments().Select(fa => fa.AssignedFixture);
            }

            return new[] { ParentSmartLamp.AssignedFixture };
        }

        public bool CanAutoZone()
        {
            // Auto-zoning is allowed only for emitters that already have a zone.
            return (AssociatedZone != null);
        }

        public void SetAssociationCallback(AssociationCallbackMethods<IDaylightable, GainGroup> callbackMethods)
        {
            // Gain group association callbacks are handled entirely by the daylight object.
            DaylightValueObject.SetAssociationCallback(callbackMethods);
        }

        public void SetGain(UInt32? gain)
        {
            DaylightValueObject.Gain = gain;
        }

        public bool SupportsDaylighting()
        {
            return true;
        }

        #endregion

        #region IConnectable "Interface"

        /// <summary>
        /// The gain group is the only connection reported; the overload taking a connection type
        /// ignores it.
        /// </summary>
        public IEnumerable<IConnection> ConnectedTo()
        {
            List<IConnection> connectedTo = new List<IConnection>();

            if (GainGroupAssignedTo != null)
            {
                connectedTo.Add(GainGroupAssignedTo);
            }

            return connectedTo;
        }

        public IEnumerable<IConnection> ConnectedTo(ConnectionType connectionType)
        {
            return ConnectedTo();
        }

        /// <summary>
        /// No connection type allows more than one connection for an emitter.
        /// </summary>
        public bool CanAllowMultipleConnections(ConnectionType connectionType)
        {
            return false;
        }

        #endregion

        /// <summary>
        /// Gets a GraphicalDomainObjectBase instance if assigned to a graphical object.
        /// This is a temporary solution to avoid validation failures when the object is assigned to multiple GraphicalDomainObjectBase instances.
        /// We need to be able to handle multiple complex route GDO instances and not just the assigned graphical object.
        /// </summary>
        /// <returns>GraphicalDomainObjectBase</returns>
        public GraphicalDomainObjectBase GetAssignedGraphicalObject()
        {
            GraphicalDomainObjectBase graphicalDomainObject = null;

            // Area-owned emitters use their first fixture assignment's default graphical object
            // and lamp-owned ones use the lamp's; any other parent, such as LinearSmartLamp,
            // yields null.
            switch (BelridorParent.ObjectType)
            {
                case ObjectType.Area:
                    graphicalDomainObject = GetFixtureAssignments().First().DefaultAssignedGraphicalObject;
                    break;
                case ObjectType.SmartLamp:
                    graphicalDomainObject = ParentSmartLamp.GetAssignedGraphicalObject();
                    break;
            }
            return graphicalDomainObject;
        }

        /// <summary>
        /// Gets a list of GraphicalDomainObjectBase instances of this object if assigned to any graphical objects.
        /// We need to be able to handle multiple complex route GDO instances.
        /// </summary>
        /// <returns>List of GraphicalDomainObjectBase</returns>
        public IEnumerable<GraphicalDomainObjectBase> GetAssignedGraphicalObjects()
        {
            List<GraphicalDomainObjectBase> graphicalDomainObjects = new List<GraphicalDomainObjectBase>();
            // Collects graphical objects from every fixture assignment for an area parent, or the
            // lamp's own collection for a smart lamp parent; other parents give an empty list.
            switch (BelridorParent.ObjectType)
            {
                case ObjectType.Area:
                    graphicalDomainObjects.AddRange(GetFixtureAssignments().SelectMany(fa => fa.GetAssignedGraphicalObjects()));
                    break;
                case ObjectType.SmartLamp:
                    graphicalDomainObjects.AddRange(ParentSmartLamp.AssignedGraphicalObjectReadOnlyCollection);
                    break;
            }

            return graphicalDomainObjects;
        }

        public uint GetTotalWattage()
        {
            uint totalWattage = 0;
            // Fixture assignment wattages are used when any exist; otherwise each fixture's
            // wattage is scaled by its load boost and rounded, so 45 W with a boost of 1.1 gives
            // 49.5, rounded to 50.
            if (ObservableFixtureAssignments.Any())
            {
                totalWattage = (uint)ObservableFixtureAssignments.Sum(fa => fa.TotalWattage);
            }
            else
            {
                // Each rounded value is widened to long before summing, and only the total is cast
                // back to uint.
                totalWattage = (uint)GetAssociatedFixtures().Sum(f => (long)(uint)Math.Round(f.FixtureWattage * f.LoadType.GetLoadBoost()));
            }
            return totalWattage;
        }

        /// <summary>
        /// Removes this zone from every preset that has an assignment for it, then resets the
        /// lamp's power-on type to LastLevel.
        /// </summary>
        private void RemoveAssociatedPresetAssignments()
        {
            foreach (PresetAssignment presetAssignment in AssociatedZone.GetAllAssociatedPresetAssignments())
            {
                ((Preset)presetAssignment.BelridorParent).RemovePresetAssignment(AssociatedZone);
            }

            ParentSmartLamp.DeviceEmitterProperties.PowerOnStateType = PowerOnStateLevel.LastLevel;
        }

        /// <summary>
        /// After the lamp's fixture is replaced, the emitter hooks the new fixture, resets zone
        /// programming if it is zoned and the load type changed, and takes the new physical limits.
        /// </summary>
        private void ParentSmartLamp_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "AssignedFixture" && ParentSmartLamp.AssignedFixture != null)
            {
                ParentSmartLamp.AssignedFixture.PropertyChanged += ParentSmartLampAssignedFixture_PropertyChanged;
                if (AssociatedZone != null && previousAssignedLoadType != ParentSmartLamp.AssignedFixture.LoadType)
                {
                    ResetZoneProgrammingAndControlType();
                }
                PhysicalHighEnd = ParentSmartLamp.AssignedFixture.PhysicalHighEnd;
                PhysicalLowEnd = ParentSmartLamp.AssignedFixture.PhysicalLowEnd;
                OnPropertyChanged("ControlType");
            }
        }

        /// <summary>
        /// Runs before the fixture is replaced: it records the old load type for the comparison
        /// above and unhooks the outgoing fixture.
        /// </summary>
        private void ParentSmartLamp_PropertyChanging(object sender, System.ComponentModel.PropertyChangingEventArgs e)
        {
            if (e.PropertyName == "AssignedFixture" && ParentSmartLamp.AssignedFixture != null)
            {
                previousAssignedLoadType = ParentSmartLamp.AssignedFixture.LoadType;
                ParentSmartLamp.AssignedFixture.PropertyChanged -= ParentSmartLampAssignedFixture_PropertyChanged;
            }
        }

        /// <summary>
        /// Mirrors changes from the lamp's fixture; a change of IsBelridorLight resets zone
        /// programming only for zoned emitters.
        /// </summary>
        private void ParentSmartLampAssignedFixture_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsBelridorLight":
                    if (AssociatedZone != null)
                    {
                        ResetZoneProgrammingAndControlType();
                        OnPropertyChanged("ControlType");
                    }
                    break;
                case "PhysicalHighEnd":
                    if (ParentSmartLamp?.AssignedFixture != null)
                    {
                        PhysicalHighEnd = ParentSmartLamp.AssignedFixture.PhysicalHighEnd;
                    }
                    break;
                case "PhysicalLowEnd":
                    if (ParentSmartLamp?.AssignedFixture != null)
                    {
                        PhysicalLowEnd = ParentSmartLamp.AssignedFixture.PhysicalLowEnd;
                    }
                    break;
                case "HighEnd":
                    if (ParentSmartLamp?.AssignedFixture != null)
                    {
                        HighEnd = ParentSmartLamp.AssignedFixture.HighEnd;
                    }
                    break;
            }
        }

        /// <summary>
        /// Clears preset assignments and the warm dim curve, recalculates the zone's control type,
        /// and for emergency emitters reseeds the power-on state from the new control type and
        /// physical limits.
        /// </summary>
        private void ResetZoneProgrammingAndControlType()
        {
            RemoveAssociatedPresetAssignments();
            ((ChromaZone)AssociatedZone).ResetWarmDimCurveInfo();
            AssociatedZone.RecalculateControlType();
            if (IsEmergency)
            {
                EmergencyPowerOnState?.SetDefaultPowerOnStateValues(ControlType, PhysicalHighEnd, PhysicalLowEnd);
                OnPropertyChanged("EmergencyPowerOnState");
            }
        }

        /// <summary>
        /// Get the Connections.
        /// </summary>
        /// <param name="connectionType">The Connection type.</param>
        /// <returns>The Connection Result.</returns>
        public ConnectionResult GetConnections(ConnectionType connectionType)
        {
            return GetConnectionsInternal(connectionType, false);
        }

        /// <summary>
        /// Get all of the connections.
        /// </summary>
        /// <param name="connectionType">The connection type.</param>
        /// <returns>The connection result.</returns>
        public ConnectionResult GetAllConnections(ConnectionType connectionType)
        {
            return GetConnectionsInternal(connectionType, true);
        }

        /// <summary>
        /// Asks the factory for a provider matching the connection type; when none exists, an empty
        /// result with IncompatibleConnection is returned.
        /// </summary>
        private ConnectionResult GetConnectionsInternal(ConnectionType connectionType, bool getAll)
        {
            var instance = Singleton<ConnectionProviderFactory>.Instance;
            IConnectionProvider connectionProvider = instance.GetConnectionProvider(connectionType, this);
            if (connectionProvider != null)
            {
                return getAll ? connectionProvider.GetAllConnections(this, connectionType): connectionProvider.GetConnections(this, connectionType);
            }
            return new ConnectionResult(new List<IConnection>(), ConnectionErrorCode.IncompatibleConnection);
        }

        public void SetEmergencyMode(Boolean isEmergency)
        {
            // Any value other than Emergency is stored as Normal when clearing emergency mode this
            // way.
            EmergencyModeType = isEmergency ? EmergencyModeType.Emergency : EmergencyModeType.Normal;
        }

        protected EmitterChannelConfig GetAssociatedEmitterChannelConfig()
        {
            return LazyLoadedEmitterChannelConfigAssignedTo;
        }

        /// <summary>
        /// The "set" callback for the channel config: it marks the emitter dirty and notifies
        /// ControlType listeners.
        /// </summary>
        protected void SetAssociatedEmitterChannelConfig(EmitterChannelConfig newEmitterChannelConfig)
        {
            if (LazyLoadedEmitterChannelConfigAssignedTo != newEmitterChannelConfig)
            {
                LazyLoadedEmitterChannelConfigAssignedTo = newEmitterChannelConfig;
                RaisePropertyChangeAndMarkDirty("EmitterChannelConfigAssignedTo");
                OnPropertyChanged("ControlType");
            }
        }

        /// <summary>
        /// The "load" callback only restores the reference, with no dirty flag.
        /// </summary>
        protected void LoadAssociatedEmitterChannelConfig(EmitterChannelConfig newEmitterChannelConfig)
        {
            if (LazyLoadedEmitterChannelConfigAssignedTo != newEmitterChannelConfig)
            {
                LazyLoadedEmitterChannelConfigAssignedTo = newEmitterChannelConfig;
            }
        }

        /// <summary>
        /// The unassign delegate is bound to the config assigned when callbacks are registered, or
        /// to the null delegate if there is none.
        /// </summary>
        public void SetAssociationCallback(AssociationCallbackMethods<Emitter, EmitterChannelConfig> callbackMethods)
        {
            callbackMethods.SetCallbackMethods(GetAssociatedEmitterChannelConfig,
                                               SetAssociatedEmitterChannelConfig,
                                               LazyLoadedEmitterChannelConfigAssignedTo == null ? callbackMethods.NullUnassignDelegate : LazyLoadedEmitterChannelConfigAssignedTo.UnassignEmitter,
                                               LoadAssociatedEmitterChannelConfig);
        }
    }
}
