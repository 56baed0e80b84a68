/*
 * Maps a bound area template to tooltip visibility, showing the tooltip only for an area template
 * that is unapplied and empty. The multi-value form forwards only its first value to the
 * single-value form. Both conversions back throw, so bindings using this converter must be
 * one-way.
 */
namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    using Belridor.Gulliver.DomainObjects;

    /// <summary>
    /// This class defines blank template to have tooltip visibility
    /// </summary>
    public class BlankTemplateTooltipConverter : IValueConverter, IMultiValueConverter
    {
        /// <summary>
        /// Convert implementation
        /// </summary>
        /// <param name="value">object instance</param>
        /// <param name="targetType">target type</param>
        /// <param name="parameter">object paramater</param>
        /// <param name="culture">cutlture information</param>
        /// <returns>Visibility of the tooltip</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not an AreaTemplate, including null, gives Collapsed.
            if (value is AreaTemplate area)
            {
                return area.IsUnappliedAndEmptyAreaTemplate ? Visibility.Visible : Visibility.Collapsed;
            }

            return Visibility.Collapsed;
        }

        /// <summary>
        /// Property to convert back 
        /// </summary>
        /// <param name="value">object instance</param>
        /// <param name="targetTypes">target type</param>
        /// <param name="parameter">object paramater</param>
        /// <param name="culture">cutlture information</param>
        /// <returns>None</returns>
        public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
        {
            // Throwing NotSupportedException makes any attempt to write a visibility back to the
            // source fail.
            throw new NotSupportedException();
        }

        /// <summary>
        /// MultiValueConverter
        /// </summary>
        /// <param name="values"> Array of Values selected </param>
        /// <param name="targetType"> Target on which it is applied to </param>
        /// <param name="parameter">Parameter used</param>
        /// <param name="culture">Culture</param>
        /// <returns>Visibility state of the control</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            object visibility = Visibility.Collapsed;
            // A null or empty array keeps the Collapsed default, and any values after the first
            // are ignored.
            if (values?.Length > 0)
            {
                visibility = this.Convert(values[0], targetType, parameter, culture);
            }

            return visibility;
        }

        /// <summary>
        /// ConvertBack implementation
        /// </summary>
        /// <param name="value">object instance</param>
        /// <param name="targetTypes">target type</param>
        /// <param name="parameter">object paramater</param>
        /// <param name="culture">cutlture information</param>
        /// <returns>None</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // As with the single-value form, converting back is unsupported.
            throw new NotSupportedException();
        }
    }
}
