/*
 * Collects level/varying pairs for several preset assignments from a multi-binding and passes them
 * to ConverterUtilities.SummarizeLevelValueForMultiplePresetAssignments. The converter parameter,
 * a string, gives the number of assignments n. The first 2n values are read as pairs, with the
 * level at the even index and the varying flag at the odd index; any values after them are
 * ignored. Unset pairs are normalized first, so the helper never receives
 * DependencyProperty.UnsetValue.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.AssignableObjectTree.Converters
{
    /// <summary>
    /// Converter to display the Summary level value for Multiple Preset Assignment.
    /// </summary>
    /// <seealso cref="System.Windows.Data.IMultiValueConverter" />
    public class AreaNodeLevelValueForMultipleAssignmentsConverter : IMultiValueConverter
    {
        /// <summary>
        /// Convert AssignedObject Data values to summary description string.
        /// </summary>
        /// <param name="values">Values from model that will be converted to string.
        /// Length of values may be less than or equal to n*2+1, where n is the number of multiple preset assignments supported.
        /// values[0], value[2], ..., values[((n-1)*2+1)+1] will contain the displayvalue and values[1], values[3], ..., values[((n-1)*2+1)+2] will contain the isVaryingValue boolean.
        /// </param>
        /// <param name="targetType">Target type to be converted.</param>
        /// <param name="parameter">Paramter to be passed to convert - here parameter is the number of multiple preset assignments supported.</param>
        /// <param name="culture">Culture object to be used for conversion.</param>
        /// <returns>Converted string value to be used for view.</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A parameter that does not parse as an integer, or a null one, leaves the count at 0,
            // so an empty array is summarized. A non-string parameter fails the cast and throws.
            int countPresetAssignments = 0;
            int.TryParse((String)parameter, out countPresetAssignments);

            // For example, parameter "3" needs at least 6 values; a binding with 5 values throws
            // ArgumentException.
            if ((values.Count() < (countPresetAssignments * 2)))
            {
                throw new ArgumentException("Converter to display summary value for multiple assignment have invalid arguments.");
            }

            var summaryAssignments = new object[countPresetAssignments * 2];

            for (int index = 0; index < countPresetAssignments; index++)
            {
                // If either half of a pair is unset, both halves are replaced. The helper then
                // gets a consistent empty entry: a null level with a false varying flag.
                if (values[index * 2] == DependencyProperty.UnsetValue || values[index * 2 + 1] == DependencyProperty.UnsetValue)
                {
                    summaryAssignments[index * 2] = null;
                    summaryAssignments[index * 2 + 1] = false;
                }
                else
                {
                    summaryAssignments[index * 2] = values[index * 2];
                    summaryAssignments[index * 2 + 1] = values[index * 2 + 1];
                }
            }

            return ConverterUtilities.SummarizeLevelValueForMultiplePresetAssignments(countPresetAssignments, summaryAssignments);
        }

        /// <summary>
        /// Converts the back.
        /// </summary>
        /// <param name="value">The values.</param>
        /// <param name="targetTypes">The target types.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Returns one DoNothing entry; the source values are never written back.
            return new[] { Binding.DoNothing };
        }
    }
}
