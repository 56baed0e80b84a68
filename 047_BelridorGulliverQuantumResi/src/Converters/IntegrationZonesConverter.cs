/*
 * Maps a ControlType to a boolean that decides whether an integration zone is shown. The result is
 * true only for ControlType.Integration and false for every other control type and for null or
 * non-ControlType input. ConvertBack returns null, so the binding is only useful one-way.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.Converters
{
    /// <summary>
    /// Converter to get visibility for the Integration zones (similar to Lighting zones).
    /// </summary>
    public class IntegrationZonesConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Determines to display or hide the Integration Zone based on specified ControlType
        /// </summary>
        /// <param name="value">Instance of ControlType</param>
        /// <param name="targetType">UI Control Type</param>
        /// <param name="parameter">Additional Info</param>
        /// <param name="culture">Culture Info</param>
        /// <returns>True to display; False to hide</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Every path except the Integration match returns this false, including a boxed value
            // of another enum or type.
            bool retVal = false;

            // We need the RETURN VALUE = value in this scenario and assign it into the retVal (BOOLEAN)
            // whenever the controlType is Integration
            if (value is ControlType)
            {
                ControlType controlType = (ControlType)value;

                // Only this one control type qualifies; unlike the lighting converter, no
                // converter parameter changes the set.
                if (controlType == ControlType.Integration)
                {
                    return true;
                }
            }

            return retVal;
        }

        /// <summary>
        /// ConvertBack
        /// </summary>
        /// <param name="value">Object value</param>
        /// <param name="targetType">Target type</param>
        /// <param name="parameter">Parameter</param>
        /// <param name="culture">Culture Info</param>
        /// <returns>null</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Nothing is converted back; a two-way binding would receive null for the source.
            return null;
        }

        #endregion
    }
}
