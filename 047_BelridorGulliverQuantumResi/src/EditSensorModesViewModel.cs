/*
 * Drives the dialog that lists the time-based sensor modes of one selected device and lets the
 * user change start and end time types, add modes or delete them. A ShowEditSensorModesView UI
 * communication supplies the device, SelectedDeviceModelView stores it, and SetSensorEventHandler
 * then looks up the SensorEventHandlerModelView that the time-type commands work on. For a control
 * station, the handler comes from the sensor of its first device; any other device must itself be
 * a SensorBaseModelView. Deleting a mode first refuses system modes, then asks for confirmation,
 * and shows domain validation failures in an error dialog.
 */
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi
{
    public class EditSensorModesViewModel : ViewModelBase
    {
        /// <summary>
        /// The device whose modes are shown; it is replaced whenever a ShowEditSensorModesView
        /// communication arrives.
        /// </summary>
        private DomainObjectModelViewBase selectedDeviceModelView = null;
        /// <summary>
        /// Target of the time-type edits, derived from the selected device by
        /// SetSensorEventHandler.
        /// </summary>
        private SensorEventHandlerModelView sensorEventHandlerModelView = null;

        #region Public Properties

        public ICommand DisplayAddSensorModePopupCommand { get; private set; }

        public ICommand StartTimeTypeChangedCommand { get; private set; }

        public ICommand EndTimeTypeChangedCommand { get; private set; }

        public ICommand DeleteSensorModeCommand { get; private set; }

        public ICommand CloseCommand { get; private set; }

        public DomainObjectModelViewBase SelectedDeviceModelView
        {
            get
            {
                return this.selectedDeviceModelView;
            }

            private set
            {
                // Selecting the same device again raises nothing and does not reload the handler.
                if (this.selectedDeviceModelView != value)
                {
                    this.selectedDeviceModelView = value;
                    this.OnPropertyChanged(nameof(SelectedDeviceModelView));
                    // IsHWQSPalladiomThermostat is computed from the selected device, so it has to
                    // be re-announced together with it.
                    this.OnPropertyChanged(nameof(IsHWQSPalladiomThermostat));
                    // The handler lookup runs last, after the new device is stored, because it
                    // reads SelectedDeviceModelView.
                    this.SetSensorEventHandler();
                }
            }
        }

        public bool IsHWQSPalladiomThermostat
        {
            get
            {
                var controlStationModelView = this.SelectedDeviceModelView as ControlStationModelView;
                var isHWQSPalladiomThermostat = false;

                if (controlStationModelView != null)
                {
                    // Only the first entry of the control station's device collection is
                    // consulted.
                    isHWQSPalladiomThermostat = (controlStationModelView.DeviceModelViewCollection[0] as ControlStationDeviceModelView).IsHWQSPalladiomThermostat;
                }

                return isHWQSPalladiomThermostat;
            }
        }

        public SensorEventHandlerModelView SensorEventHandlerModelView
        {
            get
            {
                return this.sensorEventHandlerModelView;
            }

            set
            {
                if (this.sensorEventHandlerModelView != value)
                {
                    this.sensorEventHandlerModelView = value;
                    this.OnPropertyChanged(nameof(SensorEventHandlerModelView));
                }
            }
        }

        #endregion

        #region Private Methods

        private void SetSensorEventHandler()
        {
            var controlStationModelView = this.SelectedDeviceModelView as ControlStationModelView;

            if (controlStationModelView != null)
            {
                // Assigns the field directly, which bypasses the property's change check, so the
                // single notification below always fires, even when the handler is unchanged.
                this.sensorEventHandlerModelView = (controlStationModelView.DeviceModelViewCollection[0] as ControlStationDeviceModelView).SensorModelView.SensorEventHandlerModelView;
            }
            else
            {
                // Any selected device that is not a control station is treated as a
                // SensorBaseModelView.
                this.sensorEventHandlerModelView = (this.SelectedDeviceModelView as SensorBaseModelView).SensorEventHandlerModelView;
            }

            this.OnPropertyChanged(nameof(SensorEventHandlerModelView));
        }

        private void ShowAddSensorModeView(object args)
        {
            // The dialog is prepared first, then the selected device is published to the add-mode
            // view, and only then is the dialog shown modally, so the device has been sent before
            // the add view opens.
            var dialogHandle = this.PrepareDialog("AddSensorModeView");
            var uiEventArgs = new UICommunicationEventArgs(QuantumResiUICommunicationType.ShowAddSensorModeView, this.SelectedDeviceModelView);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uiEventArgs);
            this.ShowViewAsModalDialog(dialogHandle, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.AddTimeMode), false);
        }

        private void SelectedStartTimeTypeChanged(BelridorTime timeType)
        {
            // Ignored while no handler has been loaded, for example before any device is selected.
            if (this.SensorEventHandlerModelView != null)
            {
                this.SensorEventHandlerModelView.StartTimeType = timeType;
            }
        }

        private void SelectedEndTimeTypeChanged(BelridorTime timeType)
        {
            if (this.SensorEventHandlerModelView != null)
            {
                this.SensorEventHandlerModelView.EndTimeType = timeType;
            }
        }

        private void DeleteSensorMode(SensorModeModelView sensorMode)
        {
            try
            {
                // Nothing is deleted when the parameter is null or when the check refuses or the
                // user declines.
                if (sensorMode != null && this.CanDeletedSensorMode(sensorMode))
                {
                    sensorMode.Delete();
                }
            }
            catch (PreValidationException ex)
            {
                this.MessageDialogService.ShowError(ex.Message);
            }
        }

        private bool CanDeletedSensorMode(SensorModeModelView sensorMode)
        {
            var canSensorModeDeleted = true;

            // System modes are refused with an error, and the user is never asked to confirm.
            if (sensorMode.IsSystemMode)
            {
                canSensorModeDeleted = false;
                this.MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.CannotDeleteSystemMode));
                return canSensorModeDeleted;
            }

            // The confirmation text is built from the mode's name; Yes permits the delete and No
            // cancels it.
            var customDialogResults = this.MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.DeletionConfirmation, sensorMode.Name), CustomDialogIcons.Question);
            switch (customDialogResults)
            {
                case CustomDialogResults.Yes:
                    canSensorModeDeleted = true;
                    break;
                case CustomDialogResults.No:
                    canSensorModeDeleted = false;
                    break;
                default:
                    break;
            }

            return canSensorModeDeleted;
        }

        private void SetSelectedDeviceModelView(UIEventArgs args)
        {
            // Data must be a DomainObjectModelViewBase, otherwise the cast throws.
            this.SelectedDeviceModelView = (DomainObjectModelViewBase)((UIEventArgs<object>)args).Data;
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            this.StartTimeTypeChangedCommand = new DelegateCommand<BelridorTime>(this.SelectedStartTimeTypeChanged);
            this.EndTimeTypeChangedCommand = new DelegateCommand<BelridorTime>(this.SelectedEndTimeTypeChanged);
            this.DeleteSensorModeCommand = new DelegateCommand<SensorModeModelView>(this.DeleteSensorMode);
            this.DisplayAddSensorModePopupCommand = new DelegateCommand<object>(this.ShowAddSensorModeView);
            // Closes the popup by its view name.
            this.CloseCommand = new DelegateCommand<object>((x) => { this.ClosePopupView("EditSensorModesView"); });
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Only ShowEditSensorModesView communications select the device for this dialog.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.SetSelectedDeviceModelView, QuantumResiUICommunicationType.ShowEditSensorModesView);
        }

        #endregion
    }
}
