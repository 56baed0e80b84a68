/*
 * Checks an Area's daylighting light-level properties before they change: minimum light level,
 * turn-off level and target light level, each against bounds in DaylightingConstants. It applies
 * only when the configured product type passes IsQuantumOrMyRoomProduct and the target is an Area;
 * everything else passes. An out-of-range value throws a PreValidationException with a message
 * key, and with the relevant bounds as message arguments where they apply, instead of returning
 * false.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using System;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;

    /// <summary>
    /// Business Rules for Daylighting Settings property on Scene.
    /// </summary>
    class DaylightingSettingsOnAreaSceneRules : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Prevents a default instance of the DaylightingSettingsOnAreaSceneRules class from being created.
        /// </summary>
        /// <param name="domainObjectType">Associated Domain Object Type of the Business Rule.</param>
        /// <param name="propertyName">Name of the property the business rule applies to.</param>
        /// <param name="errorMessageStringKey">String key in case of broken business rule here.</param>
        private DaylightingSettingsOnAreaSceneRules(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Factory method to create an instance of this business rule.
        /// </summary>
        /// <param name="domainObjectType">Type of the associated Domain Object.</param>
        /// <param name="propertyName">Name of the property the business rule applies to.</param>
        /// <param name="errorMessageStringKey">StringKey in case of broken business rule here.</param>
        /// <returns>an instance of the <see cref="DaylightingSettingsOnAreaSceneRules"/></returns>
        public static DaylightingSettingsOnAreaSceneRules Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new DaylightingSettingsOnAreaSceneRules(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Performs the required processing to enforce this business rule for PreValidation.
        /// </summary>
        /// <param name="target">The domain object for whose property this business rule will check validity.</param>
        /// <param name="propertyValue">The property value to be checked by this business rule.</param>
        /// <returns>Boolean true if the condition associated with this business rule is met, false otherwise.</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool isValid = true;

            // Other product types skip every check in this rule.
            if (!GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
            {
                return isValid;
            }

            // The cast requires target to derive from DomainObjectBase; objects that are not Areas
            // pass.
            if ((target as DomainObjectBase).ObjectType == ObjectType.Area)
            {
                Area area = target as Area;
                // Dispatches on the property name this rule instance was created for; names not
                // listed here pass.
                switch (this.PropertyName)
                {
                    case "MinimumLightLevel":
                        // Unboxing needs propertyValue to be a boxed ushort exactly; any other
                        // boxed numeric type throws InvalidCastException.
                        ushort minimumLightLevel = (ushort)propertyValue;
                        // First, the new minimum must lie within the TurnOn bounds, inclusive.
                        if (minimumLightLevel < DaylightingConstants.TurnOnMinimumValue || minimumLightLevel > DaylightingConstants.TurnOnMaximumValue)
                        {
                            throw new PreValidationException(StringKeysDB.MaximumLightLevelValueForDaylightingPreset, BusinessRulesErrorCodeEnum.None, DaylightingConstants.TurnOnMinimumValue, DaylightingConstants.TurnOnMaximumValue);
                        }

                        // Next, the turn-off level must not be below the new minimum. This is
                        // tested before the gap check, so this case gets its own message.
                        if (area.TurnOffLevel < minimumLightLevel)
                        {
                            throw new PreValidationException(StringKeysCIR.MaximumLightLevelGreaterThanMinimumLightLevel, BusinessRulesErrorCodeEnum.None);
                        }

                        // Last, the gap must reach MinDeltaForTurnOnAndOff: a turn-off level of 50
                        // with a new minimum of 45 gives a gap of 5, which is compared with that
                        // constant.
                        if ((area.TurnOffLevel - minimumLightLevel) < DaylightingConstants.MinDeltaForTurnOnAndOff)
                        {
                            throw new PreValidationException(StringKeysDB.DaylightingPresetMinDeltaValueValidationMessage, BusinessRulesErrorCodeEnum.None, DaylightingConstants.MinDeltaForTurnOnAndOff);
                        }

                        break;

                    case "TurnOffLevel":
                        ushort turnOffLevel = (ushort)propertyValue;
                        // The turn-off level must lie within its own TurnOff bounds, inclusive,
                        // before the minimum it implies is checked.
                        if (turnOffLevel < DaylightingConstants.TurnOffMinimumValue || turnOffLevel > DaylightingConstants.TurnOffMaximumValue)
                        {
                            throw new PreValidationException(StringKeysDB.BelowMinimumLightLevelTurnOffThresholdLightLevel, BusinessRulesErrorCodeEnum.None, DaylightingConstants.TurnOffMinimumValue, DaylightingConstants.TurnOffMaximumValue);
                        }

                        // The helper throws when the implied minimum is out of range and otherwise
                        // returns true.
                        if (!this.CheckIfMinimumValueIsInValidRange(area, turnOffLevel))
                        {
                            isValid = false;
                        }

                        break;

                    case "TargetLightLevel":
                        ushort defaultLightTargetsetPoint = (ushort)propertyValue;
                        // The target light level has only a range check, against the
                        // DefaultLightTarget bounds, inclusive.
                        if (defaultLightTargetsetPoint < DaylightingConstants.DefaultLightTargetMinimumValue || defaultLightTargetsetPoint > DaylightingConstants.DefaultLightTargetMaximumValue)
                        {
                            throw new PreValidationException(StringKeysDB.DefaultLightTargetSetpointMinMaxValueValidationMessage, BusinessRulesErrorCodeEnum.None, DaylightingConstants.DefaultLightTargetMinimumValue, DaylightingConstants.DefaultLightTargetMaximumValue);
                        }

                        break;

                    default:
                        break;
                }
            }

            return isValid;
        }

        /// <summary>
        /// Checks if minimum value is in valid range.
        /// </summary>
        /// <param name="area">Area object.</param>
        /// <param name="newTurnOffLevel">New turn off level value.</param>
        /// <returns>true if in valid range.</returns>
        private bool CheckIfMinimumValueIsInValidRange(Area area, ushort newTurnOffLevel)
        {
            bool isValid = true;
            // Moving the turn-off level keeps its current gap to MinimumLightLevelToShow, so the
            // minimum shifts by the same amount. Example: turn-off 60 and minimum 40 give a gap of
            // 20.
            int oldDenominationValue = area.TurnOffLevel - area.MinimumLightLevelToShow;
            // Continuing the example, a new turn-off of 50 implies a minimum of 30. The value is
            // held as an int, so a new turn-off level smaller than the gap gives a negative number
            // rather than wrapping around.
            int newMinimumLightLevel = newTurnOffLevel - oldDenominationValue;
            // The implied minimum must fall within the same TurnOn bounds the MinimumLightLevel
            // case uses.
            if (newMinimumLightLevel < DaylightingConstants.TurnOnMinimumValue || newMinimumLightLevel > DaylightingConstants.TurnOnMaximumValue)
            {
                throw new PreValidationException(StringKeysCIR.InvalidMinimumLightLevelValueValidationMessage, BusinessRulesErrorCodeEnum.None);
            }

            // Returns true whenever no exception was thrown.
            return isValid;
        }
    }
}
