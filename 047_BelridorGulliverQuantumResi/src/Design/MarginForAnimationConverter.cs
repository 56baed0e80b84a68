/*
 * Builds a margin string for a button, widening its right margin by the button's rendered width.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Design;

public class MarginForAnimationConverter : IValueConverter
{
    /// <summary>
    /// Converts the Margin to margin end with actual width.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        Button node = value as Button;

        string leftMargin = string.Empty;
        if (node != null)
        {
            // The numbers are left, top, right plus ActualWidth, and bottom; a margin of 10,5,0,5
            // on a button 80 wide gives "10 5 80 5", and a value that is not a Button gives an
            // empty string.
            leftMargin = $"{node.Margin.Left} {node.Margin.Top} {node.Margin.Right + node.ActualWidth} {node.Margin.Bottom}";
        }

        return leftMargin;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
