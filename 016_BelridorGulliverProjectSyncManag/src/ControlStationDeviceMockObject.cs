/*
 * Represents a control station device during sync, resolving it from the project by id and
 * accepting only an Area as parent. Activation handling is inherited.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.ProjectSyncManager
{
    public class ControlStationDeviceMockObject: ActivatableMockObject
    {
        /// <summary>
        /// The parent type list is created on first access and then reused through the field.
        /// </summary>
        internal override IEnumerable<ObjectType> ParentObjectTypeList => (parentObjectTypeList = parentObjectTypeList ?? new List<ObjectType>() { ObjectType.Area });
        protected override ProjectDomainObjectBase UnderlyingDomainObject => ControlStationDevice.Fetch(DomainObjectId);
        public ControlStationDeviceMockObject(uint objectId, ObjectType objectType, uint parentId, ObjectType parentObjectType)
            : base(objectId, objectType, parentId, parentObjectType)
        {
        }

    }
}
