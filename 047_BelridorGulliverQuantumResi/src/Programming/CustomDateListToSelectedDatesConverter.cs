/*
 * Turns a list of custom dates into the concrete DateTime list a calendar marks as selected. The
 * multi-binding supplies the dates at index 1 and a reference date at index 2, whose year is used
 * for recurring dates. A recurring date keeps its month and day and takes that year. A fixed date
 * converts directly. An unset or short input gives an empty list.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    [BelridorLogging]
    public class CustomDateListToSelectedDatesConverter : IMultiValueConverter
    {
        /// <summary>
        /// Gets the log.
        /// </summary>
        /// <value>The log.</value>
        private static ILogger<CustomDateListToSelectedDatesConverter> Log
        {
            get
            {
                return BelridorLogging<CustomDateListToSelectedDatesConverter>.Log;
            }
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            List<DateTime> selectedDates = new List<DateTime>();

            if (values != null)
            {
                // WPF passes DependencyProperty.UnsetValue while a binding source is not ready, so
                // any unset entry, or fewer than three values, returns the empty list.
                if (!values.Any(v => v == DependencyProperty.UnsetValue) && values.Length > 2)
                {
                    IEnumerable<CustomDate> customDates = values[1] as IEnumerable<CustomDate> ?? Enumerable.Empty<CustomDate>();
                    //It can be iterated with any year since the fields to be compared with is Months and days.
                    var currentYear = ((DateTime)values[2]).Year;
                    foreach (CustomDate date in customDates)
                    {
                        if (date.IsRecurring())
                        {
                            try
                            {
                                // A recurring 29 February with a non-leap reference year makes the
                                // constructor throw ArgumentOutOfRangeException; the catch logs it
                                // and skips only that date, and the loop goes on.
                                DateTime currentDateTime = new DateTime(currentYear, (int)date.MonthOfYear, (int)date.DayOfMonth);
                                selectedDates.Add(currentDateTime);
                            }
                            catch (System.Exception ex)
                            {
                                Log.LogError(ex);
                            }
                        }
                        else
                        {
                            // Non-recurring dates are added through Value, so ToDateTime must
                            // yield a value for them.
                            selectedDates.Add(date.ToDateTime().Value);
                        }
                    }
                }
            }

            return selectedDates;
        }


        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Changes made in the calendar are not written back to any of the sources.
            return new object[] { Binding.DoNothing };
        }
    }
}
