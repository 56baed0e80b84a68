/*
 * Backs the bill-of-materials report settings panel. Each setting is read from and written to user
 * preferences or to the selected report template's parameter values, and every effective change
 * ends in PublishReportParamsChanged for the bill of materials so the preview is regenerated.
 * Initialize loads the stored column choices and reconciles them with the pricing preference and
 * the feature flag. It then attaches listeners to the BOM data sync manager, the project's area
 * groups and the view state manager, and these keep a lazily built floor-to-custom-area-group map
 * and the command states in step with the model. Drag-and-drop events, routed by communication
 * type, reorder control categories and their items in the shared sync manager collection, or move
 * area groups within the project.
 */
using static Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.ProjectWizard;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

using FeatureFlag = Belridor.Gulliver.FeatureFlagServiceProvider.FeatureFlagTypeExtentionMethods;
using BelridorString = Belridor.Gulliver.Infrastructure.I18N.VisualIdManager;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Many properties here read PreferenceManager or BOMReportDataSyncManager on every get instead
    /// of caching, so their values follow writes made elsewhere. Fields cache only the template
    /// parameters, column flags, legacy-device choice, notes, group-by choice and the area-group
    /// map.
    /// </summary>
    public class BOMReportParametersViewModel : ReportParametersViewModelBase
    {
        #region Variables

        /// <summary>
        /// Print cover page parameters
        /// </summary>
        private const string printCoverPagePreferenceGroup = "PrintCoverPageUserOptions";
        /// <summary>
        /// Together with the group name above, names the integer preference that holds the
        /// PrintCoverPageUserOptions bitmask, which is read and written through
        /// SelectedPrintCoverPageUserOption.
        /// </summary>
        private const string printCoverPagePreferenceName = "PrintCoverPageOptions";

        /// <summary>
        /// Set by OnReportTemplateSelected and null until the first template-selection event
        /// arrives. The group-by setter writes through it.
        /// </summary>
        private ReportTemplateModelView selectedReportTemplate;
        /// <summary>
        /// SetCustomNotes accepts text up to and including this length: 2000 characters are saved,
        /// while 2001 raise a user-facing BelridorException.
        /// </summary>
        private const int customNotesCharactersLimit = 2000;/// Maximum allowed characters in Custom Note

        #region View Parameters

        /// <summary>
        /// Flag set of visible columns. It is loaded from preferences in Initialize and persisted
        /// on every change through SelectedColumnOption.
        /// </summary>
        private BomReportColumns selectedColumnOption;

        /// <summary>
        /// Parameter value objects taken from the selected template. The property setters move the
        /// OnParameterChanged listener whenever these are replaced.
        /// </summary>
        private ReportTemplateParameterValueModelView nonSystemDevicesPricingFactorParameter;
        private ReportTemplateParameterValueModelView systemDevicesPricingFactorParameter;
        private ReportTemplateParameterValueModelView shadeDevicesPricingFactorParameter;

        /// <summary>
        /// Seeded in Initialize from DomainUtilityFunctions.DisplayHWILegacyDevices. The property
        /// setter persists later changes to preferences.
        /// </summary>
        private bool displayHWILegacyDevices = false;
        /// <summary>
        /// Null means not yet loaded; the CustomNotes getter fills it from preferences on demand.
        /// </summary>
        private string customNotes;
        /// <summary>
        /// Forced to true by BOMReportDataSyncManager_PropertyChanged when any listed product is
        /// invalid in OQT, so the items section opens. Nothing in this class sets it back to false.
        /// </summary>
        private bool isBOMItemsExpanded = false;
        /// <summary>
        /// Only its flips matter. AreaGroup_PropertyChanged toggles it on every IsActive change so
        /// that a change notification is raised each time.
        /// </summary>
        private bool refershGroupHeaderSelection = false;

        #endregion View Parameters

        #region Currency Setting

        /// <summary>
        /// Cache for CurrencyTypes. It is rebuilt on each get for Quantum, stand-alone and MyRoom
        /// products; otherwise it is filled once with the two MSRP fallbacks.
        /// </summary>
        private List<CurrencyType> currencyTypes;

        #endregion Currency Setting

        #region BOM Sorting Parameters

        /// <summary>
        /// Starts as Category until OnReportTemplateSelected parses the template's group-by value
        /// into it.
        /// </summary>
        private ReportGroupBy bomGroupByParameter = ReportGroupBy.Category;

        /// <summary>
        /// parentFloorAreaGroupMap used to get all the Area groups mapped to each of the floor.
        /// This map is used for Area Group drag drop operations.
        /// </summary>
        private ObservableCollectionView areaGroupParentFloorMap;

        /// <summary>
        /// Stores the floor to area group mapping
        /// </summary>
        private ObservableCollection<KeyValuePair<Area, IList<AreaGroup>>> areaGroupFloorMaps;

        #endregion BOM Sorting Parameters

        #endregion Variables

        #region Commands

        /// <summary>
        /// Command to Update and save the SelectedProductOptions setting
        /// </summary>
        public ICommand UpdateSelectedProductOptionsCommand { get; private set; }

        /// <summary>
        /// Command to Update and save the selected column options
        /// </summary>
        public ICommand UpdateReportColumnCommand { get; private set; }

        /// <summary>
        /// Command to change display currency code
        /// </summary>
        public ICommand ChangeCurrencyCommand { get; private set; }

        /// <summary>
        /// Command to Select/Clear all control categories under Product Inclusion section
        /// </summary>
        public ICommand SelectClearAllProductInclusionCommand { get; private set; }

        /// <summary>
        /// Command to select all the Area Groups
        /// </summary>
        public ICommand SelectAllAreaGroupsCommand { get; private set; }

        /// <summary>
        /// Command to un select all the Area Groups
        /// </summary>
        public ICommand ClearAllAreaGroupsCommand { get; private set; }

        /// <summary>
        /// Command to add license and service
        /// </summary>
        public ICommand AddLicensesAndServicesCommand { get; private set; }

        /// <summary>
        /// Command to select all areas under Area Group header
        /// </summary>
        public ICommand SelectAreaGroupParentCommand { get; private set; }

        #endregion Commands

        #region View Properties

        public ProductType ProductType => GulliverConfiguration.Instance.ProductType;

        /// <summary>
        /// Uses the root area of the first processor system only.
        /// AnyHWILegacyDeviceAvailableInProject walks the leaf areas under it.
        /// </summary>
        public AreaModelView RootModelView => ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection[0].RootAreaModelView;

        /// <summary>
        /// All three pricing-factor setters follow one pattern: detach OnParameterChanged from the
        /// old parameter, store the new one, attach to it, then notify. As a result, edits to a
        /// replaced template parameter no longer refresh the report.
        /// </summary>
        public ReportTemplateParameterValueModelView SystemDevicesPricingFactorParameter
        {
            get => systemDevicesPricingFactorParameter;
            private set
            {
                if (systemDevicesPricingFactorParameter != null)
                {
                    RemovePropertyChangeListener(SystemDevicesPricingFactorParameter, OnParameterChanged);
                }

                systemDevicesPricingFactorParameter = value;

                if (systemDevicesPricingFactorParameter != null)
                {
                    AddPropertyChangeListener(SystemDevicesPricingFactorParameter, OnParameterChanged);
                }

                OnPropertyChanged();
            }
        }

        public ReportTemplateParameterValueModelView NonSystemDevicesPricingFactorParameter
        {
            get => nonSystemDevicesPricingFactorParameter;
            private set
            {
                if (nonSystemDevicesPricingFactorParameter != null)
                {
                    RemovePropertyChangeListener(NonSystemDevicesPricingFactorParameter, OnParameterChanged);
                }

                nonSystemDevicesPricingFactorParameter = value;

                if (nonSystemDevicesPricingFactorParameter != null)
                {
                    AddPropertyChangeListener(NonSystemDevicesPricingFactorParameter, OnParameterChanged);
                }
                OnPropertyChanged();
            }
        }

        public ReportTemplateParameterValueModelView ShadeDevicesPricingFactorParameter
        {
            get => shadeDevicesPricingFactorParameter;
            private set
            {
                if (shadeDevicesPricingFactorParameter != null)
                {
                    RemovePropertyChangeListener(ShadeDevicesPricingFactorParameter, OnParameterChanged);
                }

                shadeDevicesPricingFactorParameter = value;

                if (shadeDevicesPricingFactorParameter != null)
                {
                    AddPropertyChangeListener(ShadeDevicesPricingFactorParameter, OnParameterChanged);
                }
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Backed only by the stored bitmask. The getter tests the PrintCoverPage bit, and the
        /// setter sets or clears just that bit, leaving any other stored option bits as they were;
        /// nothing is written when the value already matches.
        /// </summary>
        public bool PrintCoverPage
        {
            get => (SelectedPrintCoverPageUserOption & PrintCoverPageUserOptions.BillOfMaterial) == PrintCoverPageUserOptions.BillOfMaterial;
            set
            {
                if (PrintCoverPage != value)
                {
                    if (value)
                    {
                        // add the option to bitmask
                        SelectedPrintCoverPageUserOption |= PrintCoverPageUserOptions.BillOfMaterial;
                    }
                    else
                    {
                        // remove the option from bitmask
                        SelectedPrintCoverPageUserOption &= ~PrintCoverPageUserOptions.BillOfMaterial;
                    }

                    OnPropertyChanged(nameof(PrintCoverPage));
                    PublishReportParamsChanged(ReportType.BillOfMaterial);
                }
            }
        }

        public bool DisplayHWILegacyDevices
        {
            get => displayHWILegacyDevices;
            set
            {
                if (displayHWILegacyDevices != value)
                {
                    // Persists before updating the field and notifying, so the preference holds
                    // the new choice by the time the report refresh is published.
                    Singleton<PreferenceManager>.Instance.SetPreferenceValue(
                        PreferenceHelper.ReportsGroupName,
                        PreferenceHelper.ShowHWILegacyDevicesOptionsPreferenceName,
                        value,
                        PreferenceTypes.AppDataPreference);
                    displayHWILegacyDevices = value;
                    OnPropertyChanged(nameof(DisplayHWILegacyDevices));

                    PublishReportParamsChanged(ReportType.BillOfMaterial);
                }
            }
        }

        /// <summary>
        /// The getter loads from preferences only while the cached field is null; a null stored
        /// value leaves it null, so the lookup repeats on later reads. Setting an unchanged value
        /// does nothing, and other values go through SetCustomNotes, which enforces the length
        /// limit.
        /// </summary>
        [ApplicableProjectType(false, true)]
        public string CustomNotes
        {
            get
            {
                if (customNotes == null)
                {
                    customNotes = (string)Singleton<PreferenceManager>.Instance.GetPreferenceValue(
                        PreferenceHelper.ReportsGroupName,
                        PreferenceHelper.BomNotesPreferenceName,
                        PreferenceTypes.AppDataPreference);
                }

                return customNotes;
            }
            set
            {
                if (customNotes != value)
                {
                    SetCustomNotes(value);
                }
            }
        }

        /// <summary>
        /// When ProductType.IsQuantumResiOrRadioRa3 holds, this is true as soon as one leaf area
        /// has a legacy HWI device among its control stations, its enclosure devices or its
        /// device-type line items. Each nested check runs only when the previous one found none,
        /// and other product types always yield false.
        /// </summary>
        public bool AnyHWILegacyDeviceAvailableInProject
        {
            get
            {
                if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                {
                    return RootModelView.GetAllLeafAreas().Any(areaMV =>
                    {
                        if (!areaMV.Area.GetAllControlStationDevices().Any(controlStation => controlStation.ModelInfo.IsHWILegacyDevice()))
                        {
                            if (!areaMV.Area.GetEnclosureDevices().Any(enclosureDevice => enclosureDevice.ModelInfo.IsHWILegacyDevice()))
                            {
                                return areaMV.Area.ObservableLineItems.Any(lineItem => lineItem.LineItemPropertiesType == LineItemPropertiesType.Device && lineItem.ModelInfo.IsHWILegacyDevice());
                            }
                        }
                        return true;
                    });
                }

                return false;
            }
        }

        /// <summary>
        /// Get the print cover page user options from the user preferences
        /// </summary>
        private PrintCoverPageUserOptions SelectedPrintCoverPageUserOption
        {
            // Reads the preference on every access, so PrintCoverPage always reflects the stored
            // value. The setter stores the enum as an int.
            get => (PrintCoverPageUserOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(
                       printCoverPagePreferenceGroup,
                       printCoverPagePreferenceName,
                       PreferenceTypes.AppDataPreference);
            set => Singleton<PreferenceManager>.Instance.SetPreferenceValue(
                       printCoverPagePreferenceGroup,
                       printCoverPagePreferenceName,
                       (int)value,
                       PreferenceTypes.AppDataPreference);
        }

        /// <summary>
        /// Equal values are ignored. A real change is persisted as an int and then published;
        /// UpdateReportColumn and SetSelectedPricingOption reach it through the private setter.
        /// </summary>
        public BomReportColumns SelectedColumnOption
        {
            get => selectedColumnOption;
            private set
            {
                if (selectedColumnOption != value)
                {
                    selectedColumnOption = value;

                    Singleton<PreferenceManager>.Instance.SetPreferenceValue(
                        PreferenceHelper.ReportsGroupName,
                        PreferenceHelper.BOMReportColumnsOptionPreferenceName,
                        (int)selectedColumnOption,
                        PreferenceTypes.AppDataPreference);

                    OnPropertyChanged();
                    PublishReportParamsChanged(ReportType.BillOfMaterial);
                }
            }
        }

        /// <summary>
        /// Returns a read-only wrapper. Index 0 is what OnSelectedCurrencyChanged picks as the new
        /// current currency, for example MSRP2 when the fallback list is in use.
        /// </summary>
        public ReadOnlyCollection<CurrencyType> CurrencyTypes
        {
            get
            {
                if (ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                {
                    currencyTypes = ProjectModelView.AvailableCurrencies.Keys.ToList();
                }
                if (currencyTypes == null)
                {
                    currencyTypes = new List<CurrencyType>
                    {
                        CurrencyType.MSRP2,
                        CurrencyType.MSRP1
                    };
                }
                return currencyTypes.AsReadOnly();
            }
        }

        public bool IsCurrencyToBeDisplayed => ProjectModelView.IsCurrencyToBeDisplayed;

        /// <summary>
        /// Product inclusion flags stored in preferences and not cached. The |= and &amp;= in
        /// UpdateSelectedProductOptions therefore read the stored value, change one flag and write
        /// it back, publishing on each write.
        /// </summary>
        public ProductTypes SelectedProductOptions
        {
            get => (ProductTypes)Singleton<PreferenceManager>.Instance.GetPreferenceValue(
                            PreferenceHelper.ReportsGroupName,
                            PreferenceHelper.ProductTypesPreferenceName,
                            PreferenceTypes.AppDataPreference);
            set
            {
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(
                    PreferenceHelper.ReportsGroupName,
                    PreferenceHelper.ProductTypesPreferenceName,
                    value,
                    PreferenceTypes.AppDataPreference);

                PublishReportParamsChanged(ReportType.BillOfMaterial);
            }
        }

        public bool IsProductOptionsSettingAvailable => ProductType.IsQuantumOrStandAloneOrMyRoomProduct();

        public bool IsBOMItemsExpanded
        {
            get => isBOMItemsExpanded;
            set
            {
                if (isBOMItemsExpanded != value)
                {
                    isBOMItemsExpanded = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// True when any control category reports IsValidProductInOQT as false.
        /// BOMReportDataSyncManager_PropertyChanged raises the notification for this property.
        /// </summary>
        public bool IsAnyInValidProductInOQT => AvailableControlCategories.Any(item => !item.IsValidProductInOQT);

        public CurrencyType CurrentCurrencyType
        {
            get => ProjectModelView.CurrentCurrencyType;
            set
            {
                if (ProjectModelView.CurrentCurrencyType != value)
                {
                    // The warning appears only when the currency actually differs. Refreshing the
                    // preview is left to Project_PropertyChanged, which reacts to
                    // CurrentCurrencyType notifications.
                    ProjectOptionsViewModel.ShowWarningForCustomPricesOfLineItems(); // To warn the user about Custom Pricing in OQT
                    ProjectModelView.CurrentCurrencyType = value;
                }
            }
        }

        /// <summary>
        /// Rebuilt on every get: all ReportGroupBy values, filtered by CanShowGroupByTypeInReport
        /// and ordered by GetSortingOrder. Evaluating it can also switch the current grouping from
        /// Floor to Area when floors are hidden.
        /// </summary>
        public ReadOnlyCollection<ReportGroupBy> ReportGroupByTypes =>
            Enum.GetValues(typeof(ReportGroupBy))
                .Cast<ReportGroupBy>()
                .Where(type => CanShowGroupByTypeInReport(type))
                .OrderBy(type => type.GetSortingOrder())
                .ToList()
                .AsReadOnly();

        public ReportGroupBy BillOfMaterialGroupByParameter
        {
            get => bomGroupByParameter;
            set
            {
                if (bomGroupByParameter != value)
                {
                    bomGroupByParameter = value;
                    // Writes the enum name into the template's group-by parameter so
                    // OnReportTemplateSelected can parse it back with Enum.Parse. A template must
                    // have been selected first.
                    selectedReportTemplate.GetReportTemplateParameterValue(ReportFunctionParameterType.BOMGroupBy).Value = bomGroupByParameter.ToString();
                    OnPropertyChanged();

                    PublishReportParamsChanged(ReportType.BillOfMaterial);
                }
            }
        }

        /// <summary>
        /// Shared with BOMReportDataSyncManager. Drag-and-drop reorders this collection in place,
        /// so the new order lives in the singleton.
        /// </summary>
        public ObservableCollection<IBOMReportItemGroup> AvailableControlCategories => Singleton<BOMReportDataSyncManager>.Instance.AvailableControlCategories;

        /// <summary>
        /// Gets Selected Report Control Category Type Option
        /// </summary>
        public ReportControlCategoryTypeOptions SelectedReportControlCategoryTypeOption => Singleton<BOMReportDataSyncManager>.Instance.SelectedReportControlCategoryTypeOption;

        /// <summary>
        /// Floors with the custom Area Groups assigned to each of them.
        /// </summary>
        private ObservableCollection<KeyValuePair<Area, IList<AreaGroup>>> AreaGroupFloorMaps =>
            areaGroupFloorMaps ??
            (areaGroupFloorMaps = new ObservableCollection<KeyValuePair<Area, IList<AreaGroup>>>(Project.Fetch().ObservableAreaGroups
                            .Where(ag => ag.GroupType == AreaGroupType.Custom)
                            .GroupBy(ag => ag.DefaultParentFloor?.AssociatedDomainObject.GetParentFloor())
                            .Select(groupedAG => new KeyValuePair<Area, IList<AreaGroup>>(groupedAG.Key, groupedAG.ToList()))));

        /// <summary>
        /// This collection is used for the BOM window's Area Group listview.
        /// </summary>
        public ListCollectionView AreaGroupParentFloorMap => (areaGroupParentFloorMap ??= new ObservableCollectionView(AreaGroupFloorMaps)).View;

        /// <summary>
        /// Covers every area group, not only custom ones. An empty collection gives true.
        /// </summary>
        public bool AreAllAreaGroupsSelected => Project.Fetch().ObservableAreaGroups.All(areaGrp => areaGrp.IsActive);

        /// <summary>
        /// When the feature flag is off, SetSelectedPricingOption strips both pricing columns.
        /// </summary>
        public bool IsPricingOptionVisible => FeatureFlag.IsFeatureFlagEnabled(Belridor.Gulliver.FeatureFlagServiceProvider.FeatureFlagType.LTR264621_Belridor_Prompt_Reports_BOM_Editable_Line_Items);

        public bool RefershGroupHeaderSelection
        {
            get => refershGroupHeaderSelection;
            set
            {
                refershGroupHeaderSelection = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// True only when every child of every category is checked. A category with no children
        /// counts as selected, and an empty category list gives true.
        /// </summary>
        public bool AreAllControlCategoriesSelected =>
            AvailableControlCategories.All(areaReportItems => areaReportItems.ChildReportItems.All(areaItems => areaItems.IsChecked.Value));

        #endregion View Properties

        #region Public Methods

        /// <summary>
        /// Order matters: the stored column flags must be loaded before SetSelectedPricingOption
        /// compares and toggles them. The sync manager listener is attached before
        /// InitializeAreaGroups so that any changes it raises reach this view model.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // Assigns the field directly so that loading neither persists nor publishes.
            // SetSelectedPricingOption may then adjust it through the property.
            selectedColumnOption = (BomReportColumns)Singleton<PreferenceManager>.Instance.GetPreferenceValue(
                           PreferenceHelper.ReportsGroupName,
                           PreferenceHelper.BOMReportColumnsOptionPreferenceName,
                           PreferenceTypes.AppDataPreference);

            SetSelectedPricingOption();

            AddPropertyChangeListener((System.ComponentModel.INotifyPropertyChanged)Singleton<BOMReportDataSyncManager>.Instance, BOMReportDataSyncManager_PropertyChanged);

            // Initialize the areaGroup collection
            Singleton<BOMReportDataSyncManager>.Instance.InitializeAreaGroups();

            ParametersReportType = ReportType.BillOfMaterial;

            // Set on the field directly so setup neither writes the preference back nor publishes
            // a refresh.
            displayHWILegacyDevices = DomainUtilityFunctions.DisplayHWILegacyDevices;

            AddCollectionChangeListener(Project.Fetch().ObservableAreaGroups, ObservableAreaGroups_CollectionChanged);

            // Area groups that exist now get a property listener here. Groups added later get
            // theirs in ObservableAreaGroups_CollectionChanged.
            foreach (var areaGroup in Project.Fetch().ObservableAreaGroups)
            {
                AddPropertyChangeListener(areaGroup, AreaGroup_PropertyChanged);
            }
            
            // ShowFloor changes cause ReportGroupByTypes to be re-evaluated.
            AddPropertyChangeListener(ViewStateManager.Instance, ViewStateManager_PropertyChanged);
        }

        /// <summary>
        /// Category always returns false, so it never appears in ReportGroupByTypes. Floor returns
        /// false while ViewStateManager hides floors, and as a side effect moves an active Floor
        /// grouping to Area. Floor with floors shown, and every other value, fall through to
        /// default and return true.
        /// </summary>
        private bool CanShowGroupByTypeInReport(ReportGroupBy type)
        {
            var canShow = false;
            switch (type)
            {
                case ReportGroupBy.Category:
                    break;
                case ReportGroupBy.Floor when !ViewStateManager.Instance.ShowFloor:
                    canShow = false;
                    if (BillOfMaterialGroupByParameter == ReportGroupBy.Floor)
                    {
                        // Switching through the property writes the template parameter and
                        // publishes, so hiding floors regenerates the report grouped by Area.
                        BillOfMaterialGroupByParameter = ReportGroupBy.Area;
                    }

                    break;
                default:
                    canShow = true;
                    break;
            }

            return canShow;
        }

        private void ViewStateManager_PropertyChanged(PropertyChangeEventArgs e)
        {
            if (e.Value.PropertyName == nameof(ViewStateManager.ShowFloor))
            {
                OnPropertyChanged(nameof(ReportGroupByTypes));
            }
        }

        private void AreaGroup_PropertyChanged(PropertyChangeEventArgs e)
        {
            // Name and SortOrder edits only refresh the report. An IsActive change also updates
            // command states, the all-selected flag and the header selection. A DefaultParentFloor
            // change also moves the group to its new floor bucket.
            var needBOMRefresh = e.Value.PropertyName == nameof(AreaGroup.Name) ||
                e.Value.PropertyName == nameof(AreaGroup.SortOrder);

            if (e.Value.PropertyName == nameof(AreaGroup.IsActive))
            {
                needBOMRefresh = true;
                RaiseCanExecuteChanged<object>(ClearAllAreaGroupsCommand);
                RaiseCanExecuteChanged<object>(SelectAllAreaGroupsCommand);

                OnPropertyChanged(nameof(AreAllAreaGroupsSelected));

                // Flipping guarantees a changed value, so the bound header selection re-evaluates
                // on every IsActive change.
                RefershGroupHeaderSelection = !RefershGroupHeaderSelection;
            }
            else if (e.Value.PropertyName == nameof(AreaGroup.DefaultParentFloor))
            {
                needBOMRefresh = true;
                UpdateAreaGroupToFloorMap((AreaGroup)e.Sender);
            }

            if (needBOMRefresh)
            {
                PublishReportParamsChanged(ReportType.BillOfMaterial);
            }
        }

        /// <summary>
        /// Does nothing until the map has been built, because a later lazy build reads the current
        /// floors anyway. It looks up the bucket for the group's new floor and the bucket that
        /// currently holds it; FirstOrDefault on a KeyValuePair returns default, with null Key and
        /// Value, when no bucket matches.
        /// </summary>
        private void UpdateAreaGroupToFloorMap(AreaGroup areaGroup)
        {
            if (areaGroupFloorMaps != null && areaGroup.GroupType == AreaGroupType.Custom)
            {
                var newFloor = areaGroup.DefaultParentFloor?.AssociatedDomainObject.GetParentFloor();
                var newKeyValuePair = AreaGroupFloorMaps.FirstOrDefault(pAG => pAG.Key == newFloor);
                var oldKeyValuePair = AreaGroupFloorMaps.FirstOrDefault(pAG => pAG.Value.Contains(areaGroup));

                //  For adding areaGroup to Group Header
                if (newKeyValuePair.Equals(default(KeyValuePair<Area, IList<AreaGroup>>)))
                {
                    // No bucket exists for the new floor, so one is added holding just this group,
                    // and the group is then taken out of its old bucket.
                    newKeyValuePair = new KeyValuePair<Area, IList<AreaGroup>>(newFloor, new List<AreaGroup>() { areaGroup });

                    AreaGroupFloorMaps.Add(newKeyValuePair);
                    RemoveAreaGroup(oldKeyValuePair, areaGroup);
                }
                else if (newKeyValuePair.Key != oldKeyValuePair.Key) // When Area group Floor is same don't refresh
                {
                    // The new floor has a bucket of its own, so the group is appended, the view is
                    // refreshed to show the in-place change, and the group leaves its old bucket.
                    // For example, moving G2 from [G1,G2] to [G3] leaves [G1] and [G3,G2]. If both
                    // lookups find the same bucket, nothing changes.
                    newKeyValuePair.Value.Add(areaGroup);
                    areaGroupParentFloorMap?.View.Refresh();
                    RemoveAreaGroup(oldKeyValuePair, areaGroup);
                }
            }
        }

        private void RemoveAreaGroup(KeyValuePair<Area, IList<AreaGroup>> parentAreaGroup, AreaGroup areaGroup)
        {
            // A default pair has a null Value and is skipped. Removing the last group drops the
            // whole pair, a removal the ObservableCollection reports itself; otherwise only the
            // IList inside the pair changed, which raises no collection notification, hence the
            // explicit Refresh.
            if (parentAreaGroup.Value != null)
            {
                parentAreaGroup.Value.Remove(areaGroup);
                if (!parentAreaGroup.Value.Any())
                {
                    AreaGroupFloorMaps.Remove(parentAreaGroup);
                }
                else
                {
                    areaGroupParentFloorMap?.View.Refresh();
                }
            }
        }

        /// <summary>
        /// Removed groups lose both listeners and leave the floor map, while added groups gain a
        /// property listener and an association listener; either case publishes a refresh. Every
        /// action, including ones not handled here, updates the Select All and Clear All command
        /// states and AreAllAreaGroupsSelected.
        /// </summary>
        private void ObservableAreaGroups_CollectionChanged(CollectionChangeEventArgs e)
        {
            if (e.Value.Action == NotifyCollectionChangedAction.Remove && e.Value.OldItems != null)
            {
                foreach (var areaGroup in e.Value.OldItems.OfType<AreaGroup>())
                {
                    RemovePropertyChangeListener(areaGroup, AreaGroup_PropertyChanged);
                    RemoveCollectionChangeListener(areaGroup.ObservableAreaGroupAreaAssociations, ObservableAreaGroupAreaAssociations_CollectionChanged);

                    var parentAreaGourp = AreaGroupFloorMaps.FirstOrDefault(pAG => pAG.Value.Contains(areaGroup));
                    RemoveAreaGroup(parentAreaGourp, areaGroup);
                }

                PublishReportParamsChanged(ReportType.BillOfMaterial);
            }
            else if (e.Value.Action == NotifyCollectionChangedAction.Add && e.Value.NewItems != null)
            {
                foreach (var areaGroup in e.Value.NewItems.OfType<AreaGroup>())
                {
                    //deleting child area groups(if order does not have the parent area group) leads to update of dispaly group by listbox,
                    //so adding the propertychange listener here
                    AddPropertyChangeListener(areaGroup, AreaGroup_PropertyChanged);
                    // New groups enter the floor map only later, when an association added to them
                    // triggers UpdateAreaGroupToFloorMap.
                    AddCollectionChangeListener(areaGroup.ObservableAreaGroupAreaAssociations, ObservableAreaGroupAreaAssociations_CollectionChanged);
                }

                PublishReportParamsChanged(ReportType.BillOfMaterial);
            }

            RaiseCanExecuteChanged<object>(ClearAllAreaGroupsCommand);
            RaiseCanExecuteChanged<object>(SelectAllAreaGroupsCommand);
            OnPropertyChanged(nameof(AreAllAreaGroupsSelected));
        }

        private void ObservableAreaGroupAreaAssociations_CollectionChanged(CollectionChangeEventArgs e)
        {
            if (e.Value.Action == NotifyCollectionChangedAction.Add && e.Value.NewItems != null)
            {
                foreach (AreaGroupAreaAssociation association in e.Value.NewItems.OfType<AreaGroupAreaAssociation>())
                {
                    // Each added association re-evaluates the floor bucket of its BelridorParent,
                    // cast to AreaGroup.
                    UpdateAreaGroupToFloorMap((AreaGroup)association.BelridorParent);
                }
            }
        }

        private void BOMReportDataSyncManager_PropertyChanged(PropertyChangeEventArgs e)
        {
            // Category-option or dirty-state changes republish the report; the IsDirty match uses
            // this class's property name as the string. Validity changes in OQT update the warning
            // state and open the BOM items section when any product is invalid.
            if ((e.Value.PropertyName == nameof(BOMReportDataSyncManager.SelectedReportControlCategoryTypeOption))
               || (e.Value.PropertyName == "IsDirty"))
            {
                PublishReportParamsChanged(ReportType.BillOfMaterial);
                OnPropertyChanged(nameof(AreAllControlCategoriesSelected));
            }
            else if (e.Value.PropertyName == nameof(IBOMReportItem.IsValidProductInOQT))
            {
                OnPropertyChanged(nameof(IsAnyInValidProductInOQT));
                OnPropertyChanged(nameof(AreAllControlCategoriesSelected));
                if (IsAnyInValidProductInOQT)
                {
                    IsBOMItemsExpanded = true;
                }
            }
        }

        /// <summary>
        /// Makes the stored pricing preference and the column flags agree. UpdateReportColumn
        /// toggles, so each call is guarded by HasFlag to make sure it only turns the column on;
        /// for example, a LineItemPricing preference with the flag already set leaves the flags
        /// alone. Other preference values change nothing. When the feature flag hides pricing, both
        /// pricing columns are then cleared, whatever the preference says.
        /// </summary>
        private void SetSelectedPricingOption()
        {
            switch ((PreferenceEnumerations.PricingOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(
                "ShowPricingOptionsInBOM",
                "ShowPricingOptions",
                PreferenceTypes.AppDataPreference))
            {
                case PreferenceEnumerations.PricingOptions.LineItemPricing:
                    if (!selectedColumnOption.HasFlag(BomReportColumns.LineItemPricing))
                    {
                        UpdateReportColumn(BomReportColumns.LineItemPricing.ToString());
                    }
                    break;
                case PreferenceEnumerations.PricingOptions.TotalSystemPrice:
                    if (!selectedColumnOption.HasFlag(BomReportColumns.TotalPricing))
                    {
                        UpdateReportColumn(BomReportColumns.TotalPricing.ToString());
                    }
                    break;
            }
            if (!IsPricingOptionVisible)
            {
                SelectedColumnOption &= ~BomReportColumns.LineItemPricing;
                SelectedColumnOption &= ~BomReportColumns.TotalPricing;
            }
        }

        /// <summary>
        /// Serves two lists. Dragging one area group onto another reorders it within the project,
        /// which is allowed only inside the same floor bucket; otherwise a PreValidationException
        /// is thrown. Dragging a whole floor pair moves all its groups next to a sibling group on
        /// another floor.
        /// </summary>
        private void OnAreaGroupDropped(DragDropEventArgs dragDropEventArgs)
        {
            var project = Project.Fetch();
            var moveBefore = dragDropEventArgs.DragDropData.IsBeforeTargetPosition;
            var draggedAreaGroup = dragDropEventArgs.DragDropData.DraggedItem as AreaGroup;
            var dropPositionAreaGroup = dragDropEventArgs.DragDropData.DropPosition as AreaGroup;

            //Left side area group list interaction
            if (draggedAreaGroup != null && dropPositionAreaGroup != null)
            {
                var sourceAreaGroup = AreaGroupFloorMaps.FirstOrDefault(pag => pag.Value.Contains(draggedAreaGroup));
                if (sourceAreaGroup.Value.Contains(dropPositionAreaGroup))
                {
                    project.MoveAreaGroup(draggedAreaGroup, dropPositionAreaGroup, moveBefore);
                    // The map is rebuilt from the project afterwards, so the order inside each
                    // bucket follows the project's new group order.
                    RecreateAreaGroupCollection();
                }
                else
                {
                    throw new PreValidationException(
                        I18NStringKey.SR_RequestAllRightsAreReserved_23656_TXT);
                }
            }
            //right side area group list interaction
            else if (dragDropEventArgs.DragDropData.DraggedItem is KeyValuePair<Area, IList<AreaGroup>> source)
            {
                // A floor moves only when a sibling is found: either the drop lands after the last
                // group of another floor's bucket, or on another floor's header, where a drop
                // before uses that floor's first group and a drop after uses its last. Drops on
                // the same floor, or in the middle of another bucket, leave this null and do
                // nothing.
                AreaGroup siblingAreaGroup = null;

                if (dropPositionAreaGroup != null)
                {
                    var destination = AreaGroupFloorMaps.FirstOrDefault(pag => pag.Value.Contains(dropPositionAreaGroup));

                    if (destination.Key != source.Key && !moveBefore && destination.Value.Last() == dropPositionAreaGroup)
                    {
                        siblingAreaGroup = dropPositionAreaGroup;
                    }
                }
                else if (dragDropEventArgs.DragDropData.DropPosition is KeyValuePair<Area, IList<AreaGroup>> destAsOrderedPair)
                {
                    if (destAsOrderedPair.Key != source.Key)
                    {
                        siblingAreaGroup = moveBefore ? destAsOrderedPair.Value.First() : destAsOrderedPair.Value.Last();
                    }
                }

                if (siblingAreaGroup != null)
                {
                    // Every group of the dragged floor is moved in bucket order; when moving after,
                    // each group follows the one moved before it so the order is kept.
                    source.Value.ForEach(ag =>
                    {
                        project.MoveAreaGroup(ag, siblingAreaGroup, moveBefore);
                        if (!moveBefore)
                        {
                            siblingAreaGroup = ag;
                        }
                    });

                    RecreateAreaGroupCollection();

                }
            }
        }

        /// <summary>
        /// Clearing both caches makes the next AreaGroupParentFloorMap get rebuild the map from the
        /// project, and the notification prompts bindings to fetch it. Does nothing if the map was
        /// never built.
        /// </summary>
        private void RecreateAreaGroupCollection()
        {
            if (areaGroupFloorMaps != null)
            {
                areaGroupFloorMaps = null;
                areaGroupParentFloorMap = null;
                OnPropertyChanged(nameof(AreaGroupParentFloorMap));
            }
        }

        private void OnReportDropped(DragDropEventArgs dragDropEventArgs)
        {
            var draggedNodeData = dragDropEventArgs.DragDropData.DraggedItem as IBOMReportItem;
            var dropPositionData = dragDropEventArgs.DragDropData.DropPosition as IBOMReportItem;
            var moveBefore = dragDropEventArgs.DragDropData.IsBeforeTargetPosition;

            // Dropping an item on itself is ignored. Items and groups take separate paths, and the
            // report is republished only when a Move actually happened.
            if (draggedNodeData != dropPositionData)
            {
                var propertyChanged = false;

                if (draggedNodeData.Type == BOMReportType.Item)
                {
                    propertyChanged = DropReportItem(draggedNodeData, dropPositionData, moveBefore);
                }
                else if (draggedNodeData.Type == BOMReportType.ItemGroup)
                {
                    propertyChanged = DropReportItemGroup(draggedNodeData, dropPositionData, moveBefore);
                }

                if (propertyChanged)
                {
                    PublishReportParamsChanged(ReportType.BillOfMaterial);
                }
            }
        }

        /// <summary>
        /// Items move only within their own category; items dropped into another category are
        /// ignored. The index arithmetic follows ObservableCollection.Move, which removes and then
        /// reinserts. For children [A,B,C,D]: dragging A before C gives Move(0,1) and [B,A,C,D]; D
        /// after A gives Move(3,1) and [A,D,B,C]; A after C gives Move(0,2) and [B,C,A,D].
        /// </summary>
        private bool DropReportItem(IBOMReportItem draggedNodeData, IBOMReportItem dropPositionData, bool moveBefore)
        {
            var propertyChanged = false;
            var draggedItem = draggedNodeData;
            var reportRootNode = AvailableControlCategories.First(item => item.ChildReportItems.Contains(draggedItem));

            // Dropping data in report area
            if (dropPositionData.Type == BOMReportType.Item)
            {
                var dropPositionNode = AvailableControlCategories.First(item => item.ChildReportItems.Contains(dropPositionData));

                // Dropping item within same root node
                if (reportRootNode == dropPositionNode)
                {
                    var draggedIndex = reportRootNode.ChildReportItems.IndexOf(draggedNodeData);
                    var dropPosition = reportRootNode.ChildReportItems.IndexOf(dropPositionData);

                    if (moveBefore)
                    {
                        if (draggedIndex > dropPosition)
                        {
                            reportRootNode.ChildReportItems.Move(draggedIndex, dropPosition);
                            propertyChanged = true;
                        }
                        else if (draggedIndex < dropPosition)
                        {
                            reportRootNode.ChildReportItems.Move(draggedIndex, dropPosition - 1);
                            propertyChanged = true;
                        }
                    }
                    else if (draggedIndex > dropPosition)
                    {
                        reportRootNode.ChildReportItems.Move(draggedIndex, dropPosition + 1);
                        propertyChanged = true;
                    }
                    else if (draggedIndex < dropPosition)
                    {
                        reportRootNode.ChildReportItems.Move(draggedIndex, dropPosition);
                        propertyChanged = true;
                    }
                }
            }
            // Dropping data on a root node in report area
            else if (dropPositionData.Type == BOMReportType.ItemGroup)
            {
                var dropPositionNode = (IBOMReportItemGroup)dropPositionData;

                // Dropping item on its own parent root node
                if (reportRootNode == dropPositionNode && !moveBefore)
                {
                    // Dropping an item below its own category header puts it first. Dropping above
                    // the header, or on another category's header, changes nothing.
                    var draggedIndex = reportRootNode.ChildReportItems.IndexOf(draggedItem);
                    reportRootNode.ChildReportItems.Move(draggedIndex, 0);
                    propertyChanged = true;
                }
            }

            return propertyChanged;
        }

        /// <summary>
        /// Categories reorder with the same before/after index arithmetic as items. A drop on an
        /// item counts only when that item is the last one of a different category, and the drop
        /// then acts on that category. For example, dragging X in [X,Y,Z] after Z's last item gives
        /// Move(0,2) and [Y,Z,X].
        /// </summary>
        private bool DropReportItemGroup(IBOMReportItem draggedNodeData, IBOMReportItem dropPositionData, bool moveBefore)
        {
            var propertyChanged = false;
            var draggedNodeIndex = AvailableControlCategories.IndexOf((IBOMReportItemGroup)draggedNodeData);
            IBOMReportItemGroup destinationNode = null;

            if (dropPositionData.Type == BOMReportType.Item)
            {
                var parentNode = AvailableControlCategories.First(item => item.ChildReportItems.Contains(dropPositionData));
                if (parentNode != draggedNodeData && parentNode.ChildReportItems.Last().Equals(dropPositionData))
                {
                    destinationNode = parentNode;
                }
            }
            else if (dropPositionData.Type == BOMReportType.ItemGroup)
            {
                destinationNode = (IBOMReportItemGroup)dropPositionData;
            }

            if (destinationNode != null)
            {
                var droppedNodePosition = AvailableControlCategories.IndexOf(destinationNode);
                if (moveBefore)
                {
                    if (draggedNodeIndex > droppedNodePosition)
                    {
                        AvailableControlCategories.Move(draggedNodeIndex, droppedNodePosition);
                        propertyChanged = true;
                    }
                    else if (draggedNodeIndex < droppedNodePosition)
                    {
                        AvailableControlCategories.Move(draggedNodeIndex, droppedNodePosition - 1);
                        propertyChanged = true;
                    }
                }
                else if (draggedNodeIndex > droppedNodePosition)
                {
                    AvailableControlCategories.Move(draggedNodeIndex, droppedNodePosition + 1);
                    propertyChanged = true;
                }
                else if (draggedNodeIndex < droppedNodePosition)
                {
                    AvailableControlCategories.Move(draggedNodeIndex, droppedNodePosition);
                    propertyChanged = true;
                }
            }

            return propertyChanged;
        }

        #endregion Public Methods

        #region Overridden Methods

        protected override void Project_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            // UI Logic: When we change currency in Menu Bar Settings, it should be reflected in Report
            if (eventArgs.Value.PropertyName == nameof(ProjectModelView.CurrentCurrencyType))
            {
                // Notifies and republishes before passing the event to the base class.
                OnPropertyChanged(nameof(CurrentCurrencyType));
                PublishReportParamsChanged(ReportType.BillOfMaterial);
            }
            base.Project_PropertyChanged(eventArgs);
        }

        /// <summary>
        /// Commands are created here. The two area-group commands get CanExecute predicates, which
        /// are refreshed through RaiseCanExecuteChanged wherever IsActive can change.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            UpdateSelectedProductOptionsCommand = new DelegateCommand<string>(UpdateSelectedProductOptions);
            UpdateReportColumnCommand = new DelegateCommand<string>(UpdateReportColumn);
            ChangeCurrencyCommand = new DelegateCommand<object>(ChangeCurrency);
            SelectClearAllProductInclusionCommand = new DelegateCommand<bool>(SelectClearAllProductInclusion);
            SelectAllAreaGroupsCommand = new DelegateCommand<object>(SelectAllAreaGroups, SelectAllAreaGroupsCanExecute);
            ClearAllAreaGroupsCommand = new DelegateCommand<object>(ClearAllAreaGroups, ClearAllAreaGroupsCanExecute);
            AddLicensesAndServicesCommand = new DelegateCommand<object>(OnAddLicensesAndServices);
            SelectAreaGroupParentCommand = new DelegateCommand<object>(OnAreaGroupParentSelected);
        }

        /// <summary>
        /// Header toggle for one floor: if any of its groups is inactive, only those are activated,
        /// and once all are active the next call deactivates all of them. For example, [active,
        /// inactive] becomes all active, and [active, active] becomes all inactive.
        /// </summary>
        private void OnAreaGroupParentSelected(object parameter)
        {
            if (parameter is KeyValuePair<Area, IList<AreaGroup>> areaGroupParent)
            {
                var inActiveGroups = areaGroupParent.Value.Where(ag => !ag.IsActive);
                if (inActiveGroups.Any())
                {
                    inActiveGroups.ForEach(ag => ag.IsActive = true);
                }
                else
                {
                    areaGroupParent.Value.ForEach(ag => ag.IsActive = false);
                }
            }
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnObjectSelected);
            // Drag-drop events are filtered by communication type, so drops in the product
            // inclusion list and drops in the area group list reach different handlers.
            SubscribeToEvent<DragDropEvent, DragDropEventArgs, DragDropCommunicationType>(OnReportDropped, DragDropCommunicationType.MoveReportsInsideBOMProductInclusionListView);
            SubscribeToEvent<DragDropEvent, DragDropEventArgs, DragDropCommunicationType>(OnAreaGroupDropped, DragDropCommunicationType.MoveItemsInsideBOMAreaGroupListView);
        }

        private void OnObjectSelected(UIEventArgs args)
        {
            // Template selection is accepted only for this view's UIContext and only when the data
            // is a template array. Currency-code changes arrive through their own context.
            if (args.UIContext == UIContext && args.Data is ReportTemplateModelView[])
            {
                OnReportTemplateSelected(args);
            }

            if (args.UIContext == QuantumResiUIContext.ChangeCurrencyCode)
            {
                OnSelectedCurrencyChanged(args);
            }
        }

        /// <summary>
        /// On a ChangeCurrencyCode event, the list is announced again and the current currency is
        /// reset to its first entry. Setting ProjectModelView directly bypasses the custom-price
        /// warning in the CurrentCurrencyType setter.
        /// </summary>
        private void OnSelectedCurrencyChanged(UIEventArgs eventArgs)
        {
            RaisePropertyChangedEvent(nameof(CurrencyTypes));
            ProjectModelView.CurrentCurrencyType = CurrencyTypes[0];
            RaisePropertyChangedEvent(nameof(CurrentCurrencyType));
        }

        /// <summary>
        /// The parameter is a BomReportColumns member name, and Enum.Parse throws ArgumentException
        /// for an unknown name. Each call toggles one column, so with LineItemPricing set the call
        /// clears it. The SelectedColumnOption setter already publishes on change, so a toggle
        /// publishes twice.
        /// </summary>
        private void UpdateReportColumn(string parameter)
        {
            var reportColumn = (BomReportColumns)Enum.Parse(typeof(BomReportColumns), parameter);

            if ((SelectedColumnOption & reportColumn) == 0)
            {
                SelectedColumnOption |= reportColumn;
            }
            else
            {
                SelectedColumnOption &= ~reportColumn;
            }

            // for refreshing the preview
            PublishReportParamsChanged(ReportType.BillOfMaterial);
        }

        /// <summary>
        /// Only the first template is used. Rebinding the pricing-factor properties moves the
        /// change listeners, while the group-by value is parsed straight into the field, so no
        /// notification or publish happens for it here.
        /// </summary>
        private void OnReportTemplateSelected(UIEventArgs uiEventArgs)
        {
            ReportTemplateModelView[] templates = uiEventArgs.Data as ReportTemplateModelView[];

            if (templates != null && templates.Length > 0)
            {
                selectedReportTemplate = templates[0];

                SystemDevicesPricingFactorParameter = selectedReportTemplate.GetReportTemplateParameterValue(ReportFunctionParameterType.SystemDevicePricingFactor);
                NonSystemDevicesPricingFactorParameter = selectedReportTemplate.GetReportTemplateParameterValue(ReportFunctionParameterType.NonSystemDevicePricingFactor);
                ShadeDevicesPricingFactorParameter = selectedReportTemplate.GetReportTemplateParameterValue(ReportFunctionParameterType.ShadeDevicePricingFactor);

                bomGroupByParameter = (ReportGroupBy)Enum.Parse(
                    typeof(ReportGroupBy),
                    selectedReportTemplate.GetReportTemplateParameterValue(ReportFunctionParameterType.BOMGroupBy).Value);

                OnPropertyChanged(nameof(AnyHWILegacyDeviceAvailableInProject));
                ProjectModelView.OnPropertyChanged(nameof(ProjectModelView.IsQSDbiOrPowerPanelLinkTypesInProject));
            }
        }

        /// <summary>
        /// Persists the text before updating the cache and notifying, then publishes. Rejected text
        /// leaves both the preference and the cached notes unchanged.
        /// </summary>
        private void SetCustomNotes(string value)
        {
            if (value.Length <= customNotesCharactersLimit)
            {
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(
                                PreferenceHelper.ReportsGroupName,
                                PreferenceHelper.BomNotesPreferenceName,
                                value,
                                PreferenceTypes.AppDataPreference);

                customNotes = value;
                OnPropertyChanged(nameof(CustomNotes));

                PublishReportParamsChanged(ReportType.BillOfMaterial);
            }
            else
            {
                throw new BelridorException(I18NStringKey.SR_CustomNotesLimitExceeded_28347_TXT, ExceptionSeverity.UserFacing);
            }
        }

        private void OnParameterChanged(PropertyChangeEventArgs eventArgs)
        {
            // Only changes to a parameter's Value republish; other property notifications from the
            // parameter are ignored.
            if (eventArgs.Value.PropertyName == "Value")
            {
                PublishReportParamsChanged(ReportType.BillOfMaterial);
            }
        }

        protected override void PublishReportPrintPageNumbersChanged()
        {
            // Marks the bill-of-materials report option as needing a refresh before the base class
            // publishes the page number change.
            ReportOption.GetAllOptions().Where(report => report.ReportType == ReportType.BillOfMaterial).FirstOrDefault()
                .IsReportRefreshRequired = true;

            base.PublishReportPrintPageNumbersChanged();
        }

        /// <summary>
        /// Toggles the one ProductTypes flag named by the parameter. Each |= or &amp;= reads the
        /// stored flags, writes them back and publishes through SelectedProductOptions.
        /// </summary>
        private void UpdateSelectedProductOptions(string parameter)
        {
            ProductTypes productType = (ProductTypes)Enum.Parse(typeof(ProductTypes), parameter);

            if ((SelectedProductOptions & productType) == 0)
            {
                SelectedProductOptions |= productType;
            }
            else
            {
                SelectedProductOptions &= ~productType;
            }
        }

        private void ChangeCurrency(object args)
        {
            // Opens the currency code dialog modally with a localized title; the args are not
            // used.
            DialogHandle dialogHandle = PrepareDialog("ChangeCurrencyCodeView");
            ShowViewAsModalDialog(dialogHandle, true, BelridorString.GetManager().GetI18NManager().GetString(I18NStringKey.SR_BtnChangePricing_19591_TXT));
        }

        private void SelectClearAllProductInclusion(bool selectAll)
        {
            // Hands the work to the sync manager. Any change notifications it raises come back
            // through BOMReportDataSyncManager_PropertyChanged.
            if (selectAll)
            {
                Singleton<BOMReportDataSyncManager>.Instance.SelectAllCategories();
            }
            else
            {
                Singleton<BOMReportDataSyncManager>.Instance.DeSelectAllCategories();
            }
        }

        private void SelectAllAreaGroups(object parameter)
        {
            // Command states are raised again after the loop, on top of the per-group updates made
            // by AreaGroup_PropertyChanged.
            SelectClearAllAreaGroups(true);
            RaiseCanExecuteChanged<object>(ClearAllAreaGroupsCommand);
            RaiseCanExecuteChanged<object>(SelectAllAreaGroupsCommand);
        }

        private bool SelectAllAreaGroupsCanExecute(object parameter)
        {
            // Enabled while at least one area group is inactive. ClearAllAreaGroupsCanExecute
            // mirrors it and is enabled while at least one group is active.
            return Project.Fetch().ObservableAreaGroups.Count(areaGroups => !areaGroups.IsActive) > 0;
        }

        private void ClearAllAreaGroups(object parameter)
        {
            SelectClearAllAreaGroups(false);
            RaiseCanExecuteChanged<object>(ClearAllAreaGroupsCommand);
            RaiseCanExecuteChanged<object>(SelectAllAreaGroupsCommand);
        }

        private bool ClearAllAreaGroupsCanExecute(object parameter)
        {
            return Project.Fetch().ObservableAreaGroups.Count(areaGroups => areaGroups.IsActive) > 0;
        }

        private void SelectClearAllAreaGroups(bool isActive)
        {
            // Sets every area group, custom or not. Each reported IsActive change reaches
            // AreaGroup_PropertyChanged, which publishes a refresh for each group.
            foreach (AreaGroup areaGroup in Project.Fetch().ObservableAreaGroups)
            {
                areaGroup.IsActive = isActive;
            }
        }

        private void OnAddLicensesAndServices(object parameter)
        {
            // Opens the licenses and services dialog modally with a localized title; the parameter
            // is not used.
            DialogHandle dialogHandle = PrepareDialog("LicensesAndServicesView");

            ShowViewAsModalDialog(
                                dialogHandle,
                                true,
                                Belridor.Gulliver.UIFramework.WpfCore.ViewModelBase.languageManager.GetString(I18NStringKey.SR_BtnAddEditLicenses_24996_TXT));
        }

        #endregion Overridden Methods
    }
}
