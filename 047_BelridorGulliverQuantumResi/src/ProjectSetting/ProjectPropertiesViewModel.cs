/*
 * Drives the project preferences popup: it decides which preference sections show from the
 * configured product type, whether a project is open, zone load types and which section composers
 * have reported in. Project load and close events keep the current-versus-new-project settings
 * mode in step, and mode and hospitality changes are published as UI communication events. Export
 * asks for a file, checks folder write access and writes one preference type; import validates the
 * chosen file, asks before overwriting and reports the result code. Unloading the popup saves
 * global preferences, plus project ones when a project is open.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Collections;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.ProjectWizard;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Practices.Composite.Presentation.Events;
using Unity;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting
{
    /// <summary>
    /// Defines a view model handling preferences in Project Settings popup
    /// </summary>
    public class ProjectPropertiesViewModel : ViewModelBase
    {
        #region Declarations
        /// <summary>
        /// The project types
        /// </summary>
        private IList<ProjectType> projectTypes;

        /// <summary>
        /// The selected information
        /// </summary>
        private ContactInformationModelView selectedInformation;

        /// <summary>
        /// The selected project options settings mode
        /// </summary>
        private ProjectSettingsMode selectedProjectOptionsSettingsMode;

        /// <summary>
        /// The is selected project options settings mode enabled
        /// </summary>
        private bool canChangeSelectedProjectOptionsSettingsMode;
            
        /// <summary>
        /// The show project and quotation number visibility
        /// </summary>
        private bool showProjectAndQuotationNumber = true;

        /// <summary>
        /// The is current project export visible
        /// </summary>
        private bool isCurrentProjectExportVisible;

        /// <summary>
        /// The is day night mode preference visible
        /// </summary>
        private bool isDayNightModePrefrenceVisible = false;

        /// <summary>
        /// The is hospitality preference visible
        /// </summary>
        private bool isHospitalityPreferenceVisible = false;

        /// <summary>
        /// The file filter
        /// </summary>
        private string fileFilter = "Belridor Preference Files (.lpv)|*.lpv";

        /// <summary>
        /// The preferences file extension
        /// </summary>
        private string preferencesFileExtension = ".lpv";

        /// <summary>
        /// The default name of preferences file
        /// </summary>
        private string defaultpreferencesFileName = "Belridor Project Preferences";

        /// <summary>
        /// The import preferences file path
        /// </summary>
        private string importPreferencesFilePath = string.Empty;

        /// <summary>
        /// The partition zone chaining types
        /// </summary>
        private List<PartitionZoneChainingType> partitionZoneChainingTypes;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether [show project and quotation number].
        /// </summary>
        /// <value>
        /// <c>true</c> if [show project and quotation number]; otherwise, <c>false</c>.
        /// </value>
        [ValidProductTypes(ProductTypes = new[] { ProductType.Gecko, ProductType.Gulliver, ProductType.QuantumGecko })]
        public bool ShowProjectAndQuotationNumber
        {
            get
            {
                return this.showProjectAndQuotationNumber;
            }

            // The setter is internal and raises a change notification only when the value actually
            // differs, so assigning the same value again stays silent.
            internal set
            {
                if (this.showProjectAndQuotationNumber != value)
                {
                    this.showProjectAndQuotationNumber = value;
                    this.RaisePropertyChangedEvent("ShowProjectAndQuotationNumber");
                }
            }
        }

        /// <summary>
        /// The getter always returns true; unlike the other visibility flags it does not depend on
        /// product type or project state.
        /// </summary>
        [ValidProductTypes(ProductTypes = new[] { ProductType.Gecko, ProductType.Gulliver, ProductType.QuantumGecko })]
        public bool IsProjectTypeVisible
        {
            get
            {
                return true;
            }
        }

        public bool IsProgrammingPreferenceVisible
        {
            get
            {
                // Hidden for exactly one product type and shown for every other. It is read afresh
                // on each get, so OnProjectLoaded raises its change notification to make bindings
                // read it again.
                return GulliverConfiguration.Instance.ProductType != ProductType.Gecko;
            }
        }

        public bool IsLoadsPreferenceVisible
        {
            get
            {
                // Starts false, so any product type not named in the switch hides the section. The
                // first two cases show it unconditionally; the next two show it only while a
                // project is open. With no project loaded those two product types return false,
                // and OnProjectLoaded raises this property again once a project is loaded.
                bool visibility = false;
                switch (GulliverConfiguration.Instance.ProductType)
                {
                    case ProductType.RadioRA2:
                    case ProductType.RadioRa3Tablet: visibility = true; break;
                    case ProductType.Gulliver:
                    case ProductType.QuantumGecko:
                        if (!ProjectModelView.IsProjectNull)
                        {
                            visibility = true;
                        }

                        break;
                }

                return visibility;
            }
        }

        public static bool IsReportsPreferenceVisible
        {
            get
            {
                // Static and computed from the configured product type alone, so nothing here
                // raises a change notification for it.
                return GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3();
            }
        }

        /// <summary>
        /// Not computed here: OnProjectPropertiesOpened sets it each time the popup opens, from the
        /// zones of the open project.
        /// </summary>
        public bool IsDayNightModePrefrenceVisible
        {
            get => isDayNightModePrefrenceVisible;
            set
            {
                if (isDayNightModePrefrenceVisible != value)
                {
                    isDayNightModePrefrenceVisible = value;
                    this.OnPropertyChanged($"{nameof(IsDayNightModePrefrenceVisible)}");
                }
            }
        }

        public static bool IsLegacySupportPreferenceVisible
        {
            get
            {
                // Always false, so this section is hidden whatever the product or project.
                return false;
            }
        }

        public bool IsCircuitSelectorPanelsPreferenceVisible
        {
            get
            {
                // Short-circuits when no project is open, before the project instance is touched.
                // There is no backing field, so OnCircuitSelectorPanelVisible raises the change
                // notification for it.
                return !ProjectModelView.IsProjectNull && ProjectModelView.GetInstance.IsCircuitSelectorPanelVisible;
            }
        }

        public bool IsHospitalityPreferenceVisible
        {
            get
            {
                // True whenever IsMyRoomProject is set, whatever the backing flag holds; otherwise
                // the flag counts only when the product has MyRoom available. Example: a product
                // without MyRoom and a flag of true reads back false.
                return GulliverConfiguration.Instance.IsMyRoomProject ||
                    (ProductTypeExtensionMethods.IsMyRoomAvailable(GulliverConfiguration.Instance.ProductType) && isHospitalityPreferenceVisible);
            }

            set
            {
                // The comparison and the assignment use the backing flag, not the getter, so a set
                // can publish even when the getter's result does not change. Each real change
                // publishes MyRoomSettingsEnabled with the new flag before the change
                // notification.
                if (isHospitalityPreferenceVisible != value)
                {
                    isHospitalityPreferenceVisible = value;
                    UICommunicationEventArgs args = new UICommunicationEventArgs(this.UIContext, QuantumResiUICommunicationType.MyRoomSettingsEnabled, isHospitalityPreferenceVisible);
                    this.EventMessenger.PublishUICommunicationEvent(args);
                    this.OnPropertyChanged($"{nameof(IsHospitalityPreferenceVisible)}");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is current project export visible.
        /// </summary>
        /// <value> <c>true</c> if [is current project export visible]; otherwise, <c>false</c>.</value>
        public bool IsCurrentProjectExportVisible
        {
            get
            {
                return this.isCurrentProjectExportVisible;
            }

            set
            {
                // Notification is raised only on change. Initialize and OnProjectLoaded set it
                // true and OnCloseProject sets it false, so current-project export follows whether
                // a project is open.
                if (this.isCurrentProjectExportVisible != value)
                {
                    this.isCurrentProjectExportVisible = value;
                    this.RaisePropertyChangedEvent("IsCurrentProjectExportVisible");
                }
            }
        }

        /// <summary>
        /// Gets a list of project types.
        /// </summary>
        /// <value>The project types.</value>
        public IList<ProjectType> ProjectTypes
        {
            get
            {
                // Built once on first read and then cached; later calls return the same list
                // instance.
                if (projectTypes == null)
                {
                    projectTypes = new List<ProjectType>();

                    foreach (ProjectType projectType in Enum.GetValues(typeof(ProjectType)))
                    {
                        // Every enum value except Unknown is offered; the appended members past
                        // Retail have no display text and are left out like it.
                        if (projectType != ProjectType.Unknown && projectType <= ProjectType.Retail)
                        {
                            projectTypes.Add(projectType);
                        }
                    }

                    // Ordered by the string each value yields for I18NInformationAttribute, so the
                    // display order follows that text rather than the enum's numeric order. The
                    // sorted copy replaces the cached list.
                    var sortedProjectTypes = projectTypes.OrderBy(projectType => projectType.GetValueString(typeof(I18NInformationAttribute)));
                    projectTypes = sortedProjectTypes.ToList();
                }

                return projectTypes;
            }
        }

        /// <summary>
        /// Gets or sets the selected contact.
        /// </summary>
        /// <value>The selected contact.</value>
        public ContactInformationModelView SelectedInformation
        {
            get
            {
                return this.selectedInformation;
            }

            set
            {
                if (this.selectedInformation != value)
                {
                    this.selectedInformation = value;
                    this.RaisePropertyChangedEvent("SelectedInformation");
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected project options settings mode.
        /// </summary>
        /// <value>The selected project options settings mode.</value>
        public ProjectSettingsMode SelectedProjectOptionsSettingsMode
        {
            get
            {
                return this.selectedProjectOptionsSettingsMode;
            }

            set
            {
                if (this.selectedProjectOptionsSettingsMode != value)
                {
                    this.selectedProjectOptionsSettingsMode = value;
                    this.RaisePropertyChangedEvent("SelectedProjectOptionsSettingsMode");
                    // IsPartitionZoneChainingOptionVisible depends on this mode, so its binding is
                    // refreshed here too.
                    this.RaisePropertyChangedEvent("IsPartitionZoneChainingOptionVisible");

                    // Other views learn of the change through ProjectOptionsSettingsModeChanged,
                    // which carries the new mode. Initialize writes the backing field directly and
                    // so publishes nothing.
                    UICommunicationEventArgs args = new UICommunicationEventArgs(this.UIContext, QuantumResiUICommunicationType.ProjectOptionsSettingsModeChanged, this.selectedProjectOptionsSettingsMode);
                    this.EventMessenger.PublishUICommunicationEvent(args);
                }
            }
        }

        /// <summary>
        /// Gets the value indicating whether partition zone chaining option is visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if partition zone chaining option is visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsPartitionZoneChainingOptionVisible
        {
            get
            {
                // Both conditions must hold: a PartitionZone chaining preference must exist and
                // the dialog must be in current-project mode. With new-project settings selected
                // the option is hidden even if the preference exists.
                return Singleton<PreferenceManager>.Instance.GetPreference(PreferenceInfoType.PartitionZoneChainingType, PreferenceTypes.PartitionZone) != null
                        && SelectedProjectOptionsSettingsMode == ProjectSettingsMode.CurrentProjectSettings;
            }
        }

        /// <summary>
        /// Gets all possible partition zone chaining types.
        /// </summary>
        /// <value>
        /// All possible partition zone chaining types.
        /// </value>
        public ReadOnlyCollection<PartitionZoneChainingType> PartitionZoneChainingTypes
        {
            get
            {
                if (partitionZoneChainingTypes == null)
                {
                    // The values are listed once, in the order Enum.GetValues returns them (by
                    // underlying value), and then cached.
                    partitionZoneChainingTypes = Enum.GetValues(typeof(PartitionZoneChainingType)).Cast<PartitionZoneChainingType>().ToList();
                }

                // A new read-only wrapper is made on every get, but it wraps the same cached list,
                // so callers cannot add or remove entries.
                return partitionZoneChainingTypes.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets or sets the selected partition zone chaining type.
        /// </summary>
        /// <value>
        /// The selected partition zone chaining type.
        /// </value>
        public PartitionZoneChainingType? SelectedPartitionZoneChainingType
        {
            get
            {
                // Read live from the preference manager on every get. A null result means no such
                // preference exists, which matches the check in
                // IsPartitionZoneChainingOptionVisible.
                PreferenceDomainObjectBase partitionZoneChainingTypePrefObj = Singleton<PreferenceManager>.Instance.GetPreference(PreferenceInfoType.PartitionZoneChainingType, PreferenceTypes.PartitionZone);

                if (partitionZoneChainingTypePrefObj != null)
                {
                    return (PartitionZoneChainingType)partitionZoneChainingTypePrefObj.PreferenceValue;
                }
                else
                {
                    return null;
                }
            }

            set
            {
                // Writes straight through to the project preference as an integer. No change
                // notification is raised here; the getter returns the new value on its next read.
                Singleton<PreferenceManager>.Instance.UpdateProjectPreference(PreferenceInfoType.PartitionZoneChainingType, (int)value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is selected project options settings mode enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is selected project options settings mode enabled; otherwise, <c>false</c>.
        /// </value>
        public bool CanChangeSelectedProjectOptionsSettingsMode
        {
            get
            {
                return this.canChangeSelectedProjectOptionsSettingsMode;
            }

            private set
            {
                // Only OnProjectLoaded (true) and OnCloseProject (false) change it through this
                // property; Initialize writes the field directly.
                if (this.canChangeSelectedProjectOptionsSettingsMode != value)
                {
                    this.canChangeSelectedProjectOptionsSettingsMode = value;
                    this.RaisePropertyChangedEvent("CanChangeSelectedProjectOptionsSettingsMode");
                }
            }
        }

        /// <summary>
        /// This and the other Is...Loaded flags start false and are set to true only in
        /// OnViewLoaded, when the matching composer reports initialization. Auto-properties raise
        /// nothing, so OnViewLoaded raises each notification itself.
        /// </summary>
        public bool IsLoadPreferenceViewLoaded
        {
            get;
            private set;
        }

        public bool IsDevicePreferencesViewLoaded
        {
            get;
            private set;
        }

        public bool IsDefaultColorSelectionViewLoaded
        {
            get;
            private set;
        }

        public bool IsProgrammingPreferencesViewLoaded
        {
            get;
            private set;
        }

        public bool IsReportPreferencesViewLoaded
        {
            get;
            private set;
        }

        public bool IsLegacySupportPreferencesViewLoaded
        {
            get;
            private set;
        }

        public bool IsDayNightModeSettingsViewLoaded
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the close project properties view command.
        /// </summary>
        /// <value>The close project properties view command.</value>
        public ICommand CloseProjectPropertiesViewCommand { get; private set; }

        /// <summary>
        /// Runs OnUnloadProjectPropertiesView, which saves preferences and announces that the popup
        /// has closed.
        /// </summary>
        public ICommand UnloadProjectPropertiesViewCommand { get; private set; }

        /// <summary>
        /// Gets or sets the show hide my room prime options command.
        /// </summary>
        /// <value>
        /// The show hide my room prime options command.
        /// </value>
        public ICommand ShowHideMyRoomPrimeOptionsCommand { get; private set; }

        public ICommand OpenExportSettingsPageCommand { get; private set; }

        public ICommand OpenImportSettingsPageCommand { get; private set; }

        #endregion

        #region Base Overrides

        /// <summary>
        /// Initializes instance variables and properties of the ViewModel
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            if (!ProjectModelView.IsProjectNull)
            {
                // With a project open, the mode and the enable flag are written to their fields
                // directly, so unlike OnProjectLoaded no change notification and no
                // ProjectOptionsSettingsModeChanged event are raised. Without a project the mode
                // keeps its default enum value and switching stays disabled.
                this.selectedProjectOptionsSettingsMode = ProjectSettingsMode.CurrentProjectSettings;
                this.canChangeSelectedProjectOptionsSettingsMode = true;
                this.IsCurrentProjectExportVisible = true;
            }

            // Goes through the setter, so if MyRoom preferences are already enabled the backing
            // flag becomes true and MyRoomSettingsEnabled is published.
            this.IsHospitalityPreferenceVisible = ApplicationViewModel.IsAnyMyRoomPreferencesEnabled();
        }

        /// <summary>
        /// Configures the handlers for the ViewModel delegate commands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Only the toggle command has a can-execute check; the other commands always run.
            this.ShowHideMyRoomPrimeOptionsCommand = new DelegateCommand<object>(this.ShowHideMyRoomOptions, this.CanExecuteShowMyRoomOptions);
            this.CloseProjectPropertiesViewCommand = new DelegateCommand<object>(this.CloseProjectPropertiesView);
            this.UnloadProjectPropertiesViewCommand = new DelegateCommand<object>(this.OnUnloadProjectPropertiesView);
            // Export and import receive the command parameter unchanged, and export expects it to
            // be a boxed PreferenceTypes value.
            this.OpenExportSettingsPageCommand = new DelegateCommand<object>((x) => this.OpenExportSettingsPage(x));
            this.OpenImportSettingsPageCommand = new DelegateCommand<object>((x) => this.OpenImportSettingsPage(x));
        }

        /// <summary>
        /// Configures the handlers for ViewModel's UIEvent subscriptions.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // Project load and close drive the settings mode, composer initialization drives the
            // Is...Loaded flags, and popup opening recomputes the day/night section.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnProjectLoaded, UICommunicationType.ProjectLoaded);
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnCloseProject, UICommunicationType.CloseProject);
            this.SubscribeToEvent<ComposerInitializedEvent, UIEventArgs<ViewComposer>>(this.OnViewLoaded);
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnCircuitSelectorPanelVisible, QuantumResiUICommunicationType.CircuitSelectorPanelVisible);
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnProjectPropertiesOpened, QuantumResiUICommunicationType.ProjectPropertiesOpened);
        }

        private void OnProjectPropertiesOpened(UICommunicationEventArgs args)
        {
            // With no open project there are no zones to inspect, so the section is hidden.
            if (ProjectModelView.IsProjectNull)
            {
                IsDayNightModePrefrenceVisible = false;
                return;
            }
            var zones = Project.Instance.GetRootArea().GetAllZones();
            // Shown if at least one zone anywhere under the root area has a load type that
            // supports day/night mode. An area with no zones gives false.
            IsDayNightModePrefrenceVisible = zones.Any(zone => zone.LoadType.IsDayNightModeSupported());
        }

        private void OnCircuitSelectorPanelVisible(UICommunicationEventArgs args)
        {
            this.RaisePropertyChangedEvent("IsCircuitSelectorPanelsPreferenceVisible");
        }

        private void OnViewLoaded(UIEventArgs<ViewComposer> args)
        {
            // A null argument is ignored. The switch matches on the composer's runtime type; a
            // composer of any other type changes nothing, and a flag that has become true stays
            // true for the life of this view model.
            if (args != null)
            {
                var composer = args.Data;
                switch (composer)
                {
                    case LoadPreferenceViewComposer _: IsLoadPreferenceViewLoaded = true; this.RaisePropertyChangedEvent("IsLoadPreferenceViewLoaded"); break;
                    case DevicePreferencesViewComposer _: IsDevicePreferencesViewLoaded = true; this.RaisePropertyChangedEvent("IsDevicePreferencesViewLoaded"); break;
                    case DefautColorSelectionViewComposer _: IsDefaultColorSelectionViewLoaded = true; this.RaisePropertyChangedEvent("IsDefaultColorSelectionViewLoaded"); break;
                    case ProgrammingPreferencesViewComposer _: IsProgrammingPreferencesViewLoaded = true; this.RaisePropertyChangedEvent("IsProgrammingPreferencesViewLoaded"); break;
                    case ReportPreferencesViewComposer _: IsReportPreferencesViewLoaded = true; this.RaisePropertyChangedEvent("IsReportPreferencesViewLoaded"); break;
                    case LegacySupportPreferencesViewComposer _: IsLegacySupportPreferencesViewLoaded = true; this.RaisePropertyChangedEvent("IsLegacySupportPreferencesViewLoaded"); break;
                    case DayNightModeSettingsViewComposer _: IsDayNightModeSettingsViewLoaded = true; this.RaisePropertyChangedEvent("IsDayNightModeSettingsViewLoaded"); break;
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Closes the project properties view.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void CloseProjectPropertiesView(object parameter)
        {
            // Only closes the popup registered under this key; saving is done in
            // OnUnloadProjectPropertiesView.
            this.ClosePopupView("ProjectProperties");
        }

        private void OnUnloadProjectPropertiesView(object parameter)
        {
            // With no project open only global preferences are saved; otherwise project and global
            // preferences are saved together.
            if (ProjectModelView.IsProjectNull)
            {
                PreferenceManagerModelView.GetInstance.SaveGlobalPreferences();
            }
            else
            {
                PreferenceManagerModelView.GetInstance.SaveProjectAndGlobalPreferences();
            }
            // Faceplate system group colors are refreshed after saving, and then
            // ProjectPropertiesPopupClosed is published with no data.
            Singleton<FamilyCategoryInfoModelViewCollectionCache>.Instance.UpdateFaceplateSystemGroupColors();
            UICommunicationEventArgs args = new UICommunicationEventArgs(this.UIContext, QuantumResiUICommunicationType.ProjectPropertiesPopupClosed, (object[])null);
            this.EventMessenger.PublishUICommunicationEvent(args);
        }

        /// <summary>
        /// Determines whether my room prime options can execute or is enabled.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns><c>true</c> if my room prime options can execute or is enabled; otherwise <c>false</c>.</returns>
        private bool CanExecuteShowMyRoomOptions(object parameter)
        {
            // Enabled only when the product has MyRoom available and no MyRoom preference is on
            // yet. Once one is enabled, Initialize and a successful import keep the section shown,
            // and this toggle is disabled.
            return ProductTypeExtensionMethods.IsMyRoomAvailable(GulliverConfiguration.Instance.ProductType) && !ApplicationViewModel.IsAnyMyRoomPreferencesEnabled();
        }

        /// <summary>
        /// to Show/hide my room options
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void ShowHideMyRoomOptions(object parameter)
        {
            // Toggles through the getter, so when IsMyRoomProject already forces the getter to
            // true, this writes false to the backing flag.
            IsHospitalityPreferenceVisible = !IsHospitalityPreferenceVisible;
        }

        /// <summary>
        /// Opens the export settings page.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void OpenExportSettingsPage(object parameter)
        {
            // The parameter must be a boxed PreferenceTypes value. Anything else, null included,
            // makes this cast throw before any dialog appears.
            PreferenceTypes preferenceType = (PreferenceTypes)parameter;
            // Asks for a save location with the .lpv filter and default name. An empty or null
            // result ends the method with nothing done.
            string fileName = UtilityFunctions.GetFileNameFromFileService(this.fileFilter, this.defaultpreferencesFileName, true, this.preferencesFileExtension);
            if (!string.IsNullOrEmpty(fileName))
            {
                var hasWriteAccess = UtilityFunctions.HasWriteAccessToFolder(fileName);
                // When the folder check fails, no write is attempted and the check's own message
                // is shown.
                if (!hasWriteAccess.Result)
                {
                    this.MessageDialogService.ShowError(hasWriteAccess.Message);
                    return;
                }
                // ProjectSettingsExporting is published before the export call, so subscribers run
                // before the file is written. The success message is shown whenever
                // ExportPreferences returns without throwing.
                UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUICommunicationType.ProjectSettingsExporting, this.UIContext);
                this.EventMessenger.PublishUICommunicationEvent(args);
                PreferenceManagerModelView.ExportPreferences(preferenceType, fileName);
                this.MessageDialogService.ShowInformation(ViewModelBase.languageManager.GetString(I18NStringKey.PreferencesExportedSuccessfully));
            }
        }

        /// <summary>
        /// Opens the import settings page.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void OpenImportSettingsPage(object parameter)
        {
            // Only a dialog result of true imports; false or null does nothing.
            var openFileDialog = Singleton<ServiceLocator>.Instance.GetOpenFileService();
            openFileDialog.Filter = this.fileFilter;
            bool? result = openFileDialog.ShowDialog();

            if (result == true)
            {
                this.ImportPreferences(openFileDialog.FileName);
            }
        }

        /// <summary>
        /// Imports the preferences.
        /// </summary>
        /// <param name="selectedFilePath">The Selected file path.</param>
        private void ImportPreferences(string selectedFilePath)
        {
            // Validation shows its own error message, so a false result simply ends here. After a
            // valid file, the user must still confirm overwriting the current settings.
            if (this.ValidateFileName(selectedFilePath, true))
            {
                if (this.MessageDialogService.ShowYesNo(ViewModelBase.languageManager.GetString(I18NStringKey.QuestionOverrideCurrentSetting), CustomDialogIcons.Question) == CustomDialogResults.Yes)
                {
                    try
                    {
                        bool revertFromVersion57 = false;
                        // The import always passes Global, whatever type was used for export: the
                        // pages that hear the success event reread the global values, and
                        // revertFromVersion57 is filled by the global import and forwarded in the event.
                        var errorCode = PreferenceManagerModelView.ImportPreferences(PreferenceTypes.Global, selectedFilePath, out revertFromVersion57);

                        // Corrupted and InvalidVersion each show an error; any code not listed
                        // here shows nothing.
                        switch (errorCode)
                        {
                            case ProjectPreferenceImportErrorCodeType.FileCorrupted:
                                this.MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ErrorProjectPrefrenceFileCorrupted));
                                break;

                            case ProjectPreferenceImportErrorCodeType.InvalidVersion:
                                this.MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.InvalidPrefrenceFile));
                                break;

                            case ProjectPreferenceImportErrorCodeType.Successful:
                                UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUICommunicationType.ProjectSettingsImported, revertFromVersion57);
                                this.EventMessenger.PublishUICommunicationEvent(args);
                                // Only turns the section on: if it is hidden and a MyRoom
                                // preference is now enabled it becomes visible, but an import
                                // never hides it.
                                if (!this.IsHospitalityPreferenceVisible)
                                {
                                    this.IsHospitalityPreferenceVisible = ApplicationViewModel.IsAnyMyRoomPreferencesEnabled();
                                }

                                break;
                        }
                    }
                    catch (BelridorException ex)
                    {
                        // Import failures of this exception type are shown with their message;
                        // other exception types are not caught here.
                        this.MessageDialogService.ShowError(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Validates the name of the file.
        /// </summary>
        /// <param name="filePath">The Selected file path.</param>
        /// <param name="showErrorMessage">if set to <c>true</c> [show error message].</param>
        /// <returns>
        ///   <c>true</c> if [file name is valid]; otherwise <c>false</c>.
        /// </returns>
        private bool ValidateFileName(string filePath, bool showErrorMessage)
        {
            // Checks run in order: invalid file name characters, then existence, then extension.
            // The first failure sets the message, and the later checks are skipped.
            bool isValid = true;

            MessageBoxButton messageBoxButtons = MessageBoxButton.OK;
            string errorMessage = string.Empty;
            try
            {
                // The file name is everything after the last directory separator. For example,
                // C:\prefs\a.lpv has its separator at index 8, which gives Substring(9, 5) =
                // a.lpv. With no separator the index is -1 and the whole path is used.
                var separatorIndex = filePath.LastIndexOf(Path.DirectorySeparatorChar);
                var incorrectChar = string.Empty;
                var fileName = filePath.Substring(separatorIndex + 1, filePath.Length - (separatorIndex + 1));

                if (fileName.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
                {
                    // The list of offending characters is built only when the message will be
                    // shown; with showErrorMessage false the result is just false, with no
                    // message.
                    if (showErrorMessage)
                    {
                        foreach (var ch in Path.GetInvalidFileNameChars())
                        {
                            if (fileName.IndexOf(ch) != -1)
                            {
                                // One formatted entry is added for each invalid character found,
                                // in the order GetInvalidFileNameChars returns them.
                                incorrectChar += VisualIdManager.GetManager().GetString(I18NStringKey.StringIntConcat, ch);
                            }
                        }

                        var space = VisualIdManager.GetManager().GetString(I18NStringKey.Space);
                        // Removes the text from the last occurrence of the localized space string
                        // onward. If that string is not found, Remove gets -1 and throws
                        // ArgumentOutOfRangeException, which derives from ArgumentException and is
                        // handled below as an invalid path.
                        incorrectChar = incorrectChar.Remove(incorrectChar.LastIndexOf(space));
                        errorMessage = VisualIdManager.GetManager().GetString(I18NStringKey.InvalidFileName, incorrectChar);
                    }

                    isValid = false;
                }
                else if (!File.Exists(filePath))
                {
                    // Existence is checked only after the name passes, so a missing file with a
                    // bad name reports the bad name.
                    errorMessage = ViewModelBase.languageManager.GetString(I18NStringKey.FileDoesNotExist);
                    isValid = false;
                }
                else if (string.Compare(Path.GetExtension(filePath), this.preferencesFileExtension, true) != 0)
                {
                    // The extension is compared ignoring case, so .LPV passes; a file with no
                    // extension gets an empty string from GetExtension and fails.
                    errorMessage = VisualIdManager.GetManager().GetString(I18NStringKey.InvalidPreferencesFile);
                    isValid = false;
                }
            }
            catch (ArgumentException)
            {
                // An ArgumentException from any step above is reported as an invalid file path.
                errorMessage = VisualIdManager.GetManager().GetString(I18NStringKey.InvalidFilePath);
                isValid = false;
            }
            catch (PathTooLongException)
            {
                // A path that is too long gets its own message.
                errorMessage = VisualIdManager.GetManager().GetString(I18NStringKey.LongFilePath);
                isValid = false;
            }

            // A message is shown only when one was asked for and is not empty. With the OK button
            // set above, the error branch is taken and isValid keeps the value set by the checks.
            if (showErrorMessage && !string.IsNullOrEmpty(errorMessage))
            {
                if (messageBoxButtons == MessageBoxButton.YesNo)
                {
                    isValid = this.MessageDialogService.ShowYesNo(errorMessage, CustomDialogIcons.Question) == CustomDialogResults.Yes;
                }
                else
                {
                    this.MessageDialogService.ShowError(errorMessage);
                }
            }

            return isValid;
        }

        /// <summary>
        /// Called when project is loaded.
        /// </summary>
        /// <param name="args">The arguments.</param>
        private void OnProjectLoaded(UICommunicationEventArgs args)
        {
            // Goes through the properties, so bindings update and
            // ProjectOptionsSettingsModeChanged is published if the mode was different. The two
            // getters without backing fields get their notifications raised explicitly.
            this.SelectedProjectOptionsSettingsMode = ProjectSettingsMode.CurrentProjectSettings;
            this.CanChangeSelectedProjectOptionsSettingsMode = true;
            this.IsCurrentProjectExportVisible = true;
            this.RaisePropertyChangedEvent(nameof(IsProgrammingPreferenceVisible));
            this.RaisePropertyChangedEvent(nameof(IsLoadsPreferenceVisible));
        }

        /// <summary>
        /// Called when project is closed.
        /// </summary>
        /// <param name="args">The arguments.</param>
        private void OnCloseProject(UICommunicationEventArgs args)
        {
            // Once the project closes only new-project settings remain: the mode is switched and
            // locked, and current-project export is hidden.
            this.SelectedProjectOptionsSettingsMode = ProjectSettingsMode.NewProjectSettings;
            this.CanChangeSelectedProjectOptionsSettingsMode = false;
            this.IsCurrentProjectExportVisible = false;
        }
        #endregion
    }
}
