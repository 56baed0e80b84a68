/*
 * Shows one area of the project tree to the UI through an inner area model view. The inner view is
 * a leaf implementation or a non-leaf implementation, chosen from the area's leaf status and
 * rebuilt each time the inner view reports an IsLeaf change. Almost every property, count and
 * command passes straight to whichever inner view is current, so the proxy stays bound in the UI
 * while the object behind it is replaced. Both implementations are built on one shared
 * AreaEssentialState that outlives every swap, and the proxy re-raises each inner-view change
 * under its own name. Selecting an area also loads name suggestions from a floor plan PDF.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CanvasAssistant;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;
using DragDropFramework = Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// The proxy is what the tree and every binding hold. Its own state is only the current inner view,
/// the shared essential state and the choice between the two implementations. Everything else is
/// read from and written to the inner view at the moment of the call.
/// </summary>
[BelridorLogging]
public class AreaProxy : AreaModelView, IFirmwareUpgradeSupport
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }

    /// <summary>
    /// Selects the inner implementation. SetMemoryState builds a view only for Leaf and NonLeaf,
    /// which are the only values this class passes to it.
    /// </summary>
    enum MemoryState
    {
        Lite, Leaf, NonLeaf
    }

    /// <summary>
    /// Null until InitializeMyself makes the first SetMemoryState call. SetMemoryState uses
    /// HasValue to tell that first build apart from a later swap, and skips the refresh steps that
    /// only make sense after a swap.
    /// </summary>
    AreaProxy.MemoryState? memoryState;

    /// <summary>
    /// The current inner view that nearly every member forwards to. SetMemoryState replaces it
    /// outright rather than changing it in place, so a caller that kept a reference to it or to one
    /// of its collections still holds the old object after a swap.
    /// </summary>
    AreaModelView modelView;
    /// <summary>
    /// Handed to the constructor of each inner view, so successive leaf and non-leaf views all
    /// share this one instance. It is told of each swap through UpdateForAreaStateChange and is
    /// disposed only in OnDispose.
    /// </summary>
    AreaEssentialState essentialState;

    /// <summary>
    /// Static, so every proxy in the process shares one value. It holds the leaf-area count last
    /// stored by a root area whose parent is a processor system, and it is the divisor for each
    /// leaf area's share of load progress.
    /// </summary>
    static long totalAreas;

    /// <summary>
    /// Example: with 3 leaf areas, 100f / 3 gives 33.333332f, which widens to about 33.33333206
    /// when returned as a double, while integer operands would give 33.
    /// </summary>
    const float HUNDRED_PERCENT = 100; // To avoid compiler assuming 100 to be integer

    #region Initialize

    /// <summary>
    /// Base initialization runs first so that DomainObject and the IsRoot, IsRegion and IsLeaf
    /// flags are ready. The shared state is then created, because both inner implementations take
    /// it in their constructors. Only after that is the first inner view built.
    /// </summary>
    protected override void InitializeMyself(DomainObjectBase domainObject)
    {
        base.InitializeMyself(domainObject);

        essentialState = new AreaEssentialState(this);
            // First build. A leaf view is chosen only for a leaf area that is neither the root nor
            // a region, so root and region areas start with the non-leaf view even when IsLeaf is
            // true. memoryState is still null here, so SetMemoryState skips its swap-only steps.
            SetMemoryState(!IsRoot && !IsRegion && IsLeaf ? MemoryState.Leaf : MemoryState.NonLeaf);
    }

    /// <summary>
    /// Splits 100 percent of load progress across the leaf areas of a processor system. Non-leaf
    /// areas return the base increment unchanged, and each leaf area returns 100 divided by the
    /// shared leaf count.
    /// </summary>
    protected override double LoadProgressIncrement
    {
        get
        {
            double value = base.LoadProgressIncrement;

            Area area = (Area) DomainObject;

            // Only a root area whose parent is a ProcessorSystem refreshes the shared count, using
            // GetAllLeafAreas(false). Leaf areas read whatever count was stored last, so the
            // root's getter must run before its leaves' getters for their shares to match this
            // system.
            if (area.IsRoot && area.BelridorParent is ProcessorSystem)
            {
                totalAreas = area.GetAllLeafAreas(false).Count;
            }

            // Example: with 8 leaf areas each leaf returns 100 / 8 = 12.5, and the eight leaves
            // together add up to 100. Non-leaf areas keep the base value taken above.
            if (area.IsLeaf)
            {
                value = (HUNDRED_PERCENT / totalAreas);
            }

            return value;
        }
    }

    #endregion

    #region Lite
    /// <summary>
    /// The current implementation prepares the area for link assignment of the given device group.
    /// Whether the leaf or the non-leaf logic runs depends on the area's state at the time of the
    /// call.
    /// </summary>
    public override void SetupAreaForLinkAssignment(DeviceGroupModelViewBase deviceGroup)
    {
        modelView.SetupAreaForLinkAssignment(deviceGroup);
    }

    /// <summary>
    /// Delay values for every area are refreshed by the inner view for the given assignment object
    /// type. The proxy adds no step of its own.
    /// </summary>
    public override void UpdateDelayValueForAllAreas(AssignObjectType assignObjectType)
    {
        modelView.UpdateDelayValueForAllAreas(assignObjectType);
    }

    /// <summary>
    /// Locked-level values are refreshed the same way as delay values above: the inner view does
    /// the work for the given object type.
    /// </summary>
    public override void UpdateLockedLevelValueForAllAreas(AssignObjectType assignObjectType)
    {
        modelView.UpdateLockedLevelValueForAllAreas(assignObjectType);
    }

    /// <summary>
    /// Real-time level updates for a preset assignment run in the current inner view, so a command
    /// issued right after a swap reaches the newly built implementation.
    /// </summary>
    public override void UpdateLevelInRealTime(AssignmentCommandType assignmentCommandType, PresetAssignmentModelView presetAssignmentModelView)
    {
        modelView.UpdateLevelInRealTime(assignmentCommandType, presetAssignmentModelView);
    }

    #endregion

    #region Area is leaf or non-leaf

    /// <summary>
    /// Replaces the inner view when the requested state differs from the current one. The order is
    /// fixed: the old view is unloaded, then the new view is subscribed and initialized against the
    /// same DomainObject. Next the new view copies internal state from the old one, and then the
    /// old view is unhooked and disposed. The swap-only refreshes come last: descendant properties
    /// when moving to NonLeaf, then the shared state's update.
    /// </summary>
    private void SetMemoryState(MemoryState newMemoryState)
    {
        // This is a nullable comparison. On the first call memoryState is null, so the test is
        // false for any state and a view is built. Later, an IsLeaf notice that does not change
        // the state returns here without rebuilding anything.
        if (newMemoryState == memoryState) return;

        // False only on the first build, when there is no earlier view whose loss the shared state
        // needs to hear about.
        bool shouldUpdateProperties = memoryState.HasValue;
        // True only when an earlier state exists and the new state is NonLeaf. For example, a move
        // from Leaf to NonLeaf sets it, while a move from NonLeaf to Leaf and the first build do
        // not.
        bool didChangeFromNonLeafToLeaf = memoryState.HasValue && newMemoryState == MemoryState.NonLeaf;

        // The field is written before the new view is built, so any nested SetMemoryState call for
        // the same state during the build returns at the equality check.
        memoryState = newMemoryState;
        // Kept so the old view can still be unloaded, copied from and disposed after the field
        // points at the new one.
        AreaModelView oldModelView = this.modelView;

        // Each branch constructs a fresh view over the same shared essential state, which is how
        // data held there carries across the swap without copying.
        switch (newMemoryState)
        {
            case MemoryState.Leaf:
                modelView = new LeafAreaModelView(this.essentialState);
                break;
            case MemoryState.NonLeaf:
                modelView = new NonLeafAreaModelView(this.essentialState);
                break;
        }

        // There is no old view on the first build. From the second build on, the old view is
        // unloaded before the new one initializes.
        if (oldModelView != null)
        {
            oldModelView.Unload();
        }

        // The handler is attached before Initialize, so PropertyChanged events raised while the
        // new view initializes already reach this proxy.
        LoadAreaModelView(this.modelView);

        if (oldModelView != null)
        {
            // The copy runs after Initialize, so the copied values are applied on top of the new
            // view's initial state. Disposal follows through DisposeAreaModelView, which also
            // detaches the old view's events from the proxy.
            this.modelView.CopyInternalState(oldModelView);
            DisposeAreaModelView(oldModelView);
        }

        if (didChangeFromNonLeafToLeaf)
        {
            // Calls through the proxy's own forwarder, which already points at the new non-leaf
            // view.
            UpdateDescendantsPropertiesForAreas();
        }

        if (shouldUpdateProperties)
        {
            // Runs only after the new view is initialized and filled, so the shared state sees the
            // finished swap.
            essentialState.UpdateForAreaStateChange();
        }
    }

    /// <summary>
    /// Attaches the handler before initializing. It is paired with DisposeAreaModelView, which
    /// removes the same handler, so each loaded view must leave through that method for its events
    /// to stop reaching the proxy.
    /// </summary>
    private void LoadAreaModelView(AreaModelView modelView)
    {
        modelView.PropertyChanged += ModelView_PropertyChanged;
        modelView.Initialize(DomainObject);
    }

    /// <summary>
    /// The handler is removed before Dispose, so events raised while the view disposes no longer
    /// reach the proxy.
    /// </summary>
    private void DisposeAreaModelView(AreaModelView modelView)
    {
        modelView.PropertyChanged -= ModelView_PropertyChanged;
        modelView.Dispose();
    }

    /// <summary>
    /// Every inner-view property change arrives here. An IsLeaf change first swaps the inner view
    /// and adjusts tree state. In every case the property name is then re-raised on the proxy, so
    /// bindings to the proxy refresh.
    /// </summary>
    void ModelView_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(IsLeaf))
        {
            // This path chooses the view from IsLeaf alone, without the root and region exclusion
            // used at initialization. IsLeaf is read on the proxy, not from the event sender.
            SetMemoryState(IsLeaf ? MemoryState.Leaf : MemoryState.NonLeaf);

            if (!IsLeaf)
            {
                // An area that gained child areas is expanded in the Programming context. The
                // indexer writes into the ContextualValue returned by the getter, which now
                // belongs to the new inner view; the IsExpanded setter is not called.
                IsExpanded[UIContext.Programming] = true;
            }
            else
            {
                // An area that became a leaf is selected in the Design context. This goes through
                // the IsSelected getter and the indexer rather than the setter, so the
                // name-suggestion loading in the setter does not run here.
                IsSelected[UIContext.Design] = true;
            }

            // After the swap these two collection properties forward to another view's
            // collections, so bindings are told to read them again.
            RaisePropertyChangedEvent(nameof(AreaModelViewCollection));
            RaisePropertyChangedEvent(nameof(TemplatedAndNonTemplatedAreaCollection));
        }

        // Runs for every change, IsLeaf included, so the proxy's listeners receive each inner-view
        // notice under the same property name.
        OnPropertyChanged(e.PropertyName);
    }

    #endregion

    #region Leaf Area Properties

    /// <summary>
    /// Refreshes AreaModelView class properties to all areas. This method is used to refresh a property to all areas after multiselect manage 
    /// devices operation or LEAP.
    /// </summary>
    /// <param name="propertyName">property name that is need to update from infra to MV</param>
    public override void RefreshModelViewData(string propertyName)
    {
        // The change is raised on the inner view. If that view raises PropertyChanged,
        // ModelView_PropertyChanged raises it again on the proxy, so one call refreshes bindings
        // on both objects.
        modelView.OnPropertyChanged(propertyName);
    }

    #endregion

    /// <summary>
    /// The descendant collections from here on are the current inner view's own instances. After a
    /// swap the getters return the new view's instances. Apart from the two collections announced
    /// in ModelView_PropertyChanged, a binding refreshes only if the new view raises that
    /// property's name.
    /// </summary>
    public override ObservableCollection<SensorBaseModelView> DescendantDaylightingSensors
    {
        get { return modelView.DescendantDaylightingSensors; }
    }

    /// <summary>
    /// ICountable results come straight from the inner view with no caching in the proxy, so each
    /// read reflects the implementation that is current at that moment.
    /// </summary>
    public override ICountable DescendantDevices
    {
        get { return modelView.DescendantDevices; }
    }

    public override ICountable DescendantControlStations
    {
        get { return modelView.DescendantControlStations; }
    }

    public override ICountable DescendantProgrammableDevices
    {
        get { return modelView.DescendantProgrammableDevices; }
    }

    public override ICountable DescendantWiredDimmers
    {
        get { return modelView.DescendantWiredDimmers; }
    }

    public override ICountable DescendantSeeTempKeypads
    {
        get { return modelView.DescendantSeeTempKeypads; }
    }

    public override ICountable DescendantCeilingDevices
    {
        get { return modelView.DescendantCeilingDevices; }
    }

    /// <summary>
    /// The shade-group counts below each read their inner-view counterpart, so leaf and non-leaf
    /// areas may compute them differently while callers see one property.
    /// </summary>
    public override ICountable DescendantShadeGroups
    {
        get { return modelView.DescendantShadeGroups; }
    }

    public override ICountable DescendantShadeGroupsVenetianandSawDust
    {
        get { return modelView.DescendantShadeGroupsVenetianandSawDust; }
    }

    /// <summary>
    /// Returns the inner view's array of shade-group collections. Entries belong to the view that
    /// was current when the array was read.
    /// </summary>
    public override ObservableCollection<ShadeGroupModelView>[] DescendentShadeGroupCollections
    {
        get { return modelView.DescendentShadeGroupCollections; }
    }

    public override ICountable DescendantInstanceAndNormalAreasShadeGroups
    {
        get { return modelView.DescendantInstanceAndNormalAreasShadeGroups; }
    }

    /// <summary>
    /// Zone-type counts follow the same rule as the counts above: the inner view decides how each
    /// is gathered, and the proxy only relays the result.
    /// </summary>
    public override ICountable DescendantAllDMXIntegrationZones
    {
        get { return modelView.DescendantAllDMXIntegrationZones; }
    }

    public override ICountable DescendantContactClosuresZones
    {
        get { return modelView.DescendantContactClosuresZones; }
    }

    public override ICountable DescendantOnlyZones
    {
        get { return modelView.DescendantOnlyZones; }
    }

    public override ICountable DescendantAreaScenes
    {
        get { return modelView.DescendantAreaScenes; }
    }

    public override ICountable DescendantMotorLoadZones
    {
        get { return modelView.DescendantMotorLoadZones; }
    }

    /// <summary>
    /// Engravable devices are counted by the inner view like the descendant counts, even though the
    /// name does not follow the Descendant pattern.
    /// </summary>
    public override ICountable EngravableDeviceModelViewCollection
    {
        get { return modelView.EngravableDeviceModelViewCollection; }
    }

    public override ICountable DescendantDimmedZones
    {
        get { return modelView.DescendantDimmedZones; }
    }

    public override ICountable DescendantSensorsForSensorReport
    {
        get { return modelView.DescendantSensorsForSensorReport; }
    }

    public override ICountable DescendantAllReceptacleZones
    {
        get { return modelView.DescendantAllReceptacleZones; }
    }

    /// <summary>
    /// Filtered collections are inner-view instances as well. DisposeFilteredCollections further
    /// down forwards disposal to the current view, so a caller holding one across a swap holds a
    /// collection of the old view, which SetMemoryState disposes.
    /// </summary>
    public override FilteredCollection<ShadeGroupModelView> DescendantShadeGroupsCollection
    {
        get { return modelView.DescendantShadeGroupsCollection; }
    }

    public override FilteredCollection<ShadeGroupModelView> DescendantShadeGroupsCollectionForVenetianandSawDust
    {
        get { return modelView.DescendantShadeGroupsCollectionForVenetianandSawDust; }
    }

    /// <summary>
    /// The zone filters below differ only in which inner-view collection they return. Each one is
    /// read from the current view at the moment of access.
    /// </summary>
    public override FilteredCollection<ZoneModelView> DescendantZones
    {
        get { return modelView.DescendantZones; }
    }

    public override FilteredCollection<ZoneModelView> DescendantSecurityModeProgrammableZones
    {
        get { return modelView.DescendantSecurityModeProgrammableZones; }
    }

    public override FilteredCollection<ZoneModelView> DescendantDimmedAndSwitchedZones
    {
        get { return modelView.DescendantDimmedAndSwitchedZones; }
    }

    public override FilteredCollection<ZoneModelView> DescendantAllZones
    {
        get { return modelView.DescendantAllZones; }
    }

    public override FilteredCollection<ZoneModelView> DescendantAllHvacZones
    {
        get { return modelView.DescendantAllHvacZones; }
    }

    /// <summary>
    /// Read-only result computed by the inner view. The proxy offers no setter, so callers cannot
    /// override it here.
    /// </summary>
    public override bool DoesAreaContainsDevicesForWhichIntegrationCannotRemove
    {
        get { return modelView.DoesAreaContainsDevicesForWhichIntegrationCannotRemove; }
    }

    public override FilteredCollection<ZoneModelView> DescendantAllSingleSetPointHvacZones
    {
        get { return modelView.DescendantAllSingleSetPointHvacZones; }
    }

    public override FilteredCollection<ZoneModelView> DescendantFanLoadZones
    {
        get { return modelView.DescendantFanLoadZones; }
    }

    public override FilteredCollection<ZoneModelView> DescendantReceptacleZones
    {
        get { return modelView.DescendantReceptacleZones; }
    }

    /// <summary>
    /// Daylightable and zonable interface collections are relayed unchanged, so consumers work with
    /// whatever element types the inner view placed in them.
    /// </summary>
    public override FilteredCollection<IDaylightableModelView> DescendantLightingDaylightables
    {
        get { return modelView.DescendantLightingDaylightables; }
    }

    public override FilteredCollection<IZonableModelView> DescendantEmergencyZonables
    {
        get { return modelView.DescendantEmergencyZonables; }
    }
    
    /// <summary>
    /// SetMemoryState also calls this right after a swap to NonLeaf, and at that point it reaches
    /// the freshly initialized view.
    /// </summary>
    public override void UpdateDescendantsPropertiesForAreas()
    {
        modelView.UpdateDescendantsPropertiesForAreas();
    }

    /// <summary>
    /// Computed here rather than forwarded. It is true as soon as any non-shade switch leg's
    /// assigned fixture has a load type for which IsLEDOrAutoDetectLoadType returns true, and false
    /// when the collection is empty. It scans through the proxy's NonShadeZoneSwitchLegModelViews,
    /// which itself reads the inner view.
    /// </summary>
    public override bool DoesAutoDetectOrLEDLoadTypeExist
    {
        get
        {
            return this.NonShadeZoneSwitchLegModelViews.Any(switchLegModelView => { return switchLegModelView.FixtureAssignmentModelView.AssignedFixtureModelView.LoadType.IsLEDOrAutoDetectLoadType(); });
        }
    }

    #region BindableBase

    /// <summary>
    /// Selection is held in the inner view's ContextualValue. Assigning a whole value replaces it
    /// there, while setting one context through the indexer changes the existing object and
    /// bypasses this setter.
    /// </summary>
    public override ContextualValue<bool> IsSelected
    {
        get
        {
            return modelView.IsSelected;
        }
        set
        {
            modelView.IsSelected = value;

            // Suggestions load only when the assigned value holds true for some context. A value
            // with no true entry loads nothing and leaves the name-suggestion provider as it is.
            if (value.ContainsValue(true))
            {
                LoadPdfNameSuggestions();
            }
        }
    }

    /// <summary>
    /// Expansion state lives on the inner view. ModelView_PropertyChanged sets the Programming
    /// entry after a swap to a non-leaf view.
    /// </summary>
    public override ContextualValue<bool> IsExpanded
    {
        get
        {
            return modelView.IsExpanded;
        }
        set
        {
            modelView.IsExpanded = value;
        }
    }

    /// <summary>
    /// Cut state follows the same forwarding as selection and expansion, with no side effects in
    /// the proxy.
    /// </summary>
    public override ContextualValue<bool> IsCut
    {
        get
        {
            return modelView.IsCut;
        }
        set
        {
            modelView.IsCut = value;
        }
    }

    #endregion

    #region AreaModelView

    /// <summary>
    /// The mode is stored on the inner view. Setting it before a swap affects the new view only if
    /// CopyInternalState carries it over.
    /// </summary>
    public override ModelViewModes Mode
    {
        get
        {
            return modelView.Mode;
        }

        set
        {
            modelView.Mode = value;
        }
    }

    /// <summary>
    /// Relayed both ways, so enabling or disabling the proxy enables or disables the view currently
    /// behind it.
    /// </summary>
    public override bool IsEnabled
    {
        get
        {
            return modelView.IsEnabled;
        }
        set
        {
            modelView.IsEnabled = value;
        }
    }

    /// <summary>
    /// The drag, drop and hover delegates are stored on the inner view. A swap builds a new view,
    /// so a delegate set earlier is present afterwards only if CopyInternalState copies it.
    /// </summary>
    public override DragDropFramework.CanDragDelegate CanDragObject
    {
        get
        {
            return modelView.CanDragObject;
        }
        set
        {
            modelView.CanDragObject = value;
        }
    }


    public override DragDropFramework.CanDropDelegate CanDropObject
    {
        get
        {
            return modelView.CanDropObject;
        }
        set
        {
            modelView.CanDropObject = value;
        }
    }

    public override DragDropFramework.CanHoverDelegate CanHoverObject
    {
        get
        {
            return modelView.CanHoverObject;
        }
        set
        {
            modelView.CanHoverObject = value;
        }
    }

    /// <summary>
    /// Fills the shared NameSuggestionProvider with names read from a floor plan PDF that belongs
    /// to this area's top-level area, the ancestor directly under the root. It skips the work when
    /// the provider was last filled for an area whose name appears on this area's path.
    /// </summary>
    private void LoadPdfNameSuggestions()
    {
        // The root area has no ancestor below the root to take a PDF from, so it never loads
        // suggestions.
        if (!modelView.Area.IsRoot)
        {
            // Reloads unless PdfSource is set and appears in this area's FullPath. The test is a
            // substring match: with PdfSource set to Tower, every area whose FullPath contains
            // Tower skips the reload.
            if (NameSuggestionProvider.Instance.PdfSource == null || !this.modelView.Area.FullPath.Contains(NameSuggestionProvider.Instance.PdfSource))
            {
                // Climbs while the parent is a non-root Area. Example: for Root > Building > Floor
                // > Room starting at Room, the loop moves to Floor, then to Building, and stops
                // because Building's parent is the root. A parent that is not an Area also stops
                // the climb.
                Area parentArea = this.modelView.Area;
                while (parentArea.BelridorParent is Area parent && !parent.IsRoot)
                {
                    parentArea = parent;
                }

                // Any exception from the sheet lookup, PDF loading or suggestion building is
                // logged and not rethrown, so the selection that triggered it still completes.
                try
                {
                    var graphicalSheetList = parentArea.GetGraphicalSheets();
                    if (graphicalSheetList != null && graphicalSheetList.Any())
                    {
                        // Only the first graphical sheet and the first floor plan image on it are
                        // used, whatever else the area holds.
                        var floorplanImageList = graphicalSheetList[0].GetFloorPlanImages().ToList();
                        if (floorplanImageList.Any())
                        {
                            var abcPdfDoc = PDFProvider.GetPDFDocument(floorplanImageList[0].AbsoluteImagePath) as Infrastructure.ABCPDFDocument;

                            // Reset comes before adding, so suggestions from another top-level
                            // area are dropped. PdfSource is written only after the suggestions
                            // were added, so a failure partway leaves it at its previous value.
                            NameSuggestionProvider.Instance.Reset();
                            NameSuggestionProvider.Instance.AddNameSuggestions(new PDFNameDataProvider(), abcPdfDoc.NativeDoc);
                            NameSuggestionProvider.Instance.PdfSource = parentArea.Name;
                        }
                        else
                        {
                            // With a sheet but no floor plan image, only this information entry is
                            // written and PdfSource stays unchanged.
                            Log.LogInformation("No floorplan images associated with graphical sheet: {GraphicalSheetName}", graphicalSheetList[0].Name);
                        }
                    }
                    else
                    {
                        // Without any graphical sheet the provider and PdfSource are left
                        // untouched, so a later selection repeats the lookup.
                        Log.LogInformation("No graphical sheets associated with area: {AreaName}", parentArea.Name);
                    }
                }
                catch (Exception e)
                {
                    // Logged as an error and swallowed. The provider may already have been reset
                    // at this point if the failure came after Reset.
                    Log.LogError(e);
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// The parent model view is reported by the inner view, so the proxy never stores its own
    /// parent link.
    /// </summary>
    public override DomainObjectModelViewBase ParentModelView
    {
        get
        {
            return modelView.ParentModelView;
        }
    }

    /// <summary>
    /// Read-only access to the domain model view through the current implementation.
    /// </summary>
    public override DomainModelView DomainModelView
    {
        get
        {
            return modelView.DomainModelView;
        }
    }

    /// <summary>
    /// The associated preset assignment is stored on the inner view, so after a swap it is present
    /// only if it was carried over.
    /// </summary>
    public override PresetAssignmentModelView AssociatedPresetAssignmentModelView
    {
        get
        {
            return modelView.AssociatedPresetAssignmentModelView;
        }
        set
        {
            modelView.AssociatedPresetAssignmentModelView = value;
        }
    }

    /// <summary>
    /// Not an override. It reads OccupyWithEvaluate from the inner view's AreaOccupancySettings and
    /// writes through SetOccupyWithEvaluate. The setter needs a non-null value, because value.Value
    /// on a null bool? throws InvalidOperationException.
    /// </summary>
    public bool? IsOccupyWithEvaluate
    {
        get
        {
            return modelView.AreaOccupancySettings.OccupyWithEvaluate;
        }

        set
        {
            modelView.AreaOccupancySettings.SetOccupyWithEvaluate(value.Value);
        }
    }
    
    /// <summary>
    /// Works like IsOccupyWithEvaluate, for the unoccupy setting. A null assignment throws for the
    /// same reason.
    /// </summary>
    public bool? IsUnoccupyWithEvaluate
    {
        get
        {
            return modelView.AreaOccupancySettings.UnoccupyWithEvaluate;
        }

        set
        {
            modelView.AreaOccupancySettings.SetUnoccupyWithEvaluate(value.Value);
        }
    }

    /// <summary>
    /// Real-time status is kept on the inner view, so status updates triggered by
    /// DomainObject_PropertyChanged and reads through the proxy see the same value.
    /// </summary>
    public override RealTimeStatus CurrentRealTimeStatus
    {
        get { return modelView.CurrentRealTimeStatus; }
        set { modelView.CurrentRealTimeStatus = value; }
    }

    /// <summary>
    /// Both this setter and SetAssignedLoadType below write to the inner view. Which one a caller
    /// uses decides which inner-view logic runs.
    /// </summary>
    public override AssignLoadType AssignedLoadType
    {
        get { return modelView.AssignedLoadType; }
        set { modelView.AssignedLoadType = value; }
    }

    public override void SetAssignedLoadType(AssignLoadType assignedLoadType)
    {
        modelView.SetAssignedLoadType(assignedLoadType);
    }

    /// <summary>
    /// Contact-closure and fan load types are stored the same way as the assigned load type, each
    /// on the current inner view.
    /// </summary>
    public override AssignLoadType AssignedContactClosureType
    {
        get { return modelView.AssignedContactClosureType; }
        set { modelView.AssignedContactClosureType = value; }
    }

    public override AssignLoadType AssignedFanLoadType
    {
        get { return modelView.AssignedFanLoadType; }
        set { modelView.AssignedFanLoadType = value; }
    }

    /// <summary>
    /// Internal access to the control type last used. It lives on the inner view like the other
    /// assignment settings.
    /// </summary>
    internal override ControlType PreviousControlType
    {
        get
        {
            return modelView.PreviousControlType;
        }
        set
        {
            modelView.PreviousControlType = value;
        }
    }

    /// <summary>
    /// Writable flag held by the inner view. Assigning it does not raise anything from the proxy
    /// itself.
    /// </summary>
    public override bool IsAnyESNDALIAssignedOnLink
    {
        get
        {
            return modelView.IsAnyESNDALIAssignedOnLink;
        }
        set
        {
            modelView.IsAnyESNDALIAssignedOnLink = value;
        }
    }

    /// <summary>
    /// The row-index pair below is also refreshed in bulk through UpdateSelectedRowIndexForAllAreas
    /// and UpdateSelectedRowIndexForArea near the end of the class.
    /// </summary>
    public override bool IsVaryingRowIndex
    {
        get
        {
            return modelView.IsVaryingRowIndex;
        }
        set
        {
            modelView.IsVaryingRowIndex = value;
        }
    }

    public override int SelectedRowIndex
    {
        get
        {
            return modelView.SelectedRowIndex;
        }
        set
        {
            modelView.SelectedRowIndex = value;
        }
    }

    /// <summary>
    /// Writable descendant counts are stored on the inner view. The proxy raises no change notice
    /// on a set; its listeners learn of a change only if the inner view raises PropertyChanged,
    /// which ModelView_PropertyChanged passes on.
    /// </summary>
    public override int DescendantSensorAssignedSwitchLegCount
    {
        get
        {
            return modelView.DescendantSensorAssignedSwitchLegCount;
        }
        set
        {
            modelView.DescendantSensorAssignedSwitchLegCount = value;
        }
    }
    public override int DescendantInFixtureDaylightingZonableCount
    {
        get
        {
            return modelView.DescendantInFixtureDaylightingZonableCount;
        }
        set
        {
            modelView.DescendantInFixtureDaylightingZonableCount = value;
        }
    }

    public override int DescendantInFixtureDaylightingProgrammedZonableCount
    {
        get
        {
            return modelView.DescendantInFixtureDaylightingProgrammedZonableCount;
        }
        set
        {
            modelView.DescendantInFixtureDaylightingProgrammedZonableCount = value;
        }
    }

    public override int DescendantDaliGroupAssignedZonableCount
    {
        get
        {
            return modelView.DescendantDaliGroupAssignedZonableCount;
        }
        set
        {
            modelView.DescendantDaliGroupAssignedZonableCount = value;
        }
    }

    /// <summary>
    /// Read-only dictionary keyed by uint. Reads return the inner view's current instance.
    /// </summary>
    public override Dictionary<uint, bool> DescendantOrderedEngravedDevices
    {
        get
        {
            return modelView.DescendantOrderedEngravedDevices;
        }
    }

    /// <summary>
    /// Shared scene and preset collections come from the current inner view, so after a swap they
    /// point at the new view's collections.
    /// </summary>
    public override ObservableCollection<PresetModelView> TemplateAndNormalSharedSceneCollection
    {
        get { return modelView.TemplateAndNormalSharedSceneCollection; }
    }
    public override ObservableCollection<PresetModelView> SharedPresetModelViewCollection
    {
        get { return modelView.SharedPresetModelViewCollection; }
    }
    /// <summary>
    /// Unlike its engraved counterpart this dictionary can be replaced. The setter swaps the
    /// reference held by the inner view.
    /// </summary>
    public override Dictionary<uint, bool> DescendantOrderedEngravableDevices
    {
        get
        {
            return modelView.DescendantOrderedEngravableDevices;
        }
        set
        {
            modelView.DescendantOrderedEngravableDevices = value;
        }
    }
    public override Dictionary<uint, bool> DescendantEngravedDevices
    {
        get
        {
            return modelView.DescendantEngravedDevices;
        }
    }
   
    /// <summary>
    /// Integration object IDs grouped by integrable object type, as gathered by the inner view.
    /// </summary>
    public override Dictionary<IntegrableObjectType, List<uint>> IntegrableObjectIDs
    {
        get
        {
            return modelView.IntegrableObjectIDs;
        }
    }

    /// <summary>
    /// List of area IDs gathered by the inner view. The proxy does not filter or sort it.
    /// </summary>
    public override List<uint> IdCollectionOfAreasHavingBACnetID
    {
        get
        {
            return modelView.IdCollectionOfAreasHavingBACnetID;
        }
    }

    /// <summary>
    /// Child-area collection of the current inner view. ModelView_PropertyChanged announces this
    /// property name after every IsLeaf change, because the swap gives it a new source.
    /// </summary>
    public override AreaModelViewCollection AreaModelViewCollection
    {
        get { return modelView.AreaModelViewCollection; }
    }

    public override PresetModelViewCollection PresetModelViewCollection
    {
        get { return modelView.PresetModelViewCollection; }
    }

    public override ProcessorSystemModelViewCollection ProcessorSystemModelViewCollection
    {
        get { return modelView.ProcessorSystemModelViewCollection; }
    }

    /// <summary>
    /// The delete mark is stored on the inner view, so it survives a swap only if CopyInternalState
    /// carries it.
    /// </summary>
    public override bool IsMarkedForDeleted
    {
        get { return modelView.IsMarkedForDeleted; }
        set { modelView.IsMarkedForDeleted = value; }
    }

    public override DeviceGroupModelViewCollection DeviceGroupModelViewCollection
    {
        get { return modelView.DeviceGroupModelViewCollection; }
    }

    public override ObservableCollection<DeviceModelViewBase> DeviceModelViewCollection
    {
        get { return modelView.DeviceModelViewCollection; }
    }

    public override ObservableCollection<DeviceModelViewBase> AssignmentOnCommunicationLinkSupportedDevices
    {
        get { return modelView.AssignmentOnCommunicationLinkSupportedDevices; }
    }

    public override ControlStationSensorModelViewCollection ControlStationSensorModelViewCollection
    {
        get { return modelView.ControlStationSensorModelViewCollection; }
    }

    /// <summary>
    /// The assignable-object flag and the filtered list below are writable through the proxy and
    /// stored on the inner view.
    /// </summary>
    public override bool IsDescendantAssignableObjectExist
    {
        get { return modelView.IsDescendantAssignableObjectExist; }
        set { modelView.IsDescendantAssignableObjectExist = value; }
    }

    public override List<DomainObjectModelViewBase> FilteredAssignableObjectCollection
    {
        get { return modelView.FilteredAssignableObjectCollection; }
        set { modelView.FilteredAssignableObjectCollection = value; }
    }

    /// <summary>
    /// The per-kind collections that follow are each returned from the current inner view without
    /// any wrapping.
    /// </summary>
    public override ZoneModelViewCollection ZoneModelViewCollection
    {
        get { return modelView.ZoneModelViewCollection; }
    }

    public override ZoneLayerModelViewCollection ZoneLayerModelViewCollection
    {
        get { return modelView.ZoneLayerModelViewCollection; }
    }

    public override SceneModelViewCollection SceneModelViewCollection
    {
        get { return modelView.SceneModelViewCollection; }
    }

    /// <summary>
    /// Observable filtered collections are relayed as instances, so subscribers to their change
    /// events are attached to the inner view's objects.
    /// </summary>
    public override ObservableFilteredCollection<ZoneModelView> OblaniaZoneModelViewCollection
    {
        get { return modelView.OblaniaZoneModelViewCollection; }
    }

    public override EnclosureModelViewCollection EnclosureModelViewCollection
    {
        get { return modelView.EnclosureModelViewCollection; }
    }

    public override ObservableFilteredCollection<EnclosureModelView> EnclosureMVCollectionFilteredOnLinkType
    {
        get { return modelView.EnclosureMVCollectionFilteredOnLinkType; }
    }

    public override ObservableFilteredCollection<AreaModelView> AreaMVCollectionFilteredOnEnclosures
    {
        get { return modelView.AreaMVCollectionFilteredOnEnclosures; }
    }

    public override ControlStationModelViewCollection ControlStationModelViewCollection
    {
        get { return modelView.ControlStationModelViewCollection; }
    }

    public override SensorBaseModelViewCollection SensorModelViewCollection
    {
        get { return modelView.SensorModelViewCollection; }
    }

    /// <summary>
    /// Switch-leg, smart-lamp and emitter collections are the inner view's own, read at the moment
    /// of access.
    /// </summary>
    public override SwitchLegModelViewCollection SwitchLegModelViewCollection
    {
        get { return modelView.SwitchLegModelViewCollection; }
    }

    public override SmartLampModelViewCollection SmartLampModelViewCollection
    {
        get { return modelView.SmartLampModelViewCollection; }
    }

    public override EmitterModelViewCollection EmitterModelViewCollection
    {
        get { return modelView.EmitterModelViewCollection; }
    }

    public override SwitchLegGroupModelViewCollection SwitchLegGroupModelViewCollection
    {
        get { return modelView.SwitchLegGroupModelViewCollection; }
    }

    public override ObservableCollection<ZoneModelView> ZonesCollection
    {
        get { return modelView.ZonesCollection; }
    }

    public override SequenceModelViewCollection SequenceModelViewCollection
    {
        get { return modelView.SequenceModelViewCollection; }
    }

    public override ObservableCollection<ZoneModelView> ReceptacleZonesCollection
    {
        get { return modelView.ReceptacleZonesCollection; }
    }

    public override LineItemModelViewCollection LineItemModelViewCollection
    {
        get { return modelView.LineItemModelViewCollection; }
    }

    /// <summary>
    /// Active-object counts follow the writable-count rule: a write lands on the inner view and
    /// raises nothing from the proxy directly.
    /// </summary>
    public override int DescendantActiveShadeGroupCount
    {
        get
        {
            return modelView.DescendantActiveShadeGroupCount;
        }
        set
        {
            modelView.DescendantActiveShadeGroupCount = value;
        }
    }

    public override int DescendantActiveNLOProgrammedShadeGroupCount
    {
        get
        {
            return modelView.DescendantActiveNLOProgrammedShadeGroupCount;
        }
        set
        {
            modelView.DescendantActiveNLOProgrammedShadeGroupCount = value;
        }
    }

    public override int DescendantAssignableControlThirdPartyDeviceCount
    {
        get
        {
            return modelView.DescendantAssignableControlThirdPartyDeviceCount;
        }
        set
        {
            modelView.DescendantAssignableControlThirdPartyDeviceCount = value;
        }
    }

    public override int DescendantActiveHvacZoneObjectCount
    {
        get
        {
            return modelView.DescendantActiveHvacZoneObjectCount;
        }
        set
        {
            modelView.DescendantActiveHvacZoneObjectCount = value;
        }
    }

    public override int DescendantActiveDMXIntegrationZoneObjectCount
    {
        get
        {
            return modelView.DescendantActiveDMXIntegrationZoneObjectCount;
        }
        set
        {
            modelView.DescendantActiveDMXIntegrationZoneObjectCount = value;
        }
    }

    public override int DescendantActiveControlThirdPartyDeviceCount
    {
        get
        {
            return modelView.DescendantActiveControlThirdPartyDeviceCount;
        }
        set
        {
            modelView.DescendantActiveControlThirdPartyDeviceCount = value;
        }
    }

    public override int DescendantActiveSensorAssociationCount
    {
        get
        {
            return modelView.DescendantActiveSensorAssociationCount;
        }
        set
        {
            modelView.DescendantActiveSensorAssociationCount = value;
        }
    }

    public override int DescendantActiveControlDeviceCount
    {
        get
        {
            return modelView.DescendantActiveControlDeviceCount;
        }
        set
        {
            modelView.DescendantActiveControlDeviceCount = value;
        }
    }

    public override int DescendantControlDeviceCount
    {
        get
        {
            return modelView.DescendantControlDeviceCount;
        }
        set
        {
            modelView.DescendantControlDeviceCount = value;
        }
    }

    /// <summary>
    /// Read-only here: only the inner view can change this count.
    /// </summary>
    public override int DescendantAssignableSensorAssociationCount
    {
        get
        {
            return modelView.DescendantAssignableSensorAssociationCount;
        }
    }

    public override int DescendantReceptacleZoneCount
    {
        get
        {
            return modelView.DescendantReceptacleZoneCount;
        }
        set
        {
            modelView.DescendantReceptacleZoneCount = value;
        }
    }

    public override int DescendantActiveReceptacleZoneObjectCount
    {
        get
        {
            return modelView.DescendantActiveReceptacleZoneObjectCount;
        }
        set
        {
            modelView.DescendantActiveReceptacleZoneObjectCount = value;
        }
    }

    public override int DescendantActivePartitionWallCount
    {
        get
        {
            return modelView.DescendantActivePartitionWallCount;
        }
        set
        {
            modelView.DescendantActivePartitionWallCount = value;
        }
    }

    public override int DescendantPartitionWallCount
    {
        get
        {
            return modelView.DescendantPartitionWallCount;
        }
        set
        {
            modelView.DescendantPartitionWallCount = value;
        }
    }

    /// <summary>
    /// The link-assignable and link-assigned counts that follow are compact forwarders with the
    /// same write-through behavior as the longer ones.
    /// </summary>
    public override int DescendantLinkAssignableQSObjectCount
    {
        get { return modelView.DescendantLinkAssignableQSObjectCount; }
        set { modelView.DescendantLinkAssignableQSObjectCount = value; }
    }

    public override int DescendantLinkAssignablePowerPanelObjectCount
    {
        get { return modelView.DescendantLinkAssignablePowerPanelObjectCount; }
        set { modelView.DescendantLinkAssignablePowerPanelObjectCount = value; }
    }

    public override int DescendantLinkAssignableStandaloneDeviceCount
    {
        get { return modelView.DescendantLinkAssignableStandaloneDeviceCount; }
        set { modelView.DescendantLinkAssignableStandaloneDeviceCount = value; }
    }

    public override int DescendantLinkAssignedQSObjectCount
    {
        get { return modelView.DescendantLinkAssignedQSObjectCount; }
        set { modelView.DescendantLinkAssignedQSObjectCount = value; }
    }

    public override int DescendantLinkAssignedPowerPanelObjectCount
    {
        get { return modelView.DescendantLinkAssignedPowerPanelObjectCount; }
        set { modelView.DescendantLinkAssignedPowerPanelObjectCount = value; }
    }

    public override int DescendantLinkAssignedStandaloneDeviceCount
    {
        get { return modelView.DescendantLinkAssignedStandaloneDeviceCount; }
        set { modelView.DescendantLinkAssignedStandaloneDeviceCount = value; }
    }

    public override int DescendantUnassignedPluginPowerSupplyCount
    {
        get { return modelView.DescendantUnassignedPluginPowerSupplyCount; }
        set { modelView.DescendantUnassignedPluginPowerSupplyCount = value; }
    }

    public override int DescendantActiveZoneObjectCount
    {
        get
        {
            return modelView.DescendantActiveZoneObjectCount;
        }
        set
        {
            modelView.DescendantActiveZoneObjectCount = value;
        }
    }

    public override int DescendantTouchScreenZoneUICount
    {
        get
        {
            return modelView.DescendantTouchScreenZoneUICount;
        }
        set
        {
            modelView.DescendantTouchScreenZoneUICount = value;
        }
    }

    /// <summary>
    /// Read-only count of active zone objects, computed by the inner view.
    /// </summary>
    public override int DescendantActiveChromaZoneObjectCount
    {
        get
        {
            return modelView.DescendantActiveChromaZoneObjectCount;
        }
    }

    public override int DescendantTouchScreenShadeGroupUICount
    {
        get
        {
            return modelView.DescendantTouchScreenShadeGroupUICount;
        }
        set
        {
            modelView.DescendantTouchScreenShadeGroupUICount = value;
        }
    }

    public override int DescendantActiveContactClosuresZoneObjectCount
    {
        get
        {
            return modelView.DescendantActiveContactClosuresZoneObjectCount;
        }
        set
        {
            modelView.DescendantActiveContactClosuresZoneObjectCount = value;
        }
    }
    public override int DescendantActiveFanLoadZoneObjectCount
    {
        get
        {
            return modelView.DescendantActiveFanLoadZoneObjectCount;
        }
        set
        {
            modelView.DescendantActiveFanLoadZoneObjectCount = value;
        }
    }

    public override int DescendantActiveMotorLoadZoneObjectCount
    {
        get
        {
            return modelView.DescendantActiveMotorLoadZoneObjectCount;
        }
        set
        {
            modelView.DescendantActiveMotorLoadZoneObjectCount = value;
        }
    }

    /// <summary>
    /// The occupancy and daylighting group model views are stored on the inner view, and assigning
    /// either replaces the inner view's reference.
    /// </summary>
    public override OccupancyGroupModelView OccupancyGroupModelView
    {
        get
        {
            return modelView.OccupancyGroupModelView;
        }
        set
        {
            modelView.OccupancyGroupModelView = value;
        }
    }

    public override DaylightingGroupModelView DaylightingGroupModelView
    {
        get
        {
            return modelView.DaylightingGroupModelView;
        }
        set
        {
            modelView.DaylightingGroupModelView = value;
        }
    }

    public override int DescendantSensorObjectCount
    {
        get
        {
            return modelView.DescendantSensorObjectCount;
        }
        set
        {
            modelView.DescendantSensorObjectCount = value;
        }
    }

    /// <summary>
    /// Read-only door object count from the current implementation.
    /// </summary>
    public override int DescendantDoorObjectCount
    {
        get
        {
            return modelView.DescendantDoorObjectCount;
        }
    }

    /// <summary>
    /// This is the same settings object that IsOccupyWithEvaluate and IsUnoccupyWithEvaluate read
    /// and write through.
    /// </summary>
    public override AreaOccupancySettings AreaOccupancySettings
    {
        get { return modelView.AreaOccupancySettings; }
    }

    public override ShadeGroupModelViewCollection ShadeGroupModelViewCollection
    {
        get { return modelView.ShadeGroupModelViewCollection; }
    }

    /// <summary>
    /// The assignable items collection can be replaced as a whole. The setter stores the new
    /// collection on the inner view.
    /// </summary>
    public override ObservableCollection<object> AssignableItemsCollection
    {
        get
        {
            return modelView.AssignableItemsCollection;
        }
        set
        {
            modelView.AssignableItemsCollection = value;
        }
    }

    /// <summary>
    /// Tri-state value held by the inner view. Null is passed through like true and false.
    /// </summary>
    public override bool? IsIntegrationIdExists
    {
        get
        {
            return this.modelView.IsIntegrationIdExists;
        }
        set
        {
            this.modelView.IsIntegrationIdExists = value;
        }
    }

    /// <summary>
    /// The assigned-object counts below are write-through integers with no bounds checks in the
    /// proxy.
    /// </summary>
    public override int AssignedSwitchLegObjectCount
    {
        get
        {
            return modelView.AssignedSwitchLegObjectCount;
        }
        set
        {
            modelView.AssignedSwitchLegObjectCount = value;
        }
    }

    public override int AssignedSensorObjectCount
    {
        get
        {
            return modelView.AssignedSensorObjectCount;
        }
        set
        {
            modelView.AssignedSensorObjectCount = value;
        }
    }

    public override int AssignedZoneObjectCount
    {
        get
        {
            return modelView.AssignedZoneObjectCount;
        }
        set
        {
            modelView.AssignedZoneObjectCount = value;
        }
    }

    /// <summary>
    /// Read-only list computed by the inner view. It is reset through
    /// ResetProgrammableDevicesExceptUnprogrammedDimmers further down.
    /// </summary>
    public override List<DomainObjectModelViewBase> ProgrammableDevicesExceptUnprogrammedDimmers
    {
        get
        {
            return modelView.ProgrammableDevicesExceptUnprogrammedDimmers;
        }
    }

    /// <summary>
    /// The device and component counts that follow are stored and read on the inner view.
    /// </summary>
    public override int DescendantHvacComponentCount
    {
        get
        {
            return modelView.DescendantHvacComponentCount;
        }
        set
        {
            modelView.DescendantHvacComponentCount = value;
        }
    }

    public override int DescendantThermostatModeComponentCount
    {
        get
        {
            return modelView.DescendantThermostatModeComponentCount;
        }
        set
        {
            modelView.DescendantThermostatModeComponentCount = value;
        }
    }

    public override int DescendantDeviceWithoutHvacComponentCount
    {
        get
        {
            return modelView.DescendantDeviceWithoutHvacComponentCount; ;
        }
        set
        {
            modelView.DescendantDeviceWithoutHvacComponentCount = value;
        }
    }

    public override int DescendantSequenceCount
    {
        get
        {
            return modelView.DescendantSequenceCount;
        }
        set
        {
            modelView.DescendantSequenceCount = value;
        }
    }

    /// <summary>
    /// Integration ID counts for each object kind are write-through. ResetIntegrationId and its
    /// overloads further down also act on the inner view that holds them.
    /// </summary>
    public override int DescendantIntegrationIDZoneCount
    {
        get
        {
            return modelView.DescendantIntegrationIDZoneCount;
        }
        set
        {
            modelView.DescendantIntegrationIDZoneCount = value;
        }
    }

    public override int DescendantIntegrationIDAreaSceneCount
    {
        get
        {
            return modelView.DescendantIntegrationIDAreaSceneCount;
        }
        set
        {
            modelView.DescendantIntegrationIDAreaSceneCount = value;
        }
    }

    public override int DescendantIntegrationIDHvacComponentCount
    {
        get
        {
            return modelView.DescendantIntegrationIDHvacComponentCount;
        }
        set
        {
            modelView.DescendantIntegrationIDHvacComponentCount = value;
        }
    }

    public override int DescendantIntegrationIDThermostatModeComponentCount
    {
        get
        {
            return modelView.DescendantIntegrationIDThermostatModeComponentCount;
        }
        set
        {
            modelView.DescendantIntegrationIDThermostatModeComponentCount = value;
        }
    }

    public override int DescendantIntegrationIDShadeGroupCount
    {
        get
        {
            return modelView.DescendantIntegrationIDShadeGroupCount;
        }
        set
        {
            modelView.DescendantIntegrationIDShadeGroupCount = value;
        }
    }

    public override int DescendantIntegrationIDPartitionWallsCount
    {
        get
        {
            return modelView.DescendantIntegrationIDPartitionWallsCount;
        }
        set
        {
            modelView.DescendantIntegrationIDPartitionWallsCount = value;
        }
    }

    public override int DescendantIntegrationIDDeviceCount
    {
        get
        {
            return modelView.DescendantIntegrationIDDeviceCount;
        }
        set
        {
            modelView.DescendantIntegrationIDDeviceCount = value;
        }
    }

    public override int DescendantIntegrationIDSequenceCount
    {
        get
        {
            return modelView.DescendantIntegrationIDSequenceCount;
        }
        set
        {
            modelView.DescendantIntegrationIDSequenceCount = value;
        }
    }

    public override int DescendantAreasHavingBACnetIDCount
    {
        get
        {
            return modelView.DescendantAreasHavingBACnetIDCount;
        }
        set
        {
            modelView.DescendantAreasHavingBACnetIDCount = value;
        }
    }

    public override int DescendantIntegrationIDAreaCount
    {
        get
        {
            return modelView.DescendantIntegrationIDAreaCount;
        }
        set
        {
            modelView.DescendantIntegrationIDAreaCount = value;
        }
    }

    /// <summary>
    /// Assigned device counts go through to the inner view unchanged.
    /// </summary>
    public override int AssignedSeeTempKeypadCount
    {
        get
        {
            return modelView.AssignedSeeTempKeypadCount;
        }
        set
        {
            modelView.AssignedSeeTempKeypadCount = value;
        }
    }

    public override int AssignedTempSensorCount
    {
        get
        {
            return modelView.AssignedTempSensorCount;
        }
        set
        {
            modelView.AssignedTempSensorCount = value;
        }
    }

    public override int AssignedWiredDimmerCount
    {
        get
        {
            return modelView.AssignedWiredDimmerCount;
        }
        set
        {
            modelView.AssignedWiredDimmerCount = value;
        }
    }

    public override int DescendantProcessorCount
    {
        get
        {
            return modelView.DescendantProcessorCount;
        }
        set
        {
            modelView.DescendantProcessorCount = value;
        }
    }

    /// <summary>
    /// The assigned and activated device and ballast counts below are plain write-through integers.
    /// </summary>
    public override int NumberOfAssignedDevices
    {
        get
        {
            return modelView.NumberOfAssignedDevices;
        }
        set
        {
            modelView.NumberOfAssignedDevices = value;
        }
    }

    public override int NumberOfActivatedDevices
    {
        get
        {
            return modelView.NumberOfActivatedDevices;
        }
        set
        {
            modelView.NumberOfActivatedDevices = value;
        }
    }

    public override int NumberOfAssignedBallasts
    {
        get
        {
            return modelView.NumberOfAssignedBallasts;
        }
        set
        {
            modelView.NumberOfAssignedBallasts = value;
        }
    }

    public override int NumberOfActivatedBallasts
    {
        get
        {
            return modelView.NumberOfActivatedBallasts;
        }
        set
        {
            modelView.NumberOfActivatedBallasts = value;
        }
    }

    /// <summary>
    /// Sensor counts held on the inner view are relayed the same way.
    /// </summary>
    public override int NumberOfSensorsAssignedOnQSM
    {
        get
        {
            return modelView.NumberOfSensorsAssignedOnQSM;
        }
        set
        {
            modelView.NumberOfSensorsAssignedOnQSM = value;
        }
    }

    public override int NumberOfSensorsActivatedOnQSM
    {
        get
        {
            return modelView.NumberOfSensorsActivatedOnQSM;
        }
        set
        {
            modelView.NumberOfSensorsActivatedOnQSM = value;
        }
    }

    public override int DescendantActivatedShadeCount
    {
        get
        {
            return modelView.DescendantActivatedShadeCount;
        }
        set
        {
            modelView.DescendantActivatedShadeCount = value;
        }
    }

    /// <summary>
    /// Processor-assigned object count, stored and read on the inner view.
    /// </summary>
    public override int DescendantAthenaProcessorAssignedObjectCount
    {
        get
        {
            return modelView.DescendantAthenaProcessorAssignedObjectCount;
        }
        set
        {
            modelView.DescendantAthenaProcessorAssignedObjectCount = value;
        }
    }

    /// <summary>
    /// Read-only filtered zone collection, paired with the writable active count just below.
    /// </summary>
    public override FilteredCollection<ZoneModelView> DescendantAllSpectrumZones
    {
        get { return modelView.DescendantAllSpectrumZones; }
    }

    public override int DescendantActiveSpectrumZoneCount
    {
        get { return modelView.DescendantActiveSpectrumZoneCount; }
        set { modelView.DescendantActiveSpectrumZoneCount = value; }
    }

    #region Area model view properties

    /// <summary>
    /// Level, delay, fade and the related values below are paired with IsVarying flags further
    /// down. Both halves live on the inner view, so a value and its flag always come from the same
    /// implementation.
    /// </summary>
    public override ParameterValueDisplayObject LevelValue
    {
        get
        {
            return modelView.LevelValue;
        }
        set
        {
            modelView.LevelValue = value;
        }
    }

    /// <summary>
    /// Nullable integers are passed through as is, null included. The proxy applies no range
    /// checks.
    /// </summary>
    public override int? DelayValue
    {
        get
        {
            return modelView.DelayValue;
        }
        set
        {
            modelView.DelayValue = value;
        }
    }

    public override int? FadeValue
    {
        get
        {
            return modelView.FadeValue;
        }
        set
        {
            modelView.FadeValue = value;
        }
    }

    /// <summary>
    /// The locked level is refreshed in bulk by UpdateLockedLevelValueForAllAreas, which also runs
    /// in the inner view.
    /// </summary>
    public override ParameterValueDisplayObject LockedLevelValue
    {
        get
        {
            return modelView.LockedLevelValue;
        }
        set
        {
            modelView.LockedLevelValue = value;
        }
    }

    /// <summary>
    /// The read-only Has flags below are evaluated by the inner view each time they are read.
    /// </summary>
    public override bool HasVenetianShades
    {
        get
        {
            return modelView.HasVenetianShades;
        }
    }

    public override bool HasCustomizedLoads
    {
        get
        {
            return modelView.HasCustomizedLoads;
        }
    }

    public override bool HasSensorProgrammableForSensorMode
    {
        get
        {
            return modelView.HasSensorProgrammableForSensorMode;
        }
    }

    public override bool HasAnyProgrammableDevicesExceptUnprogrammedDimmers
    {
        get
        {
            return modelView.HasAnyProgrammableDevicesExceptUnprogrammedDimmers;
        }
    }

    /// <summary>
    /// Read-only count of daylighting regions that have not been calibrated, as computed by the
    /// inner view.
    /// </summary>
    public override int DescendantDaylightingRegionNotCalibratedCount
    {
        get
        {
            return modelView.DescendantDaylightingRegionNotCalibratedCount;
        }
    }

    /// <summary>
    /// Heat and cool setpoints, deltas and target are nullable write-through values held on the
    /// inner view.
    /// </summary>
    public override int? HeatSetPointValue
    {
        get
        {
            return modelView.HeatSetPointValue;
        }
        set
        {
            modelView.HeatSetPointValue = value;
        }
    }

    public override int? CoolSetPointValue
    {
        get
        {
            return modelView.CoolSetPointValue;
        }
        set
        {
            modelView.CoolSetPointValue = value;
        }
    }

    public override int? NegativeDeltaValue
    {
        get
        {
            return modelView.NegativeDeltaValue;
        }
        set
        {
            modelView.NegativeDeltaValue = value;
        }
    }

    public override int? TargetSetPoint
    {
        get
        {
            return modelView.TargetSetPoint;
        }
        set
        {
            modelView.TargetSetPoint = value;
        }
    }

    public override int? PositiveDeltaValue
    {
        get
        {
            return modelView.PositiveDeltaValue;
        }
        set
        {
            modelView.PositiveDeltaValue = value;
        }
    }

    public override ParameterValueDisplayObject HvacScheduleStateValue
    {
        get
        {
            return modelView.HvacScheduleStateValue;
        }
        set
        {
            modelView.HvacScheduleStateValue = value;
        }
    }

    /// <summary>
    /// The three Adjust flags are nullable booleans forwarded both ways, with null passed through.
    /// </summary>
    public override bool? AdjustDeltaValues
    {
        get
        {
            return modelView.AdjustDeltaValues;
        }
        set
        {
            modelView.AdjustDeltaValues = value;
        }
    }

    public override bool? AdjustTarget
    {
        get
        {
            return modelView.AdjustTarget;
        }
        set
        {
            modelView.AdjustTarget = value;
        }
    }

    public override bool? AdjustSetPoints
    {
        get
        {
            return modelView.AdjustSetPoints;
        }
        set
        {
            modelView.AdjustSetPoints = value;
        }
    }

    /// <summary>
    /// Color coordinates, color temperature and related IDs are nullable integers passed through
    /// without conversion.
    /// </summary>
    public override int? CIE1931X
    {
        get
        {
            return modelView.CIE1931X;
        }
        set
        {
            modelView.CIE1931X = value;
        }
    }

    public override int? CIE1931Y
    {
        get
        {
            return modelView.CIE1931Y;
        }
        set
        {
            modelView.CIE1931Y = value;
        }
    }

    public override int? CCTValue
    {
        get
        {
            return modelView.CCTValue;
        }
        set
        {
            modelView.CCTValue = value;
        }
    }

    public override int? Vibrancy
    {
        get
        {
            return modelView.Vibrancy;
        }
        set
        {
            modelView.Vibrancy = value;
        }
    }

    public override int? ColorSwatchTemplateID
    {
        get
        {
            return modelView.ColorSwatchTemplateID;
        }
        set
        {
            modelView.ColorSwatchTemplateID = value;
        }
    }

    public override int? WarmDimCurveId
    {
        get
        {
            return modelView.WarmDimCurveId;
        }
        set
        {
            modelView.WarmDimCurveId = value;
        }
    }

    public override int? NaturalShowObjectId
    {
        get
        {
            return modelView.NaturalShowObjectId;
        }
        set
        {
            modelView.NaturalShowObjectId = value;
        }
    }

    public override int? KaleidoDisplayID
    {
        get
        {
            return modelView.KaleidoDisplayID;
        }
        set
        {
            modelView.KaleidoDisplayID = value;
        }
    }

    public override bool? IsAutoVibrancyOn
    {
        get
        {
            return modelView.IsAutoVibrancyOn;
        }
        set
        {
            modelView.IsAutoVibrancyOn = value;
        }
    }

    /// <summary>
    /// Read-only, derived in the inner view.
    /// </summary>
    public override bool IsColorUnaffected
    {
        get
        {
            return modelView.IsColorUnaffected;
        }
    }

    /// <summary>
    /// Trim, green offset and motor direction values are write-through, with matching IsVarying
    /// flags below.
    /// </summary>
    public override ParameterValueDisplayObject TrimValue
    {
        get
        {
            return modelView.TrimValue;
        }
        set
        {
            modelView.TrimValue = value;
        }
    }

    public override ParameterValueDisplayObject GreenOffsetValue
    {
        get
        {
            return modelView.GreenOffsetValue;
        }
        set
        {
            modelView.GreenOffsetValue = value;
        }
    }

    public override AssignmentCommandType MotorDirectionValue
    {
        get
        {
            return modelView.MotorDirectionValue;
        }
        set
        {
            modelView.MotorDirectionValue = value;
        }
    }

    /// <summary>
    /// Each IsVarying flag marks its paired value as differing across the selection. The flags are
    /// stored next to their values on the inner view.
    /// </summary>
    public override bool IsVaryingLevelValue
    {
        get
        {
            return modelView.IsVaryingLevelValue;
        }
        set
        {
            modelView.IsVaryingLevelValue = value;
        }
    }

    public override bool IsVaryingLockedLevelValue
    {
        get
        {
            return modelView.IsVaryingLockedLevelValue;
        }
        set
        {
            modelView.IsVaryingLockedLevelValue = value;
        }
    }

    public override bool IsVaryingDelayValue
    {
        get
        {
            return modelView.IsVaryingDelayValue;
        }
        set
        {
            modelView.IsVaryingDelayValue = value;
        }
    }

    public override bool IsVaryingFadeValue
    {
        get
        {
            return modelView.IsVaryingFadeValue;
        }
        set
        {
            modelView.IsVaryingFadeValue = value;
        }
    }

    public override bool IsVaryingHeatSetPointValue
    {
        get
        {
            return modelView.IsVaryingHeatSetPointValue;
        }
        set
        {
            modelView.IsVaryingHeatSetPointValue = value;
        }
    }

    public override bool IsVaryingCoolSetPointValue
    {
        get
        {
            return modelView.IsVaryingCoolSetPointValue;
        }
        set
        {
            modelView.IsVaryingCoolSetPointValue = value;
        }
    }

    public override bool IsVaryingHvacScheduleStateValue
    {
        get
        {
            return modelView.IsVaryingHvacScheduleStateValue;
        }
        set
        {
            modelView.IsVaryingHvacScheduleStateValue = value;
        }
    }

    public override bool IsVaryingAdjustSetPoints
    {
        get
        {
            return modelView.IsVaryingAdjustSetPoints;
        }
        set
        {
            modelView.IsVaryingAdjustSetPoints = value;
        }
    }

    public override bool IsVaryingTrimValue
    {
        get
        {
            return modelView.IsVaryingTrimValue;
        }
        set
        {
            modelView.IsVaryingTrimValue = value;
        }
    }

    public override bool IsVaryingGreenOffsetValue
    {
        get
        {
            return modelView.IsVaryingGreenOffsetValue;
        }
        set
        {
            modelView.IsVaryingGreenOffsetValue = value;
        }
    }

    public override bool IsVaryingMotorDirectionValue
    {
        get
        {
            return modelView.IsVaryingMotorDirectionValue;
        }
        set
        {
            modelView.IsVaryingMotorDirectionValue = value;
        }
    }

    /// <summary>
    /// The color-related IsVarying flags below follow the same pairing with the color values above.
    /// </summary>
    public override bool IsVaryingCIE1931XValues
    {
        get
        {
            return modelView.IsVaryingCIE1931XValues;
        }
        set
        {
            modelView.IsVaryingCIE1931XValues = value;
        }
    }

    public override bool IsVaryingCIE1931YValues
    {
        get
        {
            return modelView.IsVaryingCIE1931YValues;
        }
        set
        {
            modelView.IsVaryingCIE1931YValues = value;
        }
    }

    public override bool IsVaryingCCTValues
    {
        get
        {
            return modelView.IsVaryingCCTValues;
        }
        set
        {
            modelView.IsVaryingCCTValues = value;
        }
    }

    public override bool IsVaryingAutoVibrancyValues
    {
        get
        {
            return modelView.IsVaryingAutoVibrancyValues;
        }
        set
        {
            modelView.IsVaryingAutoVibrancyValues = value;
        }
    }

    public override bool IsVaryingColorSwatchTemplateIDValues
    {
        get
        {
            return modelView.IsVaryingColorSwatchTemplateIDValues;
        }
        set
        {
            modelView.IsVaryingColorSwatchTemplateIDValues = value;
        }
    }

    public override bool IsVaryingVibrancyValues
    {
        get
        {
            return modelView.IsVaryingVibrancyValues;
        }
        set
        {
            modelView.IsVaryingVibrancyValues = value;
        }
    }

    public override bool IsVaryingWarmDimCurveIdValues
    {
        get
        {
            return modelView.IsVaryingWarmDimCurveIdValues;
        }
        set
        {
            modelView.IsVaryingWarmDimCurveIdValues = value;
        }
    }

    public override bool IsVaryingNaturalShowObjectIdValues
    {
        get
        {
            return modelView.IsVaryingNaturalShowObjectIdValues;
        }
        set
        {
            modelView.IsVaryingNaturalShowObjectIdValues = value;
        }
    }

    public override bool IsVaryingKaleidoDisplayIDValues
    {
        get
        {
            return modelView.IsVaryingKaleidoDisplayIDValues;
        }
        set
        {
            modelView.IsVaryingKaleidoDisplayIDValues = value;
        }
    }

    /// <summary>
    /// Read-only summary flag computed by the inner view.
    /// </summary>
    public override bool IsVaryingChromaProperties
    {
        get
        {
            return modelView.IsVaryingChromaProperties;
        }
    }

    #endregion

    #region AreaModelView

    /// <summary>
    /// Switched, color-temperature and color levels have IsVarying flags stored alongside them on
    /// the inner view.
    /// </summary>
    public override ParameterValueDisplayObject SwitchedLevelValue
    {
        get
        {
            return modelView.SwitchedLevelValue;
        }
        set
        {
            modelView.SwitchedLevelValue = value;
        }
    }
    public override ParameterValueDisplayObject ColorTempLevelValue
    {
        get
        {
            return modelView.ColorTempLevelValue;
        }
        set
        {
            modelView.ColorTempLevelValue = value;
        }
    }

    public override bool IsVaryingColorTempLevelValue
    {
        get
        {
            return modelView.IsVaryingColorTempLevelValue;
        }
        set
        {
            modelView.IsVaryingColorTempLevelValue = value;
        }
    }
    public override ParameterValueDisplayObject ColorLevelValue
    {
        get
        {
            return modelView.ColorLevelValue;
        }
        set
        {
            modelView.ColorLevelValue = value;
        }
    }
    public override bool IsVaryingSwitchedLevelValue
    {
        get
        {
            return modelView.IsVaryingSwitchedLevelValue;
        }
        set
        {
            modelView.IsVaryingSwitchedLevelValue = value;
        }
    }

    public override bool IsVaryingColorLevelValue
    {
        get
        {
            return modelView.IsVaryingColorLevelValue;
        }
        set
        {
            modelView.IsVaryingColorLevelValue = value;
        }
    }

    /// <summary>
    /// Read-only visibility flag computed by the inner view.
    /// </summary>
    public override bool IsRoomVisibleForIHA
    {
        get
        {
            return modelView.IsRoomVisibleForIHA;
        }
    }
    
	/// <summary>
	/// Hvac device group collection
	/// </summary>
	public override ObservableCollection<DomainObjectModelViewBase> HvacDeviceGroupModelViewCollection
    {
        // Collection returned from the current inner view, with element type
        // DomainObjectModelViewBase.
        get
        {
            return modelView.HvacDeviceGroupModelViewCollection;
        }
    }

    public override ProgrammableGroupModelViewCollection ProgrammableDeviceCollection
    {
        get
        {
            return modelView.ProgrammableDeviceCollection;
        }
    }

    /// <summary>
    /// A WPF CompositeCollection merges several collections and items into one bindable list. This
    /// one belongs to the inner view like the other collections.
    /// </summary>
    public override CompositeCollection RoomViewerCompositeCollection
    {
        get { return modelView.RoomViewerCompositeCollection; }
    }
    public override ObservableCollection<ZoneModelView> HVACZonesCollection
    {
        get
        {
            return modelView.HVACZonesCollection;
        }
    }

    public override ObservableCollection<SensorEventHandlerModelView> SensorModeManagerCollection
    {
        get
        {
            return modelView.SensorModeManagerCollection;
        }
    }

    public override ObservableCollection<ZoneModelView> ShadesCollection
    {
        get
        {
            return modelView.ShadesCollection;
        }
    }

    public override PartitionWallModelViewCollection PartitionWallModelViewCollection
    {
        get
        {
            return modelView.PartitionWallModelViewCollection;
        }
    }

    /// <summary>
    /// Tri-state selection of child processor systems, held by the inner view.
    /// </summary>
    public override bool? AreAllChildProcessorSystemSelected
    {
        get { return modelView.AreAllChildProcessorSystemSelected; }
        set { modelView.AreAllChildProcessorSystemSelected = value; }
    }

    /// <summary>
    /// This collection is also the source scanned by DoesAutoDetectOrLEDLoadTypeExist.
    /// </summary>
    public override ObservableCollection<SwitchLegModelView> NonShadeZoneSwitchLegModelViews
    {
        get { return modelView.NonShadeZoneSwitchLegModelViews; }
    }

    public override ObservableCollection<SmartLampModelView> SmartLampModelViews
    {
        get { return modelView.SmartLampModelViews; }
    }

    public override ObservableCollection<FixtureAssignmentModelView> NonShadeFixtureAssignmentModelViews
    {
        get { return modelView.NonShadeFixtureAssignmentModelViews; }
    }

    public override ObservableCollection<FixtureAssignmentUI> NonShadeFixtureAssignmentUIs
    {
        get { return modelView.NonShadeFixtureAssignmentUIs; }
    }

    /// <summary>
    /// Nullable result computed by the inner view. The proxy offers no setter.
    /// </summary>
    public override bool? HasSwitchLegGroupWithMultipleZone
    {
        get { return modelView.HasSwitchLegGroupWithMultipleZone; }
    }

    public override ObservableCollection<SwitchLegModelView> SwitchLegsNotAssociatedWithZone
    {
        get { return modelView.SwitchLegsNotAssociatedWithZone; }
    }

    public override ObservableCollection<DeviceModelViewBase> DeviceModelViewCollectionWithoutHVACComponents
    {
        get { return modelView.DeviceModelViewCollectionWithoutHVACComponents; }
    }

    public override ObservableCollection<DeviceModelViewBase> TempSensorsModelViewCollection
    {
        get { return modelView.TempSensorsModelViewCollection; }
    }

    public override ObservableCollection<DomainObjectModelViewBase> QuickTestDeviceSensorCollection
    {
        get { return modelView.QuickTestDeviceSensorCollection; }
    }

    public override ObservableCollection<IntegrationCommandSystem> IntegrationCommandSystemCollection
    {
        get { return modelView.IntegrationCommandSystemCollection; }
    }

    public override IntegrationPortAreaAssociationModelViewCollection IntegrationPortAreaAssociationModelViewCollection
    {
        get { return modelView.IntegrationPortAreaAssociationModelViewCollection; }
    }

    public override TelnetPortAreaAssociationModelViewCollection TelnetPortAreaAssociationModelViewCollection
    {
        get { return modelView.TelnetPortAreaAssociationModelViewCollection; }
    }

    /// <summary>
    /// Scene controller of the current implementation, read-only.
    /// </summary>
    public override SceneControllerModelView SceneController
    {
        get { return modelView.SceneController; }
    }

    /// <summary>
    /// The associated area template is stored on the inner view and can be replaced through the
    /// proxy.
    /// </summary>
    public override AreaTemplateModelView AssociatedAreaTemplate
    {
        get
        {
            return modelView.AssociatedAreaTemplate;
        }
        set
        {
            modelView.AssociatedAreaTemplate = value;
        }
    }

    /// <summary>
    /// Leaf-area counts are write-through. Their meaning for a leaf view versus a non-leaf view is
    /// decided by the inner implementation.
    /// </summary>
    public override int DescendantLeafAreaCount
    {
        get
        {
            return modelView.DescendantLeafAreaCount;
        }
        set
        {
            modelView.DescendantLeafAreaCount = value;
        }
    }

    public override int InstanceAndNonTemplatedAreaLeafAreaCount
    {
        get
        {
            return modelView.InstanceAndNonTemplatedAreaLeafAreaCount;
        }
        set
        {
            modelView.InstanceAndNonTemplatedAreaLeafAreaCount = value;
        }
    }

    public override int DescendantActiveLeafAreaCount
    {
        get
        {
            return modelView.DescendantActiveLeafAreaCount;
        }
        set
        {
            modelView.DescendantActiveLeafAreaCount = value;
        }
    }

    public override int DescendantAssignedShadesCount
    {
        get
        {
            return modelView.DescendantAssignedShadesCount;
        }
        set
        {
            modelView.DescendantAssignedShadesCount = value;
        }
    }

    /// <summary>
    /// Observable dictionary of scenes keyed by int, returned from the inner view.
    /// </summary>
    public override ObservableDictionary<int, SceneModelView> OccupancyScenesDictionary
    {
        get
        {
            return modelView.OccupancyScenesDictionary;
        }
    }

    /// <summary>
    /// Read-only unsigned failure count computed by the inner view.
    /// </summary>
    public override uint NumberOfDeviceFailure { 
        get
        { 
            return modelView.NumberOfDeviceFailure;
        }
    }

    /// <summary>
    /// The two firmware request flags are stored on the inner view and are nullable, so they can
    /// hold a third state besides true and false.
    /// </summary>
    public override bool? IsFirmwareUpgradeRequested
    {
        get
        {
            return modelView.IsFirmwareUpgradeRequested;
        }
        set
        {
            modelView.IsFirmwareUpgradeRequested = value;
        }
    }

    public override bool? IsDeviceFirmwareUpgradeRequested
    {
        get
        {
            return modelView.IsDeviceFirmwareUpgradeRequested;
        }
        set
        {
            modelView.IsDeviceFirmwareUpgradeRequested = value;
        }
    }

    /// <summary>
    /// Bill-of-materials check state, forwarded both ways.
    /// </summary>
    public override bool IsCheckedForBOM
    {
        get
        {
            return modelView.IsCheckedForBOM;
        }
        set
        {
            modelView.IsCheckedForBOM = value;
        }
    }

    /// <summary>
    /// Engraving counts are write-through and are refreshed by the engraving update methods near
    /// the end of the class.
    /// </summary>
    public override int DescendantEngravableDeviceCount
    {
        get
        {
            return modelView.DescendantEngravableDeviceCount;
        }
        set
        {
            modelView.DescendantEngravableDeviceCount = value;
        }
    }

    public override int DescendantEngravedDeviceCount
    {
        get
        {
            return modelView.DescendantEngravedDeviceCount;
        }
        set
        {
            modelView.DescendantEngravedDeviceCount = value;
        }
    }
    
    public override int DescendantShadeGroupCount
    {
        get
        {
            return modelView.DescendantShadeGroupCount;
        }
        set
        {
            modelView.DescendantShadeGroupCount = value;
        }
    }

    public override int DescendantOrderedEngravableDeviceCount
    {
        get
        {
            return modelView.DescendantOrderedEngravableDeviceCount;
        }
        set
        {
            modelView.DescendantOrderedEngravableDeviceCount = value;
        }
    }

    public override int DescendantOrderedEngravedDeviceCount
    {
        get
        {
            return modelView.DescendantOrderedEngravedDeviceCount;
        }
        set
        {
            modelView.DescendantOrderedEngravedDeviceCount = value;
        }
    }

    /// <summary>
    /// Template-related active counts, stored on the inner view.
    /// </summary>
    public override int DescendantTemplateActiveLeafAreaCount
    {
        get { return modelView.DescendantTemplateActiveLeafAreaCount; }
        set
        {
            modelView.DescendantTemplateActiveLeafAreaCount = value;
        }
    }

    public override int DescendantTemplateActiveZoneObjectCount
    {
        get { return modelView.DescendantTemplateActiveZoneObjectCount; }
        set
        {
            modelView.DescendantTemplateActiveZoneObjectCount = value;
        }
    }

    public override int DescendantTemplateActiveShadeGroupCount
    {
        get { return modelView.DescendantTemplateActiveShadeGroupCount; }
        set
        {
            modelView.DescendantTemplateActiveShadeGroupCount = value;
        }
    }

    /// <summary>
    /// Write-through count of devices that are not in the database.
    /// </summary>
    public override int NotInDatabaseDevicesCount
    {
        get { return modelView.NotInDatabaseDevicesCount; }
        set
        {
            modelView.NotInDatabaseDevicesCount = value;
        }
    }

    /// <summary>
    /// Restore levels and their IsVarying flags are held on the inner view in pairs, with a
    /// separate pair for switched loads.
    /// </summary>
    public override ParameterValueDisplayObject RestoreLevelValue
    {
        get { return modelView.RestoreLevelValue; }
        set { modelView.RestoreLevelValue = value; }
    }

    public override bool IsVaryingRestoreLevelValue
    {
        get { return modelView.IsVaryingRestoreLevelValue; }
        set { modelView.IsVaryingRestoreLevelValue = value; }
    }

    public override Dictionary<uint, bool> DescendantEngravableDevices
    {
        get { return modelView.DescendantEngravableDevices; }
    }

    public override bool IsVaryingRestoreLevelForSwitchedLoads
    {
        get
        {
            return modelView.IsVaryingRestoreLevelForSwitchedLoads;
        }
        set
        {
            modelView.IsVaryingRestoreLevelForSwitchedLoads = value;
        }
    }

    public override ParameterValueDisplayObject RestoreLevelValueForSwitchedLoads
    {
        get
        {
            return modelView.RestoreLevelValueForSwitchedLoads;
        }
        set
        {
            modelView.RestoreLevelValueForSwitchedLoads = value;
        }
    }

    /// <summary>
    /// Occupancy-group assignment counts for the occupied and unoccupied levels, write-through.
    /// </summary>
    public override int DescendantActiveOccGroupWithOccupiedLevelAssignments
    {
        get
        {
            return modelView.DescendantActiveOccGroupWithOccupiedLevelAssignments;
        }
        set
        {
            modelView.DescendantActiveOccGroupWithOccupiedLevelAssignments = value;
        }
    }

    public override int DescendantActiveOccGroupWithUnoccupiedLevelAssignments
    {
        get
        {
            return modelView.DescendantActiveOccGroupWithUnoccupiedLevelAssignments;
        }
        set
        {
            modelView.DescendantActiveOccGroupWithUnoccupiedLevelAssignments = value;
        }
    }

    /// <summary>
    /// Occupancy and night-light state values with their IsVarying flags. They are refreshed in
    /// bulk by the UpdateOccupancyStateValueForAllAreas and UpdateNLOStateValueForAllAreas
    /// forwarders.
    /// </summary>
    public override bool IsVaryingOccupancyState
    {
        get { return modelView.IsVaryingOccupancyState; }
        set { modelView.IsVaryingOccupancyState = value; }
    }

    public override ParameterValueDisplayObject OccupancyState
    {
        get { return modelView.OccupancyState; }
        set { modelView.OccupancyState = value; }
    }

    public override bool IsVaryingNLOState
    {
        get { return modelView.IsVaryingNLOState; }
        set { modelView.IsVaryingNLOState = value; }
    }

    public override ParameterValueDisplayObject NLOState
    {
        get { return modelView.NLOState; }
        set { modelView.NLOState = value; }
    }

    public override bool IsVaryingOccupiedLevel
    {
        get { return modelView.IsVaryingOccupiedLevel; }
        set { modelView.IsVaryingOccupiedLevel = value; }
    }

    public override bool IsVaryingUnoccupiedLevel
    {
        get { return modelView.IsVaryingUnoccupiedLevel; }
        set { modelView.IsVaryingUnoccupiedLevel = value; }
    }

    public override ParameterValueDisplayObject OccupiedLevelValue
    {
        get { return modelView.OccupiedLevelValue; }
        set { modelView.OccupiedLevelValue = value; }
    }

    public override ParameterValueDisplayObject UnoccupiedLevelValue
    {
        get { return modelView.UnoccupiedLevelValue; }
        set { modelView.UnoccupiedLevelValue = value; }
    }

    public override int DescendantActiveOccGroupCount
    {
        get { return modelView.DescendantActiveOccGroupCount; }
        set { modelView.DescendantActiveOccGroupCount = value; }
    }


    /// <summary>
    /// Daylighting region collection of the current implementation.
    /// </summary>
    public override DaylightingRegionModelViewCollection DaylightingRegionModelViewCollection
    {
        get
        {
            return modelView.DaylightingRegionModelViewCollection;
        }
    }

    /// <summary>
    /// The mode and state counts, preset assignments and values that follow are held on the inner
    /// view.
    /// </summary>
    public override int DescendantActiveHyperionModeCount
    {
        get { return modelView.DescendantActiveHyperionModeCount; }
        set { modelView.DescendantActiveHyperionModeCount = value; }
    }

    public override int DescendantActiveHyperionStateCount
    {
        get { return modelView.DescendantActiveHyperionStateCount; }
        set { modelView.DescendantActiveHyperionStateCount = value; }
    }

    public override PresetAssignmentModelView HyperionModePresetAssignment
    {
        get { return modelView.HyperionModePresetAssignment; }
        set { modelView.HyperionModePresetAssignment = value; }
    }

    public override ParameterValueDisplayObject HyperionModeValue
    {
        get { return modelView.HyperionModeValue; }
        set { modelView.HyperionModeValue = value; }
    }

    public override PresetAssignmentModelView HyperionStatePresetAssignment
    {
        get { return modelView.HyperionStatePresetAssignment; }
        set { modelView.HyperionStatePresetAssignment = value; }
    }

    public override ParameterValueDisplayObject HyperionStateValue
    {
        get { return modelView.HyperionStateValue; }
        set { modelView.HyperionStateValue = value; }
    }

    public override bool IsVaryingHyperionModeValue
    {
        get { return modelView.IsVaryingHyperionModeValue; }
        set { modelView.IsVaryingHyperionModeValue = value; }
    }

    public override bool IsVaryingHyperionStateValue
    {
        get { return modelView.IsVaryingHyperionStateValue; }
        set { modelView.IsVaryingHyperionStateValue = value; }
    }

    /// <summary>
    /// Daylighting area counts, write-through.
    /// </summary>
    public override int DescendantDimmingDaylightingAreasCount
    {
        get { return modelView.DescendantDimmingDaylightingAreasCount; }
        set { modelView.DescendantDimmingDaylightingAreasCount = value; }
    }

    public override int DescendantActiveDimmingDaylightingAreasCount
    {
        get { return modelView.DescendantActiveDimmingDaylightingAreasCount; }
        set { modelView.DescendantActiveDimmingDaylightingAreasCount = value; }
    }

    /// <summary>
    /// Engraving completeness flags are read-only here. They are recalculated through
    /// UpdateIfAllDevicesAreCompletelyEngraved and its faceplate counterpart.
    /// </summary>
    public override bool IsChildDevicesEngravedCompletely
    {
        get { return modelView.IsChildDevicesEngravedCompletely; }
    }

    public override bool IsFaceplateEngravedCompletely
    {
        get { return modelView.IsFaceplateEngravedCompletely; }
    }

    public override bool IsControlStationArchitecturalGlassColorChanged
    {
        get { return modelView.IsControlStationArchitecturalGlassColorChanged; }
    }

    /// <summary>
    /// Spell-error flags are computed by the inner view and refreshed through
    /// UpdateSpellErrorsProperties.
    /// </summary>
    public override bool HasSpellErrors
    {
        get { return modelView.HasSpellErrors; }
    }

    public override bool HasFaceplateEngravingSpellErrors
    {
        get { return modelView.HasFaceplateEngravingSpellErrors; }
    }

    public override bool HasSpellErrorsORMissingCompleteEngraving
    {
        get { return modelView.HasSpellErrorsORMissingCompleteEngraving; }
    }
    public override bool HasSpellErrorsORMissingCompleteFaceplateEngraving
    {
        get { return modelView.HasSpellErrorsORMissingCompleteFaceplateEngraving; }
    }

    /// <summary>
    /// Tri-state engraving order flag. RecalculateAreAllDevicesOrderedForEngraving further down
    /// recomputes it in the inner view.
    /// </summary>
    public override bool? AreAllChildDevicesOrderedForEngraving
    {
        get { return modelView.AreAllChildDevicesOrderedForEngraving; }
        set { modelView.AreAllChildDevicesOrderedForEngraving = value; }
    }

    /// <summary>
    /// The button-kit, keypad and faceplate engraving counts below are read-only.
    /// UpdateButtonKitsOrdered and UpdateFaceplateOrdered recompute their ordered parts.
    /// </summary>
    public override int DescendantEngravableButtonKitCount
    {
        get { return modelView.DescendantEngravableButtonKitCount; }
    }

    public override int PalladiomKeypadsCount
    {
        get { return modelView.PalladiomKeypadsCount; }
    }

    public override int PreEngravedPalladiomKeypadsCount
    {
        get { return modelView.PreEngravedPalladiomKeypadsCount; }
    }

    public override int DescendantOrderedEngravableButtonKitCount
    {
        get { return modelView.DescendantOrderedEngravableButtonKitCount; }
    }

    public override int CreditsRedeemedOnEngravingDescendantButtonKits
    {
        get { return modelView.CreditsRedeemedOnEngravingDescendantButtonKits; }
    }

    public override int DescendantEngravableFaceplateCount
    {
        get { return modelView.DescendantEngravableFaceplateCount; }
    }

    public override int DescendantOrderedEngravableFaceplateCount
    {
        get { return modelView.DescendantOrderedEngravableFaceplateCount; }
    }

    /// <summary>
    /// Ethernet device counts, read-only.
    /// </summary>
    public override int DescendantAssignedEthernetDevices
    {
        get { return modelView.DescendantAssignedEthernetDevices; }
    }

    public override int DescendantEthernetDevices
    {
        get { return modelView.DescendantEthernetDevices; }
    }
    
    /// <summary>
    /// Nullable aggregate of sensor data logging, forwarded both ways.
    /// </summary>
    public override bool? IsAllSensorDataLoggingEnabled
    {
        get
        {
            return modelView.IsAllSensorDataLoggingEnabled;
        }
        set
        {
            modelView.IsAllSensorDataLoggingEnabled = value;
        }
    }

    /// <summary>
    /// This flag is also pushed to children and parents through the internal
    /// SetIsSelectedForExtractingDaliParameter methods below, all of which run in the inner view.
    /// </summary>
    public override bool? IsSelectedForExtractingDaliParameter
    {
        get { return modelView.IsSelectedForExtractingDaliParameter; }
        set { modelView.IsSelectedForExtractingDaliParameter = value; }
    }

    /// <summary>
    /// Read-only area and shade-group counts computed by the inner view.
    /// </summary>
    public override int DescendantAreasWithoutInstanceAreasCount
    {
        get { return modelView.DescendantAreasWithoutInstanceAreasCount; }
    }

    public override int DescendantAreasWithSensorAreasCount
    {
        get { return modelView.DescendantAreasWithSensorAreasCount; }
    }

    public override int DescendantNonInstanceAreaShadeGroupCollectionCount
    {
        get { return modelView.DescendantNonInstanceAreaShadeGroupCollectionCount; }
    }

    /// <summary>
    /// ModelView_PropertyChanged announces this collection by name after every IsLeaf change,
    /// because its source changes with the swap.
    /// </summary>
    public override ObservableFilteredCollection<AreaModelView> TemplatedAndNonTemplatedAreaCollection
    {
        get
        {
            return modelView.TemplatedAndNonTemplatedAreaCollection;
        }
    }

    /// <summary>
    /// Instance and normal area collections are relayed without being announced on a swap.
    /// </summary>
    public override ObservableFilteredCollection<AreaModelView> InstanceAndNonTemplatedAreaCollection
    {
        get
        {
            return modelView.InstanceAndNonTemplatedAreaCollection;
        }
    }

    public override ObservableFilteredCollection<AreaModelView> NormalAreaCollection
    {
        get
        {
            return modelView.NormalAreaCollection;
        }
    }

    /// <summary>
    /// The processor counts are writable and also adjusted through the UpdateTheCountOf methods
    /// near the end of the class.
    /// </summary>
    public override int DescendantProcessorsCountForInstanceAndNormalAreas
    {
        get
        {
            return modelView.DescendantProcessorsCountForInstanceAndNormalAreas;
        }
        set
        {
            modelView.DescendantProcessorsCountForInstanceAndNormalAreas = value;
        }
    }

    public override int DescendantAthenaProcessorsCountForInstanceAndNormalAreas
    {
        get
        {
            return modelView.DescendantAthenaProcessorsCountForInstanceAndNormalAreas;
        }
        set
        {
            modelView.DescendantAthenaProcessorsCountForInstanceAndNormalAreas = value;
        }
    }

    #endregion

    /// <summary>
    /// After the re-raise for runtime domain objects, at most one status update runs, picked by
    /// exact, case-sensitive comparison with the raised property name. Senders that are not runtime
    /// domain objects skip the re-raise but still reach the status branches.
    /// </summary>
    protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        //In case of RuntimeDomainObject, we need to notify change in model views from its DO.
        if (sender is IRuntimeDomainObject)
        {
            OnPropertyChanged(e.PropertyName);
        }

        // The names are compared as literal strings, character for character, so the spelling of
        // this first name has to match the name the domain object raises exactly as written.
        if (e.PropertyName == "ResponseRecievedForAllConnectedDevices")
        {
            UpdateStatus();
        }
        else if (e.PropertyName == "ResponseReceivedForAllConnectedDevicesWithoutBallasts")
        {
            UpdateStatusWithoutBallasts();
        }
        else if (e.PropertyName == "ResponseReceivedForAllConnectedBallasts")
        {
            UpdateStatusForBallasts();
        }
    }

    /// <summary>
    /// Notification is raised on the inner view and reaches the proxy only through
    /// ModelView_PropertyChanged.
    /// </summary>
    public override void NotifyPropertyChange(string propertyName)
    {
        modelView.NotifyPropertyChange(propertyName);
    }

    /// <summary>
    /// The selection value, null included, is passed to the inner view, which applies it to child
    /// areas.
    /// </summary>
    internal override void SetIsSelectedForExtractingDaliParameterForChild(bool? value)
    {
        modelView.SetIsSelectedForExtractingDaliParameterForChild(value);
    }

    /// <summary>
    /// The same value passed upward through the inner view's parent logic.
    /// </summary>
    internal override void SetIsSelectedForExtractingDaliParameterForParent(bool? value)
    {
        modelView.SetIsSelectedForExtractingDaliParameterForParent(value);
    }

    #region Esn DALI

    /// <summary>
    /// The device-state refresh runs in the current implementation.
    /// </summary>
    public override void RefreshESNDALIDeviceState()
    {
        modelView.RefreshESNDALIDeviceState();
    }
    #endregion

    #region Dispose

    /// <summary>
    /// Unhooks and disposes the current inner view before the base unload runs, so the inner view's
    /// events stop reaching the proxy first.
    /// </summary>
    public override void Unload()
    {
        DisposeAreaModelView(modelView);
        base.Unload();
    }

    /// <summary>
    /// Disposes the shared state first, then the current inner view, then the base. Only the
    /// current view is handled here, because every earlier view was disposed when SetMemoryState
    /// replaced it.
    /// </summary>
    protected override void OnDispose()
    {
        essentialState.Dispose();
        DisposeAreaModelView(modelView);

        base.OnDispose();
    }

    #endregion

    /// <summary>
    /// Disposes the filtered collections of the current inner view only. Collections a caller kept
    /// from an earlier view are not reached.
    /// </summary>
    public override void DisposeFilteredCollections()
    {
        modelView.DisposeFilteredCollections();
    }

    /// <summary>
    /// List of all switch legs, as built by the inner view.
    /// </summary>
    public override List<SwitchLegModelView> AllSwitchLegsModelViewList
    {
        get { return modelView.AllSwitchLegsModelViewList; }
    }

    /// <summary>
    /// The inner view decides whether the area or any of its descendants counts as a daylighting
    /// area.
    /// </summary>
    public override bool IsDaylightingAreaOrContainsDaylightingArea()
    {
        return modelView.IsDaylightingAreaOrContainsDaylightingArea();
    }

    /// <summary>
    /// Zone and device lists are gathered by the current implementation.
    /// </summary>
    public override List<ZoneModelView> AllZoneModelViewList
    {
        get { return modelView.AllZoneModelViewList; }
    }

    public override List<DeviceModelViewBase> AllDevices
    {
        get { return modelView.AllDevices; }
    }

    public override List<DeviceModelViewBase> AllAssignableOnCommunicationLink
    {
        get { return modelView.AllAssignableOnCommunicationLink; }
    }

    /// <summary>
    /// updateCount is passed unchanged to the inner view, which applies it to its processor count.
    /// </summary>
    public override void UpdateTheCountOfDescendantQuantumProcessors(int updateCount)
    {
        modelView.UpdateTheCountOfDescendantQuantumProcessors(updateCount);
    }

    /// <summary>
    /// Same forwarding for the processor count of instance and normal areas.
    /// </summary>
    public override void UpdateTheCountOfDescendantProcessorsForInstanceAndNormalAreas(int updateCount)
    {
        modelView.UpdateTheCountOfDescendantProcessorsForInstanceAndNormalAreas(updateCount);
    }

    public override void UpdateTheCountOfDescendantAthenaProcessorsForInstanceAndNormalAreas(int updateCount)
    {
        modelView.UpdateTheCountOfDescendantAthenaProcessorsForInstanceAndNormalAreas(updateCount);
    }

    /// <summary>
    /// Engraving setup and refresh run in the inner view.
    /// </summary>
    public override void SetupAreaForEngraving()
    {
        modelView.SetupAreaForEngraving();
    }

    public override void RefreshAreaForEngraving()
    {
        modelView.RefreshAreaForEngraving();
    }

    /// <summary>
    /// The descendant count and device properties are disposed and reset by the inner view.
    /// </summary>
    public override void DisposeDescendentCountProperties()
    {
        modelView.DisposeDescendentCountProperties();
    }

    public override void DisposeDescendantDeviceProperties()
    {
        modelView.DisposeDescendantDeviceProperties();
    }

    public override void ResetDescendantDeviceProperties()
    {
        modelView.ResetDescendantDeviceProperties();
    }

    /// <summary>
    /// Bulk level, fade and occupancy value updates run in the inner view for the given object
    /// type.
    /// </summary>
    public override void UpdateLevelValueForAllAreas(AssignObjectType assignObjectType)
    {
        modelView.UpdateLevelValueForAllAreas(assignObjectType);
    }

    public override void UpdateFadeValueForAllAreas(AssignObjectType assignObjectType)
    {
        modelView.UpdateFadeValueForAllAreas(assignObjectType);
    }

    public override void UpdateOccupancyStateValueForAllAreas()
    {
        modelView.UpdateOccupancyStateValueForAllAreas();
    }

    public override void UpdateNLOStateValueForAllAreas()
    {
        modelView.UpdateNLOStateValueForAllAreas();
    }

    public override void UpdateOccupiedLevelValueForAllAreas()
    {
        modelView.UpdateOccupiedLevelValueForAllAreas();
    }

    public override void UpdateUnoccupiedLevelValuesForAllAreas()
    {
        modelView.UpdateUnoccupiedLevelValuesForAllAreas();
    }

    /// <summary>
    /// Both overloads forward their arguments unchanged, the second one with its extra flag.
    /// </summary>
    public override void ResetIntegrationId(ObjectType objectType)
    {
        modelView.ResetIntegrationId(objectType);
    }

    public override void ResetIntegrationId(ObjectType objectType, bool value)
    {
        modelView.ResetIntegrationId(objectType, value);
    }

    public override void ResetIntegrationIdForHvacComponent(bool value)
    {
        modelView.ResetIntegrationIdForHvacComponent(value);
    }

    /// <summary>
    /// Resets the list that the read-only ProgrammableDevicesExceptUnprogrammedDimmers property
    /// returns.
    /// </summary>
    public override void ResetProgrammableDevicesExceptUnprogrammedDimmers()
    {
        modelView.ResetProgrammableDevicesExceptUnprogrammedDimmers();
    }

    /// <summary>
    /// Row-index updates for all areas and for this area both run in the inner view.
    /// </summary>
    public override void UpdateSelectedRowIndexForAllAreas()
    {
        modelView.UpdateSelectedRowIndexForAllAreas();
    }

    public override void UpdateSelectedRowIndexForArea()
    {
        modelView.UpdateSelectedRowIndexForArea();
    }

    /// <summary>
    /// The total comes from the inner view, counted for the given object type against the given
    /// zones.
    /// </summary>
    public override int TotalAssignableObjectAssignedOnBallastLink(AssignObjectType assignObjectType, ObservableCollection<ZoneModelView> assignedZonesOnBallastLink)
    {
        return modelView.TotalAssignableObjectAssignedOnBallastLink(assignObjectType, assignedZonesOnBallastLink);
    }

    /// <summary>
    /// Sensor count adjustment, with updateCount passed as given.
    /// </summary>
    public override void UpdateOccupancySensorCount(int updateCount)
    {
        modelView.UpdateOccupancySensorCount(updateCount);
    }

    /// <summary>
    /// These recalculate the completeness flags that the engraving properties above report.
    /// </summary>
    public override void UpdateIfAllDevicesAreCompletelyEngraved()
    {
        modelView.UpdateIfAllDevicesAreCompletelyEngraved();
    }

    public override void UpdateIfAllDevicesAreCompletelyFaceplateEngraved()
    {
        modelView.UpdateIfAllDevicesAreCompletelyFaceplateEngraved();
    }

    /// <summary>
    /// Property notifications for sensor mode are raised by the inner view.
    /// </summary>
    public override void FireSensorModeProperties()
    {
        modelView.FireSensorModeProperties();
    }
    /// <summary>
    /// Recomputes the spell-error flags on the inner view.
    /// </summary>
    public override void UpdateSpellErrorsProperties()
    {
        modelView.UpdateSpellErrorsProperties();
    }

    /// <summary>
    /// Internal recalculation of ordered button kits.
    /// </summary>
    internal override void UpdateButtonKitsOrdered()
    {
        modelView.UpdateButtonKitsOrdered();
    }

    /// <summary>
    /// Internal recalculation of ordered faceplates.
    /// </summary>
    internal override void UpdateFaceplateOrdered()
    {
        modelView.UpdateFaceplateOrdered();
    }

    /// <summary>
    /// Refreshes the engraving view state held by the inner view.
    /// </summary>
    public override void UpdateEngravingView()
    {
        modelView.UpdateEngravingView();
    }

    /// <summary>
    /// Recomputes the tri-state AreAllChildDevicesOrderedForEngraving flag.
    /// </summary>
    public override void RecalculateAreAllDevicesOrderedForEngraving()
    {
        modelView.RecalculateAreAllDevicesOrderedForEngraving();
    }

    /// <summary>
    /// Each reset forwards its argument, when it has one, so the inner view recalculates that
    /// count.
    /// </summary>
    public override void ResetDescendantSensorAssignedSwitchLegCountProperty(IDaylightableModelView daylightableModelView)
    {
        modelView.ResetDescendantSensorAssignedSwitchLegCountProperty(daylightableModelView);
    }

    public override void ResetDescendantInFixtureDaylightingZonableCountProperty()
    {
        modelView.ResetDescendantInFixtureDaylightingZonableCountProperty();
    }

    public override void ResetDescendantInFixtureDaylightingProgrammedZonableCountProperty()
    {
        modelView.ResetDescendantInFixtureDaylightingProgrammedZonableCountProperty();
    }

    public override void ResetDescendantDaliGroupAssignedZonableCountProperty(IZonableModelView zonableModelView)
    {
        modelView.ResetDescendantDaliGroupAssignedZonableCountProperty(zonableModelView);
    }

    /// <summary>
    /// Adjusts the third-party device count by the given value.
    /// </summary>
    public override void UpdateThirdPartyDeviceCount(int updateCount)
    {
        modelView.UpdateThirdPartyDeviceCount(updateCount);
    }

    /// <summary>
    /// The device and count are passed together so the inner view can update its property-change
    /// hooks and the assignable count in one call.
    /// </summary>
    public override void AddRemovePropertyChangeAndUpdateAssignableObjectCount(DeviceModelViewBase device, int countToUpdate)
    {
        modelView.AddRemovePropertyChangeAndUpdateAssignableObjectCount(device, countToUpdate);
    }

    /// <summary>
    /// The color temperature bounds are computed by the inner view and returned as unsigned 16-bit
    /// values.
    /// </summary>
    public override ushort MinValueOfColorTempHighEnd()
    {
        return modelView.MinValueOfColorTempHighEnd();
    }

    public override ushort MaxValueOfColorTempLowEnd()
    {
        return modelView.MaxValueOfColorTempLowEnd();
    }
    /// <summary>
    /// The subscribe flag is passed through, so the inner view handles both subscribing and
    /// unsubscribing for the command set.
    /// </summary>
    internal override void SubscribeIntegrationCommandSet(IntegrationCommandSet integrationCommandSet, bool subscribe)
    {
        modelView.SubscribeIntegrationCommandSet(integrationCommandSet, subscribe);
    }
}
