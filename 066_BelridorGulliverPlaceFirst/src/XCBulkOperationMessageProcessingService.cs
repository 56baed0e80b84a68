/*
 * Launches one hidden copy of the running executable per system cluster to do a bulk upload, a
 * server-to-Belridor-Connect migration or a QS firmware upgrade, with up to 25 copies at a time.
 * Each copy reports back by writing JSON to one shared named pipe. The three public entry points
 * differ only in the argument string they build for a cluster, and all of them go through
 * RunBulkOperationPerSystem. That method starts a pipe hub and registers a pending result per
 * cluster in the static ResultMap before spawning that cluster's process. HandleSubprocessResult
 * completes the matching entry when the result arrives, and the worker then raises
 * OnSystemResultReceived. The hub must be running and the entry registered before a child starts,
 * and the finally block tears both down at the end of the run.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Threading.Tasks;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.BelteVan;
using Belridor.Gulliver.BelteVan.Utilities;
using Belridor.Gulliver.PlaceFirst.ConnectSyncCommunication;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Belridor.Gulliver.PlaceFirst.Services;
using Belridor.Gulliver.UIFramework;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Belridor.Gulliver.PlaceFirst {
	/// <summary>
	/// Orchestrates the bulk upload, Server→LC bulk migration and bulk QS firmware upgrade flows from inside Gulliver.
	///
	/// For each selected cluster, the parent Gulliver spawns a child Gulliver process, passing an MSIX
	/// package name plus the relevant cluster arguments (<c>-rqsf -SystemId … -firmwareFilePath …</c> for QS,
	/// <c>-rorm -SystemId … -PlaceId …</c> for LM). The child writes a JSON
	/// <see cref="XCBulkOperationSystemResult"/> to a shared named pipe; this service deserializes it and
	/// re-raises it to the UI via <see cref="OnSystemResultReceived"/>.
	/// </summary>
	[BelridorLogging]
	public class XCBulkOperationMessageProcessingService : IXCBulkOperationMessageProcessingService {
		private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
		private class LogT { }
		/// <summary>CLI flag the child subprocess launches with for bulk upload operations.</summary>
		public const string RemoteBulkUploadFlag = "-rop";
		public const string RemoteBulkQSUpgradeFlag = "-rqsf";
		public const string BulkMigrationToBelridorConnectFromServerModeFlag = "-rorm";

		// CLI parameter names passed to the child Gulliver process.
		public const string SystemIdParamString = "-SystemId=";
		public const string PlaceIdParamString = "-PlaceId=";
		public const string PlaceXidParamString = "-PlaceXid=";
		public const string MSIXPackageName = "-msixPackageName=";
		public const string FirmwareFilePathParamString = "-firmwareFilePath=";

		/// <summary>Local directory containing the package to use instead of the cloud.</summary>
		public const string LocalPackagePathParamString = "-localPackagePath=";

		/// <summary>
		/// Template for an upload child's arguments; for example cluster "c1", place "p1", xid "x1"
		/// and package "pkg" give "-rop -SystemId=c1 -PlaceId=p1 -PlaceXid=x1
		/// -msixPackageName=pkg".
		/// </summary>
		private static readonly string BulkUploadArgument =
			RemoteBulkUploadFlag + " " + SystemIdParamString + "{0} " + PlaceIdParamString + "{1} " + PlaceXidParamString + "{2} " + MSIXPackageName + "{3}";

		/// <summary>
		/// Starts with a space because it is appended after the package name, and the path is
		/// wrapped in quotes so a path containing spaces stays one argument.
		/// </summary>
		private static readonly string LocalPackagePathArgument = " " + LocalPackagePathParamString + "\"{0}\"";

		private static readonly string BulkMigrationToBelridorConnectFromServerModeArgument =
			BulkMigrationToBelridorConnectFromServerModeFlag + " " + SystemIdParamString + "{0} " + PlaceIdParamString + "{1} " + MSIXPackageName + "{2}";

		/// <summary>
		/// Slot {2} is the firmware path, wrapped in quotes; slot {3} is the package name.
		/// </summary>
		private static readonly string BulkQSFirmwareArgument =
			RemoteBulkQSUpgradeFlag + " " + SystemIdParamString + "{0} " + PlaceIdParamString + "{1} " + FirmwareFilePathParamString + "\"{2}\" " + MSIXPackageName + "{3}";

		public const string BulkOperationDirectoryName = "BulkOperation";
		/// <summary>
		/// Upper bound on how many child processes, and therefore blocked worker threads, run at
		/// once.
		/// </summary>
		private const int MaxLimitForParallel = 25;

		/// <summary>
		/// These labels only prefix log lines, so that log entries from the three flows can be told
		/// apart.
		/// </summary>
		private const string BulkUploadOperationName = "Bulk Upload";
		private const string BulkQSFirmwareUpgradeOperationName = "Bulk QS Firmware Upgrade";
		private const string BulkMigrationToBelridorConnectFromServerModeOperationName = "Bulk Migration to Belridor Connect";

		/// <summary>
		/// Fires once per system cluster as its subprocess completes (or fails), with the result decoded from
		/// the child Gulliver's shared result pipe, and for every progress update a child reports.
		/// </summary>
		public event Action<XCBulkOperationSystemResult> OnSystemResultReceived;

		/// <summary>
		/// Shared pipe name for all child Gulliver subprocess results. Every child writes its terminal
		/// result here instead of using a per-PID pipe.
		/// </summary>
		public const string SharedResultPipeName = "Belridor.BulkOperationResult";

		/// <summary>
		/// Maps systemClusterId → TaskCompletionSource so the correct caller can be signalled when the child
		/// Gulliver's result arrives on the shared pipe, regardless of which thread or pipe instance receives it.
		/// </summary>
		private static readonly ConcurrentDictionary<string, TaskCompletionSource<XCBulkOperationSystemResult>> ResultMap =
			new ConcurrentDictionary<string, TaskCompletionSource<XCBulkOperationSystemResult>>();

		/// <summary>
		/// One hub server per operation run. Created in <see cref="StartResultHub"/> and stopped in
		/// <see cref="StopResultHub"/> so stale connections from a prior run can never receive results
		/// intended for the current run.
		/// </summary>
		private static readonly ConcurrentBag<IPCCommunicationService> ActiveHubInstances =
			new ConcurrentBag<IPCCommunicationService>();

		/// <summary>
		/// Entry point for the bulk upload operation. For each cluster we spawn a child
		/// Gulliver with <c>-rop -SystemId={clusterId} -PlaceId={placeId} -PlaceXid={placeXid} -msixPackageName=…</c>,
		/// optionally followed by the local package path.
		/// </summary>
		public void MultiSystemOnPremUpload(
			BulkUploadDto bulkUploadDto,
			string placeXid,
			string localPackagePath) {
			// A null localPackagePath is logged as "the cloud"; the whole request is serialized
			// into the log line.
			Log.LogInformation("{Operation} | Starting session for {Count} system clusters from {Source}. Request: {Dto}",
				BulkUploadOperationName,
				bulkUploadDto.SystemClusters.Count,
				localPackagePath ?? "the cloud",
				JsonConvert.SerializeObject(bulkUploadDto));

			List<string> systemClusterIds = bulkUploadDto.SystemClusters
				.Select(cluster => cluster.Id)
				.ToList();

			// A blank or whitespace-only path counts as no path, so no -localPackagePath argument
			// is appended.
			string localPackageArgument = string.IsNullOrWhiteSpace(localPackagePath)
				? string.Empty
				: LocalPackagePathArgument.Format(EscapeQuotedArgument(localPackagePath));
			// The lambda runs once per cluster on a worker thread, and GetCurrentPackageName is
			// re-read for each child.
			RunBulkOperationPerSystem(
				BulkUploadOperationName,
				systemClusterIds,
				systemClusterID => BulkUploadArgument.Format(
					systemClusterID, bulkUploadDto.PlaceId, placeXid, GetCurrentPackageName())
				+ localPackageArgument);
		}

		/// <summary>
		/// Entry point for the bulk migration from server to Belridor connect operation.
		/// Starts a separate Gulliver process with migration flag for each system cluster.
		/// </summary>
		/// <param name="bulkMigrationToBelridorConnectDto"></param>
		/// <param name="localPackagePath"></param>
		public void BulkMigrationToBelridorConnectFromServerMode(BulkUploadDto bulkMigrationToBelridorConnectDto, string localPackagePath) {
			// A null DTO or a null cluster list returns before any hub starts, so no result events
			// are raised.
			if (bulkMigrationToBelridorConnectDto?.SystemClusters == null) {
				return;
			}

			Log.LogInformation("{Operation} | Starting session for {Count} system clusters from {Source}. Request: {Dto}",
				BulkMigrationToBelridorConnectFromServerModeOperationName,
				bulkMigrationToBelridorConnectDto.SystemClusters.Count,
				localPackagePath ?? "the cloud",
				JsonConvert.SerializeObject(bulkMigrationToBelridorConnectDto));

			List<string> systemClusterIds = bulkMigrationToBelridorConnectDto.SystemClusters
				.Select(cluster => cluster.Id)
				.ToList();

			string localPackageArgument = string.IsNullOrWhiteSpace(localPackagePath)
				? string.Empty
				: LocalPackagePathArgument.Format(EscapeQuotedArgument(localPackagePath));
			RunBulkOperationPerSystem(
				BulkMigrationToBelridorConnectFromServerModeOperationName,
				systemClusterIds,
				systemClusterID => BulkMigrationToBelridorConnectFromServerModeArgument.Format(
					systemClusterID, bulkMigrationToBelridorConnectDto.PlaceId, GetCurrentPackageName())
				+ localPackageArgument);
		}

		/// <summary>
		/// Entry point for the QS firmware upgrade operation. We'll launch bulk process with qs firmware upgrade arguments.
		/// </summary>
		public void MultiSystemQSFirmwareUpgrade(BulkUploadDto bulkQSFirmwareUpgradeDto) {
			// Same early exit as the migration flow: nothing starts and no events fire.
			if (bulkQSFirmwareUpgradeDto?.SystemClusters == null) {
				return;
			}
			Log.LogInformation("{Operation} | Starting session for {Count} system clusters. Request: {Dto}",
				BulkQSFirmwareUpgradeOperationName,
				bulkQSFirmwareUpgradeDto.SystemClusters.Count,
				JsonConvert.SerializeObject(bulkQSFirmwareUpgradeDto));

			List<string> systemClusterIds = bulkQSFirmwareUpgradeDto.SystemClusters
				.Select(cluster => cluster.Id)
				.ToList();

			// The firmware slot gets an empty string, so the child receives -firmwareFilePath="" .
			RunBulkOperationPerSystem(
				BulkQSFirmwareUpgradeOperationName,
				systemClusterIds,
				systemClusterID => BulkQSFirmwareArgument
					.Format(systemClusterID, bulkQSFirmwareUpgradeDto.PlaceId, string.Empty, GetCurrentPackageName()));
		}

		/// <summary>
		/// Starts the bulk operation for each of <paramref name="systemClusterIds"/>.
		///
		/// All results arrive on a single shared named pipe (<see cref="SharedResultPipeName"/>) served by the
		/// hub started in <see cref="StartResultHub"/>. The pipe is registered once before the loop begins; the server
		/// handles each child connection in a free-threaded task so later children are never blocked while
		/// waiting for earlier ones. Each result is routed to the correct caller via
		/// <see cref="ResultMap"/> (systemClusterId → TaskCompletionSource).
		/// </summary>
		/// <param name="operationName">A display label for the operation type, e.g. "Bulk Upload" or "Bulk QS Firmware Upgrade".</param>
		/// <param name="systemClusterIds">The list of system cluster IDs to process.</param>
		/// <param name="buildProcessArguments">
		/// Given a system cluster ID, returns the full argument string for the child Gulliver process
		/// (e.g. <c>-rop -SystemId=1 -PlaceId=2 ...</c> or <c>-rqsf -SystemId=1 -PlaceId=2 -firmwareFilePath="/path"</c>).
		/// </param>
		private void RunBulkOperationPerSystem(
			string operationName,
			IReadOnlyCollection<string> systemClusterIds,
			Func<string, string> buildProcessArguments) {
			// The hub has to be listening before the first child starts, otherwise that child's
			// write to the pipe has no server.
			StartResultHub();
			try {
				// Each iteration owns one cluster from start to finish: register, spawn, wait for
				// exit, wait for the pipe result, then raise the event.
				Parallel.ForEach(systemClusterIds, new ParallelOptions { MaxDegreeOfParallelism = MaxLimitForParallel }, systemClusterID => {
					// Register before spawning so the result can't outrace our TCS and land on the floor.
					Task<XCBulkOperationSystemResult> resultTcs = RegisterPendingResult(systemClusterID);

					// The full argument string is built by the caller's delegate; this method
					// never inspects it.
					string processArguments = buildProcessArguments.Invoke(systemClusterID);

					// Spawn a child Gulliver to do the actual operation.
					Process process = new Process {
						StartInfo = GetBulkOperationProcessStartInfo(processArguments)
					};
					// Disposing releases the process handle only after ExitCode has been read for
					// the log.
					using (process) {
						process.Start();
						// The process exit is awaited first, and then the pipe result; the result
						// can reach the hub before or after the exit.
						process.WaitForExit();

						// The child Gulliver wrote its result to the shared pipe hub; block this thread until
						// the result arrives and the TCS is signalled by HandleSubprocessResult.
						XCBulkOperationSystemResult systemResult = resultTcs.Result;

						// Removing the entry before raising the event means a second terminal
						// message for this cluster is logged and dropped by
						// HandleSubprocessResult.
						UnregisterPendingResult(systemClusterID);

						// Raised on whichever thread runs this iteration, not on the UI thread, so
						// WPF handlers must marshal.
						OnSystemResultReceived?.Invoke(systemResult);
						Log.LogInformation("{Operation} | [{SystemClusterId}] subprocess exited {ExitCode}. Operation {Status}.",
							operationName,
							systemClusterID,
							process.ExitCode,
							systemResult.Success ? "succeeded" : "failed");
					}
				});

				// Reached only if every iteration finished without throwing.
				Log.LogInformation("{Operation} | Session complete for {Total} system clusters.", operationName, systemClusterIds.Count);
			} catch (Exception e) {
				// Parallel.ForEach surfaces iteration exceptions here after the loop stops
				// starting new clusters.
				Log.LogError(e, "{Operation} | Unhandled exception during session", operationName);

				// Call OnSystemResultReceived for every cluster that hasn't been given an explicit result yet.
				foreach (string pendingId in systemClusterIds.Where(id => ResultMap.ContainsKey(id))) {
					// Only clusters still registered get a failure result: those whose child was
					// started but not finalized. Clusters the loop never reached get no event.
					UnregisterPendingResult(pendingId);
					OnSystemResultReceived?.Invoke(new XCBulkOperationSystemResult {
						SystemClusterId = pendingId,
						Success = false,
						ErrorMessage = e.Message
					});
				}
			} finally {
				// Runs on both success and failure. It stops every hub and clears ResultMap, so a
				// late message from this run finds no entry.
				StopResultHub();
			}
		}

		/// <summary>
		/// Prepares a value for wrapping in double quotes on a Windows command line. Embedded
		/// quotes are removed, and trailing backslashes are doubled so they do not escape the
		/// closing quote. For example C:\pkg\ becomes C:\pkg\\, and "C:\pkg\\" is parsed back as
		/// C:\pkg\.
		/// </summary>
		private static string EscapeQuotedArgument(string value) {
			string escaped = value.Replace("\"", string.Empty);
			// Counts trailing backslashes as the length lost by trimming them; "a\\\\" (two
			// backslashes) gives 2.
			int trailingBackslashes = escaped.Length - escaped.TrimEnd('\\').Length;
			return escaped + new string('\\', trailingBackslashes);
		}

		private static string GetCurrentPackageName() {
			// Outside an MSIX configuration the name is empty, and the argument ends with a bare
			// -msixPackageName=.
			if (GulliverCoreConfiguration.Instance is MSIXGulliverConfiguration msixConfig) {
				return msixConfig.CurrentPackageName;
			}
			return string.Empty;
		}

		private void StartResultHub() {
			// The hub calls HandleSubprocessResult for each message it receives on the pipe.
			var hubInstance = new IPCCommunicationService(HandleSubprocessResult, ActiveHubInstances);
			ActiveHubInstances.Add(hubInstance);
			hubInstance.StartCommunicationServer(SharedResultPipeName);
		}

		private static void StopResultHub() {
			// Drains the bag so every hub started is stopped exactly once, even if several
			// accumulated.
			while (ActiveHubInstances.TryTake(out var hubInstance)) {
				try {
					hubInstance.StopCommunicationServer(SharedResultPipeName);
				} catch (Exception ex) {
					// A failure to stop one hub is logged and does not prevent the rest from being
					// stopped or the map from being cleared.
					Log.LogWarning(ex, "XC Bulk Operation | Failed to stop a hub server instance.");
				}
			}
			ResultMap.Clear();
		}

		private static Task<XCBulkOperationSystemResult> RegisterPendingResult(string systemClusterId) {
			// RunContinuationsAsynchronously keeps TrySetResult on the pipe thread from running
			// the waiting worker's code inline.
			var tcs = new TaskCompletionSource<XCBulkOperationSystemResult>(
				TaskCreationOptions.RunContinuationsAsynchronously);
			// The indexer overwrites, so registering the same cluster id twice replaces the
			// earlier entry.
			ResultMap[systemClusterId] = tcs;
			return tcs.Task;
		}

		private static void UnregisterPendingResult(string systemClusterId) {
			ResultMap.TryRemove(systemClusterId, out _);
		}

		/// <summary>
		/// Always returns null, so the hub sends nothing back to the child. Malformed input and
		/// deserialization errors are logged and swallowed so one bad child cannot stop the hub.
		/// </summary>
		private string HandleSubprocessResult(string message) {
			try {
				XCBulkOperationSystemResult systemResult = JsonConvert.DeserializeObject<XCBulkOperationSystemResult>(message);
				if (systemResult == null || string.IsNullOrEmpty(systemResult.SystemClusterId)) {
					Log.LogError("XC Bulk Operation | Null or malformed result received on shared pipe.");
					return null;
				}

				// Mid-operation progress updates — forward to UI but keep the TCS pending.
				if (systemResult.IsProgress) {
					// Progress messages go straight to listeners, even for an id that is not
					// registered, and leave the pending result open.
					OnSystemResultReceived?.Invoke(systemResult);
					return null;
				}

				if (!ResultMap.TryGetValue(systemResult.SystemClusterId, out var tcs)) {
					// Result arrived after we already finalized — safe to drop.
					Log.LogWarning("XC Bulk Operation | Result received for system {SystemClusterId} after it was already finalized; ignoring.", systemResult.SystemClusterId);
					return null;
				}
				Log.LogInformation("XC Bulk Operation | Result received via shared pipe for system {SystemClusterId}. Success={Success}", systemResult.SystemClusterId, systemResult.Success);
				// TrySetResult ignores a second terminal result for an id that is still registered
				// instead of throwing.
				tcs.TrySetResult(systemResult);
			} catch (Exception e) {
				Log.LogError(e, "XC Bulk Operation | Error deserializing result from shared pipe.");
			}
			return null; // no response needed on the shared pipe — each child just disconnects
		}

		private static ProcessStartInfo GetBulkOperationProcessStartInfo(string processArguments) {
			// The child is the same executable as this process, resolved in the directory of the
			// executing assembly, and it runs with a hidden window.
			string currentDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			return new ProcessStartInfo {
				WindowStyle = ProcessWindowStyle.Hidden,
				FileName = Path.Combine(currentDirectory, Process.GetCurrentProcess().ProcessName + ".exe"),
				Arguments = processArguments
			};
		}

	}
}
