/*
 * Tells a diagnostics grid whether a load's control type gets the action column. It looks up the
 * type's name, ignoring case, in the list that DiagnosticsIdentifyLoadsRightViewModel exposes.
 * Values that are not ControlType give false.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    [BelridorLogging]
    public class DiagnosticActionColumnSupportedConverter : IValueConverter
    {
        private static ILogger<DiagnosticActionColumnSupportedConverter> Log => BelridorLogging<DiagnosticActionColumnSupportedConverter>.Log;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var supported = false;
            try
            {
                // Any exception from the lookup is logged and the result stays false, so a failure
                // hides the column and the binding keeps working.
                if(value is ControlType loadType)
            {
                supported = DiagnosticsIdentifyLoadsRightViewModel.LoadTypesSupportingActionColumn.Contains(loadType.ToString(), StringComparer.InvariantCultureIgnoreCase);
            }
            }
            catch (Exception e)
            {
                Log.LogError(e);
            }

            return supported;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
