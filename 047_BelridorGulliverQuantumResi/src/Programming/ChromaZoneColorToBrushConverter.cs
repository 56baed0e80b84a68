/*
 * Builds the SolidColorBrush that fills a chroma zone's colour swatch on the logic sheet. The
 * multi-value form reads x, y, a swatch id and a colour temperature, and takes its colour model
 * from the stored swatch template first, from x, y and temperature second, and otherwise from a
 * default model. The single-value form makes a brush from a colour temperature or from an existing
 * ColorModel. Both forms return null when their input is missing or still unset.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Converts color values to a brush for the color swatch in the logic sheet.
    /// </summary>
    public class ChromaZoneColorToBrushConverter : IMultiValueConverter, IValueConverter
    {
        /// <summary>
        /// Converts color properties to a brush.
        /// </summary>
        /// <param name="values">Sources values (chroma, cie X, and cie Y values).</param>
        /// <param name="targetType">Not used.</param>
        /// <param name="parameter">Not used.</param>
        /// <param name="culture">Not used.</param>
        /// <returns>Destination brush.</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            SolidColorBrush brush = null;
            // Any other number of values, or any value still unset, returns a null brush.
            if (values.Length == 4)
            {
                if (values.All(value => value != DependencyProperty.UnsetValue))
                {
                    // Default model, kept whenever neither a swatch nor a complete set of x, y and
                    // temperature is available.
                    ColorModel colorModel = new ColorModel(ControlType.VivoiWW, 10000, 1400);

                    int? colorSwatchID = (int?)values[2];

                    int? x = (int?)values[0];
                    int? y = (int?)values[1];
                    int? colorTemperature = (int?)values[3];
                    // A swatch id takes priority over x and y; int.MinValue is treated as no id,
                    // and an id with no stored template keeps the default model.
                    if (colorSwatchID != null && colorSwatchID != int.MinValue)
                    {
                        ColorSwatchTemplate swatch = ColorSwatchTemplate.Fetch((uint)colorSwatchID);
                        if (swatch != null)
                        {
                            colorModel = swatch.ColorModel;
                        }
                    }
                    else if (x != null && y != null && colorTemperature != null)
                    {
                        try
                        {
                            // x and y arrive as assignment-command parameter values and are
                            // converted to CIE coordinates before the model is created; if Create
                            // throws PreValidationException, the default model stays.
                            colorModel = ColorModel.Create(colorTemperature.Value, Utilities.ConvertFromAssignmentCommandParameterValueToCIE(x.Value), Utilities.ConvertFromAssignmentCommandParameterValueToCIE(y.Value));
                        }
                        catch (PreValidationException)
                        { }
                    }

                    if (colorModel != null)
                    {
                        // The brush copies the alpha, red, green and blue of the chosen model's
                        // RGBColor.
                        brush = new SolidColorBrush(Color.FromArgb(colorModel.RGBColor.A, colorModel.RGBColor.R, colorModel.RGBColor.G, colorModel.RGBColor.B));
                    }
                }
            }

            return brush;
        }

        /// <summary>
        /// Converts a color-temperature value to a brush.
        /// </summary>
        /// <param name="value">Color-temperature for the color swatch.</param>
        /// <param name="targetType">UNUSED.</param>
        /// <param name="parameter">UNUSED.</param>
        /// <param name="culture">UNUSED.</param>
        /// <returns>Destination brush.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            SolidColorBrush brush = null;
            if (value != null && value != DependencyProperty.UnsetValue)
            {
                ColorModel colorModel;
                // The converter parameter decides how the value is read: with "CCT" it is
                // converted to an int colour temperature, so a bound string "2700" becomes 2700;
                // with any other parameter the value must already be a ColorModel.
                if (parameter as string == "CCT")
                {
                    colorModel = new ColorModel(System.Convert.ToInt32(value));
                }
                else
                {
                    colorModel = value as ColorModel;
                }

                brush = new SolidColorBrush(Color.FromArgb(colorModel.RGBColor.A, colorModel.RGBColor.R, colorModel.RGBColor.G, colorModel.RGBColor.B));
            }

            return brush;
        }

        /// <summary>
        /// UNUSED.
        /// </summary>
        /// <param name="value">UNUSED.</param>
        /// <param name="targetTypes">UNUSED.</param>
        /// <param name="parameter">UNUSED.</param>
        /// <param name="culture">UNUSED.</param>
        /// <returns>UNUSED.</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// UNUSED.
        /// </summary>
        /// <param name="value">UNUSED.</param>
        /// <param name="targetType">UNUSED.</param>
        /// <param name="parameter">UNUSED.</param>
        /// <param name="culture">UNUSED.</param>
        /// <returns>UNUSED.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
