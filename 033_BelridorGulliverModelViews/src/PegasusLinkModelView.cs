/*
 * Presents a wireless link and the devices assigned to it. The assigned-device list is built
 * lazily from the parent views of the link nodes that are not the link owner. After that, add and
 * remove events on the link node collection keep the list in step and announce AssignedSmartLamps.
 * The channel setter ignores null and unchanged values and raises its notification asynchronously
 * at render priority. Node assignment is passed straight to the domain link.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Threading;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.ModelViews
{
    public class PegasusLinkModelView : LinkModelView
    {
      
        public PegasusLink PegasusLink
        {
            get
            {
                return (PegasusLink)DomainObject;
            }
        }

        ObservableModelViewCollection<AssignableObjectModelViewBase> assignedPegasusDevices;

        public ObservableModelViewCollection<AssignableObjectModelViewBase> AssignedPegasusDevices
        {
            get
            {
                if (assignedPegasusDevices == null)
                {
                    // The field stays null until the first read, so collection-change handling
                    // skips updating it until then. The first read builds the list from the nodes
                    // current at that time.
                    LazyLoadForAssignedPegasusDevices();
                }

                return assignedPegasusDevices;
            }
        }

        public IEnumerable<SmartLampModelView> AssignedSmartLamps
        {
            get
            {
                // Filters the assigned devices to smart lamps on each read. Reading this also
                // triggers the lazy build.
                return AssignedPegasusDevices.OfType<SmartLampModelView>();
            }
        }

        public override uint MaximumNumberOfDevices
        {
            get { return Link.GetMaximumNumberOfLinkNodes(); }
        }

        public byte? Channel
        {
            get { return PegasusLink.Channel; }
            // Null writes are ignored, so the channel cannot be cleared through this setter. An
            // equal value writes nothing and raises nothing.
            set { if (value.HasValue)
                {
                    if (Channel != value)
                    {
                        PegasusLink.Channel = value;
                        RaisePropertyChangedEventAsync("Channel", DispatcherPriority.Render);
                    }
                }
            }
        }

        protected override void LinkNodeModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            base.LinkNodeModelViewCollection_CollectionChanged(sender, e);

            // Only the first entry of NewItems or OldItems is read. Actions other than Add and
            // Remove leave the list as it is.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // The new node's parent view is added only if it is an
                    // AssignableObjectModelViewBase, the node is not the link owner and the list
                    // is already built. The AssignedSmartLamps change is raised in either case.
                    AssignableObjectModelViewBase pegasusDeviceToAdd = (e.NewItems[0] as LinkNodeModelView).ParentModelView as AssignableObjectModelViewBase;
                    if (pegasusDeviceToAdd != null && assignedPegasusDevices != null && !(e.NewItems[0] as LinkNodeModelView).IsLinkOwner)
                    {
                        assignedPegasusDevices.Add(pegasusDeviceToAdd);
                    }
                    RaisePropertyChangedEvent("AssignedSmartLamps");
                    break;

                case NotifyCollectionChangedAction.Remove:
                    AssignableObjectModelViewBase pegasusDeviceToDelete = (e.OldItems[0] as LinkNodeModelView).ParentModelView as AssignableObjectModelViewBase;
                    if (pegasusDeviceToDelete != null && assignedPegasusDevices != null)
                    {
                        assignedPegasusDevices.Remove(pegasusDeviceToDelete);
                    }
                    RaisePropertyChangedEvent("AssignedSmartLamps");
                    break;
            }
        }

        public override void AssignLinkNode(LinkNodeModelView linkNodeModelView, bool isSingleDinModuleAssignedOnLink = false)
        {
            Link.AssignLinkNode(linkNodeModelView.LinkNode);
        }

        #region LazyLoadingForOldTaggedObjects
        private void LazyLoadForAssignedPegasusDevices()
        {
            assignedPegasusDevices = new ObservableModelViewCollection<AssignableObjectModelViewBase>();
            // Nodes flagged IsLinkOwner are excluded, and any parent view that is not an
            // AssignableObjectModelViewBase is dropped.
            LinkNodeModelViewCollection.Where(linkNode => !linkNode.IsLinkOwner).Select(ln => ln.ParentModelView).OfType<AssignableObjectModelViewBase>().ForEach(
                device => assignedPegasusDevices.Add(device));
        }
        #endregion
    }
}
