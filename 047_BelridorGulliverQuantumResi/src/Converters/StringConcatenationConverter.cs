/*
 * Joins the texts of its values, in order, into one string (KeypadProgrammingReportLiftTiltAccessor passes lift,
 * separator and tilt); a null value adds nothing.
 */
using System;
using System.Globalization;

namespace Belridor.Gulliver.QuantumResi.Converters
{
    public class StringConcatenationConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Concat(values);
        }
    }
}
