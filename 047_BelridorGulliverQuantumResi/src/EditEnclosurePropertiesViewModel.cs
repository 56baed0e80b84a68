/*
 * Backs the popup for an enclosure selected on the floor plan, and lets the user choose the
 * accessory fitted to its room power supply device. An OpenCanvasShapePopup event whose payload
 * names this view and carries a GraphicalEnclosure sets SelectedEnclosure. Every other property is
 * recomputed on each read from SelectedEnclosure through GetSelectedMyRoomPowerSupplyDevice, so no
 * device state is cached here. DoneCommand clears the selection, raises the change notifications
 * and closes the view by name.
 */
#nullable enable

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi
{
    public class EditEnclosurePropertiesViewModel : ViewModelBase
    {
        /// <summary>
        /// Label used for a null entry in the accessory list, so the user can see and pick "no
        /// accessory".
        /// </summary>
        internal const string NullValueDisplayString = "None";

        public Enclosure? SelectedEnclosure { get; private set; }

        public ICommand? DoneCommand { get; private set; }

        /// <summary>
        /// Built anew on every read. It is empty when there is no QuantumRoom enclosure with a
        /// power supply device; a null accessory becomes the pair ("None", null).
        /// </summary>
        public List<KeyValuePair<string, ModelInfo?>> AvailableAccessories
        {
            get
            {
                List<KeyValuePair<string, ModelInfo?>> availableAccessories = new List<KeyValuePair<string, ModelInfo?>>();

                if (GetSelectedMyRoomPowerSupplyDevice() is EnclosureDevice mrDevice)
                {
                    foreach (ModelInfo? accessory in mrDevice.AvailableAccessories)
                    {
                        availableAccessories.Add(new KeyValuePair<string, ModelInfo?>(accessory != null ? accessory.BelridorModelNumberBase : NullValueDisplayString, accessory));
                    }
                }
                return availableAccessories;
            }
        }

        public ModelInfo? SelectedAccessoryModelInfo
        {
            get
            {
                ModelInfo? selectedOption = null;

                if(GetSelectedMyRoomPowerSupplyDevice() is EnclosureDevice mrDevice)
                {
                    // The current choice is read from the first of the device's available options;
                    // null when that list is empty.
                    selectedOption = mrDevice.GetAvailableOptions().FirstOrDefault()?.AvailableOptionalModelInfo;
                }

                return selectedOption;
            }
            set
            {
                // Compares against the recomputed getter value, so assigning the current accessory
                // again raises no notification.
                if (SelectedAccessoryModelInfo != value)
                {
                    GetSelectedMyRoomPowerSupplyDevice()?.SetPropertyInternal("SelectedAccessory", value);
                    OnPropertyChanged(nameof(SelectedAccessoryModelInfo));
                }
            }
        }

        public bool IsMyRoomPowerSupply => GetSelectedMyRoomPowerSupplyDevice() != null;

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // The filter below must accept the events first.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(
                OnEditEnclosureViewOpen,
                (UICommunicationType)QuantumResiUICommunicationType.OpenCanvasShapePopup,
                (args) => ShouldSubscribeOpenCanvasShapePopup(args)
            );
        }

        private bool ShouldSubscribeOpenCanvasShapePopup(UICommunicationEventArgs args)
        {
            dynamic data = args.Data;
            // The payload is dynamic, so ViewName and Data are looked up at runtime; any other
            // popup request is ignored.
            return data != null && data.ViewName == "EditEnclosurePropertiesView" && data.Data is GraphicalEnclosure;
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            DoneCommand = new DelegateCommand<object>((parameter) => OnDone(parameter));
        }

        private void OnEditEnclosureViewOpen(UICommunicationEventArgs args)
        {
            dynamic data = args.Data;
            if (data.Data is GraphicalEnclosure enclosure)
            {
                SelectedEnclosure = enclosure.AssociatedDomainObject;
            }
            // Notifies even when the payload carries no enclosure, so bindings always re-read.
            RaisePropertyChange();
        }

        private void OnDone(object parameter)
        {
            // The selection is cleared before notifying, so bindings show the empty state before
            // the view closes.
            SelectedEnclosure = null;
            RaisePropertyChange();
            ClosePopupView("EditEnclosurePropertiesView");
        }

        private void RaisePropertyChange()
        {
            OnPropertyChanged(nameof(SelectedEnclosure));
            OnPropertyChanged(nameof(IsMyRoomPowerSupply));
            // With no selection, the accessory properties are not re-raised.
            if (SelectedEnclosure != null)
            {
                OnPropertyChanged(nameof(AvailableAccessories));
                OnPropertyChanged(nameof(SelectedAccessoryModelInfo));
            }
        }

        private EnclosureDevice? GetSelectedMyRoomPowerSupplyDevice()
        {
            EnclosureDevice? myRoomPowerSupplyDevice = null;

            // Only enclosures whose EnclosureInfo exists and has type QuantumRoom qualify; all
            // others yield null.
            if (SelectedEnclosure != null &&
               SelectedEnclosure.ModelInfo.EnclosureInfo != null &&
               SelectedEnclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.QuantumRoom)
            {
                // Takes the first matching power supply device; any further ones are ignored.
                myRoomPowerSupplyDevice = SelectedEnclosure.ObservableEnclosureDevices.FirstOrDefault(device => device.EnclosureDeviceType.IsMyRoomPowerSupply());
            }

            return myRoomPowerSupplyDevice;
        }


    }
}
