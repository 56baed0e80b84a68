/*
 * Produces the text for one link figure of a device (noise floor, strength or resolution) from a
 * multi-binding of the device's diagnostic status and its link status. The status is checked
 * first, so a device whose status is unknown, failed or not activatable shows "--" whatever link
 * data it holds. The converter parameter picks the figure, and an unrecognised name also gives
 * "--". Missing link data gives the localised missing-resource text instead.
 */
using Belridor.Gulliver.ModelViews;
using System;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.I18N;
using Utilities = Belridor.Gulliver.ModelViews.Utilities;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    public class CcxDiagnosticValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string uninitializedString = "--";
            // Fewer than two bound values means the multi-binding is not fully supplied.
            if (values.Length < 2) return uninitializedString;

            string ccxDiagnosticsValue;

            object ccxDiagnosticsStatus = values[0];
            // A first value of any other type, such as an unset binding value, does not stop the
            // conversion here.
            if (ccxDiagnosticsStatus is DeviceDiagnosticsStatusEnum diagnosticsStatus &&
                (diagnosticsStatus == DeviceDiagnosticsStatusEnum.Unknown ||
                 diagnosticsStatus is DeviceDiagnosticsStatusEnum.NotResponding or DeviceDiagnosticsStatusEnum.NotActivated))
            {
                return uninitializedString;
            }

            // Extract value from status
            var linkStatus = values[1] as Utilities.CcxLinkStatus;
            if (linkStatus != null)
            {
                ccxDiagnosticsValue = GetDiagnosticValue(linkStatus, parameter?.ToString());
            }
            else
            {
                ccxDiagnosticsValue = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MISSING_RESOURCE, (System.Globalization.CultureInfo)null);
            }
            return ccxDiagnosticsValue;
        }

        private static string GetDiagnosticValue(Utilities.CcxLinkStatus linkStatus, string? propertyName)
        {
            // Upper-casing makes the match case-insensitive, so "NoiseFloor" and "noisefloor" both
            // select the noise-floor text. A null parameter falls through to the default.
            switch (propertyName?.ToUpperInvariant())
            {
                case "NOISEFLOOR":
                    return linkStatus.GetNoiseFloorDisplayText();
                case "CCXSTRENGTH":
                    return linkStatus.GetStrengthDisplayText();
                case "CCXRESOLUTION":
                    return linkStatus.GetResolutionDisplayText();
                default:
                    return "--";
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
