/*
 * Exports a report to PDF by relaunching the running executable as a helper process and relaying
 * its progress messages into the notification area. InitiateGenerationAsync saves the project,
 * copies its database to a GUID-named temp file with the UI disabled, starts a ProgressListener
 * pipe server, then launches the helper with the temp copy, output path and pipe name as
 * arguments. It returns as soon as the helper has started. ProgressListener serialises incoming
 * messages into one notification per export and tears its pipe servers down when the helper exits
 * or when launching fails.
 */
using static Belridor.Gulliver.DomainObjects.Database.ProjectFileManagerDAO;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;

using Autofac;
using Microsoft.Extensions.Logging;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.Utilities.IFileSystem;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Notifications;
using Belridor.Gulliver.PlaceFirst.ConnectSyncCommunication;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Reports;

/// <summary>
/// Generates a report via an independent helper process and reports its progress
/// over a dedicated named pipe, which is displayed in the notification center and the
/// GUI notification area.
/// </summary>
[BelridorLogging]
internal class BackgroundServiceReportPdfProvider(ReportType reportType) : IReportPdfProvider
{
	private readonly ReportType reportType = reportType;

	/// <inheritdoc/>
	public bool IsReady { get; private set; }
	/// <summary>
	/// Read on each access rather than cached.
	/// </summary>
	private static IBelridorI18NReaderInstance LanguageManager => BelridorI18NReader.GetReader().GetInstance();
	private static string TempDirectory => GulliverCoreConfiguration.Instance.ApplicationTempDirectory;
	/// <summary>
	/// Path passed to the helper as the original project location; falls back to the current file
	/// name when the save path is null or empty.
	/// </summary>
	private static string OriginalProjectPath
	{
		get
		{
			var path = ProjectModelView.GetInstance.ProjectSavePath;
			return !string.IsNullOrEmpty(path) ? path : ProjectModelView.GetInstance.CurrentFileName;
		}
	}

	/// <inheritdoc/>
	public async Task<Task> InitiateGenerationAsync(string outputPath, bool openPdf, CancellationToken ct)
	{
		// A new GUID per export gives each call its own temp copy, so concurrent exports do not
		// overwrite each other's files.
		var tempProjectPath = Path.Combine(TempDirectory, $"{Guid.NewGuid()}{GulliverConfiguration.Instance.SaveFileExtension}");
		var fileSystemInterface = Singleton<ServiceLocator>.Instance.Get<IDirectorySystem>();
		var fileSystem = Singleton<ServiceLocator>.Instance.Get<IFileSystem>();

		var progressListener = new ProgressListener(reportType);

		try
		{
			// False only while the copy and launch are in progress; both the success path and the
			// failure path set it back to true.
			IsReady = false;
			// Null-conditional: if no directory service is resolved, the directory is not created
			// here.
			fileSystemInterface?.Create(TempDirectory);

			// The project is saved before the backup below is taken, so the copy is made after the
			// save.
			AutoSaveManager.Instance.SaveProject();

			// The database copy runs off the UI thread while the progress UI is shown and autosave
			// is disabled.
			await ProjectFileOperation.RunWithUiDisabledAsync(LanguageManager.GetString("reports.export.preparingMessage"), () =>
			{
				ProjectFileManager.CreateBackupOfProjectDatabase(tempProjectPath);
			});

			Log.LogInformation("Launching report PDF subprocess: project copied at " + tempProjectPath);
			// The pipe server is started before the helper is launched, so the name passed on the
			// command line is already being served when the helper connects.
			progressListener.Start();

			// Relaunches the current executable; ArgumentList passes each item as a separate
			// argument, so paths containing spaces need no manual quoting.
			var psi = new ProcessStartInfo(Environment.ProcessPath!)
			{
				UseShellExecute = false,
				CreateNoWindow = true,
				ArgumentList =
				{
					"-report",
					"-project=" + tempProjectPath,
					$"-product={GulliverConfiguration.Instance.ProductType}",
					"-type=" + reportType.Name,
					"-path=" + outputPath,
					"-original=" + OriginalProjectPath,
					"-progresspipe=" + progressListener.PipeName,
				}
			};
			if (openPdf)
			{
				psi.ArgumentList.Add("-openpdf");
			}

			Log.LogInformation("Launching report subprocess: {Executable} {Arguments}", psi.FileName, string.Join(" ", psi.ArgumentList));
			// Process.Start can return null; that is turned into an exception so the catch block
			// removes the temp copy and stops the listener.
			var process = Process.Start(psi)
				?? throw new InvalidOperationException("Failed to start report generation subprocess.");

			Log.LogInformation("Report subprocess started (PID {ProcessId})", process.Id);

			// The returned task is not awaited, so teardown of the pipe runs in the background
			// after this method returns.
			progressListener.StopOnExitAsync(process);

			IsReady = true;
			// The inner task is already complete; it does not track the helper's run, whose
			// progress is visible only through notifications.
			return Task.CompletedTask;
		}
		catch
		{
			// Removes the temp copy and the pipe server on any failure before rethrowing to the
			// caller.
			fileSystem?.Delete(tempProjectPath);
			progressListener.Stop();
			IsReady = true;
			throw;
		}
	}

