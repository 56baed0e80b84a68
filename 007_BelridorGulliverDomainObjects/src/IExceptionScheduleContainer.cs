using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Contains the list of exception schedules.
    /// </summary>
    internal interface IExceptionScheduleContainer
    {
        /// <summary>
        /// Gets the exception schedule types: 'Restricted time to remove Inner Loop Setpoint', 'Task level preset'
        /// </summary>
        ExceptionScheduleType ExceptionScheduleType { get; }

        /// <summary>
        /// Gets the list of exception schedules for the current year.
        /// </summary>
        /// <returns>List of exception schedules for the current year.</returns>
        System.Collections.ObjectModel.ReadOnlyCollection<ExceptionSchedule> GetExceptionSchedules();

        /// <summary>
        /// Sets the exception schedule type: 'Restricted time to remove Inner Loop Setpoint', 'Task level preset'.
        /// </summary>
        /// <param name="exceptionScheduleType">Exception schedule type.</param>
        /// <param name="year">Represents the year to set exceptions for.</param>
        void SetExceptionScheduleType(ExceptionScheduleType exceptionScheduleType, int year);
    }
}
