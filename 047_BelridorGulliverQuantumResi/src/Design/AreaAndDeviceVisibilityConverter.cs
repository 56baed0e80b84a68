/*
 * Multi-binding converter that collapses an area, device or smart-lamp row in the link-assignment
 * list when the row fails the assignment filter. The type of the item in the first slot picks
 * which LinkAssignableDeviceFilterHelper test runs. The next three slots feed the filter settings,
 * and the thirteenth slot gives the link being assigned. If any of the first four values is unset,
 * or the item is of another type, the row stays visible.
 */
using Belridor.Gulliver.ModelViews;
using System;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class AreaAndDeviceVisibilityConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values[0] != DependencyProperty.UnsetValue &&
                values[1] != DependencyProperty.UnsetValue &&
                values[2] != DependencyProperty.UnsetValue &&
                values[3] != DependencyProperty.UnsetValue)
            {
                // An area is tested through its devices, so it stays visible only while at least
                // one of them is available for the link.
                if (values[0] is AreaModelView && values[12] != DependencyProperty.UnsetValue)
                {
                    return LinkAssignableDeviceFilterHelper.IsAnyDeviceInAreaAvailableForLinkAssignment(values[0] as AreaModelView, (bool)values[1],
                    (LinkAssignableItemType)values[2],
                    (QSDeviceType)values[3], 
                     (LinkModelView)values[12])
                        ? Visibility.Visible : Visibility.Collapsed;
                }
                else if (values[0] is DeviceModelViewBase && values[12] != DependencyProperty.UnsetValue)
                {
                    return LinkAssignableDeviceFilterHelper.DoesDevicePassFilter(values[0] as DeviceModelViewBase, (bool)values[1],
                    (LinkAssignableItemType)values[2],
                    (QSDeviceType)values[3],
                     (LinkModelView)values[12])
                        ? Visibility.Visible : Visibility.Collapsed;
                }
                else if (values[0] is SmartLampModelView)
                {
                    // Smart lamps are filtered without the device type or the link.
                    return LinkAssignableDeviceFilterHelper.DoesSmartLampPassFilter(values[0] as SmartLampModelView, (bool)values[1],
                    (LinkAssignableItemType)values[2])
                        ? Visibility.Visible : Visibility.Collapsed;
                }
            }
            // The row defaults to visible so that unresolved bindings never hide it.
            return Visibility.Visible;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
