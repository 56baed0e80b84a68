/*
 * Keeps one selected area and one selected scene for a programming view and keeps the rest of the
 * interface in step with them through the event messenger. Area changes all go through the
 * SelectedArea setter, which accepts only leaf areas, moves the IsSelected flag and property
 * listeners from the old area to the new one, refreshes the next/previous commands, calls the
 * OnSelectedAreaChanged hook and may clear the clipboard. Tree clicks, next/previous stepping,
 * program-action changes, processor-system changes and deletion of the selected area all end in
 * that setter, with the last three reselecting the first live leaf area. Scene selection, the two
 * scene modes, reset with confirmation and copy to the shared clipboard are handled here. Paste,
 * the per-area listener hooks and the reaction to scene property changes are empty virtual methods
 * for derived views to fill.
 */
namespace Belridor.Gulliver.QuantumResi.Programming
{
    using System;
    using System.Linq;
    using System.Windows.Data;
    using System.Windows.Input;

    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.GuiFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.ModelViews;
    using Belridor.Gulliver.QuantumResi.Common;
    using Belridor.Gulliver.QuantumResi.Main;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.UIFramework.WpfCore.Events;
    using Belridor.Gulliver.UIFramework.WpfCore.Services;

    /// <summary>
    /// ViewModel that is the base for Programming views that are region-managed. 
    /// This ViewModel handles Area selection and presets.
    /// </summary>
    public abstract class DefaultDefineProgramViewModel : ProcessorSystemAwareViewModelBase
    {
        #region Fields

        /// <summary>
        /// Flag for the state of the Area selection TreeView.
        /// </summary>
        private bool isTreeViewInExpandedMode;

        /// <summary>
        /// Selected Area property.
        /// </summary>
        private AreaModelView selectedArea;

        /// <summary>
        /// Selected Scene property.
        /// </summary>
        private SceneModelView selectedScene;

        /// <summary>
        /// Identifies which program action this view serves; OnProgramActionChanged and
        /// PersistAreaAcrossView act only when the incoming or currently selected action equals
        /// this value.
        /// </summary>
        protected ProgramAction currentProgramAction;
        #endregion

        #region Methods

        #region Virtual Methods

        /// <summary>
        /// Start at the OAD node and find the first leaf area.
        /// Make sure the node is not deleted. 
        /// If it is, move on to the next node until a valid one is found.
        /// </summary>
        protected virtual void SelectFirstLeafArea()
        {
            //start with the root node
            AreaModelView node = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;

            //find the first leaf node 
            while (node != null)
            {
                //check if the node is deleted
                if (node.IsLeaf && !node.IsDeleted)
                {
                    // The first leaf that is not deleted ends the search; if the root itself is
                    // such a leaf it is chosen, and if the walk runs out of leaves node is null,
                    // which clears the selection.
                    break;
                }

                //if the node is not deleted, move on to the next node
                node = node.GetNextLeafNode();
            }

            //update the selected item with the selected node
            this.SelectedArea = node;
        }


        #endregion Virtual Methods

        #region Overrides

