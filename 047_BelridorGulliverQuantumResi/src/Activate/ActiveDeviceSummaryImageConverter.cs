/*
 * Written here (not in the first commit), from the Oblania activation summary that looks it up: the picture of a
 * summary entry, by its kind of device (DeviceTypesForActivationSummary), from /Resources/Images as
 * ProcessorImageConverter takes its pictures; ActiveDeviceSummary<kind>.png are blank placeholders.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public class ActiveDeviceSummaryImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DeviceTypesForActivationSummary deviceType)
            {
                return new BitmapImage(new Uri(string.Format("/Resources/Images/ActiveDeviceSummary{0}.png", deviceType), UriKind.RelativeOrAbsolute));
            }
            return Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
