/*
 * Written here: the collection builders that WiredDimmerAccessor and QedShadeAccessor call on the
 * first read of DeviceAssignmentCollection and that the first commit lacks. Each lists, link by
 * link, the devices on the enclosure devices' owned links in address order and the free slot a
 * link still has, in the shape their link-node change handlers keep up (a divider after each
 * link for the wired dimmers, one numbered flat list for the shades), and hooks those handlers,
 * which nothing else subscribes.
 */
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.ModelViews
{
    public partial class WiredDimmerAccessor
    {
        private void BuildDeviceAssignmentCollection()
        {
            foreach (LinkModelView link in OwnedLinks((EnclosureModelView)Data))
            {
                foreach (LinkNodeModelView linkNode in link.LinkNodeModelViewCollection.Where(p => !p.IsLinkOwner).OrderBy(p => p.AddressOnLink))
                {
                    deviceAssignmentCollection.Add(new DeviceAssignment(ModelViewCache.GetModelView<ControlStationDeviceModelView>((Infrastructure.DomainObjectFramework.IDomainObject)linkNode.DomainObject.BelridorParent), link));
                }
                if (link.LinkNodeModelViewCollection.Count - 1 < link.MaximumNumberOfDevices)
                {
                    deviceAssignmentCollection.Add(new DeviceAssignment(null, link));
                }
                deviceAssignmentCollection.Add(new DeviceAssignment(true));
                link.LinkNodeModelViewCollection.CollectionChanged += LinkNodeModelViewCollection_CollectionChanged;
            }
        }

        internal static IEnumerable<LinkModelView> OwnedLinks(EnclosureModelView enclosure)
        {
            return enclosure.DeviceModelViewCollection.OfType<EnclosureDeviceModelView>()
                .SelectMany(device => device.LinkNodeModelViewCollection.Where(p => p.IsLinkOwner && p.LinkAssignedTo != null))
                .Select(p => p.LinkAssignedTo);
        }
    }

    public partial class QedShadeAccessor
    {
        private void BuildDeviceAssignmentCollection()
        {
            foreach (LinkModelView link in WiredDimmerAccessor.OwnedLinks((EnclosureModelView)Data))
            {
                foreach (LinkNodeModelView linkNode in link.LinkNodeModelViewCollection.Where(p => !p.IsLinkOwner).OrderBy(p => p.AddressOnLink))
                {
                    deviceAssignmentCollection.Add(new DeviceAssignment(ModelViewCache.GetModelView<EnclosureDeviceModelView>((Infrastructure.DomainObjectFramework.IDomainObject)linkNode.DomainObject.BelridorParent), link));
                }
                if (link.LinkNodeModelViewCollection.Count - 1 < link.MaximumNumberOfDevices)
                {
                    deviceAssignmentCollection.Add(new DeviceAssignment(null, link));
                }
                link.LinkNodeModelViewCollection.CollectionChanged += LinkNodeModelViewCollection_CollectionChanged;
            }
            SetAutoNumberForDeviceAssignments();
        }
    }
}
