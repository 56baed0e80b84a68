/*
 * Drives the confirmation popup shown before a panel or module is deleted. An
 * OpenDeleteModuleConfirmationPopup event in the EquipmentLocations context supplies either the
 * enclosure and device to act on or a callback, and each such event collapses the read-more
 * section. Delete and Cancel both report the outcome through the callback, clear all held state
 * and close the popup, so nothing carries over to the next opening.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class DeleteModuleConfirmationPopupViewModel : ViewModelBase
    {
        private EnclosureModelView selectedEnclosureModelView;

        private EnclosureDeviceModelView selectedEnclosureDeviceModelView;

        public EnclosureModelView SelectedEnclosureModelView
        {
            get
            {
                return selectedEnclosureModelView;
            }

            // Set only from the popup event and cleared after Delete or Cancel; the change
            // notification is raised only when the value actually changes.
            private set
            {
                if (selectedEnclosureModelView != value)
                {
                    selectedEnclosureModelView = value;
                    RaisePropertyChangedEvent(nameof(SelectedEnclosureModelView));
                }
            }
        }

        public EnclosureDeviceModelView SelectedEnclosureDeviceModelView
        {
            get
            {
                return selectedEnclosureDeviceModelView;
            }

            private set
            {
                if (selectedEnclosureDeviceModelView != value)
                {
                    selectedEnclosureDeviceModelView = value;
                    RaisePropertyChangedEvent(nameof(SelectedEnclosureDeviceModelView));
                }
            }
        }

        public ICommand CloseConfirmationViewCommand { get; private set; }

        public ICommand DeleteModuleCommand { get; private set; }

        public ICommand ToggleReadMoreCommand { get; private set; }

        private bool readMore;

        /// <summary>
        /// Gets or sets a value indicating whether we should show or hide Read more
        /// </summary>
        public bool ReadMore
        {
            get
            {
                return readMore;
            }

            set
            {
                if (readMore != value)
                {
                    readMore = value;
                    RaisePropertyChangedEvent(nameof(ReadMore));
                }
            }
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            this.CloseConfirmationViewCommand = new DelegateCommand<object>(this.CloseConfirmationPopupView);
            this.DeleteModuleCommand = new DelegateCommand<object>(this.DeleteModule);
            this.ToggleReadMoreCommand = new DelegateCommand<object>(this.ToggleReadMore);
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // Only events raised for the EquipmentLocations context reach the handler.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnEnclosureModelViewSelected, QuantumResiUICommunicationType.OpenDeleteModuleConfirmationPopup, args => args.UIContext == QuantumResiUIContext.EquipmentLocations);
        }
        /// <summary>
        /// Callback told whether the deletion went ahead: true after Delete, false after Cancel. It
        /// is invoked before ClearEnclosure, which sets it back to null.
        /// </summary>
        private Action<bool> actionCanDeleteEnclosure;

        private void CloseConfirmationPopupView(object parameter)
        {
            actionCanDeleteEnclosure?.Invoke(false);
            ClearEnclosure();
            this.ClosePopupView(nameof(DeleteModuleConfirmationPopupView));
        }

        private void DeleteModule(object parameter)
        {
            // A null enclosure compares as not equal to false, so it falls to the device branch,
            // as does a modular panel; only a non-modular enclosure is deleted whole. Example: an
            // enclosure with IsModularPanel false is deleted itself, while one with true deletes
            // only the selected device.
            if (SelectedEnclosureModelView?.IsModularPanel == false)
            {
                SelectedEnclosureModelView.Delete();
            }
            else
            {
                SelectedEnclosureDeviceModelView?.Delete();
            }
            actionCanDeleteEnclosure?.Invoke(true);
            ClearEnclosure();
            this.ClosePopupView(nameof(DeleteModuleConfirmationPopupView));
        }

        private void OnEnclosureModelViewSelected(UIEventArgs args)
        {
            // One event sets either the callback or the selection, never both, so the two arrive
            // in separate events.
            if (args.Data is Action<bool> action)
            {
                actionCanDeleteEnclosure = action;
            }
            else if (args.Data is object[] items)
            {
                // The array must have at least two elements; an element of another type becomes
                // null through the as cast.
                SelectedEnclosureModelView = items[0] as EnclosureModelView;
                SelectedEnclosureDeviceModelView = items[1] as EnclosureDeviceModelView;
            }
            // Runs for both kinds of event, so the popup always opens with the extra section
            // collapsed.
            ReadMore = false;

        }

        private void ToggleReadMore(object parameter)
        {
            ReadMore = !ReadMore;
        }

        private void ClearEnclosure()
        {
            SelectedEnclosureDeviceModelView = null;
            SelectedEnclosureModelView = null;
            actionCanDeleteEnclosure = null;
        }
    }
}
