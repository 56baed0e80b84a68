/*
 * Backs the equipment properties screen for the enclosure chosen through an ObjectSelectedEvent in
 * the equipment-location context. Selecting an enclosure swaps listeners and raises change
 * notifications for the bound properties. Most panel setters pass the requested value to
 * DevicePropertiesChangeHandler and then either store it or re-raise the property so the view
 * shows the stored value again. For a CoolMaster enclosure, the first switch leg's fixture is
 * watched and its set-point limits are copied to the other legs. Occupancy sensor values are kept
 * in local fields, loaded from device, area or project settings, and written to the device only
 * when edited.
 */
using Autofac;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.QuantumResi.Design
{
	/// <summary>ViewModel class for Equipment Properties view.</summary>
	public class EquipmentPropertiesViewModel : ViewModelBase
	{
		/// <summary>Gets the selected EnclosureModelView.</summary>
		public EnclosureModelView SelectedEnclosureModelView
		{
			get => selectedEnclosureModelView;
			private set
			{
				// Only a real change swaps listeners and refreshes the panel bindings. The RF
				// channel and sensor refreshes after this block run even when the same enclosure
				// is selected again.
				if (selectedEnclosureModelView != value)
				{
					// Detaches from the outgoing CoolMaster enclosure's first device: its switch
					// leg collection, and the fixture of its first switch leg, whose set-point
					// limits are the ones copied to the other legs.
					if (selectedEnclosureModelView != null
						&& selectedEnclosureModelView.EnclosureType == EnclosureType.CoolMaster
						&& selectedEnclosureModelView.DeviceModelViewCollection.Count > 0)
					{
						RemoveCollectionChangeListener(selectedEnclosureModelView.DeviceModelViewCollection[0].SwitchLegControllerModelViewCollection, CoolMasterSwitchLegControllerModelViewCollection_CollectionChanged);
						RemovePropertyChangeListener(selectedEnclosureModelView.DeviceModelViewCollection[0].SwitchLegControllerModelViewCollection[0].AssociatedZone.AssignedFixtureModelView, AssignedFixtureModelView_PropertyChanged);
					}

					if (selectedEnclosureModelView != null)
					{
						RemovePropertyChangeListener(selectedEnclosureModelView, SelectedEnclosureModelView_PropertyChanged);
					}

					selectedEnclosureModelView = value;
					// The incoming CoolMaster enclosure gets the same pair of listeners. Set-point
					// edits on its first leg's fixture then reach the other legs, and removing
					// that leg moves the watch to the next one.
					if (selectedEnclosureModelView != null && selectedEnclosureModelView.EnclosureType == EnclosureType.CoolMaster)
					{
						AddCollectionChangeListener(selectedEnclosureModelView.DeviceModelViewCollection[0].SwitchLegControllerModelViewCollection, CoolMasterSwitchLegControllerModelViewCollection_CollectionChanged);
						AddPropertyChangeListener(selectedEnclosureModelView.DeviceModelViewCollection[0].SwitchLegControllerModelViewCollection[0].AssociatedZone.AssignedFixtureModelView, AssignedFixtureModelView_PropertyChanged);
					}

					// Feeder and the CoolMaster flag are bound for every enclosure type, so they
					// refresh on every change of selection.
					RaisePropertyChangedEvent("Feeder");
					RaisePropertyChangedEvent("SelectedEnclosureModelView");
					RaisePropertyChangedEvent("IsSelectedEnclosureCoolMaster");
					// The full list of panel bindings is re-read only when the new enclosure is a
					// power panel.
					if (selectedEnclosureModelView != null
						&& selectedEnclosureModelView.EnclosureType.IsAPowerPanel())
					{
						RaisePropertyChangedForPowerPanelProperties();
					}
					// Removing before adding keeps a reselected enclosure from getting a second
					// handler.
					RemovePropertyChangeListener(SelectedEnclosureModelView, SelectedEnclosureModelView_PropertyChanged);
					AddPropertyChangeListener(SelectedEnclosureModelView, SelectedEnclosureModelView_PropertyChanged);
				}
				// These run outside the change check. Even reselecting the same enclosure rereads
				// the RF channel list, the model and the default channel, and reloads sensor
				// settings from the device, area or project.
				RaisePropertyChangedEvent("RFChannelNumbers");
				RaisePropertyChangedEvent("SelectedModel");
				RaisePropertyChangedEvent("RFChannelNumber");
				RaisePropertyChangedEvent("DefaultRFChannel");
				InitializeSensorSettings();
			}
		}

		/// <summary>Get voltage for Alternate Wiring Option, only if Generic panelselected.</summary>
		private void SelectedEnclosureModelView_PropertyChanged(PropertyChangeEventArgs e)
		{
			// Maps each property change raised by the selected enclosure model view to the
			// bindings and defaults that depend on it.
			switch (e.Value.PropertyName)
			{
				case "PowerPanelModelSolution":
					// A new panel model solution can change every panel value, so all panel
					// bindings are re-read.
					RaisePropertyChangedForPowerPanelProperties();
					break;

				case "AssignedSwitchLegsCount":
				// Assigned loads and generic voltage both feed the generic voltage binding. The
				// generic voltage is also one of the three conditions for keeping the alternate
				// wiring voltage.
				case "GenericPanelVoltage":
					RaisePropertyChangedForGenericPanelProperty("SelectedGenericPanelVoltage");
					SetAlternateWiringVoltageToDefaultValue();
					break;

				case "VoltageBreakerSizePair":
				// Voltage pair and feed type matter here only through the alternate wiring check.
				case "PowerPanelFeedType":
					SetAlternateWiringVoltageToDefaultValue();
					break;

				case "IsJBoxModel":
					// A change of the JBox flag is followed by rereading the model and the RF
					// channel shown in the view.
					RaisePropertyChangedEventAsync("SelectedModel");
					RaisePropertyChangedEventAsync("RFChannelNumber");
					break;
			}
		}


		/// <summary>Gets the set point difference</summary>
		public byte HeatCoolSetPointDifference
		{
			// Reads the delta from the first switch leg's fixture only. The setter keeps every leg
			// equal, so the first leg stands for all of them.
			get => SelectedEnclosureModelView.DeviceModelViewCollection[0].SwitchLegControllerModelViewCollection[0].AssociatedZone
				.AssignedFixtureModelView.SetPointHeatCoolDelta;
			set
			{
				// The comparison uses the first leg's value, so a value equal to it writes
				// nothing, even if other legs hold something else.
				if (SelectedEnclosureModelView.DeviceModelViewCollection[0].SwitchLegControllerModelViewCollection[0].AssociatedZone
				.AssignedFixtureModelView.SetPointHeatCoolDelta != value)
				{
					// Writes the same delta to every switch leg of the first device. For example,
					// choosing 5 sets each leg's fixture delta to 5.
					foreach (SwitchLegControllerModelView switchLeg in SelectedEnclosureModelView.DeviceModelViewCollection[0].SwitchLegControllerModelViewCollection)
					{
						switchLeg.AssociatedZone.AssignedFixtureModelView.SetPointHeatCoolDelta = value;
					}
					OnPropertyChanged();
				}
			}
		}

		/// <summary>The Minimum Run time values list</summary>
		public ReadOnlyCollection<byte> MinimumRuntimeValuesList => minimumRuntimeValuesList;

		/// <summary>The Minimum Off time values list</summary>
		public ReadOnlyCollection<byte> MinimumOffTimeValuesList => minimumOffTimeValuesList;

		/// <summary>The Operating Temp offset values list</summary>
		public ReadOnlyCollection<sbyte> OperatingTemperatureOffsetValuesList => operatingTemperatureOffsetValuesList;

		/// <summary>The Heat Cool On values list</summary>
		public ReadOnlyCollection<byte> HeatCoolOnValuesList => heatCoolOnValuesList;

		/// <summary>The Heat Cool delta values list</summary>
		public ReadOnlyCollection<byte> HeatCoolDeltaValuesList => heatCoolDeltaValuesList;

		/// <summary>
		/// Drives the CoolMaster-only parts of the view, and is raised on each change of selection.
		/// </summary>
		public bool IsSelectedEnclosureCoolMaster => SelectedEnclosureModelView.EnclosureType == EnclosureType.CoolMaster;

		/// <summary>Command triggered when the select combobox loses focus (this can mean also when the keyboard focuses on another element within the control).</summary>
		public ICommand HeatCoolSetPointDifferenceComboBoxLostFocusCommand { get; private set; }

		/// <summary>ConfigureCommands virtual method implementation</summary>
		protected override void ConfigureCommands()
		{
			// Base commands are set up first, then the HVAC and sensor commands that the view
			// binds to.
			base.ConfigureCommands();
			ConfigureHVACCommands();
			SensorSettingsApplyToAreaCommand = new DelegateCommand<object>(SensorSettingsApplyToArea);
			SensorSettingsApplyToProjectCommand = new DelegateCommand<object>(SensorSettingsApplyToProject);
		}

		/// <summary>Configures QuantumPowerPanelsViewModel for event subscriptions</summary>
		protected override void ConfigureEventSubscriptions()
		{
			base.ConfigureEventSubscriptions();

			// Only selections in the equipment-location properties context whose data is an
			// EnclosureModelView reach the callback, so the cast there always yields an enclosure.
			SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnEquipmentLocationSelected,
			args => args.UIContext == QuantumResiUIContext.EquipmentLocationProperties
				&& args.Data is EnclosureModelView);
		}

		/// <summary>Call back for Equipment Location selected event</summary>
		/// <param name="args">The object containing Equipment Location selected event data.</param>
		private void OnEquipmentLocationSelected(UIEventArgs args)
		{
			// Going through the property setter swaps listeners and raises all dependent
			// notifications. The plugin power supply binding is refreshed separately.
			SelectedEnclosureModelView = args.Data as EnclosureModelView;
			this.OnPropertyChanged("IsGettingPowerFromDeviceSpecificPluginPowerSupply");
		}

		/// <summary>Configures the HVAC commands</summary>
		private void ConfigureHVACCommands()
		{
			// The command parameter carries whether keyboard focus is still inside the combo box.
			HeatCoolSetPointDifferenceComboBoxLostFocusCommand = new DelegateCommand<object>(HeatCoolSetPointDifferenceComboBoxLostFocus);
		}

		/// <summary>Handles the lost focus event by requesting an update to bindings with UpdateSource.</summary>
		/// <param name="isKeyboardFocusWithin">True/false if the keyboard focus is within the control.</param>
		private void HeatCoolSetPointDifferenceComboBoxLostFocus(object isKeyboardFocusWithin)
		{
			// The parameter must be a boxed bool. Only when focus has fully left the control is
			// the delta re-read, so the box shows the stored delta again.
			if (!(bool)isKeyboardFocusWithin)
			{
				RaisePropertyChangedEventAsync("HeatCoolSetPointDifference");
			}
		}

		/// <summary>Updates the channel number.</summary>
		/// <param name="channelNumber">The channel number.</param>
		private void UpdateChannelNumber(byte channelNumber)
		{
			// Defaults to true so that, with no activated wireless sensor, the new channel is
			// applied without asking.
			bool warningDialogueShown = true;
			// Nothing happens when the first device has no RF controller or already uses the
			// requested channel.
			if (SelectedEnclosureModelView.DeviceModelViewCollection[0].RFController is RFControllerModelView rfController && rfController.RFChannelNumber != channelNumber)
			{
				var enclosureDeviceModelView = SelectedEnclosureModelView.DeviceModelViewCollection[0] as EnclosureDeviceModelView;
				if (enclosureDeviceModelView.HasActivatedWirelessSensor)
				{
					// With activated wireless sensors the user must confirm. Declining leaves both
					// the channel and the sensors as they are.
					warningDialogueShown = WarnUserOnPropertyChange(I18NStringKey.QUMR_PROGDEVICE_CHANGE_CHANNEL_CONT_OPERATION);
				}
				if (warningDialogueShown)
				{
					// Setting the channel and deactivating the wireless sensors always happen
					// together, whether or not any sensor was activated.
					rfController.RFChannelNumber = channelNumber;
					enclosureDeviceModelView.DeactivateWirelessSensors();
				}
			}
		}

		/// <summary>
		/// Keeps the set-point watch on whichever switch leg is first. When index 0 is removed, the
		/// leg that moved into index 0 gets the fixture listener.
		/// </summary>
		private void CoolMasterSwitchLegControllerModelViewCollection_CollectionChanged(CollectionChangeEventArgs e)
		{
			if (e.Value.Action == NotifyCollectionChangedAction.Remove)
			{
				SwitchLegControllerModelViewCollection switchLegControllerModelViewCollection = e.Sender as SwitchLegControllerModelViewCollection;
				// Removals at other indexes, or a removal that leaves an empty collection or a
				// first leg without a zone, attach nothing.
				if (e.Value.OldStartingIndex == 0
					&& switchLegControllerModelViewCollection.Count > 0
					&& switchLegControllerModelViewCollection[0].AssociatedZone != null)
				{
					AddPropertyChangeListener(switchLegControllerModelViewCollection[0].AssociatedZone.AssignedFixtureModelView, AssignedFixtureModelView_PropertyChanged);
				}
			}
		}

		/// <summary>
		/// Copies the min and max cool and heat set points from the first switch leg's fixture to
		/// every other leg of the same third-party device, one property per event.
		/// </summary>
		private void AssignedFixtureModelView_PropertyChanged(PropertyChangeEventArgs e)
		{
			var fixtureModelView = e.Sender as FixtureModelView;
			if (fixtureModelView.AssignedSwitchLegModelView.SwitchLegControllerAssignedTo != null)
			{
				// The device is found through the sending fixture's switch leg, not through the
				// selected enclosure.
				ThirdPartyDeviceModelView enclosureModelView = fixtureModelView.AssignedSwitchLegModelView.SwitchLegControllerAssignedTo.ParentModelView as ThirdPartyDeviceModelView;
				// Skip(1) leaves out the first leg, which is the source. With a single leg,
				// nothing is copied.
				foreach (SwitchLegControllerModelView switchLeg in enclosureModelView.SwitchLegControllerModelViewCollection.Skip(1))
				{
					switch (e.Value.PropertyName)
					{
						case "MinCoolSetpoint":
							// Example: raising MinCoolSetpoint to 18 on the first leg sets
							// MinCoolSetpoint to 18 on legs two onward, and leaves the other
							// limits untouched.
							switchLeg.AssociatedZone.AssignedFixtureModelView.MinCoolSetpoint = enclosureModelView.SwitchLegControllerModelViewCollection[0].AssociatedZone.AssignedFixtureModelView.MinCoolSetpoint;
							break;

						case "MaxCoolSetpoint":
							switchLeg.AssociatedZone.AssignedFixtureModelView.MaxCoolSetpoint = enclosureModelView.SwitchLegControllerModelViewCollection[0].AssociatedZone.AssignedFixtureModelView.MaxCoolSetpoint;
							break;

						case "MinHeatSetpoint":
							switchLeg.AssociatedZone.AssignedFixtureModelView.MinHeatSetpoint = enclosureModelView.SwitchLegControllerModelViewCollection[0].AssociatedZone.AssignedFixtureModelView.MinHeatSetpoint;
							break;

						case "MaxHeatSetpoint":
							switchLeg.AssociatedZone.AssignedFixtureModelView.MaxHeatSetpoint = enclosureModelView.SwitchLegControllerModelViewCollection[0].AssociatedZone.AssignedFixtureModelView.MaxHeatSetpoint;
							break;
					}
				}
			}
			// A deleted fixture is detached here, because the collection handler only attaches the
			// listener to the new first leg.
			if (e.Value.PropertyName == "IsDeleted")
			{
				RemovePropertyChangeListener(fixtureModelView, AssignedFixtureModelView_PropertyChanged);
			}
		}
		/// <summary>The selected model view</summary>
		private EnclosureModelView selectedEnclosureModelView;

		/// <summary>The Minimum Run time values list</summary>
		private ReadOnlyCollection<byte> minimumRuntimeValuesList = GetByteCollectionBetweenMinMaxValues(MIN_MINIMUM_RUNTIME, MAX_MINIMUM_RUNTIME, 1);

		/// <summary>The Minimum Off time values list</summary>
		private ReadOnlyCollection<byte> minimumOffTimeValuesList = GetByteCollectionBetweenMinMaxValues(MIN_MINIMUM_OFFTIME, MAX_MINIMUM_OFFTIME, 1);

		/// <summary>The Operating Temp offset values list</summary>
		private ReadOnlyCollection<sbyte> operatingTemperatureOffsetValuesList = GetSignedByteCollectionBetweenMinMaxValues(MIN_OPERATING_TEMPERATURE_OFFSET, MAX_OPERATING_TEMPERATURE_OFFSET, 1);

		/// <summary>The Heat Cool On values list</summary>
		private ReadOnlyCollection<byte> heatCoolOnValuesList = GetByteCollectionBetweenMinMaxValues(MIN_HEAT_COOL_DELTA_STAGE_ON, MAX_HEAT_COOL_DELTA_STAGE_ON, 1);
		
		/// <summary>The Heat Cool delta values list</summary>
		private ReadOnlyCollection<byte> heatCoolDeltaValuesList = GetByteCollectionBetweenMinMaxValues(MIN_HEAT_COOL_DELTA, MAX_HEAT_COOL_DELTA, 1);

		/// <summary>Gets byte types collection between value ranges</summary>
		/// <param name="minValue">Start value of collection</param>
		/// <param name="maxValue">End value of collection</param>
		/// <param name="offset">Value to use between collection items.</param>
		/// <returns>Collection object</returns>
		public static ReadOnlyCollection<byte> GetByteCollectionBetweenMinMaxValues(byte minValue, byte maxValue, byte offset)
		{
			// Builds a combo box value list of every value from min to max, stepping by offset.
			// For example, 3 to 15 with step 1 gives the 13 values 3, 4, ..., 15.
			Collection<byte> byteValuesCollection = null;
			if (minValue <= maxValue
				&& offset > 0)
			{
				byteValuesCollection = new Collection<byte>();
				// The counter is an int, so a max of 255 ends the loop instead of wrapping around,
				// and Convert.ToByte only ever sees values up to max.
				for (int i = minValue; i <= maxValue; i = i + offset)
				{
					byteValuesCollection.Add(Convert.ToByte(i));
				}
			}
			return new ReadOnlyCollection<byte>(byteValuesCollection);
		}

		/// <summary>
		/// Signed version of the same builder. The operating temperature offset list from -5 to 5
		/// with step 1 holds 11 values, with 0 in the middle.
		/// </summary>
		public static ReadOnlyCollection<sbyte> GetSignedByteCollectionBetweenMinMaxValues(sbyte minValue, sbyte maxValue, sbyte offset)
		{
			Collection<sbyte> byteValuesCollection = null;
			if (minValue <= maxValue
				&& offset > 0)
			{
				byteValuesCollection = new Collection<sbyte>();
				// The int counter avoids sbyte wrap-around past 127. Each value stays within min
				// and max, so Convert.ToSByte does not overflow.
				for (int i = minValue; i <= maxValue; i = i + offset)
				{
					byteValuesCollection.Add(Convert.ToSByte(i));
				}
			}
			return new ReadOnlyCollection<sbyte>(byteValuesCollection);
		}

		/// <summary>
		/// Inclusive bounds of the lists built above. For example, minimum run time 1 to 9 gives
		/// nine choices, minimum off time 5 to 9 gives five, and heat-cool stage-on 1 to 8 gives
		/// eight.
		/// </summary>
		internal const byte MIN_MINIMUM_RUNTIME = 1;
		internal const byte MAX_MINIMUM_RUNTIME = 9;
		internal const byte MIN_MINIMUM_OFFTIME = 5;
		internal const byte MAX_MINIMUM_OFFTIME = 9;
		internal const sbyte MIN_OPERATING_TEMPERATURE_OFFSET = -5;
		internal const sbyte MAX_OPERATING_TEMPERATURE_OFFSET = 5;
		internal const byte MIN_HEAT_COOL_DELTA = 3;
		internal const byte MAX_HEAT_COOL_DELTA = 15;
		internal const byte MIN_HEAT_COOL_DELTA_STAGE_ON = 1;
		internal const byte MAX_HEAT_COOL_DELTA_STAGE_ON = 8;
		internal const byte MIN_HEAT_COOL_DELTA_STAGE_OFF = 0;
		internal const byte MAX_HEAT_COOL_DELTA_STAGE_OFF = 8;

		/// <summary>Gets the serial number.</summary>
		public string SelectedModelNumber
		{
			get => SelectedEnclosureModelView.ModelNumber;

			set
			{
				// The requested model number goes to the panel matcher together with the current
				// solution's model number. It is stored only if the matcher returns true;
				// otherwise the async raise makes the combo box show the unchanged number again.
				if (DevicePropertiesChangeHandler.SetMatchingPowerPanelModel(new PowerPanelPropertyChangeArguments(PowerPanelProperty.ModelNumber, value, SelectedEnclosureModelView.PowerPanelModelSolution.ModelNumber), SelectedEnclosureModelView))
				{
					SelectedEnclosureModelView.ModelNumber = value;
					RaisePropertyChangedForGenericPanelProperty("SelectedModelNumber");
				}
				else
				{
					RaisePropertyChangedEventAsync("SelectedModelNumber");
				}
			}
		}

		/// <summary>Gets the selected model.</summary>
		public ModelInfoObjectBase SelectedModel
		{
			// Both reading and writing go through the first device's properties model view.
			get => SelectedEnclosureModelView.DeviceModelViewCollection[0].PropertiesModelView.SelectedModel;

			set
			{
				I18NStringKey messageText;
				if (SelectedModel != value && DevicePropertiesChangeHandler.CanChangeQSMModel(value as ModelInfo, SelectedEnclosureModelView, out messageText))
				{
					// A null message means the change needs no confirmation. Otherwise the user
					// must press the change button, and declining keeps the old model.
					if (messageText == null || AskUserOnPropertyChange(messageText, I18NStringKey.QUMR_PROGDEVICE_CHANGE_BUTTON_TEXT))
					{
						SelectedEnclosureModelView.DeviceModelViewCollection[0].PropertiesModelView.SelectedModel = value;
					}
					// These raises run whether or not the user confirmed, so a declined change
					// reverts in the view, and the channel list follows the model now in place.
					RaisePropertyChangedEventAsync("SelectedModel");
					RaisePropertyChangedEventAsync("RFChannelNumbers");
					RaisePropertyChangedEventAsync("RFChannelNumber");

					// After each permitted model change, the enclosure is told to re-raise its
					// power supply and power pack counts for sensors.
					SelectedEnclosureModelView.OnPropertyChanged("PowerSupplyCountForPartitionSensors");
					SelectedEnclosureModelView.OnPropertyChanged("PowerPacksCountForOccupancySensors");
				}
			}
		}

		/// <summary>Gets the available RF channel numbers.</summary>
		public IEnumerable<ChannelInfo> RFChannelNumbers =>
			RFChannelInfoDataProvider.GetProvider().GetRFChannels(SelectedEnclosureModelView.ModelInfo.EnclosureDeviceInfo.RFFrequency).OrderBy(p => Convert.ToDouble(p.Frequency, System.Globalization.NumberFormatInfo.InvariantInfo)).Distinct();

		/// <summary>The default channel number</summary>
		public byte DefaultRFChannel => RFChannelInfoDataProvider.GetProvider().GetDefaultRFChannelForFrequencyType(SelectedEnclosureModelView.ModelInfo.EnclosureDeviceInfo.RFFrequency);

		/// <summary>Gets or sets the RF Channel Number.</summary>
		public byte? RFChannelNumber
		{
			// Null when the first device has no RF controller, so the view can show no channel.
			get => SelectedEnclosureModelView.DeviceModelViewCollection[0].RFController != null ? (byte?)SelectedEnclosureModelView.DeviceModelViewCollection[0].RFController.RFChannelNumber : null;
			set
			{
				// Without an RF controller the value is ignored and nothing is raised.
				if (SelectedEnclosureModelView.DeviceModelViewCollection[0].RFController != null)
				{
					// UpdateChannelNumber may ask the user first, and the async raise then shows
					// whichever channel was kept.
					UpdateChannelNumber((byte)value);
					RaisePropertyChangedEventAsync("RFChannelNumber");
				}
			}
		}

		/// <summary>Gets or sets the current panel size.</summary>
		public PowerPanelSize SelectedPanelSize
		{
			get
			{
				return SelectedEnclosureModelView.PanelSize;
			}
			set
			{
				// Size and the current solution's size go to SetMatchingPowerPanelModel, and the
				// size is stored only when it returns true.
				if (DevicePropertiesChangeHandler.SetMatchingPowerPanelModel(new PowerPanelPropertyChangeArguments(PowerPanelProperty.PanelSize, value, SelectedEnclosureModelView.PowerPanelModelSolution.PanelSize), SelectedEnclosureModelView))
				{
					SelectedEnclosureModelView.PanelSize = value;
					// Raised only for generic power panels; for other panel types this call raises
					// nothing.
					RaisePropertyChangedForGenericPanelProperty("SelectedPanelSize");
				}
				else
				{
					// A rejected size is not stored. Raising the name makes the view read back the
					// current size.
					RaisePropertyChangedEventAsync("SelectedPanelSize");
				}
			}
		}

		/// <summary>Gets or sets the selected maximum number of loads.</summary>
		public int SelectedLoads
		{
			get
			{
				return SelectedEnclosureModelView.MaximumLoadsSupported;
			}
			set
			{
				// Maximum loads follow the same accept-or-revert pattern, compared against the
				// solution's maximum loads supported.
				if (DevicePropertiesChangeHandler.SetMatchingPowerPanelModel(new PowerPanelPropertyChangeArguments(PowerPanelProperty.MaximumLoadsSupported, value, SelectedEnclosureModelView.PowerPanelModelSolution.MaximumLoadsSupported), SelectedEnclosureModelView))
				{
					SelectedEnclosureModelView.MaximumLoadsSupported = value;
					RaisePropertyChangedForGenericPanelProperty("SelectedLoads");
				}
				else
				{
					RaisePropertyChangedEventAsync("SelectedLoads");
				}
			}
		}

		/// <summary>Gets or sets the current Dimming Modules.</summary>
		public int SelectedDimmingModules
		{
			get
			{
				// The module count getters return 0 when no enclosure is selected, unlike most
				// other getters here.
				if (SelectedEnclosureModelView != null)
				{
					return SelectedEnclosureModelView.DimmingModuleCount;
				}

				return 0;
			}

			set
			{
				// Only a changed count is sent to the matcher, and its result is ignored. The
				// count is not written here; the async raise reads back whatever count the
				// enclosure then reports.
				if (SelectedEnclosureModelView.DimmingModuleCount != value)
				{
					DevicePropertiesChangeHandler.SetMatchingPowerPanelModel(new PowerPanelPropertyChangeArguments(PowerPanelProperty.DimmingModuleCount, value, SelectedEnclosureModelView.PowerPanelModelSolution.DimmingModuleCount), SelectedEnclosureModelView);
				}

				RaisePropertyChangedEventAsync("SelectedDimmingModules");
			}
		}

		/// <summary>Gets or sets the current XPModules.</summary>
		public int SelectedXPModules
		{
			get
			{
				if (SelectedEnclosureModelView != null)
				{
					return SelectedEnclosureModelView.XPModuleCount;
				}

				return 0;
			}

			set
			{
				// Same pattern as the dimming modules: the matcher acts, and the view rereads the
				// XP module count.
				if (SelectedEnclosureModelView.XPModuleCount != value)
				{
					DevicePropertiesChangeHandler.SetMatchingPowerPanelModel(new PowerPanelPropertyChangeArguments(PowerPanelProperty.XPModuleCount, value, SelectedEnclosureModelView.PowerPanelModelSolution.XPModuleCount), SelectedEnclosureModelView);
				}

				RaisePropertyChangedEventAsync("SelectedXPModules");
			}
		}

		/// <summary>
		/// Gets or sets the number of adaptive modules
		/// </summary>
		public int SelectedAdaptiveModules
		{
			get
			{
				if (SelectedEnclosureModelView != null)
				{
					return SelectedEnclosureModelView.AdaptiveModuleCount;
				}

				return 0;
			}

			set
			{
				if (SelectedEnclosureModelView.AdaptiveModuleCount != value)
				{
					DevicePropertiesChangeHandler.SetMatchingPowerPanelModel(new PowerPanelPropertyChangeArguments(PowerPanelProperty.AdaptiveModuleCount, value, SelectedEnclosureModelView.PowerPanelModelSolution.AdaptiveModuleCount), SelectedEnclosureModelView);
				}

				RaisePropertyChangedEventAsync("SelectedAdaptiveModules");
			}
		}

		/// <summary>
		/// Gets or sets the number of ELV Modules
		/// </summary>
		public int SelectedELVModules
		{
			get
			{
				if (SelectedEnclosureModelView != null)
				{
					return SelectedEnclosureModelView.ELVModuleCount;
				}

				return 0;
			}

			set
			{
				if (SelectedEnclosureModelView.ELVModuleCount != value)
				{
					DevicePropertiesChangeHandler.SetMatchingPowerPanelModel(new PowerPanelPropertyChangeArguments(PowerPanelProperty.ELVModuleCount, value, SelectedEnclosureModelView.PowerPanelModelSolution.ELVModuleCount), SelectedEnclosureModelView);
				}

				RaisePropertyChangedEventAsync("SelectedELVModules");
			}
		}

		/// <summary>
		/// Gets or sets the number of fan speed modules
		/// </summary>
		public int SelectedFanSpeedModules
		{
			get
			{
				if (SelectedEnclosureModelView != null)
				{
					return SelectedEnclosureModelView.FanSpeedModuleCount;
				}
				return 0;
			}
			set
			{
				if (SelectedEnclosureModelView.FanSpeedModuleCount != value)
				{
					DevicePropertiesChangeHandler.SetMatchingPowerPanelModel(new PowerPanelPropertyChangeArguments(PowerPanelProperty.FanSpeedModuleCount, value, SelectedEnclosureModelView.PowerPanelModelSolution.FanSpeedModuleCount), SelectedEnclosureModelView);
				}
				RaisePropertyChangedEventAsync("SelectedFanSpeedModules");
			}
		}

		/// <summary>
		/// Gets or sets the number of Motor Control Roller Shade (MCRS)Modules 
		/// </summary>
		public int SelectedMotorModules
		{
			get
			{
				if (SelectedEnclosureModelView != null)
				{
					return SelectedEnclosureModelView.MotorModuleCount;
				}

				return 0;
			}
			set
			{
				if (SelectedEnclosureModelView.MotorModuleCount != value)
				{
					DevicePropertiesChangeHandler.SetMatchingPowerPanelModel(new PowerPanelPropertyChangeArguments(PowerPanelProperty.MotorModuleCount, value, SelectedEnclosureModelView.PowerPanelModelSolution.MotorModuleCount), SelectedEnclosureModelView);
				}

				RaisePropertyChangedEventAsync("SelectedMotorModules");
			}
		}

		/// <summary>
		/// Gets or sets the type of the modular panel.
		/// </summary>
		/// <value>The type of the modular panel.</value>
		public PanelType SelectedModularPanelType
		{
			get
			{
				return SelectedEnclosureModelView.PanelType;
			}
			set
			{
				// Unlike the module counts, nothing is sent or raised when the type is unchanged,
				// and the matcher's result is not checked.
				if (SelectedModularPanelType != value)
				{
					DevicePropertiesChangeHandler.SetMatchingPowerPanelModel(new PowerPanelPropertyChangeArguments(PowerPanelProperty.PanelType, value, SelectedEnclosureModelView.PowerPanelModelSolution.PanelType), SelectedEnclosureModelView);
					RaisePropertyChangedEventAsync("SelectedModularPanelType");
				}
			}
		}

		/// <summary>Gets or sets the current circuit selector.</summary>
		public KeyValuePair<int, string> SelectedCircuitSelector
		{
			get
			{
				return SelectedEnclosureModelView.CircuitSelectors;
			}
			set
			{
				// Only the key of the pair is matched, against the total links supported. The
				// whole pair is stored on success.
				if (DevicePropertiesChangeHandler.SetMatchingPowerPanelModel(new PowerPanelPropertyChangeArguments(PowerPanelProperty.TotalLinksSupported, value.Key, SelectedEnclosureModelView.PowerPanelModelSolution.TotalLinksSupported), SelectedEnclosureModelView))
				{
					SelectedEnclosureModelView.CircuitSelectors = value;
					RaisePropertyChangedForGenericPanelProperty("SelectedCircuitSelector");
				}
				else
				{
					RaisePropertyChangedEventAsync("SelectedCircuitSelector");
				}
			}
		}

		/// <summary>Gets or sets the current has circuit breaker.</summary>
		public bool HasCircuitBreaker
		{
			get
			{
				return SelectedEnclosureModelView.HasCircuitBreaker;
			}
			set
			{
				// On success the flag is stored, and this setter raises no notification of its
				// own.
				if (DevicePropertiesChangeHandler.SetMatchingPowerPanelModel(new PowerPanelPropertyChangeArguments(PowerPanelProperty.CircuitBreaker, value, SelectedEnclosureModelView.PowerPanelModelSolution.HasCircuitBreaker), SelectedEnclosureModelView))
				{
					SelectedEnclosureModelView.HasCircuitBreaker = value;
				}
				else
				{
					RaisePropertyChangedEventAsync("HasCircuitBreaker");
				}
			}
		}

		/// <summary>Gets or sets the current NEMA rated status.</summary>
		public bool IsNemaRated
		{
			get
			{
				return SelectedEnclosureModelView.IsNemaRated;
			}
			set
			{
				if (DevicePropertiesChangeHandler.SetMatchingPowerPanelModel(new PowerPanelPropertyChangeArguments(PowerPanelProperty.IsNemaRated, value, SelectedEnclosureModelView.PowerPanelModelSolution.IsNemaRated), SelectedEnclosureModelView))
				{
					SelectedEnclosureModelView.IsNemaRated = value;
					RaisePropertyChangedForGenericPanelProperty("IsNemaRated");
				}
				else
				{
					RaisePropertyChangedEventAsync("IsNemaRated");
				}
			}
		}

		/// <summary>Gets or sets the voltage and breaker size pair for the selected panel.</summary>
		public VoltageBreakerSizePair SelectedVoltageBreakerSizePair
		{
			get
			{
				return SelectedEnclosureModelView.VoltageBreakerSizePair;
			}
			set
			{
				// Only the voltage, converted to its int value, is matched against the supported
				// voltage. The breaker size in the pair plays no part in that check.
				if (DevicePropertiesChangeHandler.SetMatchingPowerPanelModel(new PowerPanelPropertyChangeArguments(PowerPanelProperty.SupportedVoltage, (int)value.Voltage, SelectedEnclosureModelView.PowerPanelModelSolution.SupportedVoltage), SelectedEnclosureModelView))
				{
					SelectedEnclosureModelView.VoltageBreakerSizePair = value;
				}
				else
				{
					RaisePropertyChangedEventAsync("SelectedVoltageBreakerSizePair");
				}
				// Runs whether or not the pair was accepted: the alternate wiring voltage is
				// rechecked and the voltage-dependent bindings are re-read.
				SetAlternateWiringVoltageToDefaultValue();
				RaisePropertyChangedEvent("IsElvDimmingModuleSupported");
				RaisePropertyChangedEvent("AvailableModules");
				RaisePropertyChangedEvent("ShowCEOption");
			}
		}

		/// <summary>Gets or sets the current CE Device status.</summary>
		public bool IsCEDevice
		{
			get => SelectedEnclosureModelView.IsCEDevice;
			set
			{
				if (DevicePropertiesChangeHandler.SetMatchingPowerPanelModel(new PowerPanelPropertyChangeArguments(PowerPanelProperty.IsCEDevice, value, SelectedEnclosureModelView.PowerPanelModelSolution.IsCEDevice), SelectedEnclosureModelView))
				{
					SelectedEnclosureModelView.IsCEDevice = value;
				}
				else
				{
					RaisePropertyChangedEventAsync("IsCEDevice");
				}
			}
		}

		/// <summary>Specifies whether the CE Option should be visible</summary>
		public bool ShowCEOption => SelectedVoltageBreakerSizePair.Voltage.HasCECounterpart();

		/// <summary>Gets or sets the current panel feed.</summary>
		public PowerPanelFeed SelectedFeed
		{
			get
			{
				return SelectedEnclosureModelView.PowerPanelFeed;
			}
			set
			{
				if (DevicePropertiesChangeHandler.SetMatchingPowerPanelModel(new PowerPanelPropertyChangeArguments(PowerPanelProperty.PowerPanelFeed, value, SelectedEnclosureModelView.PowerPanelModelSolution.PowerPanelFeed), SelectedEnclosureModelView))
				{
					SelectedEnclosureModelView.PowerPanelFeed = value;
					RaisePropertyChangedForGenericPanelProperty("SelectedFeed");
				}
				else
				{
					RaisePropertyChangedEventAsync("SelectedFeed");
				}
			}
		}

		/// <summary>Gets or sets the selected Alternate Wiring Voltage.</summary>
		public VoltageTypes SelectedAlternateWiringVoltage
		{
			get
			{
				return SelectedEnclosureModelView.AlternateWiringVoltage;
			}
			set
			{
				// Stores without raising. SetAlternateWiringVoltageToDefaultValue raises the name
				// itself after assigning.
				if (value != SelectedEnclosureModelView.AlternateWiringVoltage)
				{
					SelectedEnclosureModelView.AlternateWiringVoltage = value;
				}
			}
		}

		/// <summary>Gets or sets the GenericPanelVoltage.</summary>
		public VoltageTypes SelectedGenericPanelVoltage
		{
			get
			{
				return SelectedEnclosureModelView.GenericPanelVoltage;
			}
			set
			{
				// The voltage is checked against loads already assigned to the panel. A refusal
				// keeps the stored voltage and reverts the view.
				if (!DevicePropertiesChangeHandler.ValidateGenericPanelVoltageWithAssignLoads(value, SelectedEnclosureModelView))
				{
					RaisePropertyChangedEventAsync("SelectedGenericPanelVoltage");
				}
				else
				{
					SelectedEnclosureModelView.GenericPanelVoltage = value;
				}
				// Rechecked after either outcome, since a 120 V generic voltage is one of the
				// three conditions for keeping the alternate wiring voltage.
				SetAlternateWiringVoltageToDefaultValue();
			}
		}

		/// <summary>Gets or sets the selected feed type.</summary>
		public PowerPanelFeedType SelectedFeedType
		{
			get
			{
				return SelectedEnclosureModelView.PowerPanelFeedType;
			}
			set
			{
				if (DevicePropertiesChangeHandler.SetMatchingPowerPanelModel(new PowerPanelPropertyChangeArguments(PowerPanelProperty.PowerPanelFeedType, value, SelectedEnclosureModelView.PowerPanelModelSolution.PowerPanelFeedType), SelectedEnclosureModelView))
				{
					SelectedEnclosureModelView.PowerPanelFeedType = value;
					RaisePropertyChangedForGenericPanelProperty("SelectedFeedType");
				}
				else
				{
					RaisePropertyChangedEventAsync("SelectedFeedType");
				}
				// A double feed is another of those conditions, so the check also runs after each
				// feed type attempt.
				SetAlternateWiringVoltageToDefaultValue();
			}
		}

		/// <summary>Gets or sets the current custom breaker size.</summary>
		public int SelectedCustomBreakerSize
		{
			get
			{
				return SelectedEnclosureModelView.CustomBreakerSize;
			}
			set
			{
				if (DevicePropertiesChangeHandler.SetMatchingPowerPanelModel(new PowerPanelPropertyChangeArguments(PowerPanelProperty.BreakerSize, value, SelectedEnclosureModelView.PowerPanelModelSolution.CustomBreakerSize), SelectedEnclosureModelView))
				{
					SelectedEnclosureModelView.CustomBreakerSize = value;
					RaisePropertyChangedForGenericPanelProperty("SelectedCustomBreakerSize");
				}
				else
				{
					RaisePropertyChangedEventAsync("SelectedCustomBreakerSize");
				}
			}
		}

		/// <summary>Gets or sets the custom breaker size.</summary>
		public string GenericPanelCustomBreakerSize
		{
			get
			{
				// Text form of the custom breaker size for a text box; for example, 20 shows as
				// "20".
				return SelectedCustomBreakerSize.ToString();
			}
			set
			{
				int customBreakerSize;
				// Accepts any non-negative whole number: "20" sets 20 and "0" sets 0. Input such
				// as "-1", "2.5" or "abc" throws PreValidationException with the invalid-input key
				// and changes nothing.
				if (int.TryParse(value, out customBreakerSize)
						&& customBreakerSize >= 0)
				{
					// Goes through SelectedCustomBreakerSize, so the panel matcher still decides
					// whether the size is kept.
					SelectedCustomBreakerSize = customBreakerSize;
				}
				else
				{
					throw new PreValidationException(I18NStringKey.GENERICS_INVALID_INPUT);
				}
				OnPropertyChanged();
			}
		}

		/// <summary>Gets or sets the feed size</summary>
		public string FeedSize
		{
			get
			{
				return SelectedEnclosureModelView.FeedSize.ToString();
			}
			set
			{
				int feedSize;
				// Same parsing rule as the custom breaker size, but the feed size is written
				// straight to the enclosure without the panel matcher.
				if (int.TryParse(value, out feedSize)
						&& feedSize >= 0)
				{
					SelectedEnclosureModelView.FeedSize = feedSize;
				}
				else
				{
					throw new PreValidationException(I18NStringKey.GENERICS_INVALID_INPUT);
				}
				OnPropertyChanged();
			}
		}

		public string Feeder
		{
			get => SelectedEnclosureModelView.Feeder;
			set
			{
				// Stored and raised only when the text differs.
				if (Feeder != value)
				{
					SelectedEnclosureModelView.Feeder = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>Gets or sets the AIC rating.</summary>
		public string AICRating
		{
			get
			{
				return SelectedEnclosureModelView.AICRating.ToString();
			}
			set
			{
				int aicRating;
				// AIC rating and SCCR use the same non-negative integer rule and are stored
				// without matching.
				if (int.TryParse(value, out aicRating)
						&& aicRating >= 0)
				{
					SelectedEnclosureModelView.AICRating = aicRating;
				}
				else
				{
					throw new PreValidationException(I18NStringKey.GENERICS_INVALID_INPUT);
				}
				OnPropertyChanged();
			}
		}

		/// <summary>Gets or sets the SCCR.</summary>
		public string SCCR
		{
			get
			{
				return SelectedEnclosureModelView.SCCR.ToString();
			}
			set
			{
				int sccr;
				if (int.TryParse(value, out sccr)
						&& sccr >= 0)
				{
					SelectedEnclosureModelView.SCCR = sccr;
				}
				else
				{
					throw new PreValidationException(I18NStringKey.GENERICS_INVALID_INPUT);
				}
				OnPropertyChanged();
			}
		}

		/// <summary>Gets or sets the Model Number.</summary>
		public string ModelNumber
		{
			get => SelectedEnclosureModelView.ModelNumber;
			set
			{
				// Writes the model number directly, without the panel matcher that
				// SelectedModelNumber uses.
				if (ModelNumber != value)
				{
					SelectedEnclosureModelView.ModelNumber = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>Gets or sets the panel comments.</summary>
		public string Comments
		{
			get => SelectedEnclosureModelView.Comments;
			set
			{
				if (Comments != value)
				{
					SelectedEnclosureModelView.Comments = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>Gets or sets the number of Circuit Selector Buttons.</summary>
		public int NumberOfCircuitSelectors
		{
			get => SelectedEnclosureModelView.NumberOfCircuitSelectors;
			set
			{
				// Here the comparison value is the enclosure's own selector count, not the model
				// solution's.
				if (DevicePropertiesChangeHandler.SetMatchingPowerPanelModel(new PowerPanelPropertyChangeArguments(PowerPanelProperty.NumberOfCircuitSelectors, value, SelectedEnclosureModelView.NumberOfCircuitSelectors), SelectedEnclosureModelView))
				{
					// The enclosure may refuse the count with a PreValidationException. Link-node
					// assignment errors lead to an unassign prompt; any other error is shown to
					// the user.
					try
					{
						SelectedEnclosureModelView.NumberOfCircuitSelectors = value;
						RaisePropertyChangedForGenericPanelProperty("NumberOfCircuitSelectors");
					}
					catch (PreValidationException preValidationException)
					{
						switch (preValidationException.BusinessRulesErrorCodeEnum)
						{
							case BusinessRulesErrorCodeEnum.ENCLOSURE_UNASSIGN_BEFORE_DELETE_LINK_NODE:
							case BusinessRulesErrorCodeEnum.VALIDATE_PROPERTY_LINKNODE_UNASSIGN:
								// Both codes concern a link node assignment. The user can unassign
								// the node, after which the same count is applied again.
								UnAssignGenericPanelAfterConfirmation(value);
								break;
							default:
								// Display error message to user.
								MessageDialogService.ShowError(preValidationException.Message);
								break;
						}
					}
				}
				else
				{
					RaisePropertyChangedEventAsync("NumberOfCircuitSelectors");
				}
			}
		}

		/// <summary>Raises Property Changed event for all Power Panel Properties.</summary>
		private void RaisePropertyChangedForPowerPanelProperties()
		{
			// Re-reads every panel binding synchronously. A new panel property must be added to
			// this list to refresh on selection and on solution changes.
			RaisePropertyChangedEvent("SelectedPanelSize");
			RaisePropertyChangedEvent("SelectedModelNumber");
			RaisePropertyChangedEvent("SelectedVoltageBreakerSizePair");
			RaisePropertyChangedEvent("SelectedCircuitSelector");
			RaisePropertyChangedEvent("HasCircuitBreaker");
			RaisePropertyChangedEvent("IsNemaRated");
			RaisePropertyChangedEvent("SelectedLoads");
			RaisePropertyChangedEvent("SelectedFeed");
			RaisePropertyChangedEvent("SelectedFeedType");
			RaisePropertyChangedEvent("SelectedCustomBreakerSize");
			RaisePropertyChangedEvent("GenericPanelCustomBreakerSize");
			RaisePropertyChangedEvent("SelectedDimmingModules");
			RaisePropertyChangedEvent("SelectedELVModules");
			RaisePropertyChangedEvent("SelectedFanSpeedModules");
			RaisePropertyChangedEvent("SelectedMotorModules");
			RaisePropertyChangedEvent("SelectedXPModules");
			RaisePropertyChangedEvent("SelectedAdaptiveModules");
			RaisePropertyChangedEvent("SelectedModularPanelType");
			RaisePropertyChangedEvent("ModelNumber");
			RaisePropertyChangedEvent("NumberOfCircuitSelectors");
			RaisePropertyChangedEvent("FeedSize");
			RaisePropertyChangedEvent("SelectedGenericPanelVoltage");
			RaisePropertyChangedEvent("AICRating");
			RaisePropertyChangedEvent("SCCR");
			RaisePropertyChangedEvent("SelectedAlternateWiringVoltage");
			RaisePropertyChangedEvent("IsCEDevice");
			RaisePropertyChangedEvent("Comments");
		}

		/// <summary>Raises the Property Changed event for generic Powerpanel specific properties.</summary>
		private void RaisePropertyChangedForGenericPanelProperty(string propertyName)
		{
			// Filters change events down to generic power panels only.
			if (SelectedEnclosureModelView.EnclosureType == EnclosureType.GenericPowerPanel)
			{
				RaisePropertyChangedEvent(propertyName);
			}
		}

		/// <summary>Sets alternate wiring voltage to default value.</summary>
		private void SetAlternateWiringVoltageToDefaultValue()
		{
			// Enclosures that are not power panels are skipped.
			if (SelectedEnclosureModelView.EnclosureType.IsAPowerPanel())
			{
				// The alternate wiring voltage is kept only when the pair voltage is 120 V, the
				// generic voltage is 120 V and the feed is double. For example, a 277 V pair, or a
				// single feed at 120 V, resets it to the default electronic low voltage.
				if (SelectedVoltageBreakerSizePair.Voltage != VoltageTypes.OneHundredTwentyVolts || SelectedGenericPanelVoltage != VoltageTypes.OneHundredTwentyVolts || SelectedFeedType != PowerPanelFeedType.Double)
				{
					SelectedAlternateWiringVoltage = VoltageTypes.VoltsDefaultElectronicLowVoltage;
					RaisePropertyChangedEvent("SelectedAlternateWiringVoltage");
				}
			}
		}

		/// <summary>Prompts the user to unassign Generic Panel for panel size 0, to continue to apply the panel size.</summary>
		/// <param name="value">The value.</param>
		private void UnAssignGenericPanelAfterConfirmation(int value)
		{
			// Any answer other than Continue reverts the view.
			if (MessageDialogService.ShowContinueCancel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GENERIC_PANEL_UNASSIGN), null,
				CustomDialogProminentButton.Custom2 /* Cancel */, CustomDialogIcons.Warning) == CustomDialogResults.Continue)
			{
				// The link node that made the assignment is taken from the enclosure's first
				// switchable link device and unassigned from its link.
				LinkNodeModelView linkNodeModelView = SelectedEnclosureModelView.DeviceModelViewCollection.First(dmv => dmv.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.SwitchableLink).LinkNodeResponsibleForLinkAssignment;
				linkNodeModelView.LinkAssignedTo.UnassignLinkNode(linkNodeModelView, true);
				// With the node unassigned, the count that was refused before is applied again.
				SelectedEnclosureModelView.NumberOfCircuitSelectors = value;
				RaisePropertyChangedForGenericPanelProperty("NumberOfCircuitSelectors");
			}
			else
			{
				RaisePropertyChangedEventAsync("NumberOfCircuitSelectors");
			}
		}


		/// <summary>ReadOnlyCollection of ELVModule supported VoltageTypes values.</summary>
		private ReadOnlyCollection<VoltageTypes> SupportedVoltagesForELVModule = new List<VoltageTypes> { VoltageTypes.Volts265_277, VoltageTypes.ThreeHundredFortySevenVolts, VoltageTypes.VoltageMulti, VoltageTypes.TwoHundredFortyVolts }.AsReadOnly();

		/// <summary>Gets a Boolean value indicating whether ELV Dimming Module is selected.</summary>
		public bool IsElvDimmingModuleSupported => SupportedVoltagesForELVModule.Contains(SelectedVoltageBreakerSizePair.Voltage);

		private IList<MotionSensitivityType> motionSenstivityTypes;

		/// <summary>Gets the motion senstivity types.</summary>
		public IList<MotionSensitivityType> MotionSenstivityTypes
		{
			get
			{
				// Built on first access from all enum values, in ascending numeric order, and
				// reused afterwards; the sensor mode list below works the same way.
				if (motionSenstivityTypes == null)
				{
					motionSenstivityTypes = Enum.GetValues(typeof(MotionSensitivityType)).OfType<MotionSensitivityType>().ToList();
				}

				return motionSenstivityTypes;
			}
		}

		private IList<SensorModeType> sensorModeTypes;

		/// <summary>Gets the sensor mode types.</summary>
		public IList<SensorModeType> SensorModeTypes
		{
			get
			{
				if (sensorModeTypes == null)
				{
					sensorModeTypes = Enum.GetValues(typeof(SensorModeType)).OfType<SensorModeType>().ToList();
				}

				return sensorModeTypes;
			}
		}

		private IList<ushort> timeoutInMinutesOptions;

		/// <summary>Gets the available options for timeout in minutes.</summary>
		public IList<ushort> TimeoutInMinutesOptions
		{
			get
			{
				if (timeoutInMinutesOptions == null)
				{
					// Timeout choices are the whole minutes 1 to 30, giving 30 entries.
					timeoutInMinutesOptions = Enumerable.Range(1, 30).Select(n => (ushort)n).ToList();
				}

				return timeoutInMinutesOptions;
			}
		}

		/// <summary>
		/// Both commands push the current device settings further up, to the device's area or to
		/// the whole project.
		/// </summary>
		public ICommand SensorSettingsApplyToAreaCommand { get; set; }

		public ICommand SensorSettingsApplyToProjectCommand { get; set; }

		/// <summary>
		/// Local copies of the sensor settings shown in the view; InitializeSensorSettings fills
		/// them without writing to the device.
		/// </summary>
		private ushort selectedSensorTimeout;

		private MotionSensitivityType selectedSensorSensitivity;

		private SensorModeType selectedSensorModeType;

		/// <summary>Gets or sets the selected sensor timeout in minutes.</summary>
		public ushort SelectedSensorTimeout
		{
			// Returns the local copy, not the device value. It follows the device only through
			// InitializeSensorSettings and the setters.
			get => selectedSensorTimeout;
			set
			{
				// A change first makes sure the device owns its own settings, then writes the
				// value to the device and to the local field in one assignment.
				if (selectedSensorTimeout != value)
				{
					var device = SelectedEnclosureModelView.DeviceModelViewCollection[0].Device as EnclosureDevice;
					// Must run before the write below, because the device's settings may still be
					// null. In that case they are seeded from the area, or from the project when
					// the area has none.
					AddSensorSettingsToDeviceIfNotAlreadyAdded();
					device.SensorSettings.TimeoutInMinutes = selectedSensorTimeout = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>The selected sensor mode type</summary>
		public SensorModeType SelectedSensorModeType
		{
			get => selectedSensorModeType;
			set
			{
				if (selectedSensorModeType != value)
				{
					var device = SelectedEnclosureModelView.DeviceModelViewCollection[0].Device as EnclosureDevice;
					AddSensorSettingsToDeviceIfNotAlreadyAdded();
					device.SensorSettings.SensorModeType = selectedSensorModeType = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>The selected sensor sensitivity</summary>
		public MotionSensitivityType SelectedSensorSensitivity
		{
			get => selectedSensorSensitivity;
			set
			{
				if (selectedSensorSensitivity != value)
				{
					AddSensorSettingsToDeviceIfNotAlreadyAdded();
					(SelectedEnclosureModelView.DeviceModelViewCollection[0].Device as EnclosureDevice).SensorSettings.Sensitivity = selectedSensorSensitivity = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Gives the device its own settings the first time one is edited, seeded from the area's
		/// settings or, if the area has none, from the project's.
		/// </summary>
		private void AddSensorSettingsToDeviceIfNotAlreadyAdded()
		{
			var device = SelectedEnclosureModelView.DeviceModelViewCollection[0].Device as EnclosureDevice;
			if (device.SensorSettings == null)
			{
				device.ApplySensorSettings(SelectedEnclosureModelView.AreaModelView.Area.SensorSettings ?? Project.Fetch().SensorSettings);
			}
		}

		private void SensorSettingsApplyToProject(object obj)
		{
			var sensorDevice = SelectedEnclosureModelView.DeviceModelViewCollection[0].Device as EnclosureDevice;
			// The device's own settings are used if present; otherwise the area's settings are
			// pushed to the project.
			Project.Fetch().ApplySensorSettings(sensorDevice.SensorSettings ?? SelectedEnclosureModelView.AreaModelView.Area.SensorSettings);
			MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.QSFECIRRUSAP_SENSOR_SETTINGS_APPLIED_SUCCESSFULLY));
		}

		private void SensorSettingsApplyToArea(object obj)
		{
			var sensorDevice = SelectedEnclosureModelView.DeviceModelViewCollection[0].Device as EnclosureDevice;
			// Pushes the device's settings to its area, or the area's or project's settings when the
			// device has none.
			SelectedEnclosureModelView.AreaModelView.Area.ApplySensorSettings(sensorDevice.SensorSettings ?? SelectedEnclosureModelView.AreaModelView.Area.SensorSettings ?? Project.Fetch().SensorSettings);
			MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.QSFECIRRUSAP_SENSOR_SETTINGS_APPLIED_SUCCESSFULLY));
		}

		private void InitializeSensorSettings()
		{
			var device = SelectedEnclosureModelView.DeviceModelViewCollection.FirstOrDefault()?.Device as EnclosureDevice;
			// Values are loaded only for devices whose class supports local occupancy. For other
			// devices, or an enclosure with no device, the fields keep their previous values.
			if (device != null && device.DeviceClassType.IsLocalOccupancySupported())
			{
				Area area = SelectedEnclosureModelView.AreaModelView.Area;
				// Precedence is device, then area, then project, matching the seeding used when
				// settings are edited.
				var sensorSettings = device.SensorSettings ??
				area.SensorSettings ??
				Project.Fetch().SensorSettings;

				// Backing fields are set directly so loading does not run the setters, which would
				// copy settings onto the device just for viewing it.
				selectedSensorModeType = sensorSettings.SensorModeType;
				selectedSensorTimeout = sensorSettings.TimeoutInMinutes;
				selectedSensorSensitivity = sensorSettings.Sensitivity;

				// The view is told about all three values after they are loaded.
				OnPropertyChanged("SelectedSensorModeType");
				OnPropertyChanged("SelectedSensorTimeout");
				OnPropertyChanged("SelectedSensorSensitivity");
			}
		}
	}
}
