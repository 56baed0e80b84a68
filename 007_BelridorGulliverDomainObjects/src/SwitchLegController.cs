/*
 * Models one output of a control device: the switch leg (load) assigned to it, the remote
 * controllers that share it, and an optional chain of load-interface boosters with one
 * PowerInterfaceAssignment child per booster. FetchInternal checks pending deletions and the
 * cache, then reads a database row and builds the concrete subclass named by its ObjectType
 * column; WriteProperties writes the object back and computes its component numbers on the way.
 * Changes go through command objects such as AssignItemCommand, which are checked against the
 * business rules registered in the static constructor, while the matching *Internal methods apply
 * each change and its side effects. Booster type and count are set first, and
 * UpdatePowerInterfaceAssignments then resizes the children and spreads fixture wattage across
 * them. Child lists, remote-controller lists, the runtime object and the controllable load-type
 * lists are built on first read and kept.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Collections.ObjectModel;
using System.Net;
using System.Text;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Acts as a zonable controller, a runtime object, a connection endpoint for fixture
    /// assignments, and one side of the association with a DaliEmergencyTestGroup; the interfaces
    /// are served by the members in the runtime, connection and association regions below.
    /// </summary>
    public class SwitchLegController : ZonableControllerBase, IComponent, IRuntimeDomainObject, INotifyPropertyChanged, IConnection, IAssociationObject<SwitchLegController, DaliEmergencyTestGroup>
    {
        #region Fields
        /// <summary>
        /// Upper limit on remote controllers for an ordinary controller;
        /// CanAssignRemoteSwitchLegController checks the same value as a literal 9.
        /// </summary>
        public const int MaxRemoteSwitchLegControllersAssociatedForASwitchLegController = 9;
        /// <summary>
        /// Lower limit that applies when the remote device is a GrafikTController;
        /// CanAssignRemoteSwitchLegController checks it as a literal 4 before the general limit.
        /// </summary>
        public const int MaxRemoteSwitchLegControllersAssociatedForGrafikTSwitchLegController = 4;

        /// <summary>
        /// Created and fetched on first read of ChildPowerInterfaceAssignments;
        /// UpdatePowerInterfaceAssignments keeps its count equal to powerBoosterChainCount.
        /// </summary>
        private PowerInterfaceAssignmentList childPowerInterfaceAssignments; 
        /// <summary>
        /// Null when no booster is chosen; compared by reference everywhere, so two equal but
        /// separate ModelInfo objects count as different.
        /// </summary>
        private Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo powerBoosterModelInfo;
        /// <summary>
        /// Number of boosters in the chain; 0 together with a null model info means no chain, as
        /// RemoveAssociatedPowerBoosterChain sets it.
        /// </summary>
        private int powerBoosterChainCount;
        private AccessoryControlType accessoryControlType;
        private bool isSpare;
        private ushort outputNumber;
        /// <summary>
        /// Written only by the ProcessorSystemID getter, which clears it at the start of each read.
        /// </summary>
        private uint? processorSystemID;
        /// <summary>
        /// Built on the first read of RuntimeDomainObject and reused afterwards.
        /// </summary>
        private SwitchLegControllerRuntimeDomainObject runtimeSwitchLegController;
        /// <summary>
        /// Null until AssignedRemoteSwitchLegControllers is first read, which triggers
        /// FetchAllRemoteSwitchLegControllers.
        /// </summary>
        private AssociationList<RemoteSwitchLegController, SwitchLegController> assignedRemoteSwitchLegControllers;
        private bool isInvalidLoadInterfaceSolution;
        /// <summary>
        /// Cache for ControllableLoadTypeList; once filled it is never rebuilt for this instance.
        /// </summary>
        private ReadOnlyCollection<LoadType> controllableLoadTypeList;
        /// <summary>
        /// Cache for ControllableIntensityLoadTypes, derived from the cached list above.
        /// </summary>
        private ReadOnlyCollection<LoadType> controllableIntensityLoadTypes;

        /// <summary>
        /// Starts as None for new objects; InitializeFromDatabase overwrites it from the stored
        /// byte.
        /// </summary>
        Belridor.Gulliver.Infrastructure.DomainObjectFramework.DimmingCurveType dimmingCurveType = Belridor.Gulliver.Infrastructure.DomainObjectFramework.DimmingCurveType.None;
        #endregion

        #region Business Rules Registration
        /// <summary>
        /// Runs once per type load and registers every rule that guards assigning to or unassigning
        /// from this controller; each pairs this type with a command type and the message key
        /// reported when the rule fails, so a new assignment constraint is added here.
        /// </summary>
        static SwitchLegController()
        {
            RemoteSwitchLegControllerCompatibleWithSwitchLegController.Create(typeof(SwitchLegController), typeof(AssignItemCommand), I18NStringKey.RemoteSwitchLegControllerNotCompatibleWithSwitchLegController);
            CannotAssignZonesOfDifferentAreaOnQSG.Create(typeof(AssignItemCommand), typeof(SwitchLegController), I18NStringKey.CannotAssignZonesOfDifferentAreaOnQSG);
            DaylightSensorMustOnDeviceForLoadDaylighting.Create(typeof(AssignItemCommand), typeof(SwitchLegController), I18NStringKey.DaylightSensorMustBeOnDeviceForLoadDaylighting);
            SwitchLegAssignedToCompatibleSwitchLegController.Create(typeof(SwitchLegController), typeof(AssignItemCommand), I18NStringKey.SwitchLegNotCompatibleWithSwitchLegController);
            RestrictLoadOnSwlcAndBallastLinkTogetherOnSameDevice.Create(typeof(AssignItemCommand), typeof(SwitchLegController), I18NStringKey.CannotAssignLoadOnSwitchLegControllerAndBallastLinkOnSameDevice);
            MaxAssignedZoneCountOnLink.Create(typeof(SwitchLegController), typeof(AssignItemCommand), I18NStringKey.MaxAssignedZoneCountOnLinkExceeded);
            MultiSWLCannotBeAssignedtoZoneWithSWLC.Create(typeof(SwitchLegController), typeof(AssignItemCommand), I18NStringKey.MultiSwitchLegCannotBeAssignedToZoneWithSwitchLegController);
            FixtureProductTypeCompatibleToSwitchLegController.Create(typeof(SwitchLegController), typeof(AssignItemCommand), I18NStringKey.SwitchLegNotCompatibleWithSwitchLegController);
            IsSensorCompatibleToNonEcoDevice.Create(typeof(SwitchLegController), typeof(AssignItemCommand), I18NStringKey.SensorNotCompatibleWithNonEcoDevice);
            LUTELICompatibleDeviceRule.Create(typeof(SwitchLegController), typeof(AssignItemCommand), I18NStringKey.LUTELIDeviceNotCompatible);
            NonEcoDeviceHasLoadsWithSameEmergencyStatus.Create(typeof(SwitchLegController), typeof(AssignItemCommand), I18NStringKey.NonEcoDeviceLoadsMustHaveSameEmergencyStatus);
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(SwitchLegController), typeof(AssignItemCommand), I18NStringKey.PowerAndVoltageNotCompatibleWithSwitchLegController);
            MaxNumOfSwitchLegsOnPowerPanelLinkRule.Create(typeof(SwitchLegController), typeof(AssignItemCommand), I18NStringKey.MaxNumberOfSwitchLegsOnPowerPanelLinkExceeded);
            MaximumLoadSupportedForQSDinPanel.Create(typeof(SwitchLegController), typeof(AssignItemCommand), I18NStringKey.MaxNumberOfSwitchLegsOnPowerPanelLinkExceeded);
            IsAutoLoadTypeCompatibleWithSelectedDevice.Create(typeof(AssignItemCommand), typeof(SwitchLegController), I18NStringKey.AutoLoadTypeNotCompatibleWithSelectedDevice);
            PhaseControlCompatibleForPhaseSelectableDevice.Create(typeof(AssignItemCommand), typeof(SwitchLegController), I18NStringKey.PhaseControlNotCompatibleForPhaseSelectableDevice);
            UniquePhantomHVACZoneUniqueIDPerCoolMaster.Create(typeof(AssignItemCommand), typeof(SwitchLegController), I18NStringKey.PhantomHVACZoneUniqueIDMustBeUniquePerCoolMaster);
            // The only registration tied to UnassignItemCommand; all the others guard assignment.
            CannotUnassignOrDeleteLastThirdPartyHVACZone.Create(typeof(UnassignItemCommand), typeof(SwitchLegController), I18NStringKey.CannotUnassignOrDeleteLastThirdPartyHVACZone);
            Max1000ThirdPartyHVACZonesOnDevice.Create(typeof(AssignItemCommand), typeof(SwitchLegController), I18NStringKey.Max1000ThirdPartyHVACZonesOnDevice);
            UniqueFeedForDevice.Create(typeof(AssignItemCommand), typeof(SwitchLegController), I18NStringKey.FeedMustBeUniqueForDevice);
            RemoteZoneControlShouldBeAssignedOnSameLinkAsTheMasterDevice.Create(typeof(SwitchLegController), typeof(AssignItemCommand), I18NStringKey.RemoteZoneControlMustBeOnSameLinkAsMasterDevice);
            SingleRoomLinkRestrictionsRule.Create(typeof(AssignItemCommand), typeof(SwitchLegController), I18NStringKey.SingleRoomLinkRestrictionViolated);
            NormalEmergencyORThermostatAssignedOnDeviceCannotBeAssignedOnLink.Create(typeof(AssignItemCommand), typeof(SwitchLegController), I18NStringKey.NormalEmergencyOrThermostatOnDeviceCannotBeAssignedOnLink);
            CannotAssignPartitionSensorWithCCOLoadsOnStandaloneQSLink.Create(typeof(AssignItemCommand), typeof(SwitchLegController), I18NStringKey.CannotAssignPartitionSensorWithCCOLoadsOnStandaloneQSLink);
            CannotZoneNonPFCLoadsAndPFCLoads.Create(typeof(SwitchLegController), typeof(AssignItemCommand), I18NStringKey.CannotZoneNonPFCLoadsAndPFCLoads);
            BallastAndFixtureCountWithinRangeForPFCLoads.Create(typeof(SwitchLegController), typeof(AssignItemCommand), I18NStringKey.BallastAndFixtureCountOutOfRangeForPFCLoads);
            OutputsAndInputsForFCShouldBeInSameArea.Create(typeof(SwitchLegController), typeof(AssignItemCommand), I18NStringKey.OutputsAndInputsForFCMustBeInSameArea);
            MaximumPowerLimitForEnclosure.Create(typeof(SwitchLegController), typeof(AssignItemCommand), I18NStringKey.MaximumPowerLimitForEnclosureExceeded);
            ReceptacleControllerCannotControlHigherAmperageReceptacle.Create(typeof(SwitchLegController), typeof(AssignItemCommand), I18NStringKey.ReceptacleControllerCannotControlHigherAmperageReceptacle);
            CanAssignFixtureOnStandAloneLink.Create(typeof(AssignItemCommand), typeof(SwitchLegController), I18NStringKey.CannotAssignFixtureOnStandAloneLink);
            CanConnectMultiControlledZoneRemotely.Create(typeof(SwitchLegController), typeof(AssignItemCommand), I18NStringKey.CannotConnectMultiControlledZoneRemotely);
            MaxSensorLinkAssociationsOnLink.Create(typeof(AssignItemCommand), typeof(SwitchLegController), I18NStringKey.MaxSensorLinkAssociationsOnLinkExceeded);
            CanRemoteAssignZoneOnQSG.Create(typeof(SwitchLegController), typeof(AssignItemCommand), I18NStringKey.CannotRemoteAssignZoneOnQSG);
            RestrictZonableAssignmentOnZonableController.Create(typeof(AssignItemCommand), typeof(SwitchLegController), I18NStringKey.ZonableAssignmentOnZonableControllerRestricted);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets collection of <see cref="PowerInterfaceAssignment" /> children
        /// </summary>
        private PowerInterfaceAssignmentList ChildPowerInterfaceAssignments
        {
            // The list is created with this object as owner and the property name, then filled
            // from storage exactly once, so the first read of a loaded controller touches the
            // database.
            get
            {
                if (childPowerInterfaceAssignments == null)
                {
                    childPowerInterfaceAssignments = new PowerInterfaceAssignmentList(this, "ChildPowerInterfaceAssignments");
                    childPowerInterfaceAssignments.Fetch();
                }
                return childPowerInterfaceAssignments;
            }
        }

        #endregion

        #region Computed Properties

        /// <summary>
        /// Gets a value indicating whether this control is DRP module CCO assignment.
        /// </summary>
        /// <value>True if this control is DRP module CCO assignment; otherwise, false.</value>
        public bool IsDRPModuleCCOAssignment
        {
            // Requires BelridorParent to be a DomainDeviceBase. True only when the device class is
            // a low-cost module, Drp, LomasPlus or LomasPlusFat and every controllable load type
            // is a CCO type.
            get
            {
                DomainDeviceBase device = (DomainDeviceBase)BelridorParent;
                return (device.DeviceClassType.IsLowCostModule() || device.DeviceClassType == DeviceClassType.DRP || device.DeviceClassType == DeviceClassType.LomasPlus || device.DeviceClassType == DeviceClassType.LomasPlusFat) && IsCCOSwitchLegController;
            }
        }

        /// <summary>
        /// Check for SLC on Legacy panel interface
        /// </summary>
        internal bool IsInterfaceForLegacyPanelController
        {
            // True only when the parent is an EnclosureDevice whose own parent is an Enclosure
            // flagged ContainsQSInterfaceForLegacyPanel; any other parent chain gives false
            // without throwing.
            get
            {
                if ((BelridorParent as EnclosureDevice) is EnclosureDevice)
                    if ((BelridorParent as EnclosureDevice).BelridorParent as Enclosure is Enclosure  && ( (BelridorParent as EnclosureDevice).BelridorParent as Enclosure).ContainsQSInterfaceForLegacyPanel)
                        return true;
                return false;
            }
        }

        /// <summary>
        /// Gets or sets the associated zone control UI associated with this switch leg controller.
        /// </summary>
        /// <value>The associated ZoneControlUI object.</value>
         internal ZoneControlUI AssociatedZoneControlUI
        {
            // Scans the parent device's zone control UIs and returns the first one whose
            // associated controller number equals OutputNumber; UIs with no number are skipped,
            // and null comes back when none matches.
            get
            {
                ZoneControlUI associatedZoneControlUI = null;
                foreach (ZoneControlUI zoneControlUI in ((DomainDeviceBase)this.BelridorParent).GetZoneControlUIs())
                {
                    if (zoneControlUI.ZoneControlUIInfo.AssociatedSwitchLegControllerNumber.HasValue)
                        if (zoneControlUI.ZoneControlUIInfo.AssociatedSwitchLegControllerNumber.Value == OutputNumber)
                        {
                            associatedZoneControlUI = zoneControlUI;
                            break;
                        }
                }

                return associatedZoneControlUI;
            }
        }
        /// <summary>
        /// To get associated zone with switchlegController.
        /// Because controls like Zone Control UI, Shade Zone Control UI does not have reference to zone,
        /// hence below property used to return Zone if directly connected to switchleg 
        /// or associated indirectly using Zone control UI. 
        /// </summary>
        /// <value>The associated zone.</value>
        internal Zone AssociatedZone 
        {
            // A directly assigned switch leg wins: when one exists its zone is returned, even if
            // that is null, and the zone control UI is consulted only when no leg is assigned.
            get
            {
                Zone associatedZone = null;

                if (AssignedSwitchLeg != null)
                {
                    associatedZone = AssignedSwitchLeg.AssociatedZone; 
                }
                else if(AssociatedZoneControlUI != null)
                {
                    associatedZone = AssociatedZoneControlUI.AssignedZone; 
                }
                return associatedZone;
            }
        } 
        #endregion

        #region Properties
        /// <summary>
        /// Gets the info associated to the device
        /// </summary>
        public Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo PowerBoosterModelInfo
        {
            get { return powerBoosterModelInfo; }
        }
        /// <summary>
        /// Gets the value of the PowerBoosterChainCount property.
        /// </summary>
        public int PowerBoosterChainCount
        {
            get { return powerBoosterChainCount; }
        }
        /// <summary>
        /// Gets the value of the AccessoryControlType property.
        /// </summary>
        public AccessoryControlType AccessoryControlType
        {
            get { return accessoryControlType; }
            // Raises change and marks dirty only on a real change, so setting the same value twice
            // leaves the object clean.
            internal set
            {
                if (accessoryControlType != value)
                {
                    accessoryControlType = value;
                    RaisePropertyChangeAndMarkDirty("AccessoryControlType");
                }
            }
        }
        /// <summary>
        /// Gets the switchleg assigned to the controller.
        /// </summary>
        /// <value>The assigned switchleg.</value>
        public SwitchLeg AssignedSwitchLeg
        {
            // Null when nothing is assigned or when the assigned zonable is not a SwitchLeg.
            get { return AssignedZonable as SwitchLeg; }
        }
        /// <summary>
        /// Gets the value of the IsSpare property.
        /// </summary>
        public bool IsSpare
        {
            get { return isSpare; }
            internal set
            {
                if (isSpare != value)
                {
                    isSpare = value;
                    RaisePropertyChangeAndMarkDirty("IsSpare");
                }
            }
        }
        /// <summary>
        /// Gets the value of the OutputNumber property.
        /// </summary>
        public ushort OutputNumber
        {
            get { return outputNumber; }
            internal set
            {
                if (outputNumber != value)
                {
                    outputNumber = value;
                    RaisePropertyChangeAndMarkDirty("OutputNumber");
                }
            }
        }

        /// <summary>
        /// Gets the SwitchLegControllerInfo
        /// </summary>
        public virtual SwitchLegControllerInfo SwitchLegControllerInfo
        {
            // Looked up on every read from the parent device's model by OutputNumber, so it
            // follows a change of OutputNumber at once.
            get 
            {
                return ((DomainDeviceBase)this.BelridorParent).ModelInfo.GetSwitchLegControllerInfo(OutputNumber);
            }
        }
        /// <summary>
        /// Gets the Runtime Domain Object to which this switchleg controller belongs
        /// </summary>
        public override IRuntimeDomainObject RuntimeDomainObject
        {
            // Created on first read and kept; LoadAllObjectsFromDB reads this property only to
            // force that creation.
            get
            {
                if (runtimeSwitchLegController == null)
                {
                    runtimeSwitchLegController = new SwitchLegControllerRuntimeDomainObject(this);
                }
                return runtimeSwitchLegController;
            }
        }

        /// <summary>
        /// Gets the list of Remote Switch Leg Controllers which are assigned to this instance
        /// </summary>
        private AssociationList<RemoteSwitchLegController, SwitchLegController> AssignedRemoteSwitchLegControllers
        {
            get
            {
                if (assignedRemoteSwitchLegControllers == null)
                {
                    FetchAllRemoteSwitchLegControllers();
                }
                return assignedRemoteSwitchLegControllers;
            }
        }

        /// <summary>
        /// Gets the processor system ID.
        /// </summary>
        /// <value>The processor system ID.</value>
        private uint? ProcessorSystemID
        {
            // Walks the parent type: a control station or enclosure device uses its controlling
            // processor's system, a processor uses its own. When no branch matches, null is
            // returned.
            get
            {
                processorSystemID = null;
                if ((this.BelridorParent is ControlStationDevice) && ((ControlStationDevice)this.BelridorParent).ControllingProcessor != null && ((ControlStationDevice)this.BelridorParent).ControllingProcessor.ProcessorSystemAssignedTo != null)
                    processorSystemID = ((ControlStationDevice)this.BelridorParent).ControllingProcessor.ProcessorSystemAssignedTo.Id;
                else if ((this.BelridorParent is EnclosureDevice) && ((EnclosureDevice)this.BelridorParent).ControllingProcessor != null && ((EnclosureDevice)this.BelridorParent).ControllingProcessor.ProcessorSystemAssignedTo != null)
                    processorSystemID = ((EnclosureDevice)this.BelridorParent).ControllingProcessor.ProcessorSystemAssignedTo.Id;
                else if ((this.BelridorParent is Processor) && ((Processor)this.BelridorParent).ProcessorSystemAssignedTo != null)
                    processorSystemID = ((Processor)this.BelridorParent).ProcessorSystemAssignedTo.Id;
                return processorSystemID;
            }
        }

        /// <summary>
        /// Gets the compatible loadInterface modelInfos for this switchlegController.
        /// </summary>
        public ReadOnlyCollection<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo> CompatibleLoadInterfaceModelInfos
        {
            // Asks the parent device for the interface list of this output number;
            // CloneLoadInterfaces compares these lists between source and pasted copy.
            get
            {
                return (this.BelridorParent as DomainDeviceBase).GetCompatibleLoadInterfaceListForSwitchLegController(this.OutputNumber); 
            }
        }

        /// <summary>
        /// Gets a value indicating whether the loadInterface solution is a valid solution or not
        /// </summary>
        public bool IsInvalidLoadInterfaceSolution
        {
            get
            {
                return isInvalidLoadInterfaceSolution;
            }
            // Same change-only pattern as the other setters; InitializeFromDatabase bypasses it
            // and writes the field directly.
            internal set
            {
                if (isInvalidLoadInterfaceSolution != value)
                {
                    isInvalidLoadInterfaceSolution = value;
                    RaisePropertyChangeAndMarkDirty("IsInvalidLoadInterfaceSolution");
                }
            }
        }

        /// <summary>
        /// Gets the collection of top-level load interface modelInfos the switchleg controller is compatible with
        /// </summary>
        public ReadOnlyCollection<LoadType> ControllableLoadTypeList
        {
            // Computed on first read and then kept, so later changes to the project location or
            // the preference do not affect an instance that has already filled the cache.
            get
            {
                if (controllableLoadTypeList == null)
                {
                    Project openProject = Project.Fetch();
                    var location = LocationCountryInfo.Fetch(openProject.SelectedState.LocationCountry.Id);
                    // The preference value is converted to bool; when it is set, or the project is
                    // a demo, the controller's full list is used without location filtering.
                    bool allowAllDevices = Convert.ToBoolean(Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.AllowAllDevices, PreferenceTypes.Device));
                    if (openProject.IsDemoProject || allowAllDevices)
                    {
                        this.controllableLoadTypeList = this.SwitchLegControllerInfo.ControllableLoadTypeList;
                    }                
                    else
                    {

                        // Keeps only the load types the product data allows in the selected
                        // country; for example, a controller list of A, B, C and a location list
                        // of B, C, D gives B, C, in the controller list's order.
                        this.controllableLoadTypeList = this.SwitchLegControllerInfo.ControllableLoadTypeList.Intersect(ProductInfo.Instance.GetLoadTypesForCurrentLocation(location)).ToList().AsReadOnly();
                    }
                }
                return this.controllableLoadTypeList;
            }
        }
        /// <summary>
        /// Gets the  load types which support Intensity based on load type
        /// </summary>
        public ReadOnlyCollection<LoadType> ControllableIntensityLoadTypes
        {
            get
            {
                if (controllableIntensityLoadTypes == null)
                {

                    // Takes the Value of each pair from the intensity helper and intersects it
                    // with ControllableLoadTypeList, so the result is always a subset of that list
                    // and in its order.
                    this.controllableIntensityLoadTypes = this.ControllableLoadTypeList.Intersect(ProductInfoHelper.GetIntensityLoadTypesWithDisplayString().Select(list=>
                        {
                        return list.Value;
                    })).ToList().AsReadOnly();
                }
                return this.controllableIntensityLoadTypes;
            }
        }
        /// <summary>
        /// Gets a value indicating whether the SwitchLeg is cco or not
        /// </summary>
        internal bool IsCCOSwitchLegController
        {
            get
            {
                // Uses All, which returns true for an empty list, so a controller with no
                // controllable load types counts as CCO; ConnectionTypes and
                // IsDRPModuleCCOAssignment depend on this.
                return this.ControllableLoadTypeList.All(loadtype => loadtype.IsCCOLoadType());
            }
        }
        /// <summary>
        /// Gets or sets the value of the DimmingCurveType property.
        /// </summary>
        public Belridor.Gulliver.Infrastructure.DomainObjectFramework.DimmingCurveType DimmingCurveType
        {
            get 
            { 
                return dimmingCurveType; 
            }
            // Ignores equal values; a different value is routed through SetProperty rather than
            // written to the field directly.
            set
            {
                if (value != dimmingCurveType)
                {
                   
                    SetProperty("DimmingCurveType", value);
                    
                }
            }
        }
        #endregion

        #region Static Methods & Constructors

        /// <summary>
        /// Fetches the object with the given id. Can return null if not found.
        /// Do not call this method directly, outside of rule or command Execute context.
        /// </summary>
        /// <param name="id">The id.</param>
        private static SwitchLegController FetchInternal(uint id, IBelridorDataReader reader)
        {
            // An id pending deletion under any of the seven controller object types gives null
            // before the cache or database is touched, so a deleted controller cannot be loaded
            // again by id.
            if (DeleteManager.IsContained(new ObjectType[] { ObjectType.SwitchLegController, ObjectType.HVACSwitchLegController, ObjectType.MotorSwitchLegController,
                ObjectType.ShadeTopSwitchLegController, ObjectType.ShadeBottomSwitchLegController, ObjectType.ChannelSwitchLegController, ObjectType.DaliEmergencySwitchLegController }, id))
                return null;

            // One cache lookup covers all subclass object types, because the caller only knows the
            // id and not which subclass the row holds.
            SwitchLegController switchLegController = Cache.GetCache().Get(new ObjectType[] { ObjectType.SwitchLegController, ObjectType.HVACSwitchLegController,
                ObjectType.ChannelSwitchLegController, ObjectType.DaliEmergencySwitchLegController,
                ObjectType.MotorSwitchLegController, ObjectType.ShadeTopSwitchLegController, ObjectType.ShadeBottomSwitchLegController }, id) as SwitchLegController;

            if (switchLegController == null)
            {
                // With no reader supplied, a single-row query is run by id and a missing row
                // leaves the result null; a supplied reader must already be positioned on the row
                // to read, as LoadAllObjectsFromDB does.
                if (reader == null)
                {
                    using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_SwitchLegController"))
                    {
                        dbProvider.Add("@InpSwitchLegControllerID", id);
                        reader = dbProvider.ExecuteReader();
                        if (reader.Read())
                        {
                            switchLegController = FetchSwitchLegController(reader);
                        }
                    }
                }
                else
                {
                    switchLegController = FetchSwitchLegController(reader);
                }
            }
            // Every path, including a cache hit or null, passes through ValidateAndReturn before
            // reaching the caller.
            return ValidateAndReturn<SwitchLegController>(switchLegController);
        }

        /// <summary>
        /// Fetches the switch leg controller property.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns></returns>
        private static SwitchLegController FetchSwitchLegController(IBelridorDataReader reader)
        {
            // Chooses the concrete class from the row's ObjectType column; unknown or plain types
            // fall to the base class, and the shade types share ShadeSwitchLegController, which
            // receives the exact type.
            SwitchLegController switchLegController;
            ObjectType objectType = (ObjectType)reader.GetUInt32("ObjectType").Value;
            switch (objectType)
            {
                case ObjectType.ChannelSwitchLegController:
                    switchLegController = new ChannelSwitchLegController();
                    break;
                case ObjectType.DaliEmergencySwitchLegController:
                    switchLegController = new DaliEmergencySwitchLegController();
                    break;
                case ObjectType.MotorSwitchLegController:
                    switchLegController = new MotorSwitchLegController();
                    break;
                case ObjectType.ShadeSwitchLegController:
                case ObjectType.VenetianBlindSwitchLegController:
                case ObjectType.ShadeTopSwitchLegController:
                case ObjectType.ShadeBottomSwitchLegController:
                    switchLegController = new ShadeSwitchLegController(objectType);
                    break;
                case ObjectType.HVACSwitchLegController:
                    switchLegController = new HVACSwitchLegController();
                    break;
                default:
                    switchLegController = new SwitchLegController();
                    break;
            }
            // The new instance fills itself from the same row and adds itself to the cache there,
            // so the next fetch of this id is a cache hit.
            switchLegController.InitializeFromDatabase(reader);
            return switchLegController;
        }
       
        /// <summary>
        /// Initializes a new instance of the <see cref="SwitchLegController"/> class.
        /// </summary>
        protected SwitchLegController()
        {
            // Used for loading from the database: sets only the object type and leaves every other
            // field to InitializeFromDatabase.
            ObjectType = ObjectType.SwitchLegController;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="SwitchLegController"/> class.
        /// </summary>
        /// <param name="name">The name of the switch leg controller.</param>
        /// <param name="outputNumber">The number of the output on the parent unit.</param>
        /// <param name="belridorParent">The parent.</param>
        private SwitchLegController(string name, ushort outputNumber, DomainDeviceBase belridorParent) : this(ObjectType.SwitchLegController, name, outputNumber, belridorParent) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SwitchLegController"/> class.
        /// </summary>
        /// <param name="obectType">Type of the object.</param>
        /// <param name="name">The name of the switch leg controller.</param>
        /// <param name="outputNumber">The number of the output on the parent unit.</param>
        /// <param name="belridorParent">The parent.</param>
        protected SwitchLegController(ObjectType obectType, string name, ushort outputNumber, DomainDeviceBase belridorParent)
            : base(obectType, name, belridorParent)
        {
            // The field is written directly before UpdateAccessoryControlType runs, because that
            // method reads the parent, not the output number.
            this.outputNumber = outputNumber;
            // For a GrafikT control-station parent this sets the lockout type through the property
            // setter, so a new controller of that kind starts dirty with a change notification.
            UpdateAccessoryControlType();
        }
        

        /// <summary>
        /// Creates an instance of the SwitchLegController with the given properties.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="outputNumber">Output number of the switch leg controller.</param>
        /// <returns>The instance of the SwitchLegController is returned.</returns>
        internal static SwitchLegController Create(string name, ushort outputNumber, DomainDeviceBase belridorParent)
        {
            return new SwitchLegController(name, outputNumber, belridorParent);
        }
        /// <summary>
        /// If the object is not in the cache, a new one is created.
        /// Else the cached version of object is returned.
        /// </summary>
        internal static SwitchLegController CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // Reads the id from the current row and passes the reader on, so a cached instance is
            // returned unchanged and only an uncached row is materialised.
            return FetchInternal(GetSwitchLegControllerIdFromReader(reader), reader);
        }
        /// <summary>
        /// Fetches the object with the given id. Can return null if not found.
        /// </summary>
        /// <param name="id">The id.</param>
        public static SwitchLegController Fetch(uint id)
        {
            return FetchInternal(id, null);
        }
        /// <summary>
        /// Gets the Switch Leg Controller Id from data reader.
        /// </summary>
        /// <param name="reader">The reader containing the database record.</param>
        /// <returns></returns>
        public static uint GetSwitchLegControllerIdFromReader(IBelridorDataReader reader)
        {
            return reader.GetUInt32("SwitchLegControllerID").Value;
        }

        /// <summary>
        /// Gets the Switch Leg Controller from reader and adds it to the cache
        /// </summary>
        /// <param name="reader">The reader.</param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            #region Security
            // Rejects a null reader with the framework's argument exception before any row is
            // read.
            if (reader == null)
                throw new BelridorInvalidArgumentException(I18NStringKey.InvalidArgument_ArgumentIsNull, "reader");
            #endregion

            // The outer loop walks every result set and the inner loop every row, so one reader
            // can carry controllers from several queries.
            do
            {
                while (reader.Read())
                {
                    SwitchLegController controller = CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    if (controller != null && Cache.GetCache().LoadRuntimeDomainObjects)
                    {
                        // The local is never used; reading RuntimeDomainObject is what creates and
                        // keeps the runtime wrapper when the cache asks for runtime objects to be
                        // loaded.
                        var runtimeObject = controller.RuntimeDomainObject;
                    }
                }
            } while ((reader.NextResult()));
        }

        /// <summary>
        /// Fetches the switch Leg Controller instance from database.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_SwitchLegController"))
            {
                dbProvider.Add("@InpSwitchLegControllerID", id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                if (reader.Read())
                {
                    FetchSwitchLegController(reader);
                }
            }
        }

        /// <summary>
        /// Initializes the switch leg controller from the database record.
        /// </summary>
        /// <param name="reader">The reader.</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay suppressed while fields are filled; most fields are assigned directly,
            // so no dirty marking or validation happens during the load.
            SuppressEvent = true;
            id = GetSwitchLegControllerIdFromReader(reader);
            // The where-used, template and parent values are read before Cache.Add, so the cached
            // object already carries its identity and parent reference.
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            SetWhereUsed(whereUsedId);
            name = reader.GetNotNullString("Name");
            databaseRevision = reader.GetUInt16("DatabaseRevision").Value;
            sortOrder = reader.GetNotNullInt32("SortOrder");
            // Byte columns are cast straight to their enums; no range check is made on the stored
            // value.
            accessoryControlType = (AccessoryControlType)reader.GetByte("AccessoryControlType");
            isSpare = reader.GetBool("IsSpare");
            outputNumber = reader.GetUInt16("OutputNumber").Value;
            // The parent is stored as a lazy reference and resolved on first use of BelridorParent,
            // so loading a controller does not load its device.
            SetParent((ObjectType)reader.GetUInt16("ParentDeviceType").Value, reader.GetUInt32("ParentDeviceID"));
            // A null id leaves powerBoosterModelInfo null, meaning no booster chain.
            uint? powerBoosterModelInfoId = reader.GetUInt32("PowerBoosterModelInfoId");
            if (powerBoosterModelInfoId.HasValue)
            {
                powerBoosterModelInfo = ModelInfoController.GetController().GetModelInfo(powerBoosterModelInfoId.Value);
            }
            powerBoosterChainCount = reader.GetNotNullInt32("PowerBoosterChainCount");
            isInvalidLoadInterfaceSolution = reader.GetBool("IsInvalidLoadInterfaceSolution");
            dimmingCurveType = (Belridor.Gulliver.Infrastructure.DomainObjectFramework.DimmingCurveType)reader.GetByte("DimmingCurveType");
            // The instance is cached before the DALI emergency test group is resolved, so it is
            // already in the cache while that group loads its assigned controllers.
            Cache.GetCache().Add(this);
            // Loading the group's assigned controllers is done only for its side effect of wiring
            // the association; the returned list is discarded.
            uint? daliEmergencyTestGroupId = reader.GetUInt32("DaliEmergencyTestGroupId");
            if (daliEmergencyTestGroupId.HasValue)
            {
                DaliEmergencyTestGroup daliEmergencyTestGroup = DaliEmergencyTestGroup.Fetch(daliEmergencyTestGroupId.Value);
                if (daliEmergencyTestGroup != null)
                {
                    daliEmergencyTestGroup.GetAssignedSwitchLegControllers();
                }
            }
            // Events are turned back on and the object is marked as loaded from storage before the
            // Xid check, so a freshly generated Xid follows its own rules for dirtiness.
            SuppressEvent = false;
            MarkOld();
            xid = reader.GetString("Xid");
            // A row with no stored Xid gets one generated here, so every loaded controller has
            // one.
            if (xid == null)
            {
                generateXID(true);
            }
            // Runs last, once id, parent and cache entry are all in place.
            CreateAssignedZonable();
        }

        #endregion

        #region DeleteMethods
        /// <summary>
        /// Deletes all the dependents.
        /// </summary>
        protected override void DeleteDescendants()
        {
            // Deletes all booster assignment children when this controller is deleted; remote
            // controllers and the switch leg are not children and are not deleted here.
            ChildPowerInterfaceAssignments.DeleteAll();
        }
        /// <summary>
        /// Deletes the switch leg controller.
        /// </summary>
        protected override void DeleteInternal()
        {
            // The daylighting sensor is removed from the link while the switch leg is still
            // assigned, because the lookup goes through that leg; the base delete comes after.
            if (this.AssignedSwitchLeg != null)
                UnassignDaylightingSensorFromLink(this.AssignedSwitchLeg);
            
            base.DeleteInternal();
        }
        #endregion

        #region Copy-Paste Methods
        /// <summary>
        /// Copies the parent type specific properties to target.
        /// </summary>
        /// <param name="target">The target.</param>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            // Copies only output number, accessory type and spare flag through their setters, so
            // the target is marked dirty; booster values are carried over separately by
            // CloneLoadInterfaces.
            var s = (SwitchLegController)target;
            s.OutputNumber = this.OutputNumber;
            s.AccessoryControlType = this.AccessoryControlType;
            s.IsSpare = this.IsSpare;
        }
        /// <summary>
        /// Copies the single child property.
        /// </summary>
        /// <param name="target">The target.</param>
        internal override void CopySingleChildProperty(DomainObjectBase target)
        {
            // Uses an is-check, so subclasses of SwitchLegController also receive the copy; any
            // other target type is ignored silently.
            if (target is Belridor.Gulliver.DomainObjects.SwitchLegController )
                CopySingleChildPropertyInternal(target);
        }
        /// <summary>
        /// Clones the associations.
        /// </summary>
        internal override void CloneAssociations()
        {
            // Does nothing unless this controller has a leg and was itself copied, since the
            // pasted target is found through the clipboard cache.
            if (AssignedSwitchLeg != null && ClipboardContext.Instance.Cache.ContainsKey(this))
            {
                //With Shade on RA2Select or Resi Panel, associated zone should be cloned before asigning new switchleg
                if (!PasteTypes.ShadeZone.IsInProgress() && !PasteTypes.Zone.IsInProgress() && this.AssignedSwitchLeg.AssociatedZone != null)
                {
                    this.AssignedSwitchLeg.AssociatedZone.CloneAssociations();
                }
                // The pasted controller is looked up in the clipboard cache, keyed by this source
                // instance.
                var target = (SwitchLegController)ClipboardContext.Instance.Cache[this];
                // The leg is reassigned only when it was copied as well; otherwise the pasted
                // controller keeps no leg.
                if (ClipboardContext.Instance.Cache.ContainsKey(this.AssignedSwitchLeg))
                {
                    var targetSwitchLeg = (SwitchLeg)ClipboardContext.Instance.Cache[this.AssignedSwitchLeg];
                    // When the source leg's first fixture is user-defined but the copy's is not,
                    // the leg's own associations are cloned first; both legs are assumed to have
                    // at least one fixture assignment.
                    if (this.AssignedSwitchLeg.ChildFixtureAssignments[0].AssignedFixture.IsUserDefined && !targetSwitchLeg.ChildFixtureAssignments[0].AssignedFixture.IsUserDefined)
                    {
                        this.AssignedSwitchLeg.CloneAssociations();
                    }
                    try
                    {
                        // Skipped when the copy already holds that leg, so running the clone twice
                        // does not assign twice.
                        if (target.AssignedSwitchLeg != targetSwitchLeg)
                        {
                            target.AssignSwitchLeg(targetSwitchLeg);
                            // Graphical data is taken from the source leg, and is cloned only
                            // after the assignment succeeded.
                            var graphicalData = this.AssignedSwitchLeg.GraphicalData;
                            if (graphicalData != null)
                            {
                                graphicalData.CloneInternal();
                            }
                        }
                    }
                    catch (PreValidationException exception)
                    {
                        // A failed rule check is reported against the pasted leg's default
                        // graphical object, or its first assigned one, instead of stopping the
                        // paste.
                        ProjectDomainObjectBase relatedDomainObject = targetSwitchLeg.GetDefaultGraphicalObject() ?? targetSwitchLeg.GetAssignedGraphicalObjects().FirstOrDefault();
                        HandleCopyPasteException(exception, relatedDomainObject);
                    }
                }
            }
        }
        /// <summary>
        /// Clones the load interfaces of the switch leg controller to its pasted copy.
        /// </summary>
        internal void CloneLoadInterfaces()
        {
            // Like CloneAssociations, this acts only for a copied controller that has a leg.
            if (this.AssignedSwitchLeg != null && ClipboardContext.Instance.Cache.ContainsKey(this))
            {
                var target = (SwitchLegController)ClipboardContext.Instance.Cache[this];
                bool allSWLsSameVoltage = (target.BelridorParent as DomainDeviceBase).SupportsLoadsOfSameVoltage();
                // The booster is copied only if the pasted controller lists the same booster model
                // as compatible.
                if (target.CompatibleLoadInterfaceModelInfos.Contains(PowerBoosterModelInfo))
                {
                    // When the device needs loads of the same voltage, copying also requires the
                    // source to list at least as many compatible interfaces as the target; for
                    // example, 3 source against 5 target skips the copy.
                    if (!allSWLsSameVoltage || CompatibleLoadInterfaceModelInfos.Count >= target.CompatibleLoadInterfaceModelInfos.Count)
                    // To avoid unwanted creation of AF channels when devices voltages are differnt (QSA-8283)
                    {
                        // Goes through UpdateLoadInterface, so the copy's PowerInterfaceAssignment
                        // children are resized and filled as well.
                        target.UpdateLoadInterface(PowerBoosterModelInfo, PowerBoosterChainCount);
                    }
                }
            }
        }


        #endregion

        #region Computed properties and methods
        /// <summary>
        /// To update dimmimg curve type based on selected load type
        /// </summary>
        public void UpdateDimmingCurveType()
        {
            // With no leg the dimming curve is left unchanged; otherwise it follows the leg's load
            // type through the property setter.
            if (this.AssignedSwitchLeg != null)
                DimmingCurveType = AssignedSwitchLeg.LoadType.GetDimmingCurve();
        }
        /// <summary>
        /// Unassign the switch leg controller from the DALI Emergency Test Group if its a Dali Emergency Controller.
        /// </summary>
        private void UnAssignControllerFromDaliEmergencyTestGroup()
        {
            // No-op when the controller belongs to no test group.
            if (DaliEmergencyTestGroupAssignedTo != null)
                DaliEmergencyTestGroupAssignedTo.UnassignSwitchLegController(this);
        }

        #endregion

        #region Clone Methods


        /// <summary>
        /// Returns <c>true</c> if this instance is clone annoator.
        /// Additional specific checlks are done in implemented classes.
        /// </summary>
        /// <param name="cloneDomainObject">The clone domain object.</param>
        /// <returns>
        /// 	<c>true</c> if [is clone annoator] [the specified clone domain object]; otherwise, <c>false</c>.
        /// </returns>
        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            // Casts without a check, so the argument must be a SwitchLegController. Five fields
            // are compared, with the booster model compared by reference; name and assigned leg do
            // not matter.
            SwitchLegController switchLegController = (SwitchLegController)cloneDomainObject;
            if (switchLegController.OutputNumber != OutputNumber
                || switchLegController.AccessoryControlType != AccessoryControlType
                || switchLegController.IsSpare != IsSpare
                || !ReferenceEquals(switchLegController.PowerBoosterModelInfo, PowerBoosterModelInfo)
                || switchLegController.PowerBoosterChainCount != PowerBoosterChainCount)
            {
                return false;
            }
            return true;
        } 
        #endregion

        #region Properties Setters

        /// <summary>
        /// Pre-validation runs before any change, so a rule failure leaves every property
        /// untouched. The previous value is returned, presumably for undo; unknown names go to the
        /// base class.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            //Prevalidate
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            object currentValue;
            switch (propertyName)
            {
                case "AccessoryControlType":
                    currentValue = AccessoryControlType;
                    this.AccessoryControlType = (AccessoryControlType)propertyValue;
                    break;
                case "IsSpare":
                    currentValue = IsSpare;
                    this.IsSpare = (bool)propertyValue;
                    break;
                case "OutputNumber":
                    currentValue = OutputNumber;
                    this.OutputNumber = (ushort)propertyValue;
                    break;
                // Notifies only when the helper reports a change; the helper also clears a ballast
                // interface on the leg and refreshes its graphic. PowerInterfaceAssignment
                // children are not resized on this path.
                case "PowerBoosterModelInfo":
                    currentValue = PowerBoosterModelInfo;
                    if (UpdateLoadInterfaceModelInfo((Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo)propertyValue))
                        RaisePropertyChangeAndMarkDirty("PowerBoosterModelInfo");
                    break;
                case "PowerBoosterChainCount":
                    currentValue = PowerBoosterChainCount;
                    // The count is stored without a range check; UpdateAssociatedPowerBoosterChain
                    // is the path that checks it against MaxChainCount.
                    if (UpdateLoadInterfaceCount((int)propertyValue))
                        RaisePropertyChangeAndMarkDirty("PowerBoosterChainCount");
                    break;
                // Unlike the other cases, this one raises change and marks dirty even when the
                // value is unchanged.
                case "DimmingCurveType":
                    currentValue = dimmingCurveType;
                    dimmingCurveType = (Belridor.Gulliver.Infrastructure.DomainObjectFramework.DimmingCurveType)propertyValue;
                    RaisePropertyChangeAndMarkDirty("DimmingCurveType");
                    break;
                default:
                    currentValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return currentValue;
        } 
        #endregion

        /// <summary>
        /// True only when the model has enclosure-device data and is a fan controller, a fake
        /// BACnet HVAC controller, or either BACnet thermostat controller type; everything else
        /// gives false.
        /// </summary>
        public override bool CanBeDeletedExternally()
        {
            var modelInfo = this.SwitchLegControllerInfo.ModelInfo;
            if (modelInfo.EnclosureDeviceInfo != null &&
                (modelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.FanController
                || modelInfo.IsFakeBacNetHvacController()
                || modelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.BACnetThermostatController 
                || modelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.BACnetThermostatController2020))
                return true;
            else 
                return false;
        }

                /// <summary>
        /// Sets the template ID based on the parent.
        /// </summary>
        internal override void SetTemplateIDBasedOnParent()
        {
            // The parent's template ID is set before this object's own, so the base call runs
            // after the parent has been updated.
            this.BelridorParent.SetTemplateIDBasedOnParent();
            base.SetTemplateIDBasedOnParent();
        }

        /// <summary>
        /// Determines whether the specified power booster model info is power booster compatible.
        /// </summary>
        /// <param name="powerBoosterModelInfo">The power booster model info.</param>
        /// <returns>
        /// 	<c>true</c> if the specified power booster model info is power booster compatible; otherwise, <c>false</c>.
        /// </returns>
        private bool IsPowerBoosterCompatible(Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo powerBoosterModelInfo)
        {
            // Uses the first controller info of the parent model only and compares each lazily
            // loaded interface by reference; the parent must be a ControlStationDevice.
            foreach (ReferenceLazyLoad<uint, ModelInfoObjectType, global::Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo> lazyLoadLoadInterface in (this.BelridorParent as ControlStationDevice).ModelInfo.SwitchLegControllerInfoList[0].CompatibleLoadInterfaceList)
            {
                if (ReferenceEquals(lazyLoadLoadInterface.Value, powerBoosterModelInfo))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Updates the associated power booster chain.
        /// </summary>
        /// <param name="modelInfo">The model info.</param>
        /// <param name="chainCount">The chain count.</param>
        public void UpdateAssociatedPowerBoosterChain(Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo, int chainCount)
        {
            // Checks run in a fixed order: model present, model is a load interface, compatible
            // with this device, then count in range. The first failure throws
            // PreValidationException and nothing is changed.
            if (modelInfo == null)
            {
                throw new PreValidationException(I18NStringKey.log_38802_DeviceUpdateCommand_ValueNotProvidedForLoadboosterType);
            }
            if (modelInfo.LoadInterfaceInfo == null)
            {
                throw new PreValidationException(I18NStringKey.log_38803_DeviceUpdateCommand_ModelInfoPropertyNotUpdatedCorrectly);
            }
            if (!IsPowerBoosterCompatible(modelInfo))
            {
                throw new PreValidationException(I18NStringKey.log_38804_DeviceUpdateCommand_PowerboosterModelInfoNotCompatible);
            }
            // The count must lie between 1 and MaxChainCount; with a maximum of 4, 0 and 5 are
            // rejected and 1 to 4 pass.
            if (chainCount < 1 || chainCount > modelInfo.LoadInterfaceInfo.MaxChainCount)
            {
                throw new PreValidationException(I18NStringKey.log_38805_DeviceUpdateCommand_InvalidLoadInterfaceCount);
            }
            
            // Each field is set and announced only on change, and the children are not resized
            // here, unlike UpdateLoadInterface.
            if ((PowerBoosterModelInfo == null) || (!ReferenceEquals(PowerBoosterModelInfo, modelInfo)))
            {
                powerBoosterModelInfo = modelInfo;
                RaisePropertyChangeAndMarkDirty("PowerBoosterModelInfo");
            }
            if ((PowerBoosterChainCount != chainCount))
            {
                powerBoosterChainCount = chainCount;
                RaisePropertyChangeAndMarkDirty("PowerBoosterChainCount");
            }

           

        }

        /// <summary>
        /// Removes the associated power booster chain.
        /// </summary>
        public void RemoveAssociatedPowerBoosterChain()
        {
            // Resets to the no-chain state of a null model and count 0, announcing each field only
            // if it changed.
            if (powerBoosterModelInfo != null)
            {
                powerBoosterModelInfo = null;
                RaisePropertyChangeAndMarkDirty("PowerBoosterModelInfo");
            }
            if (powerBoosterChainCount != 0)
            {
                powerBoosterChainCount = 0;
                RaisePropertyChangeAndMarkDirty("PowerBoosterChainCount");
            }
        }

        /// <summary>
        /// Works out which booster models could drive the given leg on this output. The device's
        /// parameters are copied with this output's entry replaced by the leg's zone parameters, so
        /// the calculation runs as if the leg were already assigned here.
        /// </summary>
        public ReadOnlyCollection<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo> GetLoadInterfacesForSwitchLeg(SwitchLeg switchLeg, bool checkForMinWattage)
        {
            List<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo> allowedLoadInterfaces = new List<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo>();
            Project project = Project.Fetch();
            ZoneParameters paramters = switchLeg.GetZoneParameters();
            DeviceParameters parameters = ((DomainDeviceBase)BelridorParent).GetDeviceParameters();
            parameters.DeviceProperties[OutputNumber] = paramters;
            // The calculator returns results per output number; only the entry for this
            // OutputNumber is used, and no entry gives an empty list.
            Dictionary<ushort, List<MultiSwitchlegLoadInterfaceCalculationResult>> loadInterfaceList = LoadInterfaceCalculator.MultiSwitchLegDeviceCalculator(parameters, checkForMinWattage);
            if (loadInterfaceList.ContainsKey(OutputNumber))
            {
                foreach (LoadInterfaceCalculationResult loadInterfaceModelInfo in loadInterfaceList[OutputNumber])
                {
                    // A result with no model passes both the project filter and the allow check; a
                    // real model must be listed as filtered by the project and allowed as an
                    // interface.
                    if ((loadInterfaceModelInfo.LoadInterfaceModelInfo == null) ||
                        (loadInterfaceModelInfo.LoadInterfaceModelInfo != null && project.IsModelFiltered(loadInterfaceModelInfo.LoadInterfaceModelInfo)))
                    {
                        if (loadInterfaceModelInfo.LoadInterfaceModelInfo == null || DomainObjectUtilities.IsInterfaceAllowed(loadInterfaceModelInfo.LoadInterfaceModelInfo))
                        {
                            // The emergency check uses the leg's current controller, not this one,
                            // and null models reach it too, so null entries can appear in the
                            // returned list.
                            if (((DomainDeviceBase)BelridorParent).IsInterfaceCompatibleWithEmergencyController(loadInterfaceModelInfo.LoadInterfaceModelInfo, switchLeg.SwitchLegControllerAssignedTo))
                                allowedLoadInterfaces.Add(loadInterfaceModelInfo.LoadInterfaceModelInfo);
                        }
                    }
                }
            }
            return allowedLoadInterfaces.AsReadOnly();
        }


        #region Add and Move children Methods

        /// <summary>
        /// Adds new child.
        /// </summary>
        /// <param name="childObjectType">Type of the child object.</param>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType)
        {
            // Only PowerInterfaceAssignment children are supported; every other type throws
            // NotSupportedException. The other overloads follow the same rule and differ only in
            // passing a name and/or an index.
            if (childObjectType == ObjectType.PowerInterfaceAssignment)
            {
                return ChildPowerInterfaceAssignments.AddNew();
            }

            throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.NotSupported_ThisTypeOfOperationIsNotPermittedWithChildTypeWithinTheCurrentObject, childObjectType.ToString(), this.ObjectType.ToString()));
        }

        /// <summary>
        /// Adds new child.
        /// </summary>
        /// <param name="childObjectType">Type of the child object.</param>
        /// <param name="name"></param>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, string name)
        {
            if (childObjectType == ObjectType.PowerInterfaceAssignment)
            {
                return ChildPowerInterfaceAssignments.AddNew(name);
            }

            throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.NotSupported_ThisTypeOfOperationIsNotPermittedWithChildTypeWithinTheCurrentObject, childObjectType.ToString(), this.ObjectType.ToString()));
        }

        /// <summary>
        /// Adds new child.
        /// </summary>
        /// <param name="childObjectType">Type of the child object.</param>
        /// <param name="index">index</param>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index)
        {
            if (childObjectType == ObjectType.PowerInterfaceAssignment)
            {
                return ChildPowerInterfaceAssignments.InsertNew(index);
            }

            throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.NotSupported_ThisTypeOfOperationIsNotPermittedWithChildTypeWithinTheCurrentObject, childObjectType.ToString(), this.ObjectType.ToString()));
        }

        /// <summary>
        /// Adds new child.
        /// </summary>
        /// <param name="childObjectType">Type of the child object.</param>
        /// <param name="name"></param>
        /// <param name="index">index</param>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index, string name)
        {
            if (childObjectType == ObjectType.PowerInterfaceAssignment)
            {
                return ChildPowerInterfaceAssignments.InsertNew(index, name);
            }

            throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.NotSupported_ThisTypeOfOperationIsNotPermittedWithChildTypeWithinTheCurrentObject, childObjectType.ToString(), this.ObjectType.ToString()));
        }

        /// <summary>
        /// Moves the given child to this object.
        /// </summary>
        /// <param name="child">The child to be moved.</param>
        internal override void MoveChildInternal(DomainObjectBase child)
        {
            // Moving appends the existing child to this controller's list; as with adding, any
            // other child type throws.
            if (child.ObjectType == ObjectType.PowerInterfaceAssignment)
            {
                ChildPowerInterfaceAssignments.Add((PowerInterfaceAssignment)child);
                return;
            }

            throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.NotSupported_ThisTypeOfOperationIsNotPermittedWithChildTypeWithinTheCurrentObject, child.ObjectType.ToString(), this.ObjectType.ToString()));
        }

        /// <summary>
        /// Moves the given child to this object.
        /// </summary>
        /// <param name="child">The child to be moved.</param>
        /// <param name="index">The index where the child is to be moved.</param>
        internal override void MoveChildInternal(DomainObjectBase child, int index)
        {
            if (child.ObjectType == ObjectType.PowerInterfaceAssignment)
            {
                ChildPowerInterfaceAssignments.Insert(index, (PowerInterfaceAssignment)child);
                return;
            }

            throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.NotSupported_ThisTypeOfOperationIsNotPermittedWithChildTypeWithinTheCurrentObject, child.ObjectType.ToString(), this.ObjectType.ToString()));
        }
       

        #region Child Collection Methods

        /// <summary>
        /// <para>
        /// Gets the contents of the child collection.
        /// For adding/moving item to the collection, use <see cref="M:global::Belridor.Gulliver.DomainObjects.SwitchLegController.AddNewPowerInterfaceAssignment">AddNew</see> method available on SwitchLegController.
        /// </para>
        /// </summary>
        /// <returns>The contents of the child collection.</returns>
        public ReadOnlyCollection<PowerInterfaceAssignment> GetChildPowerInterfaceAssignments()
        {
            return ChildPowerInterfaceAssignments.GetContents();
        }

        /// <summary>
        /// <para>
        /// Gets the locked observable collection.
        /// For adding/moving item to the collection, use <see cref="M:global::Belridor.Gulliver.DomainObjects.SwitchLegController.AddNewPowerInterfaceAssignment">AddNew</see> method available on SwitchLegController.
        /// </para>
        /// </summary>
        public BelridorObservableReadOnlyCollection<PowerInterfaceAssignment> ObservablePowerInterfaceAssignments
        {
            get
            {
                return ChildPowerInterfaceAssignments.GetObservableContents();
            }
        }
        #endregion

        #region Add Methods


        /// <summary>
        /// Adds the new power interface assignment.
        /// </summary>
        /// <returns>
        /// </returns>
        public PowerInterfaceAssignment AddNewPowerInterfaceAssignment()
        {
            // The command returns the owning controller, and the new child is taken as the last
            // one in its list, which assumes AddNew appends.
            SwitchLegController switchLegController = (SwitchLegController)new AddNewChildCommand(this, ObjectType.PowerInterfaceAssignment).Execute();
            return switchLegController.ChildPowerInterfaceAssignments[switchLegController.ChildPowerInterfaceAssignments.Count - 1];
        }

        /// <summary>
        /// Adds the new power interface assignment.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>
        /// </returns>
        public PowerInterfaceAssignment AddNewPowerInterfaceAssignment(string name)
        {
            SwitchLegController switchLegController = (SwitchLegController)new AddNewChildCommand(this, ObjectType.PowerInterfaceAssignment, name).Execute();
            return switchLegController.ChildPowerInterfaceAssignments[switchLegController.ChildPowerInterfaceAssignments.Count - 1];
        }

        /// <summary>
        /// Adds the new power interface assignment.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>
        /// </returns>
        public PowerInterfaceAssignment AddNewPowerInterfaceAssignment(int index)
        {
            // The index overloads return the child at the requested index, where InsertNew placed
            // it.
            return ((SwitchLegController)new AddNewChildCommand(this, ObjectType.PowerInterfaceAssignment, index).Execute()).ChildPowerInterfaceAssignments[index];
        }

        /// <summary>
        /// Adds the new power interface assignment.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="name">The name.</param>
        /// <returns>
        /// </returns>
        public PowerInterfaceAssignment AddNewPowerInterfaceAssignment(int index, string name)
        {
            return ((SwitchLegController)new AddNewChildCommand(this, ObjectType.PowerInterfaceAssignment, name, index).Execute()).ChildPowerInterfaceAssignments[index];
        }

        #endregion

        #region Move Methods

        /// <summary>
        /// Moves the power interface assignment.
        /// </summary>
        /// <param name="child">The child.</param>
        public void MovePowerInterfaceAssignment(PowerInterfaceAssignment child)
        {
            new MoveChildCommand(this, child).Execute();
        }

        /// <summary>
        /// Moves the power interface assignment.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="child">The child.</param>
        public void MovePowerInterfaceAssignment(int index, PowerInterfaceAssignment child)
        {
            new MoveChildCommand(this, child, index).Execute();
        }

        #endregion

        #region Write Methods

        /// <summary>
        /// Writes the properties to the database.
        /// </summary>
        /// <param name="writer">The writer.</param>
        internal override void WriteProperties(IWriter writer)
        {
            // Id is always written, and the remaining columns only for objects that are not
            // deleted, so a deleted controller is sent with its id alone.
            writer.Write("Id", this.Id);

            if ((!IsDeleted))
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                // Template IDs are refreshed from the parent right before they are written.
                SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);

                writer.Write("ObjectType", (ushort)ObjectType);
                writer.Write("ParentId", BelridorParent.Id);
                writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);
                // The design revision is always written as 1.
                ushort designRevison = (ushort)1;

                writer.Write("DesignRevision", designRevison);
                writer.Write("DatabaseRevision", this.DatabaseRevision);
                writer.Write("SortOrder", (int?)SortOrder);
                // Both component numbers are recalculated on every write; for GrafikT devices the
                // second calculation also registers the controller in Compiler.DeviceLookup.
                writer.Write("ComponentNumber", CalculateComponentNumber());
                writer.Write("ComponentNumberInCommunicationsMaster", CalculateComponentNumberInCommunicationsMaster());
                if (this.CommunicationsMasterDevice != null)
                {
                    writer.Write("CommunicationsMasterDeviceID", this.CommunicationsMasterDevice.Id);
                }
                else
                {
                    writer.Write("CommunicationsMasterDeviceID", (int?)null);
                }
                writer.Write("OutputNumber", OutputNumber);
                writer.Write("RaiseLowerConfiguration", GetRaiseLowerConfiguration());
                writer.Write("AccessoryControlType", (byte)AccessoryControlType);
                if (this.AssignedSwitchLeg != null)
                {
                    writer.Write("AssignedSwitchLegID", this.AssignedSwitchLeg.Id);
                }
                else
                {
                    writer.Write("AssignedSwitchLegID", (uint?)null);
                }
                writer.Write("IsSpare", IsSpare);
                writer.Write("Name", Name);
                writer.Write("Xid", Xid);
                writer.Write("PowerBoosterModelInfoId", (PowerBoosterModelInfo == null ? (uint?)null : PowerBoosterModelInfo.Id));
                writer.Write("PowerBoosterChainCount", (byte)PowerBoosterChainCount);
                writer.Write("IsInvalidLoadInterfaceSolution", IsInvalidLoadInterfaceSolution);
                writer.Write("DimmingCurveType", (byte)DimmingCurveType);
                // The test group id is taken from the live association, so unassigning from the
                // group clears it on the next write.
                if (this.DaliEmergencyTestGroupAssignedTo != null)
                    writer.Write("DaliEmergencyTestGroupId", this.DaliEmergencyTestGroupAssignedTo.Id);
                else
                    writer.Write("DaliEmergencyTestGroupId", (uint?)null);
            }
        }
        #endregion
        #endregion

        #region Assign and UnAssign Switchleg Methods

        /// <summary>
        /// Associates the switch leg.
        /// </summary>
        /// <param name="switchLeg">The switch leg.</param>
        public void AssignSwitchLeg(SwitchLeg switchLeg)
        {
            // Goes through AssignItemCommand, so the rules registered in the static constructor
            // apply before AssignItemInternal runs.
            new AssignItemCommand(this, switchLeg).Execute();
        }

        /// <summary>
        /// Determines whether this instance can assign the given Switch leg.
        /// </summary>
        /// <param name="switchLeg">The switch leg which can be assigned.</param>
        /// <returns>
        /// 	<c>true</c> if this instance can assign the given Switch Leg; otherwise, <c>false</c>.
        /// </returns>
        public bool CanAssignSwitchLeg(SwitchLeg switchLeg, bool prevalidateAllRules)
        {
            // Builds the same command as AssignSwitchLeg but only asks whether it could run;
            // nothing is changed.
            AssignItemCommand command = new AssignItemCommand(this, switchLeg, prevalidateAllRules);
            return command.CanExecute();
        }
        /// <summary>
        /// Narrower than CanAssignSwitchLeg: only the
        /// SwitchLegAssignedToCompatibleSwitchLegController rule is checked, so a leg can be
        /// compatible yet still be refused by other rules.
        /// </summary>
        public bool IsCompatibleTo(SwitchLeg switchLeg)
        {
            var command = new AssignItemCommand(this, switchLeg);
            return command.CanExecute(typeof(SwitchLegAssignedToCompatibleSwitchLegController));
        }
        /// <summary>
        /// Unassigns the switch leg.
        /// </summary>
        /// <param name="switchLeg">The switch leg.</param>
        public void UnassignSwitchLeg(SwitchLeg switchLeg)
        {
            new UnassignItemCommand(this, switchLeg).Execute();
        }
        /// <summary>
        /// Acts only when the zonable supports daylighting, belongs to a gain group and has a link.
        /// The region's first sensor is then always assigned to that link, and the second one only
        /// when present.
        /// </summary>
        private void AssignDaylightingSensorOnLink(IDaylightable daylightable)
        {
            if (daylightable.SupportsDaylighting() && daylightable.GainGroupAssignedTo != null)
            {
                var associatedLink = daylightable.GetAssociatedLink();
                if (associatedLink != null)
                {
                    associatedLink.AssignSensor(daylightable.GainGroupAssignedTo.ParentDaylightingRegion.Sensor1);
                    if (daylightable.GainGroupAssignedTo.ParentDaylightingRegion.Sensor2 != null)
                    {
                        associatedLink.AssignSensor(daylightable.GainGroupAssignedTo.ParentDaylightingRegion.Sensor2);
                    }

                }
            }
        }
        /// <summary>
        /// A leg that sits directly on a link is first removed from it, since it will now be
        /// controlled through this output.
        /// </summary>
        internal override void AssignItemInternal(ProjectDomainObjectBase child)
        {
            var switchLeg = child as SwitchLeg;
            if (switchLeg != null && switchLeg.IsAssignedToLink)
                switchLeg.UnassignFromLink();
            switch (child.ObjectType)
            {
                case ObjectType.SwitchLeg:
                case ObjectType.ShadeTop:
                case ObjectType.ShadeBottom:
                case ObjectType.ShadeMiddle:
                    {
                        var removeSwitchLeg = (SwitchLeg)child;
                        // The assignment is recorded first, and both AssignedSwitchLeg and
                        // AssociatedZone are announced because the zone is derived from the leg.
                        AssignedZonableRef.AssignItem(removeSwitchLeg);
                        OnPropertyChanged("AssignedSwitchLeg");
                        OnPropertyChanged("AssociatedZone");

                        // Follow-up steps run in a set order after the leg is stored: panel model
                        // solution, graphical object, dimming curve, fixture defaults, HVAC unique
                        // ID, daylighting sensor, then programming. Each one reads
                        // AssignedSwitchLeg, so the assignment must come first.
                        UpdatePowerPanelModelSolution();

                        UpdateAssociatedGDO(removeSwitchLeg);
                        UpdateDimmingCurveType();
                        // Fixture defaults are skipped during paste so that copied fixture
                        // settings are kept.
                        if (!ClipboardContext.Instance.IsPasteInProgress)
                        {
                        SetFixturePropertyToDefaultValue();
                        }
                       ResetUniqueID();
                       AssignDaylightingSensorOnLink(removeSwitchLeg);
                       SetThirdLevelProgramming(removeSwitchLeg);

                    }
                    break;

                case ObjectType.RemoteSwitchLegController:
                    // Remote controllers are added to the association list; none of the leg
                    // follow-ups run.
                    AssignedRemoteSwitchLegControllers.AddItem((RemoteSwitchLegController)child); break;

                default:
                    base.AssignItemInternal(child); break;
            }
        }

        /// <summary>
        /// Does nothing unless the controller sits on a legacy panel interface. Validations are
        /// suspended while each assigned fixture, skipping nulls, gets third-level programming.
        /// </summary>
        private void SetThirdLevelProgramming(SwitchLeg switchLegToAssign)
        {
            if (IsInterfaceForLegacyPanelController)
            {
                using (Singleton<BusinessRuleManager>.Instance.SuspendValidationsBlock())
                {
                    switchLegToAssign.AssignedFixture.ForEach(fixture => fixture?.SetThirdLevelProgramming());
                }
            }
        }

        /// <summary>
        /// Taken from the leg's zone when the leg has one, otherwise from the zone control UI's
        /// zone, and null when neither gives a zone; it is stored as a byte.
        /// </summary>
        internal byte? GetRaiseLowerConfiguration()
        {
            byte? value = null;
            if (this.AssignedSwitchLeg != null && this.AssignedSwitchLeg.AssociatedZone != null)
            {
                value = (byte)this.AssignedSwitchLeg.AssociatedZone.RaiseLowerConfiguration;
            }
            else if (this.AssociatedZoneControlUI != null && this.AssociatedZoneControlUI.AssignedZone != null)
            {
                value = (byte)this.AssociatedZoneControlUI.AssignedZone.RaiseLowerConfiguration;
            }
            return value;
        }

        /// <summary>
        /// Sets the Fixtue property to DefaultValue if the required properties are not set properly.(example : Flex mechanical is not set properly , Residential HVAC Controller AvailableMiscModes)
        /// </summary>
        private void SetFixturePropertyToDefaultValue()
        {
            // Applies only to the QuantumResi and RadioRa3 product types and only when the first
            // fixture of the leg uses HVAC load-type properties; it expects an assigned leg with
            // at least one fixture assignment.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() && AssignedSwitchLeg.ObservableFixtureAssignments[0].AssignedFixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.HeatingVentilationAirConditioning)
            {
                EnclosureDevice enclosureDevice = this.BelridorParent as EnclosureDevice;
                if (enclosureDevice is not null)
                {
                    // A residential HVAC third-party device gets default fan speeds and operating
                    // modes, while a ResidentialHVACController enclosure device gets a fixed set
                    // of four misc-mode flags; other devices are left alone.
                    if (enclosureDevice is ThirdPartyDevice && (enclosureDevice as ThirdPartyDevice).IsResidentialHVAC)
                    {
                        AssignedSwitchLeg.GetFixtureAssignments()[0].AssignedFixture.ApplyDefaultFanSpeedsAndOperatingModes();
                    }
                    else if (enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.ResidentialHVACController)
                    {
                        AssignedSwitchLeg.GetFixtureAssignments()[0].AssignedFixture.AvailableMiscModes = MiscModes.EcoOffs | MiscModes.ScheduleOnOff | MiscModes.ScheduleEditable | MiscModes.ScheduleVisible;
                    }
                }
            }
        }

        /// <summary>
        /// Updates the graphical data of the default graphical object of the parent's parent when required.
        /// </summary>
        private void UpdateAssociatedGDO(SwitchLeg switchLeg)
        {
            // Works on the parent's parent, for example the enclosure that holds the device, and
            // returns early when it has no default graphical object.
            var parent = (this.BelridorParent.BelridorParent as ProjectDomainObjectBase);
            if (parent?.DefaultAssignedGraphicalObject == null)
            {
                return;
            }
            // A null leg counts as not emergency. A non-emergency leg still triggers the update
            // when the grandparent is an Enclosure whose model is the KitKat power supply or the
            // Orvis floor-wash controller.
            bool shouldUpdateGDO = switchLeg?.EmergencyModeType.IsEmergencyModeType() ?? false;
            if (!shouldUpdateGDO)
            {
                if (parent is Enclosure enclosure)
                {
                    shouldUpdateGDO = enclosure.ModelInfo.IsKitKatPowerSupply() || enclosure.ModelInfo.IsOrvisFloorWashController();
                }
            }
            if (!shouldUpdateGDO)
            {
                return;
            }
            parent.DefaultAssignedGraphicalObject?.UpdateGraphicalData(true);
        }

        /// <summary>
        /// Acts only for a non-generic Enclosure grandparent whose panel solution exists and whose
        /// TVM module count differs from the panel's current total. It passes the new total and
        /// then the old count; a panel already in step is not touched.
        /// </summary>
        private void UpdatePowerPanelModelSolution()
        {
            if (this.BelridorParent.BelridorParent is Enclosure && !(this.BelridorParent.BelridorParent as Enclosure).IsGenericPanel && (this.BelridorParent.BelridorParent as Enclosure).PowerPanelModelSolution != null && (this.BelridorParent.BelridorParent as Enclosure).PowerPanelModelSolution.TVMModuleCount != (this.BelridorParent.BelridorParent as Enclosure).TotalTVMOnPanel)
                (this.BelridorParent.BelridorParent as Enclosure).UpdatePowerPanelModelSolution(new PowerPanelPropertyChangeArguments(PowerPanelProperty.TVMModuleCount, (this.BelridorParent.BelridorParent as Enclosure).TotalTVMOnPanel, (this.BelridorParent.BelridorParent as Enclosure).PowerPanelModelSolution.TVMModuleCount));
        }
        /// <summary>
        /// Records the association without any of the follow-up steps AssignItemInternal runs, for
        /// rebuilding state that already exists; unsupported item types throw.
        /// </summary>
        internal virtual void LoadItemInternal(ProjectDomainObjectBase itemToAssign)
        {
            switch (itemToAssign.ObjectType)
            {
                case ObjectType.SwitchLeg:
                case ObjectType.ShadeTop:
                case ObjectType.ShadeBottom:
                case ObjectType.ShadeMiddle:
                    AssignedZonableRef.LoadItem((SwitchLeg)itemToAssign);
                    break;
                case ObjectType.RemoteSwitchLegController:
                    AssignedRemoteSwitchLegControllers.LoadItem((RemoteSwitchLegController)itemToAssign);
                    break;

                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.InvalidArgument_InvalidItemTypeToAssign, typeof(SwitchLegController).ToString());
            }
        }
        #endregion

        #region Add Load Methods
        /// <summary>
        /// Adds the Power booster selected to the list of child objects.
        /// </summary>
        /// <param name="child">The child.</param>
        internal override void LoadChildInternal(DomainObjectBase child)
        {
            // The child is loaded into the list without going through the add commands; any type
            // other than PowerInterfaceAssignment throws.
            if (child.ObjectType == ObjectType.PowerInterfaceAssignment)
            {
                ChildPowerInterfaceAssignments.LoadItem((PowerInterfaceAssignment)child);
                return;
            }

            throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.NotSupported_ThisTypeOfOperationIsNotPermittedWithChildTypeWithinTheCurrentObject, child.ObjectType.ToString(), this.ObjectType.ToString()));
        }
        #endregion

        #region UnAssign Methods
        internal override void UnassignItemInternal(ProjectDomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.SwitchLeg:
                case ObjectType.ShadeTop:
                case ObjectType.ShadeBottom:
                case ObjectType.ShadeMiddle:
                    var switchLeg = (SwitchLeg)child;

                    // The base class clears the leg before the follow-ups, so the test group
                    // unassignment, the device-wide load interface update, the panel solution and
                    // the graphic all see the controller without its leg.
                    base.UnassignItemInternal(switchLeg);
                    OnPropertyChanged("AssignedSwitchLeg");
                    // Losing the leg also drops the controller from its DALI emergency test group.
                    UnAssignControllerFromDaliEmergencyTestGroup();
                    ((DomainDeviceBase)this.BelridorParent).UpdateLoadInterface();

                    UpdatePowerPanelModelSolution();

                    UpdateAssociatedGDO(switchLeg);
                    // With the leg gone, UpdateDimmingCurveType finds no leg and keeps the current
                    // curve.
                    UpdateDimmingCurveType();
                    break;
                case ObjectType.RemoteSwitchLegController:
                    AssignedRemoteSwitchLegControllers.RemoveItem((RemoteSwitchLegController)child);
                    break;

                default:
                    base.UnassignItemInternal(child);
                    break;
            }
        }
        #endregion

        #region Update Methods
        /// <summary>
        /// Update the Accessory Control Type property
        /// </summary>
        internal void UpdateAccessoryControlType()
        {
            // Only a GrafikT control-station parent sets a type, the lockout one; for any other
            // parent the existing type is kept.
            var device = (this.BelridorParent as ControlStationDevice);
            if (device != null && device.IsGrafikT)
            {
                AccessoryControlType = AccessoryControlType.GrafikTLockout;
            }
        }
        #endregion

        #region RemoteSwitchLegController

        /// <summary>
        /// Determines whether this instance can assign remote switch leg controller.
        /// </summary>
        /// <param name="remoteDeviceModelInfo">The remote device model info.</param>
        /// <returns>
        /// 	<c>true</c> if this instance can assign remote switch leg controller; otherwise, <c>false</c>.
        /// </returns>
        public bool CanAssignRemoteSwitchLegController(Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo remoteDeviceModelInfo)
        {
            // Rejects a missing parent first, then checks capacity before compatibility, so a full
            // controller is refused whatever the remote device is.
            DomainDeviceBase deviceToAssign = (DomainDeviceBase)BelridorParent;
            if (deviceToAssign == null)
            {
                return false;
            }
            // A GrafikTController remote is refused once 4 remotes are assigned, and any remote is
            // refused once 9 are assigned.
            if (remoteDeviceModelInfo.ControlStationDeviceInfo != null && remoteDeviceModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.GrafikTController)
            {
                if (GetRemoteSwitchLegControllers().Count >= 4)
                    return false;
            }
            if (GetRemoteSwitchLegControllers().Count >= 9)
            {
                return false;
            }

            // The device's control type comes from the first load type of its first controller
            // info, so devices with mixed load types are judged by that entry alone.
            ControlType slcControlType = LoadTypeReference.Instance.GetControlTypeForGivenLoadType(deviceToAssign.ModelInfo.SwitchLegControllerInfoList[0].ControllableLoadTypeList[0]);
            AccessoryControlType remoteSlcRemoteControlType = remoteDeviceModelInfo.RemoteSwitchLegControllerInfo.RemoteControlType;

            // A GrafikT lockout remote on a GrafikTController is always accepted once the limits
            // pass; the other cases need matching control types and shared voltages.
            if (remoteSlcRemoteControlType == AccessoryControlType.GrafikTLockout && remoteDeviceModelInfo.ControlStationDeviceInfo != null && remoteDeviceModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.GrafikTController)
            {
                //If Remote Device is GrafikT, device to assign will always be grafikT SLC
                return true;
            }
            else if (slcControlType == ControlType.RaiseLower)
            {
                //Check only for Raise_Lower types. i.e. Dimming Panel, HomeLight, BDIN, and BDSL.

                //Remote SLC description supports only one type of remote control type so the below comparison will be valid.


                if (remoteSlcRemoteControlType == AccessoryControlType.Raise_Lower)
                {
                    return IsVoltageTypeCompatible(deviceToAssign.ModelInfo.VoltageTypes, remoteDeviceModelInfo.VoltageTypes);
                }
                else
                {
                    return false;
                }

            }
            else if (slcControlType == ControlType.On_Off)
            {
                //Below for device cotnrol type for NOW Panel, NOW Panel Plus, NOW Panel IQ 
                if (remoteSlcRemoteControlType == AccessoryControlType.On_Off)
                {
                    // On_Off devices need an On_Off remote with a shared voltage; any other
                    // combination, including other device control types, falls through to false.
                    return IsVoltageTypeCompatible(deviceToAssign.ModelInfo.VoltageTypes, remoteDeviceModelInfo.VoltageTypes);
                }
            }
            return false;
        }

        /// <summary>
        /// Determines whether this instance can assign remote switch leg controller the specified remote switch leg controller.
        /// </summary>
        /// <param name="remoteSwitchLegController">The remote switch leg controller.</param>
        /// <returns>
        /// 	<c>true</c> if this instance can assign remote switch leg controller the specified remote switch leg controller; otherwise, <c>false</c>.
        /// </returns>
        public bool CanAssignRemoteSwitchLegController(RemoteSwitchLegController remoteSwitchLegController)
        {
            // A null remote gives false. Otherwise the decision is made on the remote's parent
            // device model, so any remote on the same model gets the same answer.
            if (remoteSwitchLegController == null)
            {
                return false;
            }
            DomainDeviceBase remoteDevice = (DomainDeviceBase)remoteSwitchLegController.BelridorParent;
            return CanAssignRemoteSwitchLegController(remoteDevice.ModelInfo);

        }

        /// <summary>
        /// Return true if any control Voltages match between remote and device to assign.
        /// </summary>
        /// <param name="voltageTypesList1">The voltage types list1.</param>
        /// <param name="voltageTypesList2">The voltage types list2.</param>
        /// <returns>
        /// 	<c>true</c> if [is voltage type compatible] [the specified voltage types list1]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsVoltageTypeCompatible(VoltageTypes voltageTypesList1, VoltageTypes voltageTypesList2)
        {
            // Treats the values as bit flags and is true when they share at least one bit; for
            // example, 0b011 and 0b110 share 0b010 and pass.
            return ((voltageTypesList1 & voltageTypesList2) > 0);
        }
        /// <summary>
        /// Fetches the Remote Switch Leg Controllers from database and adds them to the cache.
        /// </summary>
        private void FetchAllRemoteSwitchLegControllers()
        {
            // The owner's dirty flag is saved first, so building the list and loading items does
            // not leave the owner dirty when it was clean before.
            bool origIsDirty = false;
            origIsDirty = IsDirty;
            assignedRemoteSwitchLegControllers = new AssociationList<RemoteSwitchLegController, SwitchLegController>(this, "AssignedRemoteSwitchLegControllers");
            // A new, unsaved controller cannot have stored remotes, so it gets an empty list
            // without a query.
            if (!IsNew)
            {
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_RemoteSlcForASlc"))
                {
                    dbProvider.Add("@InpSLCAssignedToID", this.Id);
                    IBelridorDataReader reader = dbProvider.ExecuteReader();
                    while (reader.Read())
                    {
                        RemoteSwitchLegController controller = RemoteSwitchLegController.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        if (controller != null)
                        {
                            // Each remote's dirty flag is likewise saved and restored around
                            // LoadItem, so only remotes that were already dirty stay dirty.
                            bool childControllerIsDirty = controller.IsDirty;
                            assignedRemoteSwitchLegControllers.LoadItem(controller);
                            if (!childControllerIsDirty)
                                controller.MarkClean();
                        }
                    }
                }
            }
            // Restores the clean state only when the owner was clean before; an owner that was
            // already dirty stays dirty.
            if (!origIsDirty)
                MarkClean();
        }

        /// <summary>
        /// <para>
        /// Gets the contents of the child collection.
        /// For adding/moving item to the collection, use <see cref="M:global::Belridor.Gulliver.DomainObjects.SwitchLegController.AssignRemoteSwitchLegController">AddNew</see> method available on SwitchLegController.
        /// </para>
        /// </summary>
        /// <returns>The contents of the Remote SLC collection.</returns>
        public ReadOnlyCollection<RemoteSwitchLegController> GetRemoteSwitchLegControllers()
        {
            return AssignedRemoteSwitchLegControllers.GetContents();
        }

        /// <summary>
        /// <para>
        /// Gets the locked observable collection.
        /// For adding/moving item to the collection, use <see cref="M:global::Belridor.Gulliver.DomainObjects.SwitchLegController.AssignRemoteSwitchLegController">AddNew</see> method available on SwitchLegController.
        /// </para>
        /// </summary>
        public BelridorObservableReadOnlyCollection<RemoteSwitchLegController> ObservableRemoteSwitchLegControllers
        {
            get
            {
                return AssignedRemoteSwitchLegControllers.GetObservableContents();
            }
        }
        /// <summary>
        /// Assigns the remote switch leg controller to the switch leg controller.
        /// </summary>
        /// <param name="remoteSwitchLegController">The remote switch leg controller.</param>
        public void AssignRemoteSwitchLegController(RemoteSwitchLegController remoteSwitchLegController)
        {
            // Runs AssignItemCommand, so the compatibility rule registered for remote controllers
            // is checked before AssignItemInternal adds it.
            AssignItemCommand command = new AssignItemCommand(this, remoteSwitchLegController);
            command.Execute();
        }

        /// <summary>
        /// Unassigns the remote switch leg controller from the switch leg controller.
        /// </summary>
        /// <param name="remoteSwitchLegController">The remote switch leg controller to be removed.</param>
        public void UnAssignRemoteSwitchLegController(RemoteSwitchLegController remoteSwitchLegController)
        {
            UnassignItemCommand command = new UnassignItemCommand(this, remoteSwitchLegController);
            command.Execute();
        }
        #endregion

        #region Component Number Methods
        /// <summary>
        /// Finds the first controller info whose last output number, first plus count minus 1,
        /// reaches OutputNumber, and offsets its first component number by OutputNumber minus 1.
        /// For example, with first output 1, count 8 and first component 10, output 3 gives 10 + 2
        /// = 12; with no matching info the result is 0.
        /// </summary>
        public virtual ushort CalculateComponentNumber()
        {
            foreach (SwitchLegControllerInfo switchLegControllerInfo in ((DomainDeviceBase)this.BelridorParent).ModelInfo.SwitchLegControllerInfoList)
            {
                if (switchLegControllerInfo.OutputNumberOfFirstSwitchLegController + switchLegControllerInfo.NumberOfSwitchLegControllers - 1 >= OutputNumber)
                {
                    return (ushort)(switchLegControllerInfo.ComponentNumberOfFirstSwitchLegController + (outputNumber - 1));
                }
            }
            return (ushort)0;
        }
        /// <summary>
        /// Calculates the component number in communications master.
        /// </summary>
        /// <returns></returns>
        public ushort CalculateComponentNumberInCommunicationsMaster()
        {
            // A deleted controller always gets 0. The checks below run in order and the first
            // matching device kind decides; anything unmatched falls back to
            // CalculateComponentNumber.
            if (IsDeleted)
                return 0;
            
            DomainDeviceBase device = (DomainDeviceBase)BelridorParent;
            if (device.ObjectType == ObjectType.EnclosureDevice)
            {
                // GrafikT and RetrofitGrafikT enclosure devices with no communications master get
                // 0.
                if (device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.GrafikT || device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.RetrofitGrafikT)
                {
                    if (CommunicationsMasterDevice is not null)
                    {
                        ushort componentNumber = 0;
                        uint? addressOnLink;
                        // A device with several link nodes uses the ballast node whose info number
                        // equals OutputNumber; with one node the first node's address is used.
                        if (device.ChildLinkNodes.Count > 1)
                        {
                            // To cover GrafikT Zones > 32
                            addressOnLink = GetCorrespondingBallastLinkNode().AddressOnLink;
                        }
                        else
                        {
                            addressOnLink = device.ChildLinkNodes[0].AddressOnLink;
                        }

                        // The one-based link address is made zero-based and added to the first
                        // component number on the master's link node, so address 4 with a first
                        // component of 100 gives 103. With no address the result stays 0.
                        if (addressOnLink.HasValue)
                            componentNumber = GetComponentNumberForBallast(addressOnLink.Value - 1, device.LinkNodeOnCommunicationsMasterDevice.LinkNodeInfo);
                        if (this.CommunicationsMasterDevice is not null)
                        {
                            // The component number is recorded in the compiler's device lookup,
                            // with the processor system id when one can be found.
                            if (this.ProcessorSystemID.HasValue)
                                Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.DeviceLookup.Add(this.Id, this.ObjectType, this.CommunicationsMasterDevice.Id, componentNumber, this.ProcessorSystemID.Value);
                            else
                                Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.DeviceLookup.Add(this.Id, this.ObjectType, this.CommunicationsMasterDevice.Id, componentNumber);
                        }

                        return componentNumber;
                    }
                    else
                        return 0;
                }
            }
            if (device.ObjectType == ObjectType.EnclosureDevice)
            {
                // NowPanel and NowPanelPlus derive the number from the device's first link
                // address; a device with no address gets 0.
                if (device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.NowPanel || device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.NowPanelPlus)
                {
                    ushort componentNumber = 0;
                    ushort laddn = 32;
                    uint? laddr;
                    laddr = device.ChildLinkNodes[0].AddressOnLink;
                    if (laddr.HasValue)
                    {
                        // When the communications master is a RadioRA3_RR_TV4_P1 enclosure device,
                        // the formulas below apply; every other master uses the one in the else
                        // branch.
                        if (CommunicationsMasterDevice is EnclosureDevice && (CommunicationsMasterDevice as EnclosureDevice).EnclosureDeviceType == EnclosureDeviceType.RadioRA3_RR_TV4_P1)
                        {
                            if (GulliverConfiguration.Instance.ProductType == ProductType.Resimote)
                            {
                                // Under the Resimote product type, a device on the same link as
                                // the master's last DampingDoubleBUS link node is offset by 32.
                                // For example, address 3 and output 2 give 32 + (3 - 1) × 4 + 2 =
                                // 42, and the method returns at once.
                                if (device.LinkNodeOnCommunicationsMasterDevice.LinkAssignedTo == (CommunicationsMasterDevice as EnclosureDevice).ChildLinkNodes.LastOrDefault(link => link.LinkType == LinkType.DampingDoubleBUS).LinkAssignedTo)
                                {
                                    uint nldBallastCommunicationAddress = (laddr - 1).GetValueOrDefault() * 4;
                                    componentNumber = (ushort)(laddn + nldBallastCommunicationAddress + OutputNumber);
                                    return componentNumber;
                                }
                            }
                            // With this master, a NowPanel gives (address - 1) × 4 + output, so
                            // address 3 and output 2 give 10, while a NowPanelPlus gives (address
                            // - 1) + output, here 4.
                            if (device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.NowPanel)
                            {
                                uint nldBallastCommunicationAddress = (laddr - 1).GetValueOrDefault() * 4;
                                componentNumber = (ushort)(nldBallastCommunicationAddress + OutputNumber);
                            }
                            else
                            {
                                uint zeroBaseBallastCommunicationAddress = (laddr - 1).GetValueOrDefault();
                                componentNumber = (ushort)(zeroBaseBallastCommunicationAddress + OutputNumber);
                            }

                        }
                        else
                        {
                            // With any other master, the result is (address - 1) × 4 + output - 1,
                            // so address 3 and output 2 give 9.
                            uint zeroBaseBallastCommunicationAddress = (laddr - 1).GetValueOrDefault() * 4;
                            componentNumber = (ushort)(zeroBaseBallastCommunicationAddress + OutputNumber - 1);
                        }
                    }
                    return componentNumber;
                }
            }
            if (device.ObjectType == ObjectType.EnclosureDevice)
            {
                // A HomeLightingController gets its zero-based link address, for example 5 for
                // address 6, whatever the output number; with no address it gets 0.
                if (device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.HomeLightingController)
                {
                    uint? laddr = device.ChildLinkNodes[0].AddressOnLink;
                    if (laddr.HasValue)
                    {
                        // The address is read again before the subtraction; the result is the same
                        // value already checked for HasValue.
                        laddr = device.ChildLinkNodes[0].AddressOnLink;
                        uint? componentNumber = laddr - 1;
                        return (ushort)componentNumber.Value;
                    }
                    return 0;
                }
            }
            if (device.ObjectType == ObjectType.EnclosureDevice)
            {
                // Same search as CalculateComponentNumber, but OutputNumber is added without
                // subtracting 1: first component 5 and output 2 give 7 here, against 6 there.
                if (device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.RadioRA3_RR_TV4_P1)
                {
                    foreach (SwitchLegControllerInfo switchLegControllerInfo in device.ModelInfo.SwitchLegControllerInfoList)
                    {
                        if (switchLegControllerInfo.OutputNumberOfFirstSwitchLegController + switchLegControllerInfo.NumberOfSwitchLegControllers - 1 >= OutputNumber)
                        {
                            return (ushort)(switchLegControllerInfo.ComponentNumberOfFirstSwitchLegController + OutputNumber);
                        }

                    }
                    return (ushort)0;
                }
            }
            // Devices in a QSXPanel enclosure use their zero-based first link address and 0 when
            // there is none; only then does the general calculation apply.
            if (device.BelridorParent is Enclosure enclosure && enclosure.ModelInfo.EnclosureInfo is not null && enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.QSXPanel)
            {
                uint? addressOnlink = device.ChildLinkNodes[0].AddressOnLink;
                if (addressOnlink.HasValue)
                {
                    addressOnlink = device.ChildLinkNodes[0].AddressOnLink;
                    return (ushort)(addressOnlink.Value - 1);
                }
                else return (ushort)0;

            }
            return this.CalculateComponentNumber();
        }
        /// <summary>
        /// Gets the corresponding ballast link node for this SwitchLegController.
        /// GrafikT controller creates both ballast node and SwitchLegController node with Index number, same index on both node 
        /// represent a corresponding ballast link node.
        /// </summary>
        /// <value>The corresponding ballast link node.</value>
        public LinkNode GetCorrespondingBallastLinkNode()
        {
            // Pairs nodes by number: the link node whose info number equals OutputNumber, or null
            // when there is none.
            return ((DomainDeviceBase)BelridorParent).ChildLinkNodes.FirstOrDefault(ln => ln.LinkNodeInfo.LinkNodeInfoNumber == this.OutputNumber);
        }
        /// <summary>
        /// Gets the component number for the ballast with the given address on link.
        /// </summary>
        /// <param name="zeroBasedAddessOnLink">Zero based address on link.</param>
        /// <param name="linkNodeInfoOfLinkNodeOnCommunicationsMasterDevice">ballast link node info on the communications master.</param>
        /// <returns></returns>
        public static ushort GetComponentNumberForBallast(uint zeroBasedAddessOnLink, LinkNodeInfo linkNodeInfoOfLinkNodeOnCommunicationsMasterDevice)
        {
            // Only ballast link types are accepted, and any other type throws. The result is the
            // zero-based address plus the link's first controller component number, the inverse of
            // GetZeroBasedAddressOnLinkForBallast.
            if (linkNodeInfoOfLinkNodeOnCommunicationsMasterDevice.DefaultLinkInfo.LinkType.IsLinkTypeBallast())
            {
                return (ushort)(zeroBasedAddessOnLink + linkNodeInfoOfLinkNodeOnCommunicationsMasterDevice.ComponentNumberForFirstSwitchLegControllerOnLink);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.InvalidArgument_LinkTypeIsNotBallast);
            }
        }
        /// <summary>
        /// Gets the address = (componentNumber - linkNodeInfoOfLinkNodeOnCommunicationsMasterDevice.ComponentNumberForFirstSwitchLegControllerOnLink) on link for the component number of the <see cref="global::Belridor.Gulliver.DomainObjects.BallastLinkNode"/>.
        /// </summary>
        /// <param name="componentNumber">The <see cref="global::Belridor.Gulliver.DomainObjects.BallastLinkNode"/> component number.</param>
        /// <param name="linkNodeInfoOfLinkNodeOnCommunicationsMasterDevice">Index of the link node device on link.</param>
        /// <returns>ZeroBased Index of the <see cref="global::Belridor.Gulliver.DomainObjects.BallastLinkNode" /> on link.</returns>
        /// <exception cref="BelridorInvalidArgumentException"></exception>
        public static ushort GetZeroBasedAddressOnLinkForBallast(uint componentNumber, LinkNodeInfo linkNodeInfoOfLinkNodeOnCommunicationsMasterDevice)
        {
            // Subtracts the link's first controller component number, so component 103 on a link
            // starting at 100 gives address 3. Only ballast link types are accepted.
            if (linkNodeInfoOfLinkNodeOnCommunicationsMasterDevice.DefaultLinkInfo.LinkType.IsLinkTypeBallast())
            {
                return (ushort)(componentNumber - linkNodeInfoOfLinkNodeOnCommunicationsMasterDevice.ComponentNumberForFirstSwitchLegControllerOnLink);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.InvalidArgument_LinkTypeIsNotBallast);
            }
        }

        #endregion

        #region Properties and Methods Required for Runtime

        /// <summary>
        /// Gets the ObjectId for runtime
        /// </summary>
        public uint ObjectId
        {
            // The runtime identity is simply the domain object Id.
            get 
            {
                return this.Id;
            }
        }

        /// <summary>
        /// Gets the IP address of the device
        /// </summary>
        public IPAddress DeviceIPAddress
        {
            get { throw new Exception(stringManager.GetExceptionString(I18NStringKey.Exception_PropertyNotImplemented, "SwitchLegController", "DeviceIPAddress")); }
        }
        /// <summary>
        /// Runtime consumers see the assigned leg, or null when none is assigned.
        /// </summary>
        public IDomainObject DomainObject
        {
            get { return this.AssignedSwitchLeg; }
        }
        /// <summary>
        /// To notify the change in runtime property .This in turn calls the wrapper's Update Runtime Property method,
        /// which in turn updates the respective represenatation object.
        /// </summary>
        /// <param name="propertyName">Name of the runtime property which is changed</param>
        public void OnRuntimePropertyChanged(String propertyName)
        {
            // Forwards the change to the runtime object of the controller the assigned leg
            // reports, so a leg must be assigned when this is called.
            this.AssignedSwitchLeg.ZonableControllerAssignedTo.RuntimeDomainObject.OnRuntimePropertyChanged(propertyName);
        }
        /// <summary>
        /// Handles Updation of monitor values received from Send
        /// </summary>
        /// <param name="value">Monitor Value Received from Send</param>
        public void Update(MonitorValue value)
        {
            throw new Exception(stringManager.GetExceptionString(I18NStringKey.Exception_PropertyNotImplemented, "SwitchLegController", "DeviceIPAddress"));
        }


        #endregion

        #region Update Load Interface Methods
        /// <summary>
        /// Updates the load boosters.
        /// </summary>
        internal void UpdateLoadInterface(Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo loadInterfaceModelInfo, int loadInterfaceCount)
        {
            // Both helpers always run, because the count call sits on the left of the ||. Had the
            // order been reversed, a changed model would have skipped the count update.
            bool propertyUpdated = false;
            propertyUpdated = UpdateLoadInterfaceModelInfo(loadInterfaceModelInfo);
            propertyUpdated = UpdateLoadInterfaceCount(loadInterfaceCount) || propertyUpdated;

            // If either field changed, both properties are announced and the object is marked
            // dirty.
            if (propertyUpdated)
            {
                RaisePropertyChangeAndMarkDirty("PowerBoosterModelInfo");
                RaisePropertyChangeAndMarkDirty("PowerBoosterChainCount");
            }

            // Runs even when nothing changed, so the children and their fixture counts are
            // resynchronised on every call.
            UpdatePowerInterfaceAssignments();

        }

        private bool UpdateLoadInterfaceModelInfo(Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo loadInterfaceModelInfo)
        {
            bool updated = false;
            // A new model, compared by reference, replaces the old one. Choosing a real booster
            // clears any ballast interface on the assigned leg, and the leg's graphic is refreshed
            // whether the new value is a booster or null.
            if (!ReferenceEquals(loadInterfaceModelInfo, powerBoosterModelInfo))
            {
                powerBoosterModelInfo = loadInterfaceModelInfo;
                updated = true;
                if (AssignedSwitchLeg != null)
                {
                    if (powerBoosterModelInfo != null && AssignedSwitchLeg.BallastInterface != null)
                    {
                        AssignedSwitchLeg.BallastInterface = null;
                    }
                    AssignedSwitchLeg.UpdateAssociatedGraphicalObject();
                }
            }
            return updated;
        }

        private bool UpdateLoadInterfaceCount(int loadInterfaceCount)
        {
            bool updated = false;
            // Stores any differing value without a range check and reports whether it changed;
            // callers decide whether to announce it.
            if (loadInterfaceCount != powerBoosterChainCount)
            {
                powerBoosterChainCount = loadInterfaceCount;
                updated = true;
            }
            return updated;
        }

        private void UpdatePowerInterfaceAssignments()
        {
            // Adds children through the command path until the count equals
            // PowerBoosterChainCount, or deletes from the end; for example, 3 children and a count
            // of 1 delete the children at index 2, then index 1.
            if (ChildPowerInterfaceAssignments.Count < PowerBoosterChainCount)
            {
                for (int i = PowerBoosterChainCount - ChildPowerInterfaceAssignments.Count; i > 0; i--)
                {
                    AddNewPowerInterfaceAssignment();
                }
            }
            else if (ChildPowerInterfaceAssignments.Count > PowerBoosterChainCount)
            {
                for (int j = ChildPowerInterfaceAssignments.Count; j > PowerBoosterChainCount; j--)
                {
                    ChildPowerInterfaceAssignments[j - 1].Delete();
                }
            }
            // Fixtures are spread only when a leg is assigned and the chain is not empty; the
            // booster model must then be set, since its LoadInterfaceInfo is read without a null
            // check.
            if (this.AssignedSwitchLeg != null && PowerBoosterChainCount > 0)
            {
                PowerInterfaceAssignment assignment;
                // The load values for this output come from the parent device's current
                // parameters, looked up by OutputNumber.
                ZoneParameters loadParameter = ((DomainDeviceBase)BelridorParent).GetDeviceParameters().DeviceProperties[OutputNumber];
                double powerBoosterModelPower = 0;
                
                // Some boosters take their capacity from the controller's minimum power. The
                // load-type specific minimum is preferred over the general one, and when the
                // controller has no minimum the booster's own maximum is used.
                if (PowerBoosterModelInfo.LoadInterfaceInfo.MaximumPowerDependsOnDeviceMinimumPower)
                {
                    if (SwitchLegControllerInfo.GetMinimumPower(loadParameter.Voltage, loadParameter.PowerUnitType) != null)
                    {
                        powerBoosterModelPower = SwitchLegControllerInfo.GetMinimumPower(loadParameter.Voltage, loadParameter.LoadType, loadParameter.PowerUnitType) ?? this.SwitchLegControllerInfo.GetMinimumPower(loadParameter.Voltage, loadParameter.PowerUnitType).Value;
                        // Forces the value strictly below the minimum: 250.6 becomes 250, while an
                        // exact 250 becomes 249.
                        powerBoosterModelPower = Math.Floor(powerBoosterModelPower) < powerBoosterModelPower ? Math.Floor(powerBoosterModelPower) : powerBoosterModelPower - 1;//to round it down below minpower
                    }
                    else
                    {
                        powerBoosterModelPower = (double)PowerBoosterModelInfo.LoadInterfaceInfo.GetMaximumPower(loadParameter.Voltage, loadParameter.LoadType, loadParameter.PowerUnitType).Value;
                    }
                    //when no matching fixture combination found for specified power booster, we should not decrease power by 1, so extra check included
                }
                else
                {
                    powerBoosterModelPower = (double)PowerBoosterModelInfo.LoadInterfaceInfo.GetMaximumPower(loadParameter.Voltage, loadParameter.LoadType, loadParameter.PowerUnitType).Value;
                }
                // The driver limit per booster is queried in watts; a null or zero result means
                // fixture count is not limited.
                double? maximumDrivers = PowerBoosterModelInfo.LoadInterfaceInfo.GetMaximumDrivers(loadParameter.Voltage, loadParameter.LoadType, loadParameter.BallastInfo,PowerUnitType.Watts);
                // Each booster gets the smaller of its power and the circuit rating; with 500 and
                // 400, each booster is filled up to 400.
                double lowerValueOf = powerBoosterModelPower < loadParameter.LoadCircuitRating ?
                powerBoosterModelPower : loadParameter.LoadCircuitRating;
                // One entry per fixture, in assignment order; entries are removed as boosters take
                // them, so no fixture is counted twice.
                List<uint> wattageList = GetWattage(AssignedSwitchLeg);
                for (int count = 0; count < PowerBoosterChainCount; count++)
                {
                    double remainingPowerBoosterPower = lowerValueOf;
                    assignment = ChildPowerInterfaceAssignments[count];
                    assignment.LoadInterfaceModelInfoId = Convert.ToInt32(PowerBoosterModelInfo.Id);
                    int countOfFixtures = 0;
                    // Walks a copy of the list so that entries can be removed while iterating.
                    // Boosters take fixtures from the front until the next one no longer fits or
                    // the driver limit is reached.
                    foreach (uint fixtureWattage in wattageList.ToList())
                    {
                        // The first fixture that does not fit ends this booster, and smaller ones
                        // after it are not tried. With 400 W and fixtures of 150, 150, 150 and
                        // 100, the first booster takes two (100 W left) and the second takes 150
                        // and 100.
                        if (fixtureWattage > remainingPowerBoosterPower)
                        {
                            break;
                        }
                        if (maximumDrivers.HasValue && maximumDrivers.Value > 0 && countOfFixtures >= maximumDrivers.Value)
                        {
                            break;
                        }
                        countOfFixtures++;
                        // Remove drops the first matching value, which is the entry just taken,
                        // because entries are always consumed from the front.
                        wattageList.Remove(fixtureWattage);
                        remainingPowerBoosterPower = remainingPowerBoosterPower - fixtureWattage; 
                    }
                    // Fixtures that no booster could take stay uncounted; nothing reports them
                    // here.
                    assignment.NumberOfFixtures = countOfFixtures;
                }
            }
        }
        private List<uint> GetWattage(SwitchLeg switchLeg)
        {
            List<uint> fixtureWattageList = new List<uint>();
            foreach (FixtureAssignment fixtureAssignment in switchLeg.GetFixtureAssignments())
            {
                // Each fixture's wattage is scaled by its load type's boost factor and rounded,
                // then repeated once per fixture; for example, 40 W with a factor of 1.25 and 3
                // fixtures gives 50, 50, 50.
                uint wattage = (uint)Math.Round(fixtureAssignment.AssignedFixture.FixtureWattage * fixtureAssignment.AssignedFixture.LoadType.GetLoadBoost());
                fixtureWattageList.AddRange(Enumerable.Repeat(wattage, (int)fixtureAssignment.NumberOfFixtures));
            }
            return fixtureWattageList;
        }
        #endregion

        #region Enumerate Methods

        public override IEnumerable<Link> GetLinksAssignedTo()
        {
            // DrpController parents report their own links. Every other controller reports the
            // links of its communications master, or an empty list when there is none.
            if (((DomainDeviceBase)this.BelridorParent).DeviceClassType == DeviceClassType.DrpController)
                return ((DomainDeviceBase)this.BelridorParent).GetLinksAssignedTo();

            List<Link> links = new List<Link>();
            if(CommunicationsMasterDevice != null)
                links.AddRange(CommunicationsMasterDevice.GetLinksAssignedTo());
            return links;
        }

        #endregion

        #region Compiler Methods
        /// <summary>
        /// Registers itself to the compiler object if objectmap is null.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            //QSX unassigned QED switchlegController should be replaced in place of Processor while compiling 
            if (((DomainDeviceBase)BelridorParent).ModelInfo.IsHerculesController() && this.AssignedSwitchLeg == null)
            {
                // Only the id is added to the processor map; an assigned Hercules controller and
                // all other controllers use the base behaviour.
                Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(this.Id);
            }
            else base.CompileProcessorsToTransferTo();
        }
        #endregion

        #region Template Methods

        /// <summary>
        /// Sets the parent.
        /// </summary>
        /// <param name="parentObjectType">Type of the parent.</param>
        /// <param name="parentID">The parent ID.</param>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            // Every control-station variant, including the GrafikT types, is resolved through
            // ControlStationDevice.Fetch. The parent is fetched only when first used, and any
            // other parent type throws.
            switch (parentObjectType)
            {
                case ObjectType.ControlStationDevice:
                case ObjectType.GrafikTDevice:
                case ObjectType.GrafikTOptionBoard:
                case ObjectType.GrafikTPortableDevice:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ControlStationDevice.Fetch));
                    break;
                case ObjectType.EnclosureDevice:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, EnclosureDevice.Fetch));
                    break;
                case ObjectType.Processor:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Processor.FetchProcessor));
                    break;
                case ObjectType.ThirdPartyDevice:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ThirdPartyDevice.FetchThirdPartyDevice));
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.InvalidArgument_InvalidParentTypeForObject, parentObjectType, ObjectType);
            }
        }
        /// <summary>
        /// To reset/assign the default unique ID for HVAC controllers
        /// </summary>
        private void ResetUniqueID()
        {
            // Applies only when the first fixture uses HVAC properties and the parent is a
            // third-party device that does not support unique IDs; the zone is then treated as a
            // PhantomHVACZone and its UniqueID is cleared.
            if (this.AssignedSwitchLeg.ObservableFixtureAssignments[0].AssignedFixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.HeatingVentilationAirConditioning)
            {
                var device = this.BelridorParent as ThirdPartyDevice;
                if (device != null && device.ThirdPartyHVACProperties.DoesSupportUniqueID==false)
                (this.AssignedSwitchLeg.AssociatedZone as PhantomHVACZone).UniqueID = string.Empty;
            }
        }

        /// <summary>
        /// A third-party device on a Palladiom thermostat resolves to the control station found
        /// through its communications link, a BACnet MSTP or IP device resolves to itself, and an
        /// enclosure device on a thermostat resolves through the link. All other cases give null.
        /// </summary>
        public  DomainDeviceBase GetAssociatedPalladiomThermostat()
        {
            DomainDeviceBase thermostat = null; 
            ThirdPartyDevice device = this.BelridorParent as ThirdPartyDevice;
            if (device != null){ 
                if (device.IsAssignedOnPalladiomThermostat())
                {
                thermostat = GetThermostat(device);
                }
            else if (device.ManufacturerType == ThirdPartyHVACControllerManufacturerType.BACnetMSTP || device.ManufacturerType == ThirdPartyHVACControllerManufacturerType.BACnetIP) 
                {
                thermostat = device;
                }
            }
                else 
            {
                EnclosureDevice enclosureDevice = this.BelridorParent as EnclosureDevice;
                if (enclosureDevice != null && enclosureDevice.IsAssignedOnPalladiomThermostat())
                thermostat = GetThermostat(enclosureDevice);
            }
            return thermostat;
        }

        private DomainDeviceBase GetThermostat(EnclosureDevice enclosureDevice)
        {
            DomainDeviceBase device= null;
            // Climbs from the link node on the communications master to its ControlStationDevice
            // ancestor; with no such node the result is null.
            if (enclosureDevice.LinkNodeOnCommunicationsMasterDevice != null)
            {
            device = (ControlStationDevice)enclosureDevice.LinkNodeOnCommunicationsMasterDevice.GetAncestorObject(ObjectType.ControlStationDevice); 
            }

            return device; 
        }

        public void Connect(IConnectionParameters connectionParameters)
        {
            // The connectable is taken as a FixtureAssignment and its parent switch leg is
            // assigned through the normal command path.
            this.AssignSwitchLeg(((FixtureAssignment)connectionParameters.Connectable).BelridorParent as SwitchLeg); 
        }

        public void Disconnect(IConnectable item)
        {
            this.UnassignSwitchLeg(((FixtureAssignment)item).BelridorParent as SwitchLeg);
            // For third-party device parents, disconnecting also deletes this controller after the
            // leg is unassigned.
            if (this.BelridorParent is ThirdPartyDevice)
                this.Delete();
            
       }

        public IConnectionOwner ConnectionOwner { get { return this.BelridorParent as IConnectionOwner; } }

        public IEnumerable<ConnectionType> ConnectionTypes
        {
            get
            {
                // A controller whose load types are all CCO, which includes an empty list, offers
                // a CCO load connection; every other controller offers an ordinary load
                // connection.
                return this.IsCCOSwitchLegController ? new[] { OutputConnection.CCOLoad } : new[] { OutputConnection.Load };
            }
        }
        public void UpdateConnectedConnectables()
        {
            // Only announces that Connectables changed; the connection state itself is not altered
            // here.
            OnPropertyChanged("Connectables");
        }

        /// <summary>
        /// Connections are accepted only while no leg is assigned, so an output never holds more
        /// than one leg.
        /// </summary>
        public bool AllowMoreConnectable { get { return this.AssignedSwitchLeg == null; } }

        public int Order
        {
            get { return this.SortOrder; }
        }
        #endregion

        /// <summary>
        /// Reconnection is not supported for this type.
        /// </summary>
        /// <returns></returns>
        public ReConnectResult ReConnect(IConnection targetConnection)
        {
            throw new NotImplementedException("Reconnection is not supported for this type");
        }

        #region Association Methods
        public void SetAssociationCallback(AssociationCallbackMethods<SwitchLegController, DaliEmergencyTestGroup> callbackMethods)
        {
            // The unassign delegate is chosen when this runs: the current test group's method if
            // one is loaded, otherwise the framework's null delegate.
            callbackMethods.SetCallbackMethods(GetAssociatedDaliEmergencyTestGroup,
                                                SetAssociatedDaliEmergencyTestGroup,
                                                LazyLoadedDaliEmergencyTestGroupAssignedTo == null ? callbackMethods.NullUnassignDelegate : LazyLoadedDaliEmergencyTestGroupAssignedTo.UnassignSwitchLegController,
                                                LoadAssociatedDaliEmergencyTestGroup);
        }
        #endregion
    }
}
