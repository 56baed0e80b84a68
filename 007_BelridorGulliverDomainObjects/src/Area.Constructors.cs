/*
 * Models one area in the building hierarchy, from its setup when created under a parent to the
 * questions the designer asks about it later. The named constructor works out whether the area is
 * a region and what its hierarchy level is. For non-region areas it then creates the default
 * daylighting and occupancy groups, scene controller, modes and set-point assignments. The low-end
 * and high-end limit properties combine the limits of every editable load type in the area's leaf
 * areas. Other checks decide whether an area is a template, an instance or a self-contained single
 * room. Assigned links are read from the project database only when first used, and loading them
 * leaves the dirty state as it was.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using ModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Represents a Project Object of type Area
    /// </summary>
    public partial class Area : AssignableObjectBase, ISelfRecursive, IAssociationObject<Area, OccupancyGroup>, IAssociationObject<Area, DaylightingGroup>, IAssociationObject<Area, Processor>,
        IAssociationObject<Area, NaturalLightOptimizer>,IAssociationObject<Area, AreaTemplate> , IComponent, IAssociationObject<Area, GraphicalSheet>,
        ILampSettingsContainerOwner, IHyperionOverrideSettingsCalculatedOwner<HyperionShadowSettings>,IHyperionOverrideSettingsOwner<HyperionShadowSettings>, 
        IHyperionOverrideSettingsCalculatedOwner<HyperionIndirectBrightnessSettings>, IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>, 
        IHyperionOverrideSettingsCalculatedOwner<HyperionHoldVisorOverrideSettings>, IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>,
        IHyperionOverrideSettingsCalculatedOwner<HyperionBrightnessSettings>, IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>, IAreaBasedAssignableObject, 
        ISpaceType, IObjectActivationState, ISharedSceneParent,IGloballyUniquelyIdentifiable, IBelridorCloudSyncable, IMyProjectSyncable, IInstanceDataProvider<AreaInstanceData>
    {
        #region Constructor
        /// <summary>
        /// Sets only the object type and occupancy control type. It creates none of the groups,
        /// scenes, hierarchy level or GUID that the named constructor sets up.
        /// </summary>
        private Area() : base()
        {
            this.ObjectType = ObjectType.Area;
            areaOccupancyControlType = OccupancyGroup.DefaultOccupancyControlType;
        }

        /// <summary>
        /// The lazy parent reference must be set before the region and ancestor checks below,
        /// because they read BelridorParent and walk up through it.
        /// </summary>
        private Area(string name, ProjectDomainObjectBase belridorParent)
            : base(ObjectType.Area, name, belridorParent)
        {
            areaOccupancyControlType = OccupancyGroup.DefaultOccupancyControlType;
            minimumLightLevel = DefaultDayLightingCommissioningValues.Instance.DefaultMinimumLightLevelInLux;
            userUniqueId = string.Empty;
            this.belridorParent = new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(belridorParent);
            // Under a processor-system hierarchy, an area becomes a region when its parent is the
            // domain itself or another region.
            if ((this.IsUsingProcessorSystemBasedHierarchy && ((BelridorParent is Domain) || (BelridorParent is Area && ((Area)BelridorParent).IsRegion))))
                isRegion = true;

            // A top-level area gets level 1 and a child gets its parent's level plus one. For
            // example, a parent at level 3 gives level 4. A parent at level 254 gives 255, which
            // throws, so 254 is the deepest level allowed.
            Area parentArea = GetAncestorObject(ObjectType.Area) as Area;
            if (parentArea == null)
            {
                this.hierarchyLevel = 1;
            }
            else
            {
                this.hierarchyLevel = (byte)(parentArea.HierarchyLevel + 1);
                if (this.hierarchyLevel == Byte.MaxValue)
                    throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.MaxHeirarchyLevelReached));

            }
            // Only non-region areas get a daylighting group and an occupancy group, both created
            // on the root area parent and assigned to this area. They also get a scene controller
            // and, for the product types checked, default shared scenes.
            if(!IsRegion)
            {
                RootAreaParent.AddNewDaylightingGroup().AssignArea(this);
                RootAreaParent.AddNewOccupancyGroup().AssignArea(this);
                this.AddSceneController();
                if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                {
                    this.AddDefaultSharedScenes();
                }
                this.daylightingDesignType = Belridor.Gulliver.DomainObjects.DaylightingDesignType.NoDaylighting;
            }
            // The first set-point definition of the domain becomes the active target. If the
            // domain has none, the field keeps its default.
            Domain domain = Domain;
            if (domain.GetDaylightingSetPointDefinitions().Count != 0)
                this.activeTargetSetPoint = domain.GetDaylightingSetPointDefinitions()[0];  
            
            if (!IsRegion)
            {
                // The area takes the existing modes of the night-light and emergency types found
                // by GetModeOfThisType.
                this.nightLightMode = (NightLightMode)GetModeOfThisType(ObjectType.NightLightMode);
                this.emergencyMode = (EmergencyMode)GetModeOfThisType(ObjectType.EmergencyMode);
            }
            // When child areas are grouped for daylighting outside a processor-system hierarchy,
            // daylighting is forced to always enabled and never to off. Otherwise both flags are
            // copied from the domain.
            if (!IsUsingProcessorSystemBasedHierarchy && domain.IsChildAreasGroupedForDaylighting)
            {
                daylightingAlwaysEnabled = true;
                daylightingToOff = false;
            }
            else
            {
                daylightingAlwaysEnabled = domain.DaylightingAlwaysEnabled;
                daylightingToOff = domain.DaylightingToOff;
            }
            // For a nested non-region area, the BACnet id moves from the parent to this area
            // within one BeginEdit/EndEdit session of the manager. The newest child area therefore
            // holds the id, not its ancestors.
            if ((!this.isRegion) && (this.hierarchyLevel != 1))
            {
                BACNetIdManager.GetManager().BeginEdit();
                if (parentArea != null)
                    parentArea.HasBACNetId = false;
                HasBACNetId = true;
                BACNetIdManager.GetManager().EndEdit();
            }
            this.SetIntegrationIdForHWQS();
            // Adds one level assignment per domain set-point definition, keyed by the definition's
            // name. Every set point therefore starts with an entry for this area.
            foreach (DaylightingSetPointDefinition dayLightingSetPoint in domain.GetDaylightingSetPointDefinitions())
            {
                this.ChildDaylightingSetPointLevelAssignments.AddNew(dayLightingSetPoint.Name, dayLightingSetPoint);
            }
            guid = GuidGenerator.NewGuid();
        }

        #endregion
        private ushort targetLightLevel = 400;
        private ushort componentNumber = ushort.MaxValue;
        private bool useDefaultProjectSettings = true;
        private OccupancyControlType areaOccupancyControlType = OccupancyControlType.AfterHours;
        public Guid Guid
        {
            get
            {
                return guid;
            }
        }
        private ushort? manualOverrideFixedValueProperty = 30;
        private int multiplierCount = 1;
        private readonly object lockObject = new object();
        /// <summary>
        /// Asks the child presets for the next unused shared-scene name.
        /// </summary>
        public string NextSharedSceneName
        {
            get { return this.ChildPresets.GetNextObjectName(ObjectType.SharedScene); }
        }

        public ObjectActivationState ObjectActivationState
        {
            get
            {
                return objectActivationState;
            }

            set
            {
                SetProperty(ObjectActivationStatePropertyName, value);
            }
        }

        /// <summary>
        /// This property and the other write-only setters that follow have no getter. Each hands
        /// the value to SetProperty under its property-name constant.
        /// </summary>
        public ushort HighEnd
        {
            set
            {
                SetProperty(HIGHENDPROPERTYNAME, value);
            }
        }

        public ushort LowEnd
        {
            set
            {
                SetProperty(LOWENDPROPERTYNAME, value);
            }
        }

        public int OccupiedLevel
        {
            set
            {
                SetProperty(OCCUPIEDLEVELPROPERTYNAME, value);
            }
        }

        public int UnoccupiedLevel
        {
            set
            {
                SetProperty(UNOCCUPIEDLEVELPROPERTYNAME, value);
            }
        }

        /// <summary>
        /// Exports the path with every non-ASCII character removed. For example, "Café\Blind 1"
        /// becomes "Caf\Blind 1".
        /// </summary>
        [Exportable("Area name\\Shade name", 0, ExportableReportingOptions.LocationReport)]
        internal string FullPathWithoutRootAreaAndProcessorSystemName => Regex.Replace(this.Path.FullPathWithoutRootAreaAndProcessorSystemName, @"[^\u0000-\u007F]", string.Empty);

        public int SensorTimeout
        {
            set
            {
                SetProperty(SENSORTIMEOUTPROPERTYNAME, value);
            }
        }

        public int AfterHoursTimeout
        {
            set
            {
                SetProperty(AFTERHOURSTIMEOUTPROPERTYNAME, value);
            }
        }

        public OccupancyProgrammingType OccupancyProgrammingType
        {
            set
            {
                SetProperty(OCCUPANCYROGRAMMINGTYPEPROPERTYNAME, value);
            }
        }

        public int WarningLevelTimeout
        {
            set
            {
                SetProperty(WARNINGLEVELTIMEOUTPROPERTYNAME, value);
            }
        }

        /// <summary>
        /// Takes the smallest minimum low end over all editable load types in the leaf areas'
        /// zones. For example, load types allowing 1 and 5 give 1. With no editable load type the
        /// result stays ushort.MaxValue.
        /// </summary>
        public ushort MinAllowableLowEnd
        {
            get
            {
                ushort minAllowableLowEnd = ushort.MaxValue;
                foreach (LoadType loadtype in GetAllLeafAreas(true)
                                              .SelectMany(area => area.GetZones()).
                                              SelectMany(z => z.LoadTypes)
                                              .Where(lT => LoadTypeDefaultValues.GetAreHighEndAndLowEndEditable(lT)))
                {
                    ushort loadTypeMinAllowableLowEnd = LoadTypeDefaultValues.GetMinAllowableLowEnd(loadtype);
                    if (minAllowableLowEnd > loadTypeMinAllowableLowEnd)
                        minAllowableLowEnd = loadTypeMinAllowableLowEnd;
                }
                return minAllowableLowEnd;
            }
        }

        /// <summary>
        /// Takes the largest maximum low end over the same load types. With none, the result stays
        /// 0, so it can be lower than MinAllowableLowEnd.
        /// </summary>
        public ushort MaxAllowableLowEnd
        {
            get
            {
                ushort maxAllowableLowEnd = ushort.MinValue;
                foreach (LoadType loadtype in GetAllLeafAreas(true).
                                              SelectMany(area => area.GetZones()).
                                              SelectMany(z => z.LoadTypes)
                                              .Where(lT => LoadTypeDefaultValues.GetAreHighEndAndLowEndEditable(lT)))
                {
                    ushort loadTypeMaxAllowableLowEnd = LoadTypeDefaultValues.GetMaxAllowableLowEnd(loadtype);
                    if (maxAllowableLowEnd < loadTypeMaxAllowableLowEnd)
                        maxAllowableLowEnd = loadTypeMaxAllowableLowEnd;
                }
                return maxAllowableLowEnd;
            }
        }
        /// <summary>
        /// Follows the low-end pattern for the high end and takes the smallest minimum. It returns
        /// ushort.MaxValue when no load type is editable.
        /// </summary>
        public ushort MinAllowableHighEnd
        {
            get
            {
                ushort minAllowableHighEnd = ushort.MaxValue;
                foreach (LoadType loadtype in GetAllLeafAreas(true)
                                              .SelectMany(area => area.GetZones()).
                                              SelectMany(z => z.LoadTypes)
                                              .Where(lT => LoadTypeDefaultValues.GetAreHighEndAndLowEndEditable(lT)))
                {
                    ushort loadTypeMinAllowableLowEnd = LoadTypeDefaultValues.GetMinAllowableHighEnd(loadtype);
                    if (minAllowableHighEnd > loadTypeMinAllowableLowEnd)
                        minAllowableHighEnd = loadTypeMinAllowableLowEnd;
                }
                return minAllowableHighEnd;
            }
        }
      
        /// <summary>
        /// Takes the largest maximum high end over editable load types. It returns 0 when there are
        /// none.
        /// </summary>
        public ushort MaxAllowableHighEnd
        {
            get
            {
                ushort maxAllowableHighEnd = ushort.MinValue;
                foreach (LoadType loadtype in GetAllLeafAreas(true).
                                              SelectMany(area => area.GetZones()).
                                              SelectMany(z => z.LoadTypes)
                                              .Where(lT => LoadTypeDefaultValues.GetAreHighEndAndLowEndEditable(lT)))
                {
                    ushort loadTypeMaxAllowableLowEnd = LoadTypeDefaultValues.GetMaxAllowableHighEnd(loadtype);
                    if (maxAllowableHighEnd < loadTypeMaxAllowableLowEnd)
                        maxAllowableHighEnd = loadTypeMaxAllowableLowEnd;
                }
                return maxAllowableHighEnd;
            }
        }

        /// <summary>
        /// The association list is created the first time it is accessed. Its items are fetched
        /// through FetchAssignedLinksForThisArea.
        /// </summary>
        private AssociationList<Link, Area> AssignedLinks
        {
            get
            {
                if (assignedLinks == null)
                    CreateAssignedLinkList();

                return assignedLinks;
            }
        }

        public bool DoesAreaContainBallasts
        {
            get 
            {
                // True when any enclosure device is of either of the two EcoSystem
                // enclosure-device types.
                return GetEnclosureDevices().Any(enclosureDevice => enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ECOSYStem
                    || enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Ecosystem2); 
            }
        }

        public bool HasThermoStats
        {
            get
            {
                return HasThemostats(this);
            }
        }

        /// <summary>
        /// A leaf area counts when any control-station device is a thermostat or any enclosure
        /// model is a 230 V thermostat. A non-leaf area asks each of its leaf areas, so the
        /// recursion only goes one level deep.
        /// </summary>
        private bool HasThemostats(Area area)
        {
            bool containsThermoStat=false;
            if (area.IsLeaf)
            {
                containsThermoStat = area.GetAllControlStations().SelectMany(cs => cs.GetControlStationDevices())
                                  .Any(csd => csd.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsThermostat())
                                  || area.GetEnclosures().Any(e => e.ModelInfo.IsTwoThirtyVoltsThermostat);
            }
            else
            {
                containsThermoStat=area.GetAllLeafAreas(false).Any(a => HasThemostats(a));
            }
            return containsThermoStat;

        }

        public bool HasDevicesOrNonShadeZones
        {
            get
            {
                // Returns false only when the area has no control stations, no enclosures other
                // than shade groups, no non-shade zones and no sensors.
                if (!ChildControlStations.Any() &&
                    !ChildEnclosures.Any(enclosure =>
                        !enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsShadeGroup()) &&
                    !GetNonShadeZones().Any() && !ChildSensors.Any())
                {
                    return false;
                }
                return true;
            }
        }

        public int MultiplierCount
        {
            get
            {
                return multiplierCount;
            }

            set
            {
                SetProperty("MultiplierCount", value);
            }
        }

        public bool IsMyRoomArea
        {
            get
            {
                // Only leaf, non-warehouse areas can qualify. An assigned link with nonzero
                // AreaRestrictions or any device exclusive to that product is enough.
                if (!this.IsWarehouseArea && this.IsLeaf)
                {
                    return this.GetAssignedLinks().Any(link => link.AreaRestrictions > 0) || this.GetAllDevices()
                            .Any(device => device.ModelInfo.IsMyRoomExclusiveDevice());
                }
                return false;
            }
        }

        public bool HasAssignedMyRoomLink
        {
            get
            {
                if (!this.IsWarehouseArea && this.IsLeaf)
                {
                    // Checks only leaf, non-warehouse areas for a link whose type is the room link
                    // type.
                    return GetAssignedLinks().Any(link => link.LinkInfo.LinkType.IsMyRoomLink());
                }
                return false;
            }
        }

        public bool IsMultiSuiteRoomTemplate
        {
            get
            {
                // A multi-room template is a non-leaf area that is either a template (multiplier
                // above 1) or an instance of one.
                return !IsLeaf && (IsTemplateArea || IsInstanceArea);
            }
        }

        public bool IsSingleRoomSolutionArea
        {
            get
            {
                // Warehouse areas and sheets are never single-room solutions. A leaf checks
                // itself. A non-leaf requires every non-templated leaf to pass and stops at the
                // first failure, so with no such leaves it returns true.
                bool isSingleRoomSolutionArea = false;
                if (!IsWarehouseArea && !this.IsSheet())
                {
                    isSingleRoomSolutionArea = true;
                    if (IsLeaf)
                    {
                        isSingleRoomSolutionArea = VerifyCrossAreaConnection(this);
                    }
                    else
                    {
                        foreach (Area area in GetAllLeafAreas(false).Where(area => area.IsNonTemplatedArea))
                        {
                            isSingleRoomSolutionArea = VerifyCrossAreaConnection(area);
                            if (!isSingleRoomSolutionArea)
                                break;
                        }
                    }

                }
                return isSingleRoomSolutionArea;
            }
        }

        /// <summary>
        /// Returns false at the first sign that the area depends on another area. That means a
        /// server enclosure device or a device with a cross-area assignment. It also means a
        /// sensor, switch leg, zone or shade group connected to an object whose area ancestor is a
        /// different area object.
        /// </summary>
        private bool VerifyCrossAreaConnection(Area targetArea)
        {
            List<Link> links = new List<Link>();
            foreach (DomainDeviceBase device in targetArea.GetAllDevices())
            {
                if (device is EnclosureDevice && device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsServer())
                {
                    return false;
                }
                // Links are gathered during the device loop so they can be checked after the
                // connection checks. An early return skips the rest.
                links.AddRange(device.GetLinksAssignedTo());
                if (device.IsDeviceHasAcrossAreaAssignment())
                    return false;
            }

            if (targetArea.GetAllSensorBases(false).Any(sensor =>
                ConnectionsFetcher.GetConnections(sensor).Any(conn => !ReferenceEquals(conn.GetAncestorObject(ObjectType.Area), targetArea))))
            {
                return false;
            }
            if (targetArea.GetAllSwitchLegs().Any(swl =>
                ConnectionsFetcher.GetConnections(swl).Any(conn => !ReferenceEquals(conn.GetAncestorObject(ObjectType.Area), targetArea))))
            {
                return false;
            }
            if (targetArea.GetAllZones().Any(zone =>
                ConnectionsFetcher.GetConnections(zone).Any(conn => !ReferenceEquals(conn.GetAncestorObject(ObjectType.Area), targetArea))))
            {
                return false;
            }
            if (targetArea.GetShadeGroups().Any(sg =>
                ConnectionsFetcher.GetConnections(sg).Any(conn => !ReferenceEquals(conn.GetAncestorObject(ObjectType.Area), targetArea))))
            {
                return false;
            }
            // The area of the first device on each link is the reference. For example, a link
            // carrying devices in Room A and Room B fails. Links with no devices are ignored.
            foreach (Link link in links.Distinct())
            {
                if (link.DevicesOnLink.Count() > 0)
                {
                    Area parentArea = (Area)link.DevicesOnLink[0].GetAncestorObject(ObjectType.Area);
                    if (link.DevicesOnLink.Any(device => !ReferenceEquals((Area)device.GetAncestorObject(ObjectType.Area), parentArea)))
                        return false;
                }
            }
            return true;
        }

        public bool ContainsMyRoomProcessor
        {
            get
            {
                // Looks only in leaf areas. The EnclosureInfo null check skips processor models
                // that have no enclosure info.
                if (IsLeaf)
                    return this.GetAllProcessors().Any(device => device.ModelInfo.EnclosureInfo != null 
                        && device.ModelInfo.EnclosureInfo.EnclosureType.IsMyRoomProcessor());
                return false;
            }
        }

        public bool IsSingleRoomMultiplierArea
        {
            get 
            {
                // A multiplier count of 2 or more makes the area multiplied. IsTemplateArea uses
                // the same test.
                if (MultiplierCount > 1)
                    return true;

                return false;
            }
        }
        public bool IsAreaIsChildOfMultiConnectedArea
        {
            get
            {
                // True when the parent is an area that is itself a template or an instance. This
                // is used to find multi-suite templates.
                if (this.BelridorParent is Area)
                {
                    if (((Area)this.BelridorParent).IsTemplateArea || ((Area)this.BelridorParent).IsInstanceArea)
                    {
                        return true;
                    }
                }
                return false;
            }

        }

        public string ReportName
        {
            get
            {
                // With a multiplier of 2 or more, localized text showing the count is appended to
                // the path without the root area.
                string name = this.Path.FullPathWithoutRootArea.ToString();

                if (IsSingleRoomMultiplierArea)
                {
                    name = $"{name.ToString()} {VisualIdManager.GetManager().GetString(I18NStringKey.TemplateAreaMultiplierCount, MultiplierCount)}";
                }
                return name;
            }
        }

        /// <summary>
        /// Method to check configuration of Wired and Wireless Occ and Vacc sensors are both present in the area or not
        /// </summary>
        private bool HasWiredAndWirelessOccVacSensors
        {
            get
            {
                // Wireless sensors are only searched for once a wired occupancy or vacancy sensor
                // has been found.
                System.Collections.ObjectModel.ReadOnlyCollection<Sensor> occVacSensorDevices = GetAllOccVaccSensors();

                if (occVacSensorDevices.Any(sensor => sensor.SensorTypes.IsWired()))
                {
                    if (occVacSensorDevices.Any(sensor => sensor.SensorTypes.IsWireless()))
                        return true;
                }
                return false;
            }
        }

        public int AssignedInstanceCount
        {
            get
            {
                return this.assignedInstanceCount;
            }
            set
            {
                SetProperty("AssignedInstanceCount", value);
            }
        }

        public bool IsTemplateArea
        {
            get
            {
                // Reads the field directly, so it shows the stored multiplier count and not a
                // pending SetProperty value.
                return (multiplierCount > 1);
            }
        }

        public bool IsInstanceArea
        {
            get
            {
                // An area is an instance exactly when it records the template it was made from.
                return TemplateUsedID != null;
            }
        }

        public bool IsAssignedOnPrimeLink
        {
            get
            {
                return this.GetAssignedLinks().Any(link => link.LinkInfo.LinkType == LinkType.Prime_Link);
            }
        }

        /// <summary>
        /// Builds the list on the first call and then returns it from the suffixList field. It
        /// scans every leaf area under the root area for templates nested in a template or
        /// instance.
        /// </summary>
        public List<string> GetAllSuffixList()
        {
            if (suffixList == null)
            {
                suffixList = new List<string>();
                foreach (Area area in this.RootAreaParent.RootArea.GetAllLeafAreas(false))
                {
                    if (area.IsTemplateArea && area.IsAreaIsChildOfMultiConnectedArea)
                    {
                        string suffix = string.Empty;
                        // The suffix is the first capture group of the first match of the
                        // configured multi-suite pattern. Names that do not match, empty suffixes
                        // and duplicates add nothing.
                        MatchCollection matchs = Regex.Matches(area.Name, GulliverConfiguration.Instance.RegexForMultiSuiteArea);
                        if (matchs != null && matchs.Count > 0)
                        {
                            suffix = matchs[0].Groups[1].Value;
                        }
                        if (!string.IsNullOrEmpty(suffix) && !suffixList.Contains(suffix))
                        {
                            suffixList.Add(suffix);
                        }
                    }
                }
            }
            return suffixList;
        }

        public List<Area> GetInstancesOfArea()
        {
            // An instance must point back to this area in both TemplateUsedID and
            // TemplateReferenceID. Matching only one of them is not enough.
            return Domain.GetAllAreas().Where(a => a.TemplateUsedID == this.Id && a.TemplateReferenceID == this.Id).ToList();
        }

        public List<string> GetExistingSiblingAreaNames()
        {
            Area parentArea = this.BelridorParent as Area;
            // An area whose parent is not an area, such as a top-level area, has no siblings to
            // compare against and gets an empty list.
            if (parentArea == null)
                return new List<string>();
            return parentArea.GetAllChildAreas(false).Select(area => area.Name).ToList();
        }

        /// <summary>
        /// The sequence list is created and fetched from storage on first access and then reused.
        /// </summary>
        private SequenceList ChildSequences
        {
            get
            {
                if (childSequences == null)
                {
                    this.childSequences = new SequenceList(this, "ChildSequences");
                    this.childSequences.Fetch();
                }
                return childSequences;
            }
        }
        public DateTime? QuickTestTimeStamp
        {
            get
            {
                return quickTestTimeStamp;
            }
            set
            {
                // An unchanged value skips SetProperty, so assigning the same time stamp leaves
                // the area unchanged.
                if (this.quickTestTimeStamp != value)
                {
                    SetProperty("QuickTestTimeStamp", value);
                }
            }
        }

        /// <summary>
        /// Assignment runs through an AssignItemCommand that executes right away, not by editing
        /// the list directly.
        /// </summary>
        public void AssignLink(Link link)
        {
            AssignItemCommand command = new AssignItemCommand(this, link);
            command.Execute();
        }

        /// <summary>
        /// Unassignment likewise runs through a command that executes right away.
        /// </summary>
        public void UnassignLink(Link link)
        {
            UnassignItemCommand command = new UnassignItemCommand(this, link);
            command.Execute();
        }

        private void CreateAssignedLinkList()
        {
            this.assignedLinks = new AssociationList<Link, Area>(this, "AssignedLinks", new AssociationBase<Link, Area>.FetchItemsMethod(this.FetchAssignedLinksForThisArea));
        }

        /// <summary>
        /// The area's dirty flag is recorded first, because loading links into the list would
        /// otherwise mark a clean area as modified.
        /// </summary>
        private void FetchAssignedLinksForThisArea()
        {
            bool isDirty = false;
            isDirty = this.IsDirty;
            // A new area has nothing stored yet, so the database query runs only for saved areas.
            if (!this.IsNew)
            {
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_LinksForArea"))
                {
                    dbProvider.Add("@AssociatedAreaID", this.Id);
                    IBelridorDataReader reader = dbProvider.ExecuteReader();
                    while (reader.Read())
                    {
                        // Links are taken from the cache when present. Each one is marked clean
                        // again after loading if it was clean before, so fetching never makes a
                        // link look edited.
                        Link link = Link.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        if (link != null)
                        {
                            bool previousDirtyState = link.IsDirty;
                            LoadItemInternal(link);
                            if (!previousDirtyState)
                                link.MarkClean();
                        }
                    }
                }
            }
            // An area that was clean before the fetch is marked clean again. One that was already
            // dirty stays dirty.
            if (!isDirty)
                MarkClean();
        }

        public bool CanAssignToPrimeLink()
        {
            // Only leaf, non-instance areas qualify. Warehouse areas pass outright. Others must
            // not already be on a prime link and must not mix wired and wireless occupancy or
            // vacancy sensors. For example, a leaf room with only wired sensors and no prime link
            // returns true.
            return this.IsLeaf && !IsInstanceArea &&  (this.IsWarehouseArea ||(!IsAssignedOnPrimeLink && !HasWiredAndWirelessOccVacSensors));
        }
    }
}
