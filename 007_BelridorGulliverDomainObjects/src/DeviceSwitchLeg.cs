/*
 * Models a switch leg that belongs to a load-control station device and not to a link. Its name,
 * full path and assigned graphical objects are all read through the owning device or its
 * DeviceEntity ancestor. The parent reference is resolved with ControlStationDevice.Fetch, and an
 * assignment change raises AssignedTo on both the parent and the grandparent. Every link,
 * fixture-group and switch-leg-group assignment path throws NotSupportedException. It reports a
 * single Load output connection, refuses external deletion, and at compile time only registers its
 * Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.DomainObjects
{
    public class DeviceSwitchLeg : SwitchLeg
    {
        #region Constructors
        static DeviceSwitchLeg()
        {
            // Nothing here.
        }
        #endregion

        #region Properties

        public override string Name
        {
            // The switch leg has no name of its own: reading returns the nearest DeviceEntity
            // ancestor's name, and setting it renames that device entity.
            get { return GetAncestorObject(ObjectType.DeviceEntity).Name; }
            set { GetAncestorObject(ObjectType.DeviceEntity).Name = value; }
        }

        public override string GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator
        {
            // The cast assumes the parent is a LoadControlStationDevice; any other parent type
            // throws InvalidCastException here, and the same holds for the graphical-object
            // methods below.
            get { return ((LoadControlStationDevice)BelridorParent).GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator; }
        }
        #endregion

        #region Constructors
        internal DeviceSwitchLeg()
        {
            ObjectType = ObjectType.DeviceSwitchLeg;
        }

        protected DeviceSwitchLeg(string name, LoadControlStationDevice parentDevice)
            : base(ObjectType.DeviceSwitchLeg, name, parentDevice)
        {
            // Nothing here.
        }
        #endregion

        #region Internal methods

        /// <summary>
        /// Creates a new switchleg from the information required to create this new object.
        /// </summary>
        /// <param name="name">Name of the switchleg.</param>
        /// <param name="parent">The parent device, which is the owner of this switchleg.</param>
        internal static DeviceSwitchLeg Create(string name, LoadControlStationDevice parent)
        {
            return new DeviceSwitchLeg(name, parent);
        }
        #endregion

        #region ParentChild Methods
        protected override void RaiseAssignedToPropertyChanges()
        {
            // Notifies AssignedTo on the parent device and on that device's own parent, marking
            // both dirty, so each level refreshes when this switch leg's assignment changes.
            BelridorParent.RaisePropertyChangeAndMarkDirty("AssignedTo");
            BelridorParent.BelridorParent.RaisePropertyChangeAndMarkDirty("AssignedTo");
        }

        /// <summary>
        /// Wraps the parent id in a lazy reference that is resolved through
        /// ControlStationDevice.Fetch.
        /// </summary>
        protected override void SetParent(uint? parentID)
        {
            /* We want to make sure that belridor parent always has concrete class value and not lazyloaded. */
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ControlStationDevice.Fetch));
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Get an assigned graphical object for this switch leg.
        /// </summary>
        /// <returns>Returns the assigned graphical object.</returns>
        public GraphicalDomainObjectBase GetAssignedGraphicalObject()
        {
            return ((LoadControlStationDevice)BelridorParent).GetAssignedGraphicalObject();
        }

        /// <summary>
        /// Gets a list of the graphical objects corresponding to this physical switch leg/drawbar.
        /// </summary>
        /// <returns>The list of <see cref="GraphicalDomainObjectBase"/>.</returns>
        public override List<GraphicalDomainObjectBase> GetAssignedGraphicalObjects()
        {
            // ToList builds a new list on each call, so a caller can add or remove items without
            // touching the device's own collection; the elements are the same objects.
            return ((LoadControlStationDevice)BelridorParent).GetAssignedGraphicalObjects().ToList();
        }

        /// <summary>
        /// Null when the parent does not implement IConnectableOwner, because of the as cast.
        /// </summary>
        public IConnectableOwner ConnectableOwner => BelridorParent as IConnectableOwner;

        public override bool CanBeDeletedExternally()
        {
            return false;
        }

        /// <summary>
        /// Builds a new one-element list on every read; a device switch leg offers only the Load
        /// output connection.
        /// </summary>
        public override IEnumerable<ConnectionType> ConnectionTypes => new List<ConnectionType> { (ConnectionType)OutputConnection.Load };
        #endregion

        #region Not Supported Methods
        /// <summary>
        /// Every assignment method in this region throws NotSupportedException, so callers must
        /// check the type before assigning links, link addresses, fixture groups or
        /// switch-leg-group associations.
        /// </summary>
        public override void AssignFixtureGroup(FixtureGroup fixtureGroup, FixtureAssignment fixtureAssignment)
        {
            throw new NotSupportedException();
        }

        internal override void AssignSwitchLegGroupSwitchLegAssociation(SwitchLegGroupSwitchLegAssociation switchLegGroupAssociation)
        {
            throw new NotSupportedException();
        }

        public override void AssignSwitchLegToLink(Link link, uint? addressOnLink)
        {
            throw new NotSupportedException();
        }

        public override void AssignToLink(Link link)
        {
            throw new NotSupportedException();
        }

        public override void AssignToLink(Link link, uint? addressOnLink)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region Compiler Methods

        public override void CompileProcessorsToTransferTo()
        {
            // Only add to map so that it gets transferred to all processors.  All data transferred interprocessor in the device tab or if processor changed in command/undo.
            Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(Id);
        }
        #endregion
    }
}
