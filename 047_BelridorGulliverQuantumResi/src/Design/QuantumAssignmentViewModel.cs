/*
 * Assigns devices to rooms in an area tree whose item lists are filled only for areas expanded in
 * the current UIContext. Each area's IsExpanded holds one value per context; the arrow keys, the
 * tree expand and collapse commands, and popup opening set it. LoadAssignableItemsForArea fills
 * expanded areas and empties collapsed ones. Assign and AssignSelected briefly set a bulk flag so
 * that collapsed, empty areas still get their items before the base assignment runs. Closing the
 * view empties every area's item lists, so the next opening rebuilds them.
 */
using System.Collections.Generic;
using System.Linq;

using System.Windows.Input;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;


namespace Belridor.Gulliver.QuantumResi.Design
{
    public class QuantumAssignmentViewModel : AssignmentViewModel
    {
        /// <summary>
        /// True only inside the try/finally blocks of Assign and AssignSelected. While it is set, a
        /// call to the LoadAssignableItemsForArea override loads items for a collapsed area instead
        /// of clearing them.
        /// </summary>
        private bool expandAreasWhileBulkAssignment;

        public override bool IsQuantumProject
        {
            get
            {
                return true;
            }
        }

        public ICommand ExpandedCommand { get; private set; }

        public ICommand CollapsedCommand { get; private set; }

        /// <summary>
        /// The base commands are configured first. The two added commands send tree expand and
        /// collapse events to the handlers at the end of this class.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            ExpandedCommand = new DelegateCommand<object>(ExpandTreeViewItem);
            CollapsedCommand = new DelegateCommand<object>(CollapseTreeViewItem);
        }

        /// <summary>
        /// After the base close, every area's item lists are emptied. A later opening starts with
        /// nothing loaded and fills areas only as they are expanded.
        /// </summary>
        protected override void CloseAssignmentView(object parameter)
        {
            base.CloseAssignmentView(parameter);
            ToggleExpandCollapseState(false);
            ClearAssignableItemsForAllArea();
        }

        protected override void LeftArrowKeyPressed(object parameter)
        {
            this.CollapseTreeViewItem(parameter);
        }

        /// <summary>
        /// Unlike ExpandTreeViewItem, this refreshes the area's items even when the area was
        /// already expanded.
        /// </summary>
        protected override void RightArrowKeyPressed(object parameter)
        {
            var areaModelView = parameter as AreaModelView;
            if (areaModelView != null)
            {
                areaModelView.IsExpanded[this.UIContext] = true;
                this.UpdateAssignableItemsCollectionFromFilter(areaModelView);
            }
        }

        /// <summary>
        /// Picks what the root shows. Zones targets load the root's own items. A PicoInputToAreaZone
        /// row whose input has sensors shows only the first sensor's area. Every other case lists
        /// all top-level areas. Example: an input with a sensor in a Kitchen area loads the
        /// Kitchen, which becomes the root's single entry; an input with no sensors lists every
        /// top-level area.
        /// </summary>
        protected override void UpdateAssignableItemCollection()
        {
            if (TargetAssignmentType == AssignmentTypeEnum.Zones)
            {
                LoadAssignableItemsForArea(RootAreaModelView);
            }
            else if (this.TargetAssignmentType == AssignmentTypeEnum.PicoInputToAreaZone && SelectedRow != null)
            {
                var inputToArea = SelectedRow as ContactClosureInputSensorConnectionModelView;
                if (inputToArea.SensorModelViewCollection.Count > 0)
                {
                    var sensorArea = inputToArea.SensorModelViewCollection[0].AreaModelView;
                    LoadAssignableItemsForArea(sensorArea);
                    RootAreaModelView.AssignableItemsCollection = new System.Collections.ObjectModel.ObservableCollection<object>();
                    RootAreaModelView.AssignableItemsCollection.Add(sensorArea);
                }
                else
                {
                    RootAreaModelView.AssignableItemsCollection = new System.Collections.ObjectModel.ObservableCollection<object>(RootAreaModelView.AreaModelViewCollection.OfType<object>());
                }
            }
            else
            {
                RootAreaModelView.AssignableItemsCollection = new System.Collections.ObjectModel.ObservableCollection<object>(RootAreaModelView.AreaModelViewCollection.OfType<object>());
            }

            // Except for PicoInputToAreaZone, each top-level area of the application's selected
            // root area goes through the override, so expanded areas are filled and collapsed ones
            // emptied.
            if (this.TargetAssignmentType != AssignmentTypeEnum.PicoInputToAreaZone)
            {
                foreach (var area in ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.AreaModelViewCollection)
                {
                    this.LoadAssignableItemsForArea(area);
                }
            }
        }

        /// <summary>
        /// Once the popup is open, the path down to the selected area is expanded, so that area is
        /// visible with its items filled.
        /// </summary>
        protected override void OnPopupOpened(object parameter)
        {
            base.OnPopupOpened(parameter);
            if (this.SelectedArea != null)
            {
                this.ExpandParentAreasAndGenerateAssignableItems(this.SelectedArea);
            }
        }

        private void ClearAssignableItemsForAllArea()
        {
            foreach (var area in ModelViews.ProjectModelView.GetInstance.DomainModelView.AllAreaModelViewCollection)
            {
                area.AssignableItemsCollection.Clear();
                area.FilteredAssignableObjectCollection.Clear();
            }
        }

