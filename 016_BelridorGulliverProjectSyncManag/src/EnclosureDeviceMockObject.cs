namespace Belridor.Gulliver.ProjectSyncManager
{
    using System.Collections.Generic;
    using DomainObjects;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

    /// <summary>
    /// Representation of Enclosure Device MockObject.
    /// </summary>
    public class EnclosureDeviceMockObject : ActivatableMockObject
    {
        /// <summary>
        /// Gets Parent Type of Enclosure Device.
        /// </summary>
        internal override IEnumerable<ObjectType> ParentObjectTypeList => this.parentObjectTypeList ??= new List<ObjectType> { ObjectType.Enclosure };

        /// <summary>
        /// Gets EnclosureDevice domain object.
        /// </summary>
        protected override ProjectDomainObjectBase UnderlyingDomainObject => EnclosureDevice.Fetch(this.DomainObjectId);

        /// <summary>
        ///     Initializes a new instance of the <see cref="EnclosureDeviceMockObject" /> class.
        /// </summary>
        /// <param name="objectId">The device object id.</param>
        /// <param name="objectType">Type of the device object.</param>
        /// <param name="parentId">The parent id.</param>
        /// <param name="parentObjectType">The parent object type.</param>
        public EnclosureDeviceMockObject(uint objectId, ObjectType objectType, uint parentId, ObjectType parentObjectType)
            : base(objectId, objectType, parentId, parentObjectType)
        {
        }
    }
}
