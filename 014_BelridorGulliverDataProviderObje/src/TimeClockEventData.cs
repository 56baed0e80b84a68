/*
 * Exposes one time clock event: its offset and time of day as stored, the programming model as an
 * ID, the BACnet ID through the base default helper, whether it follows a schedule as a bool, and
 * its Guid.
 */
namespace Belridor.Gulliver.DataProviderObjects
{
    using System;

    public class TimeClockEventData : DataObjectBase
    {
        private DomainObjects.TimeClockEvent timeClockEvent;

        public TimeClockEventData(Infrastructure.DomainObjectFramework.IDomainObject domainObject) : base(domainObject)
        {
            timeClockEvent = domainObject as DomainObjects.TimeClockEvent;
        }

        /// <summary>
        /// Offset and TimeOfDay are widened to long with no conversion, so they keep the domain
        /// object's units.
        /// </summary>
        public long Offset => timeClockEvent.Offset;

        public long TimeOfDay => timeClockEvent.TimeOfDay;

        public long ProgrammingModelId => GetDefaultID(timeClockEvent.ProgrammingModel);

        public bool DoesEventUseSchedule => timeClockEvent.DoesEventUseSchedule;

        public long BACNetId => GetDefaultValue(timeClockEvent.BACNetId);

        public Guid Guid => timeClockEvent.Guid;

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    timeClockEvent = null;
                }

                base.Dispose(disposing);
            }
        }
    }
}
