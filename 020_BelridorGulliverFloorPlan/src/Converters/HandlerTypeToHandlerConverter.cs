/*
 * Turns a bound handler type and a handler-building delegate into a handler for WPF
 * multi-bindings, and on the way back writes only the type. values[0] carries the type and
 * values[1] the delegate. The result is null when either binding is unset or the second value is
 * not a GenerateHandlerDelegate.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.FloorPlan.Drawing;
using System.Globalization;


namespace Belridor.Gulliver.FloorPlan.Converters
{
    public class HandlerTypeToHandlerConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            IHandler handler = null;
            if (values[0] != DependencyProperty.UnsetValue &&
                values[1] != DependencyProperty.UnsetValue)
            {
                // Parsing the text form accepts either an enum member name or its number, so a
                // HandlerType value and its string both work.
                HandlerType type = (HandlerType)Enum.Parse(typeof(HandlerType), values[0].ToString());
                GenerateHandlerDelegate del = values[1] as GenerateHandlerDelegate;
                if (del != null)
                {
                    handler = del(type);
                }
            }

            return handler;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
            CultureInfo culture)
        {
            IHandler handler = value as IHandler;
            // The second slot is Binding.DoNothing, so the delegate source is never written back.
            return new object[] { (HandlerType)(handler != null ? (int)handler.Type : 65535), Binding.DoNothing };
        }
    }
}
