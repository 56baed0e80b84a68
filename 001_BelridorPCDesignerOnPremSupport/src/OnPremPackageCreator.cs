/*
 * Builds an upload package from a project in a fixed sequence: fetch the server URL, export JSON
 * data, the project database and floor-plan images into packagePath, zip that folder into a
 * sibling .ltp file, upload it, then reboot every activated processor and wait for each to
 * reconnect. CreatePackage drives the sequence; each step runs inside PerformStep or
 * PerformStepAsync, which log, turn exceptions into a failure result naming the step, and call
 * CleanupOnFailure. The first failed step ends the run. The URL from the first step is kept in
 * apiUrl for the upload. A single CancellationTokenSource is shared by the export, upload and
 * reboot steps.
 */
using Autofac.Core;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.PCDesigner.OnPremSupport.OnPremExports;
using Belridor.PCDesigner.OnPremSupport.UrlProvider;
using Belridor.Services.Core.LAPFramework;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.PCDesigner.OnPremSupport
{
    public class OnPremPackageCreator : IOnPremPackageCreator
    {
        /// <summary>
        /// Appended to packagePath, after trailing separators are trimmed, to name the archive that
        /// is both zipped and uploaded.
        /// </summary>
        private const string ZipExtension = ".ltp";
        /// <summary>
        /// Wait after a processor accepts the reboot and before reconnection polling starts, so
        /// each accepted reboot takes at least 60 s.
        /// </summary>
        private const int ProcessorRebootWaitTimeout = 60000; // 60 seconds
        /// <summary>
        /// Pause between reconnection polls in ReconnectToProcessor.
        /// </summary>
        private const int ProcessorConnectionAttemptTimeout = 10000; // 10 seconds
        private IOnPremSupportLogger logger;
        /// <summary>
        /// Empty until the FetchApiUrl step assigns it; the upload step reads it.
        /// </summary>
        private string apiUrl;
        /// <summary>
        /// Obtained once here and used for all progress and error messages.
        /// </summary>
        private readonly IBelridorI18NReaderInstance languageReader;

        public OnPremPackageCreator(IOnPremSupportLogger logger)
        {
            this.logger = logger;
            this.apiUrl = string.Empty;
            this.languageReader = BelridorI18NReader.GetReader().GetInstance();
        }

        /// <summary>
        /// Returns Success only when all seven steps succeed; otherwise returns a Failure naming
        /// the failed step, or Unknown if the exception came from outside a step wrapper. An
        /// Unauthorized ServiceRequestFailureException is rethrown instead of being returned.
        /// </summary>
        public async Task<OnPremPackageCreateResult> CreatePackage(
            string packagePath,
            string placeXid,
            IOnPremPackageUploader uploader,
            PackageCreationProgressCallback progressCallback = null)
        {
            // Stays null through the export and zip steps, so a failure there makes
            // CleanupOnFailure delete only the package directory.
            string zipFilePath = null;
            CancellationTokenSource cancellationTokenSource = null;

            try
            {
                progressCallback?.Invoke(OnPremPackageCreationStep.FetchApiUrl, this.languageReader.GetString(I18NStringKey.LogMessage_PackageDialog_LoadTLonAPIUrl), false);

                // The lambda assigns apiUrl as a side effect; PerformStep only reports whether it
                // threw.
                OnPremPackageCreateResult fetchApiUrlResult = this.PerformStep(OnPremPackageCreationStep.FetchApiUrl, () =>
                    this.apiUrl = OnPremSupportContainer
                    .GetService<IOnPremUrlProvider>()
                    .GetOnPremSupportUrl(),
                    packagePath,
                    zipFilePath);

                if (!fetchApiUrlResult.IsSuccess)
                {
                    return fetchApiUrlResult;
                }

                progressCallback?.Invoke(OnPremPackageCreationStep.FetchApiUrl, this.languageReader.GetString(I18NStringKey.LogMessage_PackageDialog_SuccessLoadTLonAPIUrl), false);

                this.logger.Log("On Prem Package Creation | Package creation started.");

                // Created only after the URL fetch succeeds; the finally block uses ?. because an
                // early return leaves it null.
                cancellationTokenSource = new CancellationTokenSource();

                progressCallback?.Invoke(OnPremPackageCreationStep.ExportJsonData, this.languageReader.GetString(I18NStringKey.LogMessage_PackageDialog_CreatingJsonPackage), false);

                OnPremPackageCreateResult exportDataResults = this.PerformStep(OnPremPackageCreationStep.ExportJsonData, () =>
                    new OnPremExportService(this.logger)
                    .ExportData(packagePath, placeXid, cancellationTokenSource),
                    packagePath,
                    zipFilePath);

                if (!exportDataResults.IsSuccess)
                {
                    return exportDataResults;
                }

                progressCallback?.Invoke(OnPremPackageCreationStep.ExportJsonData, this.languageReader.GetString(I18NStringKey.LogMessage_PackageDialog_FinishedCreatingJsonPackage), false);

                progressCallback?.Invoke(OnPremPackageCreationStep.ExportProjectDatabase, this.languageReader.GetString(I18NStringKey.LogMessage_PackageDialog_CreatingDBFile), false);

                OnPremPackageCreateResult exportDbResult = this.PerformStep(OnPremPackageCreationStep.ExportProjectDatabase, () =>
                    new OnPremProjectFileExporter(this.logger)
                    .ExportProjectDB(packagePath),
                    packagePath,
                    zipFilePath);

                if (!exportDbResult.IsSuccess)
                {
                    return exportDbResult;
                }

                progressCallback?.Invoke(OnPremPackageCreationStep.ExportProjectDatabase, this.languageReader.GetString(I18NStringKey.LogMessage_PackageDialog_FinishedCreatingDBFile), false);

                progressCallback?.Invoke(OnPremPackageCreationStep.ExportFloorPlanImages, this.languageReader.GetString(I18NStringKey.LogMessage_PackageDialog_CreatingFloorPlanImages), false);

                OnPremPackageCreateResult exportImagesResult = this.PerformStep(OnPremPackageCreationStep.ExportFloorPlanImages, () =>
                    new OnPremFloorPlanImageExporter(this.logger)
                    .ExportOnPremFloorPlanImage(packagePath),
                    packagePath,
                    zipFilePath);

                if (!exportImagesResult.IsSuccess)
                {
                    return exportImagesResult;
                }

                progressCallback?.Invoke(OnPremPackageCreationStep.ExportFloorPlanImages, this.languageReader.GetString(I18NStringKey.LogMessage_PackageDialog_FinishedCreatingFloorPlanImages), false);

                // zip the exported data
                progressCallback?.Invoke(OnPremPackageCreationStep.ZipExportedData, this.languageReader.GetString(I18NStringKey.LogMessage_PackageDialog_CreatingZipFile), false);

                // ZipExportedPlacesData deletes an archive that fails validation and throws, so
                // the cleanup here, with zipFilePath still null, only has the directory left to
                // remove.
                OnPremPackageCreateResult zipExportDataResult = this.PerformStep(OnPremPackageCreationStep.ZipExportedData, () =>
                    this.ZipExportedPlacesData(packagePath),
                    packagePath,
                    zipFilePath);

                if (!zipExportDataResult.IsSuccess)
                {
                    return zipExportDataResult;
                }

                progressCallback?.Invoke(OnPremPackageCreationStep.ZipExportedData, this.languageReader.GetString(I18NStringKey.LogMessage_PackageDialog_FinishedCreatingZipFile), false);

                // Computed the same way as in ZipExportedPlacesData, so both refer to the same
                // archive; for example, on Windows "C:\exports\place\" becomes
                // "C:\exports\place.ltp". It is set only now, so from this point cleanup also
                // deletes the archive.
                zipFilePath = packagePath.TrimEnd(System.IO.Path.DirectorySeparatorChar) + ZipExtension;

                // Stays false unless PerformStepAsync returns a successful result, including when
                // an Unauthorized exception is rethrown past the assignment.
                bool isUploadSuccessful = false;
                // Started inside the step lambda, so Elapsed stays zero if the upload is never
                // reached.
                Stopwatch uploadStopwatch = new Stopwatch();

                // The finally block logs upload analytics on every exit path: success, failure
                // result, or rethrown exception.
                try
                {
                    OnPremPackageCreateResult uploadResult = await this.PerformStepAsync(
                        OnPremPackageCreationStep.UploadPackage,
                        async () =>
                        {
                            uploadStopwatch.Start();
                            bool uploadResults;
                            try
                            {
                                // The third argument is passed as null and the shared token allows
                                // the upload to be cancelled.
                                uploadResults = await uploader.UploadPackage(
                                    zipFilePath,
                                    this.apiUrl,
                                    null,
                                    cancellationTokenSource.Token);
                            }
                            finally
                            {
                                // Stopped in finally so the recorded duration also covers uploads
                                // that throw.
                                uploadStopwatch.Stop();
                            }

                            // The uploader reports failure by returning false. Throwing turns that
                            // into a localized UploadPackage failure result through
                            // PerformStepAsync.
                            if (!uploadResults)
                            {
                                throw new InvalidOperationException(this.languageReader.GetString(I18NStringKey.LogMessage_PackageDialog_UploadFailed));
                            }
                        },
                        packagePath,
                        zipFilePath);

                    isUploadSuccessful = uploadResult.IsSuccess;

                    if (!uploadResult.IsSuccess)
                    {
                        return uploadResult;
                    }
                }
                finally
                {
                    OnPremUploadAnalyticsLogger.LogUploadToServer(uploadStopwatch.Elapsed, isUploadSuccessful);
                }

                string progressMessage = $"{this.languageReader.GetString(I18NStringKey.RebootDialogBox_SuccessfullyRebootedProcessor)}. {this.languageReader.GetString(I18NStringKey.OnPremPackageCreator_RebootingProcessors)}";
                // This is the only progress call that passes true as its third argument.
                progressCallback?.Invoke(OnPremPackageCreationStep.RebootProcessors, progressMessage, true);

                OnPremPackageCreateResult rebootResult = await this.PerformStepAsync(
                    OnPremPackageCreationStep.RebootProcessors,
                    async () =>
                    {
                        // In test mode the reboot step succeeds without contacting any processor.
                        if (CoreInfrastructureUtilities.IsInTestMode)
                        {
                            return;
                        }

                        // The LINQ query is deferred, so the activated processors are collected
                        // when RebootProcessors enumerates it. An empty set yields true.
                        bool areAllProcessorsRebooted = await this.RebootProcessors(
                            ProjectModelView.Instance.DomainModelView.AllProcessorSystemModelViewCollection.SelectMany(system => system.ProcessorModelViewCollection).Where(proc => proc.IsActivated),
                            cancellationTokenSource.Token);

                        if (!areAllProcessorsRebooted)
                        {
                            throw new InvalidOperationException(this.languageReader.GetString(I18NStringKey.OnPremPackageCreator_RebootingProcessorsFailed));
                        }
                    },
                    packagePath,
                    zipFilePath);

                if (!rebootResult.IsSuccess)
                {
                    return rebootResult;
                }

                this.logger.Log("On Prem Package Creation |Package creation completed successfully.");
                return OnPremPackageCreateResult.Success();
            }
            catch (ServiceRequestFailureException ex) when (ex.StatusCode == HttpStatusCode.Unauthorized)
            {
                this.logger.Log("Unauthorized access while performing. Check API key.");
                throw;
            }
            catch (Exception ex)
            {
                this.logger.Log($"On Prem Package Creation | Package creation failed: {ex.Message}");

                this.CleanupOnFailure(packagePath, zipFilePath);

                return OnPremPackageCreateResult.Failure(OnPremPackageCreationStep.Unknown, ex.Message);
            }
            finally
            {
                cancellationTokenSource?.Dispose();
            }
        }

        /// <summary>
        /// Reboots all processors concurrently and returns false if any one fails. The flag is only
        /// ever assigned false, so concurrent writes all agree.
        /// </summary>
        private async Task<bool> RebootProcessors(IEnumerable<ProcessorModelView> processors, CancellationToken cancellationToken)
        {
            bool areAllProcessorsRebooted = true;
            // The per-item token ct is ignored; each reboot is given the caller's token instead.
            await Parallel.ForEachAsync(processors, async (proc, ct) =>
            {
                if (!await this.RebootProcessor(proc, cancellationToken))
                {
                    areAllProcessorsRebooted = false;
                }
            });

            return areAllProcessorsRebooted;
        }

        /// <summary>
        /// Returns true only when the processor answers the reboot command with a "204 NoContent"
        /// status and then reconnects. Any exception, including cancellation of either delay, is
        /// logged and yields false.
        /// </summary>
        private async Task<bool> RebootProcessor(ProcessorModelView processor, CancellationToken cancellationToken)
        {
            bool isRebooted = false;
            LeapCommandRequest deviceRebootCommandRequest = new DeviceRebootCommandRequest(processor.Id.ToString());

            try
            {
                // The communication manager is disposed before the result is returned, which
                // includes the 60 s wait and the reconnection polling.
                using (LeapCommunicationManager communicationManager = new LeapCommunicationManager(processor))
                {
                    LeapCommandResponse deviceRebootCommandResponse = await communicationManager.SendRequestAndGetBackResponseAsync(deviceRebootCommandRequest);
                    // The header may be missing; the status is compared as an exact string, so any
                    // other value counts as a rejected reboot.
                    if (deviceRebootCommandResponse.Header?.StatusCode == "204 NoContent")
                    {
                        this.logger.Log(
                            $"Processor {processor.Name} ({processor.Id}, {processor.IPAddress}) accepted the reboot request.");

                        // Delay is required to prevent the processor from rebooting and reconnecting too quickly
                        // If the processor is still in the reboot cycle, the appliance container addressing could be affected
                        await Task.Delay(ProcessorRebootWaitTimeout, cancellationToken);

                        isRebooted = await this.ReconnectToProcessor(processor, cancellationToken);

                        if (isRebooted)
                        {
                            this.logger.Log(
                                $"Processor {processor.Name} ({processor.Id}, {processor.IPAddress}) rebooted and reconnected successfully.");
                        }
                        else
                        {
                            this.logger.Log(
                                $"Processor {processor.Name} ({processor.Id}, {processor.IPAddress}) did not reconnect after the reboot request.");
                        }
                    }
                    else
                    {
                        // Logs "missing" when the response has no header or no status code.
                        string statusCode = deviceRebootCommandResponse.Header?.StatusCode ?? "missing";
                        this.logger.Log(
                            $"Error rebooting processor {processor.Name} ({processor.Id}, {processor.IPAddress}). LEAP response status: {statusCode}.");
                    }
                }
            }
            catch (Exception ex)
            {
                this.logger.Log($"Error rebooting processor {processor.Name} ({processor.Id}, {processor.IPAddress}): {ex.Message}");
            }

            return isRebooted;
        }

        /// <summary>
        /// Polls processor.GetCommunicationClient until it returns non-null or the configured
        /// timeout runs out. If the token is cancelled during a delay, Task.Delay throws and the
        /// exception reaches RebootProcessor's catch.
        /// </summary>
        private async Task<bool> ReconnectToProcessor(ProcessorModelView processor, CancellationToken cancellationToken)
        {
            bool isConnected = false;
            var localStopWatch = Stopwatch.StartNew();
            try
            {
                // The configuration value is read as milliseconds.
                TimeSpan totalTimeToWait = TimeSpan.FromMilliseconds(GulliverConfiguration.Instance.TransferReconnectionTimeout);

                // Elapsed time is checked only before each poll, so the last delay can overrun the
                // limit by up to 10 s. For example, with 30000 ms the polls run at about 0, 10 and
                // 20 s, and the loop ends after the delay that follows.
                while (localStopWatch.Elapsed < totalTimeToWait && !cancellationToken.IsCancellationRequested)
                {
                    // A non-null client is taken as proof that the processor is connected; no
                    // request is sent.
                    ICommunicationClient communicationClient = processor.GetCommunicationClient();

                    if (communicationClient != null)
                    {
                        this.logger.Log($"Communication client {communicationClient.CommunicationClientType}");
                        this.logger.Log($"Processor with {processor.IPAddress} is connected");
                        isConnected = true;
                        break;
                    }

                    this.logger.Log($"Processor with {processor.IPAddress} is not connected");
                    await Task.Delay(ProcessorConnectionAttemptTimeout, cancellationToken);
                }
            }
            finally
            {
                localStopWatch.Stop();
            }
            return isConnected;
        }

        /// <summary>
        /// Deletes the archive and then the whole package directory recursively, skipping paths
        /// that are null, empty or absent. Its own errors are logged and swallowed so that the
        /// original failure result still reaches the caller.
        /// </summary>
        private void CleanupOnFailure(string packagePath, string zipFilePath)
        {
            try
            {
                this.logger.Log("Cleaning up partial package data due to failure.");

                if (!string.IsNullOrEmpty(zipFilePath) && System.IO.File.Exists(zipFilePath))
                {
                    System.IO.File.Delete(zipFilePath);
                    this.logger.Log("Deleted zip file: " + zipFilePath);
                }

                if (!string.IsNullOrEmpty(packagePath) && System.IO.Directory.Exists(packagePath))
                {
                    System.IO.Directory.Delete(packagePath, true);
                    this.logger.Log("Deleted package directory: " + packagePath);
                }
            }
            catch (Exception cleanupEx)
            {
                this.logger.Log("Cleanup failed: " + cleanupEx.Message);
            }
        }

        /// <summary>
        /// Archives the entire package folder and validates the result. It throws after deleting an
        /// invalid archive, and PerformStep turns that into a ZipExportedData failure.
        /// </summary>
        private void ZipExportedPlacesData(string packagePath)
        {
            IZipService zipService = OnPremSupportContainer.GetService<IZipService>();

            // Must match the path CreatePackage computes for the upload.
            string zipFilePath = packagePath.TrimEnd(System.IO.Path.DirectorySeparatorChar) + ZipExtension;

            this.logger.Log("On Prem Package Creation | Creating archive package at " + zipFilePath + ".");

            // Arguments are passed as given; the meaning of true and "Place Export" is defined by
            // IZipService.
            zipService.Zip(packagePath, zipFilePath, true, "Place Export");

            if (!zipService.IsZipValid(zipFilePath))
            {
                File.Delete(zipFilePath);
                this.logger.Log("On Prem Package Creation | Failed due to zip not being valid.");
                throw new InvalidOperationException("On Prem Package Creation | Created zip file is not valid.");
            }
        }
        /// <summary>
        /// Runs a synchronous step and converts any exception into a Failure for that step after
        /// cleaning up. Unlike PerformStepAsync, it does not rethrow Unauthorized exceptions.
        /// </summary>
        private OnPremPackageCreateResult PerformStep(
        OnPremPackageCreationStep step,
        Action stepAction,
        string packagePath,
        string zipFilePath)
        {
            try
            {
                this.logger.Log($"On Prem Package Creation | {step} started.");
                // Only exceptions mark the step as failed; the action returns nothing.
                stepAction();
                this.logger.Log($"On Prem Package Creation | {step} completed.");
                return OnPremPackageCreateResult.Success();
            }
            catch (Exception ex)
            {
                this.logger.Log($"On Prem Package Creation | {step} failed with error: {ex.Message}");
                this.CleanupOnFailure(packagePath, zipFilePath);

                return OnPremPackageCreateResult.Failure(step, ex.Message);
            }
        }

        /// <summary>
        /// Asynchronous counterpart of PerformStep. An Unauthorized ServiceRequestFailureException
        /// is cleaned up and then rethrown to the caller rather than returned as a result.
        /// </summary>
        private async Task<OnPremPackageCreateResult> PerformStepAsync(
            OnPremPackageCreationStep step,
            Func<Task> stepAction,
            string packagePath,
            string zipFilePath)
        {
            try
            {
                this.logger.Log($"On Prem Package Creation | {step} started.");
                // Awaiting here makes exceptions from the async lambda, including the
                // InvalidOperationException thrown when the uploader or a reboot reports failure,
                // land in the catch blocks below.
                await stepAction();
                this.logger.Log($"On Prem Package Creation | {step} completed.");
                return OnPremPackageCreateResult.Success();
            }
            catch (ServiceRequestFailureException ex) when (ex.StatusCode == HttpStatusCode.Unauthorized)
            {
                this.logger.Log($"On Prem Package Creation | Unauthorized access while performing {step}. Check API key.");
                this.CleanupOnFailure(packagePath, zipFilePath);
                // Rethrown so that CreatePackage's Unauthorized filter sees it; the upload
                // analytics finally block still runs.
                throw;
            }
            catch (Exception ex)
            {
                this.logger.Log($"On Prem Package Creation | {step} failed with error: {ex.Message}");
                this.CleanupOnFailure(packagePath, zipFilePath);

                return OnPremPackageCreateResult.Failure(step, ex.Message);
            }
        }
    }
}
