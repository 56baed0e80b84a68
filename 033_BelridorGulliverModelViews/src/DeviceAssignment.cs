/*
 * Represents one entry in a link's assignment list: either a device assignment tied to a
 * LinkModelView, or a divider entry that has neither. Assignment and AutoIndex raise change
 * notifications only when the value actually changes. BusNumber works out a one-based bus number
 * from the owning enclosure's link nodes and caches it.
 */
using System;
using System.Linq;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// View Model for a member of the HwLinkInfo names collection.  Can be an automatic assignment (a label that cannot be changed, e.g. FD2 assignment)
    /// or a custom assignment (a label that can be changed to the user's liking, e.g. dimmer)
    /// </summary>
    public class DeviceAssignment : ModelViewBase
    {
        private DeviceModelViewBase assignment;
        private bool isDivider;
        private uint? busNumber;
        private readonly LinkModelView linkModelView;
        private int autoIndex;
 
        public DeviceAssignment(DeviceModelViewBase assignment, LinkModelView linkModelView)
        {
            InitializeMyself();
            this.linkModelView = linkModelView;
            this.Assignment = assignment;
        }

        /// <summary>
        /// A divider entry leaves linkModelView and the assignment null; BusNumber returns null for
        /// it before touching the link.
        /// </summary>
        public DeviceAssignment(bool isDivider)
        {
            InitializeMyself();
            this.isDivider = isDivider;
        }

        public bool IsDivider
        {
            get
            {
                return isDivider;
            }
        }

        public DeviceModelViewBase Assignment
        {
            get
            {
                return assignment;
            }
            set
            {
                if (assignment != value)
                {
                    assignment = value;
                    OnPropertyChanged("Assignment");
                }
            }
        }

        public LinkModelView LinkModelView
        {
            get { return linkModelView; }
        }

        public uint? BusNumber
        {
            get
            {
                if (isDivider)
                {
                    return null;
                }

                // Computed once and cached, so a later reordering of the enclosure's link nodes
                // does not show here.
                if (!busNumber.HasValue)
                {
                    LinkNodeModelView linkNode = linkModelView.OwnerLinkNode;
                    // Only the enclosure's link nodes with the same LinkType are counted. For
                    // example, with three such nodes and this one second, index 1 gives bus 2. If
                    // the node is not found, IndexOf returns -1 and Convert.ToUInt32 throws
                    // OverflowException.
                    int index = ((DomainObjects.DomainDeviceBase)(linkNode.DomainObject.BelridorParent as EnclosureDevice))
                        .GetLinkNodes().Where(p => p.LinkType == linkNode.LinkType).ToList().IndexOf(linkNode.DomainObject as LinkNode);

                    busNumber = Convert.ToUInt32(index) + 1;
                }

                return busNumber;
            }
        }

        public int AutoIndex
        {
            get
            {
                return autoIndex;
            }
            set
            {
                if (autoIndex != value)
                {
                    autoIndex = value;
                    OnPropertyChanged("AutoIndex");
                }
            }
        }
    }
}
