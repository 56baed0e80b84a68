/*
 * Supplies the base behavior of an area's view-model in the area tree. Most properties return
 * fixed empty, zero, false or null values that derived area view-models replace. The shared-scene
 * lists are built here lazily over PresetModelViewCollection. A family of private counter helpers
 * changes one descendant zone count on this area when a zone with an assignment is added or
 * removed, then climbs the parent area view-models and recomputes each ancestor's count as the sum
 * of its child areas. Other helpers scan the area's zones, devices, device groups and enclosures
 * to answer yes/no questions, and three builders pair child areas with zones or device groups in a
 * WPF CompositeCollection for tree views.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews
{
    public abstract partial class AreaModelView : AssignableObjectModelViewBase, IDisposable
        , IFirmwareUpgradeSupport
        , IParentModelViewType<AreaModelView, Area>
        , IParentModelViewType<DomainModelView, Domain>
        , IParentModelViewType<ProcessorSystemModelView, ProcessorSystem>
        , ISharedSceneParentModelView
    {
        #region Properties

        /////////////////////////////////////////////////////////////////////////
        // Property DescendantLightingDaylightables
        /////////////////////////////////////////////////////////////////////////
        public virtual FilteredCollection<IDaylightableModelView> DescendantLightingDaylightables
        {
            get
            { 
                // A base area has no daylightable descendants, so it returns the shared static
                // dummy collection rather than null, and callers can enumerate the result without
                // a null check.
                return FilteredCollection<IDaylightableModelView>.DUMMY_FILTERED_COLLECTION;
            }
        }

        /// <summary>
        /// Same empty-default pattern: every base instance returns the one shared dummy collection
        /// unless a derived class overrides the getter.
        /// </summary>
        public virtual FilteredCollection<DaylightingRegionModelView> DaylightingRegionsNotCalibrated
        {
            get
            {
                return FilteredCollection<DaylightingRegionModelView>.DUMMY_FILTERED_COLLECTION;
            }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property DescendantEmergencyZonables
        /////////////////////////////////////////////////////////////////////////
        public virtual FilteredCollection<IZonableModelView> DescendantEmergencyZonables
        {
            get 
            { 
                // Returns the shared dummy collection, so a base area reports no emergency
                // zonables.
                return FilteredCollection<IZonableModelView>.DUMMY_FILTERED_COLLECTION;
            }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property DescendantReceptacleZones
        /////////////////////////////////////////////////////////////////////////
        public virtual FilteredCollection<ZoneModelView> DescendantReceptacleZones
        {
            get
            {
                // Returns the shared dummy collection, so a base area reports no receptacle zones.
                return FilteredCollection<ZoneModelView>.DUMMY_FILTERED_COLLECTION;
            }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property TemplatedAndNonTemplatedAreaCollection
        /////////////////////////////////////////////////////////////////////////
        public virtual ObservableFilteredCollection<AreaModelView> TemplatedAndNonTemplatedAreaCollection
        {
            get 
            { 
                // The templated, instance and normal area collections all return the same static
                // dummy in the base class, so all three read as one empty collection.
                return ObservableFilteredCollection<AreaModelView>.DUMMY_FILTERED_COLLECTION;
            }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property InstanceAndNonTemplatedAreaCollection
        /////////////////////////////////////////////////////////////////////////
        public virtual ObservableFilteredCollection<AreaModelView> InstanceAndNonTemplatedAreaCollection
        {
            get 
            { 
                return ObservableFilteredCollection<AreaModelView>.DUMMY_FILTERED_COLLECTION;
            }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property NormalAreaCollection
        /////////////////////////////////////////////////////////////////////////
        public virtual ObservableFilteredCollection<AreaModelView> NormalAreaCollection
        {
            get
            {
                return ObservableFilteredCollection<AreaModelView>.DUMMY_FILTERED_COLLECTION;
            }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property DescendantAllSpectrumZones
        /////////////////////////////////////////////////////////////////////////
        public virtual FilteredCollection<ZoneModelView> DescendantAllSpectrumZones
        {
            get 
            { 
                // Returns the shared dummy collection, so a base area reports no spectrum zones.
                return FilteredCollection<ZoneModelView>.DUMMY_FILTERED_COLLECTION;
            }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property RoomViewerCompositeCollection
        /////////////////////////////////////////////////////////////////////////
        public virtual CompositeCollection RoomViewerCompositeCollection
        {
            get
            {
                // A new empty CompositeCollection is created on every read, so two reads never
                // return the same object.
                return new CompositeCollection();
            }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property ProgrammableDevicesExceptUnprogrammedDimmers
        /////////////////////////////////////////////////////////////////////////
        public virtual List<DomainObjectModelViewBase> ProgrammableDevicesExceptUnprogrammedDimmers
        {
            get
            {
                // ToList copies the shared empty list into a new List on each read, so a caller
                // that adds to the result never alters Collections.EMPTY_LIST.
                return Collections<DomainObjectModelViewBase>.EMPTY_LIST.ToList();
            }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property OccupancyGroupModelView
        /////////////////////////////////////////////////////////////////////////
        public virtual OccupancyGroupModelView OccupancyGroupModelView
        {
            // The base class returns null, so callers reading through this type must handle a
            // missing occupancy group.
            get
            {
                // Overriden by derived classes
                return null;
            }
            set
            {
                // Overriden by derived classes
            }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property AreAllChildProcessorSystemSelected
        /////////////////////////////////////////////////////////////////////////
        public virtual bool? AreAllChildProcessorSystemSelected
        {
            // The nullable bool allows true, false or null; the base always reports false and
            // ignores writes.
            get { return false; }
            set { return; }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property AreaOccupancySettings
        /////////////////////////////////////////////////////////////////////////
        public virtual AreaOccupancySettings AreaOccupancySettings
        {
            // Null rather than an empty settings object, so code reading this through the base
            // type must check for null.
            get { return null; }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property AssociatedAreaTemplate
        /////////////////////////////////////////////////////////////////////////
        public virtual AreaTemplateModelView AssociatedAreaTemplate
        {
            get
            {
                // No template is associated in the base class, and the setter below discards any
                // value.
                return null;
            }
            set
            {
                // Overriden by derived classes
            }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property DescendantEngravableDevices
        /////////////////////////////////////////////////////////////////////////
        public virtual Dictionary<uint,bool> DescendantEngravableDevices
        {
            get
            {
                // Engravable and engraved maps pair a uint key with a bool; all four engraving map
                // getters in the base return the same static empty map.
                return EMPTY_INT_TO_BOOL_MAP;
            }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property DescendantEngravedDevices
        /////////////////////////////////////////////////////////////////////////
        public virtual Dictionary<uint,bool> DescendantEngravedDevices
        {
            get
            {
                return AreaModelView.EMPTY_INT_TO_BOOL_MAP;
            }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property DescendantOrderedEngravableDevices
        /////////////////////////////////////////////////////////////////////////
        public virtual Dictionary<uint,bool> DescendantOrderedEngravableDevices
        {
            get
            {
                 // The setter returns without storing anything, so a value assigned here is not
                 // seen by later reads of this base getter.
                 return AreaModelView.EMPTY_INT_TO_BOOL_MAP;
            }
            set
            {
                // Do nothing.. overriden by child classes
                return;
            }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property DescendantOrderedEngravedDevices
        /////////////////////////////////////////////////////////////////////////
        public virtual Dictionary<uint,bool> DescendantOrderedEngravedDevices
        {
            get
            {
                {
                    // The extra block changes nothing; the getter still returns the shared empty
                    // map.
                    return AreaModelView.EMPTY_INT_TO_BOOL_MAP;
                }
            }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property FilteredAssignableObjectCollection
        /////////////////////////////////////////////////////////////////////////
        public virtual List<DomainObjectModelViewBase> FilteredAssignableObjectCollection
        {
            // Each read returns a new empty list and the setter ignores its value, so in the base
            // class a write followed by a read still yields an empty list.
            get { return Collections<DomainObjectModelViewBase>.EMPTY_LIST.ToList(); }
            set { return; }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property HyperionModePresetAssignment
        /////////////////////////////////////////////////////////////////////////
        public virtual PresetAssignmentModelView HyperionModePresetAssignment
        {
            // Both preset-assignment properties read as null and drop writes until a derived class
            // overrides them.
            get { return null; }
            set { return;  }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property HyperionStatePresetAssignment
        /////////////////////////////////////////////////////////////////////////
        public virtual PresetAssignmentModelView HyperionStatePresetAssignment
        {
            get { return null; }
            set { return;  }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property IdCollectionOfAreasHavingBACnetID
        /////////////////////////////////////////////////////////////////////////
        public virtual List<uint> IdCollectionOfAreasHavingBACnetID
        {
            // A fresh empty list per read, so a base area reports no areas having a BACnet ID.
            get { return Collections<uint>.EMPTY_LIST.ToList(); }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property IntegrableObjectIDs
        /////////////////////////////////////////////////////////////////////////
        public virtual Dictionary<IntegrableObjectType, List<uint>> IntegrableObjectIDs
        {
            // Unlike the list properties above, this returns null rather than an empty dictionary,
            // so callers must check before indexing by IntegrableObjectType.
            get { return null; }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property DaylightingGroupModelView
        /////////////////////////////////////////////////////////////////////////
        public virtual DaylightingGroupModelView DaylightingGroupModelView
        {
            // No daylighting group exists for a base area; the assignment is dropped.
            get { return null; }
            set { return;  }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property IsChildDevicesEngravedCompletely
        /////////////////////////////////////////////////////////////////////////
        public virtual bool IsChildDevicesEngravedCompletely
        {
            // The protected setter accepts and discards values, so this flag stays false unless a
            // derived class overrides both accessors.
            get { return false; }
            protected set { return; }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property IsFaceplateEngravedCompletely
        /////////////////////////////////////////////////////////////////////////
        public virtual bool IsFaceplateEngravedCompletely
        {
            // Same false-and-discard pattern as the child-devices flag, applied to faceplate
            // engraving.
            get { return false; }
            protected set { return; }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property IsControlStationArchitecturalGlassColorChanged
        /////////////////////////////////////////////////////////////////////////
        public virtual bool IsControlStationArchitecturalGlassColorChanged
        {
            // Reports no glass colour change and discards writes in the base class.
            get { return false; }
            protected set { return; }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property AreAllChildDevicesOrderedForEngraving
        /////////////////////////////////////////////////////////////////////////
        public virtual bool? AreAllChildDevicesOrderedForEngraving
        {
            // The nullable type allows a third, null state; the base reports false and ignores
            // writes.
            get { return false; }
            set { return; }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property DescendantEngravableButtonKitCount
        /////////////////////////////////////////////////////////////////////////
        public virtual int DescendantEngravableButtonKitCount
        { 
            // All engraving, keypad and credit counts below default to zero for a base area.
            get { return 0; }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property DescendantOrderedEngravableButtonKitCount
        /////////////////////////////////////////////////////////////////////////
        public virtual int DescendantOrderedEngravableButtonKitCount
        {
            get { return 0; }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property PalladiomKeypadsCount
        /////////////////////////////////////////////////////////////////////////
        public virtual int PalladiomKeypadsCount
        {
            get { return 0; }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property PreEngravedPalladiomKeypadsCount
        /////////////////////////////////////////////////////////////////////////
        public virtual int PreEngravedPalladiomKeypadsCount
        {
            get { return 0; }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property CreditsRedeemedOnEngravingDescendantButtonKits
        /////////////////////////////////////////////////////////////////////////
        public virtual int CreditsRedeemedOnEngravingDescendantButtonKits
        {
            get { return 0; }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property DescendantEngravableFaceplateCount
        /////////////////////////////////////////////////////////////////////////
        public virtual int DescendantEngravableFaceplateCount
        {
            get { return 0; }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property DescendantOrderedEngravableFaceplateCount
        /////////////////////////////////////////////////////////////////////////
        public virtual int DescendantOrderedEngravableFaceplateCount
        {
            get { return 0; }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property HasSpellErrorsORMissingCompleteEngraving
        /////////////////////////////////////////////////////////////////////////
        public virtual bool HasSpellErrorsORMissingCompleteEngraving
        {
            // The base reports no spelling errors or incomplete engraving, so all four checks here
            // read false.
            get { return false; }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property HasSpellErrorsORMissingCompleteFaceplateEngraving
        /////////////////////////////////////////////////////////////////////////
        public virtual bool HasSpellErrorsORMissingCompleteFaceplateEngraving
        {
            get { return false; }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property HasSpellErrors
        /////////////////////////////////////////////////////////////////////////
        public virtual bool HasSpellErrors
        {
            get { return false; }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property HasFaceplateEngravingSpellErrors
        /////////////////////////////////////////////////////////////////////////
        public virtual bool HasFaceplateEngravingSpellErrors
        {
            get { return false; }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property IsAllSensorDataLoggingEnabled
        /////////////////////////////////////////////////////////////////////////
        public virtual bool? IsAllSensorDataLoggingEnabled
        {

            // The base reports false and drops writes; only an override can report logging as
            // enabled or mixed.
            get { return false; }
            set { return; }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property HasSwitchLegGroupWithMultipleZone
        /////////////////////////////////////////////////////////////////////////
        public virtual bool? HasSwitchLegGroupWithMultipleZone
        {
            // Unlike the other flags, the base reports null here rather than false.
            get { return null; }
            set { return; }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property CustomSharedScenesCollection
        /////////////////////////////////////////////////////////////////////////
        public FilteredCollection<PresetModelView> CustomSharedScenesCollection
        {
            get
            {
                // Built once on first read and cached in customSharedScenesCollection, so later
                // reads return the same instance. Its predicate accepts every preset, so it
                // differs from PresetModelViewCollection only by the ordering that
                // SortSharedSceneCollection applies.
                if (customSharedScenesCollection == null)
                {
                    // Filter - (everything in the PresetModelViewCollection)
                    customSharedScenesCollection = new FilteredCollection<PresetModelView>(x => (true), SortSharedSceneCollection, PresetModelViewCollection);
                }

                return customSharedScenesCollection;
            }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property DefaultSharedScenesCollection
        /////////////////////////////////////////////////////////////////////////
        public FilteredCollection<PresetModelView> DefaultSharedScenesCollection
        {
            get
            {
                // Also created once and then cached, but no sort delegate is supplied, and
                // membership is decided by FilterDefaultSharedScenes.
                if (defaultSharedScenesCollection == null)
                {
                    // Filter - based on the PresetModelViewCollection 
                    // but only having the "default" items
                    defaultSharedScenesCollection = new FilteredCollection<PresetModelView>(FilterDefaultSharedScenes, PresetModelViewCollection);
                }

                return defaultSharedScenesCollection;
            }
        }
        
        /////////////////////////////////////////////////////////////////////////
        // Property MessageForDevicesInSelectedArea
        /////////////////////////////////////////////////////////////////////////
        public string MessageForDevicesInSelectedArea
        {
            get { return messageForDevicesInSelectedArea; }
            set
            {
                // Change notification is raised only when the text actually differs, so assigning
                // the same string leaves bindings untouched.
                if (messageForDevicesInSelectedArea != value)
                {
                    messageForDevicesInSelectedArea = value;
                    RaisePropertyChangedEvent("MessageForDevicesInSelectedArea");
                }
            }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property DescendantActiveNLOAreasCount
        /////////////////////////////////////////////////////////////////////////
        public int DescendantActiveNLOAreasCount
        {
            get { return descendantActiveNLOAreasCount; }
            set
            {
                // Same compare-then-notify rule as the message property, but through
                // OnPropertyChanged instead of RaisePropertyChangedEvent.
                if (descendantActiveNLOAreasCount != value)
                {
                    descendantActiveNLOAreasCount = value;
                    OnPropertyChanged("DescendantActiveNLOAreasCount");
                }
            }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property DescendantAreasWithoutInstanceAreasCount
        /////////////////////////////////////////////////////////////////////////
        public virtual int DescendantAreasWithoutInstanceAreasCount
        {
            // The descendant area and shade-group counts all default to zero in the base class.
            get { return 0; }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property DescendantAreasWithSensorAreasCount
        /////////////////////////////////////////////////////////////////////////
        public virtual int DescendantAreasWithSensorAreasCount
        {
            get { return 0; }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property DescendantNonInstanceAreaShadeGroupCollectionCount
        /////////////////////////////////////////////////////////////////////////
        public virtual int DescendantNonInstanceAreaShadeGroupCollectionCount
        {
            get { return 0; }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property DoesAutoDetectOrLEDLoadTypeExist
        /////////////////////////////////////////////////////////////////////////
        public virtual bool DoesAutoDetectOrLEDLoadTypeExist
        {
            // The base reports that no auto-detect or LED load type exists.
            get { return false; }
        }

        #endregion Properties

        #region Methods
        public bool IsAreaExcludedFromVue()
        {
            // Delegates to the wrapped Area domain object; the view-model adds no logic of its
            // own.
            return Area.IsAreaExcludedFromVue();
        }
        /////////////////////////////////////////////////////////////////////////
        // Helper - FilterDefaultSharedScenes
        /////////////////////////////////////////////////////////////////////////
        private bool FilterDefaultSharedScenes(PresetModelView preset)
        {
            // A preset counts as a default shared scene when its SortOrder is below the configured
            // NumberOfDefaultGPDSharedScenes. With a count of 3, sort orders 0, 1 and 2 pass and 3
            // does not.
            return (preset.Preset.SortOrder < Singleton<DefaultAssignableObjectValues>.Instance.NumberOfDefaultGPDSharedScenes);
        }

        /////////////////////////////////////////////////////////////////////////
        // Helper - SortSharedSceneCollection
        /////////////////////////////////////////////////////////////////////////
        private void SortSharedSceneCollection(List<PresetModelView> shardSceneCollectionToSort)
        {
            // Sort
            shardSceneCollectionToSort.Sort
                                   (
                                        delegate (PresetModelView x, PresetModelView y)
                                        {
                                            // The comparison puts presets whose IsGPDPreset is
                                            // true ahead of the rest, then orders each group by
                                            // Name ascending. Example: B (GPD), A, C (GPD) sorts
                                            // to B, C, A.
                                            bool xIsGPD = x.IsGPDPreset;
                                            bool yIsGPD = y.IsGPDPreset;
                                            // Returning -1 places x before y; the next branch
                                            // returns 1 for the mirror case, and only two presets
                                            // of the same kind fall through to the name
                                            // comparison.
                                            if (xIsGPD && yIsGPD == false)
                                                return -1;
                                            else if (xIsGPD == false && yIsGPD)
                                                return 1;
                                            else
                                                return UtilityFunctions.CompareObjects(x.Name, y.Name, ListSortDirection.Ascending);
                                        }
                                   );
        }
        #endregion Methods

        #region Events
        /////////////////////////////////////////////////////////////////////////
        // Area_PropertyChanged Event Handler
        /////////////////////////////////////////////////////////////////////////
        private void SubscribeAreaPropertyChange()
        {
            // Handlers added with += stack, so each call must be matched by one
            // UnSubscribeAreaPropertyChange. Otherwise Area_PropertyChanged runs once per extra
            // registration, and Area keeps a reference to this view-model.
            Area.PropertyChanged += Area_PropertyChanged;
        }

        private void UnSubscribeAreaPropertyChange()
        {
            // Removes one registration of the handler; if none is present, the removal has no
            // effect.
            Area.PropertyChanged  -= Area_PropertyChanged;
        }

        /////////////////////////////////////////////////////////////////////////
        // Helper - UpdateDMXIntegrationZoneCountProperties
        /////////////////////////////////////////////////////////////////////////
        private void UpdateDMXIntegrationZoneTotalAndActiveCountProperties(ZoneModelView zoneModelView, bool isAddCount)
        {
            // Only zones with an associated preset assignment are counted as active. A zone
            // without one leaves every count unchanged, whether it is being added or removed.
            if (((ZoneModelView)zoneModelView).AssociatedPresetAssignmentModelView != null)
            {
                // isAddCount selects +1 or -1 for this area only; ancestors are not shifted by the
                // same delta but are recomputed below.
                this.DescendantActiveDMXIntegrationZoneObjectCount += isAddCount ? 1 : -1;

                // A root area has no area ancestors to refresh.
                if (this.IsRoot == false)
                {
                    // The walk starts from the parent area view-model of the cached view-model for
                    // this Area, rather than from a parent reference held by this instance.
                    object currentModelView = ModelViewCache.GetModelView<AreaModelView>(this.Area).ParentAreaModelView;
                    // The loop climbs until it reaches a parent that is not an AreaModelView, or
                    // null, since the is test fails on null; the walk therefore ends at the top of
                    // the area tree.
                    while (currentModelView is AreaModelView)
                    {
                        AreaModelView currentAreaModelView = currentModelView as AreaModelView;
                        var currentAreaCollection = currentAreaModelView.AreaModelViewCollection;
                        // Each ancestor's count is rebuilt as the sum over its direct child areas.
                        // Example: if this area goes from 2 to 3 and its only sibling holds 4, the
                        // parent becomes 7, and the grandparent is then summed from that 7 and its
                        // other children.
                        currentAreaModelView.DescendantActiveDMXIntegrationZoneObjectCount = currentAreaCollection.Sum(p => p.DescendantActiveDMXIntegrationZoneObjectCount);
                         // Later steps follow ParentModelView, whereas the first step used
                         // ParentAreaModelView.
                         currentModelView = currentAreaModelView.ParentModelView;
                    }
                }
            }
        }

        /////////////////////////////////////////////////////////////////////////
        // Helper - UpdateSpectrumZoneCountProperties
        /////////////////////////////////////////////////////////////////////////
        private void UpdateSpectrumZoneTotalAndActiveCountProperties(ZoneModelView zoneModelView, bool isAddCount)
        {
            // Same assignment check, ±1 step and ancestor summation as the DMX integration helper,
            // applied to DescendantActiveSpectrumZoneCount.
            if (((ZoneModelView)zoneModelView).AssociatedPresetAssignmentModelView != null)
            {
                this.DescendantActiveSpectrumZoneCount += isAddCount ? 1 : -1;

                if (this.IsRoot == false)
                {
                    object currentModelView = ModelViewCache.GetModelView<AreaModelView>(this.Area).ParentAreaModelView;
                    while (currentModelView is AreaModelView)
                    {
                        AreaModelView currentAreaModelView = currentModelView as AreaModelView;
                        var currentAreaCollection = currentAreaModelView.AreaModelViewCollection;
                        // Each ancestor's spectrum count is rebuilt from its child areas, so it
                        // depends on those children already being current.
                        currentAreaModelView.DescendantActiveSpectrumZoneCount = currentAreaCollection.Sum(p => p.DescendantActiveSpectrumZoneCount);
                        currentModelView = currentAreaModelView.ParentModelView;
                    }
                }
            }
        }

        /////////////////////////////////////////////////////////////////////////
        // Helper - UpdateReceptacleZoneCountProperties
        /////////////////////////////////////////////////////////////////////////
        private void UpdateReceptacleZoneTotalAndActiveCountProperties(ZoneModelView zoneModelView, bool isAddCount)
        {
            if (((ZoneModelView)zoneModelView).AssociatedPresetAssignmentModelView != null)
            {
                // Uses explicit increment and decrement instead of a ternary delta; the effect is
                // the same change of one.
                if (isAddCount)
                {
                    this.DescendantActiveReceptacleZoneObjectCount++;
                }
                else
                {
                    this.DescendantActiveReceptacleZoneObjectCount--;
                }

                if (this.IsRoot == false)
                {
                    object currentModelView = ModelViewCache.GetModelView<AreaModelView>(this.Area).ParentAreaModelView;
                    while (currentModelView is AreaModelView)
                    {
                        AreaModelView currentAreaModelView = currentModelView as AreaModelView;
                        var currentAreaCollection = currentAreaModelView.AreaModelViewCollection;
                        // The receptacle count is rebuilt from the children at every level as the
                        // walk climbs.
                        currentAreaModelView.DescendantActiveReceptacleZoneObjectCount = currentAreaCollection.Sum(p => p.DescendantActiveReceptacleZoneObjectCount);
                        currentModelView = currentAreaModelView.ParentModelView;
                    }
                }
            }
        }

        /////////////////////////////////////////////////////////////////////////
        // Helper - UpdateHvacZoneCountProperties
        /////////////////////////////////////////////////////////////////////////
        private void UpdateHvacZoneTotalAndActiveCountProperties(ZoneModelView zoneModelView, bool isAddCount)
        {
            if (((ZoneModelView)zoneModelView).AssociatedPresetAssignmentModelView != null)
            {
                // The HVAC count follows the same rule: one step here, then a recomputed sum at
                // each ancestor.
                this.DescendantActiveHvacZoneObjectCount += isAddCount ? 1 : -1;

                if (this.IsRoot == false)
                {
                    object currentModelView = ModelViewCache.GetModelView<AreaModelView>(this.Area).ParentAreaModelView;
                    while (currentModelView is AreaModelView)
                    {
                        AreaModelView currentAreaModelView = currentModelView as AreaModelView;
                        var currentAreaCollection = currentAreaModelView.AreaModelViewCollection;
                        currentAreaModelView.DescendantActiveHvacZoneObjectCount = currentAreaCollection.Sum(p => p.DescendantActiveHvacZoneObjectCount);
                        currentModelView = currentAreaModelView.ParentModelView;
                    }
                }
            }
        }

        /////////////////////////////////////////////////////////////////////////
        // Helper - UpdateMotorLoadTotalAndActiveCountProperties
        /////////////////////////////////////////////////////////////////////////
        private void UpdateMotorLoadTotalAndActiveCountProperties(ZoneModelView zoneModelView, bool isAddCount)
        {
            if (((ZoneModelView)zoneModelView).AssociatedPresetAssignmentModelView != null)
            {

                // The motor load count moves by one on this area only when the zone has an
                // assignment.
                this.DescendantActiveMotorLoadZoneObjectCount += isAddCount ? 1 : -1;

                if (this.IsRoot == false)
                {
                    object currentModelView = ModelViewCache.GetModelView<AreaModelView>(this.Area).ParentAreaModelView;
                    while (currentModelView is AreaModelView)
                    {
                        AreaModelView currentAreaModelView = currentModelView as AreaModelView;
                        var currentAreaCollection = currentAreaModelView.AreaModelViewCollection;
                        // Each ancestor's motor load count becomes the sum of its child areas'
                        // counts.
                        currentAreaModelView.DescendantActiveMotorLoadZoneObjectCount = currentAreaCollection.Sum(p => p.DescendantActiveMotorLoadZoneObjectCount);

                        currentModelView = currentAreaModelView.ParentModelView;
                    }
                }
            }
        }

        /////////////////////////////////////////////////////////////////////////
        // Helper - UpdateTouchZoneCountProperty
        /////////////////////////////////////////////////////////////////////////
        private void UpdateTouchZoneCountProperty(ZoneModelView zoneModelView, bool isAddCount)
        {
            // The gate differs from the other helpers: a zone counts when it has a
            // CurrentTouchScreenZone, not a preset assignment, so touch counts can change while
            // the active counts stay put.
            if (((ZoneModelView)zoneModelView).CurrentTouchScreenZone != null)
            {
                this.DescendantTouchScreenZoneUICount += isAddCount ? 1 : -1;

                if (this.IsRoot == false)
                {
                    object currentModelView = ModelViewCache.GetModelView<AreaModelView>(this.Area).ParentAreaModelView;
                    while (currentModelView is AreaModelView)
                    {
                        AreaModelView currentAreaModelView = currentModelView as AreaModelView;
                        var currentAreaCollection = currentAreaModelView.AreaModelViewCollection;
                        // Ancestors are summed from their child areas' touch-screen counts in the
                        // same upward walk.
                        currentAreaModelView.DescendantTouchScreenZoneUICount = currentAreaCollection.Sum(p => p.DescendantTouchScreenZoneUICount);
                        currentModelView = currentAreaModelView.ParentModelView;
                    }
                }
            }
        }

        /////////////////////////////////////////////////////////////////////////
        // Helper - UpdateZoneTotalAndActiveCountProperties
        /////////////////////////////////////////////////////////////////////////
        private void UpdateZoneTotalAndActiveCountProperties(ZoneModelView zoneModelView, bool isAddCount)
        {
            if (((ZoneModelView)zoneModelView).AssociatedPresetAssignmentModelView != null)
            {
                // The general active zone count is kept alongside the per-type counts; a caller
                // that changes one of them must call each helper that applies to the zone.
                this.DescendantActiveZoneObjectCount += isAddCount ? 1 : -1;

                if (this.IsRoot == false)
                {
                    object currentModelView = ModelViewCache.GetModelView<AreaModelView>(this.Area).ParentAreaModelView;
                    while (currentModelView is AreaModelView)
                    {
                        AreaModelView currentAreaModelView = currentModelView as AreaModelView;
                        var currentAreaCollection = currentAreaModelView.AreaModelViewCollection;
                        currentAreaModelView.DescendantActiveZoneObjectCount = currentAreaCollection.Sum(p => p.DescendantActiveZoneObjectCount);
                        currentModelView = currentAreaModelView.ParentModelView;
                    }
                }
            }
        }

        private void UpdateFanLoadTotalAndActiveCountProperties(ZoneModelView zoneModelView, bool isAddCount)
        {
            if (((ZoneModelView)zoneModelView).AssociatedPresetAssignmentModelView != null)
            {
                // DescendantActiveFanLoadZoneObjectCount is kept in step the same way: the
                // assignment check, then one step here, then sums up the ancestor chain.
                this.DescendantActiveFanLoadZoneObjectCount += isAddCount ? 1 : -1;

                if (this.IsRoot == false)
                {
                    object currentModelView = ModelViewCache.GetModelView<AreaModelView>(this.Area).ParentAreaModelView;
                    while (currentModelView is AreaModelView)
                    {
                        AreaModelView currentAreaModelView = currentModelView as AreaModelView;
                        var currentAreaCollection = currentAreaModelView.AreaModelViewCollection;
                        currentAreaModelView.DescendantActiveFanLoadZoneObjectCount = currentAreaCollection.Sum(p => p.DescendantActiveFanLoadZoneObjectCount);
                        currentModelView = currentAreaModelView.ParentModelView;
                    }
                }
            }
        }

        /////////////////////////////////////////////////////////////////////////
        // Helper - UpdateContactClosuresTotalAndActiveCountProperties
        /////////////////////////////////////////////////////////////////////////
        private void UpdateContactClosuresTotalAndActiveCountProperties(ZoneModelView zoneModelView, bool isAddCount)
        {
            if (((ZoneModelView)zoneModelView).AssociatedPresetAssignmentModelView != null)
            {
                // The contact-closure count uses the same assignment gate and upward re-summation.
                this.DescendantActiveContactClosuresZoneObjectCount += isAddCount ? 1 : -1;

                if (this.IsRoot == false)
                {
                    object currentModelView = ModelViewCache.GetModelView<AreaModelView>(this.Area).ParentAreaModelView;
                    while (currentModelView is AreaModelView)
                    {
                        AreaModelView currentAreaModelView = currentModelView as AreaModelView;
                        var currentAreaCollection = currentAreaModelView.AreaModelViewCollection;
                        currentAreaModelView.DescendantActiveContactClosuresZoneObjectCount = currentAreaCollection.Sum(p => p.DescendantActiveContactClosuresZoneObjectCount);
                        currentModelView = currentAreaModelView.ParentModelView;
                    }
                }
            }
        }
        #endregion Events

        #region Deletion
        public bool HasMainRepeater()
        {
            // Scans every device of every device group directly listed for this area and stops at
            // the first main repeater; an area with no device groups returns false.
            foreach (DeviceGroupModelViewBase deviceGroupModelView in DeviceGroupModelViewCollection)
            {
                foreach (DeviceModelViewBase childDeviceModel in deviceGroupModelView.DeviceModelViewCollection)
                {
                    if (childDeviceModel.IsMainRepeater)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private bool CheckCanDeleteArea()
        {
            // An area without a main repeater can always be deleted; the remaining checks apply
            // only when a main repeater would be removed with it.
            if (!HasMainRepeater())
                return true;

            // With a main repeater present, deletion is refused while the domain's first processor
            // system has fewer than two processors. With exactly one processor, the result is
            // false without any further checks.
            if (DomainModelView.AllProcessorSystemModelViewCollection[0].ProcessorModelViewCollection.Count < 2)
                return false;

            // Otherwise deletion is allowed only when AssociatedAreasHaveDevices reports false.
            return !AssociatedAreasHaveDevices();
        }
        #endregion Deletion

        #region UI Support
        #region ConnectionsUI Support
        private bool CheckHasProgrammableDevices()
        {
            // Returns true as soon as any device group reports programmable devices; an empty
            // collection gives false.
            foreach (DeviceGroupModelViewBase dgModelView in DeviceGroupModelViewCollection)
            {
                if (dgModelView.HasProgrammableDevices)
                    return true;
            }
            return false;
        }

        private bool CheckHasUserAssignableObjects()
        {
            // Stops at the first user-assignable zone; an area with no zones gives false.
            foreach (ZoneModelView zoneModelView in ZoneModelViewCollection)
            {
                if (zoneModelView.IsUserAssignable())
                    return true;
            }
            return false;
        }

        private bool CheckShades()
        {
            foreach (ZoneModelView zoneModelView in ZoneModelViewCollection)
            {
                // Only the shade and tilt control types, in contact-closure or LED form, count;
                // any other type moves on to the next zone.
                switch (zoneModelView.ControlType)
                {
                    case ControlType.ShadeContactClosure:
                    case ControlType.ShadeLED:
                    case ControlType.TiltContactClosure:
                    case ControlType.TiltLED:
                        {
                            return true;
                        }

                    default:
                        continue;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks whether the area contains shade devices, optionally only tiltable ones.
        /// </summary>
        public bool CheckShadeDevices(bool tiltable)
        {
            // Inspects devices rather than zones, so a shade device with no zone still counts.
            foreach (DeviceModelViewBase device in DeviceModelViewCollection)
            {
                if (device.DeviceFamilyType == DeviceFamily.Shade)
                {
                    // With tiltable false, any shade-family device qualifies. With tiltable true,
                    // the device's ShadeType must also be tiltable; the short-circuit skips that
                    // check when tiltable is false.
                    if (!tiltable || device.ShadeType.IsShadeTiltable())
                        return true;
                }
            }

            return false;
        }

        private bool CheckLights()
        {
            foreach (ZoneModelView zoneModelView in ZoneModelViewCollection)
            {
                switch (zoneModelView.ControlType)
                {
                    // Dimmer contact closure, dimmer LED and spectrum contact closure count as
                    // lights; switched and receptacle zones do not.
                    case ControlType.DimmerContactClosure:
                    case ControlType.DimmerLED:
                    case ControlType.SpectrumContactClosure:
                        {
                            return true;
                        }

                    default:
                        continue;
                }
            }

            return false;
        }

        private bool CheckLightingDevices()
        {
            foreach (DeviceModelViewBase device in DeviceModelViewCollection)
            {
                // Only devices that carry control-station info are considered, and of those only
                // the zone of the first switch-leg controller is inspected; later controllers are
                // ignored.
                if (device.ControlStationDeviceInfo != null)
                {
                    if (device.SwitchLegControllerModelViewCollection.Count > 0)
                    {
                        // A first controller with no associated zone makes the device count as
                        // having no lighting zone.
                        if (device.SwitchLegControllerModelViewCollection[0].AssociatedZone != null)
                        {
                            ControlType controlType = device.SwitchLegControllerModelViewCollection[0].AssociatedZone.ControlType;

                            // Receptacle contact closure counts here, although CheckLights does
                            // not treat it as a light.
                            if (controlType == ControlType.DimmerLED ||
                                controlType == ControlType.DimmerContactClosure ||
                                controlType == ControlType.ReceptacleContactClosure ||
                                controlType == ControlType.SpectrumContactClosure)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        private bool CheckLightingDevicesWithContactClosure()
        {
            foreach (DeviceModelViewBase device in DeviceModelViewCollection)
            {
                if (device.ControlStationDeviceInfo != null)
                {
                    if (device.SwitchLegControllerModelViewCollection.Count > 0)
                    {
                        if (device.SwitchLegControllerModelViewCollection[0].AssociatedZone != null)
                        {
                            ControlType controlType = device.SwitchLegControllerModelViewCollection[0].AssociatedZone.ControlType;

                            // Widens the set used by CheckLightingDevices with switched contact
                            // closure, switched LED and receptacle LED; the same first-controller
                            // rule applies.
                            if (controlType == ControlType.DimmerLED ||
                                controlType == ControlType.DimmerContactClosure ||
                                controlType == ControlType.ReceptacleContactClosure ||
                                controlType == ControlType.SwitchedContactClosure ||
                                controlType == ControlType.SwitchedLED ||
                                controlType == ControlType.SpectrumContactClosure ||
                                controlType == ControlType.ReceptacleLED)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        private bool CheckHasDevicesWithUserAssignableObjects()
        {
            foreach (DeviceModelViewBase deviceModelView in DeviceModelViewCollection)
            {
                // Returns true at the first device that is itself a user-assignable object.
                if (deviceModelView.IsUserAssignableObject)
                    return true;
            }
            return false;
        }

        private bool CheckHasAddressableDevices()
        {
            foreach (DeviceGroupModelViewBase dgModelView in DeviceGroupModelViewCollection)
            {
                // Returns true as soon as any device group reports addressable devices.
                if (dgModelView.HasAddressableDevices)
                    return true;
            }

            return false;
        }

        private CompositeCollection LoadAreaWithShadeGroupCompositeCollection()
        {
            // Child areas go in the first container and shade groups in the second, so a bound
            // tree lists areas before groups.
            CompositeCollection areacollection = new CompositeCollection();
            CollectionContainer myContainerAreas = new CollectionContainer();
            myContainerAreas.Collection = AreaModelViewCollection;
            areacollection.Add(myContainerAreas);

            CollectionContainer myContainerDevices = new CollectionContainer();
            // Where yields a lazy query over DeviceGroupModelViewCollection, so it keeps only
            // groups whose IsShadeGroup is true at the moment the container enumerates it.
            myContainerDevices.Collection = DeviceGroupModelViewCollection.Where(deviceGroup => deviceGroup.IsShadeGroup());
            areacollection.Add(myContainerDevices);

            return areacollection;
        }

        private CompositeCollection LoadAreaWithZoneCompositeCollection()
        {
            CompositeCollection areacollection = new CompositeCollection();
            CollectionContainer areaContainer = new CollectionContainer();
            // The area collection is read once into a local and assigned as the first container's
            // source.
            AreaModelViewCollection areaModelViewCollection = AreaModelViewCollection;
            areaContainer.Collection = areaModelViewCollection;
            areacollection.Add(areaContainer);

            CollectionContainer zoneContainer = new CollectionContainer();
            // Zones take the place of device groups in the second container, so the tree shows
            // child areas followed by this area's zones.
            zoneContainer.Collection = ZoneModelViewCollection;
            areacollection.Add(zoneContainer);

            return areacollection;
        }

        /// <summary>
        /// Loads the composite collection of child areas and device groups.
        /// </summary>
        private CompositeCollection LoadCompositeCollection()
        {
            CompositeCollection areacollection = new CompositeCollection();
            CollectionContainer myContainerAreas = new CollectionContainer();
            myContainerAreas.Collection = AreaModelViewCollection;
            areacollection.Add(myContainerAreas);

            CollectionContainer myContainerDevices = new CollectionContainer();
            // Unlike the shade-group builder, every device group is included without filtering.
            myContainerDevices.Collection = DeviceGroupModelViewCollection;
            areacollection.Add(myContainerDevices);

            return areacollection;
        }
        #endregion ConnectionsUI Support

        #region AreaTreeView Support
        protected virtual bool ContainsDevicesForWhichIntegrationCannotRemove()
        {
            // The base answer is true, so an area that does not override this is treated as
            // containing such devices.
            return true;
        }
        #endregion

        private bool ContainsActualEnclosures()
        {
            // The flag starts false and is set by the switch below for each enclosure that counts.
            bool containsActualEnclosures = false;

            foreach(EnclosureModelView enclosureModelView in EnclosureModelViewCollection)
            {
                switch (enclosureModelView.EnclosureType)
                {
                    case EnclosureType.None:
                        // An enclosure with no type counts only if it was not auto-added.
                        if (enclosureModelView.IsAutoAdded)
                            break;
                            
                        containsActualEnclosures = true;
                        break;

                    case EnclosureType.Station:
                        // A station enclosure counts unless its device class is
                        // UnknownDummySensor.
                        if (enclosureModelView.Enclosure.ModelInfo.EnclosureDeviceInfo.DeviceClassType == DeviceClass.UnknownDummySensor)
                            break;
                            
                        containsActualEnclosures = true;
                        break;

                    // Preset and template enclosures never count.
                    case EnclosureType.Preset:
                    case EnclosureType.Template:
                        break;

                    default:
                        // Any other enclosure type counts.
                        containsActualEnclosures = true;
                        break;
                }

                // Returns at the first enclosure that counts, so the flag is never reset. Example:
                // for [Preset, auto-added None, Station with a real device], the result is true at
                // the third.
                if (containsActualEnclosures)
                    return containsActualEnclosures;
            }

            // Reached when the collection is empty or no enclosure counts.
            return false;
        }
        #endregion UI Support
    }
}
