/*
 * Adds a daylighting sensor port's light feedback setting, reporting rate in seconds, scaling
 * factor and calibration flag to the fields SensorConnectionData already exports for any sensor
 * connection.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class DaylightingSensorConnectionData : SensorConnectionData
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="domainObject"></param>
        public DaylightingSensorConnectionData(IDomainObject domainObject) : base(domainObject)
        {
            daylightingSensorConnection = domainObject as DaylightingSensorConnection;
        }

        /// <summary>
        /// Typed reference from the constructor's as-cast. Unlike the contact-closure wrapper,
        /// these properties have no null guard, so the wrapped object must be a
        /// DaylightingSensorConnection.
        /// </summary>
        private DaylightingSensorConnection daylightingSensorConnection = null;

        public long FixtureLightFeedbackSetting => daylightingSensorConnection.FixtureLightFeedbackSetting;

        public long ReportingRateInSeconds => daylightingSensorConnection.ReportingRateInSeconds;

        public long ScalingFactorValue => daylightingSensorConnection.ScalingFactorValue;

        /// <summary>
        /// Convert.ToUInt32 exports true as 1 and false as 0.
        /// </summary>
        public long IsCalibrated => Convert.ToUInt32(daylightingSensorConnection.IsCalibrated);
                
        /// <summary>
        /// dispose method
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    daylightingSensorConnection = null;
                }
                base.Dispose(disposing);
            }
        }
   }
}
