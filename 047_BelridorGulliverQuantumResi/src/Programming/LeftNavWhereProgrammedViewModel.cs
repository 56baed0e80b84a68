/*
 * Drives the where-programmed navigation tree. The user picks an assign object type; the view
 * model then builds the matching source collection (area tree, sequences, variables, time clocks,
 * shared presets or rentable spaces), selects the first programmed item and expands the areas
 * above it. The SelectedAssignObjectType setter is the hub: every change raises the list and view
 * notifications and, while selectDefaultItem is true, picks and expands a default node. Selection
 * events from other views, refresh events and variable collection changes all re-enter through
 * that setter. They briefly switch to DefinePreset to force a real change and clear
 * selectDefaultItem so an explicitly chosen node replaces the default. The two bool fields act as
 * call-scoped flags and are set back to true at the end of each method that clears them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Tree view model whose selection and expansion are stored per UIContext through the
    /// IsSelected and IsExpanded indexers, so this tree marks nodes only for its own context.
    /// </summary>
    public class LeftNavWhereProgrammedViewModel : TreeViewModel
    {
        #region Private Fields

        /// <summary>
        /// List of supported objects in the where programmed page.
        /// </summary>
        private readonly ICollection<AssignObjectType> allassignableObjectTypeList = new List<AssignObjectType>
                                                  {
                                                      AssignObjectType.LightingDevice,
                                                      AssignObjectType.Areas,
                                                      AssignObjectType.Keypad,
                                                      AssignObjectType.DaylightSensorDevice,
                                                      AssignObjectType.Pedals,
                                                      AssignObjectType.Keypads,
                                                      AssignObjectType.IRReceivers,
                                                      AssignObjectType.QSIODevice,
                                                      AssignObjectType.PresetAssignments,
                                                      AssignObjectType.Variables,
                                                      AssignObjectType.SensorDevice,
                                                      AssignObjectType.Sensors,
                                                      AssignObjectType.TimeClocks,
                                                      AssignObjectType.SequenceTasks,
                                                      AssignObjectType.HelpButton,
                                                      AssignObjectType.WholeHouseControls,
                                                      AssignObjectType.OccupancyGroups,
                                                      AssignObjectType.WholeHouse,
                                                      AssignObjectType.AntennaDevice,
                                                      AssignObjectType.SmartKeypad,
                                                      AssignObjectType.NaturalLightOptimizerDevice,
                                                      AssignObjectType.SharedPresets,
                                                      AssignObjectType.RentableSpaces
                                                  };

        /// <summary>
        /// Selected assign object type from the assignable list.
        /// </summary>
        private AssignObjectType selectedAssignObjectType;

        /// <summary>
        /// Cache for ProjectCollectionView; built on the first read and reused afterwards.
        /// </summary>
        private List<ProjectModelView> projectModelViews;

        /// <summary>
        /// Gets or sets whether to select the default item. 
        /// </summary>
        private bool selectDefaultItem = true;

        /// <summary>
        /// Gets or sets whether to expand when required while selecting a new item.
        /// </summary>
        private bool expandSelectedNode = true;

        #endregion

        public ICommand SelectedProcessorSystemChangedCommand { get; private set; }

        #region Protected Methods

        /// <summary>
        /// Wires three inbound paths: a general where-programming refresh, item selection from
        /// other views limited to the WhereProgrammed context, and an area collection refresh
        /// limited to the DefineSequences context.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            SubscribeToUICommunicationEvent(
                OnRefreshingWhereProgramming, QuantumResiUICommunicationType.RefreshWhereProgramming);

            // The filter drops events from other UI contexts and events with null data, so
            // OnProgrammbleItemSelected always receives a non-null Data.
            SubscribeToEvent<WhereProgrammedObjectSelectionEvent<DomainObjectModelViewBase>, UIEventArgs<DomainObjectModelViewBase>>(
                 OnProgrammbleItemSelected, args => (((UIEventArgs<DomainObjectModelViewBase>)args).UIContext == QuantumResiUIContext.WhereProgrammed) && (args.Data != null));

            // Only refreshes raised from the sequence definition context reach
            // RefreshAreasCollectionView, which ignores its argument and runs the full refresh.
            SubscribeToUICommunicationEvent(RefreshAreasCollectionView, QuantumResiUICommunicationType.RefreshAreaCollectionView,
                args => ((UIEventArgs<object>)args).UIContext == QuantumResiUIContext.DefineSequences);
        }

        #endregion

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // Expansion is off while the first type is chosen, so the default node is selected at
            // start-up but the tree stays collapsed; the flag is restored right after.
            expandSelectedNode = false;
            // FirstOrDefault yields the enum's default value when the filtered list is empty; the
            // setter acts only if that differs from the current value.
            SelectedAssignObjectType = AssignableObjectTypeList.FirstOrDefault();
            expandSelectedNode = true;

            // Removing before adding means a repeated Initialize leaves one listener on the
            // variable collection rather than two.
            this.RemovePropertyChangeListener(ApplicationViewModel.Instance.SelectedRootAreaParentModelView.VariableModelViewCollectionWithoutVacationMode,
                VariableModelViewCollectionWithoutVacationMode_PropertyChanged); 
            this.AddPropertyChangeListener(ApplicationViewModel.Instance.SelectedRootAreaParentModelView.VariableModelViewCollectionWithoutVacationMode,
                VariableModelViewCollectionWithoutVacationMode_PropertyChanged);
        }

        #region Public Properties

        /// <summary>
        /// Gets or sets the selected assign object type.
        /// </summary>
        /// <value>The selected assign object type.</value>
        public AssignObjectType SelectedAssignObjectType
        {
            get { return selectedAssignObjectType; }
            set
            {
                // Assigning the current value does nothing, which is why callers switch to
                // DefinePreset first when they need the notifications and default selection to run
                // again.
                if (selectedAssignObjectType != value)
                {
                    selectedAssignObjectType = value;
                    // When selectDefaultItem is false the caller selects a node itself, so the
                    // current node is left alone here.
                    if (selectDefaultItem)
                    {
                        //Area and whole house are the only ones without a default HasAssignPresets so they have to be explicitly set to null to clear out stale HasAssignPresets
                        if (selectedAssignObjectType == AssignObjectType.Areas || selectedAssignObjectType == AssignObjectType.WholeHouse) 
                        {
                            SelectedNode = null;
                        }
                    }
                    RaisePropertyChangedEvent("SelectedAssignObjectType");
                    // AreasCollectionView is re-read because its grouping depends on the source
                    // collection for the new type.
                    RaisePropertyChangedEvent("AreasCollectionView");
                    // Runs last so the default node is picked from the source collection of the
                    // type just stored.
                    SelectAndExpandTreeNode();
                }
            }
        }

        /// <summary>
        /// Gets all types of objects that can be assigned.
        /// </summary>
        /// <value>The list of objects that can be assigned.</value>
        public virtual ICollection<AssignObjectType> AssignableObjectTypeList
        {
            get
            {
                // The helper is called on every read, so the offered types follow the current
                // state of the selected root area parent.
                var list = AssignableObjectHelper.GetAssignableObjectTypeList(ApplicationViewModel.Instance.SelectedRootAreaParentModelView, allassignableObjectTypeList);

                // For Quantum or MyRoom products, occupancy groups are offered only while at least
                // one group is programmed; with three groups and none programmed, OccupancyGroups
                // is removed.
                if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct() && !ApplicationViewModel.Instance.SelectedRootAreaParentModelView.OccupancyGroupModelViewCollection.Any(occGroup => occGroup.IsProgrammed))
                {
                    list.Remove(AssignObjectType.OccupancyGroups);
                }

                return list;
            }
        }

        /// <summary>
        /// Specifies the collection for the project.
        /// </summary>
        public ICollection ProjectCollectionView
        {
            // Exposes the project singleton as a one-item list so it can be bound as a collection.
            get { return projectModelViews ?? (projectModelViews = new List<ProjectModelView> { ProjectModelView.GetInstance }); }
        }

        /// <summary>
        /// Specifies the collectionview source.
        /// </summary>
        public override ICollection SourceCollection
        {
            get
            {
                // Reading SourceCollection has a side effect: for area-based sources the first
                // top-level area is expanded in this UIContext on every read, including the reads
                // made by AreasCollectionView and SelectFirstAssignableItem.
                var (expandRoot, sourceCollection) = GetSourceCollectionInternal();

                if (expandRoot)
                {
                    ApplicationViewModel.Instance.SelectedRootAreaParentModelView.AreaModelViewCollection[0].IsExpanded[UIContext] = true;
                }

                return sourceCollection;
            }
        }

        /// <summary>
        /// Gets the source collection internal.
        /// </summary>
        /// <returns></returns>
        private (bool expandRoot, ICollection source) GetSourceCollectionInternal()
        {
            IRootAreaParentModelView rootParent = ApplicationViewModel.Instance.SelectedRootAreaParentModelView;
            // Each type maps to the collection it is shown from. Any type without its own case,
            // including Areas, Keypad, the sensor types, OccupancyGroups,
            // NaturalLightOptimizerDevice and DefinePreset, shows the area tree and asks for the
            // root to be expanded.
            switch (SelectedAssignObjectType)
            {
                case AssignObjectType.Variables:
                    return (false, rootParent.VariableModelViewCollectionWithoutVacationMode.Values);

                case AssignObjectType.SequenceTasks:
                    // Combines the root parent's own sequences with those of every non-instance
                    // leaf area; Union drops a sequence found by both parts, and ToList gives a
                    // concrete list for the view to inspect.
                    return (false, rootParent.SequenceModelViewCollection.Union(
                            rootParent.RootAreaModelView.ChildLeafAreaModelViewList.Where(area => !area.IsInstanceArea)
                            .SelectMany(area => area.SequenceModelViewCollection)).ToList());

                case AssignObjectType.WholeHouseControls:
                    return (false, ProjectModelView.GetInstance.DomainModelView.GetSequenceOfTypeAsModelViewCollection(ObjectType.WholeHouseControl));

                case AssignObjectType.SharedPresets:
                    {
                        // Quantum and MyRoom products show the area tree for shared presets; other
                        // products list the processor system's shared presets directly.
                        if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
                        {
                            return (true, rootParent.AreaModelViewCollection);
                        }

                        return (false, ((IRootAreaParentModelView)ApplicationViewModel.Instance.SelectedRootAreaParentModelView as ProcessorSystemModelView).SharedPresetModelViewCollection);
                    }

                case AssignObjectType.TimeClocks:
                    return (false, ProjectModelView.GetInstance.DomainModelView.TimeClockModelViewCollectionWithoutVacationMode.Values);

                case AssignObjectType.HelpButton:
                    // The help button view shows a single node, the vacation mode time clock,
                    // wrapped in a one-item list.
                    return (false, new List<TimeClockModelView> { ProjectModelView.GetInstance.DomainModelView.VacationModeTimeClock });

                case AssignObjectType.RentableSpaces:
                    // Rentable spaces are gathered from every processor system in the project, not
                    // only from the selected one.
                    return (false, ProjectModelView.GetInstance.ProcessorSystemsCollection.SelectMany(system => system.RentableSpaceModelViewCollection).ToList());
                default:
                    return (true, rootParent.AreaModelViewCollection);
            }
        }
        
        /// <summary>
        /// Gets the selection items collection.
        /// </summary>
        public override IEnumerable AreasCollectionView
        {
            get
            {
                // WPF returns the same default view for the same collection, so grouping set here
                // applies to the view the tree is bound to.
                var listCollectionView = CollectionViewSource.GetDefaultView(base.AreasCollectionView);
                // Grouping by SequenceType is applied only when the source's queryable element
                // type is exactly SequenceModelView. AsQueryable takes that type from the
                // IEnumerable<T> the collection implements, so a list typed to a base class is not
                // grouped.
                if (SourceCollection.AsQueryable().ElementType == typeof(SequenceModelView))
                {
                    // Clearing first keeps repeated reads from stacking more than one SequenceType
                    // group description.
                    listCollectionView.GroupDescriptions.Clear();
                    listCollectionView.GroupDescriptions.Add(new PropertyGroupDescription("SequenceType"));
                }
                else if (listCollectionView.GroupDescriptions.Count > 0)
                {
                    // Grouping left over from the sequence list is removed when another type is
                    // shown; the count check skips the clear when there is nothing to remove.
                    listCollectionView.GroupDescriptions.Clear();
                }

                return listCollectionView;
            }
        }

        #endregion

        /// <summary>
        /// Called when [selected item changed].
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        protected override void SelectedItemChanged(object parameter)
        {
            // For occupancy groups and natural light optimizers the tree shows areas, so a clicked
            // area is replaced by the group or optimizer it holds. If the area has none, parameter
            // becomes null and null is passed on.
            var selectedproxyNode = parameter as AreaModelView;
            if (SelectedAssignObjectType == AssignObjectType.OccupancyGroups && selectedproxyNode != null)
            {
                parameter = selectedproxyNode.OccupancyGroupModelView;
            }
            else if (SelectedAssignObjectType == AssignObjectType.NaturalLightOptimizerDevice && selectedproxyNode != null)
            {
                parameter = selectedproxyNode.NaturalLightOptimizer;
            }

            // Re-selecting the current node is ignored, so callers that must force a re-selection
            // first set SelectedNode to null or select another node.
            if (SelectedNode != parameter)
            {
                if (SelectedNode != null)
                {
                    // The old node is unmarked first so only one node carries IsSelected in this
                    // UIContext.
                    SelectedNode.IsSelected[UIContext] = false;
                }

                var selectedArea = parameter as AreaModelView;
                // Hands the area's group or optimizer to the base in place of the area whenever an
                // area still arrives here for those types.
                if (SelectedAssignObjectType == AssignObjectType.OccupancyGroups && selectedArea != null && selectedArea.OccupancyGroupModelView != null)
                {
                    base.SelectedItemChanged(selectedArea.OccupancyGroupModelView);
                }
                else if (SelectedAssignObjectType == AssignObjectType.NaturalLightOptimizerDevice && selectedArea != null && selectedArea.NaturalLightOptimizer != null)
                {
                    base.SelectedItemChanged(selectedArea.NaturalLightOptimizer);
                }
                else
                {
                    base.SelectedItemChanged(parameter);
                }

                // After the base has stored the new node, the highlight goes on the area that
                // represents it: the first associated area for an occupancy group, the associated
                // area for an optimizer, or otherwise the node itself.
                if (SelectedNode != null)
                {
                    var occGroup = SelectedNode as OccupancyGroupModelView;
                    var natModelView = SelectedNode as NaturalLightOptimizerModelView;
                    if (SelectedAssignObjectType == AssignObjectType.OccupancyGroups && occGroup != null)
                    {
                        var area = (occGroup.AssociatedArea).FirstOrDefault();
                        if (area != null)
                        {
                            area.IsSelected[UIContext] = true;
                            // Returns early so the group node itself is not marked; if the group
                            // has no associated area, nothing is marked at all.
                            return;
                        }
                    }
                    else if (SelectedAssignObjectType == AssignObjectType.NaturalLightOptimizerDevice && natModelView != null)
                    {
                        var area = natModelView.AssociatedArea;
                        if (area != null)
                        {
                            area.IsSelected[UIContext] = true;
                            return;
                        }
                    }
                    else
                    {
                        SelectedNode.IsSelected[UIContext] = true;
                    }
                }
            }
        }

        private void RefreshAssignableObjectTypeList()
        {
            // Notifies first so the bound list re-reads the filtered types before the fallback
            // below.
            RaisePropertyChangedEvent("AssignableObjectTypeList");
            // If the current type was filtered out, for example OccupancyGroups after no group is
            // programmed any more, the first remaining type is chosen, and that runs the setter's
            // default selection.
            if (!AssignableObjectTypeList.Contains(SelectedAssignObjectType))
            {
                SelectedAssignObjectType = AssignableObjectTypeList.FirstOrDefault();
            }
        }

        private void SelectAndExpandTreeNode()
        {
            // Skipped while a caller has cleared selectDefaultItem to select a specific node
            // itself.
            if (selectDefaultItem)
            {
                SelectFirstAssignableItem();
                // Expansion needs a selected node, because ExpandTreeNode reads
                // SelectedNode.ParentModelView directly.
                if (SelectedNode != null)
                {
                    ExpandTreeNode();
                }
            }
        }

        private void OnProgrammbleItemSelected(UIEventArgs<DomainObjectModelViewBase> eventArgs)
        {
            // Works out which assign object type shows the incoming item. It then switches to that
            // type without default selection and selects and expands the item itself.
            var assignableModelView = eventArgs.Data as AssignableObjectModelViewBase;
            // DefinePreset is the result when no rule below matches; it is not in the offered
            // list, yet an item with an unmatched control type ends with that type selected.
            var objecttoAssign = AssignObjectType.DefinePreset;
            PresetAssignmentModelView presetAssignmentModelView = eventArgs.Data as PresetAssignmentModelView;
            DomainObjectModelViewBase Objecttobeselected = eventArgs.Data;
            // A preset assignment is unwrapped to the object it belongs to, which becomes both the
            // item to classify and the node to select.
            if (presetAssignmentModelView != null)
            {
                assignableModelView = presetAssignmentModelView.AssignableObjectModelView;
                Objecttobeselected = presetAssignmentModelView.AssignableObjectModelView;
            }

            // Tells the view to re-read the offered types before switching to one of them.
            RaisePropertyChangedEvent("AssignableObjectTypeList");
            // Presets map to SharedPresets before any control type is looked at.
            if (Objecttobeselected is PresetModelView)
            {
                objecttoAssign = AssignObjectType.SharedPresets;
            }
            else
            {
                if (assignableModelView != null)
                {
                    // Whole house controls and the vacation mode time clock are recognised by
                    // object type and clock type, ahead of the control type switch.
                    if (assignableModelView.ObjectType == ObjectType.WholeHouseControl)
                    {
                        objecttoAssign = AssignObjectType.WholeHouseControls;
                    }
                    else
                    {
                        var timeClockModelView = assignableModelView as TimeClockModelView;
                        if (timeClockModelView != null && timeClockModelView.TimeClockType == TimeClockType.VacationMode)
                        {
                            objecttoAssign = AssignObjectType.HelpButton;
                        }
                        else
                        {
                            switch (assignableModelView.ControlType)
                            {
                                case ControlType.AreaController:
                                    // Scene buttons map to WholeHouse when the assignment is
                                    // programmed for Hyperion or the area's scene is not
                                    // programmed, and to Areas otherwise. For example, an area
                                    // with IsSceneProgrammed true and no preset assignment gives
                                    // Areas, while IsSceneProgrammed false gives WholeHouse.
                                    objecttoAssign = ((presetAssignmentModelView != null && presetAssignmentModelView.IsPresetAssignmentProgrammedForHyperion) || !((AreaModelView)assignableModelView).IsSceneProgrammed) ? AssignObjectType.WholeHouse : AssignObjectType.Areas;
                                    break;
                                case ControlType.RemoteControl:
                                case ControlType.WallPlateControl:
                                case ControlType.ControlStation:
                                    objecttoAssign = AssignObjectType.Keypad;
                                    break;
                                case ControlType.Variable:
                                    objecttoAssign = AssignObjectType.Variables;
                                    break;
                                case ControlType.TimeClockState:
                                    objecttoAssign = AssignObjectType.TimeClocks;
                                    break;
                                case ControlType.Sequencer:
                                case ControlType.SequencerOpenCloseStop:
                                    objecttoAssign = AssignObjectType.SequenceTasks;
                                    break;
                                case ControlType.Lighting:
                                case ControlType.Motor:
                                case ControlType.Shade:
                                case ControlType.Fan:
                                case ControlType.AudioZoneVolumeControl:
                                case ControlType.AudioZoneMuteControl:
                                case ControlType.HeatingVentilationAirConditioning:
                                case ControlType.Audio:
                                    // All these output control types share the LightingDevice
                                    // view.
                                    objecttoAssign = AssignObjectType.LightingDevice;
                                    break;
                                case ControlType.HelpButton:
                                    // The HelpButton control type is shown under AntennaDevice;
                                    // the HelpButton assign type is used only for the vacation
                                    // mode clock above.
                                    objecttoAssign = AssignObjectType.AntennaDevice;
                                    break;
                                case ControlType.Daylight:
                                    objecttoAssign = AssignObjectType.DaylightSensorDevice;
                                    break;
                                case ControlType.Pass:
                                case ControlType.Pedal:
                                    objecttoAssign = AssignObjectType.Pedals;
                                    break;
                                case ControlType.Keypad:
                                    objecttoAssign = AssignObjectType.Keypads;
                                    break;
                                case ControlType.IRReceiver:
                                case ControlType.IRRemote:
                                    objecttoAssign = AssignObjectType.IRReceivers;
                                    break;
                                case ControlType.ContactClosureInput:
                                    objecttoAssign = AssignObjectType.QSIODevice;
                                    break;
                                case ControlType.PresetAssignment:
                                    objecttoAssign = AssignObjectType.PresetAssignments;
                                    break;
                                case ControlType.OccupancySensor:
                                case ControlType.VacancySensor:
                                case ControlType.TemperatureSensor:
                                case ControlType.HumiditySensor:
                                case ControlType.WindSensor:
                                case ControlType.RainSensor:
                                case ControlType.SunSensor:
                                case ControlType.ShadowSensor:
                                case ControlType.MotionSensor:
                                case ControlType.LightLevelSensor:
                                case ControlType.WindowSensor:
                                    objecttoAssign = AssignObjectType.SensorDevice;
                                    break;
                                case ControlType.Sensor:
                                    objecttoAssign = AssignObjectType.Sensors;
                                    break;
                                case ControlType.OccupancyGroup:
                                    objecttoAssign = AssignObjectType.OccupancyGroups;
                                    break;
                                case ControlType.SmartKeypad:
                                    objecttoAssign = AssignObjectType.SmartKeypad;
                                    break;
                                case ControlType.NaturalLightOptimizer:
                                    objecttoAssign = AssignObjectType.NaturalLightOptimizerDevice;
                                    break;
                            }
                        }
                    }
                }
            }

            // When the view already shows the target type, a brief switch to DefinePreset makes
            // the next assignment a real change so the notifications fire again. This switch runs
            // with default selection on, so the root area is selected for a moment.
            if (SelectedAssignObjectType == objecttoAssign)
            {
                SelectedAssignObjectType = AssignObjectType.DefinePreset;
            }

            // For an area that is already the selected node, the selection is cleared so the
            // SelectedItemChanged call below is not ignored as a repeat.
            if (assignableModelView is AreaModelView && SelectedNode == Objecttobeselected)
            {
                SelectedNode = null;
            }
            
            // Default selection is suppressed while switching so the first programmed item does
            // not replace the requested one.
            selectDefaultItem = false;
            SelectedAssignObjectType = objecttoAssign;
            selectDefaultItem = true;
            // Selects the requested item explicitly, then expands the areas leading to it.
            SelectedItemChanged(Objecttobeselected);

            if (SelectedNode != null)
            {
                ExpandTreeNode();
            }
        }

        private void SelectFirstAssignableItem()
        {
            DomainObjectModelViewBase nodeToSelect;
            // Picks the first programmed item for list-based types, and the root area for
            // tree-based types.
            switch (SelectedAssignObjectType)
            {
                case AssignObjectType.TimeClocks:
                case AssignObjectType.SequenceTasks:
                case AssignObjectType.Variables:
                case AssignObjectType.HelpButton:
                case AssignObjectType.WholeHouseControls:
                    // Every entry in these sources must be an AssignableObjectModelViewBase, as
                    // Cast throws on any other element; if none is programmed, null is selected.
                    nodeToSelect = SourceCollection.Cast<AssignableObjectModelViewBase>().FirstOrDefault(assignableItem => assignableItem.IsProgrammed);
                    break;
                case AssignObjectType.SharedPresets:
                    // Presets applied on programming are searched only for products passing
                    // IsQuantumResiOrRadioRa3; for other products the root area is selected.
                    if (CurrentProductType.IsQuantumResiOrRadioRa3())
                        nodeToSelect = SourceCollection.Cast<PresetModelView>().FirstOrDefault(presetModelView => presetModelView.IsAppliedOnProgramming);
                    else
                        nodeToSelect = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
                    break;
                case AssignObjectType.OccupancyGroups:
                    var areaList = SourceCollection.Cast<AreaModelView>();
                    // Tries leaf areas below each top-level area, then top-level areas that are
                    // leaves themselves, and takes the first whose occupancy group is programmed;
                    // Union removes an area found by both parts. For example, top area A with
                    // leaves A1 and A2, followed by a leaf B, is tried as A1, A2 and then B.
                    nodeToSelect = areaList.SelectMany(area => area.GetAllLeafAreas(false)).Union(areaList.Where(area => area.IsLeaf)).FirstOrDefault(leafArea => leafArea.OccupancyGroupModelView != null && leafArea.OccupancyGroupModelView.IsProgrammed);
                    break;
                case AssignObjectType.NaturalLightOptimizerDevice:
                    var naturalLightAreaList = SourceCollection.Cast<AreaModelView>();
                    // Same search as for occupancy groups; HasAssignedNLO is tested first, so
                    // NaturalLightOptimizer is read only for areas that have one.
                    nodeToSelect = naturalLightAreaList.SelectMany(area => area.GetAllLeafAreas(false)).Union(naturalLightAreaList.Where(area => area.IsLeaf)).FirstOrDefault(leafArea => leafArea.HasAssignedNLO && leafArea.NaturalLightOptimizer.IsProgrammed);
                    break;
                default:
                    nodeToSelect = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
                    break;
            }

            // Going through SelectedItemChanged instead of setting SelectedNode keeps the
            // IsSelected flags and the area highlight for groups and optimizers in step; a null
            // result is passed on as well.
            SelectedItemChanged(nodeToSelect);
        }

        private void ExpandTreeNode()
        {
            // Turned off during Initialize so the start-up selection leaves the tree collapsed.
            if (expandSelectedNode)
            {
                // Finds the area to open so the selected node becomes visible. That is the node
                // itself if it is an area, otherwise its parent area, or the area above an
                // enclosure or control station.
                var nodeTobeExpanded = SelectedNode as AreaModelView;
                if (nodeTobeExpanded == null &&
                        SelectedNode.ParentModelView is AreaModelView)
                {
                    nodeTobeExpanded = (AreaModelView)SelectedNode.ParentModelView;
                }
                else if (SelectedNode.ParentModelView is EnclosureModelView)
                {
                    // For enclosures and control stations the grandparent is cast to AreaModelView
                    // and opened.
                    nodeTobeExpanded = (AreaModelView)SelectedNode.ParentModelView.ParentModelView;
                }
                else if (SelectedNode.ParentModelView is ControlStationModelView)
                {
                    nodeTobeExpanded = (AreaModelView)SelectedNode.ParentModelView.ParentModelView;
                }
                else if (SelectedNode is DeviceSensorAssociationModelView)
                {
                    var deviceSensorAssociation = (SelectedNode as DeviceSensorAssociationModelView);
                    // Device-sensor associations are placed through their nearest AreaControl
                    // ancestor, and their HVAC zone, when present, is opened as well.
                    nodeTobeExpanded = SelectedNode.GetAncestorObject(ObjectType.Area) as AreaModelView;
                    var hvacZone = deviceSensorAssociation.AssociatedHVACZone;
                    if (hvacZone != null)
                    {
                        hvacZone.IsExpanded[UIContext] = true;
                    }
                }
                else if (SelectedNode is OccupancyGroupModelView)
                {
                    var occGroup = SelectedNode as OccupancyGroupModelView;
                    if (occGroup != null)
                    {
                        // An occupancy group opens the first of its associated areas, the same
                        // area SelectedItemChanged highlights.
                        nodeTobeExpanded = occGroup.AssociatedArea.FirstOrDefault();
                    }
                }
                else
                {
                    // An area whose parent is neither an enclosure nor a control station reaches
                    // this last branch and keeps itself as the node to open, because it is not an
                    // optimizer.
                    var natGroup = SelectedNode as NaturalLightOptimizerModelView;
                    if (natGroup != null)
                    {
                        nodeTobeExpanded = natGroup.AssociatedArea;
                    }
                }

                if (nodeTobeExpanded != null)
                {
                    nodeTobeExpanded.IsExpanded[UIContext] = true;
                    // Every ancestor is opened too, since an expanded area inside a collapsed
                    // parent stays hidden.
                    ExpandParentTreeNode(nodeTobeExpanded);
                }
            }
        }

        private void ExpandParentTreeNode(AreaModelView areaModelView)
        {
            // Recurses up to the root. For C under B under root A, the caller opens C, this opens
            // B and then A, and stops at A because it is the root.
            if (!areaModelView.IsRoot)
            {
                var parentArea = areaModelView.ParentAreaModelView;
                parentArea.IsExpanded[UIContext] = true;
                ExpandParentTreeNode(parentArea);
            }
        }

        private void RefreshAreasCollectionView(UIEventArgs args)
        {
            // The event arguments are not used; the refresh is the same as for the other refresh
            // sources.
            RefreshWhereProgramming();
        }

        private void RefreshWhereProgramming()
        {
            // Re-reads the tree source before re-running the selection for the current type.
            RaisePropertyChangedEvent("AreasCollectionView");
            OnRefreshingWhereProgramming(null);
        }

        private void VariableModelViewCollectionWithoutVacationMode_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            // Any property change on the variable collection triggers the full refresh, whichever
            // type is shown.
            RefreshWhereProgramming();
        }

        /// <summary>
        /// Rebuilds the view for the current type while keeping the node the user had selected.
        /// </summary>
        private void OnRefreshingWhereProgramming(UIEventArgs args)
        {
            // Runs first so a type that is no longer offered is replaced before it is saved as the
            // type to restore.
            RefreshAssignableObjectTypeList();

            var currentNode = SelectedNode;
            var assignableObjecttype = SelectedAssignObjectType;
            // Switching away and back forces the setter to run again; the switch to DefinePreset
            // itself selects the root area because default selection is still on.
            SelectedAssignObjectType = AssignObjectType.DefinePreset;
            if (null != currentNode)
            {
                // With a node to restore, default selection is off for the switch back; with none,
                // it stays on and the first programmed item is picked.
                selectDefaultItem = false;
            }
            SelectedAssignObjectType = assignableObjecttype;
            if (null != currentNode)
            {
                // Reselects the saved node; if that node is the root area picked by the
                // intermediate switch, it is already selected and the call does nothing.
                SelectedItemChanged(currentNode);
                if (SelectedNode != null)
                {
                    ExpandTreeNode();
                }
            }

            // Restored in every case, including when it was never cleared.
            selectDefaultItem = true;
        }
    }
}
