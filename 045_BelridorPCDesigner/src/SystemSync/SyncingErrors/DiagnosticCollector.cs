/*
 * Gathers sync problems into recoverable errors (each mapped to an optional remedy),
 * non-recoverable errors and warnings. Each Add method stores the item and then calls the item's
 * own logging method, so the message text comes from the error types. Recoverable errors are
 * dictionary keys, so adding an equal error twice throws.
 */
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.SyncingErrors;

[BelridorLogging]
public class DiagnosticCollector : Belridor.PCDesigner.SystemSyncCommon.IDiagnosticCollector
{
    /// <summary>
    /// A null value marks a recoverable error that was recorded without a remedy.
    /// </summary>
    private readonly Dictionary<IRecoverableError, Remedy> recoverableErrors = new();
    private readonly List<INonRecoverableError> nonRecoverableErrors = new();
    private readonly List<IWarning> warnings = new();

    public Dictionary<IRecoverableError, Remedy> RecoverableErrors => recoverableErrors;
    public IEnumerable<INonRecoverableError> NonRecoverableErrors => nonRecoverableErrors;
    public IEnumerable<IWarning> Warnings => warnings;

    public void AddNonRecoverableError(INonRecoverableError nonRecoverableError)
    {
        nonRecoverableErrors.Add(nonRecoverableError);
        nonRecoverableError.LogErrorMessage();
    }

    public void AddRecoverableError(IRecoverableError recoverableError)
    {
        recoverableErrors.Add(recoverableError, null);
        recoverableError.LogErrorMessage();
    }

    public void AddAndRunRemedyForRecoverableError(IRecoverableError recoverableError, Remedy remedy)
    {
        // The error is stored before the remedy runs. If Run throws, the error stays in the map
        // but its own message is never logged.
        recoverableErrors.Add(recoverableError, remedy);
        Log.LogInformation("Added to map | RecoverableError = {RecoverableErrorType} and Remedy = {RemedyType}", recoverableError.GetType().Name, remedy?.GetType().Name);
        remedy?.Run();
        recoverableError.LogErrorMessage();
    }

    public void AddWarning(IWarning warning)
    {
        warnings.Add(warning);
        warning.LogWarning();
    }

    private static ILogger<DiagnosticCollector> Log => BelridorLogging<DiagnosticCollector>.Log;
}
