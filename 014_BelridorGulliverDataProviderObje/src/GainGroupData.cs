/*
 * Exposes a daylight gain group's levels, thresholds and sensor readings as numeric fields, read
 * from the wrapped group on each access until disposal clears it.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class GainGroupData : DataObjectBase
    {
        private GainGroup gainGroup;

        public GainGroupData(IDomainObject domainObject)
            : base(domainObject)
        {
            // The as cast is not checked, so a domain object of another type surfaces as
            // NullReferenceException on the first field read.
            this.gainGroup = domainObject as GainGroup;
        }

        public long NormalizedValue => gainGroup.NormalizedValue;

        public long Gain => GetDefaultValue(gainGroup.Gain);

        public long WorkPlaneLightLevelOff => gainGroup.WorkPlaneLightLevelOffValue;

        /// <summary>
        /// XPJOn and XPJOff are passed through Utilities.CalculateProcessorShadeLevelFromByteValue
        /// instead of being copied as stored.
        /// </summary>
        public long XPJOn => Utilities.CalculateProcessorShadeLevelFromByteValue(gainGroup.XPJOn);

        public long XPJOff => Utilities.CalculateProcessorShadeLevelFromByteValue(gainGroup.XPJOff);

        // For eWeather Sensor in HWQS (H3)
        public long Hysteresis => gainGroup.HysteresisValue;

        // For SPECTRUM Sensor
        public long PhotoSensorReadingOff => gainGroup.PhotoSensorReadingOff;

        public long PhotoSensorReadingOn => gainGroup.PhotoSensorReadingOn;

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    this.gainGroup = null;
                }

                base.Dispose(disposing);
            }
        }
    }
}
