/*
 * Holds a start and end time; it can only be created through NewPeriod, which rejects a start
 * later than the end.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.ReportingFramework
{
    public class DatePeriod
    {
        private DatePeriod(DateTime startDateTime, DateTime endDateTime)
        {
            StartDateTime = startDateTime;
            EndDateTime = endDateTime;
        }

        public DateTime EndDateTime { get; set; }

        public DateTime StartDateTime { get; set; }

        public static DatePeriod NewPeriod(DateTime startDateTime, DateTime endDateTime)
        {
            // Equal times pass, giving a zero-length period.
            if (startDateTime > endDateTime)
            {
                throw new ArgumentException("Start Date cannot be greater than the end date");
            }
            return new DatePeriod(startDateTime, endDateTime);
        }
    }
}
