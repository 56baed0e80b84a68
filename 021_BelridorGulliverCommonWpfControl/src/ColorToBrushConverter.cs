/*
 * A one-way binding converter that turns either a System.Drawing.Color or a WPF Color into a
 * SolidColorBrush.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class ColorToBrushConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Starts from the default Color, with every channel zero, so null or any other input
            // type gives a fully transparent brush.
            Color c = new Color();

            if (value is System.Drawing.Color)
            {
                System.Drawing.Color srcColor = (System.Drawing.Color)value;
                // The source alpha is carried over, so a translucent color stays translucent.
                c = System.Windows.Media.Color.FromArgb(srcColor.A, srcColor.R, srcColor.G, srcColor.B);
            }
            else if (value is System.Windows.Media.Color)
            {
                c = (System.Windows.Media.Color)value;
            }

            return new SolidColorBrush(c);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.STR_ERR_METHOD_NOTSUPPORTED, "ColorToBrushConverter", "ConvertBack"));
        }

        #endregion
    }
}
