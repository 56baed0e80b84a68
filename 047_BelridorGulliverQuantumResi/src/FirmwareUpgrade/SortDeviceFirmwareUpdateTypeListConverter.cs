/*
 * Multi-binding converter that returns a new list of device types. The list is ordered by class
 * display value first, then by hardware revision. Only the first bound value is read, but a change
 * in any bound value reruns Convert and rebuilds the list.
 */
using Belridor.Gulliver.ModelViews;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.FirmwareUpgrade
{
   public class SortDeviceFirmwareUpdateTypeListConverter : IMultiValueConverter
   {
      public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
         List<DeviceFirmwareUpdateTypeModelView> sortedCollection = new List<DeviceFirmwareUpdateTypeModelView>();
         // An unset first value gives an empty list. Any other first value must be an
         // ObservableCollection of this type, or the cast fails.
         if (values[0] != DependencyProperty.UnsetValue)
         {
            // Items ("Keypad",0), ("Dimmer",2), ("Dimmer",1) come out as Dimmer 1, Dimmer 2,
            // Keypad 0. The source collection keeps its own order.
            sortedCollection =
                   (from p in (System.Collections.ObjectModel.ObservableCollection<DeviceFirmwareUpdateTypeModelView>)values[0]
                    orderby p.DeviceClassTypeDisplayValue ascending, p.HardwareRevision ascending
                    select p).ToList();
         }
         return sortedCollection;
      }

      public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
      {
         return new object[] { Binding.DoNothing };
      }
   }
}
