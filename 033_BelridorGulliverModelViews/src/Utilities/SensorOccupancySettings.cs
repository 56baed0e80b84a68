/*
 * Mirrors one occupancy sensor's timing and programming settings, which live on the sensor's
 * occupancy group. Total timeout is the group's SensorTimeout plus its SensorManualTimeout. UI
 * edits go through SetOccupancySettingsProperty, which validates before the private setters write
 * the derived values back to the group. Changes made on the group come back through its
 * PropertyChanged event once SubscribeFromOccupancyGroupPropertyChanged has been called.
 * UpdateSettingsWithOccupancyGroupValues seeds the local fields from the group without writing
 * anything back.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Belridor.Gulliver.ModelViews.Utilities;

public class SensorOccupancySettings : NotifiableDependencyObjectBase
{
    #region Fields

    /// <summary>
    /// One shared reader of translated strings for the validation messages of all instances.
    /// </summary>
    private static readonly IBelridorI18NReaderInstance languageManager = BelridorI18NReader.GetReader().GetInstance();
    
    private int sensorManualTimeout;
    private int totalTimeout;
    private bool gracePeriod;
    private bool preCondition;
    private OccupancyProgrammingType sensorOccupancyProgrammingType;
    
    #endregion
    
    #region Constructor

    public SensorOccupancySettings(OccupancySensorModelView associatedOccupancySensorModelView)
    {
        AssociatedOccupancySensorModelView = associatedOccupancySensorModelView;
    }

    #endregion

    #region Properties
    
    public IList<OccupancyProgrammingType> OccupancyProgrammingTypes => AssociatedOccupancySensorModelView.OccupancyProgrammingTypes;
    
    public OccupancySensorModelView AssociatedOccupancySensorModelView { get; set; }
    public int SensorManualTimeout { 
        get => sensorManualTimeout; 
        private set
        {
            // Values above the total timeout are dropped silently; with total 60, a manual timeout
            // of 70 leaves everything unchanged.
            if (sensorManualTimeout == value || value > TotalTimeout) return;
            SetInternalSensorManualTimeout(value);
        }
    }
    public int TotalTimeout
    {
        get => totalTimeout; 

        private set
        {
            // Mirror of the manual rule: a total smaller than the current manual timeout is
            // ignored.
            if (totalTimeout == value || SensorManualTimeout > value) return;
            SetInternalTotalTimeout(value);
        }
    }
    public static IList<int> TotalTimeoutCollection => AreaOccupancySettings.TotalTimeoutCollection;

    public IList<int> SensorManualTimeoutCollection => AssociatedOccupancySensorModelView.OccupancyGroupModelView.SensorManualTimeoutCollection;
    public bool GracePeriod
    {
        get => gracePeriod;
        set
        {
            if (gracePeriod == value) return;
            // The group is updated before the local field, so listeners on the group see the new
            // value first.
            AssociatedOccupancySensorModelView.OccupancyGroupModelView.GracePeriod = value;
            gracePeriod = value;
            RaisePropertyChangedEventAsync(nameof(GracePeriod));
        }
    }
    public bool PreCondition
    {
        get => preCondition;
        set
        {
            if (preCondition == value) return;
            AssociatedOccupancySensorModelView.OccupancyGroupModelView.PreCondition = value;
            preCondition = value;
            RaisePropertyChangedEventAsync(nameof(PreCondition));
        }
    }
    public OccupancyProgrammingType SensorOccupancyProgrammingType {
        get => sensorOccupancyProgrammingType;

        private set
        {
            if (sensorOccupancyProgrammingType == value) return;
            AssociatedOccupancySensorModelView.OccupancyGroupModelView.OccupancyProgrammingType = value;
            sensorOccupancyProgrammingType = value;
            // Unlike the other settings, this change notification is raised synchronously.
            RaisePropertyChangedEvent(nameof(SensorOccupancyProgrammingType));
        } 
    }
    #endregion

    #region Methods

    /// <summary>
    /// Must be called for this object to follow later changes made on the group; it does nothing if
    /// the sensor has no group yet.
    /// </summary>
    public void SubscribeFromOccupancyGroupPropertyChanged()
    {
        if (AssociatedOccupancySensorModelView.OccupancyGroupModelView != null)
        {
            AssociatedOccupancySensorModelView.OccupancyGroupModelView.PropertyChanged += OccupancyGroupModelView_PropertyChanged;
        }
    }

    private void OccupancyGroupModelView_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (AssociatedOccupancySensorModelView.OccupancyGroupModelView != null)
        {
            switch (e.PropertyName)
            {
                case nameof(OccupancyGroupModelView.OccupancyProgrammingType):
                    SensorOccupancyProgrammingType = AssociatedOccupancySensorModelView.OccupancyGroupModelView.OccupancyProgrammingType;
                    break;
                case nameof(OccupancyGroupModelView.SensorManualTimeout):
                    SensorManualTimeout = AssociatedOccupancySensorModelView.OccupancyGroupModelView.SensorManualTimeout.Value;
                    break;
                case nameof(OccupancyGroupModelView.SensorTimeout):
                    // The total is rebuilt from the group's two parts; manual 15 plus sensor 45
                    // gives 60. SensorManualTimeout must have a value here and in the manual case,
                    // or .Value throws.
                    TotalTimeout = AssociatedOccupancySensorModelView.OccupancyGroupModelView.SensorManualTimeout.Value + AssociatedOccupancySensorModelView.OccupancyGroupModelView.SensorTimeout;
                    break;
                
                case nameof(OccupancyGroupModelView.SensorManualTimeoutCollection):
                    // based on the Occupantion Programming setting, list is changed. But current values need not be changed.
                    break;
            }
        }
    }
    
    /// <summary>
    /// Single entry point for UI edits, keyed by property name. The programming type and unknown
    /// names return an empty, non-error result, and a PreValidationException becomes an error
    /// result instead of propagating.
    /// </summary>
    public OccupancySettingsValidationResult SetOccupancySettingsProperty(string propertyName, object value)
    {
        OccupancySettingsValidationResult validationResult;
        try
        {
            switch (propertyName)
            {
                case nameof(SensorManualTimeout):
                    validationResult = SetSensorManualTimeout(value);
                    break;
                case "OccupancyType":
                    validationResult = SetOccupancyType(value);
                    break;
                case nameof(TotalTimeout):
                    validationResult = SetTotalTimeout(value);
                    break;
                case nameof(SensorOccupancyProgrammingType):
                default:
                    validationResult = new OccupancySettingsValidationResult();
                    break;
            }
        }
        catch (PreValidationException exception)
        {
            validationResult = new OccupancySettingsValidationResult()
            {
                IsError = true,
                ErrorString = exception.Message
            };
        }
        return validationResult;
    }

    /// <summary>
    /// Backing fields are written directly, so nothing is sent back to the group, no validation
    /// runs and no change notification is raised for the two timeouts.
    /// </summary>
    internal void UpdateSettingsWithOccupancyGroupValues()
    {
        var associatedOccupancyGroupModelView = AssociatedOccupancySensorModelView.OccupancyGroupModelView;
        totalTimeout = associatedOccupancyGroupModelView.SensorTimeout + associatedOccupancyGroupModelView.SensorManualTimeout.Value;
        sensorManualTimeout = associatedOccupancyGroupModelView.SensorManualTimeout.Value;
        if (AssociatedOccupancySensorModelView.OccupancySensor.SensorTypes.IsVacancySensor())
        {
            //In case of Vacancy Sensor, OccupancyProgrammingType is not present,the Vacancy is set by default.
            SensorOccupancyProgrammingType = OccupancyProgrammingType.Vacancy;
        }
        else
        {
            //In case of Occupancy Sensor, occupancyGroup value is set to occupancyProgrammingType 
            SensorOccupancyProgrammingType = associatedOccupancyGroupModelView.OccupancyProgrammingType;
        }
        // The bound list of programming types is refreshed after the type has been set.
        RaisePropertyChangedEvent(nameof(OccupancyProgrammingTypes));
    }

    /// <summary>
    /// A null value returns an empty result and changes nothing; a value is applied only when
    /// validation reports no error.
    /// </summary>
    private OccupancySettingsValidationResult SetSensorManualTimeout(object valueToSet)
    {
        var validationResult = new OccupancySettingsValidationResult();
        try
        {
            if (valueToSet != null)
            {
                var sensorManualTimeOut = valueToSet.ToString();
                validationResult = ValidateSensorManualTimeout(sensorManualTimeOut);
                if (!validationResult.IsError)
                {
                    SensorManualTimeout = Convert.ToInt32(sensorManualTimeOut);
                }
            }
        }
        catch (PreValidationException exception)
        {
            validationResult.IsError = true;
            validationResult.ErrorString = exception.Message;
        }
        return validationResult;
    }
    /// <summary>
    /// Checks that the manual part fits inside the current total and that the sensor timeout left
    /// over stays within 0 to 300. With total 60, manual 20 leaves 40 and passes; manual 70 gets
    /// the manual-timeout message.
    /// </summary>
    private OccupancySettingsValidationResult ValidateSensorManualTimeout(string sensorManualTimeout)
    {
        var validationResult = new OccupancySettingsValidationResult();
        try
        {
            if (int.TryParse(sensorManualTimeout, out var sensorManualTimeOutNumber) && sensorManualTimeOutNumber >= 0)
            {
                if (sensorManualTimeOutNumber > TotalTimeout)
                {
                    validationResult.IsError = true;
                    validationResult.ErrorString = GetManulTimeOutValidationMessage();
                }
                else
                {
                    var newSensorTimeout = TotalTimeout - sensorManualTimeOutNumber;
                    if (newSensorTimeout < 0 || newSensorTimeout > 300)
                    {
                        validationResult.IsError = true;
                        validationResult.ErrorString = GetRangeValidationMessage();
                    }
                }
            }
            else
            {
                validationResult.IsError = true;
                validationResult.ErrorString = TimerModuleString.TimeoutTextBoxEmptyValidationMessage;
            }
        }
        catch (PreValidationException exception)
        {
            validationResult.IsError = true;
            validationResult.ErrorString = exception.Message;
        }
        return validationResult;
    }

    private void SetInternalTotalTimeout(int value)
    {
        // The total is split by keeping the manual part fixed: manual 20 and total 90 give the
        // group a sensor timeout of 70.
        AssociatedOccupancySensorModelView.OccupancyGroupModelView.SensorTimeout = value - SensorManualTimeout;
        RaisePropertyChangedEventAsync(nameof(TotalTimeout));
        totalTimeout = value;
    }

    /// <summary>
    /// Throws instead of returning a result: PreValidationException for non-numeric text or an
    /// error without text, and InvalidOperationException carrying the validation text otherwise.
    /// Re-entering the current total does nothing.
    /// </summary>
    public void ValidateAndSetTotalTimeout(string value)
    {
        if (int.TryParse(value, out _))
        {
            if (TotalTimeout != int.Parse(value))
            {
                var validationResult = SetOccupancySettingsProperty(nameof(TotalTimeout), value);
                if (validationResult.IsError)
                {
                    if (!string.IsNullOrEmpty(validationResult.ErrorString))
                    {
                        throw new InvalidOperationException(validationResult.ErrorString);
                    }

                    throw new PreValidationException(TimerModuleString.TimeoutTextBoxEmptyValidationMessage);
                }
            }
        }
        else
        {
            throw new PreValidationException(TimerModuleString.TimeoutTextBoxEmptyValidationMessage);
        }
    }
    
    private OccupancySettingsValidationResult SetTotalTimeout(object valueToSet)
    {
        var validationResult = new OccupancySettingsValidationResult();
        try
        {
            if (valueToSet != null)
            {
                var totalTimeOut = valueToSet.ToString();
                validationResult = ValidateTotalTimeout(totalTimeOut);
                if (!validationResult.IsError)
                {
                    TotalTimeout = Convert.ToInt32(totalTimeOut);
                }
            }
        }
        catch (PreValidationException exception)
        {
            validationResult.IsError = true;
            validationResult.ErrorString = exception.Message;
        }
        return validationResult;
    }
    private void SetInternalSensorManualTimeout(int value)
    {
        AssociatedOccupancySensorModelView.OccupancyGroupModelView.SensorManualTimeout = value;
        // The total stays fixed and the sensor timeout absorbs the change: total 60 and manual 20
        // give the group a sensor timeout of 40.
        AssociatedOccupancySensorModelView.OccupancyGroupModelView.SensorTimeout = TotalTimeout - value;
        sensorManualTimeout = value;
        RaisePropertyChangedEventAsync(nameof(SensorManualTimeout));
    }

    /// <summary>
    /// Same two checks as the manual validation, seen from the total: with manual 60, a total of
    /// 400 leaves 340 for the sensor and fails the 0 to 300 range.
    /// </summary>
    private OccupancySettingsValidationResult ValidateTotalTimeout(string totalTimeout)
    {
        var validationResult = new OccupancySettingsValidationResult();
        try
        {
            if (int.TryParse(totalTimeout, out var totalTimeOutNumber) && totalTimeOutNumber >= 0)
            {
                if (SensorManualTimeout > totalTimeOutNumber)
                {
                    validationResult.IsError = true;
                    validationResult.ErrorString = GetManulTimeOutValidationMessage();
                }
                else
                {
                    var newSensorTimeout = totalTimeOutNumber - SensorManualTimeout;
                    if (newSensorTimeout < 0 || newSensorTimeout > 300)
                    {
                        validationResult.IsError = true;
                        validationResult.ErrorString = GetRangeValidationMessage();
                    }
                }
            }
        }
        catch (PreValidationException exception)
        {
            validationResult.IsError = true;
            validationResult.ErrorString = exception.Message;
        }
        return validationResult;
    }
    
    /// <summary>
    /// Writes only to the group; the local SensorOccupancyProgrammingType follows through the
    /// group's change event when subscribed. The value must be a boxed OccupancyProgrammingType, or
    /// the cast throws.
    /// </summary>
    private OccupancySettingsValidationResult SetOccupancyType(object occupancyType)
    {
        AssociatedOccupancySensorModelView.OccupancyGroupModelView.OccupancyProgrammingType = (OccupancyProgrammingType)occupancyType;
        return new OccupancySettingsValidationResult();
    }

    private static string GetManulTimeOutValidationMessage()
    {
        var translatedOccupancyTimeoutLabel = languageManager.GetString(TimerModuleString.TotalTimeout);
        var translatedSensorTimeoutLabel = languageManager.GetString(TimerModuleString.SensorTimeout);
        var manualTimeOutIsLessThanTimeOutValidationMessage = languageManager.GetString(
            TimerModuleString.ManualTimeOutIsLessThanTimeOutValidationMessage, translatedSensorTimeoutLabel,
            translatedOccupancyTimeoutLabel);
        return manualTimeOutIsLessThanTimeOutValidationMessage;
    }
    private static string GetRangeValidationMessage()
    {
        var translatedOccupancyTimeoutLabel = languageManager.GetString(TimerModuleString.TotalTimeout);
        var translatedSensorTimeoutLabel = languageManager.GetString(TimerModuleString.SensorTimeout);
        // The range message is filled with both translated labels and the bounds 0 and 300 that
        // the validators enforce.
        var rangeValidationMessage = languageManager.GetString(TimerModuleString.RangeValidationMessage,
            translatedSensorTimeoutLabel,
            translatedOccupancyTimeoutLabel, 0, 300);
        return rangeValidationMessage;
    }
        #endregion
}
