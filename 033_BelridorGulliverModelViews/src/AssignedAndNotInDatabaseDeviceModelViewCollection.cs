/*
 * Mirrors, in one flat list, the device nodes assigned to a link followed by the devices on that
 * link that are not in the database. The constructor fills the list once and then subscribes to
 * the source collections, so later adds and removes in either source are echoed here. Which
 * assigned-node collection is read and watched depends on whether the link's type is H48Q96.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
namespace Belridor.Gulliver.ModelViews
{
    public class AssignedAndNotInDatabaseDeviceModelViewCollection : ObservableCollection<ModelViewBase>
    {
        public AssignedAndNotInDatabaseDeviceModelViewCollection(LinkModelView linkModelView)
        {
            UpdateAssignedAndNotInDatabaseDeviceModelViewCollection(linkModelView);
            // Only one assigned-node collection is watched, chosen by link type, and it is the
            // same one read during the initial fill.
            if (linkModelView.LinkType == LinkType.H48Q96)
                linkModelView.AssignedDeviceNodesOnH48Q96Link.CollectionChanged += ModelViewCollection_CollectionChanged;
            else
                linkModelView.AssignedDeviceNodes.CollectionChanged += (sender, e) =>
                {
                    if (e.Action != NotifyCollectionChangedAction.Add)
                    {
                        ModelViewCollection_CollectionChanged(sender, e);
                        return;
                    }
                    foreach (ModelViewBase item in e.NewItems)
                        if (linkModelView.AssignedDeviceNodes.Any(linkNode => ReferenceEquals(linkNode, item) &&
                            linkNode.ActivatableParentModelView.IsActivationSupported))
                            Add(item);
                };
            linkModelView.NotInDatabaseDevices.CollectionChanged += ModelViewCollection_CollectionChanged;
        }

        /// <summary>
        /// Rebuilds from scratch with assigned nodes first and not-in-database devices after them.
        /// A null source is skipped rather than treated as an error.
        /// </summary>
        void UpdateAssignedAndNotInDatabaseDeviceModelViewCollection(LinkModelView linkModelView)
        {
            Clear();
            if (linkModelView.AssignedDeviceNodes != null)
            {
                if (linkModelView.LinkType == LinkType.H48Q96)
                {
                    foreach (var linkNode in linkModelView.AssignedDeviceNodesOnH48Q96Link)
                        Add(linkNode);
                }
                else
                {
                    // On links other than H48Q96, only nodes whose activatable parent supports
                    // activation are listed.
                    foreach (var linkNode in linkModelView.AssignedDeviceNodes.Where(linkNode =>
                        linkNode.ActivatableParentModelView.IsActivationSupported))
                        Add(linkNode);
                }
            }
            if (linkModelView.NotInDatabaseDevices != null)
            {
                foreach (var linkNode in linkModelView.NotInDatabaseDevices)
                    Add(linkNode);
            }
        }

        /// <summary>
        /// Added items are appended at the end whatever their source index, and removals are
        /// matched by reference. Replace, Move and Reset notifications change nothing here.
        /// </summary>
        protected void ModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    foreach (ModelViewBase item in e.NewItems)
                        Add(item);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    foreach (ModelViewBase item in e.OldItems)
                        Remove(item);
                    break;
            }
        }
    }
}
