/*
 * Exposes a natural light optimizer's start and end times as text and its integration id as a
 * number. The constructor uses a direct cast, so passing any other kind of domain object throws
 * InvalidCastException at construction rather than on a later property read.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class NaturalLightOptimizerData : DataObjectBase
    {
        private NaturalLightOptimizer naturalLightOptimizer;

        public NaturalLightOptimizerData(IDomainObject nlo) : base(nlo)
        {
            naturalLightOptimizer = (NaturalLightOptimizer)nlo;
        }

        public string StartTime
        {
            get
            {
                // Combines the stored start time with its offset through
                // DomainUtilityFunctions.GetTiming. EndTime uses the same call, so both ends are
                // formatted alike.
                return DomainUtilityFunctions.GetTiming(naturalLightOptimizer.StartTime, naturalLightOptimizer.StartTimeOffSet);
            }
        }
        
        public string EndTime
        {
            get
            {
                return DomainUtilityFunctions.GetTiming(naturalLightOptimizer.EndTime, naturalLightOptimizer.EndTimeOffSet);
            }
        }
        
        public long IntegrationID
        {
            get
            {
                // Runs IntegrationId through the base class's GetDefaultValue before export.
                return GetDefaultValue(naturalLightOptimizer.IntegrationId);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    naturalLightOptimizer = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
