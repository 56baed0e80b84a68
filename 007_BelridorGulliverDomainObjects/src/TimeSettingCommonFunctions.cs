/*
 * Static helpers for time settings: one wraps every BelridorTime value in an observable collection
 * whose default view is sorted by Order and grouped by TimeStandard, and the other turns a chosen
 * time type and clock fields into summary text.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.I18N;


namespace Belridor.Gulliver.DomainObjects
{
    public class TimeSettingCommonFunctions
    {
        public static ObservableCollection<BelridorTime> GetGroupedTimeTypes()
        {
            var collection = new ObservableCollection<BelridorTime>(BelridorTime.GetAllValues());
            // Sorting and grouping are set on the shared default view, so controls bound to the
            // returned collection show them while the collection's own order stays unchanged.
            var view = CollectionViewSource.GetDefaultView(collection);
            view.SortDescriptions.Add(new SortDescription("Order", ListSortDirection.Ascending));
            view.GroupDescriptions.Add(new PropertyGroupDescription("TimeStandard"));
            return collection;
        }


        public static string GetTimeSummaryText(BelridorTime belridorTime, int hours, int minutes, string ampm, CultureInfo locale = null)
        {
            string summaryText;

            // For Ids 2 and 5 the summary is only a localized label, and hours, minutes and ampm
            // are ignored.
            switch (belridorTime.Id)
            {
                case 2: // sunrise
                    summaryText = string.Format("{0}", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TIME_SUMMARY_TEXT_FOR_SUNRISE, locale));
                    break;

                case 5: // sunset
                    summaryText = string.Format("{0}", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TIME_SUMMARY_TEXT_FOR_SUNSET, locale));
                    break;

                default:
                    summaryText = belridorTime.GetTimeString(hours, minutes, ampm, locale);
                    break;
            }
            return summaryText;
        }

    }
}
