/*
 * Decides whether a heard wired dimmer is offered for a link node. It compares the link node's
 * device class, serial number, bus and interface with the heard info. Missing bus or interface
 * numbers on the link node become INVALID_VALUE, which acts as a wildcard for the bus and as "no
 * address" for the pair.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.Activate
{
  class WiredDimmerHeardInfoToVisibilityConverter : IMultiValueConverter
  {
    /// <summary>
    /// Stands for an unset nullable bus or interface number, so it can be compared with plain ints.
    /// </summary>
    private const int INVALID_VALUE = -1;

    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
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
      // Using 'as' lets a null or a non-device assigned value count as "nothing assigned".
      DeviceModelViewBase assignedDevice = values[1] as DeviceModelViewBase;
      DeviceClass deviceClass = (DeviceClass)values[2];
      WiredDimmerHeardInfo wiredDimmerHeardInfo = (WiredDimmerHeardInfo)values[3];
      LinkNodeModelView linkNode = (LinkNodeModelView)values[4];

      DeviceModelViewBase linkNodeDevice = linkNode.DeviceModelView as DeviceModelViewBase;
      // A link node whose device is not a DeviceModelViewBase stays hidden, even when details are
      // requested.
      if (linkNodeDevice != null)
      {
        DeviceClass linkNodeDeviceClass = linkNodeDevice.DeviceClassType;
        uint sn = linkNodeDevice.SerialNumber;
        int interfaceNumber = linkNode.InterfaceNumber == null ? INVALID_VALUE : linkNode.InterfaceNumber.Value;
        int busNumber = linkNode.BusNumber == null ? INVALID_VALUE : linkNode.BusNumber.Value;

        if (details)
        {
          visibility = Visibility.Visible;
        }
        else if ((assignedDevice == null) && (deviceClass == linkNodeDeviceClass) && sn == 0)
        {
          // Example: link node bus -1 and interface 2, heard bus 3 and interface 2, gives Visible.
          // Link node bus 1 against heard bus 3 fails here and falls to the else branch, which
          // also fails because the interface is set.
          if (wiredDimmerHeardInfo != null &&
              (busNumber == INVALID_VALUE || busNumber == wiredDimmerHeardInfo.BusNumber) &&
              interfaceNumber == wiredDimmerHeardInfo.InterfaceNumber)
          {
            visibility = Visibility.Visible;
          }
          else
          {
            // Process for link-nodes with no bus & interface
            if (busNumber == INVALID_VALUE && interfaceNumber == INVALID_VALUE)
            {
              visibility = Visibility.Visible;
            }
          }
        }
      }

      return visibility;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
