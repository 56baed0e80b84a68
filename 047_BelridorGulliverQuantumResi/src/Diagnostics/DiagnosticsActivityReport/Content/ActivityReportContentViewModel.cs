/*
 * Shows activity-log entries from processor files in a date range and set of event categories,
 * with a typed text search and CSV export. Initialize loads the category tree from the integrated
 * XML and builds an identifier-to-category-name map. Choosing the activity-report action publishes
 * a request; the file-loaded notification then brings file paths and a log strategy into
 * OnContentViewLoaded. That handler parses and sorts the entries, sets the date range, stores the
 * entries for the active log type and calls FilterActivities. Each later step narrows the previous
 * list: full logs, then the category/date filter, then the search subset, which is what export
 * writes.
 */
namespace Belridor.Gulliver.QuantumResi.Diagnostics.DiagnosticsActivityReport.Content
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.IO;
	using System.Linq;
	using System.Windows.Input;
	using global::Belridor.Gulliver.Infrastructure;
	using global::Belridor.Gulliver.Infrastructure.I18N;
	using global::Belridor.Gulliver.QuantumResi.Diagnostics.DiagnosticsActivityReport.Events;
	using QuantumResi.Diagnostics.DiagnosticsActivityReport.Logs;
	using global::Belridor.Gulliver.QuantumResi.Diagnostics.DiagnosticsActivityReport.Services;
	using global::Belridor.Gulliver.QuantumResi.Diagnostics.DiagnosticsActivityReport.Utils;
	using global::Belridor.Gulliver.UIFramework.WpfCore;
	using global::Belridor.Gulliver.UIFramework.WpfCore.Events;
	using global::Belridor.Gulliver.CommonWpfControls;
	using global::Belridor.Gulliver.CoreInfrastructure.Logging;
	using global::Belridor.Gulliver.UIFramework.WpfCore.Utils;
	using global::Belridor.Gulliver.CoreInfrastructure.Configuration;
	using global::Belridor.Gulliver.Infrastructure.Configuration;
	using global::Belridor.Gulliver.DomainObjects;
	using System.Windows;
	using global::Belridor.Gulliver.DomainObjects.Reports;
	using Microsoft.Extensions.Logging;
	using System.Threading.Tasks;

	/// <summary>
	/// View model for the activity-report content area. For each log type (Gulliver or Athena) it
	/// keeps three lists; SelectedProcessorLogType decides which set every filter, search and
	/// export step reads.
	/// </summary>
	[BelridorLogging]
    public class ActivityReportContentViewModel : ViewModelBase
    {
        /// <summary>
        /// Days added to a date to get the default start of the range, so the range starts seven
        /// days before its end.
        /// </summary>
        public const int DEFAULT_TIME_RANGE_OFFSET = -7;

        /// <summary>
        /// Localized strings are resolved once, when the object is built, using the report culture
        /// rather than the UI culture.
        /// </summary>
        private readonly string ExportFileFilter = VisualIdManager.GetManager().GetString(I18NStringKey.CSV_files, ReportUtilities.ReportCultureInfo);
        private readonly string exportFileExtension = VisualIdManager.GetManager().GetString(I18NStringKey.csv, ReportUtilities.ReportCultureInfo);

        public readonly string defaultFilename = VisualIdManager.GetManager().GetString(I18NStringKey.ActivityReport_ExportDefaultFileName, ReportUtilities.ReportCultureInfo);

        private readonly string PeriodText = VisualIdManager.GetManager().GetString(I18NStringKey.From, ReportUtilities.ReportCultureInfo);
        private readonly string ToText = VisualIdManager.GetManager().GetString(I18NStringKey.To, ReportUtilities.ReportCultureInfo);
        /// <summary>
        /// Display text for the applied range; it is rebuilt only when FilterActivities runs, so
        /// editing the dates alone leaves it unchanged.
        /// </summary>
        private string periodString = string.Empty;
        private readonly string FromDateGreaterThanToDate = VisualIdManager.GetManager().GetString(I18NStringKey.TheFromDateHasToBeEarlierOrAtTheLatestEqualToTheToDate, ReportUtilities.ReportCultureInfo);
        private readonly string ToDateLessThanFromDate = VisualIdManager.GetManager().GetString(I18NStringKey.TheToDateHasToBeLaterOrAtTheEarliestEqualToTheFromDate, ReportUtilities.ReportCultureInfo);
        /// <summary>
        /// Names of the child categories that were checked at the last FilterActivities run.
        /// SetFilteredProcessorLogs matches entries against it, and IsThereANewSelections compares
        /// the current checkboxes with it to decide whether filtering is enabled.
        /// </summary>
        private List<string> selectedEventIdentifiers = new List<string> { };

        /// <summary>
        /// The starting range runs from seven days ago to now. OnContentViewLoaded replaces it once
        /// logs are parsed.
        /// </summary>
        private DateTime toDateTime = DateTime.Now;
        private DateTime fromDateTime = DateTime.Now.AddDays(DEFAULT_TIME_RANGE_OFFSET);
        private bool showWelcomeMessage = true;
        /// <summary>
        /// Cleared after the first load that finds entries, so later loads keep the start date the
        /// user chose and move only the end date.
        /// </summary>
        private bool firstFetch = true;
        /// <summary>
        /// Rebuilt from configuration on each access, not cached.
        /// </summary>
        private string integratedXMLPath => Path.Combine(GulliverCoreConfiguration.Instance.ApplicationFolderPath, GulliverConfiguration.Instance.IntegratedActivitiesXML);
        private string searchQuery = string.Empty;
        /// <summary>
        /// The query the last delayed search actually ran, which lets older delayed calls see that
        /// the current text was already applied.
        /// </summary>
        private string lastExecutedFilter = string.Empty;

        /// <summary>
        /// Two-level category tree: parent categories whose ChildEventCategories carry the checkbox
        /// state and the log identifiers.
        /// </summary>
        private List<EventCategory> eventsToFilter;
        private List<GulliverProcessorLog> gulliverProcessorLogs;
        private List<GulliverProcessorLog> gulliverFilteredProcessorLogs;
        private List<GulliverProcessorLog> gulliverSearchResults;

        private List<AthenaProcessorLog> athenaProcessorLogs;
        private List<AthenaProcessorLog> athenaFilteredProcessorLogs;
        private List<AthenaProcessorLog> athenaSearchResults;

        private ProcessorLogType processorLogType;
        private List<string> filePaths;
        private Dictionary<string, string> identifierToEventMapping;
        private bool showGrid;
        private bool showNotFoundMessage;
        private bool showNoFilterEventsSelectedMessage;
        /// <summary>
        /// Set by either date setter and cleared by FilterActivities. It keeps the filter command
        /// enabled while checkboxes are unchanged but the dates differ from the last run.
        /// </summary>
        private bool dateTimeHasChanged;
        private bool isSearchQueryStringNonempty;
        private bool isSearchResultEmpty;
        private bool showFilterActivitesButton = false;
        /// <summary>
        /// Set when a file request is published and cleared at the end of OnContentViewLoaded, so
        /// choosing the action again while a load is pending sends no second request.
        /// </summary>
        private bool fileInProgress = false;

        public ActivityReportContentViewModel()
        {
        }

        #region Interfaces
        /// <summary>
        /// Resolved from the service locator on every access rather than stored.
        /// </summary>
        public IFilterEventsService<EventCategory> FilterEventService
        {
            get
            {
                return ServiceLocator.Instance.Get<IFilterEventsService<EventCategory>>();
            }
        }
        #endregion

        #region Overrides

        public override void Initialize()
        {
            // The file path must be set before PopulateEventsList reads the category tree.
            this.FilterEventService.FilePath = integratedXMLPath;
            EventsToFilter = this.FilterEventService.PopulateEventsList();
            // The defaults must be applied before the mapping is built and before any
            // CanFilterActivities check compares states.
            SetDefaultFilterSelection();
            FillIdentifierToEventMappingList();
            base.Initialize();
        }

        protected override void ConfigureEventSubscriptions()
        {

            base.ConfigureEventSubscriptions();
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnContentViewLoaded, UICommunicationType.ActivityReportFileLoaded);
            SubscribeToEvent<ActionSelectorChangedEvent<DiagnosticsAction>, UIEventArgs<DiagnosticsAction>>(DiagnosticsActionChanged);
        }

        /// <summary>
        /// Publishes the customer-support-file request only for the activity-report action and only
        /// when no earlier request is still waiting for its file-loaded notification.
        /// </summary>
        private void DiagnosticsActionChanged(UIEventArgs<DiagnosticsAction> eventArgs)
        {
            if (eventArgs.Data != null &&
                !this.fileInProgress &&
                eventArgs.Data == DiagnosticsAction.DiagnoseActvityReport)
            {
                this.fileInProgress = true;
                EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.CustomerSupportFile));
            }
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            SelectClearAllCommand = new DelegateCommand<object>(SelectClearAll);
            // CanFilterActivities gates this command. The checkbox, select/clear and date handlers
            // call RaiseCanExecuteChanged so the button state follows edits.
            FilterActivitiesCommand = new DelegateCommand<object>(FilterActivities, CanFilterActivities);
            CheckboxCheckedCommand = new DelegateCommand<object>(CheckboxChecked);
            ShowUserGuideCommand = new DelegateCommand<object>(ShowUserGuide);
            ClearSearchBoxCommand = new DelegateCommand<object>(t => ClearSearchBox());
            // Export is enabled only when the active type's search results are non-empty; the
            // search-result setters refresh this state.
            ExportProcessorLogsCommand = new DelegateCommand<object>(ExportProcessorLogs, CanExportProcessorLogs);
            RefreshActivityReportCommand = new DelegateCommand<object>(RefreshActivityReport);
        }

        public ICommand ShowUserGuideCommand { get; private set; }
        public ICommand ClearSearchBoxCommand { get; private set; }
        public ICommand SearchTextCommand { get; private set; }
        public ICommand CheckboxCheckedCommand { get; private set; }
        public ICommand SelectClearAllCommand { get; private set; }
        public ICommand FilterActivitiesCommand { get; private set; }
        public ICommand ExportProcessorLogsCommand { get; private set; }
        public DelegateCommand<object> RefreshActivityReportCommand { get; private set; }
        public ICommand CopyCommand { get; private set; }

        /// <summary>
        /// Turned on at the first valid file-loaded notification, and never turned back off in this
        /// class.
        /// </summary>
        public bool ShowFilterActivitesButton
        {
            get
            {
                return showFilterActivitesButton;
            }

            set
            {
                if (showFilterActivitesButton != value)
                {
                    showFilterActivitesButton = value;
                    OnPropertyChanged("ShowFilterActivitesButton");
                }
            }
        }

        public List<GulliverProcessorLog> GulliverProcessorLogs
        {
            get { return this.gulliverProcessorLogs; }
            set
            {
                if (this.gulliverProcessorLogs != value)
                {
                    this.gulliverProcessorLogs = value;
                    OnPropertyChanged("GulliverProcessorLogs");
                }
            }
        }

        public List<GulliverProcessorLog> GulliverFilteredProcessorLogs
        {
            get { return this.gulliverFilteredProcessorLogs; }
            set
            {
                if (this.gulliverFilteredProcessorLogs != value)
                {
                    this.gulliverFilteredProcessorLogs = value;
                    OnPropertyChanged("GulliverFilteredProcessorLogs");
                }
            }
        }

        /// <summary>
        /// Every assignment refreshes IsSearchResultEmpty and the export command state, so the grid
        /// and export button follow both filter runs and searches. The Athena setter shares the
        /// same IsSearchResultEmpty flag.
        /// </summary>
        public List<GulliverProcessorLog> GulliverSearchResults
        {
            get { return this.gulliverSearchResults; }
            set
            {
                if (this.gulliverSearchResults != value)
                {
                    this.gulliverSearchResults = value;
                    if (this.gulliverSearchResults.Count == 0)
                    {
                        this.IsSearchResultEmpty = true;
                    }
                    else
                    {
                        this.IsSearchResultEmpty = false;
                    }

                    ((DelegateCommand<object>)this.ExportProcessorLogsCommand).RaiseCanExecuteChanged();
                    OnPropertyChanged("GulliverSearchResults");
                }
            }
        }

        public List<AthenaProcessorLog> AthenaProcessorLogs
        {
            get { return this.athenaProcessorLogs; }
            set
            {
                if (this.athenaProcessorLogs != value)
                {
                    this.athenaProcessorLogs = value;
                    OnPropertyChanged("AthenaProcessorLogs");
                }
            }
        }

        public List<AthenaProcessorLog> AthenaFilteredProcessorLogs
        {
            get { return this.athenaFilteredProcessorLogs; }
            set
            {
                if (this.athenaFilteredProcessorLogs != value)
                {
                    this.athenaFilteredProcessorLogs = value;
                    OnPropertyChanged("AthenaFilteredProcessorLogs");
                }
            }
        }

        public List<AthenaProcessorLog> AthenaSearchResults
        {
            get { return this.athenaSearchResults; }
            set
            {
                if (this.athenaSearchResults != value)
                {
                    this.athenaSearchResults = value;
                    if (this.athenaSearchResults.Count == 0)
                    {
                        this.IsSearchResultEmpty = true;
                    }
                    else
                    {
                        this.IsSearchResultEmpty = false;
                    }

                    ((DelegateCommand<object>)this.ExportProcessorLogsCommand).RaiseCanExecuteChanged();
                    OnPropertyChanged("AthenaSearchResults");
                }
            }
        }

        /// <summary>
        /// A changed value starts a delayed search before the non-empty flag is updated.
        /// FilterActivities clears the query through the field instead, so that reset starts no
        /// search.
        /// </summary>
        public string SearchQuery
        {
            get { return this.searchQuery; }
            set
            {
                if (this.searchQuery != value)
                {
                    this.searchQuery = value;
                    UpdateSearchResults();
                    this.IsSearchQueryStringNonempty = this.searchQuery.Length > 0;
                    RaisePropertyChangedEvent("SearchQuery");
                }
            }
        }

        /// <summary>
        /// Raises a change notice on every assignment, even when the value is the same.
        /// </summary>
        public bool IsSearchQueryStringNonempty
        {
            get { return this.isSearchQueryStringNonempty; }
            private set
            {
                this.isSearchQueryStringNonempty = value;
                RaisePropertyChangedEvent("IsSearchQueryStringNonempty");
            }
        }

        public List<string> FilePaths
        {
            get { return this.filePaths; }
            set
            {
                if (this.filePaths != value)
                {
                    this.filePaths = value;
                    OnPropertyChanged("FilePaths");
                }
            }
        }

        public List<string> SelectedEventIdentifiers
        {
            get { return this.selectedEventIdentifiers; }
            set
            {
                if (this.selectedEventIdentifiers != value)
                {
                    this.selectedEventIdentifiers = value;
                    OnPropertyChanged("SelectedEventIdentifiers");
                }
            }
        }

        public Dictionary<string, string> IdentifierToEventMapping
        {
            get { return this.identifierToEventMapping; }
            set
            {
                if (this.identifierToEventMapping != value)
                {
                    this.identifierToEventMapping = value;
                    OnPropertyChanged("IdentifierToEventMapping");
                }
            }
        }

        public List<EventCategory> EventsToFilter
        {
            get { return eventsToFilter; }
            set
            {
                if (eventsToFilter != value)
                {
                    eventsToFilter = value;
                    OnPropertyChanged("EventsToFilter");
                }
            }
        }

        /// <summary>
        /// Rejects an end earlier than the current start by throwing ArgumentException with the
        /// localized message. The start and end may be equal.
        /// </summary>
        public DateTime ToDateTime
        {
            get { return toDateTime; }
            set
            {
                if (toDateTime != value)
                {
                    if (value.CompareTo(this.FromDateTime) < 0)
                        throw new ArgumentException(this.ToDateLessThanFromDate);
                    toDateTime = value;
                    this.dateTimeHasChanged = true;
                    ((DelegateCommand<object>)this.FilterActivitiesCommand).RaiseCanExecuteChanged();
                    OnPropertyChanged("ToDateTime");
                }
            }
        }

        /// <summary>
        /// Rejects a start later than the current end by throwing. To move both dates, set them in
        /// an order that never crosses; OnContentViewLoaded sets the end first for this reason.
        /// </summary>
        public DateTime FromDateTime
        {
            get { return fromDateTime; }
            set
            {
                if (fromDateTime != value)
                {
                    if (value.CompareTo(this.ToDateTime) > 0)
                        throw new ArgumentException(this.FromDateGreaterThanToDate);

                    fromDateTime = value;
                    OnPropertyChanged("FromDateTime");
                    this.dateTimeHasChanged = true;
                    ((DelegateCommand<object>)this.FilterActivitiesCommand).RaiseCanExecuteChanged();
                }
            }
        }

        public string PeriodString
        {
            get
            {
                return periodString;
            }

            set
            {
                if (periodString != value)
                {
                    periodString = value;
                    OnPropertyChanged("PeriodString");
                }
            }
        }

        public bool ShowWelcomeMessage
        {
            get { return showWelcomeMessage; }
            set
            {
                showWelcomeMessage = value;
                this.OnPropertyChanged("ShowWelcomeMessage");
            }
        }

        public bool ShowGrid
        {
            get { return showGrid; }
            set
            {
                showGrid = value;
                this.OnPropertyChanged("ShowGrid");
            }
        }

        public bool ShowNotFoundMessage
        {
            get { return showNotFoundMessage; }
            set
            {
                showNotFoundMessage = value;
                this.OnPropertyChanged("ShowNotFoundMessage");
            }
        }

        /// <summary>
        /// Set only while loading Gulliver logs; an Athena load leaves the previous value. It
        /// raises no change notice.
        /// </summary>
        public bool IsProcessorDetailAvailable { get; set; }

        public bool IsSearchResultEmpty
        {
            get { return this.isSearchResultEmpty; }
            set
            {
                this.isSearchResultEmpty = value;
                this.OnPropertyChanged("IsSearchResultEmpty");
            }
        }

        public bool ShowNoFilterEventsSelectedMessage
        {
            get { return showNoFilterEventsSelectedMessage; }
            set
            {
                showNoFilterEventsSelectedMessage = value;
                this.OnPropertyChanged("ShowNoFilterEventsSelectedMessage");
            }
        }

        public ProcessorLogType SelectedProcessorLogType
        {
            get { return this.processorLogType; }
            set
            {
                this.processorLogType = value;
                OnPropertyChanged("SelectedProcessorLogType");
            }
        }

        #endregion

        #region Hotfix changes

        /// <summary>
        /// Republishes the activity-report action so the reload goes through
        /// DiagnosticsActionChanged and its in-progress guard, like a fresh selection.
        /// </summary>
        private void RefreshActivityReport(object parameter)
        {
            EventMessenger.PublishEvent<ActionSelectorChangedEvent<DiagnosticsAction>, UIEventArgs<DiagnosticsAction>>(
                new UIEventArgs<DiagnosticsAction>(UIContext, DiagnosticsAction.DiagnoseActvityReport));
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Resets only the child categories to their default state; parent checkboxes are left as
        /// they are.
        /// </summary>
        private void SetDefaultFilterSelection()
        {
            this.EventsToFilter.SelectMany(e => e.ChildEventCategories).ToList().ForEach(
                c =>
                {
                    c.State = c.DefaultState;
                });
        }

        private void ClearSearchBox()
        {
            this.SearchQuery = string.Empty;
        }

        /// <summary>
        /// Asks for a target file name. An empty name (dialog cancelled) does nothing, and a folder
        /// without write access shows the message and stops before the wait cursor is set. The file
        /// gets a fixed header for the active log type, then one line per search result from each
        /// entry's ToString, so it holds what the user is currently viewing, not the full filter
        /// result.
        /// </summary>
        private void ExportProcessorLogs(object obj)
        {
            string filename = UtilityFunctions.GetFileNameFromFileService(this.ExportFileFilter, this.defaultFilename, true, this.exportFileExtension);

            if (!string.IsNullOrEmpty(filename))
            {
                ActionResult<bool> actionResult = UtilityFunctions.HasWriteAccessToFolder(filename);

                if (!actionResult.Result)
                {
                    this.MessageDialogService.ShowError(actionResult.Message);
                    return;
                }

                UtilityFunctions.SetWaitCursor();
                string content = string.Empty;

                switch (this.SelectedProcessorLogType)
                {
                    case ProcessorLogType.Gulliver:

                        // The header columns are written as fixed text and are not localized.
                        content = "Processor Serial #, Processor MAC Address, Date/Time, OSTime, Task, Repeats, Activity, Type,Object ID, Information" + Environment.NewLine;

                        content += string.Join(Environment.NewLine, this.GulliverSearchResults.Select(x => x.ToString()).ToArray());
                        break;

                    case ProcessorLogType.Athena:

                        content = "Date/Time, Task, Type, IP, Activity, Information" + Environment.NewLine;

                        content += string.Join(Environment.NewLine, this.AthenaSearchResults.Select(x => x.ToString()).ToArray());
                        break;
                    default:
                        break;
                }

                // All content goes in as a single string element, with the rows already joined by
                // newlines.
                ImportExportCsvManager.ExportCSVFile(filename, new string[] { content }, true);
                UtilityFunctions.SetDefaultCursor();
            }
        }

        /// <summary>
        /// Each change to SearchQuery starts its own copy of this method. After the wait, each copy
        /// compares the current query with the last one run, so a burst of typing runs the search
        /// once. Example: typing "ab" quickly starts two calls; the first wakes, finds "ab" new,
        /// runs it and records it, and the second then finds "ab" already run and skips.
        /// </summary>
        private async void UpdateSearchResults()
        {
            // Delayed execution to prevent slowness with frequent typing
            await Task.Delay(500);

            if (this.lastExecutedFilter != this.searchQuery)
            {
                this.lastExecutedFilter = this.searchQuery;

                switch (this.SelectedProcessorLogType)
                {
                    case ProcessorLogType.Gulliver:
                        // The query is upper-cased and tested with a case-sensitive Contains
                        // against each entry's ToString, and only the category/date-filtered list
                        // is searched.
                        this.GulliverSearchResults = this.GulliverFilteredProcessorLogs.Where(fr => fr.ToString().Contains(this.lastExecutedFilter.ToUpper())).ToList();
                        break;
                    case ProcessorLogType.Athena:
                        this.AthenaSearchResults = this.AthenaFilteredProcessorLogs.Where(fr => fr.ToString().Contains(this.lastExecutedFilter.ToUpper())).ToList();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// UseShellExecute opens the guide with the application the operating system associates
        /// with the file. Any failure, such as a missing file, is shown to the user and logged
        /// instead of being thrown.
        /// </summary>
        private void ShowUserGuide(object parameter)
        {
            try
            {
                string pathToUserGuide = Path.Combine(GulliverCoreConfiguration.Instance.ApplicationFolderPath, GulliverConfiguration.Instance.ActivityReportUserGuide);
                Process userGuide = new Process();
                userGuide.StartInfo.FileName = pathToUserGuide;
                userGuide.StartInfo.UseShellExecute = true;
                userGuide.Start();
            }
            catch (Exception ex)
            {
                this.MessageDialogService.ShowError(ex.Message);
                Log.LogError(ex, "{ErrorMessage}", ex.Message);
            }
        }

        private void CheckboxChecked(object parameter)
        {
            ((DelegateCommand<object>)this.FilterActivitiesCommand).RaiseCanExecuteChanged();
        }

        private void SelectClearAll(object parameter)
        {
            // Convert.ToBoolean accepts a bool or "True"/"False" text, and a null parameter
            // becomes false, which clears everything.
            this.SelectClearAllEvents(Convert.ToBoolean(parameter), this.EventsToFilter);
            ((DelegateCommand<object>)this.FilterActivitiesCommand).RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Sets the state recursively so every level under a parent follows the select-all or
        /// clear-all choice.
        /// </summary>
        private void SelectClearAllEvents(bool state, List<EventCategory> events)
        {
            foreach (var e in events)
            {
                e.State = state;
                if (e.IsParent)
                {
                    SelectClearAllEvents(state, e.ChildEventCategories);
                }
            }
        }

        private bool CanFilterActivities(object arg)
        {
            // Only child categories are compared with the last applied selection. Example: if the
            // last run applied {"A"}, checking B or unchecking A enables the button, and
            // re-checking A alone does not.
            return this.eventsToFilter.SelectMany(child => child.ChildEventCategories).Any(IsThereANewSelections) || this.dateTimeHasChanged;
        }

        /// <summary>
        /// Export is disabled when no file has been loaded (results null) or when the active type's
        /// results are empty.
        /// </summary>
        private bool CanExportProcessorLogs(object arg)
        {
            switch (this.SelectedProcessorLogType)
            {
                case ProcessorLogType.Gulliver:
                    return this.GulliverSearchResults != null && this.GulliverSearchResults.Count != 0;
                case ProcessorLogType.Athena:
                    return this.AthenaSearchResults != null && this.AthenaSearchResults.Count != 0;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns true when a checked child is missing from the last applied names, or an
        /// unchecked child is in them. A child whose state is null never counts as a change.
        /// </summary>
        private bool IsThereANewSelections(EventCategory arg)
        {
            bool changedToSelect = false;
            if (arg.State.HasValue)
            {
                if (arg.State.Value)
                {
                    changedToSelect = !this.selectedEventIdentifiers.Contains(arg.Name);
                }
            }

            if (arg.State.HasValue)
            {
                if (!arg.State.Value)
                {
                    changedToSelect = this.selectedEventIdentifiers.Contains(arg.Name);
                }
            }

            return changedToSelect;
        }

        /// <summary>
        /// Applies the current checkboxes and dates. It resets the search, records the range text,
        /// rebuilds the selected names and either shows the filtered grid or one of the empty-state
        /// messages. The command state is refreshed at the end because the selection and date flag
        /// now match the screen, which disables the button until the next edit.
        /// </summary>
        private void FilterActivities(object parameter)
        {
            // The field is set directly so no delayed search starts. The change notice still
            // clears the search box in the view.
            this.searchQuery = string.Empty;
            this.lastExecutedFilter = string.Empty;
            this.IsSearchQueryStringNonempty = false;
            RaisePropertyChangedEvent("SearchQuery");

            if (this.ShowWelcomeMessage)
            {
                this.ShowWelcomeMessage = false;
            }

            // Builds the localized label from the long date pattern plus a 24-hour time, for
            // example "From  <long date> 08:00:00  To  <long date> 17:30:00".
            this.PeriodString = $"{this.PeriodText}   {this.FromDateTime:D} {this.FromDateTime.ToString("HH:mm:ss")}  " +
                                $"{this.ToText}  {this.ToDateTime:D} {this.ToDateTime.ToString("HH:mm:ss")}";
            this.dateTimeHasChanged = false;
            // The count comes from rebuilding selectedEventIdentifiers, which the filter step
            // below depends on. That is why it runs before SetFilteredProcessorLogs.
            if (GetSelectedEventIdentifiers() == 0)
            {
                ShowNoFilterEventsSelectedMessage = true;
                ShowGrid = false;
                ShowNotFoundMessage = false;
            }
            else
            {
                ShowNoFilterEventsSelectedMessage = false;
                if (SetFilteredProcessorLogs() != 0)
                {
                    ShowGrid = true;
                    ShowNotFoundMessage = false;
                }
                else
                {
                    ShowNotFoundMessage = true;
                    ShowGrid = false;
                }
            }
            ((DelegateCommand<object>)this.FilterActivitiesCommand).RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Called when content view is loaded. This function will call all subsequent functions needed when content view is loaded.
        /// </summary>
        private void OnContentViewLoaded(UICommunicationEventArgs args)
        {
            // Expects Data to be a list whose first item is the file-path list and whose second is
            // the log strategy. With fewer than two items, nothing is loaded, but the in-progress
            // flag is still cleared at the end.
            Log.LogInformation("[ActivityReport] OnContentViewLoaded triggered.");
            try
            {
                var list = args.Data as List<object>;
                if (list != null && list.Count >= 2)
                {
                    this.ShowFilterActivitesButton = true;

                    this.FilePaths = list[0] as List<string>;
                    var logStrategy = list[1] as ILogStrategy;

                    Log.LogInformation("[ActivityReport] Strategy type: {StrategyType}, File count: {FileCount}",
                        logStrategy?.GetType().Name, FilePaths?.Count ?? 0);

                    this.SelectedProcessorLogType = logStrategy.GetLogType();

                    // Log lines are parsed using the identifier-to-category-name map, so Initialize
                    // must have built it first.
                    List<ProcessorLogBase> parsedLogs = logStrategy.FetchProcessorLogs(this.FilePaths, IdentifierToEventMapping);

                    Log.LogInformation("[ActivityReport] Total parsed logs: {LogCount}", parsedLogs?.Count);

                    // Clean decompressed Byte files
                    logStrategy.CleanDecompressedFileDirectory();

                    // Sorting newest first puts the latest entry at index 0, which sets the range end.
                    // The end stays at now unless the newest entry is at or after now; then it moves
                    // to that entry's time. On the first load, the start is set to seven days before
                    // the newest entry. Example: newest entry 10:00 on day 20, now 09:00 on day 25:
                    // end is 09:00 day 25, start is 10:00 day 13.
                    if (parsedLogs.Count > 0)
                    {
                        parsedLogs.Sort((x, y) => y.DateTime.CompareTo(x.DateTime));

                        // The end is set before the start so the start is never checked against an
                        // older, smaller end.
                        ToDateTime = DateTime.Now;
                        if (ToDateTime.CompareTo(parsedLogs[0].DateTime) <= 0)
                        {
                            ToDateTime = parsedLogs[0].DateTime;
                        }

                        if (firstFetch)
                        {
                            firstFetch = false;
                            FromDateTime = parsedLogs[0].DateTime.AddDays(DEFAULT_TIME_RANGE_OFFSET);
                        }

                        // Show processor logs
                        switch (this.SelectedProcessorLogType)
                        {
                            case ProcessorLogType.Gulliver:
                                // The strategy's reported log type must match the parsed entry type,
                                // or Cast throws while the list is built.
                                this.GulliverProcessorLogs = parsedLogs.Cast<GulliverProcessorLog>().ToList();
                                // Processor details count as available when at least one entry has a
                                // non-empty serial number.
                                this.IsProcessorDetailAvailable = this.GulliverProcessorLogs.Exists(p => p.SerialNumber != string.Empty);
                                break;
                            case ProcessorLogType.Athena:
                                this.AthenaProcessorLogs = parsedLogs.Cast<AthenaProcessorLog>().ToList();
                                break;
                            default:
                                break;
                        }

                        // Runs the filter right away so the grid reflects the new data without the
                        // user pressing the filter button.
                        this.FilterActivities(null);
                    }
                    else
                    {
                        Log.LogInformation("[ActivityReport] No processor logs found. Displaying empty state.");
                        // With no entries, only the range is reset to the last seven days; the
                        // previous lists and the grid state stay as they were.
                        ToDateTime = DateTime.Now;
                        FromDateTime = DateTime.Now.AddDays(DEFAULT_TIME_RANGE_OFFSET);
                    }
                }
            }
            finally
            {
                this.fileInProgress = false;
            }
        }

        /// <summary>
        /// Maps each identifier of each child category to that child's name. Adding the same
        /// identifier under two categories throws ArgumentException from Dictionary.Add, which
        /// stops Initialize.
        /// </summary>
        private void FillIdentifierToEventMappingList()
        {
            this.IdentifierToEventMapping = new Dictionary<string, string>();

            // Initialize Dictionary
            foreach (var eventCategory in this.EventsToFilter)
            {
                foreach (var childEventCategory in eventCategory.ChildEventCategories)
                {
                    foreach (var identifier in childEventCategory.Identifiers)
                    {
                        this.IdentifierToEventMapping.Add(identifier, childEventCategory.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Counts the checked child categories and, as a side effect, replaces the shared
        /// selected-name list with their names. A null state counts as unchecked, and parent
        /// categories are never counted.
        /// </summary>
        public int GetSelectedEventIdentifiers()
        {
            int selectedEventCount = 0;

            this.selectedEventIdentifiers.Clear();

            foreach (var eventCategory in this.EventsToFilter)
            {
                foreach (var childEventCategory in eventCategory.ChildEventCategories)
                {
                    if (childEventCategory.State.GetValueOrDefault())
                    {
                        selectedEventCount++;
                        this.selectedEventIdentifiers.Add(childEventCategory.Name);
                    }
                }
            }

            return selectedEventCount;
        }

        /// <summary>
        /// Keeps entries whose activity is one of the selected names and whose time lies strictly
        /// between the start and end. An entry stamped exactly at either bound is excluded. The
        /// search results are reset to the whole filtered list. The returned count decides between
        /// the grid and the not-found message, and it is 0 when no logs are loaded or the log type
        /// is unknown.
        /// </summary>
        private int SetFilteredProcessorLogs()
        {
            switch (this.SelectedProcessorLogType)
            {
                case ProcessorLogType.Gulliver:
                    GulliverFilteredProcessorLogs = this.GulliverProcessorLogs?.Where(processorLog => SelectedEventIdentifiers.Contains(processorLog.EventActivity) && DateTime.Compare(FromDateTime, processorLog.DateTime) < 0 && DateTime.Compare(processorLog.DateTime, ToDateTime) < 0).ToList(); ;
                    GulliverSearchResults = GulliverFilteredProcessorLogs;
                    return this.GulliverSearchResults?.Count ?? 0;
                case ProcessorLogType.Athena:
                    AthenaFilteredProcessorLogs = this.AthenaProcessorLogs?.Where(processorLog => SelectedEventIdentifiers.Contains(processorLog.EventActivity) && DateTime.Compare(FromDateTime, processorLog.DateTime) < 0 && DateTime.Compare(processorLog.DateTime, ToDateTime) < 0).ToList(); ;
                    AthenaSearchResults = AthenaFilteredProcessorLogs;
                    return this.AthenaSearchResults?.Count ?? 0;
                default:
                    return 0;
            }
        }

        #endregion

        private static ILogger<ActivityReportContentViewModel> Log => BelridorLogging<ActivityReportContentViewModel>.Log;
    }
}
