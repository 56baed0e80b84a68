/*
 * Drives the shade preset screen. It restricts area selection and next/previous navigation to leaf
 * areas that own shade groups, and keeps the first shade group of the selected area as the current
 * group. The current group is held in selectedShadeGroupModelView. Changing the area runs
 * OnSelectedAreaChanged, which calls the group setter. That setter moves the property and
 * collection listeners from the old group to the new one and picks the group's first scene.
 * NumberOfScenes and PasteScene change the group's scenes through its SceneController. The
 * Clipboard singleton gates pasting and is cleared on group changes.
 */
using System;
using System.Linq;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class DefineShadePresetsViewModel : DefaultDefineProgramViewModel
    {
        /// <summary>
        /// Holds the currently selected shade group model view.
        /// </summary>
        private ShadeGroupModelView selectedShadeGroupModelView = null;

        /// <summary>
        /// To Configure the event subscription
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            // The second subscription has a filter, so OnActivateActionChangeRequested runs only
            // when the request is in the Programming context and its Data, cast to ProgramAction,
            // is DefineShadePresets.
            base.ConfigureEventSubscriptions();
            // Subscribing to only for project mode/online mode change
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProjectModeChange, QuantumResiUICommunicationType.SwitchApplicationView);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnActivateActionChangeRequested, QuantumResiUICommunicationType.ActivateActionChangeRequested,
                                                        args => args.UIContext == UIContext.Programming && (ProgramAction)args.Data == ProgramAction.DefineShadePresets);
        }

        /// <summary>
        /// Method to handle the program action change.
        /// </summary>
        protected override void OnProgramActionChanged(UIEventArgs<ProgramAction> eventArgs)
        {
            // This action's own refresh runs before the base handler, and only when the new action
            // is DefineShadePresets.
            if (eventArgs.Data == ProgramAction.DefineShadePresets)
            {
                ProgramActionChanged(eventArgs);
            }
            base.OnProgramActionChanged(eventArgs);

        }

        protected override void OnObjectDeSelected(UIEventArgs eventArguments)
        {
            // Only a deselection of the Program main tab in the application context persists the
            // selected area; every deselection still reaches the base class.
            if (eventArguments.UIContext == UIContext.Application && eventArguments.Data == ApplicationMainTab.Program)
            {
                ObjectDeSelectedEventhandler(eventArguments);
            }
            base.OnObjectDeSelected(eventArguments);
        }
        /// <summary>
        /// Runtime initialize method.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // Marks DefineShadePresets as this view model's action once the base setup has run.
            currentProgramAction = ProgramAction.DefineShadePresets;
        }

        /// <summary>
        /// Selects the first area to show, depending on whether area save is supported.
        /// </summary>
        protected override void SelectFirstLeafArea()
        {
            // Products that support area saving restore the persisted area through
            // UpdateSelectedArea; other products search the tree for the first area with shades.
            if (GulliverConfiguration.Instance.ProductType.IsAreaSaveSupported())
                UpdateSelectedArea();
            else
                SelectFirstAreaContainsShades();
        }

        private void SelectFirstAreaContainsShades()
        {
            // A new search is needed when there is no area or the current area has no shade groups
            // anywhere beneath it; an area that already has shades is kept.
            if (SelectedArea == null || (SelectedArea != null && SelectedArea.DescendantShadeGroupsCollection.Count == 0))
            {
                var rootAreaModelView = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
                // The search starts at the root area of the selected root parent, so it returns
                // the first leaf after the root whose own ShadeGroupModelViewCollection is
                // non-empty, or null when no leaf has one.
                SelectedArea = GetNextLeafAreaWithShades(rootAreaModelView);
            }

            // If none of the areas has shadegroup, then the selected area should be the
            // current area in collection view, at this point the last area in tree structure should be the current area.
            if (SelectedArea == null)
                SelectedArea = AreasCollectionView.CurrentItem as AreaModelView;
        }

        protected override bool CanSelectNextArea(object sender)
        {
            // Runs the same search as SelectNextArea, so the command is enabled only when some
            // later leaf area owns shade groups.
            return (SelectedArea != null && GetNextLeafAreaWithShades(SelectedArea) != null);
        }

        protected override void SelectNextArea(object parameter)
        {
            if (SelectedArea != null)
            {
                // Leaves without shade groups are skipped; when nothing follows, the selection is
                // left unchanged.
                var nextArea = GetNextLeafAreaWithShades(SelectedArea);
                if (nextArea != null)
                    SelectedArea = nextArea;
            }
        }

        protected override bool CanSelectPreviousArea(object sender)
        {
            // Mirrors CanSelectNextArea in the backward direction, so the command is disabled at
            // the first leaf area with shades.
            return (SelectedArea != null && GetPreviousLeafAreaWithShades(SelectedArea) != null);
        }

        protected override void SelectPreviousArea(object parameter)
        {
            if (SelectedArea != null)
            {
                var previousArea = GetPreviousLeafAreaWithShades(SelectedArea);
                if (previousArea != null)
                    SelectedArea = previousArea;
            }
        }

        protected override void SelectedItemChanged(object parameter)
        {
            if (parameter == null)
            {
                return;
            }
            // A tree pick on a parent area is turned into the next leaf with shades after it; if
            // no such leaf exists, the selection does not change.
            AreaModelView areaModelView = parameter as AreaModelView;
            if (!areaModelView.IsLeaf)
            {
                areaModelView = GetNextLeafAreaWithShades(areaModelView);
            }
            if (areaModelView != null)
            {
                UpdateSelectedArea(areaModelView);
            }

        }

        /// <summary>
        /// Gets or sets the number of scenes of the selected shade group model view.
        /// </summary>
        public int NumberOfScenes
        {
            // Reports the scene collection count less two; for example, 6 scene model views read
            // as 4. With no selected group it is 0.
            get
            {
                if (selectedShadeGroupModelView != null)
                    return ((int)selectedShadeGroupModelView.SceneController.SceneModelViewCollection.Count) - 2;

                return 0;
            }
            // Ignored with no selected group. A larger value adds scenes and a smaller one removes
            // them, by the difference from the current count. For example, going from 4 to 7 calls
            // AddScenes(3), and going from 4 to 2 calls RemoveScenes(2).
            set
            {
                if (selectedShadeGroupModelView == null)
                    return;

                if (value != NumberOfScenes)
                {
                    int currentCount = NumberOfScenes;

                    // Only the upper bound is enforced here. A request above
                    // MaxNumberOfScenesPerShadeGroup is lowered to that maximum before the
                    // difference is taken.
                    if (value > Singleton<DefaultAssignableObjectValues>.Instance.MaxNumberOfScenesPerShadeGroup)
                    {
                        value = Singleton<DefaultAssignableObjectValues>.Instance.MaxNumberOfScenesPerShadeGroup;
                    }

                    int addCount = value - currentCount;

                    if (addCount > 0)
                    {
                        selectedShadeGroupModelView.SceneController.AddScenes(addCount);
                    }
                    else
                    {
                        selectedShadeGroupModelView.SceneController.RemoveScenes(-1 * addCount);
                    }

                    RaisePropertyChangedEvent("NumberOfScenes");
                    // The group is told that LevelParameterValueCollection changed so that
                    // bindings on it reread, and the paste command is re-evaluated because
                    // CanExecutePasteScene compares NumberOfScenes with the maximum.
                    selectedShadeGroupModelView.OnPropertyChanged("LevelParameterValueCollection");
                    PasteSceneCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Gets the scene count label text.
        /// </summary>
        public string SceneCountLabelString
        {
            // Formats the localized fixtures title with the selected group's name, or with an
            // empty name when no group is selected.
            get
            {
                string shadegroupName = String.Empty;
                if (SelectedShadeGroupModelView != null)
                {
                    shadegroupName = SelectedShadeGroupModelView.Name;
                }

                return languageManager.GetString(I18NStringKey.Quantum_PresetAssignment_FixturesTitle, shadegroupName);
            }
        }

        /// <summary>
        /// Gets or sets the selected shade group model view.
        /// </summary>
        public ShadeGroupModelView SelectedShadeGroupModelView
        {
            get { return selectedShadeGroupModelView; }
            set
            {
                // Assigning the same group again does nothing, so no select or deselect events are
                // published twice.
                if (selectedShadeGroupModelView != value)
                {
                    UIEventArgs uiEventArgs = null;
                    // The old group gets a deselect event and loses its listeners before the field
                    // changes, so no handler here keeps reacting to a group that is no longer
                    // shown.
                    if (selectedShadeGroupModelView != null)
                    {
                        uiEventArgs = new UIEventArgs(UIContext, selectedShadeGroupModelView);
                        EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(uiEventArgs);

                        RemovePropertyChangeListener(selectedShadeGroupModelView, SelectedShadeGroupModelView_PropertyChanged);
                        if (selectedShadeGroupModelView.SceneController != null)
                        {
                            RemovePropertyChangeListener(selectedShadeGroupModelView.SceneController, SceneController_PropertyChanged);
                            RemoveCollectionChangeListener(selectedShadeGroupModelView.SceneController.SceneModelViewCollection, SceneModelViewCollection_CollectionChanged);
                        }
                    }

                    selectedShadeGroupModelView = value;
                    if (selectedShadeGroupModelView != null)
                    {
                        // The new group is announced, its scenes are given the number sort, and
                        // listeners are attached to the group, its SceneController and the scene
                        // collection.
                        uiEventArgs = new UIEventArgs(UIContext, selectedShadeGroupModelView);
                        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uiEventArgs);

                        SortSceneModelViewCollection(selectedShadeGroupModelView.SceneController.SceneModelViewCollection);

                        AddPropertyChangeListener(selectedShadeGroupModelView, SelectedShadeGroupModelView_PropertyChanged);
                        AddPropertyChangeListener(selectedShadeGroupModelView.SceneController, SceneController_PropertyChanged);
                        AddCollectionChangeListener(selectedShadeGroupModelView.SceneController.SceneModelViewCollection, SceneModelViewCollection_CollectionChanged);
                    }

                    // Dependent values are refreshed only after the new group and its listeners
                    // are in place. The first-scene selection that follows reads index 0, so any
                    // group selected here must already own at least one scene.
                    RaisePropertyChangedEvent("MinimumNumberOfShadePreset");
                    RaisePropertyChangedEvent("NumberOfScenes");
                    RaisePropertyChangedEvent("SceneCountLabelString");

                    // Select the first scene view model and notify GUI
                    if (selectedShadeGroupModelView != null)
                        SelectedSceneModelView = selectedShadeGroupModelView.SceneController.SceneModelViewCollection[0];
                    else
                        SelectedSceneModelView = null;

                    // Raised after SelectedSceneModelView is set, so bindings on the group see a
                    // scene that belongs to it.
                    RaisePropertyChangedEvent("SelectedShadeGroupModelView");

                    // Clear Clip Board
                    if (Singleton<Clipboard>.Instance.CurrentClipboardObject == null || !(Singleton<Clipboard>.Instance.CurrentClipboardObject is PresetModelView))
                    {
                        // The clipboard survives only when it holds a PresetModelView. A copied
                        // SceneModelView, which CanExecutePasteScene needs, is dropped on every
                        // group change.
                        Singleton<Clipboard>.Instance.ClearClipboard();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the minimum number of shade present.
        /// </summary>
        public int MinimumNumberOfShadePreset
        {
            get
            {
                // The null-conditional makes a missing group compare unequal to sm_PureDraw, so
                // without a group the general shade group minimum is returned.
                if (SelectedShadeGroupModelView?.ShadeType == Belridor.Gulliver.InfoObjects.ModelInfo.ShadeType.sm_PureDraw)
                {
                    return DefaultAssignableObjectValues.MinNumberOfScenesPerPuredraw;
                }
                return DefaultAssignableObjectValues.Instance.MinNumberOfScenesPerShadeGroup;
            }
        }

        /// <summary>
        /// Method to handle the area change
        /// </summary>
        protected override void OnSelectedAreaChanged()
        {
            // Instance areas get no selected group; a null area passes true, but
            // SetSelectedShadeGroupModelView still clears the group because the area is null.
            SetSelectedShadeGroupModelView(SelectedArea != null ? !SelectedArea.IsInstanceArea : true);
        }

        private void SetSelectedShadeGroupModelView(bool isNonInstanceArea = true)
        {
            if (SelectedArea != null && isNonInstanceArea)
            {
                // Takes the first shade group found anywhere beneath the area, or null when there
                // is none, through the group setter with its events and listeners.
                SelectedShadeGroupModelView = SelectedArea.DescendantShadeGroupsCollection.FirstOrDefault();
            }
            else
            {
                SelectedShadeGroupModelView = null;
            }
        }

        /// <summary>
        /// Event handler for the selected scene property change event.
        /// </summary>
        /// <param name="eventArgs"></param>
        protected override void SelectedScene_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            // When the selected scene is marked deleted, the selection falls back to the first
            // scene of the current group.
            if ((eventArgs.Value).PropertyName == "IsDeleted")
            {
                if (SelectedSceneModelView.IsDeleted)
                    SelectedSceneModelView = SelectedShadeGroupModelView.SceneController.SceneModelViewCollection[0];
            }
        }

        /// <summary>
        /// Removes the listeners for area
        /// </summary>
        protected override void RemoveOtherListenersForArea()
        {
            // Paired with AddOtherListenersForArea so that only the selected area's shade group
            // collection is watched.
            RemoveCollectionChangeListener(SelectedArea.ShadeGroupModelViewCollection, ShadeGroupModelViewCollection_CollectionChanged);
        }

        /// <summary>
        /// Adds the listeners for area.
        /// </summary>
        protected override void AddOtherListenersForArea()
        {
            // Lets a group added to an area that had none become selected; see
            // ShadeGroupModelViewCollection_CollectionChanged.
            AddCollectionChangeListener(SelectedArea.ShadeGroupModelViewCollection, ShadeGroupModelViewCollection_CollectionChanged);
        }

        /// <summary>
        /// Method to handle the paste scene command's can-execute condition
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <returns>True if paste scene command is valid</returns>
        protected override bool CanExecutePasteScene(object sender)
        {
            // Pasting needs a SceneModelView copied in this same UIContext and a preset count
            // below the maximum. At the maximum the command is disabled.
            if (Singleton<Clipboard>.Instance.CurrentUIContext == UIContext &&
                Singleton<Clipboard>.Instance.CurrentClipboardObject is SceneModelView &&
                NumberOfScenes < Singleton<DefaultAssignableObjectValues>.Instance.MaxNumberOfScenesPerShadeGroup)
                return true;

            return false;
        }

        /// <summary>
        /// Pastes a copied scene to the selected shadegroup.
        /// </summary>
        /// <param name="parameter">Paste command parameter</param>
        protected override void PasteScene(object parameter)
        {
            try
            {
                // The flag is cleared in finally, so it is reset whether the paste succeeds, fails
                // validation or throws anything else.
                ProjectModelView.PasteCommandInProgress = true;

                var sourceScene = Singleton<Clipboard>.Instance.CurrentClipboardObject as SceneModelView;

                if (sourceScene != null && SelectedShadeGroupModelView != null)
                {
                    if (SelectedSceneModelView != null)
                    {
                        // The scene that was selected is put into paste mode before the new scene
                        // replaces it as the selection.
                        SelectedSceneModelView.Mode = ModelViewModes.PasteMode;
                    }

                    // The new scene is created from the copied one and selected. The collection
                    // listener then re-sorts the scene view because an item was added.
                    SelectedSceneModelView = SelectedShadeGroupModelView.SceneController.AddNewScene(sourceScene);
                    RaisePropertyChangedEvent("NumberOfScenes");
                }
            }
            catch (Infrastructure.BusinessRuleFramework.PreValidationException sceneAddException)
            {
                // Validation failures are shown to the user. Any other exception still resets the
                // flag in finally but is not caught here.
                MessageDialogService.ShowError(sceneAddException.Message, false);
            }
            finally
            {
                ProjectModelView.PasteCommandInProgress = false;
            }

            // Re-evaluated after the paste, so the command disables itself once the count reaches
            // the maximum.
            PasteSceneCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Updates the selected area based on the view state manager's SelectedAreaId.
        /// </summary>
        private void UpdateSelectedArea()
        {
            AreaModelView currentArea = SelectedArea;
            // A SelectedAreaId of zero or less means no area was persisted, so only the fallback
            // search below runs.
            if (ViewStateManager.Instance.SelectedAreaId > 0)
            {
                AreaModelView selectedArea = ModelViewCache.GetModelView(ViewStateManager.Instance.SelectedAreaId, typeof(AreaProxy)) as AreaModelView;
                if (currentArea != selectedArea)
                {
                    if (selectedArea != null)
                    {
                        // A persisted area that is no longer a leaf or has been deleted is
                        // replaced by the next leaf area with shades after it. When there is
                        // none, the fallback search below runs.
                        if (!selectedArea.IsLeaf || selectedArea.IsDeleted)
                        {
                            selectedArea = GetNextLeafAreaWithShades(selectedArea);
                        }
                    }
                    // When the cache lookup returns null, this clears SelectedArea, and the check
                    // below then falls back to the first area with shades.
                    SelectedArea = selectedArea;
                }
            }
            if (SelectedArea == null)
            {
                SelectFirstAreaContainsShades();
            }
        }

        /// <summary>
        /// Get the next leaf node of the <paramref name="areaModelView"/> within the root area with shadegroup available
        /// </summary>
        /// <remarks>
        /// If It does not have any immediate next leaf node find recursively the nearest next leaf node.
        /// </remarks>
        /// <param name="areaModelView">Area model view of the start area</param>
        /// <returns>Next leaf area model view of the <paramref name="areaModelView"/></returns>
        private AreaModelView GetNextLeafAreaWithShades(AreaModelView areaModelView)
        {
            // Recurses once per skipped leaf that owns no shade groups, and ends with the first
            // leaf that owns some or with null at the end of the tree.
            var leafModelView = areaModelView.GetNextLeafNode();
            if (leafModelView != null && leafModelView.ShadeGroupModelViewCollection.Count == 0)
            {
                leafModelView = GetNextLeafAreaWithShades(leafModelView);
            }
            return leafModelView;
        }

        /// <summary>
        /// Get the previous leaf node of the <paramref name="areaModelView"/> within the root area with shadegroup available
        /// </summary>
        /// <remarks>
        /// If It does not have any immediate previous leaf node find recursively the nearest previous leaf node.
        /// </remarks>
        /// <param name="areaModelView">Area model view of the start area</param>
        /// <returns>Previous leaf area model view of the <paramref name="areaModelView"/></returns>
        private AreaModelView GetPreviousLeafAreaWithShades(AreaModelView areaModelView)
        {
            // Same walk as GetNextLeafAreaWithShades, but backward through GetPreviousLeafNode.
            var leafModelView = areaModelView.GetPreviousLeafNode();
            if (leafModelView != null && leafModelView.ShadeGroupModelViewCollection.Count == 0)
            {
                leafModelView = GetPreviousLeafAreaWithShades(leafModelView);
            }
            return leafModelView;
        }

        /// <summary>
        /// Sets NumberSorter as the CustomSort of the collection's default WPF view, so bound
        /// controls list scenes by ascending Number while the source collection keeps its own
        /// order.
        /// </summary>
        private void SortSceneModelViewCollection(SceneModelViewCollection sceneModelViewCollection)
        {
            ((System.Windows.Data.ListCollectionView)System.Windows.Data.CollectionViewSource.GetDefaultView(sceneModelViewCollection)).CustomSort = new NumberSorter();
        }

        private void ShadeGroupModelViewCollection_CollectionChanged(CollectionChangeEventArgs eventArgs)
        {
            // Only acts while no group is selected, so adding a group to an area that showed none
            // selects the area's first group, and a current selection is never replaced.
            if (SelectedShadeGroupModelView == null)
                SelectFirstShadeGroupModelView();
        }

        private void SelectedShadeGroupModelView_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            // Clearing the selection on deletion runs the setter, which detaches the listeners
            // from the deleted group.
            if ((eventArgs.Value).PropertyName == "IsDeleted")
                SelectedShadeGroupModelView = null;

            if ((eventArgs.Value).PropertyName == "ShadeType")
                RaisePropertyChangedEvent("MinimumNumberOfShadePreset");

            // A communication type change refreshes the values of the area's descendant groups,
            // then reselects the area's first group.
            if ((eventArgs.Value).PropertyName == "ShadeCommunicationType")
            {
                if(SelectedArea != null && SelectedArea.DescendantShadeGroupsCollection != null)
                    SelectedArea.DescendantShadeGroupsCollection.RefreshValues();
                SelectFirstShadeGroupModelView();
            }
        }

        private void SelectFirstShadeGroupModelView()
        {
            // Passes true, so the instance-area test from OnSelectedAreaChanged is not applied on
            // this path.
            SetSelectedShadeGroupModelView(true);
        }

        private void SceneModelViewCollection_CollectionChanged(CollectionChangeEventArgs eventArgs)
        {
            // The listener is detached while the sort is applied and reattached after it, so this
            // handler is not called for any change raised in between; only additions trigger a
            // re-sort.
            RemoveCollectionChangeListener(selectedShadeGroupModelView.SceneController.SceneModelViewCollection, SceneModelViewCollection_CollectionChanged);
            if (eventArgs.Value.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                SortSceneModelViewCollection(selectedShadeGroupModelView.SceneController.SceneModelViewCollection);
            }
            AddCollectionChangeListener(selectedShadeGroupModelView.SceneController.SceneModelViewCollection, SceneModelViewCollection_CollectionChanged);
        }

        private void SceneController_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            if ((eventArgs.Value).PropertyName == "IsDeleted")
            {
                // Uses the sender rather than the field, so listeners are detached from the
                // controller that was deleted even if the selected group has moved on.
                var sceneControllerModelView = eventArgs.Sender as SceneControllerModelView;
                RemovePropertyChangeListener(sceneControllerModelView, SceneController_PropertyChanged);
                RemoveCollectionChangeListener(sceneControllerModelView.SceneModelViewCollection, SceneModelViewCollection_CollectionChanged);
            }
        }
        private void ProgramActionChanged(UIEventArgs<ProgramAction> eventArgs)
        {
            // For Quantum or MyRoom products with a selected group, returning to this action
            // re-raises the group and count so the bindings reread them.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct() && SelectedShadeGroupModelView != null)
            {
                RaisePropertyChangedEvent("SelectedShadeGroupModelView");
                RaisePropertyChangedEvent("NumberOfScenes");
            }
        }

        private void OnProjectModeChange(UICommunicationEventArgs obj)
        {
            // Stores the selected area before the view switches, then clears that area's selection
            // flag for this UIContext only.
            PersistSelectedAreaAcrossView();
            if (SelectedArea != null)
            {
                SelectedArea.IsSelected[UIContext] = false;
            }
        }

        private void OnActivateActionChangeRequested(UICommunicationEventArgs obj)
        {
            // Persists the selected area when another action is requested while this one is
            // active.
            PersistSelectedAreaAcrossView();
        }

        private void ObjectDeSelectedEventhandler(UIEventArgs obj)
        {
            // Persists the selected area when the Program main tab is deselected, as filtered in
            // OnObjectDeSelected.
            PersistSelectedAreaAcrossView();
        }
    }
}
