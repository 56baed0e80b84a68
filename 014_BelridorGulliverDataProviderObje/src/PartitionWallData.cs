/*
 * Exposes a partition wall for transfer: its integration ID, the IDs of the two areas it
 * separates, its programming model ID and its notes. IDs go through the base ID helper and other
 * values through the default-value helper, each read on demand from the wall that the constructor
 * casts once.
 */
using System;

using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class PartitionWallData : DataObjectBase
    {
        private PartitionWall partitionWall;

        public PartitionWallData(Belridor.Gulliver.Infrastructure.DomainObjectFramework.IDomainObject domainObject)
            : base(domainObject)
        {
            partitionWall = domainObject as PartitionWall;
        }

        public Int64 IntegrationID
        {
            get
            {
                return base.GetDefaultValue(partitionWall.IntegrationId);
            }
        }

        /// <summary>
        /// Area A and area B map to AdjacentArea1 and AdjacentArea2, in that order.
        /// </summary>
        public Int64 RefAreaAID
        {
            get
            {
                return base.GetDefaultID(partitionWall.AdjacentArea1);
            }
        }

        public Int64 RefAreaBID
        {
            get
            {
                return base.GetDefaultID(partitionWall.AdjacentArea2);
            }
        }

        public Int64 ChildProgrammingModelID
        {
            get
            {
                return base.GetDefaultID( partitionWall.ProgrammingModel );
            }
        }

        public string Notes
        {
            get
            {
                return base.GetDefaultValue(partitionWall.Notes);
            }
        }

        /// <summary>
        /// Drops the wall reference only for an explicit dispose, before the base class runs its
        /// own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    partitionWall = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
