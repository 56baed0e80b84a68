/*
 * Area model view for the lighting project: it routes device counts into separate link-assignable
 * and link-assigned tallies and wraps Area domain calls for sequences, daylight rows, switch-leg
 * groups and processors, returning cached model views. It also fills a per-type child map that
 * feeds the where-programmed tree: AddChildToList records entries bottom-up and
 * TraverseWhereProgrammedTree walks them top-down. HasWeatherAwareNLO combines leaf optimizer
 * flags upward into a tri-state value, and UpdateWeatherStatusOfAreaAndParents re-raises its
 * change event along the parent chain so bindings read it again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews
{
    public abstract partial class AreaModelView : AssignableObjectModelViewBase, IDisposable, IFirmwareUpgradeSupport,
        IParentModelViewType<AreaModelView, DomainObjects.Area>,
        IParentModelViewType<DomainModelView, DomainObjects.Domain>,
        IParentModelViewType<ProcessorSystemModelView, DomainObjects.ProcessorSystem>,
        ISharedSceneParentModelView
    {
        private static ILogger<AreaModelView> Log => BelridorLogging<AreaModelView>.Log;

        #region Fields        
        private string previewAreaName = string.Empty;
        /// <summary>
        /// Holds one list per where-programmed display type, with eight fixed keys; a type missing
        /// from this map is ignored by AddChildToList and makes the indexer in
        /// TraverseWhereProgrammedTree throw KeyNotFoundException.
        /// </summary>
        private Dictionary<WhereProgrammedDisplayObjectType, List<DomainObjectModelViewBase>> childListMappedToObjectType = new Dictionary<WhereProgrammedDisplayObjectType, List<DomainObjectModelViewBase>>
        {
            {WhereProgrammedDisplayObjectType.Devices,                  new List<DomainObjectModelViewBase>()},
            {WhereProgrammedDisplayObjectType.AreaScenes,               new List<DomainObjectModelViewBase>()},
            {WhereProgrammedDisplayObjectType.Occupancy,                new List<DomainObjectModelViewBase>()},
            {WhereProgrammedDisplayObjectType.Sensors,                  new List<DomainObjectModelViewBase>()},
            {WhereProgrammedDisplayObjectType.Rollback,                 new List<DomainObjectModelViewBase>()},
            {WhereProgrammedDisplayObjectType.Sequences,                new List<DomainObjectModelViewBase>()},
            {WhereProgrammedDisplayObjectType.NaturalLightOptimization, new List<DomainObjectModelViewBase>()},
            {WhereProgrammedDisplayObjectType.Door,                     new List<DomainObjectModelViewBase>() },
        };
        #endregion

        #region Constructor

        protected AreaModelView()
            : base() { }

        #endregion

        #region Properties

        /// <summary>
        /// Builds a new list on every read by calling GetAllLeafAreas with false, so callers should
        /// cache the result rather than read it in a loop.
        /// </summary>
        public System.Collections.Generic.List<AreaModelView> ChildLeafAreaModelViewList
        {
            get
            {
                return GetAllLeafAreas(false);
            }
        }

        /// <summary>
        /// One static counter over an empty collection, shared by every area instance and built
        /// with null for its other two arguments.
        /// </summary>
        private static readonly ICountable DUMMY_COUNTER = new DescendantCounter<INotifyPropertyChanged>(new ObservableCollection<INotifyPropertyChanged>(Collections<INotifyPropertyChanged>.EMPTY_ARRAY), null, null);

        /// <summary>
        /// One static empty map shared by all instances; adding entries to it would change what
        /// every area sees.
        /// </summary>
        private static readonly Dictionary<uint, bool> EMPTY_INT_TO_BOOL_MAP = new Dictionary<uint, bool>();

        #endregion

        #region Internal Methods

        /// <summary>
        /// Picks exactly one of three assignable counters, tested in order: a power-supply
        /// enclosure or a power-assigning link comes first, then standalone-capable models, and
        /// everything else counts as power panel. Since &amp;&amp; binds tighter than ||, each half
        /// of the first test is checked on its own.
        /// </summary>
        internal void UpdateLinkAssignableObjectCount(DeviceModelViewBase device, int count)
        {
            if (device.EnclosureDeviceInfo != null && device.EnclosureDeviceInfo.EnclosureDeviceType.RequiresPowerSupplyLinkAssociation() ||
               device.LinkNodeResponsibleForLinkAssignment != null && device.LinkNodeResponsibleForLinkAssignment.LinkType.SupportsPowerAssignment())
            {
                UpdateLinkAssignableQSObjectCount(count);
            }
            else if (device.ModelInfo.IsLinkAssignableStandaloneDevice())
            {
                UpdateLinkAssignableStandaloneDeviceCount(count);
            }
            else
            {
                UpdateLinkAssignablePowerPanelObjectCount(count);
            }
        }

        /// <summary>
        /// Mirrors UpdateLinkAssignableObjectCount for assigned counts, except that a device with
        /// no responsible link node lands in the QS tally.
        /// </summary>
        internal void UpdateLinkAssignedObjectCount(DeviceModelViewBase device, int count)
        {
            if (device.LinkNodeResponsibleForLinkAssignment == null || device.LinkNodeResponsibleForLinkAssignment.LinkType.SupportsPowerAssignment())
            {
                UpdateLinkAssignedQSObjectCount(count);
            }
            else if (device.ModelInfo.IsLinkAssignableStandaloneDevice())
            {
                UpdateLinkAssignedStandaloneDeviceCount(count);
            }
            else
            {
                UpdateLinkAssignedPowerPanelObjectCount(count);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Does nothing at this level.
        /// </summary>
        internal virtual void SubscribeIntegrationCommandSet(IntegrationCommandSet integrationCommandSet, bool subscribe)
        {
        }

        public SequenceModelView AddNewSequence()
        {
            // The new domain sequence must already have a model view in
            // SequenceModelViewCollection for GetModelView to return it.
            return SequenceModelViewCollection.GetModelView(Area.AddNewSequence());
        }

        public SequenceModelView PasteSequence(SequenceModelView source)
        {
            // Pastes into this area's domain object; if the result is not a Sequence, newSequence
            // is null and reading its Id throws.
            var newSequence = source.Sequence.PasteObjectIn(DomainObject) as Sequence;
            // Single throws unless exactly one model view in the collection has the pasted
            // sequence's Id.
            return SequenceModelViewCollection.Single(val => val.DomainObject.Id == newSequence.Id);
        }

        #endregion

        #region IDisposable implementation

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The isDisposed flag makes a second Dispose call do nothing; OnDispose runs only on the
        /// explicit path, never from a finalizer.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (!isDisposed)
            {
                if (isDisposing)
                {
                    OnDispose();
                }

                isDisposed = true;
            }
        }

        protected override void OnDispose()
        {
            // Unload runs before the base class cleanup so that area state is released while base
            // state is still in place.
            Unload();
            base.OnDispose();
        }

        #endregion

        [System.Diagnostics.DebuggerStepThrough]
        public void RaisePropertyChangedEvent(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        #region WhereProgrammedTree methods

        /// <summary>
        /// Adds the child only if it is not already listed, and only then registers this area with
        /// its parent under the same type. So every ancestor up to the root lists this area at most
        /// once per type, however many children are added below it.
        /// </summary>
        public override void AddChildToList(DomainObjectModelViewBase child, WhereProgrammedDisplayObjectType displayObjectType)
        {
            List<DomainObjectModelViewBase> tempList = null;

            // A display type with no key in the map is ignored without error.
            if (childListMappedToObjectType.TryGetValue(displayObjectType, out tempList))
            {
                if (!tempList.Contains(child))
                {
                    tempList.Add(child);
                    if (!IsRoot)
                    {
                        ParentAreaModelView.AddChildToList(this, displayObjectType);
                    }
                }
            }
        }


        /// <summary>
        /// Top-down counterpart of AddChildToList: the root adds no node of its own, so its
        /// children attach straight to the given node, while every other area adds one node
        /// labelled with its Name and passes that node down.
        /// </summary>
        public override void TraverseWhereProgrammedTree(WhereProgrammedDisplayObject treeNode, WhereProgrammedDisplayObjectType displayObjectType)
        {
            if (!IsRoot)
            {
                treeNode = treeNode.AddChildNode();

                treeNode.DisplayText = Name;
            }
            // Children are visited in ascending Index order; ToList takes a copy, so the traversal
            // iterates over that copy and not the map's list.
            childListMappedToObjectType[displayObjectType].OrderBy(child => child.Index)
                                           .ToList()
                                           .ForEach(child => child.TraverseWhereProgrammedTree(treeNode, displayObjectType));

        }

        /// <summary>
        /// Clears every type's list but keeps the keys, so later AddChildToList calls still find
        /// them; then runs the base class clearing.
        /// </summary>
        public override void ClearWhereProgrammedChildList()
        {
            foreach (var kvp in childListMappedToObjectType)
            {
                kvp.Value.Clear();
            }

            base.ClearWhereProgrammedChildList();
        }

        #endregion

        #region General Modelview Getters


        public static void ResetAllTemplateDescendantValuesForAllArea()
        {
            // Works only from the selected domain's root area, so it reaches all areas only if the
            // descendant reset covers the whole tree below the root.
            ProjectModelView.GetInstance.SelectedDomainModelView.RootAreaModelView.ResetAllTemplateDescendantValues();
        }

        #endregion

        /// <summary>
        /// A non-leaf area counts if it has any shade groups at all, but a leaf counts only if at
        /// least one of its shade groups is IsAffectedbyHyperion.
        /// </summary>
        public static List<AreaModelView> ListOfAreaWithShadeGroupAssociated(IEnumerable<AreaModelView> areaList)
        {
            return areaList.Where(area => (!area.IsLeaf && area.Area.HasShadeGroups()) ||
                (area.IsLeaf && area.Area.GetShadeGroups().Any(sg => sg.IsAffectedbyHyperion))).ToList();
        }


        /// <summary>
        /// Same split as ListOfAreaWithShadeGroupAssociated, but a leaf also needs one of those
        /// shade groups to have at least one sensor association.
        /// </summary>
        public static List<AreaModelView> ListOfAreaWithShadeGroupAndAssociatedSensor(IEnumerable<AreaModelView> areaList)
        {
            return areaList.Where(area => (!area.IsLeaf && area.Area.HasShadeGroupsWithAssociatedSensor()) ||
                (area.IsLeaf && area.Area.ObservableShadeGroups.Where(sg => sg.IsAffectedbyHyperion)
                .Any(shade => shade.ObservableChildShadeGroupSensorAssociations.Count > 0))).ToList();
        }

        public virtual bool IsAnyESNDALIAssignedOnLink
        {
            get
            {
                return false;
            }
            set
            {

            }
        }

        public virtual void RefreshESNDALIDeviceState()
        {
        }

        /// <summary>
        /// Keeps every sensor whose parent is not a ControlStationDeviceModelView, and drops
        /// sensors whose control station parent has IsPalladiomThermostat set.
        /// </summary>
        private List<SensorModelView> FilterPalladiomThermostat(IEnumerable<SensorModelView> sensorList)
        {
            return sensorList.Where(sensorModelView => !(sensorModelView.ParentModelView is ControlStationDeviceModelView) ||
                    !((ControlStationDeviceModelView)sensorModelView.ParentModelView).IsPalladiomThermostat)
                    .ToList();
        }

        private void RefreshESNDALIDeviceStateForParent()
        {
            if (!IsRoot)
            {
                ParentAreaModelView.RefreshESNDALIDeviceState();

            }
        }

        public virtual void SetAssignedLoadType(AssignLoadType assignedLoadType)
        {
            this.assignedLoadType = assignedLoadType;
        }



        public virtual void RefreshModelViewData(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        public void AssignDaylightRow(SensorModelView sensor, SwitchLegModelView switchLeg, uint daylightRowNumber)
        {
            Area.AssignDaylightRow(sensor.Sensor, switchLeg.SwitchLeg, daylightRowNumber);
        }


        public void AssignDaylightRow(SensorModelView sensor, IDaylightableModelView daylightable, uint daylightRowNumber)
        {
            Area.AssignDaylightRow(sensor.Sensor, daylightable.Daylightable, daylightRowNumber);
        }

        public SwitchLegGroupModelView AddNewSwitchLegGroupChild(FixtureGroupModelView fixtureGroupModelView, SwitchLegGroupModelView switchLegGroupModelViewToAppend)
        {
            // Wraps the new domain switch-leg group in its cached model view; null is passed as
            // the domain call's third argument.
            return ModelViewCache.GetModelView<SwitchLegGroupModelView>(Area.AddNewSwitchLegGroupChild(fixtureGroupModelView.FixtureGroup, switchLegGroupModelViewToAppend.SwitchLegGroup, null));
        }

        /// <summary>
        /// Copies into a new list, resolving each linked assigned processor to its cached
        /// ProcessorModelView.
        /// </summary>
        public IEnumerable<ProcessorModelView> GetLinkedAssignedProcessors()
        {
            var processorCollection = new List<ProcessorModelView>();
            foreach (var processor in Area.GetLinkedAssignedProcessors())
            {
                processorCollection.Add(ModelViewCache.GetModelView<ProcessorModelView>(processor));
            }
            return processorCollection;
        }

        public bool IsSheet()
        {
            return Area.IsSheet();
        }

        public List<EnclosureModelView> GetChildEnclosureCollectionBasedOnLinks()
        {
            return EnclosureMVCollectionFilteredOnLinkType.ToList<EnclosureModelView>();
        }

        public List<AreaModelView> GetAreaMVCollectionBasedOnLinks()
        {
            return AreaMVCollectionFilteredOnEnclosures.ToList<AreaModelView>();
        }

        /// <summary>
        /// Builds a new list each call from all smart lamps plus only those devices that have a
        /// PegasusLinkNode.
        /// </summary>
        public List<IPegasusFirmwareUpgradableObject> GetPegasusAssignableObjects()
        {
            List<IPegasusFirmwareUpgradableObject> tempPegasusDevicesList = new List<IPegasusFirmwareUpgradableObject>();
            tempPegasusDevicesList.AddRange(SmartLampModelViewCollection);
            tempPegasusDevicesList.AddRange(this.DeviceModelViewCollection.Where(device => device.PegasusLinkNode != null));

            return tempPegasusDevicesList;
        }

        /// <summary>
        /// Tri-state: a leaf returns its optimizer's weather flag, and false when it has no
        /// optimizer. A parent looks only at child areas with at least one entry in
        /// DescendantShadeGroupsVenetianandSawDust, and returns null if any of them is null.
        /// </summary>
        public bool? HasWeatherAwareNLO
        {
            get
            {
                if (IsLeaf)
                {
                    return NaturalLightOptimizer?.IsWeatherEnabled ?? false;
                }
                IEnumerable<AreaModelView> descendantWithshadegroupNLO = AreaModelViewCollection.Where(child => child.DescendantShadeGroupsVenetianandSawDust?.Count > 0);

                if (descendantWithshadegroupNLO.Any(child => !child.HasWeatherAwareNLO.HasValue))
                    return null;

                var list = descendantWithshadegroupNLO;

                // any is true when some child is true, and any2 is true when some child is false.
                // Worked cases: children {true, true} give any=true, any2=false, and the test true
                // != true fails, so true is returned; {true, false} give true != false, so null.
                bool any = list.Any(child => child.HasWeatherAwareNLO.GetValueOrDefault());
                bool any2 = list.Any(child => child.HasWeatherAwareNLO == false);

                if (any != !any2 && (any || any2))
                    return null; // mixed -> let UI show indeterminate state

                return any;
            }
        }

        /// <summary>
        /// Each area raises the change event for itself first and then for its parent, so bindings
        /// on every ancestor read their combined value again; the walk stops at the root or at a
        /// parent that is not an AreaModelView.
        /// </summary>
        public void UpdateWeatherStatusOfAreaAndParents()
        {
            RaisePropertyChangedEvent(nameof(HasWeatherAwareNLO));

            if (IsRoot)
                return;

            (ParentModelView as AreaModelView)?.UpdateWeatherStatusOfAreaAndParents();
        }
    }
}
