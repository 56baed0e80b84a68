/*
 * Represents a processor-side link as an activatable mock object whose only tracked property is
 * the subnet address. The constructor copies the project Link's address, and MergeValueTweak
 * overwrites the new value. ValidateState requires an existing Link and an in-range address, and
 * SyncState writes the address back. The parent is looked up as a Domain or a ProcessorSystem
 * according to ParentObjectType, and links are kept out of the report.
 */
using System;
using System.Collections.Generic;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Microsoft.Extensions.Logging;

using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.ProjectSyncManager
{
    [BelridorLogging]
    public class LinkMockObject : ActivatableMockObject
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        #region Constructor

        public LinkMockObject(uint objectId, ObjectType objectType, uint parentId, ObjectType parentObjectType)
            : base(objectId, objectType, parentId, parentObjectType)
        {
            object subNetAddress = null;

            // The pattern match also covers a null fetch, leaving the address null for a link the
            // project does not have yet.
            if (UnderlyingDomainObject is Link link)
            {
                subNetAddress = link.SubnetAddress;
            }

            SubnetAddress = new TweakedProperty(TweakType.None, subNetAddress, subNetAddress);
        }
        #endregion

        /// <summary>
        /// Fetched again on each access rather than cached.
        /// </summary>
        protected override ProjectDomainObjectBase UnderlyingDomainObject
        {
            get
            {
                return Link.Fetch(DomainObjectId);
            }
        }

        public TweakedProperty SubnetAddress { get; set; }

        public override bool IsConfiguredForReport => false;

        internal override IEnumerable<ObjectType> ParentObjectTypeList
        {
            get
            {
                // processor needs to be returned because of LINK with ROOT parent
                if (parentObjectTypeList == null)
                {
                    // Created on first access and reused on later calls.
                    parentObjectTypeList = new List<ObjectType> { ObjectType.ProcessorSystem, ObjectType.Domain };
                }
                return parentObjectTypeList;
            }
        }

        internal override void AddChildInternal(ObjectType childType, TweakedProperty childValue)
        {
        }

        /// <summary>
        /// Matches on DomainObjectId and searches no further, since links take no children.
        /// </summary>
        internal override MockObject FindChildMockObject(uint mockObjectId)
        {
            if (mockObjectId != DomainObjectId)
                return null;

            return this;
        }

        internal override DomainObjectBase GetParentDomainObjectForTreeType(MockObjectTreeType treeType)
        {
            DomainObjectBase parentDomainObject = null;

            // Any other ParentObjectType yields null, and tree placement then falls back to
            // ParentId.OldValue as the parent id.
            switch(ParentObjectType)
            {
                case ObjectType.Domain:
                    parentDomainObject = Domain.Fetch((uint)ParentId.OldValue);
                    break;
                case ObjectType.ProcessorSystem:
                    parentDomainObject = ProcessorSystem.Fetch((uint) ParentId.OldValue);
                    break;
            }

            return parentDomainObject;
        }

        internal override void ResetValidationState()
        {
            IsValid = false;
        }

        internal override ProjectDomainObjectBase GetUnderlyingDomainObject()
        {
            return UnderlyingDomainObject;
        }

        /// <summary>
        /// Valid only when a project Link exists and the subnet address is between 2 and 65535.
        /// </summary>
        internal override void ValidateState()
        {
            IsValid = true;
            var subnetAddress = Convert.ToUInt32(SubnetAddress.NewValue);

            if (UnderlyingDomainObject == null)
            {
                IsValid = false;
                return;
            }

            // For example, a null address converts to 0 and fails, 1 fails, 2 passes and 65536
            // fails.
            if ((subnetAddress <= 1u || subnetAddress > 65535u))
            {
                IsValid = false;
                return;
            }

        }

        internal override void MergeValueTweak(SyncedObject syncObject)
        {
            // Other property numbers are ignored. TweakType becomes Updated when the merged
            // address differs from the copied one; otherwise it is left as it was.
            if (syncObject.PropertyNumber == ConfigurationPropertyNumberEnum.SubnetAddress)
            {
                SubnetAddress.NewValue = Convert.ToUInt32(syncObject.UpdatedValue);
                if (SubnetAddress.IsUpdated)
                {
                    SubnetAddress.TweakType = TweakType.Updated;
                }
            }
        }

        internal override void SyncState()
        {
            var link = UnderlyingDomainObject as Link;

            if (link != null)
            {
                try
                {
                    // ValidateState caps the address at 65535, the top of UInt16's range, so a
                    // validated address converts without overflow.
                    link.SubnetAddress = Convert.ToUInt16(SubnetAddress.NewValue);
                }
                catch (PreValidationException ex)
                {
                    // Placeholder names come from nameof and are filled with DomainObjectId and
                    // DomainObjectType in that order. The exception is logged and not rethrown.
                    Log.LogError(ex, $"Validation failed while updating device with Object Id : {{{nameof(this.DomainObjectId)}}} | Object type : {{{nameof(this.DomainObjectType)}}} for syncing activation tweak.", DomainObjectId, DomainObjectType);
                }
            }
        }
    }
}
