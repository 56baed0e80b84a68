/*
 * Backs the define-shared-scenes screen by tracking the selected area and the selected shared
 * scene, and by turning commands into edits of that area's shared scene collection. Every change
 * of scene goes through SelectedSharedScene. That setter returns the previous scene to read-only,
 * deselects it and publishes deselect and select events, so EditPreset, DeleteSharedScene,
 * OnSelectedAreaChanged and the event handlers all share that bookkeeping. The selected area is
 * saved to ViewStateManager when the user leaves by view switch, tab change or action change. It
 * is restored on load when the product supports area saving. Changing the scene count adds or
 * removes scenes on the selected area and selects the newest one.
 */
using System;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.QuantumResi.Common;
using CollectionChangeEventArgs = Belridor.Gulliver.UIFramework.WpfCore.CollectionChangeEventArgs;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Reuses the base program screen's area tree and paste plumbing; the overrides below
    /// specialise it for shared scenes.
    /// </summary>
    public class QuantumDefineSharedScenesViewModel : DefaultDefineProgramViewModel
    {

        /// <summary>
        /// Backing field for SelectedSharedScene; write it only through the property so the
        /// selection flags and events stay in step.
        /// </summary>
        private PresetModelView selectedSharedScene;

        public override void Initialize()
        {
            base.Initialize();
            // Marks this view model as handling the DefineSharedScene action, the same value the
            // activate-action subscription below filters on.
            currentProgramAction = ProgramAction.DefineSharedScene;
        }

        protected override void ConfigureCommands()
        {
            // The base runs first, so any command it assigns to these properties is replaced by
            // the shared-scene versions below.
            base.ConfigureCommands();

            this.EditPresetCommand = new DelegateCommand<PresetModelView>(this.EditPreset);
            this.UpdatePresetCommand = new DelegateCommand<PresetModelView>(this.UpdatePreset);
            this.SelectedAreaChangedCommand = new DelegateCommand<object>(this.SelectedAreaChanged);
            this.DeleteSharedSceneCommand = new DelegateCommand<PresetModelView>(this.DeleteSharedScene);
        }

        protected override void SelectFirstLeafArea()
        {
            // When the product can save areas, the previously chosen area is restored instead of
            // always starting at the first leaf.
            if (GulliverConfiguration.Instance.ProductType.IsAreaSaveSupported())
            {
                UpdateSelectedArea();
            }
            else
            {
                base.SelectFirstLeafArea();
            }
        }

        /// <summary>
        /// Gets margin indicates the view needs margin or not
        /// </summary>
        public bool IsMarginNeeded
        {
            get { return false; }
        }

        private void UpdateSelectedArea()
        {
            // Captured so the saved area is applied only when it differs from the current one,
            // avoiding a redundant selection change.
            var lastTimeSelectedArea = this.SelectedArea;
            // An id of zero or less means no area was saved, so only the first-leaf fallback below
            // can apply.
            if (ViewStateManager.Instance.SelectedAreaId > 0)
            {
                var savedSelectedArea =
                  ModelViewCache.GetModelView(ViewStateManager.Instance.SelectedAreaId, typeof(AreaProxy)) as
                    AreaModelView;

                if (savedSelectedArea != null && lastTimeSelectedArea != savedSelectedArea)
                {
                    // Only a live leaf is selected directly; a saved parent or deleted area is
                    // replaced by the next leaf found from it.
                    if (savedSelectedArea.IsLeaf && !savedSelectedArea.IsDeleted)
                    {
                        SelectedArea = savedSelectedArea;
                    }
                    else
                    {
                        SelectedArea = this.GetNextLeafArea(savedSelectedArea);
                    }
                }
            }

            //If there is no selected area, select the first leaf area
            if (this.SelectedArea == null)
            {
                base.SelectFirstLeafArea();
            }
        }

        private void OnApplicationMainTabChanged(UIEventArgs args)
        {
            // Close if there is any scene icons display view open
            ClosePopupView("ScenesIconsDisplayView");
        }
        /// <summary>
        /// The current area is saved first, then its selected flag for this UI context is cleared.
        /// </summary>
        private void OnProjectModeChange(UICommunicationEventArgs obj)
        {
            PersistSelectedAreaAcrossView();

            if (this.SelectedArea != null)
            {
                this.SelectedArea.IsSelected[UIContext] = false;
            }
        }
        private void OnActivateActionChangeRequested(UICommunicationEventArgs obj)
        {
            PersistSelectedAreaAcrossView();
        }
        private void ObjectDeSelectedEventhandler(UIEventArgs obj)
        {
            // Only main-tab deselections matter here: any tab change closes the scene icons popup,
            // and leaving the Program tab also saves the selected area.
            if (obj.Data is ApplicationMainTab)
            {
                OnApplicationMainTabChanged(obj);
                if (obj.Data == (object)ApplicationMainTab.Program)
                {
                    PersistSelectedAreaAcrossView();
                }
            }
        }
        private void OnSharedSceneSelected(UIEventArgs uiEventArgs)
        {
            // A payload that is not a PresetModelView becomes null, which clears the selection
            // through the property setter.
            this.SelectedSharedScene = uiEventArgs.Data as PresetModelView;
        }
        #region Command helpers

        private void EditPreset(PresetModelView parameter)
        {
            // Only one scene is editable at a time, so the current one goes back to read-only
            // first. If parameter is that same scene, it is now read-only and the next block
            // reopens it, so it stays in edit.
            if (SelectedSharedScene != null && SelectedSharedScene.Mode == ModelViewModes.Edit)
            {
                SelectedSharedScene.Mode = ModelViewModes.View;
            }

            if (parameter != null && parameter.Mode == ModelViewModes.View)
            {
                SelectedSharedScene = parameter;
                SelectedSharedScene.Mode = ModelViewModes.Edit;
            }
        }

        private void UpdatePreset(PresetModelView parameter)
        {
            // Commits an edit by leaving read-write, refreshing the area's custom scene values and
            // raising SharedPresetModelViewCollection so bindings reread the scene; a scene not in
            // edit is left alone.
            if (parameter != null && parameter.Mode == ModelViewModes.Edit)
            {
                parameter.Mode = ModelViewModes.View;
                this.SelectedArea.CustomSharedScenesCollection.RefreshValues();
                this.SelectedArea.DomainModelView.RaisePropertyChangedEvent("SharedPresetModelViewCollection");
            }
        }

        private void DeleteSharedScene(PresetModelView presetModelView)
        {
            // With no parameter, the currently selected scene is the one deleted.
            presetModelView = presetModelView == null ? SelectedSharedScene : presetModelView;

            int presetReferences = presetModelView.SharedPresetReferenceCount;

            string confirmationMessage = string.Empty;
            // A scene with references gets a message carrying the reference count; an unreferenced
            // one is named instead.
            if (presetReferences != 0)
            {
                confirmationMessage = languageManager.GetString(I18NStringKey.LS_MASTER_CONFIRM_DELETE_SCENE_WITH_ONE_OR_MORE_REFERENCE, presetReferences.ToString());
            }
            else
            {
                confirmationMessage = languageManager.GetString(I18NStringKey.LS_MASTER_CONFIRM_DELETE, presetModelView.Name);
            }

            if (MessageDialogService.ShowYesNo(confirmationMessage, CustomDialogIcons.Question) == CustomDialogResults.Yes)
            {
                try
                {
                    // If deletion leaves nothing selected, the first remaining custom scene is
                    // selected; a PreValidationException is shown as an error dialog.
                    presetModelView.Delete();
                    //Set next scene as selected scene after deleting the preset
                    if (SelectedSharedScene == null && SelectedArea.CustomSharedScenesCollection.Any())
                    {
                        SelectedSharedScene = this.SelectedArea.CustomSharedScenesCollection.First();
                    }
                }
                catch (PreValidationException ex)
                {
                    MessageDialogService.ShowError(ex.Message);
                }
            }
        }
        #endregion

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Switching application view and activating this action both save the selected area.
            // The second filter admits only the Programming context with DefineSharedScene, and
            // scene selection requests are taken only for this view's context.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnProjectModeChange, QuantumResiUICommunicationType.SwitchApplicationView);
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnActivateActionChangeRequested, QuantumResiUICommunicationType.ActivateActionChangeRequested,
                args => (args.UIContext == UIContext.Programming && args.Data == ProgramAction.DefineSharedScene));

            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnSharedSceneSelected, QuantumResiUICommunicationType.SelectSharedScene,
                 args =>
               (
                   (args.UIContext) == this.UIContext));
        }
        protected override void OnObjectDeSelected(UIEventArgs eventArguments)
        {
            // Only application-context deselections are handled here; the base handler runs
            // afterwards for every event.
            if (eventArguments.UIContext == UIContext.Application)
            {
                ObjectDeSelectedEventhandler(eventArguments);
            }
            base.OnObjectDeSelected(eventArguments);
        }

        public ICommand SelectedAreaChangedCommand { get; private set; }
        public ICommand EditPresetCommand { get; private set; }
        public ICommand UpdatePresetCommand { get; private set; }
        public ICommand DeleteSharedSceneCommand { get; private set; }

        /// <summary>
        /// Count bound in the view; reading it requires a selected area.
        /// </summary>
        public int NumberOfCustomSharedScenes
        {
            get
            {
                return this.SelectedArea.CustomSharedScenesCollection.Count;
            }
            set
            {
                // Example: going from 3 to 5 calls AddSharedScenes(2) and selects the item at
                // index 5 - 1, the last in the sorted list. Going from 5 to 3 calls
                // RemoveSharedScenes(2) and keeps the selection. Either way the paste command's
                // CanExecute is re-queried.
                var oldPresetCount = this.NumberOfCustomSharedScenes;
                if (value != oldPresetCount)
                {
                    int deltaNoOfPresets = value - oldPresetCount;
                    if (deltaNoOfPresets > 0)
                    {
                        this.SelectedArea.AddSharedScenes(deltaNoOfPresets);
                        this.SelectedSharedScene = this.SelectedArea.CustomSharedScenesCollection.ToList()[value - 1];
                    }
                    else
                    {
                        this.SelectedArea.RemoveSharedScenes(-1 * deltaNoOfPresets);
                    }
                    this.RaisePropertyChangedEvent("NumberOfCustomSharedScenes");
                    ((DelegateCommand<object>)this.PasteSceneCommand).RaiseCanExecuteChanged();
                }
            }
        }

        public PresetModelView SelectedSharedScene
        {
            get
            {
                return this.selectedSharedScene;
            }
            set
            {
                // Assigning the scene already selected does nothing, so no duplicate events are
                // published.
                if (value != this.selectedSharedScene)
                {
                    // Before the new scene is stored, the outgoing one leaves edit mode, loses its
                    // selected flag for this context and is announced as deselected under the
                    // SharedScene context.
                    if (this.selectedSharedScene != null)
                    {
                        if (this.selectedSharedScene.Mode == ModelViewModes.Edit)
                        {
                            this.selectedSharedScene.Mode = ModelViewModes.View;
                        }

                        this.selectedSharedScene.IsSelected[this.UIContext] = false;
                        UIEventArgs objectDeSelectedEventArgs = new UIEventArgs(QuantumResiUIContext.SharedScene, this.selectedSharedScene);
                        EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(objectDeSelectedEventArgs);
                    }

                    this.selectedSharedScene = value;

                    if (this.selectedSharedScene != null)
                    {
                        this.selectedSharedScene.IsSelected[this.UIContext] = true;
                    }
                    this.RaisePropertyChangedEvent("SelectedSharedScene");
                    this.RaiseCanExecuteChanged<object>(this.OpenWhereProgrammedWindowCommand);

                    // Published even when the new value is null, after the property change and the
                    // where-programmed command refresh.
                    UIEventArgs objectSelectedEventArgs = new UIEventArgs(this.UIContext, this.selectedSharedScene);
                    EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(objectSelectedEventArgs);

                }
            }
        }

        /// <summary>
        /// Find or check the leaf area and update it
        /// </summary>
        /// <param name="parameter">Area object</param>
        private void SelectedAreaChanged(object parameter)
        {
            // A null area is ignored. A non-leaf area is replaced by its next leaf node when one
            // exists, otherwise the parent itself is passed on.
            if (parameter == null)
            {
                return;
            }
            AreaModelView selectedArea = parameter as AreaModelView;
            if (!selectedArea.IsLeaf)
            {
                AreaModelView childArea = selectedArea.GetNextLeafNode();
                if (childArea != null)
                {
                    selectedArea = childArea;
                }
            }
            this.UpdateSelectedArea(selectedArea);
        }

        /// <summary>
        /// On Selected change, set Shared scene 
        /// </summary>
        protected override void OnSelectedAreaChanged()
        {
            //Set Selected Shared Scene when Area is selected
            if (this.SelectedArea != null)
            {
                // The new area's first preset becomes the selected scene; an area with no presets
                // keeps the previous selection.
                if (this.SelectedArea.PresetModelViewCollection != null &&
                    this.SelectedArea.PresetModelViewCollection.Count
                    > 0)
                {
                    this.SelectedSharedScene = this.SelectedArea.PresetModelViewCollection[0];
                }

                // Removing before adding keeps a single listener on the collection when the same
                // area is selected again, so each change raises the count once.
                RemoveCollectionChangeListener(this.SelectedArea.PresetModelViewCollection, this.PresetModelViewCollection_CollectionChanged);
                AddCollectionChangeListener(this.SelectedArea.PresetModelViewCollection, this.PresetModelViewCollection_CollectionChanged);
                this.RaisePropertyChangedEvent("NumberOfCustomSharedScenes");
            }
        }
        private void PresetModelViewCollection_CollectionChanged(CollectionChangeEventArgs eventArgs)
        {
            this.RaisePropertyChangedEvent("NumberOfCustomSharedScenes");
        }
        protected override void SelectedScene_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            // When the selected scene is marked deleted, selection moves to the area's first
            // custom shared scene, or is cleared when none remain.
            if (eventArgs.Value.PropertyName == "IsDeleted" && SelectedSharedScene.IsDeleted)
            {
                SelectedSharedScene = this.SelectedArea.CustomSharedScenesCollection.FirstOrDefault();
            }
        }

        private void SelectedSceneChange(PresetModelView parameter)
        {
            // Same read-only reset as EditPreset, but the new scene is only selected, not opened
            // for editing; a null parameter keeps the current scene, and Title is refreshed either
            // way.
            if (SelectedSharedScene != null && SelectedSharedScene.Mode == ModelViewModes.Edit)
            {
                SelectedSharedScene.Mode = ModelViewModes.View;
            }

            if (parameter != null)
            {
                SelectedSharedScene = parameter;
            }

            this.OnPropertyChanged("Title");
        }

        protected override bool CanExecutePasteScene(Object sender)
        {
            // Paste is allowed only when the clipboard was filled in this same UI context and
            // holds a scene.
            if (Singleton<Clipboard>.Instance.CurrentUIContext == this.UIContext &&
                Singleton<Clipboard>.Instance.CurrentClipboardObject is PresetModelView)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        protected override void PasteScene(object parameter)
        {
            try
            {
                // The finally block always clears the in-progress flag, even after an exception;
                // validation failures are shown as errors, and CanExecute is re-queried
                // afterwards.
                ProjectModelView.PasteCommandInProgress = true;
                if (Singleton<Clipboard>.Instance.CurrentClipboardObject is PresetModelView
                    && this.SelectedArea != null)
                {
                    // The scene being edited goes back to read-only, and the count is re-announced
                    // to the view.
                    if (this.SelectedSceneModelView != null)
                    {
                        this.SelectedSceneModelView.Mode = ModelViewModes.View;
                    }
                    this.RaisePropertyChangedEvent("NumberOfCustomSharedScenes");
                }
            }
            catch (PreValidationException ex)
            {
                this.MessageDialogService.ShowError(ex.Message);
            }
            finally
            {
                ProjectModelView.PasteCommandInProgress = false;
            }
            ((DelegateCommand<object>)this.PasteSceneCommand).RaiseCanExecuteChanged();
        }
    }
}
