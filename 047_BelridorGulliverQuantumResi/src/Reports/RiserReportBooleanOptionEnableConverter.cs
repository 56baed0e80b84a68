/*
 * Decides whether a riser-report option control is enabled, from the grouping and the selected
 * options; conversion runs one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.QuantumResi.Reports.Riser;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class RiserReportBooleanOptionEnableConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            RiserGroupBy groupBy = (RiserGroupBy)values[0];
            PreferenceEnumerations.RiserReportOptions options = (PreferenceEnumerations.RiserReportOptions)values[1];

            // Only room-type grouping can disable the control, and only when the options hold
            // every bit of ByRoomOnly or every bit of ByRoomAndFloor. Any other grouping, or
            // room-type grouping without either option, leaves the control enabled.
            if (groupBy == RiserGroupBy.RoomType)
            {
                if ((options & PreferenceEnumerations.RiserReportOptions.ByRoomOnly) == PreferenceEnumerations.RiserReportOptions.ByRoomOnly || (options & PreferenceEnumerations.RiserReportOptions.ByRoomAndFloor) == PreferenceEnumerations.RiserReportOptions.ByRoomAndFloor)
                {
                    return false;
                }
            }

            return true;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
