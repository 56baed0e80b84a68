/*
 * Mirrors the checked report control categories into a saved application preference and filters
 * report rows by them. Each category group's IsChecked change sets or clears its flag in
 * SelectedReportControlCategoryTypeOption, and that setter writes the preference back.
 * SyncAndFilterReportData groups incoming rows by category, prunes and refills the shared
 * ReportItemCache, and returns rows ordered by category position. The cache's update event,
 * handled in OnReportItemCacheUpdated, keeps each group's child items in step. The category list
 * is built lazily on first access, and OnCleanUp unhooks and cleans every group.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public abstract class ReportDataSyncManager<T>
         : Singleton<T>, INotifyPropertyChanged
        where T : ReportDataSyncManager<T>
    {
        private ObservableCollection<IBOMReportItemGroup> availableControlCategories;
        private ReportControlCategoryTypeOptions selectedReportControlCategoryTypeOption;
        private List<string> filteredModelNumbers = new List<string>();

        protected ReportDataSyncManager()
        {
            // Restores the saved selection; if no preference exists the field keeps the enum's
            // default value. The cache subscription made next is detached when the cache's own
            // OnCleanUp runs.
            PreferenceDomainObjectBase preferenceItem = GetSelectedReportControlCategoryTypeOptionFromPreference();
            if (preferenceItem != null) selectedReportControlCategoryTypeOption = (ReportControlCategoryTypeOptions)preferenceItem.PreferenceValue;
            //Subscribe ReportItemCacheUpdated event
            Singleton<ReportItemCache>.Instance.ReportItemCacheUpdated += OnReportItemCacheUpdated;
        }

        public ObservableCollection<IBOMReportItemGroup> AvailableControlCategories
        {
            get
            {
                // The list is built on first read, so the groups reflect whatever selection is
                // saved at that moment.
                if (this.availableControlCategories == null) this.InitializeCategories();
                return this.availableControlCategories;
            }

            protected set
            {
                availableControlCategories = value;
            }
        }

        public ReportControlCategoryTypeOptions SelectedReportControlCategoryTypeOption
        {
            get { return selectedReportControlCategoryTypeOption; }
            // In the shown class only BOMReportItem_PropertyChanged changes the selection. The
            // preference is written and the change is raised only when the value actually differs.
            private set
            {
                if (this.selectedReportControlCategoryTypeOption != value)
                {
                    this.selectedReportControlCategoryTypeOption = value;
                    this.SetSelectedReportControlCategoryTypeOptionFromPreference();
                    OnPropertyChanged("SelectedReportControlCategoryTypeOption");
                }
            }
        }

        public List<string> FilteredModelNumbers
        {
            get
            {
                return this.filteredModelNumbers;
            }
        }

        public PreferenceDomainObjectBase GetSelectedReportControlCategoryTypeOptionFromPreference()
        {
            return Singleton<PreferenceManager>.Instance.GetPreference(Infrastructure.Utilities.PreferenceInfoType.SelectedReportControlCategoryOptions, PreferenceTypes.Application);
        }

        public void SetSelectedReportControlCategoryTypeOptionFromPreference()
        {
            Singleton<PreferenceManager>.Instance.SetPreferenceValue(Infrastructure.Utilities.PreferenceInfoType.SelectedReportControlCategoryOptions, PreferenceTypes.Application, (long)this.SelectedReportControlCategoryTypeOption);
        }

        /// <summary>
        /// Returns only rows whose category has an available group, ordered by group position
        /// rather than input order: rows of the groups at indexes 2 and 0 come back with index 0's
        /// rows first. It also rewrites FilteredModelNumbers and brings the cache and each group's
        /// children in line with the rows.
        /// </summary>
        internal List<TReportItem> SyncAndFilterReportData<TReportItem>(List<TReportItem> reportItems) where TReportItem : IReportItem
        {
            SortedDictionary<int, List<TReportItem>> itemsFilteredByCategory = new SortedDictionary<int, List<TReportItem>>();
            List<BOMReportCategoryItemGroup> availableReportCategoryItems = AvailableControlCategories.OfType<BOMReportCategoryItemGroup>().ToList();
            List<BOMReportCategoryItemGroup> usedReportCategories = new List<BOMReportCategoryItemGroup>();

            foreach (var categoryAndItemMap in reportItems.GroupBy(item => item.ReportControlCategoryTypeOption))
            {
                // Rows whose category has no group are skipped and never reach the result.
                var category = availableReportCategoryItems.FirstOrDefault(category => category.Category.Equals(categoryAndItemMap.Key));
                if (category == null) continue;
                usedReportCategories.Add(category);
                var itemsInCategory = categoryAndItemMap.ToList();

                //Cleanup
                foreach (var item in category.ChildReportItems.ToList().Where(item => !itemsInCategory.Any(i => i.ModelNumber == item.Name)))
                {
                    // ChildReportItems is copied with ToList because removing from the cache
                    // raises ReportItemCacheUpdated, and its handler removes the item from this
                    // same collection while the loop is still walking it.
                    Singleton<ReportItemCache>.Instance.RemoveReportItem(category.Category, item.Name); //Removing items that are not in the list from grid view
                }

                //Fetch from cache
                foreach (var item in itemsInCategory)
                {
                    // A cached item is added to the group directly, and only its spec-sheet flag
                    // is refreshed from the current row.
                    var bomReportItem = Singleton<ReportItemCache>.Instance.GetReportItem(category.Category, item.ModelNumber);
                    if (bomReportItem != null)
                    {
                        if (item is SpecSheetsCoverItem && bomReportItem is BOMReportModelNumberItem)
                            ((BOMReportModelNumberItem)bomReportItem).IsSpecSheetUnavailable = ((ISpecSheetsCoverItem)item).IsSpecSheetUnavailable;
                        category.AddReportItem(bomReportItem); //Add cached item to current grid view
                    }
                    else
                    {
                        // A new model number is only put into the cache. The cache's add event
                        // then reaches OnReportItemCacheUpdated, which adds the item to this
                        // group.
                        var bomReportModelNumberItem = new BOMReportModelNumberItem(item.ModelNumber);
                        if (item is SpecSheetsCoverItem)
                        {
                            bomReportModelNumberItem.IsSpecSheetUnavailable = (item as SpecSheetsCoverItem).IsSpecSheetUnavailable;
                        }
                        Singleton<ReportItemCache>.Instance.AddReportItem(category.Category, bomReportModelNumberItem); //Add and cache non-existent item 
                    }
                }

                // Keying by the group's index makes the SortedDictionary yield categories in list
                // order. FilterReportData decides which of the category's rows survive.
                itemsFilteredByCategory.Add(availableReportCategoryItems.IndexOf(category), category.FilterReportData(itemsInCategory));
            }

            //Unused Categories
            var uncategorisedReportItems = availableReportCategoryItems.Except(usedReportCategories);
            // Groups that received no rows in this pass are cleaned up.
            foreach (var item in uncategorisedReportItems) item.CleanUp();

            var filteredReportData = itemsFilteredByCategory.SelectMany(item => item.Value).ToList();

            // The same list instance is refilled, so callers holding FilteredModelNumbers see the
            // new contents.
            this.filteredModelNumbers.Clear();
            this.filteredModelNumbers.AddRange(filteredReportData.Select(item => item.ModelNumber));
            return filteredReportData;
        }

        internal void SelectAllCategories()
        {
            // Each IsChecked change that a group reports flows through
            // BOMReportItem_PropertyChanged into the selection flags and the preference.
            foreach (IBOMReportItemGroup item in AvailableControlCategories)
            {
                item.IsChecked = true;
            }
         
        }
    
        internal void DeSelectAllCategories()
        {
            foreach (IBOMReportItemGroup item in AvailableControlCategories)
            {
                item.IsChecked = false;
            }
         
        }

        protected void HookUnHookPropertyChange(IBOMReportItemGroup bomReportItem, bool isOnlyUnhookEventHandler)
        {
            // The handler is always detached first, so repeated calls with false never leave a
            // double subscription, and true only detaches. Groups that do not implement
            // INotifyPropertyChanged are ignored.
            INotifyPropertyChanged notifyPropertyChanged = bomReportItem as INotifyPropertyChanged;

            if (notifyPropertyChanged != null)
            {
                notifyPropertyChanged.PropertyChanged -= this.BOMReportItem_PropertyChanged;
                if (!isOnlyUnhookEventHandler)
                {
                    notifyPropertyChanged.PropertyChanged += this.BOMReportItem_PropertyChanged;
                }
            }
        }

        protected virtual void BOMReportItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsChecked")
            {
                BOMReportCategoryItemGroup reportGroup = sender as BOMReportCategoryItemGroup;
                if(reportGroup != null)
                {
                    // A null IsChecked counts as checked. The group's flag is OR-ed in or masked
                    // out: with A|B selected, unchecking B leaves A.
                    if (!reportGroup.IsChecked.HasValue || reportGroup.IsChecked.Value)
                    {
                        SelectedReportControlCategoryTypeOption |= reportGroup.Category;
                    }
                    else
                    {
                        SelectedReportControlCategoryTypeOption &= ~reportGroup.Category;
                    }
                }
            }

            // Every child property change, checked or not, is re-raised under the same name from
            // this manager.
            this.OnPropertyChanged(e.PropertyName);
        }

        protected override void OnCleanUp()
        {
            base.OnCleanUp();
            // Groups are unhooked before CleanUp so they no longer drive the selection. Nothing
            // happens if the list was never built.
            if (availableControlCategories != null)
            {
                foreach (IBOMReportItemGroup group in this.availableControlCategories)
                {
                    this.HookUnHookPropertyChange(group, true);
                    group.CleanUp();
                }
            }
        }

        internal void InitializeCategories()
        {
            this.AvailableControlCategories = new ObservableCollection<IBOMReportItemGroup>();

            foreach (ReportControlCategoryTypeOptions category in BomControlCategoryFamilyTypesMapInfo.AvailableControlCategories)
            {
                bool isChecked = false;
                // A category starts checked when any of its bits overlap the saved selection.
                if ((this.SelectedReportControlCategoryTypeOption & category) != ReportControlCategoryTypeOptions.None)
                {
                    isChecked = true;
                }

                IBOMReportItemGroup group = new BOMReportCategoryItemGroup(isChecked, category);
                this.HookUnHookPropertyChange(group, false);
                this.availableControlCategories.Add(group);
            }
        }

        /// <summary>
        /// Mirrors cache additions and removals into the group with the same category. Events for
        /// categories with no group are ignored.
        /// </summary>
        private void OnReportItemCacheUpdated(IBOMReportItem item, ReportControlCategoryTypeOptions category, bool isAdded)
        {
            //Refresh grid
            var targetCategory = this.AvailableControlCategories.OfType<BOMReportCategoryItemGroup>().FirstOrDefault(group => group.Category == category);
            if (targetCategory != null)
            {
                if (isAdded && !targetCategory.ChildReportItems.Contains(item))
                {
                    targetCategory.AddReportItem(item);
                    // Returning here keeps a fresh add from reaching the removal check below.
                    return;
                }

                if (targetCategory.ChildReportItems.Contains(item))
                {
                    targetCategory.RemoveReportItem(item);
                }
            }
        }
        public void InitializeAreaGroups()
        {
            DomainObjects.Project project = DomainObjects.Project.Fetch();
            project.InitializeAreaGroups();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
