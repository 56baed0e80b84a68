/*
 * Wraps one preference domain object and keeps two values apart: the raw device value stored on
 * the domain object, and a display value bound to the UI. Writes to DisplayPreferenceValue turn
 * user input into device units: quarter seconds for times, and a 0–254 scale for protected preset
 * levels. Such a write may also flip a related enabling preference through
 * PreferenceManagerModelView. CalculateDisplayPreferenceValue does the reverse conversion. When
 * PreferenceValue changes, OnPropertyChanged either copies the raw value into the display value or
 * recomputes it, depending on whether the display value was found to need conversion. The Global
 * and Project subclasses also refresh dependent preferences when an enabling switch changes.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.Collections;
using System.Linq;
using System.Text.RegularExpressions;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Needs a PreferenceDomainObjectBase attached through InitializeMyself. Until then Id is 0,
    /// PreferenceInfoType is Idle, PreferenceValue is null and writes to PreferenceValue are
    /// dropped.
    /// </summary>
    public abstract class PreferenceModelViewBase : DomainObjectModelViewBase
    {
        /// <summary>
        /// The underlying preference domain object.
        /// </summary>
        private PreferenceDomainObjectBase underlyingPreference;

        /// <summary>
        /// The value source.
        /// </summary>
        private ICollection valueSource;
        /// <summary>
        /// Protected so subclasses and the refresh helpers can assign a recalculated value
        /// directly. This bypasses the conversion and write-back in the DisplayPreferenceValue
        /// setter.
        /// </summary>
        protected object displayPreferenceValue;
        /// <summary>
        /// Starts true and is cleared only by the default branch of
        /// CalculateDisplayPreferenceValue, that is, for preferences whose display value is the raw
        /// value. While it is false, raw and display values are mirrored both ways.
        /// </summary>
        private bool isDisplayPreferenceValueManipulated = true;
        /// <summary>
        /// Backs IsPreferenceSupported and stays false until a caller sets it.
        /// </summary>
        private bool ispreferenceSupported;

        /// <summary>
        /// Upper bound of the value used to maintain values for Protected preset value.
        /// </summary>
        private const int MAX_PROTECTED_PRESET = 100;

        /// <summary>
        /// lower bound of the value used to maintain values for Protected preset value.
        /// </summary>
        private const int MIN_PROTECTED_PRESET = 0;

        /// <summary>
        /// Multiply factor used to convert from seconds to device units for fade time and delay time
        /// </summary>
        private const int FADE_MULTIPLY_FACTOR = 4;

        /// <summary>
        /// Min value for fade and delay time
        /// </summary>
        private const ushort MIN_FADE_TIME = 0;

        /// <summary>
        /// Preference group code of the protected preset preferences.
        /// </summary>
        public const int LOCKED_PRESET_PREFERENCE_GROUP = 5;

        /// <summary>
        /// Gets the preference id.
        /// </summary>
        /// <value>
        /// The preference id.
        /// </value>
        public uint Id
        {
            get
            {
                if (underlyingPreference != null)
                {
                    return underlyingPreference.Id;
                }
                return 0;
            }
        }
        public PreferenceInfoType PreferenceInfoType
        {
            get
            {
                if (underlyingPreference != null)
                {
                    // The preference id doubles as the PreferenceInfoType value, so a plain cast
                    // is enough.
                    return (PreferenceInfoType)underlyingPreference.Id;
                }
                else
                {
                    return PreferenceInfoType.Idle;
                }

            }
        }
        public static string SecondsUnit
        {
            // Localized seconds unit; the delay-time parser strips this suffix from typed input.
            get { return VisualIdManager.GetManager().GetString(I18NStringKey.TIMING_PREFERENCES_TIME_INS_SECONDS); }
        }

        /// <summary>
        /// Gets the value source.
        /// </summary>
        /// <value>
        /// The value source.
        /// </value>
        public ICollection ValueSource
        {
            get
            {
                // The delegate runs again on every read, so the list is rebuilt each time. Without
                // a delegate the field is never assigned and stays null.
                if (GetValueSource != null)
                {
                    this.valueSource = GetValueSource();
                }
                return valueSource;
            }
        }

        /// <summary>
        /// Gets the displayed name of the preference. The name is determined based on the I18N name stings key of the annotated preference enum.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string DisplayName
        {
            get
            {
                // Empty when no preference is attached or its info carries no name key.
                if (underlyingPreference != null && underlyingPreference.PreferenceInfo.NameStringKey != null)
                {
                    return BelridorI18NReader.GetReader().GetInstance().GetString(underlyingPreference.PreferenceInfo.NameStringKey);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets value of the underlying preference object.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public virtual object PreferenceValue
        {
            get
            {
                if (underlyingPreference != null)
                {
                    return underlyingPreference.PreferenceValue;
                }
                return null;
            }
            set
            {
                // Null writes are ignored. Raising PreferenceValue runs OnPropertyChanged, which
                // also brings the display value up to date.
                if (underlyingPreference != null && value != null)
                {
                    underlyingPreference.PreferenceValue = value;
                    OnPropertyChanged("PreferenceValue");
                }

            }
        }

        /// <summary>
        ///  Gets or sets the value that shows up on the UI.
        /// </summary>
        public object DisplayPreferenceValue
        {
            get
            {
                return displayPreferenceValue;
            }
            set
            {
                // Equal values are ignored, so a write-back from OnPropertyChanged with an
                // unchanged value raises nothing. The value must be non-null because Equals is
                // called on it.
                if (!value.Equals(displayPreferenceValue))
                {
                    if (Id == (uint)PreferenceInfoType.PreferenceInfo_DimmingFadeTime || Id == (uint)PreferenceInfoType.PreferenceInfo_RRFDimmingFadetTime) // Fade time                             
                    {
                        // Seconds to quarter seconds, using Math.Round's default
                        // round-half-to-even rule. 1.3 s gives 5.2, rounded to 5, stored as 5 and
                        // shown as 1.25; 0.625 s gives 2.5, rounded to 2. The display is rebuilt
                        // from the rounded value, so it shows exactly what is stored.
                        double preferenceValue = Math.Round(double.Parse(value.ToString()) * FADE_MULTIPLY_FACTOR);
                        underlyingPreference.PreferenceValue = preferenceValue;
                        displayPreferenceValue = preferenceValue * 0.25;
                    }
                    else if (Id == (uint)PreferenceInfoType.PreferenceInfo_QThresholdForDelayFeature ||
                             Id == (uint)PreferenceInfoType.PreferenceInfo_DelayTime ||
                             Id == (uint)PreferenceInfoType.PreferenceInfo_QMinDuration ||
                             Id == (uint)PreferenceInfoType.PreferenceInfo_Threshold)  // Delay time                           
                    {
                        // Only allows a maximum of 5 digits for the integer part, and 2 digits for the decimal part, and an optional space
                        const string timeValueRegexPattern = @"^(([0]*[0-9]{0,5})|(([0-1]?[0-9]{0,5})?\.\d{0,2})?)[ ]{0,1}$";
                        Regex regex = new Regex(timeValueRegexPattern);
                        var input = value.ToString();
                        // Remove the unit if mistakenly pasted/input
                        if (input.EndsWith(PreferenceModelViewBase.SecondsUnit))
                        { input = input.Substring(0, input.Length - PreferenceModelViewBase.SecondsUnit.Length); }
                        // After any unit suffix is removed, matching input is converted as for
                        // fade time: "2.5" becomes 10 quarter seconds and shows as 2.5.
                        // double.Parse still throws its own FormatException on text that is not a
                        // number.
                        if (regex.IsMatch(input))
                        {
                            double preferenceValue = Math.Round(double.Parse(input) * FADE_MULTIPLY_FACTOR);
                            underlyingPreference.PreferenceValue = preferenceValue;
                            displayPreferenceValue = preferenceValue * 0.25;
                        }
                        else
                        {
                            // The localized message is formatted with MIN_FADE_TIME and 8191 as
                            // its two arguments.
                            throw new FormatException(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.INVALID_TIMEINSECOND, new object[] { MIN_FADE_TIME.ToString(), 8191.ToString() }));
                        }
                    }
                    else if (Id == (uint)PreferenceInfoType.PreferenceInfo_NightLightIntensity ||
                        Id == (uint)PreferenceInfoType.GrafikTHybridKeypadProtectedPresetLevel ||
                        Id == (uint)PreferenceInfoType.ProtectedPresetLevelForDartDimmer) //NightLightIntensity or QRESI Protected Preset value
                    {
                        string userValue = value.ToString();
                        // Picks which preference set the enabling switch is written to: project
                        // for ProjectPreferenceModelView, global for any other subclass.
                        var refPreferenceTypes = this is ProjectPreferenceModelView ? PreferenceTypes.Project : PreferenceTypes.Global;
                        // Choosing the localized Off text sets the matching enabling switch to 0
                        // and leaves the stored level untouched. When the switch is turned back
                        // on, CalculateDisplayPreferenceValue shows the earlier level again.
                        if (userValue == BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.OFF))
                        {
                            // Each protected preset level has its own enabling switch. Night light
                            // uses QResiDeviceAdvancedSettings, PRD uses RFDarterDimmers, and the
                            // QRESI value uses GrafikTHybridKeypadProtectedPresetEnabled.
                            if (Id == (uint)PreferenceInfoType.PreferenceInfo_NightLightIntensity)
                            {
                                PreferenceManagerModelView.GetInstance.SetPreferenceValue("QResiDeviceAdvancedSettings", "ProtectedPresetEnabled", MIN_PROTECTED_PRESET, refPreferenceTypes);
                            }
                            else if (Id == (uint)PreferenceInfoType.ProtectedPresetLevelForDartDimmer)
                            {
                                PreferenceManagerModelView.GetInstance.SetPreferenceValue("RFDarterDimmers", "ProtectedPresetEnabledForDartDimmer", MIN_PROTECTED_PRESET, refPreferenceTypes);
                            }
                            else
                            {
                                PreferenceManagerModelView.GetInstance.SetPreferenceValue(PreferenceInfoType.GrafikTHybridKeypadProtectedPresetEnabled, refPreferenceTypes, MIN_PROTECTED_PRESET);
                            }
                            displayPreferenceValue = value;
                        }
                        else
                        {
                            //as the % symbol is part of resource string, remove it to extract the value
                            if (userValue.Trim().EndsWith(I18NManager.CurrentCulture.NumberFormat.PercentSymbol))
                            {
                                userValue = I18NUtilities.RemovePercentSymbol(userValue);
                            }
                            int intValue;
                            // Only whole numbers from 0 to 100 are accepted; "50%" has already
                            // been reduced to "50".
                            if (int.TryParse(userValue, out intValue) && intValue >= MIN_PROTECTED_PRESET && intValue <= PreferenceModelViewBase.MAX_PROTECTED_PRESET)
                            {
                                // Percent to the 0–254 device scale: 50 gives 127, and 33 gives
                                // 83.82, rounded to 84.
                                double preferenceValue = Math.Round(((double)intValue / MAX_PROTECTED_PRESET) * 254);
                                underlyingPreference.PreferenceValue = preferenceValue;
                                // A valid level also sets the matching enabling switch to 1, so
                                // typing a percentage re-enables a preset that was shown as Off.
                                if (Id == (uint)PreferenceInfoType.PreferenceInfo_NightLightIntensity)
                                {
                                    PreferenceManagerModelView.GetInstance.SetPreferenceValue("QResiDeviceAdvancedSettings", "ProtectedPresetEnabled", 1, refPreferenceTypes);
                                }
                                else if (Id == (uint)PreferenceInfoType.ProtectedPresetLevelForDartDimmer)
                                {
                                    PreferenceManagerModelView.GetInstance.SetPreferenceValue("RFDarterDimmers", "ProtectedPresetEnabledForDartDimmer", 1, refPreferenceTypes);
                                }
                                else
                                {
                                    PreferenceManagerModelView.GetInstance.SetPreferenceValue(PreferenceInfoType.GrafikTHybridKeypadProtectedPresetEnabled, refPreferenceTypes, 1);
                                }
                                // The display is normalized to the culture's percent form whether
                                // or not the user typed the symbol.
                                displayPreferenceValue = I18NUtilities.ConvertToPercentString(intValue);
                            }
                            else
                            {
                                // Rejected text returns without storing anything or raising a
                                // change, so displayPreferenceValue keeps its previous value.
                                return;
                            }
                        }
                    }
                    else
                    {

                        //As the PreferenceLimits is set as Integer, so needs to set value as Integer. 
                        if (Id == (uint)PreferenceInfoType.PreferenceInfo_LimitedWhenOccupied ||
                                                Id == (uint)PreferenceInfoType.PreferenceInfo_LimitedWhenUnoccupied)
                        {
                            // String input such as "3" becomes the int 3, so it compares equal to
                            // the stored integer. Non-integer text makes int.Parse throw.
                            value = int.Parse(value.ToString());
                        }
                        // Only unconverted preferences write through. When the call comes from
                        // OnPropertyChanged the value already equals the stored one, so nothing is
                        // written back.
                        if (!isDisplayPreferenceValueManipulated && !value.Equals(underlyingPreference.PreferenceValue))
                        {
                            underlyingPreference.PreferenceValue = value;
                        }
                        displayPreferenceValue = value;

                    }
                    // Raised for every accepted change, including the Off choice.
                    OnPropertyChanged("DisplayPreferenceValue");
                }
            }
        }

        /// <summary>
        /// Gets the type of the value.
        /// </summary>
        /// <value>
        /// The type of the value.
        /// </value>
        public PreferenceValueTypes ValueType
        {
            get
            {
                if (underlyingPreference != null)
                {
                    return underlyingPreference.PreferenceInfo.PreferenceValueType;
                }
                else
                {
                    // STRING is reported when no preference is attached.
                    return PreferenceValueTypes.String;
                }
            }
        }

        public bool IsDisplayPreferenceValueManipulated
        {
            set
            {
                // Write-only and raises no notification; it only changes how later PreferenceValue
                // changes are mirrored.
                if (isDisplayPreferenceValueManipulated != value)
                {
                    isDisplayPreferenceValueManipulated = value;
                }
            }

        }

        public bool IsPreferenceSupported
        {
            get
            {
                return ispreferenceSupported;
            }
            set
            {
                if (ispreferenceSupported != value)
                {
                    ispreferenceSupported = value;
                    OnPropertyChanged("IsPreferenceSupported");
                }
            }
        }

        public int SortOrder
        {
            // Reads the attached preference directly, so it relies on InitializeMyself having
            // attached one.
            get { return this.underlyingPreference.SortOrder; }
        }

        /// <summary>
        /// Gets or sets the get value source.
        /// </summary>
        /// <value>
        /// The get value source.
        /// </value>
        internal Func<ICollection> GetValueSource { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PreferenceModelViewBase"/> class.
        /// </summary>
        protected PreferenceModelViewBase() { }

        protected PreferenceModelViewBase(Func<ICollection> valueSourceGeneratorDelegate)
        {
            // ValueSource invokes this delegate on every read.
            this.GetValueSource = valueSourceGeneratorDelegate;
        }

        #region DomainObjectModelViewBase Abstract Members Implementation - InitializeMyself

        /// <summary>
        /// Initializes instance of child model view owned by this model view.
        /// </summary>
        /// <param name="domainObject"> Domain object instance represented by this model view. </param>
        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            base.InitializeMyself(domainObject);
            // A domain object that is not a PreferenceDomainObjectBase leaves this null, and the
            // null-checked members then report no preference.
            this.underlyingPreference = domainObject as PreferenceDomainObjectBase;
        }

        #endregion

        /// <summary>
        /// Converts the stored device value into what the UI shows. OnPropertyChanged calls it on
        /// converted preferences, and the subclasses' dependent-preference refreshes call it too.
        /// </summary>
        public object CalculateDisplayPreferenceValue()
        {
            // Global only for GlobalPreferenceModelView; any other subclass reads project
            // preferences.
            var requestingtype = this is GlobalPreferenceModelView ? PreferenceTypes.Global : PreferenceTypes.Project;

            switch (this.PreferenceInfoType)
            {
                case PreferenceInfoType.PreferenceInfo_QThresholdForDelayFeature:
                case PreferenceInfoType.PreferenceInfo_QMinDuration:
                    {
                        // Quarter seconds to seconds: 10 becomes 2.5, returned as a string in the
                        // current culture's format.
                        double presetPreference = Convert.ToDouble(this.PreferenceValue) / FADE_MULTIPLY_FACTOR;
                        return presetPreference.ToString();
                    }
                case PreferenceInfoType.PreferenceInfo_DimmingFadeTime: // Fade time
                case PreferenceInfoType.PreferenceInfo_RRFDimmingFadetTime:
                    {
                        return Convert.ToDouble(this.PreferenceValue) / FADE_MULTIPLY_FACTOR;
                    }
                case PreferenceInfoType.PreferenceInfo_DelayTime:  // Delay time                
                case PreferenceInfoType.PreferenceInfo_Threshold:
                    {
                        double presetPreference = Convert.ToDouble(this.PreferenceValue) / FADE_MULTIPLY_FACTOR;
                        return presetPreference.ToString();
                    }
                case PreferenceInfoType.PreferenceInfo_NightLightIntensity: //NightLightIntensity     
                case PreferenceInfoType.GrafikTHybridKeypadProtectedPresetLevel: //QRESI Protected Preset value
                case PreferenceInfoType.ProtectedPresetLevelForDartDimmer:
                    {
                        // Shows Off when the matching enabling switch reads 0. The (int) casts
                        // need the manager to return a boxed int, and Convert.ToBoolean treats any
                        // non-zero value as enabled.
                        if ((this.Id == (uint)PreferenceInfoType.PreferenceInfo_NightLightIntensity && !Convert.ToBoolean((int)PreferenceManagerModelView.GetInstance.GetPreferenceValue("QResiDeviceAdvancedSettings", "ProtectedPresetEnabled", requestingtype))) ||
                            (this.Id == (uint)PreferenceInfoType.GrafikTHybridKeypadProtectedPresetLevel && !Convert.ToBoolean((int)PreferenceManagerModelView.GetInstance.GetPreferenceValue(PreferenceInfoType.GrafikTHybridKeypadProtectedPresetEnabled, requestingtype))) ||
                            (this.Id == (uint)PreferenceInfoType.ProtectedPresetLevelForDartDimmer && !Convert.ToBoolean((int)PreferenceManagerModelView.GetInstance.GetPreferenceValue("RFDarterDimmers", "ProtectedPresetEnabledForDartDimmer", requestingtype))))
                        {
                            return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.OFF);
                        }
                        else
                        {
                            // Device scale back to percent: 127 gives 50, and 84 gives 33.07,
                            // rounded to 33, so a typed 33% round-trips.
                            var presetPreference = I18NUtilities.ConvertToPercentString(Math.Round((Convert.ToDouble(this.PreferenceValue) / 254.0) * (double)MAX_PROTECTED_PRESET));
                            return presetPreference;
                        }

                    }

                case PreferenceInfoType.PreferenceInfo_FanSpeedOption://Fan speed option
                case PreferenceInfoType.PreferenceInfo_PRD_FanSpeedOption:
                    {
                        string valueString;
                        // While the fans' protected preset switch is off, the LastLevel text is
                        // shown whatever value is stored.
                        if (ProtectedPresetCheckForFans(this.PreferenceInfoType, requestingtype))
                        {
                            return BelridorEnum.GetValueString(PreferenceEnumerations.LevelValuesForDimmerFanSpeed.LastLevel, typeof(I18NInformationAttribute));
                        }

                        // Stored values other than the five listed levels fall back to the
                        // LastLevel text, the same as the disabled case.
                        switch ((PreferenceEnumerations.LevelValuesForDimmerFanSpeed)Convert.ToInt32(this.PreferenceValue))
                        {
                            case PreferenceEnumerations.LevelValuesForDimmerFanSpeed.Off:
                                valueString = BelridorEnum.GetValueString(PreferenceEnumerations.LevelValuesForDimmerFanSpeed.Off, typeof(I18NInformationAttribute));
                                break;
                            case (PreferenceEnumerations.LevelValuesForDimmerFanSpeed)PreferenceEnumerations.LevelValuesForDimmerFanSpeed.Low:
                                valueString = BelridorEnum.GetValueString(PreferenceEnumerations.LevelValuesForDimmerFanSpeed.Low, typeof(I18NInformationAttribute));
                                break;
                            case (PreferenceEnumerations.LevelValuesForDimmerFanSpeed)PreferenceEnumerations.LevelValuesForDimmerFanSpeed.Medium:
                                valueString = BelridorEnum.GetValueString(PreferenceEnumerations.LevelValuesForDimmerFanSpeed.Medium, typeof(I18NInformationAttribute));
                                break;
                            case (PreferenceEnumerations.LevelValuesForDimmerFanSpeed)PreferenceEnumerations.LevelValuesForDimmerFanSpeed.MediumHigh:
                                valueString = BelridorEnum.GetValueString(PreferenceEnumerations.LevelValuesForDimmerFanSpeed.MediumHigh, typeof(I18NInformationAttribute));
                                break;
                            case (PreferenceEnumerations.LevelValuesForDimmerFanSpeed)PreferenceEnumerations.LevelValuesForDimmerFanSpeed.High:
                                valueString = BelridorEnum.GetValueString(PreferenceEnumerations.LevelValuesForDimmerFanSpeed.High, typeof(I18NInformationAttribute));
                                break;
                            default:
                                valueString = BelridorEnum.GetValueString(PreferenceEnumerations.LevelValuesForDimmerFanSpeed.LastLevel, typeof(I18NInformationAttribute));
                                break;
                        }

                        return valueString;
                    }
                case PreferenceInfoType.PreferenceInfo_RaiseLowerConfiguration: // SwitchedLoad Type
                case PreferenceInfoType.PreferenceInfo_QResiRaiseLowerConfiguration:
                case PreferenceInfoType.PreferenceInfo_HybridKeypadRaiseLowerConfiguration:
                case PreferenceInfoType.PreferenceInfo_RaiseLowerConfigurationButton1:
                case PreferenceInfoType.PreferenceInfo_RaiseLowerConfigurationButton2:
                case PreferenceInfoType.PreferenceInfo_RaiseLowerConfigurationButton3:
                case PreferenceInfoType.PreferenceInfo_RaiseLowerConfigurationButton4:
                case PreferenceInfoType.PreferenceInfo_RaiseLowerConfigurationButton5:
                case PreferenceInfoType.PreferenceInfo_RaiseLowerConfigurationButton6:
                case PreferenceInfoType.PreferenceInfo_RaiseLowerConfigurationButton7:
                    // All raise/lower configuration preferences share one rule for switched loads.
                    return SetRaiseLowerConfigurationDefaultValueForSwitchedLoadType(requestingtype);
                default:
                    // Clearing the flag makes later PreferenceValue changes copy the raw value
                    // straight into the display, and lets display edits write through to the
                    // domain object.
                    this.IsDisplayPreferenceValueManipulated = false; // Not really doing any manipulation, so just set the flag to false.
                    return this.PreferenceValue;
            }


        }

        /// <summary>
        /// True means the fan protected preset is disabled. For the PRD fan speed it reads 0 from
        /// the SunnataFanControls group; for every other type it reads 0 from
        /// QResiDeviceAdvancedSettings.
        /// </summary>
        private bool ProtectedPresetCheckForFans(PreferenceInfoType type, PreferenceTypes currentPrefereenceType)
        {
            if (type == PreferenceInfoType.PreferenceInfo_PRD_FanSpeedOption)
            {
                return !Convert.ToBoolean((int)PreferenceManagerModelView.GetInstance.GetPreferenceValue("SunnataFanControls", "ProtectedPresetEnabledForSunnataFanControl", currentPrefereenceType));
            }
            else
            {
                return !Convert.ToBoolean((int)PreferenceManagerModelView.GetInstance.GetPreferenceValue("QResiDeviceAdvancedSettings", "ProtectedPresetForFansEnabled", currentPrefereenceType));
            }
        }

        /// <summary>
        /// Refreshes the global PRD fan speed view from the SunnataFanControl group, whichever
        /// subclass calls it. First throws InvalidOperationException if that group holds no such
        /// preference.
        /// </summary>
        public void EnableProtectedPresetForSunnataFanControl()
        {
            //Get the protectedPresetForSunnataFanControl model view and recalculate its value
            var protectedPresetForSunnataFanControlModelview = ModelViewCache.GetModelView<GlobalPreferenceModelView>(PreferenceGroup.Fetch(PreferenceEnumerations.PreferenceGroupType.SunnataFanControl.Code).ChildGlobalPreference.First(preference => preference.Id == (uint)PreferenceInfoType.PreferenceInfo_PRD_FanSpeedOption));
            // Assigns the field rather than the property, so the computed text is not converted
            // again and written back.
            protectedPresetForSunnataFanControlModelview.displayPreferenceValue = protectedPresetForSunnataFanControlModelview.CalculateDisplayPreferenceValue();
            protectedPresetForSunnataFanControlModelview.OnPropertyChanged("DisplayPreferenceValue");
        }

        /// <summary>
        /// For global preferences, a stored SwitchedLoad is shown as SwitchedDimmed, and the stored
        /// value is reset to the preference's default through PreferenceManager. Project values,
        /// and other global values, are returned unchanged.
        /// </summary>
        private object SetRaiseLowerConfigurationDefaultValueForSwitchedLoadType(PreferenceTypes currentPrefereenceType)
        {
            var raiseLowerConfiguration = (RaiseLowerConfiguration)this.PreferenceValue;
            if (currentPrefereenceType == PreferenceTypes.Global && raiseLowerConfiguration == RaiseLowerConfiguration.SwitchedLoad)
            {
                raiseLowerConfiguration = RaiseLowerConfiguration.SwitchedDimmed;
                // The cached global model view for this domain object supplies the default value
                // that is written back.
                var globalModleView = ModelViewCache.GetModelView<GlobalPreferenceModelView>(DomainObject);
                Singleton<PreferenceManager>.Instance.SetPreferenceValue
                    ((PreferenceInfoType)this.Id,
                    PreferenceTypes.Global,
                    globalModleView.underlyingPreference.PreferenceInfo.DefaultValue);
            }
            return raiseLowerConfiguration;
        }

        /// <summary>
        /// Invoked when the specified property changes.
        /// </summary>
        /// <param name="propertyName">Name of a property.</param>
        public override void OnPropertyChanged(string propertyName)
        {
            // Keeps the display value in step with the stored one. Unconverted preferences copy
            // the raw value through the DisplayPreferenceValue setter, while converted ones are
            // recomputed; the base call then raises the PreferenceValue notification.
            if (propertyName == "PreferenceValue")
            {
                if (!this.isDisplayPreferenceValueManipulated)
                {
                    this.DisplayPreferenceValue = this.underlyingPreference.PreferenceValue;
                }

                else if (this.Id == (uint)PreferenceInfoType.PreferenceInfo_NightLightIntensity || this.Id == (uint)PreferenceInfoType.ProtectedPresetLevelForDartDimmer ||
                    this.Id == (uint)PreferenceInfoType.GrafikTHybridKeypadProtectedPresetLevel || this.Id == (uint)PreferenceInfoType.PreferenceInfo_DelayTime ||
                    this.Id == (uint)PreferenceInfoType.PreferenceInfo_QMinDuration || this.Id == (uint)PreferenceInfoType.PreferenceInfo_FanSpeedOption ||
                    this.Id == (uint)PreferenceInfoType.PreferenceInfo_PRD_FanSpeedOption ||
                    this.Id == (uint)PreferenceInfoType.PreferenceInfo_DimmingFadeTime || this.Id == (uint)PreferenceInfoType.PreferenceInfo_RRFDimmingFadetTime ||
                    this.Id == (uint)PreferenceInfoType.PreferenceInfo_QThresholdForDelayFeature || this.Id == (uint)PreferenceInfoType.PreferenceInfo_Threshold)
                {
                    // The listed ids are the converted ones. Assigning the field directly avoids
                    // the setter's conversion and write-back, which would store the display text
                    // as a device value.
                    this.displayPreferenceValue = CalculateDisplayPreferenceValue();
                    OnPropertyChanged("DisplayPreferenceValue");
                }
            }
            base.OnPropertyChanged(propertyName);
        }

    }

}
