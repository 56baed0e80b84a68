/*
 * Computes and caches sunrise and sunset times, and their dates, for the current, longest and
 * shortest days at the project's site, as one shared instance. Location and time-zone offset are
 * read from the project once, when the instance's fields initialize. Each time value is computed
 * on its first read by passing them, together with the project's daylight-saving settings, to the
 * astronomic utilities, and is kept until OnCleanUp clears the caches. GetSunriseTime,
 * GetSunsetTime and GetDate send a day type to the matching cached property.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;
using ProjectAstronomicUtilities = Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.AstronomicUtilities;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// The constructor is private, so the instance is obtained through the Singleton base rather
    /// than with new.
    /// </summary>
    public class ProjectAstronomicProperties : Singleton<ProjectAstronomicProperties>
    {
        private ProjectAstronomicProperties()
        {
        }

        #region private object References
        /// <summary>
        /// The stored values are divided by ten, for example a stored 425 becomes 42.5; these three
        /// fields are fixed at construction and OnCleanUp does not reset them.
        /// </summary>
        private readonly double latitude = Project.Fetch().Latitude / 10d;
        private readonly double longitude = Project.Fetch().Longitude / 10d;
        private readonly int hourOffsetFromGreenwichTime = Project.Fetch().HourOffsetFromGreenwichTime;
        /// <summary>
        /// A null value in any of these nine caches means it has not been computed yet; each is
        /// filled on its own first read.
        /// </summary>
        private int? currentDaySunsetTime;
        private int? currentDaySunriseTime;
        private DateTime? currentDayDate;

        private int? longestDaySunsetTime;
        private int? longestDaySunriseTime;
        private DateTime? longestDayDate;

        private int? shortestDaySunsetTime;
        private int? shortestDaySunriseTime;
        private DateTime? shortestDayDate;
        #endregion

        #region public Properties
        /// <summary>
        /// Returns astronomic sunrise time of the current day in minutes
        /// </summary>
        public int CurrentDaySunriseTime
        {
            // Computed once on first read and then served from the cache until OnCleanUp; the
            // other five time properties follow the same pattern.
            get
            {
                if (!currentDaySunriseTime.HasValue)
                {
                    currentDaySunriseTime = GetAstronomicTimeOfDay(AstronomicEventType.Sunrise, AstronomicDaysType.CurrentDay);
                }
                return currentDaySunriseTime.Value;
            }
        }


        /// <summary>
        /// Returns astronomic sunset time of the current day in minutes
        /// </summary>
        public int CurrentDaySunsetTime
        {
            get
            {
                if (!currentDaySunsetTime.HasValue)
                {
                    currentDaySunsetTime = GetAstronomicTimeOfDay(AstronomicEventType.Sunset, AstronomicDaysType.CurrentDay);
                }
                return currentDaySunsetTime.Value;
            }
        }

        /// <summary>
        /// Returns astronomic sunrise time of the longest day in minutes
        /// </summary>
        public int LongestDaySunriseTime
        {
            get
            {
                if (!longestDaySunriseTime.HasValue)
                {
                    longestDaySunriseTime = GetAstronomicTimeOfDay(AstronomicEventType.Sunrise, AstronomicDaysType.LongestDay);
                }
                return longestDaySunriseTime.Value;
            }
        }


        /// <summary>
        /// Returns astronomic sunset time of the longest day in minutes
        /// </summary>
        public int LongestDaySunsetTime
        {
            get
            {
                if (!longestDaySunsetTime.HasValue)
                {
                    longestDaySunsetTime = GetAstronomicTimeOfDay(AstronomicEventType.Sunset, AstronomicDaysType.LongestDay);
                }
                return longestDaySunsetTime.Value;
            }
        }

        /// <summary>
        /// Returns astronomic sunrise time of the shortest day in minutes
        /// </summary>
        public int ShortestDaySunriseTime
        {
            get
            {
                if (!shortestDaySunriseTime.HasValue)
                {
                    shortestDaySunriseTime = GetAstronomicTimeOfDay(AstronomicEventType.Sunrise, AstronomicDaysType.ShortestDay);
                }
                return shortestDaySunriseTime.Value;
            }
        }


        /// <summary>
        /// Returns astronomic sunset time of the shortest day in minutes
        /// </summary>
        public int ShortestDaySunsetTime
        {
            get
            {
                if (!shortestDaySunsetTime.HasValue)
                {
                    shortestDaySunsetTime = GetAstronomicTimeOfDay(AstronomicEventType.Sunset, AstronomicDaysType.ShortestDay);
                }
                return shortestDaySunsetTime.Value;
            }
        }
        /// <summary>
        /// Returns the current date time
        /// </summary>
        public DateTime CurrentDate
        {
            get
            {
                // DateTime.Now is captured on the first read and kept, so later reads return that
                // same moment, even after midnight, until OnCleanUp clears it.
                if (!currentDayDate.HasValue)
                {
                    currentDayDate = DateTime.Now;
                }
                return currentDayDate.Value;
            }
        }
        /// <summary>
        /// Returns the date of longest day
        /// </summary>
        public DateTime LongestDayDate
        {
            get
            {
                if (!longestDayDate.HasValue)
                {
                    // Only a latitude above zero counts as northern, so a site on the equator
                    // (0.0) takes the southern-hemisphere date.
                    longestDayDate = latitude > 0 ? ProjectAstronomicUtilities.LongestDayForNorthernHem : ProjectAstronomicUtilities.LongestDayForSouthernHem;
                }
                return longestDayDate.Value;
            }
        }

        /// <summary>
        /// Returns the date of shortest day
        /// </summary>
        public DateTime ShortestDayDate
        {
            get
            {
                if (!shortestDayDate.HasValue)
                {
                    // Uses the same hemisphere rule as LongestDayDate, so the two dates always
                    // come from the same hemisphere.
                    shortestDayDate = latitude > 0 ? ProjectAstronomicUtilities.ShortestDayForNorthernHem : ProjectAstronomicUtilities.ShortestDayForSouthernHem;
                }
                return shortestDayDate.Value;
            }
        }
        #endregion

        #region private Methods

        /// <summary>
        /// Location and offset come from the fields captured at construction, but the
        /// daylight-saving settings are read from the project fresh on every call.
        /// </summary>
        private int GetAstronomicTimeOfDay(AstronomicEventType astronomicEventType, AstronomicDaysType astronomicDaysType)
        {
            Project selectedProject = Project.Fetch();
            // The explicit int cast drops any fractional part of the returned value, for example
            // 372.8 becomes 372.
            return (int)ProjectAstronomicUtilities.GetAstronomicTimeOfDay(latitude, longitude, hourOffsetFromGreenwichTime, astronomicEventType, 0, astronomicDaysType,
                selectedProject.AdjustForDaylightSavingsTime, selectedProject.DaylightSavingsTimeStartMonthOfYear, selectedProject.DaylightSavingsTimeStartWeekOfMonth,
                selectedProject.DaylightSavingsTimeStartDayOfWeek, selectedProject.DaylightSavingsTimeStartTimeOfDay, selectedProject.DaylightSavingsTimeEndMonthOfYear,
                selectedProject.DaylightSavingsTimeEndWeekOfMonth, selectedProject.DaylightSavingsTimeEndDayOfWeek, selectedProject.DaylightSavingsTimeEndTimeOfDay,
                selectedProject.DaylightSavingsTimeChangeAmount);
        }

        /// <summary>
        /// Returns the sunrise time of particular type of day ex: current, longest, shortest
        /// </summary>
        /// <param name="astronomicDaysType">Type of astronomic days</param>
        /// <returns>sunrise time </returns>
        public int GetSunriseTime(AstronomicDaysType astronomicDaysType)
        {
            // An unlisted day type falls back to the current day instead of throwing.
            switch (astronomicDaysType)
            {
                case AstronomicDaysType.CurrentDay:
                    return CurrentDaySunriseTime;
                case AstronomicDaysType.ShortestDay:
                    return ShortestDaySunriseTime;
                case AstronomicDaysType.LongestDay:
                    return LongestDaySunriseTime;
                default:
                    return CurrentDaySunriseTime;
            }
        }

        /// <summary>
        /// Returns the sunset time of particular type of day ex: current, longest, shortest
        /// </summary>
        /// <param name="astronomicDaysType">Type of astronomic day</param>
        /// <returns>sunset time</returns>
        public int GetSunsetTime(AstronomicDaysType astronomicDaysType)
        {
            // As with sunrise, an unlisted day type falls back to the current day's sunset.
            switch (astronomicDaysType)
            {
                case AstronomicDaysType.CurrentDay:
                    return CurrentDaySunsetTime;
                case AstronomicDaysType.ShortestDay:
                    return ShortestDaySunsetTime;
                case AstronomicDaysType.LongestDay:
                    return LongestDaySunsetTime;
                default:
                    return CurrentDaySunsetTime;
            }
        }

        /// <summary>
        /// Returns the date of the particular astronomic day
        /// </summary>
        /// <param name="astronomicDaysType">Type of astronomic day</param>
        /// <returns>Date of the particular astronomic day</returns>
        public DateTime GetDate(AstronomicDaysType astronomicDaysType)
        {
            // An unlisted day type falls back to the current date.
            switch (astronomicDaysType)
            {
                case AstronomicDaysType.CurrentDay:
                    return CurrentDate;
                case AstronomicDaysType.ShortestDay:
                    return ShortestDayDate;
                case AstronomicDaysType.LongestDay:
                    return LongestDayDate;
                default:
                    return CurrentDate;
            }
        }
        #endregion
        
        /// <summary>
        /// Clears all nine caches so the next read of each property recomputes it, then runs the
        /// base cleanup.
        /// </summary>
        protected override void OnCleanUp()
        {
            currentDaySunriseTime = null;
            currentDaySunsetTime = null;  
            currentDayDate = null;
            longestDaySunriseTime = null;
            longestDaySunsetTime = null;
            longestDayDate = null;
            shortestDaySunriseTime = null;
            shortestDaySunsetTime = null;
            shortestDayDate = null;

            base.OnCleanUp();
        }
    }
}
