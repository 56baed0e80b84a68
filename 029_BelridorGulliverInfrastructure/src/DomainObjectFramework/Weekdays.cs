/*
 * Flags enum of weekdays, combined with bitwise OR.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    [Flags]
    public enum WeekDays
    {
        None = 0,
        /// <summary>
        /// Bit 0 is unused: Sunday is 2 and Saturday 128, so All is 254.
        /// </summary>
        Sunday = 1 << 1,
        Monday = 1 << 2,
        Tuesday = 1 << 3,
        Wednesday = 1 << 4,
        Thursday = 1 << 5,
        Friday = 1 << 6,
        Saturday = 1 << 7,
        All = Sunday | Monday | Tuesday | Wednesday | Thursday | Friday | Saturday,
        // members named by 007, written here; numbers not in the first commit
    }
}
