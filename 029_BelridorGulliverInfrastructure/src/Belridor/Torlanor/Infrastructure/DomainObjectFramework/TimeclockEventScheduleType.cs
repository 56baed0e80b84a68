namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    /// <summary>
    /// This enum maps the Object type of an event
    /// </summary>
    public enum TimeclockEventScheduleType
    {
        /// <summary>
        /// Specifies a ByDay
        /// </summary>
        ByDay = 0,

        /// <summary>
        /// Specifies a ByDate
        /// </summary>
        ByDate = 1
    }
}
