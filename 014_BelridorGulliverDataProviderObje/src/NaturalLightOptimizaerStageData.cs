/*
 * Wraps a natural light optimizer stage and adds no exported values beyond DataObjectBase. Its own
 * code only holds the typed stage reference and releases it on disposal.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class NaturalLightOptimizaerStageData : DataObjectBase
    {
        private NaturalLightOptimizerStage nloStage;

        public NaturalLightOptimizaerStageData(IDomainObject nloStageObject) : base(nloStageObject)
        {
            // The `as` cast yields null when the object is not a NaturalLightOptimizerStage.
            nloStage = nloStageObject as NaturalLightOptimizerStage;
        }

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    nloStage = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
