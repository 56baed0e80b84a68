/*
 * Looks up a link type's selection state in the dictionary of available link types. The result is
 * a nullable bool that a checkbox can bind to. An unset dictionary or an unknown link type gives
 * false.
 */
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.FirmwareUpgrade
{
   public class LinkTypesBindingConverter : IMultiValueConverter
   {
      public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
         // Only the dictionary is checked for UnsetValue. The first value is always unboxed as a
         // LinkType.
         if (values[1] == DependencyProperty.UnsetValue)
         {
            return false;
         }

         LinkType linkType = (LinkType)values[0];
         ObservableDictionary<LinkType, bool?> availableLinkTypes = values[1] as ObservableDictionary<LinkType, bool?>;

         if (availableLinkTypes.ContainsKey(linkType))
         {
            // A null stored here is returned as is, so the checkbox shows as indeterminate.
            return availableLinkTypes[linkType];
         }
         
         return false;
      }

      public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
      {
         return new object[] { Binding.DoNothing };
      }
   }
}
