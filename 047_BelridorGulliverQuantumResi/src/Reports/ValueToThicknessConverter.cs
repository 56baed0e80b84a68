/*
 * Turns a bound number into a Thickness that is set only on the sides chosen in Sides, after an
 * optional division by the converter parameter.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class ValueToThicknessConverter : IValueConverter
    {
        public ThicknessSide Sides { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Thickness val = new Thickness();
            // A null or unset binding value gives a zero Thickness on every side.
            if (value != null && value != DependencyProperty.UnsetValue)
            {
                 double thicknessVal = 0.0;
                 // TryParse uses the current culture, and text it can't parse leaves the value at
                 // 0.
                 double.TryParse(value.ToString(), out thicknessVal);
                 double decimalPoints = 0.0;
                 // The parameter must not be null. A divisor of 0, or text that can't be parsed,
                 // skips the division; value 10 with parameter 2 gives 5.
                 double.TryParse(parameter.ToString(), out decimalPoints);
                 if (decimalPoints != 0)
                 {
                    thicknessVal = thicknessVal / decimalPoints;
                 }

                // Sides is a flag set: Left|Right with 5 gives Left 5, Top 0, Right 5, Bottom 0.
                val.Left = (Sides & ThicknessSide.Left) == ThicknessSide.Left ? thicknessVal : 0.0;
                val.Top = (Sides & ThicknessSide.Top) == ThicknessSide.Top ? thicknessVal : 0.0;
                val.Right = (Sides & ThicknessSide.Right) == ThicknessSide.Right ? thicknessVal : 0.0;
                val.Bottom = (Sides & ThicknessSide.Bottom) == ThicknessSide.Bottom ? thicknessVal : 0.0;
            }

            return val;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
