/*
 * Multi-binding converter that turns a keypad button and the saved backlight settings into the
 * brush for that button's backlight, using white when no setting applies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Controls;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.DomainObjects.DeviceExtendedPropertiesData;

using System.Globalization;

namespace Belridor.Gulliver.RealisticControls
{
    public sealed class BacklightColorToBrushConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var backlightColor = BacklightColor.Off;
            // Expects the button model at index 0 and the configuration list at index 1. Fewer
            // values, or values of other types, leave the colour Off, which is drawn white.
            if (values.Length > 1)
            {
                if (values[0] is KeypadButtonModelView button
                    && values[1] is IReadOnlyList<BacklightConfiguration> configurations)
                {
                    // The first configuration with a matching ButtonNumber wins, so later
                    // duplicates are ignored. For example, button 3 with a Red entry for 3 gives
                    // Brushes.Red.
                    var bl = configurations.FirstOrDefault(backlightConfiguration => backlightConfiguration.ButtonNumber == button.ButtonNumber);
                    if (bl is not null)
                    {
                        backlightColor = bl.BacklightColor;
                    }
                }
            }
            return backlightColor switch
            {
                BacklightColor.Red => Brushes.Red,
                BacklightColor.Green => Brushes.Green,
                _ => Brushes.White,// Off is the default starting color.
            };
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[] { Binding.DoNothing };
        }
    }
}
