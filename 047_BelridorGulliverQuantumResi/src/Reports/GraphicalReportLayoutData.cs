/*
 * Keeps the page-size choice for a floor-plan report and the ordered list of report pages for a
 * singleton subclass. The page type is read from domain preferences at construction, mapped to an
 * imperial size when the metric system is off, and written back whenever it changes. The matching
 * FloorPlanReportPageInfo is looked up in a lazily built list of the page sizes that the current
 * user's channels support. The page list is built once on the UI thread from the project's
 * graphical floor plans and kept in step with that collection through its CollectionChanged event.
 * A shared general-notes item sits at index 0 only for the CardDeck size, and OnCleanUp detaches
 * every subscription and drops the list so that the next read rebuilds it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Contains data based on which the graphical floorplan is drawn.
    /// </summary>
    public abstract class GraphicalReportLayoutData<T> : Singleton<T>, IGraphicalReportLayoutData where T : GraphicalReportLayoutData<T>
    {
        #region Fields

        /// <summary>
        /// This preference group is used to save the report settings of the room in the domain preferences.
        /// </summary>
        private const string preferenceGroup = "LoopLayoutReport";

        /// <summary>
        /// For Page Type preferene
        /// </summary>
        private const string pageTypePreference = "PageType";

        /// <summary>
        /// One instance is reused, so the Contains and Remove checks on the page list find the same
        /// object that UpdateReportPages inserted.
        /// </summary>
        private GeneralNotesInformation generalNotesInformation = new GeneralNotesInformation();
        /// <summary>
        /// Cache for FloorPlanReportPageInfoItemList; null until the first read, then never
        /// rebuilt.
        /// </summary>
        private List<FloorPlanReportPageInfoItem> floorPlanReportPageInfoItemList;
        /// <summary>
        /// Pages of the report: the project's GraphicalSheet objects in project order, preceded by
        /// generalNotesInformation when notes are required. Null until the first read and again
        /// after OnCleanUp.
        /// </summary>
        private ObservableCollection<object> collectionView;
        private FloorPlanReportPageType selectedFloorPlanReportPageType;

        #endregion Fields

        #region Abstract Properties/Methods

        /// <summary>
        /// Used by RemoveItemFromCollectionView to pick a new page when the selection is lost after
        /// a removal.
        /// </summary>
        protected abstract IGraphicalReportCommonData GraphicalReportCommonData { get; }
        public abstract void UpdateLayerStateFromPreferences(LayerControlerType layerControlerType);
        public abstract void ClearData();

        #endregion Abstract Properties/Methods

        #region Constructor

        /// <summary>
        /// Initializes a new instance of GraphicalReportLayoutData.
        /// </summary>
        protected GraphicalReportLayoutData()
        {
            // The preference is stored as an int, so it is cast to int and then to the enum; the
            // setter below writes it in the same form.
            selectedFloorPlanReportPageType = (FloorPlanReportPageType)(int)PreferenceManager.Instance.
                GetPreferenceValue(preferenceGroup, pageTypePreference, PreferenceTypes.DomainPreferences);

            // If the feature is disabled, and if selected page type was one of the metric page types,
            // we have to return the equivalent imperial page type
            if (!ProjectModelView.Instance.IsMetricSystemEnabled)
            {
                selectedFloorPlanReportPageType = ReportUtility.GetEquivalentImperialPageSize(selectedFloorPlanReportPageType);
            }

            // Must run before the pages are built, because UpdateReportPages reads IsNoteRequire,
            // which needs SelectedFloorPlanReportPageInfo to be set. It also builds the page-size
            // list on first use.
            OnSelectedFloorPlanReportPageTypeChanged();
            // Builds the page list now rather than waiting for the first read of
            // GraphicalLayoutPages.
            CreateReortPagesforReportdata();
        }

        #endregion Constructor

        #region Public Properties

        /// <summary>
        /// This collection will have all pages for the report
        /// </summary>
        public ObservableCollection<object> GraphicalLayoutPages
        {
            // Each read goes through the lazy builder, but after the first build it returns the
            // same collection instance.
            get { return CreateReortPagesforReportdata(); }
        }

        #endregion Public Properties

        /// <summary>
        /// Adds all pages required for the report
        /// </summary>
        private ObservableCollection<object> CreateReortPagesforReportdata()
        {

            // Only the first call, or the first after OnCleanUp, builds the list; later calls
            // return the cached collection without touching the notes item.
            if (collectionView == null)
            {
                // In test mode the pages are built directly on the calling thread instead of
                // through the dispatcher.
                if (UtilityFunctions.IsInTestMode)
                {
                    CreateReportPages();
                }
                else
                {
                    // All these changes have to be done on the UI thread.
                    // Otherwise, they will be discarded.
                    Application.Current.Dispatcher.Invoke(() => CreateReportPages());
                }
            }

            // Dispatcher.Invoke is synchronous, so collectionView is already assigned here when
            // the list has just been built.
            return collectionView;
        }

        #region Public Properties

        /// <summary>
        /// Gets the FloorPlanReportPageInfo based on current SelectedFloorPlanReportPageType.
        /// </summary>
        public FloorPlanReportPageInfo SelectedFloorPlanReportPageInfo { get; private set; }

        /// <summary>
        /// Gets the list of all supported Floor Plan report pages.
        /// </summary>
        public ReadOnlyCollection<FloorPlanReportPageInfoItem> FloorPlanReportPageInfoItemList
        {
            get
            {
                // Built once, so the page types the current user cannot use stay left out for the
                // life of this singleton.
                if (floorPlanReportPageInfoItemList == null)
                {
                    floorPlanReportPageInfoItemList = new List<FloorPlanReportPageInfoItem>();

                    List<FloorPlanReportPageType> allSupportedReportPageSizes = GetAllSupportedPageSizes();

                    foreach (var pageType in allSupportedReportPageSizes)
                    {
                        // Keeps a page type only if its supported channel flags share at least one
                        // bit with the user's ChannelTypes; a result of NONE drops it.
                        if ((pageType.GetSupportedChannelTypes() & UserManager.Instance.GetCurrentUser().ChannelTypes) !=
                            ChannelTypes.NONE)
                        {
                            FloorPlanReportPageInfoItem item = new FloorPlanReportPageInfoItem(pageType);
                            floorPlanReportPageInfoItemList.Add(item);

                            // Only the Autodetect item is watched; when it reports a new
                            // FloorPlanReportPageInfo, AutoReportPageInfo_PropertyChanged
                            // refreshes the selected page info.
                            if (pageType == FloorPlanReportPageType.Autodetect)
                            {
                                item.PropertyChanged += new PropertyChangedEventHandler(AutoReportPageInfo_PropertyChanged);
                            }
                        }
                    }
                }

                // A read-only wrapper over the cached list, so callers cannot add or remove sizes.
                return floorPlanReportPageInfoItemList.AsReadOnly();
            }
        }

        private List<FloorPlanReportPageType> GetAllSupportedPageSizes()
        {
            // These four sizes are always candidates, in this order; the sequence then goes
            // through AddMetricPageSizesIfEnabled and is copied into a new list on each call.
            return new List<FloorPlanReportPageType> { FloorPlanReportPageType.Autodetect,
                    FloorPlanReportPageType.ArchD, FloorPlanReportPageType.ANSI, FloorPlanReportPageType.CardDeck }.
                    AddMetricPageSizesIfEnabled().ToList();
        }

        /// <summary>
        /// Gets the SelectedFloorPlanReportPageType.
        /// </summary>
        public FloorPlanReportPageType SelectedFloorPlanReportPageType
        {
            get { return selectedFloorPlanReportPageType; }

            set
            {
                // Setting the same value is ignored, so no preference write or notification
                // happens.
                if (selectedFloorPlanReportPageType != value)
                {
                    selectedFloorPlanReportPageType = value;
                    // Persisted as an int under the same group and key that the constructor reads,
                    // so the choice carries over to the next instance.
                    PreferenceManager.Instance.SetPreferenceValue
                            (preferenceGroup, pageTypePreference, (int)value, PreferenceTypes.DomainPreferences);
                    OnSelectedFloorPlanReportPageTypeChanged();
                }

            }
        }

        /// <summary>
        /// Checks Do we need to add General Notes Information
        /// </summary>
        public bool IsNoteRequire
        {
            // Checks the type carried by the selected page info rather than the selected enum
            // value; only CardDeck needs the notes page.
            get { return SelectedFloorPlanReportPageInfo.FloorPlanReportPageType == FloorPlanReportPageType.CardDeck; }
        }

        /// <summary>
        /// Value specifies whether default graphics notice required on first page or not.
        /// </summary>
        public bool ShowDefaultGraphicsNotice
        {
            get
            {
                // Stays 0 when the preference does not exist, so a missing preference means no
                // notice.
                int gfpPreferenceValue = 0;

                if (PreferenceManager.Instance.DoesPreferenceExist(PreferenceInfoType.ShowDefaultGraphicsNotice))
                {
                    gfpPreferenceValue = (int)PreferenceManager.Instance.GetPreferenceValueFromProjectPreferences
                        (PreferenceInfoType.ShowDefaultGraphicsNotice);
                }

                // For -1 the answer is derived from the project instead of taken from the stored
                // value.
                if (gfpPreferenceValue == -1)
                {
                    // True if any non-leaf area has no sheet. Otherwise it is true only if some
                    // sheet area directly under the first domain's root area has no floor-plan
                    // image, or a first image without a path.
                    if (Project.Fetch().GetNonLeafAreasWithoutSheet().Count() > 0)
                        return true;
                    else
                        return Project.Fetch().GetDomains()[0].RootArea.ObservableAreas.Any(area => 

                            area.IsSheet()
                            && ((area.DefaultAssignedGraphicalObject as GraphicalSheet).ObservableFloorPlanImages.
                            Count == 0 || (area.DefaultAssignedGraphicalObject as GraphicalSheet).ObservableFloorPlanImages[0].ImagePath == null)
                            );
                }

                // 1 shows the notice; 0, a missing preference or any other value hides it.
                return gfpPreferenceValue == 1;
            }

            set
            {
                // Stores only 1 or 0; the -1 value is never written here.
                PreferenceManager.Instance.SetPreferenceValue(PreferenceInfoType.ShowDefaultGraphicsNotice,
                      PreferenceTypes.DomainPreferences, value ? 1 : 0);
            }
        }

        #endregion Public Properties

        #region Protected Methods

        /// <summary>
        /// Raises the selected floorplan report page type changed event.
        /// </summary>
        protected virtual void OnSelectedFloorPlanReportPageTypeChanged()
        {
            // Falls back to the first size in FloorPlanReportPageInfoItemList when the selected
            // type is not among the supported sizes.
            FloorPlanReportPageInfoItem selectedItem = FloorPlanReportPageInfoItemList.
                FirstOrDefault(item => item.FloorPlanReportPageType == selectedFloorPlanReportPageType) ??
                FloorPlanReportPageInfoItemList.First();
            selectedFloorPlanReportPageType = selectedItem.FloorPlanReportPageType;
            SelectedFloorPlanReportPageInfo = selectedItem.FloorPlanReportPageInfo;

            // Only the SelectedFloorPlanReportPageType name is raised, although
            // SelectedFloorPlanReportPageInfo and IsNoteRequire change with it.
            OnPropertyChanged("SelectedFloorPlanReportPageType");
        }

        /// <summary>
        /// Updates report pages based on note is require or not.
        /// </summary>
        public void UpdateReportPages()
        {
            // Expects the page list to exist. Notes are added at most once and always at index 0,
            // which the Move handling relies on when shifting indexes.
            if (IsNoteRequire && !collectionView.Contains(generalNotesInformation))
            {
                collectionView.Insert(0, generalNotesInformation);
            }
            else if (!IsNoteRequire)
            {
                // Remove the information if does not need colorbar and notes.
                RemoveItemFromCollectionView(generalNotesInformation);
            }
        }

        #endregion Protected Methods

        #region Private Methods

        private void CreateReportPages()
        {
            // Subscribes to the project's floor-plan collection only when the list is first
            // created, so repeated calls never add a second handler.
            if (collectionView == null)
            {
                collectionView = new ObservableCollection<object>();

                // Copies the project's sheets in their current order; later changes arrive through
                // Project_PropertyChanged.
                foreach (var item in Project.Fetch().ObservableGraphicalFloorPlans)
                {
                    collectionView.Add(item);
                }
                Project.Fetch().ObservableGraphicalFloorPlans.CollectionChanged += Project_PropertyChanged;
            }
            // Runs on every call, so the notes item matches the current page type even when the
            // list already existed.
            UpdateReportPages();
        }

        /// <summary>
        /// Handles changes to the project's floor plan collection.
        /// </summary>
        private void Project_PropertyChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // For Add and Remove, only the first item of NewItems or OldItems is handled.
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    Belridor.Gulliver.DomainObjects.GraphicalSheet sheet = (Belridor.Gulliver.DomainObjects.GraphicalSheet)e.NewItems[0];
                    // If the list is null, a fresh one is started that holds just this sheet.
                    if (collectionView == null)
                    {
                        collectionView = new ObservableCollection<object>();
                    }
                    //Adding Fp in last
                    collectionView.Add(sheet);
                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    // RemoveItemFromCollectionView also reselects a page if removing the sheet
                    // leaves nothing selected.
                    RemoveItemFromCollectionView((Belridor.Gulliver.DomainObjects.GraphicalSheet)e.OldItems[0]);
                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                    //Move is supported for rearranging the Sheets - here Indexes is changed on moving,
                    //hence the item should also be moved accordingly in CollectionView

                    if (collectionView != null)
                    {
                        // Project indexes count sheets only, while the page list may have the
                        // notes item in front of them.
                        int oldIndex = e.OldStartingIndex;
                        int newIndex = e.NewStartingIndex;

                        //Check whether its contains the Sepration data IF YES move the postion by + 1
                        // As we always adding as a 0the  item in collectionview
                        if (collectionView.OfType<GeneralNotesInformation>().Any())
                        {
                            // Example: moving the sheet at project index 0 to index 2 with notes
                            // present becomes Move(1, 3) in the page list; the move is skipped if
                            // the shifted target index is past the end.
                            oldIndex = oldIndex + 1;
                            newIndex = newIndex + 1;
                        }

                        //Condition is added for cases where CollectionView does not have all the items
                        if (newIndex < collectionView.Count)
                            collectionView.Move(oldIndex, newIndex);
                    }

                    break;

                // Replacements are not reflected in the page list.
                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    break;
            }
        }

        /// <summary>
        /// Removes the items fro CollectionView
        /// </summary>
        /// <param name="itemToRemove">Item t remove.</param>
        private void RemoveItemFromCollectionView(object itemToRemove)
        {
            // Removing an item that is not in the list does nothing, so asking to drop an absent
            // notes item is a no-op.
            if (collectionView.Contains(itemToRemove))
            {
                // The index is taken before removal so that the page which slides into that
                // position can be selected.
                int removeItemIndex = collectionView.IndexOf(itemToRemove);

                collectionView.Remove(itemToRemove);

                // If no page is selected any more, select the page now at the removed index,
                // or the first page if the removed item was the last one.
                if (this.GraphicalReportCommonData.SelectedPage == null && collectionView.Count > 0)
                {
                    // Example: with pages [notes, A, B], removing B from index 2 leaves 2 items; 2
                    // is not below 2, so index 0, the notes item, is selected. Removing A at index
                    // 1 selects B instead.
                    removeItemIndex = removeItemIndex < collectionView.Count ? removeItemIndex : 0;
                    this.GraphicalReportCommonData.SelectedPage = collectionView[removeItemIndex];
                }
            }     
        }

        /// <summary>
        /// Raises an event based on the changed property.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void AutoReportPageInfo_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Ignores changes unless Autodetect is the chosen size and the item's
            // FloorPlanReportPageInfo itself changed.
            if (SelectedFloorPlanReportPageType == FloorPlanReportPageType.Autodetect &&
              e.PropertyName == "FloorPlanReportPageInfo")
            {
                // Recomputes SelectedFloorPlanReportPageInfo from the Autodetect item and notifies
                // listeners.
                OnSelectedFloorPlanReportPageTypeChanged();
            }
        }

        #endregion Private Methods

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Occurs when a property value has changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raise PropertyChanged event from the derived class with the given parameter.
        /// </summary>
        /// <param name="propertyName">The name of the changed property.</param>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected override void OnCleanUp()
        {
            base.OnCleanUp();

            if (PropertyChanged != null)
            {
                // Removes every subscriber one by one so this singleton keeps no references to
                // outside listeners after cleanup.
                foreach (PropertyChangedEventHandler handler in PropertyChanged.GetInvocationList())
                {
                    PropertyChanged -= handler;
                }
            }

            // Detaches the handler that was added when the page-size list was built; the
            // Autodetect item is expected to be in that list.
            FloorPlanReportPageInfoItemList.
                FirstOrDefault(item => item.FloorPlanReportPageType == FloorPlanReportPageType.Autodetect).PropertyChanged -=
                        AutoReportPageInfo_PropertyChanged;

            // Stops tracking changes to the project's floor plans.
            Project.Fetch().ObservableGraphicalFloorPlans.CollectionChanged -= Project_PropertyChanged;

            // Clear ObservableCollection.
            if (collectionView != null)
            {
                collectionView.Clear();
                // Set to null so the next read of GraphicalLayoutPages rebuilds the list and
                // subscribes again.
                collectionView = null;
            }
        }

        #endregion INotifyPropertyChanged Members
    }
}
