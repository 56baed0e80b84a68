/*
 * Merges an area's control stations and sensors into one list ordered by CustomSortOrder, and
 * keeps each item's CustomSortOrder equal to its position. Every change path ends with
 * UpdateSortOrder, which renumbers the items 0 to Count - 1: a rebuild, a source collection
 * notification or an explicit UpdateIndexTo. Move notifications read the moved item's
 * CustomSortOrder as its target index, so that value must already hold the target when the move is
 * raised.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.ModelViews
{
    public class ControlStationSensorModelViewCollection : ObservableCollection<DomainObjectModelViewBase>
    {
        // The constructor the area's essential state calls: the area's control stations and sensors in
        // sorted order, kept in step with both collections.
        public ControlStationSensorModelViewCollection(AreaModelView areaModelView)
        {
            UpdateControlStationSensorModelViewCollection(areaModelView);
            if (areaModelView.ControlStationModelViewCollection != null)
            {
                areaModelView.ControlStationModelViewCollection.CollectionChanged += ModelViewCollection_CollectionChanged;
            }
            if (areaModelView.SensorModelViewCollection != null)
            {
                areaModelView.SensorModelViewCollection.CollectionChanged += ModelViewCollection_CollectionChanged;
            }
        }

        /// <summary>
        /// Collects control stations and then sensors into a temporary list, and copies them here
        /// in sorted order.
        /// </summary>
        void UpdateControlStationSensorModelViewCollection(AreaModelView areaModelView)
        {
            Clear();

            List<DomainObjectModelViewBase> origModelViews = new List<DomainObjectModelViewBase>();

            if (areaModelView.ControlStationModelViewCollection != null)
            {
                foreach (ControlStationModelView controlStationModelView in areaModelView.ControlStationModelViewCollection)
                {
                    origModelViews.Add(controlStationModelView);
                }
            }

            if (areaModelView.SensorModelViewCollection != null)
            {
                foreach (SensorBaseModelView sensorModelView in areaModelView.SensorModelViewCollection)
                {
                    origModelViews.Add(sensorModelView);
                }
            }

            // The default view of a plain List sorts only what the view enumerates, and
            // origModelViews itself keeps the order in which it was gathered.
            ICollectionView view = CollectionViewSource.GetDefaultView(origModelViews);

            SortDescription customSorting = new SortDescription("CustomSortOrder", ListSortDirection.Ascending);
            // In test mode the sorted copy is skipped entirely, so the collection stays empty
            // after Clear.
            if (!UtilityFunctions.IsInTestMode)
            {
                view.SortDescriptions.Add(customSorting);

                foreach (DomainObjectModelViewBase item in view)
                {
                    Add(item);
                }
            }

            UpdateSortOrder();
        }

        protected void ModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    foreach (DomainObjectModelViewBase item in e.NewItems)
                    {
                        Add(item);
                        // The new item's CustomSortOrder becomes its index at the end of the list.
                        // SensorModelView and SensorGroupModelView are both handled through
                        // SensorBaseModelView.
                        if (item is ControlStationModelView)
                        {
                            (item as ControlStationModelView).CustomSortOrder = IndexOf(item);
                        }
                        else if (item is SensorModelView || item is SensorGroupModelView)
                        {
                            (item as SensorBaseModelView).CustomSortOrder = IndexOf(item);
                        }
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    DeleteItem(e);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:

                    // Each moved item goes to the index stored in its own CustomSortOrder. For
                    // example, an item at index 3 whose CustomSortOrder is 1 is moved to index 1,
                    // and the renumbering below then rewrites every value to match the new
                    // positions.
                    foreach (DomainObjectModelViewBase item in e.NewItems)
                    {
                        int newCustomSortIndex = 0;
                        if (item is ControlStationModelView)
                        {
                            newCustomSortIndex = (item as ControlStationModelView).CustomSortOrder;
                        }
                        else if (item is SensorModelView || item is SensorGroupModelView)
                        {
                            newCustomSortIndex = (item as SensorBaseModelView).CustomSortOrder;
                        }
                        Move(IndexOf(item), newCustomSortIndex);
                    }
                    break;
            }
            UpdateSortOrder();
        }

        /// <summary>
        /// Sets each control station's and sensor's CustomSortOrder to its current index, while
        /// items of any other type keep their value.
        /// </summary>
        void UpdateSortOrder()
        {
            foreach (DomainObjectModelViewBase item in this)
            {
                if (item is ControlStationModelView)
                {
                    (item as ControlStationModelView).CustomSortOrder = IndexOf(item);
                }
                else if (item is SensorModelView || item is SensorGroupModelView)
                {
                    (item as SensorBaseModelView).CustomSortOrder = IndexOf(item);
                }
            }
        }

        protected void DeleteItem(NotifyCollectionChangedEventArgs e)
        {
            foreach (DomainObjectModelViewBase item in e.OldItems)
            {
                Remove(item);
            }
        }

        /// <summary>
        /// Moves the model view to customSortOrder and then renumbers. The target must lie in 0 to
        /// Count - 1, or Move throws ArgumentOutOfRangeException. With four items and the model
        /// view at index 3, UpdateIndexTo(modelView, 0) moves it to the front, and the other items
        /// shift to 1, 2 and 3. A null or absent model view only triggers the renumbering.
        /// </summary>
        public void UpdateIndexTo(DomainObjectModelViewBase modelView, int customSortOrder)
        {
            if (modelView != null && Contains(modelView))
            {
                int oldIndex = IndexOf(modelView);
                if (oldIndex != customSortOrder)
                {
                    Move(oldIndex, customSortOrder);
                }

                if (modelView is ControlStationModelView)
                {
                    (modelView as ControlStationModelView).CustomSortOrder = customSortOrder;
                }
                else if (modelView is SensorModelView || modelView is SensorGroupModelView)
                {
                    (modelView as SensorBaseModelView).CustomSortOrder = customSortOrder;
                }
            }
            UpdateSortOrder();
        }
    }
}
