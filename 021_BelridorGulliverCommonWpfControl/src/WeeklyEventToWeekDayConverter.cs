/*
 * Checks a weekday box of a time clock event: true when one of the event's routines is assigned a
 * default schedule for the day given as the converter parameter.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class WeeklyEventToWeekDayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DayOfWeekType day = (DayOfWeekType)parameter;
            IEnumerable<RoutineEventAssociation> associations = value as IEnumerable<RoutineEventAssociation>;
            if (associations == null)
            {
                return false;
            }
            return associations.Select(association => association.BelridorParent).OfType<ReusableRoutine>()
                .Any(routine => routine.GetAssignedDefaultSchedules().Any(schedule => schedule.DayOfWeek == day));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