        /// <summary>
        /// Method to configure Commands. Overrides the base implementation.
        /// </summary>
        protected override void ConfigureCommands()
        {
            // Base commands are created first so that the commands below are added to them rather
            // than replacing them.
            base.ConfigureCommands();

            // construct delegate commands
            this.SelectedItemChangedCommand = new DelegateCommand<object>(this.SelectedItemChanged);

            // EditScene, UpdateSceneName and SelectedSceneChange all move scenes between the View
            // and Edit modes, which CopyScene later checks.
            this.EditSceneCommand = new DelegateCommand<SceneModelView>(this.EditScene);

            this.UpdateSceneCommand = new DelegateCommand<SceneModelView>(this.UpdateSceneName);

            this.SelectedSceneChangedCommand = new DelegateCommand<SceneModelView>(this.SelectedSceneChange);

            // The can-execute predicates are evaluated again only when RaiseCanExecuteChanged is
            // called, which RaiseCommandCanExecute and OnProgramActionChanged do after the
            // selection changes.
            this.SelectNextAreaCommand = new DelegateCommand<object>(SelectNextArea, CanSelectNextArea);

            this.SelectPreviousAreaCommand = new DelegateCommand<object>(SelectPreviousArea, CanSelectPreviousArea);

            // Resetting has no can-execute predicate; the confirmation dialog in CheckIfCanBeReset
            // is the only gate.
            ResetSceneCommand = new DelegateCommand<SceneModelView>(ResetScene);

            // Copy is enabled only while a selected scene is in Edit mode; CopyScene repeats that
            // test because Execute can be called without CanExecute.
            CopySceneCommand = new DelegateCommand<object>(this.CopyScene, this.CanExecuteCopyScene);

            // Paste uses virtual methods, so derived views decide whether pasting is possible and
            // what it does.
            PasteSceneCommand = new DelegateCommand<object>(PasteScene, CanExecutePasteScene);
        }

        /// <summary>
        /// Method to hook up event subscriptions. Overrides the base implementation.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // Only expand/collapse messages sent for the Programming context are handled, so tree
            // state in other parts of the tool does not change this one.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(
                this.ToggleAreaTreeState,
                (UICommunicationType)QuantumResiUICommunicationType.LeftNavExpandCollapseStateChanged,
                args => args.UIContext == UIContext.Programming);

            // Program-action changes are filtered to the Programming context;
            // OnProgramActionChanged then filters further by this view's own action.
            SubscribeToEvent<ActionSelectorChangedEvent<ProgramAction>, UIEventArgs<ProgramAction>>(
                OnProgramActionChanged,
                args => args.UIContext == UIContext.Programming);

