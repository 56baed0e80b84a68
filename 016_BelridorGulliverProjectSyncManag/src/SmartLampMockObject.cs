/*
 * Represents a smart lamp device during project sync. Its only allowed parent type is
 * BELRIDOR_DEVICE, and its domain object is fetched as a SmartLamp by id on every access. All other
 * behaviour comes from ActivatableMockObject.
 */
using Belridor.Gulliver.DomainObjects;
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.ProjectSyncManager
{
    public class SmartLampMockObject : ActivatableMockObject
    {
        internal override IEnumerable<Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType> ParentObjectTypeList
        {
            get
            {
                // The ??= operator builds the one-element list on first read and returns the
                // cached list afterwards.
                return parentObjectTypeList ??= [Gulliver.Infrastructure.DomainObjectFramework.ObjectType.Device];
            }
        }

        protected override ProjectDomainObjectBase UnderlyingDomainObject => SmartLamp.Fetch(this.DomainObjectId);

        public SmartLampMockObject(UInt32 objectId, Infrastructure.DomainObjectFramework.ObjectType objectType, UInt32 parentId, Infrastructure.DomainObjectFramework.ObjectType parentObjectType)
            : base(objectId, objectType, parentId, parentObjectType)
        {

        }
    }
}
