/*
 * The text of a selected value, as the keypad programming report shows a shade preset's lift and tilt
 * (KeypadProgrammingReportLiftTiltAccessor, the one caller, asking for a string): a selection from a list of values
 * (ParameterValueDisplayObject) shows its display string, any other value its own text.
 */
using System;
using System.Globalization;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.QuantumResi.Converters
{
    public class SelectedValueDisplayConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ParameterValueDisplayObject displayObject)
            {
                return displayObject.DisplayString;
            }
            return System.Convert.ToString(value, culture);
        }
    }
}
