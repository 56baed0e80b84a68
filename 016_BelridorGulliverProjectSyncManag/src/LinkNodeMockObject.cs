/*
 * Represents a link node received from the processor, placed under either a ControlStationDevice
 * or a SmartLamp parent, with no tracked properties or children. Its validity depends only on
 * whether an existing node is still assigned to a link, and it is kept out of the report.
 */
using System;
using System.Collections.Generic;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ProjectSyncManager
{
    public class LinkNodeMockObject : MockObject
    {
        private IList<ObjectType> parentObjectTypeList;
        public override bool IsConfiguredForReport => false;
        internal override IEnumerable<ObjectType> ParentObjectTypeList
        {
            get
            {
                // Built on first access and reused afterwards.
                if (parentObjectTypeList == null)
                {
                    parentObjectTypeList = new List<ObjectType> { ObjectType.ControlStationDevice, ObjectType.SmartLamp };
                }
                return parentObjectTypeList;
            }
        }
        /// <summary>
        /// Virtual, so a subclass can supply the node. This version fetches it by DomainObjectId on
        /// every access.
        /// </summary>
        protected virtual LinkNode UnderlyingDomainObject
        {
            get
            {
                return LinkNode.Fetch(DomainObjectId);
            }
        }
        internal bool IsParentActivated { get; set; }

        public LinkNodeMockObject(uint objectId, ObjectType objectType, uint parentId, ObjectType parentObjectType) : base(objectId, objectType, parentId, parentObjectType)
        {
        }

        internal override ProjectDomainObjectBase GetUnderlyingDomainObject()
        {
            return UnderlyingDomainObject;
        }

        internal override DomainObjectBase GetParentDomainObjectForTreeType(MockObjectTreeType treeType)
        {
            
            DomainObjectBase parentDomainObject = null;

            // The parent lookup follows ParentObjectType and ignores the tree type. Any other
            // parent type returns null.
            switch (ParentObjectType)
            {
                case ObjectType.ControlStationDevice:
                    parentDomainObject = ControlStationDevice.Fetch((uint)ParentId.OldValue);
                    break;
                case ObjectType.SmartLamp:
                    parentDomainObject = SmartLamp.Fetch((uint)ParentId.OldValue);
                    break;
            }

            return parentDomainObject;
        }

        internal override void AddChildInternal(ObjectType childType, TweakedProperty childValue)
        {
        }

        internal override MockObject FindChildMockObject(uint mockObjectId)
        {
            // This matches on Id. For any mock that is not Tweak-typed, Id and DomainObjectId are
            // the same value.
            if (!mockObjectId.Equals(Id))
                return null;


            return this;
        }

        /// <summary>
        /// A node the processor newly added is always valid. Any other node is valid only when the
        /// project LinkNode exists and has a LinkAssignedTo value.
        /// </summary>
        internal override void ValidateState()
        {
            IsValid = true;
            if (TweakType != TweakType.Added)
            {
                if (UnderlyingDomainObject == null || UnderlyingDomainObject.LinkAssignedTo == null)
                {
                    IsValid = false;
                }
            }
        }
    }
}
