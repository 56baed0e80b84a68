/*
 * Exposes a power supply's link association: its identifier as stored, and the ID of the link it
 * is assigned to, resolved through the base ID helper.
 */
using System;

using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class PowerSupplyLinkAssociationData : DataObjectBase
    {
        private PowerSupplyLinkAssociation powerSupplyLinkAssociation;

        public PowerSupplyLinkAssociationData(Belridor.Gulliver.Infrastructure.DomainObjectFramework.IDomainObject domainObject)
            : base(domainObject)
        {
            powerSupplyLinkAssociation = domainObject as PowerSupplyLinkAssociation;
        }

        public Int64 LinkAssociationIdentifier
        {
            get
            {
                return powerSupplyLinkAssociation.LinkAssociationIdentifier;
            }
        }

        public Int64 LinkAssignedToID
        {
            get
            {
                // Read through the base GetDefaultID helper instead of reading Id directly, as the
                // other reference IDs in these adapters are.
                return GetDefaultID(powerSupplyLinkAssociation.LinkAssignedTo);
            }
        }
        
       	/// <summary>
       	/// Clears the association only on an explicit dispose, and only while isDisposed is false.
       	/// </summary>
       	protected override void Dispose(bool disposing)
		{
            if (!isDisposed)
            {
                if (disposing)
                {
                    powerSupplyLinkAssociation = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
