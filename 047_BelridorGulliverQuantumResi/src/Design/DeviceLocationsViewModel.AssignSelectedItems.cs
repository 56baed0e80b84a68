/*
 * Assigns a batch of items the user picked to the inputs and outputs of the selected device, one
 * slot after another. AssignSelecteditems resets the shared result flags and passes the list to
 * AssignItems, which picks a type-specific routine from the type of the first item only. Each
 * routine stores the current item in a selection field such as SelectedSensor, selectedZone or
 * SelectedShadeGroupModelView, calls a single-item assign, clears the field, and then calls
 * SelectNextAssignment to move on from the slot just filled. A false result anywhere ends the
 * batch and closes the assignment view; the flags gathered along the way decide which messages the
 * user sees afterwards.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Microsoft.Xaml.Behaviors;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Design
{
	//
	// Summary:
	//     ViewModal for Design Manager View
	//     <see cref="T:Belridor.Gulliver.BrickWallLocator.DeviceLocationsViewer" />
	public partial class DeviceLocationsViewModel : DomainDeviceViewModelBase
	{
		private void AssignSelecteditems(object args)
		{
			// OfType keeps only DomainObjectModelViewBase elements and drops anything else in
			// Data; the sequence is lazy, so Count() and ToList() below each enumerate the source
			// again.
			IEnumerable<DomainObjectModelViewBase> toBeAssignedItems = ((args as UIEventArgs<object>).Data as IEnumerable).OfType<DomainObjectModelViewBase>();
			// An empty selection does nothing at all: no flags are reset, the view stays open and
			// no message is shown.
			if (toBeAssignedItems != null && toBeAssignedItems.Count() > 0)
			{
				try
				{
					// These flags are reset at the start of every batch so that a result from an
					// earlier batch cannot trigger a message for this one; they are read only
					// after AssignItems returns.
					areAllObjectsAssigned = true;
					isFixtureQtyNotExceedingOnZeroToTenVoltDimmers = true;
					ContinueMultipleAssignment = true;
					// A false result means the batch stopped early, because no next slot was
					// available or an assignment failed, so the assignment view is closed; a true
					// result leaves the view open for further picks.
					if (!AssignItems(toBeAssignedItems.ToList()))
					{
						CloseAssignmentView();
					}
					// Both messages are checked independently, so after one batch the user may see
					// the error, the warning, both or neither, even if the view was already
					// closed.
					if (!areAllObjectsAssigned)
					{
						base.MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.SomeObjectsAreNotAssigned), false, null);
					}
					if (!isFixtureQtyNotExceedingOnZeroToTenVoltDimmers)
					{
						base.MessageDialogService.ShowWarning($"{VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.FixtureQtyWillExceeds, null)} {VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.JobExceedDimmerLimit, null)}");
					}
				}
				finally
				{
					// Runs even when an exception escapes, so the assignmentType field that
					// AssignSensors switches to multiple mode always returns to single assignment
					// for the next pick.
					assignmentType = AssignmentType.FilteredSingleAssignment;
				}
			}
		}

		/// <summary>
		/// Dispatch looks only at the type of the first element; the chosen branch then filters the
		/// whole list with OfType, so in a mixed list, items of another type are skipped. Each
		/// branch that fails returns false at once, and later checks are not reached.
		/// </summary>
		private bool AssignItems(List<DomainObjectModelViewBase> toBeAssignedItems)
		{
			if (toBeAssignedItems[0] is ZoneModelView)
			{
				List<ZoneModelView> zones = toBeAssignedItems.OfType<ZoneModelView>().ToList();
				if (!AssignZones(zones))
				{
					return false;
				}
			}
			if (toBeAssignedItems[0] is SensorModelView)
			{
				List<SensorModelView> sensors = toBeAssignedItems.OfType<SensorModelView>().ToList();
				if (!AssignSensors(sensors))
				{
					return false;
				}
			}
			if (toBeAssignedItems[0] is ControlStationDeviceModelView)
			{
				List<ControlStationDeviceModelView> controlStationDevices = toBeAssignedItems.OfType<ControlStationDeviceModelView>().ToList();
				if (!AssignControlStationDevices(controlStationDevices))
				{
					return false;
				}
			}
			if (toBeAssignedItems[0] is HVACZoneControlUIModelView)
			{
				// HVAC zone control UI items are mapped to their parent model views, and a parent
				// that is not a ControlStationDeviceModelView is dropped before assignment.
				List<ControlStationDeviceModelView> controlStationDevices2 = toBeAssignedItems.Select((DomainObjectModelViewBase zcui) => zcui.ParentModelView).OfType<ControlStationDeviceModelView>().ToList();
				if (!AssignControlStationDevices(controlStationDevices2))
				{
					return false;
				}
			}
			if (toBeAssignedItems[0] is ShadeGroupModelView)
			{
				IList<ShadeGroupModelView> shadeGroupModelViewList = toBeAssignedItems.OfType<ShadeGroupModelView>().ToList();
				if (!AssignShadeGroups(shadeGroupModelViewList))
				{
					return false;
				}
			}
			if (toBeAssignedItems[0] is SensorGroupModelView)
			{
				// Only the elements that are SensorModelView are passed on; for example, a list of
				// a group followed by two sensors assigns just those two sensors.
				List<SensorModelView> sensors2 = toBeAssignedItems.OfType<SensorModelView>().ToList();
				if (!AssignSensors(sensors2))
				{
					return false;
				}
			}
			// Only the first item is passed to AssignControllersOnPalladiomThermostat, and a true
			// result from that call ends the batch with false.
			if ((toBeAssignedItems[0] is ThirdPartyDeviceModelView || (toBeAssignedItems[0] is EnclosureDeviceModelView enclosureDeviceModelView && enclosureDeviceModelView.EnclosureDeviceType.IsFakeBacnetHvacController())) && AssignControllersOnPalladiomThermostat(toBeAssignedItems[0] as DeviceModelViewBase))
			{
				return false;
			}
			if (toBeAssignedItems[0] is AreaModelView && !AssignAreasToDeivce(toBeAssignedItems.OfType<AreaModelView>()))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Areas go to the selected button group when there is one, otherwise to the selected
		/// sensor if it is an outdoor photocell; when neither applies, nothing is assigned and the
		/// method returns true. A non-leaf area is replaced by a recursive call on its children, so
		/// a failure at any depth stops the whole walk.
		/// </summary>
		private bool AssignAreasToDeivce(IEnumerable<AreaModelView> areas)
		{
			if (SelectedButtonGroup != null)
			{
				foreach (AreaModelView area in areas)
				{
					if (!area.IsLeaf)
					{
						if (AssignAreasToDeivce(area.AreaModelViewCollection.ToList()))
						{
							continue;
						}
						return false;
					}
					try
					{
						// An area already in the button group's control areas is skipped silently,
						// with no refresh and no filter event, so picking it twice changes
						// nothing.
						if (!SelectedButtonGroup.ControlAreasCollection.Any((Area ca) => ca == area.Area))
						{
							SelectedButtonGroup.AssignControlAreaToButtonGroup(area.Area);
							RefreshSuccessfulAssignment(area);
							FireFilterChangedEvent(SelectedButtonGroup, QuantumResiUIContext.DefineControls);
						}
					}
					catch (PreValidationException ex)
					{
						// The validation message is shown and the method returns false, so areas
						// after the failing one are not assigned.
						base.MessageDialogService.ShowError(ex.Message, false, null);
						return false;
					}
				}
			}
			else if (SelectedSensor != null && SelectedSensor.IsOutdoorPhotoCellSensor)
			{
				foreach (AreaModelView area2 in areas)
				{
					if (!area2.IsLeaf)
					{
						if (AssignAreasToDeivce(area2.AreaModelViewCollection.ToList()))
						{
							continue;
						}
						return false;
					}
					try
					{
						// Same duplicate rule as for button groups: an area already held as a
						// remote area of the sensor is skipped.
						if (!SelectedSensor.RemoteAreasCollection.Any((Area ca) => ca == area2.Area))
						{
							SelectedSensor.AssignRemoteAreaAssociation(area2.Area);
							RefreshSuccessfulAssignment(area2);
							FireFilterChangedEvent(SelectedSensor, QuantumResiUIContext.DefineControls);
						}
					}
					catch (PreValidationException ex2)
					{
						base.MessageDialogService.ShowError(ex2.Message, false, null);
						return false;
					}
				}
			}
			return true;
		}

		private bool AssignShadeGroups(IList<ShadeGroupModelView> shadeGroupModelViewList)
		{
			// With a single shade group, a validation failure is shown to the user directly; with
			// several, it is only recorded so that AssignSelecteditems can show one summary error
			// at the end.
			bool flag = shadeGroupModelViewList.Count == 1;
			foreach (ShadeGroupModelView shadeGroupModelView in shadeGroupModelViewList)
			{
				// The shade group is set as the current selection before each assign because
				// AssignSelectedShadeGroupToSelectedSensor reads the selection rather than taking
				// an argument.
				SelectedShadeGroupModelView = shadeGroupModelView;
				try
				{
					AssignSelectedShadeGroupToSelectedSensor(validateReassignment: false);
					// Moves on from the current SelectedShadeGroupAssignment slot; if there is no
					// next slot, the selection is cleared and the batch ends with false.
					if (!SelectNextAssignment(SelectedShadeGroupAssignment.Value))
					{
						SelectedShadeGroupModelView = null;
						return false;
					}
				}
				catch (PreValidationException ex)
				{
					if (flag)
					{
						base.MessageDialogService.ShowError(ex.Message, false, null);
					}
					else
					{
						areAllObjectsAssigned = false;
					}
					// After a validation failure the loop continues with the next shade group, so
					// one rejected group does not stop the others.
					SelectedShadeGroupModelView = null;
				}
			}
			return true;
		}

		/// <summary>
		/// Each device is handed over through ControlStationDeviceToBeAssigned and always assigned
		/// to the first zone control placeholder of the selected control station. The method always
		/// returns true, so it never closes the view itself.
		/// </summary>
		private bool AssignControlStationDevices(List<ControlStationDeviceModelView> controlStationDevices)
		{
			foreach (ControlStationDeviceModelView controlStationDevice in controlStationDevices)
			{
				ControlStationDeviceToBeAssigned = controlStationDevice;
				AssignSeeTempKeypad((SelectedDeviceModelView as ControlStationModelView).AllDevicesZoneControlUIPlaceHolderCollection[0]);
				ControlStationDeviceToBeAssigned = null;
			}
			return true;
		}

		public bool AssignSensors(List<SensorModelView> sensors)
		{
			// Writes the class-level assignmentType, which AssignSensor and the messages below
			// depend on; two or more sensors mean multiple mode, and AssignSelecteditems restores
			// single mode afterwards.
			assignmentType = ((sensors != null && sensors.Count > 1) ? AssignmentType.FilteredMultipleAssignment : AssignmentType.FilteredSingleAssignment);
			ControlStationModelView controlStationModelView = SelectedDeviceModelView as ControlStationModelView;
			foreach (SensorModelView sensor in sensors)
			{
				// Checked before each sensor so that a step that clears ContinueMultipleAssignment
				// stops the rest of the batch without a failure result.
				if (!ContinueMultipleAssignment)
				{
					break;
				}
				try
				{
					// Three targets are tried in order, depending on what is currently selected: a
					// wireless sensor slot, a ballast input on the selected accessor, or a wired
					// sensor connection; if none applies, the sensor is skipped.
					if (selectedWirelessSensorAssignment != null && SelectedInputOutputOptionsType == InputOutputOptionType.WirelessSensors)
					{
						// A wireless slot accepts the sensor only if the device has a free
						// association for its sensor type; otherwise multiple mode records a
						// partial result and single mode tells the user right away.
						if (selectedWirelessSensorAssignment.Device.GetNextAvailableDeviceSensorAssociation(sensor.SensorInfo.SensorTypes) != null)
						{
							// The slot is captured before assignment so that the advance starts
							// from the slot used for this sensor.
							WirelessSensorAssignment item = selectedWirelessSensorAssignment;
							SelectedSensor = sensor;
							AssignWirelessSensor(selectedDeviceSensorAssociation);
							SelectedSensor = null;
							if (!SelectNextAssignment(item))
							{
								return false;
							}
							if (selectedDeviceSensorAssociation != null)
							{
								// Raised by hand so that the view refreshes the selection state of
								// the association now current.
								selectedDeviceSensorAssociation.OnPropertyChanged("IsSelected");
							}
						}
						else if (assignmentType == AssignmentType.FilteredMultipleAssignment)
						{
							areAllObjectsAssigned = false;
						}
						else
						{
							string message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SelectedSensorCannotBeAssigned, I18NManager.CurrentUICulture);
							base.MessageDialogService.ShowInformation(message, null, false);
						}
					}
					else if (selectedBallastSensorConnection.Value != null && controlStationModelView.SelectedAccessor is BallastInputAccessor)
					{
						selectedSensorConnectionModelView = selectedBallastSensorConnection.Value;
						SelectedSensor = sensor;
						// The pair carries a null sensor together with the chosen ballast
						// connection, and the selected device is passed as the second element.
						AssignBallastSensor(new List<object>
						{
							new KeyValuePair<SensorModelView, SensorConnectionModelViewBase>(null, selectedSensorConnectionModelView),
							SelectedDeviceModelView
						});
						if (!SelectNextAssignment(selectedSensorConnectionModelView))
						{
							return false;
						}
					}
					else if (selectedSensorConnection != null)
					{
						// Records whether the connection already held sensors before this one;
						// that decides below whether to stay on this connection or move to the
						// next.
						bool flag = selectedSensorConnection.SensorModelViewCollection.Count > 0;
						SensorConnectionModelViewBase sensorConnectionModelViewBase = selectedSensorConnection;
						// The backing field is set directly here, while the type check on the next
						// line reads the SelectedSensor property.
						selectedSensor = sensor;
						if (SelectedSensor.SensorInfo.SensorTypes == SensorTypes.LightingMicrophoneInput)
						{
							WiredInputSensorAccessor wiredInputSensorAccessor = controlStationModelView.SelectedAccessor as WiredInputSensorAccessor;
							if (wiredInputSensorAccessor != null)
							{
								// SingleOrDefault throws InvalidOperationException if more than
								// one placeholder refers to the same connection, and that
								// exception is not caught here; when no placeholder matches, the
								// microphone input is not assigned.
								BelridorKeyValuePair<object, WiredDevicePlaceholder> belridorKeyValuePair = wiredInputSensorAccessor.WiredInputSensorConnectionCollection.SingleOrDefault((BelridorKeyValuePair<object, WiredDevicePlaceholder> p) => p.Value.SensorConnectionModelViewBase == selectedSensorConnection);
								if (belridorKeyValuePair != null)
								{
									AssignLUTELI(belridorKeyValuePair.Value);
								}
							}
						}
						else if (AssignSensor(sensorConnectionModelViewBase, assignmentType) == AssignmentStatus.UnSuccessfulWithConfirmationMessage && assignmentType == AssignmentType.FilteredMultipleAssignment)
						{
							return false;
						}
						selectedSensor = null;
						// A connection that already had sensors keeps the batch on it and stops
						// when HasAssignMoreSensorLimitExceed is false; an empty connection moves
						// to the next one and stops if none remains.
						if ((flag && !CanAssignMoreSensors) || (!flag && ContinueMultipleAssignment && !SelectNextAssignment(sensorConnectionModelViewBase)))
						{
							return false;
						}
						// Re-highlights the wired input list for the current UI context: every
						// placeholder is cleared, then the last one tied to the now-selected
						// connection is marked.
						if (selectedSensorConnection != null)
						{
							WiredInputSensorAccessor wiredInputSensorAccessor2 = (selectedDeviceModelView as ControlStationModelView).SelectedAccessor as WiredInputSensorAccessor;
							if (wiredInputSensorAccessor2 != null)
							{
								BelridorKeyValuePair<object, WiredDevicePlaceholder> belridorKeyValuePair2 = wiredInputSensorAccessor2.WiredInputSensorConnectionCollection.LastOrDefault((BelridorKeyValuePair<object, WiredDevicePlaceholder> p) => p.Value.SensorConnectionModelViewBase == selectedSensorConnection);
								foreach (BelridorKeyValuePair<object, WiredDevicePlaceholder> item2 in wiredInputSensorAccessor2.WiredInputSensorConnectionCollection)
								{
									item2.Value.IsSelected[base.UIContext] = false;
								}
								if (belridorKeyValuePair2 != null)
								{
									belridorKeyValuePair2.Value.IsSelected[base.UIContext] = true;
								}
							}
						}
					}
				}
				catch (PreValidationException)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Returns HasAssignMoreSensorLimitExceed unchanged; it reads selectedSensorConnection, so
		/// that field must not be null when this is used.
		/// </summary>
		private bool CanAssignMoreSensors => selectedSensorConnection.HasAssignMoreSensorLimitExceed;

		private bool AssignZones(List<ZoneModelView> zones)
		{
			bool result = true;
			List<ZoneModelView> list = zones;
			ControlStationModelView controlStationModelView = selectedDeviceModelView as ControlStationModelView;
			ControlStationDeviceModelView controlStationDeviceModelView = ((controlStationModelView != null && controlStationModelView.DeviceModelViewCollection.Count() > 0) ? (controlStationModelView.DeviceModelViewCollection[0] as ControlStationDeviceModelView) : null);
			// An HWQS Palladiom thermostat takes only one zone, so a pick of three zones is cut to
			// the first, which also forces single assignment mode below.
			if (controlStationDeviceModelView != null && controlStationDeviceModelView.IsHWQSPalladiomThermostat && zones != null && zones.Count > 0)
			{
				list = new List<ZoneModelView> { zones[0] };
			}
			// This local value shadows the class-level assignmentType, so zone assignment never
			// changes the mode that AssignSensors uses.
			AssignmentType assignmentType = ((list != null && list.Count > 1) ? AssignmentType.FilteredMultipleAssignment : AssignmentType.FilteredSingleAssignment);
			if (selectedZoneControlUIPlaceHolder != null)
			{
				// The starting placeholder is kept so that its highlight can be removed once the
				// loop has moved the selection on.
				ZoneControlUIPlaceHolder item = selectedZoneControlUIPlaceHolder;
				foreach (ZoneModelView zone in list)
				{
					ZoneControlUIPlaceHolder item2 = selectedZoneControlUIPlaceHolder;
					selectedZone = zone;
					try
					{
						// A validation failure for one zone is ignored, and the loop still
						// advances to the next placeholder for the next zone.
						AssignZone(selectedZoneControlUIPlaceHolder, assignmentType);
					}
					catch (PreValidationException)
					{
					}
					selectedZone = null;
					// Advances from the placeholder just used; with no next placeholder, the
					// remaining zones are left unassigned and the method reports false.
					if (!SelectNextAssignment(item2))
					{
						result = false;
						break;
					}
				}
				// Looks up the placeholder on the control station that holds the same zone control
				// UI as the current selection; SingleOrDefault throws if more than one matches.
				ZoneControlUIPlaceHolder zoneControlUIPlaceHolder = controlStationModelView.AllDevicesZoneControlUIPlaceHolderCollection.SingleOrDefault((ZoneControlUIPlaceHolder p) => p.ZoneControlUIModelView == selectedZoneControlUIPlaceHolder.ZoneControlUIModelView);
				if (selectedZoneControlUIPlaceHolder != null)
				{
					item.IsSelected[base.UIContext] = false;
					if (controlStationDeviceModelView != null)
					{
						// For wireless time clocks, PowPak wireless remotes or stations with a
						// standalone wireless device, the selection also moves at the zone control
						// UI level, not just the placeholder.
						if (controlStationDeviceModelView.DeviceFamilyType == DeviceFamily.WirelessTimeClock || controlStationDeviceModelView.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.PowPakWirelessRemote || controlStationModelView.DeviceModelViewCollection.OfType<ControlStationDeviceModelView>().Any((ControlStationDeviceModelView device) => device.IsStandaloneWirelessDevice))
						{
							item.ZoneControlUIModelView.IsSelected[base.UIContext] = false;
							zoneControlUIPlaceHolder.ZoneControlUIModelView.IsSelected[base.UIContext] = true;
						}
					}
					zoneControlUIPlaceHolder.IsSelected[base.UIContext] = true;
					SelectedZoneControlUIPlaceHolder = zoneControlUIPlaceHolder;
					// Raised explicitly because IsSelected is indexed by UI context, so setting an
					// entry does not notify listeners by itself.
					SelectedZoneControlUIPlaceHolder.OnPropertyChanged("IsSelected");
				}
			}
			else if (list != null && list.Count > 0 && controlStationDeviceModelView != null && controlStationDeviceModelView.IsPalladiomThermostat)
			{
				try
				{
					// With no placeholder selected, a Palladiom thermostat takes the first zone on
					// its first zone control UI directly.
					controlStationDeviceModelView.ZoneControlUIModelViewCollection[0].AssignZone(list[0]);
					RefreshSuccessfulAssignment(list[0]);
					// Returns false after a successful assignment so that the caller closes the
					// view; on a validation failure the method falls through and returns true.
					return false;
				}
				catch (PreValidationException)
				{
				}
			}
			return result;
		}
		private static bool IsWirelessSensorAssignedOnWiredDevicePlaceHolder(WiredDevicePlaceholder wiredDevicePlaceholder)
		{
			// A missing association counts as no wireless sensor; otherwise the result depends on
			// whether the association has an associated sensor.
			if (wiredDevicePlaceholder.DeviceSensorAssociationModelView != null)
			{
				return wiredDevicePlaceholder.DeviceSensorAssociationModelView.AssociatedSensor != null;
			}
			return false;
		}

		//
		// Summary:
		//     Helper method which returns true if some sensor is assigned to the supplied wired
		//     device place holder otherwise false.
		private static bool IsSensorAssignedOnWiredDevicePlaceHolder(WiredDevicePlaceholder wiredDevicePlaceholder)
		{
			// Wired sensors are checked first, and only an empty collection falls back to the
			// wireless association check.
			if (wiredDevicePlaceholder.SensorModelViewCollection.Count <= 0)
			{
				return IsWirelessSensorAssignedOnWiredDevicePlaceHolder(wiredDevicePlaceholder);
			}
			return true;
		}
	}
}
