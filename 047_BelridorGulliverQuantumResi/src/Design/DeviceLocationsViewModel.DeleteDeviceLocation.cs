/*
 * Deletes a device location taken from the command parameter or, failing that, the current
 * selection, after asking the user. Control stations with at least one non-remote zone eligible
 * under ShouldDeleteAssociatedZone go through ShowMessageAndDeleteAssignedZonesIfRequired, which
 * asks and may delete those zones. Other locations get a plain delete confirmation, with a link
 * warning or a master thermostat prefix where they apply. Both paths record wired dimmer link
 * addresses before Delete and pass them to ApplicationViewModel afterwards, publish
 * ControlStationDeleted for dimmer-like devices, and clear the selection once the area is empty. A
 * presence-sensor PreValidationException lets the user disable presence detection on the affected
 * rentable spaces and retry the deletion.
 */
#region Using Directives
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
#endregion

namespace Belridor.Gulliver.QuantumResi.Design
{
	/// <summary>
	/// DeviceLocationViewModel
	/// </summary>
	public partial class DeviceLocationsViewModel : DomainDeviceViewModelBase
	{
		#region DeleteDeviceLocation

		/// <summary>
		/// Deletes DeviceLocation
		/// </summary>
		/// <param name="parameter"></param>
		private void DeleteDeviceLocation(object parameter)
		{
			// Business-rule failures raised by Delete arrive as PreValidationException and are
			// handled in the catch below. Any other exception is not caught here.
			DomainObjectModelViewBase deleteDeviceModelView = null;
			try
			{
				// Set only when the station holds a QResi dimmer or 0-10 power pak, a fan speed
				// controller, or a device whose backlight brightness can change. Only then is
				// ControlStationDeleted published after the delete.
				bool IsDeviceDeletionOrUpdationRequired = false;

				// The "AssignmentView" popup is closed before any confirmation dialog is shown.
				ClosePopupView("AssignmentView");

				// A non-null parameter that is not a DomainObjectModelViewBase becomes null
				// through the as cast. In that case nothing is deleted and no event is raised.
				if (parameter != null)
				{
					deleteDeviceModelView = parameter as DomainObjectModelViewBase;
				}
				else
				{
					deleteDeviceModelView = SelectedDeviceModelView;
				}
				if (deleteDeviceModelView != null)
				{
					DomainObjectModelViewBase tmpDeviceModelView = deleteDeviceModelView;

					// Only a ControlStationModelView carries zone controls. For a sensor or any
					// other model view this is null, and the plain confirmation path is taken.
					var assocZoneCSMV = deleteDeviceModelView as ControlStationModelView;
					bool isOnLocalDeviceLocation = false;

					List<ZoneControlUIPlaceHolder> assocZoneControlUIPlaceHolders = new List<ZoneControlUIPlaceHolder>();
					// Gathers zone placeholders from every device of the station that pass
					// ShouldDeleteAssociatedZone.
					if (assocZoneCSMV != null && assocZoneCSMV.DeviceModelViewCollection.Count > 0)
					{
						foreach (ZoneControlUIPlaceHolder zoneControlPlaceHolder in assocZoneCSMV.AllDevicesZoneControlUIPlaceHolderCollection)
						{
							if (ShouldDeleteAssociatedZone(zoneControlPlaceHolder.ZoneControlUIModelView))
							{
								assocZoneControlUIPlaceHolders.Add(zoneControlPlaceHolder);
							}
						}

						// The zone-aware path is used only if at least one gathered zone is local
						// (not remote). An empty list gives false.
						isOnLocalDeviceLocation = assocZoneControlUIPlaceHolders.Any(zoneCtrPlaceHolder => zoneCtrPlaceHolder.ZoneControlUIModelView.IsRemoteZone == false);
					}
					if (isOnLocalDeviceLocation)
					{
						// The helper shows the dialog and may delete the zones itself. It returns
						// false only on Cancel, so the location is deleted on both Yes and No.
						if (ShowMessageAndDeleteAssignedZonesIfRequired(true, assocZoneControlUIPlaceHolders.Select(zP => zP.ZoneControlUIModelView).ToList()))
						{
							// Starts true so deletion goes ahead when no activated device has a
							// PegasusLinkNode. When one does, the user's Continue/Cancel answer
							// decides.
							bool isAnyPegasusDeviceActive = true;
							if (assocZoneCSMV.DeviceModelViewCollection.Any(device => device.IsActivated && device.PegasusLinkNode != null))
							{
								isAnyPegasusDeviceActive = MessageDialogService.ShowContinueCancel(
									languageManager.GetString(I18NStrings.P1RDevicesDeleteWarning),
									languageManager.GetString(I18NStrings.Warning),
									CustomDialogProminentButton.Continue) == CustomDialogResults.Continue;
							}
							if (isAnyPegasusDeviceActive)
							{
								// assocZoneCSMV cannot be null here, because
								// isOnLocalDeviceLocation is only set after that check.
								if ((assocZoneCSMV != null) && (assocZoneCSMV.DeviceModelViewCollection.Count > 0))
								{
									if (assocZoneCSMV.DeviceModelViewCollection.Any(device => device.IsQResiDimmerOrZeroToTenPowerPak || device.IsFanSpeedController || device.CanBacklightBrightnessBeChanged))
									{
										IsDeviceDeletionOrUpdationRequired = true;
									}
								}
								// Link and address are captured while the devices still belong to
								// the station, then replayed after Delete. Example: a wired dimmer
								// at address 5 on link L is stored as (5, L), and after deletion
								// UpdateAddressOnLinkForUnassignedDevices(L, 5) is called.
								List<WiredDimmerAssignedLinkInfo> ReAssignDimmerModelViewInfo = new List<WiredDimmerAssignedLinkInfo>();
								if (assocZoneCSMV != null)
								{
									foreach (DeviceModelViewBase device in assocZoneCSMV.DeviceModelViewCollection)
									{
										// Only the first link node is inspected. A dimmer with no
										// link nodes, or whose first node has no assigned link, is
										// skipped.
										if (device.ControlStationDeviceInfo != null
											&& device.ControlStationDeviceInfo.DeviceType == DeviceType.WiredDimmer
											&& device.LinkNodeModelViewCollection.Count > 0
											&& device.LinkNodeModelViewCollection[0].LinkAssignedTo != null)

										{
											WiredDimmerAssignedLinkInfo reAssignAssignedDimmer = new WiredDimmerAssignedLinkInfo();
											reAssignAssignedDimmer.AddressOnLink = device.LinkNodeModelViewCollection[0].AddressOnLink;
											reAssignAssignedDimmer.Link = device.LinkNodeModelViewCollection[0].LinkAssignedTo;
											ReAssignDimmerModelViewInfo.Add(reAssignAssignedDimmer);
										}
									}
								}
								tmpDeviceModelView.Delete();
								foreach (WiredDimmerAssignedLinkInfo deviceToReAssign in ReAssignDimmerModelViewInfo)
								{
									// Entries whose AddressOnLink is null are recorded but never
									// passed on.
									if (deviceToReAssign.AddressOnLink.HasValue)
									{
										ApplicationViewModel.UpdateAddressOnLinkForUnassignedDevices(deviceToReAssign.Link, deviceToReAssign.AddressOnLink);
									}
								}
								if (IsDeviceDeletionOrUpdationRequired == true)
								{
									RaiseControlStationDeletedEvent();
								}
								// Once the area has no control stations or sensors left, the
								// selection is cleared so that no removed item stays selected.
								if (SelectedArea.ControlStationSensorModelViewCollection.Count == 0)
								{
									SelectedDeviceModelView = null;
								}
							}
						}
					}
					else
					{
						// On this path the location name is inserted into the generic delete
						// confirmation.
						string message = languageManager.GetString(I18NStrings.DeleteConfirmation,
							tmpDeviceModelView.Name);

						// Stays null unless the link warning is shown. When it is shown, its
						// Continue/Cancel answer replaces the delete dialog.
						bool? result = null;

						if (assocZoneCSMV is not null)
						{
							if (assocZoneCSMV.DeviceModelViewCollection.Any(device => device.IsActivated && device.PegasusLinkNode != null))
							{
								result = MessageDialogService.ShowContinueCancel(
												languageManager.GetString(I18NStrings.P1RDevicesDeleteWarning),
												languageManager.GetString(I18NStrings.Warning),
												CustomDialogProminentButton.Continue) == CustomDialogResults.Continue;
							}

							// For a master thermostat with companions, the confirmation gets a
							// thermostat-specific warning in front. That text is only seen when no
							// link warning was shown, because result is already set in that case.
							if (assocZoneCSMV.DeviceModelViewCollection[0] is ControlStationDeviceModelView controlStationDeviceModelView &&
								controlStationDeviceModelView.IsMasterPalladiomThermostat &&
								controlStationDeviceModelView.HasCompanionThermostats)
							{
								message = GetMasterThermostatDeleteConfirmationMessage(controlStationDeviceModelView.Device as ControlStationDevice) + message;
							}
						}

						if (result.HasValue == false)
						{
							// The plain Delete/Cancel dialog appears only when no earlier answer
							// exists.
							result = MessageDialogService.ShowDeleteCancel(message, CustomDialogProminentButton.Cancel) == CustomDialogResults.Delete;
						}

						if (result.Value)
						{
							// ASSUMPTION: A control station only has one device model view with one companion
							if (tmpDeviceModelView is DeviceGroupModelViewBase && (tmpDeviceModelView as DeviceGroupModelViewBase).DeviceModelViewCollection[0] is DeviceModelViewBase controlStationDeviceModelView &&
								controlStationDeviceModelView.ControlStationDeviceInfo?.ControlStationDeviceType == ControlStationDeviceType.GRAFIKEYE_INTERFACE)
							{
								// The zone comes from the first switch-leg controller. The
								// null-conditional call skips zone deletion when no zone is
								// associated.
								var zoneModelView = controlStationDeviceModelView.SwitchLegControllerModelViewCollection[0].AssociatedZone;

								zoneModelView?.DeleteZoneAndAssociatedZonables();
							}

							// Same checks as the zone-aware path: only these device kinds cause
							// ControlStationDeleted to be published.
							if (assocZoneCSMV != null && assocZoneCSMV.DeviceModelViewCollection.Count > 0)
							{
								if (assocZoneCSMV.DeviceModelViewCollection.Any(device => device.IsQResiDimmerOrZeroToTenPowerPak || device.IsFanSpeedController || device.CanBacklightBrightnessBeChanged))
								{
									IsDeviceDeletionOrUpdationRequired = true;
								}
							}
							// Wired dimmer link addresses are recorded before Delete, exactly as
							// on the zone-aware path.
							List<WiredDimmerAssignedLinkInfo> ReAssignDimmerModelView = new List<WiredDimmerAssignedLinkInfo>();
							if (assocZoneCSMV != null)
							{
								foreach (ControlStationDeviceModelView device in assocZoneCSMV.DeviceModelViewCollection)
								{
									if (device.ControlStationDeviceInfo != null
										&& device.ControlStationDeviceInfo.DeviceType == DeviceType.WiredDimmer
										&& device.LinkNodeModelViewCollection.Count > 0
										&& device.LinkNodeModelViewCollection[0].LinkAssignedTo != null)

									{
										WiredDimmerAssignedLinkInfo reAssignAssignedDimmer = new WiredDimmerAssignedLinkInfo();
										reAssignAssignedDimmer.AddressOnLink = device.LinkNodeModelViewCollection[0].AddressOnLink;
										reAssignAssignedDimmer.Link = device.LinkNodeModelViewCollection[0].LinkAssignedTo;
										ReAssignDimmerModelView.Add(reAssignAssignedDimmer);
									}
								}
							}
							// Deletion happens only after the dimmer addresses are captured. They
							// are replayed in the loop below.
							tmpDeviceModelView.Delete();
							foreach (WiredDimmerAssignedLinkInfo deviceToReAssign in ReAssignDimmerModelView)
							{
								if (deviceToReAssign.AddressOnLink.HasValue)
								{
									ApplicationViewModel.UpdateAddressOnLinkForUnassignedDevices(deviceToReAssign.Link, deviceToReAssign.AddressOnLink);
								}
							}
							if (IsDeviceDeletionOrUpdationRequired == true)
							{
								RaiseControlStationDeletedEvent();
							}
							if (SelectedArea.ControlStationSensorModelViewCollection.Count == 0)
							{
								SelectedDeviceModelView = null;
							}
						}
					}
					// Raised whenever a model view was resolved, even if the user cancelled. It is
					// skipped only when an exception was caught.
					RaiseProcessorLinkUpdateEvent();
				}
			}
			catch (PreValidationException rntPreEx)
			{
				// Only the presence-sensor rule gets a recovery dialog. Every other rule message
				// is shown as an error.
				if (rntPreEx.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.DisableGPD)
				{
					SensorModelView currentSensorModelView = null;
					// For a control station, the sensor is the first daylight sensor of its first
					// device. Otherwise the location being deleted is treated as the sensor.
					if (deleteDeviceModelView is ControlStationModelView)
					{
						ControlStationModelView selectedControlStationModelView = (ControlStationModelView)deleteDeviceModelView;

						currentSensorModelView = selectedControlStationModelView.DeviceModelViewCollection[0].SensorModelViewCollection
													.First(sensor => sensor.ObjectType == ObjectType.DaylightSensor);
					}
					else
					{
						currentSensorModelView = deleteDeviceModelView as SensorModelView;
					}
					var associatedRentableSpaces = currentSensorModelView.GetRentableSpacesToDisableGPD();
					// The space names follow the exception text on a new line, comma-separated,
					// e.g. "\nLobby, Suite 2".
					string spacesToDisableGPD = "\n" + string.Join(", ", associatedRentableSpaces.Select(rs => rs.Name));
					// Cancel is the prominent button here, so the default choice leaves the sensor
					// and the rentable spaces unchanged.
					if (MessageDialogService.ShowContinueCancel(
						rntPreEx.Message + spacesToDisableGPD,
						null,
						CustomDialogProminentButton.Cancel) == CustomDialogResults.Continue)
					{
						RentableSpace.DisablePresenceDetectionForAssociatedRentableSpaces(associatedRentableSpaces);

						// Delete the sensor after disabling Presence Detections to avoid exception
						deleteDeviceModelView.Delete();

						if (SelectedArea.ControlStationSensorModelViewCollection.Count == 0)
						{
							// The selection is cleared here on the same empty-area rule as the
							// other paths.
							SelectedDeviceModelView = null;
						}
					}
				}
				else
				{
					MessageDialogService.ShowError(rntPreEx.Message);
				}
			}
		}

