/*
 * Keeps the three named daylight light-level thresholds (partially, mostly, completely) for one
 * HyperionInfo and a given settings type HOS, and converts between those names and their numbers.
 * The property setters go through a command built in SetProperty. SetPropertyInternal holds the
 * actual write: it validates, stores the new number, passes the old and new numbers to
 * HyperionFlyWeightFactory for HOS, and marks info dirty. Property names, defaults and limits all
 * come from the HyperionOverrideConstants looked up for typeof(HOS), so each closed type has its
 * own names and its own rule registrations. GetLightLevelEnumValue and GetNumericValue read the
 * current thresholds, so their results follow any change made through the setters.
 */
using System;

using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// A Class that wraps the Hyperion settings common for  Area, Station and Third Party Loads
    /// </summary>
    public class HyperionOverrideThresholdDefaults<HOS> where HOS : HyperionOverrideSettings
    {
        /// <summary>
        /// Owner of these thresholds: validation runs against it, and it raises the change
        /// notification and is marked dirty.
        /// </summary>
        HyperionInfo info;
        static IBelridorI18NReaderInstance stringManager;

        /// <summary>
        /// Runs once per closed generic type, so rules are registered separately for each HOS. Each
        /// threshold gets a uniqueness rule and a range rule bounded by
        /// Constants.MinimumValueForLightLevelThreshold and
        /// Constants.MaximumValueForLightLevelThreshold. All of them are keyed on
        /// typeof(HyperionInfo) and the HOS-specific property name.
        /// </summary>
        static HyperionOverrideThresholdDefaults()
        {
            stringManager = BelridorI18NReader.GetReader().GetInstance();

            BusinessRules.DefaultHyperionLightLevelThresholdsMustBeUnique<HOS>.Create(typeof(HyperionInfo), Constants.CompletelyLightLevel, I18NStringKey.DefaultHyperionLightLevelThresholdsMustBeUnique);
            BusinessRules.DefaultHyperionLightLevelThresholdsMustBeUnique<HOS>.Create(typeof(HyperionInfo), Constants.MostlyLightLevel, I18NStringKey.DefaultHyperionLightLevelThresholdsMustBeUnique);
            BusinessRules.DefaultHyperionLightLevelThresholdsMustBeUnique<HOS>.Create(typeof(HyperionInfo), Constants.PartiallyLightLevel, I18NStringKey.DefaultHyperionLightLevelThresholdsMustBeUnique);
            
            BusinessRules.RangeValidationRules<uint>.Create(typeof(HyperionInfo), Constants.CompletelyLightLevel, I18NStringKey.ErrUintRange, Constants.MinimumValueForLightLevelThreshold, Constants.MaximumValueForLightLevelThreshold, new CultureBasedValueConverter(LightIntensityUnitConverter.ConvertLuxToFcIfRequired), true);
            BusinessRules.RangeValidationRules<uint>.Create(typeof(HyperionInfo), Constants.MostlyLightLevel, I18NStringKey.ErrUintRange, Constants.MinimumValueForLightLevelThreshold, Constants.MaximumValueForLightLevelThreshold, new CultureBasedValueConverter(LightIntensityUnitConverter.ConvertLuxToFcIfRequired), true);
            BusinessRules.RangeValidationRules<uint>.Create(typeof(HyperionInfo), Constants.PartiallyLightLevel, I18NStringKey.ErrUintRange, Constants.MinimumValueForLightLevelThreshold, Constants.MaximumValueForLightLevelThreshold, new CultureBasedValueConverter(LightIntensityUnitConverter.ConvertLuxToFcIfRequired), true);
        }

        /// <summary>
        /// Starts the thresholds at the HOS defaults, passed in the same partially, mostly,
        /// completely order as the other constructor's parameters.
        /// </summary>
        internal HyperionOverrideThresholdDefaults(HyperionInfo info)
            : this(info, Constants.PartiallyDefaultLightLevel, Constants.MostlyDefaultLightLevel, Constants.CompletelyDefaultLightLevel)
        {
        }

        /// <summary>
        /// These initializers run before any constructor body, but both constructors overwrite all
        /// three fields, so the values that count are the constructor arguments.
        /// </summary>
        uint partiallyLightLevel = Constants.PartiallyDefaultLightLevel;
        uint mostlyLightLevel = Constants.MostlyDefaultLightLevel;
        uint completelyLightLevel = Constants.CompletelyDefaultLightLevel;

        /// <summary>
        /// No business rules run here, unlike the property setters.
        /// </summary>
        internal HyperionOverrideThresholdDefaults(HyperionInfo info, uint partiallyLightLevel, uint mostlyLightLevel, uint completelyLightLevel)
        {
            this.info = info;

            this.partiallyLightLevel = partiallyLightLevel;
            this.mostlyLightLevel = mostlyLightLevel;
            this.completelyLightLevel = completelyLightLevel;
        }

        /// <summary>
        /// Looked up again on every access from typeof(HOS), so names and limits always match the
        /// settings type this instance was closed over.
        /// </summary>
        private static HyperionOverrideConstants Constants
        {
            get
            {
                return HyperionOverrideConstants.GetHyperionOverrideConstants(typeof(HOS));
            }
        }        

        public uint PartiallyLightLevel
        {
            get { return partiallyLightLevel; }
            // Does not write partiallyLightLevel itself; the field changes only inside
            // SetPropertyInternal.
            set { SetProperty(Constants.PartiallyLightLevel, value); }
        }

        public uint MostlyLightLevel
        {
            get { return mostlyLightLevel; }
            set { SetProperty(Constants.MostlyLightLevel, value); }
        }

        public uint CompletelyLightLevel
        {
            get { return completelyLightLevel; }
            set { SetProperty(Constants.CompletelyLightLevel, value); }
        }

        /// <summary>
        /// Wraps the change in a SetHyperionOverrideThresholdDefaultsCommand built from info, the
        /// name and the value, and executes it at once. propertyName must be one of the HOS
        /// threshold names for SetPropertyInternal to change anything.
        /// </summary>
        internal void SetProperty(string propertyName, object propertyValue)
        {            
            SetHyperionOverrideThresholdDefaultsCommand<HOS> command = new SetHyperionOverrideThresholdDefaultsCommand<HOS>(info, propertyName, propertyValue);
            command.Execute();
        }

        /// <summary>
        /// Validates the proposed value against info's runtime type before any field changes. Each
        /// branch converts the value with Convert.ToUInt32, so a null value becomes 0 and a
        /// non-numeric string throws. A name matching none of the three thresholds leaves
        /// everything unchanged. Setting a level to its current value does nothing: there is no
        /// factory update and no dirty mark. Returns the level held before the call, or null for a
        /// name matching none, so that the command can put it back on undo.
        /// </summary>
        internal object SetPropertyInternal(string propertyName, object propertyValue)
        {
            BusinessRuleManager.GetInstance().PreValidate(info.GetType(), info, propertyName, propertyValue);
            if (propertyName == Constants.PartiallyLightLevel)
            {
                uint newValue = Convert.ToUInt32(propertyValue);
                uint oldValue = partiallyLightLevel;

                if (oldValue != newValue) 
                {
                    partiallyLightLevel = newValue;
                    HyperionFlyWeightFactory<HOS>.UpdateLightLevelThresholdForAllParameters(oldValue, newValue);

                    // Raised only after both the field and the factory have been updated, so
                    // listeners see the new value.
                    info.RaisePropertyChangeAndMarkDirty(Constants.PartiallyLightLevel);                    
                }
                return oldValue;
            }

            if (propertyName == Constants.MostlyLightLevel)
            {                
                uint newValue = Convert.ToUInt32(propertyValue);
                uint oldValue = mostlyLightLevel;

                if (oldValue != newValue) 
                {
                    mostlyLightLevel = newValue;
                    HyperionFlyWeightFactory<HOS>.UpdateLightLevelThresholdForAllParameters(oldValue, newValue);

                    info.RaisePropertyChangeAndMarkDirty(Constants.MostlyLightLevel);                    
                }                
                return oldValue;
            }

            if (propertyName == Constants.CompletelyLightLevel)
            {                               
                uint newValue = Convert.ToUInt32(propertyValue);
                uint oldValue = completelyLightLevel;

                if (oldValue != newValue) 
                {
                    completelyLightLevel = newValue;
                    HyperionFlyWeightFactory<HOS>.UpdateLightLevelThresholdForAllParameters(oldValue, newValue);

                    info.RaisePropertyChangeAndMarkDirty(Constants.CompletelyLightLevel);                    
                }
                return oldValue;
            }
            return null;
        }

        /// <summary>
        /// Maps a number to the threshold whose current value equals it, or to Custom if none
        /// match. The checks run partially, then completely, then mostly. If partially and mostly
        /// both held 500, then 500 would map to Partially. The uniqueness rules registered above
        /// keep the levels apart.
        /// </summary>
        internal LightLevelThreshold GetLightLevelEnumValue(uint lightLevelThresholdNumericValue)
        {
            LightLevelThreshold ret = LightLevelThreshold.Custom;

            if ( lightLevelThresholdNumericValue == PartiallyLightLevel )
            {
                ret = LightLevelThreshold.Partially;
            }
            else if ( lightLevelThresholdNumericValue == CompletelyLightLevel )
            {
                ret = LightLevelThreshold.Completely;
            }
            else if ( lightLevelThresholdNumericValue == MostlyLightLevel )
            {
                ret = LightLevelThreshold.Mostly;
            }
            return ret;
        }

        /// <summary>
        /// Inverse of GetLightLevelEnumValue for the three named levels. Custom has no stored
        /// number and yields Constants.MaximumValueForLightLevelThreshold. Any enum value not
        /// listed falls through and returns 0.
        /// </summary>
        internal uint GetNumericValue(LightLevelThreshold lightLevelThresholdEnumValue)
        {
            uint ret = 0;
            switch (lightLevelThresholdEnumValue)
            {
                case LightLevelThreshold.Partially:
                    ret = PartiallyLightLevel;
                    break;
                case LightLevelThreshold.Mostly:
                    ret = MostlyLightLevel;
                    break;
                case LightLevelThreshold.Completely:
                    ret = CompletelyLightLevel;
                    break;
                case LightLevelThreshold.Custom:
                    ret = Constants.MaximumValueForLightLevelThreshold;
                    break;
            }
            return ret;
        }
    }
}
