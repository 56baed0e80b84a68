/*
 * Tracks which programmable item of an enclosure device is selected: a contact-closure input (CCI)
 * or an IR keypad button, chosen through SelectedDisplayMode. When the device changes or the
 * Program tab is selected, SelectFirstProgrammableItem refreshes the available modes and picks a
 * first item. The item-change overrides detach and attach a listener on the selected CCI's sensor
 * collection, and give a new item a programming model if it has none. Sensor-collection changes
 * and switching to device programming republish the current item as an ObjectSelectedEvent. After
 * user confirmation, the clear command resets every CCI's preset assignments and name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Main;
using WpfCore = Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class EnclosureDeviceButtonSelectorViewModel : ProgrammableButtonSelectorViewModel
	{
		public EnclosureDeviceButtonSelectorViewModel(): base()
		{
		}

		public ICommand SelectedKeypadButtonChangedCommand { get; private set; }

	    protected override void OnObjectSelected(WpfCore.Events.UIEventArgs args)
		{
            // Reacts only to the application-level context announcing the Program main tab; every
            // selection still reaches the base handler afterwards.
            if (args.UIContext == WpfCore.UIContext.Application && args.Data is ApplicationMainTab && ((ApplicationMainTab)args.Data) == ApplicationMainTab.Program)
            {
                OnSelectingProgramTab(args);
            }
            base.OnObjectSelected(args);
		}

		protected override void ConfigureCommands()
		{
			base.ConfigureCommands();
			// The parameter is the ButtonInfoId of the chosen IR button, or null to pick the first
			// one.
			SelectedKeypadButtonChangedCommand = new WpfCore.DelegateCommand<uint?>(SelectedKeypadButtonChanged);
		}

		protected override void OnProgrammableItemChanged()
		{
			base.OnProgrammableItemChanged();
			// Only a non-null selection gets a programming model; clearing the selection does
			// nothing further here.
			if (SelectedProgrammableItem != null)
			{
				SetProgrammingModel();
			}
		}

        protected override bool OnBeforeProgrammableItemChanged(IProgrammableItemModelView newValue)
        {
			// Detaches the listener from the outgoing CCI so that only the current item's sensor
			// changes republish a selection; returning true always lets the change go ahead.
			if(SelectedProgrammableItem is ContactClosureInputSensorConnectionModelView)
			{
				RemoveCollectionChangeListener(((ContactClosureInputSensorConnectionModelView)SelectedProgrammableItem).SensorModelViewCollection, OnProgrammableItem_SensorCollection_Changed);
			}

			return true;
        }

		protected override void OnSelectedDeviceChanged()
		{
			base.OnSelectedDeviceChanged();
			// The collection is computed from SelectedDevice, so bindings are told to re-read it
			// before the first item is chosen.
			RaisePropertyChangedEvent("SelectedDeviceSensorConnectionModelViewCollection");
			SelectFirstProgrammableItem();
		}

		public override bool IsDeviceTypeSupported(DomainObjectModelViewBase tobeSelectedDevice)
		{
			var device = tobeSelectedDevice as EnclosureDeviceModelView;
			// The device type is cast to EnclosureDeviceType, and only the types accepted by
			// IsEnclosureDeviceSupported pass.
			return (device != null && base.IsDeviceTypeSupported(tobeSelectedDevice) && IsEnclosureDeviceSupported((InfoObjects.ModelInfo.EnclosureDeviceType)(device.DeviceType)));
		}

		protected override void ClearCustomProgrammingAndEngraving(ProgrammableItemModelViewBase programmableItem)
		{
			ClearCCIInputCustomProgramming(programmableItem);
		}

        protected override void ClearCustomProgrammingAndEngraving(object nullParameter)
		{
			// Does nothing unless the device has custom programming, engraving or a custom CCI
			// name, so an unchanged device never shows the confirmation.
			if (SelectedDevice != null && (SelectedDevice.IsDeviceHasCustomProgrammingOrEngraving || SelectedDevice.IsDeviceHasAnyCustomCCIName))
			{
                if (ConfirmFromUser(I18NStringKey.programming_UI_ProgrammingDialogMessage_ResetDeviceToDefaultProgramming))
				{
                    // The foreach casts each entry, so the collection must contain only
                    // ContactClosureInputSensorConnectionModelView items.
                    foreach (ContactClosureInputSensorConnectionModelView cciSensorConMV in SelectedDevice.CCISensorConnectionModelViewCollection)
					{
						if (cciSensorConMV.ProgrammingModelView != null)
						{
							cciSensorConMV.ProgrammingModelView.ClearPresetAssignments();
						}
						// Names are reset even for inputs that have no programming model.
						cciSensorConMV.ResetNameToDefault();
					}
                    if (Singleton<WpfCore.Clipboard>.Instance.CurrentClipboardObject == SelectedDevice)
					{
                        Singleton<WpfCore.Clipboard>.Instance.ClearClipboard();
					}
				}
			}
		}

		/// <summary>
		/// The processor-class types in the first group are always supported. The wall-station and
		/// keypad types in the second group are supported only when
		/// ProductType.IsQuantumOrMyRoomProduct() is true. Any other type is not supported.
		/// </summary>
		private static bool IsEnclosureDeviceSupported(InfoObjects.ModelInfo.EnclosureDeviceType enclosureDeviceType)
		{
			var isSupported = false;

			switch (enclosureDeviceType)
			{
				case InfoObjects.ModelInfo.EnclosureDeviceType.Processor:
				case InfoObjects.ModelInfo.EnclosureDeviceType.HomeWorksAdapter:
				case InfoObjects.ModelInfo.EnclosureDeviceType.Sivoia_QS:
				case InfoObjects.ModelInfo.EnclosureDeviceType.Sivoia_QS_Wireless:
				case InfoObjects.ModelInfo.EnclosureDeviceType.Sivoia_QS_SW4CH_1P:
				case InfoObjects.ModelInfo.EnclosureDeviceType.JaceMini:
					{
						isSupported = true;
						break;
					}
				case InfoObjects.ModelInfo.EnclosureDeviceType.Quantum_Processor_Wall_Station_2_Button:
				case InfoObjects.ModelInfo.EnclosureDeviceType.Quantum_Processor_Wall_Station_3_Button:
				case InfoObjects.ModelInfo.EnclosureDeviceType.Quantum_Processor_Wall_Station_4_Button:
				case InfoObjects.ModelInfo.EnclosureDeviceType.GrafikeyeCONTROL_4_Button:
				case InfoObjects.ModelInfo.EnclosureDeviceType.GrafikeyeCONTROL_7_Button:
				case InfoObjects.ModelInfo.EnclosureDeviceType.HOMEWORKS_W_4_BUTTON:
				case InfoObjects.ModelInfo.EnclosureDeviceType.HOMEWORKS_W_2_BUTTON:
				case InfoObjects.ModelInfo.EnclosureDeviceType.HOMEWORKS_W_7_BUTTON:
				case InfoObjects.ModelInfo.EnclosureDeviceType.Quantum_Processor_Wall_Station_1_Button:
				case InfoObjects.ModelInfo.EnclosureDeviceType.Quantum_Processor_Wall_Station_5_Button:
					if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
					{
						isSupported = true;
					}
					break;
				default:
					break;
			}
			return isSupported;
		}

	    private int selectedIRDatagridIndex;
	    /// <summary>
	    /// The grid row of the selected IR button, kept in step by SetProgrammableItemForIRButton.
	    /// </summary>
	    public int SelectedIRDatagridIndex
		{
			get { return selectedIRDatagridIndex; }
			set
			{
				selectedIRDatagridIndex = value;
				RaisePropertyChangedEvent("SelectedIRDatagridIndex");
			}
		}

		private ControlStationDisplayMode selectedDisplayMode;
		public ControlStationDisplayMode SelectedDisplayMode
		{
			get { return selectedDisplayMode; }
			set
			{
				// Setting the same mode again is ignored, so re-selecting the current tab keeps
				// the chosen item.
				if (selectedDisplayMode != value)
				{
					selectedDisplayMode = value;
					switch (value)
					{
					    case ControlStationDisplayMode.CCI:
					        SelectFirstProgrammableInput();
					        break;
					    case ControlStationDisplayMode.IR:
					        // The field is assigned before this call because
					        // SetProgrammableItemForIRButton acts only while SelectedDisplayMode
					        // is IR.
					        SetProgrammableItemForIRButton(null);
					        break;
					}
					RaisePropertyChangedEvent("SelectedDisplayMode");
				}
			}
		}

		/// <summary>
		/// Rebuilt on every read, in enum order: CCI is listed only if the device has sensor
		/// connections, IR only if its model info has an IR button. For example, a device with
		/// inputs and no IR yields [CCI].
		/// </summary>
		public Array DeviceDisplayModeList
		{
			get
			{
				var list = new List<ControlStationDisplayMode>();
				foreach (ControlStationDisplayMode displayMode in Enum.GetValues(typeof(ControlStationDisplayMode)))
				{
					if ((displayMode.Equals(ControlStationDisplayMode.CCI) && IsCCIAvailable) || (displayMode.Equals(ControlStationDisplayMode.IR) && IsIRAvailable))
					{
						list.Add(displayMode);
					}
				}
				return list.ToArray();
			}
		}

		public ObservableCollection<SensorConnectionModelViewBase> SelectedDeviceSensorConnectionModelViewCollection
		{
			// Recomputed through the helper on each read; OnSelectedDeviceChanged raises its
			// PropertyChanged.
			get { return SensorConnectionViewModelHelper.GetProgrammableSensorConnectionModelViewCollection(SelectedDevice); }
		}

        private void SelectedKeypadButtonChanged(uint? buttonInfoId)
        {
            SetProgrammableItemForIRButton(buttonInfoId);
        }

	    /// <summary>
	    /// A null id selects the first IR button; otherwise it selects the button with the matching
	    /// ButtonInfoId. Acts only while the IR tab is shown and a device is selected. First throws
	    /// if the device has no button, or none matches.
	    /// </summary>
	    private void SetProgrammableItemForIRButton(uint? buttonInfoId)
		{
			if (SelectedDisplayMode == ControlStationDisplayMode.IR && SelectedDevice != null)
			{
				KeypadButtonModelView irButton = null;

					if (buttonInfoId != null)
					{
						irButton = SelectedDevice.IRKeypadButtonModelViewCollection.First(button => button.ButtonInfoId == buttonInfoId);
					}
					else
					{
						irButton = SelectedDevice.IRKeypadButtonModelViewCollection.First();
					}

				SelectedProgrammableItem = irButton;
				// Keeps the grid row in step with the chosen button; for example, the third button
				// in the collection gives index 2.
				SelectedIRDatagridIndex = SelectedDevice.IRKeypadButtonModelViewCollection.ToList().IndexOf(irButton);
			}
		}

        private void SetProgrammingModel()
        {
			// Only items without a programming model get one, so existing programming is never
			// replaced here.
			if (SelectedProgrammableItem != null && SelectedProgrammableItem.ProgrammingModelView == null)
			{
				var irButton = SelectedProgrammableItem as KeypadButtonModelView;

				if (irButton != null)
				{
					// A null or false IsIRButton leaves the button without a model.
					if (irButton.IsIRButton.HasValue)
					{
						if (irButton.IsIRButton.Value == true)
						{
							// IR buttons get a ShowScene model and CCI inputs an Enclosure_Device
							// model; both then apply the hold setting for their model type.
							SelectedProgrammableItem.SetProgrammingModel(DomainObjects.ProgrammingModelType.ShowScene);
							SelectedProgrammableItem.ProgrammingModelView.SetAllowHoldForProgrammingModelType();
						}
					}
				}

				var cciInput = SelectedProgrammableItem as ContactClosureInputSensorConnectionModelView;
				if (cciInput != null)
				{
					cciInput.SetProgrammingModel(DomainObjects.ProgrammingModelType.Enclosure_Device);
					if (cciInput.ProgrammingModelView != null)
					{
						cciInput.ProgrammingModelView.SetAllowHoldForProgrammingModelType();
					}
				}
			}

			var selectedCci = SelectedProgrammableItem as ContactClosureInputSensorConnectionModelView;
			if (selectedCci != null)
			{
				// Removing before adding keeps exactly one subscription when the same input is
				// selected again.
				RemoveCollectionChangeListener(selectedCci.SensorModelViewCollection, OnProgrammableItem_SensorCollection_Changed);
				AddCollectionChangeListener(selectedCci.SensorModelViewCollection, OnProgrammableItem_SensorCollection_Changed);
			}
		}

		private void OnProgrammableItem_SensorCollection_Changed(WpfCore.CollectionChangeEventArgs eventArgs)
		{
			var uiEventArgs = new WpfCore.Events.UIEventArgs(UIContext, SelectedProgrammableItem);
			// Republishes the current item so that ObjectSelectedEvent listeners see its changed
			// sensors.
			EventMessenger.PublishEvent<WpfCore.Events.ObjectSelectedEvent, WpfCore.Events.UIEventArgs>(uiEventArgs);
		}

	    private void SelectFirstProgrammableItem()
		{
			if (SelectedDevice != null)
			{
				// Bindings re-read the mode list first, so the tab control offers only the modes
				// this device has.
				RaisePropertyChangedEvent("DeviceDisplayModeList");

				// Devices with sensor connections start on their first CCI. Others start on the
				// first IR button, which happens only if SelectedDisplayMode is already IR.
				if (SelectedDevice.SensorConnectionModelViewCollection.Count > 0)
				{
					SelectFirstProgrammableInput();
				}
				else
				{
					SetProgrammableItemForIRButton(null);
				}

				// The first listed mode becomes current. If it differs from the old mode, its
				// setter selects that tab's first item again. With no modes listed, the mode stays
				// as it was.
				if (DeviceDisplayModeList.Length > 0)
				{
					SelectedDisplayMode = (ControlStationDisplayMode)DeviceDisplayModeList.GetValue(0);
				}
			}
		}

		private bool IsCCIAvailable
		{
			get { return (SelectedDevice is EnclosureDeviceModelView && SelectedDevice != null && SelectedDevice.SensorConnectionModelViewCollection.Count > 0); }
		}

		private bool IsIRAvailable
		{
			get
			{
				var isIRAvailable = false;
				if (SelectedDevice != null && SelectedDevice is EnclosureDeviceModelView)
				{
					// IR availability comes from the model info, not from the IR button
					// collection.
					isIRAvailable = SelectedDevice.ModelInfo.HasIRButton;
				}
				return isIRAvailable;
			}
		}

		private void OnSelectingProgramTab(WpfCore.Events.UIEventArgs args)
		{
			SelectFirstProgrammableItem();
		}

		protected override void OnProgramActionChanged(WpfCore.Events.UIEventArgs<ProgramAction> eventArgs)
		{
            // When the user switches to programming devices, the current item is announced again
            // so ObjectSelectedEvent listeners receive it; the base handler runs afterwards.
            if (eventArgs.Data == ProgramAction.ProgramDevices && SelectedProgrammableItem != null)
            {
                var uiEventArgs = new WpfCore.Events.UIEventArgs(UIContext, SelectedProgrammableItem);
                EventMessenger.PublishEvent<WpfCore.Events.ObjectSelectedEvent, WpfCore.Events.UIEventArgs>(uiEventArgs);
             }
		    base.OnProgramActionChanged(eventArgs);
		}

		/// <summary>
		/// Picks the first input that has no sensors or has a Phantom_Button sensor; if none
		/// qualifies, it falls back to the first entry. For example, [A with one non-phantom
		/// sensor, B with none] selects B, and [A, C both with non-phantom sensors] selects A. An
		/// empty list, or a chosen entry that is not a CCI connection, sets the selection to null.
		/// </summary>
		private void SelectFirstProgrammableInput()
		{
			// select the first programmable CCI
			ContactClosureInputSensorConnectionModelView firstCCiModelView = null;
			ObservableCollection<SensorConnectionModelViewBase> cciList = SelectedDeviceSensorConnectionModelViewCollection;

			if (cciList.Count > 0)
			{
				firstCCiModelView = cciList[0] as ContactClosureInputSensorConnectionModelView;

				foreach (SensorConnectionModelViewBase cciInput in cciList)
				{
                    if (cciInput.SensorModelViewCollection.Count == 0 || cciInput.SensorModelViewCollection.Count(p => p.SensorInfo.SensorTypes == InfoObjects.ModelInfo.SensorTypes.Phantom_Button) > 0)
					{
						firstCCiModelView = cciInput as ContactClosureInputSensorConnectionModelView;
						break;
					}
				}
			}

			SelectedProgrammableItem = firstCCiModelView;
		}
	}
}
