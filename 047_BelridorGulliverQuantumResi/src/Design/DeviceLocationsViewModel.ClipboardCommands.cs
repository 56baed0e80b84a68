/*
 * Command handlers for the device locations pane that read and change shared process-wide state.
 * That state is the Clipboard singleton (copied object plus UI context), the ClipboardContext
 * option table, and the view model's SelectedDeviceModelView, SelectedArea and
 * isForDeviceLocations. Engraving copy stores the selected control station under the CopyEngraving
 * context, and the paste handlers act only after their CanExecute checks have confirmed that
 * context and a matching device layout. Device moves change the model for the target faceplate
 * first and restore the old model on certain rule failures. Thermostat role switches run only
 * after the user answers the confirmation dialogs.
 */
#region using
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
#endregion
namespace Belridor.Gulliver.QuantumResi.Design
{
	public partial class DeviceLocationsViewModel : DomainDeviceViewModelBase
	{
        #region Command Handler

	    /// <summary>
		/// Toggles Fan Type - Gas and No Fan for HVAC fixture in Zone Locations Pane
		/// </summary>
		/// <param name="parameter"></param>
		private void SetFanTypeHVACZone(object parameter)
		{
			// Any other parameter type gives null here, so the command does nothing.
			FixtureModelView fixtureModelView = parameter as FixtureModelView;
			if (fixtureModelView != null)
			{
				fixtureModelView.ToggleFanTypeBetweenGasAndNoFan();
			}

		}

	    /// <summary>
	    /// Copy is offered only when a control station is selected; a single device or a sensor
	    /// selection disables it.
	    /// </summary>
	    private bool CanExecuteCopyDeviceLocationEngravingData(object parameter)
	    {
	        return SelectedDeviceModelView is ControlStationModelView;
	    }

        /// <summary>
        /// Pairs devices by their index in each station's device collection. For example, a copied
        /// station with 3 devices onto a target with 3 devices checks pairs 0, 1 and 2; if pair 1
        /// fails CanPasteEngraving the loop stops and the result is false. A 2-device source onto a
        /// 3-device target fails the count test and gives false without checking any pair.
        /// </summary>
        private bool CanExecutePasteDeviceLocationEngravingData(object parameter)
        {
            var result = false;

            // All four conditions must hold: a supported target station, a station on the
            // clipboard, and the CopyEngraving context, so clipboard content copied for another
            // purpose is not treated as engraving data.
            if (SelectedDeviceModelView is ControlStationModelView &&
                ((ControlStationModelView)SelectedDeviceModelView).IsSupportedInEngravingReport &&
                Singleton<Clipboard>.Instance.CurrentClipboardObject is ControlStationModelView &&
                Singleton<Clipboard>.Instance.CurrentUIContext == QuantumResiUIContext.CopyEngraving)
            {
                var copiedControlStationDeviceModelView = (ControlStationModelView)Singleton<Clipboard>.Instance.CurrentClipboardObject;
                var copiedControlStationDeviceModelViewList = copiedControlStationDeviceModelView.DeviceModelViewCollection.OfType<ControlStationDeviceModelView>().ToList();
                var controlStationDeviceModelViewList = ((ControlStationModelView)SelectedDeviceModelView).DeviceModelViewCollection.OfType<ControlStationDeviceModelView>().ToList();

                // Pasting a station onto itself is refused by reference identity, even when every
                // pair would pass.
                if ((!ReferenceEquals(copiedControlStationDeviceModelView, SelectedDeviceModelView)) 
                    && copiedControlStationDeviceModelViewList.Count == controlStationDeviceModelViewList.Count)
                {
                    result = true;
                    // Starts true and only a failing pair turns it false; once the counts match,
                    // every pair must pass.
                    for (int i = 0; i < copiedControlStationDeviceModelViewList.Count; i++)
	                {
	                    if (!controlStationDeviceModelViewList[i].CanPasteEngraving(copiedControlStationDeviceModelViewList[i]))
	                    {
	                        result = false;
	                        break;
	                    }
	                }
                    
                }
            }
            
            return result;
        }

