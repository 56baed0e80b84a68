/*
 * Reports whether every date in a collection is associated with a time clock event, for a
 * check-box style binding. It defers the test to TimeClockCalendarUtility. A missing or deleted
 * event, or a null or empty date collection, reports false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Programming.TimeClock;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class TimeClockEventAssociationToBoolConverter : IMultiValueConverter
    {

        //Multibinding:
        //values[0]= TimeClockEventModelView
        //values[1]= IEnumerable<DateTime>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Declared as bool? so the result can carry the value returned by
            // AreAllDatesAssociatedWithTimeClockEvent; it starts false for every early exit.
            bool? evtStatus = false;

            if (values != null && values.Length >= 2)
            {
                TimeClockEventModelView timeClockEventModelView = values[0] as TimeClockEventModelView;
                IEnumerable<DateTime> dates = values[1] as IEnumerable<DateTime>;
                // An empty date list gives false instead of asking the utility, so nothing shows
                // as ticked when no dates are selected.
                if (timeClockEventModelView != null && !timeClockEventModelView.IsDeleted
                    && dates != null && dates.Count() != 0)
                {
                    evtStatus = TimeClockCalendarUtility.AreAllDatesAssociatedWithTimeClockEvent(timeClockEventModelView, dates);
                }
            }

            return evtStatus;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns one DoNothing per bound source, leaving both the event and the date
            // collection untouched.
            return new object[] { Binding.DoNothing, Binding.DoNothing };
        }
    }
}