		/// <summary>
		/// Gets the master thermostat delete confirmation message.
		/// </summary>
		/// <param name="csd">The control station.</param>
		/// <returns></returns>
		private static string GetMasterThermostatDeleteConfirmationMessage(ControlStationDevice csd)
		{
			string message;
			// The chosen localized warning is prepended by the caller to the generic delete
			// confirmation.
			if (csd.HasConvertibleCompanionThermostat())
			{
				// there are companions this device can be converted to
				message = languageManager.GetString(I18NStrings.DeleteWithExistingCompanionPalladiomThermostats);

			}
			else
			{
				// there are no other thermostats in the project that could be considered as a companion
				message = languageManager.GetString(I18NStrings.DeleteMasterPalladiomThermostat);
			}

			return message;
		}

		/// <summary>
		/// Confirms deletion of a whole location (deleteDeviceLocation true) or of a single device,
		/// and deletes the given zones if the user agrees. The list is read at index 0, so callers
		/// pass at least one zone control. The return value tells the caller whether to delete the
		/// location or device itself.
		/// </summary>
		private bool ShowMessageAndDeleteAssignedZonesIfRequired(bool deleteDeviceLocation, List<ZoneControlUIModelView> zoneControlUICollection)
		{
			bool deleteDevice;

			bool deleteZone;

			// When zones may outlive their device, a three-way dialog is shown. Yes deletes the
			// zones and returns true, No keeps the zones and returns true, and Cancel does neither
			// and returns false.
			if (this.CanZonesExistWithoutDevice)
			{
				var result = deleteDeviceLocation ?
					   MessageDialogService.ShowTriStateMessageBoxWithGrayButton(languageManager.GetString(I18NStrings.DeleteSeeTempKeypad),
					   languageManager.GetString(I18NStrings.LabelYes),
					   languageManager.GetString(I18NStrings.LabelNo),
					   languageManager.GetString(I18NStrings.Cancel),
					   languageManager.GetString(I18NStrings.HelpButton),
					   CustomDialogIcons.QuestionMessage, 450) : MessageDialogService.ShowTriStateMessageBoxWithGrayButton(languageManager.GetString(I18NStrings.SeeTempKeypadDeviceDeleteMessage) +
																		  languageManager.GetString(I18NStrings.DeleteConfirmation,
																		  zoneControlUICollection[0].ParentControlStationDevice.ModelInfo.GetFullBelridorModelNumber()),
																	   languageManager.GetString(I18NStrings.LabelYes),
																	   languageManager.GetString(I18NStrings.LabelNo),
																	   languageManager.GetString(I18NStrings.Cancel),
																	   languageManager.GetString(I18NStrings.HelpButton),
																	   CustomDialogIcons.QuestionMessage);

				deleteDevice = result == TriStateDialogResult.Yes;

				deleteZone = result != TriStateDialogResult.Button2;
			}
			else
			{
				// Without that option, the location variant names the station's parent and the
				// device variant shows the full model number.
				var controlStationModelView = zoneControlUICollection[0].ParentControlStationDevice;

				var message = deleteDeviceLocation ?
					   languageManager.GetString(I18NStrings.DeleteConfirmation,
					   controlStationModelView.ParentModelView.Name) :
					   languageManager.GetString(I18NStrings.DeleteConfirmation,
					   controlStationModelView.ModelInfo.GetFullBelridorModelNumber());
				// A single Delete/Cancel answer sets both flags, so the zones are deleted exactly
				// when the caller will delete the device.
				deleteZone = deleteDevice = MessageDialogService.ShowDeleteCancel(message, CustomDialogProminentButton.Cancel) == CustomDialogResults.Delete;
			}

			if (deleteDevice)
			{
				bool isWhiteTunableZoneCouldNotBeDeleted = false;

				// Zone controls without a zone, and remote zones, are left untouched.
				foreach (ZoneControlUIModelView zoneControlUIModelView in zoneControlUICollection)
				{
					if (zoneControlUIModelView.AssignedZone != null && zoneControlUIModelView.IsRemoteZone == false)
					{
						// A zone that fails this check is kept. One information message is shown
						// after the loop, however many zones failed.
						if (zoneControlUIModelView.AssignedZone.IsWhiteTunableZoneHavingLoadsAssignedOnSameDevice(deleteDeviceLocation))
						{
							zoneControlUIModelView.DeleteSwitchLegsAndZone();
						}
						else
						{
							isWhiteTunableZoneCouldNotBeDeleted = true;
						}
					}
				}

				if (isWhiteTunableZoneCouldNotBeDeleted)
				{
					MessageDialogService.ShowInformation(languageManager.GetString(I18NStrings.WhiteTunableZoneDeletionFailed));
				}
			}

			// The caller uses this value, not deleteDevice, to decide whether to continue
			// deleting.
			return deleteZone;
		}

