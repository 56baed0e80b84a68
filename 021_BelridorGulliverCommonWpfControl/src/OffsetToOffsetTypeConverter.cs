/*
 * Shows a time clock event's offset in the before/after box: a negative offset is Before, a positive
 * one After (EventInformationControl.CalculateOffset makes the amount negative for Before); no
 * offset selects nothing.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class OffsetToOffsetTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int offset = System.Convert.ToInt32(value, culture);
            if (offset == 0)
            {
                return null;
            }
            return offset < 0 ? TimeClockOffSetType.Before : TimeClockOffSetType.After;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
