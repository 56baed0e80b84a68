/*
 * Backs the shared scene list of the currently selected processor system. It exposes the system's
 * shared presets as a bound collection, tracks one selected scene, and runs add, rename, edit,
 * delete, copy, paste and clear-programming commands against it. Every selection change goes
 * through SelectedSharedScene, which updates the per-context IsSelected flags and publishes
 * deselect and select events so other views follow. Copy and paste share the clipboard singleton,
 * which stores a UIContext, and paste stays enabled only for a preset copied in this same context.
 * Event subscriptions apply the default selection again when the processor system changes or the
 * Define Shared Scene action is chosen.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    using CoreInfraSingleton = Belridor.Gulliver.CoreInfrastructure.Singleton<Belridor.Gulliver.UIFramework.WpfCore.Clipboard>;
    /// <summary>
    /// ViewModel class for SharedSceneTree.
    /// </summary>
    public class SharedSceneTreeViewModel : ProcessorSystemAwareViewModelBase
    {
        #region Declarations
        /// <summary>
        /// Backing field for SelectedSharedScene. Assign through the property so the flags and
        /// events stay consistent; read the field directly only where no side effects are wanted.
        /// </summary>
        private PresetModelView selectedSharedScene;
        /// <summary>
        /// Created lazily on the first read of SharedScenesCollection and reused until the
        /// processor system selection changes, which resets it.
        /// </summary>
        private FilteredCollection<PresetModelView> sharedScenesCollection;
        #endregion
        #region Commands
        /// <summary>
        /// Command to edit shared scene.
        /// </summary>
        public ICommand EditSharedSceneCommand { get; private set; }
        /// <summary>
        /// Command to update shared scene.
        /// </summary>
        public ICommand UpdateSharedSceneCommand { get; private set; }
        /// <summary>
        /// Command to delete shared scene.
        /// </summary>
        public ICommand DeleteSharedSceneCommand { get; private set; }
        /// <summary>
        /// Command to add shared scene.
        /// </summary>
        public ICommand AddSharedSceneCommand { get; private set; }
        /// <summary>
        ///  Copy the selected shared preset. The copied preset  will set to the static clipboard object available in the Clipboard class. 
        /// </summary>
        public ICommand CopySharedSceneCommand { get; private set; }
        /// <summary>
        /// Shared scene's command to Paste the shared scene
        /// </summary>
        /// <remarks>
        /// This command will execute only if the shared scene is copeid from the PresetsTreeView. The Copied shared preset will set to the clipboard in the CopyPreset.
        /// The PasteCurrentProject operation will NOT paste if the copied shared scene from a different UIContext. This UIContext protection is needed for the scene presets and left open for the CCO presets.
        /// </remarks>
        /// <example> For scene presets, even though the preset is a domain model object, the user can not paste the scene preset at a different UIcontext or at the productline type.</example>
        /// <example> For scene presets, PastePreset Operation will create a duplicate (Referenced name) If the user is pasting to different Quantum programming page or In Generic Lighting programming page or into the sibling processor in the QRes programming. The UIContext of copied scene preset and the UIContext of the pasting preset will remain same. This is  bacause we are pasting preset of division type Quantum. Making a copy of the scene preset at the UIContext of generic light programming will reset the fader percentage of the non-dimmer loads to zero. PresetGrid Shared List Iteam is at the QuanReisstumUIContext. We also want to prevent duplicate preset name within the processor system. </example>
        /// <example> For the CCO presets, it will change the UIContext of the copied CCO preset when userr paste the CCO preset from the cco tab to other tavced Itabs such as targetpage of PreBpdress page etc.</example>
        public ICommand PasteSharedSceneCommand { get; private set; }
        /// <summary>
        /// Command to clear the programming
        /// </summary>
        public ICommand ClearProgrammingCommand { get; private set; }
        #endregion
        #region Public Methods
        /// <summary>
        /// Shared scenes collection.
        /// </summary>
        public FilteredCollection<PresetModelView> SharedScenesCollection
        {
            get
            {
                // Only product types for which IsQuantumResiOrRadioRa3 holds get a collection.
                // Every other product type reads null, which SelectFirstSharedSceneIfExists treats
                // like an empty list.
                if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                {
                    if (sharedScenesCollection == null)
                    {
                        // The selected root area parent must be a ProcessorSystemModelView here,
                        // because its SharedPresetModelViewCollection becomes the source. The
                        // filter x => true passes every shared preset through.
                        var areaModelView = ApplicationViewModel.Instance.SelectedRootAreaParentModelView;
                        var processorSysModelView = areaModelView as ProcessorSystemModelView;
                        sharedScenesCollection = new FilteredCollection<PresetModelView>(x => true, processorSysModelView.SharedPresetModelViewCollection);
                    }
                    return sharedScenesCollection;
                }

                return null;
            }
        }

        /// <summary>
        /// Selected SharedScene in the tree view.
        /// </summary>
        public PresetModelView SelectedSharedScene
        {
            get { return selectedSharedScene; }
            set
            {
                // Assigning the current value again does nothing and publishes no events, which is
                // why reselecting the same scene in UpdateSharedSceneName is harmless.
                if (value != selectedSharedScene)
                {
                    if (selectedSharedScene != null)
                    {
                        // A scene left while it is still being named drops back to View, so its
                        // item template switches from the editable TextBox to the read-only
                        // TextBlock.
                        if (selectedSharedScene.Mode == ModelViewModes.Creation)
                        {
                            selectedSharedScene.Mode = ModelViewModes.View;
                        }
                        // IsSelected is indexed by UIContext, so the same preset can be selected
                        // independently in other contexts; only this context's flag changes.
                        selectedSharedScene.IsSelected[this.UIContext] = false;
                        var deselectedObjectEventArgs = new UIEventArgs(this.UIContext, selectedSharedScene);
                        // The deselect event goes out before the field changes, so listeners hear
                        // about the old scene first and then get the select event for the new one.
                        EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(deselectedObjectEventArgs);
                    }
                    selectedSharedScene = value;
                    if (selectedSharedScene != null)
                    {
                        selectedSharedScene.IsSelected[this.UIContext] = true;
                    }
                    RaisePropertyChangedEvent("SelectedSharedScene");
                    // CanOpenWhereProgrammedWindow depends on the selection, so this command must
                    // re-evaluate after every change.
                    RaiseCanExecuteChanged(this.OpenWhereProgrammedWindowCommand);
                    var UIArgs = new UIEventArgs(this.UIContext, selectedSharedScene);
                    // This is published even when the new value is null, so listeners also learn
                    // that nothing is selected.
                    EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(UIArgs);
                }
            }
        }
        #endregion
        #region Protected Methods

        /// <summary>
        /// Method to build commands for the Viewmodel
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Only delete and paste have a can-execute predicate; the other commands are always
            // enabled.
            EditSharedSceneCommand = new DelegateCommand<PresetModelView>(EditSharedScene);
            UpdateSharedSceneCommand = new DelegateCommand<PresetModelView>(UpdateSharedSceneName);
            DeleteSharedSceneCommand = new DelegateCommand<PresetModelView>(DeleteSharedScene, CanExecuteDeleteSharedScene);
            AddSharedSceneCommand = new DelegateCommand<object>(AddSharedScene);
            CopySharedSceneCommand = new DelegateCommand<object>(CopySharedScene);
            PasteSharedSceneCommand = new DelegateCommand<object>(PasteSharedScene, CanExecutePasteSharedScene);
            ClearProgrammingCommand = new DelegateCommand<PresetModelView>(ClearSharedSceneProgramming);
        }

        /// <summary>
        /// Register for attention events in subscription list.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // A weak subscription that filters on the action only, not on the UI context, so
            // choosing Define Shared Scene in any context calls ProgramActionChanged.
            SubscribeToEvent<ActionSelectorChangedEvent<ProgramAction>, UIEventArgs<ProgramAction>>
                (ProgramActionChanged, args => args.Data == ProgramAction.DefineSharedScene);
            // Clipboard-clear and select-shared-scene messages are accepted only when they carry
            // this view model's UIContext.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnClipboardClear,
              Belridor.Gulliver.UIFramework.WpfCore.Events.UICommunicationType.ClearClipboard,
              args => args.UIContext == UIContext,
              false);
            // The Quantum Resi specific value is cast to the framework enum because the
            // subscription method takes a UICommunicationType.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnSharedSceneSelected,
              (Belridor.Gulliver.UIFramework.WpfCore.Events.UICommunicationType)QuantumResiUICommunicationType.SelectSharedScene,
              args => args.UIContext == UIContext,
              false);
        }
        /// <summary>
        /// Implement custom initialization in this method
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// Actions to take before when ProcessorSystem selection is changed.
        /// </summary>
        /// <param name="eventArguments">UI Event Arguments</param>
        protected override void OnProcessorSystemSelected(UIEventArgs eventArguments)
        {
            // Raised first so bindings read the collection again before any default selection is
            // applied.
            sharedScenesCollection = null;
            RaisePropertyChangedEvent("SharedScenesCollection");
            // No default selection is made until initialization has completed.
            if (base.Initialized)
            {
                SelectFirstSharedSceneIfExists();
            }
        }

        /// <summary>
        /// event handler for program action changed event.
        /// </summary>
        /// <param name="eventArgs">UI Event Arguments</param>
        private void ProgramActionChanged(UIEventArgs<ProgramAction> eventArgs)
        {
            // Keeps an existing selection or picks the first scene, then empties the clipboard so
            // a preset copied earlier cannot be pasted.
            SelectFirstSharedSceneIfExists();
            CoreInfraSingleton.Instance.ClearClipboard();
        }

        /// <summary>
        /// Publish even handler to clear paste command
        /// </summary>
        /// <param name="parameter">user's command parameter which is part of CommandManager</param>
        private void OnClipboardClear(object parameter)
        {
            // The command is null until ConfigureCommands has run, so earlier messages are
            // ignored. Otherwise paste availability is checked again against the cleared
            // clipboard.
            if (PasteSharedSceneCommand != null)
                (PasteSharedSceneCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Handler for selection of presetModelView.
        /// </summary>
        /// <param name="uiEventArgs">UI Event Arguments</param>
        private void OnSharedSceneSelected(UIEventArgs uiEventArgs)
        {
            // Data that is not a PresetModelView becomes null, which clears the selection.
            SelectedSharedScene = uiEventArgs.Data as PresetModelView;
        }

        /// <summary>
        /// Handler for add shared scene.
        /// </summary>
        /// <param name="parameter">User's command parameter which is part of CommandManager</param>
        private void AddSharedScene(object parameter)
        {
            try
            {
                // A scene still being named is committed first, so it is sorted into the list and
                // leaves Creation mode before the new scene is added.
                if (selectedSharedScene != null && selectedSharedScene.Mode == ModelViewModes.Creation)
                {
                    UpdateSharedSceneName(selectedSharedScene);
                }

                // The selected root area parent must be a ProcessorSystemModelView. The new preset
                // is selected and then put in Creation mode, so the list shows it as an editable
                // TextBox that takes focus when it loads.
                PresetModelView sharedScenePresetModelView = (ApplicationViewModel.Instance.SelectedRootAreaParentModelView as ProcessorSystemModelView).AddNewSharedScenePreset();
                SelectedSharedScene = sharedScenePresetModelView;
                SelectedSharedScene.Mode = ModelViewModes.Creation;
            }
            catch (PreValidationException ex)
            {
                // A validation rejection is shown to the user. Any pending name committed above
                // stays committed, and the selection is unchanged.
                this.MessageDialogService.ShowError(ex.Message, false);
            }
        }

        /// <summary>
        /// Handler for edit shared scene.
        /// </summary>
        /// <param name="presetModelView">command parameter as ProgramPresetModelView type</param>
        private void EditSharedScene(PresetModelView presetModelView)
        {
            // Falls back to the current selection when no scene is passed; with neither, nothing
            // happens.
            if (presetModelView != null)
            {
                SelectedSharedScene = presetModelView;
            }
            if (SelectedSharedScene != null)
            {
                SelectedSharedScene.Mode = ModelViewModes.Creation;
            }
        }

        /// <summary> 
        /// Handler for update shared scene name.
        /// </summary>
        /// <param name="parameter">command parameter as ProgramPresetModelView type</param> 
        private void UpdateSharedSceneName(PresetModelView parameter)
        {
            // Only a scene in Creation mode is committed; any other call does nothing.
            if (parameter != null && parameter.Mode == ModelViewModes.Creation)
            {
                //need newly added shared scene to be sorted (So update the binding Sourrce)
                this.SharedScenesCollection.RefreshValues();
                // Notifies the binding after the refresh so the list is rebuilt in its new order.
                OnPropertyChanged("SharedScenesCollection");
                //After updating, reselect the same scene.
                SelectedSharedScene = parameter;
                // View is set last, after the reselection, which swaps the item back to its
                // read-only template.
                parameter.Mode = ModelViewModes.View;
            }
        }

        /// <summary>
        /// Handler for delete shared scene.
        /// </summary>
        /// <param name="presetModelView">command parameter as ProgramPresetModelView type</param>  
        private void DeleteSharedScene(PresetModelView presetModelView)
        {
            // Falls back to the selection; CanExecuteDeleteSharedScene keeps the command disabled
            // when both are null.
            presetModelView = presetModelView == null ? this.SelectedSharedScene : presetModelView;
            int count = presetModelView.SharedPresetReferenceCount;
            string message = string.Empty;
            // A scene that is still referenced gets a warning carrying its reference count; for
            // example, a count of 3 passes "3" into Scene_RefMessage. An unreferenced scene gets
            // the plain yes/no prompt with its name.
            if (count != 0)
            {
                message = languageManager.GetString(I18NStringKey.Scene_RefMessage, count.ToString());
            }
            else
            {
                message = languageManager.GetString(I18NStringKey.Prompt_DeleteYesNo, presetModelView.Name);
            }
            // Nothing is deleted unless the user answers Yes.
            if (MessageDialogService.ShowYesNo(message, CustomDialogIcons.Question) == CustomDialogResults.Yes)
            {
                try
                {
                    presetModelView.Delete();
                }
                catch (PreValidationException ex)
                {
                    this.MessageDialogService.ShowError(ex.Message, false);
                }
                // Runs whether or not the delete succeeded. It keeps a selection still in the list,
                // otherwise picks the first scene, and clears the selection when the list is empty.
                SelectFirstSharedSceneIfExists();
            }
        }

        /// <summary>
        /// Copy the selected shared preset. This method will set the copied preset to the static clipboard object available in the Clipboard.cs.
        /// </summary>
        /// <remarks> This command will execute only if the shared scene is copeid from the PresetsTreeView.</remarks> 
        /// <param name="parameter">user's command parameter. This command is part of the command mamanger</param>
        private void CopySharedScene(object parameter)
        {
            PresetModelView presetModelView = null;
            // A PresetModelView parameter takes priority over the selection; a parameter of any
            // other type is ignored.
            if (parameter != null && parameter is PresetModelView)
            {
                presetModelView = parameter as PresetModelView;
            }
            else
            {
                presetModelView = this.SelectedSharedScene;
            }

            // A scene still in Creation mode is not copied, so an unfinished name never reaches
            // the clipboard.
            if (presetModelView != null && presetModelView.Mode == ModelViewModes.View)
            {
                // CanExecutePasteSharedScene later compares the UIContext stored with the data, so
                // the paste command is refreshed right after.
                CoreInfraSingleton.Instance.SetData(presetModelView, this.UIContext);
                (PasteSharedSceneCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Paste the copied shared scene processor wide.
        /// </summary>
        /// <remarks>
        /// This command will execute only if the shared scene is copeid from the PresetsTreeView.
        /// The Copied shared preset will set to the clipboard in the CopyPreset.
        /// The PasteCurrentProject operation will NOT paste if the copied shared scene from a different UIContext. 
        /// This UIContext protection is needed for the scene presets and left open for the CCO presets.
        /// Revisit the following remarks in the PresetModelView.cs for in depth information.
        /// Internal method PresetModelView:Copy(PresetModelView presetModelView) and
        /// PublicPresetModelView:Paste(ProcessorSystemModelView processorSysModelView)
        /// ---- Following lines are copied from the PresetModelView.cs from the remark over the public Paste() method.
        /// <remarks>
        /// For scene presets, even though the preset is a domain model object, the user can not paste the scene preset at a different UIcontext or at the productline type.
        /// </remarks> 
        /// <remarks> 
        /// For scene presets, PastePreset Operation will create a duplicate (Referenced name) 
        /// If the user is pasting to different Quantum programming page or In Generic Lighting programming page or into the sibling processor in the QRes programming. 
        /// The UIContext of copied scene preset and the UIContext of the pasting preset will remain same. This is  bacause we are pasting preset of division type Quantum. 
        /// Making a copy of the scene preset at the UIContext of generic light programming will reset the fader percentage of the non-dimmer loads to zero.
        /// PresetGrid Shared List Iteam is at the QuanReisstumUIContext. We also want to prevent duplicate preset name within the processor system. 
        /// </remarks>
        /// <remarks> 
        /// For the CCO presets, it will change the UIContext of the copied CCO preset when userr paste the CCO preset from the 
        /// cco tab to other tavced Itabs such as targetpage of PreBpdress page etc.
        /// </remarks>
        /// </remarks>
        /// <param name="parameter">user's command parameter which is part of CommandManager</param>
        private void PasteSharedScene(object parameter)
        {
            try
            {
                // The flag stays raised for the whole paste and is always lowered in finally, even
                // when PastePreset throws; the exception itself is not caught here.
                ProjectModelView.PasteCommandInProgress = true;
                // CanExecutePasteSharedScene has already checked that the clipboard holds a
                // PresetModelView from this context. The paste target is the currently selected
                // processor system.
                PresetModelView copySource = CoreInfraSingleton.Instance.CurrentClipboardObject as PresetModelView;
                copySource.PastePreset(ApplicationViewModel.Instance.SelectedRootAreaParentModelView as ProcessorSystemModelView);
            }
            finally
            {
                ProjectModelView.PasteCommandInProgress = false;
            }
        }

        /// <summary>
        /// Handler for clear Shared Scene Programming.
        /// </summary>
        /// <param name="presetModelView">model view instance of the preset object.</param>
        private void ClearSharedSceneProgramming(PresetModelView presetModelView)
        {
            // Falls back to the selection; when neither exists, nothing happens.
            presetModelView = presetModelView == null ? this.SelectedSharedScene : presetModelView;
            if (presetModelView != null)
            {
                // The scene's own assignments are removed first, and then the static
                // ResetAllValuesForAllArea runs.
                presetModelView.DeleteAllPresetAssignments();
                PresetModelView.ResetAllValuesForAllArea();
            }
        }

        /// <summary>
        /// Identify whether the where programmed window should be opened in both the left and right pane
        /// </summary>
        /// <param name="parameter">
        /// user's command parameter. This command is part of the command manager
        /// </param>
        /// <returns>true if any device programming exists</returns>
        protected override bool CanOpenWhereProgrammedWindow(object parameter)
        {
            // Short-circuits, so the base check runs only when a scene is selected.
            return (SelectedSharedScene != null) && base.CanOpenWhereProgrammedWindow(parameter);
        }

        /// <summary>
        /// Handler for open where programmed window.
        /// </summary>
        /// <param name="parameter">
        /// user's command parameter which is part of CommandManager
        /// </param>
        protected override void OpenWhereProgrammedWindow(object parameter)
        {
            // The command parameter is ignored; the base method always receives the selected
            // scene.
            base.OpenWhereProgrammedWindow(SelectedSharedScene);
        }

        /// <summary>
        /// Shared scenes validation used to delete shared scenes.
        /// </summary>
        /// <param name="presetModelView"> preset model view instance to delete.</param>
        /// <returns>true if shared scene does exist, false otherwise.</returns>
        private bool CanExecuteDeleteSharedScene(PresetModelView presetModelView)
        {

            // Disabled only when there is neither a parameter nor a selection to fall back to.
            if (presetModelView == null && this.SelectedSharedScene == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shared scenes validation used to paste shared scenes.
        /// </summary>
        /// <param name="sender">commandes sender as system object </param>
        /// <returns>return true if the shared preset is copied from the same UIContext </returns>
        private bool CanExecutePasteSharedScene(object sender)
        {
            // All three conditions must hold: the clipboard's context equals this one, the
            // clipboard holds a PresetModelView, and the product type qualifies. A preset copied
            // in another UIContext therefore leaves paste disabled here.
            return (CoreInfraSingleton.Instance.CurrentUIContext == this.UIContext &&
                 CoreInfraSingleton.Instance.CurrentClipboardObject is PresetModelView && GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3());

        }

        /// <summary>
        /// Sets SelectedSharedScene to first in the list, if exist.
        /// </summary>
        private void SelectFirstSharedSceneIfExists()
        {
            // A null collection, which other product types produce, or an empty one clears the
            // selection.
            if ((this.SharedScenesCollection != null) && (this.SharedScenesCollection.Count > 0))
            {
                // If the shared scene is already selected and if that exists, then do not change the scene selection. Otherwise, Select the first shared scene in the list.
                if (this.selectedSharedScene == null || !SharedScenesCollection.Contains(this.selectedSharedScene))
                {
                    SelectedSharedScene = SharedScenesCollection.First();
                }
            }
            else
            {
                SelectedSharedScene = null;
            }
        }
        #endregion

    }
    /// <summary>
    /// Orders presets by Name with string.Compare, which is culture-sensitive and puts a null name
    /// before any other. For example, "Away" compared with "Home" gives a negative result, so Away
    /// sorts first. Both arguments are expected to be PresetModelView instances.
    /// </summary>
    internal class NameSorter : IComparer
    {
        /// <summary>
        /// Compare two preset objects by name
        /// </summary>
        /// <param name="object1">IComparer object</param>
        /// <param name="object2">IComparer object</param>
        /// <returns></returns>
        public int Compare(object object1, object object2)
        {
            PresetModelView preset = object1 as PresetModelView;
            PresetModelView otherPreset = object2 as PresetModelView;
            return string.Compare(preset.Name, otherPreset.Name);
        }
    }
}
