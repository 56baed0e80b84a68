/*
 * Handles the equipment-location screen's editing commands: checking a fixture change, setting a
 * channel's A number, cutting and pasting zones between links, and assigning or unassigning
 * sensors and sensor groups on device connections. Zone cut and paste share the singleton
 * clipboard, tagged with this view model's UIContext, so a cut must come before a paste, and a
 * paste always empties the clipboard afterwards. Sensor assignment first resolves its target
 * through SetWiredDevicePlaceholder, which fills the placeholder and selection fields and fires
 * filter events. It then reads the pending SensorToBeAssigned or
 * SensorGroupWithSecondarySensorToBeAssigned and resets that item when done. Business rule and
 * prevalidation exceptions are shown as dialogs through MessageDialogService.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
	using Autofac.Core.Registration;
	using Belridor.Gulliver.CoreInfrastructure.Logging;
	using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
	using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
	using Belridor.Gulliver.Infrastructure.I18N;
	using Belridor.Gulliver.ModelViews;
	using Belridor.Gulliver.ModelViews.Utilities;
	using Belridor.Gulliver.QuantumResi.Common;
	using Belridor.Gulliver.UIFramework.WpfCore;
	using Belridor.Gulliver.UIFramework.WpfCore.Events;
	using Belridor.Gulliver.UIFramework.WpfCore.Services;
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using System.Windows.Input;
	using Belridor.Gulliver.InfoObjects.ModelInfo;
	using Belridor.Gulliver.InfoObjects;
	using Belridor.Gulliver.CoreInfrastructure;
	using SwitchLegControllerErrorCodeEnum = Belridor.Gulliver.Infrastructure.BusinessRuleFramework.BusinessRulesErrorCodeEnum;


	/// <summary>
	/// Class containing all the logic for equipment location interface
	/// </summary>
	public partial class EquipmentLocationsViewModel : DomainDeviceViewModelBase
	{
		#region Private Methods

		/// <summary>
		/// Reports whether applying the parameter would change the fixture on the switch leg's
		/// fixture assignment. A missing switch leg, or a leg with no assigned fixture, always
		/// counts as changed. A string parameter counts as changed only when the current fixture is
		/// user defined. A FixtureModelView counts as changed when it is a different instance from
		/// the current fixture. Any other parameter type returns false when a fixture is present.
		/// </summary>
		private bool IsFixtureValueChanged(object parameter, SwitchLegModelView assignedSwitchLeg)
		{
			FixtureModelView currentFixtureModelView = null;
			if (assignedSwitchLeg != null)
			{
				 // The assignment is read only when a switch leg is given; a null leg leaves the
				 // fixture null, so the result is true without touching the leg.
				 currentFixtureModelView = assignedSwitchLeg.FixtureAssignmentModelView.AssignedFixtureModelView;
			}
			bool valueChanged = currentFixtureModelView == null;

			if (!valueChanged)
			{
				if (parameter is string)
				{
					valueChanged = assignedSwitchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.IsUserDefined;
				}
				else if (parameter is FixtureModelView modelView)
				{
					valueChanged = assignedSwitchLeg.FixtureAssignmentModelView.AssignedFixtureModelView != modelView;
				}
			}
			return valueChanged;
		}

		/// <summary>
		/// Edit channel A method
		/// </summary>
		/// <param name="channelValue">Channel value</param>
		/// <param name="channelSWLCMV">Channel switch leg controller model view</param>
		private void EditChannelA(ushort? channelValue, ChannelSwitchLegControllerModelView channelSWLCMV)
		{
			// The old A channel is captured before the setter runs, because when the user accepts
			// a conflicting number the helper at the end needs both the old and the new value. If
			// the setter succeeds, nothing else happens here.
			ushort? oldchannelvalue = channelSWLCMV.AChannel;
			try
			{
				channelSWLCMV.AChannel = channelValue;
			}
			catch (BusinessRuleException businessRuleException)
			{
				// There are three outcomes by error code: the fixture quantity limit code shows
				// the rule's own message; the channel-in-use code shows either a specific
				// incomplete-assignment message or the rule's message; every other code asks the
				// user whether to take the number anyway.
				if (businessRuleException.BusinessRulesErrorCodeEnum == (BusinessRulesErrorCodeEnum)FixtureQuantityLimitForZeroTenVoltLoadsForPowPak)
				{
					this.MessageDialogService.ShowError(businessRuleException.Message);
				}
				else if (businessRuleException.BusinessRulesErrorCodeEnum == (BusinessRulesErrorCodeEnum)(int)SwitchLegControllerErrorCodeEnum.ChannelNumberAlreadyInUse)
				{
					// Only this one legacy load type gets the more specific message; other load
					// types go straight to the rule's message.
					if (channelSWLCMV.AssignedSwitchLeg.LoadType == LoadType.Phase2_5LegacyPowPakReporting2WireNoSecondaryLoad)
					{
						int? number = channelValue;
						int maxChannel = 512;
						if (number > 0 && number <= maxChannel)
						{
							// Example: channel 512 gives key B and channel 7 gives key C; both
							// show the incomplete legacy assignment message with that key and
							// return. A null, zero or above-512 value skips this and falls through
							// to the rule's own message.
							string key = maxChannel == number ? "B" : "C";
							this.MessageDialogService.ShowError(ViewModelBase.languageManager.GetString(I18NStringKey.IncompleteLegacyZeroToTenVoltLoadAssignment, new object[]
						   {
							   key
						   }));
							return;
						}
					}

					this.MessageDialogService.ShowError(businessRuleException.Message);
				}
				else if (this.MessageDialogService.ShowYesNo(ViewModelBase.languageManager.GetString(I18NStringKey.ChannelNumberAlreadyInUse,
					new object[] { QuantumResiUtilities.GetConflictingSwitchLegNamesForChannelValue(channelSWLCMV, channelValue) }), CustomDialogIcons.Question) != CustomDialogResults.No)
				{
					// Any dialog result other than No proceeds. The helper receives the channel
					// captured before the failed set and the requested value. The conflicting
					// switch-leg names shown in the question come from the same controller and
					// requested value.
					QuantumResiUtilities.UpdateOldChannelValueWithNewChannelValue(channelSWLCMV, oldchannelvalue, channelValue);
				}
			}
		}

		/// <summary>
		/// Determines whether this instance [can execute cut zone] the specified parameter.
		/// </summary>
		/// <param name="parameter">The parameter.</param>
		/// <returns>
		///   <c>true</c> if this instance [can execute cut zone] the specified parameter; otherwise, <c>false</c>.
		/// </returns>
		private bool CanExecuteCutZone(object parameter)
		{
			// Cut is enabled only for a ZoneAssignment that currently holds a zone; an empty slot
			// or any other parameter type disables it.
			bool canExecute = false;
			ZoneAssignment zoneAssignment = parameter as ZoneAssignment;
			if (zoneAssignment != null && zoneAssignment.AssignZoneModelView != null)
			{
				canExecute = true;
			}

			return canExecute;
		}

		/// <summary>
		/// Cuts the zone.
		/// </summary>
		/// <param name="parameter">The parameter.</param>
		private void CutZone(object parameter)
		{
			// The assignment is stored with this UIContext so that only this screen's paste
			// accepts it. The source slot keeps its zone until a paste empties it.
			ZoneAssignment zoneAssignment = parameter as ZoneAssignment;
			if (zoneAssignment != null && zoneAssignment.AssignZoneModelView != null)
			{
				Singleton<Clipboard>.Instance.SetData(zoneAssignment, UIContext);
				// Refreshing the zone commands lets the paste command see the new clipboard
				// content.
				this.RaiseCanExecuteEventForZoneCommands();
			}
		}

		/// <summary>
		/// Determines whether this instance [can execute paste zone on link].
		/// </summary>
		/// <param name="parameter">The parameter.</param>
		/// <returns>
		///   <c>true</c> if this instance [can execute paste zone on link]; otherwise, <c>false</c>.
		/// </returns>
		private bool CanExecutePasteZoneOnLink(object parameter)
		{
			// Paste needs a ZoneAssignment cut in this same UIContext and a selected target on a
			// different link. Example: a zone cut from link 1 can be pasted onto a selection on
			// link 2, but not onto another slot of link 1.
			if (Singleton<Clipboard>.Instance.CurrentUIContext == this.UIContext && Singleton<Clipboard>.Instance.CurrentClipboardObject is ZoneAssignment)
			{
				ZoneAssignment zoneAssignment = (ZoneAssignment)Singleton<Clipboard>.Instance.CurrentClipboardObject;
				if (SelectedZoneAssignment != null && SelectedZoneAssignment.LinkModelView != zoneAssignment.LinkModelView)
				{
					return true;
				}
			}

			return false;
		}


		/// <summary>
		/// Pastes the zone on the link.
		/// </summary>
		/// <param name="parameter">The parameter.</param>
		private void PasteZoneOnLink(object parameter)
		{
			try
			{
				// The flag is set for the whole paste and reset in the finally block. Every exit
				// path, including the early returns below, therefore clears it, empties the
				// clipboard, fires the filter change and refreshes the zone commands.
				ProjectModelView.PasteCommandInProgress = true;
				this.ClosePopupView("AssignmentView");
				IContextAware objectToPaste = Singleton<Clipboard>.Instance.CurrentClipboardObject;
				// If the clipboard holds something else or nothing is selected, the try body does
				// nothing and only the finally block runs.
				if (objectToPaste is ZoneAssignment && SelectedZoneAssignment != null)
				{
					ZoneAssignment zoneAssignment = (ZoneAssignment)objectToPaste;
					ZoneModelView selectedZoneModelView = zoneAssignment.AssignZoneModelView;
					// An empty target slot skips the confirmation. An occupied slot either asks
					// about overwriting or, when it already holds the same zone, ends the paste.
					if (SelectedZoneAssignment.AssignZoneModelView != null)
					{
						if (SelectedZoneAssignment.AssignZoneModelView != selectedZoneModelView)
						{
							// show the confirmation message only if the assigned zone is different from the selected zone
							if (base.MessageDialogService.ShowYesNo(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LPFDesignConfirmationMessagePasteZoneOver, (CultureInfo)null), CustomDialogIcons.Question) == CustomDialogResults.No)
							{
								// Declining the overwrite leaves both slots as they were. The
								// finally block still empties the clipboard, so the user must cut
								// again.
								return;
							}
						}
						else
						{
							//If the selected device is already associated with the same zone do not proceed further to access validation. 
							Singleton<Clipboard>.Instance.ClearClipboard();
							return;
						}
					}
					// Note: we need to store since link can change when we assign control
					uint index = (uint)SelectedZoneAssignment.Index;
					// move zone to new selection and break zone from old selection
					selectedZoneModelView.AssignZoneToLink(SelectedZoneAssignment.LinkModelView, index);
					// The target's type is read from the first device of the selected enclosure,
					// so that enclosure must have at least one device. For the listed
					// emergency-lighting and switch-station classes, the selected slot's zone
					// reference is left as AssignZoneToLink left it. Every other class also points
					// the selected slot at the pasted zone.
					switch (SelectedEnclosureModelView.DeviceModelViewCollection[0].DeviceClassType)
					{
						// except when zone is assigned to emergency lighting
						case DeviceClass.HomeworksEmergencyLightingContactClosureBrightnessInterface:
						case DeviceClass.TRFEmergencyLightingContactClosureInterface:
						case DeviceClass.TRFEmergencyLightingInterface:
						case DeviceClass.HomeworksEmergencyLightingBrightnessInterface:
            // also for SwitchStations
            case DeviceClass.HomeworksContactClosureSwitchStation:
            case DeviceClass.HomeworksQSPMSwitchStation:
            case DeviceClass.HomeworksQSWallMountedSwitchStation:
            case DeviceClass.GrafikEyeSwitchStationWired:
            case DeviceClass.GrafikEyeSwitchStationWireless:
            break;
						default:
							SelectedZoneAssignment.AssignZoneModelView = selectedZoneModelView;
							break;
					}
					// The source slot is emptied in every case, which completes the move started
					// by AssignZoneToLink.
					zoneAssignment.AssignZoneModelView = null;
				}
			}
			catch (PreValidationException prevaldEX)
			{
				// A prevalidation failure during assignment is shown as an error; other exception
				// types are not caught here.
				base.MessageDialogService.ShowError(prevaldEX.Message);
			}
			finally
			{
				this.FireFilterChangedEvent(true, QuantumResiUIContext.DefineEquipment);
				Singleton<Clipboard>.Instance.ClearClipboard();
				this.RaiseCanExecuteEventForZoneCommands();
				ProjectModelView.PasteCommandInProgress = false;
			}
		}

		/// <summary>
		/// Assign sensor to sensor connection
		/// </summary>
		/// <param name="parameter">Object parameter</param>
		/// <returns>True is availability</returns>
		private bool AssignSensorToSensorConnection(object parameter)
		{
			// Works on a target resolved from the parameter and on whichever pending item the view
			// has set, either a single sensor or a sensor group. Returns true only when one of the
			// assignment calls reports success.
			bool isAssignedSensor = false;
			// Sets or resets the last WiredDevicePlaceHolder bound via the passed in parameter.
			this.SetWiredDevicePlaceholder(parameter);
			// When the resolved placeholder is null or fails CanAssignSensor, nothing is
			// attempted, no event is published and the pending items are not reset.
			if (wiredDevicePlaceholder != null && CanAssignSensor(wiredDevicePlaceholder))
			{
				try
				{
					// Branch order matters. A single DALI sensor on a device sensor association
					// goes to the emergency lighting interface path. A group offered with no
					// single sensor to a DALI association is refused with an information message
					// and returns false. Otherwise a single sensor passing base.CanAssignSensor is
					// assigned to the connection. Failing that, a group passing
					// CanAssignSensorGroup is assigned across the placeholder's sensor
					// connections.
					if (this.SensorToBeAssigned != null && this.SensorToBeAssigned.SensorInfo.SensorTypes == SensorTypes.DALISensor && wiredDevicePlaceholder.DeviceSensorAssociationModelView != null)
					{
						isAssignedSensor = this.AssignEmergencyLightingInterfaceToDeviceSensorAssociation(wiredDevicePlaceholder.DeviceSensorAssociationModelView, this.SensorToBeAssigned);
					}
					else if (this.SensorToBeAssigned == null && this.SensorGroupWithSecondarySensorToBeAssigned != null && wiredDevicePlaceholder.DeviceSensorAssociationModelView != null && (wiredDevicePlaceholder.DeviceSensorAssociationModelView.DeviceSensorAssociationInfo.SensorTypes & SensorTypes.DALISensor) == SensorTypes.DALISensor)
					{
						this.MessageDialogService.ShowInformation(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CannotSeismicSensorWithMulliDMX, (CultureInfo)null), null);
					}
					else if(this.SensorToBeAssigned != null && base.CanAssignSensor(this.SensorToBeAssigned))
					{
						isAssignedSensor = this.AssignSensorToSensorConnection(wiredDevicePlaceholder, this.SensorToBeAssigned, null);
					}
					else if (this.SensorGroupWithSecondarySensorToBeAssigned != null && this.CanAssignSensorGroup(this.SensorGroupWithSecondarySensorToBeAssigned))
					{
						isAssignedSensor = this.AssignSensorGroupToSensorConnections(wiredDevicePlaceholder.SensorConnectionModelViewBase, this.SensorGroupWithSecondarySensorToBeAssigned);
					}
				}
				catch (PreValidationException prevaldEx)
				{
					// During a filtered multiple assignment, prevalidation errors are not shown,
					// except the driveback maximum-connection error; in every other assignment
					// type each error is shown. In all these cases the method returns false.
					if (this.assignmentType != AssignmentType.FilteredMultipleAssignment || prevaldEx.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.AssignSensorFailedMaxConnectionForDriveback)
					{
						this.MessageDialogService.ShowError(prevaldEx.Message);
					}
				}
				finally
				{
					// Since we used these for binding this must be reset.
					if (this.SensorToBeAssigned != null)
					{
						// Only one pending item is cleared per call: the sensor when one is set,
						// otherwise the group. If both were set, the group stays pending.
						this.SensorToBeAssigned = null;
					}
					else if (this.SensorGroupWithSecondarySensorToBeAssigned != null)
					{
						this.SensorGroupWithSecondarySensorToBeAssigned = null;
					}
					// Trigger change here to enabled/disable PasteAssignment
					this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.AssignMoveLoadSet));
				}
			}
			return isAssignedSensor;
		}

		/// <summary>
		/// Assign sensor to sensor connection
		/// </summary>
		/// <param name="parameter">Object parameter</param>
		private void AssignSensor(object parameter)
		{
			// This is the command entry point, and it discards the success flag. The outcome shows
			// only through dialogs and the published event.
			this.AssignSensorToSensorConnection(parameter);
		}

		/// <summary>
		/// Display no more sensor can be assigned message
		/// </summary>
		private void DisplayNoMoreSensorCanBeAssignedMessage()
		{
			// Unlike the other lookups here, this message is resolved with the current UI culture
			// rather than a null culture.
			string messageNoMoreSensorCanBeAssigned = BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)MaximumDevicesAssignedMessage, I18NManager.CurrentUICulture);
			this.MessageDialogService.ShowInformation(messageNoMoreSensorCanBeAssigned, null);
		}

		/// <summary>
		/// It displays the number of more sensor can be assigned message
		/// </summary>
		/// <param name="sensorGroup">sensors group to be assigned</param>
		private void PromptSensorGroupCannotBeAssigned(SensorGroupModelView sensorGroup)
		{
			// The available count comes from the first device of the selected enclosure, which
			// must exist. The message is formatted with the group name, its child sensor count,
			// the enclosure name and that count, in that order.
			int totalConnectionAdded = sensorGroup.GetAvailableDeviceSensorAssociationCount(this.SelectedEnclosureModelView.DeviceModelViewCollection[0]);
			this.MessageDialogService.ShowInformation(BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)MaximumForMullionSensorAssignedMessage, sensorGroup.Name, sensorGroup.ChildSensors.Count(), this.SelectedEnclosureModelView.Name, totalConnectionAdded), null);
		}

		/// <summary>
		/// Assigns the sensor to blank sensor connection.
		/// </summary>
		/// <param name="sensorModelView">The sensor model view.</param>
		/// <returns>boolean value - true, means wireless sensor added successfully otherwise false or wired sensor</returns>
		private bool AssignSensorToBlankSensorConnection(SensorModelView sensorModelView)
		{
			bool isAssigned = false;
			// Only wireless sensors are placed on the first device's next free connection; a wired
			// sensor shows an error and returns false without trying. For a wireless sensor, false
			// means no free connection remained and the maximum-devices message is shown, while
			// true triggers RefreshSuccessfulAssignment.
			if (sensorModelView.SensorInfo.SensorTypes.IsWireless())
			{
				isAssigned = this.SelectedEnclosureModelView.DeviceModelViewCollection[0].AssignToNextAvailableSensorConnection(sensorModelView);
				if (!isAssigned)
				{
					this.DisplayNoMoreSensorCanBeAssignedMessage();
				}
				else
				{
					this.RefreshSuccessfulAssignment(sensorModelView);
				}
			}
			else
			{
				string message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CannotSeismicSensorWithMulliDMX, (CultureInfo)null);
				this.MessageDialogService.ShowError(message);
			}
			return isAssigned;
		}

		/// <summary>
		/// Determines whether this instance can execute unassign sensor.
		/// </summary>
		/// <param name="parameter">The parameter.</param>
		/// <returns>
		///   <c>true</c> if this instance [can execute unassign sensor] the specified parameter; otherwise, <c>false</c>.
		/// </returns>
		private bool CanExecuteUnAssignSensor(object parameter)
		{
			bool canExecute = false;
			// A bare sensor connection is wrapped in a placeholder with no association, so both
			// parameter shapes are tested the same way. Any other type that is not a placeholder
			// becomes null.
			WiredDevicePlaceholder wiredDevice = parameter is SensorConnectionModelViewBase ? new WiredDevicePlaceholder((SensorConnectionModelViewBase)parameter, null) : parameter as WiredDevicePlaceholder;
			// Because && binds tighter than ||, this is true in two cases. Either the
			// placeholder's connection has a device and at least one sensor, or the placeholder
			// has an associated sensor that still lists at least one device sensor association.
			if (wiredDevice != null &&
				wiredDevice.SensorConnectionModelViewBase != null &&
				wiredDevice.SensorConnectionModelViewBase.DeviceModelView != null &&
				wiredDevice.SensorConnectionModelViewBase.SensorModelViewCollection.Count > 0 ||
				wiredDevice != null && wiredDevice.HasAssociatedSensor && wiredDevice.DeviceSensorAssociationModelView.AssociatedSensor.DeviceSensorAssociationModelViewCollection.Count > 0)
			{
				canExecute = true;
			}

			// A SensorModelView parameter always enables the command, whatever the checks above
			// found.
			if(parameter is SensorModelView)
			{
				canExecute = true;
			}
			return canExecute;
		}

		/// <summary>
		/// Sets or resets the last WiredDevicePlaceHolder bound via the passed in parameter.
		/// </summary>
		/// <param name="parameter">The parameter.</param>
		private void SetWiredDevicePlaceholder(object parameter)
		{
			// There are two outcomes. Without a resolved placeholder, wiredDevicePlaceholder
			// becomes a fresh placeholder around the parameter as a connection. With one, it takes
			// the placeholder only when that placeholder belongs to the selected enclosure, and
			// otherwise keeps its earlier value. The selection fields and filter events follow the
			// same split.
			WiredDevicePlaceholder tempWiredDevicePlaceholderMV = null;

			// This will get either the Sensor or the content control was bound to.  If the sensor is in a list view
			// this will be like a child element because the element you are committing on is the listViewItem the sensor
			// becomes an object in the Item list. The bindings are setup to pass the WiredDevicePlaceHolder when ListItems are used.
			if (parameter is SensorModelView)
			{
				SensorModelView sensorModelView = parameter as SensorModelView;

				// A sensor parameter is resolved only when the enclosure's selected accessor is a
				// WiredInputSensorAccessor. Then the placeholder paired with this sensor is taken
				// from the accessor's collection and stored in both fields at once. With any other
				// accessor the temporary value stays null.
				if (sensorModelView != null && this.SelectedEnclosureModelView.SelectedAccessor != null)
				{
					// This logic is required to find the correct Wired device placeholder when a sensor is assigned in the listView.
					// Prior to QR the wired sensors were can available in the "Join List View" but managing each Input Sensor assignment (This is the term used in QR)
					// is new as of QR.
					WiredInputSensorAccessor wiredInputAccessor = this.SelectedEnclosureModelView.SelectedAccessor as WiredInputSensorAccessor;
					if (wiredInputAccessor != null)
					{
						tempWiredDevicePlaceholderMV = this.wiredDevicePlaceholder = wiredInputAccessor.WiredInputSensorConnectionCollection.Where(x => x.Key == sensorModelView).FirstOrDefault().Value;
						this.selectedWiredDevicePlaceHolder = this.wiredDevicePlaceholder;
					}
				}
			}
			else
			{
				tempWiredDevicePlaceholderMV = parameter as WiredDevicePlaceholder;
			}

			// With no placeholder, the parameter is read as a sensor connection. When an enclosure
			// is selected, any other parameter, including an unresolved sensor, sets
			// selectedSensorConnection to null. Filter events fire only for an actual connection:
			// first the connection itself, then whether it has a parent and at least one sensor.
			if (tempWiredDevicePlaceholderMV == null)
			{
				if (this.SelectedEnclosureModelView != null)
				{
					// binding becomes bidirectional, needs to be null on reset.
					this.selectedSensorConnection = parameter as SensorConnectionModelViewBase;
					if (this.selectedSensorConnection != null)
					{
						// new valued changed
						this.FireFilterChangedEvent(this.selectedSensorConnection, QuantumResiUIContext.DefineEquipment);
						// Note: Reporting that the sensor exists in the sensor connection if an actual sensor connection is passed
						this.FireFilterChangedEvent(this.selectedSensorConnection != null && this.selectedSensorConnection.ParentModelView != null && this.selectedSensorConnection.SensorModelViewCollection != null && this.selectedSensorConnection.SensorModelViewCollection.Count > 0, QuantumResiUIContext.DefineEquipment);
					}
				}

				// Updates the Wired Device Place Holder with a Sensor Connection.  We need to create a new one because the
				// sensor connection is directly bound to the UI.  We must assign this to prevent a null reference exception
				// when we try to assign the sensor.
				this.wiredDevicePlaceholder = new WiredDevicePlaceholder(parameter as SensorConnectionModelViewBase, null);
			}
			else
			{
				// Make sure that the wiredDevice is a child of this enclosure. This is because we get the wiredDevice at a later moment
				// via a proertyChanged event. If a user moves to a second enclosure within the perspective it will assign the sensor for the last enclosure.
				if (this.SelectedEnclosureModelView.DeviceModelViewCollection.Any(deviceModelView => deviceModelView.SensorConnectionModelViewCollection.Contains(tempWiredDevicePlaceholderMV.SensorConnectionModelViewBase) 
				|| deviceModelView.DeviceSensorAssociationModelViewCollection.Contains(tempWiredDevicePlaceholderMV.DeviceSensorAssociationModelView)))
				{
					this.wiredDevicePlaceholder = tempWiredDevicePlaceholderMV;
					this.selectedWiredDevicePlaceHolder = tempWiredDevicePlaceholderMV;
					if (this.SelectedEnclosureModelView != null)
					{
						// Contact closure, daylighting and infrared connections are the wired
						// cases: the connection becomes selectedSensorConnection. The second event
						// then reports true for a security CCI or a connection with at least one
						// sensor.
						if (this.wiredDevicePlaceholder.SensorConnectionModelViewBase is ContactClosureInputSensorConnectionModelView ||
							this.wiredDevicePlaceholder.SensorConnectionModelViewBase is DaylightingSensorConnectionModelView ||
							this.wiredDevicePlaceholder.SensorConnectionModelViewBase is InfraredSensorConnectionModelView)
						{
							this.selectedSensorConnection = this.wiredDevicePlaceholder.SensorConnectionModelViewBase;

							// The section is for wired sensor to enable or disable the Remove SensorV context menu item.
							this.FireFilterChangedEvent(this.wiredDevicePlaceholder.SensorConnectionModelViewBase, QuantumResiUIContext.DefineEquipment);
							this.FireFilterChangedEvent(this.wiredDevicePlaceholder != null && (this.wiredDevicePlaceholder.IsSecurityCCI || this.wiredDevicePlaceholder.SensorModelViewCollection != null && this.wiredDevicePlaceholder.SensorModelViewCollection.Count > 0), QuantumResiUIContext.DefineEquipment);
						}
						else if (this.wiredDevicePlaceholder.DeviceSensorAssociationModelView != null)
						{
							// Stores the selected device sensor association.
							this.selectedDeviceSensorAssociation = this.wiredDevicePlaceholder.DeviceSensorAssociationModelView;
							// For any other placeholder carrying a device sensor association, the
							// events report the association and whether it has an associated
							// sensor. A placeholder with neither kind leaves the selection fields
							// unchanged.
							this.FireFilterChangedEvent(this.wiredDevicePlaceholder.DeviceSensorAssociationModelView, QuantumResiUIContext.DefineEquipment);
							this.FireFilterChangedEvent(this.wiredDevicePlaceholder.DeviceSensorAssociationModelView.AssociatedSensor != null, QuantumResiUIContext.DefineEquipment);
						}
					}
				}
			}
		}

		#endregion
	}
}
