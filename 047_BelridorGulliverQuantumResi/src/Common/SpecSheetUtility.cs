/*
 * Produces the spec-sheet PDF for the report package. It collects model numbers from the project's
 * spec-sheet report, builds a request for the spec-sheet service, and downloads the returned URL
 * into a temporary PDF that the paginator prints. PrepareSpecSheetForPrinting drives the sequence:
 * it checks connectivity, model numbers and cancellation, then calls DownloadSpecSheetsFromUrl.
 * That method either copies a cached earlier download or fetches the file through
 * HttpClientProvider. The download event handlers read the payload, target path, temp path and
 * callbacks stored in instance fields just before the fetch starts, so those fields always
 * describe the most recent download. Outcomes return through the callbacks into the state
 * PrepareSpecSheetForPrinting returns, and through watcher notifications.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Common
{
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.ReportingFramework;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.DomainObjects.FloorPlan;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.ModelViews;
    using Belridor.Gulliver.DomainObjects.Reports;
    using Belridor.Gulliver.QuantumResi.Reports;
    using Belridor.Gulliver.QuantumResi.Reports.SpecSheets;
    using Belridor.Gulliver.UIFramework.WpfCore.Services;
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using Microsoft.Extensions.Logging;

    [BelridorLogging]
    public class SpecSheetUtility
    {
        /// <summary>
        /// Maximum number of payload-to-file entries kept in the download cache. When the count
        /// reaches this value, CacheDownload drops the oldest entry before adding a new one.
        /// </summary>
        private const int requestToKeepInHistoryBeforeRolling = 10;
        /// <summary>
        /// Download cache keyed by the request payload. Insertion order makes index 0 the oldest
        /// entry, which is what eviction removes. Whether two requests share an entry depends on
        /// how SpecSheetServiceRequestDto compares for equality.
        /// </summary>
        OrderedDictionary payloadToDownloadedPathMap = new OrderedDictionary();
        /// <summary>
        /// Resolved once per instance and used for every error dialog this class shows.
        /// </summary>
        IMessageDialogService messageDialogService
            = Singleton<ServiceLocator>.Instance.GetMessageDialogService();
        private static readonly IBelridorI18NReaderInstance languageManager = BelridorI18NReader.GetReader().GetInstance();
        /// <summary>
        /// Set just before a network fetch so that client_DownloadFileCompleted knows which payload
        /// to cache the temp file under.
        /// </summary>
        private SpecSheetServiceRequestDto originalPayloadForLastRequest;
        /// <summary>
        /// Destination the completion handler copies the downloaded temp file to.
        /// </summary>
        private string specSheetsIntendedDownloadFilePath;
        /// <summary>
        /// Temp file the provider downloads into. After a successful fetch it is kept and becomes
        /// the cached copy for its payload.
        /// </summary>
        private string tempPathForCache;
        /// <summary>
        /// Callbacks the event handlers report success or failure through. Only the callbacks of
        /// the latest fetch are stored here.
        /// </summary>
        private SpecSheetDownloadCallback specSheetDownloadCallbacks;

        private static ILogger<SpecSheetUtility> Log => BelridorLogging<SpecSheetUtility>.Log;

        /// <summary>
        /// Builds the service request from the current project. Each text field is cut to a fixed
        /// length: 11 characters for culture, 50 for job name and job number. StartingPageNumber
        /// defaults to 1, and PrepareSpecSheetForPrinting overwrites it.
        /// </summary>
        public SpecSheetServiceRequestDto GetSpecSheetGenerationOptions<T>(bool fetchModelNumberFromCache) where T : ReportDataSyncManager<T>
        {
            var modelNumbers = GetFilteredModelNumbersFromProject<T>(fetchModelNumberFromCache);
            ProjectModelView viewModel = ProjectModelView.GetInstance;
            var projectNumber = ReportUtility.GetProjectNumber();
            return new SpecSheetServiceRequestDto
            {
                ApplicationIdentifier = "LD+".TrimAndTruncate(requestToKeepInHistoryBeforeRolling), // LD represents leap discovery
                CultureName = ReportUtilities.ReportCultureInfo.Name.TrimAndTruncate(11),
                JobName = viewModel.Name.TrimAndTruncate(50),
                JobNumber = projectNumber.TrimAndTruncate(50),
                ModelNumbers = modelNumbers.ToArray(),
                StartingPageNumber = 1,
            };
        }

        /// <summary>
        /// Online check used as the first gate in PrepareSpecSheetForPrinting.
        /// </summary>
        public bool CanDownloadSpecSheets()
        {
            return RemoteServiceUtilities.GetInternetStatus();
        }

        /// <summary>
        /// An empty or null URL returns at once without invoking any callback. A cache hit copies
        /// the stored file and reports through the callbacks. A miss fetches into a temp file and
        /// blocks until the download task ends, with the event handlers doing the copy and
        /// callbacks.
        /// </summary>
        public void DownloadSpecSheetsFromUrl(string specSheetUrl, SpecSheetServiceRequestDto originalPayload, HttpClientProvider httpClientProvider, SpecSheetDownloadCallback specSheetDownloadCallbacks, string intendedDownloadFilePath, CancellationToken cancellationToken)
        {
            if (!string.IsNullOrEmpty(specSheetUrl))
            {
                bool cachedSpecSheetFound = false;
                bool downloadSucceeded = false;
                // The Uri constructor throws for a string that is not an absolute URI. This
                // happens before the cache check, so even a cached request needs a valid URL.
                Uri serviceUrl = new Uri(specSheetUrl);

                if (IsCached(originalPayload, out var cached))
                {
                    try
                    {
                        cachedSpecSheetFound = true;
                        // Overwrites any existing file at the target path; downloadSucceeded is
                        // set only if the copy returns.
                        Belridor.Gulliver.CoreInfrastructure.FileManager.Copy(cached, intendedDownloadFilePath, true);
                        downloadSucceeded = true;
                    }
                    catch (IOException e)
                    {
                        // IO failures show their own message, while any other exception shows the
                        // generic localized failure text. Either way downloadSucceeded stays
                        // false, so the fail callback runs below.
                        HandleDownloadError(e.Message);
                    }
                    catch (Exception)
                    {
                        HandleDownloadError(languageManager.GetString(I18NStringKey.GL_SPEC_SHEET_DOWNLOAD_FAIL_MESSAGE));
                    }
                }
                // The else branch below runs only for a cache hit, and it reports the copy's
                // outcome. A miss reports through the event handlers or the catch block instead.
                if (!cachedSpecSheetFound)
                {

                    if (serviceUrl != null && !String.IsNullOrEmpty(serviceUrl.AbsoluteUri))
                    {
                        // Stored on the instance because the event handlers receive only the
                        // sender and event arguments.
                        this.originalPayloadForLastRequest = originalPayload;
                        this.specSheetDownloadCallbacks = specSheetDownloadCallbacks;
                        this.specSheetsIntendedDownloadFilePath = intendedDownloadFilePath;
                        httpClientProvider.DownloadCompleteEventHandler += new EventHandler<ProgressChangedEvent>(client_DownloadFileCompleted);
                        httpClientProvider.DownloadProgressEventHandler += new EventHandler<ProgressChangedEvent>(client_DownloadProgressChanged);
                        httpClientProvider.DownloadCanceledEventHandler += new EventHandler<ProgressChangedEvent>(client_DownloadFileCancelled);
                        // GetTempFileName creates an empty file and returns its path. The provider
                        // writes the download into it.
                        tempPathForCache = Path.GetTempFileName();
                        try
                        {
                            // Wait blocks the caller until the download task finishes, and any
                            // failure surfaces here wrapped in an AggregateException. The handlers
                            // are subscribed only for this window, so events raised after it are
                            // not seen.
                            Task.Run(() => httpClientProvider.DownLoadFileAsync(serviceUrl.ToString(), cancellationToken,
                                tempPathForCache)).Wait();
                        }
                        catch (Exception e)
                        {
                            // On failure the temp file is deleted and the fail callback runs, then
                            // the exception is rethrown. If the delete itself throws, that error
                            // is logged and the fail callback still runs.
                            Log.LogError(e);
                            try
                            {
                                File.Delete(tempPathForCache);
                            }
                            catch (Exception deleteException)
                            {
                                Log.LogError(deleteException);
                            }
                            if (specSheetDownloadCallbacks != null)
                            {
                                specSheetDownloadCallbacks.SpecSheetDownloadFailCallback();
                            }
                            throw;
                        }
                        finally
                        {
                            // Removal matches on delegate target and method, so a fresh delegate
                            // for the same method unsubscribes the one added above. This stops
                            // handlers from piling up on a provider that is reused.
                            httpClientProvider.DownloadCompleteEventHandler -= new EventHandler<ProgressChangedEvent>(client_DownloadFileCompleted);
                            httpClientProvider.DownloadProgressEventHandler -= new EventHandler<ProgressChangedEvent>(client_DownloadProgressChanged);
                            httpClientProvider.DownloadCanceledEventHandler -= new EventHandler<ProgressChangedEvent>(client_DownloadFileCancelled);
                        }

                    }
                }
                else
                {
                    if (cachedSpecSheetFound && downloadSucceeded)
                    {
                        if (specSheetDownloadCallbacks != null)
                        {
                            specSheetDownloadCallbacks.SpecSheetDownloadCompleteCallback();
                        }
                    }
                    else
                    {
                        if (specSheetDownloadCallbacks != null)
                        {
                            specSheetDownloadCallbacks.SpecSheetDownloadFailCallback();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Skipped in test mode. Otherwise the dialog is marshalled to the UI dispatcher because
        /// this can run off the UI thread.
        /// </summary>
        private void HandleDownloadError(string message)
        {
            if (!UtilityFunctions.IsInTestMode)
            {
                UtilityFunctions.RunOnUIThread(Application.Current.Dispatcher, () =>

                {
                    messageDialogService.ShowError(message);
                });
            }
        }

        /// <summary>
        /// Records the temp file in the cache before copying it to the target, so the temp file
        /// stays on disk as the cached copy. If the copy throws, the complete callback is not
        /// reached.
        /// </summary>
        private void client_DownloadFileCompleted(object sender, ProgressChangedEvent e)
        {
            CacheDownload(tempPathForCache, originalPayloadForLastRequest);
            Belridor.Gulliver.CoreInfrastructure.FileManager.Copy(tempPathForCache, specSheetsIntendedDownloadFilePath, true);
            if (specSheetDownloadCallbacks != null)
            {
                specSheetDownloadCallbacks.SpecSheetDownloadCompleteCallback();
            }
        }

        /// <summary>
        /// Deletes the partial temp file, then reports failure. Exceptions from the delete are
        /// swallowed, and the fail callback runs either way.
        /// </summary>
        private void client_DownloadFileCancelled(object sender, ProgressChangedEvent e)
        {
            try
            {
                File.Delete(tempPathForCache);
            }
            catch
            {

            }
            if (specSheetDownloadCallbacks != null)
            {
                specSheetDownloadCallbacks.SpecSheetDownloadFailCallback();
            }
        }

        private void client_DownloadProgressChanged(object sender, ProgressChangedEvent e)
        {
        }

        /// <summary>
        /// For QuantumResi/RadioRa3 it regenerates the report and returns every line item's model
        /// number, duplicates included, and the cache flag has no effect. Other product types read
        /// FilteredModelNumbers from the T singleton. When fetchModelNumberFromCache is false, the
        /// report is first regenerated and passed through SyncAndFilterReportData.
        /// </summary>
        private List<string> GetFilteredModelNumbersFromProject<T>(bool fetchModelNumberFromCache) where T : ReportDataSyncManager<T>
        {
            var filteredModelNumbers = new List<string>();
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                var projReportData = ProjectModelView.GetInstance.GetReportTemplate(Belridor.Gulliver.Infrastructure.ReportingFramework.ReportFunctionType.BillOfMaterial).GenerateReport(true, true);

                var keys = projReportData.GetGroupsKey();
                foreach (var key in keys)
                {
                    var group = projReportData.GetItemGroup(key);
                    filteredModelNumbers.AddRange(
                        group.GetReportItems(ReportItemType.LineItem).Select(p => p.ModelNumber));
                }
            }
            else
            {
                if (!fetchModelNumberFromCache)
                {
                    ProjectReportData projectReportData;

                    // When area groups are supported, only active area groups feed the report;
                    // otherwise the whole project is used.
                    if (DomainObjects.Project.Fetch().IsAreaGroupSuppored)
                    {
                        projectReportData = ProjectModelView.GetInstance.GetReportTemplate(Belridor.Gulliver.Infrastructure.ReportingFramework.ReportFunctionType.BillOfMaterial)
                            .GenerateReport(false, true, DomainObjects.Project.Fetch().ObservableAreaGroups
                                .Where(areaGroup => areaGroup.IsActive).ToList());
                    }
                    else
                    {
                        projectReportData = ProjectModelView.GetInstance.GetReportTemplate(Belridor.Gulliver.Infrastructure.ReportingFramework.ReportFunctionType.BillOfMaterial).GenerateReport(false, true);
                    }
                    
                    // Flattens all groups into one list of line items, keeping group order.
                    List<ProjectReportItem> allReportItemsToDisplay =
                        projectReportData
                            .GetGroupsKey()
                            .SelectMany(groupKey => projectReportData.GetItemGroup(groupKey)
                            .GetReportItems(ReportItemType.LineItem)).ToList();

                    // The sync-and-filter step runs on the UI dispatcher.
                    UtilityFunctions.RunOnUIThread(Application.Current.Dispatcher, () =>
                    {
                        return allReportItemsToDisplay =
                            Belridor.Gulliver.CoreInfrastructure.Singleton<T>.Instance.SyncAndFilterReportData(allReportItemsToDisplay);
                    });
                }

                // Read in both branches, so with the cache flag set the result is whatever the
                // singleton last held.
                filteredModelNumbers = Belridor.Gulliver.CoreInfrastructure.Singleton<T>.Instance.FilteredModelNumbers;
            }
            return filteredModelNumbers;
        }
        /// <summary>
        /// Returns true only when an entry exists and its file is still on disk. An entry whose
        /// file was deleted is removed, so the next successful fetch can add the payload again.
        /// </summary>
        bool IsCached(SpecSheetServiceRequestDto payload, out string cachedPath)
        {
            cachedPath = null;
            if (payloadToDownloadedPathMap.Contains(payload))
            {
                string cachedPathInternal = (string)payloadToDownloadedPathMap[payload];
                if (!File.Exists(cachedPathInternal))
                {
                    payloadToDownloadedPathMap.Remove(payload);
                }
                else
                {
                    cachedPath = cachedPathInternal;

                }
            }
            return cachedPath != null;
        }

        /// <summary>
        /// Eviction example: with 10 entries, RemoveAt(0) drops the oldest, then Add brings the
        /// count back to 10. OrderedDictionary.Add throws on an existing key. IsCached normally
        /// keeps that from happening, because a payload still in the map is served from cache and
        /// never fetched.
        /// </summary>
        void CacheDownload(string downloadPath, SpecSheetServiceRequestDto originalPayload)
        {

            // Equality is enough because the count never rises above the limit.
            if (payloadToDownloadedPathMap.Count == requestToKeepInHistoryBeforeRolling)
            {
                var evictedPath = (string)payloadToDownloadedPathMap[0];
                payloadToDownloadedPathMap.RemoveAt(0);
                try
                {
                    File.Delete(evictedPath);
                }
                catch (Exception deleteException)
                {
                    Log.LogError(deleteException);
                }
            }
            payloadToDownloadedPathMap.Add(originalPayload, downloadPath);
        }

        /// <summary>
        /// Prepares SS report to be printed.
        /// We are switching to query users to download - specs that use SpecSheetReport service
        /// </summary>
        public SpecSheetDownloadState PrepareSpecSheetForPrinting(ReportPreviewPaginator paginator, IDownloadStatusWatcher watcher, CancellationToken cancellationToken = default)
        {
            // Fails before any temp file or watcher notification if the service cannot be reached.
            if (!CanDownloadSpecSheets())
            {
                UtilityFunctions.RunOnUIThread(Application.Current.Dispatcher, () =>
                {
                    messageDialogService.ShowError(languageManager.GetString(I18NStringKey.GL_SPEC_SHEET_REPORT_NETWORK_FAIL_MESSAGE));
                });
                return SpecSheetDownloadState.Failed;
            }


            // The paginator is pointed at the PDF path before the download writes to it, so
            // printing reads the downloaded file.
            string path = TempFile.GetTempFileName(Belridor.Gulliver.DomainObjects.FloorPlan.FloorPlanExportType.PDF.GetFileExtension());
            paginator.SetDocumentPath(path);


            // Passing true reuses the sync manager's stored model numbers instead of regenerating
            // the report.
            var specSheetRequestOptions = this.GetSpecSheetGenerationOptions<SpecSheetReportDataSyncManager>(true);
            // An empty model list shows a message and fails without notifying the watcher.
            if (specSheetRequestOptions.ModelNumbers.Length == 0)
            {
                UtilityFunctions.RunOnUIThread(Application.Current.Dispatcher, () =>
                {
                    messageDialogService.ShowError(Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GL_QUOTE_SUMMARY_DIALOG_NO_MODELNOS));
                });
                return SpecSheetDownloadState.Failed;
            }
            // Continues the report package's page numbering when page numbers are printed;
            // otherwise 0 replaces the default of 1.
            specSheetRequestOptions.StartingPageNumber = paginator.Document.PrintPageNumbers ? paginator.Document.StartingPageNumberInReportPackage : 0;
            // Cancellation is checked only before and after the service call, because
            // GetSpecSheets takes no token.
            if (cancellationToken.IsCancellationRequested)
            {
                return SpecSheetDownloadState.Failed;
            }

            // The watcher sees Requested first, then Started, Failed or Cancelled, and finally
            // Completed or Failed.
            watcher.OnDownloadRequested();
            var result = SpecSheetServiceManager.Instance.GetSpecSheets(specSheetRequestOptions);


            if (cancellationToken.IsCancellationRequested)
            {
                watcher.OnDownloadCancelled();
                return SpecSheetDownloadState.Failed;
            }

            // Three failures: no result, a result flagged as an error, or a result without a URL.
            if (result == null || result.HasError || string.IsNullOrEmpty(result.Data?.URL))
            {

                // Falls back to every requested model number. For example, a request for A, B and
                // C with a null result reports all three as failed.
                var modelNumbersFailed = result?.Data?.FailedModelNumber ?? specSheetRequestOptions.ModelNumbers;
                watcher.OnDownloadFailed(modelNumbersFailed);

                if (!UtilityFunctions.IsInTestMode)
                {

                    // Distinguish between error result onsuccess
                    if (result == null || result.HasError)
                    {
                        // A warning is logged only when the service flagged an error; a null
                        // result just shows the dialog.
                        if (result?.HasError == true)
                        {
                            Log.LogWarning("Spec Sheet Generation Response Error: {ErrorMessage}", result.ErrorDetail?.ErrorMessage);
                        }
                        UtilityFunctions.RunOnUIThread(Application.Current.Dispatcher, () =>
                        {
                            messageDialogService.ShowError(languageManager.GetString(I18NStringKey.GL_SPEC_SHEET_DOWNLOAD_FAIL_MESSAGE));
                        });
                    }
                    else
                    {
                        // A successful reply without a URL means no sheets were found for the
                        // models.
                        UtilityFunctions.RunOnUIThread(Application.Current.Dispatcher, () =>
                        {
                            messageDialogService.ShowError(languageManager.GetString(I18NStringKey.GL_SPEC_SHEET_DOWNLOAD_NO_MODELS_FOUND));
                        });
                    }
                }

                return SpecSheetDownloadState.Failed;
            }

            // A partial result can still carry a URL. The models the service could not retrieve go
            // to OnDownloadStarted, or an empty array when it named none.
            var modelNumbersFailedToRetrieve = result.Data.FailedModelNumber ?? Array.Empty<string>();
            watcher.OnDownloadStarted(modelNumbersFailedToRetrieve);
            // None stands for success. The callbacks overwrite it, and it is read only after
            // DownloadSpecSheetsFromUrl returns. If no callback fires, it stays None and the
            // download counts as completed.
            SpecSheetDownloadState downloadState = SpecSheetDownloadState.None;
            var specSheetDownloadCallback = new SpecSheetDownloadCallback
            {
                SpecSheetDownloadCompleteCallback = () => downloadState = SpecSheetDownloadState.None,
                SpecSheetDownloadFailCallback = () => downloadState = SpecSheetDownloadState.Failed
            };
            try
            {
                // Uses a new provider per call, and the PDF lands at the path already given to the
                // paginator.
                DownloadSpecSheetsFromUrl(result.Data.URL, specSheetRequestOptions, new HttpClientProvider(), specSheetDownloadCallback, path,
                    cancellationToken);
            }
            catch (Exception)
            {
                // An exception after cancellation is reported as cancelled and swallowed. Any
                // other exception is reported as failed and rethrown.
                if (cancellationToken.IsCancellationRequested)
                {
                    Log.LogInformation("Spec sheet download cancelled");
                    watcher.OnDownloadCancelled();
                    return SpecSheetDownloadState.Failed;
                }

                watcher.OnDownloadFailed(modelNumbersFailedToRetrieve);
                throw;
            }

            // Failed is set by a callback: a cache copy error, a cancelled download, or a failed
            // fetch.
            if (downloadState == SpecSheetDownloadState.Failed)
            {
                watcher.OnDownloadFailed(modelNumbersFailedToRetrieve);
                return SpecSheetDownloadState.Failed;
            }

            watcher.OnDownloadCompleted();
            return SpecSheetDownloadState.None;
        }


    }
}
