/*
 * Shortens a name from the left so it fits a width, prefixing "..." to show that text was cut. The
 * text is measured with WPF FormattedText, using the bound font family and size and the culture
 * from I18NManager.CurrentCulture. The allowed width is the sum of the two bound control widths.
 * Characters are removed one at a time from the front until the ellipsis plus the remaining text
 * fits. Text that already fits comes back unchanged, with no ellipsis.
 */
namespace Belridor.Gulliver.QuantumResi.Converters
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Media;
    using Belridor.Gulliver.Infrastructure.I18N;

    /// <summary>
    /// Responsbile to process the left character trim conversion for the Web Portal names
    /// </summary> 
    public class LeftCharacterEllipsisTrimmingConverter : IMultiValueConverter
    {
        // used ellipses here.
        private const string ellipsis = "...";

        /// <summary>
        /// This will check how many characters we need to remove from the Left side to keep the text within the given width
        /// </summary>
        /// <param name="values">values [0] is the name of the web portal to be trimmed. values[1] is original control width, values[2] is Humburger control width.   
        /// values [3] is font family.  values[4] is font size.
        /// </param>
        /// <param name="targetType">The type of the target object.</param>
        /// <param name="parameter">An optional parameter to be used in the converter logic.</param>
        /// <param name="culture">The culture of the source values.</param>
        /// <returns>
        /// The trimmed value. If the method returns null, the valid null value is used.
        /// </returns>
        /// <exception cref="System.Exception">Thrown when the number of values is wrong.
        /// </exception>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Exactly five values are required; any other count throws below.
            if (values.Length == 5)
            {
                string displayValue = string.Empty;
                // An unset name gives an empty string regardless of the other inputs.
                if (values[0] != DependencyProperty.UnsetValue)
                {
                    // If a width, the font family or the font size is unset, the name is returned
                    // untrimmed because nothing can be measured.
                    if (values[1] != DependencyProperty.UnsetValue && values[2] != DependencyProperty.UnsetValue && values[3] != DependencyProperty.UnsetValue && values[4] != DependencyProperty.UnsetValue)
                    {
                        displayValue = values[0].ToString();

                        // Widths are converted with the binding culture, so boxed numbers or
                        // numeric strings are both accepted.
                        double originalControlWidth = System.Convert.ToDouble(values[1], culture);
                        double humburgerControlWidth = System.Convert.ToDouble(values[2], culture);

                        // The two widths are added together; for example 120 + 30 gives 150 units
                        // of room for the text.
                        var availableWidth = originalControlWidth + humburgerControlWidth;

                        FontFamily fontFamily = (FontFamily)values[3];
                        double size = System.Convert.ToDouble(values[4], culture);

                        // The first measurement is of the bare text without the ellipsis, so text
                        // that fits is never given one.
                        var textWidth = new FormattedText(displayValue, I18NManager.CurrentCulture, FlowDirection.LeftToRight, new Typeface(fontFamily.Source), size, Brushes.Black, 1);
                        var textBlock = textWidth.Width;

                        // we need to keep reducing the characters until it is less than the control width.
                        while (availableWidth < textBlock)
                        {
                            // removing the first character here.
                            displayValue = displayValue.Remove(0, 1);
                            // After each removal the ellipsis is measured together with the rest.
                            // For example, "Living Room" that is too wide becomes "...iving Room",
                            // then "...ving Room", and so on, until the width is no more than
                            // availableWidth.
                            textWidth = new FormattedText(ellipsis + displayValue, I18NManager.CurrentCulture, FlowDirection.LeftToRight, new Typeface(fontFamily.Source), size, Brushes.Black, 1);
                            textBlock = textWidth.Width;

                            // break the loop, if we have no characters.
                            if (displayValue.Length == 0)
                            {
                                // If every character is removed, the loop stops with just "..."
                                // even if that is still wider than the room.
                                break;
                            }
                        }

                        // Text of the last measured string: the original name when no trimming
                        // occurred, otherwise the ellipsis followed by the surviving tail.
                        return textWidth.Text;
                    }
                    else
                    {
                        // The untrimmed name is cast to string, so values[0] must be a string in
                        // this branch.
                        return (string)values[0];
                    }
                }

                // Reached only when the name itself is unset.
                return displayValue;
            }
            else
            {
                throw new Exception("Wrong number of arguments. You must have 4 arguments.");
            }
        }

        /// <summary>
        /// Converts a binding target value to the binding source values by using the inverse conversion.
        /// </summary>
        /// <param name="value">The target value that is produced by the binding target.</param>
        /// <param name="targetTypes">The types of the binding source properties.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// The values that have been converted back from the target value to the various source values.
        /// </returns>
        /// <exception cref="System.NotImplementedException"></exception>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // One-way only; converting back throws.
            throw new NotImplementedException();
        }
    }
}
