/*
 * Written here (not in the first commit), from the Oblania activation rows that look it up: shows the sensor combo of
 * a link node row when the device on the node is a sensor (LinkNodeSensorVisibilityConverter) and its device combo when
 * it is not (LinkNodeDeviceVisibilityConverter, the same converter with Inverse set); a row that is no link node shows
 * neither.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public class LinkNodeSensorVisibilityConverter : IValueConverter
    {
        public bool Inverse { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is LinkNodeModelView linkNode)
            {
                return (linkNode.DeviceModelView is SensorModelView) != Inverse ? Visibility.Visible : Visibility.Collapsed;
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
