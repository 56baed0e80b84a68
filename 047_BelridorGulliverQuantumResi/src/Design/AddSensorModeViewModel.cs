/*
 * Drives a dialog that adds a sensor mode made of a name and a low/high range. A
 * ShowAddSensorModeView communication event sets the target device and clears all input. Each edit
 * to Name, LowEnd or HighEnd is validated at once, stored, clears that field's error, and makes
 * the create command re-query CanAddSensorMode. Creating a mode converts Celsius input to
 * Fahrenheit for temperature sensors and passes it to the device's sensor event handler. On a
 * PreValidationException it shows per-field errors or a message dialog. ConfigureCommands must run
 * before any setter fires, because FireCanExecuteDone casts CreateSensorModeCommand.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System;
using System.Collections;
using System.Windows.Input;
using SensorModeUtility = Belridor.Gulliver.DomainObjects.SensorModeUtility;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Utilized by the AddSensorModeView and AddSensorModeViewComposer to provide the data and view interaction for adding a sensor mode.
    /// </summary>
    public class AddSensorModeViewModel : ViewModelBase
    {
        #region Private Fields

        /// <summary>
        /// The device picked for this dialog, either a ControlStationModelView or a
        /// SensorBaseModelView. It is set only by SetSelectedDeviceModelView.
        /// </summary>
        private DomainObjectModelViewBase selectedDeviceModelView;

        private string name;
        private double? highEnd;
        private double? lowEnd;
        /// <summary>
        /// One message is shared by both ends of the range, and NameError holds the name's message.
        /// Both are shown by the view and cleared as the user edits.
        /// </summary>
        private string rangeError;
        private string nameError;
        #endregion

        #region Public Properties

        /// <summary>
        /// Both commands are created in ConfigureCommands and are null until then.
        /// </summary>
        public ICommand CreateSensorModeCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }

        /// <summary>
        /// Gets/Sets Name error message string
        /// </summary>
        public string NameError
        {
            get
            {
                return nameError;
            }

            set
            {
                if (nameError != value)
                {
                    nameError = value;
                    OnPropertyChanged("NameError");
                }
            }
        }

        /// <summary>
        /// Returns RangeError error message string
        /// </summary>
        public string RangeError
        {
            get
            {
                return rangeError;
            }

            set
            {
                if (rangeError != value)
                {
                    rangeError = value;
                    OnPropertyChanged("RangeError");
                }
            }
        }

        /// <summary>
        /// Gets/Sets Name
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                // An unchanged value returns early, so it is neither revalidated nor re-notified.
                if ((this.name != value))
                {
                    // This call to NameValidationHelper.ValidateName is the reason why the value of UpdateSourceTrigger for this
                    // property should be PropertyChanged. This allows the ViewModel to know that some invalid characters were entered.
                    // To verify, set this value to LostFocus and notice that even though the property is marked as invalid in the view,
                    // the ViewModel does not know until the control loses focus.
                    if (value != null && value.Trim().Length > 0)
                        NameValidationHelper.ValidateName(value.Trim());
                    // If ValidateName throws, these lines never run and the stored name keeps its
                    // previous value. Storing before FireCanExecuteDone lets CanAddSensorMode see
                    // the new name.
                    this.name = value;
                    FireCanExecuteDone();
                    ClearErrors("Name");
                    OnPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Gets/Sets high end of the sensor mode range
        /// </summary>
        public double? HighEnd
        {
            get
            {
                return highEnd;
            }

            set
            {
                if (this.highEnd != value)
                {
                    // Validation runs before the assignment, so a rejected value is never stored.
                    // The equality check compares against the other end's current value.
                    ValidateReadingLimitAndEquality("HighEnd", value);
                    highEnd = value;
                    FireCanExecuteDone();
                    // Clearing the range error after a successful edit removes any message left by
                    // an earlier failed create attempt.
                    ClearErrors("HighEnd");
                    OnPropertyChanged("HighEnd");
                }
            }
        }

        /// <summary>
        /// Gets/Sets low end of the sensor mode range
        /// </summary>
        public double? LowEnd
        {
            get
            {
                return lowEnd;
            }

            set
            {
                if (this.lowEnd != value)
                {
                    ValidateReadingLimitAndEquality("LowEnd", value);
                    lowEnd = value;
                    FireCanExecuteDone();
                    ClearErrors("LowEnd");
                    OnPropertyChanged("LowEnd");
                }
            }
        }


        /// <summary>
        /// Gets the selected device model view.
        /// </summary>
        public DomainObjectModelViewBase SelectedDeviceModelView
        {
            get { return selectedDeviceModelView; }
            private set
            {
                if (selectedDeviceModelView != value)
                {
                    selectedDeviceModelView = value;
                    OnPropertyChanged("SelectedDeviceModelView");
                }
            }
        }

        /// <summary>
        /// Gets the sensor event handler model view of the selected device.
        /// </summary>
        public SensorEventHandlerModelView SensorEventHandlerModelView
        {
            get
            {
                // A control station takes its sensor from the first device in its collection. Any
                // other selection is assumed to be a SensorBaseModelView that owns the handler
                // directly.
                ControlStationModelView controlStationModelView = SelectedDeviceModelView as ControlStationModelView;
                if (controlStationModelView != null)
                {
                    return (controlStationModelView.DeviceModelViewCollection[0] as ControlStationDeviceModelView).SensorModelView.SensorEventHandlerModelView;
                }
                else
                {
                    return (SelectedDeviceModelView as SensorBaseModelView).SensorEventHandlerModelView;
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Check input range for high end and low end and also check equality
        /// </summary>
        private void ValidateReadingLimitAndEquality(string propertyName, double? value)
        {
            // A null end is accepted without checks, which is how ResetFieldes can clear both
            // ends.
            if (value != null && value.HasValue)
            {
                double readingValue = value.Value;
                // Limits depend on the sensor types of the handler's parent, so the selected
                // device must be set before either end is edited.
                SensorModeUtility.ValidateHighEndLowEndLimit(readingValue, (SensorEventHandlerModelView.ParentModelView as SensorBaseModelView).SensorTypes);
                if (propertyName == "HighEnd")
                {
                    // The equality check always receives (low, high) in that order, whichever end
                    // changed. It only runs once both ends have values.
                    if (LowEnd.HasValue)
                        SensorModeUtility.ValidateHighEndLowEndEquality(LowEnd.Value, readingValue);
                }
                else if (propertyName == "LowEnd")
                {
                    if (HighEnd.HasValue)
                        SensorModeUtility.ValidateHighEndLowEndEquality(readingValue, HighEnd.Value);
                }
            }
        }

        /// <summary>
        /// Resetting goes through the setters, so each one notifies the view and re-queries the
        /// create command. Null values skip range validation.
        /// </summary>
        private void ResetFieldes()
        {
            Name = null;
            LowEnd = null;
            HighEnd = null;
            ClearAllErrors();
        }

        ///<summary>
        /// Clear all errors
        ///</summary>
        private void ClearAllErrors()
        {
            NameError = null;
            RangeError = null;

        }

        /// <summary>
        /// Clears the errors.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        private void ClearErrors(string propertyName)
        {
            // Both range ends share RangeError, so editing either one clears it. Property names
            // not listed here are ignored.
            switch (propertyName)
            {
                case "Name":
                    NameError = null;
                    break;
                case "LowEnd":
                case "HighEnd":
                    RangeError = null;
                    break;
                default:
                    break;
            }
        }

        private void SetSelectedDeviceModelView(UIEventArgs args)
        {
            SelectedDeviceModelView = (DomainObjectModelViewBase)((UIEventArgs<object>)args).Data;
            // Reset runs every time the dialog is shown for a device, so input from an earlier use
            // never carries over.
            ResetFieldes();
        }

        ///<summary>
        /// Fire CanExecuteDone events.
        ///</summary>
        private void FireCanExecuteDone()
        {
            (CreateSensorModeCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Check mandatory fields filled.
        /// </summary>
        /// <param name="obj"></param>
        private bool CanAddSensorMode(object obj)
        {
            // Whitespace-only names count as empty. For example, name "Day" with LowEnd 10 and
            // HighEnd null returns false until the high end is filled in.
            if (string.IsNullOrEmpty(name) || name.Trim().Length == 0 || !LowEnd.HasValue || !HighEnd.HasValue)
                return false;
            return true;
        }

        private void CreateSensorMode(object obj)
        {
            try
            {
                // These locals shadow the fields. Only the values sent to AddNewSensorMode are
                // converted, and the properties stay in the unit the user typed.
                double lowEnd = LowEnd.Value;
                double highEnd = HighEnd.Value;
                if (IsUnitInCelsius())
                {
                    lowEnd = (double)TemperatureConverter.GetAbsoluteFahrenheit(LowEnd.Value);
                    highEnd = (double)TemperatureConverter.GetAbsoluteFahrenheit(HighEnd.Value);
                }
                // The name is trimmed here, the same way the Name setter trims it before
                // validating.
                SensorEventHandlerModelView.AddNewSensorMode(Name.Trim(), lowEnd, highEnd);

                // The popup is reached only if AddNewSensorMode returns without throwing, so a
                // failed create leaves the dialog open with its input intact.
                ClosePopupView(typeof(AddSensorModeView).Name);
            }
            catch (PreValidationException ex)
            {
                // MultipleErrorCode carries per-field messages in ex.Data, which go to the text
                // boxes. Any other code shows a single error dialog. Exceptions other than
                // PreValidationException are not caught here.
                if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.MultipleErrorCode)
                    SetValidationsError(ex.Data);
                else
                    MessageDialogService.ShowError(ex.Message);
            }
        }

        private bool IsUnitInCelsius()
        {
            // Both conditions must hold: the project must use Celsius and the sensor must be a
            // temperature type. Readings from other sensor types are passed on unconverted.
            return ProjectModelView.GetInstance.TemperatureUnits == TemperatureUnitType.Celsius &&
                                          (SensorEventHandlerModelView.ParentModelView as SensorBaseModelView).SensorTypes.IsTemperatureSensor();
        }

        /// <summary>
        /// Set error message on text boxes based on validation error property type.
        /// </summary>
        /// <param name="propertyWithErrors"></param>
        private void SetValidationsError(IDictionary propertyWithErrors)
        {
            if (propertyWithErrors != null)
            {

                // Each message is either set or cleared, so a field that passed this time loses
                // its stale error. A null dictionary leaves both messages unchanged.
                if (propertyWithErrors.Contains(SensorPropertyValidationName.Name))
                    NameError = propertyWithErrors[SensorPropertyValidationName.Name].ToString();
                else
                    NameError = null;
                if (propertyWithErrors.Contains(SensorPropertyValidationName.Range))
                    RangeError = propertyWithErrors[SensorPropertyValidationName.Range].ToString();
                else
                    RangeError = null;
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// configure commands on loading view model.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // CanAddSensorMode is the command's guard, and FireCanExecuteDone re-queries it after
            // every edit.
            CreateSensorModeCommand = new DelegateCommand<object>(CreateSensorMode, CanAddSensorMode);
            // Cancel closes the popup without touching the fields. They are cleared the next time
            // the show event arrives.
            CancelCommand = new DelegateCommand<object>(param => ClosePopupView(typeof(AddSensorModeView).Name));
        }

        /// <summary>
        /// Configures the event subscriptions.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Only communication events of the ShowAddSensorModeView type reach
            // SetSelectedDeviceModelView.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(SetSelectedDeviceModelView, (UICommunicationType)QuantumResiUICommunicationType.ShowAddSensorModeView);
        }
        #endregion
    }
}
