/*
 * Models one switched lighting circuit as an assignable project object that sits under an Area. It
 * holds lazily resolved references to its zone and controller, a lazily built list of fixture
 * assignments, and a daylight value object that carries its gain. Setters for the night-light and
 * emergency roles keep the Area's night-light and emergency modes in step, then refresh graphical
 * data and validation. Read-only properties derive smart-load, stairwell, link, naming and
 * fixture-mixing answers from the assigned fixtures and the controller's device chain. The
 * constructor that takes a load type must create the first fixture assignment before it sets that
 * load type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.CoreInfrastructure;
using System.Linq;

using System.Windows.Forms;


namespace Belridor.Gulliver.DomainObjects
{
    #region SwitchLeg class definition

    /// <summary>
    /// Assignable object containing all lamps associated with a switched circuit
    /// </summary>
    public partial class SwitchLeg : AssignableObjectBase, ILampSettingsContainerOwner, IObjectActivationState, IZonable, IDaylightable, IEmergencyLoad
    {   

        #region Fields

        /// <summary>
        /// These defaults hold until preferences are applied; only the constructor that takes a
        /// load type applies them, so the other constructors keep these values.
        /// </summary>
        private byte burnInTime = 100;
        private ushort highEnd = 100;
        private ushort lampRunHoursThreshold = 10000;
        private byte manualOverrideLevel = 100;
        private byte absoluteMaximumLevel = 100;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        protected SwitchLeg()
        {
            // The parameterless constructor never reaches the base constructor that takes a type,
            // so the object type has to be set here directly.
            this.ObjectType = ObjectType.SwitchLeg;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">Name of the SwitchLeg.</param>
        /// <param name="parent">Parent object of the SwitchLeg.</param>
        protected SwitchLeg(string name, ProjectDomainObjectBase parent) : this(ObjectType.SwitchLeg, name, parent)
        { 
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="objectType">Type of the object being created.</param>
        /// <param name="name">Name of the SwitchLeg.</param>
        /// <param name="parent">Parent object of the SwitchLeg.</param>
        /// 
        /// <remarks>
        /// Protected constructor for physical SwitchLego
        /// </remarks>
        protected SwitchLeg(ObjectType objectType, string name, ProjectDomainObjectBase parent)
            : base(objectType, name, parent)
        {
            // create parent fixture assignment 
            AddNewChildInternal(ObjectType.FixtureAssignment);
            
            // default the emergency mode type to normal in all cases
            EmergencyModeType = EmergencyModeType.Normal;

            //default for nightlight property
            isNightLight = false;

            //Registring with GraphicalDeviceConnectionDataManger
            Belridor.Gulliver.CoreInfrastructure.Singleton<GraphicalDeviceConnectionDataManager>.Instance.Register(this);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="objectType">Type of the switchleg</param>
        /// <param name="name">Name of the SwitchLeg.</param>
        /// <param name="parent">Parent object of the SwitchLeg.</param>
        /// <param name="loadType">LoadType</param>
        protected SwitchLeg(ObjectType objectType, string name, ProjectDomainObjectBase parent, LoadType loadType)
            : this(objectType, name, parent)
        {
            // When creating a SwitchLeg, it must have at least one FixtureAssignment to
            // determine if it is of lighting type

            // Default the LoadType
            ChildFixtureAssignments[0].AssignedFixture.LoadType = loadType;
            
            // This runs only after the load type is written to the first fixture assignment, so
            // the defaults are applied to a leg whose load type is already set.
            InitializeDefaultValuesFromPreference();
        }

        #endregion Constructors

        public bool AreFeedCircuitRulesApplicable
        {
            get
            {
                // Feed-circuit rules apply only to loads that are neither smart nor CCO. For
                // example, a leg with a ballast interface counts as smart, so this returns false
                // whatever its load type.
                return !IsSmartLoad && LoadType.IsCCOLoadType() == false;
            }
        }

        public IGraphicalData GraphicalData
        {
            get
            {
                // Graphical data is created on first access and then cached, so every caller
                // shares one instance.
                if (graphicalData == null)
                {
                    graphicalData = GraphicalDataFactory.CreateNewGraphicalData(this);
                }

                return graphicalData;
            }
        }

        public static ReadOnlyCollection<ObjectType> AvailableSwitchLegTypes
        {
            get
            {
                // The static list is filled once and shared by all instances. Each call returns a
                // new read-only wrapper over that same list.
                if (null == switchLegTypes)
                {
                    switchLegTypes = new List<ObjectType>();
                    switchLegTypes.Add(ObjectType.SwitchLeg);
                    switchLegTypes.Add(ObjectType.SwitchLegGroup);
                    switchLegTypes.Add(ObjectType.GraphicalSwitchLeg);
                    switchLegTypes.Add(ObjectType.GraphicalSwitchLegGroup);
                }
                return switchLegTypes.AsReadOnly();
            }
        }
        #region Private properties

        /// <summary>
        /// Gets the assignedSwitchLegGroup.
        /// </summary>
        private AssociationList<SwitchLegGroupSwitchLegAssociation, SwitchLeg> AssignedSwitchLegGroupSwitchLegAssociations
        {
            get
            {
                // The association list is created on first use, so reading this property never
                // returns null.
                if (null == assignedSwitchLegGroupSwitchLegAssociations)
                {
                    CreateAssignedSwitchLegGroupSwitchLegAssociationsList();
                }
                return assignedSwitchLegGroupSwitchLegAssociations;
            }
        }

        #endregion Private Properties

        #region SwitchLeg Properties

        /// <summary>
        /// Zone in which this switch leg is assigned.
        /// </summary>
        public Zone AssociatedZone
        {
            get
            {
                // The zone is kept as a lazy reference and loaded only when its Value is read.
                // This returns null when no reference has ever been set.
                if (associatedZone != null)
                {
                    return associatedZone.Value;
                }
                return null;
            }
            private set
            {
                // An existing lazy-reference wrapper is reused and only its value is replaced. A
                // new wrapper is made only the first time a zone is set.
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

        #region SwitchLegController

        /// <summary>
        /// SwitchLeg Controller which this switch leg is assigned.
        /// </summary>
        public SwitchLegController SwitchLegControllerAssignedTo
        {
            // The 'as' cast yields null when the assigned controller is some other
            // ZonableControllerBase type, so IsAssignedToSwitchLegController is false in that
            // case.
            get { return ZonableControllerAssignedTo as SwitchLegController; }
        }

        #endregion SwitchLegController

        public ZonableControllerBase ZonableControllerAssignedTo
        {
            get
            {
                // This works like AssociatedZone: the controller is held behind a lazy reference
                // and is null until one is set.
                if (associatedController != null)
                {
                    return associatedController.Value;
                }
                return null;
            }
            private set
            {
                if (associatedController != null)
                {
                    associatedController.Value = value;
                }
                else
                {
                    associatedController = new ReferenceLazyLoad<uint, ObjectType, ZonableControllerBase>(value);
                }
            }
        } 

        #region DaylightValueObject

        /// <summary>
        /// DaylightValueObject
        /// Note-This is not to be touched directly
        /// This object is created only for the factory settings to be there for the daylight values
        /// </summary>
        internal DaylightValueObject DaylightValueObject
        {
            get
            {
                // The change handler is attached only here, when the object is created, so it is
                // subscribed exactly once. Gain edits made through the object reach
                // DaylightValueObject_PropertyChanged.
                if (null == daylightValueObject)
                {
                    daylightValueObject = new DaylightValueObject();
                    daylightValueObject.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(DaylightValueObject_PropertyChanged);
                }
                return daylightValueObject;
            }
        }

        /// <summary>
        /// GainGroupAssignedTo
        /// </summary>
        public GainGroup GainGroupAssignedTo
        {
            // Reading this creates the daylight value object if it doesn't exist yet.
            get { return DaylightValueObject.GainGroupAssignedTo; }
        }

        /// <summary>
        /// Parent Area
        /// </summary>
        public Area ParentArea
        {
            // The direct cast throws InvalidCastException if the parent isn't an Area.
            get { return (Area)this.BelridorParent; }
        }

        /// <summary>
        /// SetGain
        /// This is done like this to simulate an UI scenario
        /// </summary>
        /// <param name="gain"></param>
        public void SetGain(uint? gain)
        {
            // The value goes through the daylight value object rather than a field, so its
            // property-change handling runs just as it does for an edit in the UI.
            this.DaylightValueObject.Gain = gain;
        }

        #endregion DaylightValueObject

        #region Night light perperty

        /// <summary>
        /// Nightlight is enabled for the switchleg
        /// </summary>
        public bool IsNightLight
        {
            get { return isNightLight; }
            internal set
            {
                // Assigning the current value does nothing, so mode assignments and the dirty flag
                // change only on a real toggle.
                if (isNightLight != value)
                {
                    isNightLight = value;

                    //Assign the switchleg to the nightlight mode.
                    NightLightMode nightLightMode = ((Area)GetAncestorObject(ObjectType.Area)).NightLightMode;
                    // Turning the flag on adds this leg to the Area's night-light mode, or reuses
                    // an existing entry. Turning it off removes the entry, so the flag and the
                    // mode membership stay in step.
                    if (isNightLight)
                        nightLightMode.AddNewModeAssignmentOrReturnExisting(this);
                    else
                        nightLightMode.RemoveAssignableObjectModeAssignment(this);

                    RaisePropertyChangeAndMarkDirty("IsNightLight");
                }
            }
        }

        /// <summary>
        /// NightLightPreset assignment
        /// </summary>
        public PresetAssignment NightlightPresetAssignment
        {
            get
            {
                PresetAssignment nightLightPresetAssignment = null;
                // This returns null unless the leg is a night light and the Area has a night-light
                // mode.
                if (IsNightLight)
                {
                    NightLightMode nightlightMode = ((Area)GetAncestorObject(ObjectType.Area)).NightLightMode;
                    if (nightlightMode != null)
                    {
                        nightLightPresetAssignment = nightlightMode.GetModeAssignmentForAssignableObject(this);
                    }
                }
                return nightLightPresetAssignment;
            }
        }

        #endregion Night light perperty       

        #region Emergency mode properties

        /// <summary>
        /// The EmergencyModeType of the SwitchLeg.
        /// </summary>
        public EmergencyModeType EmergencyModeType
        {
            get
            {
                return emergencyModeType;
            }
            internal set
            {
                // When the value is unchanged, the only thing that runs is the else-if branch
                // below the change block. If the type is Emergency and the load is PsmLoad, it
                // removes any leftover emergency-mode assignment, so a PsmLoad leg never stays in
                // emergency mode.
                if (emergencyModeType != value)
                {
                    emergencyModeType = value;
                    var emergencyMode = ((Area)GetAncestorObject(ObjectType.Area)).EmergencyMode;
                // The switch brings the Area's emergency mode into line with the new type. Normal
                // removes the leg from it; Emergency and Conditional add it, except for PsmLoad,
                // which is removed.
                switch (emergencyModeType)
                {
                    case EmergencyModeType.Normal:
                        if (emergencyMode.ContainsAssignableObjectModeAssignment(this))
                        {
                            emergencyMode.RemoveAssignableObjectModeAssignment(this);
                        }

                        // If the issue exist then logger object will not get updated
                        if (ZonableControllerAssignedTo?.CommunicationsMasterDevice?.IsAutoAddedWithLoad == true)
                        {
                            ZonableControllerAssignedTo.CommunicationsMasterDevice.IsEmergencyController = false;
                        }
                        break;
                    case EmergencyModeType.Emergency:
                    case EmergencyModeType.NormalEmergency:
                        // A PsmLoad leg is never put into emergency mode, even as Emergency or
                        // NormalEmergency, and any existing entry is removed.
                        if (LoadType != LoadType.PsmLoad)
                        {
                            emergencyMode.AddNewModeAssignmentOrReturnExisting(this);
                        }
                        else
                        {
                                if (emergencyMode.ContainsAssignableObjectModeAssignment(this))
                                {
                                    emergencyMode.RemoveAssignableObjectModeAssignment(this);
                                }
                        }

                        // PMC-11832 PowPaks with Emergency/Conditional Fixtures are not generating E-log
                        if (ZonableControllerAssignedTo?.CommunicationsMasterDevice?.IsAutoAddedWithLoad == true)
                        {
                            ZonableControllerAssignedTo.CommunicationsMasterDevice.IsEmergencyController = true;
                        }
                        break;
                }

                RaisePropertyChangeAndMarkDirty("EmergencyModeType");

                // update the graphical SwitchLegGroup
                foreach (GraphicalSwitchLegGroup graphicalEquivalentSwGroup in this.GetAssociatedSwitchLegGroups().Where(swlg => swlg.GetAssignedGraphicalObject() != null).Select(swlg => (GraphicalSwitchLegGroup)swlg.GetAssignedGraphicalObject()).ToList())
                {
                    graphicalEquivalentSwGroup.UpdateGraphicalData();
                }
                // If deivce generates e-log then update the logger
                ProjectDomainObjectBase pdoToUpdate = ZonableControllerAssignedTo?.CommunicationsMasterDevice?.BelridorParent as ProjectDomainObjectBase;
                if (pdoToUpdate != null && pdoToUpdate.DefaultAssignedGraphicalObject != null)
                {
                    pdoToUpdate.DefaultAssignedGraphicalObject.UpdateGraphicalData();
                }

                ((Area)GetAncestorObject(ObjectType.Area)).ValidateAreaItemType(emergencyModeType.IsEmergencyModeType(), AreaItemType.EmergencyLights);
                // PMC-19495 ELCD Info
                // update the info as ELCD info is derived from the emergency type, fixture , zonableController
                UpdateELCDInfo();
            }
            else if ((emergencyModeType == EmergencyModeType.Emergency) && (LoadType == LoadType.PsmLoad))
            {
                // When the EmergencyModeType changed from Conditional to Emergency and the Loadtype is PsmLoad, ContainsAssignableObjectModeAssignment returns false, though the object gets added to some mode --PMC-10761
                if (((Area)GetAncestorObject(ObjectType.Area)).EmergencyMode.ContainsAssignableObjectModeAssignment(this))
                {
                    ((Area)GetAncestorObject(ObjectType.Area)).EmergencyMode.RemoveAssignableObjectModeAssignment(this);
                }
            }
            }
}

/// <summary>
/// SwitchLeg.IsCustomized property implementation (valid only for lighting loads)
/// </summary>
public bool IsCustomized
{
    get
    {
        // Only the first assigned fixture is checked, and only when it is a user-defined lighting
        // fixture; every other case reports false.
        bool isCustomized = false;
        Fixture FixtureAssignment = AssignedFixture.FirstOrDefault();
        if (FixtureAssignment != null && FixtureAssignment.CurrentLoadTypePropertiesType.IsLighting() && FixtureAssignment.IsUserDefined)
        {
            // Color-temperature fixtures are compared against their physical trim, all others
            // against their own trim. For example, a non-color-temperature fixture with HighEnd
            // 100 and LowEnd 1 on a leg trimmed to 95/1 reports true.
            isCustomized = (FixtureAssignment.IsColorTempFixture) ? (HighEnd != FixtureAssignment.PhysicalHighEnd ||
                LowEnd != FixtureAssignment.PhysicalLowEnd) :
                (HighEnd != FixtureAssignment.HighEnd || LowEnd != FixtureAssignment.LowEnd);
        }
        return isCustomized;
    }
}

/// <summary>
/// Property to support IObjectActivationState interface
/// </summary>
public ObjectActivationState ObjectActivationState
{
    get { return objectActivationState; }
    // The backing field is written through SetProperty using ObjectActivationStatePropertyName.
    set { SetProperty(ObjectActivationStatePropertyName, value); }
}

/// <summary>
/// Specifies whether switch leg supports emergency mode
/// </summary>
public bool IsEmergencyModeSupported
{
    get
    {
        bool isEmergencyModeSupported = false;
        // A leg controlled as part of a group needs both its own load type and its first
        // associated group to support emergency mode. Any other leg depends on its load type
        // alone.
        if (ControlType == ControlType.SwitchLegGroup && GetAssociatedSwitchLegGroups().Count > 0)
        {
            isEmergencyModeSupported = GetAssociatedSwitchLegGroups().First().IsEmergencyModeSupported()
                && LoadType.SupportsEmergencyMode();
        }
        else
        {
            isEmergencyModeSupported = LoadType.SupportsEmergencyMode();
        }
        return isEmergencyModeSupported;
    }
}
/// <summary>
/// Special property to evaluate contextually enabled can set as emergency propery.
/// </summary>
internal bool CanSetAsEmergency
{
    get
    {
        bool isCanSetAsEmergency = false;
        // Load types that allow emergency only with an emergency controller need the leg to be on
        // a SwitchLegController whose parent device is flagged as an emergency controller. Other
        // load types fall back to IsEmergencyModeSupported.
        if (LoadType.SupportsEmergencyOnlyWithEmergencyController())
        {
            isCanSetAsEmergency = IsAssignedToSwitchLegController && ((DomainDeviceBase)ZonableControllerAssignedTo.BelridorParent).IsEmergencyController;
        }
        else
        {
            isCanSetAsEmergency = IsEmergencyModeSupported;
        }
        return isCanSetAsEmergency;
    }
}
/// <summary>
/// Gets the preset assignment for a switchleg in an emergency mode
/// </summary>
public PresetAssignment EmergencyModePresetAssignment
{
    get
    {
        // This is looked up from the Area's emergency mode whatever the current EmergencyModeType
        // is, and returns null when there is no mode or no assignment.
        PresetAssignment emergencyModePresetAssignment = null;
        EmergencyMode emergencyMode = ((Area)GetAncestorObject(ObjectType.Area)).EmergencyMode;
        if (emergencyMode != null)
        {
            emergencyModePresetAssignment = emergencyMode.GetModeAssignmentForAssignableObject(this);
        }
        return emergencyModePresetAssignment;
    }
}
#endregion

/// <summary>
/// Collection of Fixture Assignments associated with the Switchleg.
/// </summary>
internal FixtureAssignmentList ChildFixtureAssignments
{
    get
    {
        // The list is built and fetched once, on first access. The clear handler is attached to
        // OnFixtureAssignmentListClear so that clearing the list reaches this leg.
        if (childFixtureAssignments == null)
        {
            childFixtureAssignments = new FixtureAssignmentList(this, "ChildFixtureAssignments", new OnItemsClearHandler<FixtureAssignment>(this.OnFixtureAssignmentListClear));
            childFixtureAssignments.Fetch();
        }
        return childFixtureAssignments;
    }
}

/// <summary>
/// Returns true if the SwitchLeg is assigned to a SwitchLegController
/// </summary>       
public bool IsAssignedToSwitchLegController
{
    // This is false both when no controller is set and when the controller isn't a
    // SwitchLegController.
    get { return SwitchLegControllerAssignedTo != null; }
}

/// <summary>
/// Determine if the SwitchLeg is assigned to a PS-H Connect SwitchLegController
/// </summary>       
public bool IsAssignedOnPowPakFixtureController
{
    get
    {
        // This walks from the controller to its parent device and then to that device's
        // communications master. A missing link anywhere in that chain gives false instead of
        // throwing.
        return this.IsAssignedToSwitchLegController ? (ZonableControllerAssignedTo.BelridorParent as DomainDeviceBase)?.CommunicationsMasterDevice?.IsPowPakFixtureControllerDevice ?? false : false;
    }
}

/// <summary>
/// Determine if the SwitchLeg is assigned to a PS-H Connect SwitchLegController
/// </summary>      
public bool IsAssignedOnPowPakSingleZoneController
{
    get
    {
        return this.IsAssignedToSwitchLegController ? (ZonableControllerAssignedTo.BelridorParent as DomainDeviceBase)?.CommunicationsMasterDevice?.IsPowPakSingleZoneControllerDevice ?? false : false;
    }
}

/// <summary>
/// Determines if the Switchleg is assigned to a nonPSH ISCP Switchleg Controller.
/// </summary>       
public bool IsAssignedOnNonPowPakFixtureController
{
    get
    {
        // Unlike the check above, this tests any zonable controller, so it is also true for a
        // controller that isn't a SwitchLegController.
        return ZonableControllerAssignedTo != null && !IsAssignedOnPowPakFixtureController;
    }
}

/// <summary>
/// Determine if the SwitchLeg is assigned to a PS-H series virtual or physical Controller
/// </summary>       
public bool IsAssignedOnPowPakController
{
    get
    {
        // This uses the same parent-device and master-device chain as the fixture-controller
        // check, but tests the general controller-device flag.
        return this.IsAssignedToSwitchLegController ? (ZonableControllerAssignedTo.BelridorParent as DomainDeviceBase)?.CommunicationsMasterDevice?.IsPowPakControllerDevice ?? false : false;
    }
}

/// <summary>
/// Determines if the Switchleg is assigned to a non PS-H ISCP mechanical/Virtual Controller.
/// </summary>       
public bool IsAssignedOnNonPowPakController
{
    get
    {
        // This is true for any assigned controller whose device chain doesn't report the
        // controller-device flag.
        return ZonableControllerAssignedTo != null && !IsAssignedOnPowPakController;
    }
}
/// <summary>
/// SwitchLeg is an integrated control switchleg when a fixture assignment has fixture controller model info
/// </summary>
public bool IsIntegratedControlSwitchleg
{
    get
    {
        // One fixture with fixture-controller model info is enough to make the whole leg count as
        // integrated.
        return this.GetFixtureAssignments().Any(fa => fa.AssignedFixture.FixtureControllerModelInfo != null);
    }
}

/// <summary>
/// Returns true if the assigned fixtures in this SwitchLeg contains mixed (conditional and normal) emergency fixtures. 
/// </summary>
public bool ContainsMixedEmergencyFixtures
{
    get
    {
        bool containsMixedEmergencyFixtures = false;
        // Mixing only matters for emergency-type legs with more than one assigned graphical
        // object. The type of the first object decides whether fixture or group flags are
        // compared.
        if (EmergencyModeType.IsEmergencyModeType() && GetAssignedGraphicalObjects().Count > 1)
        {
            var firstGraphicalObject = GetAssignedGraphicalObjects().First();
            if (firstGraphicalObject is GraphicalFixtureAssignment)
            {
                bool isEmergency = ((GraphicalFixtureAssignment)firstGraphicalObject).IsSetAsEmergency;
                // Every object is compared with the first one. For example, emergency flags of
                // true, true, false give true.
                containsMixedEmergencyFixtures = GetAssignedGraphicalObjects().Any(gdo => ((GraphicalFixtureAssignment)gdo).IsSetAsEmergency != isEmergency);
            }
            else if (firstGraphicalObject is GraphicalSwitchLegGroup)
            {
                bool isEmergency = ((GraphicalSwitchLegGroup)firstGraphicalObject).IsSetAsEmergency;
                containsMixedEmergencyFixtures = GetAssignedGraphicalObjects().Any(gdo => ((GraphicalSwitchLegGroup)gdo).IsSetAsEmergency != isEmergency);
            }
        }
        return containsMixedEmergencyFixtures;
    }
}

/// <summary>
/// Returns true if the switchleg can contain mixed (conditional and normal) emergency fixtures. 
/// </summary>
public bool CanHaveMixedEmergencyFixtures
{
    get
    {
        // When the leg is in a group, the answer depends on the group that lists this leg. A
        // color-temperature, emergency-capable leg in that group with more than one graphical
        // object rules out mixing.
        if (this.GetAssociatedSwitchLegGroups().Any())
        {
            ReadOnlyCollection<SwitchLeg> associatedSwitchLegs = this.GetAssociatedSwitchLegGroups().FirstOrDefault(swlg => swlg.GetAssociatedSwitchLegs().Contains(this)).GetAssociatedSwitchLegs();
            if (DoesLoadSupportsALCR())
            {
                bool CanHaveMixedEmergencyFixtures = !associatedSwitchLegs.Any(swl => swl.LoadType.IsColorTempLoad() && swl.LoadType.SupportsEmergencyMode() && swl.GetAssignedGraphicalObjects().Count > 1);
                return CanHaveMixedEmergencyFixtures;
            }
            return false;

        }
        else
        {
            // A leg that belongs to no group depends only on whether its load supports ALCR.
            return DoesLoadSupportsALCR();
        }
    }
}

#endregion SwitchLeg Properties

#region Contents from file "SwitchLeg.cs"

#region Switch Leg properties

/// <summary>
/// Load Type associated with this switch leg.
/// </summary>
/// <remarks>
/// The load type of each of the fixture assignments held by this object must be of same Load type.
/// </remarks>
public LoadType LoadType
{
    get
    {
        // This returns the stored load type; the fixture assignments aren't read here.
        return currentLoadType;
    }
}

/// <summary>
/// Name of the switch leg.
/// </summary>
public override string DisplayName
{
    get
    {
        // Without a zone, this shows the bare name. With a zone, a lighting leg named SL1 in zone
        // Lobby shows as "Lobby (SL1)", and a shade leg shows its shade group name, the path
        // separator, then its own name.
        string displayName = Name;
        if (AssociatedZone != null)
        {
            if (!LoadType.IsShadeLoadType())
            {
                displayName = String.Format("{0} ({1})", AssociatedZone.Name, Name);
            }
            else
            {
                // The zone is cast to ShadeZone and its group is read with no null check, so a
                // shade leg must sit in a ShadeZone that has a shade group.
                displayName = (AssociatedZone as ShadeZone).ShadeGroupAssignedTo.Name + PathProvider.Separator + Name;
            }
        }
        return displayName;
    }
}

/// <summary>
/// Property to hold gain value
/// </summary>
public uint? Gain
{
    get
    {
        // This reads through the daylight value object, creating it on first access; null means no
        // gain has been set.
        return DaylightValueObject.Gain;
    }
}

/// <summary>
/// Absolute minimum level.
/// </summary>
public byte AbsoluteMinimumLevel
{
    get
    {
        return absoluteMinimumLevel;
    }
    internal set
    {
        // Like the other internal setters in this region, this raises the change and marks the
        // object dirty only when the value actually changes.
        if (absoluteMinimumLevel != value)
        {
            absoluteMinimumLevel = value;
            RaisePropertyChangeAndMarkDirty("AbsoluteMinimumLevel");
        }
    }
}

/// <summary>
///  Gets or sets the Burn In Time.
/// </summary>
public byte BurnInTime
{
    get
    {
        return burnInTime;
    }
    internal set
    {
        if (burnInTime != value)
        {
            burnInTime = value;
            RaisePropertyChangeAndMarkDirty("BurnInTime");
        }
    }
}

/// <summary>
/// Programmable 'default' level assigned to a switch leg controlling an electronic ballast. If ballast supports false off, 
/// this level can specified as 0%, 100%, or somewhere in-between. If false off is not supported, 
/// this level should be set at or close to the low end.
/// </summary>
public byte ElectronicBypassLevel
{
    get
    { return electronicBypassLevel; }
    set
    {
        // Public setters in this class go through SetProperty with the property name, not through
        // a direct field write.
        SetProperty("ElectronicBypassLevel", value);
    }
}

/// <summary>
/// Value of High End Trim.
/// </summary>
public ushort HighEnd
{
    get
    {
        return highEnd;
    }
    set
    {
        // HighEnd and LowEnd are the trim values that IsCustomized compares with the first
        // fixture's trim.
        SetProperty("HighEnd", value);
    }
}

/// <summary>
/// Inrush Delay.
/// </summary>
public byte InrushDelay
{
    get
    {
        return inrushDelay;
    }
    internal set
    {
        if (inrushDelay != value)
        {
            inrushDelay = value;
            RaisePropertyChangeAndMarkDirty("InrushDelay");
        }
    }
}

/// <summary>
/// Lamp run hours threshold.
/// </summary>
public ushort LampRunHoursThreshold
{
    get
    {
        return lampRunHoursThreshold;
    }
    internal set
    {
        if (lampRunHoursThreshold != value)
        {
            lampRunHoursThreshold = value;
            RaisePropertyChangeAndMarkDirty("LampRunHoursThreshold");
        }
    }
}

/// <summary>
/// Value of Low End Trim
/// </summary>
public ushort LowEnd
{
    get
    {
        return lowEnd;
    }
    set
    {
        SetProperty("LowEnd", value);
    }
}

/// <summary>
/// High end derived property
/// </summary>
internal ushort Processor_High_End { get; private set; }

/// <summary>
/// Low end derived property
/// </summary>
internal ushort Processor_Low_End { get; private set; }

/// <summary>
/// Manual override level.
/// </summary>       
public byte ManualOverrideLevel
{
    get
    {
        return manualOverrideLevel;
    }
    set
    {
        SetProperty("ManualOverrideLevel", value);
    }
}

/// <summary>
/// the maximum level that is allowed when at rest
/// </summary>
public byte AbsoluteMaximumLevel
{
    get
    {
        return absoluteMaximumLevel;
    }
    internal set
    {
        if (absoluteMaximumLevel != value)
        {
            absoluteMaximumLevel = value;
            RaisePropertyChangeAndMarkDirty("AbsoluteMaximumLevel");
        }
    }
}

/// <summary>
/// Returns SwitchLeg runtime domain object
/// </summary>
public override IRuntimeDomainObject RuntimeDomainObject
{
    get
    {
        if (null == runtimeSwitchLeg)
        {
            // The runtime object is created on first access and cached for the life of this leg.
            runtimeSwitchLeg = new SwitchLegRuntimeDomainObject(this);
        }
        return runtimeSwitchLeg;
    }
}

/// <summary>
/// Property to capture instance of switch leg number
/// </summary>
public ushort? OuputNumberOnLink
{
    get
    {
        return outputNumberOnLink;
    }
    internal set
    {
        // The value is nullable, so moving between unset and a number also counts as a change.
        if (outputNumberOnLink != value)
        {
            outputNumberOnLink = value;
            RaisePropertyChangeAndMarkDirty("OuputNumberOnLink");
        }
    }
}

/// <summary>
/// Programmable 'default' level assigned to a switch leg controlling an electronic ballast. 
///                 This level will generally be set at 0%.               
/// </summary>       
public byte ProgrammedOffLevel
{
    get
    {
        return programmedOffLevel;
    }
    internal set
    {
        if (programmedOffLevel != value)
        {
            programmedOffLevel = value;
            RaisePropertyChangeAndMarkDirty("ProgrammedOffLevel");
        }
    }
}

/// <summary>
/// Controllable output number
/// </summary>
public string ControllableOutputNumber
{
    get
    {
        return controllableOutputNumber;
    }
    set
    {
        SetProperty("ControllableOutputNumber", value);
    }
}

/// <summary>
/// Feed type
/// </summary>
public string Feed
{
    get { return feed; }
    set { SetProperty("Feed", value); }
}

/// <summary>
/// AFCI.
/// </summary>
public bool AFCI
{
    get { return afci; }
    set { SetProperty("AFCI", value); }
}

/// <summary>
/// ModelInfo of Ballast Interface.
/// </summary>
public ModelInfo BallastInterface
{
    get { return ballastInterface; }
    set { SetProperty("BallastInterface", value); }
}

/// <summary>
/// Gets the ELCD ModelInfo based on the EmergencyType,LoadType and fixturassignment
/// </summary>
public ModelInfo ELCDModelInfo
{
    get
    {
        // A null lazy ID means the ELCD info was never computed, so it is computed here first,
        // with false passed through.
        if (this.lazyLoadedELCDModelInfoID == null)
        {
            this.UpdateELCDInfo(false);
        }
        // An ID of zero or less means there is no ELCD model, and null is returned; otherwise the
        // model info is fetched by ID on every read.
        return lazyLoadedELCDModelInfoID.Value > 0 ? Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo.Fetch(lazyLoadedELCDModelInfoID.Value) : null;
    }
}

/// <summary>
/// Indicates whether the switch leg is a smart load
/// </summary>
public bool IsSmartLoad
{
    get
    {
        // A set ballast interface makes the leg smart on its own. With no fixture assignments the
        // load type decides; otherwise every fixture must be a smart-load fixture.
        if (this.BallastInterface != null || (this.ObservableFixtureAssignments.Count == 0 ? this.LoadType.IsSmartLoadType() : ObservableFixtureAssignments.All(fa => fa.AssignedFixture.IsSmartLoadFixture)))
        {
            return true;
        }
        return false;
    }
}

/// <summary>
/// Property to determine whether an existing switchleg is stair well
/// </summary>
public bool IsStairwellLoad
{
    get
    {
        // This guard matters because All over an empty list returns true, which would make a leg
        // with no fixtures look like a stairwell load.
        if (ObservableFixtureAssignments.Count > 0)
        {
            return ObservableFixtureAssignments.All(fa => fa.AssignedFixture.IsStairwellFixture);
        }
        return false;
    }
}

/// <summary>
/// Property to determine the switchleg has an integrated controller.
/// For a SL of type standard, Smartlight, SCALD Driver they will have an Integrated Controller.
/// </summary>
public bool HasIntegratedController
{
    get
    {
        // As with IsStairwellLoad, an empty list gives false, and every fixture must report an
        // integrated controller.
        if (ObservableFixtureAssignments.Count > 0)
        {
            return ObservableFixtureAssignments.All(fa => fa.AssignedFixture.HasIntegratedController);
        }
        return false;
    }
}

/// <summary>
/// Property to determine if the switchleg has been assigned to a ballast using a ballast link.
/// </summary>
public bool IsAssignedToLink
{
    get
    {
        // This is true only when the controller's parent is an EnclosureDevice whose enclosure
        // model is of type LinkNode. It casts the device's parent to Enclosure without a check.
        EnclosureDevice enclosureDevice = (ZonableControllerAssignedTo?.BelridorParent as EnclosureDevice);
        return enclosureDevice != null && ((Enclosure)enclosureDevice.BelridorParent).ModelInfo.EnclosureInfo.EnclosureType == Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureType.LinkNode;
    }
}

/// <summary>
/// Property to determine if the switchleg is a lighting load
/// </summary>
public bool IsLightingSwitchLeg
{
    // Emergency load types count as lighting even when their required properties type isn't
    // lighting.
    get { return this.LoadType.RequiredLoadTypePropertiesType().IsLighting() || this.LoadType == LoadType.Emergency; }
}

/// <summary>
/// Property to hold the ballast link to which this switchleg is connected to
/// </summary>
public Link AssociatedBallastLink
{
    get
    {
        Link associatedBallastLink = null;
        if (IsAssignedToLink)
        {
            // This is reached only when IsAssignedToLink is true, so the parent is known to be an
            // EnclosureDevice here.
            associatedBallastLink = (ZonableControllerAssignedTo.BelridorParent as EnclosureDevice).LinkToCommunicationsMasterDevice;
        }
        return associatedBallastLink;
    }
}


/// <summary>
/// Property to access GraphicalLinkColorAssociation from switchleg.
/// </summary>
public GraphicalLinkColorAssociation AssociatedGraphicalLinkColorAssociation
{
    get
    {
        GraphicalLinkColorAssociation associatedGraphicalLinkColorAssociation = null;
        Link assoicatedLink = AssociatedBallastLink;
        if (assoicatedLink == null)
        {
            // When there is no ballast link, the first link this leg is assigned to is used
            // instead. The color association is returned only if that link reports one is
            // required.
            assoicatedLink = GetLinksAssignedTo().FirstOrDefault();
        }
        if (assoicatedLink != null && assoicatedLink.IsGraphicalLinkColorAssociationRequired())
        {
            associatedGraphicalLinkColorAssociation = assoicatedLink.AssociatedGraphicalLinkColorAssociation;
        }
        return associatedGraphicalLinkColorAssociation;
    }
}
/// <summary>
/// PMC-18683 Read only list of fixture which will be help in validating fixture distinctness
/// and fetching load level for a switchleg.
/// </summary>
public ReadOnlyCollection<Fixture> AssignedFixture
{
    get
    {
        // A fresh list is built on each call, in fixture-assignment order, so the result is a
        // snapshot that won't follow later changes.
        List<Fixture> assignedFixtures = new List<Fixture>();
        foreach (FixtureAssignment fixtureAssignment in GetFixtureAssignments())
        {
            assignedFixtures.Add(fixtureAssignment.AssignedFixture);
        }
        return assignedFixtures.AsReadOnly();
    }
}

/// <summary>
/// CanAllowSingleFixtureOnly
/// </summary>
public bool CanAllowSingleFixtureOnly
{
    get
    {
        // This is true when no fixture allows multiple fixtures, which includes the case of having
        // no fixtures at all.
        return !ObservableFixtureAssignments.Any(fa => fa.AssignedFixture.CanAllowMultipleFixtures);
    }
}

/// <summary>
/// Checking,mixed fixture settings are enabled or not
/// </summary>
public bool SupportMixingFixturesInLoad
{
    get
    {
        // Mixing is supported only when some fixture allows multiple fixtures, the leg isn't a
        // stairwell load, and the load type's wiring is connectable.
        return !this.CanAllowSingleFixtureOnly && this.IsStairwellLoad == false && this.WiringControlType != WiringControlType.NotConnectable;
    }
}

/// <summary>
/// Is Multiple Fixture Load
/// </summary>
public bool IsMultipleFixtureLoad
{
    get
    {
        // This counts ChildFixtureAssignments, while most other checks here use
        // ObservableFixtureAssignments.
        return ChildFixtureAssignments.Count > 1;
    }
}

/// <summary>
/// Is Switchleg as a Multi Load Type
/// </summary>
public bool IsSwitchLegOfMultiLoadType
{
    // For example, three fixtures with load types A, A and B give two distinct types, so this
    // returns true.
    get { return this.AssignedFixture.Select(x => x.LoadType).Distinct().Count() > 1; }
}

/// <summary>
/// WiringControlType
/// </summary>
public WiringControlType WiringControlType
{
    // The wiring control type is looked up from the load type on every read and is not stored.
    get { return LoadTypeReference.Instance.GetWiringControlTypeForGivenLoadType(this.LoadType); }
}

/// <summary>
/// Returns minimum of high end value in assigned fixtures
/// </summary>
/// <returns></returns>
public ushort MinValueOfHighEnd()
{
    // The lowest physical high end is the highest trim every fixture can reach. For example, 95
    // and 90 give 90. Min throws InvalidOperationException when no fixtures are assigned.
    return AssignedFixture.Min(fixture => fixture.PhysicalHighEnd);
}

/// <summary>
/// Returns maximum of low end value in assigned fixtures
/// </summary>
/// <returns></returns>
public ushort MaxValueOfLowEnd()
{
    // The highest physical low end is the lowest trim every fixture can reach. For example, 1 and
    // 5 give 5. An empty fixture list throws.
    return AssignedFixture.Max(fixture => fixture.PhysicalLowEnd);
}

/// <summary>
/// Returns the maximum of minimum Low End per each loadType in SwitchLeg
/// </summary>
/// <returns></returns>
public ushort MinAllowableLowEnd()
{
    // The strictest per-load-type minimum wins. For example, if the two load types have minimums
    // of 1 and 10, the result is 10.
    return AssignedFixture.Max(fixture => LoadTypeDefaultValues.GetMinAllowableLowEnd(fixture.LoadType));
}

/// <summary>
/// Returns the mimnimum of Maximum Allowable High End per each loadType in the SwitchLeg
/// </summary>
/// <returns></returns>
public ushort MaxAllowableHighEnd()
{
    // The strictest per-load-type maximum wins, so the high end never goes above what any mixed
    // load type allows. An empty fixture list throws.
    return AssignedFixture.Min(fixture => LoadTypeDefaultValues.GetMaxAllowableHighEnd(fixture.LoadType));
}


#endregion

#endregion Switch Leg properties
    }
    #endregion
}
