/*
 * Checks, in a fixed order, whether Designer can reach its saved server, and turns each check into
 * a record the diagnostic window shows. The run reloads the saved address and key, then resolves
 * the host name, opens a connection, reads the certificate and sends the key, all through the
 * injected validator. It stops at the first failure and marks the later checks as not checked. The
 * Build helpers shape every outcome into a group with a status, a note, failed rows and steps.
 * IsCheckRunning and the result count decide when the run and copy commands are enabled, and
 * closing the window clears the list unless a run is still going.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.NonProductSpecificGlobalPreferences;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.QuantumResi.Common;
using Microsoft.Extensions.Logging;
using Microsoft.Practices.Composite;
using Clipboard = System.Windows.Clipboard;

namespace Belridor.Gulliver.QuantumResi.NetworkDiagnostics;

/// <summary>
/// Holds what the Designer to server connection diagnostic window shows.
/// </summary>
[BelridorLogging]
public class DesignerToServerNetworkDiagnosticViewModel : ViewModelBase
{
    // The chain status flags left out of the trust check: an out of date certificate, a revoked one, and one
    // whose revocation state could not be learned are each judged by their own checks below.
    private const X509ChainStatusFlags ChainStatusFlagsIfCertificateIsNotTrusted = X509ChainStatusFlags.NotTimeValid
        | X509ChainStatusFlags.Revoked
        | X509ChainStatusFlags.RevocationStatusUnknown
        | X509ChainStatusFlags.OfflineRevocation;

    // Reads the server address and API key the customer saved in Designer.
    private readonly INonProductSpecificGlobalPreferenceManager nonProductSpecificGlobalPreferenceManager;

    // Does the address lookup, the connection, the certificate read, and the API key request for the check.
    private readonly IDesignerToServerNetworkValidator networkValidator;

    /// <summary>
    /// Backing fields for the two properties whose setters also refresh which commands are enabled;
    /// they are not set directly, so that refresh is never skipped.
    /// </summary>
    private bool isServerConfigured;
    private bool isCheckRunning;

    // The saved server address on its own, so the window can show it above the results.
    private string serverAddress = string.Empty;

    // Whether the connection works right now; the title bar shows this so the customer can tell at a glance
    // whether to check anything further.
    private NetworkDiagnosticsRunResult overallResult = NetworkDiagnosticsRunResult.None;

    // Whether the "Copied" notice beside the Copy results button is shown right now.
    private bool isCopyConfirmationVisible;

    /// <summary>
    /// The records the Designer to server connection diagnostic window shows, in a fixed order: first can
    /// Designer reach the server over the network, then is the security certificate it presents trusted, and
    /// last does the saved API key get accepted.
    /// </summary>
    public ThreadSafeObservableCollection<NetworkDiagnosticsCustomerGroup> DesignerToServerNetworkDiagnosticCheckResults { get; }
        = [];

    /// <summary>
    /// Initializes the diagnostic view model.
    /// </summary>
    /// <param name="nonProductSpecificGlobalPreferenceManager">
    /// Reads the server address and API key saved in Designer.
    /// </param>
    /// <param name="networkValidator">
    /// Does the address lookup, connection, certificate read, and API key request.
    /// </param>
    public DesignerToServerNetworkDiagnosticViewModel(
        INonProductSpecificGlobalPreferenceManager nonProductSpecificGlobalPreferenceManager,
        IDesignerToServerNetworkValidator networkValidator)
    {
        this.nonProductSpecificGlobalPreferenceManager = nonProductSpecificGlobalPreferenceManager;
        this.networkValidator = networkValidator;
        // Loaded here so IsServerConfigured already holds the right value the first time the
        // window asks whether the run command is enabled.
        ReloadSavedServerSettings();
    }

    /// <summary>
    /// The saved server address the diagnostic window shows above the results.
    /// </summary>
    public string ServerAddress
    {
        get => serverAddress;
        private set => SetProperty(ref serverAddress, value);
    }

    /// <summary>
    /// Gets whether the customer has saved a server address and an API key in Designer.
    /// </summary>
    public bool IsServerConfigured
    {
        get => isServerConfigured;
        private set
        {
            // Re-queries the run command only when SetProperty reports a change. The as cast with
            // ?. raises nothing if the command is still unassigned or is not a
            // DelegateCommand<object>.
            if (SetProperty(ref isServerConfigured, value))
            {
                (CheckDesignerToServerNetworkDiagnosticCommand as DelegateCommand<object>)?.RaiseCanExecuteChanged();
            }
        }
    }

    /// <summary>
    /// Gets whether the diagnostic check is running right now.
    /// </summary>
    public bool IsCheckRunning
    {
        get => isCheckRunning;
        private set
        {
            // Both commands depend on this flag: the run command so it cannot start twice, and the
            // copy command because CanCopyResults refuses while a run is going.
            if (SetProperty(ref isCheckRunning, value))
            {
                (CheckDesignerToServerNetworkDiagnosticCommand as DelegateCommand<object>)?.RaiseCanExecuteChanged();
                (CopyResultsCommand as DelegateCommand<object>)?.RaiseCanExecuteChanged();
            }
        }
    }

    /// <summary>
    /// Whether the connection works right now, which the title bar shows so the customer can tell at a glance
    /// whether to check anything further.
    /// </summary>
    public NetworkDiagnosticsRunResult OverallResult
    {
        get => overallResult;
        private set => SetProperty(ref overallResult, value);
    }

    /// <summary>
    /// Whether the "Copied" notice beside the Copy results button is shown right now. Copying writes
    /// the diagnostic results to the clipboard without doing anything else, so this notice is all there is to
    /// tell the customer it worked.
    /// </summary>
    public bool IsCopyConfirmationVisible
    {
        get => isCopyConfirmationVisible;
        private set => SetProperty(ref isCopyConfirmationVisible, value);
    }

    /// <summary>
    /// Gets the command that runs the Designer to server connection diagnostic check.
    /// </summary>
    public ICommand CheckDesignerToServerNetworkDiagnosticCommand { get; private set; }

    /// <summary>
    /// Gets the command that opens the FSE setup and security guide.
    /// </summary>
    public ICommand OpenFSEGuideCommand { get; private set; }

    /// <summary>
    /// Gets the command that copies the diagnostic results to the clipboard.
    /// Copying never sends anything.
    /// </summary>
    public ICommand CopyResultsCommand { get; private set; }

    /// <summary>
    /// Every call goes through the shared BelridorLogging logger for this type, so all entries from
    /// this class carry the same category.
    /// </summary>
    private static ILogger<DesignerToServerNetworkDiagnosticViewModel> Log
        => BelridorLogging<DesignerToServerNetworkDiagnosticViewModel>.Log;

    /// <summary>
    /// Reloads the saved server address and API key so the view can show the current configuration state.
    /// </summary>
    public void ReloadSavedServerSettings()
    {
        // Both values are read fresh on every call, so an address or key changed in settings while
        // the window is open is picked up by the next run.
        ServerAddress = ReadSavedPreference(NonProductSpecificGlobalPreferenceType.ServerModeServerUrl);
        // Both values must hold more than whitespace. For example, an address of "   " or a
        // missing key leaves this false, which disables the run command.
        IsServerConfigured = !string.IsNullOrWhiteSpace(ServerAddress)
            && !string.IsNullOrWhiteSpace(ReadSavedPreference(NonProductSpecificGlobalPreferenceType.ServerModeApiKey));
    }

    /// <summary>
    /// Clears the Designer to server connection diagnostic results shown in the view.
    /// </summary>
    public void ClearDesignerToServerNetworkDiagnosticResults()
    {
        // The copy command's availability depends on this count, so its CanExecute is raised again
        // right after the reset below.
        DesignerToServerNetworkDiagnosticCheckResults.Clear();
        OverallResult = NetworkDiagnosticsRunResult.None;
        // Hiding the notice stops an older copy confirmation from showing beside results it did
        // not copy.
        IsCopyConfirmationVisible = false;
        (CopyResultsCommand as DelegateCommand<object>)?.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Runs the Designer to server connection diagnostic and updates the records shown in the view.
    /// </summary>
    internal async Task CheckDesignerToServerNetworkDiagnosticAsync()
    {
        // Clearing comes before the configuration check, so a skipped run leaves an empty list and
        // an OverallResult of None rather than a previous run's records.
        ClearDesignerToServerNetworkDiagnosticResults();
        ReloadSavedServerSettings();

        // The command's CanExecute already needs a configured server, but settings are reloaded
        // just above and may have changed since, so this is checked again.
        if (!IsServerConfigured)
        {
            Log.LogInformation("NetworkDiagnostics | Designer to server run skipped: the server address or API key is not saved in Designer");
            return;
        }

        // Setting this disables the run and copy commands for the whole run, so a second click
        // cannot start a run that overlaps this one.
        IsCheckRunning = true;

        try
        {
            // If the saved address is not a valid absolute URI, the Uri constructor throws inside
            // this call. The exception skips the lines below, leaves the list empty and
            // OverallResult at None, and is logged by CheckDesignerToServerNetworkDiagnostic.
            IReadOnlyList<NetworkDiagnosticsCustomerGroup> results =
                await RunAllDesignerToServerNetworkDiagnosticChecksAsync();

            // Records are added only after every check has finished, so the window never shows a
            // partial run.
            DesignerToServerNetworkDiagnosticCheckResults.AddRange(results);
            // Only "fail" counts here. Every path that produces a "notchecked" record also
            // produces a "fail", so a blocked run is always reported as FailuresDetected.
            OverallResult = results.Any(record => record.StatusKind == "fail")
                ? NetworkDiagnosticsRunResult.FailuresDetected
                : NetworkDiagnosticsRunResult.AllPassed;

            // Logged after OverallResult is set, because the summary entry reads that property.
            LogDesignerToServerNetworkDiagnosticResults(results);
        }
        finally
        {
            // The finally block re-enables the commands even when the run throws, so one failed
            // run cannot lock the window.
            IsCheckRunning = false;
        }
    }

    /// <summary>
    /// Wires the diagnostic commands to their handlers.
    /// </summary>
    protected override void ConfigureCommands()
    {
        base.ConfigureCommands();

        // Runs only when a server is configured and no run is going; the two property setters
        // above raise CanExecuteChanged whenever either of these changes.
        CheckDesignerToServerNetworkDiagnosticCommand = new DelegateCommand<object>(
            CheckDesignerToServerNetworkDiagnostic,
            _ => IsServerConfigured && !IsCheckRunning,
            true);

        // Has no CanExecute check, so the guide can be opened at any time, including during a run.
        OpenFSEGuideCommand = new DelegateCommand<object>(OpenFSEGuide);

        // Registered with CanCopyResults, so copying is enabled only when results are present and
        // no run is going.
        CopyResultsCommand = new DelegateCommand<object>(CopyResults, CanCopyResults);
    }

    /// <summary>
    /// Opens the FSE setup and security guide when the diagnostics window asks for more help.
    /// </summary>
    /// <param name="commandArgs">The handler's command arguments.</param>
    private void OpenFSEGuide(object commandArgs) => QuantumResiUtilities.OpenFseGuide();

    /// <inheritdoc />
    protected override void ConfigureEventSubscriptions()
    {
        base.ConfigureEventSubscriptions();

        // The filter keeps only closings whose Data is the string "NetworkDiagnosticsView", so
        // closing any other modeless dialog leaves the results alone.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(
            OnToolWindowClosing,
            UICommunicationType.ClosingModelessDialog,
            args => args.Data as string == "NetworkDiagnosticsView",
            useLoosePubSub: true);
    }

    /// <summary>
    /// Resets the results list once the diagnostics window closes, so the next time it opens it starts from a
    /// clean slate rather than with the previous run still showing.
    /// </summary>
    /// <param name="args">The event arguments for the closing modeless dialog.</param>
    private void OnToolWindowClosing(UICommunicationEventArgs args)
    {
        // While a run is still going the list is left as is. That run adds its records when it
        // finishes, and they stay until the next clear.
        if (!IsCheckRunning)
        {
            ClearDesignerToServerNetworkDiagnosticResults();
        }
    }

    /// <summary>
    /// Command handlers must be async void. An exception escaping an async void method is rethrown
    /// on the captured context, so every failure is caught and logged here instead.
    /// </summary>
    private async void CheckDesignerToServerNetworkDiagnostic(object commandArgs)
    {
        try
        {
            await CheckDesignerToServerNetworkDiagnosticAsync();
        }
        catch (Exception exception)
        {
            Log.LogError(exception, "NetworkDiagnostics | Designer to server run failed unexpectedly");
        }
    }

    /// <summary>
    /// Writes one summary entry, then one entry per record with its label key and status kind, in
    /// the order the window shows them.
    /// </summary>
    private void LogDesignerToServerNetworkDiagnosticResults(IReadOnlyList<NetworkDiagnosticsCustomerGroup> records)
    {
        Log.LogInformation("NetworkDiagnostics | Designer to server run finished: {Result}", OverallResult);

        foreach (NetworkDiagnosticsCustomerGroup record in records)
        {
            Log.LogInformation("NetworkDiagnostics | Record {RecordKey}: {Status}", record.LabelKey, record.StatusKind);
        }
    }

    /// <summary>
    /// The checks run in order and each one gates the next: lookup, connection, certificate, then
    /// key. For example, if the connection is refused, the result is [reachability fail,
    /// certificate not checked, key not checked].
    /// </summary>
    private async Task<IReadOnlyList<NetworkDiagnosticsCustomerGroup>> RunAllDesignerToServerNetworkDiagnosticChecksAsync()
    {
        Uri serverUri = new(ServerAddress.Trim());
        string host = serverUri.Host;
        int port = serverUri.Port;

        Log.LogInformation("NetworkDiagnostics | Designer to server run started against {Host}:{Port}", host, port);

        // A null here covers both a lookup that found nothing and a lookup that threw, and both
        // produce the same "server not found" record.
        IPAddress resolvedServerAddress = await ResolveServerAddressAsync(host);
        if (resolvedServerAddress is null)
        {
            return BuildUnreachableServerResults(BuildServerNotFoundResult(host));
        }

        ServerConnectionOutcome connectionOutcome = await ConnectToServerAsync(resolvedServerAddress, port);
        if (connectionOutcome != ServerConnectionOutcome.Connected)
        {
            // Both Refused and NoAnswer end up here; BuildConnectionFailedResult chooses the
            // wording and steps for each one.
            return BuildUnreachableServerResults(BuildConnectionFailedResult(connectionOutcome, resolvedServerAddress, port));
        }

        // The reachability pass is recorded only after a connection has been made, not when the
        // lookup alone succeeds.
        NetworkDiagnosticsCustomerGroup reachabilityResult = BuildPassedResult(ReachabilityCheckText);

        NetworkDiagnosticsCustomerGroup certificateResult = await ValidateServerCertificateAsync(host, port);
        // Every failed certificate result carries the "fail" status, including the case where only
        // the revocation state is unknown, so that case also stops the key check.
        if (certificateResult.StatusKind == "fail")
        {
            // The certificate was not accepted, so there is no secure connection to send the key over and
            // the check of the key is left unfinished.
            return
            [
                reachabilityResult,
                certificateResult,
                BuildNotCheckedResult(ApiKeyCheckText, CertificateCheckText),
            ];
        }

        // Reached only when the certificate check passed, so the key is sent only to a server
        // whose certificate was accepted.
        NetworkDiagnosticsCustomerGroup apiKeyResult = await ValidateApiKeyAsync();

        return [reachabilityResult, certificateResult, apiKeyResult];
    }

    /// <summary>
    /// Lays out the post connection results when the connection itself could not be made, so no certificate
    /// or key check ran at all.
    /// </summary>
    /// <param name="reachability">What the connection attempt found.</param>
    /// <returns>The groups to record, in the same order as a full run.</returns>
    private static IReadOnlyList<NetworkDiagnosticsCustomerGroup> BuildUnreachableServerResults(
        NetworkDiagnosticsCustomerGroup reachability)
        =>
        [
            reachability,
            BuildNotCheckedResult(CertificateCheckText, ReachabilityCheckText),
            BuildNotCheckedResult(ApiKeyCheckText, ReachabilityCheckText),
        ];

    /// <summary>
    /// Explains a server name that could not be found at all.
    /// </summary>
    /// <param name="serverName">The FSE server static IP address from the Designer settings.</param>
    private static NetworkDiagnosticsCustomerGroup BuildServerNotFoundResult(string serverName) =>
        BuildFailedResult(
            ReachabilityCheckText,
            "networkDiagnostics.server.reachability.findFailedNote",
            BuildFailedRow(NetworkDiagnosticsStrings.Get(
                "networkDiagnostics.server.reachability.findFailedRow",
                serverName)),
            [
                NetworkDiagnosticsStrings.Get("networkDiagnostics.server.reachability.typoStep"),
                NetworkDiagnosticsStrings.Get("networkDiagnostics.server.reachability.hostsStep"),
                NetworkDiagnosticsStrings.Get("networkDiagnostics.server.stillFailingContactItStep"),
            ]);

    /// <summary>
    /// Explains the connection attempt that did not get through, flagging a refused connection as the server
    /// rather than the network, since that is where that answer comes from.
    /// </summary>
    /// <param name="outcome">What the connection attempt ran into.</param>
    /// <param name="address">The address that was tried, or null if there is nothing to report.</param>
    /// <param name="port">The port that was tried.</param>
    private static NetworkDiagnosticsCustomerGroup BuildConnectionFailedResult(
        ServerConnectionOutcome outcome,
        IPAddress address,
        int port)
    {
        string addressText = address + Environment.NewLine + NetworkDiagnosticsStrings.Get(
            "networkDiagnostics.server.reachability.portValue",
            port);

        // A refused connection gets service steps, because the machine answered. Any other failure
        // gets port and firewall steps, because nothing answered.
        return outcome == ServerConnectionOutcome.Refused
            ? BuildFailedResult(
                ReachabilityCheckText,
                "networkDiagnostics.server.reachability.connectRefusedNote",
                BuildFailedRow(
                    NetworkDiagnosticsStrings.Get("networkDiagnostics.server.reachability.connectRefusedRow"),
                    addressText),
                [
                    NetworkDiagnosticsStrings.Get("networkDiagnostics.server.reachability.servicesStep"),
                    NetworkDiagnosticsStrings.Get("networkDiagnostics.server.stillFailingContactItStep"),
                ])
            : BuildFailedResult(
                ReachabilityCheckText,
                "networkDiagnostics.server.reachability.connectFailedNote",
                BuildFailedRow(
                    NetworkDiagnosticsStrings.Get("networkDiagnostics.server.reachability.connectFailedRow"),
                    addressText),
                [
                    NetworkDiagnosticsStrings.Get("networkDiagnostics.server.reachability.importPortsStep"),
                    NetworkDiagnosticsStrings.Get("networkDiagnostics.server.reachability.firewallOffStep"),
                    NetworkDiagnosticsStrings.Get("networkDiagnostics.server.reachability.firewallOnStep"),
                    NetworkDiagnosticsStrings.Get("networkDiagnostics.server.stillFailingStep"),
                ]);
    }

    /// <summary>
    /// Returns the first address the validator resolves for the host, or null when the lookup
    /// returns none or throws. Only that first address is tried for the connection.
    /// </summary>
    private async Task<IPAddress> ResolveServerAddressAsync(string host)
    {
        try
        {
            IPAddress[] addresses = await networkValidator.ResolveServerAddressesAsync(host);

            if (addresses.Length == 0)
            {
                Log.LogWarning("NetworkDiagnostics | The name lookup for server {Host} returned no address", host);
            }
            else
            {
                Log.LogInformation(
                    "NetworkDiagnostics | Server {Host} found at {Addresses}",
                    host,
                    string.Join(", ", addresses));
            }

            // FirstOrDefault returns null for an empty array, and the caller treats that as a
            // server that could not be found.
            return addresses.FirstOrDefault();
        }
        catch (Exception exception)
        {
            Log.LogWarning(exception, "NetworkDiagnostics | Could not find server {Host}", host);
            return null;
        }
    }

    /// <summary>
    /// Says what came back from trying to reach the server: connected, turned away, or no answer, kept
    /// separate because the first two rule out a powered off or unplugged server.
    /// </summary>
    private enum ServerConnectionOutcome
    {
        /// <summary>The connection was made.</summary>
        Connected,

        /// <summary>The connection was reset or refused, which means the machine answered.</summary>
        Refused,

        /// <summary>Nothing came back before the connection gave up, which is what a pulled cable or a down server looks like.</summary>
        NoAnswer,
    }

    /// <summary>
    /// Maps the connection attempt to one of three outcomes. The exception filter sends only a
    /// SocketException with ConnectionRefused to Refused; any other exception, whatever its type,
    /// becomes NoAnswer.
    /// </summary>
    private async Task<ServerConnectionOutcome> ConnectToServerAsync(IPAddress address, int port)
    {
        try
        {
            // The validator decides how the connection is opened and how long it waits; any
            // exception it throws is handled by the two catch blocks below.
            await networkValidator.OpenTcpConnectionAsync(address, port);

            Log.LogInformation(
                "NetworkDiagnostics | Connected to server {Address}:{Port}",
                address,
                port);

            return ServerConnectionOutcome.Connected;
        }
        catch (System.Net.Sockets.SocketException exception)
            when (exception.SocketErrorCode == System.Net.Sockets.SocketError.ConnectionRefused)
        {
            Log.LogWarning(
                exception,
                "NetworkDiagnostics | Server {Address}:{Port} refused the connection",
                address,
                port);

            return ServerConnectionOutcome.Refused;
        }
        catch (Exception exception)
        {
            Log.LogWarning(
                exception,
                "NetworkDiagnostics | Could not connect to server {Address}:{Port}",
                address,
                port);

            return ServerConnectionOutcome.NoAnswer;
        }
    }

    /// <summary>
    /// Sends the saved API key to the server and records whether it is accepted. This runs only after the
    /// certificate has passed, so the key rides a connection that is already known to be secure.
    /// </summary>
    private async Task<NetworkDiagnosticsCustomerGroup> ValidateApiKeyAsync()
    {
        // The request can throw, so the status is assigned inside the try and read only after it
        // succeeds.
        HttpStatusCode statusCode;
        try
        {
            statusCode = await networkValidator.ValidateApiKeyAsync();
        }
        catch (Exception exception)
        {
            Log.LogWarning(exception, "NetworkDiagnostics | API key request to the server failed");
            // A request that throws gets the same "could not be confirmed" record as an unexpected
            // status code, not the "key rejected" record.
            return BuildApiKeyNotConfirmedResult();
        }

        // Any 2xx counts as accepted. For example, 204 passes, while 302 falls through to the
        // checks below.
        if ((int)statusCode is >= 200 and <= 299)
        {
            Log.LogInformation(
                "NetworkDiagnostics | API key accepted by the server ({StatusCode})",
                (int)statusCode);

            return BuildPassedResult(ApiKeyCheckText);
        }

        Log.LogWarning(
            "NetworkDiagnostics | API key request answered {StatusCode} {StatusName}",
            (int)statusCode,
            statusCode);

        // Only 401 and 403 mean the key itself was refused. Any other status, such as 404 or 500,
        // gives the generic "could not be confirmed" record.
        bool keyRejected = statusCode == HttpStatusCode.Unauthorized || statusCode == HttpStatusCode.Forbidden;
        return keyRejected
            ? BuildFailedResult(
                ApiKeyCheckText,
                "networkDiagnostics.server.apiKey.rejectedNote",
                BuildFailedRow(NetworkDiagnosticsStrings.Get("networkDiagnostics.server.apiKey.rejectedRow")),
                [
                    NetworkDiagnosticsStrings.Get("networkDiagnostics.server.apiKey.checkKeyStep"),
                    NetworkDiagnosticsStrings.Get("networkDiagnostics.server.stillFailingStep"),
                ])
            : BuildApiKeyNotConfirmedResult();
    }

    /// <summary>
    /// Shared by the exception path and the unexpected-status path, so both show the same note and
    /// the single contact support step.
    /// </summary>
    private static NetworkDiagnosticsCustomerGroup BuildApiKeyNotConfirmedResult() =>
        BuildFailedResult(
            ApiKeyCheckText,
            "networkDiagnostics.server.apiKey.errorNote",
            BuildFailedRow(NetworkDiagnosticsStrings.Get("networkDiagnostics.server.apiKey.errorRow")),
            [NetworkDiagnosticsStrings.Get("networkDiagnostics.server.contactSupportStep")]);

    /// <summary>
    /// Reads the certificate through the validator and judges it on trust, name, dates and
    /// revocation. Passes return an "ok" record; failures return either the generic not-accepted
    /// record or, when revocation is the only doubt, the revocation-unknown record.
    /// </summary>
    private async Task<NetworkDiagnosticsCustomerGroup> ValidateServerCertificateAsync(string host, int port)
    {
        DesignerToServerCertificateInfo certificate;
        try
        {
            // A failed secure connection, whatever the exception, gives the generic not-accepted
            // record without looking at any certificate data.
            certificate = await networkValidator.ReadServerCertificateAsync(host, port);
        }
        catch (Exception exception)
        {
            Log.LogWarning(
                exception,
                "NetworkDiagnostics | Secure connection to server {Host}:{Port} failed",
                host,
                port);

            return BuildCertificateNotAcceptedResult();
        }

        // The four masked flags are removed, and any chain flag left over makes the certificate
        // untrusted. For example, UntrustedRoot stays after the mask and gives false, while
        // NotTimeValid alone is masked out here and caught by datesAreValid instead.
        bool isTrusted = (
            (certificate.ChainStatus & ~ChainStatusFlagsIfCertificateIsNotTrusted) == 0)
            && !certificate.PolicyErrors.HasFlag(SslPolicyErrors.RemoteCertificateNotAvailable);

        // Each of these covers one part of the verdict, so the log entry below can show exactly
        // which part failed.
        bool nameMatches = !certificate.PolicyErrors.HasFlag(SslPolicyErrors.RemoteCertificateNameMismatch);
        bool datesAreValid = !certificate.ChainStatus.HasFlag(X509ChainStatusFlags.NotTimeValid);
        bool isRevoked = certificate.ChainStatus.HasFlag(X509ChainStatusFlags.Revoked);
        // This flag comes from CertificateChainDiagnostics.IsRevocationStatusUnknown, not from a
        // direct test of the flags, which keeps the revocation-unknown case separate from an
        // outright revocation.
        bool revocationUnknown = CertificateChainDiagnostics.IsRevocationStatusUnknown(certificate.ChainStatus);
        bool passed = isTrusted && nameMatches && datesAreValid && !isRevoked && !revocationUnknown;

        // Writes one entry with every input to the verdict, at Information when the certificate
        // passed and at Warning when it failed.
        Log.Log(
            passed ? LogLevel.Information : LogLevel.Warning,
            "NetworkDiagnostics | Server certificate for {Host} {Outcome}. Issuer: {Issuer}. Valid: {NotBefore:u} to {NotAfter:u}. Trusted: {IsTrusted}. NameMatches: {NameMatches}. DatesValid: {DatesValid}. Revoked: {IsRevoked}. RevocationUnknown: {RevocationUnknown}. PolicyErrors: {PolicyErrors}. ChainStatus: {ChainStatus}. RevocationUrls: {RevocationUrls}",
            host,
            passed ? "passed validation" : "failed validation",
            certificate.Issuer,
            certificate.NotBefore,
            certificate.NotAfter,
            isTrusted,
            nameMatches,
            datesAreValid,
            isRevoked,
            revocationUnknown,
            certificate.PolicyErrors,
            certificate.ChainStatus,
            string.Join(", ", certificate.RevocationUrls));

        if (passed)
        {
            return BuildPassedResult(CertificateCheckText);
        }

        // Any failure other than an unknown revocation state gives the generic record. For
        // example, a name mismatch together with an unknown revocation state still lands here.
        if (!(isTrusted && nameMatches && datesAreValid && !isRevoked))
        {
            return BuildCertificateNotAcceptedResult();
        }

        // Reached only when the certificate is trusted, the name matches, the dates are valid and
        // it is not revoked, but its revocation state is unknown. The failed row lists each
        // revocation URL on its own line.
        return BuildFailedResult(
            CertificateCheckText,
            "networkDiagnostics.server.certificate.revocationUnknownNote",
            BuildFailedRow(
                NetworkDiagnosticsStrings.Get("networkDiagnostics.server.certificate.revocationUnknownRow"),
                string.Join(Environment.NewLine, certificate.RevocationUrls)),
            [NetworkDiagnosticsStrings.Get("networkDiagnostics.server.certificate.revocationStep")]);
    }

    /// <summary>
    /// Calls the general builder directly because this failure has no failed row, only a note and
    /// one step.
    /// </summary>
    private static NetworkDiagnosticsCustomerGroup BuildCertificateNotAcceptedResult() =>
        BuildDesignerToServerNetworkDiagnosticCheckResult(
            CertificateCheckText,
            "fail",
            NetworkDiagnosticsStrings.Get("networkDiagnostics.server.certificate.notAcceptedNote"),
            [],
            [NetworkDiagnosticsStrings.Get("networkDiagnostics.server.certificate.notAcceptedStep")]);

    /// <summary>
    /// A pass carries the shared "working" note and no rows or steps, so the three passed records
    /// look the same apart from their label and blurb.
    /// </summary>
    private static NetworkDiagnosticsCustomerGroup BuildPassedResult(
        DesignerToServerNetworkDiagnosticResultText text) =>
        BuildDesignerToServerNetworkDiagnosticCheckResult(
            text,
            "ok",
            NetworkDiagnosticsStrings.Get("networkDiagnostics.group.workingNote"),
            [],
            []);

    /// <summary>
    /// Every failure built here shows exactly one failed row. The note key is resolved to text
    /// here, while the steps arrive already resolved.
    /// </summary>
    private static NetworkDiagnosticsCustomerGroup BuildFailedResult(
        DesignerToServerNetworkDiagnosticResultText text,
        string noteKey,
        NetworkDiagnosticsResultItem failedRow,
        IReadOnlyList<string> steps) =>
        BuildDesignerToServerNetworkDiagnosticCheckResult(
            text,
            "fail",
            NetworkDiagnosticsStrings.Get(noteKey),
            [failedRow],
            steps);

    /// <summary>
    /// The note names the check that blocked this one by looking up the blocking check's label. For
    /// example, a certificate check blocked by reachability shows the reachability label in its
    /// note.
    /// </summary>
    private static NetworkDiagnosticsCustomerGroup BuildNotCheckedResult(
        DesignerToServerNetworkDiagnosticResultText text,
        DesignerToServerNetworkDiagnosticResultText blockedBy) =>
        BuildDesignerToServerNetworkDiagnosticCheckResult(
            text,
            "notchecked",
            NetworkDiagnosticsStrings.Get(
                "networkDiagnostics.server.blockedNote",
                NetworkDiagnosticsStrings.Get(blockedBy.LabelKey)),
            [],
            []);

    /// <summary>
    /// Pairs the string key of a check's label with the key of its blurb. LabelKey is also copied
    /// into each record and used to identify it in the log.
    /// </summary>
    private sealed record DesignerToServerNetworkDiagnosticResultText(
        string LabelKey,
        string BlurbKey);

    /// <summary>
    /// The three checks' key pairs are static and shared, so every record for the same check uses
    /// identical keys.
    /// </summary>
    private static readonly DesignerToServerNetworkDiagnosticResultText ReachabilityCheckText = new(
        "networkDiagnostics.server.reachability.label",
        "networkDiagnostics.server.reachability.blurb");

    private static readonly DesignerToServerNetworkDiagnosticResultText CertificateCheckText = new(
        "networkDiagnostics.server.certificate.label",
        "networkDiagnostics.server.certificate.blurb");

    private static readonly DesignerToServerNetworkDiagnosticResultText ApiKeyCheckText = new(
        "networkDiagnostics.server.apiKey.label",
        "networkDiagnostics.server.apiKey.blurb");

    /// <summary>
    /// The only place a result record is created. It resolves the label, blurb and status texts
    /// from string keys, and every record starts with its steps hidden.
    /// </summary>
    private static NetworkDiagnosticsCustomerGroup BuildDesignerToServerNetworkDiagnosticCheckResult(
        DesignerToServerNetworkDiagnosticResultText text,
        string statusKind,
        string note,
        IReadOnlyList<NetworkDiagnosticsResultItem> rows,
        IReadOnlyList<string> steps)
    {
        // Any status kind other than "ok" or "fail" falls to the not-checked label; in this class
        // that is only "notchecked".
        string statusText = statusKind switch
        {
            "ok" => "networkDiagnostics.results.passLabel",
            "fail" => "networkDiagnostics.results.failLabel",
            _ => "networkDiagnostics.group.notChecked",
        };

        return new NetworkDiagnosticsCustomerGroup
        {
            LabelKey = text.LabelKey,
            Label = NetworkDiagnosticsStrings.Get(text.LabelKey),
            Blurb = NetworkDiagnosticsStrings.Get(text.BlurbKey),
            StatusKind = statusKind,
            StatusText = NetworkDiagnosticsStrings.Get(statusText),
            Note = note,
            Steps = steps,
            ShowSteps = false,
            Endpoints = rows,
        };
    }

    // Failed rows share one shape: a failed result flag and the text the customer reads, whether that is a host
    // name, an address, or a network error message.
    private static NetworkDiagnosticsResultItem BuildFailedRow(string text, string value = "")
        => new()
        {
            Passed = false,
            Endpoint = text,
            ResolvedIPAddress = value,
        };

    // Copying is only pointless while a check is still running, since the result list is empty until it
    // finishes. Once results are in, they can be copied regardless of whether the run passed or failed,
    // because support wants the full picture either way.
    private bool CanCopyResults(object commandArgs)
        => !IsCheckRunning && DesignerToServerNetworkDiagnosticCheckResults.Count > 0;

    /// <summary>
    /// Builds the support text from the address, the name of the OverallResult value, and a copy of
    /// the current records, so the clipboard text matches what the window shows at that moment.
    /// </summary>
    private void CopyResults(object commandArgs)
    {
        string text = NetworkDiagnosticsSupportText.Build(new NetworkDiagnosticsSupportSnapshot
        {
            Target = ServerAddress,
            StateText = OverallResult.ToString(),
            CustomerGroups = DesignerToServerNetworkDiagnosticCheckResults.ToList(),
        });

        try
        {
            // If the clipboard write throws, the catch below hides the notice, so it is shown only
            // after a successful copy.
            Clipboard.SetText(text);

            Log.LogInformation("NetworkDiagnostics | Copied Designer to server results to the clipboard");
            IsCopyConfirmationVisible = true;
        }
        catch (Exception exception)
        {
            Log.LogWarning(exception, "NetworkDiagnostics | Failed to copy Designer to server results to the clipboard");
            IsCopyConfirmationVisible = false;
        }
    }

    /// <summary>
    /// A preference that is missing or null becomes an empty string, so callers can use
    /// string.IsNullOrWhiteSpace without a null check.
    /// </summary>
    private string ReadSavedPreference(NonProductSpecificGlobalPreferenceType preferenceType)
        => nonProductSpecificGlobalPreferenceManager.GetPreferenceValue(preferenceType)?.ToString() ?? string.Empty;
}
