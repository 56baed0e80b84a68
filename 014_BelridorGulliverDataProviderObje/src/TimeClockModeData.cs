/*
 * Exposes one time clock mode: randomized minutes and the processor preset ID as stored, the mode
 * type as its int value, and the catch-up flag as 1 or 0.
 */
namespace Belridor.Gulliver.DataProviderObjects
{
    using System;

    public class TimeClockModeData : DataObjectBase
    {
        private DomainObjects.TimeClockMode timeClockMode;

        public TimeClockModeData(Infrastructure.DomainObjectFramework.IDomainObject domainObject) : base(domainObject)
        {
            timeClockMode = domainObject as DomainObjects.TimeClockMode;
        }

        /// <summary>
        /// Read straight from the mode, unlike the per-event value on
        /// TimeClockEventModeAssociationData.
        /// </summary>
        public long RandomizedMinutes => timeClockMode.RandomizedMinutes;

        public long TimeClockModeType => (int)timeClockMode.TimeClockModeType;

        public long PresetIdForProcessor => timeClockMode.PresetIdForProcessor;

        public long IsCatchUpMode => Convert.ToUInt32(timeClockMode.IsCatchUpMode);

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    timeClockMode = null;
                }

                base.Dispose(disposing);
            }
        }
    }
}
