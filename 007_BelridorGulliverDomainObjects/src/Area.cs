using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.DomainObjects.Properties;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows;
using PT = Belridor.Gulliver.DomainObjects.PartitionToolDomainObjects;
#if !PartitionTool
#endif
using Belridor.Gulliver.DomainObjects.Alerts.Wrappers;
using Belridor.Gulliver.DomainObjects.HyperionSettingProperties;

#if PartitionTool
using System.Windows.Controls;
#endif

namespace Belridor.Gulliver.DomainObjects
{
    [BelridorLogging]
    public partial class Area : AssignableObjectBase, ISelfRecursive,
        IAssociationObject<Area, OccupancyGroup>,
        IAssociationObject<Area, DaylightingGroup>,
        IAssociationObject<Area, Processor>,
        IAssociationObject<Area, NaturalLightOptimizer>,
        IAssociationObject<Area, AreaTemplate>, IComponent,
        IAssociationObject<Area, GraphicalSheet>,
        ILampSettingsContainerOwner,
        IHyperionOverrideSettingsCalculatedOwner<HyperionShadowSettings>,
        IHyperionOverrideSettingsOwner<HyperionShadowSettings>,
        IHyperionOverrideSettingsCalculatedOwner<HyperionIndirectBrightnessSettings>,
        IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>,
        IHyperionOverrideSettingsCalculatedOwner<HyperionHoldVisorOverrideSettings>,
        IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>,
        IHyperionOverrideSettingsCalculatedOwner<HyperionBrightnessSettings>,
        IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>,
        IAreaBasedAssignableObject,
        ISpaceType,
        IObjectActivationState,
        ISharedSceneParent,
        IGloballyUniquelyIdentifiable,
        IBelridorCloudSyncable,
        IMyProjectSyncable,
        IInstanceDataProvider<AreaInstanceData>
    {
        #region Private Data Members
        private CloudSyncableObjectDetails cloudSyncableObjectDetails;

        private AssociationList<ContextRFIAssociation, Area> assignedRFIAreaAssociations;

        private ReferenceLazyLoad<uint, ObjectType, OccupancyGroup> occupancyGroupAssignedTo;
        private string userUniqueId;
        private byte hierarchyLevel;

        private AreaList childAreas;
        private ProcessorSystemList childProcessorSystems;
        private ZoneList childZones;
        private DoorList childDoors;
        private ControlStationList childControlStations;
        private SensorBaseList childSensors;
        private EnclosureList childEnclosures;
        private SwitchLegList childSwitchLegs;
        private SwitchLegGroupList childSwitchLegGroups;
        private SmartLampBaseList childSmartLamps;
        private AreaModeList childAreaModes;
        private PresetList childPresets;
        private IntegrationCommandSystemList<Area> childIntegrationCommandSystemList;

        private ReferenceLazyLoad<uint, ObjectType, DaylightingGroup> daylightingGroupAssignedTo;
        private SceneControllerSingleChild sceneControllerSingleChild;
        private SensorSettingsSingleChild sensorSettingsSingleChild;

        private AreaTemplateSingleChild areaTemplateSingleChild;

        private DaylightingRegionList childDaylightingRegions;
        private DaylightingDesignType daylightingDesignType;
        private DaylightingType daylightingType;
        private DaylightingSetPointLevelAssignmentList childDaylightingSetPointLevelAssignments;
        private ushort turnOffLevel;
        private bool nighttimeDaylightCommissioningDone;
        private bool daytimeDaylightCommissioningDone;
        private bool isRegion;
        private uint communicationsMasterDeviceId;
        private DomainDeviceBase communicationsMasterDevice;
        private AreaRuntimeDomainObject runtimeArea;

        // These items are for region partition tool.
        private bool isPartitioned;
        private PartitionWallList childPartitionWalls;
        private Association<PT.AreaPointShape, Area> assignedAreaPointShapeRef;

        private AssociationList<TouchscreenAreaUserInterface, Area> associatedTouchscreenAreaUserInterfaces;
        private AssociationList<Belridor.Gulliver.DomainObjects.Alerts.AreaAlertConfigurationAssociation, Area> associatedAreaAlertConfigurationAssociations;
        private AssociationList<UserAreaAssociation, Area> associatedUserAreaAssociations;
        private AssociationList<AreaGroupAreaAssociation, Area> assignedAreaGroupAreaAssociations;


        private ReferenceLazyLoad<uint, ObjectType, NaturalLightOptimizer> associatedNaturalLightOptimizer;
        private DaylightingSetPointDefinition activeTargetSetPoint;

        #region NightLight
        private readonly NightLightMode nightLightMode;
        #endregion

        #region EmergencyMode
        private readonly EmergencyMode emergencyMode;

        #endregion
        /// <summary>
        /// Orientation of area.
        /// </summary>
        private FacingDirection facingDirection;
        private ushort minimumLightLevel;
       private bool facingDirectionUpdating;
        #region Quick Test Properties
        /// <summary>
        /// Stores time when quick test was performed last time.
        /// </summary>
        private DateTime? quickTestTimeStamp;
        #endregion
        private MyProjectItemsToDomainObjectMap myProjectItemsToDomainObjectMap;

        /// <summary>
        /// GUID associated with this instance.
        /// </summary>
        private Guid guid;

        private AssociationList<TimeclockAssignableObjectAssociation, ProjectDomainObjectBase> timeclockAssignableObjectAssociations;
        private AssociationList<IntegrationPortAreaAssociation, Area> integrationportAreaAssociations;
        private AssociationList<TelnetPortAreaAssociation, Area> telnetPortAreaAssociations;
        private AssociationList<PartitionWallAreaAssociation, Area> partitionWallAreaAssociations;
        private ShadeGroupList childShadeGroups;
        private LineItemList childLineItems;
        private EmitterList childEmitters;
        private bool daylightingAlwaysEnabled;
        private bool daylightingToOff;

        private ReferenceLazyLoad<uint, ObjectType, Processor> processorAssignedTo;
        private int customSortOrder;
        private AssociationList<AreaTemplate, Area> generatedAreaTemplates;
        private TimeClockVerificationSettingsSingleChild timeClockVerificationSettingsSingleChild;
        private AreaLampSettingsContainer lampSettingsContainer;
        private uint fullOnContribution;
        private double? shadeWindowHeight;
        private const string AreaTypeProperty = "AreaType";
        private AreaType areaType;
        private AssociationList<SpaceTypeAreaAssociation, Area> associatedSpaceTypeAreaAssociations;
        private uint? squareFeet;
        private List<Area> areaAccessList;
        private ReferenceLazyLoad<uint, ObjectType, PT.ShapeContainer> shapeContainer;
        private bool loadShedAllowed;
        private uint goalLoadShedAmount;
        private ReferenceLazyLoad<uint, ObjectType, AreaTemplate> associatedAreaTemplate;
        private ReferenceLazyLoad<uint, ObjectType, GraphicalSheet> lazyLoadedAssociatedGraphicalSheet;
        private const string SquareFeetProcessorPropertyName = "SquareFeet_Processor";
        private const string SquareFeetDataBasePropertyName = "SquareFeet";
        private const double inchesToCentimetersConversionConstant = 2.54;
        private FilteredCollection<Zone> sortedZones;
        private HyperionSettingProperties.AreaHyperionSettingsContainer hyperionSettings;
        private const string HIGHENDPROPERTYNAME = "HighEnd";
        private const string LOWENDPROPERTYNAME = "LowEnd";
        private const string OCCUPIEDLEVELPROPERTYNAME = "OccupiedLevel";
        private const string UNOCCUPIEDLEVELPROPERTYNAME = "UnoccupiedLevel";
        private const string SENSORTIMEOUTPROPERTYNAME = "SensorTimeout";
        private const string AFTERHOURSTIMEOUTPROPERTYNAME = "AfterHoursTimeout";
        private const string WARNINGLEVELTIMEOUTPROPERTYNAME = "WarningLevelTimeout";
        private const string OCCUPANCYROGRAMMINGTYPEPROPERTYNAME = "OccupancyProgrammingType";
        private const string ObjectActivationStatePropertyName = "ObjectActivationState";

        private AssociationList<Link, Area> assignedLinks;
        private AreaValidationResult areaValidationResult;
        private Belridor.Gulliver.Infrastructure.ObjectActivationState objectActivationState;
        private int assignedInstanceCount;

        #region Constants
        internal const uint MaxNumberOfMyRoomProcsInArea = 5u;
        private SequenceList childSequences;

        #endregion
        private static List<string> suffixList = new List<string>()
        {
            "kbps",
            "Mbps",
            "Gbps"
        };

        private AssociationList<RentableSpaceAreaAssociation, Area> assignedRentableSpaceAreaAssociations;

        private HvacZoneAreaAssociationList childHvacZoneAreaAssociation;

        private AreaAlertConfigWrapper areaAlertWrapper;

        private IHyperionOverrideSettingsContainer<HyperionShadowSettings> hyperionShadowSettingsContainer;
        private HyperionSensorOverrideStatus? isHyperionShadowOverrideEnabled;
        private HyperionSensorOverrideStatus? isHyperionBrightnessOverrideEnabled;
        private IHyperionOverrideSettingsContainer<HyperionBrightnessSettings> hyperionBrightnessSettingsContainer;
        private IHyperionOverrideSettingsContainer<HyperionIndirectBrightnessSettings> hyperionIndirectBrightnessSettingsContainer;
        private HyperionSensorOverrideStatus? isHyperionHoldVisorOverrideEnabled;
        private IHyperionOverrideSettingsContainer<HyperionHoldVisorOverrideSettings> hyperionHoldVisorSettingsContainer;

        private AssociationList<RemoteAreaDomainObjectAssociation, Area> remoteDomainObjectAssociations;
        #endregion
    }
}
