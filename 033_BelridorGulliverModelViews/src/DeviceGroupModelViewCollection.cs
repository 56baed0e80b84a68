/*
 * Presents an area's enclosures and control stations as one list, with all enclosures first and
 * the control stations after them. Both area collections raise changes into the same handler, and
 * each event's indices are relative to its own source, so control station indices are shifted by
 * EnclosureCount before this list is touched. Adds select the new model view and moves select the
 * moved one. Removing the selected item moves the selection to a neighbour.
 */
using System;
using System.Collections.Specialized;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Represents the collection of device groups - Enclosures and Station children
    /// </summary>
    public class DeviceGroupModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<ProjectDomainObjectBase, DeviceGroupModelViewBase>
    {
        #region Internal Data
        /// <summary>
        /// Flags if the collection is fully loaded
        /// </summary>
        private bool isLoadingComplete;

        #endregion Internal Data

        #region Properties

        /// <summary>
        /// Gets the Area ModelView that contains this instance
        /// </summary>
        public AreaModelView ParentAreaModelView { get { return (AreaModelView)OwnerOfCollection; } }

        /// <summary>
        /// Gets the count of Enclosures in this collection
        /// </summary>
        public int EnclosureCount
        {
            // Reads the area's live enclosure count, so the offset reflects the source after the
            // change being handled. The count reads as 0 until the constructor finishes, so any
            // offset computed during base construction is 0.
            get
            {
                if (isLoadingComplete)
                    return ParentAreaModelView.Area.ObservableEnclosures.Count;
                return 0;
            }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="DeviceGroupModelViewCollection"/> class
        /// </summary>
        /// <param name="deviceGroupCollection">Collection of device groups - containing Enclosures and Stations</param>
        /// <param name="areaModelView">Parent area ModelView</param>
        public DeviceGroupModelViewCollection(BelridorObservableReadOnlyCollection<ProjectDomainObjectBase> deviceGroupCollection, AreaModelView areaModelView)
            :
                this(deviceGroupCollection, areaModelView, true)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="DeviceGroupModelViewCollection"/>
        /// </summary>
        public DeviceGroupModelViewCollection(BelridorObservableReadOnlyCollection<ProjectDomainObjectBase> deviceGroupCollection, AreaModelView areaModelView, bool loadCollection)
            :
            base(deviceGroupCollection, areaModelView, loadCollection)
        {
            //Subscribe to Control Station and Enclosure event
            areaModelView.Area.ObservableControlStations.CollectionChanged += DomainObjectObservableCollection_CollectionChanged;
            areaModelView.Area.ObservableEnclosures.CollectionChanged += DomainObjectObservableCollection_CollectionChanged;
            // This flag is set last, after both subscriptions, and from then on the enclosure
            // offset applies.
            isLoadingComplete = true;
        }
        #endregion Constructors

        /// <summary>
        /// In a multi-item add, every item is inserted at the same NewStartingIndex, and only the
        /// last model view created is selected.
        /// </summary>
        protected override void DomainObjectObservableCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:

                DeviceGroupModelViewBase newModelView=null;
                foreach (ProjectDomainObjectBase newlyAddedDomainObject in e.NewItems)
                {
                    newModelView = InsertItemAt(e.NewStartingIndex, newlyAddedDomainObject);
                }

                SelectedItem = newModelView;
                break;

                case NotifyCollectionChangedAction.Remove:
                DeleteItem(e);
                break;

                case NotifyCollectionChangedAction.Move:

                // Only items whose exact runtime type is ControlStation get the offset. For
                // example, with 2 enclosures a station moving from 0 to 1 becomes Move(2, 3), and
                // this[3] is selected.
                if (e.OldItems != null && e.OldItems.Count > 0 && e.OldItems[0].GetType() == typeof(ControlStation))
                {
                    //Area Listing orders Enclosures followed by Control Stations
                    Move(EnclosureCount + e.OldStartingIndex, EnclosureCount + e.NewStartingIndex);
                    SelectedItem = this[EnclosureCount + e.NewStartingIndex];
                }
                else
                {
                    Move(e.OldStartingIndex, e.NewStartingIndex);
                    SelectedItem = this[e.NewStartingIndex];
                }
                break;
            }
            return;
        }

        /// <summary>
        /// Translates a source index into a list index. With 3 enclosures, a control station added
        /// at source index 1 is inserted at 4, while enclosures keep their own index.
        /// </summary>
        protected override DeviceGroupModelViewBase InsertItemAt(int index, ProjectDomainObjectBase domainObject)
        {
            if (domainObject is ControlStation)
            {
                index += EnclosureCount;
            }
            return base.InsertItemAt(index, domainObject);
        }

        /// <summary>
        /// Returns null for any object that is neither an Enclosure nor a ControlStation.
        /// </summary>
        protected override DeviceGroupModelViewBase InstantiateModelView(ProjectDomainObjectBase domainObject)
        {
            DeviceGroupModelViewBase newModelView = null;
            if (domainObject is Enclosure)
            {
                newModelView = GetModelView<EnclosureModelView>(domainObject);
            }
            else if (domainObject is ControlStation)
            {
                newModelView = GetModelView<ControlStationModelView>(domainObject);
            }

            return newModelView;
        }

        /// <summary>
        /// Only the first removed item decides the index, and one item is removed per event. An
        /// item of any other type maps to index 0.
        /// </summary>
        protected override void DeleteItem(NotifyCollectionChangedEventArgs e)
        {
            int index = 0;
            if (e.OldItems[0] is Enclosure)
                index = e.OldStartingIndex;
            else if (e.OldItems[0] is ControlStation)
                index = e.OldStartingIndex + EnclosureCount;

            // If the removed item is selected, the selection moves to the previous item. It moves
            // to Items[1] when the first item is removed, or to null when that item is the only
            // one.
            if (Items[index] == SelectedItem)
            {
                if (Count == 1)
                {
                    SelectedItem = null;
                }
                else
                {
                    if (index == 0)
                        SelectedItem = Items[1];
                    else
                        SelectedItem = Items[index - 1];
                }
            }

            // The cached model view is dropped only when the item is flagged deleted, so a removed
            // item that is not deleted keeps its cache entry.
            if(Items[index].IsDeleted)
            {
                ModelViewCache.Remove(Items[index]);
            }
            
            RemoveAt(index);           
        }
    }
}
