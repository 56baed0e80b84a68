/*
 * Counts how many devices in the first bound value are marked IsFiltered, and returns null when
 * there is no usable first value; the conversion works one way only.
 */
using Belridor.Gulliver.ModelViews;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class DeviceListFilteredConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if(values.Length == 0 || values[0] == null || values[0] == DependencyProperty.UnsetValue)
                return null;
            // Each item must be a FamilyCategoryInfoModelView or the cast throws; a first value
            // that is not an ICollection<IDeviceModel> becomes null, and Where then throws.
            return (values[0] as ICollection<IDeviceModel>).Where((p) => ((FamilyCategoryInfoModelView)p).IsFiltered).Count();
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
