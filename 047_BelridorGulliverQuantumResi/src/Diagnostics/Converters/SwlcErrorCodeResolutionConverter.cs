/*
 * One-way WPF converter that turns an SwLC error-code enum into display text. The text is read
 * from the value's SwlcErrorCodeResolutionAttribute through BelridorEnum.GetValueString. A null or
 * non-enum value gives an empty string. A failed lookup is logged and also gives an empty string,
 * so the binding never receives an exception.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Diagnostics.DiagnosticsIdentifyLoads;

using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Diagnostics.Converters
{
    /// <summary>
    /// Converts an enumeration that represents an error code for SwLC
    /// into a string that is displayed in the user interface.
    /// </summary>
    [ValueConversion(typeof(Enum), typeof(string))]
    [BelridorLoggingAttribute]
    internal class SwlcErrorCodeResolutionConverter : IValueConverter
    {
        /// <summary>
        /// Converts an enumeration that represents an error code for SwLC
        /// into a string that is displayed in the user interface.
        /// </summary>
        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            try
            {
                // The is-check is false for null, so null falls through to the empty-string
                // result.
                if (value is Enum)
                {
                    return BelridorEnum.GetValueString(
                        (Enum)value,
                        typeof(SwlcErrorCodeResolutionAttribute),
                        null);
                }
            }
            catch (Exception e)
            {
                // The error is only logged; execution continues to the shared empty-string
                // fallback.
                Log.LogError(e);
            }

            return string.Empty;
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // Writing back is not supported; a two-way binding that pushes a value back will get
            // this exception.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Each access fetches the shared per-type logger.
        /// </summary>
        private static ILogger<SwlcErrorCodeResolutionConverter> Log
            => BelridorLogging<SwlcErrorCodeResolutionConverter>.Log;
    }
}
