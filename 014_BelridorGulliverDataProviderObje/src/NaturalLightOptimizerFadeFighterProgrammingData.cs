/*
 * Exposes the ids of the facade and the view, privacy and fade fighter stages linked to a natural
 * light optimizer fade fighter programming object. Each getter reads Id straight from the linked
 * object. All four links must therefore be set before the matching property is read.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class NaturalLightOptimizerFadeFighterProgrammingData : DataObjectBase
    {
        private NaturalLightOptimizerFadeFighterProgramming naturalLightOptimizerFFProgramming;

        public NaturalLightOptimizerFadeFighterProgrammingData(IDomainObject nloFFProgarmming) : base(nloFFProgarmming)
        {
            // Unlike the `as` casts in similar classes, this direct cast throws
            // InvalidCastException at once if the object has a different type.
            naturalLightOptimizerFFProgramming = (NaturalLightOptimizerFadeFighterProgramming)nloFFProgarmming;
        }

        public long FacadeID
        {
            get
            {
                // Id comes from the AssociatedFacade link, not from this programming object
                // itself.
                return naturalLightOptimizerFFProgramming.AssociatedFacade.Id;
            }
        }
        
        public long ViewStageID
        {
            get
            {
                return naturalLightOptimizerFFProgramming.ViewStage.Id;
            }
        }

        public long PrivacyStageID
        {
            get
            {
                return naturalLightOptimizerFFProgramming.PrivacyStage.Id;
            }
        }
        
        public long FadeFighterStageID
        {
            get
            {
                return naturalLightOptimizerFFProgramming.FadeFighterStage.Id;
            }
        }       

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    naturalLightOptimizerFFProgramming = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
