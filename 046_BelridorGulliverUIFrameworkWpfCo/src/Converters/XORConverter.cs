/*
 * Compares a bool with the bool parsed from the converter parameter and returns whether they are
 * equal, in both directions. A parameter of "False" therefore inverts the value, and "True" passes
 * it through.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Data;

namespace Belridor.Gulliver.UIFramework.WpfCore.Converters
{
    [ValueConversion(typeof(Nullable<bool>), typeof(bool))]
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1126:PrefixCallsCorrectly", Justification = "Nullable Bool cannot compared to other Nullable Bool")]
    [SuppressMessage("StyleCop.CSharp.LayoutRules", "SA1519:BracesMustNotBeOmittedFromMultiLineChildStatement", Justification = "When statements do not require braces")]
    public class XORConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // bool.Parse accepts True or False in any case and throws for other text; a null
            // parameter throws here, before the null value check runs.
            bool parameterValue = bool.Parse(parameter.ToString());
            
            if(value == null)
            {
                return false;
            }

            return (bool)value == parameterValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool parameterValue = bool.Parse(parameter.ToString());

            return (bool)value == parameterValue;
        }
    }
}
