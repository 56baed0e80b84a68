/*
 * Returns a panel's enclosure devices in the order of a list of slots by handing both to a static
 * helper of EquipmentLocationsViewModel.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design;

public class PanelDevicesConverter : IMultiValueConverter
{
    /// <summary>
    /// Gets the devices of the panel in the given slot order.
    /// </summary>
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        if (values[0] == DependencyProperty.UnsetValue)
        {
            return null;
        }

        EnclosureModelView enclosureModelView = values[0] as EnclosureModelView;
        // A second value that is not a List<int> becomes null and is passed on as such; a first
        // value that is not an EnclosureModelView gives null.
        List<int> orderedSlots= values[1] as List<int>;

        if (enclosureModelView != null)
        {
            return EquipmentLocationsViewModel.GetEnclosureDevicesForPanel(enclosureModelView, orderedSlots);
        }

        return null;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new System.NotImplementedException();
    }
}
