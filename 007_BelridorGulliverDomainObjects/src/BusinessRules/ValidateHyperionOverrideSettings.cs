/*
 * Cross-checks the light-level thresholds and hysteresis values of the four override settings
 * kinds held by a ShadeGroup when an UpdateHyperionOverrideParameterCommand is about to change one
 * of them. The generic argument HOS selects which settings kind is being edited. The command names
 * the property, either LightLevelThresholdValue or Hysteresis, and carries the new value. That new
 * value takes the place of the stored one, the other inputs are read from the shade group's
 * containers, and the matching HyperionOverrideValidationsHelper checks are called. ValidateRule
 * returns true on every path that completes, so any rejection has to come from those helper calls.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Validate rule ValidateHyperionOverrideSettings.
    /// </summary>
    internal class ValidateHyperionOverrideSettings<HOS> : PreValidationBusinessRuleBase where HOS : HyperionOverrideSettings
    {
        /// <summary>
        /// Initializes a new instance of the ValidateHyperionOverrideSettings class.
        /// </summary>
        /// <param name="sourceType">Source type of property.</param>
        /// <param name="propertyName">Property Name.</param>
        /// <param name="errorMessageStringKey">Error message string key.</param>
        private ValidateHyperionOverrideSettings(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Create method of ValidateHyperionOverrideSettings instance,you must use this method to create instance.
        /// </summary>
        /// <param name="sourceType">Source type of property.</param>
        /// <param name="propertyName">Property Name.</param>
        /// <param name="errorMessageStringKey">Error message string key.</param>
        /// <returns>ValidateHyperionOverrideSettings instance</returns>
        public static ValidateHyperionOverrideSettings<HOS> Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            // The argument order is command type first, then domain object type, which matches the
            // base constructor used here.
            return new ValidateHyperionOverrideSettings<HOS>(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Validate rule execution.
        /// </summary>
        /// <param name="command">Command object.</param>
        /// <param name="target">Target domain object.</param>
        /// <returns>If the rule has been validate.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {

            // The command should be the update command for the same settings kind HOS. The as cast
            // yields null for any other command type.
            UpdateHyperionOverrideParameterCommand<HOS> updateCommand  = command as UpdateHyperionOverrideParameterCommand<HOS>;
            // This is a direct cast, so the target must implement the owner interface for HOS.
            // Each branch then casts it to ShadeGroup to reach all four settings containers at
            // once.
            IHyperionOverrideSettingsRealOwner<HOS> targetDO = (IHyperionOverrideSettingsRealOwner<HOS>)target;
            // The two property-name tests are separate ifs, but a name can match only one of them,
            // so at most one group of checks runs. Any other property name passes with no checks
            // at all.
            if (updateCommand.PropertyName == "LightLevelThresholdValue")
            {
                // Each closed generic type of the rule takes exactly one of these branches. An HOS
                // that matches none of the four types runs no checks.
                if (typeof(HOS) == typeof(HyperionShadowSettings))
                {
                    // The (int) unboxing needs the value to be exactly a boxed int. A boxed long
                    // or short throws InvalidCastException here.
                    int sunShadeValue = (int)updateCommand.PropertyValue;
                    // The new shadow threshold replaces the stored shadow threshold as the first
                    // argument, paired with the stored hold-visor threshold and the shadow
                    // hysteresis.
                    HyperionOverrideValidationsHelper.ValidateDarkOverrideThreshold(sunShadeValue, ((ShadeGroup)targetDO).HyperionHoldVisorOverrideSettingsContainer.LightLevelThresholdValue, ((ShadeGroup)targetDO).HyperionShadowSettingsContainer.Hysteresis);
                    // The same substitution is made in the hold-visor threshold check: the stored
                    // hold-visor threshold, then the new shadow threshold, then the stored
                    // indirect-brightness threshold.
                    HyperionOverrideValidationsHelper.ValidateHoldVisorThreshold(((ShadeGroup)targetDO).HyperionHoldVisorOverrideSettingsContainer.LightLevelThresholdValue, sunShadeValue, ((ShadeGroup)targetDO).HyperionIndirectBrightnessSettingsContainer.LightLevelThresholdValue);
                }
                else if (typeof(HOS) == typeof(HyperionHoldVisorOverrideSettings))
                {
                    // A hold-visor threshold change runs four checks, and each one uses this new
                    // value where the stored hold-visor threshold would otherwise go.
                    int darkOverrideLightLevelThreshold = (int)updateCommand.PropertyValue;
                    HyperionOverrideValidationsHelper.ValidateDarkOverrideThreshold(((ShadeGroup)targetDO).HyperionShadowSettingsContainer.LightLevelThresholdValue, darkOverrideLightLevelThreshold, ((ShadeGroup)targetDO).HyperionShadowSettingsContainer.Hysteresis);
                    HyperionOverrideValidationsHelper.ValidateHoldVisorThreshold(darkOverrideLightLevelThreshold, ((ShadeGroup)targetDO).HyperionShadowSettingsContainer.LightLevelThresholdValue, ((ShadeGroup)targetDO).HyperionIndirectBrightnessSettingsContainer.LightLevelThresholdValue);
                    // Here the new threshold is the third argument, after the stored hold-visor
                    // hysteresis and the indirect-brightness threshold. The next call uses the
                    // same layout with the indirect-brightness hysteresis.
                    HyperionOverrideValidationsHelper.ValidateHoldVisorHysteresis(((ShadeGroup)targetDO).HyperionHoldVisorOverrideSettingsContainer.Hysteresis, ((ShadeGroup)targetDO).HyperionIndirectBrightnessSettingsContainer.LightLevelThresholdValue, darkOverrideLightLevelThreshold);
                    HyperionOverrideValidationsHelper.ValidateIndirectBrightOverrideHysteresis(((ShadeGroup)targetDO).HyperionIndirectBrightnessSettingsContainer.Hysteresis, ((ShadeGroup)targetDO).HyperionIndirectBrightnessSettingsContainer.LightLevelThresholdValue, darkOverrideLightLevelThreshold);
                }
                else if (typeof(HOS) == typeof(HyperionBrightnessSettings))
                {
                    // Of the helpers called in this method, only the direct-brightness hysteresis
                    // check takes the direct-brightness threshold, so it is the single call made
                    // here.
                    int directBrightLightLevelThreshold = (int)updateCommand.PropertyValue;
                    HyperionOverrideValidationsHelper.ValidateDirectBrightHysteresis(((ShadeGroup)targetDO).HyperionBrightnessSettingsContainer.Hysteresis, directBrightLightLevelThreshold, ((ShadeGroup)targetDO).HyperionIndirectBrightnessSettingsContainer.LightLevelThresholdValue);
                }
                else if (typeof(HOS) == typeof(HyperionIndirectBrightnessSettings))
                {
                    // The new indirect-brightness threshold is passed to every check that takes
                    // the indirect-brightness threshold, in the slot where the stored value goes
                    // in the other branches.
                    int indirectBrightLightLevelThreshold = (int)updateCommand.PropertyValue;
                    HyperionOverrideValidationsHelper.ValidateHoldVisorThreshold(((ShadeGroup)targetDO).HyperionHoldVisorOverrideSettingsContainer.LightLevelThresholdValue, ((ShadeGroup)targetDO).HyperionShadowSettingsContainer.LightLevelThresholdValue, indirectBrightLightLevelThreshold);
                    HyperionOverrideValidationsHelper.ValidateDirectBrightHysteresis(((ShadeGroup)targetDO).HyperionBrightnessSettingsContainer.Hysteresis, ((ShadeGroup)targetDO).HyperionBrightnessSettingsContainer.LightLevelThresholdValue, indirectBrightLightLevelThreshold);
                    // In this call and the next, the stored hold-visor threshold fills the third
                    // slot, which is where the hold-visor branch above passes its new value.
                    HyperionOverrideValidationsHelper.ValidateHoldVisorHysteresis(((ShadeGroup)targetDO).HyperionHoldVisorOverrideSettingsContainer.Hysteresis, indirectBrightLightLevelThreshold, ((ShadeGroup)targetDO).HyperionHoldVisorOverrideSettingsContainer.LightLevelThresholdValue);
                    HyperionOverrideValidationsHelper.ValidateIndirectBrightOverrideHysteresis(((ShadeGroup)targetDO).HyperionIndirectBrightnessSettingsContainer.Hysteresis, indirectBrightLightLevelThreshold, ((ShadeGroup)targetDO).HyperionHoldVisorOverrideSettingsContainer.LightLevelThresholdValue);
                }
            }
            // Hysteresis edits reuse the same helpers. The new hysteresis goes in the hysteresis
            // slot, and the thresholds are read from the stored settings.
            if (updateCommand.PropertyName == "Hysteresis")
            {
                if (typeof(HOS) == typeof(HyperionShadowSettings))
                {
                    // Of these helpers, only the dark-override threshold check takes the shadow
                    // hysteresis, so it is the only check rerun.
                    HyperionOverrideValidationsHelper.ValidateDarkOverrideThreshold(((ShadeGroup)targetDO).HyperionShadowSettingsContainer.LightLevelThresholdValue, ((ShadeGroup)targetDO).HyperionHoldVisorOverrideSettingsContainer.LightLevelThresholdValue, (int)updateCommand.PropertyValue);
                }
                else if (typeof(HOS) == typeof(HyperionHoldVisorOverrideSettings))
                {
                    // The new hold-visor hysteresis is checked against the stored
                    // indirect-brightness threshold and the stored hold-visor threshold.
                    HyperionOverrideValidationsHelper.ValidateHoldVisorHysteresis((int)updateCommand.PropertyValue, ((ShadeGroup)targetDO).HyperionIndirectBrightnessSettingsContainer.LightLevelThresholdValue, ((ShadeGroup)targetDO).HyperionHoldVisorOverrideSettingsContainer.LightLevelThresholdValue);
                }
                else if (typeof(HOS) == typeof(HyperionBrightnessSettings))
                {
                    // The new direct-brightness hysteresis is checked against the stored
                    // direct-brightness and indirect-brightness thresholds.
                    HyperionOverrideValidationsHelper.ValidateDirectBrightHysteresis((int)updateCommand.PropertyValue, ((ShadeGroup)targetDO).HyperionBrightnessSettingsContainer.LightLevelThresholdValue, ((ShadeGroup)targetDO).HyperionIndirectBrightnessSettingsContainer.LightLevelThresholdValue);
                }
                else if (typeof(HOS) == typeof(HyperionIndirectBrightnessSettings))
                {
                    // The new indirect-brightness hysteresis is checked against the stored
                    // indirect-brightness and hold-visor thresholds.
                    HyperionOverrideValidationsHelper.ValidateIndirectBrightOverrideHysteresis((int)updateCommand.PropertyValue, ((ShadeGroup)targetDO).HyperionIndirectBrightnessSettingsContainer.LightLevelThresholdValue, ((ShadeGroup)targetDO).HyperionHoldVisorOverrideSettingsContainer.LightLevelThresholdValue);
                }
            }
            // Every completed path ends here, so this method never returns false itself.
            return true;
        }
    }
}
