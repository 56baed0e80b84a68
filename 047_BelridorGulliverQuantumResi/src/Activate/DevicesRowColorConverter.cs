/*
 * Holds two row-highlight converters for the device grid. The first maps a row's device to a
 * DeviceHeardMapping by comparing references with the selected and closest devices. The second
 * returns true when a sensor row is the assigned sensor and a flag is set.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Activate
{
  class DevicesRowColorConverter : IMultiValueConverter
  {
    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      if (values.Length != 3 ||
         values[0] == DependencyProperty.UnsetValue ||
         values[1] == DependencyProperty.UnsetValue ||
         values[2] == DependencyProperty.UnsetValue)
      {
        // An unresolved binding means no highlight.
        return DeviceHeardMapping.None;
      }

      DeviceModelViewBase treeViewModel = (DeviceModelViewBase)values[0];
      DeviceModelViewBase selectedDeviceModelView = (DeviceModelViewBase)values[1];
      DeviceModelViewBase closestDeviceModelView = values[2] != null ? (DeviceModelViewBase)values[2] : null;

      // The closest-device check comes first, so a row that is both selected and closest maps to
      // IsActivatedDevice.
      if (treeViewModel == closestDeviceModelView)
      {
        return DeviceHeardMapping.IsActivatedDevice;
      }

      // Only reference identity with the selected device's model view counts as a match.
      if (treeViewModel == selectedDeviceModelView)
      {
        return DeviceHeardMapping.IsSelectedDevice;
      }

      return DeviceHeardMapping.None;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }

  /// <summary>
  /// Its result is a bool rather than a mapping. A row is highlighted only when the third value is
  /// true and the row's sensor is the same object as the assigned sensor.
  /// </summary>
  class DevicesRowColorConverterForSensorsAssignedonQSM : IMultiValueConverter
  {
    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      bool retVal = false;
      if (values.Length != 3 ||
         values[0] == DependencyProperty.UnsetValue ||
         values[1] == DependencyProperty.UnsetValue ||
         values[2] == DependencyProperty.UnsetValue)
      {
        return retVal;
      }

      // These casts throw if the bound values are not sensor model views.
      SensorModelView treeViewModel = (SensorModelView)values[0];
      SensorModelView assignedSensorModelView = (SensorModelView)values[1];


      // A null row sensor always gives false, whatever the flag says.
      if (values[0] != null)
      {
        if ((bool)values[2] == true && treeViewModel == assignedSensorModelView)
        {
          retVal = true;
        }

        return retVal;
      }
      else
      {
        return retVal;
      }

    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
