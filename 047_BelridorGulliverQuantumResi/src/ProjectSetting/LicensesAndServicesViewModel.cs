/*
 * Backs the licences-and-services settings dialog. Most properties read and write straight through
 * to the shared ProjectModelView or to project-scoped preferences in PreferenceManager, so the
 * view model holds little state beyond lookup tables it builds on first use. Setters write the
 * store and call PublishReportParamsChanged to flag the bill-of-materials report. The class
 * listens to its own change notifications and to the ProjectModelView's, and re-announces
 * dependent properties. Events from the QuantumLicenseManager singleton re-check which startup
 * options are allowed and correct the selection through UpdateWarrantyOptions. Initialize must run
 * before the add-on service dictionaries are read, and OnDispose detaches from the singleton that
 * the constructor subscribed to.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Reports;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting
{
    /// <summary>
    /// Most setters compare against the stored value first, so repeating a selection neither
    /// re-raises notifications nor flags the report. The TSP setters and
    /// IsAthenaDashboardServiceSelected skip that check and act on every set.
    /// </summary>
    [BelridorLogging]
    public class LicensesAndServicesViewModel : ViewModelBase
    {
        #region Private Fields

        /// <summary>
        /// Shared project model view taken from its singleton accessor. The startup and warranty
        /// choice, maintenance plan, software maintenance duration and add-on flags are stored
        /// there, not in this class.
        /// </summary>
        private ProjectModelView projectModelView;

        /// <summary>
        /// Built on the first read of StandardPackages and kept for the life of this instance.
        /// </summary>
        private Dictionary<MaintenanceAndServicePlanType, StandardPackageForBOM> standardPackages;
        /// <summary>
        /// Backing flag for IsObsoleteLicensesOptionVisible. Initialize seeds it from the licence
        /// selection without raising a change.
        /// </summary>
        private bool isObsoleteLicensesOptionVisible = false;
        /// <summary>
        /// Quantum Select state as it was when the instance was created.
        /// QuantumLicenseManager_PropertyChanged compares against it to tell a real flip from a
        /// repeated notification.
        /// </summary>
        private bool isQuantumSelectProject = QuantumLicenseManager.Instance.IsQuantumSelectProject;

        #endregion

        /// <summary>
        /// This field and the next two cache the add-on rows for one startup phase each. Each is
        /// filled on first read from addOnServiceInfosInProject and keeps the same row objects
        /// afterwards.
        /// </summary>
        private Dictionary<AddOnServiceType, AddOnServiceTypeProperty> addOnPreStartupService;

        private Dictionary<AddOnServiceType, AddOnServiceTypeProperty> addOnStartupService;

        private Dictionary<AddOnServiceType, AddOnServiceTypeProperty> addOnPostStartupService;

        /// <summary>
        /// Add-on service definitions filtered for the project's country. Set in Initialize and
        /// cleared in OnDispose.
        /// </summary>
        private List<AddOnServiceInfo> addOnServiceInfosInProject;

        /// <summary>
        /// Read-only list of the TSP plan choices, built once on first read.
        /// </summary>
        private ReadOnlyCollection<MaintenanceAndServicePlanType> tspMaintenanceAndServicePlanTypes;

        #region Constructor

        public LicensesAndServicesViewModel()
        {
            // Every property below reads through this reference, so it is taken first.
            projectModelView = ProjectModelView.GetInstance;
            // The user's licence settings are loaded into the singleton before this instance
            // subscribes, so any change notifications raised by that load do not reach
            // QuantumLicenseManager_PropertyChanged.
            QuantumLicenseManager.Instance.LoadUserSettings();
            // Through this handler the singleton keeps this instance reachable until OnDispose
            // removes it.
            QuantumLicenseManager.Instance.PropertyChanged += QuantumLicenseManager_PropertyChanged;
        }

        #endregion

        #region Public Properties

        public bool IsObsoleteLicensesOptionVisible
        {
            get
            {
                return isObsoleteLicensesOptionVisible;
            }
            set
            {
                if (isObsoleteLicensesOptionVisible != value)
                {
                    isObsoleteLicensesOptionVisible = value;
                    OnPropertyChanged(nameof(IsObsoleteLicensesOptionVisible));
                }
            }
        }

        public ReadOnlyCollection<StartupWarrantyAndDurationInfo> StartupWarrantyAndDurationTypes
        {
            get
            {
                // If the state of the project location supports remote startup, the full list is
                // offered. Otherwise the international list is offered, so the choices follow the
                // selected state.
                return SupportsRemoteStartupOption
                    ? StartupWarrantyAndDurationInfo.GetAllStartupAndWarrantyTypes
                    : StartupWarrantyAndDurationInfo.GetAllStartupAndWarrantyTypesForInternationalLocations;
            }
        }

        public StartupWarrantyAndDurationInfo SelectedStartupWarrantyAndDurationInfo
        {
            get
            {
                return projectModelView.StartupWarrantyAndDurationInfo;
            }
            set
            {
                // Null selections are dropped. This also covers the FirstOrDefault lookups
                // elsewhere in this class that find no matching startup type and so yield null.
                if (projectModelView.StartupWarrantyAndDurationInfo != value && value != null)
                {
                    // No OnPropertyChanged is raised here. The notification for this property
                    // comes from ProjectModelView_PropertyChanged when the model view reports that
                    // its StartupWarrantyAndDurationInfo changed.
                    projectModelView.StartupWarrantyAndDurationInfo = value;
                    // Runs before the plan is chosen, so training and prewire flags are already
                    // cleared for no-startup and phone-startup choices.
                    UpdateFullScopeStartupOptions();
                    // Every accepted startup choice also resets the maintenance plan, overwriting
                    // any plan the user had picked. Full-scope onsite maps to the enterprise plan,
                    // and anything else maps to priority plus.
                    if (SelectedStartupWarrantyAndDurationInfo.StartupAndWarrantyType == StartupAndWarrantyType.FullScopeOnsiteMax)
                    {
                        SelectedMaintenanceAndServicePlanType = MaintenanceAndServicePlanType.QuantumEnterpriseSystem;
                    }
                    else
                    {
                        SelectedMaintenanceAndServicePlanType = MaintenanceAndServicePlanType.QuantumPriorityPlus;
                    }
                }
            }
        }

        public MaintenanceAndServicePlanType SelectedMaintenanceAndServicePlanType
        {
            get
            {
                return projectModelView.MaintenanceAndServicePlanType;
            }
            set
            {
                if (projectModelView.MaintenanceAndServicePlanType != value)
                {
                    projectModelView.MaintenanceAndServicePlanType = value;
                    OnPropertyChanged(nameof(SelectedMaintenanceAndServicePlanType));
                    // Each accepted change flags the bill of materials. A startup change can
                    // therefore flag it more than once: through this setter, and again from
                    // ProjectModelView_PropertyChanged.
                    PublishReportParamsChanged(ReportType.BillOfMaterial);
                }
            }
        }

        /// <summary>
        /// List used to populate Service Period combo box
        /// </summary>
        public IEnumerable<int> AthenaDashBoardServicePeriodList
        {
            get
            {
                // Offers periods 1 to 10. The value 1 is also what the dashboard setter resets to
                // when the service is turned off.
                return Enumerable.Range(1, 10);
            }
        }

        /// <summary>
        /// Is Athena dashboard service selected.
        /// </summary>
        public bool IsAthenaDashboardServiceSelected
        {
            get
            {
                return QuantumLicenseManager.Instance.IsAthenaDashboardServiceSelected;
            }
            set
            {
                // The warning is informational only. The selection is stored below whether or not
                // some processor lacks an incoming connection.
                if (value)
                {
                    //Show warning if Athena dashboard is selected without incoming connection
                    var project = Project.Fetch();
                    // Walks every processor under the root area, looking for an Athena processor
                    // whose parent enclosure has no incoming Ethernet connection.
                    if (project.GetRootArea().GetAllProcessors().Any(proc => proc.IsAthenaProcessor() && !(proc.BelridorParent as Enclosure).HasIncomingEthernetConnection))
                    {
                        MessageDialogService.ShowInformation(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NoAthenaDashboardSupportConnectionWarningMessage));
                    }
                }
                else
                {
                    // Deselecting resets the service period to 1, so a later reselection starts
                    // from the first entry of AthenaDashBoardServicePeriodList.
                    QuantumLicenseManager.Instance.SelectedAthenaDashBoardServicePeriod = 1;
                }

                // With no equality check, every set stores the flag and revalidates area
                // templates. When the singleton reports the flag changed,
                // QuantumLicenseManager_PropertyChanged re-announces this property.
                QuantumLicenseManager.Instance.IsAthenaDashboardServiceSelected = value;
                //Update Area templates warning on adding Athena dashboard service
                UpdateAreaTemplateWarnings();
            }
        }

        /// <summary>
        /// Is onsite full scope startup option available
        /// </summary>
        public bool IsOnsiteFullScopeStartupOptionAvailable
        {
            // Full-scope onsite startup needs a Quantum or an Athena processor in the project.
            // UpdateFullScopeStartupOptions uses the same pair of checks to clear training and
            // prewire.
            get { return QuantumLicenseManager.Instance.IsProjectContainsQuantumProcessor || QuantumLicenseManager.Instance.DoesProjectContainAthenaProcessor; }
        }

        /// <summary>
        /// Is Training package selected for the Quantum Processor in the Project.
        /// Use Singleton<PreferenceManager>.Instance API as PreferenceTypes object is not
        /// available from Gulliver.UI.Framework.
        /// </summary>
        /// <value>true if Training package key is set, otherwise false.</value>
        public bool IsTrainingPackageSelected
        {
            get
            {
                // The preference is held as an object under the project preference scope and is
                // unboxed to bool here.
                return (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.IsTrainingPackageSelected, PreferenceTypes.Project);
            }
            set
            {
                // Compares through the getter, so setting an unchanged value neither notifies nor
                // flags the report.
                if (IsTrainingPackageSelected != value)
                {
                    Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.IsTrainingPackageSelected, PreferenceTypes.Project, value);
                    OnPropertyChanged(nameof(IsTrainingPackageSelected));
                    PublishReportParamsChanged(ReportType.BillOfMaterial);
                }
            }
        }

        /// <summary>
        /// Is remote prewire selected for the Quantum Processor in the Project.
        /// </summary>
        /// <value>true if prewire package key is set, otherwise false.</value>
        public bool IsRemotePrewireSelected
        {
            get
            {
                return (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.IsRemotePrewireSelected, PreferenceTypes.Project);
            }
            set
            {
                if (IsRemotePrewireSelected != value)
                {
                    // Stored as a project preference, so the choice travels with the project
                    // rather than with this dialog.
                    Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.IsRemotePrewireSelected, PreferenceTypes.Project, value);
                    OnPropertyChanged(nameof(IsRemotePrewireSelected));
                    
                    PublishReportParamsChanged(ReportType.BillOfMaterial);
                   
                    //Onsite prewire should not be selected at the same time as remote prewire
                    if (value)
                    {
                        // Remote and onsite prewire are exclusive. For example, set remote to true
                        // while onsite is true: remote is stored and the report flagged, then the
                        // onsite setter stores false and flags it again, and its false value does
                        // not recurse back here.
                        IsOnsitePrewireSelected = false;
                    }
                }
            }
        }

        /// <summary>
        /// Is Onsite prewire selected for the Quantum Processor in the Project.
        /// </summary>
        /// <value>true if OnsitePrewireKey key is set, otherwise false.</value>
        public bool IsOnsitePrewireSelected
        {
            get
            {
                return (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue((PreferenceInfoType.IsOnsitePrewireSelected), PreferenceTypes.Project);
            }
            set
            {
                if (IsOnsitePrewireSelected != value)
                {
                    // Uses the same project preference scope as the remote prewire and training
                    // flags.
                    Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.IsOnsitePrewireSelected, PreferenceTypes.Project, value);
                    OnPropertyChanged(nameof(IsOnsitePrewireSelected));

                    // Mirrors the rule in IsRemotePrewireSelected: only a true value clears the
                    // other flag, so unticking one option never changes the other.
                    PublishReportParamsChanged(ReportType.BillOfMaterial);                    

                    //Remote prewire should not be selected at the same time as Onsite prewire
                    if (value)
                    {   IsRemotePrewireSelected = false;                        
                    }
                }
            }
        }

        /// <summary>
        /// Software Maintenance Duration
        /// </summary>
        public uint SoftwareMaintenanceDuration
        {
            get
            {
                return projectModelView.SoftwareMaintenanceDuration;
            }
            set
            {
                if (projectModelView.SoftwareMaintenanceDuration != value)
                {
                    // Stored on the model view. QuantumLicenseManager_PropertyChanged forces this
                    // to 0 when the project stops being a Quantum Select project.
                    projectModelView.SoftwareMaintenanceDuration = value;
                    OnPropertyChanged(nameof(SoftwareMaintenanceDuration));
                    PublishReportParamsChanged(ReportType.BillOfMaterial);
                }
            }
        }

        /// <summary>
        /// AddOn Service Types Available According to the Selected Warranty, Startup, Maintenance and Service Plan
        /// </summary>
        public ReadOnlyCollection<AddOnServiceType> AddOnServiceTypes
        {
            get
            {
                // The model view supplies the available add-on types. This view model only
                // re-announces the property when the startup choice or plan changes.
                return projectModelView.AddOnServiceTypes;
            }
        }

        /// <summary>
        /// Selected AddOn Service Types According to the Selected Warranty, Startup, and Maintenance and Service Plan
        /// </summary>
        public AddOnServiceType SelectedAddOnServiceTypes
        {
            get
            {
                return projectModelView.AddOnServiceType;
            }
            private set
            {
                // The private setter raises no notification of its own. UpdateAddOnServices and
                // UpdateSelectedAddOnServices write here, and ProjectModelView_PropertyChanged
                // flags the report when the model view reports AddOnServiceType.
                if (projectModelView.AddOnServiceType != value)
                {
                    projectModelView.AddOnServiceType = value;
                }
            }
        }

        private bool SupportsRemoteStartupOption
        {
            // Read from the state chosen for the project location; decides which startup list
            // StartupWarrantyAndDurationTypes returns.
            get { return projectModelView.SelectedState.SupportsRemoteStartupOption; }
        }

        /// <summary>
        /// StandardPackages.
        /// </summary>
        public Dictionary<MaintenanceAndServicePlanType, StandardPackageForBOM> StandardPackages
        {
            get
            {
                // Define the key and frequency of each standard package in the dictionary
                if (standardPackages == null)
                {
                    // Only the four plans added below have entries. Reading any other plan through
                    // the indexer throws KeyNotFoundException. Each entry passes its response time
                    // type, two numbers and a flag to StandardPackageForBOM as they stand.
                    standardPackages = new Dictionary<MaintenanceAndServicePlanType, StandardPackageForBOM>();
                    standardPackages.Add(MaintenanceAndServicePlanType.OnDemand, new StandardPackageForBOM(ServiceResponseTimeType.NextAvailable, 0, 2, false));
                    standardPackages.Add(MaintenanceAndServicePlanType.PriorityPlus, new StandardPackageForBOM(ServiceResponseTimeType.NextAvailable, 0, 2, true));
                    standardPackages.Add(MaintenanceAndServicePlanType.PriorityPlusElite, new StandardPackageForBOM(ServiceResponseTimeType.FourHour, 1, 2, true));
                    standardPackages.Add(MaintenanceAndServicePlanType.EnterpriseSystem, new StandardPackageForBOM(ServiceResponseTimeType.TwoHour, 1, 2, true));
                }
                return standardPackages;
            }
        }

        /// <summary>
        /// Available Add On Pre Startup Service Types with properties according to the selected warranty, startup and maintenance and service plan.
        /// </summary>
        public Dictionary<AddOnServiceType, AddOnServiceTypeProperty> AddOnPreStartupService
        {
            get
            {
                // Needs Initialize to have loaded addOnServiceInfosInProject first. Querying a
                // null list throws ArgumentNullException.
                if (addOnPreStartupService == null)
                {
                    addOnPreStartupService = new Dictionary<AddOnServiceType, AddOnServiceTypeProperty>();
                    // Rows are ordered by SortOrder. Add throws ArgumentException if the filtered
                    // list holds the same service type twice in this phase.
                    foreach (AddOnServiceType key in (from addOnService in addOnServiceInfosInProject
                                                      where addOnService.AddOnServiceParentType == AddOnServiceParentType.PreStartup
                                                      orderby addOnService.SortOrder
                                                      select addOnService.AddOnServiceType))
                    {
                        AddOnServiceTypeProperty addOnServiceProperty = new AddOnServiceTypeProperty(key);
                        addOnPreStartupService.Add(key, addOnServiceProperty);
                        // Any property change on a row, such as its quantity, flags the bill of
                        // materials through QuantityChanged. The handler stays attached for the
                        // life of the dictionary.
                        addOnServiceProperty.PropertyChanged += QuantityChanged;
                    }
                }
                return addOnPreStartupService;
            }
        }

        /// <summary>
        /// Available Add On Startup Service Types with properties according to the selected warranty, startup and maintenance and service plan.
        /// </summary>
        public Dictionary<AddOnServiceType, AddOnServiceTypeProperty> AddOnStartupService
        {
            get
            {
                if (addOnStartupService == null)
                {
                    addOnStartupService = new Dictionary<AddOnServiceType, AddOnServiceTypeProperty>();
                    // Built the same way as AddOnPreStartupService, limited to startup-phase rows.
                    foreach (AddOnServiceType key in (from addOnService in addOnServiceInfosInProject
                                                      where addOnService.AddOnServiceParentType == AddOnServiceParentType.Startup
                                                      orderby addOnService.SortOrder
                                                      select addOnService.AddOnServiceType))
                    {
                        AddOnServiceTypeProperty addOnServiceProperty = new AddOnServiceTypeProperty(key);
                        addOnStartupService.Add(key, addOnServiceProperty);
                        // Startup rows share the QuantityChanged handler, so their edits flag the
                        // same report.
                        addOnServiceProperty.PropertyChanged += QuantityChanged;
                    }
                }
                return addOnStartupService;
            }
        }

        /// <summary>
        /// Available Add On Post Startup Service Types with properties according to the selected warranty, startup and maintenance and service plan.
        /// </summary>
        public Dictionary<AddOnServiceType, AddOnServiceTypeProperty> AddOnPostStartupService
        {
            get
            {
                if (addOnPostStartupService == null)
                {
                    addOnPostStartupService = new Dictionary<AddOnServiceType, AddOnServiceTypeProperty>();
                    // Built the same way as AddOnPreStartupService, limited to post-startup rows.
                    foreach (AddOnServiceType key in (from addOnService in addOnServiceInfosInProject
                                                      where addOnService.AddOnServiceParentType == AddOnServiceParentType.PostStartup
                                                      orderby addOnService.SortOrder
                                                      select addOnService.AddOnServiceType))
                    {
                        AddOnServiceTypeProperty addOnServiceProperty = new AddOnServiceTypeProperty(key);
                        addOnPostStartupService.Add(key, addOnServiceProperty);
                        // Post-startup rows share the QuantityChanged handler as well.
                        addOnServiceProperty.PropertyChanged += QuantityChanged;
                    }
                }
                return addOnPostStartupService;
            }
        }

        /// <summary>
        /// Warranty and startup options should be allowed except if QS project has Standalone devices/QS Link
        /// </summary>
        public bool IsNoStartupOptionAvailable
        {
            get 
            { 
                // When the project has an Athena processor, no-startup is allowed only for
                // international locations. Otherwise it needs a project that is not Quantum Select
                // and has no EcoSystem or Dali load on a device.
                return QuantumLicenseManager.Instance.DoesProjectContainAthenaProcessor ? Project.Fetch().IsInternationalLocation : 
                    !QuantumLicenseManager.Instance.IsQuantumSelectProject && !Project.Fetch().IsEcoSystemOrDaliLoadAddedOnDevice; 
            }
        }

        /// <summary>
        /// Is Phone Startup Option Available
        /// </summary>
        public bool IsPhoneStartupOptionAvailable
        {
            get
            {
                // Phone startup is offered when the project has Vive devices or a standalone QS
                // link.
                return QuantumLicenseManager.Instance.IsProjectContainsViveDevices || QuantumLicenseManager.Instance.IsProjectContainsStandaloneQSLink;
            }
        }

        /// <summary>
        /// Is Onsite startup options available
        /// </summary>
        public bool IsOnsiteStartupOptionAvailable
        {
            get
            {
                // Onsite startup is offered if any one of these project traits holds.
                // UpdateWarrantyOptions relies on this to pick a fallback when the current choice
                // is withdrawn.
                return QuantumLicenseManager.Instance.IsQuantumSelectProject ||
                    QuantumLicenseManager.Instance.DoesProjectContainAthenaProcessor ||
                    QuantumLicenseManager.Instance.IsProjectContainsMyRoomProcessor ||
                    QuantumLicenseManager.Instance.IsProjectContainsMyRoomPrimeLink ||
                    QuantumLicenseManager.Instance.IsProjectContainsStandaloneQSLink ||
                    QuantumLicenseManager.Instance.IsProjectContainsViveDevices;
            }
        }

        private void QuantityChanged(object sender, PropertyChangedEventArgs e)
        {
            // Raised for any property of any add-on row, so each edit marks the report once.
            PublishReportParamsChanged(ReportType.BillOfMaterial);
        }

        /// <summary>
        /// Available TSP Maintenance and Service Plan Types.
        /// </summary>
        public ReadOnlyCollection<MaintenanceAndServicePlanType> TSPMaintenanceAndServicePlanTypes
        {
            get
            {
                // None comes first so the TSP plan can be cleared. The list is built once and the
                // same instance is returned afterwards.
                if(tspMaintenanceAndServicePlanTypes == null)
                {
                    List<MaintenanceAndServicePlanType> maintenanceAndServicePlanTypes = new List<MaintenanceAndServicePlanType>()
                    {
                        MaintenanceAndServicePlanType.None,
                        MaintenanceAndServicePlanType.PriorityPlus,
                        MaintenanceAndServicePlanType.PriorityPlusElite,
                        MaintenanceAndServicePlanType.EnterpriseSystem
                    };
                    tspMaintenanceAndServicePlanTypes = maintenanceAndServicePlanTypes.AsReadOnly();
                }

                return tspMaintenanceAndServicePlanTypes;
            }
        }

        /// <summary>
        /// Provides Support for Selected TSPMaintenanceAndServicePlanType and Fires Events any changes made to the option
        /// </summary>
        public MaintenanceAndServicePlanType SelectedTSPMaintenanceAndServicePlanType
        {
            get
            {
                return (MaintenanceAndServicePlanType)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.TSPWarranty, PreferenceTypes.Project);
            }
            set
            {
                // With no equality check, re-selecting the same plan still writes the preference,
                // notifies and flags the report.
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.TSPWarranty, PreferenceTypes.Project, value);
                OnPropertyChanged(nameof(SelectedTSPMaintenanceAndServicePlanType));
                PublishReportParamsChanged(ReportType.BillOfMaterial);
            }
        }

        public ServiceResponseTimeType SelectedTSPServiceResponseTimeType
        {
            get
            {
                // Derived from the TSP plan on every read, so it has no setter.
                // LicensesAndServicesViewModel_PropertyChanged re-announces it when the plan
                // changes.
                return SelectedTSPMaintenanceAndServicePlanType.GetServiceResponseTimeType();
            }
        }

        /// <summary>
        /// Available TSP Preventive Maintenance List.
        /// </summary>
        public IEnumerable<ushort> TSPPreventiveMaintenanceVisitList
        {
            get
            {
                // Enterprise and elite plans allow 1 to 5 visits. Every other plan, None included,
                // allows 0 to 5, which is the six values from Range(0, 6).
                if (SelectedTSPMaintenanceAndServicePlanType == MaintenanceAndServicePlanType.EnterpriseSystem || SelectedTSPMaintenanceAndServicePlanType == MaintenanceAndServicePlanType.PriorityPlusElite)
                {
                    return Enumerable.Range(1, 5).Select(value => (ushort)value);
                }
                return Enumerable.Range(0, 6).Select(value => (ushort)value);
            }
        }

        /// <summary>
        /// Provides Support for Selected Annual maintenance Visits and Fires Events any changes made to the option.
        /// </summary>
        public ushort TSPAnnualMaintenanceVisit
        {
            get
            {
                return (ushort)(int)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.TSPAnnualMaintenanceVisit, PreferenceTypes.Project);
            }
            set
            {
                // No equality check here either, so UpdateTSPAnnualMaintenanceVisit always writes,
                // notifies and flags the report.
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.TSPAnnualMaintenanceVisit, PreferenceTypes.Project, value);
                OnPropertyChanged(nameof(TSPAnnualMaintenanceVisit));
                PublishReportParamsChanged(ReportType.BillOfMaterial);
            }
        }

        /// <summary>
        /// Gets values for TSP Warranty visits based on years.
        /// </summary>
        public IEnumerable<ushort> TSPNoOfYears
        {
            get
            {
                // Offers 1 to 8 years.
                return Enumerable.Range(1, 8).Select(value => (ushort)value);
            }
        }

        /// <summary>
        /// Selected TSP Warranty based on years.
        /// </summary>
        public ushort SelectedTSPNoOfYears
        {
            get
            {
                return (ushort)(int)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.TSPNoOfYearsKey, PreferenceTypes.Project);
            }
            set
            {
                // Written on every set, like the other TSP preferences.
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.TSPNoOfYearsKey, PreferenceTypes.Project, value);
                OnPropertyChanged(nameof(SelectedTSPNoOfYears));
                PublishReportParamsChanged(ReportType.BillOfMaterial);
            }
        }
        /// <summary>
        /// Update TSP Annual Maintenance Visit.
        /// </summary>
        private void UpdateTSPAnnualMaintenanceVisit()
        {
            // Resets the visit count to the lowest value that the plan's visit list allows: 0 for
            // None and PriorityPlus, 1 for elite and enterprise. For example, switching to
            // PriorityPlusElite with 3 visits selected sets the count to 1.
            switch (SelectedTSPMaintenanceAndServicePlanType)
            {
                case MaintenanceAndServicePlanType.None:
                case MaintenanceAndServicePlanType.PriorityPlus:
                    TSPAnnualMaintenanceVisit = 0;
                    break;
                case MaintenanceAndServicePlanType.PriorityPlusElite:
                case MaintenanceAndServicePlanType.EnterpriseSystem:
                    TSPAnnualMaintenanceVisit = 1;
                    break;
                // Any other plan leaves the stored visit count as it is.
                default:
                    break;
            }
        }
        #endregion

        #region Public Command Properties

        /// <summary>
        /// These commands are assigned once in ConfigureCommands, and the private setters keep the
        /// view from replacing them.
        /// </summary>
        public ICommand CloseWindowCommand { get; private set; }
        public ICommand OpenQuantumVueInformationLinkCommand { get; private set; }
        public ICommand UpdateAddOnServicesCommand { get; private set; }
        public ICommand ShowObsoleteLicenses { get; private set; }
        #endregion

        #region ViewModelBase Overrides

        public override void Initialize()
        {
            base.Initialize();
            // Filtered by the country of the project's location. The three add-on dictionaries are
            // built from this list on first read, so it must be set before the view binds to them.
            addOnServiceInfosInProject = AddOnServiceInfo.GetFilteredServiceInfos(projectModelView.LocationCityInfo.LocationStateInfo.LocationCountryInfo);
            // Routes this view model's own change notifications to a handler that re-announces
            // dependent properties and informs other UI parts.
            AddPropertyChangeListener(this, LicensesAndServicesViewModel_PropertyChanged);
            // Model view changes to the startup choice, the add-on flags or the link types flag
            // the report through ProjectModelView_PropertyChanged.
            AddPropertyChangeListener(projectModelView, ProjectModelView_PropertyChanged);
            // Bitwise test: the obsolete option shows when PersonnaPC is among the
            // selected licence flags. It is written to the field so no change is raised during
            // setup.
            isObsoleteLicensesOptionVisible = (QuantumLicenseManager.Instance.SelectedRentaTiawareLicenses & RentaTiawareLicenseType.PersonnaPC) == RentaTiawareLicenseType.PersonnaPC;
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            CloseWindowCommand = new DelegateCommand<object>(OnCloseWindowCommand);
            OpenQuantumVueInformationLinkCommand = new DelegateCommand<object>(OnOpenQuantumVueInformationLink);
            // Typed on AddOnServiceType, so the view passes the flag to toggle as the command
            // parameter.
            UpdateAddOnServicesCommand = new DelegateCommand<AddOnServiceType>(UpdateAddOnServices);
            ShowObsoleteLicenses = new DelegateCommand<object>(OnShowObsoleteLicenses);
        }

        protected override void OnDispose()
        {
            // Drops the add-on definitions. Dictionaries already built from them stay as they are.
            addOnServiceInfosInProject = null;
            base.OnDispose();
            // Detaching from the singleton lets this instance be collected and stops its handlers
            // from running after the dialog closes.
            QuantumLicenseManager.Instance.PropertyChanged -= QuantumLicenseManager_PropertyChanged;
        }

        #endregion

        #region Command Handlers

        private void OnCloseWindowCommand(object parameter)
        {
            // Closes the popup registered under this view name.
            ClosePopupView("LicensesAndServicesView");
        }

        private void OnOpenQuantumVueInformationLink(object parameter)
        {
            // The link is read from the localized string table, so each language can point to its
            // own page.
            QuantumResiUtilities.StartProcessWithURL(languageManager.GetString(I18NStringKey.QuantumVueLicenseInformationLink),
                                                     null);
        }

        private void OnShowObsoleteLicenses(object parameter)
        {
            // This command can only reveal the option. Nothing in this class hides it again.
            if (!IsObsoleteLicensesOptionVisible)
            {
                IsObsoleteLicensesOptionVisible = true;
            }
        }
        #endregion

        #region Private Functions

        /// <summary>
        /// Property Change listener for this dialog only.
        /// </summary>
        /// <param name="e">Property Change Event.</param>
        private void LicensesAndServicesViewModel_PropertyChanged(PropertyChangeEventArgs e)
        {
            // A startup change can reset the maintenance plan and changes which plans and add-ons
            // apply, so every list and selection that depends on it is re-announced.
            if (e.Value.PropertyName == nameof(SelectedStartupWarrantyAndDurationInfo))
            {
                OnPropertyChanged("MaintenanceAndServicePlanTypes");
                OnPropertyChanged(nameof(SelectedMaintenanceAndServicePlanType));
                OnPropertyChanged("PreventiveMaintenanceVisitList");
                OnPropertyChanged(nameof(AddOnServiceTypes));
                OnPropertyChanged(nameof(SelectedAddOnServiceTypes));
            }
            else if (e.Value.PropertyName == nameof(SelectedMaintenanceAndServicePlanType))
            {
                // A plan change alters the add-ons and visit choices offered, and the TSP plan
                // list is re-announced alongside them.
                OnPropertyChanged(nameof(AddOnServiceTypes));
                OnPropertyChanged("PreventiveMaintenanceVisitList");
                OnPropertyChanged(nameof(SelectedAddOnServiceTypes));
                OnPropertyChanged("MaintenanceAndServicePlanTypes");
                OnPropertyChanged(nameof(TSPMaintenanceAndServicePlanTypes));
            }
            else if (e.Value.PropertyName == nameof(SelectedTSPMaintenanceAndServicePlanType))
            {
                // A TSP plan change alters the response time and the visit range. The visit count
                // is reset to the new range's minimum before being re-announced along with the
                // years.
                OnPropertyChanged(nameof(SelectedTSPServiceResponseTimeType));
                OnPropertyChanged(nameof(TSPPreventiveMaintenanceVisitList));
                UpdateTSPAnnualMaintenanceVisit();
                OnPropertyChanged(nameof(TSPAnnualMaintenanceVisit));
                OnPropertyChanged(nameof(SelectedTSPNoOfYears));
            }

            // Published after every property change of this view model, related or not, so other
            // parts of the UI learn that the selection changed.
            UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.LicensesAndServicesSelected);
            EventMessenger.PublishUICommunicationEvent(eventArgs);
        }

        /// <summary>
        /// Property Change listener for ProjectModelView.
        /// </summary>
        /// <param name="eventArgs">Property Change Event.</param>
        private void ProjectModelView_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            // Model view changes to the startup info or the add-on flags re-announce the startup
            // selection and flag the report. This is how add-on toggles from UpdateAddOnServices
            // reach the bill of materials.
            if (eventArgs.Value.PropertyName == nameof(ProjectModelView.StartupWarrantyAndDurationInfo) ||
                eventArgs.Value.PropertyName == nameof(ProjectModelView.AddOnServiceType))
            { 
                OnPropertyChanged(nameof(SelectedStartupWarrantyAndDurationInfo));
                PublishReportParamsChanged(ReportType.BillOfMaterial);
            }

            // A change in whether QS DBI or power panel link types are in the project also affects
            // the bill of materials.
            if(eventArgs.Value.PropertyName.Equals(nameof(ProjectModelView.IsQSDbiOrPowerPanelLinkTypesInProject)))
            {
                PublishReportParamsChanged(ReportType.BillOfMaterial);
            }
        }

        private void PublishReportParamsChanged(ReportType reportType)
        {
            // Sets IsReportRefreshRequired on the matching option, then notifies the report center
            // context. One user action can call this several times, and each call repeats both
            // steps.
            ObservableCollection<ReportOption> allReportOptions = ReportOption.GetAllOptions(false);
            ReportOption reportOption = allReportOptions.FirstOrDefault(report => report.ReportType == reportType);
            if (reportOption != null)
            {
                reportOption.IsReportRefreshRequired = true;
                var eventArgs = new UICommunicationEventArgs(QuantumResiUIContext.ReportCenter, QuantumResiUICommunicationType.ReportParamsChanged);
                EventMessenger.PublishUICommunicationEvent(eventArgs);
            }
            else
            {
                // A missing report type is logged with the available option names and the
                // supported report types instead of throwing, so the setting change that triggered
                // it still stands.
                Log.LogWarning("Report Type: {ReportType} is missing from all report options: {AllReportOptions} \r\nSupported Reports: {SupportedReportTypes}",
                               reportType, string.Join(", ", allReportOptions.Select(r => r.Name)), string.Join(", ", ReportType.SupportedReportTypes.Select(r => r.Name)));

            }
        }

        /// <summary>
        /// listener for propert its changed event from the QuantumLicenseManager.
        /// </summary>
        /// <param name="sender">Object of type QuantumLicenseManager.</param>
        /// <param name="e"> Event arguments for the propertychange.</param>
        private void QuantumLicenseManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            // These licence and device changes only affect the bill of materials. The door lock
            // change counts only when a door lock licence type other than None is chosen.
            if (e.PropertyName == "SelectedRentaTiawareLicenses" ||
                e.PropertyName == "PersonnaPCUserLicenses" ||
                e.PropertyName == "MobileControlUserLicenses" ||
                e.PropertyName == "BundleLicensesIntoPackage" ||
                e.PropertyName == nameof(QuantumLicenseManager.IsQuantumVueLicenseSelected) ||
                e.PropertyName == nameof(QuantumLicenseManager.IsProjectContainsPCDesktop) ||
                e.PropertyName == nameof(QuantumLicenseManager.IsProjectContainsServer) ||
                e.PropertyName == "IsProjectContainsProcessor" ||
                (e.PropertyName == nameof(QuantumLicenseManager.Instance.IsDoorLockLicenseEnabled) && QuantumLicenseManager.Instance.SelectedDoorLockLicenseType != RentaTiawareLicenseType.None))
            {
                PublishReportParamsChanged(ReportType.BillOfMaterial);
            }

            else if (e.PropertyName == "IsViveVueLicenseSelected")
            {
                // Selecting the Vive Vue licence picks full-scope onsite startup, and clearing it
                // picks no startup. Both go through the setter, which also resets the maintenance
                // plan; a type missing from the list gives null, which the setter ignores.
                if (QuantumLicenseManager.Instance.IsViveVueLicenseSelected)
                {
                    SelectedStartupWarrantyAndDurationInfo = StartupWarrantyAndDurationInfo.GetAllStartupAndWarrantyTypes.FirstOrDefault(
                        startUp => startUp.StartupAndWarrantyType == StartupAndWarrantyType.FullScopeOnsiteMax);
                }
                else
                {
                    SelectedStartupWarrantyAndDurationInfo = StartupWarrantyAndDurationInfo.GetAllStartupAndWarrantyTypes.FirstOrDefault(
                        startUp => startUp.StartupAndWarrantyType == StartupAndWarrantyType.NoStartup);
                }
            }
            else if (e.PropertyName == nameof(QuantumLicenseManager.IsQuantumSelectProject))
            {
                // Only a real flip changes the duration. A duration of 3 stays 3 when the project
                // becomes Quantum Select and becomes 0 when it stops being one.
                if (isQuantumSelectProject != QuantumLicenseManager.Instance.IsQuantumSelectProject)
                {
                    isQuantumSelectProject = QuantumLicenseManager.Instance.IsQuantumSelectProject;
                    SoftwareMaintenanceDuration = isQuantumSelectProject ? SoftwareMaintenanceDuration : 0;
                }
                // Availability depends on the Quantum Select state, so the three flags are
                // re-announced before UpdateWarrantyOptions corrects the selection against them.
                OnPropertyChanged(nameof(IsNoStartupOptionAvailable));
                OnPropertyChanged(nameof(IsPhoneStartupOptionAvailable));
                OnPropertyChanged(nameof(IsOnsiteStartupOptionAvailable));
                OnPropertyChanged("MaintenanceAndServicePlanTypes");
                UpdateWarrantyOptions();
                PublishReportParamsChanged(ReportType.BillOfMaterial);
            }
            else if (e.PropertyName == nameof(QuantumLicenseManager.IsProjectContainsStandaloneQSLink))
            {
                // A standalone QS link forces full-scope onsite, and its removal forces no
                // startup. UpdateWarrantyOptions then moves that choice again if it is not
                // offered.
                if (QuantumLicenseManager.Instance.IsProjectContainsStandaloneQSLink)
                {
                    SelectedStartupWarrantyAndDurationInfo = StartupWarrantyAndDurationInfo.GetAllStartupAndWarrantyTypes.FirstOrDefault(
                        startUp => startUp.StartupAndWarrantyType == StartupAndWarrantyType.FullScopeOnsiteMax);
                }
                else
                {
                    SelectedStartupWarrantyAndDurationInfo = StartupWarrantyAndDurationInfo.GetAllStartupAndWarrantyTypes.FirstOrDefault(
                        startUp => startUp.StartupAndWarrantyType == StartupAndWarrantyType.NoStartup);
                }
                OnPropertyChanged(nameof(IsNoStartupOptionAvailable));
                OnPropertyChanged(nameof(IsPhoneStartupOptionAvailable));
                OnPropertyChanged(nameof(IsOnsiteStartupOptionAvailable));
                OnPropertyChanged("MaintenanceAndServicePlanTypes");
                UpdateWarrantyOptions();
            }
            else if (e.PropertyName == nameof(QuantumLicenseManager.IsProjectContainsMyRoomProcessor) ||
                     e.PropertyName == nameof(QuantumLicenseManager.IsProjectContainsMyRoomPrimeLink) ||
                     e.PropertyName == nameof(QuantumLicenseManager.IsProjectContainsViveDevices) ||
                     e.PropertyName == nameof(QuantumLicenseManager.DoesProjectContainAthenaProcessor) ||
                     e.PropertyName == nameof(QuantumLicenseManager.IsProjectContainsQuantumProcessor) ||
                     e.PropertyName == nameof(Project.IsEcoSystemOrDaliLoadAddedOnDevice) ||
                     e.PropertyName == nameof(QuantumLicenseManager.IsProjectContainsWallBoxDevices))
            {
                // Changes in the device mix re-check availability and correct the startup choice.
                // The report is flagged only by setters whose values actually change.
                OnPropertyChanged(nameof(IsNoStartupOptionAvailable));
                OnPropertyChanged(nameof(IsPhoneStartupOptionAvailable));
                OnPropertyChanged(nameof(IsOnsiteStartupOptionAvailable));
                OnPropertyChanged("MaintenanceAndServicePlanTypes");
                OnPropertyChanged(nameof(IsOnsiteFullScopeStartupOptionAvailable));
                UpdateWarrantyOptions();
                UpdateFullScopeStartupOptions();
            }
            else if (e.PropertyName == nameof(QuantumLicenseManager.Instance.IsExclusiveViveSystem))
            {
                // Leaving an exclusive Vive system strips the Vive-only add-ons.
                UpdateSelectedAddOnServices();
            }
            else if (e.PropertyName == nameof(QuantumLicenseManager.IsAthenaDashboardServiceSelected))
            {
                // Re-announces the dashboard flag held by the singleton, including changes made
                // through this view model's own setter.
                OnPropertyChanged(nameof(IsAthenaDashboardServiceSelected));
            }
        }

        /// <summary>
        /// Belridor Quantum Warranty & Startup Options available for every maintenance and service plan are defined as below.
        /// Belridor Warranty And Startup Options (US and International -- As mentioned in the excel file for us and separate international sheet in mie).
        /// </summary>
        private void UpdateWarrantyOptions()
        {
            // Keeps the current startup type unless it is no longer offered, then falls back in a
            // fixed order: no startup goes to phone, then onsite; phone goes to onsite, then no
            // startup; onsite goes to phone, then no startup. For example, a Quantum Select
            // project on phone startup that loses its last Vive device moves to full-scope onsite.
            StartupAndWarrantyType newStartupAndWarrantyType = SelectedStartupWarrantyAndDurationInfo.StartupAndWarrantyType;
            switch (SelectedStartupWarrantyAndDurationInfo.StartupAndWarrantyType)
            {
                //Ensure no startup option for Athena Only projects, if no startup option is selected.
                case StartupAndWarrantyType.NoStartup:
                    if (!IsNoStartupOptionAvailable)
                    {
                        newStartupAndWarrantyType = IsPhoneStartupOptionAvailable ? StartupAndWarrantyType.PhoneStartup : StartupAndWarrantyType.FullScopeOnsiteMax;
                    }
                    break;
                case StartupAndWarrantyType.PhoneStartup:
                    if (!IsPhoneStartupOptionAvailable)
                    {
                        newStartupAndWarrantyType = IsOnsiteStartupOptionAvailable ? StartupAndWarrantyType.FullScopeOnsiteMax : StartupAndWarrantyType.NoStartup;
                    }
                    break;
                case StartupAndWarrantyType.FullScopeOnsiteMax:
                    if (!IsOnsiteStartupOptionAvailable)
                    {
                        newStartupAndWarrantyType = IsPhoneStartupOptionAvailable ? StartupAndWarrantyType.PhoneStartup : StartupAndWarrantyType.NoStartup;
                    }
                    break;
                // Other startup types are left as they are.
                default:
                    break;
            }
            if (newStartupAndWarrantyType != SelectedStartupWarrantyAndDurationInfo.StartupAndWarrantyType)
            {
                // The replacement is looked up in the full list, not the international one. It is
                // set through the setter, which also resets the maintenance plan.
                SelectedStartupWarrantyAndDurationInfo = StartupWarrantyAndDurationInfo.GetAllStartupAndWarrantyTypes.FirstOrDefault(
                    startUp => startUp.StartupAndWarrantyType == newStartupAndWarrantyType);
                PublishReportParamsChanged(ReportType.BillOfMaterial);
            }
            // Runs even when nothing moved, so training and prewire are cleared if the processors
            // they need are gone.
            UpdateFullScopeStartupOptions();
        }

        /// <summary>
        /// Update IsTrainingPackageSelected and IsPrewireSelected property of Full scope startup options.
        /// </summary>
        private void UpdateFullScopeStartupOptions()
        {
            // Training and both prewire options belong to full-scope startup with a Quantum or
            // Athena processor. Any other combination clears all three, and each setter acts only
            // if its value changes.
            if (SelectedStartupWarrantyAndDurationInfo.StartupAndWarrantyType == StartupAndWarrantyType.NoStartup ||
                SelectedStartupWarrantyAndDurationInfo.StartupAndWarrantyType == StartupAndWarrantyType.PhoneStartup ||
                (!QuantumLicenseManager.Instance.IsProjectContainsQuantumProcessor && !QuantumLicenseManager.Instance.DoesProjectContainAthenaProcessor))
            {
                IsTrainingPackageSelected = false;
                IsRemotePrewireSelected = false;
                IsOnsitePrewireSelected = false;
            }
        }

        /// <summary>
        /// Update Selected AddOn Services, remove Vive Specific AddOn Services
        /// </summary>
        private void UpdateSelectedAddOnServices()
        {
            if (!QuantumLicenseManager.Instance.IsExclusiveViveSystem)
            {
                // Clears the three Vive-only flags with AND NOT and leaves the other selected
                // add-ons intact. Nothing is added back if the system becomes exclusive Vive
                // again.
                SelectedAddOnServiceTypes &= ~AddOnServiceType.ViveComponentsReplacement;
                SelectedAddOnServiceTypes &= ~AddOnServiceType.OnsiteViveSupport;
                SelectedAddOnServiceTypes &= ~AddOnServiceType.OnsiteViveProgramming;
            }
        }

        /// <summary>
        /// Update area template warnings in LeftPane
        /// </summary>
        private void UpdateAreaTemplateWarnings()
        {
            //Update Area Template Warnings in the 'Left Pane' tree view
            AreaModelView rootArea = projectModelView.RootAreaModelView;
            // Visits the leaf areas directly under the root plus the leaf descendants of each
            // non-leaf child. Union drops any area reached both ways.
            foreach (AreaModelView areaModelView in rootArea.AreaModelViewCollection.Where(p => p.IsLeaf).Union(rootArea.AreaModelViewCollection.Where(p => !p.IsLeaf).SelectMany(p => p.ChildLeafAreaModelViewList)))
            {
                // Each leaf area revalidates its floor plan item, the one the dashboard service
                // flag decides, using the current flag.
                areaModelView.Area.ValidateAreaItemType(IsAthenaDashboardServiceSelected, AreaItemType.FloorPlan);
            }                    
        }

        /// <summary>
        /// Update addOn services in project
        /// </summary>
        /// <param name="addOnService">selected add on service</param>
        private void UpdateAddOnServices(AddOnServiceType addOnService)
        {
            // Toggles the flag: if it shares no bit with the selection it is added, otherwise it
            // is removed. For example, with A selected, toggling B gives A|B, and toggling A then
            // gives B.
            if ((SelectedAddOnServiceTypes & addOnService) == AddOnServiceType.None)
            {
                SelectedAddOnServiceTypes |= addOnService;
            }
            else
            {
                SelectedAddOnServiceTypes &= ~addOnService;
            }

        }

        private static ILogger<LicensesAndServicesViewModel> Log
        {
            get
            {
                // Static logger from BelridorLogging, used by PublishReportParamsChanged to report
                // a missing report type.
                return BelridorLogging<LicensesAndServicesViewModel>.Log;
            }
        }
        
        #endregion
    }
}
