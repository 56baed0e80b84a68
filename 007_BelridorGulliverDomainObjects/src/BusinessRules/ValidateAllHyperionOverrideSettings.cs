/*
 * Validates a whole set of shade-group override parameters carried by an
 * UpdateHyperionOverrideParameterCommand, one entry per settings kind, keyed by ObjectType.
 * ValidateRule runs three passes in order: each parameter of each entry against its own range,
 * then the shadow and brightness visor positions against each other, then thresholds and
 * hysteresis values across the shadow, hold-visor, brightness and indirect-brightness entries.
 * Every comparison is delegated to HyperionOverrideValidationsHelper; this class only chooses
 * which values are paired. The method returns true on every path that completes, so the outcome
 * rests on what the helper calls do.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class ValidateAllHyperionOverrideSettings : PreValidationBusinessRuleBase
    {
        #region Constructors

        private const int NumberOfOverrideObjects = 4;

        /// <summary>
        /// Command-based only; the command type comes first, matching the base constructor.
        /// </summary>
        private ValidateAllHyperionOverrideSettings(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Public factory method.
        /// </summary>
        /// <param name="commandType">Command</param>
        /// <param name="domainObjectType">Domain object</param>
        /// /// <param name="errorMessageStringKey">Error message string key to look up in the string resources file</param>
        /// <returns></returns>
        public static ValidateAllHyperionOverrideSettings Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new ValidateAllHyperionOverrideSettings(commandType, domainObjectType, errorMessageStringKey);
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Validates the domain object against command and business rule criteria
        /// </summary>
        /// <param name="command">The command (is null if validation is targeted for object creation)</param>
        /// <param name="target">The domain object on which the rule applies</param>
        /// <returns>True if rule is satisfied, false if not</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // command is expected to be an UpdateHyperionOverrideParameterCommand; for any other
            // command the as cast yields null and reading Parameters throws.
            UpdateHyperionOverrideParameterCommand checkOverrideCommand = command as UpdateHyperionOverrideParameterCommand;
            // target is cast directly, so the rule applies only to ShadeGroup objects.
            ShadeGroup domainObject = (ShadeGroup)target;
            // The dictionary must hold entries for HyperionShadowSettings,
            // HyperionBrightnessSettings, HyperionHoldVisorOverrideSettings and
            // HyperionIndirectBrightnessSettings, because the later passes index those keys
            // directly and a Dictionary throws KeyNotFoundException for a missing key.
            Dictionary<ObjectType, HyperionOverrideParameters> overrideParametersToValidate = checkOverrideCommand.Parameters;

            // Single-value range checks run before the pairwise checks that combine values from
            // different entries.
            ValidateHyperionOverrideParameterRange(domainObject, overrideParametersToValidate);
            ValidateHyperionOverrideVisorPositions(domainObject, overrideParametersToValidate);
            ValidateHyperionOverrideSettings(domainObject, overrideParametersToValidate);

            // Never returns false; any rejection has to come from the helper calls above.
            return true;
        }

        #endregion

       #region Private Methods

        /// <summary>
        /// To select and verify override time range
        /// </summary>
        /// <param name="ownerShadeGroup">ownerShadeGroup</param>
        /// <param name="overrideParameters">overrideParameters</param>
        private void ValidateHyperionOverrideParameterRange(ShadeGroup ownerShadeGroup, Dictionary<ObjectType, HyperionOverrideParameters> overrideParameters)
        {
            // Every key present is range-checked, including any key beyond the four the later
            // passes index.
            foreach (ObjectType overrideObjectType in overrideParameters.Keys)
            {
                // Resolves the key to a settings Type for this shade group; that type and a
                // property name given as a string are passed to the helper along with this rule's
                // error key and error code.
                Type overrideType = overrideObjectType.GetType(ownerShadeGroup);
                HyperionOverrideValidationsHelper.ValidateOverrideParametersRange(overrideType, "TimeUntilOverride", overrideParameters[overrideObjectType].TimeUntilOverride, this.errorMessageStringKey, this.businessRulesErrorCodeEnum);
                HyperionOverrideValidationsHelper.ValidateOverrideParametersRange(overrideType, "Hysteresis", overrideParameters[overrideObjectType].Hysteresis, this.errorMessageStringKey, this.businessRulesErrorCodeEnum);
                HyperionOverrideValidationsHelper.ValidateOverrideParametersRange(overrideType, "LightLevelThresholdValue", overrideParameters[overrideObjectType].LightLevelThresholdValue, this.errorMessageStringKey, this.businessRulesErrorCodeEnum);
                HyperionOverrideValidationsHelper.ValidateOverrideParametersRange(overrideType, "VisorPosition", overrideParameters[overrideObjectType].VisorPosition, this.errorMessageStringKey, this.businessRulesErrorCodeEnum);
            }
        }

        /// <summary>
        /// To select and verify the visor positions
        /// </summary>
        /// <param name="ownerShadeGroup">ownerShadeGroup</param>
        /// <param name="overrideParameters">overrideParameters</param>
        private void ValidateHyperionOverrideVisorPositions(ShadeGroup ownerShadeGroup, Dictionary<ObjectType, HyperionOverrideParameters> overrideParameters)
        {
            // The two visor checks mirror each other: the dark check pairs the brightness entry
            // with the shadow visor position, and the bright check pairs the shadow entry with the
            // brightness visor position; each also receives the type of the shade group's
            // associated settings object.
            HyperionOverrideValidationsHelper.ValidateDarkVisorPosition(ownerShadeGroup.GetAssociatedHyperionShadowSettings().GetType(), ownerShadeGroup, "VisorPosition", overrideParameters[ObjectType.HyperionBrightnessSettings], overrideParameters[ObjectType.HyperionShadowSettings].VisorPosition);
            HyperionOverrideValidationsHelper.ValidateBrightVisorPosition(ownerShadeGroup.GetAssociatedHyperionBrightnessSettings().GetType(), ownerShadeGroup, "VisorPosition", overrideParameters[ObjectType.HyperionShadowSettings], overrideParameters[ObjectType.HyperionBrightnessSettings].VisorPosition);
        }

        /// <summary>
        /// To select and verify the overriding conditions
        /// </summary>
        /// <param name="ownerShadeGroup">ownerShadeGroup</param>
        /// <param name="overrideParameters">overrideParameters</param>
        private void ValidateHyperionOverrideSettings(ShadeGroup ownerShadeGroup, Dictionary<ObjectType, HyperionOverrideParameters> overrideParameters)
        {
            // For each key two chains run: the first compares the entry's threshold with the other
            // entries' thresholds and hysteresis, and the second checks the entry's own
            // Hysteresis. A key that resolves to none of the four types is skipped by both.
            foreach (ObjectType overrideObjectType in overrideParameters.Keys)
            {
                Type overrideType = overrideObjectType.GetType(ownerShadeGroup);
                // Argument order per helper: ValidateDarkOverrideThreshold takes shadow threshold,
                // hold-visor threshold, shadow hysteresis; ValidateHoldVisorThreshold takes
                // hold-visor, shadow and indirect-brightness thresholds;
                // ValidateHoldVisorHysteresis takes hold-visor hysteresis, indirect threshold,
                // hold-visor threshold; ValidateIndirectBrightOverrideHysteresis takes indirect
                // hysteresis, indirect threshold, hold-visor threshold;
                // ValidateDirectBrightHysteresis takes brightness hysteresis, brightness
                // threshold, indirect threshold.
                if (overrideType == typeof(HyperionShadowSettings))
                {
                    // Holds the shadow entry's threshold. Values are cast to int before
                    // comparison, so a fractional value, if the parameter type allows one, is
                    // truncated toward zero: 99.7 becomes 99.
                    int directOccupancyBrightThreshold = (int)overrideParameters[overrideObjectType].LightLevelThresholdValue;
                    HyperionOverrideValidationsHelper.ValidateDarkOverrideThreshold(directOccupancyBrightThreshold, (int)overrideParameters[ObjectType.HyperionHoldVisorOverrideSettings].LightLevelThresholdValue, (int)overrideParameters[ObjectType.HyperionShadowSettings].Hysteresis);
                    HyperionOverrideValidationsHelper.ValidateHoldVisorThreshold((int)overrideParameters[ObjectType.HyperionHoldVisorOverrideSettings].LightLevelThresholdValue, directOccupancyBrightThreshold, (int)overrideParameters[ObjectType.HyperionIndirectBrightnessSettings].LightLevelThresholdValue);
                }
                else if (overrideType == typeof(HyperionHoldVisorOverrideSettings))
                {
                    // Holds the hold-visor entry's threshold, which feeds all four checks in this
                    // branch.
                    int indirectOccupancyBrightThreshold = (int)overrideParameters[overrideObjectType].LightLevelThresholdValue;
                    HyperionOverrideValidationsHelper.ValidateDarkOverrideThreshold((int)overrideParameters[ObjectType.HyperionShadowSettings].LightLevelThresholdValue, indirectOccupancyBrightThreshold, (int)overrideParameters[ObjectType.HyperionShadowSettings].Hysteresis);
                    HyperionOverrideValidationsHelper.ValidateHoldVisorThreshold(indirectOccupancyBrightThreshold, (int)overrideParameters[ObjectType.HyperionShadowSettings].LightLevelThresholdValue, (int)overrideParameters[ObjectType.HyperionIndirectBrightnessSettings].LightLevelThresholdValue);
                    HyperionOverrideValidationsHelper.ValidateHoldVisorHysteresis((int)overrideParameters[ObjectType.HyperionHoldVisorOverrideSettings].Hysteresis, (int)overrideParameters[ObjectType.HyperionIndirectBrightnessSettings].LightLevelThresholdValue, indirectOccupancyBrightThreshold);
                    HyperionOverrideValidationsHelper.ValidateIndirectBrightOverrideHysteresis((int)overrideParameters[ObjectType.HyperionIndirectBrightnessSettings].Hysteresis, (int)overrideParameters[ObjectType.HyperionIndirectBrightnessSettings].LightLevelThresholdValue, indirectOccupancyBrightThreshold);
                }
                else if (overrideType == typeof(HyperionBrightnessSettings))
                {
                    // Holds the brightness entry's threshold, paired only with the
                    // indirect-brightness threshold.
                    int directOccupancyBrightThreshold = (int)overrideParameters[overrideObjectType].LightLevelThresholdValue;
                    HyperionOverrideValidationsHelper.ValidateDirectBrightHysteresis((int)overrideParameters[ObjectType.HyperionBrightnessSettings].Hysteresis, directOccupancyBrightThreshold, (int)overrideParameters[ObjectType.HyperionIndirectBrightnessSettings].LightLevelThresholdValue);
                }
                else if (overrideType == typeof(HyperionIndirectBrightnessSettings))
                {
                    // Holds the indirect-brightness entry's threshold; changing it affects the
                    // hold-visor threshold check and all three hysteresis checks that pair with
                    // it.
                    int indirectOccupancyBrightThreshold = (int)overrideParameters[overrideObjectType].LightLevelThresholdValue;
                    HyperionOverrideValidationsHelper.ValidateHoldVisorThreshold((int)overrideParameters[ObjectType.HyperionHoldVisorOverrideSettings].LightLevelThresholdValue, (int)overrideParameters[ObjectType.HyperionShadowSettings].LightLevelThresholdValue, indirectOccupancyBrightThreshold);
                    HyperionOverrideValidationsHelper.ValidateDirectBrightHysteresis((int)overrideParameters[ObjectType.HyperionBrightnessSettings].Hysteresis, (int)overrideParameters[ObjectType.HyperionBrightnessSettings].LightLevelThresholdValue, indirectOccupancyBrightThreshold);
                    HyperionOverrideValidationsHelper.ValidateHoldVisorHysteresis((int)overrideParameters[ObjectType.HyperionHoldVisorOverrideSettings].Hysteresis, indirectOccupancyBrightThreshold, (int)overrideParameters[ObjectType.HyperionHoldVisorOverrideSettings].LightLevelThresholdValue);
                    HyperionOverrideValidationsHelper.ValidateIndirectBrightOverrideHysteresis((int)overrideParameters[ObjectType.HyperionIndirectBrightnessSettings].Hysteresis, indirectOccupancyBrightThreshold, (int)overrideParameters[ObjectType.HyperionHoldVisorOverrideSettings].LightLevelThresholdValue); 
                }
                // Second chain: the current entry's own Hysteresis, read through the loop key, is
                // checked against its threshold pairing.
                if (overrideType == typeof(HyperionShadowSettings))
                {
                    HyperionOverrideValidationsHelper.ValidateDarkOverrideThreshold((int)overrideParameters[ObjectType.HyperionShadowSettings].LightLevelThresholdValue, (int)overrideParameters[ObjectType.HyperionHoldVisorOverrideSettings].LightLevelThresholdValue, (int)overrideParameters[overrideObjectType].Hysteresis);
                }
                else if (overrideType == typeof(HyperionHoldVisorOverrideSettings))
                {
                    HyperionOverrideValidationsHelper.ValidateHoldVisorHysteresis((int)overrideParameters[overrideObjectType].Hysteresis, (int)overrideParameters[ObjectType.HyperionIndirectBrightnessSettings].LightLevelThresholdValue, (int)overrideParameters[ObjectType.HyperionHoldVisorOverrideSettings].LightLevelThresholdValue);
                }
                else if (overrideType == typeof(HyperionBrightnessSettings))
                {
                    HyperionOverrideValidationsHelper.ValidateDirectBrightHysteresis((int)overrideParameters[overrideObjectType].Hysteresis, (int)overrideParameters[ObjectType.HyperionBrightnessSettings].LightLevelThresholdValue, (int)overrideParameters[ObjectType.HyperionIndirectBrightnessSettings].LightLevelThresholdValue);
                }
                else if (overrideType == typeof(HyperionIndirectBrightnessSettings))
                {
                    HyperionOverrideValidationsHelper.ValidateIndirectBrightOverrideHysteresis((int)overrideParameters[overrideObjectType].Hysteresis, (int)overrideParameters[ObjectType.HyperionIndirectBrightnessSettings].LightLevelThresholdValue, (int)overrideParameters[ObjectType.HyperionHoldVisorOverrideSettings].LightLevelThresholdValue);
                }
            }
        }
        #endregion
    }
}
