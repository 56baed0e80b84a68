/*
 * Backs the project options screen, reading and writing the site's voltage and breaker pairs,
 * transformer plug, line frequency, RF frequency, currency, temperature and measurement units,
 * language, demo mode, emergency lighting and firmware update settings. Every value follows
 * selectedProjectSettingsMode. In current-project mode, writes go to the open ProjectModelView and
 * to Project preferences. In imported mode, Project returns null and writes go to
 * the Global preferences instead. InitializeProjectOption rebuilds everything from the
 * selected city in a fixed order, because the city lookup fills selectedCity and the voltage
 * groups that later steps read. Project property changes and UI communication events keep the
 * screen and the project in step, while language and measurement unit changes stay pending until
 * the dialog closes or the wizard finishes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.NonProductSpecificGlobalPreferences;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.ApplicationData;
using Belridor.Gulliver.DomainObjects.ELCD;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Collections;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.QuantumResi.ProjectSetting;

namespace Belridor.Gulliver.QuantumResi.ProjectWizard
{
    /// <summary>
    /// View model for one options screen. Initialize must run before any voltage, RF or plug
    /// property is read, since those read selectedCity, firstGroup and secondGroup, which
    /// InitializeProjectOption fills. Members tagged with ValidProductTypes are limited to the
    /// listed product types.
    /// </summary>
    public class ProjectOptionsViewModel : ViewModelBase
    {
        #region Private Fields

        /// <summary>
        /// Voltage and breaker pairs built from the city's IntlVoltGuide (group 1) and
        /// SecondVoltage (group 2). A most common choice and an alternate choice that lie in
        /// different groups are kept paired by breaker size. In demo mode only firstGroup is
        /// rebuilt, and secondGroup keeps its earlier value.
        /// </summary>
        private IList<VoltageAmperePair> firstGroup;
        private IList<VoltageAmperePair> secondGroup;
        /// <summary>
        /// Also assigned directly by the list-building methods, so this field can change before the
        /// RFFrequencyList setter runs its frequency check.
        /// </summary>
        private IList<RFFrequencyType> rfFrequencyList;
        /// <summary>
        /// The public setters route through SetMostCommonVoltage and SetAlternateVoltage. The
        /// project-change handler instead assigns these fields directly, so nothing is written
        /// back.
        /// </summary>
        private VoltageAmperePair selectedMostCommonVoltage;
        private VoltageAmperePair selectedAlternateVoltage;
        private TransformerType transformerPlug;
        private FrequencyType lineFrequency;
        /// <summary>
        /// The full list for the current city: first group, then second group (non-demo only), then
        /// a trailing Not_Applicable/Not_Specified pair.
        /// </summary>
        private IList<VoltageAmperePair> voltageAmpereCollection;
        /// <summary>
        /// Set by GetCity through GetAllGroupsElement, GetRFFrequencyList and
        /// OnSelectedCityChanged. It is read by the plug, line frequency, RF and currency logic,
        /// and is null when no city can be resolved.
        /// </summary>
        private LocationCityModelView selectedCity;
        /// <summary>
        /// Group ids stored in each VoltageAmperePair; GetVoltageValue maps 1 to IntlVoltGuide and
        /// 2 to SecondVoltage.
        /// </summary>
        private const int FIRSTGROUP = 1;
        private const int SECONDGROUP = 2;
        private bool isAlternateVoltageEnabled;
        /// <summary>
        /// Views bound by the alternate and main voltage lists. Both are grouped by GroupID and
        /// replaced with a new view on every refresh.
        /// </summary>
        private ICollectionView voltageAmpereCollectionView;
        private ICollectionView mainVoltageAmpereCollectionView;
        /// <summary>
        /// Per-UI-context flag created in Initialize. IsEnabled[UIContext] decides whether
        /// dropdowns are editable, whether the device cache is reloaded and which demo lists are
        /// built.
        /// </summary>
        private ContextualValue<bool> isEnabled;
        /// <summary>
        /// Country id seen by the previous imported-mode GetDefaultAlternateVoltage call. It is
        /// null until the first call, so the first pass never applies the country-change alternate
        /// override.
        /// </summary>
        private uint? oldCountryId;
        private readonly INonProductSpecificGlobalPreferenceManager nonProductSpecificGlobalPreferenceManager;
        /// <summary>
        /// Pending measurement unit, lazily read from the Project preference and written
        /// back only when the properties popup closes or the wizard finishes.
        /// </summary>
        private MeasurementUnit? selectedMeasurementUnit;
        /// <summary>
        /// Built once per instance by AllVoltageCollection and reused afterwards.
        /// </summary>
        private IList<VoltageAmperePair> allVoltageCollection;
        private List<CurrencyType> currencyTypes;
        private List<TemperatureUnitType> temperatureScales;
        /// <summary>
        /// Whether both toolboxes come from the last saved ones; seeded in Initialize from
        /// IsLastSavedToolBoxAvailable.
        /// </summary>
        private bool useLastLoadedToolBox;
        private PreferenceManagerModelView preferenceManager = PreferenceManagerModelView.GetInstance;
        private List<TransformerType> transformerPlugs;
        /// <summary>
        /// Which settings the screen edits. Project, every getter and setter that touches storage,
        /// and the demo mode and GUID options all branch on it. It keeps its default until
        /// Initialize or a mode-change event sets it.
        /// </summary>
        private ProjectSettingsMode selectedProjectSettingsMode;
        /// <summary>
        /// City id whose name GetCity starts from before preferences or the project override it.
        /// </summary>
        private const uint defaultLocationCityId = 100;
        private bool isGuidResetOptionAvailable;
        /// <summary>
        /// Set by the old-database wizard event and cleared on wizard finish; while it is set, the
        /// demo mode command cannot execute.
        /// </summary>
        private bool isOpenForOldDB;
        /// <summary>
        /// Language picked on the screen but not yet applied. Null means no pending choice, and the
        /// getter then reads the manager's current culture.
        /// </summary>
        private CustomCultureInfo tempCustomCultureInfo;


        /// <summary>
        /// Shared by all instances. DeviceAutoUpgradeFixedTime rebuilds it when the project's
        /// offset changes, and OnDispose clears it.
        /// </summary>
        private static FixedTime deviceAutoUpgradeFixedTime;

        #endregion Private Fields

        #region Constructor
        /// <summary>
        /// Only stores the global preference manager; all other state is built in Initialize.
        /// </summary>
        public ProjectOptionsViewModel(INonProductSpecificGlobalPreferenceManager nonProductSpecificGlobalPreferenceManager)
        {
            this.nonProductSpecificGlobalPreferenceManager = nonProductSpecificGlobalPreferenceManager;
        }
        #endregion

        #region Overridden functions of ViewModelBase
        public override void Initialize()
        {
            base.Initialize();
            
            // Creates the contextual flag for the current UIContext, with an initial value that is
            // true only when the context is the project wizard.
            isEnabled = new ContextualValue<bool>(this, "IsEnabled", UIContext, UIContext == QuantumResiUIContext.ProjectWizard);
                
            // With an open project, the screen starts in current-project mode and listens to the
            // project, so edits made elsewhere flow back into the screen.
            if (!ProjectModelView.IsProjectNull)
            {               
                selectedProjectSettingsMode = ProjectSettingsMode.CurrentProjectSettings;
                AddPropertyChangeListener(Project, ProjectModelView_PropertyChanged);

                // Reads the first processor system's collection, so an open project must have at
                // least one processor system. Changes to the collection's Count refresh
                // IsHotelIntegrationApplianceAvailable.
                var processorCollection = ProjectModelView.GetInstance.ProcessorSystemsCollection[0].ProcessorModelViewCollection;
                if(processorCollection != null)
                {
                    AddPropertyChangeListener(processorCollection, OnProcessorCollectionChange);
                }
            }

            // Demo projects open with the demo options shown. SetupUIForDemoMode itself calls
            // InitializeProjectOption, so either branch loads the options once.
            if (IsDemoProject)
            {
                IsDemoModeAvailable = true;
                SetupUIForDemoMode();
            }
            else
            {
                InitializeProjectOption();
            }

            // Toolbox set-up runs only in the wizard for products matched by
            // IsQuantumOrStandAloneOrMyRoomProduct, and it defaults to the last saved toolbox when
            // one exists.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct()
                && UIContext == QuantumResiUIContext.ProjectWizard)
            {
                useLastLoadedToolBox = IsLastSavedToolBoxAvailable;
                UpdateDeviceToolBoxForControlsAndEquipment();
            }

            // Lets a language change made elsewhere discard the pending language choice on this
            // screen.
            AddPropertyChangeListener(Singleton<CustomCultureInfoManager>.Instance, CustomCultureInfoManager_PropertyChanged);
            // Where emergency lighting controls are supported in current-project mode, the project
            // is switched to include them on every initialize.
            if (ALCRSettingsAvailable)
            {
               Project.IsELCDAvailable = true;
            }
			
        }

        /// <summary>
        /// Clears the shared static time, so the next instance rebuilds it from whatever project is
        /// open at that point.
        /// </summary>
        protected override void OnDispose()
        {
            DeviceAutoUpgradeFixedTime = null;
        }
        #endregion Overridden functions of ViewModelBase

        #region Event Handlers

        /// <summary>
        /// Live updates the project options when current project setting for a project changes
        /// </summary>
        /// <param name="eventArgs">Property change event args</param>
        private void ProjectModelView_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {            
            // Syncing happens only in current-project mode. In imported mode the screen shows
            // preference values, and project changes are ignored here.
            if (selectedProjectSettingsMode == ProjectSettingsMode.CurrentProjectSettings)
            {
                switch (((ModelEventArgs<PropertyChangedEventArgs>)eventArgs).Value.PropertyName)
                {
                    case "SelectedCityName":
                        InitializeProjectOption();
                        break;
                    case "CurrentCurrencyType":
                        this.RaisePropertyChangedEvent("CurrentCurrencyType");
                        break;
                    case "TemperatureUnits":
                        this.RaisePropertyChangedEvent("TemperatureUnits");
                        break;
                    // Looks for the pair with the voltage already selected and the project's new
                    // breaker. It assigns the field rather than the property, so the change is not
                    // written back to the project or preferences and no voltage event is
                    // published. If no pair matches, the old selection stays.
                    case "MostCommonAmperage":
                        var voltageAmperePair = VoltageAmpereCollection.FirstOrDefault(p => p.Voltage == selectedMostCommonVoltage.Voltage && p.Breaker == Project.MostCommonAmperage);
                        if (voltageAmperePair != null)
                        {
                            selectedMostCommonVoltage = voltageAmperePair;
                            this.RaisePropertyChangedEvent("SelectedMostCommonVoltage");
                        }
                        break;
                    // Same lookup using the project's new voltage and the selected breaker. For
                    // example, if the project moves to another voltage while TwentyAmperage is selected,
                    // that voltage's TwentyAmperage pair is picked when the list holds it.
                    case "MostCommonVoltage":
                        voltageAmperePair = VoltageAmpereCollection.FirstOrDefault(p => p.Voltage == Project.MostCommonVoltage && p.Breaker == selectedMostCommonVoltage.Breaker);
                        if (voltageAmperePair != null)
                        {
                            selectedMostCommonVoltage = voltageAmperePair;
                            this.RaisePropertyChangedEvent("SelectedMostCommonVoltage");
                        }
                        break;
                    // Alternate pairs are matched only when an alternate is already selected,
                    // since the lookup reads its voltage or breaker.
                    case "AlternateAmperage":
                        if (selectedAlternateVoltage != null)
                        {
                            voltageAmperePair = VoltageAmpereCollection.FirstOrDefault(p => p.Voltage == selectedAlternateVoltage.Voltage && p.Breaker == Project.AlternateAmperage);
                            if (voltageAmperePair != null)
                            {
                                selectedAlternateVoltage = voltageAmperePair;
                                this.RaisePropertyChangedEvent("SelectedAlternateVoltage");
                            }
                        }
                        break;
                    case "AlternateVoltage":
                        if (selectedAlternateVoltage != null)
                        {
                            voltageAmperePair = VoltageAmpereCollection.FirstOrDefault(p => p.Voltage == Project.AlternateVoltage && p.Breaker == selectedAlternateVoltage.Breaker);
                            if (voltageAmperePair != null)
                            {
                                selectedAlternateVoltage = voltageAmperePair;
                                this.RaisePropertyChangedEvent("SelectedAlternateVoltage");
                            }
                        }
                        break;
                    // Turning demo mode on in the wizard or in project properties reveals the demo
                    // options. Turning it off leaves their visibility as it is, and either way the
                    // lists and dropdown states are rebuilt.
                    case "IsDemoProject":
                        if (UIContext == QuantumResiUIContext.ProjectProperties || UIContext == QuantumResiUIContext.ProjectWizard)
                        {
                            if (IsDemoProject)
                            {
                                IsDemoModeAvailable = IsDemoProject;
                            }
                            SetupUIForDemoMode();
                        }
                        break; 
                    case "RfProductFrequency":
                        this.RaisePropertyChangedEvent("IsRFProductsIncluded");
                        break;
                    case "IsRFProductsIncluded":
                        this.RaisePropertyChangedEvent("IsRFProductsIncluded");
                        break;
                    case "IsELCDAvailable":
                        this.RaisePropertyChangedEvent("IsALCRIncluded");
                        this.RaisePropertyChangedEvent("ShowALCRSettings");
                        break;
                }
            }

            // For products not matched by IsQuantumResiOrRadioRa3, an RF, voltage or amperage
            // change while the context is enabled marks both default power panel models for
            // recalculation and rebuilds the toolbox. This check runs whatever the settings mode
            // is.
            if (!GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                if ((((ModelEventArgs<PropertyChangedEventArgs>)eventArgs).Value.PropertyName == "RfProductFrequency" || ((ModelEventArgs<PropertyChangedEventArgs>)eventArgs).Value.PropertyName == "MostCommonVoltage" || ((ModelEventArgs<PropertyChangedEventArgs>)eventArgs).Value.PropertyName == "AlternateVoltage" ||
                   ((ModelEventArgs<PropertyChangedEventArgs>)eventArgs).Value.PropertyName == "MostCommonAmperage" || ((ModelEventArgs<PropertyChangedEventArgs>)eventArgs).Value.PropertyName == "AlternateAmperage") && IsEnabled[UIContext])
                {
                    PowerPanelCalculator.Instance.ReCalculationRequiredForDefaultLPModel = true;
                    PowerPanelCalculator.Instance.ReCalculationRequiredForDefaultLPWithInterfaceModel = true;

                    UpdateDeviceToolBoxForControlsAndEquipment();
                }
            }
			else if(GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {

                switch (((ModelEventArgs<PropertyChangedEventArgs>)eventArgs).Value.PropertyName)
                {
                    // A plug change is copied into the field directly, so the setter does not
                    // write it back; an RF change rebuilds the RF list from the city.
                    case "TransformerPlug":
                        transformerPlug = Project.TransformerPlug;
                        this.RaisePropertyChangedEvent("TransformerPlug");
                        break;
                    case "RfProductFrequency":
                        SetRFFrequencies();
                        this.RaisePropertyChangedEvent("RfProductFrequency");
                        break;
                }
            }
        }

        private void CustomCultureInfoManager_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            // Clearing the pending choice makes SelectedProjectLanguage fall back to the manager's
            // new culture.
            if (((ModelEventArgs<PropertyChangedEventArgs>)eventArgs).Value.PropertyName == "SelectedCustomCultureInfo")
            {
                tempCustomCultureInfo = null;
                this.RaisePropertyChangedEvent("SelectedProjectLanguage");
            }
        }
        #endregion Event Handlers

        #region Private Functions

        private void OnProcessorCollectionChange(PropertyChangeEventArgs args)
        {
            // Adding or removing processors can change whether a hotel integration appliance
            // enclosure is available.
            if(((ModelEventArgs<PropertyChangedEventArgs>)args).Value.PropertyName == "Count")
            {
                this.RaisePropertyChangedEvent("IsHotelIntegrationApplianceAvailable");
            }
        }
        
        /// <summary>
        /// Initialize the project options
        /// </summary>
        private void InitializeProjectOption()
        {
            // Order matters. SetCommonVoltage resolves selectedCity and both groups, and
            // SetAlternateVoltage needs the most common pair it just chose. The plug, line
            // frequency and RF steps read selectedCity, and SetupUIProperties needs secondGroup
            // and the dropdown states.
            InitializeUIProperties();
            SetCommonVoltage();
            SetAlternateVoltage();
            // The plug list is set before SetDefualtTransformerType, which may replace it with the
            // first city's plugs when this city is editable and has none.
            TransformerPlugs = selectedCity.TransformerPlugs.Select(p => p.TransformerType).ToList();
            SetDefualtTransformerType();
            SetLineFrequency();
            SetRFFrequencies();
            SetupUIProperties();
            this.RaisePropertyChangedEvent("CanChangeTransformerPlugType");
            this.RaisePropertyChangedEvent("ShowTransformerPlugSettings");
            ELCDCalculator.Clear();
            this.RaisePropertyChangedEvent("IsALCRIncluded");
            this.RaisePropertyChangedEvent("ShowALCRSettings");
        }

        /// <summary>
        /// Only the demo mode and GUID toggles have can-execute checks; the currency change and
        /// GUID reset commands always run.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            ShowHideDemoModeOptionsCommand = new DelegateCommand<object>(ShowHideDemoModeOptions, CanExecuteShowHideDemoModeOptions);
            ChangeCurrencyCommand = new DelegateCommand<object>(ChangeCurrency);
            ShowHideProjectGuidOptionsCommand = new DelegateCommand<object>(ShowHideProjectGuidOptions, CanExecuteShowHideProjectGuidOptions);
            ResetProjectGuidCommand = new DelegateCommand<object>(ResetProjectGuid);
        }

        /// <summary>
        /// gets and sets the ShowHideDemoModeOptionsCommand value.
        /// </summary>
        public ICommand ShowHideDemoModeOptionsCommand { get; private set; }

        /// <summary>
        /// gets and sets the ChangeCurrencyCommand value.
        /// </summary>
        public ICommand ChangeCurrencyCommand { get; private set; }

        public ICommand ShowHideProjectGuidOptionsCommand { get; private set; }

        public ICommand ResetProjectGuidCommand { get; private set; }

        /// <summary>
        /// Reads the project's demo flag, which is false without a project (imported mode). Turning
        /// it on goes through dialogs first, and the value is stored only in current-project mode.
        /// </summary>
        public bool IsDemoProject
        {
            get
            {
                bool isDemoProjectValue = false;
                if (Project != null)
                {
                    isDemoProjectValue = Project.IsDemoProject;
                }
                return isDemoProjectValue;
            }
            set
            {
                if (IsDemoProject != value)
                {
                    if (value)
                    {
                        // When the privacy warning preference is false, the switch is refused. The
                        // user may only choose to enable all devices, and the setter returns
                        // without changing demo mode.
                        bool isShowWarningDemoMode = Convert.ToBoolean(Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.RPS_ShowDemoModeCustomerPrivacyWarning, PreferenceTypes.Project));

                        if (isShowWarningDemoMode == false)
                        {
                            if (MessageDialogService.ShowDualStateMessageBox(
                                    languageManager.GetString(I18NStringKey.DemoModeUnavailableMessage, null),
                                    languageManager.GetString(I18NStringKey.DemoModeUnavailableTitle, null),
                                    languageManager.GetString(I18NStringKey.DemoModeEnableAllDevicesButton, null),
                                    languageManager.GetString(I18NStringKey.DemoModeCancelButton, null),
                                    CustomDialogIcons.Warning, true, null) == DualStateDialogResult.Button1)
                            {
                                var enableAllDevicesEventArg = new UICommunicationEventArgs(QuantumResiUICommunicationType.EnableAllDevices);
                                EventMessenger.PublishUICommunicationEvent(enableAllDevicesEventArg);
                            }
                            return;
                        }

                        // Otherwise the user must confirm. On cancel, the async change notice
                        // makes the bound checkbox reread the unchanged value.
                        if (IsUserReadyForSwitchToDemoMode == false)
                        {
                            RaisePropertyChangedEventAsync("IsDemoProject");
                            return;
                        }
                    }

                    // Demo mode is kept per session in the project; imported settings have no demo
                    // state to write.
                    switch (selectedProjectSettingsMode)
                    {
                        case ProjectSettingsMode.CurrentProjectSettings:
                            Project.DemoModeStatus = value ? DemoModeStatus.On : DemoModeStatus.Off;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Reloads all options and then locks both dropdowns for a demo project. Locking again here
        /// overrides the enabling that the existing-demo list builders may have done during
        /// loading. In current-project mode the device cache is refiltered when the demo options
        /// are shown.
        /// </summary>
        private void SetupUIForDemoMode()
        {
            InitializeProjectOption();

            if (IsDemoProject)
            {
                IsVoltageDropdownEnabled = false;
                IsRFFrequencyDropdownEnabled = false;
            }

            if (selectedProjectSettingsMode == ProjectSettingsMode.CurrentProjectSettings)
            {
                ReFilterModelsAndResetDeviceBucket();
            }

            OnPropertyChanged("IsDemoProject");
            OnPropertyChanged("ShowRFFrequencyComboInDemoMode");
            OnPropertyChanged("ShowRegionalSettingGroupBox");
        }

        /// <summary>
        /// Every breaker size except None, regardless of city.
        /// </summary>
        private List<BreakerSizeTypes> GetAllBreakerSizeForDemoMode()
        {
            List<BreakerSizeTypes> allBreakerSize = new List<BreakerSizeTypes>();
            foreach (BreakerSizeTypes breakerSize in Enum.GetValues(typeof(BreakerSizeTypes)))
            {
                // Members with no amperage (the appended Unknown, _2A, _8A) are left out like None.
                if (breakerSize != BreakerSizeTypes.None && breakerSize.GetValue() != 0)
                {
                    allBreakerSize.Add(breakerSize);
                }
            }
            return allBreakerSize;
        }

        /// <summary>
        /// Builds a Not_Specified placeholder followed by every voltage except Not_Applicable and
        /// Not_Specified, crossed with every given breaker. For example, three voltages and four
        /// breakers give 1 + 3×4 = 13 pairs, all tagged with groupValue.
        /// </summary>
        private IList<VoltageAmperePair> GetVoltageGroupsForDemoMode(List<BreakerSizeTypes> allBreakerSize, int groupValue)
        {
            IList<VoltageAmperePair> voltageAmpereValuesForDemoMode = new List<VoltageAmperePair>();
            VoltageAmperePair voltageMaxAmpereVoltageAmperePair = new VoltageAmperePair(VoltageTypes.Not_Specified, BreakerSizeTypes.None, groupValue);
            voltageAmpereValuesForDemoMode.Add(voltageMaxAmpereVoltageAmperePair);

            foreach (VoltageTypes voltage in Enum.GetValues(typeof(VoltageTypes)))
            {
                if(voltage == VoltageTypes.Not_Applicable)
                {
                    continue;
                }

                if(voltage == VoltageTypes.Not_Specified)
                {
                    continue;
                }

                foreach (BreakerSizeTypes breakerSize in allBreakerSize)
                {
                    VoltageAmperePair voltageAmperevoltageAmperePair = new VoltageAmperePair(voltage, breakerSize, groupValue);
                    voltageAmpereValuesForDemoMode.Add(voltageAmperevoltageAmperePair);
                }
            }
            return voltageAmpereValuesForDemoMode;
        }

        /// <summary>
        /// Offers only the placeholder plus the project's stored pair. When a voltage is stored, it
        /// also enables the voltage dropdown.
        /// </summary>
        private IList<VoltageAmperePair> GetVoltageGroupsForExistingDemoModeProject(int groupValue)
        {
            IList<VoltageAmperePair> voltageAmpereValuesForDemoMode = new List<VoltageAmperePair>();
            VoltageAmperePair voltageMaxAmpereVoltageAmperePair = new VoltageAmperePair(VoltageTypes.Not_Specified, BreakerSizeTypes.None, groupValue);
            voltageAmpereValuesForDemoMode.Add(voltageMaxAmpereVoltageAmperePair);
            if (Project.MostCommonVoltage != VoltageTypes.Not_Specified)
            {
                VoltageAmperePair voltageAmperevoltageAmperePair = new VoltageAmperePair(Project.MostCommonVoltage, Project.MostCommonAmperage, groupValue);
                voltageAmpereValuesForDemoMode.Add(voltageAmperevoltageAmperePair);
                IsVoltageDropdownEnabled = true;
            }
            return voltageAmpereValuesForDemoMode;
        }

        /// <summary>
        /// Offers None plus the project's current frequency when one is set, and enables the
        /// RF dropdown in that case. It also replaces the rfFrequencyList field directly.
        /// </summary>
        private IList<RFFrequencyType> GetRFFrequencyListForExistingDemoModeProject()
        {
            rfFrequencyList = new List<RFFrequencyType>();
            rfFrequencyList.Add(RFFrequencyType.None);
            if (RfProductFrequency != RFFrequencyType.None)
            {
                rfFrequencyList.Add(RfProductFrequency);
                IsRFFrequencyDropdownEnabled = true;
            }
            return rfFrequencyList;
        }

        /// <summary>
        /// Lists every frequency except None (which is added first), NoRF and Radio2300MHz.
        /// Radio433MHz is also left out for products matched by IsQuantumResiOrRadioRa3.
        /// </summary>
        private IList<RFFrequencyType> GetRFFrequencyListForDemoMode()
        {
            rfFrequencyList = new List<RFFrequencyType>();
            rfFrequencyList.Add(RFFrequencyType.None);
            foreach (RFFrequencyType rfFrequency in Enum.GetValues(typeof(RFFrequencyType)))
            {
                switch (rfFrequency)
                {
                    case RFFrequencyType.None:
                    case RFFrequencyType.NoRF:
                        break;
                    default:
                        if (rfFrequency != RFFrequencyType.Radio2300MHz
                            && !(GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() && rfFrequency == RFFrequencyType.Radio433MHz))
                            {
                                    rfFrequencyList.Add(rfFrequency);
                            }
                        break;
                }
            }

            return rfFrequencyList;
        }

        /// <summary>
        /// Allowed only with the demo feature flag on, outside imported mode, outside the
        /// old-database wizard, and when the project is not already a demo. A true result also
        /// enables the demo checkbox as a side effect; a false result leaves the checkbox as it
        /// was.
        /// </summary>
        private bool CanExecuteShowHideDemoModeOptions(object parameter)
        {
            bool canEnableDemoMode = false;
            if (FeatureFlagType.EnableDemoProjectMode.IsFeatureFlagEnabled()
                && selectedProjectSettingsMode != ProjectSettingsMode.ImportedProjectSettings
                && isOpenForOldDB == false
                && IsDemoProject == false)
            {
                canEnableDemoMode = true;
                IsDemoModeCheckboxEnabled = true;
            }
            return canEnableDemoMode;
        }

        private void ShowHideDemoModeOptions(object parameter)
        {
            IsDemoModeAvailable = !IsDemoModeAvailable;
        }

        private void ShowHideProjectGuidOptions(object parameter)
        {
            IsGuidResetOptionAvailable = !IsGuidResetOptionAvailable;
        }

        /// <summary>
        /// GUID options apply only to products matched by IsQuantumResiOrRadioRa3 in
        /// current-project mode.
        /// </summary>
        private bool CanExecuteShowHideProjectGuidOptions(object parameter)
        {
            return GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3()
                && selectedProjectSettingsMode == ProjectSettingsMode.CurrentProjectSettings;
        }

        /// <summary>
        /// Calls ResetLocalAndCloudData with false, then tells the user that a new project GUID was
        /// generated.
        /// </summary>
        private void ResetProjectGuid(object parameter)
        {
            ProjectModelView.ResetLocalAndCloudData(false);
            MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.NewProjectGuidGenerated), null, false);
        }

        private bool isDemoModeAvailableForCurrentProject;

        /// <summary>
        /// Visibility of the demo options exists only for the current project. In other modes it
        /// reads false and writes are dropped.
        /// </summary>
        public bool IsDemoModeAvailable
        {
            get
            {
                return selectedProjectSettingsMode == ProjectSettingsMode.CurrentProjectSettings ? this.isDemoModeAvailableForCurrentProject : false;
            }
            internal set
            {
                if (selectedProjectSettingsMode == ProjectSettingsMode.CurrentProjectSettings)
                {
                    if (this.isDemoModeAvailableForCurrentProject != value)
                    {
                        this.isDemoModeAvailableForCurrentProject = value;
                        this.RaisePropertyChangedEvent("IsDemoModeAvailable");
                    }
                }
            }
        }

        /// <summary>
        /// Shown for a demo project when ValidProductTypesAttribute accepts this property for the
        /// current product type. It is hidden for products matched by
        /// IsQuantumOrStandAloneOrMyRoomProduct while the context is enabled.
        /// </summary>
        public bool ShowRFFrequencyComboInDemoMode
        {
            get
            {
                if (ValidProductTypesAttribute.IsValidForCurrentProductType(GetType().GetProperty("ShowRFFrequencyComboInDemoMode")) && IsDemoProject)
                {
                    if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() && IsEnabled[UIContext])
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }
        }

        private bool isRFFrequencyDropdownEnabled;
        public bool IsRFFrequencyDropdownEnabled
        {
            get
            {
                return this.isRFFrequencyDropdownEnabled;
            }
            set
            {
                if (value != this.isRFFrequencyDropdownEnabled)
                {
                    isRFFrequencyDropdownEnabled = value;
                    this.OnPropertyChanged("IsRFFrequencyDropdownEnabled");
                }
            }
        }

        private bool isVoltageDropdownEnabled;
        public bool IsVoltageDropdownEnabled
        {
            get
            {
                return this.isVoltageDropdownEnabled;
            }
            set
            {
                if (value != this.isVoltageDropdownEnabled)
                {
                    this.isVoltageDropdownEnabled = value;
                    this.OnPropertyChanged("IsVoltageDropdownEnabled");
                }
            }
        }

        private bool isDemoModeCheckboxEnabled = false;
        public bool IsDemoModeCheckboxEnabled
        {
            get
            {
                return this.isDemoModeCheckboxEnabled;
            }
            set
            {
                if (value != this.isDemoModeCheckboxEnabled)
                {
                    this.isDemoModeCheckboxEnabled = value;
                    this.OnPropertyChanged("IsDemoModeCheckboxEnabled");
                }
            }
        }

        /// <summary>
        /// Shows an OK/Cancel warning on every read, so each access asks the user again. Any result
        /// other than Cancel counts as consent.
        /// </summary>
        private bool IsUserReadyForSwitchToDemoMode
        {
            get
            {
                string M_StringEquipInterfOverRideWarn = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.FormatStarter__, null);
                CustomDialogResults getCustomDialogResult = MessageDialogService.ShowOkCancel(M_StringEquipInterfOverRideWarn, CustomDialogIcons.Warning, null);
                return getCustomDialogResult != CustomDialogResults.Cancel;
            }
        }

        /// <summary>
        /// Like the demo options, this reads false outside current-project mode, although the
        /// setter still updates the stored flag.
        /// </summary>
        public bool IsGuidResetOptionAvailable
        {
            get
            {
                if (selectedProjectSettingsMode != ProjectSettingsMode.CurrentProjectSettings)
                {
                    return false;
                }
                return isGuidResetOptionAvailable;
            }
            set
            {
                if (isGuidResetOptionAvailable != value)
                {
                    isGuidResetOptionAvailable = value;
                    this.RaisePropertyChangedEvent("IsGuidResetOptionAvailable");
                }
            }
        }

        /// <summary>
        /// True when a project is open in current-project mode and the domain project is not
        /// on-premises.
        /// </summary>
        public bool IsBelridorConnectGroupVisible
        {
            get
            {
                return Project != null && !DomainObjects.Project.Instance.IsOnPremProject;
            }
        }

        public ProductType ProductType
        {
            get
            {
                return GulliverConfiguration.Instance.ProductType;
            }
        }

        /// <summary>
        /// gets a value indicating whether a last saved toolbox is available.
        /// </summary>
        [ValidProductTypes(ProductTypes = new[] { ProductType.QuantumResi, ProductType.StandaloneQS, ProductType.MyRoom })]
        public bool IsLastSavedToolBoxAvailable
        {
            // True once the application data holds at least one saved device toolbox.
            get
            {
                return ApplicationDataModelView.GetInstance.AppDeviceToolboxesCount > 0;
            }
        }
        /// <summary>
        /// gets a value indicating whether HVAC devices are supported
        /// </summary>
        [ValidProductTypes(ProductTypes = new[] { ProductType.RadioRA2, ProductType.StandaloneQS, ProductType.MyRoom })]
        public bool IsHVACDeviceSupported
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        ///  gets a flag indicating whether or not the TransformerPlugs can be changed in Project Options.
        /// </summary>
        public bool CanChangeTransformerPlugType
        {
            // Plugs can be changed in project properties only for imported defaults, and in the
            // wizard only for the QuantumResi product type.
            get
            {
                return (UIContext == QuantumResiUIContext.ProjectProperties && selectedProjectSettingsMode == ProjectSettingsMode.ImportedProjectSettings) ||
                (UIContext == QuantumResiUIContext.ProjectWizard && ProductType == ProductType.QuantumResi);
            }
        }

        /// <summary>
        /// gets and sets a value indicating whether last saved toolbox is to be used in case of Quantum.
        /// </summary>
        [ValidProductTypes(ProductTypes = new[] { ProductType.QuantumResi, ProductType.StandaloneQS, ProductType.MyRoom })]
        public bool UseLastLoadedToolBox
        {
            get { return useLastLoadedToolBox; }
            // Changing the toolbox source rebuilds both toolboxes immediately.
            set
            {
                if (useLastLoadedToolBox != value)
                {
                    useLastLoadedToolBox = value;
                    UpdateDeviceToolBoxForControlsAndEquipment();
                    this.RaisePropertyChangedEvent("UseLastLoadedToolBox");
                }
            }
        }

        #region IsEnabled

        /// <summary>
        /// gets the IsEnabled value.
        /// </summary>
        public virtual ContextualValue<bool> IsEnabled
        {
            get { return isEnabled; }
        }

        #endregion // IsEnabled

        /// <summary>
        /// gets a value indicating whether to show RF Settings UI.
        /// </summary>
        public bool ShowRFSettings
        {
            get
            {
                // RF settings show for QuantumResi, StandAlone and MyRoom, unless the current
                // user's channel types support RF-only projects.
                return ((new[] { ProductType.QuantumResi, ProductType.StandaloneQS, ProductType.MyRoom }).Contains(GulliverConfiguration.Instance.ProductType) && !UserManager.Instance.GetCurrentUser().ChannelTypes.SupportsRFOnlyProject());
            }
        }

        /// <summary>
        /// gets a value indicating if hotel integration appliance is available or not
        /// </summary>
        public bool IsHotelIntegrationApplianceAvailable
        {
            get
            {
                return !ProjectModelView.IsProjectNull && ProjectModelView.Project.IsEnclosureTypeAvailable(EnclosureType.HotelIntegrationAppliance);
            }
        }

        public bool ShowALCRSettings
        {
            get
            {
                return false;
            }
        }


        private bool ALCRSettingsAvailable
        {
            // Requires QuantumResi or StandAlone, current-project mode and ELCD support, which is
            // always true for demo projects.
            get
            {
                return (new[] { ProductType.QuantumResi, ProductType.StandaloneQS }).Contains(GulliverConfiguration.Instance.ProductType)
                    && selectedProjectSettingsMode == ProjectSettingsMode.CurrentProjectSettings && IsALCRSupported;
            }
        }

        public bool EnableCurrentProjectSettings
        {
            // True when no project is open or when the screen is in current-project mode.
            get { return ProjectModelView.IsProjectNull || selectedProjectSettingsMode == ProjectSettingsMode.CurrentProjectSettings; }
        }

        public bool? EnableCloudSync
        {
            get { return Project?.EnableCloudSync; }
        }

        public CustomCultureInfo SelectedProjectLanguage
        {
            // Returns the pending choice, caching the manager's current culture on the first read.
            get
            {
                if (tempCustomCultureInfo == null)
                {
                    tempCustomCultureInfo = Singleton<CustomCultureInfoManager>.Instance.SelectedCustomCultureInfo;
                }
                return tempCustomCultureInfo;
            }

            set
            {
                // Stores the choice as pending only; IsRestartRequired then compares it with the
                // applied culture.
                tempCustomCultureInfo = value;
                this.RaisePropertyChangedEvent("SelectedProjectLanguage");
                this.RaisePropertyChangedEvent("IsRestartRequired");
            }
        }

        public MeasurementUnit SelectedMeasurementUnit
        {
            // Reads the Project preference once; after that, the cached value is returned
            // until it is set.
            get
            {
                if (!selectedMeasurementUnit.HasValue)
                {
                    selectedMeasurementUnit = GetSelectedMeasurementUnit();
                }
                return selectedMeasurementUnit.Value;
            } 
            set
            {
                // The restart warning is re-evaluated against the stored preference, and the
                // selected value is re-announced asynchronously.
                if (selectedMeasurementUnit != value)
                {
                    selectedMeasurementUnit = value;
                    RaisePropertyChangedEvent("ShowRestartProjectWarningOnMeasurementUnitChanged");
                    RaisePropertyChangedEventAsync("SelectedMeasurementUnit");
                }
            }
        }

        [ValidProductTypes(ProductTypes = new[] { ProductType.MyRoom })] 
        public ChannelizationScheme SelectedRFChannelizationScheme 
        { 
            // Stored straight in the Project preference, whatever the settings mode is.
            get
            {
                return (ChannelizationScheme) Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.RFChannelizationScheme, PreferenceTypes.Project);
            } 
             set
            {
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.RFChannelizationScheme, PreferenceTypes.Project, value);
                RaisePropertyChangedEventAsync("SelectedRFChannelizationScheme");
            }

        }

        public IEnumerable<MeasurementUnit> SupportedMeasurementUnits
        {
            // Every unit whose numeric value is not zero.
            get { return Enum.GetValues(typeof (MeasurementUnit)).OfType<MeasurementUnit>().Where(unit => ((uint)unit) != 0); }
        }

        public static IEnumerable<ChannelizationScheme> ChannelizationSchemes
        {
            get { return Enum.GetValues(typeof (ChannelizationScheme)).OfType<ChannelizationScheme>(); }
        }

        public bool IsRestartRequired
        {
            // True only when a pending language exists and its CultureInfo differs from the
            // applied one; after a revert the two are equal and this becomes false.
            get { return tempCustomCultureInfo != null && !tempCustomCultureInfo.CultureInfo.Equals(Singleton<CustomCultureInfoManager>.Instance.SelectedCustomCultureInfo.CultureInfo); }
        }

        public bool ShowRestartProjectWarningOnMeasurementUnitChanged
        {
            // Outside the wizard and imported mode, warns when the pending unit differs from the
            // stored preference. SelectDefaultMeasurementUnitForCountry writes the preference
            // before setting the unit, so a country change alone does not trigger the warning in
            // current-project mode.
            get { return UIContext != QuantumResiUIContext.ProjectWizard 
                && selectedProjectSettingsMode != ProjectSettingsMode.ImportedProjectSettings 
                && !(GetSelectedMeasurementUnit() == SelectedMeasurementUnit); }
        }

        /// <summary>
        /// gets a value indicating whether to show the TransformerPlug settings to the user.
        /// </summary>
        public bool ShowTransformerPlugSettings
        {
            get
            {
                // Shown for QuantumResi when the city offers more than one plug, or whenever the
                // context is not enabled.
                return ((ProductType == ProductType.QuantumResi 
                    && TransformerPlugs != null && TransformerPlugs.Count > 1)
                    || !IsEnabled[UIContext]);
            }
        }

        public bool IsRFProductsIncluded
        {
            // Only NoRF counts as excluding RF; None still counts as included.
            get
            {
                return RfProductFrequency != RFFrequencyType.NoRF;
            }
            set
            {
                if(IsRFProductsIncluded != value )
                {
                    // Including RF again restores the city's RF frequency, which
                    // RfProductFrequency then writes to the project and preferences.
                    if(value)
                    {
                        RfProductFrequency = selectedCity.RFFrequency;
                    }
                    else
                    {
                        RfProductFrequency = RFFrequencyType.NoRF;
                    }
                    this.RaisePropertyChangedEvent("IsRFProductsIncluded");
                }
            }
        }

        public bool? IsALCRIncluded
        {
            get
            {
                // Emergency lighting controls exist only on the current project; imported mode
                // reads false and ignores writes.
                if (Project != null && selectedProjectSettingsMode == ProjectSettingsMode.CurrentProjectSettings)
                {
                    return Project.IsELCDAvailable;
                }
                return false;
            }
            set
            {
                if(IsALCRIncluded != value && selectedProjectSettingsMode == ProjectSettingsMode.CurrentProjectSettings)
                {
                    SetIsALCRIncluded(value);
                }
            }
        }

        /// <summary>
        /// A machine-wide preference, independent of the project and the settings mode.
        /// </summary>
        public bool EnableUpdatesOnMeteredConnection
        {
            get
            {
                return (bool)nonProductSpecificGlobalPreferenceManager.GetPreferenceValue(NonProductSpecificGlobalPreferenceType.IsAppUpdateOnMeteredConnectionEnabled);
            }
            set
            {
                nonProductSpecificGlobalPreferenceManager.SetPreferenceValue(NonProductSpecificGlobalPreferenceType.IsAppUpdateOnMeteredConnectionEnabled, value);
                OnPropertyChanged("EnableUpdatesOnMeteredConnection");
            }
        }

        public bool ShowAutomaticUpdateSettings
        {
            get
            {
                // Automatic update options show only when the application runs as a Windows
                // package.
                return CoreInfrastructureUtilities.IsRunningAsWindowsPackage;
            }
        }

        /// <summary>
        /// Processor auto-upgrade is stored on the project. Without a project (imported mode) it
        /// reads false and writes are dropped.
        /// </summary>
        public bool IsProcessorAutoFirmwareUpgradeEnabled
        {
            get
            {
                return Project != null && Project.IsProcessorAutoFirmwareUpgradeEnabled;
            }
            set
            {
                if (Project != null)
                {
                    Project.IsProcessorAutoFirmwareUpgradeEnabled = value;
                    this.OnPropertyChanged("IsProcessorAutoFirmwareUpgradeEnabled");
                }
            }
        }

        /// <summary>
        /// Uses the first domain's firmware update schedule. The getter expects that schedule to
        /// exist, while the setter checks for it first.
        /// </summary>
        public bool IsCCXDeviceAutoFirmwareUpgradeEnabled
        {
            get
            {
                return ProjectModelView.Project != null && ProjectModelView.Project.GetDomains().First().DeviceFirmwareUpdateSchedule.IsCCXDeviceAutoFirmwareUpgradeEnabled;
            }
            set
            {
                if (ProjectModelView.Project != null && ProjectModelView.Project.GetDomains().First().DeviceFirmwareUpdateSchedule != null)
                {
                    ProjectModelView.Project.GetDomains().First().DeviceFirmwareUpdateSchedule.IsCCXDeviceAutoFirmwareUpgradeEnabled = value;
                    OnPropertyChanged("IsCCXDeviceAutoFirmwareUpgradeEnabled");
                }
            }
        }

        /// <summary>
        /// True only when the DisableAutoFirmwareUpgradeDuringBackup flag is on and CCX
        /// auto-upgrade is enabled.
        /// </summary>
        public bool IsCCXStateBasedAutoFirmwareUpgradeEnabled
        {
            get
            {
                return FeatureFlagType.DisableAutoFirmwareUpgradeDuringBackup.IsFeatureFlagEnabled() && IsCCXDeviceAutoFirmwareUpgradeEnabled;
            }
        }

        /// <summary>
        /// Cached across instances and rebuilt when missing or when the open project's CCX offset
        /// no longer matches it; without a project, the default offset is used. The callback given
        /// to FixedTime writes a new offset back to the first domain's schedule when a project and
        /// schedule exist, and otherwise drops the value.
        /// </summary>
        public static FixedTime DeviceAutoUpgradeFixedTime
        {
            get
            {
                if (deviceAutoUpgradeFixedTime == null ||
                    (!ProjectModelView.IsProjectNull && deviceAutoUpgradeFixedTime.TimeOffset !=
                    ProjectModelView.Project.GetDomains().First().DeviceFirmwareUpdateSchedule.CCXDeviceAutoFirmwareUpgradeTimeOffset))
                {
                    deviceAutoUpgradeFixedTime = new FixedTime(
                        ProjectModelView.IsProjectNull ? DeviceFirmwareUpdateSchedule.DefaultCCXDeviceAutoFirmwareUpgradeTimeOffset : ProjectModelView.Project.GetDomains().First().DeviceFirmwareUpdateSchedule.CCXDeviceAutoFirmwareUpgradeTimeOffset,
                        x => { if (!ProjectModelView.IsProjectNull && ProjectModelView.Project.GetDomains().First().DeviceFirmwareUpdateSchedule != null){ ProjectModelView.Project.GetDomains().First().DeviceFirmwareUpdateSchedule.CCXDeviceAutoFirmwareUpgradeTimeOffset = x; } }
                    );
                }

                return deviceAutoUpgradeFixedTime;
            }
            set
            {
                if (value != deviceAutoUpgradeFixedTime)
                {
                    deviceAutoUpgradeFixedTime = value;
                }
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Demo projects always allow RF; otherwise the list must hold more than one entry, so a
        /// one-entry list reports no RF support.
        /// </summary>
        public bool IsRFSupported
        {
            get
            {
                if (IsDemoProject)
                {
                    return true;
                }
                return RFFrequencyList.Count > 1;
            }
        }

        /// <summary>
        /// Demo projects always allow ELCD; otherwise ELCDCalculator decides.
        /// </summary>
        public bool IsALCRSupported
        {
            get
            {
                if (IsDemoProject)
                {
                    return true;
                }
                return ELCDCalculator.AreELCDsAvailable();
            }
        }

        /// <summary>
        /// The central mode switch. It is null in imported mode, so every caller that dereferences
        /// it must be running in another mode.
        /// </summary>
        public ProjectModelView Project
        {
            get
            {
                if (selectedProjectSettingsMode == ProjectSettingsMode.ImportedProjectSettings)
                {
                    return null;
                }
                return ProjectModelView.GetInstance;
            }
        }

        public VoltageAmperePair SelectedMostCommonVoltage
        {
            get
            {
                return selectedMostCommonVoltage;
            }
            set
            {
                // Null values and unchanged values are ignored.
                if (selectedMostCommonVoltage != value && value != null)
                {
                    bool isDemoModeVoltageOverride = false;

                    // A demo project in a non-editable context may change its voltage while the
                    // dropdown is enabled. The user must confirm, cancelling restores the old
                    // value through an async change notice, and after the change the dropdown is
                    // locked.
                    if (IsDemoProject && !IsEnabled[UIContext]
                        && IsVoltageDropdownEnabled
                        && selectedProjectSettingsMode == ProjectSettingsMode.CurrentProjectSettings)
                    {
                        isDemoModeVoltageOverride = true;
                        if (IsUserReadyForSwitchToDemoMode == false)
                        {
                            RaisePropertyChangedEventAsync("SelectedMostCommonVoltage");
                            return;
                        }
                    }

                    // True when the old pair and the new pair lie in different groups and neither
                    // is Not_Applicable, meaning the selection crossed from group 1 to group 2 or
                    // back.
                    bool isGroudChage = IsVoltageAmperePairValuesInSameGroup(selectedMostCommonVoltage, value);
                    SetMostCommonVoltage(value);
                    // After a crossing, the alternate moves to the other group's pair with the
                    // same breaker, found from the new most common pair. Example: if the new most
                    // common pair is in group 2 with TwentyAmperage, the alternate becomes the first group
                    // 1 pair with TwentyAmperage. The alternate list is refreshed first, and an alternate
                    // of Not_Applicable is kept as it is.
                    if (isGroudChage)
                    {
                        VoltageAmperePair alternateVoltage = GetVoltageFromOtherGroup(selectedMostCommonVoltage);
                        RefreshAlternateVoltage();
                        if (selectedAlternateVoltage.Voltage != VoltageTypes.Not_Applicable)
                        {
                            SetAlternateVoltage(alternateVoltage);
                        }
                    }

                    if (isDemoModeVoltageOverride)
                    {
                        IsVoltageDropdownEnabled = false;
                        // After a demo override, every spec-grade panel in all leaf areas resets
                        // its power panel collection.
                        ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.GetAllLeafAreas(false)
                                                          .SelectMany(area => area.EnclosureModelViewCollection)
                                                          .Where(enclosure => enclosure.IsSpecGradePanel == true)
                                                          .ToList()
                                                          .ForEach(panel => panel.ResetPowerPanelCollection());
                    }
                }
            }
        }

        public VoltageAmperePair SelectedAlternateVoltage
        {
            get
            {
                return selectedAlternateVoltage;
            }
            set
            {
                // Null is ignored. An unchanged pair passes this check, but SetAlternateVoltage
                // does nothing for it.
                if (value != null)
                {
                    bool isGroudChage = IsVoltageAmperePairValuesInSameGroup(selectedAlternateVoltage, value);
                    SetAlternateVoltage(value);
                    UpdateAlternateVoltageEnableState();
                    // When the alternate crosses groups, the most common pair moves to the other
                    // group's pair with the same breaker. It becomes null if no pair in that group
                    // has that breaker.
                    if (isGroudChage)
                    {
                        VoltageAmperePair alternateVoltage = GetVoltageFromOtherGroup(this.selectedAlternateVoltage);
                        SetMostCommonVoltage(alternateVoltage);
                    }
                }
            }
        }

        public TransformerType TransformerPlug
        {
            get
            {
                return transformerPlug;
            }
            // In current-project mode the plug is also written to the project. The preference is
            // written only if it exists, under Global in imported mode and Project
            // otherwise.
            set
            {
                if (transformerPlug != value)
                {
                    transformerPlug = value;

                    PreferenceTypes preferenceType;
                    if (selectedProjectSettingsMode == ProjectSettingsMode.ImportedProjectSettings)
                    {
                        preferenceType = PreferenceTypes.Global;
                    }
                    else
                    {
                        preferenceType = PreferenceTypes.Project;
                        Project.TransformerPlug = transformerPlug;
                    }
                    if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.ProjectOption_TransformerPlugType))
                    {
                        PreferenceManagerModelView.GetInstance.SetPreferenceValue(PreferenceInfoType.ProjectOption_TransformerPlugType, preferenceType, value);
                    }

                    RaisePropertyChangedEvent("TransformerPlug");
                }
            }
        }

        public FrequencyType LineFrequency
        {
            get
            {
                return lineFrequency;
            }
            // Only current-project mode writes the value to the project; in imported mode it is
            // shown but not stored.
            private set
            {
                if (lineFrequency != value)
                {
                    lineFrequency = value; 
                    if (selectedProjectSettingsMode == ProjectSettingsMode.CurrentProjectSettings)
                    {
                        Project.LineFrequency = lineFrequency;
                    }
                    RaisePropertyChangedEvent("LineFrequency");
                }
            }
        }

        public IList<VoltageAmperePair> VoltageAmpereCollection
        {
            get
            {
                return voltageAmpereCollection;
            }
            private set
            {
                voltageAmpereCollection = value;
                RaisePropertyChangedEvent("VoltageAmpereCollection");
            }
        }

        public ICollectionView VoltageAmpereCollectionView
        {
            get
            {
                return voltageAmpereCollectionView;
            }
        }

        public ICollectionView MainVoltageAmpereCollectionView
        {
            get
            {
                return mainVoltageAmpereCollectionView;
            }
        }

        public IList<RFFrequencyType> RFFrequencyList
        {
            get
            {
                return rfFrequencyList;
            }
            // If the new list lacks the current frequency, the city's RF frequency is applied
            // through RfProductFrequency, which writes the project and preferences. A city without
            // info falls back to the first city of its state.
            private set
            {
                rfFrequencyList = value;
                RaisePropertyChangedEvent("RFFrequencyList");
                RaisePropertyChangedEvent("IsRFSupported");
                if (!rfFrequencyList.Contains(RfProductFrequency))
                {
                    LocationCityInfo locationCityInfo = selectedCity.LocationCityInfo;
                    if (locationCityInfo == null)
                    {
                        locationCityInfo = LocationCityInfo.Fetch(selectedCity.LocationStateModelView.LocationCityModelViewCollection[0].LocationCityID);
                    }
                    RfProductFrequency = locationCityInfo.RFFrequency;
                }
            }
        }

        public string MostCommonVoltageText
        {
            get
            {
                // The label depends on the product family first, and then on whether the screen is
                // the wizard.
                if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                {
                    return VisualIdManager.GetManager().GetString(I18NStringKey.OngoingMessageIsQuantum, Array.Empty<object>());
                }
                else if (UIContext == QuantumResiUIContext.ProjectWizard)
                {
                    return VisualIdManager.GetManager().GetString(I18NStringKey.BasicMessageMostCommon, Array.Empty<object>());
                }
                else
                {
                    return VisualIdManager.GetManager().GetString(I18NStringKey.BasicMessageMostCommonVoltageInStructure, Array.Empty<object>());
                }
            }
        }

        public string RFFrequencyText
        {
            get
            {
                if (UIContext == QuantumResiUIContext.ProjectWizard)
                {
                    return VisualIdManager.GetManager().GetString(I18NStringKey.BasicMessageRFFrequency, Array.Empty<object>());
                }
                else
                {
                    return VisualIdManager.GetManager().GetString(I18NStringKey.InfoMessageRoomRFFrequency, Array.Empty<object>());
                }
            }
        }

        public string ALCRText
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.InfoMessageELCD, Array.Empty<object>());
            }
        }

        public string AlternateVoltageText
        {
            get
            {
                if (UIContext == QuantumResiUIContext.ProjectWizard)
                {
                    return VisualIdManager.GetManager().GetString(I18NStringKey.BasicMessageAlternative, Array.Empty<object>());
                }
                return VisualIdManager.GetManager().GetString(I18NStringKey.BasicMessageAlternativeVoltageInStructure, Array.Empty<object>());
            }
        }

        public bool IsAlternateVoltageEnable
        {
            get
            {
                return isAlternateVoltageEnabled;
            }
            private set
            {
                isAlternateVoltageEnabled = value;
                RaisePropertyChangedEvent("IsAlternateVoltageEnable");
            }
        }

        public TemperatureUnitType TemperatureUnits
        {
            // Imported mode reads the Global preference when it exists; otherwise the project
            // value is used.
            get
            {
                if (selectedProjectSettingsMode == ProjectSettingsMode.ImportedProjectSettings
                    && PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.ProjectOption_TemperatureUnits))
                {
                    return (TemperatureUnitType)preferenceManager.GetPreferenceValue(PreferenceInfoType.ProjectOption_TemperatureUnits, PreferenceTypes.Global);
                }
                return Project.TemperatureUnits;
            }
            set
            {
                if (selectedProjectSettingsMode == ProjectSettingsMode.ImportedProjectSettings
                    && PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.ProjectOption_TemperatureUnits))
                {
                    preferenceManager.SetPreferenceValue(PreferenceInfoType.ProjectOption_TemperatureUnits, PreferenceTypes.Global, value);
                }
                else
                {
                    // Changing the project's unit reloads the model cache and the device picker
                    // when the context is not enabled.
                    Project.TemperatureUnits = value;
                    ReloadChacheAndFilterDevice();
                }
                RaisePropertyChangedEvent("TemperatureUnits");
            }
        }

        public ReadOnlyCollection<TemperatureUnitType> TemperatureScales
        {
            get
            {
                // Built once, with Fahrenheit first, and returned as a read-only wrapper.
                if (temperatureScales == null)
                {
                    temperatureScales = new List<TemperatureUnitType>()
                    {
                        TemperatureUnitType.Fahrenheit,
                        TemperatureUnitType.Celsius
                    };
                }
                return temperatureScales.AsReadOnly();
            }
        }

        public CurrencyType CurrentCurrencyType
        {
            get
            {
                if (selectedProjectSettingsMode == ProjectSettingsMode.ImportedProjectSettings
                    && PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.ProjectOption_CurrencyType))
                {
                    return (CurrencyType)preferenceManager.GetPreferenceValue(PreferenceInfoType.ProjectOption_CurrencyType, PreferenceTypes.Global);
                }
                return Project.CurrentCurrencyType;
            }
            set
            {
                if (selectedProjectSettingsMode == ProjectSettingsMode.ImportedProjectSettings
                    && PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.ProjectOption_CurrencyType))
                {
                    preferenceManager.SetPreferenceValue(PreferenceInfoType.ProjectOption_CurrencyType, PreferenceTypes.Global, value);
                }
                else
                {
                    // The custom price warning is shown before the project currency changes, and
                    // only for the current project.
                    ShowWarningForCustomPricesOfLineItems();

                    Project.CurrentCurrencyType = value;
                }

                RaisePropertyChangedEvent("CurrentCurrencyType");
            }
        }

        public static void ShowWarningForCustomPricesOfLineItems()
        {
            //warning on change currency
            Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowDialogBoxOnActiveWindow(VisualIdManager.GetManager().GetString(I18NStringKey.FinancialUpdateCurrency), VisualIdManager.GetManager().GetString(I18NStringKey.FolderManagerWindowTitle, Array.Empty<object>()), CustomDialogButtons.OK, CustomDialogIcons.Warning);
        }

        public ReadOnlyCollection<CurrencyType> CurrencyTypes
        {
            get
            {
                // For products matched by IsQuantumOrStandAloneOrMyRoomProduct, the list comes
                // from the project's available currencies on every read and is null outside
                // current-project mode. Other products get CAD and US.
                if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                {
                    if (selectedProjectSettingsMode == ProjectSettingsMode.CurrentProjectSettings)
                    {
                        currencyTypes = Project.AvailableCurrencies.Keys.ToList();
                    }
                    else
                    {
                        return null;
                    }
                }
                if (currencyTypes == null)
                {
                    currencyTypes = new List<CurrencyType>()
                        {
                            CurrencyType.CAD,
                            CurrencyType.US
                        };
                }
                return currencyTypes.AsReadOnly();
            }
        }

        public List<TransformerType> TransformerPlugs
        {
            get
            {
                return transformerPlugs;
            }
            private set
            {
                transformerPlugs = value;
                RaisePropertyChangedEvent("TransformerPlugs");
            }
        }

        public RFFrequencyType RfProductFrequency
        {
            get
            {
                // Falls back to FourHundredThirtyFourMHz when there is neither an imported preference nor a
                // project.
                RFFrequencyType rfProductFrequency = RFFrequencyType.FourHundredThirtyFourMHz;
                if (selectedProjectSettingsMode == ProjectSettingsMode.ImportedProjectSettings
                       && PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.RFPropductFrequency))
                {
                    rfProductFrequency = (RFFrequencyType)preferenceManager.GetPreferenceValue(PreferenceInfoType.RFPropductFrequency, PreferenceTypes.Global);
                }
                else
                if(Project != null)
                {
                    rfProductFrequency = Project.RfProductFrequency;
                }
                return rfProductFrequency;
            }
            set
            {
                // Unchanged values are ignored. The project is written only in current-project
                // mode, and the preference is written under Project or Global when it
                // exists. In imported mode, an event is published so other views pick up the new
                // frequency.
                if (RfProductFrequency != value)
                {
                    bool isDemoModeFrequencyOverride = false;
                    // A demo project in a non-editable context may change its frequency while the
                    // dropdown is enabled; the dropdown is locked again after the write.
                    if (IsDemoProject && !IsEnabled[UIContext]
                        && IsRFFrequencyDropdownEnabled
                        && selectedProjectSettingsMode == ProjectSettingsMode.CurrentProjectSettings)
                    {
                        isDemoModeFrequencyOverride = true;
                    }

                    PreferenceTypes preferenceType;
                    if (selectedProjectSettingsMode == ProjectSettingsMode.CurrentProjectSettings)
                    {
                        Project.RfProductFrequency = value;
                        preferenceType = PreferenceTypes.Project;
                    }
                    else
                    {
                        preferenceType = PreferenceTypes.Global;
                    }
                    if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.RFPropductFrequency))
                    {
                        preferenceManager.SetPreferenceValue(PreferenceInfoType.RFPropductFrequency, preferenceType, value);
                    }
                    OnPropertyChanged("RfProductFrequency");
                    if (isDemoModeFrequencyOverride)
                    {
                        IsRFFrequencyDropdownEnabled = false;
                    }

                    RaisePropertyChangedEvent("IsRFProductsIncluded");
                    if (selectedProjectSettingsMode == ProjectSettingsMode.ImportedProjectSettings)
                    {
                        //Fire UI Event for sycchronization of value
                        var eventArg = new UICommunicationEventArgs(QuantumResiUICommunicationType.SelectedRFProductFrequencyChanged);
                        EventMessenger.PublishUICommunicationEvent(eventArg);
                    }
                }
            }
        }

        public bool ShowRegionalSettingGroupBox
        {
            get
            {
                return true;
            }
        }

        [ValidProductTypes(ProductTypes = new[] { ProductType.QuantumResi, ProductType.StandaloneQS, ProductType.MyRoom })]
        public bool AreInternationalCurrenciesSupported 
        { 
            get 
            {
                return true;
            } 
        }

        public bool ShowDefaultView
        {
            get
            {
                // The default view requires a product matched by
                // IsQuantumOrStandAloneOrMyRoomProduct, plus either an enabled context or
                // new-project mode.
                return GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() && (IsEnabled[UIContext] || selectedProjectSettingsMode == ProjectSettingsMode.NewProjectSettings);
            }
        }

        public bool ShowCurrencySettings
        {
            get
            {
                bool showCurrencySettings = false;
                if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                {
                    // Pricing visibility comes from the selected city's country, and only for
                    // products matched by IsQuantumResiOrRadioRa3.
                    showCurrencySettings = selectedCity.LocationCityInfo.LocationStateInfo.LocationCountryInfo.ShowPricingForCountry;
                }
                return showCurrencySettings;
            }
        }

        public bool ShowRFChannelizationScheme
        {
            get
            {
                // Shown for MyRoom only, and only with the channelization feature flag on.
                return ProductType == ProductType.MyRoom && FeatureFlagType.EnableRFChannelizationScheme.IsFeatureFlagEnabled();
            }
        }

        private IList<VoltageAmperePair> AllVoltageCollection
        {
            get
            {
                // Built once from the demo list (every voltage and breaker, all in group 1) plus a
                // Not_Applicable pair, then reused for alternate choices in project properties.
                if (allVoltageCollection == null)
                {
                    allVoltageCollection = GetAllVoltageGroupsRegardlessOfLocation();
                    allVoltageCollection.Add(new VoltageAmperePair(VoltageTypes.Not_Applicable, BreakerSizeTypes.None));
                }
                return allVoltageCollection;
            }
        }
        #endregion Properties

        #region Private Functions

        /// <summary>
        /// for RMD the controls and equipment devices are defined independently
        /// hence we do not have to do explicit calls to apply updates to all equipment targets in the system
        /// </summary>
        private void UpdateDeviceToolBoxForControlsAndEquipment()
        {
            // Posted to the UI thread. Project is read when the work runs, so a switch to imported
            // mode before then skips the rebuild.
            RunOnUIThreadAsync(() =>
            {
                // this check is needed here because at startup when the project is created the
                // ProjectViewModel is not available to hook us to the IsEnabledOnQuantumProjectProperty
                if(Project != null)
                {
                    // Both toolboxes are cleared first, then rebuilt from the last saved ones or
                    // from reference data. Their bucket collections are re-announced so bound
                    // pickers refresh.
                    Project.ClearAllToolboxes();

                    DeviceToolboxModelView controlsTool = null;
                    DeviceToolboxModelView equipmentTool = null;

                    if (UseLastLoadedToolBox)
                    {
                        controlsTool = Project.GetDeviceToolboxModelView(DesignAction.DefineControls);
                        equipmentTool = Project.GetDeviceToolboxModelView(DesignAction.DefineEquipment);
                    }
                    else
                    {
                        controlsTool = Project.InitializeDeviceToolboxFromReferenceInfo(DesignAction.DefineControls);
                        equipmentTool = Project.InitializeDeviceToolboxFromReferenceInfo(DesignAction.DefineEquipment);
                    }

                    if(controlsTool != null)
                    {
                        controlsTool.OnPropertyChanged("DeviceBucketModelViewCollection");
                    }

                    if(equipmentTool != null)
                    {
                        equipmentTool.OnPropertyChanged("DeviceBucketModelViewCollection");
                    }
                }
            });
        }
        #region Private Functions

        /// <summary>
        /// Registers the event handlers for the various view models events.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnObjectSelected);
            // Mode changes are accepted only from project properties and only with a
            // ProjectSettingsMode payload. Wizard finish, reset and restart events are accepted
            // only from the wizard, and the popup-close event is subscribed with synchronize set.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProjectOptionsSettingsModeChanged, QuantumResiUICommunicationType.ProjectOptionsSettingsModeChanged, args => { return args.UIContext == QuantumResiUIContext.ProjectProperties && args.Data is ProjectSetting.ProjectSettingsMode; });
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProjectSettingsChanged, QuantumResiUICommunicationType.ProjectSettingsImported);
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnSelectedCityChanged, QuantumResiUICommunicationType.SelectedCityChanged);
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProjectWizardOpenedForOldDB, QuantumResiUICommunicationType.ProjectWizardOpenedForOldDB, null, false);
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnFinishFromProjectWizard, QuantumResiUICommunicationType.WizardFinished, args => { return args.UIContext == QuantumResiUIContext.ProjectWizard; });
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProjectPropertiesClosed, QuantumResiUICommunicationType.ProjectPropertiesPopupClosed, runOnUIThread: true);           
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnCancelFromProjectWizard, QuantumResiUICommunicationType.ProjectWizardReset, args => args.UIContext == QuantumResiUIContext.ProjectWizard);
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnRestartAfterWizardFinished, QuantumResiUICommunicationType.Restart, args => args.UIContext == QuantumResiUIContext.ProjectWizard);
        }

        private void OnObjectSelected(UIEventArgs args)
        {
            // Both checks run, so a single event can drive both a currency change and a country
            // change.
            if (args.UIContext == QuantumResiUIContext.ChangeCurrencyCode)
            {
                OnSelectedCurrencyChanged(args);
            }
            if (args.Data is LocationCountryModelView)
            {
                OnSelectedCountryChanged(args);
            }
        }

        private void OnSelectedCountryChanged(UIEventArgs eventArgs)
        {
            // Ignored until Initialize has completed.
            if (Initialized)
            {

                // Imported defaults are fully reloaded for the new country before the RF values
                // are refreshed.
                if (selectedProjectSettingsMode == ProjectSettingsMode.ImportedProjectSettings)
                {

                    InitializeProjectOption();
                    this.RaisePropertyChangedEvent("RfProductFrequency");
                    this.RaisePropertyChangedEvent("IsRFProductsIncluded");
                }
                // Non-demo projects rebuild the RF list from the new city and reset the frequency
                // to that city's value. Demo projects get the full demo list instead.
                if (!IsDemoProject)
                {
                    RFFrequencyList = GetRFFrequencyList();
                    RfProductFrequency = this.selectedCity.RFFrequency;
                    this.RaisePropertyChangedEvent("IsRFProductsIncluded");
                }
                else
                {
                    RFFrequencyList = GetRFFrequencyListForDemoMode();
                }

                this.RaisePropertyChangedEvent("ShowCurrencySettings");

                // Products not matched by IsQuantumResiOrRadioRa3 rebuild their toolboxes for the
                // new country.
                if (!ProductType.IsQuantumResiOrRadioRa3())
                {
                    UpdateDeviceToolBoxForControlsAndEquipment();
                }

                SelectDefaultMeasurementUnitForCountry();
            }
        }

        private void SelectDefaultMeasurementUnitForCountry()
        {
            // Picks Metric unless the country does not support metric, in which case US is used.
            // The preference is written before the property, so
            // ShowRestartProjectWarningOnMeasurementUnitChanged sees the two as equal; in imported
            // mode only the pending value changes.
            LocationCountryModelView locationCountry = (LocationCountryModelView)this.selectedCity.LocationStateModelView.ParentModelView;
            var defaultUnit = MeasurementUnit.Metric;
            if (!locationCountry.CountryInfo.IsMetricSystemSupported)
            {
                defaultUnit = MeasurementUnit.US;
            }
            if (selectedProjectSettingsMode != ProjectSettingsMode.ImportedProjectSettings)
            {
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.MeasurementUnit, PreferenceTypes.Project, defaultUnit);
            }
            SelectedMeasurementUnit = defaultUnit;
        }
        

        private void OnSelectedCurrencyChanged(UIEventArgs eventArgs)
        {
            // After a currency-code change, the list is re-read from the project and its first
            // entry becomes the project currency, so the project must offer at least one currency.
            if (selectedProjectSettingsMode == ProjectSettingsMode.CurrentProjectSettings)
            {
                RaisePropertyChangedEvent("CurrencyTypes");
                Project.CurrentCurrencyType = CurrencyTypes[0];
            }
        }

        /// <summary>
        /// gets the Voltage groups
        /// </summary>
        /// <param name="allBreakerSize">Breakersize list</param>
        /// <param name="groupValue">groupindex</param>
        /// <returns></returns>
        private IList<VoltageAmperePair> GetVoltageGroups(List<BreakerSizeTypes> allBreakerSize, int groupValue)
        {
            // A fixed city contributes each voltage flag in its group value, crossed with every
            // breaker. An editable city takes the union over all cities in its state and adds each
            // voltage only once. Example: a group value holding two voltage flags with three
            // breakers gives six pairs.
            VoltageTypes voltage = VoltageTypes.Not_Applicable;
            IList<VoltageAmperePair> voltageAmpereValues = new List<VoltageAmperePair>();
            if (selectedCity.Editable == false)
            {
                voltage = GetVoltageValue(selectedCity, groupValue);
                foreach (VoltageTypes v in Enum.GetValues(typeof(VoltageTypes)))
                {
                    if (v != VoltageTypes.Not_Applicable)
                    {
                        // The test (voltage & v) == v keeps each flag that the city's value
                        // contains.
                        if ((voltage & v) == v)
                        {
                            foreach (BreakerSizeTypes breakerSize in allBreakerSize)
                            {
                                VoltageAmperePair voltageAmperevoltageAmperePair = new VoltageAmperePair(v, breakerSize, groupValue);
                                voltageAmpereValues.Add(voltageAmperevoltageAmperePair);
                            }
                        }
                    }
                }
            }
            else // when user add a city, we want to get al the values f all the cities
            {
                List<VoltageTypes> allVoltages = new List<VoltageTypes>();
                foreach (LocationCityModelView city in selectedCity.LocationStateModelView.LocationCityModelViewCollection)
                {
                    voltage = GetVoltageValue(city, groupValue);

                    foreach (VoltageTypes v in Enum.GetValues(typeof(VoltageTypes)))
                    {
                        if (v != VoltageTypes.Not_Applicable && ((voltage & v) == v))
                        {
                            if (!allVoltages.Contains(v))
                            {
                                allVoltages.Add(v);
                                foreach (BreakerSizeTypes breakerSize in allBreakerSize)
                                {
                                    VoltageAmperePair voltageAmperevoltageAmperePair = new VoltageAmperePair(v, breakerSize, groupValue);
                                    voltageAmpereValues.Add(voltageAmperevoltageAmperePair);
                                }
                            }
                        }
                    }
                }
            }
            return voltageAmpereValues;
        }

        private IList<VoltageAmperePair> GetAllVoltageGroupsRegardlessOfLocation()
        {
            var allBreakerSize = GetAllBreakerSizeForDemoMode();
            return GetVoltageGroupsForDemoMode(allBreakerSize, FIRSTGROUP);
        }

        /// <summary>
        /// Group 1 reads IntlVoltGuide and group 2 reads SecondVoltage; any other id yields
        /// Not_Applicable.
        /// </summary>
        private VoltageTypes GetVoltageValue(LocationCityModelView locationCity, int groupValue)
        {
            VoltageTypes voltage = VoltageTypes.Not_Applicable;
            switch (groupValue)
            {
                case FIRSTGROUP:
                    voltage = locationCity.IntlVoltGuide;
                    break;
                case SECONDGROUP:
                    voltage = locationCity.SecondVoltage;
                    break;
            }
            return voltage;
        }

        private List<BreakerSizeTypes> GetAllBreakerSize(LocationCityModelView selectedCity)
        {
            // For a fixed city, returns the breaker flags in its IntlBreakerSize. For an editable
            // city, returns the union over its state's cities without duplicates. Not_Specified is
            // always left out.
            List<BreakerSizeTypes> allBreakerSize = new List<BreakerSizeTypes>();
            if (selectedCity.Editable == false)
            {
                foreach (BreakerSizeTypes breakerSize in Enum.GetValues(typeof(BreakerSizeTypes)))
                {
                    if (breakerSize != BreakerSizeTypes.None && (selectedCity.IntlBreakerSize & breakerSize) == breakerSize)
                    {
                        allBreakerSize.Add(breakerSize);
                    }
                }
            }
            else
            {
                foreach (LocationCityModelView city in selectedCity.LocationStateModelView.LocationCityModelViewCollection)
                {
                    foreach (BreakerSizeTypes breakerSize in Enum.GetValues(typeof(BreakerSizeTypes)))
                    {
                        if (breakerSize != BreakerSizeTypes.None && ((city.IntlBreakerSize & breakerSize) == breakerSize) && !allBreakerSize.Contains(breakerSize))
                        {
                            allBreakerSize.Add(breakerSize);
                        }
                    }
                }
            }
            return allBreakerSize;
        }

        /// <summary>
        /// gets the selected city
        /// </summary>
        /// <returns>LocationCityModelView</returns>
        private LocationCityModelView GetCity()
        {
            // Starts from the default city's name. In imported mode with both preferences set, it
            // looks the city up by invariant name in the stored state;
            // ImportedProjectDefaultCountryId is read as a state id here. If that name is missing,
            // the location data is initialized and the lookup retried, so the result can still be
            // null.
            LocationCityModelView locationCity = null;
            string selectedCityName = LocationCity.Fetch(defaultLocationCityId).Name;
            PreferenceDomainObjectBase cityTypeDomainBase = preferenceManager.GetGlobalPreference(PreferenceInfoType.ImportedProjectDefaultCountryId);
            PreferenceDomainObjectBase cityDomainBase = preferenceManager.GetGlobalPreference(PreferenceInfoType.ImportedProjectDefaultCountry);
            if (selectedProjectSettingsMode == ProjectSettingsMode.ImportedProjectSettings && cityTypeDomainBase != null && cityDomainBase != null)
            {
                uint stateID = (uint)Convert.ToUInt32(cityTypeDomainBase.PreferenceValue);
                selectedCityName = cityDomainBase.PreferenceValue.ToString();
                var CityModelView = ModelViewCache.GetModelView<LocationStateModelView>(LocationState.FetchFromIdOrDefault(stateID)).LocationCityModelViewCollection;
                bool isSelectedCityNameExist = CityModelView.Any(city => city.InvariantCultureName == selectedCityName);
                if (!isSelectedCityNameExist)
                {
                    //At initial not imported, the Project is only creat at project settings, therefore the city config at project is not be initialized.
                    DomainObjects.Project.InitializeLocationCity();
                }
                locationCity = CityModelView.FirstOrDefault(city => city.InvariantCultureName == selectedCityName);
            }
            else if (Project != null)
            {
                // For the current project, the city is found by display name in the project's
                // selected state, or created from the project when it is absent. In any other case
                // null is returned.
                var CityModelViewExplicit = Project.SelectedState.LocationCityModelViewCollection;
                selectedCityName = Project.SelectedCityName;
                locationCity = CityModelViewExplicit.FirstOrDefault(city => city.Name == selectedCityName);
                if (locationCity == null)
                {
                    locationCity = LocationCityModelView.CreateFromProject();
                }
            }
            return locationCity;
        }

        private IList<VoltageAmperePair> GetAllGroupsElement()
        {
            // Resolves the city first, because every group builder below reads selectedCity.
            selectedCity = GetCity();
            List<BreakerSizeTypes> allBreakerSize;
            List<VoltageAmperePair> VoltageAmpereValues = new List<VoltageAmperePair>();
            if (!IsDemoProject)
            {
                
                allBreakerSize = GetAllBreakerSize(selectedCity);
                firstGroup = GetVoltageGroups(allBreakerSize, FIRSTGROUP);
                secondGroup = GetVoltageGroups(allBreakerSize, SECONDGROUP);
                VoltageAmpereValues.AddRange(firstGroup);
                VoltageAmpereValues.AddRange(secondGroup);
            }
            else
            {
                // For demo projects, an enabled context offers every voltage and breaker, and
                // otherwise only the stored pair. secondGroup is not rebuilt in this branch.
                if (IsEnabled[UIContext])
                {
                    allBreakerSize = GetAllBreakerSizeForDemoMode();
                    firstGroup = GetVoltageGroupsForDemoMode(allBreakerSize, FIRSTGROUP);
                }
                else
                {
                    firstGroup = GetVoltageGroupsForExistingDemoModeProject(FIRSTGROUP);
                }
                VoltageAmpereValues.AddRange(firstGroup);
            }
            // Every list ends with a Not_Applicable/Not_Specified pair, which the
            // alternate-voltage logic treats as a special case.
            VoltageAmpereValues.Add(new VoltageAmperePair(VoltageTypes.Not_Applicable, BreakerSizeTypes.None));

            return VoltageAmpereValues;
        }

        private IList<RFFrequencyType> GetRFFrequencyList()
        {
            // For a fixed city, returns each frequency flag contained in its RFFrequency. For an
            // editable city, returns the union over every city of every state in the country, and
            // each flag found is also ORed into the editable city's own RFFrequency, so later
            // reads of that city see the combined value.
            selectedCity = GetCity();
            rfFrequencyList = new List<RFFrequencyType>();
            if (selectedCity.Editable == false)
            {
                foreach (RFFrequencyType rfFrequency in Enum.GetValues(typeof(RFFrequencyType)))
                {
                    if ((selectedCity.RFFrequency & rfFrequency) == rfFrequency)
                    {
                        rfFrequencyList.Add(rfFrequency);
                    }
                }
            }
            else
            {
                foreach (LocationStateModelView location in ((LocationCountryModelView)selectedCity.LocationStateModelView.ParentModelView).LocationStateModelViewCollection)
                {
                    foreach (LocationCityModelView city in location.LocationCityModelViewCollection)
                    {
                        foreach (RFFrequencyType rfFrequency in Enum.GetValues(typeof(RFFrequencyType)))
                        {
                            if ((city.RFFrequency & rfFrequency) == rfFrequency)
                            {
                                selectedCity.RFFrequency = rfFrequency | selectedCity.RFFrequency;
                                if (!rfFrequencyList.Contains(rfFrequency))
                                {
                                    rfFrequencyList.Add(rfFrequency);
                                }
                            }
                        }
                    }
                }
            }
            return rfFrequencyList;
        }

        /// <summary>
        /// gets the volage & amperage element
        /// </summary>
        /// <param name="group">groupelement list</param>
        /// <param name="selectedElement">element to be modified</param>
        /// <returns>Element as VoltageAmperePair</returns>
        private VoltageAmperePair ChangeSelected(List<VoltageAmperePair> group, VoltageAmperePair selectedElement, int groupvalue)
        {
            VoltageAmperePair element = selectedElement;
            if (group.Contains(selectedElement))
            {
                if (groupvalue == FIRSTGROUP)
                {
                    element = secondGroup[0];
                }
                else
                {
                    element = firstGroup[0];
                }
            }
            return element;
        }

        /// <summary>
        /// Demo projects default to the Not_Specified placeholder; other projects take the stored
        /// or project pair and pass it through FilterCommonVoltage.
        /// </summary>
        private VoltageAmperePair GetDefaultMostCommonVoltage()
        {
            if (IsDemoProject)
            {
                return VoltageAmpereCollection.FirstOrDefault(v => v.Voltage == VoltageTypes.Not_Specified);
            }
            VoltageTypes mostCommonVoltage;
            BreakerSizeTypes mostCommonAmperage;

            GetMostCommonVoltageCommonAmperage(out mostCommonVoltage, out mostCommonAmperage);

            return FilterCommonVoltage(mostCommonVoltage, mostCommonAmperage);
        }

        private VoltageAmperePair FilterCommonVoltage(VoltageTypes mostCommonVoltage, BreakerSizeTypes mostCommonAmperage)
        {
            // For products matched by IsQuantumResiOrRadioRa3, an exact match wins, and a
            // Not_Applicable voltage looks for VAC_277 with TwentyAmperage instead. Otherwise, or with no
            // match, the exact pair is tried excluding the Not_Applicable/Not_Specified
            // combination, then the country's most common pair, then the first group's first pair.
            // An empty first group yields null.
            if(ProductType.IsQuantumResiOrRadioRa3())
            {
                IList<VoltageAmperePair> voltageAmperePairRA3Filter;

                if (mostCommonVoltage != VoltageTypes.Not_Applicable)
                {
                    voltageAmperePairRA3Filter = VoltageAmpereCollection.Where(p => p != null && p.Voltage == mostCommonVoltage && p.Breaker == mostCommonAmperage).ToList();
                  
                }
                else // IN CVB Case.
                {
                    voltageAmperePairRA3Filter = VoltageAmpereCollection.Where(p => p != null && p.Voltage == VoltageTypes.TwoHundredSeventySevenVolts && p.Breaker == BreakerSizeTypes.TwentyAmperage).ToList();

                }

                if (voltageAmperePairRA3Filter.Count > 0)
                {
                    return voltageAmperePairRA3Filter[0];
                }
            }
            
            if (firstGroup.Count != 0)
            {
                IList<VoltageAmperePair> voltageAmperePairMostCommonFilter = VoltageAmpereCollection.Where(v => v != null && v.Voltage == mostCommonVoltage && v.Breaker == mostCommonAmperage
                                                                        && !(mostCommonVoltage == VoltageTypes.Not_Applicable && mostCommonAmperage == BreakerSizeTypes.None)).ToList();
                if (voltageAmperePairMostCommonFilter.Count > 0)
                {
                    return voltageAmperePairMostCommonFilter[0];
                }
                else
                {
                    LocationCountryInfo country = (this.selectedCity.LocationStateModelView.ParentModelView as LocationCountryModelView).CountryInfo;
                    VoltageTypes selectedCountryVoltage = LocationVoltageAmperageInfo.Instance.GetMostCommonVoltageForLocation(country);
                    BreakerSizeTypes selectedCountryAmperage = LocationVoltageAmperageInfo.Instance.GetMostCommonAmperageForLocation(country);
                    IList<VoltageAmperePair> voltageAmperePairCountryCommonFilter =  VoltageAmpereCollection.Where(p => p != null && !((p.Voltage == VoltageTypes.Not_Applicable && p.Breaker == BreakerSizeTypes.None)) && p.Voltage == selectedCountryVoltage && p.Breaker == selectedCountryAmperage).ToList();
                    if (voltageAmperePairCountryCommonFilter.Count > 0)
                    {
                        return voltageAmperePairCountryCommonFilter[0];
                    }
                }


                   return firstGroup[0];
            }
            return null;
        }

        private void GetMostCommonVoltageCommonAmperage(out VoltageTypes mostCommonVoltage, out BreakerSizeTypes mostCommonAmperage)
        {
            // Defaults are VAC_277 with FifteenAmperage. They are kept when imported mode lacks either
            // preference, because Project is null there.
            mostCommonVoltage = VoltageTypes.TwoHundredSeventySevenVolts;
            mostCommonAmperage = BreakerSizeTypes.FifteenAmperage;
      
            PreferenceDomainObjectBase voltageTypeDomainBase = preferenceManager.GetGlobalPreference(PreferenceInfoType.MostCommonVoltage);
            PreferenceDomainObjectBase breakerTypeDomainBase = preferenceManager.GetGlobalPreference(PreferenceInfoType.MostCommonAmperage);

            if (selectedProjectSettingsMode == ProjectSettingsMode.ImportedProjectSettings && voltageTypeDomainBase != null && breakerTypeDomainBase != null)
            {
                mostCommonVoltage = (VoltageTypes)voltageTypeDomainBase.PreferenceValue;
                mostCommonAmperage = (BreakerSizeTypes)breakerTypeDomainBase.PreferenceValue;
            }
            else if (Project != null)
            {
                mostCommonVoltage = Project.MostCommonVoltage;
                mostCommonAmperage = Project.MostCommonAmperage;
            }
        }

        private VoltageAmperePair GetDefaultAlternateVoltage()
        {
            // Picks the alternate from imported preferences or from the project, or uses
            // Not_Applicable when neither exists, then matches it against the candidate list. For
            // products matched by IsQuantumOrStandAloneOrMyRoomProduct, a Not_Applicable alternate
            // is replaced by the other group's pair with the most common breaker.
            VoltageTypes alternateVoltage;
            BreakerSizeTypes alternateAmperage;
            PreferenceDomainObjectBase voltageTypeDomainBase = preferenceManager.GetGlobalPreference(PreferenceInfoType.AlternateVoltage);
            PreferenceDomainObjectBase breakerTypeDomainBase = preferenceManager.GetGlobalPreference(PreferenceInfoType.AlternateAmperage);

            IList<VoltageAmperePair> voltageAmperePairs;
            if (selectedProjectSettingsMode == ProjectSettingsMode.ImportedProjectSettings && voltageTypeDomainBase != null && breakerTypeDomainBase != null)
            {
                alternateVoltage = (VoltageTypes)voltageTypeDomainBase.PreferenceValue;
                alternateAmperage = (BreakerSizeTypes)breakerTypeDomainBase.PreferenceValue;
                if (alternateVoltage == VoltageTypes.Not_Applicable && GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                {
                    VoltageAmperePair alternateAmp = GetVoltageFromOtherGroup(selectedMostCommonVoltage);
                    if (alternateAmp != null)
                    {
                        alternateVoltage = alternateAmp.Voltage;
                        alternateAmperage = alternateAmp.Breaker;
                    }
                }
                // For non-retail projects, or with no project, moving into the country with id 29
                // from a different remembered country forces VAC_415 with TwentyAmperage. oldCountryId is
                // then updated, so the override fires only on that transition.
                if (ProjectModelView.IsProjectNull || ProjectModelView.GetInstance.ProjectType != ProjectType.Retail)
                {
                    var selectedCountryId = GetSelectedCountryForProjectSetting();

                    if (oldCountryId.HasValue && oldCountryId.Value != 29 && selectedCity != null && this.selectedCity.LocationStateModelView.LocationStateInfo.LocationCountryInfo.Id == 29)
                    {
                        alternateVoltage = VoltageTypes.VAC_415;
                        alternateAmperage = BreakerSizeTypes.TwentyAmperage;
                    }

                    oldCountryId = selectedCountryId;
                }
            }
            else if (Project != null)
            {
                alternateVoltage = Project.AlternateVoltage;
                alternateAmperage = Project.AlternateAmperage;
                if (alternateVoltage == VoltageTypes.Not_Applicable && GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                {
                    VoltageAmperePair alternateAmp = GetVoltageFromOtherGroup(selectedMostCommonVoltage);
                    if (alternateAmp != null)
                    {
                        alternateVoltage = alternateAmp.Voltage;
                        alternateAmperage = alternateAmp.Breaker;
                    }
                }
                // For the current project, the same pair is forced when the stored country differs
                // from 29 and the city's country is 29. A missing preference gives 0, which counts
                // as different.
                if (GetSelectedCountryForProjectSetting() != 29 && selectedCity != null && this.selectedCity.LocationStateModelView.LocationStateInfo.LocationCountryInfo.Id == 29)
                {
                    alternateVoltage = VoltageTypes.VAC_415;
                    alternateAmperage = BreakerSizeTypes.TwentyAmperage;
                }
            }
            else
            {
                alternateVoltage = VoltageTypes.Not_Applicable;
                alternateAmperage = BreakerSizeTypes.None;
            }
            // In project properties with a project, the candidates are every voltage except the
            // most common one; elsewhere they are the city's collection.
            if (!ShouldShowAllVoltages())
            {
                voltageAmperePairs = VoltageAmpereCollection;
            }
            else
            {
                var allAlternateVoltage = GetAllAlternateVoltage();
                voltageAmperePairs = allAlternateVoltage;
            }
            var voltageAmperePairOtherGroupFilter = voltageAmperePairs.Where(v => v != null && v.Voltage == alternateVoltage && v.Breaker == alternateAmperage).ToList();
            // A match with the same voltage as the most common pair is swapped for the other
            // group's pair with the same breaker. Without a match, the country's alternate pair is
            // tried, then the second group's first pair; an empty second group gives null.
            if (voltageAmperePairOtherGroupFilter.Count > 0)
            {
                // If both the Most common and alternate voltage are the same
                if (this.SelectedMostCommonVoltage.Voltage == voltageAmperePairOtherGroupFilter[0].Voltage)
                {
                    return GetVoltageFromOtherGroup(selectedMostCommonVoltage);
                }
                return voltageAmperePairOtherGroupFilter[0];
            }
            if (secondGroup.Count > 0)
            {
             LocationCountryInfo country =  (this.selectedCity.LocationStateModelView.ParentModelView as LocationCountryModelView).CountryInfo;
            IList<VoltageAmperePair> voltageAmperePairCountryCommonFilter = VoltageAmpereCollection.Where(p => p != null && p.Voltage == LocationVoltageAmperageInfo.Instance.GetAlternateVoltageForLocation(country) && p.Breaker == LocationVoltageAmperageInfo.Instance.GetAlternateAmperageForLocation(country)).ToList();
                if (voltageAmperePairCountryCommonFilter.Count > 0)
                {
                    return voltageAmperePairCountryCommonFilter[0];
                }

                return  secondGroup[0];
        
            }
            return null;
        }

        private uint GetSelectedCountryForProjectSetting()
        {
            PreferenceDomainObjectBase lastSelectedCountryPreference = null;
            // Returns 0 when the preference is absent. The preference holds a state id, parsed
            // with invariant culture, which is then mapped to its country.
            uint countryId = 0;
            if (selectedProjectSettingsMode == ProjectSettingsMode.ImportedProjectSettings)
            {
                lastSelectedCountryPreference = preferenceManager.GetGlobalPreference(PreferenceInfoType.ImportedProjectDefaultCountryId);
            }
            else
            {
                lastSelectedCountryPreference = preferenceManager.GetProjectPreference(PreferenceInfoType.ImportedProjectDefaultCountryId);
            }
            if (lastSelectedCountryPreference != null)
            {
                //Get last selected Value
                //get the state
                LocationState locationState = LocationState.FetchFromIdOrDefault(Convert.ToUInt32(lastSelectedCountryPreference.PreferenceValue, NumberFormatInfo.InvariantInfo));
                //get the country
                countryId = locationState.LocationCountry.Id;
            }
            return countryId;
        }

        private void SetDefualtTransformerType()
        {
            List<TransformerPlugModelDetail> plugs = selectedCity.TransformerPlugs;
            // An editable city without plugs borrows the plugs of the first city in its state.
            // These are set through fields, so no project or preference write happens.
            if (plugs.Count == 0 && selectedCity.Editable)
            {
                transformerPlugs = selectedCity.LocationStateModelView.LocationCityModelViewCollection[0].TransformerPlugs.Select(p => p.TransformerType).ToList();
                transformerPlug = TransformerPlugs[0];
                RaisePropertyChangedEvent("TransformerPlugs");
                RaisePropertyChangedEvent("TransformerPlug");
            }
            else
            {
                // Otherwise the stored default plug is kept if the city offers it, and the city's
                // first plug is used if not; the setter then writes the project and preference.
                // The city must offer at least one plug in this branch.
                PreferenceDomainObjectBase plugTypeDomainBase = null;
                if (selectedProjectSettingsMode == ProjectSettingsMode.ImportedProjectSettings)
                {
                    plugTypeDomainBase = preferenceManager.GetGlobalPreference(PreferenceInfoType.ProjectOption_TransformerPlugType);
                }
                else
                {
                    plugTypeDomainBase = preferenceManager.GetProjectPreference(PreferenceInfoType.ProjectOption_TransformerPlugType);
                }
                if (plugTypeDomainBase != null)
                {
                    var transformerType = (TransformerType)plugTypeDomainBase.PreferenceValue;
                    if (plugs.Any(plug => plug.TransformerType == transformerType))
                    {
                        TransformerPlug = plugs.First(plug => plug.TransformerType == transformerType).TransformerType;
                    }
                    else
                    {
                        TransformerPlug = plugs[0].TransformerType;
                    }
                }
                else
                {
                    TransformerPlug = plugs[0].TransformerType;
                }
            }
        }

        private void SetAlternateVoltage()
        {
            // Demo projects clear the alternate. Current-project mode writes
            // Not_Applicable/Not_Specified to the project and returns without touching the field
            // or the preferences; imported mode resets the Global preferences instead.
            if (!IsDemoProject)
            {
                SetAlternateVoltage(GetDefaultAlternateVoltage());
            }
            else
            {
                PreferenceTypes preferenceType;
                if (selectedProjectSettingsMode == ProjectSettingsMode.ImportedProjectSettings)
                {
                    preferenceType = PreferenceTypes.Global;
                }
                else
                {
                    preferenceType = PreferenceTypes.Project;
                    Project.AlternateVoltage = VoltageTypes.Not_Applicable;
                    Project.AlternateAmperage = BreakerSizeTypes.None;
                    return;
                }

                if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.AlternateVoltage))
                {
                    preferenceManager.SetPreferenceValue(PreferenceInfoType.AlternateVoltage, preferenceType, VoltageTypes.Not_Applicable);
                }
                if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.AlternateAmperage))
                {
                    preferenceManager.SetPreferenceValue(PreferenceInfoType.AlternateAmperage, preferenceType, BreakerSizeTypes.None);
                }
            }
        }

        private void SetMostCommonVoltage(VoltageAmperePair volategeAmperepair)
        {
            // Unchanged pairs do nothing. A pair writes its voltage and breaker to the project
            // (current-project mode) and to any existing preferences under the mode's type. Null
            // writes Not_Applicable to the project or to the Global preference.
            // SelectedVoltageChanged is published after the writes.
            if (selectedMostCommonVoltage != volategeAmperepair)
            {
                var eventArg = new UICommunicationEventArgs(QuantumResiUICommunicationType.SelectedVoltageChanged);
                selectedMostCommonVoltage = volategeAmperepair;

                if (selectedMostCommonVoltage != null)
                {
                    PreferenceTypes preferenceType;
                    if (selectedProjectSettingsMode == ProjectSettingsMode.ImportedProjectSettings)
                    {
                        preferenceType = PreferenceTypes.Global;
                    }
                    else
                    {
                        preferenceType = PreferenceTypes.Project;
                        Project.MostCommonVoltage = selectedMostCommonVoltage.Voltage;
                        Project.MostCommonAmperage = selectedMostCommonVoltage.Breaker;
                    }

                    if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.MostCommonVoltage))
                    {
                        preferenceManager.SetPreferenceValue(PreferenceInfoType.MostCommonVoltage, preferenceType, selectedMostCommonVoltage.Voltage);
                    }
                    if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.MostCommonAmperage))
                    {
                        preferenceManager.SetPreferenceValue(PreferenceInfoType.MostCommonAmperage, preferenceType, selectedMostCommonVoltage.Breaker);
                    }
                }
                else
                {
                    if (selectedProjectSettingsMode == ProjectSettingsMode.CurrentProjectSettings)
                    {
                        Project.MostCommonVoltage = VoltageTypes.Not_Applicable;
                    }
                    else if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.MostCommonVoltage))
                    {
                        preferenceManager.SetPreferenceValue(PreferenceInfoType.MostCommonVoltage, PreferenceTypes.Global, VoltageTypes.Not_Applicable);
                    }

                }
                EventMessenger.PublishUICommunicationEvent(eventArg);
                RaisePropertyChangedEvent("SelectedMostCommonVoltage");
            }
        }

        private void SetCommonVoltage()
        {
            VoltageAmpereCollection = GetAllGroupsElement();
            // The main list shows every pair except those whose voltage value is zero, grouped by
            // GroupID. The most common pair is chosen only after VoltageAmpereCollection is
            // replaced, since the default lookup reads it.
            mainVoltageAmpereCollectionView = CollectionViewSource.GetDefaultView(VoltageAmpereCollection.Where(x => (int)x.Voltage != 0));
            if(mainVoltageAmpereCollectionView != null)
            {
                mainVoltageAmpereCollectionView.GroupDescriptions.Add(new PropertyGroupDescription("GroupID"));
            }
            RaisePropertyChangedEvent("MainVoltageAmpereCollectionView");
            SetMostCommonVoltage(GetDefaultMostCommonVoltage());
            RefreshAlternateVoltage();
        }

        private bool ShouldShowAllVoltages()
        {
            // Only project properties with a project uses the location-independent voltage list.
            return Project != null && UIContext == QuantumResiUIContext.ProjectProperties;
        }

        private List<VoltageAmperePair> GetAllAlternateVoltage()
        {
            return AllVoltageCollection.Where(v => v.Voltage != SelectedMostCommonVoltage.Voltage).ToList();
        }

        /// <summary>
        /// Refresh the AlternateVoltage Combobox based on the SelectedCommonVoltage
        /// </summary>
        private void RefreshAlternateVoltage()
        {
            if (SelectedMostCommonVoltage != null)
            {
                IList<VoltageAmperePair> alternateVoltages;
                if (ShouldShowAllVoltages())
                {
                    alternateVoltages = GetAllAlternateVoltage();
                }
                else
                {
                    // Otherwise the alternate list holds every pair outside the most common pair's
                    // group, so the two choices never come from the same group.
                    alternateVoltages = voltageAmpereCollection.Where(v => v.GroupID != SelectedMostCommonVoltage.GroupID).ToList();
                }
                
                // A new list means a new default view each time, so grouping is added to a fresh
                // view rather than stacked on an old one.
                voltageAmpereCollectionView = CollectionViewSource.GetDefaultView(alternateVoltages);
                if(voltageAmpereCollectionView != null)
                {
                    voltageAmpereCollectionView.GroupDescriptions.Add(new PropertyGroupDescription("GroupID"));
                }
                RaisePropertyChangedEvent("VoltageAmpereCollectionView");
            }
        }

        private void SetRFFrequencies()
        {
            if (!IsDemoProject)
            {
                RFFrequencyList = GetRFFrequencyList();
            }
            else
            {
                // Demo projects get the full demo list or the existing-demo list, and the
                // frequency is then reset to None.
                if (IsEnabled[UIContext])
                {
                    RFFrequencyList = GetRFFrequencyListForDemoMode();
                }
                else
                {
                    RFFrequencyList = GetRFFrequencyListForExistingDemoModeProject();
                }
                RfProductFrequency = RFFrequencyType.None;
            }
        }

        private void ReFilterModelsAndResetDeviceBucket()
        {
            // Only a demo project with its demo options shown triggers the reload.
            if (IsDemoProject && IsDemoModeAvailable)
            {
                ReloadChacheAndFilterDevice();
            }
        }

        private void ReloadChacheAndFilterDevice()
        {
            // Runs only when the context is not enabled. It clears the cached model and family
            // data, refilters models by location, RF and voltage, and asks the device picker to
            // reload.
            if (IsEnabled != null && !IsEnabled[UIContext])
            {
                DomainObjects.Project.ClearModelInfoCachedData();
                Singleton<FamilyCategoryInfoModelViewCollectionCache>.Instance.Clear();
                ProjectModelView.GetInstance.FilterModelInfosWithLocationRFFrequencyAndVoltage();
                var eventArg = new UICommunicationEventArgs(QuantumResiUICommunicationType.ReLoadDevicePicker);
                EventMessenger.PublishUICommunicationEvent(eventArg);
            }
        }

        /// <summary>
        /// Sets the alternate voltage.
        /// </summary>
        /// <param name="volategeAmperepair">The volategeAmperepair.</param>
        private void SetAlternateVoltage(VoltageAmperePair volategeAmperepair)
        {
            // Mirrors SetMostCommonVoltage. On null, current-project mode writes
            // Not_Applicable/Not_Specified to the project, while imported mode resets only the
            // voltage preference, not the breaker preference.
            if (selectedAlternateVoltage != volategeAmperepair)
            {
                selectedAlternateVoltage = volategeAmperepair;
                if (selectedAlternateVoltage != null)
                {
                    PreferenceTypes preferenceType = PreferenceTypes.Project;
                    if (selectedProjectSettingsMode == ProjectSettingsMode.ImportedProjectSettings)
                    {
                        preferenceType = PreferenceTypes.Global;
                    }
                    else
                    {
                        preferenceType = PreferenceTypes.Project;
                        Project.AlternateVoltage = selectedAlternateVoltage.Voltage;
                        Project.AlternateAmperage = selectedAlternateVoltage.Breaker;
                    }

                    if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.AlternateVoltage))
                    {
                        preferenceManager.SetPreferenceValue(PreferenceInfoType.AlternateVoltage, preferenceType, selectedAlternateVoltage.Voltage);
                    }
                    if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.AlternateAmperage))
                    {
                        preferenceManager.SetPreferenceValue(PreferenceInfoType.AlternateAmperage, preferenceType, selectedAlternateVoltage.Breaker);
                    }
                }
                else
                {
                    if (selectedProjectSettingsMode == ProjectSettingsMode.CurrentProjectSettings)
                    {
                        Project.AlternateVoltage = VoltageTypes.Not_Applicable;
                        Project.AlternateAmperage = BreakerSizeTypes.None;
                    }
                    else if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.AlternateVoltage))
                    {
                        preferenceManager.SetPreferenceValue(PreferenceInfoType.AlternateVoltage, PreferenceTypes.Global, VoltageTypes.Not_Applicable);
                    }
                }
                var eventArg = new UICommunicationEventArgs(QuantumResiUICommunicationType.SelectedAlternateVoltageChanged);
                EventMessenger.PublishUICommunicationEvent(eventArg);
                RaisePropertyChangedEvent("SelectedAlternateVoltage");
            }
        }

        /// <summary>
        /// A pair in the first group maps into the second group, and any other pair maps into the
        /// first, using the first pair whose breaker name matches. Example: a group 1 pair with
        /// TwentyAmperage returns the first group 2 pair with TwentyAmperage, or null if there is none.
        /// </summary>
        private VoltageAmperePair GetVoltageFromOtherGroup(VoltageAmperePair voltageAmperePair)
        {
            VoltageAmperePair convertedVoltage = null;
            int currentGroupValue;

            if (firstGroup.Contains(voltageAmperePair))
            {
                currentGroupValue = SECONDGROUP;
            }
            else
            {
                currentGroupValue = FIRSTGROUP;
            }

            switch (currentGroupValue)
            {
                case FIRSTGROUP:
                    if (firstGroup.Count > 0)
                    {
                        convertedVoltage = firstGroup.FirstOrDefault(pair => pair.Breaker.ToString() == voltageAmperePair.Breaker.ToString());
                    }
                    break;
                case SECONDGROUP:
                    if (secondGroup.Count > 0)
                    {
                        convertedVoltage = secondGroup.FirstOrDefault(pair => pair.Breaker.ToString() == voltageAmperePair.Breaker.ToString());
                    }
                    break;
            }
            return convertedVoltage;
        }

        private bool IsVoltageAmperePairValuesInSameGroup(VoltageAmperePair voltageAmperePair1, VoltageAmperePair voltageAmperePair2)
        {
            // Returns true when the first pair sits in a group that the second does not, with
            // neither being Not_Applicable. Demo projects never report a crossing.
            if (!IsDemoProject)
            {
                if (firstGroup.Contains(voltageAmperePair1) && !firstGroup.Contains(voltageAmperePair2))
                {
                    if (voltageAmperePair2.Voltage != VoltageTypes.Not_Applicable && voltageAmperePair1.Voltage != VoltageTypes.Not_Applicable)
                    {
                        return true;
                    }
                }
                if (secondGroup.Contains(voltageAmperePair1) && !secondGroup.Contains(voltageAmperePair2))
                {
                    if (voltageAmperePair2.Voltage != VoltageTypes.Not_Applicable && voltageAmperePair1.Voltage != VoltageTypes.Not_Applicable)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private void InitializeUIProperties()
        {
            // The alternate starts disabled until UpdateAlternateVoltageEnableState runs at the
            // end of loading. The dropdowns are editable only for non-demo projects in an enabled
            // context or in imported mode.
            IsAlternateVoltageEnable = false;

            if (IsDemoProject)
            {
                IsVoltageDropdownEnabled = false;
                IsRFFrequencyDropdownEnabled = false;
            }
            else
            {
                if (IsEnabled[UIContext] || selectedProjectSettingsMode == ProjectSettingsMode.ImportedProjectSettings)
                {
                    IsVoltageDropdownEnabled = true;
                    IsRFFrequencyDropdownEnabled = true;
                }
                else
                {
                    IsVoltageDropdownEnabled = false;
                    IsRFFrequencyDropdownEnabled = false;
                }
            }
        }

        private void UpdateAlternateVoltageEnableState()
        {
            // Enabled only for non-demo projects with a second group, and only when the voltage
            // dropdown is editable or the alternate is currently Not_Applicable.
            if (!IsDemoProject && secondGroup.Count > 0)
            {
                if (IsVoltageDropdownEnabled || selectedAlternateVoltage?.Voltage == VoltageTypes.Not_Applicable)
                {
                    IsAlternateVoltageEnable = true;
                    return;
                }
            }
            IsAlternateVoltageEnable = false;
        }

        private void SetupUIProperties()
        {
            UpdateAlternateVoltageEnableState();

            // The demo checkbox is locked only for a demo current project in a non-editable
            // context.
            if (IsEnabled[UIContext] == false && selectedProjectSettingsMode == ProjectSettingsMode.CurrentProjectSettings
                && IsDemoProject)
            {
                IsDemoModeCheckboxEnabled = false;
            }
            else
            {
                IsDemoModeCheckboxEnabled = true;
            }
        }

        private void SetLineFrequency()
        {
            // An editable city takes the line frequency of the first city in its state.
            if (!selectedCity.Editable)
            {
                LineFrequency = selectedCity.Frequency;
            }
            else
            {
                LineFrequency = selectedCity.LocationStateModelView.LocationCityModelViewCollection[0].Frequency;
            }
        }

        private void ChangeCurrency(object args)
        {
            // Opens the currency code view as a modal dialog with a localized title.
            DialogHandle showDialogArgs = PrepareDialog("ChangeCurrencyCodeView");
            ShowViewAsModalDialog(showDialogArgs, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.ChangeCurrencyDialogTitle, null));
        }

        private void OnProjectOptionsSettingsModeChanged(UIEventArgs uiEventArgs)
        {
            // The project listener is removed in either case and re-added outside imported mode,
            // so it is never attached twice. The mode is set before reloading so every getter sees
            // the new mode.
            var selectedMode = (ProjectSettingsMode)uiEventArgs.Data;
            if (selectedMode == ProjectSettingsMode.ImportedProjectSettings)
            {
                RemovePropertyChangeListener(ProjectModelView.GetInstance, ProjectModelView_PropertyChanged);
            }
            else
            {
                RemovePropertyChangeListener(ProjectModelView.GetInstance, ProjectModelView_PropertyChanged);
                AddPropertyChangeListener(ProjectModelView.GetInstance, ProjectModelView_PropertyChanged);
            }
            selectedProjectSettingsMode = selectedMode;
            ReloadProjectOptions();
        }

        private void ReloadProjectOptions()
        {
            // Rebuilds all options, shows the demo options again for demo projects, then
            // re-announces every mode-dependent property.
            InitializeProjectOption();

			if (IsDemoProject)
            {
                IsDemoModeAvailable = true;
            }
            RaisePropertyChangedEvent("TransformerPlugs");
            RaisePropertyChangedEvent("TransformerPlug");
            RaisePropertyChangedEvent("IsDemoProject");
            RaisePropertyChangedEvent("ShowTransformerPlugSettings");
            RaisePropertyChangedEvent("ShowRFFrequencyComboInDemoMode");
            RaisePropertyChangedEvent("ShowRegionalSettingGroupBox");
            RaisePropertyChangedEvent("RfProductFrequency");
            RaisePropertyChangedEvent("CanChangeTransformerPlugType");
            RaisePropertyChangedEvent("Project");
            RaisePropertyChangedEvent("TemperatureUnits");
            RaisePropertyChangedEvent("CurrencyTypes");
            RaisePropertyChangedEvent("CurrentCurrencyType");
            RaisePropertyChangedEvent("IsDemoModeAvailable");
            RaisePropertyChangedEvent("IsGuidResetOptionAvailable");
            RaisePropertyChangedEvent("ShowDefaultView");
            RaisePropertyChangedEvent("IsRFProductsIncluded");
            RaisePropertyChangedEvent("IsALCRIncluded");
            RaisePropertyChangedEvent("ShowALCRSettings");
            RaisePropertyChangedEvent("EnableCurrentProjectSettings");
            RaisePropertyChangedEvent("SelectedMeasurementUnit");
            RaisePropertyChangedEvent("ShowCurrencySettings");
            RaisePropertyChangedEvent("IsProcessorAutoFirmwareUpgradeEnabled");
            RaisePropertyChangedEvent("IsCCXDeviceAutoFirmwareUpgradeEnabled");
            RaisePropertyChangedEvent("EnableCloudSync");
            RaisePropertyChangedEvent("SelectedRFChannelizationScheme");
            
        }

        private void OnProjectSettingsChanged(UIEventArgs uiEventArgs)
        {
            ReloadProjectOptions();
        }

        private void OnSelectedCityChanged(UIEventArgs uiEventArgs)
        {
            // Plugs are refreshed on every city change; voltages and RF are refreshed only after
            // initialization.
            selectedCity = GetCity();
            TransformerPlugs = selectedCity.TransformerPlugs.Select(p => p.TransformerType).ToList();
            SetDefualtTransformerType();
            if (Initialized)
            {
                SetCommonVoltage();
                SetAlternateVoltage();
                SetRFFrequencies();
            }
            RaisePropertyChangedEvent("TransformerPlugs");
            RaisePropertyChangedEvent("TransformerPlug");
            RaisePropertyChangedEvent("ShowTransformerPlugSettings");
            RaisePropertyChangedEvent("CanChangeTransformerPlugType");
        }

        private void OnProjectWizardOpenedForOldDB(UIEventArgs eventArgs)
        {
            // Opening the wizard for an old database turns demo mode off through its setter, hides
            // the demo options and blocks the demo command until the wizard finishes.
            isOpenForOldDB = true;
            IsDemoProject = false;
            IsDemoModeAvailable = false;
            ((DelegateCommand<object>)ShowHideDemoModeOptionsCommand).RaiseCanExecuteChanged();
        }

        private void OnFinishFromProjectWizard(UICommunicationEventArgs args)
        {
            // The old-database flag is cleared first. If element 1 of the payload is true,
            // handling stops there without storing the unit or reloading.
            isOpenForOldDB = false;
            // Return on project
            if ((args.Data as object[])[1] is bool && (bool)(args.Data as object[])[1])
            {
                return;
            }

            // Imported mode stores the pending measurement unit at finish, and then all options
            // are reloaded.
            if (selectedProjectSettingsMode == ProjectSettingsMode.ImportedProjectSettings)
            {
                Singleton<PreferenceManager>.Instance.
                    SetPreferenceValue(PreferenceInfoType.MeasurementUnit, PreferenceTypes.Project, SelectedMeasurementUnit);
            }
            OnProjectSettingsChanged(args);
        }

        /// <summary>
        /// A business-rule failure either goes through the emergency-device handling, or, on the
        /// retry, is shown as an error.
        /// </summary>
        private void SetIsALCRIncluded(bool? value, bool handleBRFailure = true)
        {
            try
            {
                Project.IsELCDAvailable = value;
                RaisePropertyChangedEvent("IsALCRIncluded");
            }
            catch (PreValidationException ex)
            {
                if (handleBRFailure)
                {
                    HandleNotUseALCRInProject(ex, value);
                }
                else
                {
                    Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(ex.Message);
                }
            }
        }

        private void HandleNotUseALCRInProject(PreValidationException ex, bool? newValue)
        {
            // For the ELCD removal error, collects the devices that are not emergency controllers
            // and whose non-smart-load, emergency-capable legs use an emergency mode. A device
            // that mixes emergency and other modes stops the scan with an error. With the user's
            // consent, the collected devices become emergency controllers and the change is
            // retried once.
            if(ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.DgiELCDRemovalError)
            {
                List<DomainDeviceBase> deviceList = new List<DomainDeviceBase>();
                var devices = DomainObjects.Project.Fetch().GetRootArea().GetAllDevices().Where(d => !d.IsEmergencyController);
                foreach (DomainDeviceBase device in devices)
                {
                    var leg = device.GetSwitchLegControllers().Select(swlc => swlc.AssignedSwitchLeg).OfType<SwitchLeg>().
                        Where(swl => !swl.IsSmartLoad && swl.IsEmergencyModeSupported);

                    if (leg.Any(swl => swl.EmergencyModeType.IsEmergencyModeType()))
                    {
                        if (leg.Any(swl => !swl.EmergencyModeType.IsEmergencyModeType()))
                        {
                            Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(ex.Message);
                            deviceList.Clear();
                            break;
                        }
                        deviceList.Add(device);
                    }
                }
                if (deviceList.Any()
                    && Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowYesNo(languageManager.GetString(I18NStringKey.ELCDRemovalWarning, null), CustomDialogIcons.Question) == CustomDialogResults.Yes)
                {
                    // A PreValidationException on the retry is caught inside SetIsALCRIncluded.
                    // Other exceptions reach this catch, which restores the device flags and shows
                    // the original error.
                    try
                    {
                        deviceList.ForEach(d => UpdateEmergencyStatusForDevice(d, true));
                        SetIsALCRIncluded(newValue, false);
                        if (Project.IsELCDAvailable != newValue)
                        {
                            deviceList.ForEach(d => UpdateEmergencyStatusForDevice(d, false));
                        }
                    }
                    catch
                    {
                        deviceList.ForEach(d => UpdateEmergencyStatusForDevice(d, false));
                        Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(ex.Message);
                    }
                }
            }
            else
            {
                Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(ex.Message);
            }
        }

        private void UpdateEmergencyStatusForDevice(DomainDeviceBase device, bool isEmergency)
        {
            // Enclosure devices keep the emergency flag on their parent enclosure rather than on
            // the device.
            if (device is EnclosureDevice)
            {
                (device.BelridorParent as Enclosure).SetProperty("IsEmergencyController", isEmergency);
            }
            else
            {
                device.IsEmergencyController = isEmergency;
            }
        }

        private MeasurementUnit GetSelectedMeasurementUnit()
        {
            return (MeasurementUnit)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.MeasurementUnit, PreferenceTypes.Project);
        }

        private void OnProjectPropertiesClosed(UICommunicationEventArgs args)
        {
            // With no project, or no culture difference, the language is saved now. Otherwise a
            // restart request carries the save and revert actions. Outside imported mode, the
            // pending unit is then stored.
            if (ProjectModelView.IsProjectNull || IsRestartRequired == false)
            {
                SaveSelectedProjectLanguage();
            }
            else
            {
                var eventArg = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.Restart,
                    new object[]
                    {
                        new Action(this.SaveSelectedProjectLanguage),
                        new Action(this.RevertSelectedProjectLanguage)
                    }
                    );
                this.EventMessenger.PublishUICommunicationEvent(eventArg);
            }

            if (selectedProjectSettingsMode != ProjectSettingsMode.ImportedProjectSettings)
            {
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.MeasurementUnit, PreferenceTypes.Project, SelectedMeasurementUnit);
            }
        }

        private void OnCancelFromProjectWizard(UICommunicationEventArgs args)
        {
            // A wizard reset discards the pending language.
            RevertSelectedProjectLanguage();
        }

        private void OnRestartAfterWizardFinished(UICommunicationEventArgs args)
        {
            SaveSelectedProjectLanguage();
        }

        /// <summary>
        /// Saves the selected project language to CustomCultureInfoManager.
        /// </summary>
        private void SaveSelectedProjectLanguage()
        {
            // Applies the pending language to the culture manager.
            Singleton<CustomCultureInfoManager>.Instance.SelectedCustomCultureInfo = tempCustomCultureInfo;
        }

        /// <summary>
        /// This is needed only for ProjectWizard. When the customer clickes on Close button before opening ResiViewEditor, 
        /// the selected ProjectLanguage should be rolled back to the previously selected value. Remove this method if this obects becomes Singleton.
        /// </summary>
        private void RevertSelectedProjectLanguage()
        {
            // Setting the language to the applied culture makes IsRestartRequired false.
            SelectedProjectLanguage = Singleton<CustomCultureInfoManager>.Instance.SelectedCustomCultureInfo;
        }
        #endregion
        #endregion 

    }
}
