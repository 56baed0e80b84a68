/*
 * Exposes a natural show's advanced and intensity flags, the step ids that mark the start and stop
 * of ramp-up and ramp-down, and a show type number. The type is chosen once in the constructor
 * from the global GulliverConfiguration product type. A configuration change after construction is
 * therefore not reflected by an existing instance. Booleans are exported as 1 or 0, and missing
 * ramp steps as null.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class NaturalShowData : DataObjectBase
    {
        private NaturalShow naturalShow;
        /// <summary>
        /// Type number used for every product other than RadioRa3.
        /// </summary>
        private const long naturalShowTypeDefault = 0;
        /// <summary>
        /// Type number used when the configured product is RadioRa3.
        /// </summary>
        private const long naturalShowTypeForRadioRa3 = 1;
        /// <summary>
        /// Readonly and fixed per instance, so NaturalShowType never changes after construction.
        /// </summary>
        private readonly long naturalShowType;

        public NaturalShowData(IDomainObject naturalShowObject) : base(naturalShowObject)
        {
            naturalShow = naturalShowObject as NaturalShow;
            // Picks 1 when ProductType.IsRadioRa3Product() is true and 0 otherwise.
            naturalShowType = (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product()) ? naturalShowTypeForRadioRa3 : naturalShowTypeDefault;
        }

        public long AdvancedShow
        {
            get
            {
                // Convert.ToUInt32 maps IsAdvancedShow to 1 or 0.
                return Convert.ToUInt32(naturalShow.IsAdvancedShow);
            }
        }

        public long AffectsIntensity
        {
            get
            {
                return Convert.ToUInt32(naturalShow.DoesAffectIntensity);
            }
        }

        public long? RampUpStartStepID
        {
            get
            {
                // Gives null, not 0, when no ramp-up start step is set, so a consumer can tell a
                // missing step from an id. All four ramp properties follow this pattern.
                return naturalShow.RampUpStartStep != null ? new long?((long)(naturalShow.RampUpStartStep.Id)) : null;
            }
        }

        public long? RampUpStopStepID
        {
            get
            {
                return naturalShow.RampUpStopStep != null ? new long?((long)(naturalShow.RampUpStopStep.Id)) : null;
            }
        }

        public long? RampDownStartStepID
        {
            get
            {
                return naturalShow.RampDownStartStep != null ? new long?((long)(naturalShow.RampDownStartStep.Id)) : null;
            }
        }

        public long? RampDownStopStepID
        {
            get
            {
                return naturalShow.RampDownStopStep != null ? new long?((long)(naturalShow.RampDownStopStep.Id)) : null;
            }
        }

        public long NaturalShowType
        {
            get
            {
                return naturalShowType;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    naturalShow = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
