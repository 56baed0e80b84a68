/*
 * Backs the properties panel for the selected control-station device, SelectedCSD. Each property
 * converts between a UI value and fields on that device or its PropertiesModelView, display and
 * speaker model views, then raises change notifications. It also re-queries the apply-to-all
 * commands, so their buttons re-evaluate whether they are enabled. Preset enum properties write
 * their numeric value through companion Custom… properties, which store it on the device. The
 * Palladiom preset selections themselves live only in fields of this view model. Percent text is
 * built with DevicePropertiesHelper.PercentageUnit and parsed back with
 * I18NUtilities.GetIntegerValueFromPercentString.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Threading;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design;

public partial class PropertiesViewModel : ViewModelBase
{
    /// <summary>
    /// Off-state intensity as percent text; the device field it reads and writes depends on the
    /// model. Example: an RF dart keypad with KeypadBackLightLevel 40 shows 40 followed by
    /// PercentageUnit.
    /// </summary>
    public string CustomInactiveRingIntensityForCCXKeypad
    {
        get
        {
            string strLightLevel;
            // Keypads use the keypad backlight level. Every other model falls to ZoneOffIntensity,
            // even though the setter writes that field only for dart dimmers, dart switches and
            // Sunnata fan controls.
            if (SelectedCSD.IsRFDartKeypad 
                || SelectedCSD.ModelInfo.IsViertiKeypad() )
            {
                strLightLevel = SelectedCSD.KeypadBackLightLevel + DevicePropertiesHelper.PercentageUnit;
            }
            else
            {
                strLightLevel = SelectedCSD.PropertiesModelView.ZoneOffIntensity + DevicePropertiesHelper.PercentageUnit;
            }
            return strLightLevel;
        }
        set
        {
            if (SelectedCSD.IsRFDartKeypad 
                || SelectedCSD.ModelInfo.IsViertiKeypad())
            {
                //Validation needed for +100, -0 , null and empty.
                int activeRingLightLevel = I18NUtilities.GetIntegerValueFromPercentString
                                            (value, I18NStringKey.Str_RQ_BackLightLevel, 0, 100);
                // Assigning only on a real change keeps the device from seeing redundant writes.
                if (activeRingLightLevel != SelectedCSD.KeypadBackLightLevel)
                {
                    SelectedCSD.KeypadBackLightLevel = activeRingLightLevel;
                }
            }
            else if (SelectedCSD.ModelInfo.IsDartDimmer()
                || SelectedCSD.ModelInfo.IsDartSwitch()
                || SelectedCSD.ModelInfo.IsSunnataFanControl())
            { 
                // Validation needed for +100, -0, null and empty
                int zoneOffIntensity = I18NUtilities.GetIntegerValueFromPercentString
                    (value, I18NStringKey.Str_RQ_BackLightLevel, 0, 90);
                if (zoneOffIntensity != SelectedCSD.PropertiesModelView.ZoneOffIntensity)
                {
                    SelectedCSD.PropertiesModelView.ZoneOffIntensity = zoneOffIntensity;
                }
            }

            // Notifications fire even when no branch matched or nothing changed, so the view
            // re-reads the getter and shows the stored value again.
            RaisePropertyChangedEvent("CustomInactiveRingIntensityForCCXKeypad");
            // All five apply commands are refreshed whichever model is selected, because any of
            // them may depend on the value just written.
            ApplyIntensityPropertiesToDarterKeypadCommand.RaiseCanExecuteChanged();
            ApplyIntensityPropertiesToDarterDimmerCommand.RaiseCanExecuteChanged();
            ApplyIntensityPropertiesToDarterSwitchCommand.RaiseCanExecuteChanged();
            ApplyIntensityPropertiesToSunnataFanControlCommand.RaiseCanExecuteChanged();
            ApplyIntensityPropertiesToViertiKeypadCommand.RaiseCanExecuteChanged();
        }
    }

    /// <summary>
    /// Gets or sets the current Status LED Intensity value
    /// </summary>
    /// <value>The palladiom status intensity.</value>
    public PalladiomStatusIntensity PalladiomStatusIntensity
    {
        get
        {
            return this.palladiomStatusIntensity;
        }
        set
        {
            // With no selected device the whole assignment is dropped: the field keeps its old
            // value and no notification is raised.
            if (this.SelectedCSD != null)
            {
                // A preset's numeric value is the percent itself. Example: a preset whose
                // underlying value is 50 writes "50" through CustomStatusIntensity, which stores
                // 50 in StatusOnIntensity. A Custom choice leaves the stored percent untouched.
                if (!IntensityHelperMethods.IsCustomIntensity(value))
                {
                    this.CustomStatusIntensity = ((int)value).ToString();
                }

                this.palladiomStatusIntensity = value;
                this.RaisePropertyChangedEvent("PalladiomStatusIntensity");
                // The enabled state of the custom status input follows whether the chosen value is
                // Custom.
                this.RaisePropertyChangedEvent("EnableCustomStatusIntensity");
                this.ApplyIntensityPropertiesToAllPalladiomKeypadCommand.RaiseCanExecuteChanged();
            }
        }
    }

    /// <summary>
    /// Gets or sets the Knob color intensity.
    /// </summary>
    /// <value>The palladiom backlight level.</value>
    public PalladiomBacklightIntensity PalladiomBacklightLevel
    {
        get
        {
            return this.palladiomBacklightLevel;
        }
        set
        {
            if (this.SelectedCSD != null)
            {
                // As for the status intensity, a preset writes its numeric value through
                // CustomBackLightLevel into PalladiomBackLightLevel on the device.
                if (!IntensityHelperMethods.IsCustomIntensity(value))
                {
                    this.CustomBackLightLevel = ((int)value).ToString();
                }

                // While default status intensity is on, the status LED preset is derived from the
                // new backlight value. Going through the PalladiomStatusIntensity setter also
                // updates StatusOnIntensity. It uses value, not the old field, so setting the
                // field afterwards is safe.
                if (this.SelectedCSD.IsSetDefaultStatusIntensity)
                {
                    this.PalladiomStatusIntensity = (PalladiomStatusIntensity)IntensityHelperMethods.GetCorrespondingStatusIntensity((int)value);
                }

                this.palladiomBacklightLevel = value;
                this.RaisePropertyChangedEvent("PalladiomBacklightLevel");
                this.ApplyIntensityPropertiesToAllPalladiomKeypadCommand.RaiseCanExecuteChanged();
            }
        }
    }

    /// <summary>
    /// Gets or sets the current Knob color intensity of GrafikTHybridKeypad and RadioRA3PentairKeypad.
    /// </summary>
    /// <value>The grafik t hybrid backlight level.</value>
    public GrafikTHybridBacklightIntensity GrafikTHybridBacklightLevel
    {
        // Stored directly on the device rather than in a field; with no device the getter reports
        // Level0.
        get
        {
            if (this.SelectedCSD != null)
            {
                return this.SelectedCSD.GrafikTHybridKeypadBacklightLevel;
            }
            return GrafikTHybridBacklightIntensity.Level0;
        }

        set
        {
            // Comparing through the getter skips notifications when the level is unchanged.
            if (this.SelectedCSD != null
                && this.GrafikTHybridBacklightLevel != value)
            {
                this.SelectedCSD.GrafikTHybridKeypadBacklightLevel = value;
                this.RaisePropertyChangedEvent("GrafikTHybridBacklightLevel");
                this.ApplyIntensityPropertiesToAllGrafikTHybridKeypadCommand.RaiseCanExecuteChanged();
            }
        }
    }

    /// <summary>
    /// Gets or sets the palladiom ambient light level.
    /// </summary>
    /// <value>The palladiom ambient light level.</value>
    public PalladiomAmbientLightLevel PalladiomAmbientLightLevel
    {
        get
        {
            return this.palladiomAmbientLightLevel;
        }
        set
        {
            if (this.SelectedCSD != null)
            {
                // Update custom ambient light level property with selected standard
                // ambient light level property
                if (!value.IsCustomLightLevel())
                {
                    this.PalladiomCustomAmbientLightLevel = Convert.ToUInt16(value);
                }

                this.palladiomAmbientLightLevel = value;
                // Raised through the dispatcher at Render priority instead of inline, so bindings
                // pick up the new selection after the current assignment completes.
                this.RaisePropertyChangedEventAsync("PalladiomAmbientLightLevel", DispatcherPriority.Render);
                this.ApplyIntensityPropertiesToAllPalladiomKeypadCommand.RaiseCanExecuteChanged();
            }
        }
    }

    /// <summary>
    /// Gets or sets the palladiom international ambient light level.
    /// </summary>
    /// <value>The palladiom International ambient light level.</value>
    public PalladiomIntlAmbientLightLevel PalladiomIntlAmbientLightLevel
    {
        get
        {
            return this.palladiomIntlAmbientLightLevel;
        }
        set
        {
            if (this.SelectedCSD != null)
            {
                // Update custom ambient light level property with selected standard
                // ambient light level property
                if (!value.IsCustomLightLevel())
                {
                    this.PalladiomCustomAmbientLightLevel = Convert.ToUInt16(value);
                }

                this.palladiomIntlAmbientLightLevel = value;
                this.RaisePropertyChangedEventAsync("PalladiomIntlAmbientLightLevel", DispatcherPriority.Render);
                this.ApplyIntensityPropertiesToAllPalladiomKeypadCommand.RaiseCanExecuteChanged();
            }
        }
    }

    /// <summary>
    /// Gets or sets the Grafik T hybrid ambient light level.
    /// </summary>
    /// <value>The Grafik T hybrid ambient light level.</value>
    public GrafikTHybridAmbientLightLevel GrafikTHybridAmbientLightLevel
    {
        get
        {
            // Reinterprets the device's ushort ambient level as this enum; a number with no
            // matching member still casts and shows as an unnamed value.
            return (GrafikTHybridAmbientLightLevel)this.SelectedCSD.AmbientLightLevel;
        }
        set
        {
            // Convert.ToUInt16 takes the enum's underlying number, and nothing is written or
            // raised when it equals the stored level.
            if (this.SelectedCSD != null 
                && this.SelectedCSD.AmbientLightLevel != Convert.ToUInt16(value))
            {
                this.SelectedCSD.AmbientLightLevel = Convert.ToUInt16(value);
                this.RaisePropertyChangedEventAsync("GrafikTHybridAmbientLightLevel");
                this.ApplyIntensityPropertiesToAllGrafikTHybridKeypadCommand.RaiseCanExecuteChanged();
            }
        }
    }

    /// <summary>
    /// Gets the palladiom keypad back light level.
    /// </summary>
    /// <param name="lightLevel">The light level.</param>
    /// <returns></returns>
    private PalladiomBacklightIntensity GetPalladiomKeypadBackLightLevel(int lightLevel)
    {
        PalladiomBacklightIntensity keyLightLevel = PalladiomBacklightIntensity.CustomLevel;

        foreach (Object key in Enum.GetValues(typeof(PalladiomBacklightIntensity)))
        {
            if ((PalladiomBacklightIntensity)key == (PalladiomBacklightIntensity)lightLevel)
            {
                keyLightLevel = (PalladiomBacklightIntensity)lightLevel;
                break;
            }
        }

        return keyLightLevel;
    }

    /// <summary>
    /// Gets the palladiom ambient light level.
    /// </summary>
    /// <param name="lightLevel">The light level.</param>
    /// <returns></returns>
    private PalladiomAmbientLightLevel GetPalladiomAmbientLightLevel(ushort lightLevel)
    {
        PalladiomAmbientLightLevel keyLightLevel = PalladiomAmbientLightLevel.CustomLevel;

        foreach (Object key in Enum.GetValues(typeof(PalladiomAmbientLightLevel)))
        {
            if ((PalladiomAmbientLightLevel)key == (PalladiomAmbientLightLevel)lightLevel)
            {
                keyLightLevel = (PalladiomAmbientLightLevel)lightLevel;
                break;
            }
        }

        return keyLightLevel;
    }

    /// <summary>
    /// Gets the palladiom Intl ambient light level.
    /// </summary>
    /// <param name="lightLevel">The light level.</param>
    /// <returns></returns>
    private PalladiomIntlAmbientLightLevel GetPalladiomIntlAmbientLightLevel(ushort lightLevel)
    {
        PalladiomIntlAmbientLightLevel keyLightLevel = PalladiomIntlAmbientLightLevel.CustomLevel;

        foreach (Object key in Enum.GetValues(typeof(PalladiomIntlAmbientLightLevel)))
        {
            if ((PalladiomIntlAmbientLightLevel)key == (PalladiomIntlAmbientLightLevel)lightLevel)
            {
                keyLightLevel = (PalladiomIntlAmbientLightLevel)lightLevel;
                break;
            }
        }

        return keyLightLevel;
    }

    /// <summary>
    /// Gets the palladiom keypad status intensity level.
    /// </summary>
    /// <param name="lightLevel">The light level.</param>
    /// <returns></returns>
    private PalladiomStatusIntensity GetPalladiomKeypadStatusIntensityLevel(int lightLevel)
    {
        PalladiomStatusIntensity keyLightLevel = PalladiomStatusIntensity.CustomLevel;

        foreach (Object key in Enum.GetValues(typeof(PalladiomStatusIntensity)))
        {
            if ((PalladiomStatusIntensity)key == (PalladiomStatusIntensity)lightLevel)
            {
                keyLightLevel = (PalladiomStatusIntensity)lightLevel;
                break;
            }
        }

        return keyLightLevel;
    }

    /// <summary>
    /// Gets or sets the custom light level of the Knob color intensity.
    /// </summary>
    /// <value>The custom back light level.</value>
    public string CustomBackLightLevel
    {
        get
        {
            return this.SelectedCSD.PalladiomBackLightLevel + DevicePropertiesHelper.PercentageUnit;
        }

        set
        {
            // No range bounds are passed here, unlike the CCX setters, only the not-a-number
            // message key.
            int lightLevel = I18NUtilities.GetIntegerValueFromPercentString(value, I18NStringKey.Str_LQ_Error_Not_A_Number);
            if (lightLevel != this.SelectedCSD.PalladiomBackLightLevel)
            {
                this.SelectedCSD.PalladiomBackLightLevel = lightLevel;
                this.RaisePropertyChangedEvent("CustomBackLightLevel");
                // CustomStatusIntensity is refreshed as well, so both percent fields redraw after
                // a backlight change.
                this.RaisePropertyChangedEvent("CustomStatusIntensity");
                ApplyIntensityPropertiesToAllPalladiomKeypadCommand.RaiseCanExecuteChanged();
            }
        }
    }

    /// <summary>
    /// Gets or sets the palladiom custom light level of the ambient device.
    /// </summary>
    /// <value>The palladiom custom ambient light level.</value>
    public ushort PalladiomCustomAmbientLightLevel
    {
        get
        {
            return this.SelectedCSD.AmbientLightLevel;
        }
        set
        {
            // value is already a ushort, so the conversion keeps it as is; notifications below
            // fire even when nothing changed.
            ushort tempLightLevel = Convert.ToUInt16(value);
            if (tempLightLevel != this.SelectedCSD.AmbientLightLevel)
            {
                this.SelectedCSD.AmbientLightLevel = tempLightLevel;
            }

            this.RaisePropertyChangedEvent("PalladiomCustomAmbientLightLevel");
            ApplyIntensityPropertiesToAllPalladiomKeypadCommand.RaiseCanExecuteChanged();
        }
    }

    /// <summary>
    /// Gets or sets the status LED intensity.
    /// </summary>
    /// <value>The custom light level.</value>
    public string CustomStatusIntensity
    {
        get
        {
            return this.SelectedCSD.StatusOnIntensity + DevicePropertiesHelper.PercentageUnit;
        }

        set
        {
            // Preset selections reach the device through this setter, so it is the single writer
            // of StatusOnIntensity from this panel apart from the CCX keypad branch.
            int lightLevel = I18NUtilities.GetIntegerValueFromPercentString(value, I18NStringKey.Str_LQ_Error_Not_A_Number);
            if (lightLevel != this.SelectedCSD.StatusOnIntensity)
            {
                this.SelectedCSD.StatusOnIntensity = lightLevel;
                this.RaisePropertyChangedEvent("CustomStatusIntensity");
                this.ApplyIntensityPropertiesToAllPalladiomKeypadCommand.RaiseCanExecuteChanged();
                // The Alisse ring command is refreshed too, since it also depends on the status-on
                // intensity.
                this.ApplyRingIntensityPropertiesToAlisseKeypadCommand.RaiseCanExecuteChanged();
            }
        }
    }

    /// <summary>
    /// On-state counterpart of CustomInactiveRingIntensityForCCXKeypad: keypads use
    /// StatusOnIntensity, dart dimmers, switches and fan controls use ZoneOnIntensity, and the same
    /// 0–100 and 0–90 bounds apply.
    /// </summary>
    public string CustomStatusIntensityForCCXKeypad
    {
        get
        {
            string strLightLevel;
            if (SelectedCSD.IsRFDartKeypad
                || SelectedCSD.ModelInfo.IsViertiKeypad())
            {
                strLightLevel = SelectedCSD.StatusOnIntensity + DevicePropertiesHelper.PercentageUnit;
            }
            else
            {
                strLightLevel = SelectedCSD.PropertiesModelView.ZoneOnIntensity + DevicePropertiesHelper.PercentageUnit;
            }
            return strLightLevel;
        }
        set
        {
            if (SelectedCSD.IsRFDartKeypad
                || SelectedCSD.ModelInfo.IsViertiKeypad())
            {
                //Validation needed for +100, -0 , null and empty
                int statusOnInt = I18NUtilities.GetIntegerValueFromPercentString
                                            (value, I18NStringKey.Str_RQ_BackLightLevel, 0, 100);
                if (statusOnInt != SelectedCSD.StatusOnIntensity)
                {
                    SelectedCSD.StatusOnIntensity = statusOnInt;
                }
            }
            else if (SelectedCSD.ModelInfo.IsDartDimmer()
                    || SelectedCSD.ModelInfo.IsDartSwitch()
                    || SelectedCSD.ModelInfo.IsSunnataFanControl())
            {
                // Validation needed for +100, -0, null and empty
                int zoneOnIntensity = I18NUtilities.GetIntegerValueFromPercentString
                    (value, I18NStringKey.Str_RQ_BackLightLevel, 0, 90);
                if (zoneOnIntensity != SelectedCSD.PropertiesModelView.ZoneOnIntensity)
                {
                    SelectedCSD.PropertiesModelView.ZoneOnIntensity = zoneOnIntensity;
                }
            }
            // As in the off-state setter, notifications and command refreshes run even when no
            // branch matched.
            RaisePropertyChangedEvent("CustomStatusIntensityForCCXKeypad");
            ApplyIntensityPropertiesToDarterKeypadCommand.RaiseCanExecuteChanged();
            ApplyIntensityPropertiesToDarterSwitchCommand.RaiseCanExecuteChanged();
            ApplyIntensityPropertiesToDarterDimmerCommand.RaiseCanExecuteChanged();
            ApplyIntensityPropertiesToSunnataFanControlCommand.RaiseCanExecuteChanged();
            ApplyIntensityPropertiesToViertiKeypadCommand.RaiseCanExecuteChanged();
        }
    }

   
    /// <summary>
    /// Gets or sets a value indicating whether default notification intensity is set.
    /// </summary>
    /// <value><c>true</c> if this instance is set default status intensity; otherwise, <c>false</c>.</value>
    public bool IsSetDefaultStatusIntensity
    {
        get
        {
            return this.SelectedCSD.IsSetDefaultStatusIntensity;
        }

        set
        {
            if (this.SelectedCSD.IsSetDefaultStatusIntensity != value)
            {
                this.SelectedCSD.IsSetDefaultStatusIntensity = value;

                // Switching the default on at once recomputes the status preset from the current
                // backlight preset; switching it off keeps whatever status is set.
                if (value)
                {
                    this.PalladiomStatusIntensity = (PalladiomStatusIntensity)IntensityHelperMethods.GetCorrespondingStatusIntensity((int)this.PalladiomBacklightLevel);
                }

                // CustomStatusIntensity is raised because the recomputation above may have changed
                // StatusOnIntensity.
                this.RaisePropertyChangedEvent("CustomStatusIntensity");
                this.RaisePropertyChangedEvent("IsSetDefaultStatusIntensity");
            }
        }
    }

    /// <summary>
    /// Gets or sets the Grafik T sound.
    /// </summary>
    /// <value>The Grafik T sound.</value>
    public LevelValuesForSpeakerSettings GrafikTSound
    {
        get
        {
            // Mute is the fallback when there is no device or the device has no speaker model
            // view.
            LevelValuesForSpeakerSettings speakerSetting = LevelValuesForSpeakerSettings.Mute;

            if (this.SelectedCSD != null && this.SelectedCSD.SpeakerModelView != null)
            {
                speakerSetting = this.SelectedCSD.SpeakerModelView.SpeakerSetting;
            }

            return speakerSetting;
        }

        set
        {
            if (this.SelectedCSD != null && this.SelectedCSD.SpeakerModelView != null)
            {
                this.SelectedCSD.SpeakerModelView.SpeakerSetting = value;
                this.RaisePropertyChangedEvent("GrafikTSound");
                // Sound changes also refresh the enabled state of the apply-sound button.
                this.RaisePropertyChangedEvent("EnableApplySoundToGrafikTDevices");
                this.ApplySoundToAllGrafikTHybridKeypadsCommand.RaiseCanExecuteChanged();
            }
        }
    }

   

    /// <summary>
    /// Gets a value indicating whether [enable apply backlight level to all keypads].
    /// </summary>
    /// <value>
    /// <c>true</c> if [enable apply backlight level to all keypads]; otherwise, <c>false</c>.
    /// </value>
    public bool EnableApplyBacklightLevelToAllKeypads
    {
        get
        {
            // Both conditions must hold: the apply-to-all state and the device allowing its
            // backlight brightness to change.
            return this.GetApplyToAllKeypadButtonState() && this.SelectedCSD.CanBacklightBrightnessBeChanged;
        }
    }

    /// <summary>
    /// Gets a value indicating whether [enable apply backlight level to Grafik T devices].
    /// </summary>
    /// <value>
    /// <c>true</c> if [enable apply backlight level to Grafik T devices]; otherwise, <c>false</c>.
    /// </value>
    public bool EnableApplyBacklightLevelToGrafikTDevices
    {
        get
        {
            return this.GetApplyToAllGrafikTDeviceState() && this.SelectedCSD.CanBacklightBrightnessBeChanged;
        }
    }

    /// <summary>
    /// Gets a value indicating whether [enable apply sound to Grafik T devices].
    /// </summary>
    /// <value>
    /// <c>true</c> if [enable apply sound to Grafik T devices]; otherwise, <c>false</c>.
    /// </value>
    public bool EnableApplySoundToGrafikTDevices
    {
        get
        {
            return GetApplyToAllGrafikTDeviceStateForSound();
        }
    }

    /// <summary>
    /// Gets or sets the active back light timeout.
    /// </summary>
    /// <value>The active back light timeout.</value>
    public byte ActiveBackLightTimeout
    {
        get
        {
            return this.SelectedCSD.DisplayBacklightComponentModelView.ActiveBacklightTimeout;
        }

        set
        {
            if (this.SelectedCSD != null)
            {
                // Each display setting is written to the device's component model view, then
                // ReevaluateApplyToAllPalladiomThermostat runs so the thermostat apply-to-all
                // state reflects the change.
                this.SelectedCSD.DisplayBacklightComponentModelView.ActiveBacklightTimeout = value;
                this.RaisePropertyChangedEvent("ActiveBackLightTimeout");
                ReevaluateApplyToAllPalladiomThermostat();
            }
        }
    }

    /// <summary>
    /// Gets or sets the set point display timeout.
    /// </summary>
    /// <value>The set point display timeout.</value>
    public byte SetPointDisplayTimeout
    {
        get
        {
            return this.SelectedCSD.DisplayComponentModelView.SetPointDisplayTimeout;
        }

        set
        {
            if (this.SelectedCSD != null)
            {
                this.SelectedCSD.DisplayComponentModelView.SetPointDisplayTimeout = value;
                this.RaisePropertyChangedEvent("SetPointDisplayTimeout");
                ReevaluateApplyToAllPalladiomThermostat();
            }
        }
    }

    /// <summary>
    /// Gets or sets the display info.
    /// </summary>
    /// <value>The display info.</value>
    public InfoObjects.ReferenceInfo.Enums.DisplayComponentDisplayType DisplayInfo
    {
        get
        {
            return this.SelectedCSD.DisplayComponentModelView.DisplayInfo;
        }

        set
        {
            if (this.SelectedCSD != null)
            {
                this.SelectedCSD.DisplayComponentModelView.DisplayInfo = value;
                this.RaisePropertyChangedEvent("DisplayInfo");
                ReevaluateApplyToAllPalladiomThermostat();
            }
        }
    }

    public BacklightColor SelectedBacklightColor
    {
        get
        {
            return SelectedCSD.PropertiesModelView.SelectedBackLightColor;
        }

        set
        {

            // The colour change is wrapped in a fixed order: RetainAvailableOption, assign the
            // colour, RestoreRetainedAvailableOption, then RaisePropertyChangesForKeypad. Nothing
            // runs when the colour is unchanged.
            if (SelectedCSD.PropertiesModelView.SelectedBackLightColor != value)
            {
                RetainAvailableOption();
                SelectedCSD.PropertiesModelView.SelectedBackLightColor = value;
                RestoreRetainedAvailableOption();
                RaisePropertyChangesForKeypad(true);
            }
        }
    }

    #region Private member variables

    /// <summary>
    /// Declared as IList but starts as an empty List&lt;FilterInfoBase&gt;.
    /// </summary>
    private IList gangableModelListForDemoMode = new List<FilterInfoBase>();
    /// <summary>
    /// Keyed by an int, with nullable backlight brightness values, and empty at construction.
    /// </summary>
    private Dictionary<int, LevelValuesForKeypadBacklightBrightness?> savedBacklightLevels = new Dictionary<int, LevelValuesForKeypadBacklightBrightness?>();

    #endregion
}
