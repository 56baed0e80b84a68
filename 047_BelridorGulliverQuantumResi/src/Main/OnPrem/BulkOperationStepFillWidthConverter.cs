/*
 * Written here (not in the first commit), from XCBulkOperationView's step bar that looks it up: the width of the
 * fill, the step number over the total steps of the track's width (values: StepNumber, TotalSteps, the track's
 * ActualWidth); no total, or a value not yet bound, gives an empty bar.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Main.OnPrem
{
    public class BulkOperationStepFillWidthConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length < 3 || values[0] is not int step || values[1] is not int total || values[2] is not double width || total <= 0)
            {
                return 0.0;
            }
            return width * Math.Clamp(step, 0, total) / total;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
