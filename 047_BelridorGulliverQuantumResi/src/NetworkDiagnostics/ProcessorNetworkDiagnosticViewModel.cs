/*
 * Runs network connectivity tests from a project's processors, or a local simulator, and turns
 * their polled results into the tool window's viewer, history list and "Start all" rollup. A start
 * builds a TrackedSession with its own CancellationTokenSource and records a pending history row.
 * RunSession then works on a pool thread: it may wait for the processor's address, connects a
 * sender, creates the session on the processor and polls it. Every step comes back to the UI
 * thread through UpdateIfTracked, which drops it once the session no longer owns that token.
 * "Start all" queues every target in a StartAllBatch, runs at most four at once, and launches the
 * next as each finishes. Stopping, superseding and project close all end a run by changing or
 * cancelling its tracking token, never by touching the worker directly.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Belridor.Gulliver.ModelViews;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using Clipboard = System.Windows.Clipboard;

namespace Belridor.Gulliver.QuantumResi.NetworkDiagnostics;

/// <summary>
/// State here (the sessions list, History, the viewed session, the sweep counters) is changed on
/// the UI thread; the pool-thread runs only reach it by posting work through RunOnUIThreadAsync or
/// RunOnUIThreadAndWait.
/// </summary>
[BelridorLogging]
public class ProcessorNetworkDiagnosticViewModel : ViewModelBase
{
    public bool IsBenchModeAvailable => false;
    public bool IsFixtureModeAvailable => IsBenchModeAvailable;

    private bool isFixtureModeEnabled;
    private bool isBenchModeEnabled;
    private bool isBusy;
    /// <summary>
    /// The current or last sweep; it stays set after completion so ClearHistory and
    /// LaunchNextQueued can still compare rows and batches against it by reference.
    /// </summary>
    private StartAllBatch? startAllBatch;
    /// <summary>
    /// Count of launched runs still waiting for the locator to settle an address; TryEnterLocating
    /// raises it and WaitForProcessorAddress lowers it, both on the UI thread, and CanStartSession
    /// refuses while it is above zero.
    /// </summary>
    private int startsWaitingForAddress;

    private string BenchTargetSummary => BenchLabel(BenchHost, BenchPort);

    private static string BenchLabel(string host, string port) => $"Simulator ({host}:{port})";

    /// <summary>
    /// A bench target's key is a string built from host and port, so two bench runs against the
    /// same host and port compare Equal and supersede each other, while a processor target's key is
    /// the processor object itself.
    /// </summary>
    private static StartTarget BenchStartTarget(string host, string port) =>
        new(null, BenchLabel(host, port), IsBench: true, host, port, Key: $"bench|{host}:{port}");

    public bool IsBenchModeEnabled
    {
        get => isBenchModeEnabled;
        // Both start commands accept bench mode without any selected processor, so their
        // CanExecute must be re-queried here, and the target line switches between the simulator
        // label and the processor name.
        set
        {
            if (isBenchModeEnabled == value)
            {
                return;
            }

            isBenchModeEnabled = value;
            OnPropertyChanged(nameof(IsBenchModeEnabled));
            OnPropertyChanged(nameof(TargetSummary));
            (StartSessionCommand as DelegateCommand<object>)?.RaiseCanExecuteChanged();
            (StartAllCommand as DelegateCommand<object>)?.RaiseCanExecuteChanged();
        }
    }

    private string benchHost = "127.0.0.1";
    private string benchPort = "8080";

    private string benchStartAllPorts = "8080,8082,8083,8084,8085";

    /// <summary>
    /// Local ports "Start all" sweeps in bench mode.
    /// </summary>
    public string BenchStartAllPorts
    {
        get => benchStartAllPorts;
        set
        {
            if (benchStartAllPorts == value)
            {
                return;
            }

            benchStartAllPorts = value;
            OnPropertyChanged(nameof(BenchStartAllPorts));
        }
    }

    /// <summary>Local host the simulator is listening on.</summary>
    public string BenchHost
    {
        get => benchHost;
        // The target line is built from host and port in bench mode, so TargetSummary is raised
        // along with the field.
        set
        {
            if (benchHost == value)
            {
                return;
            }

            benchHost = value;
            OnPropertyChanged(nameof(BenchHost));
            OnPropertyChanged(nameof(TargetSummary));
        }
    }

    /// <summary>Local port the simulator is listening on.</summary>
    public string BenchPort
    {
        get => benchPort;
        set
        {
            if (benchPort == value)
            {
                return;
            }

            benchPort = value;
            OnPropertyChanged(nameof(BenchPort));
            OnPropertyChanged(nameof(TargetSummary));
        }
    }

    public bool IsFixtureModeEnabled
    {
        get => isFixtureModeEnabled;
        set
        {
            if (isFixtureModeEnabled == value)
            {
                return;
            }

            isFixtureModeEnabled = value;
            OnPropertyChanged(nameof(IsFixtureModeEnabled));
        }
    }

    public List<string> Fixtures { get; } = NetworkDiagnosticsFixtures.Names.ToList();

    private string selectedFixture = "Mixed pass/fail";

    public string SelectedFixture
    {
        get => selectedFixture;
        set
        {
            if (selectedFixture == value)
            {
                return;
            }

            selectedFixture = value;
            OnPropertyChanged(nameof(SelectedFixture));
        }
    }

    private List<StartTarget> BenchStartAllTargets() => [];

    private bool TryShowFixture() => false;

    private ILeapRequestSender? CreateBenchSender(string host, string port) => null;

    /// <summary>
    /// Built on first read and kept; it groups History by each row's Group, so all rows of one
    /// sweep appear under one header while single runs get their own.
    /// </summary>
    public ICollectionView HistoryView => historyView ??= CreateHistoryView();
    private ListCollectionView? historyView;

    // The session in the viewer, which is not always the last one launched. Reopening a run from
    // the history shows that run while new sessions keep contacting their own processors in the
    // background.
    private TrackedSession? viewedSession;

    public bool HasViewedSession => viewedSession is not null;

    /// <summary>
    /// The tested processor's short name with its address, followed by the start time when one is
    /// known. Empty before any session runs.
    /// </summary>
    public string SessionTitle
    {
        get
        {
            if (viewedSession is null)
            {
                return string.Empty;
            }

            // Bench sessions have no processor and so no Name; the title then falls back to the
            // session's Target label.
            var title = viewedSession.Name?.ShortNameWithAddress ?? viewedSession.Target;
            if (string.IsNullOrEmpty(viewedSession.StartedAt))
            {
                return title;
            }

            // StartedAt is either the server's stamp or, for a run that was never created, the
            // local ISO round-trip stamp from RecordPendingRow; both go through the same
            // formatter.
            var startedAt = NetworkDiagnosticsSessionItem.FormatStartedAt(viewedSession.StartedAt);
            return NetworkDiagnosticsStrings.Get("networkDiagnostics.session.titleTargetStartedAt", title, startedAt);
        }
    }

    /// <summary>
    /// The tested processor's full path, for the card caption. Empty when there is no session or
    /// no recorded name.
    /// </summary>
    public string SessionFullPath => viewedSession?.Name?.FullPath ?? string.Empty;

    /// <summary>True when SessionFullPath has something to show, so the caption can hide cleanly.</summary>
    public bool HasSessionFullPath => SessionFullPath.Length > 0;

    /// <summary>
    /// Endpoint-check count summary for the viewed session's card header: "21/21 checks passed" when
    /// every endpoint passed, "19/21 checks failed" otherwise. Empty until the session has reached a
    /// result.
    /// </summary>
    public string SessionCountText => CheckCount(viewedSession?.LastResult) ?? string.Empty;

    /// <summary>True when SessionCountText has something to show, so the header can hide cleanly.</summary>
    public bool HasSessionCount => CheckCount(viewedSession?.LastResult) is not null;

    /// <summary>
    /// Tones the endpoint-check count summary: "failed" when any endpoint failed, "passed" when all
    /// passed, null before the session has reached a result. Mirrors CheckCount so the tone and the
    /// text cannot disagree.
    /// </summary>
    public NetworkDiagnosticsSessionOutcome? SessionCountTone => CheckCountTone(viewedSession?.LastResult);

    /// <summary>
    /// Outcome for the header pill while the viewed session has no complete result: running, failed
    /// or stopped. Null once a complete result exists, where the check count carries the verdict.
    /// </summary>
    public NetworkDiagnosticsSessionOutcome? SessionPillTone
    {
        get
        {
            // With a complete result the check count carries the verdict, so the pill steps aside;
            // an in-progress or missing result falls through to the outcome test.
            if (viewedSession is null || viewedSession.LastResult is { State: EndpointConnectivityTestSessionState.Complete })
            {
                return null;
            }

            var outcome = viewedSession.Outcome;
            // Passed only comes from a complete result, which was excluded above, so any other
            // outcome yields no pill.
            if (outcome is NetworkDiagnosticsSessionOutcome.Running or NetworkDiagnosticsSessionOutcome.Failed
                or NetworkDiagnosticsSessionOutcome.Stopped)
            {
                return viewedSession.Outcome;
            }

            return null;
        }
    }

    /// <summary>
    /// Outcome tone of the viewed session, published for the flowchart side column. Null when no
    /// session is viewed.
    /// </summary>
    public NetworkDiagnosticsSessionOutcome? ViewedSessionOutcome => viewedSession?.Outcome;

    /// <summary>
    /// True when the tested processor is an RA3 processor.
    /// </summary>
    public bool ShowsRA3Processor
    {
        get
        {
            // The viewed session's TargetKey is a processor for project runs but a string for
            // bench runs, so the cast falls back to whatever processor the picker holds.
            var processor = viewedSession?.TargetKey as ProcessorModelView ?? SelectedProcessor?.Processor;
            return processor?.DeviceClassType.IsRA3Processor() == true;
        }
    }

    /// <summary>
    /// Copy shown where the endpoint-group cards belong before any session has reached a result.
    /// Empty once a result exists; while there is none, the empty copy depends on whether the
    /// session is still in flight or has been stopped — otherwise a stopped session that reached no
    /// result would sit under "waiting for results" forever.
    /// </summary>
    public string GroupsEmptyText
    {
        get
        {
            if (viewedSession is null)
            {
                return string.Empty;
            }

            // RenderViewedSession fills CustomerGroups before raising this property, so the count
            // reflects the result just rendered.
            if (CustomerGroups.Count > 0)
            {
                return string.Empty;
            }

            // Running covers both a live run and one still waiting for its first reply; every
            // other outcome means the run ended without groups.
            return viewedSession.Outcome == NetworkDiagnosticsSessionOutcome.Running
                ? NetworkDiagnosticsStrings.Get("networkDiagnostics.session.groupsPending")
                : NetworkDiagnosticsStrings.Get("networkDiagnostics.session.noResults");
        }
    }

    /// <summary>True when GroupsEmptyText has something to show, so its label can hide cleanly.</summary>
    public bool HasGroupsEmptyText => GroupsEmptyText.Length > 0;

    /// <summary>
    /// True when the status line carries something the result panel does not already repeat.
    /// </summary>
    public bool ShowStatusDetail =>
        !string.IsNullOrEmpty(StatusText) && (!HasSessionCount || viewedSession?.LastResult is not { } result
            || StatusText != DescribeState(result));

    /// <summary>True when the last "Start all" sweep has rolled-up results to show.</summary>
    public bool HasStartAllSummary => StartAllSummaryParts.Count > 0;

    /// <summary>
    /// The viewed session's server-assigned href; null when there is no session or none was assigned.
    /// </summary>
    internal string? ViewedSessionHref => viewedSession?.Href;

    /// <summary>
    /// The row selected in the history list. Setting it brings that session into the viewer, the
    /// same as double-clicking the row — a history row is how a past session gets onto the screen.
    /// </summary>
    public NetworkDiagnosticsSessionItem? SelectedHistoryItem
    {
        get => selectedHistoryItem;
        set
        {
            // SyncSelectedHistoryRow writes the backing field directly, so selection changes made
            // by the view model do not come back through here and reload the session.
            if (ReferenceEquals(selectedHistoryItem, value))
            {
                return;
            }

            selectedHistoryItem = value;
            OnPropertyChanged(nameof(SelectedHistoryItem));

            // A null selection, as when the list clears, leaves the viewer as it is; LoadSession
            // itself ignores a row whose session has already been trimmed.
            if (value is not null)
            {
                LoadSession(value);
            }
        }
    }

    private NetworkDiagnosticsSessionItem? selectedHistoryItem;

    /// <summary>
    /// Readable summary of the session at a glance — passed / failed banner with a count. Empty
    /// before any session runs.
    /// </summary>
    public string BannerText
    {
        get => bannerText;
        set
        {
            if (bannerText == value)
            {
                return;
            }

            bannerText = value;
            OnPropertyChanged(nameof(BannerText));
        }
    }

    private string bannerText = string.Empty;

    /// <summary>
    /// Banner tone for XAML style keys; "muted" before a session has results.
    /// </summary>
    public string BannerTone
    {
        get => bannerTone;
        set
        {
            if (bannerTone == value)
            {
                return;
            }

            bannerTone = value;
            OnPropertyChanged(nameof(BannerTone));
        }
    }

    private string bannerTone = "muted";

    /// <summary>
    /// Every started session not yet trimmed, including queued, running, superseded and finished
    /// ones that still own a history row; TrimSessions keeps it bounded.
    /// </summary>
    private readonly List<TrackedSession> sessions = new();

    /// <summary>
    /// Replaced as a whole list rather than changed in place, so the picker sees a new ItemsSource
    /// on every reload; this is why reloads are deferred while the picker is open.
    /// </summary>
    public List<NetworkDiagnosticsProcessorItem> Processors { get; private set; } = new();

    public NetworkDiagnosticsProcessorItem? SelectedProcessor
    {
        get => selectedProcessor;
        set
        {
            if (ReferenceEquals(selectedProcessor, value))
            {
                return;
            }

            // RA3 display and TargetSummary both read the selection, and CanStartSession needs a
            // selected processor outside bench mode.
            selectedProcessor = value;
            OnPropertyChanged(nameof(SelectedProcessor));
            OnPropertyChanged(nameof(TargetSummary));
            OnPropertyChanged(nameof(ShowsRA3Processor));
            (StartSessionCommand as DelegateCommand<object>)?.RaiseCanExecuteChanged();
        }
    }

    private NetworkDiagnosticsProcessorItem? selectedProcessor;

    public string SessionStateText
    {
        get => sessionStateText;
        set
        {
            if (sessionStateText == value)
            {
                return;
            }

            sessionStateText = value;
            OnPropertyChanged(nameof(SessionStateText));
            (CopyResultsCommand as DelegateCommand<object>)?.RaiseCanExecuteChanged();
        }
    }

    public string SessionErrorText
    {
        get => sessionErrorText;
        set
        {
            if (sessionErrorText == value)
            {
                return;
            }

            sessionErrorText = value;
            OnPropertyChanged(nameof(SessionErrorText));
        }
    }

    public string StatusText
    {
        get => statusText;
        set
        {
            if (statusText == value)
            {
                return;
            }

            statusText = value;
            OnPropertyChanged(nameof(StatusText));
            OnPropertyChanged(nameof(ShowStatusDetail));
        }
    }

    public string StartAllStatusText
    {
        get => startAllStatusText;
        private set
        {
            if (startAllStatusText == value)
            {
                return;
            }

            startAllStatusText = value;
            OnPropertyChanged(nameof(StartAllStatusText));
        }
    }

    private string startAllStatusText = string.Empty;

    /// <summary>
    /// RenderViewedSession sets this from whether the viewed session still holds a tracking token;
    /// CanCopyResults reads it, so copying waits until the viewed run ends.
    /// </summary>
    public bool IsBusy
    {
        get => isBusy;
        set
        {
            if (isBusy == value)
            {
                return;
            }

            isBusy = value;
            OnPropertyChanged(nameof(IsBusy));
            (StartSessionCommand as DelegateCommand<object>)?.RaiseCanExecuteChanged();
            (CopyResultsCommand as DelegateCommand<object>)?.RaiseCanExecuteChanged();
        }
    }

    /// <summary>
    /// The ?? binds only to the processor branch: in bench mode the simulator label always wins;
    /// otherwise a missing selection yields the no-processor text.
    /// </summary>
    public string TargetSummary =>
        IsBenchModeEnabled ? BenchTargetSummary : SelectedProcessor?.DisplayName
            ?? NetworkDiagnosticsStrings.Get("networkDiagnostics.target.noProcessorSelected");

    public ICommand StartSessionCommand { get; private set; }

    public ICommand StartAllCommand { get; private set; }

    public ICommand SelectStartAllSessionCommand { get; private set; }

    public ICommand CopyResultsCommand { get; private set; }

    public ICommand ClearHistoryCommand { get; private set; }

    public ThreadSafeObservableCollection<NetworkDiagnosticsResultItem> Results { get; } = new();

    public ThreadSafeObservableCollection<NetworkDiagnosticsSessionItem> History { get; } = new();

    public ThreadSafeObservableCollection<NetworkDiagnosticsCustomerGroup> CustomerGroups { get; } = new();

    /// <summary>
    /// Rolled-up summary parts from the last "Start all" sweep, one per tested target. Empty until a
    /// sweep has finished. Selecting a part brings that target's run into the viewer.
    /// </summary>
    public IReadOnlyList<NetworkDiagnosticsSummaryPart> StartAllSummaryParts { get; private set; } = [];

    /// <summary>
    /// Processors are loaded before the first status is set, so the picker and target line are
    /// filled when the window first binds.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        ReloadProcessors();
        StatusText = NetworkDiagnosticsStrings.Get("networkDiagnostics.sessionState.noSession");
    }

    /// <summary>
    /// The setters above cast these commands to DelegateCommand&lt;object&gt; to raise
    /// CanExecuteChanged; before this runs the cast yields null and those raises do nothing.
    /// </summary>
    protected override void ConfigureCommands()
    {
        base.ConfigureCommands();
        StartSessionCommand = new DelegateCommand<object>(StartSession, CanStartSession);
        StartAllCommand = new DelegateCommand<object>(StartAll, CanStartAll);
        SelectStartAllSessionCommand = new DelegateCommand<object>(SelectStartAllSession, CanSelectStartAllSession);
        CopyResultsCommand = new DelegateCommand<object>(CopyResults, CanCopyResults);
        ClearHistoryCommand = new DelegateCommand<object>(ClearHistory, CanClearHistory);
    }

    protected override void ConfigureEventSubscriptions()
    {
        base.ConfigureEventSubscriptions();
        // Only the close of this window's own dialog is handled; it stops the runs but keeps
        // processors and history, unlike project close.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
            OnToolWindowClosing,
            UICommunicationType.ClosingModelessDialog,
            args => args.Data is string name && name == "NetworkDiagnosticsView",
            false);
        // Only a close in the application context clears project state here.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
            OnProjectClosed,
            UICommunicationType.CloseProject,
            args => ReferenceEquals(args.UIContext, UIContext.Application),
            false);
        // No filter: every project load rebuilds the processor list from the new project.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
            OnProjectLoaded,
            UICommunicationType.ProjectLoaded,
            null,
            false);
    }

    private void OnToolWindowClosing(UICommunicationEventArgs args)
    {
        // Stopping discovery first means no address update arrives while the sessions are being
        // stopped.
        processorLocator?.Cancel();
        StopTrackingAllSessions();
        HideCopyConfirmation();
    }

    private void OnProjectClosed(UICommunicationEventArgs args)
    {
        // Tracking is stopped before the state is wiped so every pool-thread run finds its token
        // gone and drops any late result instead of writing into the cleared history.
        processorLocator?.Cancel();
        StopTrackingAllSessions();
        ClearProjectState();
        CloseDialog("NetworkDiagnosticsView");
    }

    private void OnProjectLoaded(UICommunicationEventArgs args)
    {
        ReloadProcessors();
    }

    private void SetStartAllSummary(IReadOnlyList<NetworkDiagnosticsSummaryPart> parts)
    {
        StartAllSummaryParts = parts;
        OnPropertyChanged(nameof(StartAllSummaryParts));
        OnPropertyChanged(nameof(HasStartAllSummary));
    }

    /// <summary>
    /// The sessions list is emptied before ShowSession(null), so its TrimSessions has nothing left
    /// to keep alive and the viewer returns to the no-session text.
    /// </summary>
    private void ClearProjectState()
    {
        Processors = new List<NetworkDiagnosticsProcessorItem>();
        OnPropertyChanged(nameof(Processors));
        (StartAllCommand as DelegateCommand<object>)?.RaiseCanExecuteChanged();
        SelectedProcessor = null;
        History.Clear();
        sessions.Clear();
        ShowSession(null);
        RaiseClearHistoryCanExecuteChanged();
        (CopyResultsCommand as DelegateCommand<object>)?.RaiseCanExecuteChanged();
    }

    protected override void OnDispose()
    {
        // The locator exists only if ProcessorLocator was ever read; the handler is removed before
        // disposal so a late update cannot reach a disposed view model.
        if (processorLocator is not null)
        {
            processorLocator.AddressesUpdated -= OnProcessorAddressesUpdated;
            processorLocator.Dispose();
        }

        StopTrackingAllSessions();
        HideCopyConfirmation();
        base.OnDispose();
    }

    private NetworkDiagnosticsProcessorLocator? processorLocator;

    /// <summary>
    /// Hook that supplies the discovery the locator polls, so tests can inject a scriptable one.
    /// </summary>
    internal Func<INetworkDiagnosticsDiscovery>? DiscoveryFactoryOverride { get; set; }

    /// <summary>
    /// Lazily built so constructing the view model in an isolated unit test (plain
    /// `new ProcessorNetworkDiagnosticViewModel()`) does not pull in ProcessorDiscoverer.
    /// </summary>
    internal NetworkDiagnosticsProcessorLocator ProcessorLocator
    {
        get
        {
            if (processorLocator is null)
            {
                // The discovery factory is invoked by the locator rather than here, so the
                // override is read at that time; the second argument gives the locator a way to
                // run its callbacks through RunOnUIThreadAsync.
                processorLocator = new NetworkDiagnosticsProcessorLocator(
                    () => DiscoveryFactoryOverride?.Invoke() ?? new ProcessorDiscovererDiscovery(),
                    action => RunOnUIThreadAsync(action));
                processorLocator.AddressesUpdated += OnProcessorAddressesUpdated;
            }

            return processorLocator;
        }
    }

    private bool isProcessorPickerOpen;
    private bool processorReloadDeferred;

    /// <summary>
    /// Asks the locator to refresh the address of every processor in the project. Returns at once.
    /// Skipped in bench mode, where targets have no discoverable network address, and without a
    /// project.
    /// </summary>
    public void RefreshProcessorAddresses()
    {
        if (IsBenchModeEnabled || ProjectModelView.IsProjectNull)
        {
            return;
        }

        // Every processor of every processor system in the project is handed to the locator in one
        // call.
        ProcessorLocator.Refresh(
            ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection
                .SelectMany(system => system.ProcessorModelViewCollection));
    }

    /// <summary>
    /// The selector drops down between announcements, and swapping its ItemsSource mid-open empties
    /// the list under the cursor — so while it is open the reload is deferred and runs the moment
    /// the selector closes.
    /// </summary>
    public void OnProcessorPickerOpened()
    {
        // Reload runs before the flag is set so the list is current as it drops down; the flag is
        // set before the refresh so any update raised from then on is deferred rather than
        // swapping the list under the cursor.
        ReloadProcessors();
        isProcessorPickerOpen = true;
        RefreshProcessorAddresses();
    }

    public void OnProcessorPickerClosed()
    {
        // At most one reload runs on close, however many updates were deferred while it was open.
        isProcessorPickerOpen = false;
        if (processorReloadDeferred)
        {
            processorReloadDeferred = false;
            ReloadProcessors();
        }
    }

    private void OnProcessorAddressesUpdated()
    {
        if (isProcessorPickerOpen)
        {
            processorReloadDeferred = true;
            return;
        }

        ReloadProcessors();
    }

    /// <summary>
    /// The selection is carried over by processor reference because each reload builds fresh
    /// NetworkDiagnosticsProcessorItem wrappers; if the processor is gone the first one is
    /// selected, and with no project the selection becomes null.
    /// </summary>
    public void ReloadProcessors()
    {
        var previouslySelected = selectedProcessor?.Processor;
        var processors = new List<NetworkDiagnosticsProcessorItem>();

        if (!ProjectModelView.IsProjectNull)
        {
            foreach (ProcessorSystemModelView system in ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection)
            {
                foreach (ProcessorModelView processor in system.ProcessorModelViewCollection)
                {
                    processors.Add(new NetworkDiagnosticsProcessorItem(processor));
                }
            }
        }

        Processors = processors;
        OnPropertyChanged(nameof(Processors));
        (StartAllCommand as DelegateCommand<object>)?.RaiseCanExecuteChanged();

        SelectedProcessor = processors.FirstOrDefault(item => ReferenceEquals(item.Processor, previouslySelected))
            ?? processors.FirstOrDefault();
    }

    private void ApplyResult(TrackedSession session, EndpointConnectivityTestSessionResult result)
    {
        // A failed poll request, as opposed to a session that reports the Failed state, leaves
        // LastResult and the history row untouched, so endpoints already received stay on screen
        // with the failure label over them.
        if (!result.Succeeded)
        {
            // A session already abandoned to a newer start must not flip its own rendering to
            // "Error — try again": that run was never in trouble, and the viewer may already be
            // showing the new run.
            if (session.IsSuperseded)
            {
                return;
            }

            session.StateText = NetworkDiagnosticsMessages.StateLabel(result.Outcome);
            session.StatusText = NetworkDiagnosticsMessages.Detail(result.Outcome, session.Target);
            SessionChanged(session);
            return;
        }

        // Every successful poll replaces LastResult and updates the history row, not only the
        // final one, so a running row shows live progress.
        var summary = DescribeState(result);
        session.LastResult = result;
        session.StateText = StateDisplay(result.State);
        session.StatusText = summary;

        RecordHistory(session, summary, OutcomeFor(result));
        SessionChanged(session);

        // Only a terminal result is logged, once per session, so intermediate polls add no log
        // lines.
        if (result.IsTerminal)
        {
            Log.LogInformation(
                "NetworkDiagnostics | Session {SessionHref} on {Target} {State}: {Passed}/{Total} endpoints passed",
                session.Href, session.Target, result.State, result.Endpoints.Count(endpoint => endpoint.Passed), result.Endpoints.Count);

            // Per-endpoint detail goes to Debug while the pass count above goes to Information.
            foreach (var endpoint in result.Endpoints)
            {
                Log.LogDebug(
                    "NetworkDiagnostics | Endpoint {Endpoint} {Result} (ip={ResolvedIp})",
                    endpoint.Endpoint, endpoint.Passed ? "Pass" : "Fail", endpoint.ResolvedIPAddress);
            }

            if (session.ErrorText.Length > 0)
            {
                Log.LogWarning("NetworkDiagnostics | Session {SessionHref} reported errors: {Errors}", session.Href, session.ErrorText);
            }
        }
    }

    /// <summary>
    /// Repaints when the session on screen changes. Background sessions, finished or still
    /// running, render into their own row and leave the viewer alone.
    /// </summary>
    private void SessionChanged(TrackedSession session)
    {
        // A background session's texts and row are already updated by the caller; only the viewed
        // one needs the panel rebuilt.
        if (ReferenceEquals(session, viewedSession))
        {
            RenderViewedSession();
        }
    }

    /// <summary>
    /// Brings a session into the viewer: an empty start clears it back to the no-session state,
    /// and opening a history row of a still-running session shows that session's live state.
    /// </summary>
    private void ShowSession(TrackedSession? session)
    {
        // The copy confirmation belongs to the previous session, so it goes first; viewedSession
        // is set before the row sync so the matching row is found, and trimming comes last because
        // the previously viewed session may now be droppable.
        HideCopyConfirmation();
        viewedSession = session;
        SyncSelectedHistoryRow();
        RenderViewedSession();
        TrimSessions();
    }

    private void RenderViewedSession()
    {
        var session = viewedSession;

        // Results is cleared and refilled on every render, so an older session's endpoints never
        // linger.
        Results.Clear();
        if (session?.LastResult is { } result)
        {
            foreach (var endpoint in result.Endpoints)
            {
                Results.Add(new NetworkDiagnosticsResultItem
                {
                    Endpoint = endpoint.Endpoint,
                    ResolvedIPAddress = endpoint.ResolvedIPAddress,
                    Passed = endpoint.Passed
                });
            }

            // The second argument tells the card builders whether the run is still live; a fixture
            // result counts as live.
            UpdateCustomerView(result, session.Tracking is not null || session.IsBenchFixture);
        }
        else
        {
            ClearCustomerView();
        }

        // Text, error and busy state are copied from the session object, so switching sessions
        // restores exactly what that session last showed.
        SessionStateText = session?.StateText ?? NetworkDiagnosticsStrings.Get("networkDiagnostics.sessionState.noSession");
        StatusText = session?.StatusText ?? NetworkDiagnosticsStrings.Get("networkDiagnostics.sessionState.noSession");
        SessionErrorText = session?.ScreenErrorText ?? string.Empty;
        // A viewed session is busy exactly while it still owns a tracking token, which disables
        // copying until it ends.
        IsBusy = session?.Tracking is not null;

        // Every derived viewer property is raised together because each reads viewedSession or its
        // result, and none of them notice a change on their own.
        OnPropertyChanged(nameof(HasViewedSession));
        OnPropertyChanged(nameof(SessionTitle));
        OnPropertyChanged(nameof(SessionFullPath));
        OnPropertyChanged(nameof(HasSessionFullPath));
        OnPropertyChanged(nameof(SessionCountText));
        OnPropertyChanged(nameof(HasSessionCount));
        OnPropertyChanged(nameof(SessionCountTone));
        OnPropertyChanged(nameof(SessionPillTone));
        OnPropertyChanged(nameof(ViewedSessionOutcome));
        OnPropertyChanged(nameof(ShowsRA3Processor));
        OnPropertyChanged(nameof(ShowStatusDetail));
        OnPropertyChanged(nameof(GroupsEmptyText));
        OnPropertyChanged(nameof(HasGroupsEmptyText));
        (CopyResultsCommand as DelegateCommand<object>)?.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Endpoint-check count line for a completed session: "21/21 checks passed" when every endpoint
    /// passed, "19/21 checks failed" when any failed. Null until the session reaches a complete
    /// result.
    /// </summary>
    private static string? CheckCount(EndpointConnectivityTestSessionResult? result)
    {
        if (CheckCounts(result) is not { } counts)
        {
            return null;
        }

        // The failed form passes the failed count then the total, so 2 failures out of 21
        // endpoints give checksFailedCount(2, 21); with no failures the total is passed twice, as
        // checksPassedCount(21, 21).
        return counts.Failed == 0
            ? NetworkDiagnosticsStrings.Get("networkDiagnostics.session.checksPassedCount", counts.Total, counts.Total)
            : NetworkDiagnosticsStrings.Get("networkDiagnostics.session.checksFailedCount", counts.Failed, counts.Total);
    }

    /// <summary>
    /// Pass/fail tone for the same endpoint-check count CheckCount reports: "failed" when any
    /// endpoint failed, "passed" when every endpoint passed. Null until the session reaches a complete
    /// result.
    /// </summary>
    private static NetworkDiagnosticsSessionOutcome? CheckCountTone(EndpointConnectivityTestSessionResult? result) =>
        CheckCounts(result) is { } counts
            ? (counts.Failed > 0 ? NetworkDiagnosticsSessionOutcome.Failed : NetworkDiagnosticsSessionOutcome.Passed)
            : null;

    /// <summary>
    /// Failed endpoint count and total endpoint count for a completed session, or null until the
    /// session reaches a complete result — so CheckCount and CheckCountTone cannot disagree about
    /// when the check line shows.
    /// </summary>
    private static (int Failed, int Total)? CheckCounts(EndpointConnectivityTestSessionResult? result)
    {
        // A complete result with zero endpoints gives no count line; DescribeState reports it as
        // no results instead.
        if (result is not { State: EndpointConnectivityTestSessionState.Complete } || result.Endpoints.Count == 0)
        {
            return null;
        }

        var failed = result.Endpoints.Count(endpoint => !endpoint.Passed);
        return (failed, result.Endpoints.Count);
    }

    /// <summary>
    /// The history-row outcome a session ended at. A session that did not complete keeps its
    /// endpoint data, but its conclusion comes from how the session ended — otherwise a cancelled
    /// run whose partial pings all passed would be coloured Passed.
    /// </summary>
    internal static NetworkDiagnosticsSessionOutcome OutcomeFor(EndpointConnectivityTestSessionResult result) =>
        result.State switch
        {
            EndpointConnectivityTestSessionState.Complete =>
                result.Endpoints.Count > 0 && result.Endpoints.All(endpoint => endpoint.Passed)
                    ? NetworkDiagnosticsSessionOutcome.Passed : NetworkDiagnosticsSessionOutcome.Failed,
            EndpointConnectivityTestSessionState.Canceled => NetworkDiagnosticsSessionOutcome.Stopped,
            EndpointConnectivityTestSessionState.Failed => NetworkDiagnosticsSessionOutcome.Failed,
            _ => NetworkDiagnosticsSessionOutcome.Running
        };

    /// <summary>
    /// String key for each EndpointConnectivityTestSessionState.
    /// </summary>
    private static string StateDisplayKey(EndpointConnectivityTestSessionState state) => state switch
    {
        EndpointConnectivityTestSessionState.InProgress => "networkDiagnostics.sessionState.inProgress",
        EndpointConnectivityTestSessionState.Complete => "networkDiagnostics.sessionState.complete",
        EndpointConnectivityTestSessionState.Canceled => "networkDiagnostics.sessionState.canceled",
        EndpointConnectivityTestSessionState.Failed => "networkDiagnostics.sessionState.failed",
        _ => "networkDiagnostics.sessionState.unknown"
    };

    private static string StateDisplay(EndpointConnectivityTestSessionState state) => NetworkDiagnosticsStrings.Get(StateDisplayKey(state));

    /// <summary>
    /// Rebuilds the group cards and the banner from a result.
    /// </summary>
    private void UpdateCustomerView(EndpointConnectivityTestSessionResult result, bool isTracked)
    {
        // Groups are rebuilt first because the banner is computed from the freshly filled
        // CustomerGroups.
        CustomerGroups.Clear();

        foreach (var group in NetworkDiagnosticsCustomerView.BuildGroups(result, isTracked))
        {
            CustomerGroups.Add(group);
        }

        var banner = NetworkDiagnosticsCustomerView.BuildBanner(result, CustomerGroups.ToList(), isTracked);
        BannerText = banner.Text;
        BannerTone = banner.Tone;
    }

    private void ClearCustomerView()
    {
        CustomerGroups.Clear();
        BannerText = string.Empty;
        BannerTone = "muted";
    }

    /// <summary>
    /// Records the session in history — reusing its own row on a repeat result, so an update never
    /// duplicates — whether or not it is the session on screen, and re-rolls batch summaries for
    /// any groups the row belongs to.
    /// </summary>
    private void RecordHistory(TrackedSession session, string summary, NetworkDiagnosticsSessionOutcome outcome)
    {
        // The session's outcome is set even when no history row results, so SessionPillTone and
        // the rollup still read the latest disposition.
        session.Outcome = outcome;
        if (ReferenceEquals(session, viewedSession))
        {
            OnPropertyChanged(nameof(ViewedSessionOutcome));
        }

        NetworkDiagnosticsSessionItem? row;
        // The Contains check covers a row that ClearHistory or the history cap already removed;
        // such a session gets a fresh row from Record.
        if (session.Row is not null && History.Contains(session.Row))
        {
            row = session.Row;
            row.Identify(session.Href ?? string.Empty, session.Target, RowStartedAt(session), session.Name);
            row.Summary = summary;
        }
        else
        {
            // Record receives the cap of MaxSessionHistory rows and the finished-row test and may
            // return null, hence the null check below.
            row = NetworkDiagnosticsHistory.Record(
                History, session.Href, session.Target, RowStartedAt(session), summary, MaxSessionHistory,
                new NetworkDiagnosticsRecordOptions(IsFinishedRow, session.Group, session.Name));
            session.Row = row;
        }

        if (row is not null)
        {
            row.Outcome = outcome;
        }

        // Every rollup is re-rolled, because a change in one session can change whether its sweep
        // siblings count as finished.
        RefreshBatchSummaries();

        // The rollup's links depend on which session rows are still in the history.
        if (HasStartAllSummary)
        {
            (SelectStartAllSessionCommand as DelegateCommand<object>)?.RaiseCanExecuteChanged();
        }

        if (ReferenceEquals(session, viewedSession))
        {
            // The viewed session's row may have just been created, so the list selection is
            // realigned with it.
            SyncSelectedHistoryRow();
        }

        // Record may have dropped old rows, which can leave sessions with no row and nothing in
        // flight.
        TrimSessions();
        RaiseClearHistoryCanExecuteChanged();
    }

    /// <summary>
    /// Records a session's row the moment it launches and before its first reply, so several runs
    /// started at once show their own running rows. Once the server assigns an href the row is
    /// matched and updated rather than duplicated.
    /// </summary>
    private void RecordPendingRow(TrackedSession session)
    {
        // Stamped in the invariant round-trip ("o") format, the same shape as the batch group
        // stamp, so FormatStartedAt and StartedLaterThan can parse it.
        session.PendingStartedAt = DateTimeOffset.Now.ToString("o", CultureInfo.InvariantCulture);
        RecordHistory(
            session,
            NetworkDiagnosticsStrings.Get("networkDiagnostics.sessionState.starting"),
            NetworkDiagnosticsSessionOutcome.Running);
    }

    /// <summary>
    /// The row's start stamp: the create reply's when there is one, otherwise the pending run start.
    /// </summary>
    private static string RowStartedAt(TrackedSession session)
        => session.StartedAt.Length > 0 ? session.StartedAt : session.PendingStartedAt;

    /// <summary>
    /// Whether a history row's session has finished — not being watched anymore, and no other
    /// session of its group still running. Rows of sessions that are gone entirely count as
    /// finished.
    /// </summary>
    private bool IsFinishedRow(NetworkDiagnosticsSessionItem row)
    {
        // For a sweep row this stays false while any sibling is still tracked; with four of ten
        // sessions running, all ten rows stay out of Clear history.
        var session = FindSession(row);
        return session?.Tracking is null && !HasTrackedSession(row.Group);
    }

    private bool HasTrackedSession(NetworkDiagnosticsHistoryGroup group) =>
        sessions.Any(session => ReferenceEquals(session.Group, group) && session.Tracking is not null);

    /// <summary>
    /// Re-rolls every batch rollup in the history from its group's current rows.
    /// </summary>
    private void RefreshBatchSummaries()
    {
        // The Verdict flag is true for rows that carry a server session id, that is, sessions the
        // processor actually created.
        foreach (var group in History.Select(row => row.Group).Distinct().Where(group => group.IsBatch))
        {
            group.UpdateSummary(
                History.Where(row => ReferenceEquals(row.Group, group))
                    .Select(row => (row.Outcome, Verdict: row.SessionId.Length > 0)));
        }
    }

    private ListCollectionView CreateHistoryView() =>
        new(History)
        {
            GroupDescriptions = { new PropertyGroupDescription(nameof(NetworkDiagnosticsSessionItem.Group)) }
        };

    /// <summary>
    /// The same finished-row test ClearHistory uses, so the button is enabled exactly when a click
    /// would remove something.
    /// </summary>
    private bool CanClearHistory(object? commandArgs) => History.Any(IsFinishedRow);

    /// <summary>
    /// WPF does not poll CanExecute, so the button must be told when finishing a session adds its
    /// first clearable row — otherwise it stays disabled until some unrelated event re-queries it.
    /// </summary>
    private void RaiseClearHistoryCanExecuteChanged() =>
        (ClearHistoryCommand as DelegateCommand<object>)?.RaiseCanExecuteChanged();

    /// <summary>
    /// Clears finished sessions only; history rows still working are kept. When the viewed
    /// session was cleared too, the next remaining one comes into the viewer.
    /// </summary>
    private void ClearHistory(object? commandArgs)
    {
        // Materialised first because removing rows changes History while it would otherwise still
        // be enumerated.
        var finishedRows = History.Where(IsFinishedRow).ToList();
        if (finishedRows.Count == 0)
        {
            return;
        }

        // Captured before the removals: once the row is gone FindHistoryRow can no longer return
        // it to compare against.
        var viewedRow = FindViewedHistoryRow();

        foreach (var row in finishedRows)
        {
            History.Remove(row);
        }

        // Once no row of the last sweep is left, its rollup has nothing to link to, so it is
        // emptied too.
        if (startAllBatch != null && !History.Any(row => ReferenceEquals(row.Group, startAllBatch.Group)))
        {
            SetStartAllSummary([]);
            // While the sweep still has queued starts its progress text stays; only a sweep with
            // nothing queued loses its status line too.
            if (startAllBatch.Pending.Count == 0)
            {
                StartAllStatusText = string.Empty;
            }
        }

        // Only switch away when the cleared set actually took the viewed session with it.
        // Compared by row: a viewed session whose run is still going keeps its row.
        if (viewedRow is not null && finishedRows.Contains(viewedRow))
        {
            // The first remaining row that still has a session comes into view; if none does, null
            // clears the viewer back to no session.
            ShowSession(
                History.Select(FindSession).FirstOrDefault(session => session is not null));
        }
        else
        {
            TrimSessions();
        }

        RaiseClearHistoryCanExecuteChanged();
    }

    /// <summary>
    /// Drops tracking for sessions with no history row and nothing in flight, so the session list
    /// does not grow for the app's lifetime. Sessions that still have a row are kept (viewable
    /// from history); in-flight sessions and the viewed session are kept too.
    /// </summary>
    private void TrimSessions()
    {
        // Only a session with no token, not viewed and with no row is dropped; a queued sweep
        // session holds a token from BeginSession and so is kept.
        sessions.RemoveAll(session =>
            session.Tracking is null
            && !ReferenceEquals(session, viewedSession)
            && FindHistoryRow(session) is null);
    }

    private NetworkDiagnosticsSessionItem? FindHistoryRow(TrackedSession session)
    {
        if (session.Row is not null && History.Contains(session.Row))
        {
            return session.Row;
        }

        // Fallback for a session whose Row reference was replaced, matched on id, target and start
        // stamp.
        return History.FirstOrDefault(row => IsRowFor(row, session));
    }

    private NetworkDiagnosticsSessionItem? FindViewedHistoryRow() =>
        viewedSession is null ? null : FindHistoryRow(viewedSession);

    /// <summary>
    /// The tracked session behind a history row. The object reference is authoritative — it is the
    /// only match while the session has no href and no recorded start yet — and the id/target/
    /// started-at comparison covers a row that re-found its session.
    /// </summary>
    private TrackedSession? FindSession(NetworkDiagnosticsSessionItem row) =>
        sessions.FirstOrDefault(session => ReferenceEquals(session.Row, row))
        ?? sessions.FirstOrDefault(session => IsRowFor(row, session));

    /// <summary>
    /// Without the first test a never-created session (no href, no start stamp) would match any row
    /// with an empty id, the same target and an empty stamp, which can be a different run.
    /// </summary>
    private static bool IsRowFor(NetworkDiagnosticsSessionItem row, TrackedSession session) =>
        (session.Href is not null || session.StartedAt.Length > 0)
        && row.SessionId == (session.Href ?? string.Empty)
        && row.Target == session.Target
        && row.StartedAt == session.StartedAt;

    private void SyncSelectedHistoryRow()
    {
        // Can be null when the viewed session has no row, which clears the list selection.
        var row = FindViewedHistoryRow();
        if (!ReferenceEquals(selectedHistoryItem, row))
        {
            // The field is written directly, not the setter, so LoadSession does not run again for
            // a session that is already on screen.
            selectedHistoryItem = row;
            OnPropertyChanged(nameof(SelectedHistoryItem));
        }
    }

    private static string DescribeState(EndpointConnectivityTestSessionResult result)
    {
        return result.State switch
        {
            EndpointConnectivityTestSessionState.InProgress => NetworkDiagnosticsStrings.Get("networkDiagnostics.status.running"),
            EndpointConnectivityTestSessionState.Canceled => NetworkDiagnosticsStrings.Get("networkDiagnostics.sessionState.canceled"),
            EndpointConnectivityTestSessionState.Failed => NetworkDiagnosticsStrings.Get("networkDiagnostics.sessionState.failed"),
            EndpointConnectivityTestSessionState.Complete when result.Endpoints.Count == 0 =>
                NetworkDiagnosticsStrings.Get("networkDiagnostics.summary.noResultsReported"),
            EndpointConnectivityTestSessionState.Complete =>
                result.Endpoints.Count(endpoint => !endpoint.Passed) is var failed and > 0
                    ? NetworkDiagnosticsStrings.Get("networkDiagnostics.summary.someFailed", failed, result.Endpoints.Count)
                    : NetworkDiagnosticsStrings.Get("networkDiagnostics.summary.allPassed"),
            _ => NetworkDiagnosticsStrings.Get("networkDiagnostics.sessionState.unknown")
        };
    }

    private void LoadSession(NetworkDiagnosticsSessionItem item)
    {
        // The row may outlive its session after a trim or project reload; such a row cannot be
        // reopened and the click does nothing.
        var session = FindSession(item);
        if (session is null)
        {
            return;
        }

        Log.LogInformation(
            "NetworkDiagnostics | Viewing session {SessionHref} on {Target} from history",
            item.SessionId, item.Target);

        ShowSession(session);
    }

    /// <summary>
    /// Copying is refused while the viewed run is still tracked, so the paste never captures a
    /// half-finished poll.
    /// </summary>
    private bool CanCopyResults(object? commandArgs) => !IsBusy && viewedSession is not null;

    private void CopyResults(object? commandArgs)
    {
        // The text is built before the clipboard call, so a clipboard exception never loses track
        // of what was being copied.
        var supportText = BuildSupportText();

        try
        {
            (ClipboardSetTextOverride ?? Clipboard.SetText)(supportText);
            Log.LogInformation("NetworkDiagnostics | Copied results for session {SessionHref} to the clipboard", viewedSession?.Href);
            ShowCopyConfirmation();
        }
        catch (Exception ex)
        {
            Log.LogWarning(ex, "NetworkDiagnostics | Failed to copy results to the clipboard");
            HideCopyConfirmation();
            // The clipboard failure goes into StatusText, whose setter also re-evaluates
            // ShowStatusDetail so the message appears.
            StatusText = NetworkDiagnosticsStrings.Get("networkDiagnostics.status.clipboardFailed");
        }
    }

    /// <summary>
    /// The support paste, exactly as plain text, for CopyResults to hand the clipboard.
    /// </summary>
    internal string BuildSupportText() =>
        NetworkDiagnosticsSupportText.Build(new NetworkDiagnosticsSupportSnapshot
        {
            Target = viewedSession?.Target ?? TargetSummary,
            SessionId = NetworkDiagnosticsSessionId.DisplayId(viewedSession?.Href),
            StartedAt = viewedSession?.StartedAt ?? string.Empty,
            StateText = SessionStateText,
            StatusText = StatusText,
            Endpoints = Results.ToList(),
            ErrorText = viewedSession?.ErrorText ?? string.Empty,
            CustomerGroups = CustomerGroups.ToList(),
            BannerText = BannerText
        });

    private bool isCopyConfirmationVisible;
    /// <summary>
    /// Created on the first copy and reused for every later one.
    /// </summary>
    private DispatcherTimer? copyConfirmationTimer;

    public bool IsCopyConfirmationVisible
    {
        get => isCopyConfirmationVisible;
        private set
        {
            if (isCopyConfirmationVisible == value)
            {
                return;
            }

            isCopyConfirmationVisible = value;
            OnPropertyChanged(nameof(IsCopyConfirmationVisible));
        }
    }

    /// <summary>
    /// Test seam for the clipboard write; when null the system clipboard is used.
    /// </summary>
    internal Action<string>? ClipboardSetTextOverride { get; set; }

    /// <summary>
    /// How long the "Copied" confirmation stays up before hiding itself; tests shorten it.
    /// </summary>
    internal TimeSpan CopyConfirmationDuration { get; set; } = TimeSpan.FromSeconds(3);

    /// <summary>
    /// Test seam: the countdown length while the confirmation is visible, null while hidden.
    /// </summary>
    internal TimeSpan? CopyConfirmationCountdown =>
        copyConfirmationTimer?.IsEnabled == true ? copyConfirmationTimer.Interval : null;

    private void ShowCopyConfirmation()
    {
        // One shared timer: a re-copy restarts the countdown instead of stacking overlays.
        if (copyConfirmationTimer is null)
        {
            // A DispatcherTimer ticks on the dispatcher of the thread that created it; CopyResults
            // runs as a command, so the tick lands where the visibility property can be set.
            copyConfirmationTimer = new DispatcherTimer();
            copyConfirmationTimer.Tick += (_, _) => HideCopyConfirmation();
        }

        // Stopping before the new interval restarts the countdown from its full length: a copy at
        // 2 s into a 3 s window stays visible for another 3 s.
        copyConfirmationTimer.Stop();
        copyConfirmationTimer.Interval = CopyConfirmationDuration;
        copyConfirmationTimer.Start();
        IsCopyConfirmationVisible = true;
    }

    internal void HideCopyConfirmation()
    {
        // Stopping the timer keeps a pending tick from hiding a confirmation shown later.
        copyConfirmationTimer?.Stop();
        IsCopyConfirmationVisible = false;
    }

    /// <summary>
    /// Hook that supplies the sender for a session, so tests can observe which sender was used.
    /// </summary>
    internal Func<ProcessorModelView?, bool, string, string, ILeapRequestSender?>? SenderFactoryOverride { get; set; }

    /// <summary>
    /// The last launched single run, or the whole "Start all" sweep, so callers can await it.
    /// </summary>
    internal Task? ActiveRunTask { get; private set; }

    /// <summary>
    /// How often a running session is polled, and how many polls it gets; tests shorten these.
    /// </summary>
    internal TimeSpan PollInterval { get; set; } = EndpointConnectivityTestSessionClient.DefaultPollInterval;
    /// <summary>
    /// Together with PollInterval this bounds how long a run is tracked before SettleSession
    /// renders it as timed out.
    /// </summary>
    internal int MaxPolls { get; set; } = EndpointConnectivityTestSessionClient.DefaultMaxPolls;

    /// <summary>
    /// How long a superseded session gets before its tracking is cancelled; tests shorten it like
    /// the budgets above.
    /// </summary>
    internal TimeSpan SupersedeSettleWindow { get; set; } = TimeSpan.FromSeconds(10);

    /// <summary>
    /// How many sessions "Start all" runs at once; the remaining targets wait in the batch's queue.
    /// </summary>
    internal const int MaxProcessorsTestedAtOnce = 4;

    /// <summary>
    /// How many sessions the viewer's history keeps. A session can be superseded before its
    /// create reply lands, so the history no longer clears on a new start — a fleet of
    /// unreachable processors would otherwise grow it without bound.
    /// </summary>
    internal const int MaxSessionHistory = 50;

    /// <summary>Separates one session's error messages on screen and on the clipboard.</summary>
    private const string ErrorSeparator = "   •   ";

    private string statusText = string.Empty;
    /// <summary>
    /// Starts at the no-session text so a binding made before Initialize still shows something.
    /// </summary>
    private string sessionStateText = NetworkDiagnosticsStrings.Get("networkDiagnostics.sessionState.noSession");
    private string sessionErrorText = string.Empty;

    /// <summary>
    /// Read from outside the UI thread, so it goes through StartAllBatch's volatile read.
    /// </summary>
    internal int StartAllSessionsFinished => startAllBatch?.Finished ?? 0;

    /// <summary>
    /// Any run waiting for an address blocks a new single start until the locator settles.
    /// </summary>
    private bool CanStartSession(object? commandArgs) =>
        (SelectedProcessor is not null || IsBenchModeEnabled) && startsWaitingForAddress == 0;

    private void StartSession(object? commandArgs)
    {
        if (TryShowFixture())
        {
            return;
        }

        // Captured before the reload, which rebuilds the item wrappers, so the check below
        // compares processor objects.
        var processor = SelectedProcessor?.Processor;
        ReloadProcessors();

        // Refuses when the processor chosen by the user vanished from the project; the reload may
        // already have selected another one.
        if (processor is not null && Processors.All(item => !ReferenceEquals(item.Processor, processor)))
        {
            Log.LogInformation("NetworkDiagnostics | Start refused: the selected processor is no longer in the project");
            // After the reload SelectedProcessor is null only when the project has no processors
            // left.
            StatusText = NetworkDiagnosticsStrings.Get(SelectedProcessor is null
                ? "networkDiagnostics.status.selectedProcessorDeletedNoneLeft"
                : "networkDiagnostics.status.selectedProcessorDeleted");
            return;
        }

        if (processor is null && !IsBenchModeEnabled)
        {
            return;
        }

        // A project target uses the processor itself as its key, which SupersedeEarlierSessions
        // compares against later runs on the same processor.
        var target = IsBenchModeEnabled ? BenchStartTarget(BenchHost, BenchPort) : new StartTarget(processor, TargetSummary);
        var (session, tracking) = BeginSession(
            target,
            NetworkDiagnosticsStrings.Get("networkDiagnostics.sessionState.starting"),
            NetworkDiagnosticsStrings.Get("networkDiagnostics.status.contactingTarget", target.Label));

        // The session is shown before launch so the launch's SessionChanged render reaches the
        // viewer rather than a background row.
        ShowSession(session);
        ActiveRunTask = LaunchSession(session, tracking, target, null);
    }

    private Task LaunchSession(TrackedSession session, CancellationTokenSource tracking, StartTarget target, StartAllBatch? batch)
    {
        // Entering the locating state first lets the pending row and first render carry the
        // "locating" status instead of "contacting".
        var waitsForAddress = TryEnterLocating(session, target, out var addressLocated);
        RecordPendingRow(session);
        SessionChanged(session);
        // Everything after the pending row runs on a pool thread; the returned task ends when
        // RunSession returns, before its final UI-thread cleanup.
        return Task.Run(() => RunSession(session, tracking, target, batch, waitsForAddress, addressLocated));
    }

    /// <summary>
    /// A sweep is refused while the previous sweep's completion is still pending.
    /// </summary>
    private bool CanStartAll(object? commandArgs) => (Processors.Count > 0 || IsBenchModeEnabled) && !IsStartAllRunning;

    private bool IsStartAllRunning => startAllBatch is not null && !startAllBatch.Completion.Task.IsCompleted;

    private void RaiseStartAllCanExecuteChanged() =>
        (StartAllCommand as DelegateCommand<object>)?.RaiseCanExecuteChanged();

    private void StartAll(object? commandArgs)
    {
        if (IsStartAllRunning)
        {
            return;
        }

        ReloadProcessors();

        // Processors are freshly reloaded, so every processor currently in the project is a
        // target.
        var targets = IsBenchModeEnabled
            ? BenchStartAllTargets()
            : Processors.Select(item => new StartTarget(item.Processor, item.DisplayName)).ToList();
        if (targets.Count == 0)
        {
            return;
        }

        Log.LogInformation(
            "NetworkDiagnostics | Starting sessions on all {Count} processors (at most {MaxConcurrent} at once)",
            targets.Count, MaxProcessorsTestedAtOnce);

        // The batch's history group is keyed by the local launch stamp, one group per sweep.
        var batch = new StartAllBatch(
            targets.Count,
            NetworkDiagnosticsHistoryGroup.ForBatch(DateTimeOffset.Now.ToString("o", CultureInfo.InvariantCulture)));
        startAllBatch = batch;
        // The previous sweep's rollup is cleared at once so it is never shown beside the new
        // sweep's rows.
        SetStartAllSummary([]);
        RaiseStartAllCanExecuteChanged();
        UpdateStartAllStatus(batch);

        var selected = IsBenchModeEnabled ? null : SelectedProcessor?.Processor;
        TrackedSession? sessionToShow = null;

        foreach (var target in targets)
        {
            var (session, tracking) = BeginSession(
                target, NetworkDiagnosticsStrings.Get("networkDiagnostics.sessionState.queued"), string.Empty);
            session.Group = batch.Group;
            batch.Pending.Enqueue(new PendingStart(session, tracking, target));
            batch.Sessions.Add(session);

            // The first target is shown unless the picker's processor is among the targets, in
            // which case that one wins; in bench mode selected is null, so the first stays.
            if (sessionToShow is null || (selected is not null && Equals(target.Key, selected)))
            {
                sessionToShow = session;
            }
        }

        ShowSession(sessionToShow);
        ActiveRunTask = batch.Completion.Task;

        // Four calls fill four slots: with ten targets four launch and six wait; with two targets
        // the third call finds the queue empty while two are running and returns without
        // completing.
        for (var slot = 0; slot < MaxProcessorsTestedAtOnce; slot++)
        {
            LaunchNextQueued(batch);
        }
    }

    /// <summary>
    /// Launches the next queued session still owned by its tracking token, skipping ones that were
    /// stopped while they waited. When the queue is empty and nothing runs, the sweep completes.
    /// </summary>
    private void LaunchNextQueued(StartAllBatch batch)
    {
        while (batch.Pending.Count > 0)
        {
            var pending = batch.Pending.Dequeue();
            // A session stopped while queued no longer owns this token, so its token is disposed
            // and the next queued one is tried.
            if (!ReferenceEquals(pending.Session.Tracking, pending.Tracking))
            {
                pending.Tracking.Dispose();
                continue;
            }

            // Incremented before launch and decremented in RunSession's UI-thread cleanup, so
            // Running counts runs whose cleanup has not run yet.
            batch.Running++;
            pending.Session.StateText = NetworkDiagnosticsStrings.Get("networkDiagnostics.sessionState.starting");
            pending.Session.StatusText = NetworkDiagnosticsStrings.Get("networkDiagnostics.status.contactingTarget", pending.Target.Label);
            LaunchSession(pending.Session, pending.Tracking, pending.Target, batch);
            return;
        }

        // The queue is empty but other runs are still going; the last of them completes the sweep
        // when its own cleanup calls here.
        if (batch.Running != 0)
        {
            return;
        }

        // A rollup is built only for the current, unabandoned sweep and only once; the session
        // object rides along so SelectStartAllSession can find its row.
        if (!batch.IsAbandoned && ReferenceEquals(batch, startAllBatch) && !batch.Completion.Task.IsCompleted)
        {
            SetStartAllSummary(NetworkDiagnosticsStartAllSummary.Build(
                batch.Sessions
                    .Select(session => (session.Name?.ShortName ?? session.Target, session.Outcome, session.Href is not null, (object)session))
                    .ToList()));
        }

        // TrySetResult is harmless on an already completed sweep, so abandonment and the final
        // cleanup may both reach it.
        batch.Completion.TrySetResult(true);
        RaiseClearHistoryCanExecuteChanged();
        RaiseStartAllCanExecuteChanged();
    }

    private void SelectStartAllSession(object? commandArgs)
    {
        // Selection goes through SelectedHistoryItem so the same LoadSession path used by a
        // history click runs.
        var row = StartAllSessionRow(commandArgs);
        if (row is not null)
        {
            SelectedHistoryItem = row;
        }
    }

    private bool CanSelectStartAllSession(object? commandArgs) => StartAllSessionRow(commandArgs) is not null;

    /// <summary>
    /// A part whose session has lost its history row yields null, which disables its link.
    /// </summary>
    private NetworkDiagnosticsSessionItem? StartAllSessionRow(object? commandArgs) =>
        commandArgs is NetworkDiagnosticsSummaryPart { Session: TrackedSession session } ? FindHistoryRow(session) : null;

    private void ReportStartOutcome(StartAllBatch? batch, StartTarget target, bool started)
    {
        if (batch is null)
        {
            return;
        }

        // The counters are changed on the UI thread, the same thread UpdateStartAllStatus and
        // ClearHistory read them on.
        RunOnUIThreadAsync(() =>
        {
            if (started)
            {
                batch.Started++;
            }
            else
            {
                batch.Failed.Add(target.Label);
            }

            if (ReferenceEquals(batch, startAllBatch) && !batch.IsAbandoned)
            {
                UpdateStartAllStatus(batch);
            }
        });
    }

    private void UpdateStartAllStatus(StartAllBatch batch)
    {
        // Example with Total 5: 2 started and 0 failed give progress(2, 5); once 4 started and 1
        // failed the sum reaches 5 and donePartial(4, 5, failed labels) is shown.
        if (batch.Started + batch.Failed.Count < batch.Total)
        {
            StartAllStatusText = NetworkDiagnosticsStrings.Get("networkDiagnostics.startAll.progress", batch.Started, batch.Total);
            return;
        }

        if (batch.Failed.Count == 0)
        {
            StartAllStatusText = NetworkDiagnosticsStrings.Get("networkDiagnostics.startAll.done", batch.Total);
            return;
        }

        StartAllStatusText = NetworkDiagnosticsStrings.Get(
            "networkDiagnostics.startAll.donePartial", batch.Started, batch.Total, string.Join(", ", batch.Failed));
    }

    /// <summary>
    /// Starts waiting for a project processor's address when the locator has not settled it yet.
    /// Returns true when the run must wait; the start button stays disabled meanwhile.
    /// </summary>
    private bool TryEnterLocating(TrackedSession session, StartTarget target, out Task located)
    {
        // Bench targets and targets without a processor never wait, and callers can await located
        // unconditionally.
        located = Task.CompletedTask;
        if (target.IsBench || target.Processor is null)
        {
            return false;
        }

        located = ProcessorLocator.WaitForAsync(target.Processor);
        // An address the locator already settled lets the run proceed without touching the
        // counter.
        if (located.IsCompleted)
        {
            return false;
        }

        startsWaitingForAddress++;
        (StartSessionCommand as DelegateCommand<object>)?.RaiseCanExecuteChanged();
        session.StatusText = NetworkDiagnosticsStrings.Get("networkDiagnostics.status.locatingProcessor");
        return true;
    }

    /// <summary>
    /// Waits, off the UI thread, for the locator to settle the processor's address, then relabels
    /// the session with it. Returns false when the session stopped being tracked meanwhile.
    /// </summary>
    private bool WaitForProcessorAddress(
        TrackedSession session, CancellationTokenSource cancellationTokenSource, ProcessorModelView processor, Task located)
    {
        try
        {
            // The wait allows the locator's budget plus its extra allowance; WaitAny returns -1 on
            // timeout, and the run then proceeds with the stored address rather than failing.
            var waitLimit = ProcessorLocator.Budget + NetworkDiagnosticsProcessorLocator.DropCachedClientAllowance;
            if (Task.WaitAny(new[] { located }, (int)waitLimit.TotalMilliseconds, cancellationTokenSource.Token) < 0)
            {
                Log.LogWarning(
                    "NetworkDiagnostics | Locating {Target} did not finish within {WaitLimit}; connecting at the stored address",
                    session.Target, waitLimit);
            }
        }
        catch (OperationCanceledException)
        {
            // Stopped while waiting; the tracking check below settles it.
        }

        var stillTracked = false;
        // Blocks the pool thread until the UI update is done, so stillTracked is set before it is
        // returned.
        RunOnUIThreadAndWait(() =>
        {
            // Decremented whether or not the session is still tracked, balancing the increment in
            // TryEnterLocating.
            startsWaitingForAddress--;
            (StartSessionCommand as DelegateCommand<object>)?.RaiseCanExecuteChanged();
            if (!ReferenceEquals(session.Tracking, cancellationTokenSource))
            {
                return;
            }

            stillTracked = true;
            // The label is rebuilt from the processor so it reflects the settled address, and the
            // existing row is re-identified in place.
            session.Target = new NetworkDiagnosticsProcessorItem(processor).DisplayName;
            session.Name = NetworkDiagnosticsSessionName.For(processor);
            session.Row?.Identify(session.Href ?? string.Empty, session.Target, RowStartedAt(session), session.Name);
            session.StatusText = NetworkDiagnosticsStrings.Get("networkDiagnostics.status.contactingTarget", session.Target);
            SessionChanged(session);
        });

        return stillTracked;
    }

    private (TrackedSession Session, CancellationTokenSource Tracking) BeginSession(StartTarget target, string stateText, string statusText)
    {
        Log.LogInformation(
            "NetworkDiagnostics | Starting session against {Target} (bench={Bench})", target.Label, target.IsBench);

        var tracking = new CancellationTokenSource();
        var session = new TrackedSession(target.Key, target.Label)
        {
            Name = target.Processor is null ? null : NetworkDiagnosticsSessionName.For(target.Processor),
            Tracking = tracking,
            StateText = stateText,
            StatusText = statusText
        };
        sessions.Add(session);
        return (session, tracking);
    }

    /// <summary>
    /// Runs one session off the UI thread: connects, creates the session on the processor, polls it
    /// until it settles, and hands every step to the UI thread while the session is still tracked.
    /// </summary>
    private void RunSession(
        TrackedSession session, CancellationTokenSource cancellationTokenSource, StartTarget target,
        StartAllBatch? batch, bool waitsForAddress, Task addressLocated)
    {
        // Created lazily inside the try so the finally can dispose it whether connecting, creating
        // or polling failed.
        ILeapRequestSender? sender = null;
        var startReported = false;

        // Ensures the batch hears exactly once per run: the catch reports a failed start only when
        // no earlier step reported.
        void ReportStarted(bool started)
        {
            startReported = true;
            ReportStartOutcome(batch, target, started);
        }

        try
        {
            if (waitsForAddress)
            {
                // The processor is present whenever waitsForAddress is true, since
                // TryEnterLocating only waits for project processors.
                if (!WaitForProcessorAddress(session, cancellationTokenSource, target.Processor!, addressLocated))
                {
                    return;
                }

                // The local target takes the relabelled name, so later logs and failure texts use
                // the located address.
                target = target with { Label = session.Target };
            }

            // Returns null when the processor has no communication client, which is reported as a
            // failed connection rather than thrown.
            sender = ConnectSender(target.Processor, target.IsBench, target.Host, target.Port);
            if (sender is null)
            {
                Log.LogWarning("NetworkDiagnostics | Could not connect to {Target}", target.Label);
                ReportStarted(false);
                UpdateIfTracked(session, cancellationTokenSource,
                    () => RecordFailedStart(session, EndpointConnectivityRequestOutcome.NoResponse));
                return;
            }

            var client = new EndpointConnectivityTestSessionClient(sender);
            var startResult = client.StartSession();
            if (!startResult.Succeeded)
            {
                Log.LogWarning("NetworkDiagnostics | Start failed against {Target}: {Outcome}", target.Label, startResult.Outcome);
                ReportStarted(false);
                UpdateIfTracked(session, cancellationTokenSource, () => RecordFailedStart(session, startResult.Outcome));
                return;
            }

            var created = startResult.Session;
            Log.LogInformation(
                "NetworkDiagnostics | Session {SessionHref} created against {Target} (startedAt={StartedAt})",
                created.href, target.Label, created.StartedAt);
            ReportStarted(true);
            // Href is set before superseding and recording, because SupersedeEarlierSessions reads
            // processor session numbers from hrefs and the row is identified by the server href.
            UpdateIfTracked(session, cancellationTokenSource, () =>
            {
                session.Href = created.href;
                session.StartedAt = created.StartedAt ?? string.Empty;
                session.StateText = NetworkDiagnosticsStrings.Get("networkDiagnostics.sessionState.inProgress");
                session.StatusText = NetworkDiagnosticsStrings.Get("networkDiagnostics.status.running");
                SupersedeEarlierSessions(session);
                RecordHistory(session, NetworkDiagnosticsStrings.Get("networkDiagnostics.status.running"), NetworkDiagnosticsSessionOutcome.Running);
                SessionChanged(session);
            });

            // Runs synchronously on this pool thread; each intermediate result goes through
            // UpdateIfTracked, and the token lets a stop or a supersede end the loop early.
            var finalResult = client.PollUntilComplete(
                created.href,
                cancellationTokenSource.Token,
                PollInterval,
                result => UpdateIfTracked(session, cancellationTokenSource, () => ApplyResult(session, result)),
                2,
                MaxPolls);
            UpdateIfTracked(session, cancellationTokenSource, () => SettleSession(session, finalResult));
        }
        catch (Exception ex)
        {
            // Catches anything from waiting, connecting, creating or polling; the session then
            // shows an error with a try-again hint.
            Log.LogError(ex, "NetworkDiagnostics | Session run failed against {Target}", target.Label);
            if (!startReported)
            {
                ReportStarted(false);
            }

            UpdateIfTracked(session, cancellationTokenSource, () =>
            {
                // A run that failed before creation gets its local start stamp so its row can
                // still be matched and dated.
                StampLocalStartTimeIfNeverCreated(session);
                session.StateText = NetworkDiagnosticsStrings.Get("networkDiagnostics.sessionState.error");
                session.StatusText = NetworkDiagnosticsStrings.Get("networkDiagnostics.status.runFailedTryAgain", target.Label);
                RecordHistory(session, NetworkDiagnosticsStrings.Get("networkDiagnostics.sessionState.error"), NetworkDiagnosticsSessionOutcome.Failed);
                SessionChanged(session);
            });
        }
        finally
        {
            (sender as IDisposable)?.Dispose();
            // Posted without waiting, so RunSession returns while this cleanup is still queued on
            // the UI thread.
            RunOnUIThreadAsync(() =>
            {
                try
                {
                    // Only a session still owning this token loses it here; a stopped session
                    // already had Tracking cleared by StopTrackingAllSessions.
                    if (ReferenceEquals(session.Tracking, cancellationTokenSource))
                    {
                        session.Tracking = null;
                        SessionChanged(session);
                        RaiseClearHistoryCanExecuteChanged();
                    }

                    cancellationTokenSource.Dispose();
                }
                finally
                {
                    // The inner finally keeps the sweep moving even if rendering throws, so the
                    // queue and completion never stall.
                    if (batch is not null)
                    {
                        batch.Running--;
                        LaunchNextQueued(batch);
                        // Counted after the next launch so the finished count never runs ahead of
                        // the queue bookkeeping.
                        batch.MarkFinished();
                    }
                }
            });
        }
    }

    /// <summary>
    /// Applies the result a run ended with. A superseded session keeps only a terminal result;
    /// a session that never reached a terminal state within its budget is shown as timed out.
    /// </summary>
    private void SettleSession(TrackedSession session, EndpointConnectivityTestSessionResult finalResult)
    {
        if (session.IsSuperseded)
        {
            // A superseded run keeps a real terminal result that arrived within its settle window.
            if (finalResult.Succeeded && finalResult.IsTerminal)
            {
                ApplyResult(session, finalResult);
                return;
            }

            // Only a superseded run with no terminal result applied so far is relabelled as
            // cancelled by the newer session.
            if (session.LastResult?.IsTerminal != true)
            {
                SettleAsSuperseded(session);
            }

            return;
        }

        // A successful but non-terminal result means the poll budget ran out: its endpoint data is
        // applied first, then the state, status and history are overridden to read as timed out.
        if (!finalResult.IsTerminal && finalResult.Succeeded)
        {
            ApplyResult(session, finalResult);
            Log.LogWarning(
                "NetworkDiagnostics | Session {SessionHref} on {Target} did not reach a terminal state within the tracking budget; rendered as timed out",
                session.Href, session.Target);
            session.StateText = NetworkDiagnosticsStrings.Get("networkDiagnostics.sessionState.timedOut");
            session.StatusText = NetworkDiagnosticsStrings.Get("networkDiagnostics.status.didNotFinishNoRefresh");
            RecordHistory(session, NetworkDiagnosticsStrings.Get("networkDiagnostics.summary.didNotFinish"), NetworkDiagnosticsSessionOutcome.Failed);
            SessionChanged(session);
            return;
        }

        // ApplyResult alone does not record history for a failed request, so the failure is
        // written to the row here.
        ApplyResult(session, finalResult);
        if (!finalResult.Succeeded)
        {
            RecordHistory(session, NetworkDiagnosticsMessages.StateLabel(finalResult.Outcome), NetworkDiagnosticsSessionOutcome.Failed);
        }
    }

    private void SettleAsSuperseded(TrackedSession session)
    {
        session.StateText = NetworkDiagnosticsStrings.Get("networkDiagnostics.sessionState.canceled");
        session.StatusText = NetworkDiagnosticsStrings.Get("networkDiagnostics.status.supersededByNewSession");
        RecordHistory(session, NetworkDiagnosticsStrings.Get("networkDiagnostics.sessionState.canceled"), NetworkDiagnosticsSessionOutcome.Stopped);
        SessionChanged(session);
    }

    /// <summary>
    /// Marks earlier running sessions at the same target as superseded by a newly created one. When
    /// create replies arrived out of order — an earlier session carries a higher processor session
    /// number and did not start before the new one — the new session is the one superseded.
    /// </summary>
    private void SupersedeEarlierSessions(TrackedSession newer)
    {
        // Example: a run on the same processor numbered 12 is already tracked when a reply
        // numbered 11 arrives, and 11 did not start later than 12, so the newly arrived 11 is the
        // older run and is itself superseded.
        var newerNumber = ProcessorSessionNumber(newer);

        foreach (var earlier in sessions)
        {
            // Only created, still tracked, not yet superseded runs at the same target key compete;
            // queued and uncreated runs are never superseded here.
            if (ReferenceEquals(earlier, newer) || earlier.Href is null || earlier.IsSuperseded
                || earlier.Tracking is null || !Equals(earlier.TargetKey, newer.TargetKey))
            {
                continue;
            }

            var earlierNumber = ProcessorSessionNumber(earlier);
            // Falls back to superseding the earlier run whenever either number is missing or the
            // newer one started later.
            if (newerNumber.HasValue && earlierNumber.HasValue && earlierNumber > newerNumber && !StartedLaterThan(newer, earlier))
            {
                Log.LogInformation(
                    "NetworkDiagnostics | Session {SessionHref} on {Target} superseded by {NewSessionHref} (create replies arrived out of order)",
                    newer.Href, newer.Target, earlier.Href);
                newer.IsSuperseded = true;
                // Cancelling after a settle window rather than at once lets the run still deliver
                // a terminal result, which SettleSession keeps.
                newer.Tracking!.CancelAfter(SupersedeSettleWindow);
                return;
            }

            Log.LogInformation(
                "NetworkDiagnostics | Session {SessionHref} on {Target} superseded by {NewSessionHref}",
                earlier.Href, earlier.Target, newer.Href);
            earlier.IsSuperseded = true;
            earlier.Tracking.CancelAfter(SupersedeSettleWindow);
        }
    }

    /// <summary>
    /// Either stamp failing to parse gives false, leaving the session numbers alone to decide.
    /// </summary>
    private static bool StartedLaterThan(TrackedSession session, TrackedSession other) =>
        DateTimeOffset.TryParse(session.StartedAt, CultureInfo.InvariantCulture, DateTimeStyles.None, out var sessionStart)
        && DateTimeOffset.TryParse(other.StartedAt, CultureInfo.InvariantCulture, DateTimeStyles.None, out var otherStart)
        && sessionStart > otherStart;

    /// <summary>
    /// NumberStyles.None accepts digits only, so an id with a sign, spaces or other characters
    /// yields null and skips the out-of-order check.
    /// </summary>
    private static uint? ProcessorSessionNumber(TrackedSession session) =>
        uint.TryParse(NetworkDiagnosticsSessionId.DisplayId(session.Href), NumberStyles.None, CultureInfo.InvariantCulture, out var number)
            ? number
            : null;

    private void RecordFailedStart(TrackedSession session, EndpointConnectivityRequestOutcome outcome)
    {
        // A never-created run is dated before its row is recorded, so IsRowFor has a stamp to
        // match on.
        StampLocalStartTimeIfNeverCreated(session);
        RecordHistory(session, NetworkDiagnosticsMessages.StateLabel(outcome), NetworkDiagnosticsSessionOutcome.Failed);
        ShowOutcome(session, outcome);
    }

    private static void StampLocalStartTimeIfNeverCreated(TrackedSession session)
    {
        if (session.Href is null && session.StartedAt.Length == 0)
        {
            session.StartedAt = session.PendingStartedAt;
        }
    }

    private void ShowOutcome(TrackedSession session, EndpointConnectivityRequestOutcome outcome)
    {
        session.StateText = NetworkDiagnosticsMessages.StateLabel(outcome);
        session.StatusText = NetworkDiagnosticsMessages.Detail(outcome, session.Target);
        SessionChanged(session);
    }

    /// <summary>
    /// Runs the action on the UI thread, but only while the session is still owned by the given
    /// tracking token.
    /// </summary>
    private void UpdateIfTracked(TrackedSession session, CancellationTokenSource owner, Action action)
    {
        // The ownership test runs when the action executes on the UI thread, not when it is
        // queued, so a stop in between drops the update.
        RunOnUIThreadAsync(() =>
        {
            if (ReferenceEquals(session.Tracking, owner))
            {
                action();
            }
        });
    }

    private void StopTrackingAllSessions()
    {
        // Iterates a copy: RecordHistory ends in TrimSessions, which removes from sessions during
        // the loop.
        foreach (var session in sessions.Where(candidate => candidate.Tracking is not null).ToList())
        {
            var tracking = session.Tracking!;
            // Tracking is cleared before Cancel so any callback already queued by the run finds
            // the session no longer owned and does nothing.
            session.Tracking = null;
            tracking.Cancel();

            Log.LogInformation(
                "NetworkDiagnostics | Stopped tracking session {SessionHref} on {Target} (tool closed or project closed)",
                session.Href, session.Target);

            if (session.IsSuperseded)
            {
                SettleAsSuperseded(session);
            }
            else
            {
                session.StateText = NetworkDiagnosticsStrings.Get("networkDiagnostics.sessionState.stopped");
                // A run that was never created has nothing left running on the processor, so it
                // gets no follow-up note.
                session.StatusText = session.Href is null
                    ? string.Empty
                    : NetworkDiagnosticsStrings.Get("networkDiagnostics.status.stoppedByToolCloseNoRefresh");
                RecordHistory(session, NetworkDiagnosticsStrings.Get("networkDiagnostics.sessionState.stopped"), NetworkDiagnosticsSessionOutcome.Stopped);
                SessionChanged(session);
            }
        }

        // Queued sessions were already cancelled above, so the queue's tokens only need disposing;
        // if runs remain, the last one's cleanup completes the sweep, and being abandoned it
        // builds no rollup.
        if (startAllBatch is not null)
        {
            startAllBatch.IsAbandoned = true;
            while (startAllBatch.Pending.Count > 0)
            {
                startAllBatch.Pending.Dequeue().Tracking.Dispose();
            }

            if (startAllBatch.Running == 0)
            {
                startAllBatch.Completion.TrySetResult(true);
            }

            RaiseClearHistoryCanExecuteChanged();
            RaiseStartAllCanExecuteChanged();
        }

        StartAllStatusText = string.Empty;
        SetStartAllSummary([]);
    }

    /// <summary>
    /// Gets a sender for the target, or null when a project processor has no communication client.
    /// The sender itself is created on the UI thread.
    /// </summary>
    private ILeapRequestSender? ConnectSender(ProcessorModelView? processor, bool benchEnabled, string host, string port)
    {
        // The client check skips the UI hop when a project processor cannot be reached at all; an
        // override always goes through CreateSender.
        if (SenderFactoryOverride is null && !benchEnabled && processor is not null && processor.GetCommunicationClient() is null)
        {
            return null;
        }

        ILeapRequestSender? sender = null;
        RunOnUIThreadAndWait(() => sender = CreateSender(processor, benchEnabled, host, port));
        return sender;
    }

    private void RunOnUIThreadAndWait(Action action)
    {
        // Blocks the calling pool thread until the action has run; if RunOnUIThreadAsync hands
        // back no task, nothing is awaited.
        RunOnUIThreadAsync(action)?.Wait();
    }

    private ILeapRequestSender? CreateSender(ProcessorModelView? processor, bool benchEnabled, string host, string port)
    {
        // An override wins over both bench and processor senders.
        if (SenderFactoryOverride is not null)
        {
            return SenderFactoryOverride(processor, benchEnabled, host, port);
        }

        if (benchEnabled)
        {
            return CreateBenchSender(host, port);
        }

        if (processor is null)
        {
            return null;
        }

        return new LeapCommunicationManager(processor);
    }

    private static ILogger<ProcessorNetworkDiagnosticViewModel> Log => BelridorLogging<ProcessorNetworkDiagnosticViewModel>.Log;

    /// <summary>
    /// One diagnostic session: its target, server href, latest result and rendered text, and the
    /// tracking token that is set while it runs. Sessions are compared by reference.
    /// </summary>
    private sealed class TrackedSession(object? targetKey, string target)
    {
        /// <summary>
        /// A processor object or a bench key string; SupersedeEarlierSessions and StartAll compare
        /// it with Equals.
        /// </summary>
        public object? TargetKey { get; } = targetKey;

        /// <summary>Display label; updated once a tracking start resolves a concrete processor address.</summary>
        public string Target { get; set; } = target;

        /// <summary>
        /// Null until the processor creates the session; many checks use it to tell created runs
        /// from ones that never started.
        /// </summary>
        public string? Href { get; set; }
        public string StartedAt { get; set; } = string.Empty;
        /// <summary>
        /// The ownership token: UpdateIfTracked and the run's cleanup test it by reference, and
        /// clearing or replacing it ends the session's updates.
        /// </summary>
        public CancellationTokenSource? Tracking { get; set; }

        /// <summary>True once a newer session at the same target started before this one finished.</summary>
        public bool IsSuperseded { get; set; }

        /// <summary>True when the result came from the fixture sender rather than a live session.</summary>
        public bool IsBenchFixture { get; init; }

        public EndpointConnectivityTestSessionResult? LastResult { get; set; }
        public string StateText { get; set; } = string.Empty;
        public string StatusText { get; set; } = string.Empty;

        /// <summary>
        /// Support messages for the clipboard and the log.
        /// </summary>
        public string ErrorText =>
            LastResult is { } result ? string.Join(ErrorSeparator, NetworkDiagnosticsCustomerView.SupportErrors(result)) : string.Empty;

        /// <summary>
        /// Screen-only messages — an unevaluated run states what happened instead of counting as pings
        /// that passed.
        /// </summary>
        public string ScreenErrorText =>
            LastResult is { } result ? string.Join(ErrorSeparator, NetworkDiagnosticsCustomerView.ScreenErrors(result)) : string.Empty;

        /// <summary>
        /// History disposition: still running, Passed, Failed, or Stopped.
        /// </summary>
        public NetworkDiagnosticsSessionOutcome Outcome { get; set; }

        /// <summary>
        /// The group this session's history row belongs to; a "Start all" sweep shares one group
        /// across all its rows.
        /// </summary>
        public NetworkDiagnosticsHistoryGroup? Group { get; set; }

        /// <summary>
        /// The history row this session owns, updated whenever its tracking produces new results.
        /// </summary>
        public NetworkDiagnosticsSessionItem? Row { get; set; }

        /// <summary>
        /// The tested processor's name, kept for the card caption and history sub-line.
        /// </summary>
        public NetworkDiagnosticsSessionName? Name { get; set; }

        /// <summary>
        /// The local moment the run launched, stamped when its pending row is recorded; the row's
        /// start stamp until the server's arrives.
        /// </summary>
        public string PendingStartedAt { get; set; } = string.Empty;
    }

    /// <summary>
    /// What a session runs against: a project processor, or the local bench simulator at
    /// Host:Port. Label is what reads in the viewer and Start all rollup. Key identifies the
    /// target when superseding sessions and when picking the session to show.
    /// </summary>
    private readonly record struct StartTarget(
        ProcessorModelView? Processor, string Label, bool IsBench, string Host, string Port, object? Key)
    {
        /// <summary>
        /// A processor target's key is the processor object, and it is never a bench run.
        /// </summary>
        public StartTarget(ProcessorModelView? processor, string label)
            : this(processor, label, false, string.Empty, string.Empty, processor) { }
    }

    /// <summary>
    /// One enqueued Start all session: its tracked session, the tracking token that stopping and
    /// project close cancel, and its target.
    /// </summary>
    private sealed record PendingStart(TrackedSession Session, CancellationTokenSource Tracking, StartTarget Target);

    /// <summary>
    /// A "Start all" run from its fan-out to its last session finishing. Concurrency is capped at
    /// <see cref="MaxProcessorsTestedAtOnce"/>; the un-started targets wait in Pending and each
    /// finish launches the next. Abandonment (tool or project close) drains the queue and shows no
    /// rollup; <see cref="Completion"/> completes once nothing is left running.
    /// </summary>
    private sealed class StartAllBatch
    {
        /// <summary>
        /// Written only through Interlocked and read through Volatile, because
        /// StartAllSessionsFinished reads it off the UI thread.
        /// </summary>
        private int finished;

        public StartAllBatch(int total, NetworkDiagnosticsHistoryGroup group) => (Total, Group) = (total, group);
        public int Total { get; }
        public NetworkDiagnosticsHistoryGroup Group { get; }
        /// <summary>
        /// Filled once by StartAll and drained by LaunchNextQueued or abandonment, both on the UI
        /// thread.
        /// </summary>
        public Queue<PendingStart> Pending { get; } = new();
        /// <summary>
        /// Changed on the UI thread only: raised by LaunchNextQueued and lowered in RunSession's
        /// UI-thread cleanup.
        /// </summary>
        public int Running { get; set; }
        public int Started { get; set; }
        public List<string> Failed { get; } = new();
        public List<TrackedSession> Sessions { get; } = new();
        public bool IsAbandoned { get; set; }
        /// <summary>
        /// Continuations run asynchronously so code awaiting the sweep does not run inline inside
        /// TrySetResult on the UI thread.
        /// </summary>
        public TaskCompletionSource<bool> Completion { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);

        public int Finished => Volatile.Read(in finished);

        /// <summary>
        /// Counts a fully wound-down session; read off the UI thread through
        /// StartAllSessionsFinished, so it must not be a plain property write.
        /// </summary>
        public void MarkFinished() => Interlocked.Increment(ref finished);
    }
}
