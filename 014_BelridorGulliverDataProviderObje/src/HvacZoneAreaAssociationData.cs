/*
 * Gives the ID of the HVAC zone an area association points to, read through the base's
 * GetDefaultID, and drops the typed association reference when disposed.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
	public class HvacZoneAreaAssociationData : DataObjectBase
	{
		private HvacZoneAreaAssociation hvacZoneAreaAssociation;
		public HvacZoneAreaAssociationData(IDomainObject domainObject) : base(domainObject)
		{
			this.hvacZoneAreaAssociation = domainObject as HvacZoneAreaAssociation;
		}

		public long HVACZoneID
		{
			get { return GetDefaultID(hvacZoneAreaAssociation.AssociatedZone); }
		}

		protected override void Dispose(bool disposing)
		{
			if (!isDisposed)
			{
				if(disposing)
				{
					hvacZoneAreaAssociation = null;
				}
				base.Dispose(disposing);
			}
		}
	}
}
