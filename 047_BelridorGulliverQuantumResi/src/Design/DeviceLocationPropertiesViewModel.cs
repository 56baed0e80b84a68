/*
 * Keeps the properties popup in step with whatever control station, sensor or sensor group is
 * selected on the design surface. A Design-context ObjectSelectedEvent sets
 * SelectedControlStationSensor. Its setter picks a device within the station, hooks change
 * listeners and republishes the selection, which other views follow. Button picks in this view's
 * own context go through KeypadButtonSelected, and engraving text box picks publish slot-change
 * communication events. Slider count and master slider changes go to the selected slider device,
 * after asking before assigned zones are lost. The selected device is shared state: it is written
 * through its setter, filled lazily by its getter, and also written directly by
 * FaceplateEngravingTextBoxSelected.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Design
{
	public class DeviceLocationPropertiesViewModel : ViewModelBase
	{
		/// <summary>
		/// Current design selection: a ControlStationModelView, SensorModelView or
		/// SensorGroupModelView, or null.
		/// </summary>
		private DomainObjectModelViewBase selectedControlStationSensor;
		/// <summary>
		/// Device within the selected station; the getter fills it lazily, and
		/// FaceplateEngravingTextBoxSelected writes it without going through the setter.
		/// </summary>
		private DomainObjectModelViewBase selectedControlStationDevice;
		private bool isCustomSelectedForEngraving;
		private ushort selectedComponentNumber;
		/// <summary>
		/// Tab index of the popup; the setter gives leaving tab 2 and entering tab 0 their own side
		/// effects.
		/// </summary>
		private int selectedTabItem;

		public DomainObjectModelViewBase SelectedControlStationSensor
		{
			get
			{
				return selectedControlStationSensor;
			}
			private set
			{
				// A new station clears the device first, so a device from the old station is never
				// kept. The rest of the setter runs even when the value is unchanged.
				if (selectedControlStationSensor != value)
				{
					if (selectedControlStationSensor is INotifyPropertyChanged oldSensor)
					{
						RemovePropertyChangeListener(oldSensor, SelectedControlStationRFSensor_PropertyChanged);
						RemovePropertyChangeListener(oldSensor, SelectedControlStationSensor_PropertyChanged);
					}
					selectedControlStationSensor = value;
					SelectedControlStationDevice = null;
				}
				// For a station with devices, the first device's sensor info decides whether to
				// watch AllButtonGroupCollection for RF and infrared sensors.
				if (selectedControlStationSensor is ControlStationModelView
					&& ((ControlStationModelView)SelectedControlStationSensor).DeviceModelViewCollection.Count > 0)
				{
					SensorInfo sensorInfo = ((ControlStationModelView)value).DeviceModelViewCollection[0].ModelInfo.FirstSensorInfo;
					if (sensorInfo != null)
					{
						if (sensorInfo.SensorTypes == SensorTypes.RFSensor
							|| sensorInfo.SensorTypes == SensorTypes.InfraredSensor)
						{
							// Removing before adding leaves exactly one subscription when the same
							// object is set again.
							RemovePropertyChangeListener((INotifyPropertyChanged)selectedControlStationSensor, SelectedControlStationRFSensor_PropertyChanged);
							AddPropertyChangeListener((INotifyPropertyChanged)selectedControlStationSensor, SelectedControlStationRFSensor_PropertyChanged);
						}
					}

					// If the same station is set again, so the device was not cleared, the device
					// is re-announced as it is. Otherwise the first device is chosen through the
					// setter, which publishes it and hooks its listeners.
					if (((ControlStationModelView)SelectedControlStationSensor).DeviceModelViewCollection.Contains(selectedControlStationDevice))
					{
						RaisePropertyChangedEvent("SelectedControlStationDevice");
						UIEventArgs args = new UIEventArgs(UIContext, selectedControlStationDevice);
						EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);
					}
					else
					{
						SelectedControlStationDevice = (ControlStationDeviceModelView)((ControlStationModelView)SelectedControlStationSensor).DeviceModelViewCollection[0];
					}
				}
				else if (selectedControlStationSensor is SensorModelView || selectedControlStationSensor is SensorGroupModelView)
				{
					RemovePropertyChangeListener((INotifyPropertyChanged)selectedControlStationSensor, SelectedControlStationSensor_PropertyChanged);
					AddPropertyChangeListener((INotifyPropertyChanged)selectedControlStationSensor, SelectedControlStationSensor_PropertyChanged);
					UIEventArgs args = new UIEventArgs(UIContext, value);
					EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);
				}
				// Raised on every set, changed or not, so bindings always refresh.
				RaisePropertyChangedEvent("SelectedControlStationSensor");
			}
		}

		public DomainObjectModelViewBase SelectedControlStationDevice
		{
			get
			{
				var controlStation = SelectedControlStationSensor as ControlStationModelView;
				// The getter can change state: with no device chosen it falls back to the
				// station's first device without raising PropertyChanged.
				if (selectedControlStationDevice == null
					&& controlStation != null
					&& controlStation.DeviceModelViewCollection.Count > 0)
				{
					selectedControlStationDevice = controlStation.DeviceModelViewCollection[0];
				}
				return selectedControlStationDevice;
			}
			set
			{
				// Only a real change re-raises, republishes and rehooks listeners.
				if (selectedControlStationDevice != value)
				{
					if (selectedControlStationDevice is ControlStationDeviceModelView oldDevice)
					{
						RemovePropertyChangeListener(oldDevice, controlStationDevice_PropertyChanged);
						oldDevice.ErrorOccurredOnCustomKeypadUpdate -= controlStationDevice_ErrorOccurredOnCustomKeypadUpdate;
					}
					selectedControlStationDevice = value;
					RaisePropertyChangedEvent("SelectedControlStationDevice");
					OnControlStationDeviceChange();
				}
			}
		}

		private void OnControlStationDeviceChange()
		{
			// Published for every device, null included; listeners are hooked only for a
			// ControlStationDeviceModelView.
			UIEventArgs args = new UIEventArgs(UIContext, selectedControlStationDevice);
			EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);

			if (selectedControlStationDevice is ControlStationDeviceModelView controlStationDevice)
			{
				RemovePropertyChangeListener(controlStationDevice, controlStationDevice_PropertyChanged);
				AddPropertyChangeListener(controlStationDevice, controlStationDevice_PropertyChanged);
				// Same remove-then-add pattern, so repeated selection never doubles the error
				// dialog.
				controlStationDevice.ErrorOccurredOnCustomKeypadUpdate -= controlStationDevice_ErrorOccurredOnCustomKeypadUpdate;
				controlStationDevice.ErrorOccurredOnCustomKeypadUpdate += controlStationDevice_ErrorOccurredOnCustomKeypadUpdate;
			}
		}

		private void controlStationDevice_ErrorOccurredOnCustomKeypadUpdate(object sender, EventArgs e)
		{
			MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CustomKeypadChangeNotAllowedMessage), false);
		}

		private void controlStationDevice_PropertyChanged(PropertyChangeEventArgs e)
		{
			switch (e.Value.PropertyName)
			{
				case "KeypadButtonModelViewCollection":
					{
						var controlStaton = e.Sender as ControlStationDeviceModelView;
						// Only custom QS keypads need the selected button checked again when their
						// button collection changes.
						if (controlStaton?.IsCustomQSKeypad ?? false)
						{
							SelectButtonForCustomKeypad(controlStaton);
						}
						break;
					}
				case "IsEngravingSupported":
					{
						var controlStaton = e.Sender as ControlStationDeviceModelView;
						// For a 4-button Pico, re-raising SelectedControlStationDevice makes
						// bindings read the engraving support flag again.
						if (controlStaton?.ModelInfo.Is4ButtonPico ?? false)
						{
							OnPropertyChanged(nameof(SelectedControlStationDevice));
						}
						break;
					}
			}
		}

		/// <summary>
		/// Keeps SelectedComponentNumber on a button that exists. With no buttons it becomes 0. If
		/// the current number is missing, it takes the lowest component number: buttons 3, 1, 5
		/// with selection 2 give 1. Otherwise it is left as it is, because a single button with a
		/// matching number is the same value.
		/// </summary>
		private void SelectButtonForCustomKeypad(ControlStationDeviceModelView controlStationDevice)
		{
			if (controlStationDevice.KeypadButtonModelViewCollection.Count == 0)
			{
				SelectedComponentNumber = 0;
			}
			else if (!controlStationDevice.KeypadButtonModelViewCollection.Any(keypad => keypad.ComponentNumber == SelectedComponentNumber))
			{
				if (controlStationDevice.KeypadButtonModelViewCollection.Count > 0)
				{
					SelectedComponentNumber = controlStationDevice.KeypadButtonModelViewCollection.OrderBy(keypadButton => keypadButton.ComponentNumber).ToList()[0].ComponentNumber;
				}
			}
			else if (controlStationDevice.KeypadButtonModelViewCollection.Count == 1)
			{
				SelectedComponentNumber = controlStationDevice.KeypadButtonModelViewCollection[0].ComponentNumber;
			}
		}

		/// <summary>
		/// Set only from the CustomEngravingSelected communication event.
		/// </summary>
		public bool IsCustomSelectedForEngraving
		{
			get
			{
				return isCustomSelectedForEngraving;
			}
			private set
			{
				if (IsCustomSelectedForEngraving != value)
				{
					isCustomSelectedForEngraving = value;
					RaisePropertyChangedEvent("IsCustomSelectedForEngraving");
				}
			}
		}

		public ushort SelectedComponentNumber
		{
			get
			{
				return selectedComponentNumber;
			}
			set
			{
				if (selectedComponentNumber != value)
				{
					selectedComponentNumber = value;
					RaisePropertyChangedEvent("SelectedComponentNumber");
				}
			}
		}

		public int SelectedTabItem
		{
			get
			{
				return selectedTabItem;
			}
			set
			{
				// Leaving tab 2 for any other tab calls SetDefaultEngraving on the device, when it
				// is a DeviceModelViewBase.
				if (selectedTabItem == 2 && value != selectedTabItem)
				{
					(SelectedControlStationDevice as DeviceModelViewBase)?.SetDefaultEngraving();
				}
				selectedTabItem = value;
				// Choosing tab 0 publishes both backlight preference events, even if tab 0 was
				// already selected.
				if (value == 0)
				{
					UICommunicationEventArgs args = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.DeviceBackLightIntensityPreferenceChanged);
					EventMessenger.PublishUICommunicationEvent(args);

					args = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.DeviceBackLightIntensityAndSoundPreferenceChanged);
					EventMessenger.PublishUICommunicationEvent(args);
				}
				RaisePropertyChangedEvent("SelectedTabItem");
			}
		}

		public ICommand DoneCommand { get; private set; }
		public ICommand ChangeCustomQSKeypadButtonTypeCommand { get; private set; }

		private void CloseProperties(object parameter)
		{
			// The popup is closed before the dialog-closed event goes out.
			ClosePopupView("DeviceLocationPropertiesView");
			EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(UICommunicationType.DevicePropertiesModalDialogClosed));
		}

		public ICommand ClearEngravingCommand { get; private set; }

		private void ClearEngraving(object parameters)
		{
			// After Yes, every device in the station is reset, not only the selected one; sensors
			// have nothing reset and nothing flagged.
			if (MessageDialogService.ShowYesNo(GetMessageForClearEngraving(), CustomDialogIcons.Warning) == CustomDialogResults.Yes)
			{
				ControlStationModelView controlStation = SelectedControlStationSensor as ControlStationModelView;
				if (controlStation != null)
				{
					foreach (DeviceModelViewBase deviceModel in controlStation.DeviceModelViewCollection)
					{
						((ControlStationDeviceModelView)deviceModel).ResetEngraving();
					}
					// Flags the project so its spelling-error count is recalculated after the
					// engraving text is gone.
					ProjectModelView.GetInstance.DoesSpellingErrorsCountNeedToBeUpdated = true;
				}
			}
		}

		private string GetMessageForClearEngraving()
		{
			string message = VisualIdManager.GetManager().GetString(I18NStringKey.EngravingClearConfirmation);
			// The all-stations wording is used when the selected device reports
			// IsButtonEngravingOptionsValid.
			if (SelectedControlStationDevice is ControlStationDeviceModelView deviceModel
				&& deviceModel.IsButtonEngravingOptionsValid)
			{
				message = VisualIdManager.GetManager().GetString(I18NStringKey.EngravingClearConfirmationForAllStations);
			}
			return message;
		}

		private SliderControlStationDeviceModelView SliderControlStationDeviceModelView
		{
			// Null unless the selected device is a slider device.
			get { return SelectedControlStationDevice as SliderControlStationDeviceModelView; }
		}

		public int NumberOfSliders
		{
			// Reads through SliderControlStationDeviceModelView with no null check.
			get { return SliderControlStationDeviceModelView.PropertiesModelView.NumberOfSliders; }
			set
			{
				int zonesCount = NumberOfSliders;
				if (zonesCount != value)
				{
					// Lowering the count asks about the sliders to be removed. If the user
					// declines, the async raise makes the bound control show the old count again.
					if (zonesCount > value && !AskForUnAssignDeleteZones(SliderControlStationDeviceModelView, zonesCount, zonesCount - value))
					{
						RaisePropertyChangedEventAsync("NumberOfSliders");
						return;
					}

					try
					{
						SliderControlStationDeviceModelView.PropertiesModelView.NumberOfSliders = value;
					}
					catch (PreValidationException pre)
					{
						MessageDialogService.ShowInformation(pre.Message);
						RaisePropertyChangedEventAsync("NumberOfSliders");
						return;
					}
					RaisePropertyChangedEvent("NumberOfSliders");
				}
			}
		}

		public bool IsMasterSliderVisible
		{
			// Always false, so the master slider control is never shown.
			get { return false; }
		}

		public int MasterSliderSelectedIndex
		{
			// 0 when the selected device is not a slider device.
			get { return (SliderControlStationDeviceModelView == null) ? 0 : SliderControlStationDeviceModelView.MasterSliderSelectedIndex; }
			set
			{
				if (MasterSliderSelectedIndex != value)
				{
					// Index value maps to slider value - 1, so index 0 is never checked against a
					// slider. If that slider has a zone, OK unassigns it (passing false) before
					// setting the index, and Cancel leaves the index as it was. Either way the
					// async raise refreshes the binding.
					if (value >= 1 && SliderControlStationDeviceModelView.ZoneControlUIModelViewCollection[value - 1].AssignedZone != null)
					{
						if (MessageDialogService.ShowOkCancel(VisualIdManager.GetManager().GetString(I18NStringKey.MasterSliderSelectionToggleZoneAssignment), CustomDialogIcons.Warning) == CustomDialogResults.OK)
						{
							SliderControlStationDeviceModelView.ZoneControlUIModelViewCollection[value - 1].UnassignZone(false);
							SliderControlStationDeviceModelView.MasterSliderSelectedIndex = value;
						}
						RaisePropertyChangedEventAsync("MasterSliderSelectedIndex");
						return;
					}
					SliderControlStationDeviceModelView.MasterSliderSelectedIndex = value;
					RaisePropertyChangedEventAsync("MasterSliderSelectedIndex");
				}
			}
		}

		/// <summary>
		/// Checks the last zonesToReduce sliders, counting down from the end. For 4 sliders reduced
		/// to 2, it checks indexes 3 and 2. For each slider with a zone it collects the first entry
		/// in that zone's AssociatedZoneControlUIModelViewCollection. With no assigned zones it
		/// returns true and shows no dialog.
		/// </summary>
		private bool AskForUnAssignDeleteZones(DeviceModelViewBase deviceModelViewBase, int zonesCount, int zonesToReduce)
		{
			bool result = true;
			bool zoneAssigned = false;

			List<ZoneControlUIModelView> slidersToBeDeleted = new List<ZoneControlUIModelView>();
			for (int deleteOffset = 0; deleteOffset < zonesToReduce; deleteOffset++)
			{
				if (deviceModelViewBase.ZoneControlUIModelViewCollection[zonesCount - deleteOffset - 1].AssignedZone != null)
				{
					zoneAssigned = true;
					ZoneControlUIModelView zoneToBeDeleted = deviceModelViewBase.ZoneControlUIModelViewCollection[zonesCount - deleteOffset - 1].AssignedZone.AssociatedZoneControlUIModelViewCollection[0];
					if (zoneToBeDeleted != null)
					{
						slidersToBeDeleted.Add(zoneToBeDeleted);
					}
				}
			}

			if (zoneAssigned)
			{
				TriStateDialogResult triStateDialogResult = MessageDialogService.ShowTriStateMessageBoxWithGrayButton(
					languageManager.GetString(I18NStringKey.AssignedZonesDataWillBeLostMessage),
					languageManager.GetString(I18NStringKey.CancelCaption),
					languageManager.GetString(I18NStringKey.EditZonesCaption),
					languageManager.GetString(I18NStringKey.ContinueCaption),
					languageManager.GetString(I18NStringKey.UseDefaultZonesCaption),
					CustomDialogIcons.Warning);
				// RedPlace unassigns the collected sliders (passing true) and goes ahead.
				if (triStateDialogResult == TriStateDialogResult.RedPlace)
				{
					foreach (ZoneControlUIModelView slider in slidersToBeDeleted)
					{
						slider.UnassignZone(true);
					}
				}
				// GrayPlace returns false and cancels the change. Any other result goes ahead
				// without unassigning anything.
				if (triStateDialogResult == TriStateDialogResult.GrayPlace)
				{
					result = false;
				}
			}
			return result;
		}

		protected override void ConfigureEventSubscriptions()
		{
			base.ConfigureEventSubscriptions();

			SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnObjectSelected);
			// The filter lets only bool payloads through, so the cast in
			// OnCustomSelectedInEngraving cannot fail.
			SubscribeToUICommunicationEvent<UICommunicationEvent>(OnCustomSelectedInEngraving, (UICommunicationType)QuantumResiUICommunicationType.CustomEngravingSelected,
				(args) => { return args.Data is bool; });
		}

		protected override void ConfigureCommands()
		{
			base.ConfigureCommands();
			DoneCommand = new DelegateCommand<object>(CloseProperties);
			// CanClearEngraving enables Clear only for an engraved station.
			ClearEngravingCommand = new DelegateCommand<object>(ClearEngraving, CanClearEngraving);
			ChangeCustomQSKeypadButtonTypeCommand = new DelegateCommand<object>(SelectedItemChanged);
		}

		private void OnObjectSelected(UIEventArgs args)
		{
			// Button selections are accepted only from this view's own context, and station or
			// sensor selections only from the Design context.
			if (args.UIContext == QuantumResiUIContext.DeviceLocationProperties
				&& args.Data is KeypadButtonModelView)
			{
				OnSelectedComponentNumberChanged(args);
			}
			else if (args.UIContext == UIContext.Design)
			{
				if (args.Data is ControlStationModelView || args.Data is SensorBaseModelView)
				{
					OnControlStationSelected(args);
				}
			}
		}

		private void SelectedItemChanged(object parameter)
		{
			// The parameter is the ComboBox itself; its DataContext carries the button's type
			// info.
			ComboBox cb = parameter as ComboBox;
			if (cb != null)
			{
				CustomKeypadButtonTypeInfo customKeypadButtonType = cb.DataContext as CustomKeypadButtonTypeInfo;
				if (customKeypadButtonType != null)
				{
					if (cb.SelectedItem is CustomKeypadButtonType newKeypadButtonType
						&& customKeypadButtonType.SelectedCustomButtonType != newKeypadButtonType)
					{
						if (AskForProgrammingDelete(customKeypadButtonType, newKeypadButtonType))
						{
							customKeypadButtonType.SelectedCustomButtonType = newKeypadButtonType;
						}
						else
						{
							// On refusal, re-raising SelectedCustomButtonType makes the combo box
							// show the stored type again.
							customKeypadButtonType.OnPropertyChanged(nameof(CustomKeypadButtonTypeInfo.SelectedCustomButtonType));
						}
					}
				}
			}
		}

		private bool AskForProgrammingDelete(CustomKeypadButtonTypeInfo customKeypadButtonTypeInfo, CustomKeypadButtonType newKeypadButtonType)
		{
			// Defaults to allowing the change. Prompts appear only when
			// ProductType.IsQuantumResiOrRadioRa3 returns true.
			var isDeleteProgrammingFlagged = true;
			if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() == true)
			{
				if (customKeypadButtonTypeInfo.IsProgrammed)
				{
					// A programmed button changes type only after OK.
					isDeleteProgrammingFlagged = CustomDialogResults.OK == MessageDialogService.ShowOkCancel(VisualIdManager.GetManager().GetString(I18NStringKey.ChangingCustomQSKeypadButtonByDeletingProgramming),
						CustomDialogIcons.Warning, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DeleteButtonProgramming_Confirmation));
				}
				else if(newKeypadButtonType == CustomKeypadButtonType.Scene && customKeypadButtonTypeInfo.ParentDevice.ControlStationModelView.ColorFinish == ColorFinish.Silver)
                {
					// An unprogrammed button switched to Scene on a Silver finish station goes
					// through the base warning instead.
					isDeleteProgrammingFlagged = base.WarnUserOnPropertyChange(I18NStringKey.ChangeCustomButtonToSceneType, I18NStringKey.ChangeToCustomButtonSceneWarningMessage);
				}
			}

			return isDeleteProgrammingFlagged;
		}

		private bool CanClearEngraving(object obj)
		{
			bool result = false;
			// True only for a control station with button or faceplate engraving; false for
			// sensors and for no selection.
			ControlStationModelView controlStation = SelectedControlStationSensor as ControlStationModelView;
			if (controlStation != null)
			{
				if (controlStation.IsEngraved || controlStation.IsFaceplateEngraved)
				{
					result = true;
				}
			}
			return result;
		}

		private void OnControlStationSelected(UIEventArgs args)
		{
			// The previous selection is kept to compare appearance after the switch.
			DomainObjectModelViewBase oldControlStationSensor = SelectedControlStationSensor;
			SelectedControlStationSensor = (DomainObjectModelViewBase)args.Data;
			// Slider bindings read through the device, so they are refreshed when a simple base
			// slider becomes selected.
			if (SelectedControlStationDevice is ControlStationDeviceModelView device
				&& device.DeviceType.Equals(ControlStationDeviceType.SimpleBaseSlider))
			{
				RaisePropertyChangedEvent("NumberOfSliders");
				RaisePropertyChangedEvent("MasterSliderSelectedIndex");
			}
			// Each new selection returns to tab 0. This fires the backlight events and resets
			// engraving if tab 2 was open.
			if(SelectedTabItem != 0)
			{
				SelectedTabItem = 0;
			}
			// ModelInfo is re-raised when switching between sensors of different appearance, or
			// away from a sensor group with a secondary sensor. Through the ModelInfo listener,
			// this can also run RefreshSelectedSensor.
			if (args.Data is SensorModelView && oldControlStationSensor is SensorModelView
				&& ((SensorModelView)SelectedControlStationSensor).ModelAppearance != ((SensorModelView)oldControlStationSensor).ModelAppearance
				|| (oldControlStationSensor is SensorGroupModelView && ((SensorGroupModelView)oldControlStationSensor).HasSecondarySensor && args.Data != oldControlStationSensor))
			{
				SelectedControlStationSensor.OnPropertyChanged("ModelInfo");
			}
		}

		private void OnSelectedComponentNumberChanged(UIEventArgs args)
		{
			KeypadButtonSelected((KeypadButtonModelView)args.Data);
		}

		private void OnCustomSelectedInEngraving(UICommunicationEventArgs args)
		{
			IsCustomSelectedForEngraving = ((bool)args.Data);
		}

		private void SelectedControlStationSensor_PropertyChanged(PropertyChangeEventArgs e)
		{
			if (e.Value.PropertyName == "ModelInfo")
			{
				RefreshSelectedSensor();
			}
		}

		private void SelectedControlStationRFSensor_PropertyChanged(PropertyChangeEventArgs e)
		{
			if (e.Value.PropertyName == "AllButtonGroupCollection")
			{
				RefreshSelectedSensor();
			}
		}

		private void RefreshSelectedSensor()
		{
			// Setting null and then the same object forces the setter to run fully again. On the
			// way through null the device selection is cleared and listeners are hooked again.
			DomainObjectModelViewBase controlStationSensor = SelectedControlStationSensor;
			SelectedControlStationSensor = null;
			SelectedControlStationSensor = controlStationSensor;
		}

		public void KeypadButtonSelected(KeypadButtonModelView buttonModel)
		{
			// The device is set first, so the component number refers to a button on that device.
			// Subscribers get the button model itself.
			SelectedControlStationDevice = buttonModel.ParentModelView;
			SelectedComponentNumber = buttonModel.ComponentNumber;
			UICommunicationEventArgs args = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.EngravingSlotSelectionChange, buttonModel);
			EventMessenger.PublishUICommunicationEvent(args);
		}

		public void FaceplateEngravingTextBoxSelected(uint engravingSlotNumber, DomainObjectModelViewBase selectedDevice)
		{
			// A null or unchanged device keeps the current one. A new one is written to the field
			// directly: it is published and its listeners are hooked, but no PropertyChanged is
			// raised for it.
			if (selectedDevice != null && selectedControlStationDevice != selectedDevice)
            {
				selectedControlStationDevice = selectedDevice;
				OnControlStationDeviceChange();
            }
			UICommunicationEventArgs args = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.EngravingSlotSelectionChange, engravingSlotNumber);
			EventMessenger.PublishUICommunicationEvent(args);
		}

		public void ButtonEngravingTextBoxSelected(uint buttonEngravingSlotNumber)
		{
			// Only announces the slot; the selected device and button stay as they are.
			UICommunicationEventArgs args = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.ButtonEngravingSlotSelectionChange, buttonEngravingSlotNumber);
			EventMessenger.PublishUICommunicationEvent(args);
		}
	}
}