            // Clipboard clears are filtered by this view's own UIContext rather than the fixed
            // Programming context.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(
                OnClipboardClear,
                UICommunicationType.ClearClipboard,
                args => args.UIContext == UIContext);

            // State queries are not filtered, so every such query is answered with the selected
            // area.
            SubscribeToEvent<UIStateQueryEvent, UIEventArgs>(OnUIStateQuery);
        }

        /// <summary>
        /// Toggles whether the area tree view box is expanded or collapsed.
        /// </summary>
        /// <param name="eventArgs">The information about the Project Selection event that occured.</param>
        private void ToggleAreaTreeState(UICommunicationEventArgs eventArgs)
        {
            // Event data is expected to be a boxed bool; the property setter ignores the value
            // when it equals the current state, so the event it publishes in return does not loop.
            this.IsTreeViewInExpandedMode = (bool)eventArgs.Data;
        }

        /// <summary>
        /// Called when the top level selection items such as Interior/Exterior/Backlight/Safety
        /// changes in the Programming view.
        /// </summary>
        /// <param name="eventArgs">The Event Args. Includes the Action Selection.</param>
        protected virtual void OnProgramActionChanged(UIEventArgs<ProgramAction> eventArgs)
        {
            // Every programming view receives this event, so the action is compared with
            // currentProgramAction to let only the matching view react.
            var programAction = eventArgs.Data;

            // Only select the first leaf are when the this class's type is match with the View type to be updated.
            if (this.currentProgramAction == programAction)
            {
                // Reselecting the first leaf happens only after initialisation; both navigation
                // commands are refreshed either way so their enabled state matches the new
                // selection.
                this.SelectFirstLeafAreaIfCurrentViewInitialised();
                ((DelegateCommand<object>)this.SelectNextAreaCommand).RaiseCanExecuteChanged();
                ((DelegateCommand<object>)this.SelectPreviousAreaCommand).RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Event Handler that is called when a UIStateQueryEvent is received.
        /// Publishes an event with the currently selected Area.
        /// </summary>
        /// <param name="args">Event Arguments. Not used.</param>
        protected virtual void OnUIStateQuery(UIEventArgs args)
        {
            // Nothing is published while no area is selected.
            if (this.SelectedArea != null)
            {
                // The answer reuses ObjectSelectedEvent, so listeners handle it exactly like a
                // fresh selection.
                this.EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(new UIEventArgs(this.UIContext, this.SelectedArea));
            }
        }
        #endregion Overrides
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets an instance of <see cref="DelegateCommand"/>for the Selected Item changed event
        /// from the Tree View Control.
        /// </summary>
        /// <value>
        /// Command object for the Selected Item Changed event.
        /// </value>
        public System.Windows.Input.ICommand SelectedItemChangedCommand { get; private set; }

        /// <summary>
        /// Gets the command that is triggered when the edit link is clicked in the banner on the advanced layer.
        /// </summary>
        public System.Windows.Input.ICommand EditSceneCommand { get; private set; }

        /// <summary>
        /// Gets the command that triggers when the Scene has been edited.
        /// </summary>
        public System.Windows.Input.ICommand UpdateSceneCommand { get; private set; }

        /// <summary>
        /// Gets the command that triggers when the Scene Selection in menu.
        /// </summary>
        public System.Windows.Input.ICommand SelectedSceneChangedCommand { get; protected set; }

        /// <summary>
        /// Gets an instance of <see>
        ///                          <cref>DelegateCommand" for the Selection of next Leaf node.</cref>
        /// </see>
        /// </summary>
        /// <value>A command object for next leaf selection.</value>
        public ICommand SelectNextAreaCommand { get; private set; }

        /// <summary>
        /// Gets an instance of <see>
        ///                          <cref>DelegateCommand" for the Selection of previous Leaf node.</cref>
        /// </see>
        /// </summary>
        /// <value>A command object for previous leaf selection.</value>
        public ICommand SelectPreviousAreaCommand { get; private set; }

        /// <summary>
        /// Gets the reset command.
        /// </summary>
        public ICommand ResetSceneCommand { get; private set; }

        /// <summary>
        /// Gets the command to be executed when scene copy is accepted.
        /// </summary>
        public ICommand CopySceneCommand { get; private set; }

        /// <summary>
        /// Gets the command to be executed when scene paste is accepted.
        /// </summary>
        public ICommand PasteSceneCommand { get; private set; }

        /// <summary>
        /// Gets the CollectionView of all Areas associated with System that will govern Open/Close State.
        /// </summary>
        public CollectionView AreasCollectionView
        {
            get
            {
                // Returns the WPF default view of the current system's area collection; because it
                // is looked up on each read, raising a change for this property after the system
                // changes rebinds the tree to the new collection.
                return (CollectionView)CollectionViewSource.GetDefaultView(ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.TemplatedAndNonTemplatedAreaCollection);
            }
        }

        /// <summary>
        /// Gets or sets the parameter for whether the tree view is expanded.
        /// </summary>
        /// <value>True when the tree view is expanded, false when collapsed.</value>
        public bool IsTreeViewInExpandedMode
        {
            get
            {
                return this.isTreeViewInExpandedMode;
            }

            protected set
            {
                // The equality guard stops a loop: the setter publishes the same expand/collapse
                // event that ToggleAreaTreeState handles, and the echo arrives here with the same
                // value and returns.
                if (this.isTreeViewInExpandedMode == value)
                {
                    return;
                }

                this.isTreeViewInExpandedMode = value;
                this.RaisePropertyChangedEvent("IsTreeViewInExpandedMode");
                // The new state is sent to other listeners in the Programming context, so other
                // views showing the area tree can follow it.
                this.EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(UIContext.Programming, (UICommunicationType)QuantumResiUICommunicationType.LeftNavExpandCollapseStateChanged, value));
            }
        }

        /// <summary>
        /// Gets or sets the selected Area object for buttons selected from system.
        /// </summary>
        /// <value>Selected area.</value>
        public AreaModelView SelectedArea
        {
            get
            {
                return this.selectedArea;
            }

            protected set
            {
                // Setting the same area again does nothing, so no events are published and no
                // listeners are attached twice.
                if (value == this.selectedArea)
                {
                    return;
                }

                // Only leaf nodes that are not root areas under a subsystem can be selected.
                if (value != null && (!value.IsLeaf || value.IsRootAreaUnderSubsystem))
                {
                    return;
                }

                // The old area is released before the field changes: a deselect event is
                // published, its IsSelected flag for this context is cleared, and its listeners
                // are removed so it no longer drives this view.
                if (this.selectedArea != null)
                {
                    var objectDeselectedEventArgs = new UIEventArgs(this.UIContext, this.selectedArea);
                    this.EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(objectDeselectedEventArgs);
                    this.selectedArea.IsSelected[this.UIContext] = false;
                    this.RemoveEventListeners(this.selectedArea);
                }

                this.selectedArea = value;

                if (this.selectedArea != null)
                {
                    var objectSelectedEventArgs = new UIEventArgs(this.UIContext, this.selectedArea);
                    this.EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(objectSelectedEventArgs);
                    this.selectedArea.IsSelected[this.UIContext] = true;
                    // Listeners are removed before being added so that a repeated selection never
                    // leaves two handlers on the same area.
                    this.RemoveEventListeners(this.selectedArea);
                    this.AddEventListeners(this.selectedArea);
                }

                // Command refresh, the derived-view hook and the property change come after the
                // field is stored, so every one of them sees the new area.
                this.RaiseCommandCanExecute();

                this.OnSelectedAreaChanged();

                this.RaisePropertyChangedEvent("SelectedArea");

                // The clipboard is cleared only when it holds a non-area object and no paste is
                // running, so copied scenes do not follow the user into another area.
                if (Singleton<Clipboard>.Instance.CurrentClipboardObject != null && this.CanClearClipboard())
                {
                    Singleton<Clipboard>.Instance.ClearClipboard();
                }
            }
        }

        /// <summary>
        /// Whether clipboard should be cleared or not.
        /// </summary>
        /// <returns>True/False.</returns>
        protected virtual bool CanClearClipboard()
        {
            // Clearing is allowed only for domain objects that are neither areas nor root area
            // parents, and only while no paste is in progress; a clipboard object of any other
            // type returns false.
            var clipboardEntity = Singleton<Clipboard>.Instance.CurrentClipboardObject as DomainObjectModelViewBase;
            return clipboardEntity != null && clipboardEntity.ObjectType != ObjectType.Area && clipboardEntity.ObjectType != ObjectType.RootAreaParent && !ClipboardContext.Instance.IsPasteInProgress;
        }

        /// <summary>
        /// Raises the command can execute.
        /// </summary>
        protected virtual void RaiseCommandCanExecute()
        {
            ((DelegateCommand<object>)this.SelectNextAreaCommand).RaiseCanExecuteChanged();
            ((DelegateCommand<object>)this.SelectPreviousAreaCommand).RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Gets or sets the selected Scene object for buttons selected from system.
        /// </summary>
        /// <value>Selected scene.</value>
        public SceneModelView SelectedSceneModelView
        {
            get
            {
                return this.selectedScene;
            }

            protected set
            {
                if (value != this.selectedScene)
                {
                    // As with areas, the previous scene loses its IsSelected flag for this context
                    // and its property listener before the field is replaced.
                    if (this.selectedScene != null)
                    {
                        this.selectedScene.IsSelected[this.UIContext] = false;
                        this.RemovePropertyChangeListener(this.selectedScene, this.SelectedScene_PropertyChanged);
                    }
                    this.selectedScene = value;

                    // Setting null clears the field without publishing anything or refreshing
                    // CorruptedAreaScenes.
                    if (value != null)
                    {
                        this.selectedScene.IsSelected[this.UIContext] = true;
                        this.AddPropertyChangeListener(this.selectedScene, this.SelectedScene_PropertyChanged);
                        var objectSelectedEventArgs = new UIEventArgs(this.UIContext, this.selectedScene);
                        this.EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(objectSelectedEventArgs);
                        // The corruption text is raised again whenever a scene is chosen, so the
                        // banner reflects the area's current scenes.
                        this.RaisePropertyChangedEvent("CorruptedAreaScenes");
                    }
                }
            }
        }

        /// <summary>
        /// Gets Areas that have corrupted scenes.
        /// </summary>
        /// <value>The corrupted area scenes.</value>
        public string CorruptedAreaScenes
        {
            get
            {
                // An area must be selected before this is read; deleted scenes are skipped even
                // when flagged corrupted.
                var corruptedAreaScenes = this.selectedArea.SceneController.AreaScenes.Where(scene => !scene.IsDeleted && scene.IsAreaSceneCorrupted);
                // Null rather than an empty string is returned when no scene is corrupted, so
                // bindings can tell the two cases apart.
                string corruptedAreaSceneNames = null;
                if (corruptedAreaScenes.Any())
                {
                    // The monitoring event is logged each time the getter is read while corrupted
                    // scenes exist, not once per scene.
                    DaldeVoUtilities.LogAppCenterEvent("SceneProgrammingCorrupted");
                    // For scenes A (corrupted), B (deleted and corrupted) and C (corrupted), the
                    // result is "A, C".
                    corruptedAreaSceneNames = string.Join(", ", corruptedAreaScenes.Select(scene => scene.Name));
                }

                return corruptedAreaSceneNames;
            }
        }

        /// <summary>
        /// Method that gets called when an item is selected in the TreeView.
        /// </summary>
        /// <param name="parameter">The parameter sent with the delegate command.</param>
        protected virtual void SelectedItemChanged(object parameter)
        {
            if (parameter == null)
            {
                // A null parameter is ignored, so the tree clearing its own selection does not
                // clear the selected area.
                return;
            }

            // Set the selected object
            var areaModelView = parameter as AreaModelView;

            // Parent areas clicked in the tree are ignored here, and the setter rejects root areas
            // under a subsystem as well.
            if (areaModelView != null && areaModelView.IsLeaf)
            {
                this.SelectedArea = areaModelView;
                // After a leaf is chosen the tree collapses, which also publishes the collapse
                // state through the property setter.
                this.IsTreeViewInExpandedMode = false;
            }
        }

        /// <summary>
        /// Update the Scene Name as soon as it is edited.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void UpdateSceneName(SceneModelView parameter)
        {
            // When Scene name has been saved, only then publish the event with updated name
            if (parameter != null && parameter.Mode == ModelViewModes.View)
            {
                // Only a scene in View mode is changed, and it is moved to Edit; scenes already in
                // Edit are left as they are.
                parameter.Mode = ModelViewModes.Edit;
            }
        }

        /// <summary>
        /// Called when a new Scene selection is made.
        /// Event Listener for the Item Checked event from the buttons in the Advanced mode layout.
        /// Associated with the Scene selection menu.
        /// </summary>
        /// <param name="parameter">The parameter. </param>
        protected virtual void SelectedSceneChange(SceneModelView parameter)
        {
            // If any previously selected scene is in edit mode
            if (this.SelectedSceneModelView != null && this.SelectedSceneModelView.Mode == ModelViewModes.View)
            {
                // Before the selection moves, a selected scene in View mode is returned to Edit so
                // no scene is left in View mode when another is chosen.
                this.SelectedSceneModelView.Mode = ModelViewModes.Edit;
            }

            // A null parameter keeps the current scene selected, though the mode change above has
            // already been applied.
            if (parameter != null)
            {
                this.SelectedSceneModelView = parameter;
            }
        }

        /// <summary>
        /// Called when the Edit link in the banner is clicked..
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void EditScene(SceneModelView parameter)
        {
            // The currently selected scene is first moved from View back to Edit, as in
            // SelectedSceneChange.
            if (this.SelectedSceneModelView != null && this.SelectedSceneModelView.Mode == ModelViewModes.View)
            {
                this.SelectedSceneModelView.Mode = ModelViewModes.Edit;
            }

            // Only if the Previous Scene was in Edit Mode do we need to update it.
            if (parameter != null && parameter.Mode == ModelViewModes.Edit)
            {
                // Only a scene in Edit mode is selected and switched to View, so clicking a scene
                // already in View mode only returns the previous selection to Edit.
                this.SelectedSceneModelView = parameter;
                this.SelectedSceneModelView.Mode = ModelViewModes.View;
            }
        }

        /// <summary>
        /// Determines whether this instance can select next area.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <returns>True if there are more leaf node for this area, false otherwise.</returns>
        protected virtual bool CanSelectNextArea(object sender)
        {
            // Disabled when nothing is selected or the selected area has no next leaf; deleted
            // leaves are not skipped by this test.
            return this.SelectedArea != null && this.SelectedArea.GetNextLeafNode() != null;
        }

        /// <summary>
        /// Selects the next area.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        protected virtual void SelectNextArea(object parameter)
        {
            // Only leaf nodes can be selected
            if (this.SelectedArea != null)
            {
                // The next leaf is fetched again at run time instead of trusting the earlier
                // can-execute result.
                var nextLeafAreaModelView = this.SelectedArea.GetNextLeafNode();
                if (nextLeafAreaModelView != null)
                {
                    // The setter still applies its leaf and subsystem checks, so an unsuitable
                    // neighbour leaves the selection unchanged.
                    this.SelectedArea = nextLeafAreaModelView;
                }
            }
        }

        /// <summary>
        /// Determines whether this instance can select previous area.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <returns>True if previous leaf node exits.</returns>
        protected virtual bool CanSelectPreviousArea(object sender)
        {
            // The mirror of CanSelectNextArea, using the previous leaf of the selected area.
            return this.SelectedArea != null && this.SelectedArea.GetPreviousLeafNode() != null;
        }

        /// <summary>
        /// Selects the previous area.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        protected virtual void SelectPreviousArea(object parameter)
        {
            // Only leaf nodes can be selected
            if (this.SelectedArea != null)
            {
                var previousLeafAreaModelView = this.SelectedArea.GetPreviousLeafNode();
                if (previousLeafAreaModelView != null)
                {
                    // Passes through the same setter checks as SelectNextArea.
                    this.SelectedArea = previousLeafAreaModelView;
                }
            }
        }

        /// <summary>
        /// Resets the scene. Deletes all preset assignments
        /// and adds in default preset assignments.
        /// </summary>
        /// <param name="parameter">Scene that needs to be reset.</param>
        protected void ResetScene(SceneModelView parameter)
        {
            // The dialog is shown only for a non-null scene; any answer other than No lets the
            // reset go ahead.
            if (parameter != null && this.CheckIfCanBeReset())
            {
                // All assignments are removed before defaults are added, so the scene ends up with
                // defaults only.
                parameter.DeleteAllPresetAssignments();
                parameter.AddNewPresetAssignmentsWithDefaultValues();
                // Every assignable object is pointed back at its new default assignment, replacing
                // any link to the deleted ones.
                parameter.PresetAssignmentModelViewCollection.ForEach(presetAssignment =>
                {
                    presetAssignment.AssignableObjectModelView.AssociatedPresetAssignmentModelView = presetAssignment;
                });

                // A reset can change which scenes count as corrupted, so the banner text is
                // re-read.
                this.RaisePropertyChangedEvent("CorruptedAreaScenes");
            }
        }

        /// <summary>
        /// Copies the selected scene to the clipboard.
        /// </summary>
        /// <param name="parameter">Not used.</param>
        private void CopyScene(object parameter)
        {
            // Only a selected scene in Edit mode is copied; the clipboard entry is tagged with
            // this view's UIContext.
            if (this.SelectedSceneModelView != null && this.SelectedSceneModelView.Mode == ModelViewModes.Edit)
            {
                // Paste availability is refreshed straight after copying so a paste command in
                // this view can become enabled.
                Singleton<Clipboard>.Instance.SetData(this.SelectedSceneModelView, this.UIContext);
                ((DelegateCommand<object>)this.PasteSceneCommand).RaiseCanExecuteChanged();
            }
        }

        private bool CanExecuteCopyScene(object sender)
        {
            // Mirrors the guard in CopyScene so the button state matches what Execute will do.
            if (this.SelectedSceneModelView != null && this.SelectedSceneModelView.Mode == ModelViewModes.Edit)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Pastes a scene.
        /// </summary>
        /// <param name="parameter">None.</param>
        protected virtual void PasteScene(object parameter)
        {
        }

        /// <summary>
        /// Determines whether this instance can paste scene.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <returns>True if can paste, false otherwise.</returns>
        protected virtual bool CanExecutePasteScene(object sender)
        {
            // Pasting is always reported as possible unless a derived view overrides this.
            return true;
        }

        /// <summary>
        /// Persists the selected area across view.
        /// </summary>
        protected void PersistSelectedAreaAcrossView()
        {
            // Uses the selected area, which may be null; PersistAreaAcrossView then stores the
            // first area's id instead.
            this.PersistAreaAcrossView(this.SelectedArea);
        }

        /// <summary>
        /// Persists the area across view.
        /// </summary>
        /// <param name="area">Area to be persisted.</param>
        protected void PersistAreaAcrossView(AreaModelView area)
        {
            // The id is stored only when the product supports saving areas, the Program tab is
            // open and this view's action is the selected program action, so a hidden programming
            // view cannot overwrite the saved area.
            if (GulliverConfiguration.Instance.ProductType.IsAreaSaveSupported()
                && ApplicationViewModel.Instance.SelectedTab == ApplicationMainTab.Program
                && this.currentProgramAction == ApplicationViewModel.Instance.SelectedProgramAction)
            {
                // A null area falls back to the first entry of the current system's area
                // collection, which must contain at least one area.
                ViewStateManager.Instance.SelectedAreaId = area != null
                                                               ? area.Id
                                                               : ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.TemplatedAndNonTemplatedAreaCollection[0].Id;
            }
        }

        /// <summary>
        /// Updates the selected area.
        /// </summary>
        /// <param name="areaModelView">The area model view.</param>
        protected void UpdateSelectedArea(AreaModelView areaModelView)
        {
            // The setter may reject the area, in which case the earlier selection stays and is
            // marked selected again below.
            this.SelectedArea = areaModelView;
            // Collapses the tree after the selection, as a tree click does.
            this.IsTreeViewInExpandedMode = false;
            // Sets the flag directly as well, so the area is marked selected even when the setter
            // returned early because it was already selected.
            this.SelectedArea.IsSelected[this.UIContext] = true;
        }

        /// <summary>
        /// Gets the next leaf area.
        /// </summary>
        /// <param name="areaModelView">The area model view.</param>
        /// <returns>Next leaf area.</returns>
        protected AreaModelView GetNextLeafArea(AreaModelView areaModelView)
        {
            // Works through recursion: each deleted leaf causes a call on that leaf, so a run of
            // deleted leaves is skipped until a live leaf or null is reached.
            var result = areaModelView.GetNextLeafNode();
            if (result != null && result.IsDeleted)
            {
                result = this.GetNextLeafArea(result);
            }

            return result;
        }

        /// <summary>
        /// Called when [clipboard clear].
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void OnClipboardClear(object parameter)
        {
            // The clipboard event can arrive before ConfigureCommands has created the paste
            // command, so the refresh is skipped in that case.
            if (this.PasteSceneCommand != null)
            {
                ((DelegateCommand<object>)this.PasteSceneCommand).RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Add Event Listeners for the Area Model View.
        /// </summary>
        /// <param name="areaModelView">Area Model view object.</param>
        private void AddEventListeners(AreaModelView areaModelView)
        {
            // Attaches the handler that watches the selected area for deletion, then lets derived
            // views add their own listeners.
            this.AddPropertyChangeListener(areaModelView, this.SelectedArea_PropertyChanged);
            this.AddOtherListenersForArea();
        }

        /// <summary>
        /// Remove Event Listeners for the Area Model View.
        /// </summary>
        /// <param name="areaModelView">Area Model view object.</param>
        private void RemoveEventListeners(AreaModelView areaModelView)
        {
            // Removal is done in the same order as adding, and is also called just before adding
            // to avoid duplicate handlers.
            this.RemovePropertyChangeListener(areaModelView, this.SelectedArea_PropertyChanged);
            this.RemoveOtherListenersForArea();
        }

        /// <summary>
        /// PropertyChanged event handler for the Selected Area.
        /// </summary>
        /// <param name="eventArgs">The event args.</param>
        protected virtual void SelectedArea_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            // Reacts only when the selected area itself becomes deleted; other property changes on
            // the area are ignored here.
            if (eventArgs.Value.PropertyName == "IsDeleted" && this.SelectedArea.IsDeleted)
            {
                // A deleted selection is replaced by the first live leaf area, and only once the
                // view is initialised.
                this.SelectFirstLeafAreaIfCurrentViewInitialised();
            }
        }

        /// <summary>
        /// PropertyChanged event handler for the Selected Scene.
        /// </summary>
        /// <param name="eventArgs">The event args.</param>
        protected virtual void SelectedScene_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
        }

        /// <summary>
        /// Method to handle selected Model change event.
        /// </summary>
        protected virtual void OnSelectedAreaChanged()
        {
        }

        /// <summary>
        /// Add additional property change listeners for an area model view.
        /// </summary>
        protected virtual void AddOtherListenersForArea()
        {
        }

        /// <summary>
        /// Remove additional property change listeners for the area model view 
        /// added in Add Other Listeners for Area.
        /// </summary>
        protected virtual void RemoveOtherListenersForArea()
        {
        }

        /// <summary>
        /// Displays the Yes/NO confirmation dialog.Before resetting scene
        /// </summary>
        /// <returns>True - if user selects Yes. False - when user selects No.</returns>
        private bool CheckIfCanBeReset()
        {
            // Starts as true, so a dialog result that is neither Yes nor No leaves the reset
            // allowed.
            bool result = true;

            // Asks user to confirm whether he would like to proceed to Reset the Scene.
            CustomDialogResults dialogResult = this.MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.Reset_Scene, null), CustomDialogIcons.Warning);

            switch (dialogResult)
            {
                case CustomDialogResults.Yes:
                    result = true;
                    break;
                case CustomDialogResults.No:
                    result = false;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Reinitializes the settings.
        /// </summary>
        private void ReInitializeSettings()
        {
            // Re-initialising currently consists only of selecting the first live leaf area.
            this.SelectFirstLeafArea();
        }

        /// <summary>
        /// Get and set first leaf area for selected area if current view initialized.
        /// </summary>
        private void SelectFirstLeafAreaIfCurrentViewInitialised()
        {
            // Only re initialise the Controlling Area when the current view is the one being updated.
            if (this.Initialized)
            {
                // Before initialisation the call is skipped, so events arriving early do not
                // choose an area.
                this.SelectFirstLeafArea();
            }
        }

        /// <summary>
        /// Called when [processor system selected].
        /// </summary>
        /// <param name="eventArguments">The event arguments.</param>
        protected override void OnProcessorSystemSelected(UIEventArgs eventArguments)
        {
            // Update the collection view bound to the area tree view control
            this.RaisePropertyChangedEvent("AreasCollectionView");
            // The areas collection is announced as changed first so the tree rebinds; reselection
            // happens only after initialisation, since the new system's areas replace the old
            // selection.
            if (this.Initialized)
            {
                this.ReInitializeSettings();
            }
        }
        #endregion Methods
    }
}
