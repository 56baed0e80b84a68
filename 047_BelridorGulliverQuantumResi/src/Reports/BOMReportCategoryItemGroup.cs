/*
 * Groups the BOM report items of one category under a single three-state check mark, and uses the
 * checked items to filter report rows. AddReportItem and RemoveReportItem subscribe to or drop
 * each item's PropertyChanged events and then recompute the group state. Checking the group pushes
 * the value down to every item. A change on an item flows back up through
 * ChildBOMReportItem_PropertyChanged and UpdateCheckStateBasedOnChilds. Both directions share
 * suppressCheckStateUpdation, so neither echoes into the other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.DomainObjects.Reports;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class BOMReportCategoryItemGroup : IBOMReportItemGroup
    {
        #region Ctor
        public BOMReportCategoryItemGroup(bool isChecked, ReportControlCategoryTypeOptions groupEnumType)
        {
            this.groupEnumType = groupEnumType;
            this.isChecked = isChecked;
            this.Name = groupEnumType.GetDescription(ReportUtilities.ReportCultureInfo);       
        }
        #endregion

        #region IBOMReportItemGroup Members
        #region Private Fields
        private ReportControlCategoryTypeOptions groupEnumType;
        private SortableObservableCollection<IBOMReportItem> childReportItems;
        /// <summary>
        /// Set while the group is writing its own or its items' check state; OnIsCheckedChanges and
        /// UpdateCheckStateBasedOnChilds return at once while it is set.
        /// </summary>
        private bool suppressCheckStateUpdation = false;
        #endregion

        public bool? IsChecked
        {
            get
            {
                return isChecked;
            }
            set
            {
                // Only a real change goes on, so assigning the same value again raises nothing;
                // OnIsCheckedChanges runs first, so listeners to IsChecked see the items already
                // updated.
                if (isChecked != value)
                {
                    isChecked = value;
                    OnIsCheckedChanges();
                    OnPropertyChanged("IsChecked");
                }
            }
        }

        public string Name { get; protected set; }

        public SortableObservableCollection<IBOMReportItem> ChildReportItems
        {
            get 
            {
                if (childReportItems == null)
                    childReportItems = new SortableObservableCollection<IBOMReportItem>();
                return childReportItems;
            }
        }

        /// <summary>
        /// On an empty group this is false, while IsValidProductInOQT below is true, as Any and All
        /// give on an empty sequence.
        /// </summary>
        public bool IsSpecSheetUnavailable
        {
            get
            {
                return ChildReportItems.Any(p => p.IsSpecSheetUnavailable);
            }
        }

        public bool IsValidProductInOQT
        {
            get
            {
                return ChildReportItems.All(p => p.IsValidProductInOQT);
            }
        }

        private void OnIsCheckedChanges()
        {
            if (!suppressCheckStateUpdation)
            {
                // Null means mixed items and is only ever computed, so it is never copied down;
                // true or false is written to every item while the flag blocks the recompute each
                // item change would start.
                if (IsChecked.HasValue)
                {
                    suppressCheckStateUpdation = true;
                    foreach (IBOMReportItem childReportItem in ChildReportItems)
                        childReportItem.IsChecked = IsChecked;
                    suppressCheckStateUpdation = false;
                }
            }
        }

        /// <summary>
        /// Keeps a row only if an item whose Name equals its ModelNumber exists and is checked; a
        /// null or empty input gives an empty list. Rows follow item order: with items A, B, C
        /// checked and rows C, A, it returns A, C.
        /// </summary>
        public List<T> FilterReportData<T>(List<T> reportItems) where T : IReportItem
        {
            // Get the report Items.
            var list = new List<T>();
            if (reportItems != null && reportItems.Count > 0)
            {
                foreach(T reportItem in reportItems)
                {
                    var childItem = ChildReportItems.FirstOrDefault(child => child.Name.Equals(reportItem.ModelNumber));
                    if (childItem != null)
                    {
                        if (childItem.IsChecked.HasValue && childItem.IsChecked.Value)
                            list.Add(reportItem);
                    }
                }
            }

            // Sort the list in the order sequence present in the group.
            return list.OrderBy(reportItem => ChildReportItems.IndexOf(ChildReportItems.First(child => child.Name.Equals(reportItem.ModelNumber)))).ToList();
        }

        /// <summary>
        /// Removing before adding means hooking an item twice still leaves one handler; items
        /// without INotifyPropertyChanged are skipped.
        /// </summary>
        private void HookUnHookPropertyChange(IBOMReportItem bomReportItem, bool isOnlyUnhookEventHandler)
        {
            INotifyPropertyChanged notifyPropertyChanged = bomReportItem as INotifyPropertyChanged;
            if (notifyPropertyChanged != null)
            {
                notifyPropertyChanged.PropertyChanged -= ChildBOMReportItem_PropertyChanged;
                if (!isOnlyUnhookEventHandler)
                    notifyPropertyChanged.PropertyChanged += ChildBOMReportItem_PropertyChanged;
            }
        }

        protected virtual void ChildBOMReportItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A check change on an item recomputes the group state and raises IsDirty; the two
            // flag properties are raised again because the group's values derive from its items.
            if (e.PropertyName == "IsChecked")
            {
                UpdateCheckStateBasedOnChilds();
                OnPropertyChanged("IsDirty");
                return;
            }
            if (e.PropertyName == "IsSpecSheetUnavailable" || e.PropertyName == "IsValidProductInOQT")
                OnPropertyChanged(e.PropertyName);
        }

        /// <summary>
        /// Returns at once while the group pushes its own value down, and setting the flag keeps
        /// the IsChecked assignment below from pushing back. An empty group becomes true; items
        /// true, false, or any null item, give null.
        /// </summary>
        private void UpdateCheckStateBasedOnChilds()
        {
            if (!suppressCheckStateUpdation)
            {
                suppressCheckStateUpdation = true;
                if (ChildReportItems.All(child => child.IsChecked.HasValue && child.IsChecked.Value == true))
                    IsChecked = true;
                else if (ChildReportItems.All(child => child.IsChecked.HasValue && child.IsChecked.Value == false))
                    IsChecked = false;
                else
                    IsChecked = null;
                suppressCheckStateUpdation = false;
            }
        }

        private bool? isChecked = null;

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region IBOMReportItem Members
        public void AddReportItem(IBOMReportItem reportItem)
        {
            if (!ChildReportItems.Contains(reportItem))
            {
                // A new item takes the group's value, or true when the group is mixed or unset,
                // before it is hooked, so this raises no event to the group.
                var checkstate = this.IsChecked.HasValue ? this.IsChecked.Value : true;
                reportItem.IsChecked = checkstate;
                HookUnHookPropertyChange(reportItem, isOnlyUnhookEventHandler: false);
                this.ChildReportItems.Add(reportItem);

                //Since MECA Items group has only one report to display in "other components section", sorting by Name is not required.
                if(Category != ReportControlCategoryTypeOptions.MECAItemBomDescriptionItemsGroup)
                    this.childReportItems.Sort(p => p.Name, new SimpleOrdinalStringComparer());
                // A group that starts null with no items becomes true once its first item joins.
                UpdateCheckStateBasedOnChilds();
                this.OnPropertyChanged("IsSpecSheetUnavailable");
                this.OnPropertyChanged("IsValidProductInOQT");
            }
        }

        public void RemoveReportItem(IBOMReportItem reportItem)
        {
            if (ChildReportItems.Contains(reportItem))
            {
                // Unhooked first, so the removed item no longer updates this group; the state is
                // then recomputed from the remaining items.
                HookUnHookPropertyChange(reportItem, isOnlyUnhookEventHandler: true);
                this.ChildReportItems.Remove(reportItem);
                UpdateCheckStateBasedOnChilds();
                this.OnPropertyChanged("IsSpecSheetUnavailable");
                this.OnPropertyChanged("IsValidProductInOQT");
            }
        }

        /// <summary>
        /// Iterates a copy while unhooking, then empties the collection; unlike RemoveReportItem,
        /// it neither recomputes IsChecked nor raises notifications.
        /// </summary>
        public void CleanUp()
        {
            foreach (IBOMReportItem reportItem in ChildReportItems.ToList())
            {
                HookUnHookPropertyChange(reportItem, isOnlyUnhookEventHandler: true);
            }
            ChildReportItems.Clear();
        }

        public ReportControlCategoryTypeOptions Category 
        { 
            get
            {
                return groupEnumType;
            }
        }

        public BOMReportType Type
        {
            get { return BOMReportType.ItemGroup; }
        }
        #endregion

    }
}
