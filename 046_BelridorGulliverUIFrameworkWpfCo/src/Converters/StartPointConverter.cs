/*
 * Turns a positive width into the top-centre point of a square of that width, where a gauge arc
 * begins and where ArcEndPointConverter places fraction zero.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.UIFramework.WpfCore.Converters
{
    /// <summary>
    /// Converter to convert OuterArcSize Width -> Point whose X = Width/2 and Y = 0
    /// Used to define the Starting Point in the OuterArcSweep
    /// </summary>
    public class StartPointConverter : IValueConverter
    {
        [Obsolete]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            // Width 100 gives (50, 0). Only a boxed double above zero is accepted; anything else
            // gives the origin.
            if (value is double && (double)value > 0)
                return new Point((double)value / 2,0);

            return new Point(); //Default value
        }

        [Obsolete]
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
