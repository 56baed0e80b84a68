/*
 * Guards the sensor override settings of a shade group. The public Validate methods throw
 * PreValidationException on a bad value, while the Check methods return a
 * ValidateOverrideVisorPositionsResult for the caller to inspect. Dark and bright visor positions
 * are first ordered against the group's own VisorPosition, when the group is affected by Hyperion
 * and its own container is not at the disabled marker. Otherwise they are ordered against the
 * opposite override's position, if that override is enabled. Range checks read per-type limits
 * from HyperionOverrideConstants. Threshold and hysteresis checks keep the dark, hold-visor,
 * indirect bright and direct bright thresholds in ascending order, and report the broken bound in
 * foot-candles for en-US and in lux elsewhere.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules;

/// <summary>
/// Hyperion Override visor position validations helper.
/// </summary>
internal static class HyperionOverrideValidationsHelper
{
    /// <summary>
    /// Culture name compared with I18NManager.CurrentCulture.Name; only an exact match switches the
    /// threshold messages from lux to foot-candles.
    /// </summary>
    private const string CultureNameUS = "en-US";
    private const string Space = " ";
    /// <summary>
    /// When a settings container's VisorPosition equals this value, the dark and bright checks skip
    /// the comparison with the group's own VisorPosition and fall through to the cross-check with
    /// the opposite override.
    /// </summary>
    private const int VisorPositionValueForDisabled = 65280;
    /// <summary>
    /// Divisor that turns a lux bound into the foot-candle figure shown in en-US messages; the
    /// division is on ints, so it truncates, for example 455 / 10 gives 45.
    /// </summary>
    private const int LuxPerFootCandle = 10;

    /// <summary>
    /// Validates the dark visor position.
    /// </summary>
    /// <param name="hosType">Type of the hyperion override settings.</param>
    /// <param name="ownerShadeGroup">The shade group.</param>
    /// <param name="parameterName">Name of the parameter.</param>
    /// <param name="brightVisorPosition">The bright visor position.</param>
    /// <param name="shadowVisorPositionToSet">The shadow visor position to set.</param>
    /// <returns></returns>
    /// <exception cref="PreValidationException"></exception>
    internal static bool ValidateDarkVisorPosition(Type hosType, ShadeGroup ownerShadeGroup, string parameterName, HyperionOverrideParameters brightVisorPosition, uint shadowVisorPositionToSet)
    {
        // The result is written only by a failing comparison below, so when no branch runs, or the
        // check passes, the method reaches the final return true.
        ValidateOverrideVisorPositionsResult validateOverrideVisorPositionsResult = new ValidateOverrideVisorPositionsResult();

        // Only a VisorPosition change on shadow settings is checked; any other parameter name or
        // settings type returns true without looking at the group.
        if (parameterName == "VisorPosition" && hosType == typeof(HyperionShadowSettings))
        {
            if (hosType == typeof(HyperionShadowSettings))
            {
                //Get shade group settings container.
                if (ownerShadeGroup.IsAffectedbyHyperion && ownerShadeGroup.HyperionShadowSettingsContainer.VisorPosition != VisorPositionValueForDisabled)
                {
                    // The first branch wins: when the group is affected by Hyperion and its shadow
                    // container is not at the disabled marker, the new dark position must be at
                    // least the group's VisorPosition, and the bright override is not consulted.
                    ValidateDarkVisorPosition(ownerShadeGroup, shadowVisorPositionToSet, validateOverrideVisorPositionsResult);
                }
                else if (ownerShadeGroup.IsHyperionBrightnessOverrideEnabled.GetValueOrDefault() == HyperionSensorOverrideStatus.Enabled)
                {
                    // Otherwise, if the bright override status (unset falls back to its default)
                    // is Enabled, the dark position must be at least the bright position passed in
                    // by the caller, not the one stored in the container; with both paths off
                    // nothing is checked.
                    ValidateDarkVisorWithBrightVisorPosition(shadowVisorPositionToSet, brightVisorPosition.VisorPosition, validateOverrideVisorPositionsResult);
                }
            }

            // The message key written by the failing helper selects the business rule error code
            // that travels with the exception.
            BusinessRulesErrorCodeEnum errorCode = BusinessRulesErrorCodeEnum.None;
            if (validateOverrideVisorPositionsResult != null && !validateOverrideVisorPositionsResult.IsValid)
            {
                if (validateOverrideVisorPositionsResult.ErrorStringKey == I18NStringKey.DarkVisorPositionMustBeGreaterThanSettingsDarkVisorPosition)
                {
                    errorCode = BusinessRulesErrorCodeEnum.OverrideParameterValueDarkOverrideBrightnessVisorPositionValueTooLow;
                }
                else if (validateOverrideVisorPositionsResult.ErrorStringKey == I18NStringKey.DarkVisorPositionMustBeGreaterThanSettingsBrightVisorPosition)
                {
                    errorCode = BusinessRulesErrorCodeEnum.OverrideParameterValueDarkOverrideVisorPositionTooLow;
                }

                // ExpectedValue is the position the new value was compared against; for example,
                // group VisorPosition 40 and a dark value of 30 throws with 40.
                throw new PreValidationException(validateOverrideVisorPositionsResult.ErrorStringKey, errorCode, validateOverrideVisorPositionsResult.ExpectedValue);
            }
        }

        return true;
    }

    /// <summary>
    /// Validates the bright visor position.
    /// </summary>
    /// <param name="hosType">Type of the hyperion override settings.</param>
    /// <param name="ownerShadeGroup">The shade group.</param>
    /// <param name="parameterName">Name of the parameter.</param>
    /// <param name="shadowVisorPosition">The shadow visor position.</param>
    /// <param name="brightVisorPositionToSet">The bright visor position to set.</param>
    /// <returns></returns>
    /// <exception cref="PreValidationException"></exception>
    internal static bool ValidateBrightVisorPosition(Type hosType, ShadeGroup ownerShadeGroup, string parameterName, HyperionOverrideParameters shadowVisorPosition, uint brightVisorPositionToSet)
    {
        // Same flow as the dark check, mirrored: here the new bright position must not exceed the
        // position it is compared against.
        ValidateOverrideVisorPositionsResult validateOverrideVisorPositionsResult = new ValidateOverrideVisorPositionsResult();

        // Only a VisorPosition change on brightness settings is checked; everything else returns
        // true.
        if (parameterName == "VisorPosition" && hosType == typeof(HyperionBrightnessSettings))
        {
            if (hosType == typeof(HyperionBrightnessSettings))
            {
                //Get shade group settings container.
                if (ownerShadeGroup.IsAffectedbyHyperion && ownerShadeGroup.HyperionBrightnessSettingsContainer.VisorPosition != VisorPositionValueForDisabled)
                {
                    // With the group affected and its brightness container not at the disabled
                    // marker, the new bright position must not exceed the group's VisorPosition.
                    ValidateBrightVisorPosition(ownerShadeGroup, brightVisorPositionToSet, validateOverrideVisorPositionsResult);
                }
                else if (ownerShadeGroup.IsHyperionShadowOverrideEnabled.GetValueOrDefault() == HyperionSensorOverrideStatus.Enabled)
                {
                    // Otherwise, with the shadow override enabled, the bright position must not
                    // exceed the dark position supplied by the caller.
                    ValidateBrightVisorWithDarkVisorPosition(brightVisorPositionToSet, shadowVisorPosition.VisorPosition, validateOverrideVisorPositionsResult);
                }
            }

            // The failing helper's message key picks the error code that goes into the exception.
            BusinessRulesErrorCodeEnum errorCode = BusinessRulesErrorCodeEnum.None;
            if (validateOverrideVisorPositionsResult != null && !validateOverrideVisorPositionsResult.IsValid)
            {
                if (validateOverrideVisorPositionsResult.ErrorStringKey == I18NStringKey.BrightVisorPositionMustBeLessThanSettingsDarkVisorPosition)
                {
                    errorCode = BusinessRulesErrorCodeEnum.OverrideParameterValueBrightOverrideDarknessVisorPositionValueTooHigh;
                }
                else if (validateOverrideVisorPositionsResult.ErrorStringKey == I18NStringKey.BrightVisorPositionMustBeLessThanSettingsBrightVisorPosition)
                {
                    errorCode = BusinessRulesErrorCodeEnum.OverrideParameterValueBrightOverrideVisorPositionTooLow;
                }

                // For example, a bright value of 70 against a dark position of 60 throws with
                // ExpectedValue 60.
                throw new PreValidationException(validateOverrideVisorPositionsResult.ErrorStringKey, errorCode, validateOverrideVisorPositionsResult.ExpectedValue);
            }
        }

        return true;
    }

    /// <summary>
    /// Checks whether override settings settings ranged minimum and maximum value.
    /// </summary>
    /// <param name="hosType">Type of the hyperion override settings.</param>
    /// <param name="propertyName">Name of the property.</param>
    /// <param name="propertyValue">The property value.</param>
    /// <param name="errorStringKey">The error throw.</param>
    /// <param name="errorCodeEnum">The error code.</param>
    /// <returns></returns>
    /// <exception cref="PreValidationException"></exception>
    internal static bool ValidateOverrideParametersRange(Type hosType, string propertyName, uint propertyValue, I18NStringKey errorStringKey, BusinessRulesErrorCodeEnum errorCodeEnum)
    {
        // Limits come from the constants for the given settings type, so the same property name
        // can have different bounds for each override type.
        HyperionOverrideConstants hyperionOverrideConstants = HyperionOverrideConstants.GetHyperionOverrideConstants(hosType);

        string valueType = string.Empty;
        // min, max and valueType stay at their defaults unless a case below fails.
        uint min = 0;
        uint max = 0;
        bool isValid = true;

        // Each case tests the raw value against inclusive bounds; a property name not listed here
        // is accepted without any check.
        switch (propertyName)
        {
            case "TimeUntilOverride":

                if (propertyValue < hyperionOverrideConstants.MinimumValueForTimeUntilOverride || propertyValue > hyperionOverrideConstants.MaximumValueForTimeUntilOverride)
                {
                    // Only a failing case loads the localized property label, which becomes a
                    // message token together with min and max.
                    valueType = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TimeUntilOverride);
                    min = hyperionOverrideConstants.MinimumValueForTimeUntilOverride;
                    max = hyperionOverrideConstants.MaximumValueForTimeUntilOverride;
                    isValid = false;
                }

                break;

            case "Hysteresis":

                if (propertyValue < hyperionOverrideConstants.MinimumValueForHysteresis || propertyValue > hyperionOverrideConstants.MaximumValueForHysteresis)
                {
                    valueType = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Hysteresis);
                    // The comparison above uses the stored bounds, while the bounds placed in the
                    // message go through ConvertLuxToFcIfRequired so they appear in the user's
                    // light unit.
                    min = LightIntensityUnitConverter.ConvertLuxToFcIfRequired(hyperionOverrideConstants.MinimumValueForHysteresis);
                    max = LightIntensityUnitConverter.ConvertLuxToFcIfRequired(hyperionOverrideConstants.MaximumValueForHysteresis);
                    isValid = false;
                }

                break;

            case "LightLevelThresholdValue":

                if (propertyValue < hyperionOverrideConstants.MinimumValueForLightLevelThreshold || propertyValue > hyperionOverrideConstants.MaximumValueForLightLevelThreshold)
                {
                    valueType = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LightLevelThreshold);
                    min = LightIntensityUnitConverter.ConvertLuxToFcIfRequired(hyperionOverrideConstants.MinimumValueForLightLevelThreshold);
                    max = LightIntensityUnitConverter.ConvertLuxToFcIfRequired(hyperionOverrideConstants.MaximumValueForLightLevelThreshold);
                    isValid = false;
                }

                break;

            case "VisorPosition":

                if (propertyValue < hyperionOverrideConstants.MinimumValueForVisorPosition || propertyValue > hyperionOverrideConstants.MaximumValueForVisorPosition)
                {
                    // Set proper value type error message.
                    if (hosType == typeof(HyperionBrightnessSettings))
                    {
                        valueType = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.BrightOverrideVisorPositionLevel);
                    }
                    else if (hosType == typeof(HyperionShadowSettings))
                    {
                        valueType = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DarkOverrideVisorPositionLevel);
                    }
                    else
                    {
                        valueType = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.VisorPositionLevel);
                    }

                    min = hyperionOverrideConstants.MinimumValueForVisorPosition;
                    max = hyperionOverrideConstants.MaximumValueForVisorPosition;
                    isValid = false;
                }

                break;

            default:
                break;
        }

        // The caller's message key and error code are thrown together with the label and bounds; a
        // value that passes always returns true.
        if (!isValid)
        {
            throw new PreValidationException(errorStringKey, errorCodeEnum, valueType, min, max);
        }

        return isValid;
    }

    /// <summary>
    /// Validates the type of the hysteresis.
    /// </summary>
    /// <param name="darkOverrideThreshold">The dark override threshold.</param>
    /// <param name="visorOverrideThreshold">The visor override threshold.</param>
    /// <param name="shadowSettingHysteresis">The shadow setting hysteresis.</param>
    ///<exception cref="PreValidationException">
    ///</exception>
    internal static void ValidateDarkOverrideThreshold(int darkOverrideThreshold, int visorOverrideThreshold, int shadowSettingHysteresis)
    {
        // The dark threshold may equal, but not exceed, the hold-visor threshold less the shadow
        // hysteresis; for example, visor 1000 and hysteresis 200 allow up to 800, so 900 throws. A
        // hysteresis larger than the visor threshold makes the bound negative, so any dark
        // threshold of zero or more fails.
        if (darkOverrideThreshold > visorOverrideThreshold - shadowSettingHysteresis)
        {
            // The bound is reported in foot-candles for en-US (800 / 10 gives 80) and in lux for
            // every other culture; both throws use the same key and error code.
            if (I18NManager.CurrentCulture.Name == CultureNameUS)
            {
                throw new PreValidationException(I18NStringKey.DarkOverrideThresholdMustBeLessThanHoldVisorOverrideThesholdByMoreThanTheHysteresis, BusinessRulesErrorCodeEnum.OverrideSettingValueDarkOverrideThresholdTooHigh, ((visorOverrideThreshold - shadowSettingHysteresis) / LuxPerFootCandle).ToString() + Space + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FootCandles));
            }

            throw new PreValidationException(I18NStringKey.DarkOverrideThresholdMustBeLessThanHoldVisorOverrideThesholdByMoreThanTheHysteresis, BusinessRulesErrorCodeEnum.OverrideSettingValueDarkOverrideThresholdTooHigh, (visorOverrideThreshold - shadowSettingHysteresis).ToString() + Space + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Lux));
        }
    }

    /// <summary>
    /// Validates the visor override threshold.
    /// </summary>
    /// <param name="visorOverrideThreshold">The visor override threshold.</param>
    /// <param name="darkOverrideThreshold">The dark override threshold.</param>
    /// <param name="indirectBrightOverrideThreshold">The indirect bright override threshold.</param>
    ///<exception cref="PreValidationException">
    ///</exception>
    internal static void ValidateHoldVisorThreshold(int visorOverrideThreshold, int darkOverrideThreshold, int indirectBrightOverrideThreshold)
    {
        // The hold-visor threshold must lie between the dark and indirect bright thresholds, both
        // ends inclusive; one key and code cover both sides of the range.
        if (visorOverrideThreshold < darkOverrideThreshold || visorOverrideThreshold > indirectBrightOverrideThreshold)
        {
            throw new PreValidationException(I18NStringKey.VisorOverrideThresholdRelationship, BusinessRulesErrorCodeEnum.OverrideSettingValueVisorOverrideThresholdTooLow);
        }
    }

    /// <summary>
    /// Validates the type of the bright hysteresis.
    /// </summary>
    /// <param name="directBrightHysteresis">The direct bright hysteresis.</param>
    /// <param name="directBrightOverrideThreshold">The direct bright override threshold.</param>
    /// <param name="indirectBrightOverrideThreshold">The indirect bright override threshold.</param>
    ///<exception cref="PreValidationException">
    ///</exception>
    internal static void ValidateDirectBrightHysteresis(int directBrightHysteresis, int directBrightOverrideThreshold, int indirectBrightOverrideThreshold)
    {
        // The direct bright hysteresis may be at most the gap between the direct and indirect
        // bright thresholds; for example, direct 800 and indirect 500 leave 300, so a hysteresis
        // of 350 throws with 300 lux, or 30 foot-candles in en-US.
        if (directBrightHysteresis > directBrightOverrideThreshold - indirectBrightOverrideThreshold)
        {
            if (I18NManager.CurrentCulture.Name == CultureNameUS)
            {
                throw new PreValidationException(I18NStringKey.DirectOverrideBrightnessHysteresisMustBeLessThanIndirectOverrideBrightnessThresholdByMoreThanTheVisorOverrideThreshold, BusinessRulesErrorCodeEnum.OverrideSettingValueBrightOverrideThresholdTooHigh, ((directBrightOverrideThreshold - indirectBrightOverrideThreshold) / LuxPerFootCandle).ToString() + Space + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FootCandles));
            }

            throw new PreValidationException(I18NStringKey.DirectOverrideBrightnessHysteresisMustBeLessThanIndirectOverrideBrightnessThresholdByMoreThanTheVisorOverrideThreshold, BusinessRulesErrorCodeEnum.OverrideSettingValueBrightOverrideThresholdTooHigh, (directBrightOverrideThreshold - indirectBrightOverrideThreshold).ToString() + Space + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Lux));
        }
    }

    /// <summary>
    /// Validates the type of the visor hysteresis.
    /// </summary>
    /// <param name="visorOverrideHysteresis">The visor override hysteresis.</param>
    /// <param name="indirectBrightOverrideThreshold">The indirect bright override threshold.</param>
    /// <param name="visorOverrideThreshold">The visor override threshold.</param>
    ///<exception cref="PreValidationException">
    ///</exception>
    internal static void ValidateHoldVisorHysteresis(int visorOverrideHysteresis, int indirectBrightOverrideThreshold, int visorOverrideThreshold)
    {
        // The hold-visor hysteresis may be at most the gap from the visor threshold up to the
        // indirect bright threshold; for example, 600 and 450 give 150, so 160 fails and 150
        // passes.
        if (visorOverrideHysteresis > indirectBrightOverrideThreshold - visorOverrideThreshold)
        {
            if (I18NManager.CurrentCulture.Name == CultureNameUS)
            {
                throw new PreValidationException(I18NStringKey.VisorOverrideHysteresisMustBeLessThanHoldVisorOverrideThesholdByMoreThanTheDirectOverrideBrightnessThreshold, BusinessRulesErrorCodeEnum.OverrideSettingValueVisorOverrideThresholdOrHysteresisTooHigh, ((indirectBrightOverrideThreshold - visorOverrideThreshold) / LuxPerFootCandle).ToString() + Space + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FootCandles));
            }

            throw new PreValidationException(I18NStringKey.VisorOverrideHysteresisMustBeLessThanHoldVisorOverrideThesholdByMoreThanTheDirectOverrideBrightnessThreshold, BusinessRulesErrorCodeEnum.OverrideSettingValueVisorOverrideThresholdOrHysteresisTooHigh, (indirectBrightOverrideThreshold - visorOverrideThreshold).ToString() + Space + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Lux));
        }
    }

    /// <summary>
    /// Validates the type of the indirect bright override hysteresis.
    /// </summary>
    /// <param name="indirectBrightOverrideHysteresis">The indirect bright override hysteresis.</param>
    /// <param name="indirectBrightOverrideThreshold">The indirect bright override threshold.</param>
    /// <param name="visorOverrideThreshold">The visor override threshold.</param>
    ///<exception cref="PreValidationException">
    ///</exception>
    internal static void ValidateIndirectBrightOverrideHysteresis(int indirectBrightOverrideHysteresis, int indirectBrightOverrideThreshold, int visorOverrideThreshold)
    {
        // Uses the same gap as the hold-visor hysteresis check (indirect bright threshold minus
        // visor threshold), here applied to the indirect bright hysteresis, and reports that gap
        // in the message.
        if (indirectBrightOverrideHysteresis > indirectBrightOverrideThreshold - visorOverrideThreshold)
        {
            if (I18NManager.CurrentCulture.Name == CultureNameUS)
            {
                throw new PreValidationException(I18NStringKey.IndirectOverrideThresholdMustBeLessThanVisorOverrideThresholdByMoreThanTheIndirectOverrideHysteresis, BusinessRulesErrorCodeEnum.OverrideSettingValueBrightOverrideThresholdOrHysteresisTooHigh, ((indirectBrightOverrideThreshold - visorOverrideThreshold) / LuxPerFootCandle).ToString() + Space + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FootCandles));
            }

            throw new PreValidationException(I18NStringKey.IndirectOverrideThresholdMustBeLessThanVisorOverrideThresholdByMoreThanTheIndirectOverrideHysteresis, BusinessRulesErrorCodeEnum.OverrideSettingValueBrightOverrideThresholdOrHysteresisTooHigh, (indirectBrightOverrideThreshold - visorOverrideThreshold).ToString() + Space + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Lux));
        }
    }

    /// <summary>
    /// Validates the dark visor position.
    /// </summary>
    /// <param name="ownerShadeGroup">The owner shade group.</param>
    /// <param name="darkVisorPosition">The dark visor position.</param>
    /// <returns></returns>
    internal static ValidateOverrideVisorPositionsResult CheckDarkVisorPosition(ShadeGroup ownerShadeGroup, uint darkVisorPosition)
    {
        // Non-throwing variant with the same branch order as ValidateDarkVisorPosition, except
        // that the bright position is read from the group's brightness container rather than
        // passed in.
        ValidateOverrideVisorPositionsResult validateOverrideVisorPositionsResult = new ValidateOverrideVisorPositionsResult();

        if (ownerShadeGroup.IsAffectedbyHyperion && ownerShadeGroup.HyperionShadowSettingsContainer.VisorPosition != VisorPositionValueForDisabled)
        {
            ValidateDarkVisorPosition(ownerShadeGroup, darkVisorPosition, validateOverrideVisorPositionsResult);
        }
        else if (ownerShadeGroup.IsHyperionBrightnessOverrideEnabled.GetValueOrDefault() == HyperionSensorOverrideStatus.Enabled)
        {
            ValidateDarkVisorWithBrightVisorPosition(darkVisorPosition, (uint)ownerShadeGroup.HyperionBrightnessSettingsContainer.VisorPosition, validateOverrideVisorPositionsResult);
        }

        return validateOverrideVisorPositionsResult;
    }

    /// <summary>
    /// Validates the dark visor position.
    /// </summary>
    /// <param name="ownerShadeGroup">The owner shade group.</param>
    /// <param name="darkVisorPosition">The dark visor position.</param>
    /// <param name="result">The result.</param>
    private static void ValidateDarkVisorPosition(ShadeGroup ownerShadeGroup, uint darkVisorPosition, ValidateOverrideVisorPositionsResult result)
    {
        // Equal positions pass; only a dark position strictly below the group's VisorPosition is
        // rejected, with that VisorPosition recorded as the expected value.
        if (darkVisorPosition < ownerShadeGroup.VisorPosition)
        {
            result.IsValid = false;
            result.ErrorStringKey = I18NStringKey.DarkVisorPositionMustBeGreaterThanSettingsDarkVisorPosition;
            result.ExpectedValue = ownerShadeGroup.VisorPosition;
        }
    }

    /// <summary>
    /// Validates the dark visor position with bright visor position.
    /// </summary>
    /// <param name="darkVisorPosition">The dark visor position.</param>
    /// <param name="brightVisorPosition">The bright visor position.</param>
    /// <param name="result">The result.</param>
    private static void ValidateDarkVisorWithBrightVisorPosition(uint darkVisorPosition, uint brightVisorPosition, ValidateOverrideVisorPositionsResult result)
    {
        // Rejects a dark position strictly below the bright one; for example, dark 20 against
        // bright 35 records 35 as ExpectedValue.
        if (darkVisorPosition < brightVisorPosition) //Validate for bright visor position
        {
            result.IsValid = false;
            result.ErrorStringKey = I18NStringKey.DarkVisorPositionMustBeGreaterThanSettingsBrightVisorPosition;
            result.ExpectedValue = Convert.ToUInt32(brightVisorPosition);
        }
    }

    /// <summary>
    /// Validates the bright visor position.
    /// </summary>
    /// <param name="ownerShadeGroup">The owner shade group.</param>
    /// <param name="brightVisorPosition">The bright visor position.</param>
    /// <returns></returns>
    internal static ValidateOverrideVisorPositionsResult CheckBrightVisorPosition(ShadeGroup ownerShadeGroup, uint brightVisorPosition)
    {
        // Bright counterpart of CheckDarkVisorPosition; when the shadow override is enabled it
        // reads the dark position from the group's shadow container.
        ValidateOverrideVisorPositionsResult validateOverrideVisorPositionsResult = new ValidateOverrideVisorPositionsResult();

        //Get shade group settings container.
        if (ownerShadeGroup.IsAffectedbyHyperion && ownerShadeGroup.HyperionBrightnessSettingsContainer.VisorPosition != VisorPositionValueForDisabled)
        {
            ValidateBrightVisorPosition(ownerShadeGroup, brightVisorPosition, validateOverrideVisorPositionsResult);
        }
        else if (ownerShadeGroup.IsHyperionShadowOverrideEnabled.GetValueOrDefault() == HyperionSensorOverrideStatus.Enabled)
        {
            ValidateBrightVisorWithDarkVisorPosition(brightVisorPosition, (uint)ownerShadeGroup.HyperionShadowSettingsContainer.VisorPosition, validateOverrideVisorPositionsResult);
        }

        return validateOverrideVisorPositionsResult;
    }

    /// <summary>
    /// Validates the bright visor position.
    /// </summary>
    /// <param name="ownerShadeGroup">The owner shade group.</param>
    /// <param name="brightVisorPosition">The bright visor position.</param>
    /// <param name="result">The result.</param>
    private static void ValidateBrightVisorPosition(ShadeGroup ownerShadeGroup, uint brightVisorPosition, ValidateOverrideVisorPositionsResult result)
    {
        // Only a bright position strictly above the group's VisorPosition fails; an equal position
        // is allowed.
        if (brightVisorPosition > ownerShadeGroup.VisorPosition)
        {
            result.IsValid = false;
            result.ErrorStringKey = I18NStringKey.BrightVisorPositionMustBeLessThanSettingsDarkVisorPosition;
            result.ExpectedValue = ownerShadeGroup.VisorPosition;
        }
    }

    /// <summary>
    /// Validates the bright visor position with dark visor position.
    /// </summary>
    /// <param name="brightVisorPosition">The bright visor position.</param>
    /// <param name="darkVisorPosition">The dark visor position.</param>
    /// <param name="result">The result.</param>
    private static void ValidateBrightVisorWithDarkVisorPosition(uint brightVisorPosition, uint darkVisorPosition, ValidateOverrideVisorPositionsResult result)
    {
        // Rejects a bright position above the dark one, and records the dark position as the value
        // the caller must not exceed.
        if (brightVisorPosition > darkVisorPosition) //Validate for dark visor position
        {
            result.IsValid = false;
            result.ErrorStringKey = I18NStringKey.BrightVisorPositionMustBeLessThanSettingsBrightVisorPosition;
            result.ExpectedValue = Convert.ToUInt32(darkVisorPosition);
        }
    }
}
