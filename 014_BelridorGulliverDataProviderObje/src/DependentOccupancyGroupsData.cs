/*
 * Describes one dependency between occupancy groups as a pair of IDs. One is the dependent group,
 * read from the link object. The other is the link's own object ID, taken from the domain object
 * given to the base class.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class DependentOccupancyGroupsData : DataObjectBase
    {
        private DomainObjects.OccupancyDependentOccupancyGroup occupancyDependentOccupancyGroup;

        /// <summary>
        /// Two objects are taken. domainObject feeds the base class and therefore ObjectID, while
        /// the separate link object supplies the group reference. Nothing here checks that the two
        /// belong together.
        /// </summary>
        public DependentOccupancyGroupsData(IDomainObject domainObject, DomainObjects.OccupancyDependentOccupancyGroup occupancyDependentOccupancyGroup) : base(domainObject)
        {
            this.occupancyDependentOccupancyGroup = occupancyDependentOccupancyGroup;
        }

        public Int64 OccupancyGroupID
        {
            get
            {
                // This is the ID of the group the link points to, not the ID of the link itself.
                return GetDefaultID(occupancyDependentOccupancyGroup.DependentOccupancyGroup);
            }
        }

        public Int64 DependentOccupancyGroupID
        {
            get
            {
                /* Let's not change the exsiting conventions of Gulliver and use ObjectID instead of providing DependentOccupancyGroupID
                 * as a property in this class. Rationale - DependentOccupancyGroup object from DomainObjects namespace is not 
                 * residing within the data hierarchy and also Object Id of OccupancyDependentOccupancyGroup is being taken as 
                 * DependentOccupancyGroup's Id.
                 */
                return ObjectID;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    occupancyDependentOccupancyGroup = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
