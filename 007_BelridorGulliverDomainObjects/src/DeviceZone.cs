/*
 * Models a zone owned by a load-control station device, named after its DeviceEntity ancestor and
 * resolved to its parent through ControlStationDevice.Fetch. A new zone has its BACnet and
 * integration ids switched off inside edit sessions of the matching managers. The overridden
 * properties then accept only false, so those ids stay off. Link assignment and fixture updates
 * throw NotSupportedException, and external deletion is refused. At compile time the zone only
 * registers its Id in the processor map.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Represents an instance of a device <see cref="Zone"/>.
    /// </summary>
    public class DeviceZone : Zone
    {
        #region Constructors
        static DeviceZone()
        {
            // Nothing here.
        }

        protected DeviceZone(string name, LoadControlStationDevice parentDevice)
            : base(ObjectType.DeviceZone, name, parentDevice)
        {
            // Each flag is cleared between BeginEdit and EndEdit of its own manager, BACnet first
            // and integration second; the setters below accept this false value.
            BACNetIdManager.GetManager().BeginEdit();
            HasBACNetId = false;
            BACNetIdManager.GetManager().EndEdit();
            IntegrationIdManager.GetManager().BeginEdit();
            HasIntegrationId = false;
            IntegrationIdManager.GetManager().EndEdit();
        }

        /// <summary>
        /// Builds a zone with only its object type set.
        /// </summary>
        internal DeviceZone()
        {
            ObjectType = ObjectType.DeviceZone;
        }
        #endregion Constructors

        #region Properties
        public override string Name
        {
            // Get and set both go to the nearest DeviceEntity ancestor, so renaming the zone
            // renames that entity.
            get => GetAncestorObject(ObjectType.DeviceEntity).Name;
            set => GetAncestorObject(ObjectType.DeviceEntity).Name = value;
        }
        #endregion Properties

        #region Internals
        /// <summary>
        /// Creates a new device zone from the information required to create this new object.
        /// </summary>
        /// <param name="name">Name of the <see langword="this"/>.</param>
        /// <param name="parentDevice">The parent device, which is the owner of this device zone.</param>
        internal static DeviceZone Create(string name, LoadControlStationDevice parentDevice)
        {
            return new DeviceZone(name, parentDevice);
        }
        #endregion Internals

        #region ParentChild Methods
        protected override void SetParent(uint? parentID)
        {
            /* We want to make sure that belridor parent always has concrete class value and not lazyloaded. */
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ControlStationDevice.Fetch));
        }
        #endregion ParentChild Methods

        #region Compiler Methods
        public override void CompileProcessorsToTransferTo()
        {
            // Only add to map so that it gets transferred to all processors.  All data transferred interprocessor in the device tab or if processor changed in command/undo.
            Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(Id);
        }
        #endregion Compiler Methods

        #region Methods
        /// <summary>
        /// External deletion is refused, the same as for DeviceSwitchLeg.
        /// </summary>
        public override bool CanBeDeletedExternally()
        {
            return false;
        }
        #endregion Methods

        #region Notification
        public override bool HasBACNetId
        {
            get => base.HasBACNetId;
            set
            {
                // Setting true throws NotSupportedException, while false is passed on to the base
                // property, so a device zone can never gain a BACnet id through this setter.
                if (value)
                    throw new NotSupportedException();
                base.HasBACNetId = value;
            }
        }

        public override bool HasIntegrationId
        {
            get => base.HasIntegrationId;
            set
            {
                // Same rule as HasBACNetId: only false reaches the base property, and true throws.
                if (value)
                    throw new NotSupportedException();
                base.HasIntegrationId = value;
            }
        }
        #endregion Notification

        #region Not Supported Methods
        /// <summary>
        /// All link assignment and fixture update overloads below throw NotSupportedException,
        /// whatever the arguments.
        /// </summary>
        internal override void AssignZoneToLink(Link link)
        {
            throw new NotSupportedException();
        }

        public override void AssignZoneToLink(Link link, uint addressOnLink)
        {
            throw new NotSupportedException();
        }
        internal override void AssignZoneToLinkInternal(uint addressOnLink, Link link)
        {
            throw new NotSupportedException();
        }
        public override void UpdateAssignedFixture(DomainObjectBase oldFixture)
        {
            throw new NotSupportedException();
        }

        public override void UpdateAssignedFixture(List<FixtureAssignment> fixtureAssignmentsToUpdate, DomainObjectBase newFixture, Zone newZoneForSwitchLegsToUpdate)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
