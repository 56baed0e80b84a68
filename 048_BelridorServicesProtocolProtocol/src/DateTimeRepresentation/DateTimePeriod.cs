/*
 * Keeps an optional start and end time, and both setters refuse any assignment that would put the
 * start after the end.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;

using System;

public class DateTimePeriod
{
    public DateTimePeriod()
    {
    }

    public DateTimePeriod(DateTime? startDateTime, DateTime? endDateTime)
    {
        this.StartDateTime = startDateTime;
        this.EndDateTime = endDateTime;
    }

    /// <summary>
    /// True when either end is set, unlike DateTimePeriodForSerialization.HasData, which needs both
    /// ends.
    /// </summary>
    public bool HasData
    {
        get { return this.StartDateTime != null || this.EndDateTime != null; }
    }

    private DateTime? startDateTime;
    private static void ValidateDateTimes(DateTime? startDateTime, DateTime? endDateTime)
    {
        if (startDateTime != null &&
            endDateTime != null)
        {
            // Equal times are allowed, and the check is made only when both ends are present.
            if (startDateTime.Value.CompareTo(endDateTime.Value) > 0)
            {
                throw new ArgumentOutOfRangeException("The StartDateTime must be before the EndDateTime of a DateTimePeriod.");
            }
        }
    }

    public DateTime? StartDateTime
    {
        get { return this.startDateTime; }

        // Each setter checks against the current other end, so moving a period later means setting
        // EndDateTime first. Changing 10:00–11:00 to 12:00–13:00 by setting StartDateTime to 12:00
        // first throws.
        set
        {
            DateTimePeriod.ValidateDateTimes(value, this.EndDateTime);
            this.startDateTime = value;
        }
    }

    private DateTime? endDateTime;
    public DateTime? EndDateTime
    {
        get { return this.endDateTime; }

        set
        {
            DateTimePeriod.ValidateDateTimes(this.StartDateTime, value);
            this.endDateTime = value;
        }
    }
}
