/*
 * Maps a Visibility value to a Stretch mode for WPF bindings: Visible gives Stretch.None, while
 * Hidden or Collapsed gives Stretch.Uniform. Only ConvertBack produces a value.
 */
namespace Belridor.Gulliver.QuantumResi.Programming
{
    using System;
    using System.Windows.Data;

    /// <summary>
    /// Represents the class which converts visibility to stretch
    /// </summary>
    public class VisibilityToStretchConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Converts the given visibility to stretch
        /// </summary>
        /// <param name="value">value provider by the data source</param>
        /// <param name="targetType">The type of binding target property</param>
        /// <param name="parameter">The converter parameter to be used</param>
        /// <param name="culture">The culture to be used in converter</param>
        /// <returns>returns stretch</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any value other than Visible, whether Hidden or Collapsed, falls through to Uniform.
            return ((System.Windows.Visibility)value == System.Windows.Visibility.Visible ? System.Windows.Media.Stretch.None : System.Windows.Media.Stretch.Uniform);
        }
    }
}
