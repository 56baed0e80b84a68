/*
 * Gives every area view a fallback for each member it exposes. Each member is virtual: the getters
 * here return null, zero, false, a default enum value or an empty placeholder, and every setter
 * throws away the value it receives. A subclass overrides only the members it supports, and the
 * members it leaves alone keep these constant answers. The class keeps no state, so calls need no
 * particular order and reads never change from one call to the next. Collections come in three
 * forms: null, a new empty instance on each read, or a shared placeholder object.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Collections.ObjectModel;
using System.Windows;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Display Wrapper Class for Area
    /// </summary>
    public abstract partial class AreaModelView : AssignableObjectModelViewBase, IParentModelViewType<AreaModelView, Area>
    {
        #region Parameters & Properties

        /// <summary>
        /// Reads return null and writes are dropped, so a value written here is never read back.
        /// Overriding only the getter in a subclass keeps this no-op setter, so a round trip needs
        /// both accessors overridden. Callers and bindings must treat null as "no level available".
        /// </summary>
        public virtual ParameterValueDisplayObject LevelValue
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// Uses the same null-and-drop pattern as LevelValue. A subclass without colour-temperature
        /// support reports null here rather than a zero level.
        /// </summary>
        public virtual ParameterValueDisplayObject ColorTempLevelValue
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// Returns null in this base, so code that reads a locked level from an area it has not
        /// checked must handle a missing value.
        /// </summary>
        public virtual ParameterValueDisplayObject LockedLevelValue
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// default(AssignmentCommandType) is the enum value whose underlying number is 0. That is
        /// the member declared with 0 if there is one, and otherwise an unnamed 0 value. It is
        /// never null, so callers cannot tell "unset" from that member by reading this property
        /// alone.
        /// </summary>
        public virtual AssignmentCommandType MotorDirectionValue
        {
            get
            {
                return default(AssignmentCommandType);
            }
            set
            {
            }
        }

        /// <summary>
        /// Returns null and ignores writes. Code that switches on the occupancy state must handle
        /// null before it reads any member of the result.
        /// </summary>
        public virtual ParameterValueDisplayObject OccupancyState
        {
            get
            {
                return null;
            }

            set
            {
            }
        }

        /// <summary>
        /// Follows the same pattern as OccupancyState: null on read and no effect on write.
        /// </summary>
        public virtual ParameterValueDisplayObject NLOState
        {
            get
            {
                return null;
            }

            set
            {
            }
        }


        /// <summary>
        /// The switched-load restore level and the general RestoreLevelValue below are separate
        /// virtual members. Overriding one leaves the other returning null.
        /// </summary>
        public virtual ParameterValueDisplayObject RestoreLevelValueForSwitchedLoads
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// Returns null until a subclass overrides it. Writes are discarded.
        /// </summary>
        public virtual ParameterValueDisplayObject RestoreLevelValue
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// Returns null until a subclass overrides it. Writes are discarded.
        /// </summary>
        public virtual ParameterValueDisplayObject SwitchedLevelValue
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// Returns null until a subclass overrides it. Writes are discarded.
        /// </summary>
        public virtual ParameterValueDisplayObject TrimValue
        {
            get
            {
                return null;
            }
            set
            {
            }
        }


        /// <summary>
        /// UnoccupiedLevelValue and OccupiedLevelValue below are independent. A subclass may supply
        /// one and leave the other null.
        /// </summary>
        public virtual ParameterValueDisplayObject UnoccupiedLevelValue
        {
            get
            {
                return null;
            }
            set
            {
            }
        }
        /// <summary>
        /// Returns null, separately from ColorTempLevelValue, so a colour level and a
        /// colour-temperature level can be missing independently.
        /// </summary>
        public virtual ParameterValueDisplayObject ColorLevelValue
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public virtual ParameterValueDisplayObject OccupiedLevelValue
        {
            get
            {
                return null;
            }
            set
            {
            }
        }
        
        /// <summary>
        /// Returns null until a subclass overrides it. Writes are discarded.
        /// </summary>
        public virtual ParameterValueDisplayObject SpectrumSceneValue
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// The nullable int lets null mean "no value", which is distinct from a real delta of 0.
        /// This base always reports null.
        /// </summary>
        public virtual int? PositiveDeltaValue
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// A nullable bool has three states: true, false and null. This base always answers null,
        /// which a caller must not read as false.
        /// </summary>
        public virtual bool? AdjustDeltaValues
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// Returns null, the "no answer" state, just like AdjustDeltaValues.
        /// </summary>
        public virtual bool? AdjustTarget
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// Returns null rather than 0, so a 0 set point from a subclass stays distinguishable from
        /// "not provided".
        /// </summary>
        public virtual int? CoolSetPointValue
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// Returns null and ignores writes. Only an override can give it a value.
        /// </summary>
        public virtual bool? AdjustSetPoints
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// Unlike the nullable flags above, this flag is a plain bool. Areas that do not override
        /// it always report false, and writing true has no effect.
        /// </summary>
        public virtual bool IsRoomVisibleForIHA
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// The colour coordinate and its IsVaryingCIE1931XValues flag both default to "nothing":
        /// null here and false there. A view over a base area therefore reports neither a value nor
        /// a mixed state.
        /// </summary>
        public virtual int? CIE1931X
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// Defaults to null, paired with IsVaryingCIE1931YValues returning false.
        /// </summary>
        public virtual int? CIE1931Y
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// Defaults to null, paired with IsVaryingCCTValues returning false.
        /// </summary>
        public virtual int? CCTValue
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// Defaults to null, paired with IsVaryingVibrancyValues returning false.
        /// </summary>
        public virtual int? Vibrancy
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// Returns null, so no swatch template is selected by default.
        /// </summary>
        public virtual int? ColorSwatchTemplateID
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// Returns null, paired with IsVaryingWarmDimCurveIdValues returning false.
        /// </summary>
        public virtual int? WarmDimCurveId
        {
            get { return null; }
            set { }
        }
    
        /// <summary>
        /// Returns null, paired with IsVaryingNaturalShowObjectIdValues returning false.
        /// </summary>
        public virtual int? NaturalShowObjectId
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// Returns null, paired with IsVaryingKaleidoDisplayIDValues returning false.
        /// </summary>
        public virtual int? KaleidoDisplayID
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// This is the only nullable flag in this base that defaults to true rather than null. An
        /// area that does not override it reports auto vibrancy as on, while Vibrancy itself reads
        /// null.
        /// </summary>
        public virtual bool? IsAutoVibrancyOn
        {
            get { return true; }
            set { }
        }

        /// <summary>
        /// Each IsVarying flag returns false, so a base area never signals that its children hold
        /// different values for the matching property. Writing true is ignored.
        /// </summary>
        public virtual bool IsVaryingCIE1931XValues
        {
            get { return false; }
            set { }

        }

        /// <summary>
        /// Returns false and ignores writes.
        /// </summary>
        public virtual bool IsVaryingCIE1931YValues
        {
            get { return false; }
            set { }

        }

        /// <summary>
        /// Returns false and ignores writes.
        /// </summary>
        public virtual bool IsVaryingCCTValues
        {
            get { return false; }
            set { }

        }

        /// <summary>
        /// Returns false and ignores writes.
        /// </summary>
        public virtual bool IsVaryingVibrancyValues
        {
            get { return false; }
            set { }

        }

        /// <summary>
        /// Returns false and ignores writes.
        /// </summary>
        public virtual bool IsVaryingColorSwatchTemplateIDValues
        {
            get { return false; }
            set { }

        }

        /// <summary>
        /// Returns false and ignores writes.
        /// </summary>
        public virtual bool IsVaryingAutoVibrancyValues
        {
            get { return false; }
            set { }

        }

        /// <summary>
        /// Returns false and ignores writes.
        /// </summary>
        public virtual bool IsVaryingWarmDimCurveIdValues
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// Returns false and ignores writes.
        /// </summary>
        public virtual bool IsVaryingNaturalShowObjectIdValues
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// Returns false and ignores writes.
        /// </summary>
        public virtual bool IsVaryingKaleidoDisplayIDValues
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// This property has a getter only. C# does not let an override add an accessor the base
        /// lacks, so a subclass cannot make it writable.
        /// </summary>
        public virtual bool IsVaryingChromaProperties
        {
            get { return false; }
        }

        /// <summary>
        /// This property is also get-only, so any subclass value must be computed inside the getter
        /// rather than assigned.
        /// </summary>
        public virtual bool IsColorUnaffected
        {
            get { return false; }
        }

        /// <summary>
        /// Every count in this block reads 0 and drops writes. The empty setters exist so that a
        /// subclass can override them with a real setter.
        /// </summary>
        public virtual int DescendantSensorAssignedSwitchLegCount { get { return 0; } set { } }
        public virtual int DescendantInFixtureDaylightingZonableCount{ get { return 0; } set { } }
        public virtual int DescendantInFixtureDaylightingProgrammedZonableCount{ get { return 0; } set { } }
        public virtual int DescendantDaliGroupAssignedZonableCount { get { return 0; } set { } }
        public virtual int NotInDatabaseDevicesCount{ get { return 0; } set { } }
		public virtual int NumberOfActivatedBallasts {get { return 0; } set { } }
		public virtual int NumberOfActivatedDevices {get { return 0; } set { } }
		public virtual int NumberOfAssignedBallasts {get { return 0; } set { } }
		public virtual int NumberOfAssignedDevices {get { return 0; } set { } }
        /// <summary>
        /// This count is a uint with no setter. Mixing it with the int counts in arithmetic
        /// promotes the result to long: for example, 3 (int) plus 2u gives 5L.
        /// </summary>
        public virtual uint NumberOfDeviceFailure { get { return 0; }}
        public virtual int NumberOfSensorsActivatedOnQSM { get { return 0; } set { } }
        public virtual int NumberOfSensorsAssignedOnQSM { get { return 0; } set { } }
		public virtual int AssignedSeeTempKeypadCount { get { return 0; } set { } }
		public virtual int AssignedSensorObjectCount{ get { return 0; } set { } }
		public virtual int AssignedSwitchLegObjectCount{ get { return 0; } set { } }
		public virtual int AssignedTempSensorCount{ get { return 0; } set { } }
		public virtual int AssignedWiredDimmerCount{ get { return 0; } set { } }

        /// <summary>
        /// Returns 0 and ignores writes, like the counts around it.
        /// </summary>
        public virtual int AssignedZoneObjectCount{ get { return 0; } set { } }	
		public virtual int DescendantActiveShadeGroupCount{ get { return 0; } set { } }
        public virtual int DescendantActiveNLOProgrammedShadeGroupCount { get { return 0; } set { } }
        public virtual int DescendantActivatedShadeCount {get { return 0; } set { } }      
		public virtual int DescendantActiveContactClosuresZoneObjectCount{ get { return 0; } set { } }		
		public virtual int DescendantActiveControlDeviceCount{ get { return 0; } set { } }
		public virtual int DescendantActiveControlThirdPartyDeviceCount{ get { return 0; } set { } }
        /// <summary>
        /// Returns 0 and ignores writes.
        /// </summary>
        public virtual int DescendantActiveSensorAssociationCount { get { return 0; } set { } }
        public virtual int DescendantActiveDMXIntegrationZoneObjectCount{ get { return 0; } set { } }	
		public virtual int DescendantActiveFanLoadZoneObjectCount{ get { return 0; } set { } }	
		public virtual int DescendantActiveHvacZoneObjectCount{ get { return 0; } set { } }
		public virtual int DescendantActiveHyperionModeCount{ get { return 0; } set { } }
		public virtual int DescendantActiveHyperionStateCount{ get { return 0; } set { } }
		public virtual int DescendantActiveLeafAreaCount{ get { return 0; } set { } }
		public virtual int DescendantActiveMotorLoadZoneObjectCount{ get { return 0; } set { } }
		public virtual int DescendantActiveOccGroupCount{ get { return 0; } set { } }				
		public virtual int DescendantActiveOccGroupWithOccupiedLevelAssignments{ get { return 0; } set { } }			
		public virtual int DescendantActiveOccGroupWithUnoccupiedLevelAssignments{ get { return 0; } set { } }
		public virtual int DescendantActivePartitionWallCount{ get { return 0; } set { } }
		/// <summary>
		/// Returns 0 and ignores writes.
		/// </summary>
		public virtual int DescendantActiveZoneObjectCount{ get { return 0; } set { } }

        /// <summary>
        /// This count has no setter, so an override can only compute the value and can never accept
        /// an assigned one.
        /// </summary>
        public virtual int DescendantActiveChromaZoneObjectCount { get { return 0; } }

        // Area
		public virtual int DescendantAreasHavingBACnetIDCount{ get { return 0; } set { } }
        /// <summary>
        /// Returns 0 and ignores writes.
        /// </summary>
        public virtual int DescendantActiveDimmingDaylightingAreasCount { get { return 0; } set { } }
		public virtual int DescendantActiveReceptacleZoneObjectCount{ get { return 0; } set { } }
		public virtual int DescendantReceptacleZoneCount{ get { return 0; } set { } }
		/// <summary>
		/// This count is get-only, unlike most of its neighbours, so an override has no setter to
		/// implement.
		/// </summary>
		public virtual int DescendantAssignableSensorAssociationCount{ get { return 0; } }
		public virtual int DescendantAssignedShadesCount {get { return 0; } set { } }
		public virtual int DescendantControlDeviceCount {get { return 0; } set { } }
		public virtual int DescendantAssignableControlThirdPartyDeviceCount {get { return 0; } set { } }
	    public virtual int DescendantDeviceWithoutHvacComponentCount {get { return 0; } set { } }
		public virtual int DescendantSequenceCount {get { return 0; } set { } }
		public virtual int DescendantEngravableDeviceCount {get { return 0; } set { } }
		public virtual int DescendantEngravedDeviceCount {get { return 0; } set { } }
		public virtual int DescendantHvacComponentCount {get { return 0; } set { } }
		public virtual int DescendantThermostatModeComponentCount {get { return 0; } set { } }
		/// <summary>
		/// Despite the ReadOnly in the name, this property has both accessors. The setter is a
		/// no-op here, the same as DescendantHvacComponentCount.
		/// </summary>
		public virtual int DescendantHvacComponentCountReadOnly {get { return 0; } set { } }
		/// <summary>
		/// Has both accessors like the line above, and its setter discards the value in the same
		/// way.
		/// </summary>
		public virtual int DescendantThermostatModeComponentCountReadOnly {get { return 0; } set { } }
		public virtual int DescendantIntegrationIDAreaCount {get { return 0; } set { } }
		public virtual int DescendantIntegrationIDDeviceCount {get { return 0; } set { } }
		public virtual int DescendantIntegrationIDSequenceCount {get { return 0; } set { } }
		public virtual int DescendantIntegrationIDHvacComponentCount {get { return 0; } set { } }
		public virtual int DescendantIntegrationIDThermostatModeComponentCount {get { return 0; } set { } }
		public virtual int DescendantIntegrationIDShadeGroupCount {get { return 0; } set { } }
		public virtual int DescendantIntegrationIDPartitionWallsCount {get { return 0; } set { } }
		public virtual int DescendantIntegrationIDZoneCount {get { return 0; } set { } }
		public virtual int DescendantIntegrationIDAreaSceneCount {get { return 0; } set { } }
		public virtual int DescendantLeafAreaCount {get { return 0; } set { } }
		/// <summary>
		/// Returns 0 and ignores writes.
		/// </summary>
		public virtual int InstanceAndNonTemplatedAreaLeafAreaCount {get { return 0; } set { } }
		public virtual int DescendantLinkAssignableQSObjectCount {get { return 0; } set { } }
		public virtual int DescendantLinkAssignablePowerPanelObjectCount {get { return 0; } set { } }
		public virtual int DescendantLinkAssignableStandaloneDeviceCount {get { return 0; } set { } }
		public virtual int DescendantLinkAssignedQSObjectCount {get { return 0; } set { } }
		public virtual int DescendantLinkAssignedPowerPanelObjectCount {get { return 0; } set { } }
		public virtual int DescendantLinkAssignedStandaloneDeviceCount {get { return 0; } set { } }
		public virtual int DescendantOrderedEngravableDeviceCount {get { return 0; } set { } }
		public virtual int DescendantOrderedEngravedDeviceCount {get { return 0; } set { } }
		public virtual int DescendantSensorObjectCount {get { return 0; } set { } }
		public virtual int DescendantPartitionWallCount {get { return 0; } set { } }
		public virtual int DescendantShadeGroupCount {get { return 0; } set { } }
		/// <summary>
		/// This is a get-only auto-property rather than a literal 0. Its hidden backing field
		/// starts at 0 and can be assigned only from a constructor of this class; a subclass
		/// override replaces the getter entirely.
		/// </summary>
		public virtual int DescendantDoorObjectCount {get; }
		public virtual int DescendantTemplateActiveLeafAreaCount {get { return 0; } set { } }
		public virtual int DescendantTemplateActiveShadeGroupCount {get { return 0; } set { } }
		public virtual int DescendantTemplateActiveZoneObjectCount {get { return 0; } set { } }
		public virtual int DescendantProcessorCount {get { return 0; } set { } }
		public virtual int DescendantTouchScreenShadeGroupUICount {get { return 0; } set { } }
		public virtual int DescendantTouchScreenZoneUICount {get { return 0; } set { } }
		/// <summary>
		/// Returns 0 and ignores writes.
		/// </summary>
		public virtual int DescendantUnassignedPluginPowerSupplyCount {get { return 0; } set { } }

        public virtual int DescendantAthenaProcessorAssignedObjectCount { get { return 0; } set { } }
        public virtual int DescendantDimmingDaylightingAreasCount { get { return 0; } set { } }

        /// <summary>
        /// Reads 0, which is the index of the first row rather than a "no selection" marker such as
        /// -1. Writes are ignored, so the selection never moves on a base area.
        /// </summary>
        public virtual int SelectedRowIndex
        {
            get { return 0; }
            set { }
        }

        /// <summary>
        /// Returns null with no setter. Callers must null-check before reaching into the scene
        /// controller.
        /// </summary>
        public virtual SceneControllerModelView SceneController { get { return null; } }

        /// <summary>
        /// Both Ethernet counts are get-only and read 0.
        /// </summary>
        public virtual int DescendantEthernetDevices { get { return 0; } }
        public virtual int DescendantAssignedEthernetDevices { get { return 0; } }

        /// <summary>
        /// Returns null rather than 0, which keeps "no set point" separate from a set point of 0.
        /// </summary>
        public virtual int? TargetSetPoint
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// Returns 0 and ignores writes, like the other counts.
        /// </summary>
        public virtual int DescendantProcessorsCountForInstanceAndNormalAreas { get { return 0; } set { } }
        public virtual int DescendantAthenaProcessorsCountForInstanceAndNormalAreas { get { return 0; } set { } }
        public virtual int DescendantActiveSpectrumZoneCount { get { return 0; } set { } }

        #endregion

        #region Collection Properties

        /// <summary>
        /// The typed child collections in this region return null. Code that works on any
        /// AreaModelView must guard before enumerating them, for example with
        /// ZoneModelViewCollection?.Count ?? 0.
        /// </summary>
        public virtual ZoneModelViewCollection ZoneModelViewCollection
        {
            get { return null; }
        }

        public virtual ZoneLayerModelViewCollection ZoneLayerModelViewCollection
        {
            get { return null; }
        }
                        
        /// <summary>
        /// The filtered zone view is also null, not an empty filter, and it has no setter.
        /// </summary>
        public virtual ObservableFilteredCollection<ZoneModelView> OblaniaZoneModelViewCollection
        {
            get { return null; }
        }

        public virtual PartitionWallModelViewCollection PartitionWallModelViewCollection
        {
            get { return null; }
        }

        public virtual AreaModelViewCollection AreaModelViewCollection
        {
            get { return null; }
        }
                
        /// <summary>
        /// Returns null and has no setter, so it cannot be supplied from outside.
        /// </summary>
        public virtual ObservableFilteredCollection<AreaModelView> AreaMVCollectionFilteredOnEnclosures
        {
            get { return null; }
        }

        public virtual ControlStationModelViewCollection ControlStationModelViewCollection
        {
            get { return null; }
        }

        public virtual DaylightingRegionModelViewCollection DaylightingRegionModelViewCollection
        {
            get { return null; }
        }

        public virtual EnclosureModelViewCollection EnclosureModelViewCollection
        {
            get { return null; }
        }
        
        public virtual ObservableFilteredCollection<EnclosureModelView> EnclosureMVCollectionFilteredOnLinkType
        {
            get { return null; }
        }

        public virtual IntegrationPortAreaAssociationModelViewCollection IntegrationPortAreaAssociationModelViewCollection
        {
            get { return null; }
        }

        /// <summary>
        /// Returns null, like the other typed child collections.
        /// </summary>
        public virtual LineItemModelViewCollection LineItemModelViewCollection
        {
            get { return null; }
        }

        public virtual ProcessorSystemModelViewCollection ProcessorSystemModelViewCollection
        {
            get { return null; }
        }

        public virtual ProgrammableGroupModelViewCollection ProgrammableDeviceCollection
        {
            get { return null; }
        }

        public virtual SensorBaseModelViewCollection SensorModelViewCollection
        {
            get { return null; }
        }

        public virtual ShadeGroupModelViewCollection ShadeGroupModelViewCollection
        {
            get { return null; }
        }

        public virtual SwitchLegModelViewCollection SwitchLegModelViewCollection
        {
            get { return null; }
        }

        public virtual SmartLampModelViewCollection SmartLampModelViewCollection
        {
            get { return null; }
        }

        public virtual SwitchLegGroupModelViewCollection SwitchLegGroupModelViewCollection
        {
            get{ return null; }
        }

        public virtual TelnetPortAreaAssociationModelViewCollection TelnetPortAreaAssociationModelViewCollection
        {
            get{ return null; }
        }

        /// <summary>
        /// Returns null, while ShadesCollection and HVACZonesCollection return empty collections.
        /// The same ObservableCollection&lt;ZoneModelView&gt; type can therefore be null or empty
        /// depending on the member.
        /// </summary>
        public virtual ObservableCollection<ZoneModelView> ZonesCollection
        {
            get { return null; }
        }

        public virtual SceneModelViewCollection SceneModelViewCollection
        {
            get { return null; }
        }
        /// <summary>
        /// Returns null, so callers must check before enumerating receptacle zones.
        /// </summary>
        public virtual ObservableCollection<ZoneModelView> ReceptacleZonesCollection
        {
            get { return null; }
        }

        public virtual SequenceModelViewCollection SequenceModelViewCollection
        {
            get { return null; }
        }

        public virtual PresetModelViewCollection PresetModelViewCollection
        {
            get { return null; }
        }

        public virtual EmitterModelViewCollection EmitterModelViewCollection
        {
            get { return null; }
        }

        /// <summary>
        /// Each read builds a new empty collection. Items added to the returned object are lost,
        /// two reads are never the same reference, and every read allocates.
        /// </summary>
        public virtual ObservableCollection<SensorBaseModelView> DescendantDaylightingSensors
        {
            get { return new ObservableCollection<SensorBaseModelView>(); }
        }

        /// <summary>
        /// All ICountable members here return the same DUMMY_COUNTER value instead of null. Callers
        /// get one shared object no matter which descendant set they ask for.
        /// </summary>
        public virtual ICountable DescendantAllDMXIntegrationZones
        {
            get { return DUMMY_COUNTER; }
        }

        public virtual ICountable DescendantCeilingDevices
        {
            get { return DUMMY_COUNTER; }
        }

        public virtual ICountable DescendantContactClosuresZones
        {
            get { return DUMMY_COUNTER; }
        }

        public virtual ICountable DescendantControlStations
        {
            get { return DUMMY_COUNTER; }
        }

        /// <summary>
        /// Returns DUMMY_COUNTER, like the other ICountable members.
        /// </summary>
        public virtual ICountable DescendantDevices
        {
            get { return DUMMY_COUNTER; }
        }

        public virtual ICountable DescendantDimmedZones
        {
            get { return DUMMY_COUNTER; }
        }

        public virtual ICountable DescendantMotorLoadZones
        {
            get { return DUMMY_COUNTER; }
        }

        public virtual ICountable DescendantOnlyZones
        {
            get { return DUMMY_COUNTER; }
        }

        public virtual ICountable DescendantAreaScenes
        {
            get { return DUMMY_COUNTER; }
        }

        public virtual ICountable DescendantProgrammableDevices
        {
            get { return DUMMY_COUNTER; }
        }

        public virtual ICountable DescendantSeeTempKeypads
        {
            get { return DUMMY_COUNTER; }
        }

        public virtual ICountable DescendantShadeGroups
        {
            get { return DUMMY_COUNTER; }
        }

        public virtual ICountable DescendantShadeGroupsVenetianandSawDust
        {
            get { return DUMMY_COUNTER; }
        }

        public virtual ICountable DescendantInstanceAndNormalAreasShadeGroups
        {
            get { return DUMMY_COUNTER; }
        }

        public virtual ICountable DescendantWiredDimmers
        {
            get { return DUMMY_COUNTER; }
        }

        /// <summary>
        /// Despite the name, this returns the same DUMMY_COUNTER as the descendant counters rather
        /// than a collection instance.
        /// </summary>
        public virtual ICountable EngravableDeviceModelViewCollection
        {
            get { return DUMMY_COUNTER; }
        }

        public virtual ICountable DescendantAllReceptacleZones
        {
            get { return DUMMY_COUNTER; }
        }

        /// <summary>
        /// Returns DUMMY_COUNTER, like the other ICountable members.
        /// </summary>
        public virtual ICountable DescendantSensorsForSensorReport
        {
            get { return DUMMY_COUNTER; }
        }

        /// <summary>
        /// Allocates a new empty collection on each read, so nothing added here persists.
        /// </summary>
        public virtual ObservableCollection<DomainObjectModelViewBase> QuickTestDeviceSensorCollection
        {
            get { return new ObservableCollection<DomainObjectModelViewBase>(); }
        }

        /// <summary>
        /// Allocates a new empty collection on each read, so nothing added here persists.
        /// </summary>
        public virtual ObservableCollection<IntegrationCommandSystem> IntegrationCommandSystemCollection
        {
            get { return new ObservableCollection<IntegrationCommandSystem>(); }
        }

        public virtual ObservableCollection<SwitchLegModelView> NonShadeZoneSwitchLegModelViews
        {
            get { return new ObservableCollection<SwitchLegModelView>(); }
        }

        public virtual ObservableCollection<SmartLampModelView> SmartLampModelViews
        {
            get { return new ObservableCollection<SmartLampModelView>(); }
        }

        /// <summary>
        /// Allocates a new empty collection on each read, so nothing added here persists.
        /// </summary>
        public virtual ObservableCollection<FixtureAssignmentModelView> NonShadeFixtureAssignmentModelViews
        {
            get { return new ObservableCollection<FixtureAssignmentModelView>(); }
        }

        public virtual ObservableCollection<FixtureAssignmentUI> NonShadeFixtureAssignmentUIs
        {
            get { return new ObservableCollection<FixtureAssignmentUI>(); }
        }

        /// <summary>
        /// The setter drops the assigned collection. Reading straight after an assignment returns a
        /// different, newly created empty collection.
        /// </summary>
        public virtual ObservableCollection<object> AssignableItemsCollection
        {
            get { return new ObservableCollection<object>(); }
            set { }
        }

        /// <summary>
        /// Each read allocates a new empty dictionary, so scenes stored under an int key are lost
        /// by the next read.
        /// </summary>
        public virtual ObservableDictionary<int, SceneModelView> OccupancyScenesDictionary
        {
            get { return new ObservableDictionary<int, SceneModelView>(); }
        }

        public virtual ObservableCollection<DeviceModelViewBase> TempSensorsModelViewCollection
        {
            get { return new ObservableCollection<DeviceModelViewBase>(); }
        }

        /// <summary>
        /// Returns null, so callers must check before enumerating device groups.
        /// </summary>
        public virtual DeviceGroupModelViewCollection DeviceGroupModelViewCollection
        {
            get { return null; }
        }

        /// <summary>
        /// Returns null, while DeviceModelViewCollectionWithoutHVACComponents below returns an
        /// empty collection. Code that switches between the two must handle both cases.
        /// </summary>
        public virtual ObservableCollection<DeviceModelViewBase> DeviceModelViewCollection
        {
            get { return null; }
        }

        /// <summary>
        /// Returns null, so callers must check before enumerating these devices.
        /// </summary>
        public virtual ObservableCollection<DeviceModelViewBase> AssignmentOnCommunicationLinkSupportedDevices
        {
            get { return null; }
        }

        public virtual ControlStationSensorModelViewCollection ControlStationSensorModelViewCollection
        {
            get { return null; }
        }

        /// <summary>
        /// Returns an empty, newly allocated collection, not null. Enumeration is safe, but
        /// additions are discarded.
        /// </summary>
        public virtual ObservableCollection<ZoneModelView> ShadesCollection
        {
            get { return new ObservableCollection<ZoneModelView>(); }
        }

        /// <summary>
        /// Returns an empty, newly allocated collection on each read.
        /// </summary>
        public virtual ObservableCollection<DeviceModelViewBase> DeviceModelViewCollectionWithoutHVACComponents
        {
            get { return new ObservableCollection<DeviceModelViewBase>(); }
        }

        public virtual ObservableCollection<DomainObjectModelViewBase> HvacDeviceGroupModelViewCollection
        {
            get { return new ObservableCollection<DomainObjectModelViewBase>(); }
        }

        /// <summary>
        /// Returns an empty, newly allocated collection on each read.
        /// </summary>
        public virtual ObservableCollection<ZoneModelView> HVACZonesCollection
        {
            get { return new ObservableCollection<ZoneModelView>(); }
        }

        public virtual ObservableCollection<SwitchLegModelView> SwitchLegsNotAssociatedWithZone
        {
            get { return new ObservableCollection<SwitchLegModelView>(); }
        }

        public virtual ObservableCollection<SensorEventHandlerModelView> SensorModeManagerCollection
        {
            get { return new ObservableCollection<SensorEventHandlerModelView>(); }
        }

        public virtual ObservableCollection<PresetModelView> SharedPresetModelViewCollection
        {
            get { return new ObservableCollection<PresetModelView>(); }
        }

        public virtual ObservableCollection<PresetModelView> TemplateAndNormalSharedSceneCollection
        {
            get { return new ObservableCollection<PresetModelView>(); }
        }

        /// <summary>
        /// Returns a new array of length zero on each read, so a loop over it runs no iterations
        /// and indexing at 0 throws IndexOutOfRangeException.
        /// </summary>
        public virtual ObservableCollection<ShadeGroupModelView>[] DescendentShadeGroupCollections
        {
            get { return new ObservableCollection<ShadeGroupModelView>[0]; }
        }

        /// <summary>
        /// DUMMY_FILTERED_COLLECTION is a static member of the generic type. Each type argument
        /// gets its own instance, so the two ShadeGroupModelView members share one object and the
        /// ZoneModelView members below share another.
        /// </summary>
        public virtual FilteredCollection<ShadeGroupModelView> DescendantShadeGroupsCollection
        {
            get { return FilteredCollection<ShadeGroupModelView>.DUMMY_FILTERED_COLLECTION; }
        }

        public virtual FilteredCollection<ShadeGroupModelView> DescendantShadeGroupsCollectionForVenetianandSawDust
        {
            get { return FilteredCollection<ShadeGroupModelView>.DUMMY_FILTERED_COLLECTION; }
        }

        /// <summary>
        /// Returns the zone-typed DUMMY_FILTERED_COLLECTION, the same object every other
        /// ZoneModelView filtered member in this region returns.
        /// </summary>
        public virtual FilteredCollection<ZoneModelView> DescendantAllHvacZones
        {
            get { return FilteredCollection<ZoneModelView>.DUMMY_FILTERED_COLLECTION; }
        }

        public virtual FilteredCollection<ZoneModelView> DescendantZones
        {
            get { return FilteredCollection<ZoneModelView>.DUMMY_FILTERED_COLLECTION; }
        }

        public virtual FilteredCollection<ZoneModelView> DescendantSecurityModeProgrammableZones
        {
            get { return FilteredCollection<ZoneModelView>.DUMMY_FILTERED_COLLECTION; }
        }

        public virtual FilteredCollection<ZoneModelView> DescendantFanLoadZones
        {
            get { return FilteredCollection<ZoneModelView>.DUMMY_FILTERED_COLLECTION; }
        }

        public virtual FilteredCollection<ZoneModelView> DescendantAllSingleSetPointHvacZones
        {
            get { return FilteredCollection<ZoneModelView>.DUMMY_FILTERED_COLLECTION; }
        }

        /// <summary>
        /// Returns the same shared zone placeholder as DescendantZones, so this base makes no
        /// distinction between "all zones" and "zones".
        /// </summary>
        public virtual FilteredCollection<ZoneModelView> DescendantAllZones
        {
            get { return FilteredCollection<ZoneModelView>.DUMMY_FILTERED_COLLECTION; }
        }

        /// <summary>
        /// Returns the same shared zone placeholder as the other ZoneModelView filtered members.
        /// </summary>
        public virtual FilteredCollection<ZoneModelView> DescendantDimmedAndSwitchedZones
        {
            get { return FilteredCollection<ZoneModelView>.DUMMY_FILTERED_COLLECTION; }
        }
        #endregion
    }
}
