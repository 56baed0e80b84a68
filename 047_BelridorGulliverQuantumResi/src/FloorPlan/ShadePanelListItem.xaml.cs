/*
 * Multi-binding converter that turns a shade type (value[0]) and a fabric type (value[1]) into a
 * new SolidColorBrush, using the colour chosen by FloorPlanUtilities.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.FloorPlan;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class ShadeFabricTypeToColorConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var shadeType = (ShadeType)value[0];
            var fabricType = (FabricType)value[1];
            var brushColor = FloorPlanUtilities.GetShadeColorForUserDefinedShadeFixture(shadeType, fabricType);
            return new SolidColorBrush(brushColor);
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Conversion back is not supported, so the binding must be one-way.
            throw new NotSupportedException();
        }
    }
}
