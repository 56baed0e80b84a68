/*
 * Passes a device through only when its parent device group holds more than one device, and
 * returns null otherwise. ConvertBack returns the value unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class SelectedControlStationDeviceConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return value;
            }

            // The cast is direct, so a non-null value must have a DeviceGroupModelViewBase as its
            // ParentModelView.
            DeviceGroupModelViewBase cs = (DeviceGroupModelViewBase)(value as DomainObjectModelViewBase).ParentModelView;

            return cs.DeviceModelViewCollection.Count > 1 ? value : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            return value;
        }
    }
}
