/*
 * Handles cut-and-paste of zone assignments between control-station controls and HVAC controls,
 * and the assignment of sensors to sensor connections and wired devices. Each paste handler reads
 * the cut control from the shared Clipboard singleton, marks a paste as in progress, closes the
 * assignment popup and moves the zone, then always clears the clipboard, resets the flags and
 * refreshes command availability in its finally block. The CanExecute methods enable the paste
 * commands only when the clipboard was filled in this view model's UI context and the source and
 * target are compatible. PreValidationException from an assignment is shown to the user, except
 * for emergency or zone-type conflicts, which can be resolved by flipping the zone's emergency
 * mode and retrying. Sensor assignment reads SelectedSensor and always resets it afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Design {

public partial class DeviceLocationsViewModel : DomainDeviceViewModelBase
{
	/// <summary>
	/// Takes one of two paths: remote, VCRX, MasterRemote and thermostat-class sources go through
	/// the placeholder-based AssignZone; all other sources get a replace confirmation, a direct
	/// assignment and propagation to linked remote and MasterVive controls.
	/// </summary>
	private void PasteZone(object parameter)
	{
		// A direct cast, so the command relies on CanExecutePasteZone having enabled it only for a
		// ZoneControlUIModelView that holds a zone.
		var cutZoneControlUIModelView = (ZoneControlUIModelView)Singleton<Clipboard>.Instance.CurrentClipboardObject;
		// Captured before anything is unassigned, so the zone can still be reassigned or restored
		// in the catch block.
		var cutZoneModelView = cutZoneControlUIModelView!.AssignedZone;
		try
		{
			// Block analytics when paste command is in progress.
			ProjectModelView.PasteCommandInProgress = true;
			// Both paste flags are reset in finally, including on the early return when the user
			// declines to replace.
			ClipboardContext.Instance.IsPasteInProgress = true;
			ClosePopupView("AssignmentView");
			if (cutZoneControlUIModelView!.ParentControlStationDeviceType.IsRemoteDevice() || cutZoneControlUIModelView.DeviceModelView.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.VCRX || cutZoneControlUIModelView.DeviceModelView.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.MasterRemote || cutZoneControlUIModelView.DeviceModelView.DeviceClassType.IsDeviceClassForPalladiomThermostat())
			{
				// AssignZone reads SelectedZone, so it is set first and the placeholder is
				// captured before SelectedZone is cleared again.
				SelectedZone = cutZoneModelView;
				ZoneControlUIPlaceHolder assignedZoneControlUIPlaceHolder = SelectedZoneControlUIPlaceHolder;
				AssignZone(assignedZoneControlUIPlaceHolder, AssignmentType.UnFilteredAssignment);
				FireFilterChangedEvent(true, QuantumResiUIContext.DefineControls);
				// The source is released only if the target really ended up with the cut zone;
				// otherwise the zone stays where it was.
				if (assignedZoneControlUIPlaceHolder.ZoneControlUIModelView.AssignedZone == cutZoneControlUIModelView.AssignedZone)
				{
					cutZoneControlUIModelView.UnassignZone();
				}
				SelectedZone = null;
			}
			else
			{
				// An occupied target needs confirmation; answering No returns early, and finally
				// still clears the clipboard, so the cut is dropped and the source keeps its zone.
				if (SelectedZoneControlUIPlaceHolder.ZoneControlUIModelView.AssignedZone != null)
				{
					if (ReplaceAssignedZonedConfirmation() == CustomDialogResults.No)
					{
						return;
					}
				}
				var zoneControlUIModelViewCollection = cutZoneModelView.AssociatedZoneControlUIModelViewCollection.Where(p => p.ParentControlStationDeviceType == ControlStationDeviceType.MasterVive);
				// The linked controls are materialized with ToList before the source is unassigned
				// below, so the later loops use the links as they were at cut time rather than the
				// live collection.
				List<ZoneControlUIModelView> qsrZoneControlUIModelViewCollection = zoneControlUIModelViewCollection.ToList();
				var remoteMaestroZoneControlUIModelViewCollection = cutZoneModelView.AssociatedZoneControlUIModelViewCollection.Where(p => p.ParentControlStationDeviceType.IsRemoteMaestro()).ToList();
				var remoteDarterZoneControlUIModelViewCollection = cutZoneModelView.AssociatedZoneControlUIModelViewCollection.Where(p => p.ParentControlStationDeviceType.IsRemoteDarter()).ToList();
				var newAssignedZoneControlUIModelView = SelectedZoneControlUIPlaceHolder.ZoneControlUIModelView;
				// When either device can control zones on other devices, the source is released
				// first, but only if the target accepts the zone; isRemoteZone is true when source
				// and target belong to different devices.
				if (cutZoneControlUIModelView.DeviceModelView.CanControlZonesAssignedOnOtherDevices() || newAssignedZoneControlUIModelView.DeviceModelView.CanControlZonesAssignedOnOtherDevices())
				{
					var isRemoteZone = !(cutZoneControlUIModelView.DeviceModelView == newAssignedZoneControlUIModelView.DeviceModelView);
					if (SelectedZoneControlUIPlaceHolder.ZoneControlUIModelView.CanAssignZone(cutZoneModelView, isRemoteZone))
					{
						cutZoneControlUIModelView.UnassignZone();
					}
				}
				// For this source type the zone moves only when the target is compatible;
				// otherwise an error is shown and the source keeps its zone.
				if (cutZoneControlUIModelView.ParentControlStationDeviceType.IsQsg())
				{
					if (SelectedZoneControlUIPlaceHolder.ZoneControlUIModelView.IsCompatibleTo(cutZoneModelView))
					{
						// The source is unassigned before the target is assigned; if that
						// assignment throws, the catch block gives the zone back to the source.
						cutZoneControlUIModelView.UnassignZone();
						SelectedZoneControlUIPlaceHolder.ZoneControlUIModelView.AssignZone(cutZoneModelView);
					}
					else
					{
						MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Text_BusinessRule_CANNOT_PASTE_IN_QSL_FOR_GROUPED_DEVICES));
					}
				}
				else
				{
					SelectedZoneControlUIPlaceHolder.ZoneControlUIModelView.AssignZone(cutZoneModelView);
				}
				// The re-link loops below depend on the target's device type and reuse the lists
				// captured before the move.
				if (SelectedZoneControlUIPlaceHolder.ZoneControlUIModelView.ParentControlStationDeviceType.CanAssignZoneOfDeviceOnRemoteMaestro())
				{
					foreach (var zoneControlUIModelView in remoteMaestroZoneControlUIModelViewCollection)
					{
						zoneControlUIModelView.AssignZone(cutZoneModelView);
					}
				}
				if (SelectedZoneControlUIPlaceHolder.ZoneControlUIModelView.ParentControlStationDeviceType.CanAssignZoneOfDeviceOnRemoteDarter())
				{
					foreach (var zoneControlUIModelView in remoteDarterZoneControlUIModelViewCollection)
					{
						zoneControlUIModelView.AssignZone(cutZoneModelView);
					}
				}
				if (SelectedZoneControlUIPlaceHolder.ZoneControlUIModelView.ParentControlStationDeviceType == ControlStationDeviceType.QsrSeetouch2Button4Style)
				{
					foreach (var zoneControlUIModelView in qsrZoneControlUIModelViewCollection)
					{
						zoneControlUIModelView.AssignZone(cutZoneModelView);
					}
				}
				// Checked after the assignment, so the warning informs the user but does not undo
				// the paste; it fires only for a 0-10 V load whose fixture quantity is above the
				// limit.
				if ((SelectedZoneControlUIPlaceHolder.ZoneControlUIModelView.ParentModelView as ControlStationDeviceModelView)!.IsMaestroOccupancy10VDimmer)
				{
					if (cutZoneModelView.LoadType.IsZeroToTenVoltLoad() && cutZoneModelView.TotalFixtureQuantity > FixtureQuantityLimitForZeroTenVoltLoadsForMaestroDimmer)
					{
						MessageDialogService.ShowWarning($"{VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.Text_BusinessRule_EXCEED_FIXTURE_QUANTITY_LIMIT_MAESTRO_DIMMER)} {VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.Text_DependencyProperty_ASSIGNDIALOG_CONFIRMATION_TO_CONTINUE)}");
					}
				}
				// Two refreshes: the general DefineControls filter and the one for the target
				// control.
				FireFilterChangedEvent(true, QuantumResiUIContext.DefineControls);
				FireFilterChangedEvent(SelectedZoneControlUIPlaceHolder.ZoneControlUIModelView, QuantumResiUIContext.DefineControls);
			}
		}
		catch (PreValidationException exception)
		{
			// These three rule codes are resolvable by changing emergency mode; if the user
			// agrees, the assignment is retried on the selected control, and any exception from
			// that retry is not caught here.
			if (exception.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ZONE_TYPE_INTERLOCK_LIGHT_WITH_LIGHTING_ISNOT_ALLOWED || exception.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ZONE_TYPE_AFTER_HOURS_WITH_LIGHTING_ISNOT_ALLOWED || exception.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.EMERGENCY_ZONE_WITH_NONE_EMERGENCY_ISNOT_ALLOWED)
			{
				if (UpdateZoneEmergencyMode(cutZoneModelView!))
				{
					SelectedZoneControlUIPlaceHolder.ZoneControlUIModelView.AssignZone(cutZoneModelView);
				}
			}
			else
			{
				// For this source type the zone may already have been removed from the source, so
				// it is reassigned there after the error is shown; a failure of that restore is
				// reported separately.
				if (cutZoneControlUIModelView!.ParentControlStationDeviceType.IsQsg())
				{
					MessageDialogService.ShowError(exception.Message);
					try
					{
						cutZoneControlUIModelView.AssignZone(cutZoneModelView);
					}
					catch (PreValidationException newException)
					{
						MessageDialogService.ShowError(newException.Message);
					}
				}
				else
				{
					MessageDialogService.ShowError(exception.Message);
				}
			}
		}
		finally
		{
			// Always runs: detaches the cut listener, empties the clipboard, then refreshes
			// commands and clears the paste flags.
			RemovePropertyChangeListener(cutZoneControlUIModelView!, cutObject_PropertyChanged);
			Singleton<Clipboard>.Instance.ClearClipboard();
			RaiseCanExecuteChanged(UnassignZoneCommand);
			ProjectModelView.PasteCommandInProgress = false;
			ClipboardContext.Instance.IsPasteInProgress = false;
			RaiseCanExecuteChanged(OpenWhereProgrammedWindowCommand);
		}
	}

	/// <summary>
	/// The paste target comes from the command parameter; if the target or the cut zone is null,
	/// nothing is assigned, but the clipboard is still cleared.
	/// </summary>
	private void PasteHVACZone(object parameter)
	{
		var cutZoneControlUIModelView = (HVACZoneControlUIModelView)Singleton<Clipboard>.Instance.CurrentClipboardObject;
		var cutZoneModelView = cutZoneControlUIModelView!.AssignedZone;
		var newAssignedZoneControlUIModelView = parameter as HVACZoneControlUIModelView;
		try
		{
			// Block analytics when paste command is in progress.
			ProjectModelView.PasteCommandInProgress = true;
			ClosePopupView("AssignmentView");
			if (newAssignedZoneControlUIModelView is not null && cutZoneModelView is not null)
			{
				if (newAssignedZoneControlUIModelView.AssignedZone is not null)
				{
					if (ReplaceAssignedZonedConfirmation() == CustomDialogResults.No)
					{
						return;
					}
				}
				// RefreshSuccessfulAssignment reads SelectedZone, so it is set for the move and
				// cleared after it.
				SelectedZone = cutZoneModelView;
				cutZoneControlUIModelView.UnassignZone();
				// Iterates a ToList copy while clearing the zone from every associated control, so
				// after this paste the zone sits only on the new target.
				cutZoneModelView.AssociatedZoneControlUIModelViewCollection.ToList().ForEach(zoneControlUI => zoneControlUI.UnassignZone());
				newAssignedZoneControlUIModelView.AssignZone(cutZoneModelView);
				FireFilterChangedEvent(true, QuantumResiUIContext.DefineControls);
				RefreshSuccessfulAssignment(SelectedZone);
				SelectedZone = null;
			}
		}
		catch (PreValidationException exception)
		{
			// Only the cut control gets its zone back; the other controls cleared by the ForEach
			// above stay unassigned.
			if (cutZoneControlUIModelView!.AssignedZone == null)
			{
				cutZoneControlUIModelView.AssignZone(cutZoneModelView);
			}
			MessageDialogService.ShowError(exception.Message);
		}
		finally
		{
			RemovePropertyChangeListener(cutZoneControlUIModelView!, cutObject_PropertyChanged);
			Singleton<Clipboard>.Instance.ClearClipboard();
			ProjectModelView.PasteCommandInProgress = false;
			RaiseCanExecuteZoneCommands();
		}
	}

	/// <summary>
	/// Callers abort only on No; any other result lets the paste continue.
	/// </summary>
	private CustomDialogResults ReplaceAssignedZonedConfirmation()
	{
		return MessageDialogService.ShowYesNo(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Text_DependencyProperty_ASSIGNZONE_REPLACE), CustomDialogIcons.Question);
	}

	/// <summary>
	/// Returns true only when the user confirms with OK. The message depends on EmergencyModeType:
	/// true picks the non-emergency prompt, while false or null pick the emergency prompt. On OK
	/// the first associated control, if any, is unassigned and the mode is flipped (true becomes
	/// false, false becomes true, null stays null).
	/// </summary>
	private bool UpdateZoneEmergencyMode(ZoneModelView cutZoneModelView)
	{
		var shouldContinue = true;
		I18NStringKey stringKey = I18NStringKey.Text_ZONE_EMERGENCY_ASSIGN_MESSAGE;
		if (cutZoneModelView.EmergencyModeType != null)
		{
			if (cutZoneModelView.EmergencyModeType == true)
			{
				stringKey = I18NStringKey.Text_ZONE_NONE_EMERGENCY_ASSIGN_MESSAGE;
			}
		}
		if (MessageDialogService.ShowOkCancel(BelridorI18NReader.GetReader().GetInstance().GetString(stringKey), CustomDialogIcons.Warning) == CustomDialogResults.OK)
		{
			if (cutZoneModelView.AssociatedZoneControlUIModelViewCollection.Count > 0)
			{
				cutZoneModelView.AssociatedZoneControlUIModelViewCollection[0].UnassignZone();
			}
			cutZoneModelView.EmergencyModeType = cutZoneModelView.EmergencyModeType == null ? null : !cutZoneModelView.EmergencyModeType;
		}
		else
		{
			shouldContinue = false;
		}
		return shouldContinue;
	}

	/// <summary>
	/// Always false when the clipboard was filled in a different UI context than this view model's.
	/// </summary>
	protected virtual bool CanExecutePasteZone(object parameter)
	{
		var cutZoneControlUIModelView = Singleton<Clipboard>.Instance.CurrentClipboardObject as ZoneControlUIModelView;
		bool canExecute = false;
		if (Singleton<Clipboard>.Instance.CurrentUIContext != UIContext)
		{
			return canExecute;
		}
		if (cutZoneControlUIModelView != null && cutZoneControlUIModelView.AssignedZone != null && SelectedZoneControlUIPlaceHolder != null && SelectedZoneControlUIPlaceHolder.ZoneControlUIModelView != null)
		{
			// The target must be empty or hold a different zone; pasting a zone onto the control
			// that already holds it stays disabled.
			if (SelectedZoneControlUIPlaceHolder.ZoneControlUIModelView.AssignedZone == null || (SelectedZoneControlUIPlaceHolder.ZoneControlUIModelView.AssignedZone != null && SelectedZoneControlUIPlaceHolder.ZoneControlUIModelView.AssignedZone != cutZoneControlUIModelView.AssignedZone))
			{
				// If either side is a remote device, both must be of the same device type.
				if (BothSameRemoteDevice(cutZoneControlUIModelView, SelectedZoneControlUIPlaceHolder.ZoneControlUIModelView))
				{
					if (SelectedZoneControlUIPlaceHolder.ZoneControlUIModelView.ParentControlStationDeviceType.IsPalladiomThermostat())
					{
						// For a thermostat target, split-zone and cool-only configuration must
						// match on both sides, and the device types must match or the zone must be
						// an HVAC zone that fits the target device.
						canExecute = cutZoneControlUIModelView.ParentControlStationDevice.IsConfiguredForSplitZone == SelectedZoneControlUIPlaceHolder.ZoneControlUIModelView.ParentControlStationDevice.IsConfiguredForSplitZone &&
									cutZoneControlUIModelView.IsConfiguredOnlyForCoolZone == SelectedZoneControlUIPlaceHolder.ZoneControlUIModelView.IsConfiguredOnlyForCoolZone &&
									(cutZoneControlUIModelView.ParentControlStationDeviceType == SelectedZoneControlUIPlaceHolder.ZoneControlUIModelView.ParentControlStationDeviceType ||
									(cutZoneControlUIModelView.AssignedZone is HVACZoneModelView &&
									CanPasteHVACZoneOnThermostat(cutZoneControlUIModelView.AssignedZone as HVACZoneModelView, SelectedZoneControlUIPlaceHolder.ZoneControlUIModelView.ParentControlStationDevice)));
					}
					else
					{
						canExecute = true;
						if (cutZoneControlUIModelView is SliderZoneControlUIModelView || SelectedZoneControlUIPlaceHolder.ZoneControlUIModelView is SliderZoneControlUIModelView)
						{
							// Slider controls pair only with the same remote flag: a non-remote
							// slider cut onto a remote slider gives false.
							canExecute = cutZoneControlUIModelView.IsRemoteZone == SelectedZoneControlUIPlaceHolder.ZoneControlUIModelView.IsRemoteZone;
						}
						else if (cutZoneControlUIModelView is HVACZoneControlUIModelView || SelectedZoneControlUIPlaceHolder.ZoneControlUIModelView is HVACZoneControlUIModelView)
						{
							// if the control station is a SeeTemp keypad then paste is disabled
							if (cutZoneControlUIModelView.AssignedZone!.ObjectType == ObjectType.HVACZone
								&& SelectedZoneControlUIPlaceHolder.ZoneControlUIModelView.ParentControlStationDevice.IsSeeTempKeypad)
							{
								canExecute = false;
							}
						}
					}
				}
			}
		}
		return canExecute;
	}

	/// <summary>
	/// Called only after an is-HVACZoneModelView check, so the zone is non-null here; true when the
	/// zone is compatible with the device and no associated control already sits on a thermostat.
	/// </summary>
	private bool CanPasteHVACZoneOnThermostat(HVACZoneModelView? hvacZone, ControlStationDeviceModelView device)
	{
		if (hvacZone!.IsCompatibleWithDevice(device))
		{
			return !hvacZone!.AssociatedZoneControlUIModelViewCollection.Any(ui => ui.ParentControlStationDeviceType.IsPalladiomThermostat());
		}
		return false;
	}

	/// <summary>
	/// Always disabled when HVAC zone auto-assignment is supported. Otherwise enabled when the
	/// context matches, the cut control holds a zone, and the target is an HVAC control that
	/// neither holds the same zone nor is the cut control itself. An empty target compares unequal,
	/// so it is allowed.
	/// </summary>
	private bool CanExecutePasteHVACZone(object parameter)
	{
		var canExecute = false;

		if (!IsHVACZoneAutoAssignmentSupported)
		{
			var cutZoneControlUIModelView = Singleton<Clipboard>.Instance.CurrentClipboardObject as HVACZoneControlUIModelView;
			var newAssignedZoneControlUIModelView = parameter as HVACZoneControlUIModelView;

			if (Singleton<Clipboard>.Instance.CurrentUIContext == UIContext && cutZoneControlUIModelView != null && cutZoneControlUIModelView.AssignedZone != null && newAssignedZoneControlUIModelView != null)
			{
				if (cutZoneControlUIModelView.AssignedZone!.Equals(newAssignedZoneControlUIModelView.AssignedZone)
					|| cutZoneControlUIModelView.Equals(parameter))
				{
					canExecute = false;
				}
				else
				{
					canExecute = true;
				}
			}
		}

		return canExecute;
	}

	/// <summary>
	/// True when neither control is on a remote device; a remote source paired with a keypad target
	/// gives false, and two remotes of the same type give true.
	/// </summary>
	private static bool BothSameRemoteDevice(ZoneControlUIModelView cutZoneControlUI, ZoneControlUIModelView pasteZoneControlUI)
	{
		var returnValue = true;

		if (cutZoneControlUI.ParentControlStationDeviceType.IsRemoteDevice() || pasteZoneControlUI.ParentControlStationDeviceType.IsRemoteDevice())
		{
			returnValue = cutZoneControlUI.ParentControlStationDeviceType == pasteZoneControlUI.ParentControlStationDeviceType;
		}

		return returnValue;
	}

	private void SensorModelChangingEventHander(object? sender, BelridorPropertyChangingEventArgs e)
	{
		MessageDialogService.ShowError(e.Message);
	}

	/// <summary>
	/// Only a change of SelectedModel closes the assignment popup; null events and other properties
	/// are ignored.
	/// </summary>
	private void SensorModelChangedEventHander(PropertyChangeEventArgs e)
	{
		if (e != null)
		{
			if (e.Value.PropertyName == "SelectedModel")
			{
				ClosePopupView("AssignmentView");
			}
		}
	}

	private void ShowAssignedToPopup(DomainObjectModelViewBase device)
	{
		// This is to display the assigned to info of the selected device
		if (device != null)
		{
			// Raising AssignedTo makes the binding re-read the assigned-to text before the device
			// is recorded; a null device is still stored.
			device.OnPropertyChanged("AssignedTo");
		}
		DeviceWhichAssignedInfoIsDisplaying = device!;
	}

	private void UpdateAssignedToPopupValue(DomainObjectModelViewBase device)
	{
		// This is to display the assigned to info of the selected device
		if (device != null)
		{
			device.OnPropertyChanged("AssignedTo");
		}
	}

	// Assign Sensor
	private void AssignSensor(SensorConnectionModelViewBase sensorConnectionModelView)
	{
		AssignSensor(sensorConnectionModelView, AssignmentType.UnFilteredAssignment);
	}

	/// <summary>
	/// Returns UnSuccessful unless an assignment is actually attempted. Unfiltered and
	/// filtered-single assignments show every validation error; other types show only the
	/// single-floor HVAC sensor rule. Both filtered types rethrow so the calling batch can react,
	/// and finally still clears SelectedSensor and publishes the AssignMoveLoadSet event.
	/// </summary>
	private AssignmentStatus AssignSensor(SensorConnectionModelViewBase sensorConnectionModelView, AssignmentType assignmentType)
	{
		var status = AssignmentStatus.UnSuccessful;
		if (sensorConnectionModelView is null)
		{
			return status;
		}

		try
		{
			if (SelectedSensor != null && SelectedSensor.ModelInfo != null && CanAssignSensor(SelectedSensor))
			{
				status = AssignSensorToSensorConnection(sensorConnectionModelView, SelectedSensor);
				UpdateCanExecuteSensorCommands();
			}
		}
		catch (PreValidationException exception)
		{
			if (assignmentType is AssignmentType.FilteredSingleAssignment or AssignmentType.UnFilteredAssignment)
			{
				MessageDialogService.ShowError(exception.Message);
			}
			else if ((exception.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.STATION_ONLY_HAVE_SINGLE_FLOOR_HVAC_SENSOR))
			{
				MessageDialogService.ShowError(exception.Message);
			}
			if (assignmentType is AssignmentType.FilteredSingleAssignment or AssignmentType.FilteredMultipleAssignment)
			{
				throw;
			}
		}
		catch (BelridorException exception)
		{
			MessageDialogService.ShowError(exception.Message);
		}
		finally
		{
			SelectedSensor = null;
			var uiCommunicationEventArg = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.AssignMoveLoadSet);
			EventMessenger.PublishUICommunicationEvent(uiCommunicationEventArg);
		}

		return status;
	}

	/// <summary>
	/// With an existing sensor connection, the user must confirm replacing its first sensor with
	/// the wireless association; without one, the wired connection is updated and the wireless
	/// sensor assigned with no prompt.
	/// </summary>
	private void AssignLUTELI(WiredDevicePlaceholder wiredDevicePlaceholder)
	{
		I18NStringKey? wiredSensorDeviceStr = null;
		if (wiredDevicePlaceholder.HasSensorConnection)
		{
			var sensorTypeForWiredSensor = wiredDevicePlaceholder.SensorConnectionModelViewBase!.SensorModelViewCollection[0].SensorInfo.SensorTypes;
			var message = languageManager.GetString(I18NStringKey.Text_WIRED_DETECTS_SENSOR_ASSIGN_PROMPT, new[] { BelridorEnum.GetValueString(sensorTypeForWiredSensor) });
			var assignedDevicesofSensor = (SelectedDeviceModelView as ControlStationModelView)!.DeviceModelViewCollection;
			// The key is set when the station's first device is not an emergency controller and
			// the selected sensor is not a fire alarm interface; in that case an information
			// message is shown and nothing changes.
			wiredSensorDeviceStr = assignedDevicesofSensor![0].IsEmergencyController == false && !IsLUTELIFireAlarmInterface(SelectedSensor!) ? I18NStringKey.Text_SENSOR_CONTROL_SURFACE_EMRGNCY_CNTRLR : wiredSensorDeviceStr;
			if (wiredSensorDeviceStr != null)
			{
				MessageDialogService.ShowInformation(VisualIdManager.GetManager().GetString(wiredSensorDeviceStr));
				return;
			}
			var sensorTypeForAssignedSensor = wiredDevicePlaceholder.DeviceSensorAssociationModelView?.DeviceSensorAssociationInfo.SensorTypes;
			// The sensor-type flags are combined bitwise, so a missing association, or an
			// association that shares no type bit with the selected sensor, gives the result 0 and
			// shows the not-supported error.
			if (wiredDevicePlaceholder.SensorConnectionModelViewBase != null && (wiredDevicePlaceholder.DeviceSensorAssociationModelView == null || (sensorTypeForAssignedSensor! & SelectedSensor!.SensorInfo.SensorTypes) <= 0))
			{
				var forbiddenMessage = languageManager.GetString(I18NStringKey.Text_Sensor_NOT_SUPPORTED_ON_ASSIGNED_SMRTKEYPAD);
				MessageDialogService.ShowError(forbiddenMessage);
				return;
			}
			if (MessageDialogService.ShowYesNo(message, CustomDialogIcons.Question) == CustomDialogResults.Yes)
			{
				// The existing sensor is removed from the connection before the wireless
				// association is assigned.
				wiredDevicePlaceholder.SensorConnectionModelViewBase.UnassignSensor(wiredDevicePlaceholder.SensorConnectionModelViewBase.SensorModelViewCollection[0]);
				AssignWirelessSensor(wiredDevicePlaceholder.DeviceSensorAssociationModelView!);
			}
		}
		else
		{
			UpdateSelectedWiredSensorConnection(wiredDevicePlaceholder);
			AssignWirelessSensor(wiredDevicePlaceholder.DeviceSensorAssociationModelView!);
		}
	}

	/// <summary>
	/// The sensor's own flag wins; if it is null the project preference is used; if both are null
	/// the result is false.
	/// </summary>
	private bool IsLUTELIFireAlarmInterface(SensorModelView sensor)
	{
		ProjectModelView projectModelView = ProjectModelView.GetInstance;
		if (sensor.IsFireAlarmInterface == null)
		{
			if (projectModelView.IsFireAlarmInterfacePreferenceValue != null)
			{
				return projectModelView.IsFireAlarmInterfacePreferenceValue!.Value;
			}
			// return false if no valid value set for isFireAlarmInterface.
			return false;
		}

		return sensor.IsFireAlarmInterface.Value;
	}

}
}
