/*
 * WPF converter that returns a font weight for a style key passed as the converter parameter.
 * Unlisted keys go to the base converter. Several keys map explicitly to Regular or Normal, which
 * are the same weight in WPF, so that those keys never reach the base converter.
 */
using System.Globalization;
using System.Windows;
using Belridor.Gulliver.WpfResources.BelridorConverters;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public class HWQSFontWeightConverter : BelridorFontWeightConverter
    {
        public override object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {

            FontWeight fontWeight = FontWeights.Regular;
            // The parameter must not be null, because calling ToString on null throws.
            switch (parameter.ToString())
            {
                case "DefaultBoldFontStyle":
                      fontWeight = FontWeights.Bold;
                      break;
                case "LargerBoldFontStyle":
                case "HyperionWizardHeaderFontStyle":
                    fontWeight = FontWeights.Bold;
                    break;
                case "ApplicationCaptionBoldFontStyle":
                   fontWeight = FontWeights.Regular;
                   break;
                // The zh-CN culture gets ExtraBold; every other culture gets Bold.
                case "BOMReportFooterBoldFontStyle":
                       if (culture.Name.Equals("zh-CN"))
                       {
                           fontWeight = FontWeights.ExtraBold;
                       }
                       else
                       {
                           fontWeight = FontWeights.Bold;
                       }
                       break;
                case "ReportFooterNormalFontStyle":
                       fontWeight = FontWeights.Regular;
                       break;
                   case "ReportDisclaimerTextNormalFontStyle":
                       fontWeight = FontWeights.Normal;
                       break;
                   case "WelcomeScreenHeaderFontStyle":
                       fontWeight = FontWeights.Regular;
                       break;
                   case "WelcomeScreenSubHeaderFontStyle":
                       fontWeight = FontWeights.Regular;
                       break;
                   case "WelcomeScreenSectionHeaderFontStyle":
                       fontWeight = FontWeights.Regular;
                       break;
                   case "ProjectInformationReportFontStyle":
                       fontWeight = FontWeights.Regular;
                       break;
                default:
                    // The base converter's result is unboxed as FontWeight, so any other type
                    // throws InvalidCastException.
                    fontWeight = (FontWeight)base.Convert(value, targetType, parameter, culture);
                    break;
            }
            return fontWeight;
        }
    }
}
