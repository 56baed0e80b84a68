/*
 * Supplies the Canvas Left or Top position for a diagram legend. Its inputs are a stored position
 * (values[0]), the legend element (values[1]), the canvas (values[2]), the canvas width
 * (values[3]) and the legend width (values[7]). The stored position is kept unless it is zero or
 * less, or, for Left, the legend would overflow a canvas wide enough to hold it. In those cases
 * the legend's current origin is found relative to its enclosing UserControl and translated into
 * canvas coordinates. The parameter "Left" selects X; anything else selects Y. ConvertBack writes
 * the value back to the first source only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Converters
{
    /// <summary>
    /// Sets the default position of the border controls to avoid not being seen when the app starts
    /// </summary>
    public class LegendDefaultPositionConverter : IMultiValueConverter
    {
        /// <summary>
        /// Sets the default values
        /// </summary>
        /// <param name="values">Values provided</param>
        /// <param name="targetType">Provided target type</param>
        /// <param name="parameter">Parameters provided</param>
        /// <param name="culture">Culture set</param>
        /// <returns>returns the position depending on the parameter calue as left or top</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // It returns the last position or 0 if there is no last position
            double position = 0;
            // With fewer than three values, the result is always 0.
            if (values.Length >= 3)
            {
                if (values[0] != DependencyProperty.UnsetValue)
                {
                    // double.TryParse sets position to 0 when parsing fails, so a non-numeric
                    // stored value leads to repositioning.
                    double.TryParse(values[0].ToString(), out position);
                }

                // ShouldRepositionLegend runs only when both the legend and canvas are set, thanks
                // to short-circuit evaluation.
                if (values[1] != DependencyProperty.UnsetValue && values[2] != DependencyProperty.UnsetValue && ShouldRepositionLegend(values, parameter, position))
                {
                    // Caluclate the position
                    FrameworkElement legendControl = values[1] as FrameworkElement;
                    if (legendControl != null)
                    {
                        // The UserControl found by UtilityFunctions.FindParent is the common
                        // reference frame. If none is found, the stored or zero position is
                        // returned.
                        FrameworkElement parent = UtilityFunctions.FindParent<UserControl>(legendControl);
                        if (parent != null)
                        {
                            // Get the position of the legend related to the parent
                            Point canvasPosition = legendControl.TranslatePoint(new Point(0, 0), parent);

                            // Translate that position to the canvas, so that the container will be able to handle the position
                            FrameworkElement iCanvas = values[2] as FrameworkElement;

                            if (iCanvas != null)
                            {
                                // Only the exact string "Left" selects X; a null or any other
                                // parameter selects Y.
                                if ((parameter != null ? parameter.ToString() : string.Empty) == "Left")
                                {
                                    // Two steps, legend to parent and parent to canvas, give the
                                    // point in the canvas's own coordinates, which the container
                                    // positions by.
                                    position = parent.TranslatePoint(canvasPosition, iCanvas).X;
                                }
                                else
                                {
                                    position = parent.TranslatePoint(canvasPosition, iCanvas).Y;
                                }
                            }
                        }
                    }
                }
            }

            // A double is always returned, either the stored value, 0 or the recomputed
            // coordinate.
            return position;
        }

        /// <summary>
        /// Position of the controls are ajusted if default position is not positive or the control is positioned out of bounds
        /// </summary>
        /// <param name="values">the values</param>
        /// <param name="parameter">the parameter whether left or top</param>
        /// <param name="position">the position</param>
        /// <returns>if the position is going to be readjusted</returns>
        private bool ShouldRepositionLegend(object[] values, object parameter, double position)
        {
            // A position of zero or less, including the initial 0, always triggers repositioning.
            if (position <= 0)
            {
                return true;
            }

            double legendWidth, parentCanvasActualWidth;
            // Without both widths, a positive position is kept as it is.
            if (TryGetLegendDimensions(values, out legendWidth, out parentCanvasActualWidth))
            {
                // Only horizontal overflow is checked; once positive, a Top position is never
                // recomputed here.
                if (!IsLeftPositionParameter(parameter))
                {
                    return false;
                }

                // Zero widths, for example before layout has run, mean the position is kept.
                if (parentCanvasActualWidth <= 0 || legendWidth <= 0)
                {
                    return false;
                }

                // With position 500, legend width 200 and canvas width 600: 700 > 600 is out of
                // bounds, and 600 - 200 > 0 means it fits, so the legend is repositioned. A
                // 700-wide legend on that canvas would be left alone.
                bool isLegendOutOfBoundary = position + legendWidth > parentCanvasActualWidth;
                bool isLegendSmallerThanParent = parentCanvasActualWidth - legendWidth > 0;

                return isLegendOutOfBoundary && isLegendSmallerThanParent;
            }

            return false;
        }

        /// <summary>
        /// Converts a binding target value to the binding source values by using the inverse conversion.
        /// </summary>
        /// <param name="value">The target value that is produced by the binding target.</param>
        /// <param name="targetTypes">The types of the binding source properties.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>The value that has been converted back from the target value to the various source values.</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // The result is sized from targetTypes, and eight slots are filled, so the
            // multi-binding must have at least eight sources.
            object[] result = new object[targetTypes.Length];

            // Only the first source, the stored position, receives the new value; DoNothing leaves
            // the other seven untouched.
            result[0] = value;
            result[1] = Binding.DoNothing;
            result[2] = Binding.DoNothing;
            result[3] = Binding.DoNothing;
            result[4] = Binding.DoNothing;
            result[5] = Binding.DoNothing;
            result[6] = Binding.DoNothing;
            result[7] = Binding.DoNothing;

            return result;
        }

        /// <summary>
        /// Gets the legend dimensions.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="legendWidth">Width of the legend.</param>
        /// <param name="parentCanvasActualWidth">Actual width of the parent canvas.</param>
        /// <returns>True if successfully retrieves both values otherwise False</returns>
        private bool TryGetLegendDimensions(object[] values, out double legendWidth, out double parentCanvasActualWidth)
        {
            legendWidth = 0;
            parentCanvasActualWidth = 0;

            // Index 7 is the legend width and index 3 is the canvas width. A null entry makes
            // TryParse fail, and both outputs stay 0.
            if (values.Length > 7 && DependencyProperty.UnsetValue != values[7] && DependencyProperty.UnsetValue != values[3])
            {
                if (double.TryParse(values[7]?.ToString(), out legendWidth))
                {
                    // Succeeds only if both widths parse; the legend width has already been
                    // written by then.
                    return double.TryParse(values[3]?.ToString(), out parentCanvasActualWidth);
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether the specified parameter is a left position parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>True if it is a left position parameter otherwise False</returns>
        private bool IsLeftPositionParameter(object parameter)
        {
            // Compared as a case-sensitive string, so "left" does not count as Left.
            return (parameter != null ? parameter.ToString() : null) == "Left";
        }
    }
}
