/*
 * WPF converter that returns a font size in device-independent units for a style key passed as the
 * converter parameter. Keys not listed go to the base converter. Every branch assigns a size, so
 * the initial value of 11 is never returned.
 */
using System.Globalization;
using Belridor.Gulliver.WpfResources.BelridorConverters;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public class HWQSFontSizeConverter : BelridorFontSizeConverter
    {
        public override object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            double fontsize = 11;
            // The parameter must not be null, because calling ToString on null throws.
            switch (parameter.ToString())
            {
                case "HyperionWizardHeaderFontStyle":
                case "SectionCaptionRegularFontStyle":
                    fontsize = 16;
                    break;
                case "ProjectTitleFontStyle":
                    fontsize = 25;
                    break;
                case "LargerFontStyle":
                    fontsize = 12;
                    break;
                case "ApplicationCaptionBoldFontStyle":
                    fontsize = 20;
                    break;
                case "ActionSelectorFontStyle":
                    fontsize = 14;
                    break;
                case "ApplicationCaptionNormalFontStyle":
                    fontsize = 21;
                    break;
                case "MainTabItemNormalFontStyle":
                    fontsize = 19;
                    break;
                case "DynamicToolBoxTabHeadingFontStyle":
                    fontsize = 15;
                    break;
                // Report footers use 12 in the zh-CN culture and 15 in every other culture.
                case "ReportFooterFontStyle":
                    if (culture.Name.Equals("zh-CN"))
                    { fontsize = 12; }
                    else
                    { fontsize = 15; }
                    break;
                case "ReportHeadingFontStyle":
                    fontsize = 24;
                    break;
                case "ReportColumnFontStyle":
                    fontsize = 13;
                    break;
                case "WelcomeScreenHeaderFontStyle":
                    fontsize = 25;
                    break;
                case "WelcomeScreenSubHeaderFontStyle":
                    fontsize = 25;
                    break;
                case "ProjectRecoveryButtonFontStyle" :
                case "WelcomeScreenSectionHeaderFontStyle":
                    fontsize = 16;
                    break;
                case "ReportPackageTOCHeaderFontStyle":
                    fontsize = 24;
                    break;
                case "ReportPackageHeaderFontStyle":
                case "TooltipHeadingStyle":
                    fontsize = 14;
                    break;
                case "DevicePropertiesViewHeaderFontStyle":
                    fontsize = 14;
                    break;
                case "ReportPackageTextFontStyle":
                    fontsize = 27;
                    break;
                case "ProjectInformationReportFontStyle":
                case "ProjectPropertiesFontStyle":
                      fontsize = 13;
                    break;
                // The base converter's result is unboxed as double, so anything other than a boxed
                // double throws InvalidCastException.
                default:
                    fontsize = (double)base.Convert(value, targetType, parameter, culture);
                    break;
            }
            return fontsize;
        }
    }
}
