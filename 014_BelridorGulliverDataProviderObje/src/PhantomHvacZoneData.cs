/*
 * Adds a processor unique ID to the HVAC zone data inherited from HvacZoneData. The phantom zone
 * computes that ID itself on each read.
 */
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class PhantomHvacZoneData : HvacZoneData
    {
        private PhantomHVACZone phantomHVACZone;

        public PhantomHvacZoneData(Belridor.Gulliver.Infrastructure.DomainObjectFramework.IDomainObject domainObject)
            : base(domainObject)
        {
            phantomHVACZone = domainObject as PhantomHVACZone;
        }

        public string UniqueID
        {
            get
            {
                return phantomHVACZone.CalculateUniqueIDToTransferToProcessor();
            }
        }

        
        

       	/// <summary>
       	/// Clears only this class's reference, then hands off to HvacZoneData so that its own
       	/// cleanup still runs.
       	/// </summary>
       	protected override void Dispose(bool disposing)
		{
            if (!isDisposed)
            {
                if (disposing)
                {
                    phantomHVACZone = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
