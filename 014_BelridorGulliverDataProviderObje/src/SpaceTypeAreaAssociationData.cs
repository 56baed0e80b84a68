/*
 * Gives the ID of the area that a space-type association is assigned to, resolved through the base
 * class's GetDefaultID.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class SpaceTypeAreaAssociationData : DataObjectBase
    {
        #region Constructor
        private SpaceTypeAreaAssociation spaceTypeAreaAssociation;

        public SpaceTypeAreaAssociationData(IDomainObject domainObject)
        : base(domainObject)
        {
            // Any domain object that is not a SpaceTypeAreaAssociation leaves this null, and
            // AreaAssignedToID then throws NullReferenceException.
            spaceTypeAreaAssociation = domainObject as SpaceTypeAreaAssociation;
        }
        #endregion

        #region Properties
        public long AreaAssignedToID => GetDefaultID(spaceTypeAreaAssociation.AreaAssignedTo);
        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    // This is cleared only on explicit disposal; reading AreaAssignedToID
                    // afterwards throws NullReferenceException.
                    spaceTypeAreaAssociation = null;
                }

                base.Dispose(disposing);
            }
        }
        #endregion
    }
}
