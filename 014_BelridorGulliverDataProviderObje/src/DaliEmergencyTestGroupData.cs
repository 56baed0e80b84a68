/*
 * Exports a DALI emergency test group's integration ID, group number, and the weekly day and time
 * at which its function and duration tests run, each read directly from the wrapped
 * DaliEmergencyTestGroup. The day-of-week values are cast to long, and the integration ID goes
 * through GetDefaultValue.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class DaliEmergencyTestGroupData : DataObjectBase
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="domainObject"></param>
        public DaliEmergencyTestGroupData(IDomainObject domainObject) : base(domainObject)
        {
            daliEmergencyTestGroup = domainObject as DaliEmergencyTestGroup;
        }

        /// <summary>
        /// Typed reference taken by an as-cast; the properties dereference it without checks, and
        /// Dispose clears it on the first call only.
        /// </summary>
        private DaliEmergencyTestGroup daliEmergencyTestGroup = null;

        public long IntegrationID => GetDefaultValue(daliEmergencyTestGroup.IntegrationId);

        public long FunctionTestTimeOfDay => daliEmergencyTestGroup.FunctionTestTimeOfDay;

        public long DurationTestTimeOfDay => daliEmergencyTestGroup.DurationTestTimeOfDay;

        public long FunctionTestDayOfWeek => (long)daliEmergencyTestGroup.FunctionTestDayOfWeek;

        public long DurationTestDayOfWeek => (long)daliEmergencyTestGroup.DurationTestDayOfWeek;
        
        public long GroupNumber => daliEmergencyTestGroup.TestGroupNumber;
                
        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    this.daliEmergencyTestGroup = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