	/// <inheritdoc/>
	public Task<Task> InitiateGenerationAsync(DocumentViewerDataContext dvDataContext, string outputPath, bool openPdf, CancellationToken ct)
	{
		// The document viewer context is not used; this overload behaves exactly like the
		// path-based one.
		return InitiateGenerationAsync(outputPath, openPdf, ct);
	}

	// ReSharper disable once InconsistentNaming - Must use "Log" as property name to use BelridorLogging source generator.
	private static ILogger<BackgroundServiceReportPdfProvider> Log => BelridorLogging<BackgroundServiceReportPdfProvider>.Log;

	/// <summary>
	/// Hosts the pipe the generation helper sends progress to and relays each
	/// message to the notification area.
	/// </summary>
	private sealed class ProgressListener
	{
		/// <summary>
		/// Used only for the notification title and in error log messages.
		/// </summary>
		private readonly ReportType reportType;
		/// <summary>
		/// One id per listener is passed with every message of this export.
		/// </summary>
		private readonly string notificationId;
		/// <summary>
		/// Shared with each IPCCommunicationService; Stop drains it, so a second Stop call finds
		/// nothing left to stop.
		/// </summary>
		private readonly ConcurrentBag<IPCCommunicationService> servers;
		/// <summary>
		/// Serialises notification calls, since pipe messages may arrive on different threads.
		/// </summary>
		private readonly Lock notificationLock;

		public ProgressListener(ReportType reportType)
		{
			this.reportType = reportType;
			this.notificationId = $"ReportGeneration-{Guid.NewGuid()}";
			this.servers = [];
			this.notificationLock = new Lock();
			// GUID suffix keeps the pipe name unique per export, so two exports never share a
			// pipe.
			PipeName = $"Belridor.ReportGenerationProgress.{Guid.NewGuid()}";
		}

		/// <summary>
		/// The unique pipe name that the generation helper connects to.
		/// </summary>
		public string PipeName { get; }

		/// <summary>
		/// Starts a pipe server expecting a single connection from the generation helper.
		/// </summary>
		public void Start()
		{
			// OnMessage is the callback for every message received on this pipe.
			var server = new IPCCommunicationService(OnMessage, servers);
			servers.Add(server);
			server.StartCommunicationServer(PipeName);
		}

		/// <summary>
		/// Tears down the pipe server once the helper process has exited, covering
		/// cases where the helper dies without sending an explicit completion message.
		/// </summary>
		public async Task StopOnExitAsync(Process process)
		{
			try
			{
				// ConfigureAwait(false) lets the wait finish on a pool thread; nothing after it
				// needs the UI thread.
				await process.WaitForExitAsync().ConfigureAwait(false);
				Log.LogInformation("Report subprocess (PID {ProcessId}) exited with code {ExitCode}", process.Id, process.ExitCode);
			}
			catch (Exception ex)
			{
				// Any failure while waiting is logged as a warning, and the finally block still
				// disposes the process and stops the pipe.
				Log.LogWarning(ex, "Lost track of the report subprocess; stopping its progress listener.");
			}
			finally
			{
				process.Dispose();
				Stop();
			}
		}

		/// <summary>
		/// Stops the progress listener.
		/// </summary>
		public void Stop()
		{
			// TryTake removes each server before stopping it, so repeated or overlapping Stop
			// calls never stop the same server twice.
			while (servers.TryTake(out var server))
			{
				server.StopCommunicationServer(PipeName);
			}
		}

		/// <summary>
		/// Shows the message from the helper as a progress notification.
		/// </summary>
		private string OnMessage(string message)
		{
			try
			{
				// The scope holds the lock until the end of the try block, so notifications from
				// this export are shown one at a time.
				using var _ = notificationLock.EnterScope();
				// Blocks the pipe callback until the notification call completes.
				Singleton<GuiNotificationService>.Instance.ShowNotification(NotificationType.ReportGeneration, notificationId, message, reportType.Label).GetAwaiter().GetResult();
			}
			catch (Exception ex)
			{
				Log.LogError(ex, "Failed to show report generation progress for {ReportType}", reportType.Name);
			}

			// Always returns null, whether or not the notification succeeded.
			return null;
		}
	}
}