		/// <summary>
		/// Returns true only when there is a zone control with an assigned zone whose control type
		/// is not LOCAL, and its device has station info, is not a remote device type, was not
		/// auto-added with a load, and is neither a SeeTemp keypad nor a Palladiom thermostat.
		/// </summary>
		private static bool ShouldDeleteAssociatedZone(ZoneControlUIModelView zoneControlUIModelView)
		{
			// Note: Delete associated zone for a Device if an associated zone exists and its IsRemote property is false
			return zoneControlUIModelView != null &&
				   zoneControlUIModelView.AssignedZone != null &&
				   zoneControlUIModelView.AssignedZone.ControlType != ControlType.LOCAL &&
				   zoneControlUIModelView.DeviceModelView.ControlStationDeviceInfo != null &&
				   zoneControlUIModelView.DeviceModelView.ControlStationDeviceInfo.ControlStationDeviceType.IsRemoteDevice() == false &&
				   !zoneControlUIModelView.DeviceModelView.IsAutoAddedWithLoad && !(zoneControlUIModelView.DeviceModelView.DeviceClassType.IsSeeTempKeypad()) &&
				   !(zoneControlUIModelView.DeviceModelView.IsPalladiomThermostat);
		}

		private void RaiseControlStationDeletedEvent()
		{
			// Published only for QuantumResi or RadioRa3 product types. For any other product this
			// method does nothing.
			if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
			{
				UICommunicationEventArgs uiCommunicationEventArgs =
					new UICommunicationEventArgs(QuantumResiUICommunicationType.ControlStationDeleted);
				EventMessenger.PublishUICommunicationEvent(uiCommunicationEventArgs);
			}
		}

