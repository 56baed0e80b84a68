/*
 * Routes keyboard cut, copy, paste and delete from the loads grid to either load-level or
 * zone-level commands, and handles in-grid edits of a load's zone number, zone name, zone
 * description and fixture. The choice between load and zone depends on the grid column, whether
 * the load has a zone, and how many loads that zone holds. Edits go through model views that throw
 * PreValidationException when a business rule is broken. The handlers catch it, remove a row that
 * was just created from the empty row, delete a zone created for the edit if it was left empty,
 * and show the message. Duplicate and move open a modal quick-entry view after publishing an event
 * that tells it which action to run. Fixture edits must pass a fixed chain of confirmations before
 * assigning, and then refresh emergency and nightlight levels.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class SwitchLegsViewModel : LoadsViewModelBase, IDataErrorInfo
    {
        protected override void CutZone(object parameter)
        {
            // The base cut can change what is on the clipboard, so the paste command is told to
            // re-query CanExecute and enable or disable Paste to match.
            base.CutZone(parameter);
            this.RaiseCanExecuteChanged(this.PasteCommand);
        }

        protected override void CopyZone(object parameter)
        {
            // Same reason as the cut: a fresh copy can change whether Paste is available.
            base.CopyZone(parameter);
            this.RaiseCanExecuteChanged(this.PasteCommand);
        }

        #region KeyboardKeyUpCommand
        /// <summary>
        /// Bound to key-up in the grid. It expects an object array of four items: column key, load
        /// view model, action name and a fourth item that is not read here.
        /// </summary>
        public ICommand KeyboardKeyUpCommand { get; private set; }

        private void KeyboardKeyUp(object parameter)
        {
            // Anything other than a four-item array whose first item is a string is ignored
            // without error. The actionKey pattern variable serves only as a type check; the
            // handler reads the key again itself.
            var operationInfo = parameter as object[];
            if (operationInfo is not null && operationInfo.Length == 4 &&
                operationInfo[0] is string actionKey)
                HandleKeyboardKeyUp(operationInfo);
        }

        protected virtual void HandleKeyboardKeyUp(object[] parameters)
        {
            // Index 1 may fail the cast and be null, for example on a row that is not a load. In
            // that case every derived value below is null, and any command runs with a null
            // target.
            var actionKey = parameters[0] as string;
            var switchLegViewModel = parameters[1] as ILoadViewModel;
            var action = parameters[2] as string;

            // A load with no zone has no zone commands to fall back to, so it always gets
            // load-level commands whatever the column.
            if (switchLegViewModel is not null &&
                switchLegViewModel.ZonableModelView.AssociatedZone is null)
            {
                ExecuteLoadModelViewCommands(switchLegViewModel, action);
                return;
            }

            // Each value in this chain is null when the one before it is null, or when the load is
            // not a fixture assignment. The switch below has to tolerate nulls.
            var zoneModelView = switchLegViewModel is not null ?
                switchLegViewModel.ZonableModelView.AssociatedZone : null;
            var fixtureAssignmentModelView = switchLegViewModel is not null ?
                switchLegViewModel.LoadModelView as FixtureAssignmentModelView : null;

            var switchLegModelView = fixtureAssignmentModelView is not null ?
                fixtureAssignmentModelView.SwitchLegModelView : null;
            // Only emitter fixture assignments have a parent emitter. A non-null emitter later
            // sends fixture-column actions to the single load.
            var emitterModelView = fixtureAssignmentModelView as EmitterFixtureAssignmentModelView is not null ?
                (fixtureAssignmentModelView as EmitterFixtureAssignmentModelView).ParentEmitterModelView : null;

            switch (actionKey)
            {
                // Fixture columns act on the single load when the zone's fixture column is merged
                // or the row belongs to an emitter. Otherwise they act on the whole zone. Example:
                // a non-emitter load whose zone fixture allows a single fixture only is not
                // merged, so Delete deletes the zone.
                case "FixtureType":
                case "FixtureQty":
                    if (switchLegModelView is not null && IsFixtureColumnMerged(switchLegModelView))
                    {
                        ExecuteLoadModelViewCommands(switchLegViewModel, action);
                    }
                    else if (emitterModelView is not null)
                    {
                        ExecuteLoadModelViewCommands(switchLegViewModel, action);
                    }
                    else
                    {
                        ExecuteZoneCommands(zoneModelView, action);
                    }
                    break;
                // Zone columns always act on the zone, even when it holds several loads.
                case "Zone#":
                case ZoneNameColumnIdentifier:
                case "ZoneDescription":
                    ExecuteZoneCommands(zoneModelView, action);
                    break;
                // All other columns are delegated to the virtual hook, so a subclass can change
                // how they are routed.
                default:
                    ExecuteCommandsForKeyUp(switchLegViewModel, action, zoneModelView, switchLegModelView);
                    break;
            }
        }

        protected static bool IsFixtureColumnMerged(SwitchLegModelView switchLegModelView)
        {
            // Returns true when the zone has no fixture or its fixture can hold more than one. It
            // reads AssociatedZone without a null check, so callers must pass a switch leg that
            // has a zone.
            return switchLegModelView.AssociatedZone.AssignedFixtureModelView is null ||
                !switchLegModelView.AssociatedZone.AssignedFixtureModelView.CanHaveSingleFixtureOnly;
        }

        protected virtual void ExecuteCommandsForKeyUp(ILoadViewModel loadViewModel, string actionParameter,
            ZoneModelView associatedZone, SwitchLegModelView switchLegModelView)
        {
            // Example: Delete on a zone with three loads runs DeleteLoadCommand for that row only.
            // With one load, or with no zone, it runs DeleteZoneCommand, so deleting the last load
            // removes its zone.
            if (associatedZone is not null && associatedZone.AssociatedZonableModelViewCollection.Count > 1)
                ExecuteLoadModelViewCommands(loadViewModel, actionParameter);
            else
                ExecuteZoneCommands(associatedZone, actionParameter);
        }

        protected void ExecuteZoneCommands(ZoneModelView zoneModelView, string action)
        {
            // Null, empty or unrecognised action names do nothing. Each command runs only when its
            // CanExecute agrees.
            if (!string.IsNullOrEmpty(action))
            {
                switch (action)
                {
                    case "Cut":
                        if (CutZoneCommand.CanExecute(zoneModelView))
                            CutZoneCommand.Execute(zoneModelView);
                        break;
                    case "Copy":
                        if (CopyZoneCommand.CanExecute(zoneModelView))
                            CopyZoneCommand.Execute(zoneModelView);
                        break;
                    case "Paste":
                        // Paste ignores the zone and always runs with a null parameter.
                        if (PasteCommand.CanExecute(null))
                            PasteCommand.Execute(null);
                        break;
                    case "Delete":
                        if (DeleteZoneCommand.CanExecute(zoneModelView))
                            DeleteZoneCommand.Execute(zoneModelView);
                        break;
                }
            }
        }

        protected void ExecuteLoadModelViewCommands(ILoadViewModel loadViewModel, string action)
        {
            // Mirrors the zone dispatcher but targets the load view model. Paste is the same
            // shared command in both.
            if (!string.IsNullOrEmpty(action))
            {
                switch (action)
                {
                    case "Cut":
                        if (CutLoadCommand.CanExecute(loadViewModel))
                            CutLoadCommand.Execute(loadViewModel);
                        break;
                    case "Copy":
                        if (CopyLoadCommand.CanExecute(loadViewModel))
                            CopyLoadCommand.Execute(loadViewModel);
                        break;
                    case "Paste":
                        if (PasteCommand.CanExecute(null))
                            PasteCommand.Execute(null);
                        break;
                    case "Delete":
                        if (DeleteLoadCommand.CanExecute(loadViewModel))
                            DeleteLoadCommand.Execute(loadViewModel);
                        break;
                }
            }
        }
        #endregion

        private void DuplicateParentModelView(object parameter)
        {
            // Falls back to the selected load when the command parameter is not a load. With
            // neither, nothing happens.
            var loadViewModel = parameter as ILoadViewModel;
            if (loadViewModel is null)
                loadViewModel = SelectedLoadViewModel;

            if (loadViewModel is not null)
            {
                // Copies the load first, so the quick-entry view has clipboard content to paste as
                // the duplicate. The event carries the DuplicateLoad action and a paste type
                // worked out from the load's parent model view.
                var handle = base.PrepareDialog("QuickEntryView");
                CopyLoad(loadViewModel);

                var loadParentModelView = loadViewModel.LoadModelView.ParentModelView;
                var e = new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.QuickEntry, new object[] { QuickActionType.DuplicateLoad, GetPasteType(loadParentModelView) });
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(e);

                // The dialog is modal, so the clipboard lines below run only after the quick-entry
                // view closes.
                base.ShowViewAsModalDialog(handle, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.BelridorSoftBelridorText, null), false, null);
                // Clears both the clipboard and the clipboard context cache, so the copy made for
                // duplication cannot be pasted again later. Anything the user had copied before is
                // discarded as well.
                Singleton<Clipboard>.Instance.ClearClipboard();
                ClipboardContext.Instance.Cache.Clear();
            }
        }

        private void MoveLoadToZone(object parameter)
        {
            if (this.SelectedLoadViewModel is not null)
            {
                var handle = base.PrepareDialog("QuickEntryView");
                // The quick-entry view gets the MoveLoadToZone action and the selected load's
                // zonable model view, which it is to move.
                var e = new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.QuickEntry, new object[] { QuickActionType.MoveLoadToZone, this.SelectedLoadViewModel.ZonableModelView });

                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(e);
                base.ShowViewAsModalDialog(handle, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.MoveLoadToZoneText, null), false, null);
            }
        }

        private bool CanExecuteMoveLoadToZone(object parameter)
        {
            // Loads without a zone cannot be moved. This matches the grid, which treats zoneless
            // loads purely at load level.
            return this.SelectedLoadViewModel is not null && this.SelectedLoadViewModel.ZonableModelView.AssociatedZone is not null;
        }

        protected void DeleteSwitchLegModelView(SwitchLegModelView switchlegModelView)
        {
            var associatedZone = switchlegModelView.AssociatedZone;
            // When the load has no zone, or shares its zone with other loads, only the load is
            // deleted after confirmation. When it is its zone's only load, the confirmation names
            // the zone and the zone is deleted together with its zonables. Cancel leaves
            // everything unchanged.
            if (associatedZone is null || associatedZone.AssociatedZonableModelViewCollection.Count > 1)
            {
                if (this.MessageDialogService.ShowDeleteCancel(ViewModelBase.languageManager.GetString(I18NStringKey.DEConfClearDeviceConfirmMessage, switchlegModelView.Name), CustomDialogProminentButton.Cancel) == CustomDialogResults.Delete)
                {
                    switchlegModelView.Delete();
						
						// The zone's name-with-load-name, emergency and nightlight properties
						// depend on its remaining loads. Raising them makes bound views refresh
						// after the removal.
						if (associatedZone is not null)
						{
							associatedZone.OnPropertyChanged("ZoneNameWithLoadName");
							associatedZone.OnPropertyChanged("EmergencyLevel");
							associatedZone.OnPropertyChanged("NightlightLevel");
						}
                }
            }
            else if (this.MessageDialogService.ShowDeleteCancel(ViewModelBase.languageManager.GetString(I18NStringKey.DEConfClearZoneMessage, associatedZone.Name), CustomDialogProminentButton.Cancel) == CustomDialogResults.Delete)
            {
                associatedZone.DeleteZoneAndAssociatedZonables();
            }
        }

        private void EditZoneNumber(object newValue)
        {
            // A null newValue would throw at ToString below, and neither catch handles that, so
            // callers must pass a value.
            if (this.SelectedLoadViewModel is null)
            {
                return;
            }
            try
            {
                string stringfromZomeNumberObject = newValue.ToString();
                // uint.MaxValue is the value meaning the input was rejected. In that case no zone
                // is touched, but command availability below is still refreshed.
                uint inputNumber = FindIfInputNumberStringCorrect(stringfromZomeNumberObject);
                if (inputNumber != uint.MaxValue)
                {
                    // The number is looked up only in the selected area. A missing number goes
                    // down the create path; an existing one joins that zone.
                    var zoneModelView = this.selectedAreaModelView.GetZoneByZoneNumber(inputNumber);
                    if (zoneModelView is null)
                    {
                        HandleNonExistingZoneNumber(inputNumber);
                    }
                    else
                    {
                        // This inner catch takes any exception from joining an existing zone,
                        // PreValidationException included, so the outer handler never sees rule
                        // violations from that path. It sees only those from parsing, lookup, the
                        // create path or the refresh calls.
                        try
                        {
                            HandleExistingZoneNumber(zoneModelView);
                        }
                        catch (Exception ex)
                        {
                            if (this.isLoadCreatedThroughEmptyRow)
                            {
                                DeleteLoadWithoutConfirmation(this.SelectedLoadViewModel.LoadModelView);
                            }
                            this.MessageDialogService.ShowError(ex.Message, false, null);
                        }
                    }
                }

                // Zone membership may have changed, so the unassign and where-programmed commands
                // re-query whether they can run.
                if (this.UnassignSwitchLegFromZoneCommand is not null)
                {
                    this.UnassignSwitchLegFromZoneCommand.RaiseCanExecuteChanged();
                }
                this.RaiseCanExecuteChanged(this.OpenWhereProgrammedWindowCommand);
            }
            catch (PreValidationException ex)
            {
                // ZoneAlreadyExists is rethrown to whoever invoked the edit, so it can handle it.
                // Every other rule violation is only shown as an error.
                if (ex.BusinessRulesErrorCodeEnum.Equals(BusinessRulesErrorCodeEnum.ZoneAlreadyExists))
                {
                    throw;
                }
                else
                {
                    this.MessageDialogService.ShowError(ex.Message, false, null);
                }
            }
        }

        private void EditZoneName(object newValue)
        {
            // Assumes a selected load; a null selection throws before the try.
            var switchLegModelView = this.SelectedLoadViewModel.ZonableModelView;
            // Declared outside the try so the catch can delete a zone this edit created but failed
            // to fill.
            ZoneModelView parentZone = null;
            try
            {
                string zoneName = (string)newValue;
                if (switchLegModelView.AssociatedZone is not null)
                {
                    // A load that already has a zone renames that zone, which affects every load
                    // in it.
                    switchLegModelView.AssociatedZone.Name = zoneName;
                }
                else
                {
                    // The match ignores case under the invariant culture, so typing "kitchen"
                    // joins an existing "Kitchen". If two zones in the area match, SingleOrDefault
                    // throws InvalidOperationException, which the handler below does not catch.
                    parentZone = this.SelectedAreaModelView.ZoneModelViewCollection.SingleOrDefault(p =>
                        string.Compare(zoneName, p.Name, true, I18NManager.InvariantCulture) == 0);
                    if (parentZone is null)
                    {
                        // The load is assigned before the name is set. If either step throws,
                        // parentZone is already known to the catch.
                        parentZone = this.SelectedAreaModelView.AddNewZoneModelView();
                        parentZone.AssignZonable(switchLegModelView);
                        parentZone.Name = zoneName;
                    }
                    else
                    {
                        var existingZone = parentZone;
                        parentZone = null;
                        existingZone.AssignZonable(switchLegModelView);
                    }
                }
            }
            catch (PreValidationException pvex)
            {
                // A row created from the empty row is removed rather than left half-made. A zone
                // left with zero loads is deleted, and then the rule message is shown.
                if (this.isLoadCreatedThroughEmptyRow)
                {
                    DeleteLoadWithoutConfirmation(this.SelectedLoadViewModel.LoadModelView);
                }
                if (parentZone is not null && parentZone.AssociatedZonableModelViewCollection.Count == 0)
                {
                    parentZone.Delete();
                }
                this.MessageDialogService.ShowError(pvex.Message, false, null);
            }
        }

        private void EditZoneDescription(object newValue)
        {
            var switchLegModelView = this.SelectedLoadViewModel.ZonableModelView;
            string propertyValue = (string)newValue;
            ZoneModelView parentZone = null;
            try
            {
                // With no zonable there is nothing to describe, so the edit is dropped.
                if (switchLegModelView is null)
                {
                    return;
                }
                else
                {
                    if (switchLegModelView.AssociatedZone is not null)
                    {
                        // An existing zone takes the value as given, even an empty string, so a
                        // description can be cleared.
                        switchLegModelView.AssociatedZone.ZoneDescription = propertyValue;
                    }
                    else if (!string.IsNullOrEmpty(propertyValue))
                    {
                        parentZone = this.SelectedAreaModelView.AddNewZoneModelView();
                        parentZone.AssignZonable(switchLegModelView);
                        parentZone.ZoneDescription = propertyValue;
                    }
                }
            }
            catch (PreValidationException pvex)
            {
                // Same cleanup as for zone names: remove a row from the empty row, delete a new
                // zone left empty, then show the message.
                if (this.isLoadCreatedThroughEmptyRow)
                {
                    DeleteLoadWithoutConfirmation(this.SelectedLoadViewModel.LoadModelView);
                }
                if (parentZone is not null && parentZone.AssociatedZonableModelViewCollection.Count == 0)
                {
                    parentZone.Delete();
                }
                this.MessageDialogService.ShowError(pvex.Message, false, null);
            }
        }

        protected void EditFixture(object newValue)
        {
            // The new value may be a fixture or a fixture group. A group uses its first fixture,
            // and First throws if the group is empty. Any other value, null included, leaves the
            // selection null, which means clearing the fixture.
            var selectedFixtureModelView = newValue as FixtureModelView;
            var fixtureGroupModelView = newValue as FixtureGroupModelView;
            if (fixtureGroupModelView is not null)
            {
                selectedFixtureModelView = fixtureGroupModelView.AssociatedFixtureModelViewCollection.First();
            }

            // Despite its name, this holds the load type of the newly selected fixture, or
            // Undefined when none is selected.
            LoadType oldFixtureLoadType = LoadType.Undefined;
            if (selectedFixtureModelView is not null)
            {
                oldFixtureLoadType = selectedFixtureModelView.LoadType;
            }

            // The load type currently assigned is captured before any change, so
            // UpdateEmergencyAndNightlight can compare the previous and new types.
            var switchLegVIewModelLoadType = this.SelectedLoadViewModel.AssignedFixtureModelView.LoadType;
            try
            {
                var switchLegViewModel = (FixtureAssignmentViewModel)this.SelectedLoadViewModel;
                FixtureAssignmentModelView switchLegModelView = switchLegViewModel.FixtureAssignmentModelView;
                var swlModelView = switchLegModelView.SwitchLegModelView;
                bool shouldShowDaylightConfirmationWindow = false;
                var switchLegGroupModelView = swlModelView.AssociatedSwitchLegGroupModelViews.FirstOrDefault();
                // A daylight confirmation is needed only for a defined load type that supports
                // switch legs. A grouped switch leg asks the handler about the whole group,
                // passing the fixture count: the group size, or 1 for a single fixture. An
                // ungrouped leg asks whether it can keep its daylight assignment.
                if (switchLegGroupModelView is not null)
                {
                    int fixtureCount = 1;
                    if (fixtureGroupModelView is not null)
                    {
                        fixtureCount = fixtureGroupModelView.AssociatedFixtureModelViewCollection.Count;
                    }

                    var switchLegCollection = switchLegGroupModelView.AssociatedSwitchLegModelViews;
                    shouldShowDaylightConfirmationWindow = oldFixtureLoadType != LoadType.Undefined &&
                        oldFixtureLoadType.SupportsSwitchLeg() &&
                        DevicePropertiesChangeHandler.ConfirmUpdateLoadTypeForDaylight(switchLegCollection,
                        oldFixtureLoadType, fixtureCount);
                }
                else
                {
                    shouldShowDaylightConfirmationWindow = oldFixtureLoadType != LoadType.Undefined &&
                        oldFixtureLoadType.SupportsSwitchLeg() &&
                        !swlModelView.CanRetainDaylightAssignmentOnLoadChange(oldFixtureLoadType);
                }

                // The gates run in order: the value changed and stairwell rules allow it, then the
                // daylight warning if needed, then the controller confirmation, then, for a real
                // fixture, the compatible-load confirmation. A refusal at any gate leaves the load
                // unchanged.
                if (IsFixtureValueChanged(switchLegModelView.AssignedFixtureModelView, newValue) &&
                        VerifyChangingFromStairwellFixture(switchLegModelView, selectedFixtureModelView))
                {
                    if (!shouldShowDaylightConfirmationWindow ||
                        DevicePropertiesChangeHandler.ShowMessageOnUpdateLoadTypeForDaylight())
                    {
                        if (switchLegViewModel.AskConfirmationForAssociatedController(selectedFixtureModelView))
                        {
                            if (selectedFixtureModelView is not null)
                            {
                                if (!AskForUserConfirmationWhenChangingLoadToTVMCompatibleLoad(
                                    swlModelView, oldFixtureLoadType))
                                {
                                    //user did not select yes
                                    return;
                                }

                                // A stairwell fixture on a zone with more than one load takes a
                                // separate path that handles the whole zone.
                                if (selectedFixtureModelView.IsStairwellFixture &&
                                    switchLegModelView.AssociatedZone is not null &&
                                    switchLegModelView.AssociatedZone.AssociatedZonableModelViewCollection.Count > 1)
                                {
                                    ChangeToStairwellFixtureForMultipleLoadZone(switchLegModelView.SwitchLegModelView,
                                        selectedFixtureModelView);
                                }
                                else if (ValidateBeforeChangingFromMultiFixtureQty(switchLegModelView, selectedFixtureModelView))
                                {
                                    // Load types that do not support switch legs change the lamp
                                    // type instead of assigning, unless the current fixture is
                                    // white-tunable, and only when the utility allows it. Every
                                    // other case sets phase control on the controlling keypad, if
                                    // there is one, and then assigns the fixture.
                                    if (!selectedFixtureModelView.LoadType.SupportsSwitchLeg() &&
                                        !switchLegModelView.AssignedFixtureModelView.IsWhiteTunableFixture)
                                    {
                                        if (QuantumResiUtilities.CanChangeLampTypeForNonFixtureControllerLoad(switchLegModelView))
                                        {
                                            switchLegModelView.ChangeLampType(selectedFixtureModelView);
                                        }
                                    }
                                    else
                                    {
                                        //"G-8125", "Set phase control for selected keypads while changing LoadType to CC Compatible Load type"
                                        var device = switchLegModelView.FixtureAssignment.ControllerDevice as ControlStationDevice;
                                        if (device is not null)
                                        {
                                            QuantumResiUtilities.SetPhaseControl(device.ModelInfo, selectedFixtureModelView.Fixture);
                                        }
                                        // AssignFixture returns the switch leg to use from here
                                        // on, and the emergency and nightlight update below works
                                        // on that result.
                                        swlModelView = AssignFixture(switchLegModelView, selectedFixtureModelView);
                                    }
                                }

                                // Runs for any non-null fixture that passed the gates, including
                                // the stairwell and refused-validation paths.
                                UpdateEmergencyAndNightlight(swlModelView, switchLegVIewModelLoadType, oldFixtureLoadType);
                            }
                            else
                            {
                                // Clearing the fixture skips the compatible-load confirmation and
                                // the emergency and nightlight update.
                                AssignFixture(switchLegModelView, selectedFixtureModelView);
                            }
                        }
                    }
                }
            }
            catch (PreValidationException preValidationException)
            {
                // A rule against zone control UI assignment is treated as a risky choice the user
                // may accept. Yes applies the fixture to every load in the zone; no leaves things
                // unchanged.
                if (preValidationException.BusinessRulesErrorCodeEnum ==
                   BusinessRulesErrorCodeEnum.DisallowZoneControlUIAssignment)
                {
                    if (selectedFixtureModelView is not null && this.MessageDialogService.ShowYesNo(ViewModelBase.languageManager.GetString(I18NStringKey.DERiskyAssignmentConfirmMessage,
                        selectedFixtureModelView.Name), CustomDialogIcons.Question, null, true) == CustomDialogResults.Yes)
                    {
                        var associatedSwitchLegModelView = ((FixtureAssignmentModelView)this.SelectedLoadViewModel.LoadModelView).SwitchLegModelView;
                        UpdateFixtureForAllLoadsOfZone(associatedSwitchLegModelView, selectedFixtureModelView);
                    }
                }
                else if (preValidationException.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.EmergencyDimmerWithNonDimmableLoad)
                {
                    // Shows a fixed localized message in place of the exception text.
                    this.MessageDialogService.ShowError(ViewModelBase.languageManager.GetString(I18NStringKey.DEEnableUsingSWVEmergencyNondimmableConfirmMessage), false, null);
                }
                else if (preValidationException.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.InvalidRemoteDimmerOrSwitchModel ||
                    preValidationException.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.InvalidHybridDimmerWithNonDimmableLoad)
                {
                    // For remote or hybrid dimmer conflicts, the offending devices in the zone are
                    // collected. Each one is unassigned and its model number changed, the fixture
                    // is assigned, and then each device is reassigned to the zone and its
                    // placeholders refreshed. The fixture is set only while those devices are
                    // detached.
                    var fixtureAssignment = (FixtureAssignmentModelView)this.SelectedLoadViewModel.LoadModelView;
                    var associatedSwitchLegModelView = fixtureAssignment.SwitchLegModelView;
                    var controlStationDevices = associatedSwitchLegModelView.AssociatedZone.GetRemoteDimmerOrSwitches(preValidationException.BusinessRulesErrorCodeEnum);
                    if (controlStationDevices.Count > 0)
                    {
                        foreach (var device in controlStationDevices)
                        {
                            // Only the first zone control UI of each device is unassigned and
                            // reassigned.
                            device.ZoneControlUIModelViewCollection[0].UnassignZone(false);
                            device.ChangeRemoteMaestroModelNumber(preValidationException.BusinessRulesErrorCodeEnum);
                        }
                        fixtureAssignment.AssignedFixtureModelView = selectedFixtureModelView;
                        foreach (var device in controlStationDevices)
                        {
                            device.ZoneControlUIModelViewCollection[0].AssignZone(associatedSwitchLegModelView.AssociatedZone);
                            (device.ParentModelView as ControlStationModelView).UpdateAllDevicesZoneControlUIPlaceHolderCollection();
                        }
                    }
                    else
                    {
                        // With no offending devices the rule cannot be resolved here, so only its
                        // message is shown. Emergency and nightlight are still refreshed below.
                        this.MessageDialogService.ShowError(preValidationException.Message, false, null);
                    }

                    UpdateEmergencyAndNightlight(associatedSwitchLegModelView, switchLegVIewModelLoadType, oldFixtureLoadType);
                }
                else
                {
                    // Any other violation removes a row that was just created from the empty row
                    // and shows the message.
                    if (this.isLoadCreatedThroughEmptyRow)
                    {
                        DeleteLoadWithoutConfirmation(this.SelectedLoadViewModel.LoadModelView);
                    }
                    this.MessageDialogService.ShowError(preValidationException.Message, false, null);
                }
            }
        }

        protected List<SwitchLegModelView> GetFixtureAssignmentAssociatedSwitchLegs()
        {
            // Stays null, and is returned as null, when the assignment is missing or deleted, when
            // the fixture belongs to a fixture group, or when no branch below applies.
            List<SwitchLegModelView> switchLegs = null;
            SwitchLegModelView switchLegModelView = this.SelectedSwitchLegModelView;
            FixtureAssignmentModelView fixtureAssignmentModelView = switchLegModelView.FixtureAssignmentModelView;
            if ((fixtureAssignmentModelView is not null) && (!fixtureAssignmentModelView.IsDeleted))
            {
                // Only a single-fixture-only fixture on a zoned assignment collects matching loads
                // across the zone.
                if (fixtureAssignmentModelView.AssignedFixtureModelView?.CanHaveSingleFixtureOnly == true &&
                    fixtureAssignmentModelView.AssociatedZone is not null)
                {
                    FixtureModelView selectedFixtureModelView = fixtureAssignmentModelView.AssignedFixtureModelView;

                    if (selectedFixtureModelView is not null && selectedFixtureModelView.AssociatedFixtureGroup is null)
                    {
                        // A user-defined fixture matches only loads that hold that same fixture
                        // instance. A global fixture matches any load with a non-user-defined
                        // fixture of the same load type. Example: three loads, two of them with
                        // global fixtures of the selected type, gives those two. Both cases keep
                        // only loads that allow a single fixture.
                        if (selectedFixtureModelView.IsUserDefined)
                        {
                            switchLegs = fixtureAssignmentModelView.AssociatedZone.GetAssignedSwitchLegModelViews().Where(
                                swl => swl.CanAllowSingleFixtureOnly &&
                                (swl.FixtureAssignmentModelView.AssignedFixtureModelView == selectedFixtureModelView))
                                .ToList<SwitchLegModelView>();
                        }
                        else //It is Global Fixture
                        {
                            switchLegs = fixtureAssignmentModelView.AssociatedZone.GetAssignedSwitchLegModelViews().Where(
                                swl => swl.CanAllowSingleFixtureOnly && !swl.FixtureAssignmentModelView.AssignedFixtureModelView.IsUserDefined
                                && swl.FixtureAssignmentModelView.AssignedFixtureModelView.LoadType == selectedFixtureModelView.LoadType
                                )
                                .ToList<SwitchLegModelView>();
                        }

                        return switchLegs;
                    }
                }
                else if (fixtureAssignmentModelView.AssociatedZone is not null &&
                    fixtureAssignmentModelView.AssociatedZone.GetAssignedSwitchLegModelViews().Count() == 1)
                {
                    switchLegs = fixtureAssignmentModelView.AssociatedZone.GetAssignedSwitchLegModelViews().ToList<SwitchLegModelView>();
                    return switchLegs;
                }
            }

            return switchLegs;
        }


        /// <summary>
        /// Updates a Fixture for all Loads of a certain Zone.
        /// </summary>
        /// <param name="switchLegModelView">Switch leg whose associated Zone is updated</param>
        /// <param name="fixtureModelView">FixtureModelView to be assigned</param>
        protected void UpdateFixtureForAllLoadsOfZone(SwitchLegModelView switchLegModelView, FixtureModelView fixtureModelView)
        {
            try
            {
                // The zone's load type before the change is captured for the emergency and
                // nightlight comparison.
                var switchLegVIewModelLoadType = switchLegModelView.FixtureAssignmentModelView.AssignedFixtureModelView.LoadType;
                // Load types without switch-leg support change the lamp type across the zone.
                // Other types set the zone's fixture, then refresh emergency and nightlight
                // against the new fixture's load type.
                if (!fixtureModelView.LoadType.SupportsSwitchLeg())
                {
                    switchLegModelView.AssociatedZone.ChangeLampType(fixtureModelView);
                }
                else
                {
                    switchLegModelView.AssociatedZone.AssignedFixtureModelView = fixtureModelView;
                    UpdateEmergencyAndNightlight(switchLegModelView, switchLegVIewModelLoadType, fixtureModelView.LoadType);
                }
            }
            catch (PreValidationException preValidationException)
            {
                // A row created from the empty row is removed without asking, so a failed
                // zone-wide change leaves no half-made load behind.
                if (this.isLoadCreatedThroughEmptyRow)
                {
                    DeleteSwitchLegWithoutConfirmation(switchLegModelView);
                }
                this.MessageDialogService.ShowError(preValidationException.Message, false, null);
            }
        }

    }
}
