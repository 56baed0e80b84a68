/*
 * Maps an input/output option to a tab index and back. An option whose ParentType is Input becomes
 * 1 and any other option becomes 0. In reverse, 1 gives Input and every other integer gives
 * Output. A value of any other type yields null in both directions.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;


namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Converter for input/output options in Link tree
    /// (OutputBack) option type => 0th position
    /// (InputBack) option type => 1st position
    /// </summary>
    public class InputOutputOptionTypeToIndexConverter : IValueConverter
    {
        #region IValueConverter
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Belridor.Gulliver.ModelViews.InputOutputOptionType)
            {
                var returnValue = 0;
                if ((value as Belridor.Gulliver.ModelViews.InputOutputOptionType).ParentType == Belridor.Gulliver.ModelViews.InputOutputOptionType.Input)
                    returnValue = 1;
                return returnValue;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is int)
            {
                int userControlPosition = (int)value;
                Belridor.Gulliver.ModelViews.InputOutputOptionType outputOptionType = Belridor.Gulliver.ModelViews.InputOutputOptionType.Output;
                // Any position other than 1, including negatives, maps to Output, so a round trip
                // is exact only for 0 and 1.
                if (userControlPosition == 1)
                    outputOptionType = Belridor.Gulliver.ModelViews.InputOutputOptionType.Input;
                return outputOptionType;
            }
            return null;
        }
        #endregion

    }
}
