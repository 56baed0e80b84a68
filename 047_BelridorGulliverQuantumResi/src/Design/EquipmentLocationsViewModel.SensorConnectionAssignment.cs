/*
 * Assigns a sensor to a sensor connection on a device, either through a wired placeholder or
 * directly on a ballast connection. Both paths clear the Occupancy flag for one enclosure type,
 * ask the overridable CanAssignSensorOnSensorConnection hook, and let the device's
 * GetCompatibleSensorConnection pick the target connection. Confirmation dialogs then decide
 * whether to replace existing sensors, reset programming or change the device's functions, and set
 * replaceSensor accordingly. The final assignment goes through the device's connection collection
 * at Index - 1, followed by RefreshSuccessfulAssignment. The wired path also writes the shared
 * fields continueMultipleAssignment, selectedSensorConnection and selectedWiredDevicePlaceHolder.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using System.Windows.Controls;

	using Belridor.Gulliver.CoreInfrastructure.Logging;
	using Belridor.Gulliver.InfoObjects.ModelInfo;
	using Belridor.Gulliver.Infrastructure.I18N;
	using Belridor.Gulliver.Infrastructure.Configuration;
	using Belridor.Gulliver.ModelViews;
	using Belridor.Gulliver.ModelViews.Utilities;
	using Belridor.Gulliver.UIFramework.WpfCore;
	using Belridor.Gulliver.UIFramework.WpfCore.Services;
	using Belridor.Gulliver.QuantumResi.Common;

	/// <summary>
	///  A View Model is a ModelView that is specific to a View used in the user interface.
	///  This base view model provides common methods and features for all Designer Equipment Locations view models. 
	///  It delegates some tasks to derived classes.
	/// </summary>
	public partial class EquipmentLocationsViewModel : DomainDeviceViewModelBase
	{
		#region helper methods
		/// <summary>
		/// Returns true only when the sensor ends up assigned; an error, a cancelled dialog or a
		/// declined confirmation returns false. alreadyAssignedSensor is the sensor's current
		/// assignment when it is being moved, or null.
		/// </summary>
		private bool AssignSensorToSensorConnection(WiredDevicePlaceholder wiredDevicePlaceholder, SensorModelView sensorModelView, SensorModelView alreadyAssignedSensor = null)
		{
			bool result = false;

			// Three states: null means no function-tab decision was made, false is set in the
			// daylighting branch, and true is set after an OK answer. Only true triggers
			// UpdateVisibleTabs after assignment.
			bool? isMasterSunnata = null;

			// This masked copy is used only for finding a compatible connection; the dialog
			// branches below test the unmasked SensorInfo.SensorTypes.
			SensorTypes sensorType = sensorModelView.SensorInfo.SensorTypes;

			// In an EnclosureSlot12 enclosure, the Occupancy flag is dropped unless the enclosure
			// device is an integrated keypad access controller. For example, flags Occupancy|X
			// become X, so compatibility is judged without occupancy.
			if (SelectedEnclosureModelView.EnclosureType == (EnclosureType)EquipmentLocationsViewModel.EnclosureSlot12)
			{
				if (SelectedEnclosureModelView.EnclosureDeviceInfo == null || SelectedEnclosureModelView.EnclosureDeviceInfo.EnclosureDeviceType != EnclosureDeviceType.HWQsIntegratedKeypadAccessController)
				{
					sensorType &= ~SensorTypes.Occupancy;
				}
			}

			// A placeholder with no connection, or a connection with no device, is reported as an
			// error at once. A null placeholder passes here but leads to the not-found error
			// below, because the lookup requires a placeholder.
			if (wiredDevicePlaceholder != null)
			{
				if (wiredDevicePlaceholder.SensorConnectionModelViewBase == null || wiredDevicePlaceholder.SensorConnectionModelViewBase.DeviceModelView == null)
				{
					string message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DesignerView_DeviceEquipmentLocations_MessageText_PlaceholderSensorConnectionAssignedValueNotFound, null);

					this.MessageDialogService.ShowError(message);
					return false;
				}
			}

			SensorConnectionModelViewBase foundCompatibleSensorConnectionForSensorType = null;
			DeviceModelViewBase deviceModelViewBase = null;

			// The base hook always returns true; a derived veto leaves the found connection null
			// and leads to the not-found error.
			if (wiredDevicePlaceholder != null && this.CanAssignSensorOnSensorConnection(wiredDevicePlaceholder.SensorConnectionModelViewBase, sensorType))
			{
				// The device may return a different connection from the placeholder's own, so all
				// later steps act on the found one.
				foundCompatibleSensorConnectionForSensorType = wiredDevicePlaceholder.SensorConnectionModelViewBase.DeviceModelView.GetCompatibleSensorConnection(wiredDevicePlaceholder.SensorConnectionModelViewBase, sensorType);
				deviceModelViewBase = wiredDevicePlaceholder.SensorConnectionModelViewBase.DeviceModelView;
			}

			if (foundCompatibleSensorConnectionForSensorType != null)
			{
				// Starts true only for an empty connection; the confirmations below can turn it on
				// or off.
				bool replaceSensor = foundCompatibleSensorConnectionForSensorType.SensorModelViewCollection.Count == 0;
				string question = string.Empty;
				// The function-tab prompts are shown only for product types that support the
				// functions tab; otherwise confirmationResult logic is skipped entirely.
				if (GulliverConfiguration.Instance.ProductType.IsFunctionsTabSupported())
				{
					CustomDialogResults confirmationResult = CustomDialogResults.None;
					// The owning device is obtained with an as-cast and passed to
					// ShouldChangeFunctionForDevice together with the sensor type that would
					// conflict.
					var sensorModelViewParent = foundCompatibleSensorConnectionForSensorType.ParentModelView as DeviceModelViewBase;

					// The unmasked flags are tested here, so an occupancy sensor still gets
					// occupancy prompts even where the enclosure masking removed Occupancy for the
					// lookup.
					if ((sensorModelView.SensorInfo.SensorTypes & SensorTypes.Occupancy) == SensorTypes.Occupancy)
					{
						// When the placeholder's device is a switch controller on a Link-type link
						// and the functions would change, the binary-output prompt is shown. On
						// OK, every switch leg assigned to a controller of the owning device is
						// unassigned before the sensor is placed.
						if (IsQSEIOAssignedOnStandAloneLink(deviceModelViewBase) && ShouldChangeFunctionForDevice(sensorModelViewParent,
								SensorTypes.Sunnata, alreadyAssignedSensor))
						{
							confirmationResult = MessageDialogService.ShowOkCancel(
								ViewModelBase.languageManager.GetString(I18NStringKey.DesignerView_DeviceEquipmentLocations_MessageText_BinaryOutputSensorFunctionsTabChange),
								CustomDialogIcons.Question, ViewModelBase.languageManager.GetString(I18NStringKey.DesignerView_Common_Button_Continue));

							if (confirmationResult == CustomDialogResults.OK)
							{
								foreach (SwitchLegControllerModelView switchLegControllerMV in sensorModelViewParent.SwitchLegControllerModelViewCollection)
								{
									var switchLegFromController = switchLegControllerMV.AssignedSwitchLeg;

									if (switchLegFromController != null && switchLegFromController.SwitchLegControllerAssignedTo != null)
									{
										switchLegFromController.SwitchLegControllerAssignedTo.UnassignSwitchLeg();
									}
								}
							}
						}
						else if (ShouldChangeFunctionForDevice(sensorModelViewParent, SensorTypes.Sunnata, alreadyAssignedSensor))
						{
							confirmationResult = MessageDialogService.ShowOkCancel(
								ViewModelBase.languageManager.GetString(I18NStringKey.DesignerView_DeviceEquipmentLocations_MessageText_OccupancySensorFunctionsTabChange),
								CustomDialogIcons.Question, ViewModelBase.languageManager.GetString(I18NStringKey.DesignerView_Common_Button_Continue));
						}
					}
					else if ((sensorModelView.SensorInfo.SensorTypes & SensorTypes.Sunnata) == SensorTypes.Sunnata && !(sensorModelView.ModelAppearance is ModelAppearanceType.CCODaylightPackageType))
					{
						// The daylighting branch covers sensors with the Sunnata flag, except the
						// CCO daylight package appearance, and asks whether the occupancy-based
						// functions would change.
						if (ShouldChangeFunctionForDevice(sensorModelViewParent, SensorTypes.Occupancy, alreadyAssignedSensor))
						{
							confirmationResult = MessageDialogService.ShowOkCancel(
								ViewModelBase.languageManager.GetString(I18NStringKey.DesignerView_DeviceEquipmentLocations_MessageText_DayLightingSensorFunctionsTabChange),
								CustomDialogIcons.Question, ViewModelBase.languageManager.GetString(I18NStringKey.DesignerView_Common_Button_Continue));
							// Index 0 exists here because ShouldChangeFunctionForDevice returns
							// true only when the button group collection is not empty. The false
							// value is set whatever the answer; a Cancel still returns below.
							if (sensorModelViewParent.ChildButtonGroupModelViewCollection[0].StandAloneQSTemplateButtonGroupInfo.Id != (uint)StandAloneQSTemplateButtonGroup.Occupancy_Level)
							{
								isMasterSunnata = false;
							}
						}
					}

					// OK forces replacement and marks isMasterSunnata true unless the daylighting
					// branch set it to false. None, meaning no prompt was shown, leaves everything
					// unchanged.
					if (confirmationResult == CustomDialogResults.OK)
					{
						replaceSensor = true;
						if (!isMasterSunnata.HasValue)
						{
							isMasterSunnata = true;
						}
					}
					else if (confirmationResult == CustomDialogResults.Cancel)
					{
						// Cancel stops this assignment and clears continueMultipleAssignment so
						// that a batch of assignments also stops.
						this.continueMultipleAssignment = false;
						return false;
					}
				}

				// True when the connection holds other sensors but not this one. For example, if
				// it holds A and B is being assigned, the result is true; if A is assigned again,
				// the result is false, so no override prompt appears.
				bool addSensorWithAnotherExistingSensorOfSameSensorConnection = foundCompatibleSensorConnectionForSensorType.SensorModelViewCollection.Any() && !foundCompatibleSensorConnectionForSensorType.SensorModelViewCollection.Contains(sensorModelView);

				// if some other sensors are already available then using dialog answer whether to assign new sensor or not.
				if (addSensorWithAnotherExistingSensorOfSameSensorConnection == true)
				{
					// Sensors that may share a connection and still have capacity are added beside
					// the existing ones without removing them, apart from the duplicate and move
					// checks below.
					if (sensorModelView.SensorInfo.CanSensorBeAssignedWithOtherSensorsOnSameSensorConneciton && sensorModelView.CanAssignMoreSensor)
					{
						replaceSensor = true;

						// Rejected when the placeholder already lists an entry whose parent is
						// this sensor.
						if (replaceSensor && wiredDevicePlaceholder.SensorModelViewCollection.Any(sc => sc.ParentModelView == sensorModelView))
						{
							MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DesignerView_Equipment_DuplicateSensorConnections_ErrorMsg));
							return false;
						}
						else if (alreadyAssignedSensor != null && replaceSensor)
						{
							if (this.ConfirmOverrideAlreadyAssignedSensor())
							{
								// When the sensor types differ, or an occ/vac sensor differs in
								// relay-ness, every sensor on the old connection is removed.
								// Otherwise only the moved sensor is removed.
								if (sensorModelView.SensorTypes != alreadyAssignedSensor.SensorTypes || (sensorModelView.IsOccVacSensor && sensorModelView.IsRelay != alreadyAssignedSensor.IsRelay))
								{
									// ToList takes a snapshot so that removing sensors does not
									// change the sequence being looped over.
									foreach (SensorModelView sensor in alreadyAssignedSensor.SensorConnectionAssignedTo.SensorModelViewCollection.ToList())
									{
										this.UnAssignSensor(sensor);
										this.FireSuccessfulUnassignmentEvent(sensor);
									}
								}
								else
								{
									this.UnAssignSensor(alreadyAssignedSensor);
								}
							}
							else
							{
								return false;
							}
						}
					}
					else
					{
						// prompt message box, if overriding is required.
						if (this.ConfirmOverrideAlreadyAssignedSensor())
						{
							// 'None' means no sensor connection type.
							if (foundCompatibleSensorConnectionForSensorType.SensorModelViewCollection[0].SensorInfo.SensorTypes == SensorTypes.None)
							{
								// Bug ID: 198796 - C4: QSNE Single Pole Blank assigned to the negative output channel not showing in the Programming -> Timeclock -> On/Off -> Defaults
								// Remove existing sensor connection associated with the blank, if any available befor assignment of blank to the new sensor connection.
								// Create a place holder sensor connection here only as it is used to assign device type.
								this.UnAssignSensor(new WiredDevicePlaceholder(foundCompatibleSensorConnectionForSensorType, null));
							}
							else
							{
								// Dimmer local and link can be replaced
								SensorModelView oldSensor = foundCompatibleSensorConnectionForSensorType.SensorModelViewCollection[0];

								// For a moved sensor of a different type, the whole found
								// connection is emptied. Otherwise only its first sensor is
								// swapped out, which is also the case when no sensor is being
								// moved.
								if (alreadyAssignedSensor != null)
								{
									if (alreadyAssignedSensor.SensorInfo.SensorTypes != sensorModelView.SensorInfo.SensorTypes)
									{
										// The sensors are copied first because UnassignSensor
										// removes them from the collection that would otherwise be
										// enumerated.
										IList<SensorModelView> sensorList = new List<SensorModelView>();
										foreach (SensorModelView sensor in foundCompatibleSensorConnectionForSensorType.SensorModelViewCollection)
										{
											sensorList.Add(sensor);
										}

										foreach (SensorModelView sensor in sensorList)
										{
											foundCompatibleSensorConnectionForSensorType.UnassignSensor(sensor);
											this.FireSuccessfulUnassignmentEvent(sensor);
										}
									}
									else
									{
										foundCompatibleSensorConnectionForSensorType.UnassignSensor(oldSensor);
										this.FireSuccessfulUnassignmentEvent(oldSensor);
									}
								}
								else
								{
									foundCompatibleSensorConnectionForSensorType.UnassignSensor(oldSensor);
									this.FireSuccessfulUnassignmentEvent(oldSensor);
								}
							}

							// Sensor assignment allows?->tell that replaces
							replaceSensor = true;
						}
						else
						{
							return false;
						}
					}
				}

				// Equality means only a sensor whose flags are exactly Occupancy skips the
				// programming check; Occupancy combined with other flags is still checked.
				if (sensorModelView.SensorInfo.SensorTypes != SensorTypes.Occupancy)
				{
					// A connection whose first sensor is a door sensor keeps its programming
					// without a prompt.
					bool isMyRoomDoorLockDevice = (foundCompatibleSensorConnectionForSensorType.SensorModelViewCollection.Count > 0 && foundCompatibleSensorConnectionForSensorType.SensorModelViewCollection[0].IsMyRoomDoorSensor);

					if (!isMyRoomDoorLockDevice)
					{
						if (foundCompatibleSensorConnectionForSensorType.ProgrammingModelView != null && foundCompatibleSensorConnectionForSensorType.ProgrammingModelView.IsProgrammed())
						{
							// Defaults to Yes, so when a sensor is added beside existing sensors
							// the programming is reset without asking. Otherwise a Yes/No prompt
							// decides, and No cancels the assignment even after an earlier
							// confirmation.
							CustomDialogResults confirmationResult = CustomDialogResults.Yes;
							if (!addSensorWithAnotherExistingSensorOfSameSensorConnection)
							{
								question = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DesignerView_Equipment_SensorConnection_ProgrammedDeviceOverrideConfirmation_Text);
								confirmationResult = this.MessageDialogService.ShowYesNo(question, CustomDialogIcons.Warning);
							}

							if (confirmationResult == CustomDialogResults.Yes)
							{
								foundCompatibleSensorConnectionForSensorType.ProgrammingModelView.Reset();
							}
							else if (confirmationResult == CustomDialogResults.No)
							{
								replaceSensor = false;
							}
						}
					}
				}

				if (replaceSensor)
				{
					// Index is 1-based, so Index 3 selects element 2 of the device's collection.
					// The assignment goes through that entry, which is then remembered in
					// selectedSensorConnection.
					foundCompatibleSensorConnectionForSensorType.DeviceModelView.SensorConnectionModelViewCollection[foundCompatibleSensorConnectionForSensorType.Index - 1].AssignSensor(sensorModelView);
					selectedSensorConnection = foundCompatibleSensorConnectionForSensorType.DeviceModelView.SensorConnectionModelViewCollection[foundCompatibleSensorConnectionForSensorType.Index - 1];

					// For a wired-input accessor, selectedWiredDevicePlaceHolder becomes the
					// placeholder keyed by this sensor.
					WiredInputSensorAccessor wiredInputSensorAccessor = SelectedEnclosureModelView.SelectedAccessor as WiredInputSensorAccessor;

					if (null != wiredInputSensorAccessor)
					{
						if (wiredInputSensorAccessor.WiredInputSensorConnectionCollection.Any<BelridorKeyValuePair<object, WiredDevicePlaceholder>>())
						{
							selectedWiredDevicePlaceHolder = wiredInputSensorAccessor.WiredInputSensorConnectionCollection.FirstOrDefault(x => x.Key == sensorModelView)
								.Value;
						}
					}

					this.RefreshSuccessfulAssignment(sensorModelView);
					// The visible tabs are updated only after an OK answer on a function-tab
					// prompt that left isMasterSunnata true.
					if (isMasterSunnata.HasValue && isMasterSunnata.Value)
					{
						EquipmentLocationsUtility.UpdateVisibleTabs(wiredDevicePlaceholder);
					}
					result = true;
				}
			}
			else
			{
				// Reached when no compatible connection is found, including a null placeholder or
				// a veto from the hook.
				string message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DesignerView_DeviceEquipmentLocations_MessageText_PlaceholderSensorConnectionAssignedValueNotFound, null);

				this.MessageDialogService.ShowError(message);
			}

			return result;
		}

		/// <summary>
		/// To handle scenario for QSIO on standalone panel with QSTemplateButtons and sensor type being Sunnata/DayLighting
		/// </summary>
		private bool IsQSEIOAssignedOnStandAloneLink(DeviceModelViewBase deviceModelView)
		{
			// True only for a QSELVOSwitchController device with at least one switch leg
			// controller holding an assigned leg, whose link to the communications master is of
			// LinkType.Link; a device with no such link returns false.
			if (deviceModelView != null && deviceModelView.EnclosureDeviceInfo != null && (deviceModelView.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QSELVOSwitchController) && deviceModelView.SwitchLegControllerModelViewCollection.Where(slc => slc.AssignedSwitchLeg != null).Count() > 0)
			{
				if (deviceModelView.LinkToCommunicationsMasterDevice != null)
				{
					return (deviceModelView.LinkToCommunicationsMasterDevice.LinkType == LinkType.Link);
				}
			}
			return false;
		}
		/// <summary>
		///  Determines whether assigning a sensor of the given type changes the functions of the device's
		///  stand-alone template button group.
		/// </summary>
		/// <param name="deviceModelViewBase"> Device ModelView</param>
		/// <param name="sensorType">Sensor Type</param>
		/// <param name="alreadyAssignedSensor">If already assigned sensor is exist</param>
		/// <returns>true/false</returns>
		internal static bool ShouldChangeFunctionForDevice(DeviceModelViewBase deviceModelViewBase, SensorTypes sensorType, SensorModelView alreadyAssignedSensor)
		{
			// The expected group is Shades_And_Lights for Sunnata and Occupancy_Level for any
			// other type, and the other group is the reverse.
			uint StandAloneQSTemplateButtonGroupType = (uint)(sensorType == SensorTypes.Sunnata ? StandAloneQSTemplateButtonGroup.Shades_And_Lights : StandAloneQSTemplateButtonGroup.Occupancy_Level);

			uint StandAloneOtherQSTemplateButtonGroupType = (uint)(sensorType == SensorTypes.Sunnata ? StandAloneQSTemplateButtonGroup.Occupancy_Level : StandAloneQSTemplateButtonGroup.Shades_And_Lights);

			if (deviceModelViewBase.ChildButtonGroupModelViewCollection.Count > 0)
			{
				// True when any of these holds: no sensor of this type sits on any connection; the
				// first button group is not the expected one; or the moved sensor has the type and
				// is the only connection holding it. Even then, a first group that equals the
				// other group returns false. For example, with Sunnata and a first group of
				// Occupancy_Level, the result is false.
				if (!deviceModelViewBase.SensorConnectionModelViewCollection.Any(sensorConnection => sensorConnection.SensorModelViewCollection.Any(sensorModelView => (sensorModelView.SensorInfo.SensorTypes & sensorType) == sensorType)) || (deviceModelViewBase.ChildButtonGroupModelViewCollection[0].StandAloneQSTemplateButtonGroupInfo.Id != StandAloneQSTemplateButtonGroupType) || (alreadyAssignedSensor != null && deviceModelViewBase.SensorConnectionModelViewCollection.Where(sc => sc.SensorModelViewCollection.Any(sensor => (sensor.SensorInfo.SensorTypes & sensorType) == sensorType)).Count() == 1 && (alreadyAssignedSensor.SensorInfo.SensorTypes & sensorType) == sensorType))
				{
					return !(deviceModelViewBase.ChildButtonGroupModelViewCollection[0].StandAloneQSTemplateButtonGroupInfo.Id == StandAloneOtherQSTemplateButtonGroupType);
				}
			}

			return false;
		}

		/// <summary>
		/// Confirms the override already assigned sensor.
		/// </summary>
		/// <returns>Returns a boolean</returns>
		private bool ConfirmOverrideAlreadyAssignedSensor()
		{
			// Only a Yes answer confirms; No or any other dialog result returns false.
			string question = ViewModelBase.languageManager.GetString(I18NStringKey.DesignerView_Equipment_SensorConnection_OverrideAssignedDeviceConfirmation_Text);
			return this.MessageDialogService.ShowYesNo(question, CustomDialogIcons.Warning) == CustomDialogResults.Yes;
		}

		/// <summary>
		/// Unlike the wired path, the Occupancy flag is cleared in EnclosureSlot12 without checking
		/// the enclosure device, no function-tab prompts are shown, and sensors never share a
		/// connection. A connection with no device is handed to
		/// AssignSensorToBlankSensorConnection.
		/// </summary>
		private bool AssignSensorToBallastSensorConnection(SensorConnectionModelViewBase sensorConnectionModelView, SensorModelView sensorModelView)
		{
			bool result = false;

			SensorTypes sensorType = sensorModelView.SensorInfo.SensorTypes;

			if (SelectedEnclosureModelView.EnclosureType == (EnclosureType)EquipmentLocationsViewModel.EnclosureSlot12)
			{
				sensorType &= ~SensorTypes.Occupancy;
			}

			if (sensorConnectionModelView.DeviceModelView == null)
			{
				result = this.AssignSensorToBlankSensorConnection(sensorModelView);
				return result;
			}

			SensorConnectionModelViewBase foundCompatibleSensorConnectionForSensorType = null;

			if (this.CanAssignSensorOnSensorConnection(sensorConnectionModelView, sensorType))
			{
				foundCompatibleSensorConnectionForSensorType = sensorConnectionModelView.DeviceModelView.GetCompatibleSensorConnection(sensorConnectionModelView, sensorType);
			}

			if (foundCompatibleSensorConnectionForSensorType != null)
			{
				var enclosureAccessor = this.SelectedEnclosureModelView.SelectedAccessor;

				// When the found connection already holds a sensor of the same type, it is
				// replaced after confirmation; a different type returns false.
				bool replaceSensor = foundCompatibleSensorConnectionForSensorType.SensorModelViewCollection.Count == 0;
				if (foundCompatibleSensorConnectionForSensorType.SensorModelViewCollection.Count > 0)
				{
					if (foundCompatibleSensorConnectionForSensorType.SensorModelViewCollection[0].SensorInfo.SensorTypes == sensorModelView.SensorInfo.SensorTypes)
					{
						replaceSensor = UnassignBallastSensorAfterConfirmation(foundCompatibleSensorConnectionForSensorType);
					}
					else
					{
						DeviceUtils.GetErrorMessageForSensorMaxLimitOnSensorConnection(sensorModelView.SensorInfo.SensorTypes);
						return false;
					}
				}
				else if (foundCompatibleSensorConnectionForSensorType.SensorModelViewCollection.Count == 0 && sensorConnectionModelView.SensorModelViewCollection.Count > 0)
				{
					replaceSensor = UnassignBallastSensorAfterConfirmation(sensorConnectionModelView);
				}
				else if (sensorModelView.SensorInfo.SensorTypes != SensorTypes.Occupancy)
				{
					if (foundCompatibleSensorConnectionForSensorType.ProgrammingModelView != null && foundCompatibleSensorConnectionForSensorType.ProgrammingModelView.IsProgrammed())
					{
						CustomDialogResults confirmationResult = CustomDialogResults.None;
						string question = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DesignerView_Equipment_SensorConnection_ProgrammedDeviceOverrideConfirmation_Text);
						confirmationResult = this.MessageDialogService.ShowYesNo(question, CustomDialogIcons.Warning);

						if (confirmationResult == CustomDialogResults.Yes)
						{
							foundCompatibleSensorConnectionForSensorType.ProgrammingModelView.Reset();
						}
						else if (confirmationResult == CustomDialogResults.No)
						{
							replaceSensor = false;
						}
					}
				}

				if (replaceSensor)
				{
					// Same 1-based Index lookup as the wired path; Index 1 selects element 0.
					foundCompatibleSensorConnectionForSensorType.DeviceModelView.SensorConnectionModelViewCollection[foundCompatibleSensorConnectionForSensorType.Index - 1].AssignSensor(sensorModelView);

					this.RefreshSuccessfulAssignment(sensorModelView);
					result = true;
				}
			}
			else
			{
				string message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DesignerView_DeviceEquipmentLocations_MessageText_PlaceholderSensorConnectionAssignedValueNotFound, null);

				this.MessageDialogService.ShowError(message);
			}

			return result;
		}

		/// <summary>
		/// Returns true after clearing the first sensor and false when the user declines, in which
		/// case nothing is changed. The caller must pass a connection with at least one sensor,
		/// because index 0 is read without a check; both callers ensure this.
		/// </summary>
		private bool UnassignBallastSensorAfterConfirmation(SensorConnectionModelViewBase sensorConnectionMV)
		{
			if (this.ConfirmOverrideAlreadyAssignedSensor())
			{
				if (sensorConnectionMV.SensorModelViewCollection[0].SensorInfo.SensorTypes == SensorTypes.None)
				{
					// Bug ID: 198796 - C4: QSNE Single Pole Blank assigned to the negative output channel not showing in the Programming -> Timeclock -> On/Off -> Defaults 
					// Remove existing sensor connection associated with the blank, if any available befor assignment of blank to the new sensor connection.
					// Create a place holder sensor connection here only as it is used to assign device type.
					this.UnAssignSensor(new WiredDevicePlaceholder(sensorConnectionMV, null));
				}
				else
				{
					// Dimmer local and link can be replaced
					SensorModelView oldSensor = sensorConnectionMV.SensorModelViewCollection[0];
					sensorConnectionMV.UnassignSensor(sensorConnectionMV.SensorModelViewCollection[0]);
					this.FireSuccessfulUnassignmentEvent(oldSensor);
				}

				return true;
			}

			return false;
		}
		#endregion helper methods
		/// <summary>
		/// The base implementation accepts every connection and sensor type; a derived override
		/// returning false makes both assign methods report that no compatible connection was
		/// found.
		/// </summary>
		protected virtual bool CanAssignSensorOnSensorConnection(SensorConnectionModelViewBase sensorConnectionModelView, SensorTypes sensorType)
		{
			return true;
		}

	}
}
