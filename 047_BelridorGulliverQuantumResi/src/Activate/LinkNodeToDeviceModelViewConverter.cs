/*
 * Written here (not in the first commit), from the Oblania activation row that looks it up as PSDTConverter: the
 * device type view of a link node row takes the device on the node as its data context (its style reads the
 * device's DeviceFamilyType); anything else passes through.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public class LinkNodeToDeviceModelViewConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is LinkNodeModelView linkNode ? linkNode.DeviceModelView : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
