/*
 * Exposes the area an integration port is associated with, as that area's ID reduced by
 * GetDefaultID, and drops the wrapped association on disposal.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class IntegrationPortAreaAssociationData : DataObjectBase
    {
        private IntegrationPortAreaAssociation integrationPortAreaAssociation;

        public IntegrationPortAreaAssociationData(IDomainObject domainObject)
            : base(domainObject)
        {
            // The 'as' cast gives null for any other object type, so the constructor has to be
            // given an IntegrationPortAreaAssociation for the getter to work.
            this.integrationPortAreaAssociation = domainObject as IntegrationPortAreaAssociation;
        }

        public Int64 AreaAssociatedToID
        {
            get
            {
                return GetDefaultID(integrationPortAreaAssociation.AreaAssociatedTo);
            }
        }

        /// <summary>
        /// The reference is cleared only on an explicit dispose and only once, guarded by
        /// isDisposed, before the base class does its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    integrationPortAreaAssociation = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
