/*
 * Represents a networked link device during project sync. It records the device's IPv6 address,
 * address on link, assigned link and extended id from the saved project, each with old and new
 * values equal. SetProperty and MergeValueTweak load live values into the new side. ValidateState
 * rejects nodes whose address does not match the parent's activation state. SyncState writes only
 * the IPv6 address back to the project.
 */
using System;
using System.Net;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Microsoft.Extensions.Logging;
using ObjectType = Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType;

namespace Belridor.Gulliver.ProjectSyncManager
{
    [BelridorLogging]
    public class PegasusLinkNodeMockObject : LinkNodeMockObject
    {
        /// <summary>
        /// Fetched anew on every access and never cached. A node that is not a PegasusLinkNode
        /// makes the constructor and SyncState see no node.
        /// </summary>
        protected override LinkNode UnderlyingDomainObject
        {
            get { return LinkNode.Fetch(DomainObjectId); }
        }
        public TweakedProperty AddressOnLink { get; set; }
        public TweakedProperty LinkAssignedTo { get; set; }
        public TweakedProperty ExtendedObjectId { get; set; }
        public TweakedProperty IPv6Address { get; set; }

        public PegasusLinkNodeMockObject(
            uint objectId, ObjectType objectType,
            uint parentId, ObjectType parentObjectType) :
                base(objectId, objectType, parentId, parentObjectType)
        {
            PegasusLinkNode pegasusLinkNode = UnderlyingDomainObject as PegasusLinkNode;
            // With no PegasusLinkNode, the null-conditional reads leave every property's old and
            // new values null.
            IPv6Address = new TweakedProperty(TweakType.Updated, pegasusLinkNode?.IPv6Address, pegasusLinkNode?.IPv6Address);
            AddressOnLink = new TweakedProperty(TweakType.Updated, pegasusLinkNode?.AddressOnLink, pegasusLinkNode?.AddressOnLink);
            LinkAssignedTo = new TweakedProperty(TweakType.Updated, pegasusLinkNode?.LinkAssignedTo?.Id, pegasusLinkNode?.LinkAssignedTo?.Id);
            ExtendedObjectId = new TweakedProperty(TweakType.Updated, pegasusLinkNode?.Xid, pegasusLinkNode?.Xid);
        }

        internal override void SetProperty(uint propertyNumber, object propertyValue)
        {
            switch (propertyNumber)
            {
                case (uint)ConfigurationPropertyNumberEnum.ExtId:
                {
                    // Assigned directly, bypassing SetPropertyInternal.
                    ExtendedObjectId.NewValue = propertyValue;
                    break;
                }
                case (uint)PropertyNumbers.LinkNodeAddressOnLink:
                {
                    // Convert.ToUInt32 turns null into 0. A link value of 0 is what the RA3
                    // assignment check looks for.
                    SetPropertyInternal(AddressOnLink, Convert.ToUInt32(propertyValue));
                    break;
                }
                case (uint)PropertyNumbers.LinkNodeLink:
                {
                    SetPropertyInternal(LinkAssignedTo, Convert.ToUInt32(propertyValue));
                    break;
                }
                case (uint)PropertyNumbers.IpV6Address:
                {
                    // Expects raw address bytes and stores an IPAddress object, whereas
                    // MergeValueTweak stores a string. ValidateState compares both through
                    // Convert.ToString.
                    IPAddress ipAddress = propertyValue != null ? new IPAddress((byte[])propertyValue) : null;
                    SetPropertyInternal(IPv6Address, ipAddress);
                    break;
                }
            }
        }

        internal override void ValidateState()
        {
            base.ValidateState();
            // Skips the address checks when the base checks already failed.
            if (!IsValid) return;

            string ipV6Address = Convert.ToString(IPv6Address.NewValue);
            // An activated parent needs an address and a deactivated one must have none. Example:
            // parent activated with a null address is marked invalid. On RA3 products, a link
            // changed to 0 is also invalid.
            if ((IsParentActivated && string.IsNullOrEmpty(ipV6Address)) || 
                (!IsParentActivated && !string.IsNullOrEmpty(ipV6Address)) || IsNotAssignedToLinkForRA3())
            {
                IsValid = false;
                Log.LogInformation("Project Sync - {ObjectId} mark is invalid - Parent activated state {IsParentActivated} " +
                                   "IPv6 address {Ipv6Address}", DomainObjectId, IsParentActivated, ipV6Address);
            }
        }

        internal override void MergeValueTweak(SyncedObject syncObject)
        {
            // Only IP address updates are merged; all other properties are ignored.
            if(syncObject.PropertyNumber != ConfigurationPropertyNumberEnum.UnicastIPv6Address) return;
            string ipV6Address = null;
            try
            {
                // If the bytes are rejected, the exception is logged and ipV6Address stays null,
                // so the new value is cleared. The log shows the received value.
                if(syncObject.UpdatedValue != null) ipV6Address = new IPAddress((byte[])syncObject.UpdatedValue).ToString();
            }
            catch (Exception exception)
            {
                Log.LogError(exception, "Invalid IP address : {IPv6Address} received for link node with Id : {DomainObjectId}",
                    syncObject.UpdatedValue is byte[] receivedBytes ? (object)BitConverter.ToString(receivedBytes) : syncObject.UpdatedValue, DomainObjectId);
            }
            IPv6Address.NewValue = ipV6Address;
            if(IPv6Address.IsUpdated) IPv6Address.TweakType = TweakType.Updated;
        }

        internal override void SyncState()
        {
            if (UnderlyingDomainObject is PegasusLinkNode pegasusLinkNode)
            {
                try
                {
                    // A null new value clears the address. Pre-validation failures are logged and
                    // rethrown, and other exceptions propagate unlogged.
                    pegasusLinkNode.IPv6Address = IPv6Address.NewValue?.ToString();
                }
                catch (Infrastructure.BusinessRuleFramework.PreValidationException)
                {
                    Log.LogInformation("Validation failed while updating pegasus link node with Object Id : " +
                                       "{ObjectId} while syncing activation tweaks.", DomainObjectId);
                    throw;
                }
            }
        }

        internal override bool AddMockObjectToTreeStructure(MockObjectTreeType currentTreeType)
        {
            // Tries the area tree first. Only when that fails and the tree type is
            // ActivatableObject does the base placement run. Validity is returned either way.
            if (!AddObjectToAreaTree(currentTreeType) && currentTreeType == MockObjectTreeType.ActivatableObject)
            {
                base.AddMockObjectToTreeStructure(currentTreeType);
            }
            return IsValid;
        }

        private bool IsNotAssignedToLinkForRA3()
        {
            // Applies only to RA3 products, and only when the link was changed to 0; Equals needs
            // the stored value to be a boxed uint.
            return GulliverConfiguration.Instance.ProductType.IsRadioRa3Product() &&
                   LinkAssignedTo.IsUpdated && LinkAssignedTo.NewValue.Equals((uint) 0);
        }

        private static ILogger<PegasusLinkNodeMockObject> Log => BelridorLogging<PegasusLinkNodeMockObject>.Log;
    }
}
