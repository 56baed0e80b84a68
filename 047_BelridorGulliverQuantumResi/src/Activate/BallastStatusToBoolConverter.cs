/*
 * Returns true when the bound current status (second value) appears in the bound collection of
 * statuses (first value). The converter supports one-way multi-bindings only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.Common;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public class BallastStatusToBoolConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool isEqual = false;
            // Proceeds when any value is set and expects values[0] to be an
            // IEnumerable<DaliBallastStatus> and values[1] a DaliBallastStatus; a null array or
            // all-unset values give false.
            if (values != null &&
                values.Any(x => x != DependencyProperty.UnsetValue))
            {
                var unidentifiedAreas = values[0] as IEnumerable<DaliBallastStatus>;
                if (unidentifiedAreas != null && values[1] is DaliBallastStatus)
                {
                    var currentStatus = (DaliBallastStatus)values[1];

                    isEqual = unidentifiedAreas.Contains(currentStatus);
                }
            }
            return isEqual;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
