/*
 * Wraps a partition wall's link to one adjacent area and exposes that area's object ID, its number
 * and a BACnet ID as 64-bit values. The domain object is cast once in the constructor and released
 * on dispose.
 */
using System;
 

using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class PartitionWallAreaAssociationData : DataObjectBase
    {
        private PartitionWallAreaAssociation partitionWallAreaAssociation;

        public PartitionWallAreaAssociationData(Belridor.Gulliver.Infrastructure.DomainObjectFramework.IDomainObject domainObject)
            : base(domainObject)
        {
            partitionWallAreaAssociation = domainObject as PartitionWallAreaAssociation;
        }

        public Int64 AdjacentAreaID
        {
            get
            {
                return base.GetDefaultID(partitionWallAreaAssociation.AdjacentArea);
            }
        }

        public Int64 AdjacentAreaNumber
        {
            get
            {
                // The value is cast to Int32 first and then widened to the Int64 that the property
                // returns.
                return (Int32)partitionWallAreaAssociation.AdjacentAreaNumber;
            }
        }

        public Int64 BACNetID
        {
             get
             {
                 return base.GetDefaultValue(partitionWallAreaAssociation.BACNetId);
             }
        }

       	/// <summary>
       	/// Clears the reference only on an explicit dispose and only while isDisposed is false,
       	/// then lets the base class finish disposal.
       	/// </summary>
       	protected override void Dispose(bool disposing)
		{
            if (!isDisposed)
            {
                if (disposing)
                {
                    partitionWallAreaAssociation = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
