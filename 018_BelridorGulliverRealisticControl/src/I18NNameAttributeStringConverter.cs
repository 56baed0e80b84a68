/*
 * Turns a FeedType enum value into its localized display name by reading the value's
 * I18NNameAttribute through BelridorEnum. Lookup failures are logged and produce null, as does any
 * value that is not a FeedType.
 */
using System;
using System.Windows.Data;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.RealisticControls;


    /// <summary>
    /// Converts an enum to a string by looking at the I18N attributes 
    /// and returning the value of the first.  Otherwise, returns null.
    /// </summary>
    [BelridorLogging]
    public class I18NNameAttributeStringConverter : IValueConverter
    {
        /// <summary>
        /// Fetched from the shared logging holder on every access instead of being cached in a
        /// field.
        /// </summary>
        private static ILogger<I18NNameAttributeStringConverter> Log
        {
            get { return BelridorLogging<I18NNameAttributeStringConverter>.Log; }
        }

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            String rtn = null;

            // Other enum types and null skip the lookup and return null.
            if (value is FeedType)
            {
                try
                {
                    // The null argument is passed straight through to GetValueString.
                    rtn = BelridorEnum.GetValueString((Enum)value,
                        typeof(I18NNameAttribute), null);
                }
                catch (Exception exception)
                {
                    // The error is logged with the enum value, and null is still returned, so the
                    // binding shows nothing instead of failing.
                    Log.LogError(exception, "I18NNameAttribute GetValueString() : {EnumValue}", (Enum)value);
                }
            }

            return rtn;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Passes the display string back unchanged; nothing turns it back into a FeedType.
            return value;
        }

        #endregion
    }
