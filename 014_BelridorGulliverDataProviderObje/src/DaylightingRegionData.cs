/*
 * Flattens a daylighting region's calibration into numbers and text: master gain, the IDs of its
 * two sensors, calibration flags and type, and the photosensor readings taken with lights off and
 * on. It also exports the verification value, notes and timestamp. Nullable values go through
 * GetDefaultValue, flags become 1 or 0, and the rest are exported as stored.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class DaylightingRegionData : DataObjectBase
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="domainObject"></param>
        public DaylightingRegionData(IDomainObject domainObject) : base(domainObject)
        {
            daylightingRegion = domainObject as DaylightingRegion;
        }

        /// <summary>
        /// Set by an as-cast in the constructor; the properties read it without null checks.
        /// </summary>
        private DaylightingRegion daylightingRegion = null;

        public long? MasterGain => GetDefaultValue((long?)daylightingRegion.MasterGain);

        /// <summary>
        /// Both sensor IDs come from the static DaylightingRegion.GetSensorID applied to Sensor1 or
        /// Sensor2, cast to a nullable long before GetDefaultValue.
        /// </summary>
        public long? Sensor1ID => GetDefaultValue((long?)DaylightingRegion.GetSensorID(daylightingRegion.Sensor1));

        public long? Sensor2ID => GetDefaultValue((long?)DaylightingRegion.GetSensorID(daylightingRegion.Sensor2));

        public long IsCalibrated => Convert.ToUInt32(daylightingRegion.IsCalibrated);

        public long DaylightingSetPointGainCalibrationType => (long)daylightingRegion.DaylightingSetPointGainCalibrationType;

        public long IsDaylightCurveEstablished => Convert.ToUInt32(daylightingRegion.IsDaylightCurveEstablished);

        public long PhotoSensorReadingOff => daylightingRegion.PhotoSensorReadingOff;

        public long PhotoSensorReadingOn => daylightingRegion.PhotoSensorReadingOn;

        public long? Verify => GetDefaultValue((long?)daylightingRegion.Verify);

        public string Notes => GetDefaultValue(daylightingRegion.Notes);
        
        /// <summary>
        /// Uses the default ToString of VerifyTimestamp, with no explicit format.
        /// </summary>
        public string TimeStamp => daylightingRegion.VerifyTimestamp.ToString();
        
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
                    daylightingRegion = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
