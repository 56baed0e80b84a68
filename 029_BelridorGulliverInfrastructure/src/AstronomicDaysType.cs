namespace Belridor.Gulliver.Infrastructure
{
    #region AstronomicDaysType Enum

    /// <summary>
    /// It indicates the type of days data required for LTM week schedule.
    /// </summary>
    public enum AstronomicDaysType
    {
        /// <summary>
        /// All Days are User Defined
        /// </summary>
        None = 0,

        /// <summary>
        /// Longest Day, User Days are User Defined
        /// </summary>
        Longest,

        /// <summary>
        /// Shortest Day, User Days are User Defined
        /// </summary>
        Shortest,

        /// <summary>
        /// Current Day,  User Days is User Defined
        /// </summary>
        Current,
        // members named by 007, written here; numbers not in the first commit
        LongestDay = 4,
        ShortestDay = 5,
        CurrentDay = 6,
        DayOnly = 7,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        Today = 8
    }
    #endregion
}
