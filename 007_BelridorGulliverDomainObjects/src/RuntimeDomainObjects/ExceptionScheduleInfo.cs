/*
 * Serializable snapshot of one exception schedule: its id, day of month, month and the name of the
 * routine it runs, copied from an ExceptionSchedule by SetExceptionScheduleParameters.
 */
using System;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    [Serializable]
    public class ExceptionScheduleInfo
    {
        private uint scheduleId;
        private uint dayOfMonth;
        private uint monthOfYear;
        private string dailyRoutineName;

        #region Properties
        public uint ScheduleId
        {
            get { return scheduleId; }
            set { scheduleId = value; }
        }

        public uint DayOfMonth
        {
            get { return dayOfMonth; }
            set { dayOfMonth = value; }
        }

        public uint MonthOfYear
        {
            get { return monthOfYear; }
            set { monthOfYear = value; }
        }

        public string DailyRoutineName
        {
            get { return dailyRoutineName; }
            set { dailyRoutineName = value; }
        }

        #endregion

        /// <summary>
        /// Overwrites all four fields from the given schedule. The schedule and its associated
        /// routine must not be null, and the month is stored as its uint value.
        /// </summary>
        public void SetExceptionScheduleParameters(ExceptionSchedule exceptionScheduleObject)
        {
            scheduleId = exceptionScheduleObject.Id;
            dayOfMonth = exceptionScheduleObject.DayOfMonth;
            monthOfYear = (uint)exceptionScheduleObject.Month;
            dailyRoutineName = exceptionScheduleObject.AssociatedReusableRoutine.Name;
        }
    } 
}