        /// <summary>
        /// Stores the station object under the CopyEngraving context; the paste check depends on
        /// this exact context value.
        /// </summary>
        private void CopyDeviceLocationEngravingData(object parameter)
        {
            if (SelectedDeviceModelView is ControlStationModelView)
            {
                Singleton<Clipboard>.Instance.SetData(SelectedDeviceModelView,
                    QuantumResiUIContext.CopyEngraving);
            }
        }

        /// <summary>
        /// Casts the clipboard object and indexes the target list without rechecking, so it relies
        /// on CanExecutePasteDeviceLocationEngravingData having confirmed the type, the context and
        /// equal device counts.
        /// </summary>
        private void PasteDeviceLocationEngravingData(object parameter)
        {
            if (SelectedDeviceModelView is ControlStationModelView)
            {
                var targetControlStationModelView = (ControlStationModelView)SelectedDeviceModelView;
                var copiedControlStationDeviceModelView = (ControlStationModelView)Singleton<Clipboard>.Instance.CurrentClipboardObject;

                var copiedControlStationDeviceModelViewList = copiedControlStationDeviceModelView.DeviceModelViewCollection.OfType<ControlStationDeviceModelView>().ToList();
                var controlStationDeviceModelViewList = targetControlStationModelView.DeviceModelViewCollection.OfType<ControlStationDeviceModelView>().ToList();

                // Engravings are copied pair by pair in collection order, the same pairing the
                // CanExecute check validated.
                for (int i = 0; i < copiedControlStationDeviceModelViewList.Count; i++)
                {
                    controlStationDeviceModelViewList[i].PasteEngraving(copiedControlStationDeviceModelViewList[i]);
                }
            }
        }

