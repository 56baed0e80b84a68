/*
 * Formats a DateTime as its full month name and year, with a space on each side, in the order the
 * current culture's long date pattern uses. All formatting uses the current thread culture, and
 * the culture argument is not read.
 */
using System;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.CommonWpfControls
{
    class MonthNameConverter : IValueConverter
    {

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The bound value must be a DateTime; the cast throws for anything else, null
            // included.
            DateTime dt = (DateTime)value;
            string shortDate = dt.ToLongDateString();
            string monthString = dt.ToString("MMMM");
            string yearString = dt.Year.ToString();

            string displayMonthYear = string.Empty;

            // Whichever of the month name and the year appears first in the long date comes first
            // in the result. If the month name isn't found, IndexOf returns -1 and the month-first
            // order is chosen.
            if( shortDate.IndexOf( monthString ) < shortDate.IndexOf( yearString ) )
                displayMonthYear = " " + monthString + " " + yearString + " ";  // Month Year
            else
                displayMonthYear = " " + yearString + " " + monthString + " ";  // Year Month

            return displayMonthYear;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.STR_ERR_METHOD_NOTSUPPORTED, "MonthNameConverter", "ConvertBack"));
        }

        #endregion
    }
}
