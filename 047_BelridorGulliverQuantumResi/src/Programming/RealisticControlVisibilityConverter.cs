/*
 * Written here (not in the first commit), from its two callers, which take it with FindResource
 * (DeviceButtonSelectorView.RealisticControlExists, the consolidated engraving report): shows the realistic
 * rendering of the first value, a device, when the template selector given as the parameter has a picture of its
 * own for it (RealisticDeviceTemplateSelector.TemplateExists), and collapses it otherwise. A second value, the device
 * selector's display mode, shows the picture in BUTTON mode only: the selector selects a realistic button in that mode
 * alone, and draws sensor connections (CCI) and IR buttons on its other controls; the engraving report passes none.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.RealisticControls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class RealisticControlVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool exists = values.Length > 0 && values[0] != null && parameter is RealisticDeviceTemplateSelector selector && selector.TemplateExists(values[0])
                && (values.Length < 2 || Equals(values[1], ControlStationDisplayMode.BUTTON));
            return exists ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
