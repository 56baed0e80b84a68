/*
 * Backs the popup that assigns the selected natural show's curve guides to areas or zones, or
 * removes them. Messenger events set the selected show and refresh the list when the program
 * action returns to NaturalShow. The popup closes when the action changes to anything else or the
 * application main tab is deselected. AssignableObjectCollection is rebuilt on every read from the
 * current assignment type: either top-level areas that have natural-show zones somewhere below
 * them, or the zones of one chosen leaf area. The predicates IsAssignableObjectAssigned and
 * ShouldShowAssignableObject are re-announced through property changes whenever their answers may
 * differ.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class NaturalShowCurveGuideAssignPopupViewModel : ViewModelBase
    {
        /// <summary>
        /// The show whose curve guides decide the assigned state; a collection listener follows
        /// whichever show is held here.
        /// </summary>
        private NaturalShowModelView selectedNaturalShow;

        /// <summary>
        /// Gets Selected Natural Show.
        /// </summary>
        public NaturalShowModelView SelectedNaturalShow
        {
            get
            {
                return selectedNaturalShow;
            }

            // The listener is detached from the old show's curve-guide collection before the new
            // one is attached, so removals in a show that is no longer selected stop raising
            // notifications here.
            private set
            {
                if (selectedNaturalShow != value)
                {
                    if (selectedNaturalShow != null)
                    {
                        RemoveCollectionChangeListener(
                            selectedNaturalShow.NaturalShowCurveGuideModelViewCollection,
                            NaturalShowCurveGuideModelViewCollection_CollectionChanged);
                    }

                    selectedNaturalShow = value;

                    if (selectedNaturalShow != null)
                    {
                        AddCollectionChangeListener(
                            selectedNaturalShow.NaturalShowCurveGuideModelViewCollection,
                            NaturalShowCurveGuideModelViewCollection_CollectionChanged);
                    }

                    RaisePropertyChangedEvent(nameof(SelectedNaturalShow));
                }
            }
        }

        /// <summary>
        /// Built lazily on first read and reused, holding Area then Zone.
        /// </summary>
        private List<AssignmentTypeEnum> assignmentTypes;

        /// <summary>
        /// Gets Assignment Types.
        /// </summary>
        public IEnumerable<AssignmentTypeEnum> AssignmentTypes
        {
            get
            {
                if (assignmentTypes == null)
                {
                    assignmentTypes = new List<AssignmentTypeEnum>();
                    assignmentTypes.Add(AssignmentTypeEnum.Area);
                    assignmentTypes.Add(AssignmentTypeEnum.Zones);
                }

                return assignmentTypes;
            }
        }

        private AssignmentTypeEnum selectedAssignmentType;

        /// <summary>
        /// Gets or sets Selected Assignment Type.
        /// </summary>
        public AssignmentTypeEnum SelectedAssignmentType
        {
            get
            {
                return selectedAssignmentType;
            }

            set
            {
                if (selectedAssignmentType != value)
                {
                    selectedAssignmentType = value;

                    // Switching to Zone picks the first eligible leaf area; switching to Area
                    // leaves SelectedAreaForZones as it was.
                    UpdateSelectedAreaForZonesAssignmentType();

                    RaisePropertyChangedEvent(nameof(SelectedAssignmentType));
                    // AssignableObjectCollection is computed on read, so the view re-reads it only
                    // after this explicit notification.
                    RaisePropertyChangedEvent(nameof(AssignableObjectCollection));
                }
            }
        }

        private AreaModelView selectedAreaForZones;

        /// <summary>
        /// Gets selected area for zones.
        /// </summary>
        public AreaModelView SelectedAreaForZones
        {
            get
            {
                return selectedAreaForZones;
            }

            // Clears IsSelected in this popup's UIContext on the previous area and sets it on the
            // new one, so through this setter only one area at a time is marked. The zone list
            // depends on this area, so it is re-announced too.
            private set
            {
                if (selectedAreaForZones != value)
                {
                    if (selectedAreaForZones != null)
                    {
                        selectedAreaForZones.IsSelected[UIContext] = false;
                    }

                    selectedAreaForZones = value;

                    if (selectedAreaForZones != null)
                    {
                        selectedAreaForZones.IsSelected[UIContext] = true;
                    }

                    RaisePropertyChangedEvent(nameof(SelectedAreaForZones));
                    RaisePropertyChangedEvent(nameof(AssignableObjectCollection));
                }
            }
        }

        /// <summary>
        /// Gets Assignable Object Collection.
        /// </summary>
        public IEnumerable<AssignableObjectModelViewBase> AssignableObjectCollection
        {
            get
            {
                // A new list is built on every read, so callers get a snapshot that reflects later
                // changes only after a fresh property-change notification.
                List<AssignableObjectModelViewBase> assignableObjectCollection = new List<AssignableObjectModelViewBase>();

                if (SelectedAssignmentType == AssignmentTypeEnum.Area)
                {
                    // Area mode lists only the root area's direct children that pass
                    // ShouldShowAssignableObject; for example, with children A and B where only B
                    // has a leaf with natural-show zones, the result is just B.
                    assignableObjectCollection
                            .AddRange
                            (ApplicationViewModel
                        .Instance
                        .SelectedRootAreaParentModelView
                        .RootAreaModelView
                        .AreaModelViewCollection
                        .Where(area => ShouldShowAssignableObject(area)));
                }
                else if (SelectedAreaForZones != null)
                {
                    // Zone mode with no area chosen (no eligible leaf found) yields an empty list.
                    assignableObjectCollection.AddRange(SelectedAreaForZones.GetNaturalShowZones());
                }

                return assignableObjectCollection;
            }
        }

        /// <summary>
        /// Gets a value indicating whether To Show Assignable Object.
        /// </summary>
        public Predicate<object> ShouldShowAssignableObject
        {
            get
            {
                // True only for an AreaModelView where at least one area from
                // GetAllLeafAreas(true) has natural-show zones; the search stops at the first such
                // leaf. Any other object, including a zone, gives false.
                return new Predicate<object>((object modelView) =>
                {
                    if (modelView is AreaModelView area)
                    {
                        foreach (var leafArea in area.GetAllLeafAreas(true))
                        {
                            if (leafArea.GetNaturalShowZones().Any())
                            {
                                return true;
                            }
                        }
                    }

                    return false;
                });
            }
        }

        /// <summary>
        /// Gets a value indicating whether Assignable Object can be assigned to Natural Show.
        /// </summary>
        public Predicate<object> IsAssignableObjectAssigned
        {
            get
            {
                // An object counts as assigned when any curve guide of the selected show holds it
                // as its AssignableObjectModelView, compared with Equals.
                return new Predicate<object>((object modelView) =>
                {
                    return SelectedNaturalShow.NaturalShowCurveGuideModelViewCollection.Any((nscg) => nscg.AssignableObjectModelView.Equals(modelView));
                });
            }
        }

        /// <inheritdoc />
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            // Commands are created here and read by the view through the get-only properties
            // below.
            CloseAssignmentViewCommand = new DelegateCommand<object>(CloseAssignmentView);
            AssignUnassignAssignableCommand = new DelegateCommand<object>(AssignUnassignAssignable);
            ExpandCollapseAllCommand = new DelegateCommand<object>(ExplandCollapseAll);
            SelectedAreaForZonesChangedCommand = new DelegateCommand<AreaModelView>(SelectedAreaForZonesChanged);
        }

        /// <inheritdoc />
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // Only program-action changes in the Programming context reach OnProgramActionChanged.
            SubscribeToEvent<ActionSelectorChangedEvent<ProgramAction>, UIEventArgs<ProgramAction>>(
                OnProgramActionChanged,
                args => args.UIContext == UIContext.Programming,
                false);

            // Deselecting the application main tab closes the popup; CloseAssignmentView ignores
            // its argument, so it serves as both command and event handler.
            SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(
                CloseAssignmentView,
                args => args.UIContext == UIContext.Application && args.Data is ApplicationMainTab,
                false);

            // Only selections in the NaturalShowProgramming context that carry a
            // NaturalShowModelView are passed on, which OnNaturalShowSelected's cast depends on.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(
                OnNaturalShowSelected,
                args => args.UIContext == QuantumResiUIContext.NaturalShowProgramming && args.Data is NaturalShowModelView,
                false);
        }

        public override void Initialize()
        {
            base.Initialize();

            // Starts in Area mode; the setter raises changes only when the value actually differs.
            SelectedAssignmentType = AssignmentTypeEnum.Area;

            // Publishes a UIStateQueryEvent carrying this view model's UIContext and no data.
            UIEventArgs args = new UIEventArgs(this.UIContext, null);
            EventMessenger.PublishEvent<UIStateQueryEvent, UIEventArgs>(args);
        }

        /// <summary>
        /// Gets the CloseAssignmentViewCommand.
        /// </summary>
        public ICommand CloseAssignmentViewCommand { get; private set; }

        /// <summary>
        /// Gets the AssignCommand.
        /// </summary>
        public ICommand AssignUnassignAssignableCommand { get; private set; }

        /// <summary>
        /// Gets the ExpandCollapseAllCommand.
        /// </summary>
        public ICommand ExpandCollapseAllCommand { get; private set; }

        /// <summary>
        /// Gets the SelectedAreaForZonesChangedCommand.
        /// </summary>
        public ICommand SelectedAreaForZonesChangedCommand { get; private set; }

        private void CloseAssignmentView(object obj)
        {
            ClosePopupView(nameof(NaturalShowCurveGuideAssignPopup));
        }

        /// <summary>
        /// Returning to the NaturalShow action re-announces the filter predicate, picks a zone area
        /// again if in Zone mode, and refreshes the list. Every other action closes the popup.
        /// </summary>
        private void OnProgramActionChanged(UIEventArgs<ProgramAction> uiEventArgs)
        {
            if (uiEventArgs.Data == ProgramAction.NaturalShow)
            {
                RaisePropertyChangedEvent(nameof(ShouldShowAssignableObject));

                UpdateSelectedAreaForZonesAssignmentType();

                RaisePropertyChangedEvent(nameof(AssignableObjectCollection));
            }
            else
            {
                ClosePopupView(nameof(NaturalShowCurveGuideAssignPopup));
            }
        }

        /// <summary>
        /// Toggles assignment. If the selected show already has a curve guide for the object, that
        /// guide is deleted; otherwise a new one is added for it. Parameters that are not
        /// assignable objects are ignored. Afterwards IsAssignableObjectAssigned is re-announced so
        /// every row re-checks its state.
        /// </summary>
        private void AssignUnassignAssignable(object parameter)
        {
            if (parameter is AssignableObjectModelViewBase assignableObject)
            {
                NaturalShowCurveGuideModelView nscgAssignment = SelectedNaturalShow.NaturalShowCurveGuideModelViewCollection.FirstOrDefault((NaturalShowCurveGuideModelView nscg) => nscg.AssignableObjectModelView.Equals(assignableObject));

                if (nscgAssignment != null)
                {
                    nscgAssignment.Delete();
                }
                else
                {
                    SelectedNaturalShow.AddNewNaturalShowCurveGuide(assignableObject);
                }

                RaisePropertyChangedEvent(nameof(IsAssignableObjectAssigned));
            }
        }

        /// <summary>
        /// The cast relies on the subscription filter passing only NaturalShowModelView data, and
        /// the re-announcement makes every row re-check against the new show.
        /// </summary>
        private void OnNaturalShowSelected(UIEventArgs uiEventArgs)
        {
            SelectedNaturalShow = (NaturalShowModelView)uiEventArgs.Data;

            RaisePropertyChangedEvent(nameof(IsAssignableObjectAssigned));
        }

        /// <summary>
        /// Only removals are handled here; additions made through this popup are already announced
        /// by AssignUnassignAssignable.
        /// </summary>
        private void NaturalShowCurveGuideModelViewCollection_CollectionChanged(CollectionChangeEventArgs e)
        {
            // In the case anyother NaturalShowCurveGuide in NaturalShow got removed due to collection change.
            if (e.Value.Action == NotifyCollectionChangedAction.Remove)
            {
                RaisePropertyChangedEvent(nameof(IsAssignableObjectAssigned));
            }
        }

        /// <summary>
        /// The parameter is parsed from its ToString text, so a bool or a "True"/"false" string
        /// works; any other text leaves the expanded state unchanged.
        /// </summary>
        private void ExplandCollapseAll(Object parameter)
        {
            if (Boolean.TryParse(parameter.ToString(), out bool newState))
            {
                ToggleExpandCollapseState(newState, AssignableObjectCollection.OfType<AreaModelView>());
            }
        }

        /// <summary>
        /// Walks the listed areas recursively. Each area's IsExpanded is set in this UIContext, its
        /// eligible children are set directly, and then every child of a non-leaf area is visited
        /// again by recursion, so eligible children receive the same value twice.
        /// </summary>
        private void ToggleExpandCollapseState(
            bool newState,
            IEnumerable<AreaModelView> areaModelViewCollection)
        {
            foreach (AreaModelView areaModelView in areaModelViewCollection)
            {
                areaModelView.IsExpanded[UIContext] = newState;

                foreach (var leafAreaModel in areaModelView.AreaModelViewCollection.Where(area => ShouldShowAssignableObject(area)))
                {
                    leafAreaModel.IsExpanded[UIContext] = newState;
                }

                if (!areaModelView.IsLeaf)
                {
                    // Recursion covers all children, not only eligible ones, so non-eligible
                    // nested areas are expanded or collapsed as well.
                    ToggleExpandCollapseState(newState, areaModelView.AreaModelViewCollection);
                }
            }
        }

        /// <summary>
        /// Acts only in Zones mode. It takes the first area from the root's GetAllLeafAreas(false)
        /// that passes ShouldShowAssignableObject, or null if none passes, which empties the zone
        /// list.
        /// </summary>
        private void UpdateSelectedAreaForZonesAssignmentType()
        {
            if (SelectedAssignmentType == AssignmentTypeEnum.Zones)
            {
                SelectedAreaForZones = ApplicationViewModel
                    .Instance
                    .SelectedRootAreaParentModelView
                    .RootAreaModelView
                    .GetAllLeafAreas(false)
                    .FirstOrDefault(area => ShouldShowAssignableObject(area));
            }
        }

        /// <summary>
        /// Only leaf areas are accepted; choosing a non-leaf area or null in the tree keeps the
        /// current selection.
        /// </summary>
        private void SelectedAreaForZonesChanged(AreaModelView selectedArea)
        {
            if (selectedArea != null && selectedArea.IsLeaf)
            {
                SelectedAreaForZones = selectedArea;
            }
        }
    }
}
