/*
 * Holds the daylight timing values (start, end and their offsets) and the optimizer mode. They are
 * read once from the NLO_SETTINGS_DATA project preference when the singleton is built, and after
 * each accepted change all five values are saved back as one JSON string. Each timing setter
 * ignores an assignment of the current value, checks a new value with
 * NaturalLightOptimizerSettingValidator and throws PreValidationException if it fails. Changing
 * the mode also runs the matching structural conversion through the converter singleton.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Newtonsoft.Json;
using System;

namespace Belridor.Gulliver.DomainObjects
{
    internal class NaturalLightOptimizerSetting : Singleton<NaturalLightOptimizerSetting>
    {
        private uint startTime = 0;
        private uint endTime = 0;
        private int startTimeOffSet = 0;
        private int endTimeOffSet = 0;
        private NLOTypes nloType;

        /// <summary>
        /// Built once through the singleton, so preferences are read only when the instance is
        /// first created.
        /// </summary>
        private NaturalLightOptimizerSetting()
        {
            LoadInitialValues();
        }

        internal uint StartTime
        {
            get
            {
                return startTime;
            }
            set
            {
                if (startTime != value)
                {
                    // Validation runs before the field changes, so a rejected value leaves both
                    // the field and the stored preference as they were.
                    if (!NaturalLightOptimizerSettingValidator.ValidateStartTime(Singleton<NaturalLightOptimizerSetting>.Instance, value))
                        throw new PreValidationException(I18NStringKey.Did_you_know, BusinessRulesErrorCodeEnum.NLOSettingValidationFailed);
                    startTime = value;                    
                    UpdatePreference();
                }
            }

        }

        internal uint EndTime
        {
            get
            {
                return endTime;
            }

            set
            {
                if (endTime != value)
                {
                    if (!NaturalLightOptimizerSettingValidator.ValidateEndTime(Singleton<NaturalLightOptimizerSetting>.Instance, value))
                        throw new PreValidationException(I18NStringKey.Did_you_know, BusinessRulesErrorCodeEnum.NLOSettingValidationFailed);
                    endTime = value;                    
                    UpdatePreference();
                }                
            }
        }

        internal int StartTimeOffSet
        {
            get
            {
                return startTimeOffSet;
            }

            set
            {
                if (startTimeOffSet != value)
                {
                    if (!NaturalLightOptimizerSettingValidator.ValidateStartTimeOffSet(Singleton<NaturalLightOptimizerSetting>.Instance, value))
                        throw new PreValidationException(I18NStringKey.Did_you_know, BusinessRulesErrorCodeEnum.NLOSettingValidationFailed);
                    startTimeOffSet = value;
                    UpdatePreference();
                }
            }
        }

        internal int EndTimeOffSet
        {
            get
            {
                return endTimeOffSet;
            }

            set
            {
                if (endTimeOffSet != value)
                {
                    if (!NaturalLightOptimizerSettingValidator.ValidateEndTimeOffSet(Singleton<NaturalLightOptimizerSetting>.Instance, value))
                        throw new PreValidationException(I18NStringKey.Did_you_know, BusinessRulesErrorCodeEnum.NLOSettingValidationFailed);
                    endTimeOffSet = value;
                    UpdatePreference();
                }
            }
        }

        internal NLOTypes NLOType
        {
            get
            {
                return nloType;
            }
            set
            {
                if (nloType != value)
                {
                    // The conversion runs while the old mode is still stored, so NLOType reads the
                    // previous value during the conversion. If the conversion throws, the mode and
                    // the preference stay unchanged.
                    UpdateNLOType(value);
                    nloType = value;
                    UpdatePreference();
                }
            }
        }

        void LoadInitialValues()
        {
            // The mode is first set through the property, which runs the single-optimizer
            // conversion and saves the preference.
            NLOType = NLOTypes.Domain;
            // The saved preference value is turned into a string and parsed as JSON. A null result
            // means there is no saved data, and the instance then keeps domain mode.
            var nLOSettingsData = JsonConvert.DeserializeObject<NLOSettingsData>(Convert.ToString(PreferenceManager.Instance.GetPreferenceValueFromProjectPreferences(PreferenceInfoType.NLOSettings)));
            if (nLOSettingsData != null)
            {
                // The timing values are written straight to the fields, so they are not validated
                // and do not trigger a save while loading.
                startTime = nLOSettingsData.StartTime;
                endTime = nLOSettingsData.EndTime;
                startTimeOffSet = nLOSettingsData.StartTimeOffSet;
                endTimeOffSet = nLOSettingsData.EndTimeOffSet;
                // Whenever saved data exists the mode becomes AreaByArea, whatever mode the data
                // itself holds.
                NLOType = NLOTypes.AreaByArea;
            }

        }

        void UpdatePreference()
        {
            // All five values are always written together, so one change rewrites the whole stored
            // preference.
            var nloSettings = new NLOSettingsData
            {
                StartTime = StartTime,
                EndTime = EndTime,
                StartTimeOffSet = StartTimeOffSet,
                EndTimeOffSet = EndTimeOffSet,
                NLOType = NLOType
            };
            var jsonString = JsonConvert.SerializeObject(nloSettings);
            PreferenceManager.Instance.UpdateProjectPreference(PreferenceInfoType.NLOSettings, jsonString);
        }

        private void UpdateNLOType(NLOTypes nloType)
        {
            switch (nloType)
            {
                case NLOTypes.Domain:
                    Singleton<NaturalLightOptimizerConverter>.Instance.ConvertToSingleNLO();
                    break;
                case NLOTypes.AreaByArea:
                    Singleton<NaturalLightOptimizerConverter>.Instance.ChangeToNLOAreaByArea();
                    break;
                // A mode value other than Domain or AreaByArea triggers no conversion, but the
                // setter still stores and saves it.
                default: return;
            }
        }
    }
}
