/*
 * Backs the timeout pop-up by holding either a selected area or a selected occupancy sensor and
 * sending timeout reads and writes to that selection's occupancy settings. Selections arrive
 * through ObjectSelectedEvent, filtered to the DefineProgramOccupancy context. The area or sensor
 * handler sets one selection, clears the other, and then re-raises the in-fixture flags. Writes go
 * through SetOccupancySettingsProperty; a validation error opens a dialog and then raises a change
 * notification so the bound control reloads the held value. Changes on the selected area's
 * occupancy settings are relayed as notifications for the same-named properties here.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class TimeoutUpdatePopUpViewModel : ViewModelBase
    {
        /// <summary>
        /// After a selection event at most one of these two fields is non-null, and every getter
        /// and setter below checks the area first.
        /// </summary>
        private AreaModelView selectedAreaModelView;
        private OccupancySensorModelView selectedSensorModelView;

        public ICommand CloseCommand { get; private set; }
        public ICommand EnterKeyPressedCommand { get; private set; }
        public ICommand ChangeSelectedWarningLevelTimeout { get; private set; }

        public OccupancySensorModelView SelectedSensorModelView
        {
            get
            {
                return selectedSensorModelView;
            }
            // Timeout notifications are raised only for a non-null sensor, so clearing the sensor
            // raises only this property's change.
            private set
            {
                selectedSensorModelView = value;
                OnPropertyChanged(nameof(SelectedSensorModelView));
                if (selectedSensorModelView != null)
                {
                    OnPropertyChanged(nameof(SensorManualTimeout));
                    OnPropertyChanged(nameof(SensorManualTimeoutCollection));
                }
            }
        }

        public AreaModelView SelectedAreaModelView
        {
            get
            {
                return selectedAreaModelView;
            }
            private set
            {
                // The listener is detached from the old area's settings before the field is
                // replaced and attached to the new area's settings afterwards, so only the current
                // area feeds AreaOccupancySettings_PropertyChanged.
                UnsubsribeAreaOccupancySettingsPropertyChanged();
                selectedAreaModelView = value;
                OnPropertyChanged(nameof(SelectedAreaModelView));

                if (this.selectedAreaModelView != null)
                {
                    // Which notifications fire depends on AreaOccupancyProgrammingType: when it is
                    // set, the manual timeout and its choices are raised; when it is null, only
                    // WarningLevelTimeout is raised.
                    if (this.selectedAreaModelView.AreaOccupancySettings.AreaOccupancyProgrammingType != null)
                    {
                        OnPropertyChanged(nameof(SensorManualTimeout));
                        OnPropertyChanged(nameof(SensorManualTimeoutCollection));
                    }
                    else
                    {
                        OnPropertyChanged(nameof(WarningLevelTimeout));
                    }
                }

                SubsribeAreaOccupancySettingsPropertyChanged();
            }
        }
        /// <summary>
        /// Relays changes under the same names: the two timeout values are raised asynchronously,
        /// the collection is raised directly, and any other property name is ignored.
        /// </summary>
        private void AreaOccupancySettings_PropertyChanged(PropertyChangeEventArgs e)
        {
            string propertyName = e.Value.PropertyName;
            switch (propertyName)
            {
                case nameof(WarningLevelTimeout):
                    RaisePropertyChangedEventAsync(nameof(WarningLevelTimeout));
                    break;

                case nameof(SensorManualTimeout):
                    RaisePropertyChangedEventAsync(nameof(SensorManualTimeout));
                    break;

                case nameof(SensorManualTimeoutCollection):
                    OnPropertyChanged(nameof(SensorManualTimeoutCollection));
                    break;
            }
        }

        /// <summary>
        /// Handles the same three property names as AreaOccupancySettings_PropertyChanged, in the
        /// same way.
        /// </summary>
        private void SensorOccupancyGroup_PropertyChanged(PropertyChangeEventArgs e)
        {
            string propertyName = e.Value.PropertyName;
            switch (propertyName)
            {
                case nameof(WarningLevelTimeout):
                    RaisePropertyChangedEventAsync(nameof(WarningLevelTimeout));
                    break;

                case nameof(SensorManualTimeout):
                    RaisePropertyChangedEventAsync(nameof(SensorManualTimeout));
                    break;

                case nameof(SensorManualTimeoutCollection):
                    OnPropertyChanged(nameof(SensorManualTimeoutCollection));
                    break;
            }
        }

        /// <summary>
        /// Returns a new list copied from the area's settings, or from the sensor's occupancy group
        /// when no area is selected, and null when nothing is selected; because it is a copy,
        /// changing the list leaves the source untouched.
        /// </summary>
        public IList<int> SensorManualTimeoutCollection
        {
            get
            {
                List<int> timeoutList = null;
                if (this.SelectedAreaModelView != null)
                {
                    timeoutList = new List<int>(this.SelectedAreaModelView.AreaOccupancySettings.SensorManualTimeoutCollection);
                }
                else if (this.SelectedSensorModelView != null)
                {
                    timeoutList = new List<int>(this.SelectedSensorModelView.OccupancyGroupModelView.SensorManualTimeoutCollection);
                }

                return timeoutList;
            }
        }

        public int SensorManualTimeout
        {
            // Reads the area's value first, then the sensor group's value, and returns 0 when
            // nothing is selected.
            get
            {
                if (this.SelectedAreaModelView != null)
                {
                    return this.SelectedAreaModelView.AreaOccupancySettings.SensorManualTimeout.Value;
                }
                else if (this.selectedSensorModelView != null)
                {
                    return this.selectedSensorModelView.OccupancyGroupModelView.SensorManualTimeout.Value;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (this.SelectedAreaModelView != null)
                {
                    // A value is written only when it differs from the held one: with 15 held,
                    // entering 15 sends nothing, while entering 20 goes to validation.
                    if (this.SelectedAreaModelView.AreaOccupancySettings.SensorManualTimeout != value)
                    {
                        OccupancySettingsValidationResult validationResult =
                            this.SelectedAreaModelView.AreaOccupancySettings.SetOccupancySettingsProperty(
                                nameof(this.SensorManualTimeout),
                                value);

                        // Raising SensorManualTimeout after the error makes the bound control read
                        // back the value the settings hold, so the rejected entry is replaced.
                        if (validationResult.IsError)
                        {
                            MessageDialogService.ShowError(validationResult.ErrorString);
                            RaisePropertyChangedEventAsync(nameof(this.SensorManualTimeout));
                            return;
                        }
                    }
                }
                else if (this.SelectedSensorModelView != null)
                {
                    if (this.SelectedSensorModelView.OccupancyGroupModelView.SensorManualTimeout != value)
                    {
                        OccupancySettingsValidationResult validationResult =
                            this.SelectedSensorModelView.SensorOccupancySettings.SetOccupancySettingsProperty(
                                nameof(this.SensorManualTimeout),
                                value);

                        if (validationResult.IsError)
                        {
                            MessageDialogService.ShowError(validationResult.ErrorString);
                            RaisePropertyChangedEventAsync(nameof(this.SensorManualTimeout));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads and writes only the selected area's settings, so an area must be selected before
        /// this is bound. The setter passes only changed text to
        /// ValidateAndSetWarningLevelTimeoutInMinutes and then re-raises the property so the box
        /// shows whatever value was kept.
        /// </summary>
        public string WarningLevelTimeout
        {
            get
            {
                return this.SelectedAreaModelView.AreaOccupancySettings.WarningLevelTimeout.Value.ToString();
            }
            set
            {
                if (this.SelectedAreaModelView.AreaOccupancySettings.WarningLevelTimeout.Value.ToString() != value)
                {
                    this.SelectedAreaModelView.AreaOccupancySettings.ValidateAndSetWarningLevelTimeoutInMinutes(value);
                    RaisePropertyChangedEventAsync(nameof(this.WarningLevelTimeout));
                }
            }
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Only selections made in the DefineProgramOccupancy context reach OnObjectSelected,
            // so selections in other screens leave this pop-up unchanged.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(
                OnObjectSelected,
                args => args.UIContext == QuantumResiUIContext.DefineProgramOccupancy);
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            CloseCommand = new DelegateCommand<object>(Close);
            EnterKeyPressedCommand = new DelegateCommand<object>(EnterKeyPressed);
            ChangeSelectedWarningLevelTimeout = new DelegateCommand<object>(WarningLevelTimeoutChanged);
        }

        private void Close(object parameter)
        {
            ClosePopupView("TimeoutUpdatePopUpView");
        }

        /// <summary>
        /// Applies the entered text, then closes only if WarningLevelTimeout reads back equal to
        /// that text. For example, entering 5 closes the pop-up once 5 is kept, while a rejected
        /// entry keeps it open behind the error dialog.
        /// </summary>
        private void EnterKeyPressed(object parameter)
        {
            WarningLevelTimeoutChanged(parameter);
            if (this.WarningLevelTimeout.Equals(parameter.ToString()))
            {
                Close(null);
            }
        }

        private void WarningLevelTimeoutChanged(object parameter)
        {
            // Equals compares against the raw parameter object rather than its text; the parameter
            // is converted to text only when it is handed to SetOccupancySettingsProperty.
            if (!this.SelectedAreaModelView.AreaOccupancySettings.WarningLevelTimeout.Value.Equals(parameter))
            {
                OccupancySettingsValidationResult validationResult =
                            this.SelectedAreaModelView.AreaOccupancySettings.SetOccupancySettingsProperty(
                                nameof(this.WarningLevelTimeout),
                                parameter.ToString());

                // An error with an empty ErrorString shows no dialog and raises no refresh.
                if (validationResult.IsError && validationResult.ErrorString != string.Empty)
                {
                    MessageDialogService.ShowError(validationResult.ErrorString);
                    RaisePropertyChangedEventAsync(nameof(this.WarningLevelTimeout));
                }
            }
        }

        /// <summary>
        /// True only when the feature flag is on and the area has at least one sensor, with every
        /// sensor either in-fixture or not an OccVac sensor. The Any check is needed because All is
        /// true for an empty area. For a single sensor the value follows IsInFixtureSensor, and
        /// with nothing selected it is false.
        /// </summary>
        public bool OnlyInFixtureSensorsSelected
        {
            get
            {
                if (FeatureFlagType.DawnDuskInFixtureSensorConfig.IsFeatureFlagEnabled())
                {
                    if (this.SelectedAreaModelView != null)
                    {
                        return this.SelectedAreaModelView.SensorsAndCSDSensorsModelViewCollection.Any()
                            && this.SelectedAreaModelView.SensorsAndCSDSensorsModelViewCollection.All(
                            sensor => sensor.IsInFixtureSensor || (!sensor.IsOccVacSensor));
                    }

                    return this.SelectedSensorModelView?.IsInFixtureSensor ?? false;
                }

                return false;
            }
        }

        /// <summary>
        /// Looser than OnlyInFixtureSensorsSelected, because one in-fixture sensor in the area is
        /// enough. For example, an area with one in-fixture sensor and one OccVac sensor that is
        /// not in-fixture gives true here but false there.
        /// </summary>
        public bool CanUpdateInFixtureSensorManualTimeout
        {
            get
            {
                if (FeatureFlagType.DawnDuskInFixtureSensorConfig.IsFeatureFlagEnabled())
                {
                    if (this.SelectedAreaModelView != null)
                    {
                        return this.SelectedAreaModelView.SensorsAndCSDSensorsModelViewCollection.Any(sensor => sensor.IsInFixtureSensor);
                    }

                    return this.SelectedSensorModelView?.IsInFixtureSensor ?? false;
                }

                return false;
            }
        }

        private void OnObjectSelected(UIEventArgs args)
        {
            // Data of any other type is ignored, so the current selection stays as it is.
            if (args.Data is AreaModelView)
            {
                OnAreaModelViewSelected(args);
            }
            else if (args.Data is OccupancySensorModelView)
            {
                OnSensorModelViewSelected(args);
            }
        }

        /// <summary>
        /// The in-fixture flags are raised last because both depend on which selection is set.
        /// </summary>
        private void OnAreaModelViewSelected(UIEventArgs args)
        {
            SelectedAreaModelView = (AreaModelView)args.Data;
            SelectedSensorModelView = null;
            RaisePropertyChangedEvent(nameof(CanUpdateInFixtureSensorManualTimeout));
            RaisePropertyChangedEvent(nameof(OnlyInFixtureSensorsSelected));
        }

        private void UnsubsribeAreaOccupancySettingsPropertyChanged()
        {
            if (selectedAreaModelView != null)
            {
                RemovePropertyChangeListener(selectedAreaModelView.AreaOccupancySettings, AreaOccupancySettings_PropertyChanged);
            }
        }

        private void SubsribeAreaOccupancySettingsPropertyChanged()
        {
            if (selectedAreaModelView != null)
            {
                // Removing the handler before adding it keeps repeated calls from registering it
                // twice.
                UnsubsribeAreaOccupancySettingsPropertyChanged();
                AddPropertyChangeListener(selectedAreaModelView.AreaOccupancySettings, AreaOccupancySettings_PropertyChanged);
            }
        }

        /// <summary>
        /// The area is cleared first, which also detaches its settings listener, so the getters
        /// then fall through to the sensor branch.
        /// </summary>
        private void OnSensorModelViewSelected(UIEventArgs args)
        {
            SelectedAreaModelView = null;
            SelectedSensorModelView = (OccupancySensorModelView)args.Data;
            RaisePropertyChangedEvent(nameof(CanUpdateInFixtureSensorManualTimeout));
            RaisePropertyChangedEvent(nameof(OnlyInFixtureSensorsSelected));
        }

        private void UnsubsribeSensorOccupancyGroupPropertyChanged()
        {
            if (SelectedSensorModelView != null)
            {
                RemovePropertyChangeListener(SelectedSensorModelView.OccupancyGroupModelView, AreaOccupancySettings_PropertyChanged);
            }
        }

        private void SubsribeSensorOccupancyGroupPropertyChanged()
        {
            if (SelectedSensorModelView != null)
            {
                UnsubsribeSensorOccupancyGroupPropertyChanged();
                AddPropertyChangeListener(SelectedSensorModelView.OccupancyGroupModelView, AreaOccupancySettings_PropertyChanged);
            }
        }
    }
}
