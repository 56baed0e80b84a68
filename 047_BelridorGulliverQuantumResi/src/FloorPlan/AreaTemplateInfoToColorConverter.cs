/*
 * A multi-value converter that turns the first bound value, an AreaTemplate, into a fill brush. It
 * returns null when that value is not a template and White when the template is unapplied and
 * empty. Otherwise it builds a solid brush from the template's background colour string, parsed by
 * WPF's ColorConverter. Conversion works one way only.
 */
namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows.Media;
    using Belridor.Gulliver.DomainObjects;

    public class AreaTemplateInfoToColorConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            AreaTemplate areaTemplate = values[0] as AreaTemplate;
            return areaTemplate != null ? (!areaTemplate.IsUnappliedAndEmptyAreaTemplate ? new SolidColorBrush((Color)ColorConverter.ConvertFromString(areaTemplate.TemplateColorInfo.BackgroundColor)) : new SolidColorBrush(Colors.White)) : null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