		/// <summary>
		/// Raises the control station device parent changing event.
		/// </summary>
		private void RaiseControlStationDeviceParentChangingEvent()
		{
			// Pairs with RaiseControlStationDeviceParentChangedEvent around a device moving to
			// another control station, with the same product-type check.
			if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
			{
				var uiCommunicationEventArgs =
					new UICommunicationEventArgs(QuantumResiUICommunicationType.ControlStationDeviceMovingToNewControlStation);
				EventMessenger.PublishUICommunicationEvent(uiCommunicationEventArgs);
			}
		}
		/// <summary>
		/// Raises the control station device parent changed event.
		/// </summary>
		private void RaiseControlStationDeviceParentChangedEvent()
		{
			// Sent once the move has finished, after the changing event.
			if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
			{
				var uiCommunicationEventArgs =
					new UICommunicationEventArgs(QuantumResiUICommunicationType.ControlStationDeviceMovedToNewControlStation);
				EventMessenger.PublishUICommunicationEvent(uiCommunicationEventArgs);
			}
		}

		private void RaiseProcessorLinkUpdateEvent()
		{
			// Unlike the other events, this one is not gated by product type and carries the
			// current UIContext.
			var uiCommunicationEventArgs = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.ProcessorLinkUpdated);
			EventMessenger.PublishUICommunicationEvent(uiCommunicationEventArgs);
		}
		#endregion
	}
}
