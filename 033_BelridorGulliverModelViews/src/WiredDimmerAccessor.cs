/*
 * Lists the control-station devices wired to an enclosure's links as one flat collection, grouped
 * by link. A divider entry follows each group, and while the link has a free slot the group ends
 * with an empty placeholder. The collection is built on first read and then kept current by a
 * handler for link-node changes. That handler places entries by address, removes or restores the
 * placeholder as a link fills or frees, and refreshes the assigned count.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ModelViews
{
    public partial class WiredDimmerAccessor : InputOutputAccessor
    {
        /// <summary>
        /// A fixed cap of 48 devices per panel, exposed through MaximumMaestros.
        /// </summary>
        const int MaxMestrosOnPanel = 48;

        #region Constructors

        /// <summary>
        ///  Gathers information for a specific branch of the PanelModelView tree and processes its information if a PropertyValue changes.
        /// </summary>
        /// <param name="enclosure">The enclosure to which the branch of the tree belongs.</param>
        /// <param name="optionType">The type of the specific branch in the PanelModelView that is selected.</param>
        public WiredDimmerAccessor(EnclosureModelView enclosure, InputOutputOptionType optionType) : base(optionType)
        {
            Data = enclosure;
            CanShowCustomizeColumnLink = false;
        }

        #endregion

        #region Properties

        public int MaximumMaestros
        {
            get { return MaxMestrosOnPanel; }
        }

        public int AssignedMaestros
        {
            get { return DeviceAssignmentCollection.Where(p => p.Assignment != null).Count(); }
        }

        private ObservableCollection<DeviceAssignment> deviceAssignmentCollection;
        public ObservableCollection<DeviceAssignment> DeviceAssignmentCollection
        {
            get 
            {
                // Built on first read. The change handler writes to the field directly, so it
                // expects this getter to have run first.
                if (deviceAssignmentCollection == null)
                {
                    deviceAssignmentCollection = new ObservableCollection<DeviceAssignment>();

                    BuildDeviceAssignmentCollection();
                }
                return deviceAssignmentCollection; 
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Handles only the first new or old item of each change; other actions leave the list as
        /// it is.
        /// </summary>
        private void LinkNodeModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            LinkNodeModelView linkNode;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        linkNode = (LinkNodeModelView)e.NewItems[0];
                        LinkModelView link = linkNode.LinkAssignedTo;
                        LinkNodeModelView ownerLinkNodeMV = link.OwnerLinkNode;
                        // ownerIndex is the position of this link's owner node among the enclosure
                        // device's link nodes of the same type, which is also the number of the
                        // link's group in the list.
                        int ownerIndex = ((ownerLinkNodeMV.DomainObject.BelridorParent as EnclosureDevice).GetLinkNodes().Where(p => p.LinkType.Equals(linkNode.LinkType)).ToList()).IndexOf(ownerLinkNodeMV.DomainObject as LinkNode);

                        DeviceAssignment deviceAssignment = new DeviceAssignment(ModelViewCache.GetModelView<ControlStationDeviceModelView>((IDomainObject)linkNode.DomainObject.BelridorParent), link);

                        List<DeviceAssignment> dividers = deviceAssignmentCollection.Where(p => p.IsDivider).ToList();

                        // Addresses start at 1, so in the first group address 3 goes to position
                        // 2. For a later group, counting starts after the preceding divider: with
                        // that divider at position 5, address 2 goes to position 7.
                        int insertIndex = (int)linkNode.AddressOnLink.Value - 1;

                        if (ownerIndex > 0)
                        {
                            insertIndex = deviceAssignmentCollection.IndexOf(dividers[ownerIndex - 1]) + (int)linkNode.AddressOnLink.Value;
                        }

                        deviceAssignmentCollection.Insert(insertIndex, deviceAssignment);

                        // The node count includes the owner, so with a limit of 4 devices a count
                        // of 5 means the link just became full. Its placeholder, the entry just
                        // before the group's divider, is then removed.
                        if (link.LinkNodeModelViewCollection.Count - 1 == link.MaximumNumberOfDevices)
                        {
                            int indexForRemove = deviceAssignmentCollection.IndexOf(dividers[ownerIndex]) - 1;
                            deviceAssignmentCollection.RemoveAt(indexForRemove);
                        }

                        // Raised after each change so that bindings to the assigned count refresh.
                        OnPropertyChanged("AssignedMaestros");                        
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    {
                        linkNode = (LinkNodeModelView)e.OldItems[0];

                        // Finds the entry by the Id of the removed node's parent; First throws if
                        // no entry matches.
                        DeviceAssignment deviceAssignmentForRemove = this.deviceAssignmentCollection.Where(p => p.Assignment != null && p.Assignment.Id == linkNode.ParentModelView.Id).ToList().First();
                        
                        int devicesInLink = deviceAssignmentForRemove.LinkModelView.LinkNodeModelViewCollection.Where(p => !p.IsLinkOwner).Count();
                        
                        deviceAssignmentCollection.Remove(deviceAssignmentForRemove);

                        // A remaining count one below the limit means the link has just gone from
                        // full to one free slot. An empty placeholder is then put back just before
                        // the link's divider; with a limit of 4, this happens when 3 devices
                        // remain.
                        if (devicesInLink == deviceAssignmentForRemove.LinkModelView.MaximumNumberOfDevices - 1)
                        {
                            List<DeviceAssignment> dividers = deviceAssignmentCollection.Where(p => p.IsDivider).ToList();
                            LinkNodeModelView ownerLinkNodeMV = deviceAssignmentForRemove.LinkModelView.OwnerLinkNode;
                            int index = (ownerLinkNodeMV.DomainObject.BelridorParent as EnclosureDevice).GetLinkNodes().Where(p => p.LinkType.Equals(linkNode.LinkType)).ToList().IndexOf(ownerLinkNodeMV.DomainObject as LinkNode);

                            int insertIndex = deviceAssignmentCollection.IndexOf(dividers[index]);

                            DeviceAssignment deviceAssignment = new DeviceAssignment(null, deviceAssignmentForRemove.LinkModelView);

                            deviceAssignmentCollection.Insert(insertIndex, deviceAssignment);
                        }

                        OnPropertyChanged("AssignedMaestros");
                    }
                    break;
                default:
                    break;
            }
        }

        protected override void InitializeInputOutputOptions()
        {
        }

        public override object Data { get; protected set; }

        #endregion
    }
}
