/*
 * Turns a settings row into the label of the ramp-slope preset it uses. Convert checks which of
 * two row types it was given, takes that row's RampSlopeParameters, and passes them to a matcher
 * that compares six fields against the Defaults presets of the matching settings class. A full
 * match with the default preset gives the Default label, a full match with the conservative preset
 * gives the Conservative label, and anything else gives Custom. Every label is read through the
 * I18N reader on each call, so the text follows the current language.
 */
using System;
using System.Text;
using System.Windows.Data;
using System.Globalization;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// One-way binding converter that returns a localized string and never an enum or a preset
    /// object.
    /// </summary>
    public class RampSlopeValuetoTypeConverter : IValueConverter
    {
        /// <summary>
        /// Any value that is neither of the two row types, null included, returns the Default label
        /// rather than throwing.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The is test runs before the as cast, so the cast below never yields null.
            if (value is ShadeGroupHyperionShadowSettingsPropertyData)
            {
                // Shadow rows are checked against the presets defined on HyperionShadowSettings.
                var rampSlopeParameters = (value as ShadeGroupHyperionShadowSettingsPropertyData).HyperionShadowSettings.RampSlopeParameter;
                return DarkDefaultConservativeOrCustom(rampSlopeParameters);
            }

            else if (value is ShadeGroupHyperionHoldVisorOverrideSettingsPropertyData)
            {
                // Hold-visor rows are checked against the presets of
                // HyperionHoldVisorOverrideSettings rather than the shadow ones, which is why each
                // row type has its own matcher.
                var rampSlopeParameters = (value as ShadeGroupHyperionHoldVisorOverrideSettingsPropertyData).HyperionHoldVisorOverrideSettings.RampSlopeParameter;
                return HoldVisorDefaultConservativeOrCustom(rampSlopeParameters);
            }

            return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.HSL_Program_Default);
        }

        /// <summary>
        /// Default is tested before Conservative, so if both presets ever held the same six values
        /// the label would be Default. All six comparisons must hold. For example, parameters equal
        /// to the default preset except for a sunset ramp end one unit off fail this test and are
        /// then tried against the conservative preset.
        /// </summary>
        private string DarkDefaultConservativeOrCustom(RampSlopeParameters darkRampSlopeParameter)
        {
            if (darkRampSlopeParameter.sunriseDarkRampStart
                == HyperionShadowSettings.Defaults.DefaultRampSlopeParameter.sunriseDarkRampStart
                && darkRampSlopeParameter.sunriseDarkLowAngleCutOff
                == HyperionShadowSettings.Defaults.DefaultRampSlopeParameter.sunriseDarkLowAngleCutOff
                && darkRampSlopeParameter.sunriseDarkRampEnd
                == HyperionShadowSettings.Defaults.DefaultRampSlopeParameter.sunriseDarkRampEnd
                && darkRampSlopeParameter.sunsetDarkRampStart
                == HyperionShadowSettings.Defaults.DefaultRampSlopeParameter.sunsetDarkRampStart
                && darkRampSlopeParameter.sunsetDarkLowAngleCutOff
                == HyperionShadowSettings.Defaults.DefaultRampSlopeParameter.sunsetDarkLowAngleCutOff
                && darkRampSlopeParameter.sunsetDarkRampEnd
                == HyperionShadowSettings.Defaults.DefaultRampSlopeParameter.sunsetDarkRampEnd
                )
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.HSL_Program_Default);

            // Reached only when the default comparison failed.
            if (darkRampSlopeParameter.sunriseDarkRampStart
                == HyperionShadowSettings.Defaults.ConservativeRampSlopeParameter.sunriseDarkRampStart
                && darkRampSlopeParameter.sunriseDarkLowAngleCutOff
                == HyperionShadowSettings.Defaults.ConservativeRampSlopeParameter.sunriseDarkLowAngleCutOff
                && darkRampSlopeParameter.sunriseDarkRampEnd
                == HyperionShadowSettings.Defaults.ConservativeRampSlopeParameter.sunriseDarkRampEnd
                && darkRampSlopeParameter.sunsetDarkRampStart
                == HyperionShadowSettings.Defaults.ConservativeRampSlopeParameter.sunsetDarkRampStart
                && darkRampSlopeParameter.sunsetDarkLowAngleCutOff
                == HyperionShadowSettings.Defaults.ConservativeRampSlopeParameter.sunsetDarkLowAngleCutOff
                && darkRampSlopeParameter.sunsetDarkRampEnd
                == HyperionShadowSettings.Defaults.ConservativeRampSlopeParameter.sunsetDarkRampEnd
                )
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.HSL_Program_Conservative);

            // Any set of values that matches neither preset is Custom, including one that matches
            // five of the six fields.
            return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.HSL_Program_Custom);
        }

        /// <summary>
        /// Applies the same ordered Default, then Conservative, then Custom check as the shadow
        /// matcher, but against the hold-visor presets.
        /// </summary>
        private string HoldVisorDefaultConservativeOrCustom(RampSlopeParameters holdVisorRampSlopeParameter)
        {
            if (holdVisorRampSlopeParameter.sunriseDarkRampStart
                == HyperionHoldVisorOverrideSettings.Defaults.DefaultRampSlopeParameter.sunriseDarkRampStart
                && holdVisorRampSlopeParameter.sunriseDarkLowAngleCutOff
                == HyperionHoldVisorOverrideSettings.Defaults.DefaultRampSlopeParameter.sunriseDarkLowAngleCutOff
                && holdVisorRampSlopeParameter.sunriseDarkRampEnd
                == HyperionHoldVisorOverrideSettings.Defaults.DefaultRampSlopeParameter.sunriseDarkRampEnd
                && holdVisorRampSlopeParameter.sunsetDarkRampStart
                == HyperionHoldVisorOverrideSettings.Defaults.DefaultRampSlopeParameter.sunsetDarkRampStart
                && holdVisorRampSlopeParameter.sunsetDarkLowAngleCutOff
                == HyperionHoldVisorOverrideSettings.Defaults.DefaultRampSlopeParameter.sunsetDarkLowAngleCutOff
                && holdVisorRampSlopeParameter.sunsetDarkRampEnd
                == HyperionHoldVisorOverrideSettings.Defaults.DefaultRampSlopeParameter.sunsetDarkRampEnd
                )
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.HSL_Program_Default);

            if (holdVisorRampSlopeParameter.sunriseDarkRampStart
                == HyperionHoldVisorOverrideSettings.Defaults.ConservativeRampSlopeParameter.sunriseDarkRampStart
                && holdVisorRampSlopeParameter.sunriseDarkLowAngleCutOff
                == HyperionHoldVisorOverrideSettings.Defaults.ConservativeRampSlopeParameter.sunriseDarkLowAngleCutOff
                && holdVisorRampSlopeParameter.sunriseDarkRampEnd
                == HyperionHoldVisorOverrideSettings.Defaults.ConservativeRampSlopeParameter.sunriseDarkRampEnd
                && holdVisorRampSlopeParameter.sunsetDarkRampStart
                == HyperionHoldVisorOverrideSettings.Defaults.ConservativeRampSlopeParameter.sunsetDarkRampStart
                && holdVisorRampSlopeParameter.sunsetDarkLowAngleCutOff
                == HyperionHoldVisorOverrideSettings.Defaults.ConservativeRampSlopeParameter.sunsetDarkLowAngleCutOff
                && holdVisorRampSlopeParameter.sunsetDarkRampEnd
                == HyperionHoldVisorOverrideSettings.Defaults.ConservativeRampSlopeParameter.sunsetDarkRampEnd
                )
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.HSL_Program_Conservative);

            return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.HSL_Program_Custom);
        }

        /// <summary>
        /// Throws, so this converter can only be used in one-way bindings; pushing a value back
        /// from the target would raise.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
