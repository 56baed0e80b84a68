/*
 * Turns a device collection into its enclosure devices sorted by Position from highest to lowest;
 * any other value passes through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design;

public class InverseCollectionConverter : IValueConverter
{
    /// <summary>
    /// Returns the enclosure devices of the collection ordered by position, last first.
    /// </summary>
    /// <param name="value">The model.</param>
    /// <param name="targetType">Type of the target.</param>
    /// <param name="parameter">The converter parameter.</param>
    /// <param name="culture">The culture.</param>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        DeviceModelViewCollection deviceCollection = value as DeviceModelViewCollection;
        if (null != deviceCollection)
        {
            // OfType drops devices that are not enclosure devices, and sorting ascending then
            // reversing turns positions 1, 3, 2 into 3, 2, 1; devices with equal Position end up
            // in reverse collection order.
            List<EnclosureDeviceModelView> devices = deviceCollection.OfType<EnclosureDeviceModelView>().OrderBy(item => item.Position)
                .ToList();
            devices.Reverse();
            return devices;
        }

        return value;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new System.NotImplementedException();
    }
}
