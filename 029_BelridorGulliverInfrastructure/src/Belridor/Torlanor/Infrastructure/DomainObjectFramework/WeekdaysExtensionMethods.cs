/*
 * Converts a WeekDays flag value into DayOfWeek values and sets or clears day flags. GetDaysOfWeek
 * tests each day bit separately, and Set chooses between a bitwise OR and an AND-NOT. Every method
 * returns a new value, so callers must use the returned result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    /// <summary>
    /// Contains extension methods for the WeekDays enumeration.
    /// </summary>
    public static class WeekDaysExtensionMethods
    {
        /// <summary>
        /// Converts the given <paramref name="weekDays"/> enumeration to a list of DayOfWeek instances
        /// </summary>
        /// <param name="weekDays">WeekDays enum</param>
        /// <returns>Returns the DayOfWeeks enums associated with the given WeekDays enum</returns>
        public static List<DayOfWeek> GetDaysOfWeek(this WeekDays weekDays)
        {
            // A new list is returned on every call. It is empty, not null, when no day bit is set.
            List<DayOfWeek> days = new List<DayOfWeek>();

            // Days are tested from Sunday through Saturday, so the list follows DayOfWeek order.
            // Monday|Friday gives [Monday, Friday].
            if ((weekDays & WeekDays.Sunday) == WeekDays.Sunday)
            {
                days.Add(DayOfWeek.Sunday);
            }
            if ((weekDays & WeekDays.Monday) == WeekDays.Monday)
            {
                days.Add(DayOfWeek.Monday);
            }
            if ((weekDays & WeekDays.Tuesday) == WeekDays.Tuesday)
            {
                days.Add(DayOfWeek.Tuesday);
            }
            if ((weekDays & WeekDays.Wednesday) == WeekDays.Wednesday)
            {
                days.Add(DayOfWeek.Wednesday);
            }
            if ((weekDays & WeekDays.Thursday) == WeekDays.Thursday)
            {
                days.Add(DayOfWeek.Thursday);
            }
            if ((weekDays & WeekDays.Friday) == WeekDays.Friday)
            {
                days.Add(DayOfWeek.Friday);
            }
            if ((weekDays & WeekDays.Saturday) == WeekDays.Saturday)
            {
                days.Add(DayOfWeek.Saturday);
            }

            return days;
        }

        /// <summary>
        /// Adds a bit pattern to another bit patter (logical OR).
        /// </summary>
        /// <param name="currentValue">The WeekDays enum being added to.</param>
        /// <param name="value">The WeekDays enum being added.</param>
        /// <returns>Returns the sum of the currentValue and value using a bitwise OR.</returns>
        private static WeekDays Add(this WeekDays currentValue, WeekDays value)
        {
            // The argument is a copy, so only the returned value carries the added bits. Adding a
            // day that is already set leaves the value unchanged.
            currentValue = currentValue | value;
            return currentValue;
        }

        /// <summary>
        /// Removes a bit pattern from a bit pattern (bitwise AND with the complement).
        /// </summary>
        /// <param name="currentValue">The WeekDays enum being removed from.</param>
        /// <param name="value">The WeekDays enum being removed.</param>
        /// <returns>Returns the difference between the currentValue and value.</returns>
        private static WeekDays Remove(this WeekDays currentValue, WeekDays value)
        {
            // Example: Monday|Tuesday with Tuesday removed gives Monday. Removing a day that is
            // not set leaves the value unchanged.
            currentValue = currentValue & ~value;
            return currentValue;
        }

        /// <summary>
        /// Adds or removes bits of a bit pattern depending on the set flag.
        /// </summary>
        /// <param name="currentValue">The intial WeekDays enum.</param>
        /// <param name="value">The WeekDays enum to add or remove.</param>
        /// <param name="set">Flag indicating if bit is added or removed</param>
        /// <returns>Returns a new bit pattern that has had the value added or removed.</returns>
        public static WeekDays Set(this WeekDays currentValue, WeekDays value, bool set)
        {
            // The result must be assigned back by the caller, for example days =
            // days.Set(WeekDays.Sunday, true), because the enum passed in is not changed.
            if (set)
            {
                return currentValue.Add(value);
            }
            return currentValue.Remove(value);
        }
    }
}
