/*
 * Backs the screen where scene counts, scene icons and daylighting levels are edited for one
 * selected leaf area at a time, on top of the shared define-program base view model. Area
 * selection moves through the base hooks (SelectFirstLeafArea, SelectedItemChanged,
 * OnSelectedAreaChanged), and each change resets the selected scene and refreshes the bound level
 * lists and daylighting choice. Subscribed events keep the selected area persisted when the user
 * leaves the Program tab or switches views, and close the modeless scene icon popup. Apply-to-all
 * commands copy the selected area's daylight values onto every leaf area under the project's root
 * area.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Icons;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.Utilities.ViewProperties;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Holds no state of its own beyond the advanced-options flag, the scene-name flag and three
    /// fixed level lists; everything else is read from SelectedArea and SelectedSceneModelView of
    /// the base class.
    /// </summary>
    public class DefineScenesViewModel : DefaultDefineProgramViewModel
    {
        /// <summary>
        /// Starts false and is forced back to false on every area change by OnSelectedAreaChanged.
        /// </summary>
        private bool showAdvanced = false;

        /// <summary>
        /// Fixed choices for the level drop-downs; they are filled in Initialize and never changed,
        /// because the composite properties always copy them before adding the area's own value.
        /// </summary>
        private List<ushort> dimmedTargetLightLevelCollection;
        private List<ushort> switchedLoadsTurnOnLevelCollection;
        private List<ushort> switchedLoadsTurnoffLevelCollection;
        /// <summary>
        /// Starts true and is passed to SetIconProperty each time an icon is picked; it is bound
        /// through IsChangeSceneNameChecked.
        /// </summary>
        bool isSceneNameChanges = true;

        /// <summary>
        /// The fixed lists are created here rather than at declaration, so the composite level
        /// properties must not be read before Initialize has run.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            currentProgramAction = ProgramAction.DefineAreaScenes;
            dimmedTargetLightLevelCollection = new List<ushort> { 30, 40, 50, 60 };
            switchedLoadsTurnOnLevelCollection = new List<ushort> { 25, 35, 45, 55 };
            switchedLoadsTurnoffLevelCollection = new List<ushort> { 35, 45, 55, 65 };
        }
        /// <summary>
        /// Runs the base setup first so base commands such as PasteSceneCommand exist before this
        /// class adds its own.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            EnableDaylightingOnAllScenesApplyToAllAreasCommand =
                new DelegateCommand<object>(ApplyToAll_EnableDaylightingOnAllScenes);
            AllowDaylightingToTurnOffDimmedLoadsApplyToAllAreasCommand =
                new DelegateCommand<object>(ApplyToAll_AllowDaylightingToTurnOffDimmedLoads);
            ShowHideAdvancedCommand = new DelegateCommand<object>(ShowHideAdvancedCommandExecute);
            ApplyToAllCommand = new DelegateCommand<object>(ApplyToAllCommandHandler);
            ShowDisplayIconsCommand = new DelegateCommand<object>(ShowDisplayIcons);
            CloseSceneIconsViewCommand = new DelegateCommand<object>(CloseSceneIconsView);
            // Only CloseSceneIconsViewCommand gets a change notice here; the other commands are
            // assigned without one.
            RaisePropertyChangedEvent(nameof(CloseSceneIconsViewCommand));
        }

        /// <summary>
        /// With area save supported, the area stored in ViewStateManager is restored instead of
        /// always jumping to the first leaf.
        /// </summary>
        protected override void SelectFirstLeafArea()
        {
            //On Area Save switch, we donot have to Select first node of the tree, Instead we can
            //set the selected area after pseudo removal of areas on programing tab exit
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
        /// Always false for this screen.
        /// </summary>
        public bool IsMarginNeeded
        {
            get{return false;}
        }

        /// <summary>
        /// Restores the area whose ID was stored when the user left, falling back to the first leaf
        /// area whenever nothing usable is found.
        /// </summary>
        private void UpdateSelectedArea()
        {
            var oldSelectedArea = SelectedArea;

            //SelectedArea will be from the stored ID.
            //If ID does not exist either because of exist from Program Tab/ Area had been deleted,
            //we will leave the area unchanged
            if (ViewStateManager.Instance.SelectedAreaId > 0)
            {
                // An ID with no cached model view gives null here, so SelectedArea becomes null
                // below and the first leaf is chosen instead.
                var tempArea = ModelViewCache.GetModelView(ViewStateManager.Instance.SelectedAreaId, typeof(AreaProxy)) as AreaModelView;
                
                //If old selected node is same as current node, then we dont have to do anything
                if (oldSelectedArea != tempArea)
                {
                    // A stored parent node or a deleted area cannot be edited, so the next leaf
                    // after it is taken; for example, a stored building node leads to its first
                    // leaf room.
                    bool needsNextLeaf = tempArea != null && (!tempArea.IsLeaf || tempArea.IsDeleted);
                    SelectedArea = needsNextLeaf ? GetNextLeafArea(tempArea) : tempArea;
                }
            }
            // Also covers a stored ID of zero or less, where nothing was stored and SelectedArea
            // may still be null.
            if (SelectedArea == null)
            {
                base.SelectFirstLeafArea();
            }
        }

        /// <summary>
        /// Closes the icon popup by view name; the name must match the one used in
        /// ShowDisplayIcons.
        /// </summary>
        private void OnApplicationMainTabChanged(UIEventArgs args)
        {
            ClosePopupView("ScenesIconsDisplayView");
        }

        private void ProgramActionChanged(UIEventArgs<ProgramAction> eventArgs )
        {
            ClosePopupView("ScenesIconsDisplayView");
        }

        /// <summary>
        /// Reacts only when the design action switches to DefineAreaScenes, and the filter in
        /// ConfigureEventSubscriptions limits it to the Design context.
        /// </summary>
        private void OnDesignActionChanged(UIEventArgs<InfoObjects.ReferenceInfo.DesignAction> eventArgs)
        {
            if (eventArgs.Data == InfoObjects.ReferenceInfo.DesignAction.DefineAreaScenes)
            {
                // Before Initialize has finished, only the next and previous commands are
                // refreshed.
                if (Initialized)
                    SelectFirstLeafArea();

                ((DelegateCommand<object>)SelectNextAreaCommand).RaiseCanExecuteChanged();
                ((DelegateCommand<object>)SelectPreviousAreaCommand).RaiseCanExecuteChanged();
            }
        }
        /// <summary>
        /// Stores the current area before clearing its selection flag for this context, so it can
        /// be restored by UpdateSelectedArea later.
        /// </summary>
        private void OnProjectModeChange(UICommunicationEventArgs obj)
        {
            PersistSelectedAreaAcrossView();
            if (SelectedArea != null)
                SelectedArea.IsSelected[UIContext] = false;
        }

        private void OnActivateActionChangeRequested(UICommunicationEventArgs obj)
        {
            //This even occours before application main tab switch, so I can presist the current selected area
            PersistSelectedAreaAcrossView();
        }

        /// <summary>
        /// Acts only on application-level deselection of a main tab; the area is stored only when
        /// the tab being left is Program, but the icon popup is closed for any main tab.
        /// </summary>
        private void ObjectDeSelectedEventhandler(UIEventArgs obj)
        {
            if (((UIEventArgs<object>)obj).UIContext == UIContext.Application
                && ((UIEventArgs<object>)obj).Data is ApplicationMainTab)
            {
                if (((UIEventArgs<object>)obj).Data == ApplicationMainTab.Program)
                {
                    PersistSelectedAreaAcrossView();
                }
                OnApplicationMainTabChanged(obj);
            }
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Design action changes are taken only from the Design context.
            SubscribeToEvent<ActionSelectorChangedEvent<InfoObjects.ReferenceInfo.DesignAction>, UIEventArgs<InfoObjects.ReferenceInfo.DesignAction>>(OnDesignActionChanged,
                (args => args.UIContext == UIContext.Design));
            // A view switch always stores the selected area before it is deselected.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProjectModeChange, (UICommunicationType)QuantumResiUICommunicationType.SwitchApplicationView);
            // Only a change request raised while Programming is showing DefineAreaScenes stores
            // the area early.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnActivateActionChangeRequested,
                (UICommunicationType)QuantumResiUICommunicationType.ActivateActionChangeRequested,
               (args => args.UIContext == UIContext.Programming && args.Data == ProgramAction.DefineAreaScenes));
        }

        /// <summary>
        /// The base handler always runs first; the icon popup is closed only when the new action is
        /// not DefineAreaScenes.
        /// </summary>
        protected override void OnProgramActionChanged(UIEventArgs<ProgramAction> eventArgs)
        {
            base.OnProgramActionChanged(eventArgs);
            if (eventArgs.Data != ProgramAction.DefineAreaScenes)
            {
                ProgramActionChanged(eventArgs);
            }
        }

        protected override void OnObjectDeSelected(UIEventArgs eventArguments)
        {
            base.OnObjectDeSelected(eventArguments);
            ObjectDeSelectedEventhandler(eventArguments);
        }

        #region Properties

        /// <summary>
        /// TheCloseSceneIconsViewCommand
        /// </summary>
        public ICommand CloseSceneIconsViewCommand { get; private set; }


        /// <summary>
        /// Gets or sets the command to handle "Enable daylighting on all scenes" apply to all areas checkbox.
        /// </summary>
        public ICommand EnableDaylightingOnAllScenesApplyToAllAreasCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command to handle "All Dimmed Scenes Are Daylighting scenes" apply to all areas checkbox.
        /// </summary>
        public ICommand AllowDaylightingToTurnOffDimmedLoadsApplyToAllAreasCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command to handle "Show or Hide the advanced options"
        /// </summary>
        public ICommand ShowHideAdvancedCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command to handle "Apply to all" link for the selected daylight option.
        /// </summary>
        public ICommand ApplyToAllCommand { get; private set; }

        /// <summary>
        /// Tagged with the three product types for which the scene icon command is listed.
        /// </summary>
        [ValidProductTypes(ProductTypes = new[] {ProductType.QalMonarch,
                                                 ProductType.QalLinear,
                                                ProductType.QalAthena })]
        public ICommand ShowDisplayIconsCommand { get; private set; }

        /// <summary>
        /// Virtual so derived screens can replace the product-type check.
        /// </summary>
        public virtual bool IsDaylightingAllowed
        {
            get { return GulliverConfiguration.Instance.ProductType.IsDaylightingSupported(); }
        }

        /// <summary>
        /// Pairs the selected scene's icon name with the icon info found for that name in the
        /// "Scene" icon category; with no selected scene both parts come from a null name.
        /// </summary>
        public KeyValuePair<string, IconInfo> SelectedIcon
        {
            get
            {
                return new KeyValuePair<string, IconInfo>(SelectedSceneModelView?.Icon,
                    IconManager.Instance.CheckIfIconInfoExists("Scene",
                        SelectedSceneModelView?.Icon));
            }

            // Does nothing when the same icon is picked again, so no needless scene update or
            // notices.
            set
            {
                if (SelectedSceneModelView.Icon != value.Key)
                {
                    // The current IsChangeSceneNameChecked value decides how SetIconProperty
                    // treats the scene name; Title is raised too because it shows that name.
                    SelectedSceneModelView.SetIconProperty(value.Key, isSceneNameChanges);
                    OnPropertyChanged(nameof(SelectedIcon));
                    OnPropertyChanged(nameof(Title));
                }
            }
        }

        /// <summary>
        /// Built from the selected scene's name, for example "Selected Icon -Living" for a scene
        /// named Living.
        /// </summary>
        public string Title
        {
            get { return "Selected Icon -" + SelectedSceneModelView.Name; }
        }

        /// <summary>
        /// Raises a change notice only when the value really changes.
        /// </summary>
        public bool IsChangeSceneNameChecked
        {
            get { return isSceneNameChanges; }
            set
            {
                if (isSceneNameChanges != value)
                {
                    isSceneNameChanges = value;
                    OnPropertyChanged(nameof(IsChangeSceneNameChecked));
                }
            }
        }

        /// <summary>
        /// True only when the current culture name is exactly "en-US"; any other culture, including
        /// other English ones, gives false.
        /// </summary>
        public static bool IsFootCandleUsedForLight
        {            
             get
            { 
                if (I18NManager.CurrentCulture.Name == "en-US")
                { 
                    return true; 
                }
                return false;
            } 
        }

        /// <summary>
        /// Shows one less than the AreaScenes count, so one entry of that collection is never
        /// counted as a user scene; with six entries the user sees 5, and with no area or scene
        /// controller it shows 0.
        /// </summary>
        public int NumberOfScenes
        {
            get
            {
                if ((SelectedArea != null) && (SelectedArea.SceneController != null))
                {
                    return SelectedArea.SceneController.AreaScenes.Count - 1;
                }
                return 0;
            }
            // Values above the per-area maximum are cut down to it before the difference is worked
            // out.
            set
            {
                //Managing here, because this is code behind property binded with user control for which we don't have
                // validation rules object as Control holders 
                int existing = NumberOfScenes;

                if (value != existing)
                {
                    if (value > Singleton<DefaultAssignableObjectValues>.Instance.MaxNumberOfScenesPerAreaForQResi)
                    {
                        value = Singleton<DefaultAssignableObjectValues>.Instance.MaxNumberOfScenesPerAreaForQResi;
                    }

                    // For example 3 existing and a new value of 5 adds 2 scenes, while a new value
                    // of 1 gives -2 and removes 2.
                    int scenesToChange = value - existing;
                    if (scenesToChange > 0)
                    {
                        SelectedArea.SceneController.AddScenes(scenesToChange);
                        // Selects the scene at index value, the last entry after adding, since
                        // AreaScenes holds one more entry than NumberOfScenes.
                        SelectedSceneModelView = SelectedArea.SceneController.AreaScenes[value];
                    }
                    else
                    {
                        // The negative difference is turned positive because RemoveScenes takes a
                        // count to remove.
                        SelectedArea.SceneController.RemoveScenes(-1 * scenesToChange);
                    }
                    RaisePropertyChangedEvent(nameof(NumberOfScenes));
                    // Paste depends on the scene count being below the maximum, so its command is
                    // refreshed after any change.
                    RaisePropertyChangedEvent(nameof(CorruptedAreaScenes));
                    ((DelegateCommand<object>)PasteSceneCommand).RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Collection of all the target light levels with the value of the current area target light level
        /// inserted into the correct position if it is not one of the fixed values.
        /// </summary>
        public IEnumerable DimmedTargetLightLevelCompositeCollection
        {
            get
            {
                // Adds the area's own target level to the fixed choices when it is not one of
                // them, so the drop-down can still show it; for example 45 gives 30, 40, 45, 50,
                // 60.
                if (!dimmedTargetLightLevelCollection.Contains(SelectedArea.TargetLightLevel))
                {
                    // Works on a copy, so the fixed list never picks up values from earlier areas.
                    List<ushort> combinedCollection = new List<ushort>(dimmedTargetLightLevelCollection) { SelectedArea.TargetLightLevel };
                    combinedCollection.Sort();
                    return combinedCollection.AsEnumerable();
                }
                else
                {
                    return dimmedTargetLightLevelCollection.AsEnumerable();
                };
            }
        }

        /// <summary>
        /// Collection of all the switched loads turn on levels with the value of the current
        /// area minimum light level to show inserted into the correct position if it is not one
        /// of the fixed values.
        /// </summary>
        public IEnumerable SwitchedLoadsTurnOnLevelCompositeCollection
        {
            get
            {

                // Same merge as the target list, using the area's minimum level to show and the
                // fixed turn-on choices 25, 35, 45, 55.
                if (!switchedLoadsTurnOnLevelCollection.Contains(SelectedArea.MinimumLightLevelToShow))
                {
                    List<ushort> combinedCollection = new List<ushort>(switchedLoadsTurnOnLevelCollection) { SelectedArea.MinimumLightLevelToShow };
                    combinedCollection.Sort();
                    return combinedCollection.AsEnumerable();
                }
                else
                {
                    return switchedLoadsTurnOnLevelCollection;
                }
            }
        }

        /// <summary>
        /// Collection of all the switched loads turn off levels with the value of the current
        /// area turn off level inserted into the correct position if it is not one of the fixed values.
        /// </summary>
        public IEnumerable SwitchedLoadsTurnoffLevelCompositeCollection
        {
            get
            {
                // Same merge for the turn-off level; for example 50 gives 35, 45, 50, 55, 65.
                if (!switchedLoadsTurnoffLevelCollection.Contains(SelectedArea.TurnOffLevel))
                {
                    List<ushort> combinedCollection = new List<ushort>(switchedLoadsTurnoffLevelCollection)
                    {
                        SelectedArea.TurnOffLevel
                    };
                    combinedCollection.Sort();
                    return combinedCollection.AsEnumerable();
                }
                else
                {
                    return switchedLoadsTurnoffLevelCollection;
                }
            }
        }

        /// <summary>
        /// Gets or sets the scene that has daylighting enabled. Returns "All Scenes" if "Daylighting enabled on all scenes" is selected.
        /// </summary>
        public object DaylightingEnabledOn
        {
            // Returns the localized AllScenes text when daylighting is always on, else the first
            // scene marked as a daylighting scene, else null.
            get
            {
                if (SelectedArea.DaylightingAlwaysEnabled)
                {
                    return AllScenes;
                }
                else
                {
                    foreach (SceneModelView scene in SelectedArea.SceneController.SceneModelViewCollection)
                    {
                        if (scene.IsDaylightingScene)
                        {
                            return scene;
                        }
                    }
                }
                return null;
            }
            // Accepts either the AllScenes text or a scene; any other value changes nothing but
            // still raises the notice.
            set
            {
                // Compares against the text for the current culture, so the view must offer
                // exactly the string from AllScenes.
                if (value.Equals(AllScenes))
                {
                    SelectedArea.DaylightingAlwaysEnabled = true;
                }
                else if (value is SceneModelView)
                {
                    //Only if there is change to daylight immediatly take effect..as it contains show/hide logic
                    if (MessageDialogService.ShowYesNo(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Alert_DaylightingDynamicShowHide), CustomDialogIcons.Question, null, true) == CustomDialogResults.Yes)
                        ((SceneModelView)value).IsDaylightingScene = true;
                }
                // The notice is raised even when the user answers No, so the view reverts to the
                // unchanged value.
                RaisePropertyChangedEventAsync(nameof(DaylightingEnabledOn));
            }
        }

        /// <summary>
        /// Gets or sets a boolean to show/hide the advanced options in the view.
        /// </summary>
        public bool ShowAdvanced
        {
            get
            {
                return showAdvanced;
            }
            // Raises the notice on every set, even when the value is the same.
            set
            {
                showAdvanced = value;
                OnPropertyChanged("ShowAdvanced");
            }
        }

        /// <summary>
        /// Looked up on each read, so it follows the current language.
        /// </summary>
        public string AllScenes
        {
            get
            {
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DaylightingAllScenes);
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// A null selection is ignored; a parent node is swapped for its next leaf, but kept as it
        /// is when it has no leaf.
        /// </summary>
        protected override void SelectedItemChanged(object parameter)
        {
            if (parameter == null)
            {
                return;
            }

            AreaModelView area = parameter as AreaModelView;

            // Assumes the parameter is an AreaModelView.
            if (!area.IsLeaf)
            {
                AreaModelView leafNode = area.GetNextLeafNode();
                if (leafNode != null)
                {
                    area = leafNode;
                }
            }

            UpdateSelectedArea(area);

            // The three level lists depend on the new area's values, so they are raised after the
            // area changes.
            OnPropertyChanged(nameof(SwitchedLoadsTurnoffLevelCompositeCollection));
            OnPropertyChanged(nameof(SwitchedLoadsTurnOnLevelCompositeCollection));
            OnPropertyChanged(nameof(DimmedTargetLightLevelCompositeCollection));
        }

        /// <summary>
        /// Picks the first scene of the new area and closes the advanced options each time the area
        /// changes.
        /// </summary>
        protected override void OnSelectedAreaChanged()
        {
            if (SelectedArea != null && SelectedArea.SceneController != null && SelectedArea.SceneController.SceneModelViewCollection.Count > 0)
            {
                SelectedSceneModelView = SelectedArea.SceneController.SceneModelViewCollection[0];
            }

            //Reset to false as switch between Task may not reset this as its non belonging to the screen.
            ShowAdvanced = false;

            // DaylightingEnabledOn is raised asynchronously.
            RaisePropertyChangedEvent(nameof(NumberOfScenes));
            RaisePropertyChangedEventAsync(nameof(DaylightingEnabledOn));
        }

        /// <summary>
        /// When the selected scene is deleted, selection moves to the first scene of the area.
        /// </summary>
        protected override void SelectedScene_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            if ((eventArgs.Value.PropertyName == "IsDeleted") && SelectedSceneModelView.IsDeleted)
            {
                SelectedSceneModelView = SelectedArea.SceneController.SceneModelViewCollection[0];
            }
        }

        protected override void SelectedSceneChange(SceneModelView parameter)
        {
            base.SelectedSceneChange(parameter);
            OnPropertyChanged(nameof(SelectedIcon));
            OnPropertyChanged(nameof(Title));
        }

        /// <summary>
        /// Paste is allowed only when the clipboard was filled in this view's context, holds a
        /// scene, and the area is below the per-area scene maximum.
        /// </summary>
        protected override bool CanExecutePasteScene(object sender)
        {
            if (Singleton<Clipboard>.Instance.CurrentUIContext == UIContext
                && Singleton<Clipboard>.Instance.CurrentClipboardObject is SceneModelView
                && NumberOfScenes < Singleton<DefaultAssignableObjectValues>.Instance.MaxNumberOfScenesPerAreaForQResi)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// PasteCommandInProgress stays true while the scene is added and is cleared in finally, so
        /// it is reset even when validation fails.
        /// </summary>
        protected override void PasteScene(object parameter)
        {
            try
            {
                ProjectModelView.PasteCommandInProgress = true;
                SceneModelView copyScene = Singleton<Clipboard>.Instance.CurrentClipboardObject as SceneModelView;
                if (copyScene != null && SelectedArea != null)
                {
                    // The scene being left is put back into view mode before the pasted copy is
                    // selected.
                    if (SelectedSceneModelView != null)
                        SelectedSceneModelView.Mode = ModelViewModes.View;
                    // AddNewScene returns the new scene built from the clipboard scene, and that
                    // scene becomes the selection.
                    SelectedSceneModelView = SelectedArea.SceneController.AddNewScene(copyScene);
                    RaisePropertyChangedEvent(nameof(NumberOfScenes));
                }
            }
            catch (PreValidationException ex)
            {
                // A validation failure is shown to the user and the paste is dropped.
                MessageDialogService.ShowError(ex.Message);
            }
            finally
            {
                ProjectModelView.PasteCommandInProgress = false;
            }
            ((DelegateCommand<object>)PasteSceneCommand).RaiseCanExecuteChanged();
        }

      


        /// <summary>
        /// Maps each area property change to the view properties built from it; the base handler
        /// runs first.
        /// </summary>
        protected override void SelectedArea_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            // Raise the property changed event for "SelectedArea" when IsLeaf changes
            //This is to update the area border in templates binded to Selected area
            base.SelectedArea_PropertyChanged(eventArgs);

            if (eventArgs.Value.PropertyName == nameof(AreaModelView.DaylightingAlwaysEnabled))
            {
                OnPropertyChanged(nameof(DaylightingEnabledOn));
            }
            else if (eventArgs.Value.PropertyName == nameof(AreaModelView.TargetLightLevel))
            {
                OnPropertyChanged(nameof(DimmedTargetLightLevelCompositeCollection));
            }
            else if (eventArgs.Value.PropertyName == nameof(AreaModelView.TurnOffLevel))
            {
                OnPropertyChanged(nameof(SwitchedLoadsTurnoffLevelCompositeCollection));
            }
            else if (eventArgs.Value.PropertyName == nameof(AreaModelView.MinimumLightLevelToShow))
            {
                OnPropertyChanged(nameof(SwitchedLoadsTurnOnLevelCompositeCollection));
            }
            else if (eventArgs.Value.PropertyName == nameof(AreaModelView.IsLeaf))
                RaisePropertyChangedEvent("SelectedArea");
        }

        #endregion Overrides

        #region Button event handlers

        #region Apply To All Methods

        /// <summary>
        /// Sets "Enable Daylighting on all scenes" to True to apply to all areas
        /// </summary>
        /// <param name="parameter"></param>
        private void ApplyToAll_EnableDaylightingOnAllScenes(object parameter)
        {
            // Always passes true, so every area gets daylighting on all scenes whatever the
            // selected area has.
            ProjectModelView.GetInstance.DomainModelView.UpdateDaylightingAlwaysEnabled(true);
        }

        /// <summary>
        /// Executes the show or hide advanced options.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void ShowHideAdvancedCommandExecute(object parameter)
        {
            ShowAdvanced = !ShowAdvanced;
        }

        /// <summary>
        /// Sets AllowDaylightingToTurnOffDimmedLoads" to True to apply to all areas
        /// </summary>
        /// <param name="parameter"></param>
        private void ApplyToAll_AllowDaylightingToTurnOffDimmedLoads(object parameter)
        {
            // Copies the selected area's own DaylightingToOff value, which may be false, to all
            // areas.
            ProjectModelView.GetInstance.DomainModelView.UpdateAllowDaylightingToTurnOfDimmedLoads(SelectedArea.DaylightingToOff);
        }

        /// <summary>
        /// Sets defalut light target to all areas
        /// </summary>
        private void DefaultLightTargetApplyToAllAreas()
        {
            // Only areas whose daylighting type is not switched load take the target level.
            ApplyToAllAreas(areaModelView =>
            {
                if (areaModelView.DaylightingType != DaylightingType.Switching)
                {
                    areaModelView.TargetLightLevel = SelectedArea.TargetLightLevel;
                }
            });
        }

        /// <summary>
        /// Sets turn off level target to all areas
        /// </summary>
        private void TurnOffApplyToAllAreas()
        {
            // Only switched-load areas take the turn-off level; others keep theirs.
            ApplyToAllAreas(areaModelView =>
            {
                if (areaModelView.DaylightingType == DaylightingType.Switching)
                {
                    areaModelView.TurnOffLevel = SelectedArea.TurnOffLevel;
                }
            });
        }

        /// <summary>
        /// Sets Turn-On level target to all areas
        /// </summary>
        private void TurnOnApplyToAllAreas()
        {
            // Only switched-load areas take the minimum level to show.
            ApplyToAllAreas(areaModelView =>
            {
                if (areaModelView.DaylightingType == DaylightingType.Switching)
                {
                    areaModelView.MinimumLightLevelToShow = SelectedArea.MinimumLightLevelToShow;
                }
            });
        }

        /// <summary>
        /// The parameter is cast to ApplyToAllDaylightingTarget; null does nothing and any other
        /// value matches no case.
        /// </summary>
        private void ApplyToAllCommandHandler(object param)
        {
            if (param != null)
            {
                switch ((ApplyToAllDaylightingTarget)param)
                {
                    case ApplyToAllDaylightingTarget.DefaultLightTarget:
                        DefaultLightTargetApplyToAllAreas();
                        break;
                    case ApplyToAllDaylightingTarget.TurnOffLevel:
                        TurnOffApplyToAllAreas();
                        break;
                    case ApplyToAllDaylightingTarget.TurnOnLevel:
                        TurnOnApplyToAllAreas();
                        break;
                }
            }
        }
        #endregion
        /// <summary>
        /// Only a scene parameter opens the popup; the scene is selected first so SelectedIcon and
        /// Title bind to it.
        /// </summary>
        private void ShowDisplayIcons(object param)
        {
            var selSceneView = param as SceneModelView;
            if (selSceneView != null)
            {
                SelectedSceneModelView = selSceneView;
                // The popup is modeless, so it stays open until CloseSceneIconsView, a main-tab
                // change or a move to another program action closes it.
                var handle = PrepareDialog("ScenesIconsDisplayView");
                ShowViewAsModelessDialog(handle, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Toolbar_Icons));
            }
        }

        private void CloseSceneIconsView(object param)
        {
            ClosePopupView("ScenesIconsDisplayView");
        }
        #endregion
        /// <summary>
        /// Runs the action on every leaf area under the project's root area, including the selected
        /// area itself, which just gets its own value back.
        /// </summary>
        private static void ApplyToAllAreas(Action<AreaModelView> action)
        {
            ProjectModelView.GetInstance.DomainModelView.RootAreaModelView.GetAllLeafAreas().ForEach(areaModelView =>
            {
                action(areaModelView);
            });
        }
    }
}
