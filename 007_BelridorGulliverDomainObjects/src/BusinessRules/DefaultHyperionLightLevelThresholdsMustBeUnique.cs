/*
 * Pre-validation rule for the custom light level threshold properties of one type of override
 * settings, selected by the generic parameter HOS. It first rejects, by throwing, a value below
 * the hysteresis of the stored parameter sets when HOS is the brightness settings type. It then
 * maps the value back to a threshold level and accepts it only if it maps to the level the edited
 * property stands for or to Custom, so two levels never share one value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
   /// <summary>
   /// Class Container for DefaultHyperionLightLevelThresholdsMustBeUnique
   /// </summary>
    internal class DefaultHyperionLightLevelThresholdsMustBeUnique<HOS> : PreValidationBusinessRuleBase where HOS : HyperionOverrideSettings
   {
        /// <summary>
        /// The property names and constants for HOS are resolved once per rule instance;
        /// ValidateRule compares PropertyName against them.
        /// </summary>
        private HyperionOverrideConstants constants = HyperionOverrideConstants.GetHyperionOverrideConstants(typeof(HOS));

      #region Ctors
      /// <summary>
      /// Only property-based registration exists, so only the property overload of ValidateRule
      /// applies.
      /// </summary>
      private DefaultHyperionLightLevelThresholdsMustBeUnique(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
         : base(domainObjectType, propertyName, errorMessageStringKey)
      {
      }
      #endregion

      #region Factory Methods
      /// <summary>
      /// Creates the specified domain object type.
      /// </summary>
      /// <param name="domainObjectType">Type of the domain object.</param>
      /// <param name="propertyName">Name of the property.</param>
      /// <param name="errorMessageStringKey">The error message string key.</param>
      /// <returns></returns>
      public static DefaultHyperionLightLevelThresholdsMustBeUnique<HOS> Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
      {
         return new DefaultHyperionLightLevelThresholdsMustBeUnique<HOS>(domainObjectType, propertyName, errorMessageStringKey);
      }
      #endregion

      #region Methods
      /// <summary>
      /// Validates the rule.
      /// </summary>
      /// <param name="target">The target.</param>
      /// <param name="propertyValue">The property value.</param>
      /// <returns></returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            //If the Default is set as custom, then validate the corresponding Custom value is exist in FlyWeight
            //If the Default is set as any other value other than custom, do not validate the custom values specified in the property panel.
            uint customLightLevelValue = (uint)propertyValue;
            // The property value must be a boxed uint, or the unboxing cast above throws; the
            // hysteresis check runs before any level check and exits by exception instead of
            // returning false.
            IsLightLevelValueMoreThanHysteresis(customLightLevelValue);
            // For the Completely property, the value is valid if it maps to Completely or to no
            // predefined level (Custom); mapping to Mostly or Partially means it duplicates
            // another level.
            if (this.PropertyName == constants.CompletelyLightLevel)
            {
                // GetLightLevelEnumValue<HOS> translates the raw value into the predefined level
                // it matches for this settings type.
                LightLevelThreshold levelValue = customLightLevelValue.GetLightLevelEnumValue<HOS>();
                return (levelValue == LightLevelThreshold.Completely || levelValue == LightLevelThreshold.Custom);
            }
            if (this.PropertyName == constants.MostlyLightLevel)
            {
                LightLevelThreshold levelValue = customLightLevelValue.GetLightLevelEnumValue<HOS>();
                return (levelValue == LightLevelThreshold.Mostly || levelValue == LightLevelThreshold.Custom);
            }
            if (this.PropertyName == constants.PartiallyLightLevel)
            {
                LightLevelThreshold levelValue = customLightLevelValue.GetLightLevelEnumValue<HOS>();
                return (levelValue == LightLevelThreshold.Partially || levelValue == LightLevelThreshold.Custom);
            }
            
            // Property names other than the three threshold names are not checked.
            return true;
        }

        /// <summary>
        /// Is Brightness Hysteresis Validated
        /// </summary>
        /// <param name="propertyValue">Lightlevel Value</param>
        private void IsLightLevelValueMoreThanHysteresis(uint propertyValue)
        {
            // The hysteresis check applies only when HOS is exactly HyperionBrightnessSettings,
            // not a derived type.
            if (typeof(HOS) == typeof(HyperionBrightnessSettings))
            {
                // Collects every stored brightness parameter set whose hysteresis is greater than
                // the entered value; a value equal to a hysteresis is allowed.
                List<HyperionOverrideParameters> hyperionParameters = HyperionFlyWeightFactory<HyperionBrightnessSettings>.Values.Keys.Where(P => P.Hysteresis > propertyValue).ToList();
                // The message carries the largest offending hysteresis, converted from lux to
                // foot-candles when required, so the user sees the lowest value that would be
                // accepted in their display unit.
                if (hyperionParameters.Count > 0)
                {
                    //L660X-832 -  When we open an old L660X .pcd/.phdz file - Custom sustain value can be different than the value entered by user
                    //this value will be stored as Lux , f its FC,  we have to convert the actual value to FC and show
                    throw new PreValidationException(I18NStringKey.DefaultHyperionThresholdsLessThanHysteresis, businessRulesErrorCodeEnum, LightIntensityUnitConverter.ConvertLuxToFcIfRequired(hyperionParameters.Max(p => p.Hysteresis)));
                }
            }
        }
        #endregion

    }
}
