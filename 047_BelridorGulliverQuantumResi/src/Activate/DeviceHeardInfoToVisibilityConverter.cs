/*
 * Shows a heard-device entry when details are requested, or when it is free to be matched: nothing
 * assigned yet, a class equal to or compatible with the planned device, and a serial number of 0.
 * It uses Hidden rather than Collapsed, so the cell keeps its space.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.QuantumResi.Activate
{
  class DeviceHeardInfoToVisibilityConverter : IMultiValueConverter
  {
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      // All five bindings must be resolved. Otherwise the entry stays hidden.
      if (values.Length != 5 ||
          values[0] == DependencyProperty.UnsetValue ||
          values[1] == DependencyProperty.UnsetValue ||
          values[2] == DependencyProperty.UnsetValue ||
          values[3] == DependencyProperty.UnsetValue ||
          values[4] == DependencyProperty.UnsetValue)
      {
        return Visibility.Hidden;
      }

      // Declaring values
      Visibility visibility = Visibility.Hidden;
      bool details = (bool)values[0];
      DeviceClass deviceClass = (DeviceClass)values[1];
      DeviceModelViewBase assignedDevice = values[2] == null ? null : (DeviceModelViewBase)values[2];
      DeviceClass deviceHeardClass = (DeviceClass)values[3];
      // Compatibility is checked from the heard class toward the planned class, so the order of
      // the two arguments matters.
      bool compatible = CompatibleDeviceClassTypesAttribute.IsCompatibleWithDeviceClassType(deviceHeardClass, deviceClass);
      uint sn = (uint)values[4];

      // With details false, assigned null and equal classes, a serial number of 5 gives Hidden,
      // while a serial number of 0 gives Visible.
      if (details)
      {
        visibility = Visibility.Visible;
      }
      else if ((assignedDevice == null) && (deviceClass == deviceHeardClass || compatible) && sn == 0)
      {
        visibility = Visibility.Visible;
      }

      return visibility;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
