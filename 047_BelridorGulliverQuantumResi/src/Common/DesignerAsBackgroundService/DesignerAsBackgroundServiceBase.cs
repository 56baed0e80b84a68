/*
 * Drives one headless operation through a fixed lifecycle. A derived class first sets its log and
 * product fields, then calls Initialize, which configures logging and product type, checks the
 * signed-in user, builds its containers and starts the feature flag service. Run then calls the
 * derived Execute and, when it returns, CleanUpAndExit. Cleanup drops the project database only
 * when a project load was attempted and the database name carries this process's id, then shuts
 * down logging and exits with Environment.ExitCode. Derived operations talk to the parent through
 * SendPipeMessage and show errors with ReportFailure.
 */
using static Belridor.Gulliver.DomainObjects.Database.ProjectFileManagerDAO;
using System;
using System.Threading;
using System.Xaml;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PlaceFirst.ConnectSyncCommunication;
using Belridor.Gulliver.QuantumResi;
using Belridor.Gulliver.RuntimeServerProxy;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Common.DesignerAsBackgroundService;

/// <summary>
/// This is the base class for all Designer background service operation invokable via command
/// line. To add a new operation, this base class should be inherited and
/// <see cref="InitializeContainers"/> and <see cref="Execute"/> methods should be overridden.
/// </summary>
[BelridorLogging]
public abstract class DesignerAsBackgroundServiceBase
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    /// <summary>
    /// Static, so one lock is shared by every instance in the process; CleanUpAndExit holds it
    /// through the database drop, logger shutdown and exit, so two callers can't interleave those
    /// steps.
    /// </summary>
    private static readonly Lock cleanUpLock = new();

    /// <summary>
    /// To be overridden to name the operation which is to be performed by background service. This name
    /// is consumed in logs and error notifications shown to user when something fails in the operation.
    /// </summary>
    protected string OperationName = string.Empty;

    /// <summary>
    /// Parsed startup arguments; stays null when the parameterless constructor is used.
    /// </summary>
    protected DesignerAsBackgroundServiceStartupArgument Args;

    /// <summary>
    /// To be overridden to set the log directory to a separate operation name
    /// </summary>
    protected string LogDirectoryName = string.Empty;

    /// <summary>
    /// To be overridden to set the log file name suffix which allow rolling of logs.
    /// </summary>
    protected string LogSuffix = string.Empty;

    /// <summary>
    /// Call this method to get user information.
    /// </summary>
    protected IUserManager userManager;

    /// <summary>
    /// Product type to be overridden to set the product type.
    /// </summary>
    protected ProductType ProductType;

    /// <summary>
    /// Set by a derived class once it starts loading a project; CleanUpProjectDatabase skips all
    /// database work while it is false.
    /// </summary>
    protected bool IsProjectLoadAttempted { get; set; }

    protected DesignerAsBackgroundServiceBase()
    {
    }

    /// <summary>
    /// Wraps the raw args for typed lookups and keeps the user manager that InitializeUser checks;
    /// a null userManager makes Initialize throw.
    /// </summary>
    protected DesignerAsBackgroundServiceBase(string[] args, IUserManager userManager) : this()
    {
        Args = new DesignerAsBackgroundServiceStartupArgument(args);
        this.userManager = userManager;
    }

    /// <summary>
    ///     A custom method placed for any consumer logic that they might want to execute before any Log got written to Log folder
    /// </summary>
    public virtual void Initialize()
    {
        // Logging is configured first so LogDirectoryName and LogSuffix take effect before
        // anything else writes a log; derived classes therefore assign those fields, and
        // ProductType, before calling this method.
        ConfigureLogging();
        ConfigureProductType();

        // The user check runs before any container is built, so a missing sign-in aborts with
        // InvalidOperationException without initializing services.
        InitializeUser();
        InitializeContainers();

        // Join blocks Initialize until the feature flag service is initialized, so Execute can't
        // start before the flags are available.
        UtilityFunctions.RunOnBackgroundThread(() =>
        {
            // Initialize Feature flag service during startup of background service so that any required flags can be obtained readily later in operation.
            FeatureFlagServiceHandler.InitializeFeatureFlagService();
        }).Join();
    }

    /// <summary>
    /// Adding one more point to verify user before triggering operations.
    /// Currently this method is confirmed to be used for OnPrem migration and Transfer operation.
    /// </summary>
    protected void InitializeUser()
    {
        // Fails when there is no user manager or it returns no current user; the exception
        // propagates out of Initialize.
        if (userManager == null || userManager.GetActualCurrentUser() == null)
        {
            Log.LogError("Could not retrieve user information");
            throw new InvalidOperationException("Could not retrieve user information");
        }

        User user = userManager.GetActualCurrentUser();
        Log.LogInformation("Read user token from local file successfully for user: {UserGuid}.", user.UserGuid);
    }


    /// <summary>
    ///     Helper to send the instance id over a named pipe to the parent process.
    /// </summary>
    /// <param name="pipeName">safe name of the pipe.</param>
    /// <param name="message">message that needs to be delivered.</param>
    /// <param name="connectTimeoutMilliseconds">to wait for a client to start.</param>
    /// <returns>success or failure of pipe communication.</returns>
    protected bool SendPipeMessage(string pipeName, string message, int connectTimeoutMilliseconds = 30000)
    {
        // Every failure becomes a false return and a log entry, so callers never see an exception
        // from the pipe; true means the message was written to a server that connected within
        // connectTimeoutMilliseconds, 30 seconds by default.
        try
        {
            var pipeClient = new PipeClient(pipeName, connectTimeoutMilliseconds);

            pipeClient.Start();

            // early out if no server is listening
            if (!pipeClient.IsConnected)
            {
                Log.LogWarning("Designer background process | No server is listening on shared pipe {pipeName}.", pipeName);
                // do not wait; dispose to be sure we're not in pipe limbo
                pipeClient.Stop();
                return false;
            }

            // send over the string instead; no need to see it, but sync the images
            pipeClient.Send(message);

            Log.LogDebug("Designer background process | Successfully write message to shared pipe for {pipeName}.", pipeName);

            // completely done with the pipe
            pipeClient.Stop();

            return true;
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "Designer background process | Failed to write message to shared pipe for {pipeName}.", pipeName);
            return false;
        }
    }

    /// <summary>
    /// Call this method to start execution of background operation.
    /// </summary>
    public void Run()
    {
        // Whatever Environment.ExitCode holds after Execute returns becomes the process exit code;
        // an exception from Execute skips cleanup and exit here.
        Execute();

        CleanUpAndExit(Environment.ExitCode);
    }

    private void CleanUpAndExit(int exitCode)
    {
        using (cleanUpLock.EnterScope())
        {
            // The database is dropped while logging still works so its outcome is recorded, and
            // ExitProcess comes last because Environment.Exit ends the process.
            CleanUpProjectDatabase();

            ShutdownLogging();

            ExitProcess(exitCode);
        }
    }

    /// <summary>
    /// Seam for tests to verify logger shutdown without flushing the real file sink.
    /// </summary>
    protected virtual void ShutdownLogging()
    {
        BelridorLogging.ShutdownLogging();
    }

    /// <summary>
    /// Seam for tests to intercept process termination.
    /// </summary>
    protected virtual void ExitProcess(int exitCode)
    {
        Environment.Exit(exitCode);
    }

    private void CleanUpProjectDatabase()
    {
        // In an early processor load failure (for example, a bad serial number) the project database
        // has not been created yet, so there is nothing to clean up.
        if (!IsProjectLoadAttempted)
        {
            return;
        }

        try
        {
            // The database name comes from the shared project connection string, and the process
            // id parsed from that name decides whether this process owns it.
            string connectionString = GulliverConfiguration.Instance.CommonProjectConnectionString;
            string databaseName = CoreInfrastructureUtilities.GetDatabaseFromConnectionString(connectionString);

            // A name that doesn't parse yields -1, which never equals a real process id, so such a
            // database is always left alone; a name stamped with 4120 is dropped only by the
            // process whose id is 4120.
            int processId = SQLServerHelper.TryGetProcessIdFromUniqueName(databaseName, out int parsedProcessId)
                                ? parsedProcessId
                                : -1;

            if (processId != Environment.ProcessId)
            {
                Log.LogWarning("Leaving project database {DatabaseName} alone; it is not stamped with this process's id.", databaseName);
                return;
            }

            Log.LogInformation("Dropping project database {DatabaseName}", databaseName);
            // The database is dropped before the project directory is deleted; an exception from
            // either is logged below and not rethrown, so the exit still proceeds.
            ProjectFileManager.DropProjectDatabase(databaseName);
            ProjectFileManager.DeleteProjectDirectory();
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "Failed to clean up the project database for {Operation}", OperationName);
        }
    }

    /// <summary>
    /// Call this method to show the error notification to user.
    /// </summary>
    protected virtual void ReportFailure(Exception ex)
    {
        // Dialog or localization failures are logged and swallowed so reporting one error can't
        // raise a second one.
        try
        {
            ServiceLocator.Instance.GetMessageDialogService()
                .ShowError(GetFailureMessage(ex));
        }
        catch (Exception e)
        {
            Log.LogError(e, "Failed to report {Operation} failure to the user", OperationName);
        }
    }

    private string GetFailureMessage(Exception ex)
    {
        // OperationName fills the localized template, then two line breaks and the exception
        // message follow; an operation named Transfer failing with "Timeout" gives the template
        // line, a blank line, then Timeout.
        string errorMessage = BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)"commandLine.output.failedMessage", OperationName);

        return errorMessage + Environment.NewLine + Environment.NewLine + ex.Message;
    }

    private void ConfigureLogging()
    {
        // Custom path parameters are set only when a derived class filled in at least one of the
        // two fields; otherwise SetCustomPathParameters is not called.
        if (LogDirectoryName != string.Empty || LogSuffix != string.Empty)
        {
            BelridorLogging.SetCustomPathParameters(LogDirectoryName, LogSuffix);
        }

        // The communication utilities triggers appcenter code to generate a crash report.
        // Currently we don't use appcenter in designer service background as of now. So disabling this flag
        // to ensure designer backgroung service doesn't log exception.
        CommunicationUtilities.LogExceptionInAppcenter = false;
    }

    private void ConfigureProductType()
    {
        // Reads the ProductType field, so it must be assigned before Initialize; the application
        // id is derived from the same value.
        GulliverConfiguration.Instance.SetProductType(ProductType);
        GulliverConfiguration.Instance.CurrentApplicationId = ProductType.GetCurrentApplicationID();
    }

    /// <summary>
    /// Call this method to initialize specific containers that's needed for respective specific operation type that is derived from the base class.
    /// </summary>
    protected abstract void InitializeContainers();

    /// <summary>
    /// Call this method to starts the execution of background operation.
    /// </summary>
    protected abstract void Execute();
}
