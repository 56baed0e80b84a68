/*
 * Written here from the callers: the area's child lists, associations and derived values that
 * the other pieces of Area, its lists and the model use and no piece declared. Each list is built and fetched
 * on first read, as the area's other child lists (ChildDaylightingRegions, ChildShadeGroups) are.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Alerts;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.PCDesigner.DatabaseAccessServices;
using PT = Belridor.Gulliver.DomainObjects.PartitionToolDomainObjects;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Area
    {
        #region Child lists
        /// <summary>The sub-areas; their level is one below this area's.</summary>
        internal AreaList ChildAreas
        {
            get
            {
                // AreaList.Fetch builds the whole subtree's lists through CreateChildAreaList, which
                // may already have set this field.
                if (childAreas == null)
                {
                    AreaList areas = new AreaList(this, (byte)(HierarchyLevel + 1), "ChildAreas");
                    childAreas = areas;
                    areas.Fetch();
                }
                return childAreas;
            }
        }

        internal ProcessorSystemList ChildProcessorSystems
        {
            get
            {
                if (childProcessorSystems == null)
                {
                    childProcessorSystems = new ProcessorSystemList(this, "ChildProcessorSystems");
                    childProcessorSystems.Fetch();
                }
                return childProcessorSystems;
            }
        }

        internal DoorList ChildDoors
        {
            get
            {
                if (childDoors == null)
                {
                    childDoors = new DoorList(this, "ChildDoors");
                    childDoors.Fetch();
                }
                return childDoors;
            }
        }

        internal ControlStationList ChildControlStations
        {
            get
            {
                if (childControlStations == null)
                {
                    childControlStations = new ControlStationList(this, "ChildControlStations");
                    childControlStations.Fetch();
                }
                return childControlStations;
            }
        }

        internal SensorBaseList ChildSensors
        {
            get
            {
                if (childSensors == null)
                {
                    childSensors = new SensorBaseList(this, "ChildSensors");
                    childSensors.Fetch();
                }
                return childSensors;
            }
        }

        internal EnclosureList ChildEnclosures
        {
            get
            {
                if (childEnclosures == null)
                {
                    childEnclosures = new EnclosureList(this, "ChildEnclosures");
                    childEnclosures.Fetch();
                }
                return childEnclosures;
            }
        }

        internal SwitchLegList ChildSwitchLegs
        {
            get
            {
                if (childSwitchLegs == null)
                {
                    childSwitchLegs = new SwitchLegList(this, "ChildSwitchLegs");
                    childSwitchLegs.Fetch();
                }
                return childSwitchLegs;
            }
        }

        internal SmartLampBaseList ChildSmartLamps
        {
            get
            {
                if (childSmartLamps == null)
                {
                    childSmartLamps = new SmartLampBaseList(this, "ChildSmartLamps");
                    childSmartLamps.Fetch();
                }
                return childSmartLamps;
            }
        }

        internal AreaModeList ChildAreaModes
        {
            get
            {
                if (childAreaModes == null)
                {
                    childAreaModes = new AreaModeList(this, "ChildAreaModes");
                    childAreaModes.Fetch();
                }
                return childAreaModes;
            }
        }

        /// <summary>The area's shared scenes (every caller adds PresetType.SharedScene).</summary>
        internal PresetList ChildPresets
        {
            get
            {
                if (childPresets == null)
                {
                    childPresets = new PresetList(this, "ChildPresets", PresetType.SharedScene);
                    childPresets.Fetch();
                }
                return childPresets;
            }
        }

        /// <summary>Read from the area's record; a new area starts with none.</summary>
        private IntegrationCommandSystemList<Area> ChildIntegrationCommandSystemList
        {
            get
            {
                if (childIntegrationCommandSystemList == null)
                {
                    childIntegrationCommandSystemList = new IntegrationCommandSystemList<Area>(null, this);
                }
                return childIntegrationCommandSystemList;
            }
        }

        private SceneControllerSingleChild SceneControllerSingleChild
        {
            get
            {
                if (sceneControllerSingleChild == null)
                {
                    sceneControllerSingleChild = new SceneControllerSingleChild(this, VisualIdManager.GetManager().GetString(I18NStringKey.Scene_Controller));
                    sceneControllerSingleChild.Fetch();
                }
                return sceneControllerSingleChild;
            }
        }
        #endregion

        /// <summary>The number of the area's object type (rules compare a child's type with it).</summary>
        internal const ushort OBJECT_TYPE_ID = (ushort)ObjectType.Area;

        /// <summary>An area with no sub-areas holds the loads and devices.</summary>
        public bool IsLeaf
        {
            get { return ChildAreas.Count == 0; }
        }

        /// <summary>Told by AreaList when a sub-area comes in; the first one makes this area a container.</summary>
        internal void OnChildAreaAdded(Area childArea)
        {
            if (ChildAreas.Count == 1)
            {
                RaisePropertyChange("IsLeaf");
            }
        }

        /// <summary>Told by AreaList when a sub-area leaves; the last one makes this area a leaf again.</summary>
        internal void OnChildAreaRemoved(Area childArea)
        {
            if (ChildAreas.Count == 0)
            {
                RaisePropertyChange("IsLeaf");
            }
        }

        // The lists tell the area when a device leaves it; HasDevicesOrNonShadeZones and HasThermoStats
        // are computed from those lists.
        internal void OnChildSensorRemoved()
        {
            RaisePropertyChange("HasDevicesOrNonShadeZones");
        }

        internal void OnChildEnclosureRemoved()
        {
            RaisePropertyChange("HasDevicesOrNonShadeZones");
            RaisePropertyChange("HasThermoStats");
        }

        internal void OnChildControlStationRemoved()
        {
            RaisePropertyChange("HasDevicesOrNonShadeZones");
            RaisePropertyChange("HasThermoStats");
        }

        // A processor system that leaves takes its root area out of GetAreas as well.
        internal void OnChildProcessorSystemRemoved()
        {
            RaisePropertyChange("ObservableProcessorSystems");
        }

        /// <summary>
        /// A load that leaves the area leaves the gain groups of the area's daylighting regions too.
        /// </summary>
        internal void OnChildDaylightableRemoved(IDaylightable daylightable)
        {
            foreach (DaylightingRegion region in ChildDaylightingRegions.ToList())
            {
                foreach (GainGroup gainGroup in region.ObservableGainGroups.ToList())
                {
                    if (gainGroup.GetAssignedDaylightables().Contains(daylightable))
                    {
                        gainGroup.UnassignItemInternal((ProjectDomainObjectBase)daylightable);
                    }
                }
            }
        }

        /// <summary>The area this area sits in; null for the root, whose parent is not an area.</summary>
        public Area ParentArea
        {
            get { return BelridorParent as Area; }
        }

        /// <summary>The child areas that are regions.</summary>
        public ReadOnlyCollection<Area> GetRegions()
        {
            return ChildAreas.Where(area => area.IsRegion).ToList().AsReadOnly();
        }

        /// <summary>The zones in the order the configuration sorts them (by name, by number, or as added).</summary>
        private FilteredCollection<Zone> SortedZones
        {
            get
            {
                if (sortedZones == null)
                {
                    ZoneSortingPaths sortingPath = GulliverConfiguration.Instance.ZoneSortingPath;
                    sortedZones = DomainUtilityFunctions.GetSortedCollection<Zone>(ChildZones,
                        sortingPath == ZoneSortingPaths.None ? null : DomainUtilityFunctions.GetZoneSortingCriteria(sortingPath));
                }
                return sortedZones;
            }
        }

        /// <summary>
        /// The leaf areas an owner-less link of this type can be assigned to: a warehouse area takes any
        /// number of them, any other area only one link of a type.
        /// </summary>
        public List<Area> GetAvailableAssignableAreasOnLink(LinkInfo linkInfo)
        {
            return GetAllLeafAreas(true).Where(area => area.IsWarehouseArea || !area.GetAssignedLinks(linkInfo.LinkType).Any()).ToList();
        }

        /// <summary>
        /// The instance areas made from this template area: the project's leaf areas that carry its id as their
        /// template and record the template they were made from.
        /// </summary>
        private List<Area> GetListOfInstancesApplyingCurrentArea()
        {
            return Project.Fetch().GetRootArea().GetAllLeafAreas(false)
                .Where(area => area.Id != this.Id && area.TemplateID == this.Id && area.IsInstanceArea).ToList();
        }

        /// <summary>A station of the area (or its sub-areas) is a 4-gang Pico on a pedestal.</summary>
        public bool IsAreaHavePedestalWith4Gang()
        {
            return GetAllControlStations().Any(controlStation => controlStation.Is4GangPicoWithPedestal);
        }

        /// <summary>The area's occupancy group reloads its conditions when a load's controller changes.</summary>
        internal void UpdateOccupancyGroupConditions()
        {
            OccupancyGroupAssignedTo?.UpdateConditionsBasedOnOccupancyGroup();
        }

        /// <summary>
        /// A new area of a product that gives areas integration ids (Quantum, QuantumResi, myRoom) gets
        /// its id, as an integration port's container area does.
        /// </summary>
        private void SetIntegrationIdForHWQS()
        {
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProductOrHWQS() && !HasIntegrationId)
            {
                try
                {
                    IntegrationIdManager.GetManager().BeginEdit();
                    HasIntegrationId = true;
                }
                finally
                {
                    IntegrationIdManager.GetManager().EndEdit();
                }
            }
        }

        /// <summary>An area's drawing is removed with all of its graphical objects (AreaList does the same).</summary>
        private void DeleteCompleteGraphicalObjects()
        {
            foreach (GraphicalDomainObjectBase graphicalObject in AssignedGraphicalObjectReadOnlyCollection.ToList())
            {
                if (!graphicalObject.IsDeleted)
                {
                    graphicalObject.Delete();
                }
            }
        }

        #region Associations
        public OccupancyGroup OccupancyGroupAssignedTo
        {
            get { return occupancyGroupAssignedTo?.Value; }
            private set
            {
                if (occupancyGroupAssignedTo != null)
                    occupancyGroupAssignedTo.Value = value;
                else
                    occupancyGroupAssignedTo = new ReferenceLazyLoad<uint, ObjectType, OccupancyGroup>(value);
            }
        }

        private NaturalLightOptimizer LazyLoadedAssociatedNaturalLightOptimizer
        {
            get { return associatedNaturalLightOptimizer?.Value; }
            set
            {
                if (associatedNaturalLightOptimizer != null)
                    associatedNaturalLightOptimizer.Value = value;
                else
                    associatedNaturalLightOptimizer = new ReferenceLazyLoad<uint, ObjectType, NaturalLightOptimizer>(value);
            }
        }

        public NaturalLightOptimizer NaturalLightOptimizer
        {
            get { return LazyLoadedAssociatedNaturalLightOptimizer; }
        }

        /// <summary>The partition tool's outline of the area; read by area id on first use.</summary>
        public PT.ShapeContainer ShapeContainer
        {
            get { return shapeContainer?.Value; }
            private set
            {
                if (shapeContainer != null)
                    shapeContainer.Value = value;
                else
                    shapeContainer = new ReferenceLazyLoad<uint, ObjectType, PT.ShapeContainer>(value);
            }
        }

        internal PT.AreaPointShape AssignedAreaPointShape
        {
            get { return AssignedAreaPointShapeRef.AssociationItem; }
        }

        public ReadOnlyCollection<Link> GetAssignedLinks()
        {
            return AssignedLinks.GetContents();
        }

        public ReadOnlyCollection<Link> GetAssignedLinks(LinkType linkType)
        {
            return AssignedLinks.GetContents().Where(link => link.LinkInfo.LinkType == linkType).ToList().AsReadOnly();
        }

        private AssociationList<TimeclockAssignableObjectAssociation, ProjectDomainObjectBase> TimeclockAssignableObjectAssociations
        {
            get
            {
                if (timeclockAssignableObjectAssociations == null)
                {
                    FetchTimeclockAssignableObjectAssociationsForThisArea();
                }
                return timeclockAssignableObjectAssociations;
            }
        }

        public ReadOnlyCollection<TimeclockAssignableObjectAssociation> GetAssignedTimeclockAssignableObjectAssociations()
        {
            return TimeclockAssignableObjectAssociations.GetContents();
        }

        private AssociationList<IntegrationPortAreaAssociation, Area> IntegrationPortAreaAssociations
        {
            get
            {
                if (integrationportAreaAssociations == null)
                {
                    FetchIntegrationPortAssociationsForThisArea();
                }
                return integrationportAreaAssociations;
            }
        }

        public ReadOnlyCollection<IntegrationPortAreaAssociation> GetAssignedIntegrationPortAreaAssociations()
        {
            return IntegrationPortAreaAssociations.GetContents();
        }

        private AssociationList<TelnetPortAreaAssociation, Area> TelnetPortAreaAssociations
        {
            get
            {
                if (telnetPortAreaAssociations == null)
                {
                    FetchTelnetPortAssociationsForThisArea();
                }
                return telnetPortAreaAssociations;
            }
        }

        public ReadOnlyCollection<TelnetPortAreaAssociation> GetAssignedTelnetPortAreaAssociations()
        {
            return TelnetPortAreaAssociations.GetContents();
        }

        // named by 033 (AreaEssentialState mirrors the area's integration and telnet port associations as model views)
        public BelridorObservableReadOnlyCollection<IntegrationPortAreaAssociation> ObservableAssignedIntegrationPortAreaAssociations => IntegrationPortAreaAssociations.GetObservableContents();

        public BelridorObservableReadOnlyCollection<TelnetPortAreaAssociation> ObservableAssignedTelnetPortAreaAssociations => TelnetPortAreaAssociations.GetObservableContents();

        // named by 033 (LeafAreaModelView keeps the area's integration command systems in step with its integration
        // commands): the systems stored with the area, and adding or removing one marks the area dirty
        public ReadOnlyCollection<IntegrationCommandSystem> ObservableIntegrationCommandSystemParameters => ChildIntegrationCommandSystemList.GetReadOnlyIntegrationCommandSystemParameters();

        public void AddIntegrationCommandSystem(InfoObjects.ReferenceInfo.IntegrationCommandSystemType integrationCommandSystemType)
        {
            ChildIntegrationCommandSystemList.Add(integrationCommandSystemType);
            RaisePropertyChangeAndMarkDirty(MemberName.ObservableIntegrationCommandSystemParameters);
        }

        public void RemoveIntegrationCommandSystem(InfoObjects.ReferenceInfo.IntegrationCommandSystemType integrationCommandSystemType)
        {
            ChildIntegrationCommandSystemList.Delete(integrationCommandSystemType);
            RaisePropertyChangeAndMarkDirty(MemberName.ObservableIntegrationCommandSystemParameters);
        }

        private AssociationList<PartitionWallAreaAssociation, Area> PartitionWallAreaAssociations
        {
            get
            {
                if (partitionWallAreaAssociations == null)
                {
                    FetchPartitionWallAssociationsForThisArea();
                }
                return partitionWallAreaAssociations;
            }
        }

        public ReadOnlyCollection<PartitionWallAreaAssociation> GetAssignedPartitionWallAreaAssociations()
        {
            return PartitionWallAreaAssociations.GetContents();
        }

        private AssociationList<TouchscreenAreaUserInterface, Area> AssociatedTouchscreenAreaUserInterfaces
        {
            get
            {
                if (associatedTouchscreenAreaUserInterfaces == null)
                {
                    FetchTouchscreenAreaUserInterfaceForThisArea();
                }
                return associatedTouchscreenAreaUserInterfaces;
            }
        }

        public ReadOnlyCollection<TouchscreenAreaUserInterface> GetAssignedTouchscreenAreaUserInterface()
        {
            return AssociatedTouchscreenAreaUserInterfaces.GetContents();
        }

        private AssociationList<AreaAlertConfigurationAssociation, Area> AreaAlertConfigurationAssociations
        {
            get
            {
                if (associatedAreaAlertConfigurationAssociations == null)
                {
                    FetchAreaAlertConfigurationAssociationsForThisArea();
                }
                return associatedAreaAlertConfigurationAssociations;
            }
        }

        public ReadOnlyCollection<AreaAlertConfigurationAssociation> GetAssignedAreaAlertConfigurationAssociations()
        {
            return AreaAlertConfigurationAssociations.GetContents();
        }

        /// <summary>
        /// Loads the area's alert configuration associations as the user configuration loads its own
        /// (FetchAreaAlertConfigurationsForThisUAAC): events suppressed, a clean area left clean.
        /// </summary>
        private void FetchAreaAlertConfigurationAssociationsForThisArea()
        {
            bool wasDirty = this.IsDirty;
            bool eventWasSuppressed = this.SuppressEvent;
            this.SuppressEvent = true;
            associatedAreaAlertConfigurationAssociations = new AssociationList<AreaAlertConfigurationAssociation, Area>(this, "AreaAlertConfigurationAssociations");
            if (!this.IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_AAlConfigForArea"))
                {
                    provider.Add("@InpAreaAssgndToID", this.Id);
                    IBelridorDataReader reader = provider.ExecuteReader();
                    while (reader.Read())
                    {
                        AreaAlertConfigurationAssociation association = AreaAlertConfigurationAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        if (association != null)
                        {
                            bool associationWasDirty = association.IsDirty;
                            associatedAreaAlertConfigurationAssociations.LoadItem(association);
                            if (!associationWasDirty) association.MarkClean();
                            association.MarkOld();
                        }
                    }
                }
            }
            if (!wasDirty)
                this.MarkClean();
            this.SuppressEvent = eventWasSuppressed;
        }

        /// <summary>Space-type associations are loaded from their own side (SpaceTypeAreaAssociation assigns itself).</summary>
        private void CreateSpaceTypeAreaAssociationsList()
        {
            associatedSpaceTypeAreaAssociations = new AssociationList<SpaceTypeAreaAssociation, Area>(this, "SpaceTypeAreaAssociations");
        }
        #endregion

        #region Daylighting values
        public bool DaylightingAlwaysEnabled
        {
            get { return daylightingAlwaysEnabled; }
            set { SetProperty("DaylightingAlwaysEnabled", value); }
        }

        public bool DaylightingToOff
        {
            get { return daylightingToOff; }
            set { SetProperty("DaylightingToOff", value); }
        }

        /// <summary>The stored minimum light level, in lux.</summary>
        public ushort MinimumLightLevel
        {
            get { return minimumLightLevel; }
            set { SetProperty("MinimumLightLevel", value); }
        }

        /// <summary>The minimum light level in the units of the current culture (foot-candles under en-US).</summary>
        public ushort MinimumLightLevelToShow
        {
            get { return (ushort)GetValueForUIAccordingToCurrentCulture(minimumLightLevel); }
        }

        /// <summary>The window height given to new shades of the area, from the last shade set in it.</summary>
        public double? ShadeWindowHeight
        {
            get { return shadeWindowHeight; }
            set { shadeWindowHeight = value; }
        }
        #endregion
    }
}
