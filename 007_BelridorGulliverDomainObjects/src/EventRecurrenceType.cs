/*
 * Recurrence patterns for events: daily, or monthly by date or by day.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum EventRecurrenceType
    {
        Daily,
        MonthlyByDate,
        MonthlyByDay
    }
}