		/// <summary>
		/// Sets thermostat as Master of the HVAC zone
		/// </summary>
		/// <param name="parameter"></param>
		private void SetThermostatAsMaster(object parameter)
		{
			ControlStationDeviceModelView thermostat = parameter as ControlStationDeviceModelView;
			if (thermostat != null)
			{
				// The switch runs only on an explicit Yes; any other dialog result leaves the
				// thermostat unchanged.
				if (MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.set_thermostat_as_master_changes_this_hvac_zone_to_single_stage_continue), CustomDialogIcons.Question, languageManager.GetString(I18NStringKey.HelpMenu_Help) , true) == CustomDialogResults.Yes)
				{
					thermostat.SwitchThermostatToMaster();
				}
			}
		}

		/// <summary>
		/// Sets master thermostat as Companion thermostat 
		/// </summary>
		/// <param name="parameter"></param>
		private void SetThermostatAsCompanion(object parameter)
		{
			// The parameter must be a list whose element 0 is the HVAC zone and element 1 is the
			// thermostat; any other shape or element type does nothing.
			if ((parameter as List<object>) != null)
			{
				HVACZoneModelView hvacZonemodelView = ((List<object>)parameter)[0] as HVACZoneModelView;
				ControlStationDeviceModelView thermostat = ((List<object>)parameter)[1] as ControlStationDeviceModelView;

				// The confirmation dialogs inside CanUserSwitchThermostatToCompanion are shown
				// only after both elements have the expected types.
				if (hvacZonemodelView != null && thermostat != null && CanUserSwitchThermostatToCompanion(thermostat))
				{
					thermostat.SwitchThermostatToCompanion(hvacZonemodelView);
				}
			}
		}

	    /// <summary>
		/// Checks if user can set this thermostat as Companion
		/// </summary>
		/// <param name="controlStationdevice"></param>
		/// <returns></returns>
		protected bool CanUserSwitchThermostatToCompanion(ControlStationDeviceModelView controlStationdevice)
		{
			// Defaults to true, so a thermostat that is not a master Palladiom thermostat switches
			// without any prompt.
			bool isContinueOperation = true;

			if(controlStationdevice.IsMasterPalladiomThermostat)
			{
				if(controlStationdevice.HasCompanionThermostats)
				{
				    // The warning text depends on whether the device has a convertible companion
				    // thermostat: one message speaks of the master changing to single stage, the
				    // other of losing programming, control and groups.
				    var deviceMessage =
				        (controlStationdevice.Device as ControlStationDevice).HasConvertibleCompanionThermostat()
				            ? languageManager.GetString(I18NStringKey.switching_to_companion_thermostat_changes_master_thermostat_to_single_stage_continue)
				            : languageManager.GetString(
				                I18NStringKey.set_thermostat_as_companion_removes_all_programming_control_and_groups_on_master_thermostat_continue_);

                    // warn the user regarding the loss of programming of thermostat
                    if (MessageDialogService.ShowYesNo(deviceMessage, CustomDialogIcons.Question, languageManager.GetString(I18NStringKey.HelpMenu_Help) , true) == CustomDialogResults.No)
					{
						// Only a No answer cancels; every other result of the Yes/No dialog lets
						// the switch go ahead.
						isContinueOperation = false;
					}	
				}
				else
				{
					// Master with no companions: a stored preference decides whether the
					// connection notice appears; if the preference is missing it stays false and
					// no dialog appears.
					bool doNotShowMessageAgain = false;
					PreferenceDomainObjectBase preference = PreferenceManager.Instance.GetPreference(PreferenceInfoType.IconPackOrLightingPatternPreference, Gulliver.InfoObjects.ReferenceInfo.PreferenceTypes.QuantumResi);

					if (preference != null)
					{
						doNotShowMessageAgain = (bool)preference.PreferenceValue;
					}

					// The notice is shown only while the stored value is true; once either
					// don't-show-again answer writes false, later calls skip the dialog and return
					// true.
					if (doNotShowMessageAgain)
					{
					    switch (MessageDialogService.ShowCustomContinueCancelShowAgainMessageBox(languageManager.GetString(I18NStringKey.thermostat_may_require_to_connect_mb_mc_100_to_activate_switch_to_companion_thermostat, I18NManager.CurrentCulture),
					        languageManager.GetString(I18NStringKey.HelpMenu_Help, I18NManager.CurrentCulture), 
                            languageManager.GetString(I18NStringKey.learn_more, I18NManager.CurrentCulture),
                            languageManager.GetString(I18NStringKey.CommonDialogButtonOK, I18NManager.CurrentCulture),
                            CustomDialogIcons.Question,
					        CustomDialogProminentButton.DCO))
					    {
					        // The first button (learn more) with the box checked stores false and still lets the
					        // switch proceed.
					        case ContinueCancelShowAgainResult.ContinueDontShowAgain:
					            PreferenceManager.Instance.SetPreferenceValue(PreferenceInfoType.IconPackOrLightingPatternPreference, Gulliver.InfoObjects.ReferenceInfo.PreferenceTypes.QuantumResi, false);
					            isContinueOperation = true;
					            break;

					        case ContinueCancelShowAgainResult.ContinueShowAgain:
					            isContinueOperation = true;
					            break;

					        // The second button with the box checked stores false and also cancels this switch.
					        case ContinueCancelShowAgainResult.CancelDontShowAgain:
					            PreferenceManager.Instance.SetPreferenceValue(PreferenceInfoType.IconPackOrLightingPatternPreference, Gulliver.InfoObjects.ReferenceInfo.PreferenceTypes.QuantumResi, false);
					            isContinueOperation = false;
					            break;

					        case ContinueCancelShowAgainResult.CancelShowAgain:
					            isContinueOperation = false;
					            break;
					    }
					}
				}
			}

			return isContinueOperation;
		}

        /// <summary>
        /// Retrieves the paste special options for given paste type and add them to the current selected clipboard context.
        /// </summary>
        private void UpdateClipboardWithDevicePreferences()
        {
            // Adds only the options that are not already present, so an option already in the
            // table keeps its current entry.
            foreach (PasteSpecialOption poMenu in PasteSpecialPreferenceFactory.GetPreferenceOptions(PasteTypes.Device))
            {
                if (!ClipboardContext.Instance.Options.ContainsKey(poMenu.PasteSpecialItem))
                {
                    ClipboardContext.Instance.Options.Add(poMenu.PasteSpecialItem, poMenu);
                }
            }
            // Called after the loop so that every update of the device options leaves
            // CopyProgramming reset to false.
            this.UpdateClipboardForCopyProgramming();
        }

        /// <summary>
        /// Retrieves the paste special options for given paste type and remove them from the current selected clipboard context.
        /// </summary>
        private void RemoveClipboardWithDevicePreferences()
        {
            // Removes only the keys that belong to the device paste type;
            // CopyProgramming and options of other paste types remain.
            foreach (PasteSpecialOption poMenu in PasteSpecialPreferenceFactory.GetPreferenceOptions(PasteTypes.Device))
            {
                if (ClipboardContext.Instance.Options.ContainsKey(poMenu.PasteSpecialItem))
                {
                    ClipboardContext.Instance.Options.Remove(poMenu.PasteSpecialItem);
                }
            }           
        }

        /// <summary>
        /// Ensures a single CopyProgramming entry that is false, whether or not the key was present
        /// before.
        /// </summary>
        private void UpdateClipboardForCopyProgramming()
        {
            if (ClipboardContext.Instance.Options.ContainsKey("CopyProgramming"))
            {
                ClipboardContext.Instance.Options["CopyProgramming"] = false;
            }
            else
            {
                ClipboardContext.Instance.Options.Add("CopyProgramming", false);
            }
        }

        /// <summary>
        /// Retrieves the paste special options for given paste type and add them to the current selected clipboard context.
        /// </summary>
        private void UpdateClipboardWithCSPreferences()
        {
            // Same add-if-absent pattern as the device version, but for the
            // device-location (control station) paste type's options.
            foreach (PasteSpecialOption poMenu in PasteSpecialPreferenceFactory.GetPreferenceOptions(PasteTypes.DeviceLocation))
            {
                if (!ClipboardContext.Instance.Options.ContainsKey(poMenu.PasteSpecialItem))
                {
                    ClipboardContext.Instance.Options.Add(poMenu.PasteSpecialItem, poMenu);
                }
            }
            this.UpdateClipboardForCopyProgramming();
        }

        /// <summary>
        /// Retrieves the paste special options for given paste type and remove them from the current selected clipboard context.
        /// </summary>
        private void RemoveClipboardWithCSPreferences()
        {
            // Removes the device-location paste type's options only; it leaves the CopyProgramming
            // entry in place.
            foreach (PasteSpecialOption poMenu in PasteSpecialPreferenceFactory.GetPreferenceOptions(PasteTypes.DeviceLocation))
            {
                if (ClipboardContext.Instance.Options.ContainsKey(poMenu.PasteSpecialItem))
                {
                    ClipboardContext.Instance.Options.Remove(poMenu.PasteSpecialItem);
                }
            }
        }

        /// <summary>
        /// Moves a control station device in a (Source) control station to a (Target) control station at the specified location
        /// </summary>
        /// <param name="controlStationDeviceModelView">Control station device to move</param>
        /// <param name="controlStationModelView">Target control station</param>
        /// <param name="location">Move device at this location</param>
        /// <returns>Returns true if the move is correct and else false</returns>
        private bool MoveDevice(ControlStationDeviceModelView controlStationDeviceModelView,
            ControlStationModelView controlStationModelView, int location)
        {
            // Only a PreValidationException sets this false; any other exception leaves the method
            // without a return value.
            bool moveSucceeded = true;
            // Taken from the device's current parent before anything changes, so the catch block
            // can restore the model that fits the original faceplate.
            var oldModelInfo =
                        GetModelForFaceplateAndOpeningType(controlStationDeviceModelView.ModelInfo, controlStationDeviceModelView.ControlStationModelView);
            var newColorInfo = controlStationDeviceModelView.ControlStationModelView.ColorInfo;
            // Stays null unless the device has at least one available option, and the catch block
            // re-adds a backbox only when it was captured.
            uint? availableBackboxId = null;
            
            try
            {
                // The changing event is raised before the model swap and the changed event after
                // it, so listeners see the swap between the two.
                RaiseControlStationDeviceParentChangingEvent();
                ChangeModelForFaceplateAndOpeningTypeWhenCSDChangingParent(controlStationDeviceModelView, controlStationModelView);

                RaiseControlStationDeviceParentChangedEvent();

                if (controlStationDeviceModelView.AvailableOptionModelViewCollection.Count > 0)
                {
                    // Records the first available option's model id after the model change, so the
                    // catch block can add that backbox back if the move is refused.
                    availableBackboxId = controlStationDeviceModelView.AvailableOptionModelViewCollection[0].AvailableOptionalModelInfo.Id;
                }

                // A non-negative location places the device at that index in the target station; a
                // negative value uses the overload without a position.
                if (location >= 0)
                {
                    controlStationModelView.MoveDevice(location, controlStationDeviceModelView);
                }
                else
                {
                    controlStationModelView.MoveDevice(controlStationDeviceModelView);
                }
            }
            catch (PreValidationException ex)
            {
                moveSucceeded = false;

                //set old model loaded in cs
                if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.DeviceExistsInDifferentTypeOfWBK ||
                    ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.CSPresetSettingConflictsWithDeviceSettings
                    || ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.CSPresetSettingConflictsWithWBKSettings
                    || ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.CSSettingConflictsWithPresetSettings
                    || ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ConflictingEngravingAssociation
                    || ex.BusinessRulesErrorCodeEnum ==
                    BusinessRulesErrorCodeEnum.MoveNotSupportedAsProductDoesNotHaveValidSwapRule ||
                    ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.SpecificConfigurationNotAllowed)
                {
                    controlStationDeviceModelView.ChangeModelInfo(oldModelInfo);
                    controlStationDeviceModelView.ControlStationModelView.ColorInfo = newColorInfo;

                    // Pendant SeeTouch controls never get a backbox added back here.
                    if (availableBackboxId != null && controlStationDeviceModelView.DeviceClassType != DeviceClass.PendantSeeTouchControl)
                    {
                        controlStationDeviceModelView.AddNewBackBox(ModelInfoController.GetController().GetModelInfo(availableBackboxId.Value));
                        ApplicationViewModel.Instance.EnableApplyBackboxToAllSeeTouches = true;
                    }
                }
                // The exception message is shown for every PreValidationException, whether or not
                // the state was restored.
                this.MessageDialogService.ShowError(ex.Message);
            }
            return moveSucceeded;
        }

        /// <summary>
        /// Changes the model only when the faceplate lookup returns a different model that is
        /// gangable. A null lookup, the same model or a non-gangable result leaves the device
        /// unchanged and returns false.
        /// </summary>
        private static bool ChangeModelForFaceplateAndOpeningType(ControlStationDeviceModelView controlStationDeviceModelView,
            ControlStationModelView controlStationModelView)
        {
            bool isModelChanged = false;
            ModelInfo newModelInfo = GetModelForFaceplateAndOpeningType(controlStationDeviceModelView.ModelInfo, controlStationModelView);
            if (newModelInfo != null)
            {
                if (!Equals(controlStationDeviceModelView.ModelInfo, newModelInfo) &&
                    newModelInfo.ControlStationDeviceInfo.IsGangable)
                {
                    controlStationDeviceModelView.ChangeModelInfo(newModelInfo);
                    controlStationDeviceModelView.PropertiesModelView.UpdateModelCollection();
                    isModelChanged = true;
                }
            }
            return isModelChanged;
        }

        /// <summary>
        /// Same rule as ChangeModelForFaceplateAndOpeningType, but applies the model through
        /// ChangeModelInfoWhenChangingParent; MoveDevice uses this variant.
        /// </summary>
        private static bool ChangeModelForFaceplateAndOpeningTypeWhenCSDChangingParent(ControlStationDeviceModelView controlStationDeviceModelView,
            ControlStationModelView controlStationModelView)
        {
            bool isModelChanged = false;
            ModelInfo newModelInfo = GetModelForFaceplateAndOpeningType(controlStationDeviceModelView.ModelInfo, controlStationModelView);
            if (newModelInfo != null)
            {
                if (!Equals(controlStationDeviceModelView.ModelInfo, newModelInfo) &&
                    newModelInfo.ControlStationDeviceInfo.IsGangable)
                {
                    controlStationDeviceModelView.ChangeModelInfoWhenChangingParent(newModelInfo);
                    controlStationDeviceModelView.PropertiesModelView.UpdateModelCollection();
                    isModelChanged = true;
                }
            }
            return isModelChanged;
        }

        /// <summary>
        /// Falls back to the pane's SelectedModelInfo when no faceplate-specific model exists, so
        /// the result is never null unless SelectedModelInfo is null.
        /// </summary>
        private ModelInfo GetSelectedModelForFaceplateAndOpeningType(ControlStationModelView controlStationModelView)
        {
            ModelInfo cSDModel = GetModelForFaceplateAndOpeningType(this.SelectedModelInfo, controlStationModelView);
            if (cSDModel == null)
                cSDModel = this.SelectedModelInfo;
            return cSDModel;
        }

        /// <summary>
        /// Looks up the variant of the device model for the given station's faceplate system,
        /// button kit style and gangable-opening flag.
        /// </summary>
        private static ModelInfo GetModelForFaceplateAndOpeningType(ModelInfo controlStationDeviceModelInfo, ControlStationModelView controlStationModelView)
        {
            return controlStationDeviceModelInfo.GetModelForFaceplateAndOpeningType(
                controlStationModelView.FaceplateSystemInfo.FaceplateSystem,
                controlStationModelView.ButtonKitStyle,
                controlStationModelView.IsAllGangableDevicesIrrespectiveOfOpeningType);
        }

        /// <summary>
        /// Device paste needs four things: the clipboard was filled in this pane's UI context, a
        /// paste-type flag reads true, the clipboard holds a station, device, sensor or sensor
        /// group, and a leaf area is selected.
        /// </summary>
        private bool CanExecutePasteDeviceLocation(object sender)
        {
            // this must be self context
            if (Singleton<Clipboard>.Instance.CurrentUIContext == UIContext)
            {
                // must have valid clipboard context
                if (ClipboardContext.Instance.Options.ContainsKey(PasteTypes.DeviceLocation) && (bool)ClipboardContext.Instance.Options[PasteTypes.DeviceLocation] ||
                    ClipboardContext.Instance.Options.ContainsKey(PasteTypes.Device) && (bool)ClipboardContext.Instance.Options[PasteTypes.Device])
                {
                    // must have valid clipboard object
                    if ((Singleton<Clipboard>.Instance.CurrentClipboardObject is ControlStationDeviceModelView) ||
                        (Singleton<Clipboard>.Instance.CurrentClipboardObject is ControlStationModelView) ||
                            (Singleton<Clipboard>.Instance.CurrentClipboardObject is SensorModelView) ||
                        (Singleton<Clipboard>.Instance.CurrentClipboardObject is SensorGroupModelView))
                    {
                        // must have valid area
                        if (SelectedArea != null && SelectedArea.IsLeaf)
                        {
                            // if device locations, any clipboard can be pasted
                            // if color case and targeting is QS then QS faceplates can be ignored
                            if(isForDeviceLocations || ((ControlStationModelView) SelectedDeviceModelView).ColorFinish != ColorFinish.QSFaceplate)
                                return true;
                            // Returning here skips the engraving fallback below, so a QS faceplate
                            // target with a normal device clipboard is refused outright.
                            return false;
                        }
                    }
                }
            }
            
            // Reached when the device-paste conditions fail, so an engraving clipboard can still
            // enable the same paste command.
            if (CanExecutePasteDeviceLocationEngravingData(sender) ||
                CanExecutePasteEngravingData(sender))
                return true;

            return false;
        }

        /// <summary>
        /// Narrower than the paste check: sensors and sensor groups are not accepted, and an object
        /// that was cut in this UI context cannot be pasted specially.
        /// </summary>
        protected virtual bool CanExecuteShowPasteSpecialDeviceLocationPopup(object sender)
        {
            bool res = false;
            // this must be self context
            if (Singleton<Clipboard>.Instance.CurrentUIContext == UIContext)
            {
                // must have valid clipboard object
                if ((Singleton<Clipboard>.Instance.CurrentClipboardObject is ControlStationDeviceModelView) ||
                    (Singleton<Clipboard>.Instance.CurrentClipboardObject is ControlStationModelView ))
                {
                    // must have valid area
                    if (!Singleton<Clipboard>.Instance.CurrentClipboardObject.IsCut[this.UIContext])
                    {
                        // Same leaf-area and QS faceplate rule as CanExecutePasteDeviceLocation.
                        if (SelectedArea != null && SelectedArea.IsLeaf)
                        {
                            if (isForDeviceLocations || ((ControlStationModelView)SelectedDeviceModelView).ColorFinish != ColorFinish.QSFaceplate)
                                res = true;
                        }
                    }
                }
                
            }
            return res;
        }

        /// <summary>
        /// Shows the Paste Special Device Locations Pop up
        /// </summary>
        /// <param name="parameter"></param>
        private void ShowPasteSpecialDeviceLocationPopup(object parameter)
        {
            // The application-level validation runs first; when it fails, no title is built and no
            // dialog opens.
            if (ApplicationViewModel.Instance.ValidateCanExecutePasteOperation(I18NStringKey.PasteCurrentDevice))
            {
                // The control-stations-and-devices title is the default; outside device locations
                // it is replaced by the engraving-buttons title.
                string popUpTitle = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.paste_special_control_stations_and_devices, null);
                if (!isForDeviceLocations)
                {
                    popUpTitle = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.paste_special_engraving_buttons_and_keypad_display_keys, null);
                }

                // SensorBaseModelView is accepted here even though the CanExecute check admits
                // only stations and devices.
                if (Singleton<Clipboard>.Instance.CurrentClipboardObject is ControlStationModelView ||
                    Singleton<Clipboard>.Instance.CurrentClipboardObject is ControlStationDeviceModelView ||
                    Singleton<Clipboard>.Instance.CurrentClipboardObject is SensorBaseModelView)
                {
                    DialogHandle dialogHandle = PrepareDialog("PasteSpecialDeviceLocationView");
                    // Publishes the opened event, carrying isForDeviceLocations, before the modal
                    // dialog is shown, so listeners can set the dialog's mode before it appears.
                    UICommunicationEventArgs uiCommunicationEventArgs = new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.PasteSpecialDeviceLocationPopupOpened, isForDeviceLocations);
                    EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uiCommunicationEventArgs);

                    ShowViewAsModalDialog(dialogHandle, popUpTitle, false);
                }
            }
        }

        /// <summary>
        /// Closes the Paste Special Device Locations Pop up
        /// </summary>
        /// <param name="parameter"></param>
        private void ClosePasteSpecialDeviceLocationPopup(object parameter)
        {
            // Refreshes the show command's CanExecute state before closing the view, because the
            // clipboard may have changed while the popup was open.
            RaiseCanExecuteChanged(this.ShowPasteSpecialDeviceLocationPopupCommand);
            this.ClosePopupView("PasteSpecialDeviceLocationView");
        }

        #endregion
	}
}
