/*
 * Exports a DALI emergency test schedule as its execution time in text form and its test type as a
 * number.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class DaliEmergencyTestScheduleData : DataObjectBase
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="domainObject"></param>
        public DaliEmergencyTestScheduleData(IDomainObject domainObject) : base(domainObject)
        {
            daliEmergencyTestSchedule = domainObject as DaliEmergencyTestSchedule;
        }

        private DaliEmergencyTestSchedule daliEmergencyTestSchedule = null;

        /// <summary>
        /// ExecutionTime is cast to int and formatted by DataObjectUtilities.GetTimeString as a
        /// fixed time, then passed through GetDefaultValue.
        /// </summary>
        public string TestExecutionTimeString => GetDefaultValue(DataObjectUtilities.GetTimeString((int)daliEmergencyTestSchedule.ExecutionTime, BelridorTime.FixedTime));

        public long TestType => (long)daliEmergencyTestSchedule.TestType;
    }
}
