/*
 * Pairs a time clock with a daylight sensor for verification. Both are exposed as IDs through the
 * base GetDefaultID, and the sensor threshold is sent as stored.
 */
namespace Belridor.Gulliver.DataProviderObjects
{
    public class TimeClockVerificationData : DataObjectBase
    {
        private DomainObjects.TimeClockVerificationSettings timeClockVerificationSettings;

        public TimeClockVerificationData(Infrastructure.DomainObjectFramework.IDomainObject domainObject) : base(domainObject)
        {
            timeClockVerificationSettings = domainObject as DomainObjects.TimeClockVerificationSettings;
        }

        public long TimeclockID => GetDefaultID(timeClockVerificationSettings.VerifiedTimeClock);

        public long SensorID => GetDefaultID(timeClockVerificationSettings.DayLightSensor);

        /// <summary>
        /// The threshold is copied as stored, with none of the processor-level conversion that
        /// switch leg levels get.
        /// </summary>
        public long SensorThresholdLevel => timeClockVerificationSettings.SensorThresholdToTransfer;

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    timeClockVerificationSettings = null;
                }

                base.Dispose(disposing);
            }
        }
    }
}
