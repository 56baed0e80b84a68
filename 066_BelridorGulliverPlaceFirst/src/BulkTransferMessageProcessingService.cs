/*
 * Starts one hidden copy of the running executable per system cluster in a bulk remote transfer,
 * and reports per-system transfer errors to the cloud. MultiSystemRemoteTransfer first checks the
 * place-first cache for a pending upload of the place, then builds each child's command line
 * through GetProcessStartInfo. GetProcessStartInfo validates the values and adds the MSIX package
 * name when the app runs packaged. ReportBulkTransferErrorToCloud is separate from the launch path
 * and blocks until the cloud call ends.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Belridor.Gulliver.PlaceFirst.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System.Diagnostics;
using System.IO;

namespace Belridor.Gulliver.PlaceFirst
{
    [BelridorLoggingAttribute]
    public class BulkTransferMessageProcessingService : IBulkTransferMessageProcessingService
    {
        /// <summary>
        /// Each loop body waits for its child to exit, so no more than 25 child transfers run at
        /// the same time.
        /// </summary>
        private static readonly int MaxLimitForParallel = 25;
        /// <summary>
        /// The placeholders take, in order, the system cluster ID, place ID, transfer session ID
        /// and package name, each right after its '-name=' prefix.
        /// </summary>
        private static readonly string Argument = "-rt -systemId={0} -placeId={1} -transferSessionId={2} -msixPackageName={3}";
        public const string SystemIdParamString = "-systemId=";
        public const string PlaceIdParamString = "-placeId=";
        public const string TransferSessionIdParamString = "-transferSessionId=";
        public const string MSIXPackageName = "-msixPackageName=";
        public const string MultiSystemRemoteTransferDirectoryName = "MultiSystemRemoteTransfer";

        public bool MultiSystemRemoteTransfer(BulkRemoteTransferDto bulkRemoteTransferDto)
        {
            // A null list is refused with false; an empty list falls through, starts nothing and
            // returns true.
            if (bulkRemoteTransferDto.SystemClusterIDs == null)
            {
                return false;
            }

            Log.LogInformation("Multi system remote transfer | Proceeded to remote transfer : {BulkRemoteTransfer}", JsonConvert.SerializeObject(bulkRemoteTransferDto));

            try
            {
                // When an upload for this place is still pending, no process is started, but the
                // method still returns true.
                if (!IsUploadPendingForPlaceId(bulkRemoteTransferDto.PlaceID))
                {
                    // Blocks until every child has exited; an exception in any iteration surfaces
                    // as an AggregateException, which the catch below turns into false.
                    Parallel.ForEach(bulkRemoteTransferDto.SystemClusterIDs, new ParallelOptions { MaxDegreeOfParallelism = MaxLimitForParallel }, systemClusterID =>
                    {
                        var processStartInfo = GetProcessStartInfo(bulkRemoteTransferDto, systemClusterID);
                        // A system whose arguments fail validation is skipped without stopping the
                        // others.
                        if (processStartInfo == null)
                        {
                            return;
                        }

                        using (var process = new Process
                        {
                            StartInfo = processStartInfo
                        })
                        {
                            process.Start();
                            process.WaitForExit();
                        }
                    }
                    );
                }

                return true;
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Bulk Remote Transfer | Exception received while remote bulk transfer", Array.Empty<object>());
                return false;
            }
        }

        /// <summary>
        /// True only when a cache entry belongs to this place and has artifact project type
        /// "myRoomXC"; a missing or differently typed payload counts as nothing pending.
        /// </summary>
        private static bool IsUploadPendingForPlaceId(Guid placeId)
        {
            var getCacheItemsPayloadDto = PlaceFirstMessageProcessingService.GetCacheContents(Guid.NewGuid().ToString())?.Payload as GetCacheContentsResponseDto;
            return getCacheItemsPayloadDto != null && getCacheItemsPayloadDto.CacheContents.Values.Any(con => con.PlaceId == placeId && con.ArtifactProjectType == "myRoomXC");
        }

        public static ProcessStartInfo GetProcessStartInfo(BulkRemoteTransferDto bulkRemoteTransferDto, string systemClusterID)
        {
            string location = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // A null session ID stops the launch here, even though IsSafeArgumentValue would
            // accept null.
            if (location == null || bulkRemoteTransferDto.TransferSessionId == null)
            {
                Log.LogInformation("Cannot start the bulk transfer as exe path is not found.");
                return null;
            }

            // Whitespace or double quotes would split or break the argument string, so the system
            // is skipped; e.g. "abc def" would otherwise reach the child as two arguments.
            if (!IsSafeArgumentValue(systemClusterID) || !IsSafeArgumentValue(bulkRemoteTransferDto.TransferSessionId))
            {
                Log.LogWarning("Cannot start the bulk transfer as the transfer arguments are not valid.");
                return null;
            }

            string msixPackageName;
            if (GulliverCoreConfiguration.Instance is MSIXGulliverConfiguration msixConfig)
            {
                msixPackageName = msixConfig.CurrentPackageName;
            }
            else
            {
                msixPackageName = string.Empty;
            }

            // Relaunches the current executable, hidden, from the executing assembly's directory,
            // so each transfer runs in its own process.
            ProcessStartInfo startInfo = new ProcessStartInfo
            {
                WindowStyle = ProcessWindowStyle.Hidden,
                FileName = Path.Combine(location, Process.GetCurrentProcess().ProcessName + ".exe"),
                Arguments = Argument.Format(systemClusterID,
                                            bulkRemoteTransferDto.PlaceID,
                                            bulkRemoteTransferDto.TransferSessionId,
                                            msixPackageName)
            };

            return startInfo;
        }

        private static bool IsSafeArgumentValue(string value)
        {
            // Null passes; otherwise any whitespace character or double quote rejects the value.
            return value == null || !value.Any(character => char.IsWhiteSpace(character) || character == '"');
        }

        public void ReportBulkTransferErrorToCloud(Guid placeId, string transferSessionId, Guid systemClusterId, SystemSessionError<ISystemSessionError> systemSessionError)
        {
            try
            {
                var BulkTransferApiService = TelsaTraContainer.GetBulkTranferApiService();
                // Task.Run keeps the await off the caller's synchronization context, and .Result
                // blocks until the report completes; failures arrive wrapped in AggregateException
                // and land in the catch.
                var reportResult = Task.Run(async () => await BulkTransferApiService.ReportTransferErrors(systemSessionError, placeId, transferSessionId, systemClusterId, CancellationToken.None)).Result;
                Log.LogInformation("Bulk Remote Transfer | System session error: {ErrorType} reported with status: {StatusCode} for systemId: {SystemClusterId} and sessionId: {TransferSessionId}", systemSessionError.ErrorType, reportResult.StatusCode, systemClusterId, transferSessionId);
            }
            catch (Exception ex)
            {
                // Errors are logged and never rethrown, so a failed report cannot fail the caller.
                Log.LogError(ex, "Bulk Remote Transfer | Unable to report system session error: {ErrorType} to cloud for systemId: {SystemClusterId} and sessionId: {TransferSessionId}", systemSessionError.ErrorType, systemClusterId, transferSessionId);
            }
        }

        private static ILogger<BulkTransferMessageProcessingService> Log => BelridorLogging<BulkTransferMessageProcessingService>.Log;
    }
}
