/*
 * Holds the state behind a device-catalogue picker: which filter options exist per toolbox type,
 * which ones are checked, the catalogue grouped by display label, the selected catalogue entry and
 * the device group (bucket) being edited. Opening a picker first fills the filter dictionaries, on
 * a background worker the first time, then builds the grouped list through dispatcher operations
 * queued at ContextIdle priority. When the last of those operations completes, IsFilterListLoaded
 * turns true. Filter changes are queued at Background priority, pass through
 * UpdateFilterSelectedValue, re-run MatchFilter on every entry and reselect the first visible,
 * selectable device. Adding or removing a device toggles a placeholder in the selected bucket and
 * refreshes the "added" flags the view binds to.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Collections;
using Belridor.Gulliver.Quote.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;
using CollectionChangeEventArgs = Belridor.Gulliver.UIFramework.WpfCore.CollectionChangeEventArgs;

namespace Belridor.Gulliver.QuantumResi.Design;

/// <summary>
/// View model for the picker panel; it reads project flags and preferences through ProjectModelView
/// and PreferenceManager, and it talks to other panels only through UI communication events and
/// property-change notifications.
/// </summary>
[BelridorLogging]
public class DevicePickerViewModel : ViewModelBase
{
    #region fields

    /// <summary>
    /// False until InitializeFilterOptions has run at least once; InitializeDevicePicker tests it
    /// to decide between a full background load and simply clearing the search text.
    /// </summary>
    protected bool isDevicePickerInitialized;
    public const bool AUTO_PART_NUMBER = true;

    private string bucketName = string.Empty;
    /// <summary>
    /// Backing field for SelectedFamilyCategoryInfoModelView; when it holds a ModelViewBase, the
    /// picker is subscribed to that object's PropertyChanged event.
    /// </summary>
    private IDeviceModel selectedFamilyCategoryInfoModelView;
    private DeviceBucketModelView selectedDeviceBucket;
    private DeviceToolboxModelView selectedDeviceToolBox;

    /// <summary>
    /// Set by AddDevice once a placeholder has been created. It is cleared whenever the selected
    /// catalogue entry changes, or its ModelInfo or related placeholder changes, so it separates
    /// "added just now" from "was already in the bucket".
    /// </summary>
    protected bool isDeviceSelectedIsJustAddedInToolbox = false;

    /// <summary>
    /// Tri-state value for the "all families" checkbox: true means all checked, false means none,
    /// null means partly checked.
    /// </summary>
    private bool? allFamilyTypeSelectState = true;

    /// <summary>
    /// Per toolbox type, maps each system-type option to whether it is checked; LoadFilterOptions
    /// fills it and UpdateFilterSelectedValue rewrites the flags.
    /// </summary>
    private IDictionary<ModelInfoListType, IDictionary<SystemTypes, bool>> systemTypeDictionary;
    /// <summary>
    /// Per toolbox type, maps each device-style option to its checked state; PopulateDeviceStyles
    /// replaces the inner dictionary when the system type changes.
    /// </summary>
    private IDictionary<ModelInfoListType, IDictionary<DeviceStyles, bool>> deviceStylesDictionary;
    /// <summary>
    /// Per toolbox type, maps each family to its checked state. Families that end up with no
    /// visible device are removed from it while the catalogue list is built.
    /// </summary>
    private IDictionary<ModelInfoListType, IDictionary<FamilyType, bool>> deviceFamiliesDictionary;

    /// <summary>
    /// The getter reads this field, but the SelectedSystemType setter leaves it alone;
    /// UpdateFilterSelectedValue writes it when the queued filter update runs.
    /// </summary>
    private SystemTypes selectedSystemType = SystemTypes.All;

    /// <summary>
    /// Static field initialisers run before instance ones, so this starts as FamilyType.All even
    /// though defaultFamilyTypeInToolBox is declared further down.
    /// </summary>
    private FamilyType selectedFamilyType = defaultFamilyTypeInToolBox;

    /// <summary>
    /// Summary text for the style dropdown, such as the show-all, various, single-name or
    /// zero-options string chosen by GetSelectionText.
    /// </summary>
    private string selectedDeviceStylesValue;

    private bool isDeviceListLoaded;
    /// <summary>
    /// Every filter kind; the default ApplicableFilters returns it, so MatchFilter checks platform,
    /// system type, style, family and search text.
    /// </summary>
    protected static readonly DeviceFilter[] ALL_FILTERS = DeviceFilter.Values;
    protected static readonly DeviceFilter[] NO_FILTERS = new DeviceFilter[0];
    private static FamilyType defaultFamilyTypeInToolBox = FamilyType.All;
    /// <summary>
    /// Families whose catalogue entries have already been loaded into CategorizedDeviceList.
    /// InitializeDevicesOnFilterChange compares against it to decide whether a newly checked family
    /// needs a reload.
    /// </summary>
    private IList<FamilyType> loadedFamilyTypes = new List<FamilyType>();
    /// <summary>
    /// Set by CloseDevicePicker; the next InitializeDevicePicker on an already initialised picker
    /// clears the search box and resets this flag.
    /// </summary>
    private bool resetSearchQuery = false;

    private bool isFilterListLoaded;
    private bool isBusyIndicatorVisible;
    private bool doesSearchHaveNoResults;
    private bool isSearchQueryStringNonempty;
    private string searchQuery = string.Empty;
    private ToolboxPlatformTypes selectedPlatformTypes;
    private bool showMessage;


    #endregion

    #region properties
    /// <summary>
    /// Static accessor for the class logger, used for filter-update tracing and for the note
    /// written when a model is kept out of the toolbox.
    /// </summary>
    private static ILogger<DevicePickerViewModel> Log
    {
        get { return BelridorLogging<DevicePickerViewModel>.Log; }
    }

    /// <summary>
    /// Key for every per-toolbox dictionary in this class, and the list type passed to the
    /// catalogue cache. It is virtual so a derived picker can choose another catalogue; the bit
    /// tests against ProductTemplates read it.
    /// </summary>
    protected virtual ModelInfoListType SelectedToolBoxType
    {
        get { return ModelInfoListType.ControlStationDevices | ModelInfoListType.Sensors; }
    }


    /// <summary>
    /// Application view this picker serves; IsModelVisibleInToolbox hides one control-station
    /// device type when it returns the Basic view.
    /// </summary>
    protected virtual PreferenceEnumerations.ApplicationView SupportedView
    {
        get { return PreferenceEnumerations.ApplicationView.Advanced; }
    }

    /// <summary>
    /// Filters that MatchFilter walks, in array order. A filter that leaves the result false stops
    /// the loop, so the search-text check only runs for entries that passed the filters before it.
    /// </summary>
    protected virtual DeviceFilter[] ApplicableFilters
    {
        get { return ALL_FILTERS; }
    }
    public bool IsDeviceAlreadyAddedInToolbox
    {
        get
        {
            // True when the device is in the bucket but was not added in the current selection.
            // Example: a device added earlier and then reselected gives true; straight after
            // AddDevice the just-added flag makes this false and IsDeviceJustAdded true.
            return !isDeviceSelectedIsJustAddedInToolbox && IsDeviceAddedInSelectedBucket;
        }
    }

    public bool IsDeviceAddedInSelectedBucket
    {
        get
        {
            // With a bucket selected, the answer comes from comparing each placeholder's ModelInfo
            // with the selection's ModelInfo using ==. With no bucket, it falls back to whether a
            // device template already exists for that model.
            if (SelectedDeviceBucket is not null && SelectedFamilyCategoryInfoModelView is not null)
            {
                return SelectedDeviceBucket.FamilyCategoryPlaceholderModelViewCollection.Any(p => p.ModelInfo == SelectedFamilyCategoryInfoModelView.ModelInfo);
            }
            else if (SelectedFamilyCategoryInfoModelView is not null && DeviceTemplateFactory.Instance.DoesTemplateExists(SelectedFamilyCategoryInfoModelView.ModelInfo))
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Complement of IsDeviceAlreadyAddedInToolbox inside the "added" state: both require
    /// IsDeviceAddedInSelectedBucket, and the just-added flag picks which one is true.
    /// </summary>
    public bool IsDeviceJustAdded
    {
        get { return isDeviceSelectedIsJustAddedInToolbox && IsDeviceAddedInSelectedBucket; }
    }

    /// <summary>
    /// Shows the obsolete notice only for a selected model flagged obsolete that is not yet in the
    /// bucket, so devices already placed do not show the notice.
    /// </summary>
    public bool IsObsoleteTextVisible
    {
        get { return SelectedFamilyCategoryInfoModelView != null && !IsDeviceAddedInSelectedBucket && SelectedFamilyCategoryInfoModelView.ModelInfo.IsObsolete; }
    }

    public bool IsFilterApplicable(DeviceFilter filter)
    {
        // A null ApplicableFilters array counts as "no filter applies" rather than throwing.
        return this.ApplicableFilters != null && this.ApplicableFilters.Contains(filter);
    }

    /// <summary>
    /// List of device styles selected in the device picker toolbox
    /// </summary>
    private IList<DeviceStyles> SelectedDeviceStyles
    {
        get
        {
            // Returns only the checked styles for the current toolbox type, or the shared empty
            // list before the style dictionary has an entry for that type.
            if (DeviceStylesCollection.ContainsKey(SelectedToolBoxType))
            {
                return DeviceStylesCollection[SelectedToolBoxType].Where(entry => entry.Value).Select(entry => entry.Key).ToList<DeviceStyles>();
            }
            return Collections<DeviceStyles>.EMPTY_LIST;
        }
    }

    /// <summary>
    /// Property to get the selected family type for device picker toolbox
    /// </summary>
    public FamilyType SelectedFamilyType
    {
        get
        {
            return selectedFamilyType;
        }
        // Setting a new family stores it at once, then queues UpdateFilterOptions through
        // UpdateFilterSelection, so the catalogue refilters on a later dispatcher pass rather than
        // inside the setter.
        set
        {
            if (selectedFamilyType != value)
            {
                selectedFamilyType = value;
                this.UpdateFilterSelection(value);
                this.RaisePropertyChangedEvent("SelectedFamilyType");
            }
        }
    }

    /// <summary>
    /// Gets and sets the search query in the search box for the device picker toolbpx
    /// </summary>
    public string SearchQuery
    {
        get
        {
            return searchQuery;
        }
        // Expects a non-null value, since its Length is read. ClearSearchBox sets the empty
        // string.
        set
        {
            if (this.searchQuery != value)
            {
                this.searchQuery = value;
                IsSearchQueryStringNonempty = (this.searchQuery.Length > 0);
                // Unlike the other filters, search text is applied synchronously on every change:
                // UpdateFilterSelectedValue takes its string branch and calls UpdateDeviceModels
                // with the new text.
                UpdateFilterSelectedValue(value);
                RaisePropertyChangedEvent("SearchQuery");
            }
        }
    }

    /// <summary>
    /// Gets or sets whether the search result is returning 0 results
    /// </summary>
    public bool DoesSearchHaveNoResults
    {
        get
        {
            return doesSearchHaveNoResults;
        }
        // Raises its notification on every assignment, even an unchanged one, so the "no results"
        // message is always re-evaluated.
        private set
        {
            this.doesSearchHaveNoResults = value;
            this.RaisePropertyChangedEvent("DoesSearchHaveNoResults");
        }
    }

    /// <summary>
    /// Gets a Boolean value indicating whether the search box contains a non-empty string
    /// </summary>
    public bool IsSearchQueryStringNonempty
    {
        get
        {
            return isSearchQueryStringNonempty;
        }
        private set
        {
            this.isSearchQueryStringNonempty = value;
            RaisePropertyChangedEvent("IsSearchQueryStringNonempty");
        }
    }

    public ToolboxPlatformTypes SelectedPlatformTypes
    {
        get
        {
            return selectedPlatformTypes;
        }
        private set
        {
            // The flag word combines bits; AddRemovePlatformFilter toggles single bits in it. A
            // value of None means no platform restriction in MatchFilter and IsModelInfoAllowed.
            this.selectedPlatformTypes = value;

            // Update filter UI state like button selection
            this.UpdateFilterSelection(value);
            RaisePropertyChangedEvent("SelectedPlatformTypes");
        }
    }

    /// <summary>
    /// Rebuilt on each catalogue load by InitializePlatformFiltersBasedOnApplicationType from the
    /// platforms of the listed devices, so only platforms some listed device supports are offered.
    /// </summary>
    public ObservableCollection<ToolboxPlatformTypes> SupportedPlatformTypes
    {
        get; private set;
    }

    /// <summary>
    /// Gets/sets the collection to store the list of device models in the current active device toolbox 
    /// </summary>
    public ObservableDictionary<string, ObservableCollection<IDeviceModel>> CategorizedDeviceList
    {
        // Maps a display label (family, or family and group) to the catalogue entries under it. It
        // is replaced by InitializeFilterOptions and otherwise cleared and refilled in place.
        get;
        private set;
    }
    /// <summary>
    /// Gets / Sets a Boolean value that sets the Device filter from Busy to normal state
    /// </summary>
    public bool IsBusyIndicatorVisible
    {
        get { return isBusyIndicatorVisible; }
        // Outside test mode, UpdateFilterOptions sets this true before applying a filter change
        // and false afterwards.
        set
        {
            if (isBusyIndicatorVisible != value)
            { isBusyIndicatorVisible = value; OnPropertyChanged("IsBusyIndicatorVisible"); }
        }
    }

    /// <summary>
    /// Property to get the selected system type for device picker toolbox
    /// </summary>
    public SystemTypes SelectedSystemType
    {
        get
        {
            return selectedSystemType;
        }
        set
        {
            if (selectedSystemType != value)
            {
                // The field is not written here: the new value travels as the queued argument and
                // is stored by UpdateFilterSelectedValue. The two notifications raised now
                // therefore report the old value until the queued update raises them again.
                UpdateFilterSelection(value);
                RaisePropertyChangedEvent("SelectedSystemType");
                RaisePropertyChangedEvent("SelectedFamilyType");
            }
        }
    }
    /// <summary>
    /// Gets/sets the FamilyCategoryInfo object model for the DeviceModelView selected currently in the device toolbox
    /// </summary>
    public IDeviceModel SelectedFamilyCategoryInfoModelView
    {
        get
        {
            return selectedFamilyCategoryInfoModelView;
        }
        set
        {
            if (value != selectedFamilyCategoryInfoModelView)
            {
                // Unsubscribes from the previous object before the field is overwritten, because
                // the getter reads the field; doing it afterwards would detach the handler from
                // the new object instead.
                if (SelectedFamilyCategoryInfoModelView is ModelViewBase viewBase)
                {
                    viewBase.PropertyChanged -= DevicePickerViewModel_PropertyChanged;
                }

                selectedFamilyCategoryInfoModelView = value;

                // Any change of selection forgets the just-added state, so the view shows "already
                // added" for a device that is in the bucket but was not added in this selection.
                isDeviceSelectedIsJustAddedInToolbox = false;

                RaisePropertyChangedEvent("SelectedFamilyCategoryInfoModelView");
                RaisePropertyChangedEvent("IsDeviceAddedInSelectedBucket");
                RaisePropertyChangedEvent("IsDeviceJustAdded");
                RaisePropertyChangedEvent("IsObsoleteTextVisible");
                RaisePropertyChangedEvent("IsDeviceAlreadyAddedInToolbox");

                // Subscribing to the new selection lets DevicePickerViewModel_PropertyChanged
                // refresh the added and obsolete flags when the same object switches its model or
                // related placeholder.
                if (SelectedFamilyCategoryInfoModelView is ModelViewBase newViewBase)
                {
                    newViewBase.PropertyChanged += DevicePickerViewModel_PropertyChanged;
                }
            }
        }
    }

    private void DevicePickerViewModel_PropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
    {
        string propertyName = eventArgs.PropertyName;

        // Only a change of model or of the related placeholder can change bucket membership or
        // obsolescence, so only those two names refresh the four derived flags.
        switch (propertyName)
        {
            case "ModelInfo":
            case "RelatedFamilyCategoryPlaceholder":
                isDeviceSelectedIsJustAddedInToolbox = false;

                RaisePropertyChangedEvent("IsDeviceAddedInSelectedBucket");
                RaisePropertyChangedEvent("IsDeviceJustAdded");
                RaisePropertyChangedEvent("IsObsoleteTextVisible");
                RaisePropertyChangedEvent("IsDeviceAlreadyAddedInToolbox");
                break;
        }
    }

    /// <summary>
    /// Gets/sets the currently active Device bucket in 
    /// the selected device toolbox 
    /// </summary>
    public DeviceBucketModelView SelectedDeviceBucket
    {
        get { return selectedDeviceBucket; }
        private set
        {
            if (selectedDeviceBucket != value)
            {
                selectedDeviceBucket = value;

                if (selectedDeviceBucket != null)
                {
                    // Syncs the catalogue entries with the new bucket and writes the bucket's own
                    // name back through BucketName, which raises its notification. Setting null
                    // skips both steps, so ResetDeviceToolbox raises BucketName itself.
                    InitializeBucketDevices();
                    BucketName = selectedDeviceBucket.Name;
                }

                RaisePropertyChangedEvent("SelectedDeviceBucket");
                RaisePropertyChangedEvent("IsDeviceAddedInSelectedBucket");
                RaisePropertyChangedEvent("IsDeviceJustAdded");
                RaisePropertyChangedEvent("IsObsoleteTextVisible");
                RaisePropertyChangedEvent("IsDeviceAlreadyAddedInToolbox");
            }
        }
    }

    /// <summary>
    /// Gets/sets the currently active device toolbox in DevicePickerView
    /// </summary>
    public DeviceToolboxModelView SelectedDeviceToolBox
    {
        get { return selectedDeviceToolBox; }
        private set
        {
            if (value != selectedDeviceToolBox)
            {
                selectedDeviceToolBox = value;
                if (selectedDeviceToolBox != null)
                {
                    // Listens to the new toolbox's bucket collection so DeleteDeviceBucketCommand
                    // re-evaluates when buckets are added or removed. A null toolbox skips this.
                    AddListenersForDeviceBucket();
                }

                // The command is null until ConfigureCommands has run, so the can-execute refresh
                // is skipped during early construction.
                if (DeleteDeviceBucketCommand != null)
                {
                    ((DelegateCommand<object>)DeleteDeviceBucketCommand).RaiseCanExecuteChanged();
                }

                RaisePropertyChangedEvent("SelectedDeviceToolBox");
            }
        }
    }

    /// <summary>
    /// Gets a dictionary containing the system types for all the device families 
    /// </summary>
    private IDictionary<ModelInfoListType, IDictionary<SystemTypes, bool>> SystemTypeCollection
    {
        get
        {
            return systemTypeDictionary;
        }
        set
        {
            if (value != systemTypeDictionary)
            {
                systemTypeDictionary = value;
            }
        }
    }

    /// <summary>
    /// Gets a dictionary containing all available system types
    /// </summary>
    public IDictionary<SystemTypes, bool> SystemTypeCollectionInSelectedToolBox
    {
        get
        {
            IDictionary<SystemTypes, bool> typeToolboxCollection = new Dictionary<SystemTypes, bool>();
            // Before the filter options are loaded the result is an empty dictionary, not an
            // error.
            if (this.SystemTypeCollection.ContainsKey(this.SelectedToolBoxType))
            {
                typeToolboxCollection = SystemTypeCollection[this.SelectedToolBoxType];
                // Writes an All entry into the stored dictionary itself, not just into the
                // returned copy, so every later read sees it.
                if (!typeToolboxCollection.ContainsKey(SystemTypes.All))
                {
                    typeToolboxCollection.Add(SystemTypes.All, true);
                }
                // Returns a new dictionary whose entries are inserted in enum-name order, so
                // changes made through the result do not reach the stored flags.
                typeToolboxCollection = typeToolboxCollection
                    .OrderBy(entry => entry.Key.ToString())
                    .ToDictionary(sr => sr.Key, sr => sr.Value);
            }
            return typeToolboxCollection;
        }
    }

    private IDictionary<ModelInfoListType, IDictionary<DeviceStyles, bool>> DeviceStylesCollection
    {
        get
        {
            return deviceStylesDictionary;
        }
        set
        {
            if (value != deviceStylesDictionary)
            {
                deviceStylesDictionary = value;
            }
        }
    }

    /// <summary>
    /// Gets a dictionary containing all available device styles
    /// </summary>
    public IDictionary<DeviceStyles, bool> DeviceStylesCollectionInSelectedToolBox
    {
        get
        {
            IDictionary<DeviceStyles, bool> updatedCollection = new Dictionary<DeviceStyles, bool>();
            // Like the system-type getter, it returns an empty dictionary before loading, and
            // otherwise a new dictionary inserted in enum-name order.
            if (this.DeviceStylesCollection.ContainsKey(this.SelectedToolBoxType))
            {
                updatedCollection = DeviceStylesCollection[this.SelectedToolBoxType];
                updatedCollection = updatedCollection
                    .OrderBy(entry => entry.Key.ToString())
                    .ToDictionary(sr => sr.Key, sr => sr.Value);
            }

            return updatedCollection;
        }
    }

    /// <summary>
    /// Gets a string containing the text to be displayed in the device style filter dropdown
    /// </summary>
    public String SelectedDeviceStylesValue
    {
        get
        {
            return selectedDeviceStylesValue;
        }
        private set
        {
            if (selectedDeviceStylesValue != value)
            {
                selectedDeviceStylesValue = value;
            }
            RaisePropertyChangedEvent("SelectedDeviceStylesValue");
        }
    }

    private IDictionary<ModelInfoListType, IDictionary<FamilyType, bool>> DeviceFamiliesCollection
    {
        get
        {
            return deviceFamiliesDictionary;
        }
        set
        {
            if (value != deviceFamiliesDictionary)
            {
                deviceFamiliesDictionary = value;
            }
        }
    }

    /// <summary>
    /// Gets a dictionary containing all available device families
    /// </summary>
    public IDictionary<FamilyType, bool> DeviceFamiliesCollectionInSelectedToolBox
    {
        get
        {
            IDictionary<FamilyType, bool> updatedCollection = new Dictionary<FamilyType, bool>();
            IDictionary<FamilyType, bool> deviceFamilyDictionary = new Dictionary<FamilyType, bool>();

            // Result order: All first and checked, then the families inserted in order of their
            // localised names in the current UI culture.
            if (this.DeviceFamiliesCollection.ContainsKey(this.SelectedToolBoxType))
            {
                deviceFamilyDictionary = DeviceFamiliesCollection[this.SelectedToolBoxType];
                deviceFamilyDictionary = deviceFamilyDictionary
                    .OrderBy(family => (BelridorEnum.GetValueString(family.Key, typeof(I18NInformationAttribute), CultureInfo.CurrentUICulture)))
                    .ToDictionary(sr => sr.Key, sr => sr.Value);

                updatedCollection = new Dictionary<FamilyType, bool>() { { FamilyType.All, true } };

                // Concat keeps All ahead of the sorted families. If the stored dictionary also
                // holds an All key, ToDictionary rejects the duplicate key.
                updatedCollection = updatedCollection.Concat(deviceFamilyDictionary).ToDictionary(sr => sr.Key, sr => sr.Value);

                // Reading this property has a side effect: if the selected family has disappeared,
                // or the selection is a hospitality-gated device while that feature is off, the
                // filter is set back to the default family synchronously.
                if (!updatedCollection.Keys.Contains(SelectedFamilyType) || !IsSelectedFamilyCategoryInfoValid())
                {
                    this.UpdateFilterOptions(defaultFamilyTypeInToolBox);
                }
            }

            return updatedCollection;
        }
    }

    /// <summary>
    /// Gets or sets the name of the selected Device bucket
    /// </summary>
    public string BucketName
    {
        // Returns null when no bucket is selected, so the name box is empty after
        // ResetDeviceToolbox.
        get
        {
            if (SelectedDeviceBucket != null)
            {
                return this.SelectedDeviceBucket.Name;
            }
            return null;
        }
        set
        {
            // Writes straight to the selected bucket, so a bucket must be selected before this
            // setter is used.
            this.SelectedDeviceBucket.Name = value;
            OnPropertyChanged("BucketName");
        }
    }

    /// <summary>
    /// Used to display the all option state in the check box in family filter dropdown
    /// </summary>
    public bool? AllFamilyTypeSelectState
    {
        get
        {
            return allFamilyTypeSelectState;
        }
        set
        {
            // A click on a partly checked "all" box arrives as false and is turned into true, so
            // the box goes from partial to all checked. Other values are stored as given, and no
            // notification is raised here.
            if (!allFamilyTypeSelectState.HasValue && value == false)
            {
                allFamilyTypeSelectState = true;
            }
            else if (value != allFamilyTypeSelectState)
            {
                allFamilyTypeSelectState = value;
            }
        }
    }

    /// <summary>
    /// Gets or sets whether the device models for the filter values are loaded in the toolbox
    /// </summary>
    public bool IsDeviceListLoaded
    {
        get { return isDeviceListLoaded; }
        set
        {
            if (isDeviceListLoaded != value)
            {
                isDeviceListLoaded = value;
                // Raises CategorizedDeviceList as well, so bindings re-read the list when loading
                // starts or ends, even though the property reference itself may not have changed.
                RaisePropertyChangedEvent("CategorizedDeviceList");
                RaisePropertyChangedEvent("IsDeviceListLoaded");
            }
        }
    }
    /// <summary>
    /// Gets or sets whether the filter options list is loaded
    /// </summary>
    public bool IsFilterListLoaded
    {
        get
        {
            return isFilterListLoaded;
        }
        set
        {
            if (isFilterListLoaded != value)
            {
                // Only the backing field is set elsewhere during resets; this setter is the path
                // that runs the follow-up work once loading completes.
                isFilterListLoaded = value;
                RaisePropertyChangedEvent("IsFilterListLoaded");
                // Re-raises the three filter-option collections and refreshes the style summary,
                // so the dropdowns show the options loaded for this toolbox.
                this.UpdateFilterCollection();
                // Runs again after the list is complete so every catalogue entry is synced against
                // the bucket's placeholders.
                this.InitializeBucketDevices();
                // Tells other panels, through the event messenger, that the picker's device list
                // changed, with the new loaded state as the payload.
                UICommunicationEventArgs updateModelViews = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.DevicePickerDeviceListChanged, isFilterListLoaded);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(updateModelViews);
            }
        }
    }

    public bool IsShowAllDevicesOptionVisible
    {
        get
        {
            // Visible while a previous-view load is recorded in the project preferences, or when
            // the ShowAllDevices feature flag is on and the project is not a demo project.
            return (Convert.ToBoolean(Singleton<PreferenceManager>.Instance.GetPreferenceValueFromProjectPreferences(PreferenceInfoType.LoadPreviousView)) || (FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.ShowAllDevices) && !(ProjectModelView.GetInstance).IsDemoProject));
        }
    }

    public string ShowAllDevicesOptionText
    {
        get
        {
            // Picks the "show all" text when no previous view is loaded and the "reload previous"
            // text otherwise, matching the toggle that ShowAllDevices starts.
            return !Convert.ToBoolean(Singleton<PreferenceManager>.Instance.GetPreferenceValueFromProjectPreferences(PreferenceInfoType.LoadPreviousView)) ? BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ShowAllDevices, null) : languageManager.GetString(I18NStringKey.ReLoadPreviousDevices, null);
        }
    }

    #endregion

    #region methods

    private void AddListenersForDeviceBucket()
    {
        // The handler gets the toolbox's bucket collection changes; it only refreshes the delete
        // command's can-execute state.
        AddCollectionChangeListener(this.SelectedDeviceToolBox.
            DeviceBucketModelViewCollection, DeviceBucketModelViewCollection_CollectionChanged);
    }

    private void DeviceBucketModelViewCollection_CollectionChanged(CollectionChangeEventArgs eventArgs)
    {
        if (DeleteDeviceBucketCommand != null)
        {
            ((DelegateCommand<object>)DeleteDeviceBucketCommand).RaiseCanExecuteChanged();
        }
    }

    /// <summary>
    /// Used to Configure the required command objects
    /// </summary>
    protected override void ConfigureCommands()
    {
        // Base commands are configured first. DeleteDeviceBucketCommand gets CanDeleteDeviceBucket
        // as its guard, and ShowAllDevicesCommand gets CanShowAllDevices.
        base.ConfigureCommands();
        this.AddRemoveDeviceCommand = new DelegateCommand<FamilyCategoryInfoModelView>(this.AddRemoveDevice);
        DeleteDeviceBucketCommand = new DelegateCommand<object>(this.DeleteDeviceBucket, CanDeleteDeviceBucket);
        this.FilterSelectionChangedCommand = new DelegateCommand<object>(UpdateFilterOptions);
        this.CloseDevicePickerCommand = new DelegateCommand<object>(this.CloseDevicePicker);
        this.AllSelectionChangedCommand = new DelegateCommand<object>(this.UpdateFilterSelectionForAll);
        this.AllSystemTypesSelectedCommand = new DelegateCommand<object>(UpdateFilterSelectedValue);
        // The command parameter is ignored; clearing goes through SearchQuery, so the catalogue
        // refilters with empty text.
        ClearSearchBoxCommand = new DelegateCommand<object>(t => ClearSearchBox());
        // The command parameter is the single platform bit to toggle in SelectedPlatformTypes.
        this.AddRemovePlatformFilterCommand = new DelegateCommand<ToolboxPlatformTypes>(AddRemovePlatformFilter);
        ShowAllDevicesCommand = new DelegateCommand<object>(ShowAllDevices, CanShowAllDevices);
        ExportDxfCatalogCommand = new DelegateCommand<object>(ExportDxfCatalog);
    }

    protected override void ConfigureEventSubscriptions()
    {
        // An open request can come for any panel; OnOpenDeviceToolbox filters it by context and by
        // payload type.
        this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnOpenDeviceToolbox,
            (UICommunicationType)QuantumResiUICommunicationType.OpenDevicePicker);

        // Bucket selections are taken only when they come from this picker's UI context and carry
        // a DeviceBucketModelView.
        SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnDeviceBucketSelected,
            args => args.UIContext == this.UIContext && args.Data is DeviceBucketModelView);

        this.SubscribeToUICommunicationEvent<UICommunicationEvent>(ReInitialize,
            (UICommunicationType)QuantumResiUICommunicationType.ReLoadDevicePicker, null, true);

        this.SubscribeToUICommunicationEvent<UICommunicationEvent>(ResetDevicePicker,
            (UICommunicationType)QuantumResiUICommunicationType.UpdateDevicePickerForFaceplateStyleChange, null, true);

        // Legacy bucket additions are accepted only from the equipment and controls contexts;
        // OnLegacyDeviceBucketAdded then compares the context with its own.
        this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnLegacyDeviceBucketAdded,
            (UICommunicationType)QuantumResiUICommunicationType.LegacyDeviceBucketAdded,
            args => (args.UIContext == QuantumResiUIContext.DefineEquipment) || (args.UIContext == QuantumResiUIContext.DefineControls),
            false);
    }

    public override void Initialize()
    {
        base.Initialize();
        // Project flag changes can hide or show families and devices, so the picker watches the
        // project model view for the whole of its life.
        this.AddPropertyChangeListener(ProjectModelView.GetInstance, Project_PropertyChanged);
    }

    /// <summary>
    /// Subscribes to the property changed event of the project Model View
    /// </summary>
    /// <param name="eventArgs"></param>
    private void Project_PropertyChanged(PropertyChangeEventArgs eventArgs)
    {
        // The listener hands over a wrapper; the PropertyChangedEventArgs inside it carries the
        // name of the project property that changed.
        PropertyChangedEventArgs args = ((ModelEventArgs<PropertyChangedEventArgs>)eventArgs).Value;
        string propertyName = args.PropertyName;

        switch (propertyName)
        {
            // These flags only change which families the family filter offers, so the catalogue
            // list itself is not refiltered.
            case "IsHWIKeypadsFeatureEnabled":
            case "IsHWIGrxAndWpmFeatureEnabled":
            case "IsTransferAsMyRoomEnabled":
                this.UpdateDevicePickerOnLegacySupportChange();
                break;
            case "IsPalladiumThermostatEnabled":
            case "IsHospitalityDevicesFeatureEnabled":
            case "IsDRPPanelAndModuleFeatureEnabled":
                // These flags also change device visibility, so the list is refiltered. A null
                // family dictionary means loading has not started, and the refresh is skipped.
                if (this.DeviceFamiliesCollection == null)
                {
                    break;
                }

                this.UpdateDevicePickerOnLegacySupportChange();

                // The three per-toolbox entries exist only after LoadFilterOptions; before that,
                // UpdateDeviceModels would have no flags to filter with.
                if (!systemTypeDictionary.ContainsKey(SelectedToolBoxType) || !deviceStylesDictionary.ContainsKey(SelectedToolBoxType) || !deviceFamiliesDictionary.ContainsKey(SelectedToolBoxType))
                {
                    break;
                }
                UpdateDeviceModels(systemTypeDictionary[SelectedToolBoxType], deviceStylesDictionary[SelectedToolBoxType], deviceFamiliesDictionary[SelectedToolBoxType], this.SelectedPlatformTypes, searchQuery);
                this.RaisePropertyChangedEvent("SelectedFamilyType");
                var selectedFamilyInfo = this.SelectedFamilyCategoryInfoModelView as FamilyCategoryInfoModelView;

                // If the selection is now filtered out, the first visible, selectable device
                // replaces it.
                if (selectedFamilyInfo is not null && !selectedFamilyInfo.IsFiltered)
                {
                    this.SelectedFamilyCategoryInfoModelView = DetermineFirstDeviceModel();
                }
                break;
            // The demo-project state feeds IsShowAllDevicesOptionVisible, so only that binding is
            // refreshed.
            case "IsDemoProject":
                RaisePropertyChangedEvent("IsShowAllDevicesOptionVisible");
                break;
        }
    }

    /// <summary>
    /// For updating the family filter options based on updated legacy preferences
    /// </summary>
    private void UpdateDevicePickerOnLegacySupportChange()
    {
        // Reads DeviceFamiliesCollectionInSelectedToolBox more than once; each read rebuilds it
        // and may reset the family filter as a side effect.
        if (this.DeviceFamiliesCollection != null)
        {
            this.UpdateSelectionText(DeviceFilter.FamilyType);
            this.RaisePropertyChangedEvent("DeviceFamiliesCollectionInSelectedToolBox");

            if (!this.DeviceFamiliesCollectionInSelectedToolBox.ContainsKey(this.SelectedFamilyType) && this.UIContext != QuantumResiUIContext.DefineEquipment)
            {
                // Outside the equipment context, a selected family that is no longer offered is
                // replaced by the first key. That key is FamilyType.All whenever the toolbox has a
                // family entry, since the getter always puts All first.
                this.SelectedFamilyType = this.DeviceFamiliesCollectionInSelectedToolBox.First().Key;
                return;
            }
            else if (!ProjectModelView.GetInstance.IsHWIKeypadsFeatureEnabled && this.SelectedFamilyCategoryInfoModelView != null && this.CategorizedDeviceList != null && this.CategorizedDeviceList.Count > 0)
            {
                // Assumes the selection is a FamilyCategoryInfoModelView; its own FamilyType
                // decides whether it still belongs to an offered family.
                FamilyCategoryInfo tempInfo = (this.SelectedFamilyCategoryInfoModelView as FamilyCategoryInfoModelView).FamilyCategoryInfo;
                if (!DeviceFamiliesCollectionInSelectedToolBox.ContainsKey(tempInfo.FamilyType))
                {
                    // Falls back to the first entry of the first category in the list; the Count
                    // check above ensures one category exists.
                    this.SelectedFamilyCategoryInfoModelView = this.CategorizedDeviceList.ElementAt(0).Value.ElementAt(0);
                }
            }
            this.RaisePropertyChangedEvent("SelectedFamilyType");
        }
    }

    protected void InitializeDevicePicker()
    {
        ShowMessage = false;

        // The first call loads on a BackgroundWorker. InitializeFilterOptions runs in DoWork, and
        // the completion handler builds the catalogue list afterwards.
        if (!this.isDevicePickerInitialized)
        {
            // The worker's completion event is raised on the thread that started it when that
            // thread has a dispatcher context, so InitializeDeviceList can queue UI work from the
            // completion handler.
            System.ComponentModel.BackgroundWorker backgroundWorker = new System.ComponentModel.BackgroundWorker();
            backgroundWorker.DoWork += LoadFilterOptionsOnBackground_DoWork;
            backgroundWorker.RunWorkerCompleted += LoadFilterOptionsOnBackground_RunWorkerCompleted;
            backgroundWorker.RunWorkerAsync();
        }
        else
        {
            // Later opens keep the loaded filters and only clear the search text if the picker was
            // closed since the last open.
            if (resetSearchQuery)
            {
                this.SearchQuery = string.Empty;
                resetSearchQuery = false;
            }
        }
    }

    /// <summary>
    /// Called when the Relaod device picker data event is called
    /// </summary>
    /// <param name="args"></param>
    public void ReInitialize(UICommunicationEventArgs args)
    {
        // Reloads synchronously on the calling thread, unlike the first open, which uses a
        // background worker.
        ReInitializeDevicePicker();
        // The bit test is true only when every bit of ProductTemplates is set in the toolbox type.
        // Placeholders in other toolboxes are then brought in line with the reloaded templates.
        if (((int)this.SelectedToolBoxType & ((int)ModelInfoListType.ControlStationDevices)) == ((int)ModelInfoListType.ControlStationDevices))
        {
            UpdateDeviceBucketForSeeTempDevices();
            UpdateBucketForFamilyCategory();
        }
        RaisePropertyChangedEvent("SelectedFamilyType");
        UpdateFilterSelection(SelectedFamilyType);
    }

    private void ReInitializeDevicePicker()
    {
        // Cleared first so InitializeFilterOptions runs as a full reload; it sets the flag back to
        // true at its end.
        this.isDevicePickerInitialized = false;
        InitializeFilterOptions();
        InitializeDeviceList();
    }

    /// <summary>
    /// Called to reset the device picker when the faceplate style is changed
    /// </summary>
    /// <param name="args"></param>
    public void ResetDevicePicker(UICommunicationEventArgs args)
    {
        // Only a toolbox type that includes all ProductTemplates bits reloads on a faceplate style
        // change; every picker still re-raises its system and family selections.
        if (((int)this.SelectedToolBoxType & ((int)ModelInfoListType.ControlStationDevices)) == ((int)ModelInfoListType.ControlStationDevices))
        {
            ReInitializeDevicePicker();
        }
        RaisePropertyChangedEvent("SelectedSystemType");
        RaisePropertyChangedEvent("SelectedFamilyType");
    }

    public bool ShowMessage
    {
        get
        {
            return showMessage;
        }
        set
        {
            showMessage = value;
            RaisePropertyChangedEvent("ShowMessage");
        }
    }

    /// <summary>
    /// Runs on a worker thread: it builds the filter dictionaries and resets the loaded flags, but
    /// does not touch the catalogue list.
    /// </summary>
    private void LoadFilterOptionsOnBackground_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
    {
        InitializeFilterOptions();
    }

    /// <summary>
    /// Runs after DoWork completes, so the filter dictionaries are complete before the catalogue
    /// list is built from them.
    /// </summary>
    private void LoadFilterOptionsOnBackground_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
    {
        InitializeDeviceList();
    }

    /// <summary>
    /// Initialized device list collection based on the selected options
    /// </summary>
    private void InitializeDeviceList()
    {
        // Builds the list from every system type key, every checked style and every checked family
        // for the current toolbox.
        InitializeCategorizedDeviceListForToolBox(SystemTypeCollectionInSelectedToolBox.Keys, SelectedDeviceStyles, (from familyType in DeviceFamiliesCollectionInSelectedToolBox
                                                                                                                    where familyType.Value
                                                                                                                    select familyType.Key).ToList());

        // Refreshes the faceplate group colours held by the shared catalogue cache after the list
        // has been rebuilt.
        Singleton<FamilyCategoryInfoModelViewCollectionCache>.Instance.UpdateFaceplateSystemGroupColors();
    }

    /// <summary>
    /// Same sequence as opening a bucket, but synchronous and without InitializeDevicePicker, so
    /// the filters and list are built on the calling thread.
    /// </summary>
    internal void OnEditToolBoxStartForTestCases(UICommunicationEventArgs eventArgs)
    {
        InitializeFilterOptions();
        InitializeDeviceList();
        if (eventArgs != null)
        {
            this.SelectDeviceBucket((DeviceBucketModelView)eventArgs.Data);
            this.SelectedDeviceToolBox = (DeviceToolboxModelView)SelectedDeviceBucket.ParentModelView;
        }
        if (IsFilterListLoaded)
        {
            this.ChangeSelectedItemBasedOnPreference();
        }
    }

    private void InitializeFilterOptions()
    {
        // Writes the backing field directly, bypassing the IsFilterListLoaded setter and its
        // reload steps; only DispatcherOperationToAddDevice_Completed sets it true through the
        // setter.
        this.IsDeviceListLoaded = false;
        this.isFilterListLoaded = false;
        // New dictionaries are needed because LoadFilterOptions uses Add, which throws on a key
        // already present.
        SystemTypeCollection = new Dictionary<ModelInfoListType, IDictionary<SystemTypes, bool>>();
        DeviceStylesCollection = new Dictionary<ModelInfoListType, IDictionary<DeviceStyles, bool>>();
        DeviceFamiliesCollection = new Dictionary<ModelInfoListType, IDictionary<FamilyType, bool>>();
        CategorizedDeviceList = new ObservableDictionary<string, ObservableCollection<IDeviceModel>>();
        // The list is rebuilt from scratch, so no family counts as loaded any more.
        loadedFamilyTypes.Clear();
        this.LoadFilterOptions();
        this.isDevicePickerInitialized = true;

    }

    private void LoadFilterOptions()
    {
        // Load system types
        Dictionary<SystemTypes, bool> systemTypeCollection = new Dictionary<SystemTypes, bool>();
        // Collects the kept system types so the style and family queries below are limited to
        // them.
        List<SystemTypes> systemTypes = new List<SystemTypes>();

        // The inner dictionary is registered before it is filled, so later reads through
        // SystemTypeCollection see the same instance.
        SystemTypeCollection.Add(this.SelectedToolBoxType, systemTypeCollection);

        foreach (SystemTypes systemType in FamilyCategoryInfoModelViewCollectionCache.GetSystemTypes(this.SelectedToolBoxType))
        {
            // Only need toolbox device in toolbox for qr tool box
            if (((int)this.SelectedToolBoxType & ((int)ModelInfoListType.ControlStationDevices)) == (int)ModelInfoListType.ControlStationDevices
                || ProjectModelView.GetInstance.SelectedLocationRfProductFrequency != RFFrequencyType.None
                || (systemType & SystemTypes.AllQuantumToolboxProducts) == 0)
            {
                // A system type is kept when the toolbox type includes every ProductTemplates bit,
                // or the project location has an RF frequency, or the type shares no bit with the
                // all-toolbox-products mask.
                systemTypeCollection.Add(systemType, true);
                systemTypes.Add(systemType);
            }
        }


        // Load device styles
        Dictionary<DeviceStyles, bool> deviceStylesCollection = new Dictionary<DeviceStyles, bool>();
        List<DeviceStyles> deviceStyles = new List<DeviceStyles>();


        DeviceStylesCollection.Add(SelectedToolBoxType, deviceStylesCollection);

        // Styles come from the cache for the kept system types only, and all start checked.
        foreach (DeviceStyles deviceStyle in FamilyCategoryInfoModelViewCollectionCache.GetDeviceStyles(this.SelectedToolBoxType, systemTypes))
        {
            deviceStylesCollection.Add(deviceStyle, true);
            deviceStyles.Add(deviceStyle);
        }

        // Load families
        Dictionary<FamilyType, bool> deviceFamiliesCollection = new Dictionary<FamilyType, bool>();

        // Families are queried for the kept system types and styles, so a family offered here has
        // at least one catalogue entry matching them.
        DeviceFamiliesCollection.Add(this.SelectedToolBoxType, deviceFamiliesCollection);

        foreach (FamilyType familyType in FamilyCategoryInfoModelViewCollectionCache.GetFamilies(SelectedToolBoxType, systemTypes, deviceStyles))
        {
            if (!deviceFamiliesCollection.ContainsKey(familyType))
            {
                // The enum's default family is listed but unchecked; every other family starts
                // checked. A family returned twice is added once.
                if (familyType == default(FamilyType))
                {
                    deviceFamiliesCollection.Add(familyType, false);
                }
                else
                {
                    deviceFamiliesCollection.Add(familyType, true);
                }

            }
        }

        // If a specific family was chosen before the reload and is still offered, the
        // single-selection state is restored: every family is unchecked, then that one is checked.
        if (deviceFamiliesCollection.ContainsKey(SelectedFamilyType) && SelectedFamilyType != FamilyType.All)
        {
            deviceFamiliesDictionary[SelectedToolBoxType].Keys.ToList().ForEach(type => { DeviceFamiliesCollection[SelectedToolBoxType][type] = false; });
            deviceFamiliesDictionary[SelectedToolBoxType][SelectedFamilyType] = true;
        }
    }


    /// <summary>
    /// Initializes the platform filters for Desktop , Web and Mobile based on the user application type selection
    /// </summary>
    /// <param name="sortedDevicesBasedOnFamily"></param>
    private void InitializePlatformFiltersBasedOnApplicationType(SortedDictionary<string, List<IDeviceModel>> sortedDevicesBasedOnFamily)
    {
        // A new collection is created on each call, which is why SupportedPlatformTypes is raised
        // at the end rather than tracked item by item.
        SupportedPlatformTypes = new ObservableCollection<ToolboxPlatformTypes>();

        // Platforms flagged as unavailable for the project location are dropped later, even when
        // listed devices support them.
        ToolboxPlatformTypes notAvailableToolboxPlatformTypesForLocation = ProductInfoHelper.GetNotAvailableToolboxPlatformTypesForLocation();
        ToolboxPlatformTypes[] array = Enum.GetValues<ToolboxPlatformTypes>();
        // Platforms are offered only if the configured product type supports at least one platform
        // value at all.
        if (array.Any(x => ToolboxPlatformTypesExtenstionMethods.GetSupportedToolboxPlatformTypesForProductType(GulliverConfiguration.Instance.ProductType).Contains(x)))
        {
            foreach (ToolboxPlatformTypes platformType in sortedDevicesBasedOnFamily.Values.SelectMany(v => v)
                        .OfType<FamilyCategoryInfoModelView>()
                        .SelectMany(fci => GetProductSupportedToolboxPlatformTypes(fci.FamilyCategoryInfo.ToolboxPlatformTypes))
                        .Distinct().OrderBy(platformType => platformType.GetSortingOrder()))
            {
                // Platforms arrive without duplicates and ordered by GetSortingOrder; InFlags
                // removes those marked unavailable for the location.
                if (!notAvailableToolboxPlatformTypesForLocation.HasFlag(platformType))
                {
                    SupportedPlatformTypes.Add(platformType);
                }
            }
            RaisePropertyChangedEvent("SupportedPlatformTypes");
        }
    }

    /// <summary>
    /// Used to get product supported toolbox platform types from passed toolbox platforms
    /// </summary>
    /// <param name="toolboxPlatformTypes"></param>
    /// <returns>Product supported toolbox platform types</returns>
    private List<ToolboxPlatformTypes> GetProductSupportedToolboxPlatformTypes(ToolboxPlatformTypes toolboxPlatformTypes)
    {
        // Intersects the device's platform flags with the product's supported platforms. Example:
        // device flags Desktop|Web with product support Desktop and Mobile give [Desktop].
        List<ToolboxPlatformTypes> productSupportedToolboxPlatformTypes = new List<ToolboxPlatformTypes>();
        foreach (ToolboxPlatformTypes supportedToolboxPlatformType in ToolboxPlatformTypesExtenstionMethods.GetSupportedToolboxPlatformTypesForProductType(GulliverConfiguration.Instance.ProductType))
        {
            if (!productSupportedToolboxPlatformTypes.Contains(supportedToolboxPlatformType) && toolboxPlatformTypes.HasFlag(supportedToolboxPlatformType))
            {
                productSupportedToolboxPlatformTypes.Add(supportedToolboxPlatformType);
            }
        }
        return productSupportedToolboxPlatformTypes;
    }

    /// <summary>
    /// Goes through the property so IsSearchQueryStringNonempty updates and the list refilters.
    /// </summary>
    private void ClearSearchBox()
    {
        this.SearchQuery = string.Empty;
    }

    private void AddRemovePlatformFilter(ToolboxPlatformTypes type)
    {
        // XOR toggles one bit. Example: Desktop|Web toggled with Web gives Desktop; toggling
        // Desktop then gives None, which MatchFilter treats as no platform restriction.
        SelectedPlatformTypes ^= type;
    }

    /// <summary>
    /// The subscription filter already guarantees this context and a DeviceBucketModelView payload,
    /// so the cast holds.
    /// </summary>
    private void OnDeviceBucketSelected(UIEventArgs eventArgs)
    {
        this.SelectDeviceBucket((DeviceBucketModelView)eventArgs.Data);
    }

    private void OnLegacyDeviceBucketAdded(UIEventArgs eventArgs)
    {
        UIContext uiContext = eventArgs.UIContext;
        // The subscription accepts two contexts; only events from this picker's own context, with
        // a bucket selected, resync the bucket devices.
        if (base.UIContext == uiContext && this.SelectedDeviceBucket != null)
        {
            this.InitializeBucketDevices();
        }
    }

    /// <summary>
    /// Called when the Device toolbox is assigned to a view
    /// </summary>
    /// <param name="args"></param>
    private void OnOpenDeviceToolbox(UICommunicationEventArgs args)
    {
        // For the equipment and controls contexts, an open request carrying a toolbox resets state
        // before anything else. Other payloads are not open requests and skip the reset.
        if (((UIEventArgs<object>)args).UIContext == QuantumResiUIContext.DefineControls || ((UIEventArgs<object>)args).UIContext == QuantumResiUIContext.DefineEquipment)
        {
            if ((((UIEventArgs<object>)args).Data is DeviceToolboxModelView)) //Make sure this event is called to open Toolbox and should not do for secondary events like for export job.
            {
                this.OnResetTooBox(args);
            }
        }


        // The bucket-or-toolbox handling is marshalled to the UI thread and only runs for events
        // from this picker's own context.
        this.RunOnUIThreadAsync(() =>
        {
            if (((UIEventArgs<object>)args).UIContext == base.UIContext)
            {
                this.OnEditToolBoxStart(args);
            }
        });
    }

    /// <summary>
    /// When the need to load devices in the toolbox is signalled
    /// this function assigns the Device bucket, loads filter feature
    /// and devices
    /// </summary>
    /// <param name="eventArgs"></param>
    private void OnEditToolBoxStart(UICommunicationEventArgs eventArgs)
    {
        // Only a bucket payload opens the picker. Any other payload, including the toolbox sent
        // with a reset, shows the message state instead.
        if (eventArgs.Data is DeviceBucketModelView)
        {
            // On the first open this only starts the background load; the bucket selection below
            // happens at once, while IsFilterListLoaded is still false.
            InitializeDevicePicker();
            this.SelectDeviceBucket((DeviceBucketModelView)eventArgs.Data);
            this.SelectedDeviceToolBox = (DeviceToolboxModelView)SelectedDeviceBucket.ParentModelView;

            // The preference-based reselection only runs when the list is already complete, that
            // is, on a later open.
            if (IsFilterListLoaded)
            {
                this.ChangeSelectedItemBasedOnPreference();
            }
        }
        else { ShowMessage = true; }
    }

    private void ResetDeviceToolbox()
    {
        // Leaves the picker empty: loaded flags are cleared, the message is shown and there is no
        // selected bucket or toolbox.
        this.IsDeviceListLoaded = false;
        this.isFilterListLoaded = false;
        this.ShowMessage = true;
        this.SelectDeviceBucket(null);
        this.SelectedDeviceToolBox = null;
        // Each dictionary is emptied before LoadFilterOptions, whose Add calls would otherwise
        // throw on keys still present.
        if (this.SystemTypeCollection != null)
        {
            this.SystemTypeCollection.Clear();
        }
        if (this.DeviceStylesCollection != null)
        {
            this.DeviceStylesCollection.Clear();
        }
        if (this.DeviceFamiliesCollection != null)
        {
            this.DeviceFamiliesCollection.Clear();
        }
        if (this.CategorizedDeviceList != null)
        {
            this.CategorizedDeviceList.Clear();
        }
        if (this.loadedFamilyTypes != null)
        {
            this.loadedFamilyTypes.Clear();
        }
        // After this call, isDevicePickerInitialized is false, so the next open runs the full
        // background load again.
        this.SystemTypeCollection ??= new Dictionary<ModelInfoListType, IDictionary<SystemTypes, bool>>();
        this.DeviceStylesCollection ??= new Dictionary<ModelInfoListType, IDictionary<DeviceStyles, bool>>();
        this.DeviceFamiliesCollection ??= new Dictionary<ModelInfoListType, IDictionary<FamilyType, bool>>();
        this.LoadFilterOptions();
        this.isDevicePickerInitialized = false;

        // The options just loaded are cleared again, so the filter dropdowns stay empty until a
        // later open reloads them.
        this.DeviceFamiliesCollection.Clear();
        this.DeviceStylesCollection.Clear();
        this.SystemTypeCollection.Clear();
        // Setting the bucket to null does not raise BucketName, so it is raised here to clear the
        // name box.
        OnPropertyChanged("BucketName");
        if (this.SupportedPlatformTypes != null)
        {
            this.SupportedPlatformTypes.Clear();
        }
        // Clearing the selection also unsubscribes from its PropertyChanged through the property
        // setter.
        if (SelectedFamilyCategoryInfoModelView is not null)
        {
            SelectedFamilyCategoryInfoModelView = null;
        }
    }

    private void ChangeSelectedItemBasedOnPreference()
    {
        // Applies only in the equipment context and for the product types the check accepts;
        // elsewhere the current selection is kept.
        if (((GulliverConfiguration.Instance.ProductType).IsQuantumResiOrRadioRa3()) && (this.UIContext == QuantumResiUIContext.DefineEquipment) && (ProjectModelView.GetInstance != null))
        {
            // Rebuilds the category label for this family and group the way the list builds it:
            // the family name alone when both names match, otherwise the combined family/group
            // format.
            string loudnessController = BelridorEnum.GetValueString(FamilyType.LoudnessControllers, typeof(I18NInformationAttribute), null);
            string loudnessControllerFamilyGroup = BelridorEnum.GetValueString(FamilyGroupType.LoudnessControllers, typeof(I18NInformationAttribute), null);
            string itemDescriptionLoudness = loudnessController;
            if (!loudnessController.Equals(loudnessControllerFamilyGroup, StringComparison.OrdinalIgnoreCase))
            {
                itemDescriptionLoudness = languageManager.GetString(I18NStringKey.FamilyFamilyGroup, loudnessController, loudnessControllerFamilyGroup);
            }

            string sivoia = BelridorEnum.GetValueString(FamilyType.Sivoia, typeof(I18NInformationAttribute), null);
            string sivoiaFamilyGroup = BelridorEnum.GetValueString(FamilyGroupType.SivoiaAccessories, typeof(I18NInformationAttribute), null);
            string itemDescriptionSivoia = sivoia;
            if (!sivoia.Equals(sivoiaFamilyGroup, StringComparison.OrdinalIgnoreCase))
            {
                itemDescriptionSivoia = languageManager.GetString(I18NStringKey.FamilyFamilyGroup, sivoia, sivoiaFamilyGroup);
            }
            // When the selection sits in a category whose project feature flag is off, it moves to
            // the first entry of the first category. Each branch is taken only if its category
            // label exists in the list.
            if (!(ProjectModelView.GetInstance.IsQedQ96FeatureEnabled) && CategorizedDeviceList.ContainsKey(itemDescriptionLoudness) && CategorizedDeviceList[itemDescriptionLoudness].Contains(SelectedFamilyCategoryInfoModelView))
            {
                SelectedFamilyCategoryInfoModelView = CategorizedDeviceList.ElementAt(0).Value.ElementAt(0);
            }
            else if (!(ProjectModelView.GetInstance.IsCircuitSelectorPanelEnabled) && CategorizedDeviceList.ContainsKey(itemDescriptionSivoia) && CategorizedDeviceList[itemDescriptionSivoia].Contains(SelectedFamilyCategoryInfoModelView))
            {
                SelectedFamilyCategoryInfoModelView = CategorizedDeviceList.ElementAt(0).Value.ElementAt(0);
            }
            else if (!(ProjectModelView.GetInstance.IsHospitalityDevicesFeatureEnabled) && selectedFamilyCategoryInfoModelView != null && selectedFamilyCategoryInfoModelView.ModelInfo.IsMyRoomDevice())
            {
                // For a hospitality-gated selection with that feature off, selects the first
                // device in list order that is not hospitality-gated. First throws if no such
                // device exists.
                SelectedFamilyCategoryInfoModelView = CategorizedDeviceList.First(deviceList => deviceList.Value.Any(device => !device.ModelInfo.IsMyRoomDevice())).Value.First(device => !device.ModelInfo.IsMyRoomDevice());
            }
        }
    }

    /// <summary>
    /// Goes through the property so a change resyncs bucket devices and refreshes the added flags.
    /// </summary>
    protected void SelectDeviceBucket(DeviceBucketModelView deviceBucket)
    {
        this.SelectedDeviceBucket = deviceBucket;
    }

    private void InitializeCategorizedDeviceListForToolBox(IEnumerable<SystemTypes> systemTypes,
       IEnumerable<DeviceStyles> deviceStyles, IEnumerable<FamilyType> familyTypes)
    {
        // The list is emptied at once; new entries arrive later through queued dispatcher
        // operations.
        CategorizedDeviceList.Clear();

        // Test mode runs without the busy animation; otherwise the animation shows, with a fixed
        // offset, while the entries are gathered, and is disposed when the using block ends.
        if (UtilityFunctions.IsInTestMode)
        {
            InitializeCategorizedDeviceListForToolBoxInternal(systemTypes, deviceStyles, familyTypes);
        }
        else
        {
            using (var busyIndicator = Belridor.Gulliver.UIFramework.WpfCore.BusyAnimationIndicator.GetInstanceWithOffset(new System.Windows.Thickness(0, 0, 263, 0)))
            {
                InitializeCategorizedDeviceListForToolBoxInternal(systemTypes, deviceStyles, familyTypes);
            }
        }
    }

    private void InitializeCategorizedDeviceListForToolBoxInternal(IEnumerable<SystemTypes> systemTypes,
      IEnumerable<DeviceStyles> deviceStyles, IEnumerable<FamilyType> familyTypes)
    {
        // A SortedDictionary keeps category labels in key order, so categories are queued for
        // display in that order.
        SortedDictionary<string, List<IDeviceModel>> sortedDevicesBasedOnFamily = new SortedDictionary<string, List<IDeviceModel>>();
        DispatcherOperation dispatcherOperation = null;
        // Asks the shared cache for the models of this toolbox type that match the given system
        // types, styles and families. A null result leaves the grouped set empty.
        IEnumerable<IDeviceModel> deviceModelsOnBasisOfStyleAndFamily = Singleton<FamilyCategoryInfoModelViewCollectionCache>.Instance.GetDeviceModels(this.SelectedToolBoxType, systemTypes, deviceStyles, familyTypes);
        IDeviceModel customKeypad = null;

        if (deviceModelsOnBasisOfStyleAndFamily is not null)
        {
            // Families are walked in the order given; each model is matched by the FamilyType of
            // its first family-category entry.
            foreach (var item in familyTypes)
            {
                bool isEmptyFamiliy = true;
                foreach (var devModel in deviceModelsOnBasisOfStyleAndFamily.Where(devModel => devModel.ModelInfo.FamilyCategoryInfoList[0].FamilyType == item))
                {
                    // A model counts only if the toolbox may show it and it fits the project's
                    // current faceplate style. Such a model also marks its family as not empty.
                    if (IsModelVisibleInToolbox(devModel) && FilterDeviceBasedOnSelectedFaceplateStyle(devModel))
                    {
                        string familyTypeAndFamilyGroupType = GetDeviceFamilyTypeAndFamilyGroupTypeString(devModel);
                        isEmptyFamiliy = false;
                        // Custom keypads and obsolete models are never listed one by one. Obsolete
                        // ones are dropped, and custom keypads compete for a single representative
                        // entry.
                        if (this.DetermineIfDeviceCanBeAdded(devModel))
                        {
                            if (!sortedDevicesBasedOnFamily.ContainsKey(familyTypeAndFamilyGroupType))
                            {
                                sortedDevicesBasedOnFamily.Add(familyTypeAndFamilyGroupType, new List<IDeviceModel>());
                            }

                            sortedDevicesBasedOnFamily[familyTypeAndFamilyGroupType].Add(devModel);
                        }
                        else if (devModel.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.CustomKeypad)
                        {
                            // There can be many Custom Keypads or Custom cl1 with differnt legs and Custom mode. We can choose anyone of them as a template
                            customKeypad = GetCustomKeypadToAdd(customKeypad, devModel);
                        }
                    }
                }
                // A family with no model left after the checks above is removed from the family
                // filter, so its option disappears. The All entry is never removed.
                if (isEmptyFamiliy && item != FamilyType.All && this.DeviceFamiliesCollection[this.SelectedToolBoxType].ContainsKey(item))
                {
                    this.DeviceFamiliesCollection[this.SelectedToolBoxType].Remove(item);
                }
            }
        }

        // The chosen custom-keypad representative is listed under the custom-keypad family name.
        if (customKeypad != null)
        {
            string customKeypadKey = BelridorEnum.GetValueString(FamilyType.CustomKeypad, typeof(I18NInformationAttribute));
            if (!sortedDevicesBasedOnFamily.ContainsKey(customKeypadKey))
            {
                sortedDevicesBasedOnFamily.Add(customKeypadKey, new List<IDeviceModel>());
            }
            sortedDevicesBasedOnFamily[customKeypadKey].Add(customKeypad);
        }

        // Platforms are computed from the grouped set before queuing, so the platform options
        // match exactly what the list will show.
        InitializePlatformFiltersBasedOnApplicationType(sortedDevicesBasedOnFamily);
        foreach (var kvp in sortedDevicesBasedOnFamily)
        {
            foreach (IDeviceModel model in kvp.Value)
            {
                // Each entry is added by its own ContextIdle operation, so the UI stays
                // responsive; only the last operation is kept.
                dispatcherOperation = EnqueDispatcherOperation(new Action<string, IDeviceModel>(AddDeviceToCategoryList), DispatcherPriority.ContextIdle, kvp.Key, model);
            }
        }

        // Operations at one dispatcher priority run in the order they were queued, so the last one
        // completing means every entry has been added. An empty set queues nothing, and the loaded
        // event does not fire.
        if (dispatcherOperation is not null)
        {
            dispatcherOperation.Completed += DispatcherOperationToAddDevice_Completed;
        }

        // Records which families are now loaded, so checking them later does not reload the list.
        foreach (var family in familyTypes)
        {
            if (!this.IsFamilyExistInMultipleSystems(family))
            {
                this.loadedFamilyTypes.Add(family);
            }
        }
    }

    private bool IsFamilyExistInMultipleSystems(FamilyType familyType)
    {
        // Any family the pack check matches counts as existing in several systems, so it is never
        // recorded as loaded and selecting it always reloads.
        return FamilyTypeExtensionMethods.IsPowPack(familyType);
    }

    /// <summary>
    /// Disabled while a previous-view load is recorded in the project preferences.
    /// </summary>
    private static bool CanShowAllDevices(object sender)
    {
        // Do not allow user to change setting while previous Load previous view is in action.

        return !Convert.ToBoolean(Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.LoadPreviousView, PreferenceTypes.Project));
    }

    private void ShowAllDevices(object ob)
    {
        // The picker only publishes the request; other subscribers act on it.
        UICommunicationEventArgs showAll = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.EnableAllDevices);
        EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(showAll);
    }
    private IDeviceModel GetCustomKeypadToAdd(IDeviceModel currentCustomKeyPad, IDeviceModel newModel)
    {
        var customKeypadToDisplay = currentCustomKeyPad;
        // The first custom keypad seen is kept. A later one replaces it only if it is in the
        // custom keypad module group and has fewer button groups. Example: current 4 groups, new
        // module with 2 groups gives the new one.
        if (currentCustomKeyPad is null)
        {
            customKeypadToDisplay = newModel;
        }
        else if (newModel.ModelInfo.FamilyCategoryInfoList[0].FamilyGroupType == FamilyGroupType.CustomKeypadModule)
        {
            if (newModel.ModelInfo.ButtonGroupInfoList.Count < currentCustomKeyPad.ModelInfo.ButtonGroupInfoList.Count)
            {
                customKeypadToDisplay = newModel;
            }
        }
        return customKeypadToDisplay;
    }

    /// <summary>
    /// False for the custom-keypad family and for obsolete models, which keeps both out of the
    /// normal grouped list.
    /// </summary>
    private bool DetermineIfDeviceCanBeAdded(IDeviceModel deviceModel)
    {
        if (deviceModel.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.CustomKeypad || deviceModel.ModelInfo.IsObsolete)
        {
            return false;
        }

        return true;
    }

    private void DispatcherOperationToAddDevice_Completed(object sender, EventArgs e)
    {
        // Setting the property, not the field, runs the collection refresh, bucket sync and
        // list-changed event.
        this.IsFilterListLoaded = true;
        // If no entry was selected while the list was added, nothing matched the filters, so the
        // no-results state is shown.
        if (SelectedFamilyCategoryInfoModelView == null)
        {
            this.DoesSearchHaveNoResults = true;
        }
        ((DispatcherOperation)sender).Completed -= DispatcherOperationToAddDevice_Completed;
    }

    /// <summary>
    /// Used to add a Device to the categorized device list
    /// </summary>
    /// <param name="familyTypeAndFamilyGroupType"></param>
    /// <param name="deviceModel"></param>
    private void AddDeviceToCategoryList(string familyTypeAndFamilyGroupType, IDeviceModel deviceModel)
    {
        // The first added entry already marks the list as loaded, so the view can show entries
        // while the rest are still queued.
        this.IsDeviceListLoaded = true;
        if (!CategorizedDeviceList.ContainsKey(familyTypeAndFamilyGroupType))
        {
            CategorizedDeviceList.Add(familyTypeAndFamilyGroupType,
                new ObservableCollection<IDeviceModel>());
        }

        bool filterVisibility = true;
        FamilyCategoryInfoModelView existingDeviceModel = deviceModel as FamilyCategoryInfoModelView;
        // A new entry may take the selection only when nothing is selected or the current
        // selection is filtered out. This makes the first matching entry the default selection.
        bool scanCategories = this.SelectedFamilyCategoryInfoModelView == null || !((FamilyCategoryInfoModelView)SelectedFamilyCategoryInfoModelView).IsFiltered;
        // Filtering is applied per entry as it arrives, with the current dictionaries, platforms
        // and search text. This call can also change the entry's ModelInfo.
        filterVisibility = MatchFilter(this.systemTypeDictionary[SelectedToolBoxType],
            this.deviceStylesDictionary[SelectedToolBoxType],
            this.deviceFamiliesDictionary[SelectedToolBoxType], existingDeviceModel, this.SelectedPlatformTypes, this.SearchQuery);

        if ((scanCategories) & filterVisibility && this.CanSelectFamilyCategory(existingDeviceModel))
        {
            this.SelectedFamilyCategoryInfoModelView = existingDeviceModel;
        }

        // The Contains check keeps an entry from appearing twice when the same model is queued
        // again under a label.
        if (!CategorizedDeviceList[familyTypeAndFamilyGroupType].Contains(deviceModel))
        {
            CategorizedDeviceList[familyTypeAndFamilyGroupType]
            .Add(deviceModel);
        }

        // Every entry is listed, filtered or not; IsFiltered (true means it matches) decides
        // whether the view shows it.
        existingDeviceModel.IsFiltered = filterVisibility;
    }

    /// <summary>
    /// Filter devices for which the faceplate styles are explicitly supported
    /// </summary>
    /// <param name="deviceModel"></param>
    /// <returns></returns>
    private static bool FilterDeviceBasedOnSelectedFaceplateStyle(IDeviceModel deviceModel)
    {
        bool includeDevice = true;
        // Only control-station devices are checked; every other device is included.
        if (deviceModel.ModelInfo.ControlStationDeviceInfo is not null)
        {
            FaceplateSystemGroupInfo faceplateSystemGroupInfo = FaceplateSystemGroupManager.GetManager()
                                                                    .GetFaceplateSystemGroupInfo(deviceModel.ModelInfo.ControlStationDeviceInfo, PreferenceTypes.Project);
            // The check applies only when the device's faceplate system group lets users change
            // style and the device type supports a style change. The model must then be valid for
            // the project's current style.
            if (faceplateSystemGroupInfo is not null && faceplateSystemGroupInfo.CanChangeFaceplateStyle)
            {
                if (deviceModel.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.CanChangeFaceplateStyle())
                {
                    FaceplateStyle faceplateStyle = FaceplateSystemGroupManager.GetManager()
                                                    .GetFaceplateStyle(faceplateSystemGroupInfo, PreferenceTypes.Project);
                    includeDevice = deviceModel.ModelInfo.IsModelValidForFaceplateStyle(faceplateStyle);
                }
            }
        }
        return includeDevice;
    }
    /// <summary>
    /// Check if the device model can be visible in the toolbox or not
    /// </summary>
    /// <param name="deviceModel"></param>
    /// <returns></returns>
    private bool IsModelVisibleInToolbox(IDeviceModel deviceModel)
    {
        var modelVisible = true;
        // The QSPSD control-station type is hidden whenever this picker serves the Basic view.
        if (deviceModel.ModelInfo.ControlStationDeviceInfo != null && deviceModel.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.QSPSD && SupportedView == PreferenceEnumerations.ApplicationView.Basic)
        {
            modelVisible = false;
        }
        else if (Project.Fetch().GetDPMModelsNotToBeAddedInTheProject().Any(modeInfo => modeInfo.Id == deviceModel.ModelInfo.Id))
        {
            modelVisible = false;
            Log.LogInformation("DPM Model: {ModelId} removed from Toolbox, for {UserType} user", deviceModel.ModelInfo.Id, DomainUtilityFunctions.IsBelridorUser() ? "Belridor" : "Non-Belridor");
        }
        return modelVisible;
    }

    /// <summary>
    /// Updates the device list based on the filter options
    /// </summary>
    /// <param name="systemTypes"></param>
    /// <param name="deviceStyles"></param>
    /// <param name="familyTypes"></param>
    private void UpdateDeviceModels(IDictionary<SystemTypes, bool> systemTypes,
    IDictionary<DeviceStyles, bool> deviceStyles,
    IDictionary<FamilyType, bool> familyTypes, ToolboxPlatformTypes platformTypes, string searchBoxQuery)
    {
        // The no-results flag is cleared first, so an earlier empty result does not remain while
        // entries are refiltered.
        DoesSearchHaveNoResults = false;
        FilterDeviceModels(systemTypes, deviceStyles, familyTypes, platformTypes, searchBoxQuery);
        // The new selection is the first visible, selectable entry in list order, or null when
        // none remains.
        IDeviceModel familyCategoryName = DetermineFirstDeviceModel();

        this.SelectedFamilyCategoryInfoModelView = familyCategoryName;
        // Before the first load completes, a null selection just means the list is still filling,
        // so no-results is shown only once loading is over.
        if (this.SelectedFamilyCategoryInfoModelView == null && IsFilterListLoaded)
        {
            DoesSearchHaveNoResults = true;
        }
    }
    /// <summary>
    /// Used to filter the device models based on the selected options
    /// </summary>
    /// <param name="systemTypes"></param>
    /// <param name="deviceStyles"></param>
    /// <param name="familyTypes"></param>
    private void FilterDeviceModels(IDictionary<SystemTypes, bool> systemTypes,
    IDictionary<DeviceStyles, bool> deviceStyles, IDictionary<FamilyType, bool> familyTypes, ToolboxPlatformTypes platformTypes, string searchBoxQuery)
    {
        // Categories are filtered in parallel on thread-pool threads. Each entry's IsFiltered and
        // possibly its ModelInfo are written off the UI thread, and the call returns after all
        // categories finish.
        Parallel.ForEach(this.CategorizedDeviceList.Values, deviceModel =>
        {
            foreach (FamilyCategoryInfoModelView model in deviceModel)
            {
                var isVisible = MatchFilter(systemTypes, deviceStyles, familyTypes, model, platformTypes, searchBoxQuery);

                model.IsFiltered = isVisible;
            }
        });
    }

    private bool CanSelectFamilyCategory(FamilyCategoryInfoModelView familyCategory)
    {
        // Each helper returns true when a feature flag blocks the device, so a device is
        // selectable only when every helper returns false.
        return !CanSelectHWIDevices(familyCategory) &&
                 !CanSelectGRXGXIDevices(familyCategory) &&
                 !CanSelectQedQ96Devices(familyCategory) &&
                 !CanSelectCircuitSelectorPanels(familyCategory) &&
                 !IsHospitalityDeviceHidden(familyCategory) &&
                 !IsThirdPartyDeviceDisabled(familyCategory);
    }

    /// <summary>
    /// Blocks the ATransferControl family while the project's transfer flag is off.
    /// </summary>
    private bool IsThirdPartyDeviceDisabled(FamilyCategoryInfoModelView familyCategory)
    {
        return familyCategory.FamilyCategoryInfo.FamilyType == FamilyType.ATransferControl
                && !ProjectModelView.GetInstance.IsTransferAsMyRoomEnabled;
    }

    private bool IsHospitalityDeviceHidden(FamilyCategoryInfoModelView familyCategory)
    {
        bool hideDevice = false;
        // Two family-category types are allowed by either the hospitality flag or the thermostat
        // flag. Other hospitality-gated devices need the hospitality flag alone.
        if (familyCategory.FamilyCategoryInfo.FamilyCategoryType == FamilyCategoryType.MyRoomPalladiomThermostat
            || familyCategory.FamilyCategoryInfo.FamilyCategoryType == FamilyCategoryType.MyRoomGlxAll)
        {
            hideDevice = !ProjectModelView.GetInstance.IsHospitalityDevicesFeatureEnabled
                         && !ProjectModelView.GetInstance.IsPalladiumThermostatEnabled;
        }
        else if (familyCategory.FamilyCategoryInfo.IsMyRoomDevice() || familyCategory.ModelInfo.FamilyCategoryInfoList[0].FamilyGroupType.IsMyRoomDevice() || familyCategory.ModelInfo.FamilyCategoryInfoList[0].FamilyType.IsMyRoomDevice() || familyCategory.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.MyRoomPanelModule)
        {
            hideDevice = !ProjectModelView.GetInstance.IsHospitalityDevicesFeatureEnabled;
        }

        return hideDevice;
    }

    /// <summary>
    /// Blocks two family-category types while the project's circuit-selector-panel flag is off.
    /// </summary>
    private bool CanSelectCircuitSelectorPanels(FamilyCategoryInfoModelView familyCategory)
    {
        return (familyCategory.FamilyCategoryInfo.FamilyCategoryType == FamilyCategoryType.SivoiaCircuitSelectors || familyCategory.FamilyCategoryInfo.FamilyCategoryType == FamilyCategoryType.SivoiaControlPanels)
           && !ProjectModelView.GetInstance.IsCircuitSelectorPanelEnabled;
    }

    /// <summary>
    /// Blocks the loudness-controller family while its project feature flag is off.
    /// </summary>
    private bool CanSelectQedQ96Devices(FamilyCategoryInfoModelView familyCategory)
    {
        return familyCategory.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.LoudnessControllers && !ProjectModelView.GetInstance.IsQedQ96FeatureEnabled;
    }

    /// <summary>
    /// Blocks keypad families that the IsHWIKeypad check matches, plus one further keypad family,
    /// while the project's matching keypad flag is off.
    /// </summary>
    private bool CanSelectHWIDevices(FamilyCategoryInfoModelView familyCategory)
    {
        return (familyCategory.ModelInfo.FamilyCategoryInfoList[0].FamilyType.IsHWIKeypad()
            || familyCategory.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.HybridArchitectureSeeTouchKeypadGRX)
            && !ProjectModelView.GetInstance.IsHWIKeypadsFeatureEnabled;
    }

    /// <summary>
    /// Blocks models that the model info's legacy check matches while the project's matching flag
    /// is off.
    /// </summary>
    private bool CanSelectGRXGXIDevices(FamilyCategoryInfoModelView familyCategory)
    {
        return familyCategory.ModelInfo.IsGRXLegacyDevice()
            && !ProjectModelView.GetInstance.IsGRXAndGXIFeatureEnabled;
    }

    private IDeviceModel DetermineFirstDeviceModel()
    {
        IDeviceModel firstAvailableDevice = null;
        // Walks categories in list order. The inner break only ends the current category, and the
        // null test stops later categories from overwriting the first match.
        foreach (ObservableCollection<IDeviceModel> deviceModelCollection in CategorizedDeviceList.Values)
        {
            foreach (FamilyCategoryInfoModelView deviceModel in deviceModelCollection)
            {
                if (deviceModel.IsFiltered && firstAvailableDevice == null && CanSelectFamilyCategory(deviceModel))
                {
                    firstAvailableDevice = deviceModel;
                    break;
                }
            }
        }

        return firstAvailableDevice;
    }

    /// <summary>
    /// Matches the filter
    /// </summary>
    /// <param name="systemTypes"></param>
    /// <param name="deviceStyles"></param>
    /// <param name="familyTypes"></param>
    /// <param name="familyCategoryInfo"></param>
    /// <returns>Filter visible state</returns>
    private bool MatchFilter(IDictionary<SystemTypes, bool> systemTypes,
    IDictionary<DeviceStyles, bool> deviceStyles, IDictionary<FamilyType, bool> familyTypes,
    FamilyCategoryInfoModelView familyCategoryInfo,
    ToolboxPlatformTypes platformTypes = ToolboxPlatformTypes.All,
    string searchBoxQuery = "")
    {
        bool filterVisibility = true;
        // Combines filters with AND. Any failing filter makes the result false for good, and the
        // break below skips the remaining filters.
        foreach (DeviceFilter filter in ApplicableFilters)
        {
            if (filter == DeviceFilter.PlatformType)
            {
                // None means no platform is chosen, so the platform check passes.
                if (platformTypes == ToolboxPlatformTypes.None)
                {
                    filterVisibility &= true;
                }
                else
                {
                    // The device passes if it shares at least one platform bit with the selection.
                    // Example: selection Web, device Desktop|Web gives Web, which is not zero, so
                    // it passes.
                    filterVisibility &= (platformTypes & familyCategoryInfo.GetCompatibleToolboxPlatformTypes(familyCategoryInfo.ModelInfo)) != 0; // The device model containing any of the platform filter will be visible, else not.
                }
            }
            if (filter == DeviceFilter.SystemType)
            {
                SystemTypes familyType = (SystemTypes)filter.GetValue(familyCategoryInfo);
                bool typeFound = false;
                foreach (SystemTypes type in systemTypes.Keys)
                {
                    // Passes if any checked system type has all of its bits inside the device's
                    // system type. Example: checked A, device A|B gives A & (A|B) == A, so it
                    // passes.
                    if (systemTypes[type] && (type & familyType) == type)
                    {
                        typeFound = true;
                        break;
                    }
                }
                filterVisibility &= typeFound;
            }
            else if (filter == DeviceFilter.DeviceStyle)
            {
                DeviceStyles familyType = (DeviceStyles)filter.GetValue(familyCategoryInfo);
                // A device with no style always passes. Otherwise it passes when some checked
                // style's bits all lie inside the device's styles.
                bool styleFound = (familyType == DeviceStyles.None);
                foreach (DeviceStyles style in deviceStyles.Keys)
                {
                    if (deviceStyles[style] && (style & familyType) == style)
                    {
                        styleFound = true;
                        break;
                    }
                }
                filterVisibility &= styleFound;
            }
            else if (filter == DeviceFilter.FamilyType && familyTypes != null)
            {
                // The family check is delegated to the filter's own Match against the family
                // flags. A null family dictionary skips it.
                filterVisibility &= filter.Match(familyCategoryInfo, familyTypes);
            }
            if (!filterVisibility)
            {
                break;
            }
            if (filter == DeviceFilter.SearchBoxQuery)
            {
                // Search text is trimmed, lower-cased and split on spaces with empty parts
                // removed. Example: "  Wall  Dimmer " gives ["wall", "dimmer"].
                searchBoxQuery = searchBoxQuery.Trim();
                searchBoxQuery = searchBoxQuery.ToLower();
                string[] searchWords = searchBoxQuery.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                // The entry's ModelInfo is reset to its default model on each check. The steps
                // below may switch it to the model that matched, so filtering changes which model
                // the entry shows.
                familyCategoryInfo.ModelInfo = familyCategoryInfo.FamilyCategoryInfo.GetDefaultModel();
                bool enalbeSearch = true;

                // Hospitality-gated and keystroke-hidden devices are removed here whatever the
                // search text, based on the project flags.
                if (CheckIfDeviceMatchesFilter(familyCategoryInfo) == false)
                {
                    filterVisibility = false;
                }
                else if (searchBoxQuery.Length == 0)
                {
                    // With no search text, the entry stays visible if its default model suits the
                    // chosen platforms. Otherwise it switches to the first model that does, and it
                    // is hidden if none does.
                    if (IsModelInfoAllowed(familyCategoryInfo, familyCategoryInfo.ModelInfo, platformTypes))
                    {
                        enalbeSearch = true;
                    }
                    else
                    {
                        // Check if a model can be selected for this device
                        ModelInfo modelInfo = familyCategoryInfo.ModelInfos.FirstOrDefault(model => IsModelInfoAllowed(familyCategoryInfo, model, platformTypes));
                        if ((modelInfo != null))
                        {
                            familyCategoryInfo.ModelInfo = modelInfo;
                            enalbeSearch = true;
                        }
                        else
                        {
                            enalbeSearch = false;
                        }
                    }
                    filterVisibility &= enalbeSearch;
                }
                else
                {
                    // Each search word must match somewhere on its own; the words are combined
                    // with AND.
                    string deviceFamilyTypeAndFamilyGroupType = GetDeviceFamilyTypeAndFamilyGroupTypeString(familyCategoryInfo);
                    foreach (string word in searchWords)
                    {
                        bool itemDescription = false;
                        // A word first matches the entry's description or category label, but only
                        // if the current model suits the chosen platforms.
                        itemDescription = (MatchSearchFilter(familyCategoryInfo.Description, word) || MatchSearchFilter(deviceFamilyTypeAndFamilyGroupType, word)) && IsModelInfoAllowed(familyCategoryInfo, familyCategoryInfo.ModelInfo, platformTypes);
                        if (!itemDescription)
                        {
                            // Otherwise the platform-suited models are searched. A match on
                            // description, full model number or toolbox name counts only for a
                            // model that is not obsolete, and that model becomes the entry's
                            // ModelInfo.
                            foreach (ModelInfo modelInfo in familyCategoryInfo.ModelInfos.Where(model => IsModelInfoAllowed(familyCategoryInfo, model, platformTypes)))
                            {
                                string matchTargetModelNumber;
                                // With a colour set, the model number searched is the full number
                                // including colour; otherwise it is the base number.
                                if (familyCategoryInfo.ColorInfo != null)
                                {
                                    matchTargetModelNumber = modelInfo.GetFullBelridorModelNumber(familyCategoryInfo.ColorInfo, modelInfo.BelridorModelNumberBase);
                                }
                                else
                                {
                                    matchTargetModelNumber = modelInfo.BelridorModelNumberBase;
                                }

                                if (MatchSearchFilter(modelInfo.Description, word) || MatchSearchFilter(matchTargetModelNumber, word) || MatchSearchFilter(modelInfo.ToolboxName, word))
                                {
                                    if (!modelInfo.IsObsolete)
                                    {
                                        itemDescription = true;
                                        familyCategoryInfo.ModelInfo = modelInfo;
                                        break;
                                    }
                                }
                            }

                        }
                        // One unmatched word hides the entry, so the remaining words are not
                        // checked.
                        enalbeSearch &= itemDescription;
                        if (!enalbeSearch)
                        {
                            break;
                        }
                    }

                    filterVisibility &= enalbeSearch;
                }
            }
        }

        return filterVisibility;
    }

    private bool IsModelInfoAllowed(FamilyCategoryInfoModelView familyCategoryInfo, ModelInfo modelInfo, ToolboxPlatformTypes toolboxPlatformTypes)
    {
        bool isValid = true;
        // None means no platform is chosen, so every model passes. Otherwise the model's
        // compatible platforms must share a bit with the selection.
        if (toolboxPlatformTypes == ToolboxPlatformTypes.None)
        {
            isValid = true;
        }
        else
        {
            isValid = (familyCategoryInfo.GetCompatibleToolboxPlatformTypes(modelInfo) & toolboxPlatformTypes) != 0; // The device model containing any of the platform filter will be visible, else not.
        }
        return isValid;
    }

    private bool CheckIfDeviceMatchesFilter(FamilyCategoryInfoModelView familyCategoryInfo)
    {
        bool filterVisibility = true;
        // Hospitality-gated models are shown only while their feature flag is on. Two
        // family-category types are also allowed by the thermostat flag.
        if (familyCategoryInfo.ModelInfo.IsMyRoomDevice())
        {
            if (familyCategoryInfo.FamilyCategoryInfo.IsMyRoomPalladiomThermostat() || familyCategoryInfo.FamilyCategoryInfo.FamilyCategoryType == FamilyCategoryType.MyRoomGlxAll)
            {
                filterVisibility = (ProjectModelView.GetInstance.IsHospitalityDevicesFeatureEnabled || ProjectModelView.GetInstance.IsPalladiumThermostatEnabled);
            }
            else
            {
                filterVisibility = ProjectModelView.GetInstance.IsHospitalityDevicesFeatureEnabled;
            }
        }
        else if (ProjectModelView.GetInstance.IsDeviceHiddenBehindKeystroke(PreferenceInfoType.CircadianKeyStroke, familyCategoryInfo.ModelInfo))
        {
            // Models the project hides behind the circadian keystroke preference are shown only
            // while the DRP panel and module flag is on.
            filterVisibility = ProjectModelView.GetInstance.IsDRPPanelAndModuleFeatureEnabled;
        }

        return filterVisibility;
    }

    private bool MatchSearchFilter(string matchTarget, string query)
    {
        // Counts occurrences by how many characters removal takes away, divided by the query
        // length. Example: "Wall Dimmer" with "dim" gives 11 - 8 = 3, and 3 / 3 = 1 > 0. The query
        // is already lower case; the split drops empty words, so the length is never zero.
        var occurences = (matchTarget.Length - matchTarget.ToLower().Replace(query, string.Empty).Length) / query.Length;
        return occurences > 0;
    }

    /// <summary>
    /// Creates the string to be displayed in the device family and family group filter options
    /// </summary>
    /// <param name="deviceModel"></param>
    /// <returns></returns>
    private string GetDeviceFamilyTypeAndFamilyGroupTypeString(IDeviceModel deviceModel)
    {
        // Assumes the entry is a FamilyCategoryInfoModelView; the label is built from its family
        // and group types.
        FamilyCategoryInfo familyCategoryInfo = ((FamilyCategoryInfoModelView)deviceModel).FamilyCategoryInfo;
        string familyType = string.Empty;

        // For certain product types, the accessory-devices family uses its own localised label
        // instead of the enum name.
        if (ProductInfo.Instance.ProductType.IsQuantumResiOrRadioRa3() && familyCategoryInfo.FamilyType == FamilyType.AccessoryDevices)
        {
            familyType = languageManager.GetString(I18NStringKey.AccessoryDevices);
        }
        else if (ProductInfo.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() && familyCategoryInfo.FamilyType == FamilyType.SeeTouchExpansionPackModules && familyCategoryInfo.FamilyGroupType == FamilyGroupType.SeeTouchExpansionPackModules)
        {
            // In the expansion-pack module family/group pair, modules with any sensor other than a
            // button LED get a separate backlight-module label.
            if (deviceModel.ModelInfo.SensorInfoList.Any(s => s.SensorTypes != SensorTypes.ButtonLed))
            {
                familyType = languageManager.GetString(I18NStringKey.ExpansionBacklightModule);
            }
            else
            {
                familyType = BelridorEnum.GetValueString(familyCategoryInfo.FamilyType, typeof(I18NInformationAttribute));
            }
        }
        else
        {
            familyType = BelridorEnum.GetValueString(familyCategoryInfo.FamilyType, typeof(I18NInformationAttribute));
        }

        // The group name is localised with the same enum display-string lookup as the family.
        string familyGroupType = BelridorEnum.GetValueString(familyCategoryInfo.FamilyGroupType, typeof(I18NInformationAttribute));
        string itemDescription = familyType;
        // When the family name is shown and differs from the group name, both are combined through
        // the FamilyFamilyGroup format string. Otherwise the family name stands alone.
        if (ShowFamilyName(familyCategoryInfo))
        {
            if (!familyType.Equals(familyGroupType, StringComparison.OrdinalIgnoreCase) && ShowFamilyGroupName(familyCategoryInfo))
            {
                itemDescription = languageManager.GetString(I18NStringKey.FamilyFamilyGroup, familyType, familyGroupType);
            }
        }
        else
        {
            // When ShowFamilyName is false, the label is just the group name.
            itemDescription = familyGroupType;
        }

        return itemDescription;
    }

    private bool ShowFamilyGroupName(FamilyCategoryInfo familyCategoryInfo)
    {
        // Returns false for a fixed set of families and for two specific family/group pairs, so
        // those categories show the family name alone.
        if (familyCategoryInfo.FamilyType != FamilyType.Battery)
        {
            if (familyCategoryInfo.FamilyType != FamilyType.RadioModules || familyCategoryInfo.FamilyGroupType != FamilyGroupType.SeeTouchExpansionPackModules)
            {
                if (familyCategoryInfo.FamilyType != FamilyType.Keypad2 || familyCategoryInfo.FamilyGroupType != FamilyGroupType.RenewableEnergyKeypads)
                {
                    if (familyCategoryInfo.FamilyType != FamilyType.CustomKeypad && !familyCategoryInfo.FamilyType.IsMaestro() && familyCategoryInfo.FamilyType != FamilyType.BalletRemote && familyCategoryInfo.FamilyType != FamilyType.SensorLogic && familyCategoryInfo.FamilyType != FamilyType.PowPack && familyCategoryInfo.FamilyType != FamilyType.ATransferreX_GRX_GRX_CSM && familyCategoryInfo.FamilyType != FamilyType.ATransferControl && familyCategoryInfo.FamilyType != FamilyType.ATransferModule && familyCategoryInfo.FamilyType != FamilyType.WpmPendants && familyCategoryInfo.FamilyType != FamilyType.AccessoryDevices && familyCategoryInfo.FamilyType != FamilyType.Sivoia && familyCategoryInfo.FamilyType != FamilyType.InterferenceFilter && familyCategoryInfo.FamilyType != FamilyType.ButtonRemote && familyCategoryInfo.FamilyType != FamilyType.WirelessTron && familyCategoryInfo.FamilyType != FamilyType.HwiReadyWhenControl && familyCategoryInfo.FamilyType != FamilyType.EcoSystemAccessories && familyCategoryInfo.FamilyType != FamilyType.PowerConvertors)
                    {
                        return familyCategoryInfo.FamilyType != FamilyType.SmartRemoteKeypad;
                    }
                }
            }
        }
        return false;
    }

    private bool ShowFamilyName(FamilyCategoryInfo familyCategoryInfo)
    {
        // Hides the family name for the PicoRemote family and for the CSM family in the CSM group,
        // so those categories are labelled by their group.
        return familyCategoryInfo.FamilyType != FamilyType.PicoRemote && (familyCategoryInfo.FamilyType != FamilyType.CSM || familyCategoryInfo.FamilyGroupType != FamilyGroupType.CSM);
    }

    /// <summary>
    /// Update the filter collection
    /// </summary>
    /// <param name="newValues"></param>
    /// <param name="oldValues"></param>
    private IDictionary<T, bool> GetUpdatedCollectionWithValuesRetained<T>(IList<T> newValues, IDictionary<T, bool> oldValues)
    {
        IDictionary<T, bool> updatedCollection = new Dictionary<T, bool>();
        foreach (T value in newValues)
        {
            // New options keep their previous checked state and start checked if they are new;
            // dropped options are forgotten. Example: old {A:false, B:true}, new [B, C] gives
            // {B:true, C:true}.
            updatedCollection.Add(value, oldValues.ContainsKey(value) ? oldValues[value] : true);
        }

        return updatedCollection;
    }

    /// <summary>
    /// Updates the device styles based on the given system type
    /// </summary>
    /// <param name="systemType"></param>
    private void PopulateDeviceStyles(SystemTypes systemType)
    {
        // Styles are requested for one system type; SystemTypes.All is passed as is when all are
        // chosen. The existing checked states are kept for styles that remain.
        ReadOnlyCollection<DeviceStyles> newValues = FamilyCategoryInfoModelViewCollectionCache.GetDeviceStyles(this.SelectedToolBoxType, new List<SystemTypes> { systemType });

        // Update device style values
        DeviceStylesCollection[this.SelectedToolBoxType] = GetUpdatedCollectionWithValuesRetained(newValues, DeviceStylesCollection[this.SelectedToolBoxType]);

        this.UpdateSelectionText(DeviceFilter.DeviceStyle);
        this.RaisePropertyChangedEvent("DeviceStylesCollectionInSelectedToolBox");
    }

    /// <summary>
    /// Updates the devices family based on the given system type and device styles
    /// </summary>
    /// <param name="systemType"></param>
    /// <param name="deviceStyles"></param>
    private void PopulateDeviceFamilies(SystemTypes systemType, IEnumerable<DeviceStyles> deviceStyles)
    {
        ReadOnlyCollection<FamilyType> newDevices = FamilyCategoryInfoModelViewCollectionCache.GetFamilies(this.SelectedToolBoxType, new List<SystemTypes> { systemType }, deviceStyles);
        // Builds the new family flags, which may reload the list, and then refilters with them at
        // once, before the new dictionary is raised to the view.
        DeviceFamiliesCollection[this.SelectedToolBoxType] = GetUpdatedFamilyCollectionWithNewSelectedFamily(newDevices);

        // Update device models based on new filters 
        UpdateDeviceModels(systemTypeDictionary[SelectedToolBoxType], deviceStylesDictionary[SelectedToolBoxType], DeviceFamiliesCollection[this.SelectedToolBoxType], this.SelectedPlatformTypes, this.searchQuery);

        // Update the filter text when new family list is loaded
        this.UpdateSelectionText(DeviceFilter.FamilyType);
        // Raised after the refilter, so the family dropdown and the list reflect the same state.
        this.RaisePropertyChangedEvent("DeviceFamiliesCollectionInSelectedToolBox");
    }
    private IDictionary<FamilyType, bool> GetUpdatedFamilyCollectionWithNewSelectedFamily(ReadOnlyCollection<FamilyType> deviceFamilies)
    {
        // With All selected, every family is checked; with a specific family present, only it is
        // checked.
        IDictionary<FamilyType, bool> updatedCollection = new Dictionary<FamilyType, bool>();
        bool newFamilySelected = true;
        foreach (FamilyType family in deviceFamilies)
        {
            if (SelectedFamilyType == family || SelectedFamilyType == FamilyType.All)
            {
                updatedCollection.Add(family, true);
                newFamilySelected = false;
            }
            else
            {
                updatedCollection.Add(family, false);
            }
        }

        // When the selected family is no longer offered, the first family by localised name
        // becomes the selection. With no families at all there is no first element.
        if (newFamilySelected)
        {
            FamilyType firstFamilyInTemplates = updatedCollection.OrderBy(family => BelridorEnum.GetValueString(family.Key, typeof(I18NInformationAttribute), CultureInfo.CurrentUICulture)).First().Key;
            // Going through the property stores the family and also queues a further filter update
            // for it.
            this.SelectedFamilyType = firstFamilyInTemplates;
            updatedCollection[firstFamilyInTemplates] = true;
        }

        // Reloads the list if any newly checked family has not been loaded yet.
        this.InitializeDevicesOnFilterChange(updatedCollection);

        return updatedCollection;
    }

    /// <summary>
    /// Loads the devices in the toolbox based on filter updates
    /// </summary>
    /// <param name="updatedFamilyCollection"></param>
    private void InitializeDevicesOnFilterChange(IDictionary<FamilyType, bool> updatedFamilyCollection)
    {
        // If all filters are loaded, update the model collection with the newly selected families
        if (updatedFamilyCollection.Keys.Any(family => !loadedFamilyTypes.Contains(family) && updatedFamilyCollection[family]))
        {
            // Clears the loaded flag before rebuilding, so the view knows the list is being
            // refilled.
            this.IsDeviceListLoaded = false;
            this.InitializeCategorizedDeviceListForToolBox(systemTypeDictionary[SelectedToolBoxType].Keys, deviceStylesDictionary[SelectedToolBoxType].Keys, updatedFamilyCollection.Keys);

            // Colours are refreshed after the rebuild, as in InitializeDeviceList.
            Singleton<FamilyCategoryInfoModelViewCollectionCache>.Instance.UpdateFaceplateSystemGroupColors();
        }
    }

    protected void UpdateFilterSelection(object args)
    {
        // Null is ignored. Any other value is queued at Background priority, so it runs after
        // pending input and binding work.
        if (args != null)
        {
            this.EnqueDispatcherOperation(new Action<object>(UpdateFilterOptions), DispatcherPriority.Background, args);
        }
    }

    private void UpdateFilterOptions(object args)
    {
        // Any exception during the update is logged, not rethrown, so a failing filter change
        // cannot end the dispatcher loop.
        try
        {
            Log.LogDebug("Updating Device filter options");
            // The busy indicator is shown only outside test mode, where a dispatcher and UI are
            // present.
            if (!UtilityFunctions.IsInTestMode)
            {
                this.IsBusyIndicatorVisible = true;
            }
            // The value's runtime type chooses the branch in UpdateFilterSelectedValue: system
            // type, style, family, search string or platform flags.
            UpdateFilterSelectedValue(args);
            if (!UtilityFunctions.IsInTestMode)
            {
                this.IsBusyIndicatorVisible = false;
                // A second Background operation re-raises the system and family selections after
                // this update, so the dropdowns pick up the values stored during it.
                Dispatcher.BeginInvoke(new DispatcherOperationCallback(delegate(object param)
                                {
                                    Log.LogDebug("Raising property changed event for SelectedSystemType: {SelectedSystemType}", SelectedSystemType);
                                    RaisePropertyChangedEvent("SelectedSystemType");
                                    Log.LogDebug("SelectedSystemType property change raised: {SelectedSystemType}", SelectedSystemType);
                                    Log.LogDebug("Raising property changed event for SelectedFamilyType: {SelectedFamilyType}", SelectedFamilyType);
                                    RaisePropertyChangedEvent("SelectedFamilyType");
                                    Log.LogDebug("SelectedFamilyType property change raised: {SelectedFamilyType}", SelectedFamilyType);
                                    return null;
                                }), DispatcherPriority.Background, new object());
            }
            Log.LogDebug("Device filter options updated");
        }
        catch (Exception ex)
        {
            Log.LogError(ex);
        }
    }

    /// <summary>
    /// Invoked whenever the all option is selected in the family check box in the filter drop down
    /// </summary>
    /// <param name="args"></param>
    private void UpdateFilterSelectionForAll(object args)
    {
        // Iterates the rebuilt copy, which includes All, and writes into the stored dictionary.
        // The copy keeps the write from changing the collection being enumerated.
        foreach (var deviceFamiliesEntry in this.DeviceFamiliesCollectionInSelectedToolBox)
        {
            // A partly checked (null) state counts as unchecking every family.
            DeviceFamiliesCollection[SelectedToolBoxType][deviceFamiliesEntry.Key] = AllFamilyTypeSelectState != null ? AllFamilyTypeSelectState.Value : false;
        }
        // The family dropdown is refreshed before the refilter so it shows the new checked states.
        RaisePropertyChangedEvent("DeviceFamiliesCollectionInSelectedToolBox");
        this.UpdateDeviceModels(systemTypeDictionary[SelectedToolBoxType], deviceStylesDictionary[SelectedToolBoxType], deviceFamiliesDictionary[SelectedToolBoxType], this.SelectedPlatformTypes, this.SearchQuery);
        this.UpdateSelectionText(DeviceFilter.FamilyType);
    }

    /// <summary>
    /// Used to fetch the new device list and set the first device in the device collection in the device toolbox as the default selected device
    /// </summary>
    /// <param name="filterType">Filter type</param>
    protected void UpdateFilterSelectedValue(object filterType)
    {
        Log.LogDebug("Updating Device filter selected value: {FilterType}", filterType);
        // System type is single-select: All checks every stored type, any other value checks only
        // itself. The field is written here, which is where a SelectedSystemType change takes
        // effect.
        if (filterType is SystemTypes)
        {
            var selectedSysType = (SystemTypes)filterType;
            selectedSystemType = selectedSysType;
            IDictionary<SystemTypes, bool> selectedSystemTypeDictionary = new Dictionary<SystemTypes, bool>();
            // With All, the filter dictionary passed on holds every stored type. Otherwise it
            // holds only the chosen type, even though the stored flags are also updated.
            if (selectedSystemType == SystemTypes.All)
            {
                systemTypeDictionary[SelectedToolBoxType].Keys.ToList().ForEach(type => selectedSystemTypeDictionary.Add(type, true));

                foreach (KeyValuePair<SystemTypes, bool> entry in systemTypeDictionary[SelectedToolBoxType].ToList())
                {
                    systemTypeDictionary[SelectedToolBoxType][entry.Key] = true;
                }
            }
            else
            {
                selectedSystemTypeDictionary.Add(selectedSystemType, true);
                foreach (KeyValuePair<SystemTypes, bool> entry in systemTypeDictionary[SelectedToolBoxType].ToList())
                {
                    if (entry.Key != selectedSystemType)
                    {
                        systemTypeDictionary[SelectedToolBoxType][entry.Key] = false;
                    }
                    else
                    {
                        systemTypeDictionary[SelectedToolBoxType][entry.Key] = true;
                    }
                }
            }
            // Order matters: styles are recomputed for the new system type first, then families
            // for those styles, then the list is refiltered.
            PopulateDeviceStyles(SelectedSystemType);
            PopulateDeviceFamilies(SelectedSystemType, SelectedDeviceStyles);

            // Refilters a second time with only the chosen system types; PopulateDeviceFamilies
            // has already refiltered once with the stored flags.
            UpdateDeviceModels(selectedSystemTypeDictionary, deviceStylesDictionary[SelectedToolBoxType], deviceFamiliesDictionary[SelectedToolBoxType], this.SelectedPlatformTypes, this.SearchQuery);
            this.UpdateSelectionText(DeviceFilter.SystemType);
        }
        else if (filterType is DeviceStyles)
        {
            // Styles are multi-select, so each click toggles one style's checked flag.
            DeviceStylesCollection[this.SelectedToolBoxType][(DeviceStyles)filterType] = !DeviceStylesCollection[this.SelectedToolBoxType][(DeviceStyles)filterType];
            PopulateDeviceFamilies(SelectedSystemType, SelectedDeviceStyles);
            UpdateDeviceModels(systemTypeDictionary[SelectedToolBoxType], deviceStylesDictionary[SelectedToolBoxType], deviceFamiliesDictionary[SelectedToolBoxType], this.SelectedPlatformTypes, this.SearchQuery);
            this.UpdateSelectionText(DeviceFilter.DeviceStyle);
        }
        else if (filterType is FamilyType)
        {
            FamilyType selectedFamType = (FamilyType)filterType;
            // Family is single-select: the field is written directly, bypassing the setter, so no
            // further update is queued.
            selectedFamilyType = selectedFamType;

            IDictionary<FamilyType, bool> selectedFamilyTypeDictionary = new Dictionary<FamilyType, bool>();

            // With All, every family is checked and passed on for loading. Otherwise only the
            // chosen one is checked and the rest are cleared.
            if (selectedFamType == FamilyType.All)
            {
                deviceFamiliesDictionary[this.SelectedToolBoxType].Keys.ToList().ForEach(type => { selectedFamilyTypeDictionary.Add(type, true); DeviceFamiliesCollection[this.SelectedToolBoxType][type] = true; });
            }
            else
            {
                selectedFamilyTypeDictionary.Add(selectedFamType, true);
                // The chosen family is set before the loop clears the others, so it is checked
                // even if it was not a key yet.
                this.DeviceFamiliesCollection[this.SelectedToolBoxType][selectedFamType] = true;

                foreach (KeyValuePair<FamilyType, bool> entry in this.DeviceFamiliesCollection[this.SelectedToolBoxType].ToList())
                {
                    if (entry.Key != selectedFamType)
                    {
                        this.DeviceFamiliesCollection[this.SelectedToolBoxType][entry.Key] = false;
                    }
                }
            }

            // Only the families passed here are compared with the loaded set, so choosing a family
            // that is not loaded yet rebuilds the list.
            this.InitializeDevicesOnFilterChange(selectedFamilyTypeDictionary);

            this.UpdateDeviceModels(systemTypeDictionary[this.SelectedToolBoxType], deviceStylesDictionary[this.SelectedToolBoxType],
                                        deviceFamiliesDictionary[this.SelectedToolBoxType], this.SelectedPlatformTypes, this.SearchQuery);
            this.UpdateSelectionText(DeviceFilter.FamilyType);
        }
        else if (filterType is string)
        {
            string searchQuery = (string)filterType;

            // Search and platform changes refilter only once all three dictionaries have an entry
            // for this toolbox, that is, after the filters are loaded.
            if (systemTypeDictionary.ContainsKey(SelectedToolBoxType) && deviceStylesDictionary.ContainsKey(SelectedToolBoxType) && deviceFamiliesDictionary.ContainsKey(SelectedToolBoxType))
            {
                UpdateDeviceModels(systemTypeDictionary[SelectedToolBoxType], deviceStylesDictionary[SelectedToolBoxType],
                    deviceFamiliesDictionary[SelectedToolBoxType], this.SelectedPlatformTypes, searchQuery);
            }
        }
        else if (filterType is ToolboxPlatformTypes)
        {
            // The platform value is passed in directly, not read from the property, so the
            // refilter uses the value just toggled.
            ToolboxPlatformTypes platfomType = (ToolboxPlatformTypes)filterType;
            if (systemTypeDictionary.ContainsKey(SelectedToolBoxType) && deviceStylesDictionary.ContainsKey(SelectedToolBoxType) && deviceFamiliesDictionary.ContainsKey(SelectedToolBoxType))
            {
                UpdateDeviceModels(systemTypeDictionary[SelectedToolBoxType], deviceStylesDictionary[SelectedToolBoxType],
                    deviceFamiliesDictionary[SelectedToolBoxType], platfomType, this.SearchQuery);
            }
        }

        Log.LogDebug("Updated Device filter selected value");
    }

    /// <summary>
    /// Gets a string value containing the all/none/various/single selection format based on the items selected in the collection
    /// </summary>
    /// <typeparam name="T">Collection type</typeparam>
    /// <param name="count">Collection count</param>
    /// <param name="selectedValues">Selected values</param>
    /// <returns></returns>
    private string GetSelectionText<T>(int count, IEnumerable<T> selectedValues)
    {
        string text = string.Empty;
        // Maps the selection kind to display text; a single choice shows that value's enum display
        // string.
        switch (GetSelectionType<T>(count, selectedValues))
        {
            case SelectionType.All:
                text = languageManager.GetString(I18NStringKey.ShowAll);
                break;
            case SelectionType.Various:
                text = languageManager.GetString(I18NStringKey.Various);
                break;
            case SelectionType.Single:
                text = BelridorEnum.GetValueString(selectedValues.FirstOrDefault() as Enum);
                break;
            case SelectionType.None:
                text = languageManager.GetString(I18NStringKey.ZeroOptions);
                break;
            default:
                text = string.Empty;
                break;
        }

        return text;
    }


    /// <summary>
    /// Used to identify the selection type of the selected collection.
    /// </summary>
    /// <param name="count"> Collection count</param>
    /// <param name="selectedItems">Selected Item</param>
    /// <returns></returns>
    private static SelectionType GetSelectionType<T>(int count, IEnumerable<T> selectedItems)
    {
        var selectionType = SelectionType.None;
        // Example with 4 options: 4 checked gives All, 2 gives Various, 1 gives Single, 0 gives
        // None. A single option, checked, gives Single, because All needs a count above one.
        if (count > 1 && count == selectedItems.Count())
        {
            selectionType = SelectionType.All;
        }
        else if (selectedItems.Count() > 1)
        {
            selectionType = SelectionType.Various;
        }
        else if (selectedItems.Count() == 1)
        {
            selectionType = SelectionType.Single;
        }

        return selectionType;
    }

    /// <summary>
    /// Updates the text to be displayed in the device filter drop down, based on the filter type and filter options selected
    /// </summary>
    /// <param name="filterType">Filter type</param>
    private void UpdateSelectionText(DeviceFilter filterType)
    {
        // Only the style filter keeps a summary text; the other filter kinds leave it unchanged.
        if (filterType == DeviceFilter.DeviceStyle)
        {
            SelectedDeviceStylesValue = GetSelectionText(DeviceStylesCollection[this.SelectedToolBoxType].Count, SelectedDeviceStyles);
        }
    }

    /// <summary>
    /// Determines whether the Selected Family category is still valid
    /// </summary>
    /// <returns>Whether the Family Category is still valid</returns>
    private bool IsSelectedFamilyCategoryInfoValid()
    {
        bool isValidCategory = true;

        // Only the controls and equipment contexts check validity: there, a hospitality-gated
        // selection is invalid while the hospitality feature is off.
        if (UIContext == QuantumResiUIContext.DefineControls || UIContext == QuantumResiUIContext.DefineEquipment)
        {
            if (this.SelectedFamilyCategoryInfoModelView != null && !ProjectModelView.GetInstance.IsHospitalityDevicesFeatureEnabled
                && this.SelectedFamilyCategoryInfoModelView.ModelInfo.IsMyRoomDevice())
            {
                isValidCategory = false;
            }
        }

        return isValidCategory;
    }

    /// <summary>
    /// Gets the faceplate style based on preferences given for seetouch or maestro devices
    /// </summary>
    /// <param name="preferenceInfoFaceplate"></param>
    /// <param name="preferenceInfoOpening"></param>
    /// <returns></returns>
    private static FaceplateStyle GetFaceplateStyleForSeeTouchAndMaestro(PreferenceInfoType preferenceInfoFaceplate, PreferenceInfoType preferenceInfoOpening)
    {
        object faceplatePreference = Singleton<PreferenceManager>.Instance.GetPreferenceValue(preferenceInfoFaceplate, PreferenceTypes.Project);
        object openingPreference = Singleton<PreferenceManager>.Instance.GetPreferenceValue(preferenceInfoOpening, PreferenceTypes.Project);
        FaceplateStyle faceplateStyle = FaceplateStyle.Unknown;
        if (faceplatePreference is FaceplateSystem && openingPreference is OpeningType)
        {
            faceplateStyle = FaceplateStyle.GetFaceplateStyle((FaceplateSystem)faceplatePreference, (OpeningType)openingPreference);
        }
        return faceplateStyle;
    }

    private void UpdateAllOptionCheckedState<T>(IDictionary<T, bool> itemsCollection,
    IEnumerable<T> selectedItems)
    {

        switch (DevicePickerViewModel.GetSelectionType(itemsCollection.Count, selectedItems))
        {
            case SelectionType.All:
                SetAllFamilyTypeSelectState(true);
                break;
            case SelectionType.None:
                SetAllFamilyTypeSelectState(false);
                break;
            default:
                SetAllFamilyTypeSelectState(null);
                break;
        }
    }

    private void SetAllFamilyTypeSelectState(bool? value)
    {
        if (value != allFamilyTypeSelectState)
        {
            allFamilyTypeSelectState = value;
        }
        this.RaisePropertyChangedEvent("AllFamilyTypeSelectState");
    }

    #endregion

    #region Commands
    /// <summary>
    /// Enabled only while a toolbox is selected that has more than one bucket; see
    /// CanDeleteDeviceBucket.
    /// </summary>
    public ICommand DeleteDeviceBucketCommand
    {
        get; private set;
    }

    public ICommand UpdateDeviceBucketNameCommand
    {
        get; private set;
    }

    public ICommand AllSelectionChangedCommand
    {
        get; private set;
    }

    public ICommand AllSystemTypesSelectedCommand
    {
        get; private set;
    }

    /// <summary>
    /// Toggles a catalogue entry in the selected bucket: it removes the entry's placeholder if one
    /// exists, and adds one otherwise.
    /// </summary>
    public ICommand AddRemoveDeviceCommand
    {
        get; private set;
    }

    public ICommand FilterSelectionChangedCommand
    {
        get; private set;
    }

    public ICommand ClearSearchBoxCommand
    {
        get; private set;
    }

    /// <summary>
    /// Its parameter is a single platform bit; the toggle runs through SelectedPlatformTypes and a
    /// queued filter update.
    /// </summary>
    public ICommand AddRemovePlatformFilterCommand
    {
        get; private set;
    }

    public ICommand ShowAllDevicesCommand
    {
        get; private set;
    }

    public ICommand CloseDevicePickerCommand
    {
        get; private set;
    }

    private void CloseDevicePicker(object args)
    {
        // The flag makes the next open clear the search text; the close itself is left to the
        // event's subscribers.
        resetSearchQuery = true;
        UICommunicationEventArgs closePicker = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.CloseDevicePicker);
        EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(closePicker);
    }

    public ICommand ExportDxfCatalogCommand
    {
        get; private set;
    }

    private void ExportDxfCatalog(object args)
    {
        // Exports the whole grouped list as loaded, including entries that IsFiltered currently
        // hides.
        global::Belridor.Gulliver.QuantumResi.ExportDxfCatalog.DxfCatalogExportManager.ExportToDxf(CategorizedDeviceList);
    }

    #endregion

    protected virtual void AddRemoveDevice(IDeviceModel familyCategoryInfoModelView)
    {
        // Selecting first resets the just-added flag. The second selection below is the same
        // object, so the setter skips it and the flag set by AddDevice survives.
        if (familyCategoryInfoModelView != null)
        {
            this.SelectedFamilyCategoryInfoModelView = familyCategoryInfoModelView;
            FamilyCategoryPlaceholderModelView placeholder = null;
            // Matches placeholders by ModelInfo; when several use the same model, only the first
            // one is removed.
            var placeholders = SelectedDeviceBucket.FamilyCategoryPlaceholderModelViewCollection.Where(p => p.ModelInfo == familyCategoryInfoModelView.ModelInfo).ToList();
            if (placeholders.Count > 0)
            {
                placeholder = placeholders[0];
            }

            if (placeholder is not null)
            {
                // The neighbour is selected before the delete, while the placeholder's position in
                // the collection is still known.
                this.SelectPlaceHolderBeforeOrNextTo(placeholder);
                placeholder.Delete();
            }
            else if (GulliverConfiguration.Instance.ProductType.IsQuantumOrHomeworks() && familyCategoryInfoModelView.ModelInfo.FamilyCategoryInfoList[0] is not null && familyCategoryInfoModelView.ModelInfo.FamilyCategoryInfoList[0].FamilyCategoryType.IsLegacyPanel())
            {
                string message = languageManager.GetString(I18NStringKey.LegacyDevicesNotOrderable);
                string title = languageManager.GetString(I18NStringKey.ConfirmationTitle);
                string primaryBtn = languageManager.GetString(I18NStringKey.AddLegacyDevice);
                string secondaryBtn = languageManager.GetString(I18NStringKey.DismissDialog);
                // For certain product types, legacy panels need confirmation. Only the primary
                // button adds the device; dismissing leaves the bucket unchanged.
                DualStateDialogResult result = this.MessageDialogService.ShowDualStateMessageBox(message, title, primaryBtn, secondaryBtn, CustomDialogIcons.CheckMark, false, null);
                if (result == DualStateDialogResult.Button1)
                {
                    AddDevice(placeholder, familyCategoryInfoModelView);
                }
            }
            else
            {
                // Here the placeholder is always null, so AddDevice creates a new one.
                AddDevice(placeholder, familyCategoryInfoModelView);
            }

            // Re-raising the four flags lets the add or remove show in the view even though the
            // selected object did not change.
            this.SelectedFamilyCategoryInfoModelView = familyCategoryInfoModelView;
            this.RaisePropertyChangedEvent("IsDeviceJustAdded");
            this.RaisePropertyChangedEvent("IsDeviceAddedInSelectedBucket");
            this.RaisePropertyChangedEvent("IsObsoleteTextVisible");
            this.RaisePropertyChangedEvent("IsDeviceAlreadyAddedInToolbox");
        }

    }
    private void AddDevice(FamilyCategoryPlaceholderModelView placeholder, IDeviceModel familyCategoryInfoModelView)
    {
        try
        {
            // The bucket creates the placeholder from the entry, its current ModelInfo and its
            // IsAuto flag. The placeholder argument is only overwritten here.
            placeholder = this.SelectedDeviceBucket.AddFamilyCategoryPlaceholderModelView(familyCategoryInfoModelView, familyCategoryInfoModelView.ModelInfo, ((FamilyCategoryInfoModelView)familyCategoryInfoModelView).IsAuto);
            this.SetIsSelected(placeholder);
            // Set only after the placeholder is created and selected. A PreValidationException
            // leaves it unchanged and shows the message as an error dialog.
            isDeviceSelectedIsJustAddedInToolbox = true;
        }
        catch (PreValidationException e)
        {
            this.MessageDialogService.ShowError(e.Message);
        }
    }

    private void DeleteDeviceBucket(object args)
    {
        // A parameter that is not a bucket is ignored.
        DeviceBucketModelView deviceBucketModelView = args as DeviceBucketModelView;

        if (deviceBucketModelView == null)
        {
            return;
        }

        // Asks for confirmation with the bucket's name; only Delete deletes it.
        bool deleteFlag = this.MessageDialogService.ShowDeleteCancel(languageManager.GetString(I18NStringKey.DeleteObject, deviceBucketModelView.Name), CustomDialogProminentButton.Cancel) == CustomDialogResults.Delete;

        if (deleteFlag)
        {
            deviceBucketModelView.Delete();
        }

        // Runs whether or not the delete was confirmed. When no bucket remains that is both not
        // empty-filtered and not deleted, the picker is reset.
        if (!SelectedDeviceToolBox.DeviceBucketModelViewCollection.Any(bucket => !bucket.IsFilteredEmptyDeviceBucket && !bucket.IsDeleted))
        {
            this.ResetDeviceToolbox();
        }
    }

    private bool CanDeleteDeviceBucket(object sender)
    {
        if (SelectedDeviceToolBox == null)
        {
            return false;
        }

        // The last remaining bucket cannot be deleted.
        if (SelectedDeviceToolBox.DeviceBucketModelViewCollection.Count <= 1)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Method to set the IsSelected property of modelView to true
    /// </summary>
    /// <param name="modelView">ModelView that needs to be selected.</param>
    private void SetIsSelected(DomainObjectModelViewBase modelView)
    {
        // Selection is tracked per UI context, so marking it here affects only this picker's
        // context.
        modelView.IsSelected[this.UIContext] = true;
    }

    /// <summary>
    /// Method to select the place holder juse before if its last one or else select next to it.
    /// </summary>
    /// <param name="placeholder">FamilyCategoryPlaceholderModelView object</param>
    private void SelectPlaceHolderBeforeOrNextTo(FamilyCategoryPlaceholderModelView placeholder)
    {
        if (placeholder == null)
        {
            return;
        }

        // The neighbour is moved to only when the placeholder is selected in this context;
        // otherwise the current selection is left alone.
        if (placeholder.IsSelected.ContainsContext(this.UIContext) &&
            placeholder.IsSelected[this.UIContext])
        {
            int placeholderPosition = this.SelectedDeviceBucket.FamilyCategoryPlaceholderModelViewCollection.IndexOf(placeholder);
            // A sole placeholder has no neighbour, so nothing is selected.
            if (this.SelectedDeviceBucket.FamilyCategoryPlaceholderModelViewCollection.Count == 1)
            {
                return;
            }

            // The last item hands the selection to the previous one, any other to the next.
            // Example: with 3 items, removing index 2 selects index 1, and removing index 0
            // selects index 1.
            if (placeholderPosition == this.SelectedDeviceBucket.FamilyCategoryPlaceholderModelViewCollection.Count - 1)
            {
                this.SetIsSelected(this.SelectedDeviceBucket.FamilyCategoryPlaceholderModelViewCollection[placeholderPosition - 1]);
            }
            else
            {
                this.SetIsSelected(this.SelectedDeviceBucket.FamilyCategoryPlaceholderModelViewCollection[placeholderPosition + 1]);
            }
        }
    }

    /// <summary>
    /// Used to initialize the Devices present in the Bucket when the Device Toolbox is Activated. 
    /// We need this to identify the Devices that are already added in the Bucket.
    /// </summary>
    private void InitializeBucketDevices()
    {
        // Needs both a list and a bucket. Every listed entry's RelatedFamilyCategoryPlaceholder
        // becomes the bucket's placeholder holding that entry, or null when none does.
        if (this.CategorizedDeviceList != null && this.SelectedDeviceBucket != null)
        {
            foreach (var categoryDevice in this.CategorizedDeviceList.Values)
            {
                foreach (var category in categoryDevice)
                {
                    var familyCategoryInfoModelView = category as FamilyCategoryInfoModelView;
                    familyCategoryInfoModelView.RelatedFamilyCategoryPlaceholder = null;
                    foreach (var familyCat in this.SelectedDeviceBucket.FamilyCategoryPlaceholderModelViewCollection)
                    {
                        if (familyCat.DeviceModel != null && familyCategoryInfoModelView == familyCat.DeviceModel)
                        {
                            familyCategoryInfoModelView.RelatedFamilyCategoryPlaceholder = familyCat;
                            break;
                        }
                    }
                }
            }
        }
    }

    private void UpdateDeviceBucketForSeeTempDevices()
    {
        // Collects placeholders in every controls toolbox whose selected model carries
        // temperature-unit information.
        var selectedPlaceHolders = ProjectModelView.GetInstance.DeviceToolboxCollection.Select(deviceToolbox => deviceToolbox)
            .Where(deviceToolbox => deviceToolbox.ActionId == DesignAction.DefineControls)
            .SelectMany(deviceToolbox => deviceToolbox.DeviceBucketModelViewCollection)
            .SelectMany(deviceBucket => deviceBucket.FamilyCategoryPlaceholderModelViewCollection)
            .Select(familyCategaroPlaceHolder => familyCategaroPlaceHolder).Where(familyCategaroPlaceHolder => (familyCategaroPlaceHolder.SelectedModelInfo.TemperatureUnitInfo != null));

        // Candidate models are the product templates whose temperature unit matches the project's
        // current unit.
        var modelInfList = ModelInfoController.GetController().GetModelInfoList(ModelInfoListType.ControlStationDevices).Select(modelInfoID => ModelInfoController.GetController().GetModelInfo(modelInfoID)).Where(modelInfo => modelInfo.TemperatureUnitInfo != null && modelInfo.TemperatureUnitInfo.TemperatureUnit == ProjectModelView.GetInstance.TemperatureUnits).ToList();

        foreach (FamilyCategoryPlaceholderModelView placeholder in selectedPlaceHolders)
        {
            foreach (ModelInfo modelInfo in modelInfList)
            {
                // Each placeholder switches to the first candidate with the same faceplate system,
                // unless it already uses that model.
                if (placeholder.SelectedModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem == modelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem && placeholder.SelectedModelInfo != modelInfo)
                {
                    placeholder.SelectedModelInfo = modelInfo;
                    break;
                }
            }
        }
    }

    private void UpdateBucketForFamilyCategory()
    {
        // Every placeholder in the controls and equipment toolboxes resets its family category
        // information after the templates reload.
        var selectedPlaceHolders = ProjectModelView.GetInstance.DeviceToolboxCollection.Select(deviceToolbox => deviceToolbox)
            .Where(deviceToolbox => deviceToolbox.ActionId == DesignAction.DefineControls || deviceToolbox.ActionId == DesignAction.DefineEquipment)
            .SelectMany(deviceToolbox => deviceToolbox.DeviceBucketModelViewCollection)
            .SelectMany(deviceBucket => deviceBucket.FamilyCategoryPlaceholderModelViewCollection)
            .Select(familyCategaroPlaceHolder => familyCategaroPlaceHolder);
        foreach (FamilyCategoryPlaceholderModelView placeholder in selectedPlaceHolders)
        {
            placeholder.ResetFamilyCategoryInfo();
        }
    }
    private void OnResetTooBox(UICommunicationEventArgs eventArgs)
    {
        // Resets only for this picker's own context and only when the payload is a toolbox.
        if (base.UIContext == ((UIEventArgs<object>)eventArgs).UIContext)
        {
            if (((UIEventArgs<object>)eventArgs).Data is DeviceToolboxModelView deviceToolboxModelView)
            {
                // A toolbox with no usable bucket (each one is empty-filtered or deleted) clears
                // the picker before the toolbox is assigned.
                if (!deviceToolboxModelView.DeviceBucketModelViewCollection.Any(bucket => !bucket.IsFilteredEmptyDeviceBucket && !bucket.IsDeleted))
                {
                    ResetDeviceToolbox();
                }
                // Assigning the toolbox adds its bucket listener and refreshes the delete
                // command's state.
                SelectedDeviceToolBox = deviceToolboxModelView;
            }
        }
    }

    /// <summary>
    /// To notify the filter values loaded event
    /// </summary>
    private void UpdateFilterCollection()
    {
        // Forces the three option getters to run again. The family getter can also reset the
        // family filter as a side effect.
        this.RaisePropertyChangedEvent("SystemTypeCollectionInSelectedToolBox");
        this.RaisePropertyChangedEvent("DeviceStylesCollectionInSelectedToolBox");
        this.RaisePropertyChangedEvent("DeviceFamiliesCollectionInSelectedToolBox");
        // Of the three calls, only the style one changes the summary text; the others leave it
        // unchanged.
        this.UpdateSelectionText(DeviceFilter.DeviceStyle);
        this.UpdateSelectionText(DeviceFilter.SystemType);
        this.UpdateSelectionText(DeviceFilter.FamilyType);
    }
}