        /// <summary>
        /// Recurses to the top-most non-root ancestor first, so areas are expanded and filled
        /// top-down. Example: for root &gt; Floor &gt; Room, a call on Room handles Floor first and
        /// stops there because Floor's parent is the root, then handles Room. The root itself is
        /// never expanded here.
        /// </summary>
        private void ExpandParentAreasAndGenerateAssignableItems(AreaModelView area)
        {
            var parentArea = area.ParentModelView as AreaModelView;
            if (parentArea != null && !parentArea.IsRoot)
            {
                this.ExpandParentAreasAndGenerateAssignableItems(parentArea);
            }

            area.IsExpanded[this.UIContext] = true;

            this.UpdateAssignableItemsCollectionFromFilter(area);
        }

        protected override void LoadAssignableItemsForArea(AreaModelView area)
        {
            if (area.IsRoot)
            {
                area.IsExpanded[this.UIContext] = true;
            }

            // Makes sure this context has an entry before the indexer is read below. An area never
            // touched in this context counts as collapsed.
            if (!area.IsExpanded.ContainsContext(this.UIContext))
            {
                area.IsExpanded[this.UIContext] = false;
            }

            if (area.IsExpanded[this.UIContext] || this.expandAreasWhileBulkAssignment)
            {
                base.LoadAssignableItemsForArea(area);
            }
            else
            {
                // Outside a bulk assignment, a collapsed area drops its items. Nothing happens if
                // its list was never created.
                if (area.AssignableItemsCollection != null)
                {
                    area.AssignableItemsCollection.Clear();
                    area.FilteredAssignableObjectCollection.Clear();
                }
            }
        }

        protected override void Assign(object parameter)
        {
            // Loads items here only for an area explicitly collapsed in this context (entry
            // present and false) that has no filtered items. Areas with no entry at all are left
            // to the base. The flag is reset in finally, so a failing load cannot leave bulk mode
            // on.
            var area = parameter as AreaModelView;
            if (area != null
                && area.IsExpanded.ContainsContext(this.UIContext)
                && !area.IsExpanded[this.UIContext]
                && area.FilteredAssignableObjectCollection.Count == 0)
            {
                try
                {
                    this.expandAreasWhileBulkAssignment = true;
                    base.LoadAssignableItemsForArea(area);
                }
                finally
                {
                    this.expandAreasWhileBulkAssignment = false;
                }
            }

            var switchLegModelView = parameter as SwitchLegModelView;
            if (switchLegModelView != null && switchLegModelView.AssociatedZone != null)
            {
                // For a switch leg tied to a zone, the zone's parent area gets an expanded value
                // of true for this context. The zone's own entry in that area's filtered list is
                // then marked expanded: through the indexer when an entry exists, otherwise
                // through a new ContextualValue.
                var oldParentAreaIsExpanded = new ContextualValue<bool>(area, nameof(area.IsExpanded), this.UIContext, true);
                area = this.GetParentAreaModelView(switchLegModelView.AssociatedZone);
                area.IsExpanded.Set(oldParentAreaIsExpanded);

                var oldFilteredSwitchLeg = area.FilteredAssignableObjectCollection.FirstOrDefault(filteredSwitchLeg => filteredSwitchLeg == switchLegModelView.AssociatedZone);
                if (oldFilteredSwitchLeg != null)
                {
                    if (oldFilteredSwitchLeg.IsExpanded.ContainsContext(this.UIContext))
                    {
                        oldFilteredSwitchLeg.IsExpanded[this.UIContext] = true;
                    }
                    else
                    {
                        oldFilteredSwitchLeg.IsExpanded.Set(new ContextualValue<bool>(oldFilteredSwitchLeg, nameof(oldFilteredSwitchLeg.IsExpanded), this.UIContext, true));
                    }
                }
            }

            // The base assignment runs last, after any items and expansion state it needs are in
            // place.
            base.Assign(parameter);
        }

        protected override void AssignSelected(object parameter)
        {
            // Only leaf areas qualify. Example: if two leaf rooms are selected, one collapsed with
            // no items and one expanded, only the first is loaded. All of its filtered items are
            // appended to SelectedAssignableObjects for the base to assign.
            foreach (var area in this.SelectedAreas)
            {
                if (area.IsLeaf
                    && area.IsExpanded.ContainsContext(this.UIContext)
                    && !area.IsExpanded[this.UIContext]
                    && area.FilteredAssignableObjectCollection.Count == 0)
                {
                    try
                    {
                        this.expandAreasWhileBulkAssignment = true;
                        base.LoadAssignableItemsForArea(area);
                        SelectedAssignableObjects.AddRange(area.FilteredAssignableObjectCollection.ToList());
                    }
                    finally
                    {
                        this.expandAreasWhileBulkAssignment = false;
                    }
                }
            }

            base.AssignSelected(parameter);
        }

        private void ExpandTreeViewItem(object parameter)
        {
            var areaModelView = parameter as AreaModelView;
            if (areaModelView != null)
            {
                // A missing entry counts as collapsed. An area that is already expanded is
                // skipped.
                if (!areaModelView.IsExpanded.ContainsContext(this.UIContext)
                    || !areaModelView.IsExpanded[this.UIContext])
                {
                    areaModelView.IsExpanded[this.UIContext] = true;
                    this.UpdateAssignableItemsCollectionFromFilter(areaModelView); ////To avoid re-populating the existing nodes in the TreeView
                }
            }
        }

        private void CollapseTreeViewItem(object parameter)
        {
            var areaModelView = parameter as AreaModelView;
            if (areaModelView != null)
            {
                // Only the flag changes. Loaded items stay until the view closes or the override
                // next runs for this area.
                areaModelView.IsExpanded[this.UIContext] = false;
            }
        }
    }
}
