/*
 * Backs the property panel of a control station device by mapping text and numeric panel values
 * onto the first zone control and its switch legs, and by picking replacement models when a key
 * switch, keypad or faceplate option changes. Getters read the stored values and format them with
 * percent or seconds units. Setters strip those units, parse the number, and either store it and
 * raise change notifications or throw PreValidationException. Most members assume that
 * ZoneControlUIModelViewCollection holds at least one entry. Option lists are built lazily and
 * cached, and model-choice setters replace SelectedModel with a model found from the current
 * model's other attributes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews
{
    public partial class DevicePropertiesHelper : NotifiableDependencyObjectBase
    {
        /// <summary>
        /// Text form of the low-end trim, such as "10%". Reads come from the zone assigned to the
        /// first zone control. Writes go to every switch leg of the device.
        /// </summary>
        public string LowEndTrim
        {
            get
            {
                // If there is no assigned zone, or the zone has no LowEnd, the panel shows "1%".
                if (HasAssignedZone && ControlStationDevice.ZoneControlUIModelViewCollection[0].AssignedZone.LowEnd.HasValue)
                {
                    return ControlStationDevice.ZoneControlUIModelViewCollection[0].AssignedZone.LowEnd.ToString() + PercentageUnit;
                }

                return 1.ToString() + PercentageUnit;
            }
            set
            {
                // An empty string is rejected with the same range error as unparsable text.
                if (!string.IsNullOrEmpty(value))
                {
                    string trimmedString = value.ToString();
                    // Both "20%" and "20" are accepted: the unit suffix is removed and surrounding
                    // spaces are trimmed before parsing.
                    if (trimmedString.EndsWith(PercentageUnit))
                    {
                        trimmedString = trimmedString.Substring(0, trimmedString.Length - PercentageUnit.Length);
                    }

                    byte lowEnd;
                    // byte.TryParse accepts only whole numbers from 0 to 255, so "12.5" and "300"
                    // fall to the error branch. No load-type range check is done here.
                    if (byte.TryParse(trimmedString.Trim(), out lowEnd))
                    {
                        // The same value is written to every switch leg. The change event is
                        // raised once per leg, so it is never raised when the device has no switch
                        // legs.
                        foreach (SwitchLegControllerModelView model in ControlStationDevice.SwitchLegControllerModelViewCollection)
                        {
                            model.AssignedSwitchLeg.LowEnd = lowEnd;
                            RaisePropertyChangedEvent("LowEndTrim");
                        }
                    }
                    else
                    {
                        // The message limits come from the load type of the first zone's
                        // AssignedZone, so building this error needs that zone to be present.
                        throw new PreValidationException(
                            I18NStringKey.ControlStationDeviceProperties_LowEndAcceptRangeValidationError,
                            Convert.ToInt32(LoadTypeDefaultValues.GetMinAllowableLowEnd(ControlStationDevice.ZoneControlUIModelViewCollection[0].AssignedZone.LoadType)),
                            Convert.ToInt32(LoadTypeDefaultValues.GetMaxAllowableLowEnd(ControlStationDevice.ZoneControlUIModelViewCollection[0].AssignedZone.LoadType)));
                    }
                }
                else
                {
                    throw new PreValidationException(
                        I18NStringKey.ControlStationDeviceProperties_LowEndAcceptRangeValidationError,
                        Convert.ToInt32(LoadTypeDefaultValues.GetMinAllowableLowEnd(ControlStationDevice.ZoneControlUIModelViewCollection[0].AssignedZone.LoadType)),
                        Convert.ToInt32(LoadTypeDefaultValues.GetMaxAllowableLowEnd(ControlStationDevice.ZoneControlUIModelViewCollection[0].AssignedZone.LoadType)));
                }
            }
        }

        /// <summary>
        /// Mirrors LowEndTrim for the high-end trim. Reads come from the first zone's assigned
        /// zone, and writes go to every switch leg.
        /// </summary>
        public string HighEndTrim
        {
            get
            {
                if (HasAssignedZone && ControlStationDevice.ZoneControlUIModelViewCollection[0].AssignedZone.HighEnd.HasValue)
                {
                    return ControlStationDevice.ZoneControlUIModelViewCollection[0].AssignedZone.HighEnd.ToString() + PercentageUnit;
                }

                // With no assigned zone, or no stored HighEnd, the panel shows MIN_HIGH_TRIM with
                // the percent unit.
                return MIN_HIGH_TRIM.ToString() + PercentageUnit;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    string trimmedString = value.ToString();
                    if (trimmedString.EndsWith(PercentageUnit))
                    {
                        trimmedString = trimmedString.Substring(0, trimmedString.Length - PercentageUnit.Length);
                    }

                    byte highEnd;
                    // Whole numbers from 0 to 255 only. Anything else, including an empty string,
                    // throws the high-end range error.
                    if (byte.TryParse(trimmedString.Trim(), out highEnd))
                    {
                        foreach (SwitchLegControllerModelView model in ControlStationDevice.SwitchLegControllerModelViewCollection)
                        {
                            model.AssignedSwitchLeg.HighEnd = highEnd;
                        }

                        // Raised once after all legs are updated, even when the device has no
                        // switch legs.
                        RaisePropertyChangedEvent("HighEndTrim");
                    }
                    else
                    {
                            throw new PreValidationException(
                            I18NStringKey.ControlStationDeviceProperties_HighEndAcceptRangeValidationError,
                            Convert.ToInt32(LoadTypeDefaultValues.GetMinAllowableHighEnd(ControlStationDevice.ZoneControlUIModelViewCollection[0].AssignedZone.LoadType)),
                            Convert.ToInt32(LoadTypeDefaultValues.GetMaxAllowableHighEnd(ControlStationDevice.ZoneControlUIModelViewCollection[0].AssignedZone.LoadType)));
                    }
                }
                else
                {
                        throw new PreValidationException(
                        I18NStringKey.ControlStationDeviceProperties_HighEndAcceptRangeValidationError,
                        Convert.ToInt32(LoadTypeDefaultValues.GetMinAllowableHighEnd(ControlStationDevice.ZoneControlUIModelViewCollection[0].AssignedZone.LoadType)),
                        Convert.ToInt32(LoadTypeDefaultValues.GetMaxAllowableHighEnd(ControlStationDevice.ZoneControlUIModelViewCollection[0].AssignedZone.LoadType)));
                }
            }
        }

        /// <summary>
        /// Prefade time for the long fade to off, stored on the first zone control. The change
        /// event fires only when the stored byte actually changes.
        /// </summary>
        public byte DelayedLongFadeToOff
        {
            get
            {
                return ControlStationDevice.ZoneControlUIModelViewCollection[0].LongFadeToOffPrefadeTime;
            }
            set
            {
                byte longFadeToOffPrefadeTime = Convert.ToByte(value);

                if (ControlStationDevice.ZoneControlUIModelViewCollection[0].LongFadeToOffPrefadeTime != longFadeToOffPrefadeTime)
                {
                    ControlStationDevice.ZoneControlUIModelViewCollection[0].LongFadeToOffPrefadeTime = longFadeToOffPrefadeTime;
                    RaisePropertyChangedEvent("DelayedLongFadeToOff");
                }
            }
        }

        /// <summary>
        /// FadeOffTrim/FadeOffRate is measured in (1/4)ths of a second.  This means the minimum value is 0 (a display of 0s) and the max value is 65535/4.
        /// </summary>
        public int FadeOffRate
        {
            // Raw count in quarter seconds, so 10 here is shown as "2.5" seconds by
            // FadeOffRateDisplay.
            get
            {
                return ControlStationDevice.ZoneControlUIModelViewCollection[0].PressFadeOffTimeOrRateValue;
            }
            // Private: only FadeOffRateDisplay writes it, after range checking. Convert.ToUInt16
            // would throw OverflowException outside 0 to 65535.
            private set
            {
                ushort fadeOffTrim = Convert.ToUInt16(value);

                if (ControlStationDevice.ZoneControlUIModelViewCollection[0].PressFadeOffTimeOrRateValue != fadeOffTrim)
                {
                    ControlStationDevice.ZoneControlUIModelViewCollection[0].PressFadeOffTimeOrRateValue = Convert.ToUInt16(value);
                    RaisePropertyChangedEvent("FadeOffRate");
                    // Both the raw and display properties are notified, so bindings to the seconds
                    // text refresh too.
                    RaisePropertyChangedEvent("FadeOffRateDisplay");
                }
            }
        }

        /// <summary>
        /// Gets or sets the FadeOffTrimDisplay (in seconds)
        /// </summary>
        public string FadeOffRateDisplay
        {
            get
            {
                // Divides the quarter-second count by 4. For example, 10 gives "2.5" followed by a
                // space and SecondsUnit.
                return (Convert.ToDouble(FadeOffRate) / 4.0).ToString() + " " + DevicePropertiesHelper.SecondsUnit;
            }
            set
            {
                try
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        string trimmedString = value.ToString();
                        // The getter's " " plus unit suffix is stripped here, and the Trim below
                        // removes the leftover space.
                        if (trimmedString.EndsWith(DevicePropertiesHelper.SecondsUnit))
                        {
                            trimmedString = trimmedString.Substring(0, trimmedString.Length - DevicePropertiesHelper.SecondsUnit.Length);
                        }

                        double doubleOffValue = Math.Round(Convert.ToDouble(trimmedString.Trim()) * 4);
                        // The accepted range is 0 to 65535 quarter seconds. The limits passed to
                        // the message are "0" and ushort.MaxValue / 4.
                        if ((doubleOffValue < 0) || (doubleOffValue > ushort.MaxValue))
                        {
                            throw new PreValidationException(I18NStringKey.ControlStationDeviceProperties_FadeOffAcceptRangeValidationError, "0", (ushort.MaxValue / 4));
                        }

                        this.FadeOffRate = Convert.ToUInt16(doubleOffValue);
                    }
                    else
                    {
                        throw new PreValidationException(I18NStringKey.ControlStationDeviceProperties_FadeOffAcceptRangeValidationError, "0", (ushort.MaxValue / 4));
                    }
                }
                catch (PreValidationException ex)
                {
                    // A PreValidationException never leaves this setter. It is shown in an error
                    // dialog only when its BusinessRulesErrorCodeEnum is None, and is otherwise
                    // dropped here.
                    if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.None)
                    {
                        Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Raw fade-on value in quarter seconds on the first zone control. It pairs with
        /// FadeOnRateDisplay just as FadeOffRate pairs with FadeOffRateDisplay.
        /// </summary>
        public int FadeOnRate
        {
            get
            {
                return ControlStationDevice.ZoneControlUIModelViewCollection[0].PressFadeOnTimeOrRateValue;
            }
            // Private: only FadeOnRateDisplay writes it, after its range check.
            private set
            {
                ushort fadeOnRate = Convert.ToUInt16(value);

                if (ControlStationDevice.ZoneControlUIModelViewCollection[0].PressFadeOnTimeOrRateValue != fadeOnRate)
                {
                    ControlStationDevice.ZoneControlUIModelViewCollection[0].PressFadeOnTimeOrRateValue = fadeOnRate;
                    RaisePropertyChangedEvent("FadeOnRate");
                    RaisePropertyChangedEvent("FadeOnRateDisplay");
                }
            }
        }

        /// <summary>
        /// Indicator intensity while the zone is on. Convert.ToByte throws OverflowException for
        /// values outside 0 to 255, and the event fires only on an actual change.
        /// </summary>
        public int ZoneOnIntensity
        {
            get
            {
                return ControlStationDevice.ZoneControlUIModelViewCollection[0].ZoneOnIndicatorIntensity;
            }
            set
            {
                byte selectedZoneOnIntensity = Convert.ToByte(value);

                if (ControlStationDevice.ZoneControlUIModelViewCollection[0].ZoneOnIndicatorIntensity != selectedZoneOnIntensity)
                {
                    ControlStationDevice.ZoneControlUIModelViewCollection[0].ZoneOnIndicatorIntensity = selectedZoneOnIntensity;
                    RaisePropertyChangedEvent("ZoneOnIntensity");
                }
            }
        }

        /// <summary>
        /// Indicator intensity while the zone is off. It follows the same byte conversion and
        /// change-only notification as ZoneOnIntensity.
        /// </summary>
        public int ZoneOffIntensity
        {
            get
            {
                return ControlStationDevice.ZoneControlUIModelViewCollection[0].ZoneOffIndicatorIntensity;
            }
            set
            {
                byte selectedZoneOffIntensity = Convert.ToByte(value);

                if (ControlStationDevice.ZoneControlUIModelViewCollection[0].ZoneOffIndicatorIntensity != selectedZoneOffIntensity)
                {
                    ControlStationDevice.ZoneControlUIModelViewCollection[0].ZoneOffIndicatorIntensity = selectedZoneOffIntensity;
                    RaisePropertyChangedEvent("ZoneOffIntensity");
                }
            }
        }

        /// <summary>
        /// Gets or sets the FadeOnRateDisplay (in seconds)
        /// </summary>
        public string FadeOnRateDisplay
        {
            get
            {
                // Same quarter-second to seconds conversion as FadeOffRateDisplay. For example, a
                // stored 6 shows as "1.5" and the seconds unit.
                return (Convert.ToDouble(FadeOnRate) / 4.0).ToString() + " " + DevicePropertiesHelper.SecondsUnit;
            }
            set
            {
                try
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        string trimmedString = value.ToString();
                        if (trimmedString.EndsWith(DevicePropertiesHelper.SecondsUnit))
                        {
                            trimmedString = trimmedString.Substring(0, trimmedString.Length - DevicePropertiesHelper.SecondsUnit.Length);
                        }

                        // "1.5" times 4 gives 6 quarter seconds. The value is rounded before the
                        // range check, and non-numeric text throws FormatException past the catch
                        // below.
                        double doubleOnValue = Math.Round(Convert.ToDouble(trimmedString.Trim()) * 4);
                        if ((doubleOnValue < 0) || (doubleOnValue > ushort.MaxValue))
                        {
                            throw new PreValidationException(I18NStringKey.ControlStationDeviceProperties_FadeOffAcceptRangeValidationError,  "0", (ushort.MaxValue / 4) );
                        }

                        this.FadeOnRate = (Convert.ToUInt16(doubleOnValue));
                    }
                    else
                    {
                        throw new PreValidationException(I18NStringKey.ControlStationDeviceProperties_FadeOffAcceptRangeValidationError, "0", (ushort.MaxValue / 4));
                    }
                }
                catch (PreValidationException ex)
                {
                    // As with the fade-off display, the error is shown only when its code is None.
                    // No PreValidationException escapes this setter.
                    if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.None)
                    {
                        Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Locked preset level on a 0 to 254 scale, stored as LocalButtonPresetLevel. For a fan
        /// controller, -1 means no locked preset is used.
        /// </summary>
        public int LockedPresetValue
        {
            get
            {
                // Only fan controllers report -1 when the preset is off. Other devices always
                // return the stored level.
                if (IsCurrentControlStationFanController)
                {
                    if (!this.UseLockedPreset)
                    {
                        return -1;
                    }

                    return ControlStationDevice.ZoneControlUIModelViewCollection[0].LocalButtonPresetLevel;
                }

                return ControlStationDevice.ZoneControlUIModelViewCollection[0].LocalButtonPresetLevel;
            }
            set
            {
                // Values from 0 to 255 are stored, and Convert.ToByte throws OverflowException
                // above 255. -1 turns the locked preset off instead of storing a level. Any other
                // negative value is ignored.
                if (value >= 0)
                {
                    byte lockedPresetValue = Convert.ToByte(value);

                    if (ControlStationDevice.ZoneControlUIModelViewCollection[0].LocalButtonPresetLevel != lockedPresetValue)
                    {
                        ControlStationDevice.ZoneControlUIModelViewCollection[0].LocalButtonPresetLevel = lockedPresetValue;
                        RaisePropertyChangedEvent("LockedPresetValue");
                        RaisePropertyChangedEvent("LockedPresetValueDisplay");
                    }
                }
                else if (value == -1)
                {
                    this.UseLockedPreset = false;
                }
            }
        }

        /// <summary>
        /// The level shown as a percentage of 254, or an empty string when no locked preset is
        /// used.
        /// </summary>
        public string LockedPresetValueDisplay
        {
            get
            {
                if (!this.UseLockedPreset)
                {
                    return string.Empty;
                }
                else
                {
                    // For example, a stored 127 gives round(127 / 254 * 100) = 50, shown as "50%".
                    return Math.Round((LockedPresetValue / 254.0 * 100.0)).ToString() + DevicePropertiesHelper.PercentageUnit;
                }
            }
            set
            {
                // While UseLockedPreset is false, any text written here is silently ignored.
                if (this.UseLockedPreset)
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        byte lockedPresetValue;
                        string trimmedString = value.ToString();
                        if (trimmedString.EndsWith(DevicePropertiesHelper.PercentageUnit))
                        {
                            trimmedString = trimmedString.Substring(0, trimmedString.Length - DevicePropertiesHelper.PercentageUnit.Length);
                        }

                        // Parsing as a byte accepts 0 to 255. Only 1 to 100 pass the check below,
                        // and every other input gets the same 1 to 100 range error.
                        if (byte.TryParse(trimmedString.Trim(), out lockedPresetValue))
                        {
                            if (lockedPresetValue >= 1 && lockedPresetValue <= 100)
                            {
                                // Percent is scaled to the 0 to 254 level. For example, 50% gives
                                // 127, and 1% gives round(2.54) = 3, which reads back as
                                // round(1.18) = 1%.
                                LockedPresetValue = Convert.ToInt32(Math.Round(lockedPresetValue / 100.0 * 254));
                            }
                            else
                            {
                                throw new PreValidationException(I18NStringKey.ControlStationDeviceProperties_LockedPresetAcceptRangeValidationError, 1, 100);
                            }
                        }
                        else
                        {
                            throw new PreValidationException(I18NStringKey.ControlStationDeviceProperties_LockedPresetAcceptRangeValidationError, 1, 100);
                        }
                    }
                    else
                    {
                        throw new PreValidationException(I18NStringKey.ControlStationDeviceProperties_LockedPresetAcceptRangeValidationError, 1, 100);
                    }
                }
            }
        }

        /// <summary>
        /// Inverse of the first zone control's SaveAlways: a locked preset is in use exactly when
        /// SaveAlways is false.
        /// </summary>
        public bool UseLockedPreset
        {
            get
            {
                return !ControlStationDevice.ZoneControlUIModelViewCollection[0].SaveAlways;
            }
            set
            {
                bool saveAlwaysValue = value;
                // SaveAlways equal to the requested value means the current state is the opposite
                // of the request. For example, asking for true while SaveAlways is true sets
                // SaveAlways to false. A request that already matches raises no events.
                if (ControlStationDevice.ZoneControlUIModelViewCollection[0].SaveAlways == saveAlwaysValue)
                {
                    ControlStationDevice.ZoneControlUIModelViewCollection[0].SaveAlways = !saveAlwaysValue;
                    // Both preset properties depend on this flag, because the display becomes
                    // empty and the value can become -1. So they are refreshed along with the
                    // flag.
                    RaisePropertyChangedEvent("LockedPresetValueDisplay");
                    RaisePropertyChangedEvent("LockedPresetValue");
                    RaisePropertyChangedEvent("UseLockedPreset");
                }
            }
        }

        /// <summary>
        /// Position counts offered for key switch models, kept sorted in ascending order.
        /// </summary>
        public IList<int> Positions
        {
            get { return positions; }
            private set
            {
                // The comparison is by reference, so assigning the same list instance again does
                // nothing, even if its contents changed.
                if (this.positions != value)
                {
                    // The list is sorted in place after being stored, so the value must be a
                    // List<int>, or the cast throws InvalidCastException.
                    this.positions = value;
                    ((List<int>)this.positions).Sort();

                    RaisePropertyChangedEvent("Positions");
                    // NumberOfPositions is notified too, so the selection is re-read against the
                    // new choices.
                    RaisePropertyChangedEvent("NumberOfPositions");
                }
            }
        }

        /// <summary>
        /// Key removal choices for key switch models. A new list instance also refreshes the
        /// selected KeyRemovalPosition.
        /// </summary>
        public IList<KeyRemovalPositionType> KeyRemovalOptions
        {
            get { return keyRemovalOptions; }
            private set
            {
                if (this.keyRemovalOptions != value)
                {
                    this.keyRemovalOptions = value;

                    RaisePropertyChangedEvent("KeyRemovalOptions");
                    RaisePropertyChangedEvent("KeyRemovalPosition");
                }
            }
        }

        /// <summary>
        /// Contact type choices for key switch models. A new list instance also refreshes the
        /// selected ContactType.
        /// </summary>
        public IList<ContactType> ContactTypeOptions
        {
            get { return contactTypeOptions; }
            private set
            {
                if (this.contactTypeOptions != value)
                {
                    this.contactTypeOptions = value;

                    RaisePropertyChangedEvent("ContactTypeOptions");
                    RaisePropertyChangedEvent("ContactType");
                }
            }
        }

        /// <summary>
        /// Number of positions of the selected key switch, or 0 when the selected model is not a
        /// KeySwitchFilterInfo.
        /// </summary>
        public int NumberOfPositions
        {
            get
            {
                return
                    (SelectedModel is KeySwitchFilterInfo) ? ((KeySwitchFilterInfo)SelectedModel).NumberOfPositions : 0;
            }
            set
            {
                // Changing the count replaces SelectedModel with the model from
                // GetKeySwitchModelByPositions. For models that are not key switches the value is
                // ignored.
                if (SelectedModel is KeySwitchFilterInfo)
                    SelectedModel = GetKeySwitchModelByPositions(value);
            }
        }

        /// <summary>
        /// Key removal position of the selected key switch, or the enum default for any other
        /// model. Setting it swaps SelectedModel through GetKeySwitchModelByKeyRemovalType.
        /// </summary>
        public KeyRemovalPositionType KeyRemovalPosition
        {
            get
            {
                return
                    (SelectedModel is KeySwitchFilterInfo) ? ((KeySwitchFilterInfo)SelectedModel).KeyRemovalPosition : default(KeyRemovalPositionType);
            }
            set
            {
                if (SelectedModel is KeySwitchFilterInfo)
                    SelectedModel = GetKeySwitchModelByKeyRemovalType(value);
            }
        }

        /// <summary>
        /// Contact type of the selected key switch, or the enum default for any other model.
        /// Setting it swaps SelectedModel through GetKeySwitchModelByContactType.
        /// </summary>
        public ContactType ContactType
        {
            get
            {
                return
                    (SelectedModel is KeySwitchFilterInfo) ? ((KeySwitchFilterInfo)SelectedModel).ContactType : default(ContactType);
            }
            set
            {
                if (SelectedModel is KeySwitchFilterInfo)
                    SelectedModel = GetKeySwitchModelByContactType(value);
            }
        }

        /// <summary>
        /// Fixed choice list of Red then White, built on first read and then reused by this
        /// instance.
        /// </summary>
        public IList<BacklightColor> KeypadBackLightColors
        {
            get
            {
                if (keypadBackLightColors == null)
                {
                    keypadBackLightColors = new List<BacklightColor>();
                    keypadBackLightColors.Add(BacklightColor.Red);
                    keypadBackLightColors.Add(BacklightColor.White);
                }

                return keypadBackLightColors;
            }
        }

        /// <summary>
        /// Reads and writes go through the helpers below, because the colour can come either from
        /// an added option or from the keypad model itself.
        /// </summary>
        public BacklightColor SelectedBackLightColor
        {
            get
            {
                return GetSelectedBackLightColor();
            }
            set
            {
                SetBacklightColor(value);
            }
        }

        /// <summary>
        /// Gets the selected backlight color.
        /// </summary>
        /// <returns>The backlight color corresponding to the selected model.</returns>
        private BacklightColor GetSelectedBackLightColor()
        {
            // Stays as the enum value 0 when there is neither a backlight option nor a keypad
            // model.
            BacklightColor result = 0;
            AvailableOptionModelView availOptionModelView = AddedOptionForBacklightColor;
            // An added backlight option takes precedence: the colour comes from the keypad filter
            // fetched by that option's model id, not from SelectedModel.
            if (availOptionModelView != null)
            {
                result = KeypadFilterInfo.Fetch(availOptionModelView.AvailableOptionalModelInfo.Id).KeypadBackLightColor;
            }
            else if (SelectedModel is KeypadFilterInfo)
            {
                result = ((KeypadFilterInfo)SelectedModel).KeypadBackLightColor;
            }

            return result;
        }

        /// <summary>
        /// Sets the backlight color.
        /// </summary>
        /// <param name="backlightColor">Backlight color.</param>
        private void SetBacklightColor(BacklightColor backlightColor)
        {
            // Has no effect unless the selected model is a keypad.
            if (SelectedModel is KeypadFilterInfo)
            {
                AvailableOptionModelView addedOption = this.AddedOptionForBacklightColor;
                AvailableOptionalModelInfo backlightColorInfo = this.AvailableOptionModelInfoForBacklightColor;

                // The checks run in order. Red with an available backlight option adds that option
                // to the device. Otherwise an already added option is deleted, for example when
                // White is chosen. Only when no option is involved is the keypad model itself
                // swapped for one of the requested colour.
                if (backlightColor == BacklightColor.Red && backlightColorInfo != null)
                {
                    this.ControlStationDevice.AddNewAvailableOption(ModelInfoController.GetController().GetModelInfo(backlightColorInfo.AvailableOptionalModelInfoId));
                }
                else if (addedOption != null)
                {
                    addedOption.Delete();
                }
                else
                {
                    SelectedModel = GetKeypadModelByBacklightColor(backlightColor);
                }
            }
        }

        /// <summary>
        /// The available option for backlight color.
        /// </summary>
        public AvailableOptionModelView AddedOptionForBacklightColor
        {
            get
            {
                // First option on the device whose first family category is BacklightColor. The
                // Count check skips options with no categories before index 0 is read. Returns
                // null when none is added.
                return ControlStationDevice.AvailableOptionModelViewCollection.FirstOrDefault(modelInfo => modelInfo.AvailableOptionalModelInfo.FamilyCategoryInfoList.Count > 0
                    && modelInfo.AvailableOptionalModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.BacklightColor);
            }
        }

        /// <summary>
        /// The available option for backlight color.
        /// </summary>
        public AvailableOptionalModelInfo AvailableOptionModelInfoForBacklightColor
        {
            get
            {
                // First option in the device's filtered option list whose type is
                // BacklightColorOption, or null when the device offers none.
                return ControlStationDevice.AvailableOptionalModelInfoListFiltered.FirstOrDefault(modelInfo =>
                    modelInfo.AvailableOptionalModelType.Equals(AvailableOptionalModelType.BacklightColorOption));
            }
        }

        /// <summary>
        /// Gets the keypad model by backlight color.
        /// </summary>
        /// <returns>The keypad model by backlight color.</returns>
        /// <param name="keypadBackLightColor">Keypad back light color.</param>
        private ModelInfoObjectBase GetKeypadModelByBacklightColor(BacklightColor keypadBackLightColor)
        {
            // Called only when SelectedModel is a keypad. ModelCollection must hold only
            // KeypadFilterInfo items, or the Cast below throws InvalidCastException.
            KeypadFilterInfo selectedKeypadFilterInfo = (KeypadFilterInfo)SelectedModel;

            //Take the list of Availabel Keypad Model list filter by keypad back light color.
            IList<KeypadFilterInfo> availableKeypadModelList = ModelCollection
                .Cast<KeypadFilterInfo>()
                .Where(model => model.KeypadBackLightColor == keypadBackLightColor)
                .ToList();

            //Further filter available model list and filter by RaiseLowerColumn,IR, dual,ButtonKitStyle,NumberOfButtons columns. If resultant list is not empty then
            //take the first one.
            IList<KeypadFilterInfo> availableKeypadModelListByButtons = availableKeypadModelList
            .Where(m => m.HasRaiseLower == selectedKeypadFilterInfo.HasRaiseLower
                && m.HasIRButton == selectedKeypadFilterInfo.HasIRButton
                && m.IsDual == selectedKeypadFilterInfo.IsDual
                && m.ButtonKitStyle == selectedKeypadFilterInfo.ButtonKitStyle
                && m.NumberOfButtons == selectedKeypadFilterInfo.NumberOfButtons)
                .ToList();

            // If no model of the new colour matches every button attribute, the search falls back
            // to all models of that colour rather than to none.
            if (availableKeypadModelListByButtons.Count() > 0)
            {
                availableKeypadModelList = availableKeypadModelListByButtons;
            }

            // Index 0 requires FilterOnSystemType to return at least one model for the candidates.
            return FilterOnSystemType(availableKeypadModelList.ToArray(), selectedKeypadFilterInfo)[0];
        }

        /// <summary>
        /// Every value of the ArchitraveFaceplateType enum, read once into a static field and
        /// shared by all instances.
        /// </summary>
        public static IEnumerable ArchitraveFaceplateTypeList
        {
            get
            {
                if (architraveFaceplateTypeList == null)
                {
                    architraveFaceplateTypeList = Enum.GetValues(typeof(ModelAppearanceType.ArchitraveFaceplateType));
                }

                return architraveFaceplateTypeList;
            }
        }

        public ModelAppearanceType.ArchitraveFaceplateType ArchitraveFaceplateType
        {
            get
            {
                return architraveFaceplateType;
            }
            set
            {
                // The field is updated before the model lookup, and SelectedModel is then
                // re-chosen for the current NumberOfButtons. Setting the same value again does
                // nothing.
                if (architraveFaceplateType != value)
                {
                    architraveFaceplateType = value;
                    SelectedModel = GetKeypadModelByButtons(NumberOfButtons);
                }
            }
        }

        /// <summary>
        /// Occupancy and vacancy sensor models for the dropdown, built once per instance from
        /// SensorModelCalculator. Later changes to that calculator's list are not picked up.
        /// </summary>
        public IList AvailableOccVacModels
        {
            get
            {

                    if (availableOccVacModels == null)
                    {
                        availableOccVacModels = SensorModelCalculator.Instance.AvailableModels.ToList<SensorFilterInfo>();
                        // if the sensor is obsolete, then just add it to the list so that it shows on the dropdown
                        if (this.Sensor.ModelInfo.IsObsolete)
                            availableOccVacModels.Add(SensorFilterInfo.Fetch(this.Sensor.ModelInfo.Id));
                    }

                return availableOccVacModels;
            }
        }

        /// <summary>
        /// These static lists are passed straight through from the SensorModelCalculator singleton,
        /// so every instance shares the same collections.
        /// </summary>
        public static ReadOnlyCollection<FamilyType> AvailableSensorTypes
        {
            get
            {
                return SensorModelCalculator.Instance.AvailableSensorTypes;
            }
        }

        public static ReadOnlyCollection<FamilyGroupType> AvailableSystemTypes
        {
            get
            {
                return SensorModelCalculator.Instance.AvailableSystemTypes;
            }
        }

        public static ReadOnlyCollection<SensorMountingType> AvailableMountTypes
        {
            get
            {
                return SensorModelCalculator.Instance.AvailableMountTypes;
            }
        }

        public static ReadOnlyCollection<TechType> AvailableTechTypes
        {
            get
            {
                return SensorModelCalculator.Instance.AvailableTechTypes;
            }
        }

        public static ReadOnlyCollection<SensorLensAngleType> AvailableSensorLensAngleTypes
        {
            get
            {
                return SensorModelCalculator.Instance.AvailableSensorLensAngleTypes;
            }
        }

        public static ReadOnlyCollection<int> AvailableRanges
        {
            get
            {
                return SensorModelCalculator.Instance.AvailableRanges;
            }
        }

        /// <summary>
        /// Distinct tech types found among in-wall sensor models. Every ModelCollection item must
        /// be an InWallSensorFilterInfo for the Cast to succeed.
        /// </summary>
        public ReadOnlyCollection<TechType> AvailableTechTypesForInWallSensors
        {
            get
            {
                // The list is built on first read and cached, so later changes to ModelCollection
                // are not reflected.
                if (availableTechTypesForInWallSensors == null)
                {
                    //take List(IList) of InwallSensor, Filter Tech Type column & peform distinct operation over Tech type column, convert into List<TechType> and finally
                    //return ReadOnlyCollection<TechType>
                    availableTechTypesForInWallSensors = ModelCollection
                        .Cast<InWallSensorFilterInfo>()
                        .Select(model => model.TechType)
                        .Distinct() 
                        .ToList();
                }

                // Each read returns a fresh read-only wrapper over a copy, so callers cannot
                // change the cached list.
                return availableTechTypesForInWallSensors.ToList().AsReadOnly();
            }
        }
    }
}
