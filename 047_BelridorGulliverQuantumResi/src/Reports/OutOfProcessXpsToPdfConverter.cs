/*
 * Converts a set of XPS page files into one PDF by launching a separate engine executable that
 * sits beside the running program. The XPS paths are written to a temporary list file, and that
 * file is passed on the engine's command line together with product and packaging details. When
 * the PDF is not to be opened, the caller is blocked until the engine exits or the shared
 * save-to-PDF cancellation token fires. The exit code is then logged and sent as an analytics
 * event. When the PDF is to be opened, the call returns as soon as the process has been started.
 */
using System.Diagnostics;
using System.IO;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Reports;

/// <summary>
/// Out of proc converter wich runs PDF engine 
/// </summary>
/// <seealso cref="Belridor.Gulliver.QuantumResi.Reports.IXpsToPdfConverter" />
[BelridorLogging]
internal sealed class OutOfProcessXpsToPdfConverter : IXpsToPdfConverter
{
    /// <summary>
    /// PDF engine process name
    /// </summary>
    internal const string PDF_ENGINE_PROCESS = "PDFEngine";

    /// <summary>
    /// Logger
    /// </summary>
    private static ILogger<OutOfProcessXpsToPdfConverter> Log => BelridorLogging<OutOfProcessXpsToPdfConverter>.Log;

    /// <inheritdoc/>
    public void Convert(IReadOnlyList<string> xpsFilePaths, string destinationPath, bool openPdf)
    {
        var startInfo = new ProcessStartInfo();
        // The engine is looked up in the folder of the current executable, so both must be
        // deployed side by side.
        startInfo.FileName = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule!.FileName!) + $@"\{PDF_ENGINE_PROCESS}.exe";
        // The list of XPS paths goes to a file, and only that file's path is passed to the engine.
        var tempFilePath = new TempFiles
                                    {
                                        TempFilePaths = xpsFilePaths.ToList()
                                    }.WriteToFile();

        startInfo.Arguments += GulliverConfiguration.Instance.ProductType.ToString();
        startInfo.Arguments += " ";
        startInfo.Arguments += GulliverConfiguration.Instance.CurrentApplicationId.ToString();
        startInfo.Arguments += " ";
        startInfo.Arguments += CoreInfrastructureUtilities.IsRunningAsWindowsPackage.ToString();
        // Arguments are positional: product type, application id and package flag, then the quoted
        // list-file path, destination path and openPdf flag. The last three are quoted so that
        // paths containing spaces stay as single arguments.
        startInfo.Arguments += @" """ + tempFilePath + @"""";
        startInfo.Arguments += @" """ + destinationPath + @"""";
        startInfo.Arguments += @" """ + openPdf.ToString() + @"""";

        startInfo.CreateNoWindow = true;
        startInfo.UseShellExecute = true;
        Log.LogInformation("ConvertXPSToPDF | Starting PDFEngine process.");
        using var process = Process.Start(startInfo);
        // With openPdf true the engine is left running, and no exit code is tracked or logged.
        if (!openPdf)
        {
            if (process != null)
            {
                try
                {
                    // This blocks the calling thread until the engine exits. Cancelling the token
                    // makes WaitForExitAsync throw, and control then lands in the catch below.
                    Task.Run(async () =>
                    {
                        await process.WaitForExitAsync(Singleton<ReportCancellationTokenProvider>.Instance.SaveToPdfToken);
                    })
                    .GetAwaiter().GetResult();

                    var processCloseCode = process.ExitCode;
                    TrackPDFEngineExecution(processCloseCode);
                    Log.LogInformation($"ConvertXPSToPDF | PDFEngine process completed with exist code - {processCloseCode}.");
                }
                catch (Exception ex)
                {
                    // Any failure while waiting, including cancellation, terminates the engine
                    // process before the error is logged.
                    process.Kill();
                    Log.LogError(ex, "ConvertXPSToPDF | Operation cancelled");
                }
            }
            else
            {
                Log.LogInformation("ConvertXPSToPDF | PDFEngine process is not started.");
            }
        }
    }

    /// <summary>
    /// Tracks the pdf engine execution.
    /// </summary>
    /// <param name="exitCode">The exit code.</param>
    private void TrackPDFEngineExecution(int exitCode)
    {
        string exitReason = GetStatusFromExitCode(exitCode);

        Dictionary<string, string> metrics = new Dictionary<string, string>
        {
            { "Exit code", exitCode.ToString() },
            { "Status", exitReason }
        };
        DaldeVoUtilities.LogAppCenterEvent("PDFEngine Execution Status", metrics);
    }

    /// <summary>
    /// Gets the status from exit code.
    /// </summary>
    /// <param name="exitCode">The exit code.</param>
    /// <returns>exit code result.</returns>
    private string GetStatusFromExitCode(int exitCode)
    {
        // Maps the exit code to a status label. For example, 0 gives completed_successfully, 1
        // gives user_terminated, a negative code such as -1 gives unhandled_exception, and any
        // other positive code such as 2 gives unknown_error.
        return exitCode switch
        {
            0 => "completed_successfully",
            1 => "user_terminated",
            not 0 and < 0 => "unhandled_exception",
            _ => "unknown_error"
        };
    }
}
