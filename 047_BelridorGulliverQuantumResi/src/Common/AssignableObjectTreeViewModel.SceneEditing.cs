/*
 * Drives the scene-editing half of the programming tree: commands add or remove preset assignments
 * for the selected node, shared scenes are used, shared or detached, and presets are copied and
 * pasted. Each edit runs inside a transaction flag and a value-calculator Begin/Commit bracket,
 * and then raises the property-changed notifications that fit the current assign-object type, so
 * the bound level, fade, delay and HVAC values are read again. The shared state is the selected
 * preset, its container, the selected programming model view and the current command group.
 * Dialogs are opened by preparing a view key that overriding classes supply, publishing the
 * context events, and then showing the modal view.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common.GroupProgramming;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Validation;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Clipboard = Belridor.Gulliver.UIFramework.WpfCore.Clipboard;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public partial class AssignableObjectTreeViewModel : TreeViewModel
    {
        private INotifyPropertyChanged listenedVariableCollection;

        /// <summary>
        /// Resets the tree to its starting state for the newly selected root area: the
        /// assign-object type comes from the product-type check and the filter goes back to the
        /// current area.
        /// </summary>
        protected virtual void ReInitializeSettings()
        {
            areaModelView = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;

            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
            {
                SelectedAssignObjectType = AssignObjectType.Device;
            }
            else
            {
                SelectedAssignObjectType = AssignObjectType.ControlStationDevice;
            }
            SelectedFilterType = AreaFilterType.CurrentArea;

            // Removing from the collection listened to before, which after a processor-system
            // selection belongs to the previous system, keeps exactly one subscription when this
            // runs more than once.
            if (listenedVariableCollection != null)
            {
                RemovePropertyChangeListener(listenedVariableCollection, VariableModelViewCollectionWithoutVacationMode_PropertyChanged);
            }
            listenedVariableCollection = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.VariableModelViewCollectionWithoutVacationMode;
            AddPropertyChangeListener(listenedVariableCollection, VariableModelViewCollectionWithoutVacationMode_PropertyChanged);

        }

        /// <summary>
        /// Unsubscribes from the old preset's assignment collection before dropping the reference,
        /// so a preset that is no longer selected cannot keep calling this view model.
        /// </summary>
        private void ResetSelectedPresetModelView()
        {
            if (selectedPresetModelView != null)
            {
                RemoveCollectionChangeListener(selectedPresetModelView.PresetAssignmentModelViewCollection, PresetAssignmentModelViewCollection_CollectionChanged);
            }

            selectedPresetModelView = null;
        }

        /// <summary>
        /// Hands the decision to the shared utility, passing the current command group so that
        /// occupied and unoccupied edits are judged separately from default edits.
        /// </summary>
        private PresetEditingActionType GetEditingSharedPresetUserAction(AssignableObjectModelViewBase assignableObjectModelView)
        {
            return QuantumResiUtilities.GetEditingSharedPresetUserAction(assignableObjectModelView, SelectedPresetModelView, 
                PresetContainerModelView, currentCmdGroupToCreateNewPresetAssignment, AssignObjectTypeHandler, SelectedAssignObjectType, IsSharedSceneSupported);
        }

        protected override void OnProcessorSystemSelected(UIEventArgs eventArguments)
        {
            ReInitializeSettings();
            // The settings reset swaps the root area, so the area view bound to the tree has to be
            // read again.
            RaisePropertyChangedEvent("AreasCollectionView");
        }

        /// <summary>
        /// Writes the backing field directly rather than the property, so no shared-scene action
        /// runs. A null selected preset counts as not shared.
        /// </summary>
        private void UpdateUseSharedScene()
        {
            if (SelectedPresetModelView is not null && SelectedPresetModelView.IsShared)
            {
                useSharedScene = true;
            }
            else
            {
                useSharedScene = false;
            }
            RaisePropertyChangeOnUpdatingUseSharedScene();

        }

        /// <summary>
        /// Notifications are raised asynchronously. Overriding classes can add their own properties
        /// but should keep these three.
        /// </summary>
        protected virtual void RaisePropertyChangeOnUpdatingUseSharedScene()
        {
            RaisePropertyChangedEventAsync("SelectedKeyPadAction");
            RaisePropertyChangedEventAsync("UseSharedScene");
            RaisePropertyChangedEventAsync("IsSharedSceneSupported");
        }

        /// <summary>
        /// Toggles the selected preset between its own scene and a shared scene. When it is not
        /// shared, either the no-shared-scene alert is shown or the use-shared-scene dialog opens.
        /// When it is already shared, clearing the container's preset detaches it.
        /// </summary>
        private void PerformUseSharedSceneActionForSelectedPreset()
        {
            if (!SelectedPresetModelView.IsShared)
            {
                if (CheckIfDoNotHaveAnySharedScene())
                {
                    OpenNoSharedSceneAlertView();
                    return;
                }
                // The shade state is captured before the dialog opens, because applying a shared
                // scene replaces the container's preset and its assignments. The pre-dialog values
                // are needed to decide the stop-shades setting afterwards.
                var doesPresetAssignmentExistWithShades = false;
                var stopShadesFromMoving = false;
                if (SelectedProgrammingModelView is not null)
                {
                    doesPresetAssignmentExistWithShades = SelectedProgrammingModelView.DoesPresetAssignmentExistWithShades;
                    stopShadesFromMoving = SelectedProgrammingModelView.StopQedShadesIfMoving.GetValueOrDefault();
                }
                OpenDialogForUsingSharedScene();
                // Only runs when the dialog actually left a shared preset in the container.
                // Cancelling the dialog leaves the stop-shades setting untouched.
                if (PresetContainerModelView.Preset.IsShared)
                {
                    SetStopQedShadesIfMovingOnApplyingSharedScene(doesPresetAssignmentExistWithShades, stopShadesFromMoving);
                }
            }
            else
            {
                if (PresetContainerModelView != null)
                {
                    PresetContainerModelView.Preset = null;
                }
            }
        }

        /// <summary>
        /// Looks only at the current shared-scene parent. With zero shared presets there, the alert
        /// is shown in place of the selection dialog.
        /// </summary>
        private bool CheckIfDoNotHaveAnySharedScene()
        {
            return CurrentSharedSceneParent.SharedPresetModelViewCollection.Count == 0;
        }

        /// <summary>
        /// Returns true in this class. Overriding classes can return false.
        /// </summary>
        protected virtual bool DoesSupportProjectLevelSharedScene()
        {
            return true;
        }

        private void OpenNoSharedSceneAlertView()
        {
            var dialogHandle = PrepareDialog(GetKeyForNoSharedSceneAlertPopUp());
            var title = languageManager.GetString(QuantumResiI18NString.MSG_NoSharedSceneAlertTitle);
            ShowViewAsModalDialog(dialogHandle, title, false);
        }

        /// <summary>
        /// The current area and the preset container are published before the dialog is shown, so
        /// its view already has the area and the container whose preset it should set.
        /// </summary>
        private void OpenDialogForUsingSharedScene()
        {
            var dialogHandle = PrepareDialog(GetKeyForUseSharedSceneViewPopUp());
            var eventArgsForCurrentArea = new UICommunicationEventArgs(QuantumResiUICommunicationType.SetCurrentAreaAtUseSharedScreen, ParentArea);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgsForCurrentArea);

            if (PresetContainerModelView != null)
            {
                var eventArgs = new UIEventArgs(UIContext, PresetContainerModelView);
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(eventArgs);
            }

            //Resx Entry def:Use Shared Scene
            var title = languageManager.GetString(QuantumResiI18NString.MSG_UseSharedScene);

            ShowViewAsModalDialog(dialogHandle, title, false);
        }

        /// <summary>
        /// Returns null when the selected node gives no assignable object. The preference-values
        /// flag counts as false when no preset is selected.
        /// </summary>
        private int? GetDelayValue()
        {
            int? delayValue = null;
            var assignableObjectModelView = GetAssignableObjectModelViewFromSelectedNode();
            if (assignableObjectModelView != null)
            {
                bool usePreferenceValues = SelectedPresetModelView != null ? SelectedPresetModelView.UsePreferenceValues : false;
                delayValue = AssignObjectTypeHandler.GetDelayValue(assignableObjectModelView, usePreferenceValues);
            }
            return delayValue;
        }

        /// <summary>
        /// For an enclosure, the first device in its device collection stands for the whole
        /// enclosure. Any other node that is not an assignable object model view gives null.
        /// </summary>
        private AssignableObjectModelViewBase GetAssignableObjectModelViewFromSelectedNode()
        {
            AssignableObjectModelViewBase assignableObjectModelView = null;

            var enclosureModelView = SelectedNode as EnclosureModelView;
            if (enclosureModelView != null)
            {
                assignableObjectModelView = enclosureModelView.DeviceModelViewCollection[0];

            }
            else
            {
                assignableObjectModelView = SelectedNode as AssignableObjectModelViewBase;
            }

            return assignableObjectModelView;
        }

        /// <summary>
        /// Nothing is logged in test mode. A zone layer is logged by its display name and any other
        /// node by the name of its object type. For example, changing "Fade" on a zone logs Level =
        /// the ObjectType enum name and Property Updated = "Fade".
        /// </summary>
        private void LogPresetAssignmentChange(string property, DomainObjectModelViewBase node)
        {
            if (CoreInfrastructureUtilities.IsInTestMode)
            {
                return;
            }
            IDictionary<string, string> components = new Dictionary<string, string>();
            if (node is ZoneLayerModelView)
            {
                components.Add("Level", ((ZoneLayerModelView)node).DisplayName);
            }
            else
            {
                components.Add("Level", node.ObjectType.ToString());
            }
            components.Add("Property Updated", property);
            Belridor.Gulliver.DomainObjects.DaldeVoUtilities.LogAppCenterEvent("Preset Assignment Updated", components);
        }

        /// <summary>
        /// Replaces the new assignment's level with the button's default only when the button's
        /// group has toggle group programming set to true (null counts as off) and the object's
        /// control type supports group programming.
        /// </summary>
        private void UpdateLevelIfGroupProgrammingIsEnabled(PresetAssignmentModelView newPresetAssignment, AssignableObjectModelViewBase assignableObjectModelView)
        {
            if (newPresetAssignment != null)
            {
                var keypadButtonModelView = SelectedProgrammingModelView?.ParentModelView as KeypadButtonModelView;
                if (keypadButtonModelView != null)
                {
                    if (keypadButtonModelView.ButtonGroupAssignedTo.ToggleGroupProgramming == true && assignableObjectModelView != null &&
                        assignableObjectModelView.ControlType.IsGroupProgrammingSupported())
                    {
                        var defaultLevel = GroupProgrammerBase.GetDefaultLevelForButton(keypadButtonModelView.PhysicalButtonType, assignableObjectModelView);
                        // A result of -1 keeps whatever level the assignment already had.
                        if (defaultLevel != -1)
                        {
                            newPresetAssignment.Level = defaultLevel;
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Works out whether the edit would create a new assignment and lets the selected
        /// programming model view classify the change. With no programming model view it reports
        /// that the preset is not shared.
        /// </summary>
        protected virtual PresetModificationInfoType GetPresetModificationInfoType(AssignableObjectModelViewBase assignableObjectModelView)
        {
            PresetModificationInfoType result = PresetModificationInfoType.PresetIsNotShared;

            if (SelectedProgrammingModelView is not null)
            {
                bool isNewPresetAssignment = false;
                var area = assignableObjectModelView as AreaModelView;
                if (area is not null)
                {
                    // A leaf area in Device mode is checked as a single object. Any other area
                    // counts as new unless all of its objects are already assigned.
                    if (SelectedAssignObjectType == AssignObjectType.Device && area.IsLeaf)
                    {
                        isNewPresetAssignment = !AssignObjectTypeHandler.IsPresetAssignmentAssociatedWithAssignableObject(assignableObjectModelView);
                    }
                    else
                    {
                        isNewPresetAssignment = !AreAllObjectAssigned(area);
                    }
                }
                else
                {
                    // For single objects the current command group is part of the check, so an
                    // occupied-level assignment does not count as an unoccupied one.
                    isNewPresetAssignment = !AssignObjectTypeHandler.IsPresetAssignmentAssociatedWithAssignableObject(assignableObjectModelView
                                                                                                                  , currentCmdGroupToCreateNewPresetAssignment);
                }

                result = SelectedProgrammingModelView.GetPresetModificationInfoType(PresetContainerModelView, assignableObjectModelView, SelectedAssignObjectType, isNewPresetAssignment);
            }
            return result;

        }

        /// <summary>
        /// True in two cases: the single-action model flagged for load-controller Off-button
        /// programming, and a keep-on action whose container holds the complementary preset. False
        /// when no programming model view is selected.
        /// </summary>
        protected virtual bool ShouldPresetAssignmentHaveDefaultValues()
        {
            if (SelectedProgrammingModelView == null)
            {
                return false;
            }

            var singleActionProgrammingModel = SelectedProgrammingModelView.ProgrammingModel as SingleActionProgrammingModel;
            return (singleActionProgrammingModel is not null && singleActionProgrammingModel.IsSunnataLoadControllerOffButtonProgrammingModel) ||
                    (SelectedProgrammingModelView.ProgrammingModelType == ProgrammingModelType.KeepOnAction && PresetContainerModelView.IsComplimentaryPreset);
        }
        protected virtual string PresetContainerName
        { 
            get
            {
                return PresetContainerModelView.DefaultName;
            }
        }
        /// <summary>
        /// The command parameter is expected to be a tree view model, possibly this one. Any other
        /// parameter, or one with no selected node, does nothing.
        /// </summary>
        private void ChangePresetAssignmentMode(object parameter)
        {
            if (parameter != null)
            {
                var viewModel = parameter as AssignableObjectTreeViewModel;
                if (viewModel != null && viewModel.SelectedNode != null)
                {
                    viewModel.SelectedNode.Mode = ModelViewModes.AssigningPresetLevel;
                }
            }
        }

        /// <summary>
        /// Enables the command for any domain object model view, whatever its assignment state.
        /// </summary>
        private bool CanExecuteAddRemovePresetAssignment(object sender)
        {
            var domainObjectViewModel = sender as DomainObjectModelViewBase;
            if (domainObjectViewModel != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The command group is set for the length of the shared command, so the handlers it calls
        /// treat the edit as an occupied-level assignment. It is reset afterwards so later default
        /// commands do not inherit it.
        /// </summary>
        private void AddRemoveOccupiedLevelPresetAssignment(object parameter)
        {
            currentCmdGroupToCreateNewPresetAssignment = AssignmentCommandGroup.OccupiedLevel;
            AddRemovePresetAssignmentCommand.Execute(parameter);
            currentCmdGroupToCreateNewPresetAssignment = AssignmentCommandGroup.Unknown;
        }

        private void AddRemoveUnOccupiedLevelPresetAssignment(object parameter)
        {
            currentCmdGroupToCreateNewPresetAssignment = AssignmentCommandGroup.UnoccupiedLevel;
            AddRemovePresetAssignmentCommand.Execute(parameter);
            currentCmdGroupToCreateNewPresetAssignment = AssignmentCommandGroup.Unknown;
        }

        /// <summary>
        /// Main add/remove path. It resolves the assignable object, brackets the change in the
        /// value calculator, checks whether a shared scene may be edited, sends the edit to the
        /// area, zone-layer or single-object routine, and then refreshes the dependent bindings.
        /// </summary>
        protected virtual void AddRemovePresetAssignment(object parameter)
        {
            AssignableObjectModelViewBase assignableObjectModelView = null;
            try
            {
                // Marks the edit as in progress. The finally block clears the flag whether the
                // edit succeeds or throws.
                isInTransaction = true;
                assignableObjectModelView = AssignObjectTypeHandler.GetAssignableObjectForSelectedNode(parameter);

                AssignableObjectValueCalculator.Instance.Begin();

                if (SelectedPresetModelView != null)
                {
                    // Switched zones skip the shared-scene confirmation, and so does every object
                    // when asking for confirmation is turned off. Otherwise the user is asked
                    // before a shared scene is changed.
                    if (assignableObjectModelView.ObjectType == ObjectType.SwitchedZone || !askConfirmationForEditingSharedScenes
                        || IsEditingAllowedForSharedScene(assignableObjectModelView, true))
                    {
                        if (AssignObjectTypeHandler.IsParentNode(assignableObjectModelView))
                        {
                            AddRemovePresetAssignmentForAssignableObjectInArea(assignableObjectModelView);
                        }
                        else if (assignableObjectModelView is ZoneLayerModelView zoneLayerModelView)
                        {
                            AddRemovePresetAssignmentForZoneLayer(zoneLayerModelView);
                        }
                        else
                        {
                            AddRemovePresetAssignmentForAssignableObject(assignableObjectModelView);
                        }
                    }
                    else
                    {
                        // When the edit is refused, the selected preset is raised again so the
                        // bound check state falls back to the preset's real assignments.
                        RaisePropertyChangedEvent("SelectedPresetModelView");
                    }
                }

                // The set-point and delta notifications are raised for every object type, not only
                // for climate zones.
                RaisePropertyChangedEventAsync("AdjustSetPoints");
                RaisePropertyChangedEventAsync("HeatSetPointValue");
                RaisePropertyChangedEventAsync("CoolSetPointValue");
                RaisePropertyChangedEventAsync("NegativeDeltaValue");
                RaisePropertyChangedEventAsync("PositiveDeltaValue");


                RaisePropertyChangedEvent("Mode");

                if (SelectedAssignObjectType == AssignObjectType.ClimateZone)
                {
                    RaisePropertyChangedEvent("HvacOperatingModeValue");
                    RaisePropertyChangedEvent("HvacFanSpeedValue");
                    RaisePropertyChangedEvent("HvacScheduleStateValue");
                    RaisePropertyChangedEventAsync("TargetSetPoint");
                    RaisePropertyChangedEventAsync("AdjustTarget");
                    RaisePropertyChangedEventAsync("AdjustDeltaValues");
                }
                else if(SelectedAssignObjectType == AssignObjectType.NaturalLightOptimization)
                {
                    // Natural light optimization state depends on more than one area, so the root
                    // area updates every area after the edit.
                    areaModelView.UpdateNLOStateValueForAllAreas();
                }
                // Commit comes before the per-type notifications, so the refreshed bindings read
                // the recalculated values.
                AssignableObjectValueCalculator.Instance.Commit();
                RaisePropertyChangedEvents(assignableObjectModelView);
            }
            catch (PreValidationException ex)
            {
                AssignableObjectValueCalculator.Instance.Commit();
                // Raising HasProgramming on the object makes its bound check box read its real
                // state again after the failed edit.
                if (assignableObjectModelView != null)
                {
                    assignableObjectModelView.OnPropertyChanged("HasProgramming");
                }
                MessageDialogService.ShowError(ex.Message);
            }
            finally
            {
                isInTransaction = false;
            }
        }

        /// <summary>
        /// Acts as a toggle for the whole layer. When every zone is assigned, each zone goes back
        /// through the full add/remove path and is removed. Otherwise only the missing zones are
        /// added.
        /// </summary>
        private void AddRemovePresetAssignmentForZoneLayer(ZoneLayerModelView zoneLayerModelView)
        {
            if (AreAllObjectAssigned(zoneLayerModelView))
            {
                foreach (var zone in zoneLayerModelView.ZoneCollection)
                {
                    // Each zone passes through AddRemovePresetAssignment again, so each one gets
                    // its own shared-scene check, value-calculator bracket and notifications.
                    AddRemovePresetAssignment(zone);
                }
            }
            else
            {
                AddPresetAssignmentForAssignableObjectInZoneLayer(zoneLayerModelView);
            }
        }

        /// <summary>
        /// Raises only the properties that the current assign-object type shows. Occupancy groups
        /// have no delay value.
        /// </summary>
        private void RaisePropertyChangedEvents(AssignableObjectModelViewBase assignableObjectModelView)
        {
            if(SelectedAssignObjectType != AssignObjectType.OccupancyGroup)
            {
                RaisePropertyChangedEvent("DelayValue");
            }

            switch (SelectedAssignObjectType)
            {
                case AssignObjectType.ControlStationDevice:
                    RaisePropertyChangedEvent("CurrentLevelValue");
                    RaisePropertyChangedEvent("CurrentColorTempLevelValue");
                    RaisePropertyChangedEvent(nameof(SelectedColorTempValue));
                    RaisePropertyChangedEvent("FadeValue");
                    RaisePropertyChangedEvent("SelectedSwitchedLevelValue");
                    RaisePropertyChangedEvent("SelectedLevelValue");
                    RaisePropertyChangedEvent("SelectedLockedLevelValue");
                    break;
                case AssignObjectType.SwitchedZone:
                    RaisePropertyChangedEvent("CurrentLevelValue");
                    RaisePropertyChangedEvent("SelectedSwitchedLevelValue");
                    RaisePropertyChangedEvent("SelectedLevelValue");
                    break;
                case AssignObjectType.Area:
                case AssignObjectType.Alert:
                case AssignObjectType.VoltageController:
                    RaisePropertyChangedEvent("CurrentLevelValue");
                    RaisePropertyChangedEvent("SelectedLevelValue");
                    break;
                case AssignObjectType.Shade:
                    RaisePropertyChangedEvent("MotorDirectionValue");
                    break;
                case AssignObjectType.OccupancyGroup:
                    RaisePropertyChangedEvent("SelectedOccupiedLevel");
                    RaisePropertyChangedEvent("SelectedUnoccupiedLevel");
                    break;
                case AssignObjectType.OccupancyAndDaylightingZone:
                    RaisePropertyChangedEvent("SelectedSwitchedLevelValue");
                    RaisePropertyChangedEvent("SelectedLevelValue");
                    break;
                case AssignObjectType.ControlSource:
                    {
                        var cs = assignableObjectModelView as ControlStationDeviceModelView;
                        if (cs is not null && cs.SupportsActiveInactiveIntensity)
                        {
                            RaisePropertyChangedEvent("SelectedStatusIntensity");
                            RaisePropertyChangedEvent("SelectedBacklightIntensity");
                            // With no backlight intensity, the auto flag is forced off before it
                            // is raised, so the view does not show auto without a value behind it.
                            if (SelectedBacklightIntensity == null)
                            {
                                isStatusIntensityAuto = false;
                            }
                            RaisePropertyChangedEvent(nameof(IsStatusIntensityAuto));
                            RaisePropertyChangedEvent("CurrentStatusIntensity");
                            RaisePropertyChangedEvent("CurrentBacklightIntensity");
                        }
                        // The locked level is raised for every control source, even when active
                        // and inactive intensity is not supported.
                        RaisePropertyChangedEvent("SelectedLockedLevelValue");
                    }
                    break;
                case AssignObjectType.SpaceController:
                    RaisePropertyChangedEvent("SelectedLevelValue");
                    RaisePropertyChangedEvent(nameof(SelectedAutomationEnabledLevelValue));
                    RaisePropertyChangedEvent(nameof(SelectedInitialEntryPendingLevelValue));
                    RaisePropertyChangedEvent(nameof(SelectedTurnDownSceneActivationPendingLevelValue));
                    RaisePropertyChangedEvent(nameof(SelectedDoNotDisturbStateLevelValue));
                    RaisePropertyChangedEvent(nameof(SelectedMakeUpRoomStateLevelValue));
                    break;
                default:
                    RaisePropertyChangedEvent(nameof(SelectedLevelValue));
                    break;
            }
        }

        /// <summary>
        /// Any positive level is stored as MAX_DIMMED_LEVEL_VALUE, because a switched zone is only
        /// on or off. For example, 37 is stored as MAX_DIMMED_LEVEL_VALUE while 0 stays 0. Objects
        /// with no associated assignment are left unchanged.
        /// </summary>
        private void AssignLevelValueForSwitchedZone(AssignableObjectModelViewBase assignableObjectModelView, int newValue)
        {
            if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
            {
                if (newValue > 0)
                {
                    newValue = MAX_DIMMED_LEVEL_VALUE;
                }
                assignableObjectModelView.AssociatedPresetAssignmentModelView.Level = newValue;
            }
        }

        protected AssignableObjectModelViewBase GetAssignableObjectForSelectedNode(object selectedNode)
        {
            return AssignObjectTypeHandler.GetAssignableObjectForSelectedNode(selectedNode);
        }

        /// <summary>
        /// The next shared-scene name is cleared on the parent that will own the new shared scene,
        /// so the dialog opens with an empty name. That parent is the current shared-scene parent
        /// for one product type and the preset's ancestor area for the others.
        /// </summary>
        private void ShareScene(object parameter)
        {
            var dialogHandle = PrepareDialog(GetKeyForShareScenePopUp());
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                CurrentSharedSceneParent.NextSharedSceneName = string.Empty;
            }
            else
            {
                SelectedPresetModelView.AncestorArea.NextSharedSceneName = string.Empty;
            }
            var title = languageManager.GetString(QuantumResiI18NString.SHARE_SCENE_POPUP_TITLE);
            ShowViewAsModalDialog(dialogHandle, title, false);

            // Runs after the dialog is shown, so the use-shared-scene state reflects whether the
            // preset became shared.
            UpdateUseSharedScene();
        }

        /// <summary>
        /// Returns an empty key here. Overriding classes supply the view key for their dialog, and
        /// the same holds for the two methods below.
        /// </summary>
        protected virtual string GetKeyForShareScenePopUp()
        {
            return string.Empty;
        }

        protected virtual string GetKeyForNoSharedSceneAlertPopUp()
        {
            return string.Empty;
        }
        protected virtual string GetKeyForUseSharedSceneViewPopUp()
        {
            return string.Empty;
        }

        /// <summary>
        /// When the selected area has been deleted since the tab was last shown, selection falls
        /// back to the first area of the selected root.
        /// </summary>
        protected virtual void OnProgramMainTabSelected(UIEventArgs eventArguments)
        {
            if (SelectedArea != null && SelectedArea.IsDeleted)
            {
                SelectedArea = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.AreaModelViewCollection[0];
            }
        }

        /// <summary>
        /// CurrentSharedSceneParent is raised first so bindings follow the new parent. When shared
        /// scenes are in use and the new parent has none, the container's preset is cleared instead
        /// of pointing at a scene from another parent.
        /// </summary>
        private void OnUseCurrentAreaSharedScreenChanged(UIEventArgs args)
        {
            RaisePropertyChangedEvent(nameof(CurrentSharedSceneParent));
            if (UseSharedScene && CurrentSharedSceneParent is not null && CurrentSharedSceneParent.SharedPresetModelViewCollection.Count == 0 && PresetContainerModelView != null)
            {
                PresetContainerModelView.Preset = null;
            }
        }
        /// <summary>
        /// Applies only when this view is active, the event carries a preset model view and a
        /// preset is selected. Views that are not active ignore the broadcast.
        /// </summary>
        private void OnSharedSceneApplied(UIEventArgs args)
        {
            if (IsCurrentViewActive() && (args as UIEventArgs<object>).Data is PresetModelView && selectedPresetModelView != null)
            {
                // The security-mode conflict check runs first. The create-and-delete check runs
                // only when it passes, because the && operator stops early.
                if (CheckNewPresetAssignmentConflictsWithSecurityModeAssignment(SelectedNode as AssignableObjectModelViewBase) && CheckIfCanCreateNewPresetAssignmentAndDeleteOld(SelectedNode as AssignableObjectModelViewBase))
                {
                    try
                    {
                        // Setting the container's preset can fail validation. The error is shown
                        // to the user and the preset stays as it was.
                        PresetContainerModelView.Preset = (args as UIEventArgs<object>).Data as PresetModelView;
                    }
                    catch (PreValidationException ex)
                    {
                        MessageDialogService.ShowError(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Decides the stop-shades-if-moving setting after a shared scene is applied. When shades
        /// were programmed before and still are, the earlier setting is kept. When shades were
        /// programmed before but are gone, it becomes false. When there were none before, the
        /// hardwired preference is used, but only if it exists, shades are now programmed and the
        /// model supports the setting.
        /// </summary>
        private void SetStopQedShadesIfMovingOnApplyingSharedScene(bool shadeProgrammedBeforeApplyingSharedScene, bool stopShadeFromMovingBeforeApplyingSharedScene)
        {
            if (SelectedProgrammingModelView is not null)
            {
                if (shadeProgrammedBeforeApplyingSharedScene)
                {
                    if (SelectedProgrammingModelView.DoesPresetAssignmentExistWithShades)
                    {
                        SelectedProgrammingModelView.StopQedShadesIfMoving = stopShadeFromMovingBeforeApplyingSharedScene;
                    }
                    else
                    {
                        SelectedProgrammingModelView.StopQedShadesIfMoving = false;
                    }
                }
                else
                {
                    // The preference value is cast to bool, so it has to hold a boolean.
                    var stopMovingShadesSettingPref = PreferenceManager.Instance.GetPreference(PreferenceInfoType.ProgramArehardwired, PreferenceTypes.LoadControllerShadeResponse);
                    if (stopMovingShadesSettingPref is not null && SelectedProgrammingModelView.DoesPresetAssignmentExistWithShades && SelectedProgrammingModelView.IsStopShadeIfMovingSupported)
                    {
                        SelectedProgrammingModelView.StopQedShadesIfMoving = (bool)stopMovingShadesSettingPref.PreferenceValue;
                    }
                }
            }
        }

        /// <summary>
        /// True only when shared scenes are supported, a container exists and its preset type is
        /// press-on.
        /// </summary>
        protected bool IsPressOnAction()
        {
            return IsSharedSceneSupported && PresetContainerModelView != null && PresetContainerModelView.PresetType.IsPressOnPreset();
        }

        /// <summary>
        /// Does nothing in this class. Overriding classes supply the copy for press-on presets.
        /// </summary>
        protected virtual void CopyPressOnPresetAssignments(object parameter)
        {
        }

        /// <summary>
        /// Stores the selected preset on the shared clipboard in the Programming context, where
        /// PastePreset later reads it back.
        /// </summary>
        protected virtual void CopyPreset(object parameter)
        {
            Clipboard.Instance.SetData(SelectedPresetModelView, UIContext.Programming);
        }

        /// <summary>
        /// Copying needs both a selected preset and a container, matching what PastePreset needs.
        /// </summary>
        private bool CanExecuteCopyPreset(object sender)
        {
            if (SelectedPresetModelView != null && PresetContainerModelView != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The command-sets tab selection is published before the dialog is shown, so the
        /// integration view opens on that tab.
        /// </summary>
        private void ViewEditIntegrationCommandSets(object parameter)
        {
            var dialogHandle = PrepareDialog("ConfigureIntegrationMainView");
            var eventArgs = new UIEventArgs(UIContext.Design, ConfigureIntegrationTab.ThirdPartyCommandSets);
            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(eventArgs);
            ShowViewAsModalDialog(dialogHandle, VisualIdManager.GetManager().GetI18NManager().GetString(ProgrammingTreeI18N.CmdSets), false);
        }

        private void DisplayLevelSettingsWithOptions(object parameter)
        {
            // Flips true and false. A null value stays null, so the options toggle has no effect
            // until a value is set.
            IsAllOptionsDisplayed = IsAllOptionsDisplayed is not null ? !IsAllOptionsDisplayed : null;
        }

        /// <summary>
        /// Does nothing unless the clipboard holds a preset model view. The container performs the
        /// paste, then the selected preset and its assignments are refreshed.
        /// </summary>
        protected virtual void PastePreset(object parameter)
        {
            if (Clipboard.Instance.CurrentClipboardObject is PresetModelView)
            {
                var presetModel = Clipboard.Instance.CurrentClipboardObject as PresetModelView;
                PresetContainerModelView.PastePreset(presetModel);
                UpdateSelectedPresetAfterPaste();
            }
        }

        /// <summary>
        /// The selected preset is refreshed before its assignments, because
        /// UpdatePresetAssignmentForSelectedPreset works from the newly selected preset.
        /// </summary>
        protected void UpdateSelectedPresetAfterPaste()
        {
            ForceUpdateSelectedPreset();
            UpdatePresetAssignmentForSelectedPreset();
        }

        /// <summary>
        /// Re-reads the container's preset through the property setter, so a preset replaced by a
        /// paste becomes the selected one. Nothing changes when there is no container.
        /// </summary>
        protected void ForceUpdateSelectedPreset()
        {
            if (PresetContainerModelView is not null)
            {
                SelectedPresetModelView = PresetContainerModelView.Preset;
            }
        }
    }
}
