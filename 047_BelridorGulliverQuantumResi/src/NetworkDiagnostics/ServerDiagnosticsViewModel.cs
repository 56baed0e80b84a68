/*
 * Drives a diagnostics panel that reads the saved server address and API key, probes the server's
 * health, and then either asks the server for its diagnostic report or loads one from a JSON file.
 * Both sources go through BuildCheckResults, which always turns a report into one row per known
 * check, in a fixed order, marked passed, failed or not checked. SetDiagnosticsResults publishes
 * those rows and the overall verdict. The flags for configured, reachable and running decide which
 * commands are enabled, so every change to them, and every clear of the rows, re-queries the
 * commands. Copying snapshots the current rows into a support text on the clipboard.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.NonProductSpecificGlobalPreferences;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.PCDesigner.OnPremSupport;
using Microsoft.Extensions.Logging;
using Microsoft.Practices.Composite;
using Newtonsoft.Json;
using Clipboard = System.Windows.Clipboard;

namespace Belridor.Gulliver.QuantumResi.NetworkDiagnostics
{
    [BelridorLogging]
    public class ServerDiagnosticsViewModel : ViewModelBase
    {
        #region Constants
        /// <summary>
        /// Standard file-dialog filter syntax: the display text, then a pipe, then the wildcard
        /// pattern, so only .json files are offered.
        /// </summary>
        private const string ImportFileFilter = "Server diagnostics files|*.json";
        #endregion

        #region Fields
        private readonly INonProductSpecificGlobalPreferenceManager nonProductSpecificGlobalPreferenceManager;
        private string serverAddress = string.Empty;
        private bool isServerConfigured;
        /// <summary>
        /// Starts true so the check command is not disabled by an unreachable state before any
        /// health probe has run.
        /// </summary>
        private bool isServerReachable = true;
        private bool isCheckRunning;
        private NetworkDiagnosticsRunResult overallResult = NetworkDiagnosticsRunResult.None;
        private bool isCopyConfirmationVisible;
        #endregion

        #region Constructor
        public ServerDiagnosticsViewModel(INonProductSpecificGlobalPreferenceManager nonProductSpecificGlobalPreferenceManager)
        {
            this.nonProductSpecificGlobalPreferenceManager = nonProductSpecificGlobalPreferenceManager;
            // Runs in the constructor so IsServerConfigured is known before the view first asks
            // whether the check command can run.
            ReloadSavedServerSettings();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Filled only through SetDiagnosticsResults and emptied only through
        /// ClearDesignerToServerNetworkDiagnosticResults, so the rows and OverallResult stay in
        /// step.
        /// </summary>
        public ThreadSafeObservableCollection<NetworkDiagnosticsCustomerGroup> ServerDiagnosticsCheckResults { get; } = new();

        public string ServerAddress
        {
            get => serverAddress;
            private set => SetProperty(ref serverAddress, value);
        }

        public bool IsServerConfigured
        {
            get => isServerConfigured;
            private set
            {
                // The check command depends on this flag, so it is re-queried whenever SetProperty
                // reports a change.
                if (SetProperty(ref isServerConfigured, value))
                {
                    (CheckServerDiagnosticsCommand as DelegateCommand<object>)?.RaiseCanExecuteChanged();
                }
            }
        }

        public bool IsServerReachable
        {
            get => isServerReachable;
            private set
            {
                if (SetProperty(ref isServerReachable, value))
                {
                    (CheckServerDiagnosticsCommand as DelegateCommand<object>)?.RaiseCanExecuteChanged();
                }
            }
        }

        public bool IsCheckRunning
        {
            get => isCheckRunning;
            private set
            {
                // All three commands depend on the running flag. Re-querying them when it flips
                // disables the check, import and copy buttons for the length of a run and enables
                // them again afterwards.
                if (SetProperty(ref isCheckRunning, value))
                {
                    (CheckServerDiagnosticsCommand as DelegateCommand<object>)?.RaiseCanExecuteChanged();
                    (ImportServerDiagnosticsCommand as DelegateCommand<object>)?.RaiseCanExecuteChanged();
                    (CopyResultsCommand as DelegateCommand<object>)?.RaiseCanExecuteChanged();
                }
            }
        }

        public NetworkDiagnosticsRunResult OverallResult
        {
            get => overallResult;
            private set => SetProperty(ref overallResult, value);
        }

        public bool IsCopyConfirmationVisible
        {
            get => isCopyConfirmationVisible;
            private set => SetProperty(ref isCopyConfirmationVisible, value);
        }

        public ICommand CheckServerDiagnosticsCommand { get; private set; }
        public ICommand ImportServerDiagnosticsCommand { get; private set; }
        public ICommand OpenFSEGuideCommand { get; private set; }
        public ICommand CopyResultsCommand { get; private set; }

        private static ILogger<ServerDiagnosticsViewModel> Log => BelridorLogging<ServerDiagnosticsViewModel>.Log;

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            // A check is offered only when both settings are saved, the last probe succeeded and
            // no run is in flight.
            CheckServerDiagnosticsCommand = new DelegateCommand<object>(CheckServerDiagnostics,
                _ => IsServerConfigured && IsServerReachable && !IsCheckRunning);

            ImportServerDiagnosticsCommand = new DelegateCommand<object>(ImportServerDiagnostics,
                _ => !IsCheckRunning);

            OpenFSEGuideCommand = new DelegateCommand<object>(OpenFSEGuide);
            // The copy command re-queries only when asked, so any code that changes the row count
            // must call RaiseCanExecuteChanged on it.
            CopyResultsCommand = new DelegateCommand<object>(CopyResults, CanCopyResults);
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // The filter reacts only to the closing notice whose data is the diagnostics view's
            // name, so closing other modeless dialogs leaves the results alone.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnToolWindowClosing,
                UICommunicationType.ClosingModelessDialog,
                args => args.Data is string dialogSource && dialogSource == "NetworkDiagnosticsView");
        }
        #endregion

        #region Private Methods
        private void OnToolWindowClosing(UICommunicationEventArgs args)
        {
            // The clear is skipped while a run is in flight; that run still publishes its rows
            // when it finishes.
            if (!IsCheckRunning)
            {
                ClearDesignerToServerNetworkDiagnosticResults();
            }
        }

        private void OpenFSEGuide(object _)
        {
            QuantumResiUtilities.OpenFseGuide();
        }

        internal void ReloadSavedServerSettings()
        {
            ServerAddress = ReadSavedPreference(NonProductSpecificGlobalPreferenceType.ServerModeServerUrl);
            // Both the address and the API key must be non-blank. With an address but a blank key,
            // the server still counts as not configured.
            IsServerConfigured = !string.IsNullOrWhiteSpace(ServerAddress)
                && !string.IsNullOrWhiteSpace(ReadSavedPreference(NonProductSpecificGlobalPreferenceType.ServerModeApiKey));
        }

        internal async Task RefreshServerReachabilityAsync()
        {
            // When nothing is configured there is nothing to probe, so the flag is reset to true
            // and the view shows no unreachable state. The check stays disabled through
            // IsServerConfigured.
            if (!IsServerConfigured)
            {
                IsServerReachable = true;
                return;
            }

            IsServerReachable = await IsServerReachableAsync();
        }

        private async Task<bool> IsServerReachableAsync()
        {
            try
            {
                // False from the health call and an exception both come back as false; the
                // warnings in the log are the only way to tell them apart.
                bool isReachable = await OnPremSupportContainer.GetService<IOnPremPlaceApiService>()
                    .CheckServerHealthAsync(CancellationToken.None);
                if (!isReachable)
                {
                    Log.LogWarning("NetworkDiagnostics | Server health check returned a non-200 response");
                }

                return isReachable;
            }
            catch (Exception ex)
            {
                Log.LogWarning(ex, "NetworkDiagnostics | Server health check failed");
                return false;
            }
        }

        internal void ClearDesignerToServerNetworkDiagnosticResults()
        {
            // Clearing rows and resetting the verdict together keeps the view from showing a pass
            // or fail with no rows under it.
            ServerDiagnosticsCheckResults.Clear();
            OverallResult = NetworkDiagnosticsRunResult.None;
            // The confirmation is hidden so it never refers to results that have been replaced.
            IsCopyConfirmationVisible = false;
            (CopyResultsCommand as DelegateCommand<object>)?.RaiseCanExecuteChanged();
        }

        internal async Task CheckServerDiagnosticsAsync()
        {
            // The old rows are cleared first, so a run that stops early leaves an empty panel
            // rather than stale results. The settings are read again so edits made since
            // construction are used.
            ClearDesignerToServerNetworkDiagnosticResults();
            ReloadSavedServerSettings();

            if (!IsServerConfigured)
            {
                Log.LogInformation("NetworkDiagnostics | Server Diagnostics run skipped: the server address or API key is not saved in Designer");
                return;
            }

            // Set only after the configuration check, so a skipped run never flips the command
            // states.
            IsCheckRunning = true;

            try
            {
                // The probe runs on every check, so a server that went down since the last refresh
                // stops the run before the diagnostics request.
                IsServerReachable = await IsServerReachableAsync();
                if (!IsServerReachable)
                {
                    Log.LogInformation("NetworkDiagnostics | Server diagnostics run skipped: the server is not reachable");
                    return;
                }

                IReadOnlyList<NetworkDiagnosticsCustomerGroup> results = await RunAllServerDiagnosticChecksAsync();
                SetDiagnosticsResults(results);
            }
            finally
            {
                // Reset in finally so the commands are enabled again even when the probe or the
                // request throws.
                IsCheckRunning = false;
            }
        }

        private void ImportServerDiagnostics(object _)
        {
            IOpenFileService openFileService = ServiceLocator.Instance.GetOpenFileService();
            openFileService.Filter = ImportFileFilter;

            // ShowDialog returns a nullable bool, so a cancelled or dismissed dialog is treated
            // the same as a refusal.
            if (openFileService.ShowDialog() == true)
            {
                ImportServerDiagnosticsFromFile(openFileService.FileName);
            }
        }

        private void ImportServerDiagnosticsFromFile(string filePath)
        {
            ServerDiagnosticsResponse response;

            try
            {
                string serializedJson = File.ReadAllText(filePath);
                response = JsonConvert.DeserializeObject<ServerDiagnosticsResponse>(serializedJson);
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or JsonException)
            {
                Log.LogError(ex, "NetworkDiagnostics | Server Diagnostics import failed: the file could not be read");
                MessageDialogService.ShowError(ex.Message);
                return;
            }

            // Deserialisation yields null for an empty file or one containing only a JSON null. In
            // that case the current rows are kept.
            if (response is null)
            {
                Log.LogWarning("NetworkDiagnostics | Server Diagnostics import failed: the file is empty");
                return;
            }

            // Rows are cleared only after a successful read, so a bad file never wipes results
            // already on screen.
            ClearDesignerToServerNetworkDiagnosticResults();
            SetDiagnosticsResults(BuildCheckResults(response));
            (CopyResultsCommand as DelegateCommand<object>)?.RaiseCanExecuteChanged();
        }

        private void SetDiagnosticsResults(IReadOnlyList<NetworkDiagnosticsCustomerGroup> records)
        {
            // An empty list comes only from a failed server request, since BuildCheckResults
            // always returns one row per known check. The early return leaves OverallResult at
            // None.
            if (records.Count == 0)
            {
                return;
            }

            ServerDiagnosticsCheckResults.AddRange(records);
            // Only a failed row makes the verdict FailuresDetected, so rows that were not checked count
            // toward AllPassed. For example, three passes and one not-checked row give AllPassed.
            OverallResult = records.Any(record => record.StatusKind == "fail")
                ? NetworkDiagnosticsRunResult.FailuresDetected
                : NetworkDiagnosticsRunResult.AllPassed;
            LogDesignerToServerNetworkDiagnosticResults(records);
        }

        /// <summary>
        /// Async void because it is a command handler, so every exception is caught here; anything
        /// that escaped would go unobserved by the command.
        /// </summary>
        private async void CheckServerDiagnostics(object _)
        {
            try
            {
                await CheckServerDiagnosticsAsync();
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "NetworkDiagnostics | Server Diagnostics  run failed unexpectedly");
            }
        }

        private void LogDesignerToServerNetworkDiagnosticResults(IReadOnlyList<NetworkDiagnosticsCustomerGroup> records)
        {
            Log.LogInformation("NetworkDiagnostics | Server Diagnostics  run finished: {Result}", OverallResult);
            foreach (NetworkDiagnosticsCustomerGroup @record in records)
            {
                Log.LogInformation("NetworkDiagnostics | Record {RecordKey}: {Status}", @record.LabelKey, @record.StatusKind);
            }
        }

        private async Task<IReadOnlyList<NetworkDiagnosticsCustomerGroup>> RunAllServerDiagnosticChecksAsync()
        {
            // The log shows only the host and port parsed from the trimmed address. For an address
            // with no explicit port, Uri supplies the scheme's default, such as 443 for https.
            Uri serverUri = new(ServerAddress.Trim());
            string host = serverUri.Host;
            int port = serverUri.Port;
            Log.LogInformation("NetworkDiagnostics | Server Diagnostics  run started against {Host}:{Port}", host, port);

            try
            {
                IOnPremPlaceApiService placeApiService = OnPremSupportContainer.GetService<IOnPremPlaceApiService>();
                ServerDiagnosticsResponse response = await placeApiService.GetServerDiagnosticsResult(CancellationToken.None);
                return BuildCheckResults(response);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "NetworkDiagnostics | Server Diagnostics run failed unexpectedly");
                MessageDialogService.ShowError(ex.Message);
                // An empty result is returned after the error dialog, so SetDiagnosticsResults
                // adds nothing and the panel stays cleared.
                return [];
            }
        }

        internal static IReadOnlyList<NetworkDiagnosticsCustomerGroup> BuildCheckResults(ServerDiagnosticsResponse response)
        {
            // Checks with a blank id are dropped. Ids are grouped case-insensitively and the first
            // of any duplicate is kept: "SERVER_RUNNING" as a pass followed by "server_running" as
            // a fail gives a pass. A null response or null Checks list yields an empty map, so
            // every row becomes not checked.
            Dictionary<string, ServerDiagnosticsRecord> reportedById = (response?.Checks ?? [])
                .Where(check => !string.IsNullOrWhiteSpace(check.Id))
                .GroupBy(check => check.Id, StringComparer.OrdinalIgnoreCase)
                .ToDictionary(group => group.Key, group => group.First(), StringComparer.OrdinalIgnoreCase);

            // Rows come from KnownChecks, not from the report, so output order and count are
            // fixed. Ids the client does not know are ignored.
            return KnownChecks
                .Select(known => BuildCheckResult(known, reportedById.GetValueOrDefault(known.Id)))
                .ToList();
        }

        private static NetworkDiagnosticsCustomerGroup BuildCheckResult(ServerCheckDefinition known, ServerDiagnosticsRecord record)
        {
            // A known check missing from the report is shown as not checked with the
            // nothing-reported note.
            if (record is null)
            {
                return BuildResult(known.Text, "notchecked",
                    NetworkDiagnosticsStrings.Get("networkDiagnostics.group.nothingReportedNote"), []);
            }

            if (record.IsPass)
            {
                return BuildResult(known.Text, "ok",
                    NetworkDiagnosticsStrings.Get("networkDiagnostics.serverdiagnostics.checkPassedNote"), []);
            }

            if (record.IsFail)
            {
                // Remediation entries with blank text are dropped, so a failed check may show no
                // steps at all.
                List<string> steps = (record.Remediation ?? [])
                    .Select(remediation => remediation.Text)
                    .Where(text => !string.IsNullOrWhiteSpace(text))
                    .Select(text => text!)
                    .ToList();
                return BuildResult(known.Text, "fail",
                    record.Message ?? string.Empty, steps);
            }

            // A record that is neither a pass nor a fail is treated as skipped. If BlockedBy names
            // another known check, case-insensitively, the note names that check's localised
            // label. Otherwise the server's message is used, or the nothing-reported note when
            // there is no message.
            ServerCheckDefinition blockingCheck = KnownChecks
                .FirstOrDefault(other => string.Equals(other.Id, record.BlockedBy, StringComparison.OrdinalIgnoreCase));
            string note = blockingCheck is not null
                ? NetworkDiagnosticsStrings.Get("networkDiagnostics.server.blockedNote",
                    NetworkDiagnosticsStrings.Get(blockingCheck.Text.LabelKey))
                : record.Message ?? NetworkDiagnosticsStrings.Get("networkDiagnostics.group.nothingReportedNote");

            return BuildResult(known.Text, "notchecked", note, []);
        }

        private static readonly DesignerToServerNetworkDiagnosticResultText PortsAvailabilityCheckText = new(
            LabelKey: "networkDiagnostics.serverdiagnostics.portsAvailability.label",
            BlurbKey: "networkDiagnostics.serverdiagnostics.portsAvailability.blurb");

        private static readonly DesignerToServerNetworkDiagnosticResultText CoreServicesCheckText = new(
            LabelKey: "networkDiagnostics.serverdiagnostics.coreServices.label",
            BlurbKey: "networkDiagnostics.serverdiagnostics.coreServices.blurb");

        private static readonly DesignerToServerNetworkDiagnosticResultText LoginDependenciesCheckText = new(
            LabelKey: "networkDiagnostics.serverdiagnostics.loginDependencies.label",
            BlurbKey: "networkDiagnostics.serverdiagnostics.loginDependencies.blurb");

        private static readonly DesignerToServerNetworkDiagnosticResultText EmailNotificationsCheckText = new(
            LabelKey: "networkDiagnostics.serverdiagnostics.serverEmailNotifications.label",
            BlurbKey: "networkDiagnostics.serverdiagnostics.serverEmailNotifications.blurb");

        /// <summary>
        /// Order here is the display order, and each id is matched against the ids the server
        /// reports.
        /// </summary>
        private static readonly IReadOnlyList<ServerCheckDefinition> KnownChecks =
        [
            new ServerCheckDefinition("required_ports", PortsAvailabilityCheckText),
            new ServerCheckDefinition("server_running", CoreServicesCheckText),
            new ServerCheckDefinition("login_dependencies", LoginDependenciesCheckText),
            new ServerCheckDefinition("email_notifications", EmailNotificationsCheckText)
        ];

        private sealed record DesignerToServerNetworkDiagnosticResultText(string LabelKey, string BlurbKey);

        private sealed record ServerCheckDefinition(string Id, DesignerToServerNetworkDiagnosticResultText Text);

        private static NetworkDiagnosticsCustomerGroup BuildResult(DesignerToServerNetworkDiagnosticResultText text,
            string statusKind, string note, IReadOnlyList<string> steps)
        {
            // Any status other than "ok" or "fail" gets the not-checked label; callers pass
            // "notchecked" for those rows.
            string statusKey = statusKind switch
            {
                "ok" => "networkDiagnostics.results.passLabel",
                "fail" => "networkDiagnostics.results.failLabel",
                _ => "networkDiagnostics.group.notChecked"
            };

            return new NetworkDiagnosticsCustomerGroup
            {
                LabelKey = text.LabelKey,
                Label = NetworkDiagnosticsStrings.Get(text.LabelKey),
                Blurb = NetworkDiagnosticsStrings.Get(text.BlurbKey),
                StatusKind = statusKind,
                StatusText = NetworkDiagnosticsStrings.Get(statusKey),
                Note = note,
                Steps = steps
            };
        }

        /// <summary>
        /// Copying needs rows and no run in flight, which is why both clearing and importing
        /// re-query this command.
        /// </summary>
        private bool CanCopyResults(object _) => !IsCheckRunning && ServerDiagnosticsCheckResults.Count > 0;

        private void CopyResults(object _)
        {
            string supportText = NetworkDiagnosticsSupportText.Build(new NetworkDiagnosticsSupportSnapshot
            {
                Target = ServerAddress,
                StateText = OverallResult.ToString(),
                CustomerGroups = [.. ServerDiagnosticsCheckResults]
            });

            try
            {
                // Clipboard.SetText can throw when the clipboard is held by another process. The
                // confirmation is then hidden rather than left showing from an earlier copy.
                Clipboard.SetText(supportText);
                Log.LogInformation("NetworkDiagnostics | Copied server diagnostics results to the clipboard");
                IsCopyConfirmationVisible = true;
            }
            catch (Exception ex)
            {
                Log.LogWarning(ex, "NetworkDiagnostics | Failed to copy server diagnostics results to the clipboard");
                IsCopyConfirmationVisible = false;
            }
        }

        /// <summary>
        /// A missing preference becomes an empty string, so the blank checks in
        /// ReloadSavedServerSettings treat it as not saved.
        /// </summary>
        private string ReadSavedPreference(NonProductSpecificGlobalPreferenceType preferenceType) =>
            nonProductSpecificGlobalPreferenceManager.GetPreferenceValue(preferenceType)?.ToString() ?? string.Empty;
        #endregion
    }
}
