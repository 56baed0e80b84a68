/*
 * Drives the report center window by keeping one ReportOption per ReportType, tracking which
 * report is selected, and turning user actions into UI communication events. The actions are
 * selecting, showing all or none, refreshing and cancelling, and the events go to each report's
 * own UI context. Report visibility is read once from user preferences on the first ShowReport and
 * is then kept in step by Report_PropertyChanged, while ReportUpdateRequired summarizes whether
 * reports are still stale. Project values such as phase, numbers and document revision live on
 * ProjectModelView and are only surfaced here, with phase changes gated by dialogs. Initialize
 * must run before Reports is used, and OnDispose releases the shared report singletons and the
 * project listener.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.DomainObjects.Reports.RuntimeReports;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// View model behind the report center window; its commands are created in ConfigureCommands
    /// and its event handlers are registered in ConfigureEventSubscriptions, both overrides of
    /// ViewModelBase hooks.
    /// </summary>
    public class ReportCenterViewModel : ViewModelBase
    {
        public bool ExportmyProjectsSupported
        {
            get
            {
                // True only while the bill of material report is the selected one and
                // ReportUtility says export to myProjects is supported; any other selection,
                // including 0 for none, gives false.
                return SelectedReport == ReportType.BillOfMaterial.Code && ReportUtility.IsExportToMyProjectsSupported();
            }
        }

        /// <summary>
        /// Set by OnClosingReportCenter when the user closes the window during a refresh;
        /// OnReportGenerationCompleted then finishes the close once generation reports back, and
        /// UnloadReportCenterPopupWindow resets it to false.
        /// </summary>
        public bool IsReportCenterClosing
        {
            get { return isReportCenterClosing; }
            set
            {
                if (isReportCenterClosing != value)
                {
                    isReportCenterClosing = value;
                    OnPropertyChanged("IsReportCenterClosing");
                }
            }
        }

        /// <summary>
        /// This flag and the next two are constant true in this class; any filtering by product
        /// type comes from the ValidProductTypes attribute placed on them, not from the getters.
        /// </summary>
        [ValidProductTypes(ProductTypes = new[] { ProductType.Unknown, ProductType.Quantum, ProductType.QuantumCentral })]

        public bool IsProjectInformationOnReportVisible => true;

        [ValidProductTypes(ProductTypes = new[] { ProductType.Unknown, ProductType.Quantum, ProductType.QuantumCentral })]

        public bool IsProjectPhaseVisible => true;

        [ValidProductTypes(ProductTypes = new[] { ProductType.Unknown, ProductType.Quantum, ProductType.QuantumCentral })]

        public bool IsDocumentRevisionTextBlockVisible => true;


        /// <summary>
        /// Holds the ReportType.Code of the report shown in the center, with 0 meaning no report is
        /// selected.
        /// </summary>
        public int SelectedReport
        {
            get
            {
                return selectedReport;
            }
            set
            {
                if (selectedReport != value)
                {
                    selectedReport = value;
                    // A code with no matching option, such as 0, skips loading and refreshing but
                    // still stores the value and notifies the binding.
                    var reportOption = Reports.Values.FirstOrDefault(r => { return selectedReport == r.ReportType.Code; } );
                    if (reportOption != null)
                    {
                        // IsReportLoaded stays true after the first load, so switching back to a
                        // report only refreshes it; Report_PropertyChanged clears the flag when
                        // the report is hidden, which makes the next selection load it again.
                        if (!reportOption.IsReportLoaded)
                        {
                            LoadSelectedReport(reportOption);
                        }
                        // RefreshSelectedReport refreshes only when the report is visible and
                        // stale, and may clear ReportUpdateRequired when no loaded report is left
                        // stale.
                        RefreshSelectedReport(reportOption);
                    }

                    RaisePropertyChangedEvent("SelectedReport");
                }
            }
        }

        /// <summary>
        /// Also serves as the CanExecute result of RefreshAllReportsCommand, so every real change
        /// re-queries the command and the refresh button enables or disables with it.
        /// </summary>
        public bool IsCancelEnabled
        {
            get
            {
                return isCancelEnabled;
            }
            set
            {
                if (isCancelEnabled != value)
                {
                    isCancelEnabled = value;
                    ((DelegateCommand<object>)RefreshAllReportsCommand).RaiseCanExecuteChanged();
                    RaisePropertyChangedEvent("IsCancelEnabled");
                }
            }
        }

        /// <summary>
        /// Keyed by ReportType; Initialize fills it from ReportOption.GetAllOptions, and
        /// RefreshReportList replaces the whole dictionary instance while keeping existing option
        /// objects for types that remain.
        /// </summary>
        public IDictionary<ReportType, ReportOption> Reports { get; private set; }

        /// <summary>
        /// Each of these visibility getters calls SetReportVisibility, so a binding reading them
        /// also hides an unavailable report and clears its selection as a side effect.
        /// </summary>
        public bool IsShadeScheduleReportVisible
        {
            get
            {
                   return SetReportVisibility(ReportType.ShadeSchedule);
            }
        }

        /// <summary>
        /// Asks the report type whether it is available for the current user channel and project
        /// and returns that answer for binding. When it is unavailable, the option, if present in
        /// Reports, is hidden and a selection of that report falls back to 0. When it is available
        /// nothing is changed, so this method never makes a report visible again.
        /// </summary>
        private bool SetReportVisibility(ReportType reportType)
        {
           bool isVisible = reportType.IsAvailableForUserChannelAndProject();

            if (!isVisible && Reports.ContainsKey(reportType))
            {
                Reports[reportType].IsReportVisible = isVisible;
            }

            // Clearing goes through the SelectedReport setter, which for code 0 finds no option
            // and only stores the value and notifies.
            if (SelectedReport == reportType.Code )
            {
                if(!isVisible)
                    SelectedReport = 0;
            }

            return isVisible;
        }

        public bool IsGraphicalShadeLayoutReportVisible
        {
            get
            {
               return SetReportVisibility(ReportType.ShadeDriveLayout);
            }
        }

        public bool IsRFIReportVisible
        {
            get
            {
                return SetReportVisibility(ReportType.RFIReport);
            }
        }

        public bool IsLoopScheduleReportVisible
        {
            get
            {
                return SetReportVisibility(ReportType.BallastLinkSchedule);
            }
        }

        public bool IsPanelScheduleReportVisible
        {
            get
            {
                return SetReportVisibility(ReportType.PanelSchedule);
            }
        }

        public bool IsDMXReportVisible => SetReportVisibility(ReportType.DMXSchedule);

        /// <summary>
        /// Every real change is persisted to the ShowDescriptions user preference under
        /// ReportCenterUserOptions as 1 or 0, the same value Initialize reads back on startup.
        /// </summary>
        public bool IsDescriptionVisible
        {
            get
            {
                return isDescriptionVisible;
            }
            set
            {
                if (isDescriptionVisible != value)
                {
                    isDescriptionVisible = value;
                    RaisePropertyChangedEvent("IsDescriptionVisible");
                    // During Initialize a stored value of 1 changes the field from its default
                    // false, so this branch also rewrites the preference it just read.
                    if (value)
                    {
                        Singleton<PreferenceManager>.Instance.SetPreferenceValue("ReportCenterUserOptions", "ShowDescriptions", 1, PreferenceTypes.User);
                    }
                    else
                    {
                        Singleton<PreferenceManager>.Instance.SetPreferenceValue("ReportCenterUserOptions", "ShowDescriptions", 0, PreferenceTypes.User);
                    }
                }
            }
        }

        /// <summary>
        /// True while reports are marked stale; RefreshReport recomputes it from every option,
        /// RefreshSelectedReport clears it when no loaded report is stale, and other handlers only
        /// set it.
        /// </summary>
        public bool ReportUpdateRequired
        {
            get
            {
                return reportUpdateRequired;
            }
            private set
            {
                if (reportUpdateRequired != value)
                {
                    reportUpdateRequired = value;
                    // Every real change sends the new value to the engraving report through
                    // ReportParametersChanged before the property notification.
                    ReportParametersChanged();
                    RaisePropertyChangedEvent("ReportUpdateRequired");
                }
            }
        }

        /// <summary>
        /// Reads and writes the phase stored on ProjectModelView, so there is no backing field
        /// here. Moving between two bid or design phases is applied without a dialog and without
        /// marking reports stale. Any other change must pass AllowedToUpdatePhase, which may show
        /// confirmation dialogs.
        /// </summary>
        public ProjectPhaseType SelectedProjectPhase
        {
            get
            { return ProjectModelView.GetInstance.ProjectPhase; }
            set
            {
                // Only AllowedToUpdatePhase assigns this, so it stays false on the first branch
                // and on a refused change.
                bool isBACnetVisibilityRequired = false;
                // SelectedProjectPhase is read again here from the model, so both comparisons use
                // the phase as it was before this assignment.
                if (SelectedProjectPhase != value && SelectedProjectPhase.IsBidOrDesignPhase && value.IsBidOrDesignPhase)
                {
                    ProjectModelView.GetInstance.ProjectPhase = value;
                }
                else if (SelectedProjectPhase != value && AllowedToUpdatePhase(value, out isBACnetVisibilityRequired))
                {
                    ProjectModelView.GetInstance.ProjectPhase = value;
                    // An accepted change outside the bid and design pair marks the center as
                    // needing an update, which also notifies the engraving report.
                    ReportUpdateRequired = true;

                    // The flag is true only after a confirmed change to Submittal, so moving to
                    // any other allowed phase takes the pre-startup checklist report out of the
                    // package.
                    var bacnetReport = ReportOption.GetAllOptions().FirstOrDefault(report => { return report.ReportType == ReportType.PreStartupChecklist; });
                    if (bacnetReport != null)
                    {
                        bacnetReport.IsReportVisibleInReportPackage = isBACnetVisibilityRequired;

                    }
                }

                // The ObjectSelectedEvent and the notification below are sent even when the phase
                // is unchanged or the change was refused, so listeners and the bound selector
                // re-read the stored phase.
                var args = new UIEventArgs(QuantumResiUIContext.ReportCenter, ProjectModelView.GetInstance.ProjectPhase);

                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);
                RaisePropertyChangedEventAsync("SelectedProjectPhase", DispatcherPriority.Render);
            }
        }

        /// <summary>
        /// ProjectNumber, QuotationNumber, QuotationRevisionId and myProjectsProjectNumber only
        /// read ProjectModelView; their notifications come from GetInstance_PropertyChanged and
        /// from the Change command handlers that end edit mode.
        /// </summary>
        public string ProjectNumber
        {
            get
            {
                return ProjectModelView.GetInstance.Number;
            }
        }

        public string QuotationNumber
        {
            get
            {
                return ProjectModelView.GetInstance.QuotationNumber;
            }
        }

        public string QuotationRevisionId
        {
            get
            {
                return ProjectModelView.GetInstance.QuotationRevisionId;
            }
        }

        /// <summary>
        /// Writes straight through to ProjectModelView and skips the write and the notification
        /// when the text is unchanged; GetInstance_PropertyChanged also re-raises DocumentRevision
        /// when the model changes it elsewhere.
        /// </summary>
        [ApplicableProjectType(false, true)]
        public string DocumentRevision
        {
            get { return ProjectModelView.GetInstance.DocumentRevision; }
            set
            {
                if (DocumentRevision != value)
                {
                    ProjectModelView.GetInstance.DocumentRevision = value;
                    RaisePropertyChangedEventAsync("DocumentRevision", DispatcherPriority.Render);
                }
            }
        }

        public string myProjectsProjectNumber
        {
            get
            {
                return ProjectModelView.GetInstance.myProjectsProjectId;
            }
        }

        /// <summary>
        /// The selector offers only ProjectPhaseType.ProjectPhaseTypeForReports, not every phase
        /// type.
        /// </summary>
        public IList<Belridor.Gulliver.DomainObjects.ProjectPhaseType> ProjectPhases
        {
            get
            {
                return ProjectPhaseType.ProjectPhaseTypeForReports;
            }
        }

        /// <summary>
        /// The five Is...Editable flags are kept mutually exclusive by the Make...Editable
        /// handlers, which clear the others before setting their own, and
        /// UnloadReportCenterPopupWindow clears all of them.
        /// </summary>
        public bool IsPhaseEditable
        {
            get
            {
                return isPhaseEditable;
            }
            set
            {
                if (IsPhaseEditable != value)
                {
                    isPhaseEditable = value;
                    RaisePropertyChangedEvent("IsPhaseEditable");
                }
            }
        }

        public bool IsProjectNumberEditable
        {
            get
            {
                return isProjectNumberEditable;
            }
            set
            {
                if (IsProjectNumberEditable != value)
                {
                    isProjectNumberEditable = value;
                    RaisePropertyChangedEvent("IsProjectNumberEditable");
                }
            }
        }

        public bool IsmyProjectsProjectNumberEditable
        {
            get
            {
                return ismyProjectsProjectNumberEditable;
            }
            set
            {
                if (IsmyProjectsProjectNumberEditable != value)
                {
                    ismyProjectsProjectNumberEditable = value;
                    RaisePropertyChangedEvent("IsmyProjectsProjectNumberEditable");
                }
            }
        }

        /// <summary>
        /// Set from ExportToOQTInProgress, where any state other than InProgress gives false.
        /// </summary>
        public bool IsOQTExportInProgress
        {
            get
            {
                return isOQTExportInProgress;
            }
            set
            {
                if (isOQTExportInProgress != value)
                {
                    isOQTExportInProgress = value;
                    //Prevent from interleaved state changes caused by interaction of views, i.g by click at the same timing.
                    if (isOQTExportInProgress)
                    {
                        IsProjectNumberEditable = false;
                        IsQuotationNumberEditable = false;
                        IsQuotationRevisionIdEditable = false;
                    }
                    RaisePropertyChangedEvent("IsOQTExportInProgress");
                }
            }
        }

        public bool IsQuotationNumberEditable
        {
            get
            {
                return isQuotationNumberEditable;
            }
            set
            {
                if (IsQuotationNumberEditable != value)
                {
                    isQuotationNumberEditable = value;
                    RaisePropertyChangedEvent("IsQuotationNumberEditable");
                }
            }
        }

        public bool IsQuotationRevisionIdEditable
        {
            get
            {
                return isQuotationRevisionIdEditable;
            }
            set
            {
                if (IsQuotationRevisionIdEditable != value)
                {
                    isQuotationRevisionIdEditable = value;
                    RaisePropertyChangedEvent("IsQuotationRevisionIdEditable");
                }
            }
        }

        /// <summary>
        /// The list is built on the first read and cached in reportSupportedCultures; each pair's
        /// bool key tells whether that culture can be chosen, and building it also sets
        /// SelectedReportCulture to the current report culture.
        /// </summary>
        public ReadOnlyCollection<KeyValuePair<bool, ISupportedCultureInfo>> ReportSupportedCultures
        {
            get
            {
                if (reportSupportedCultures == null)
                {
                    reportSupportedCultures = GetSupportedReportCultures();
                }
                return reportSupportedCultures.AsReadOnly();
            }
        }

        /// <summary>
        /// Adds every supported culture with a true key. When the current report culture is not
        /// among them, it is looked up in the full culture list and appended with a false key, so
        /// the selector can still show the active culture while marking it unavailable.
        /// </summary>
        private List<KeyValuePair<bool, ISupportedCultureInfo>> GetSupportedReportCultures()
        {
            var cultures = new List<KeyValuePair<bool, ISupportedCultureInfo>>();

            foreach (ReferenceLazyLoad<uint, ReferenceInfoObjectType, SupportedCultureInfo> cultureInfoLazy in I18NInfo.GetAllSupportedCultureInfos())
            {
                cultures.Add(new KeyValuePair<bool, ISupportedCultureInfo>(true, cultureInfoLazy.Value));
            }

            // Check if the current reporting culture supported.
            KeyValuePair<bool, ISupportedCultureInfo> reportCulture =
                cultures.SingleOrDefault(ci => ci.Value.CultureName.Equals(ReportUtilities.ReportCultureInfo.Name, System.StringComparison.CurrentCultureIgnoreCase));

            // No match gives the default pair, with a null Value and a false key, and that default
            // is how the missing culture is detected.
            if (reportCulture.Equals(default(KeyValuePair<bool, ISupportedCultureInfo>)))
            {
                // The current reporting culture not supported, add to the list and disable.
                reportCulture = new KeyValuePair<bool, ISupportedCultureInfo>(false,
                    I18NInfo.AllCultureInfos.First(ci => ci.CultureName.Equals(ReportUtilities.ReportCultureInfo.Name, System.StringComparison.CurrentCultureIgnoreCase)));
                // First throws if the report culture is not in AllCultureInfos either.
                cultures.Add(reportCulture);
            }
            // The backing field is set directly, bypassing the setter, so building the list never
            // rewrites ReportUtilities.ReportCultureInfo or starts a refresh.
            selectedReportCulture = reportCulture;
            RaisePropertyChangedEvent("SelectedReportCulture");

            return cultures;
        }

        /// <summary>
        /// Changes are detected by comparing the culture info objects, not the enabled key.
        /// </summary>
        public KeyValuePair<bool, ISupportedCultureInfo> SelectedReportCulture
        {
            get
            {
                return selectedReportCulture;
            }
            set
            {
                if (selectedReportCulture.Value != value.Value)
                {
                    // A real change first makes the chosen culture the global report culture,
                    // built from its culture name.
                    ReportUtilities.ReportCultureInfo = new CultureInfo(value.Value.CultureName);
                    selectedReportCulture = value;
                    RaisePropertyChangedEvent("SelectedReportCulture");
                    // The command is null until ConfigureCommands has run, so a culture change
                    // before that only updates the culture; afterwards the false parameter asks
                    // RefreshAllReports to refresh rather than cancel.
                    if (RefreshAllReportsCommand != null)
                    {
                        RefreshAllReportsCommand.Execute(false);
                    }
                }
            }
        }

        /// <summary>
        /// Decides whether a phase change may proceed and reports through isReportVisible whether
        /// the pre-startup checklist report should join the package. Submittal needs the project,
        /// quotation and revision values plus an OK confirmation. Bid or design targets need a
        /// three-way answer that also chooses whether device numbering is recalculated. Any other
        /// target is allowed with no dialog. Since the caller handles moves between bid or design
        /// phases itself, the bid or design branch is reached only when leaving some other phase.
        /// </summary>
        private bool AllowedToUpdatePhase(ProjectPhaseType value, out bool isReportVisible)
        {
            bool isAllowed = true;
            isReportVisible = false;

            if (value == ProjectPhaseType.Submittal)
            {
                // A non-empty message blocks the change outright with a warning, and no
                // confirmation is asked.
                string message = ValidationMessageForQuotationAndProjectNumber();
                if (!string.IsNullOrEmpty(message))
                {
                    MessageDialogService.ShowDialogBoxOnActiveWindow(
                        message,
                        VisualIdManager.GetManager().GetString((I18NStringKey)397)
                        , CustomDialogButtons.OK, CustomDialogIcons.Warning);
                    isAllowed = false;
                }
                else
                {
                    message = VisualIdManager.GetManager().GetString((I18NStringKey)21932);
                    isAllowed = MessageDialogService.ShowDialogBoxOnActiveWindow(message,
                        VisualIdManager.GetManager().GetString((I18NStringKey)397)
                        , CustomDialogButtons.OKCancel,
                        CustomDialogIcons.Question) == CustomDialogResults.OK;
                    if (isAllowed)
                    {
                        // Only a confirmed Submittal change asks for the checklist report in the
                        // package, and it always turns device numbering recalculation off.
                        isReportVisible = true;
                        ProjectModelView.GetInstance.ReCalculateDeviceNumbering = false;
                    }
                }
            }
            else if (value.IsBidOrDesignPhase)
            {
                string message = VisualIdManager.GetManager().GetString((I18NStringKey)23858);

                TriStateDialogResult phaseChangeConfirmation = MessageDialogService.ShowTriStateMessageBoxWithGrayButton(
                            message,
                            VisualIdManager.GetManager().GetString((I18NStringKey)397),
                            languageManager.GetString((I18NStringKey)13976),
                            VisualIdManager.GetManager().GetString((I18NStringKey)23856),
                            VisualIdManager.GetManager().GetString((I18NStringKey)23857),
                            CustomDialogIcons.Question, 800, UtilityFunctions.ActiveWindow());
                // Button1 (yes) and Button2 (no) both allow the change and differ only in ReCalculateDeviceNumbering;
                // Button3 (cancel) or any other result refuses it and leaves the recalculation flag as it
                // was.
                switch (phaseChangeConfirmation)
                {
                    case TriStateDialogResult.Button3:
                        isAllowed = false;
                        break;
                    case TriStateDialogResult.Button1:
                        ProjectModelView.GetInstance.ReCalculateDeviceNumbering = true;
                        break;
                    case TriStateDialogResult.Button2:
                        ProjectModelView.GetInstance.ReCalculateDeviceNumbering = false;
                        break;
                    default:
                        isAllowed = false;
                        break;
                }
            }
            return isAllowed;
        }

        /// <summary>
        /// Returns the message for the first gap in a fixed order: quotation and project numbers
        /// both empty, then quotation number empty, then quotation revision id empty, then project
        /// number empty. Null and empty count alike. An empty result means all four checks passed,
        /// which AllowedToUpdatePhase takes as permission to ask for confirmation.
        /// </summary>
        private string ValidationMessageForQuotationAndProjectNumber()
        {
            string message = string.Empty;
            if (string.IsNullOrEmpty(ProjectModelView.GetInstance.QuotationNumber) &&
                string.IsNullOrEmpty(ProjectModelView.GetInstance.Number))
            {
                message = VisualIdManager.GetManager().GetString((I18NStringKey)21994);//message 21994
            }
            else if (string.IsNullOrEmpty(ProjectModelView.GetInstance.QuotationNumber))
            {
                message = VisualIdManager.GetManager().GetString((I18NStringKey)22001);//message 22001
            }
            else if (string.IsNullOrEmpty(ProjectModelView.GetInstance.QuotationRevisionId))
            {
                message = VisualIdManager.GetManager().GetString((I18NStringKey)30073);//message 30073
            }
            else if (string.IsNullOrEmpty(ProjectModelView.GetInstance.Number))
            {
                message = VisualIdManager.GetManager().GetString((I18NStringKey)22000);//message 22000
            }
            return message;
        }

        /// <summary>
        /// Unlike the other flags, this setter notifies on every assignment, even an unchanged one.
        /// It starts true, Initialize sets it false when export to myProjects is supported, and
        /// SelectOQTMode and SelectmyProjectsMode switch it afterwards.
        /// </summary>
        public bool IsInOQTMode
        {
            get
            {
                return isInOQTMode;
            }
            set
            {
                isInOQTMode = value;
                RaisePropertyChangedEvent("IsInOQTMode");
            }
        }

        /// <summary>
        /// The label is the fixed text OQT while the legacy quote export feature flag is on,
        /// otherwise a localized string.
        /// </summary>
        public string OQTButtonLabel => FeatureFlagBusinessRules.IsLegacyQuoteExportEnabled
                    ? "OQT"
                    : VisualIdManager.GetManager().GetString((I18NStringKey)37352);

        #region Command Configurator

        /// <summary>
        /// Creates each command once; RefreshAllReportsCommand is the only one with a CanExecute,
        /// and that check returns IsCancelEnabled.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            CloseReportCenterViewCommand = new DelegateCommand<object>(CloseReportCenterView);
            SelectUnselectAllReportsCommand = new DelegateCommand<object>(SelectUnselectAllReports);
            RefreshAllReportsCommand = new DelegateCommand<object>(RefreshAllReports, CanRefreshReport);
            EditPhaseCommand = new DelegateCommand<object>(MakeProjectPhaseEditable);
            EditProjectNumberCommand = new DelegateCommand<object>(MakeProjectNumberEditable);
            EditQuotationNumberCommand = new DelegateCommand<object>(MakeQuotationNumberEditable);
            EditQuotationRevisionIdCommand = new DelegateCommand<object>(MakeQuotationRevisionIdEditable);
            ChangePhaseCommand = new DelegateCommand<object>(ChangeProjectPhase);
            ChangeProjectNumberCommand = new DelegateCommand<object>(ChangeProjectNumber);
            ChangeQuotationNumberCommand = new DelegateCommand<object>(ChangeQuotationNumber);
            ChangeQuotationRevisionIdCommand = new DelegateCommand<object>(ChangeQuotationRevisionId);
            UnloadReportCenterPopupWindowCommand = new DelegateCommand<object>(UnloadReportCenterPopupWindow);
            ChangeGraphicalReportModeCommand = new DelegateCommand<object>(ChangeGraphicalReportMode);
            ReportWindowActivationCommand = new DelegateCommand<object>(OnReportWindowActivation);
            SelectOQTModeCommand = new DelegateCommand<object>(SelectOQTMode);
            SelectmyProjectsModeCommand = new DelegateCommand<object>(SelectmyProjectsMode);
            EditmyProjectsProjectNumberCommand = new DelegateCommand<object>(MakemyProjectsProjectNumberEditable);
            ChangemyProjectsProjectNumberCommand = new DelegateCommand<object>(ChangemyProjectsProjectNumber);
        }
        #endregion
        /// <summary>
        /// Builds the Reports dictionary from every report option and listens to each option's
        /// property changes. It then loads the description preference and starts following project
        /// property changes. A report type returned twice by GetAllOptions would make
        /// Dictionary.Add throw.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            Reports = new Dictionary<ReportType, ReportOption>();
            foreach (var report in ReportOption.GetAllOptions())
            {
                AddPropertyChangeListener(report, Report_PropertyChanged);
                Reports.Add(report.ReportType, report);
            }

            // The field already starts false, so on a first Initialize this assignment changes
            // nothing and publishes no engraving event.
            ReportUpdateRequired = false;
            // The stored preference is turned into text and parsed with int.Parse, so only 1 means
            // shown; a value that is not an integer makes the parse throw.
            IsDescriptionVisible = int.Parse(Singleton<PreferenceManager>.Instance.GetPreferenceValue("ReportCenterUserOptions", "ShowDescriptions", PreferenceTypes.User).ToString()) == 1;

            // Removed again in OnDispose; while it stays attached the project model keeps a
            // reference to this view model.
            ProjectModelView.GetInstance.PropertyChanged += GetInstance_PropertyChanged;
            // When export to myProjects is supported the center opens in myProjects mode instead
            // of the default OQT mode.
            if(ReportUtility.IsExportToMyProjectsSupported())
                IsInOQTMode = false;
        }

        /// <summary>
        /// Maps project model property names onto this view model's names: Number becomes
        /// ProjectNumber and MyProjectsProjectId becomes myProjectsProjectNumber. Other names are
        /// ignored, including ProjectPhase.
        /// </summary>
        private void GetInstance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Number":
                    OnPropertyChanged("ProjectNumber");
                    break;
                case "QuotationNumber":
                    OnPropertyChanged("QuotationNumber");
                    break;
                case "QuotationRevisionId":
                    OnPropertyChanged("QuotationRevisionId");
                    break;
                case "DocumentRevision":
                    OnPropertyChanged("DocumentRevision");
                    break;
                case "MyProjectsProjectId":
                    OnPropertyChanged("myProjectsProjectNumber");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Rebuilds Reports from ReportOption.GetAllOptions(true), ordered by report code. Types
        /// that disappeared are hidden and unsubscribed. Types that remain keep their existing
        /// option object, so their visibility, load and refresh flags carry over, and only new
        /// options get a listener. A single Reports notification then tells bindings to re-read the
        /// new dictionary.
        /// </summary>
        private void RefreshReportList()
        {
            // Event handlers can call this before Initialize has run, when Reports would still be
            // null.
            if (Initialized == false)
            {
                Initialize();
            }

            var latestReports = ReportOption.GetAllOptions(true);

            //removeOldReports
            Reports.Keys.Select(x => x).Except(latestReports.Select(x => x.ReportType)).
                    ForEach(reportType =>
                            {
                                // First cannot fail here because the report type was taken from
                                // this same dictionary's keys.
                                var oldReport = Reports.Values.First(newReport => newReport.ReportType == reportType);
                                // Hiding happens before the listener is removed, so
                                // Report_PropertyChanged can still react to this option becoming
                                // hidden.
                                oldReport.IsReportVisible = false;
                                RemovePropertyChangeListener(oldReport, Report_PropertyChanged);
                            });

            // The old dictionary is kept aside so remaining options can be reused instead of the
            // fresh instances from GetAllOptions.
            var oldReportList = Reports;

            Reports = new Dictionary<ReportType, ReportOption>();

            foreach (var report in latestReports.OrderBy(r => r.ReportType.Code))
            {
                var reportOption = report;
                if (oldReportList.Values.Any(oldReport => oldReport.ReportType == report.ReportType))
                {
                    reportOption = oldReportList.Values.First(oldReport => oldReport.ReportType == report.ReportType);
                }
                else
                {
                    // Options that were already present keep their existing subscription, so each
                    // option is subscribed only once.
                    AddPropertyChangeListener(reportOption, Report_PropertyChanged);
                }

                Reports.Add(reportOption.ReportType, reportOption);
            }


            RaisePropertyChangedEvent("Reports");
        }


        /// <summary>
        /// Reacts to two option properties. Hiding a report publishes ReportSelectionChangedEvent
        /// and marks it unloaded and stale, so the next selection loads and refreshes it anew. Any
        /// visibility change also re-runs the one-line validation, which may hide the one-line
        /// report again. A package membership change outside the preference load marks the package
        /// and the center as needing an update.
        /// </summary>
        private void Report_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {

            var reportOption = (ReportOption)eventArgs.Sender;

            if (eventArgs.Value.PropertyName == "IsReportVisible")
            {
                Reports[reportOption.ReportType].IsReportVisible = reportOption.IsReportVisible;
                RaisePropertyChangedEvent("VisibleReports");

                if (!reportOption.IsReportVisible)
                {
                    UIEventArgs uiEvent = new UIEventArgs(QuantumResiUIContext.ReportCenter, reportOption);
                    EventMessenger.PublishEvent<ReportSelectionChangedEvent, UIEventArgs>(uiEvent);
                    reportOption.IsReportLoaded = false;

                    reportOption.IsReportRefreshRequired = true;
                }

                // For the one-line and package options this can show a warning and switch the
                // one-line report off in the center and the package.
                ValidateRefreshOneLineReport(reportOption);
            }
            else if (eventArgs.Value.PropertyName == "IsReportVisibleInReportPackage")
            {
                // While ShowReport applies the stored preferences, package changes are not treated
                // as edits, so opening the center does not mark everything stale.
                if (!loadFromPreference)
                {
                    ReportUpdateRequired = true;
                    this.Reports[ReportType.ReportPackage].IsReportRefreshRequired = true;
                }

                // A report that is in the package but not shown on its own is refreshed here;
                // RefreshReport acts on it only while the package is the selected report.
                if (!reportOption.IsReportVisible)
                {
                    RefreshReport(reportOption);
                }
            }
        }




        #region EventSubscriptionConfigurator
        /// <summary>
        /// Registers the handlers for UI communication events; most filter on the report center
        /// context and on the payload type, so the casts inside the handlers hold.
        /// </summary>
        protected override void ConfigureEventSubscriptions()

        {
            base.ConfigureEventSubscriptions();

            SubscribeToUICommunicationEvent<UICommunicationEvent>(
                args => CloseDialog("ReportCenterWindow"),
                UICommunicationType.CloseApplication);

            // ShowReport casts Data to ReportType, which this filter guarantees.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(ShowReport, (UICommunicationType)QuantumResiUICommunicationType.ShowReport,
                                args => args.UIContext == QuantumResiUIContext.ReportCenter &&
                                args.Data is ReportType);

            // The three parameter events share one handler, which only looks at the stale flags
            // and never reads the payload.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnReportParamsChanged, (UICommunicationType)QuantumResiUICommunicationType.ReportParamsChanged,
                                args => args.UIContext == QuantumResiUIContext.ReportCenter);

            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnReportParamsChanged, (UICommunicationType)QuantumResiUICommunicationType.ReportParamsWithStartingPageNumberChanged,
                                args => args.UIContext == QuantumResiUIContext.ReportCenter && args.Data is int);

            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnReportParamsChanged, (UICommunicationType)QuantumResiUICommunicationType.ReportParamsWithPrintPageNumbersChanged,
                               args => args.UIContext == QuantumResiUIContext.ReportCenter && args.Data is bool);

            // UnloadReportCenterPopupWindow publishes this same event type, and
            // OnReportGenerationCompleted checks the context again before acting.
            SubscribeToUICommunicationEvent<ModalDialogOpenClose>(OnReportGenerationCompleted, UICommunicationType.ClearModalDialog, useLoosePubSub: true);

            // Only the modeless dialog whose data text is ReportCenterWindow counts as this window
            // closing.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnClosingReportCenter, UICommunicationType.ClosingModelessDialog,
                                 args => args.Data.ToString() == "ReportCenterWindow");

            // Phase choices coming from the engraving report go through the same setter, dialogs
            // included.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(UpdateProjectPhase, (UICommunicationType)QuantumResiUICommunicationType.SubmitProjectDetail,
                   args => (args.UIContext == QuantumResiUIContext.EngravingReport)
                           && (args.Data is ProjectPhaseType), useLoosePubSub: true);

            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnBACnetReportEnabled, (UICommunicationType)QuantumResiUICommunicationType.BACnetReportEnabled);

            SubscribeToUICommunicationEvent<UICommunicationEvent>(ExportToOQTInProgress, UICommunicationType.ExportToOQTInProcess,
                   args => args.Data is ExportToOQTState);

            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnUpdateAvailableReportList, UICommunicationType.UpdateAvailableReportList, useLoosePubSub: true);
        }
        #endregion

        /// <summary>
        /// Clears the shared report data singletons and the cancellation token provider, detaches
        /// from ProjectModelView and cleans up ReportOption before letting the base class finish.
        /// </summary>
        protected override void OnDispose()
        {
            Singleton<LoopLayoutReportCommonDataForExport>.Cleanup();
            Singleton<GraphicalAreaTemplatesCommonDataForExport>.Cleanup();
            Singleton<LoopLayoutReportCommonDataForView>.Cleanup();
            Singleton<GraphicalAreaTemplatesCommonDataForView>.Cleanup();

            Singleton<LoopLayoutReportDataForExport>.Cleanup();
            Singleton<LoopLayoutReportDataForView>.Cleanup();
            Singleton<GraphicalAreaTemplatesReportData>.Cleanup();
            Singleton<ReportCancellationTokenProvider>.Cleanup();

            ProjectModelView.GetInstance.PropertyChanged -= GetInstance_PropertyChanged;
            ReportOption.Cleanup();
            base.OnDispose();
        }

        public ICommand CloseReportCenterViewCommand { get; private set; }

        /// <summary>
        /// Clears the runtime report cache before closing the popup, so reopening the center
        /// generates reports again.
        /// </summary>
        private void CloseReportCenterView(object parameter)
        {

            RuntimeReportManager.ClearCache();
            ClosePopupView("ReportCenterWindow");
        }
        public ICommand SelectUnselectAllReportsCommand { get; private set; }

        /// <summary>
        /// The parameter's text must parse as a boolean, otherwise bool.Parse throws. The report
        /// package entry is never toggled. Selecting all shows the BACnet report only when the
        /// project allows it, while clearing all hides it unconditionally; for example True shows
        /// every other report, and False hides every non-package report, BACnet included.
        /// </summary>
        private void SelectUnselectAllReports(object parameter)
        {
            var newVisibility = bool.Parse(parameter.ToString());

            foreach (var reportOption in Reports.Values)
            {
                if (reportOption.ReportType != ReportType.ReportPackage)
                {
                    if (reportOption.ReportType == ReportType.BACnet && newVisibility == true)
                    {
                        if (ReportCenterViewModel.IsBACnetReportVisible)
                        {
                            reportOption.IsReportVisible = true;
                        }
                    }
                    else
                        reportOption.IsReportVisible = newVisibility;
                }
            }
        }

        public ICommand RefreshAllReportsCommand { get; private set; }
        public ICommand EditPhaseCommand { get; private set; }
        public ICommand EditProjectNumberCommand { get; private set; }
        public ICommand EditQuotationNumberCommand { get; private set; }
        public ICommand EditQuotationRevisionIdCommand { get; private set; }

        [ApplicableProjectType(false, true)]
        public ICommand ChangePhaseCommand { get; private set; }

        [ApplicableProjectType(false, true)]
        public ICommand ChangeProjectNumberCommand { get; private set; }

        [ApplicableProjectType(false, true)]
        public ICommand ChangeQuotationNumberCommand { get; private set; }

        [ApplicableProjectType(false, true)]
        public ICommand ChangeQuotationRevisionIdCommand { get; private set; }
        public ICommand UnloadReportCenterPopupWindowCommand { get; private set; }
        public ICommand ReportWindowActivationCommand { get; private set; }
        public ICommand SelectOQTModeCommand { get; private set; }
        public ICommand SelectmyProjectsModeCommand { get; private set; }
        public ICommand EditmyProjectsProjectNumberCommand { get; private set; }
        public ICommand ChangemyProjectsProjectNumberCommand { get; private set; }

        public ICommand ChangeGraphicalReportModeCommand { get; private set; }

        /// <summary>
        /// Shared by refresh and cancel: a true parameter cancels the running refreshes, and null
        /// or false refreshes every report. Before either, the cache is cleared and the available
        /// report list is updated through an event, with DoEventsV2 letting its handlers run; a
        /// failed one-line validation stops here. At the end the project update flag is cleared and
        /// IsCancelEnabled is set true again.
        /// </summary>
        private void RefreshAllReports(object parameter)
        {
            RuntimeReportManager.ClearCache();

            var refreshAllReportsEvent = new UICommunicationEventArgs(UIContext,
                             UICommunicationType.UpdateAvailableReportList);
            EventMessenger.PublishUICommunicationEvent(refreshAllReportsEvent);
            UtilityFunctions.DoEventsV2();

            if (!CanRefreshOneLineReport()) return;

            // With no refresh running, cancel is turned off for the duration, which also disables
            // this command through CanRefreshReport.
            if (!ApplicationViewModel.Instance.IsAnyReportRefreshInProgress)
                IsCancelEnabled = false;

            // Loaded reports are marked fresh first; on the cancel path CancelReportRefresh then
            // marks the visible loaded ones stale again.
            Reports.Values.Where(report => report.IsReportLoaded).
                ToList().
                ForEach(report => { report.IsReportRefreshRequired = false; });
            // A non-null parameter that is not a boolean makes the cast throw.
            if (parameter != null && (bool)parameter == true)
            {
                //Cancel updating reports
                CancelReportRefresh();
                IsCancelEnabled = false;

            }
            else
            {
                foreach (var reportOption in Reports.Values)
                {
                    // RefreshReport skips options that are neither shown and loaded nor part of a
                    // selected package.
                    RefreshReport(reportOption);
                } ReportUpdateRequired = false;
            }

            ProjectStatusFlags.GetInstance.IsReportUpdateRequired = false;
            IsCancelEnabled = true;
        }

        private bool CanRefreshReport(object parameter)
        {
            return IsCancelEnabled;
        }

        /// <summary>
        /// Applies only to the one-line and package options. When CanRefreshOneLineReport fails,
        /// the one-line report is removed from both the center and the package and false is
        /// returned. For any other report type it returns true without validating.
        /// </summary>
        private bool ValidateRefreshOneLineReport(ReportOption reportOption)
        {
            //OneLine can only refresh for new versions of panels 
            if (reportOption.ReportType == ReportType.OneLine || reportOption.ReportType == ReportType.ReportPackage)
            {
                if (!CanRefreshOneLineReport())
                {
                    var oneLineOption = Reports.Values.FirstOrDefault(report => report.ReportType == ReportType.OneLine);
                    oneLineOption.IsReportVisible = false;
                    oneLineOption.IsReportVisibleInReportPackage = false;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Re-evaluates which reports are available each time the report window is activated.
        /// </summary>
        private void OnReportWindowActivation(object parmater)
        {
                OnUpdateAvailableReportList(null);            
        }

        /// <summary>
        /// Sends the layout mode change only to the graphical report currently selected, among loop
        /// layout, graphical area templates and shade drive layout; any other selection does
        /// nothing.
        /// </summary>
        private void ChangeGraphicalReportMode(object parameter)
        {
            if (selectedReport == ReportType.LoopLayout.Code)
            {
                var exitLayoutModeEvent = new UICommunicationEventArgs(QuantumResiUIContext.LoopLayoutReport, (UICommunicationType)QuantumResiUICommunicationType.ChangeLayoutModeOnEsc);
                EventMessenger.PublishUICommunicationEvent(exitLayoutModeEvent);
            }
            else if (selectedReport == ReportType.GraphicalAreaTemplates.Code)
            {
                var exitLayoutModeEvent = new UICommunicationEventArgs(QuantumResiUIContext.GraphicalAreaTemplatesReport, (UICommunicationType)QuantumResiUICommunicationType.ChangeLayoutModeOnEsc);
                EventMessenger.PublishUICommunicationEvent(exitLayoutModeEvent);
            }
            else if (selectedReport == ReportType.ShadeDriveLayout.Code)
            {
                var exitLayoutModeEvent = new UICommunicationEventArgs(QuantumResiUIContext.ShadeDriveLayoutReport, (UICommunicationType)QuantumResiUICommunicationType.ChangeLayoutModeOnEsc);
                EventMessenger.PublishUICommunicationEvent(exitLayoutModeEvent);
            }
        }

        /// <summary>
        /// Handles a request to show one report type. An unknown type first rebuilds the report
        /// list. On the first call visibility and package membership are read from two preference
        /// bitmasks. A project-wide update flag marks every report stale. Finally the requested
        /// report is made visible, selected and refreshed, while ReportType.None clears the
        /// selection.
        /// </summary>
        private void ShowReport(UIEventArgs args)
        {
            var reportType = (ReportType)args.Data;

            if (reportType != ReportType.None && !Reports.ContainsKey(reportType))
            {
                RefreshReportList();
            }

            if (loadFromPreference)
            {
                foreach (var report in Reports.Values)
                {
                    // BACnet visibility is never taken from the preferences.
                    if (report.ReportType != ReportType.BACnet)
                    {
                        // A report is shown when every bit of its UserOptions mask is set in the
                        // stored value; with mask 0100 and stored 0110 the AND gives 0100, equal
                        // to the mask, so it is shown, while stored 0010 gives 0000 and it stays
                        // hidden.
                        report.IsReportVisible = ((DomainObjects.Preferences.PreferenceEnumerations.TC_ReportCenterUserOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(
                            "ReportCenterUserOptions", "ShowReportOptions", PreferenceTypes.User)
                            & report.ReportType.UserOptions) == report.ReportType.UserOptions;
                        report.IsReportVisibleInReportPackage = ((DomainObjects.Preferences.PreferenceEnumerations.TC_ReportCenterUserOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(
                            "ReportCenterUserOptions", "ShowReportOptionsInReportPackage", PreferenceTypes.User)
                            & report.ReportType.UserOptions) == report.ReportType.UserOptions;
                    }
                }

                // Cleared only after both masks are applied, so package changes made above do not
                // mark the package stale.
                loadFromPreference = false;
            }


            //Check to see if all reports need to be refreshed
            if (ProjectStatusFlags.GetInstance.IsReportUpdateRequired)
            {
                Reports.Values.ToList().ForEach(report => report.IsReportRefreshRequired = true);
            }

            //Show Report
            if (reportType != ReportType.None)
            {
                foreach (var report in Reports.Values)
                {
                    if (report.ReportType == reportType)
                    {
                        report.IsReportVisible = true;

                        // If the option keeps IsReportVisible false after this assignment, the
                        // report is not selected and nothing is refreshed.
                        if (!report.IsReportVisible)
                        {
                            return;
                        }

                        SelectedReport = report.ReportType.Code;
                        // Needed when the code was already selected and the setter did nothing; if
                        // the setter already refreshed, the report is no longer stale and this
                        // call only rechecks the update flags.
                        RefreshSelectedReport(report);

                        return;
                    }
                }
            }
            else
            {
                SelectedReport = 0;
            }
        }

        /// <summary>
        /// Refreshes one report when it is shown and loaded in the center, or when it belongs to
        /// the package while the package is selected. Otherwise it returns without touching
        /// ReportUpdateRequired. The refresh is two events to the report's own UI context,
        /// PreRefreshReport then RefreshReport, after the one-line validation and an optional
        /// automatic device assignment.
        /// </summary>
        private void RefreshReport(ReportOption reportOption)
        {
            bool isReportCenterOptionSelected = (reportOption.IsReportVisible && reportOption.IsReportLoaded);

            bool isReportPackageOptionSelected = (reportOption.IsReportVisibleInReportPackage) && (this.SelectedReport == ReportType.ReportPackage.Code);

            if (isReportCenterOptionSelected || isReportPackageOptionSelected)
            {
                //OneLine can only refresh for new versions of panels 
                if (!ValidateRefreshOneLineReport(reportOption)) return;

                if (ShouldAutoAssignDevicesOnStandaloneQSLink(reportOption))
                    ApplicationViewModel.Instance.AutoAssignDevicesOnStandaloneQSLink();

                var preRefreshEvent = new UICommunicationEventArgs(reportOption.ReportType.UIContext,
                           UICommunicationType.PreRefreshReport, reportOption);
                EventMessenger.PublishUICommunicationEvent(preRefreshEvent);
                var refreshEvent = new UICommunicationEventArgs(reportOption.ReportType.UIContext,
                           (UICommunicationType)QuantumResiUICommunicationType.RefreshReport, reportOption);
                EventMessenger.PublishUICommunicationEvent(refreshEvent);

                reportOption.IsReportRefreshRequired = false;

                // The engraving report is sent the parameter-changed event again while updates are
                // still pending.
                if (reportOption.ReportType == ReportType.Engraving && ReportUpdateRequired)
                {
                    ReportParametersChanged();
                }
            }
            else
            {
                return; //Report is not displayed
            }

            // Recomputed across all options, loaded or not, so one stale unloaded report keeps the
            // flag true.
            ReportUpdateRequired = (Reports.Values.FirstOrDefault(ro => ro.IsReportRefreshRequired) != null);
        }

        /// <summary>
        /// Validation runs only when multi-system support is on and the one-line report is shown,
        /// or is in the package while the package is shown. It then fails with a warning when any
        /// processor matching IsAthenaProcessor or any touch screen device has no processor system,
        /// checked in that order. Otherwise it defers to
        /// ISystemConnectionEvaluatorService.Validate, and in every other case it returns true
        /// without dialogs.
        /// </summary>
        private bool CanRefreshOneLineReport()
        {
            bool validationResult = true;
            var oneLineOption = Reports.Values.FirstOrDefault(report => report.ReportType == ReportType.OneLine);
            var reportPkgOption = Reports.Values.FirstOrDefault(report => report.ReportType == ReportType.ReportPackage);
            if ((oneLineOption?.IsReportVisible == true || ((oneLineOption?.IsReportVisibleInReportPackage) == true && (reportPkgOption?.IsReportVisible ?? false))) && ProjectModelView.IsMultiSystemSupported)
            {
                if (Project.Fetch().GetRootArea().GetAllProcessors().Any(processor =>
                                                    processor.EnclosureType.IsAthenaProcessor() &&
                                                    processor.ProcessorSystemAssignedTo == null))
                {
                    validationResult = false;
                    MessageDialogService.ShowDialogBoxOnActiveWindow(BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)36111), 
                        BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)58), CustomDialogButtons.OK,CustomDialogIcons.Warning);
                }
                else if (Project.Fetch().GetRootArea().GetAllControlStationDevices().Any(device => device.IsTouchScreenDevice &&
                                                                                                   device.ProcessorSystemAssignedTo == null))
                {
                    validationResult = false;

                    MessageDialogService.ShowDialogBoxOnActiveWindow(BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)36412), 
                        BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)58), 
                        CustomDialogButtons.OK, CustomDialogIcons.Warning);
                }
                else
                {
                    validationResult = Singleton<ServiceLocator>.Instance.Get<ISystemConnectionEvaluatorService>().Validate();
                }
            }
            return validationResult;
        }

        /// <summary>
        /// True for the one-line report when it is shown or is in a shown package, and for the
        /// package when one-line is part of it; RefreshReport then runs automatic device assignment
        /// before publishing the refresh.
        /// </summary>
        private bool ShouldAutoAssignDevicesOnStandaloneQSLink(ReportOption reportOption)
        {
            return (reportOption.ReportType == ReportType.OneLine && (reportOption.IsReportVisible ||
                (this.Reports.ContainsKey(ReportType.ReportPackage) && this.Reports[ReportType.ReportPackage].IsReportVisible && reportOption.IsReportVisibleInReportPackage))
                || (reportOption.ReportType == ReportType.ReportPackage && (this.Reports.ContainsKey(ReportType.OneLine) && this.Reports[ReportType.OneLine].IsReportVisibleInReportPackage)));
        }
        /// <summary>
        /// Only ever sets the update flag, never clears it, and does nothing before Initialize or
        /// when no report is stale.
        /// </summary>
        private void OnReportParamsChanged(UIEventArgs args)
        {
            if (Initialized)
            {
                int refreshableReportsCount = Reports.Values.Where(reportOption => reportOption.IsReportRefreshRequired).Count();
                if (refreshableReportsCount > 0)
                {
                    ReportUpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Re-enables cancel when the report center's modal dialog is cleared, and completes a
        /// close that OnClosingReportCenter postponed.
        /// </summary>
        private void OnReportGenerationCompleted(UIEventArgs args)
        {
            if (args.UIContext != QuantumResiUIContext.ReportCenter)
                return;
            IsCancelEnabled = true;
            if (IsReportCenterClosing)
                CloseReportCenterView(null);
        }

        /// <summary>
        /// With a refresh running, the close is postponed: the closing flag is set, the refreshes
        /// are cancelled and CancelClosingDialog is published, and OnReportGenerationCompleted
        /// closes the window later. With no refresh running the close goes ahead untouched.
        /// </summary>
        private void OnClosingReportCenter(UICommunicationEventArgs obj)
        {
            if (ApplicationViewModel.Instance.IsAnyReportRefreshInProgress)
            {
                IsReportCenterClosing = true;
                CancelReportRefresh();
                var refreshEvent = new UICommunicationEventArgs(UICommunicationType.CancelClosingDialog);
                EventMessenger.PublishUICommunicationEvent(refreshEvent);
            }
        }

        /// <summary>
        /// Requests cancellation through the shared token provider, then marks each shown and
        /// loaded report stale and tells its UI context to cancel, so that report refreshes again
        /// on its next selection.
        /// </summary>
        private void CancelReportRefresh()
        {
            Singleton<ReportCancellationTokenProvider>.Instance.RequestReportRefreshCancel();
            foreach (var reportOption in Reports.Values)
            {
                if (reportOption.IsReportVisible && reportOption.IsReportLoaded)
                {
                    reportOption.IsReportRefreshRequired = true;
                    var cancelEvent = new UICommunicationEventArgs(reportOption.ReportType.UIContext,
                               (UICommunicationType)QuantumResiUICommunicationType.CancelRefreshReport, reportOption);
                    EventMessenger.PublishUICommunicationEvent(cancelEvent);
                }
            }
        }
        /// <summary>
        /// Sends the current ReportUpdateRequired value as the payload of a refresh event to the
        /// engraving report context.
        /// </summary>
        private void ReportParametersChanged()
        {
            var engravingReportSettingChanged = new UICommunicationEventArgs(QuantumResiUIContext.EngravingReport, (UICommunicationType)QuantumResiUICommunicationType.RefreshReport, ReportUpdateRequired);
            EventMessenger.PublishUICommunicationEvent(engravingReportSettingChanged);
        }

        /// <summary>
        /// Each Make...Editable handler ignores a null parameter, turns every other edit flag off,
        /// lets pending UI work run with DoEventsV2 so the cleared flags are processed, and only
        /// then turns its own flag on.
        /// </summary>
        private void MakeProjectPhaseEditable(object parameter)
        {
            if (parameter != null)
            {
                IsProjectNumberEditable = false;
                IsmyProjectsProjectNumberEditable = false;
                IsQuotationNumberEditable = false;
                IsQuotationRevisionIdEditable = false;
                UtilityFunctions.DoEventsV2();
                IsPhaseEditable = true;
            }
        }

        private void MakeProjectNumberEditable(object parameter)
        {
            if (parameter != null)
            {
                IsmyProjectsProjectNumberEditable = false;
                IsQuotationNumberEditable = false;
                IsPhaseEditable = false;
                IsQuotationRevisionIdEditable = false;
                UtilityFunctions.DoEventsV2();
                IsProjectNumberEditable = true;
            }
        }

        private void MakemyProjectsProjectNumberEditable(object parameter)
        {
            if (parameter != null)
            {
                IsProjectNumberEditable = false;
                IsQuotationNumberEditable = false;
                IsPhaseEditable = false;
                IsQuotationRevisionIdEditable = false;
                UtilityFunctions.DoEventsV2();
                IsmyProjectsProjectNumberEditable = true;
            }
        }

        private void MakeQuotationNumberEditable(object parameter)
        {
            if (parameter != null)
            {
                IsPhaseEditable = false;
                IsProjectNumberEditable = false;
                IsmyProjectsProjectNumberEditable = false;
                IsQuotationRevisionIdEditable = false;
                UtilityFunctions.DoEventsV2();
                IsQuotationNumberEditable = true;
            }
        }

        private void MakeQuotationRevisionIdEditable(object parameter)
        {
            if (parameter != null)
            {
                IsQuotationNumberEditable = false;
                IsPhaseEditable = false;
                IsProjectNumberEditable = false;
                IsmyProjectsProjectNumberEditable = false;
                UtilityFunctions.DoEventsV2();
                IsQuotationRevisionIdEditable = true;
            }
        }

        /// <summary>
        /// Runs when the popup unloads: clears the cache, leaves every edit mode, resets the
        /// closing flag and publishes ClearModalDialog for the report center, which
        /// OnReportGenerationCompleted also receives and uses to re-enable cancel.
        /// </summary>
        private void UnloadReportCenterPopupWindow(object parameter)
        {
            RuntimeReportManager.ClearCache();
            IsPhaseEditable = false;
            IsProjectNumberEditable = false;
            IsmyProjectsProjectNumberEditable = false;
            IsQuotationNumberEditable = false;
            IsQuotationRevisionIdEditable = false;
            IsReportCenterClosing = false;
            UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUIContext.ReportCenter,
                                                                         UICommunicationType.ClearModalDialog);
            EventMessenger.PublishUICommunicationEvent<ModalDialogOpenClose>(args);
        }

        /// <summary>
        /// The setter may refuse or ignore the phase; in either case edit mode ends and the
        /// selector is told to re-read the stored phase.
        /// </summary>
        private void ChangeProjectPhase(object parameter)
        {
            if (parameter != null)
            {
                SelectedProjectPhase = (ProjectPhaseType)parameter;
                IsPhaseEditable = false;
                RaisePropertyChangedEvent("SelectedProjectPhase");
            }
        }

        /// <summary>
        /// The Change handlers write no value themselves; they end edit mode and re-notify the
        /// displayed value so it shows what the project now holds.
        /// </summary>
        private void ChangeProjectNumber(object parameter)
        {
            IsProjectNumberEditable = false;
            RaisePropertyChangedEvent("ProjectNumber");
        }

        private void ChangemyProjectsProjectNumber(object parameter)
        {
            IsmyProjectsProjectNumberEditable = false;
            RaisePropertyChangedEvent("myProjectsProjectNumber");
        }

        private void ChangeQuotationNumber(object parameter)
        {
            IsQuotationNumberEditable = false;
            RaisePropertyChangedEvent("QuotationNumber");
        }

        private void ChangeQuotationRevisionId(object parameter)
        {
            IsQuotationRevisionIdEditable = false;
            RaisePropertyChangedEvent("QuotationRevisionId");
        }
        /// <summary>
        /// Phase requests from the engraving report context pass through the same
        /// SelectedProjectPhase setter, dialogs included.
        /// </summary>
        private void UpdateProjectPhase(UIEventArgs args)
        {
            if (args != null && args.Data is ProjectPhaseType)
            {
                SelectedProjectPhase = (ProjectPhaseType)args.Data;
                RaisePropertyChangedEvent("SelectedProjectPhase");
            }
        }

        /// <summary>
        /// Removes the BACnet report from the center and the package, clears the selection if it
        /// was BACnet, and marks both the center and the package as needing an update.
        /// </summary>
        private void OnBACnetReportEnabled(object parameter)
        {
            this.Reports[ReportType.BACnet].IsReportVisible = false;
            this.Reports[ReportType.BACnet].IsReportVisibleInReportPackage = false;
            RaisePropertyChangedEvent("IsBACnetReportVisible");
            if (SelectedReport == ReportType.BACnet.Code)
            {
                SelectedReport = 0;
            }
            ReportUpdateRequired = true;
            this.Reports[ReportType.ReportPackage].IsReportRefreshRequired = true;
        }

        /// <summary>
        /// Rebuilds the report list, re-notifies the six visibility properties so bindings re-read
        /// availability, and then applies availability to the options directly with
        /// SetReportVisibility.
        /// </summary>
        private void OnUpdateAvailableReportList(UICommunicationEventArgs args)
        {
            RefreshReportList();
            OnPropertyChanged("IsShadeScheduleReportVisible");
            OnPropertyChanged("IsGraphicalShadeLayoutReportVisible");
            OnPropertyChanged("IsRFIReportVisible");
            OnPropertyChanged("IsLoopScheduleReportVisible");
            OnPropertyChanged("IsPanelScheduleReportVisible");
            OnPropertyChanged("IsDMXReportVisible");
            SetReportVisibility(ReportType.ShadeSchedule);
            SetReportVisibility(ReportType.ShadeDriveLayout);
            SetReportVisibility(ReportType.RFIReport);
            SetReportVisibility(ReportType.LoopLayout);
            SetReportVisibility(ReportType.PanelSchedule);
            SetReportVisibility(ReportType.DMXSchedule);
        }

        /// <summary>
        /// Any state other than InProgress ends the export mode.
        /// </summary>
        private void ExportToOQTInProgress(UIEventArgs args)
        {
            if (args != null && args.Data is ExportToOQTState)
            {
                ExportToOQTState state = (ExportToOQTState)args.Data;
                IsOQTExportInProgress = state == ExportToOQTState.InProgress ? true : false;
            }
        }

        /// <summary>
        /// Static, so it reads the current ProjectModelView setting without any state of this view
        /// model.
        /// </summary>
        public static bool IsBACnetReportVisible
        {
            get
            {                
                return ProjectModelView.IsBACnetVisible;
            }
        }

        /// <summary>
        /// OQT mode and myProjects mode are the two values of IsInOQTMode.
        /// </summary>
        private void SelectOQTMode(object parameter)
        {
            if (!IsInOQTMode)
            {
                IsInOQTMode = true;
            }
        }

        private void SelectmyProjectsMode(object parameter)
        {
            IsInOQTMode = false;
        }

        /// <summary>
        /// Publishes the selection before marking the option loaded; Report_PropertyChanged undoes
        /// the loaded mark when the report is hidden.
        /// </summary>
        private void LoadSelectedReport(ReportOption report)
        {
            UIEventArgs uiEvent = new UIEventArgs(QuantumResiUIContext.ReportCenter, report);
            EventMessenger.PublishEvent<ReportSelectionChangedEvent, UIEventArgs>(uiEvent);
            report.IsReportLoaded = true;
        }

        /// <summary>
        /// Refreshes the report only if it is shown and stale. Both the center flag and the project
        /// flag are cleared once no loaded report remains stale, so stale reports that were never
        /// loaded do not keep them set.
        /// </summary>
        private void RefreshSelectedReport(ReportOption report)
        {
            if (report.IsReportVisible && report.IsReportRefreshRequired)
            {
                RefreshReport(report);
            }

            if (!Reports.Values.Any(reportOption => reportOption.IsReportLoaded && reportOption.IsReportRefreshRequired))
            {
                ReportUpdateRequired = false;
                ProjectStatusFlags.GetInstance.IsReportUpdateRequired = false;
            }
        }
        #region Members
        private bool isDescriptionVisible;
        /// <summary>
        /// ReportType.Code of the selected report, or 0 when none is selected.
        /// </summary>
        private int selectedReport;
        private bool reportUpdateRequired;
        private bool isPhaseEditable;
        private bool isQuotationNumberEditable;
        private bool isQuotationRevisionIdEditable;
        private bool isProjectNumberEditable;
        private bool isOQTExportInProgress;
        private bool isReportCenterClosing;
        private bool ismyProjectsProjectNumberEditable;
        /// <summary>
        /// Null until ReportSupportedCultures is first read.
        /// </summary>
        private List<KeyValuePair<bool, ISupportedCultureInfo>> reportSupportedCultures;
        private KeyValuePair<bool, ISupportedCultureInfo> selectedReportCulture;
        /// <summary>
        /// True until the first ShowReport has applied the stored preferences; while true, package
        /// membership changes do not mark reports for update.
        /// </summary>
        private bool loadFromPreference = true;
        /// <summary>
        /// Starts true so the refresh command is enabled before any refresh has run.
        /// </summary>
        private bool isCancelEnabled = true;
        /// <summary>
        /// Starts in OQT mode; Initialize switches it off when export to myProjects is supported.
        /// </summary>
        private bool isInOQTMode = true;
        #endregion
    }
}
