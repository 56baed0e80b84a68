/*
 * Turns a bound LoadType into whether its low-end and high-end values may be edited, as
 * LoadTypeDefaultValues decides; any other value, including null, gives false.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Belridor.Gulliver.CommonWpfControls.Converters
{
  [ValueConversion(typeof(LoadType), typeof(bool))]
  public class AreLowEndHighEndApplicableConverter : IValueConverter
  {
      public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
          if (value is LoadType)
          {
              return LoadTypeDefaultValues.GetAreHighEndAndLowEndEditable((LoadType)value);
          }

          return false;
      }

      public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      {
          // Binding.DoNothing leaves the source unchanged, so edits never flow back through this
          // converter.
          return Binding.DoNothing;
      }
  }
}
