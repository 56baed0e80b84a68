/*
 * Updates the installed package through three calls made in order. GetPackageInfo asks the package
 * service for the latest release on the current channel. PrepareForUpdate downloads that release
 * to a fresh file and hands it to the Windows package manager for deferred registration.
 * UpdateAndRestart adds the same file again and forces the running app to close. Every stage
 * except GetPackageInfo reports through the AppUpdateProgress event instead of throwing, and two
 * dictionaries carry state between the steps and the download callbacks.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.AppAutoUpdater.Service;
using Belridor.Gulliver.Infrastructure;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Management.Deployment;

namespace Belridor.Gulliver.AppAutoUpdater
{
    [BelridorLogging]
    public class AppUpdater : IAppUpdater
    {
        public const string AppUpdateFolderName = "AppUpdate";

        private readonly IPackageService packageService;
        /// <summary>
        /// Keyed by the target package's FullName; the value holds the local download path and the
        /// token source whose token is passed to the download. The entry is added before the
        /// transfer starts and removed only when the download or the registration fails or is canceled. While it is
        /// present, PrepareForUpdate and Download skip the package, and Register and
        /// UpdateAndRestart read the path from it.
        /// </summary>
        private readonly Dictionary<string, Tuple<string, CancellationTokenSource>> packageToRegisterAndDownloadPathMap;

        /// <summary>
        /// Lets the download callbacks, which receive only the sender, find the package being
        /// fetched; callbacks from a client missing from this map are ignored.
        /// </summary>
        private readonly Dictionary<HttpClientProvider, IPackageInfo> httpClientToPackageMap;

        public AppUpdater(IPackageService packageService)
        {
            this.packageService = packageService;
            this.packageToRegisterAndDownloadPathMap = new Dictionary<string, Tuple<string, CancellationTokenSource>>();
            this.httpClientToPackageMap = new Dictionary<HttpClientProvider, IPackageInfo>();
        }

        public event EventHandler<AppUpdateProgressArgs> AppUpdateProgress;

        private static ILogger<AppUpdater> Log => BelridorLogging<AppUpdater>.Log;

        /// <summary>
        /// Returns null both when the service returns nothing and when the answer fails IsValid,
        /// which includes the same-channel check. Any exception, including one thrown during
        /// validation, is wrapped in AppUpdateException and rethrown.
        /// </summary>
        public async Task<IPackageInfo> GetPackageInfo()
        {
            string currentPackageName = CurrentPackageInfo.Instance.Name;
            IPackageInfo msixPackage;

            try
            {
                msixPackage = await this.packageService.GetPackage(currentPackageName);
                if (msixPackage != null)
                {
                    if (msixPackage.IsValid())
                    {
                        Log.LogInformation("Got valid response from msix package service: Name: {PackageName}, Version: {PackageVersion}, Uri: {PackageUri}, PackageType: {PackageType}, RequiresAdmin: {RequiresAdmin}",
                            msixPackage.Name, msixPackage.Version, msixPackage.Uri, msixPackage.PackageType, msixPackage.RequiresAdmin);
                    }
                    else
                    {
                        Log.LogInformation("Got invalid response from msix package service: Name: {PackageName}, Version: {PackageVersion}, Uri: {PackageUri}, PackageType: {PackageType}, RequiresAdmin: {RequiresAdmin}",
                            msixPackage.Name, msixPackage.Version, msixPackage.Uri, msixPackage.PackageType, msixPackage.RequiresAdmin);
                        msixPackage = null;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new AppUpdateException($"Failed to get latest package info for {currentPackageName}", ex);
            }

            return msixPackage;
        }

        /// <summary>
        /// Runs Download, then Register only if the completed-download callback set IsDownloaded.
        /// Nothing happens while the FullName is in the path map, so calls after a successful
        /// download do nothing. A failed or canceled download removes the entry, so a later call
        /// tries again.
        /// </summary>
        public async Task PrepareForUpdate(IPackageInfo packageInfo)
        {
            if (!this.packageToRegisterAndDownloadPathMap.ContainsKey(packageInfo.FullName))
            {
                await Download(packageInfo);

                if (packageInfo.IsDownloaded)
                {
                    Register(packageInfo);
                }
            }
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        static extern uint RegisterApplicationRestart(string pwzCommandLine, RestartOptions dwFlags);
        /// <summary>
        /// Each flag excludes one restart trigger (crash, hang, patch, reboot); None excludes none.
        /// </summary>
        [Flags]
        enum RestartOptions
        {
            None = 0,
            RESTART_NO_CRASH = 1,
            RESTART_NO_HANG = 2,
            RESTART_NO_PATCH = 4,
            RESTART_NO_REBOOT = 8
        }

        /// <summary>
        /// Does nothing until the Register callback has set IsRegistered. It reuses the path map
        /// entry, and the file is still on disk because a Registered outcome never deletes it. The
        /// add operation is started but not awaited, and the thread then sleeps for 3000 ms.
        /// </summary>
        public void UpdateAndRestart(IPackageInfo packageInfo)
        {
            if (packageInfo != null && packageInfo.IsRegistered)
            {
                Log.LogInformation("Restarting the application");

                // Force Windows to call your process with no command-line arguments so that we don't restart from the same installer build.
                RegisterApplicationRestart(null, RestartOptions.None);
                // Restart the process, forcing the shutdown of the current process so that the restart can go ahead.
                string packageFileDownloadPath = this.packageToRegisterAndDownloadPathMap[packageInfo.FullName].Item1;
                Windows.Management.Deployment.PackageManager packageManager = new Windows.Management.Deployment.PackageManager();
                packageManager.AddPackageByUriAsync(GetPackageFilePathUri(packageFileDownloadPath), new AddPackageOptions { ForceTargetAppShutdown = true });
                System.Threading.Thread.Sleep(3000);
            }
        }

        /// <summary>
        /// Stores the download path and both map entries before the transfer starts, because the
        /// progress, cancel and complete callbacks look them up. Cancellation,
        /// DownloadFileException and any other failure each become one Canceled or Error event;
        /// then both map entries are dropped and the partial file is deleted. Success is reported
        /// only by OnDownloadCompleted.
        /// </summary>
        private async Task Download(IPackageInfo packageInfo)
        {
            HttpClientProvider httpClientProvider = null;

            if (!this.packageToRegisterAndDownloadPathMap.ContainsKey(packageInfo.FullName))
            {
                string packageFileDownloadPath = string.Empty;
                AppUpdateProgressArgs appUpdateProgressArgs = null;

                try
                {
                    httpClientProvider = new HttpClientProvider();
                    packageFileDownloadPath = GetPackageDownloadPath();
                    this.packageToRegisterAndDownloadPathMap[packageInfo.FullName] = new Tuple<string, CancellationTokenSource>(
                                                                                                             packageFileDownloadPath, new CancellationTokenSource());
                    CancellationToken token = this.packageToRegisterAndDownloadPathMap[packageInfo.FullName].Item2.Token;
                    httpClientProvider.DownloadProgressEventHandler += OnDownloadProgressChanged;
                    httpClientProvider.DownloadCanceledEventHandler += OnDownloadCanceled;
                    httpClientProvider.DownloadCompleteEventHandler += OnDownloadCompleted;
                    this.httpClientToPackageMap[httpClientProvider] = packageInfo;
                    await httpClientProvider.DownLoadFileAsync(packageInfo.Uri.AbsoluteUri, token, packageFileDownloadPath);
                }
                catch (OperationCanceledException)
                {
                    appUpdateProgressArgs = new AppUpdateProgressArgs(packageInfo)
                    {
                        Status = AppUpdateStatus.Canceled
                    };
                }
                catch (DownloadFileException ex)
                {
                    appUpdateProgressArgs = new AppUpdateProgressArgs(packageInfo)
                    {
                        Exception = new AppUpdateException(ex.Message)
                    };
                }
                catch (Exception ex)
                {
                    appUpdateProgressArgs = new AppUpdateProgressArgs(packageInfo)
                    {
                        Exception = new AppUpdateException($"App package {packageInfo.Name}.{packageInfo.Version} failed to download. Package URL: {packageInfo.Uri}", ex)
                    };
                }
                finally
                {
                    if (httpClientProvider != null)
                    {
                        httpClientProvider.DownloadProgressEventHandler -= OnDownloadProgressChanged;
                        httpClientProvider.DownloadCanceledEventHandler -= OnDownloadCanceled;
                        httpClientProvider.DownloadCompleteEventHandler -= OnDownloadCompleted;
                    }
                }

                // Set only inside a catch block; a successful download leaves both map entries in
                // place for Register and UpdateAndRestart.
                if (appUpdateProgressArgs != null)
                {
                    this.packageToRegisterAndDownloadPathMap.Remove(packageInfo.FullName);
                    if (httpClientProvider != null)
                    {
                        this.httpClientToPackageMap.Remove(httpClientProvider);
                    }
                    this.RaiseAppDownloadProgressAndDeletePackageFile(appUpdateProgressArgs, packageFileDownloadPath);
                }
            }
        }

        /// <summary>
        /// Removes every file left in the update folder by earlier downloads, or creates the folder
        /// if it is missing. It then returns a new random file name inside that folder, so at most
        /// one fresh package file is kept there.
        /// </summary>
        private static string GetPackageDownloadPath()
        {
            string appUpdateFolderPath = Path.Combine(GulliverCoreConfiguration.Instance.ApplicationFolderPathWRTCommonApplicationData,
                                                     AppUpdateFolderName);
            if (Directory.Exists(appUpdateFolderPath))
            {
                string[] existingPackageFilePaths = Directory.GetFiles(appUpdateFolderPath);
                foreach (string existingPackageFilePath in existingPackageFilePaths)
                {
                    FileManager.TryDelete(existingPackageFilePath);
                }
            }
            else
            {
                Directory.CreateDirectory(appUpdateFolderPath);
            }

            return Path.Combine(appUpdateFolderPath, Path.GetRandomFileName());
        }

        /// <summary>
        /// Starts an add with DeferRegistrationWhenPackagesAreInUse, so registration can wait until
        /// the running package is no longer in use. The outcome arrives through the Completed
        /// handler after this method returns. Success sets IsRegistered and raises Registered.
        /// Error or Canceled raises Error, using the deployment's extended error code as the inner
        /// exception, and deletes the file. An exception thrown while starting the add raises Error
        /// but leaves the file in place.
        /// </summary>
        private void Register(IPackageInfo packageInfo)
        {
            try
            {
                string packageFileDownloadPath = this.packageToRegisterAndDownloadPathMap[packageInfo.FullName].Item1;
                Uri packageFilePathUri = GetPackageFilePathUri(packageFileDownloadPath);
                IAsyncOperationWithProgress<DeploymentResult, DeploymentProgress> registerAsyncOPInfo = new PackageManager().AddPackageByUriAsync(packageFilePathUri, new AddPackageOptions
                {
                    DeferRegistrationWhenPackagesAreInUse = true
                });
                registerAsyncOPInfo.Completed = (stageAsyncOpInfo, registerAsyncStatus) =>
                {
                    switch (registerAsyncStatus)
                    {
                        case Windows.Foundation.AsyncStatus.Completed:
                            packageInfo.IsRegistered = true;
                            this.RaiseAppDownloadProgressAndDeletePackageFile(new AppUpdateProgressArgs(packageInfo)
                            {
                                Status = AppUpdateStatus.Registered
                            }, packageFileDownloadPath);
                            break;

                        case Windows.Foundation.AsyncStatus.Error:
                        case Windows.Foundation.AsyncStatus.Canceled:
                            var args = new AppUpdateProgressArgs(packageInfo)
                            {
                                Exception = new AppUpdateException($"App package {packageInfo.Name}.{packageInfo.Version} failed to register. AsyncStatus: {registerAsyncStatus}", registerAsyncOPInfo.GetResults()?.ExtendedErrorCode)
                            };
                            this.packageToRegisterAndDownloadPathMap.Remove(packageInfo.FullName);
                            this.RaiseAppDownloadProgressAndDeletePackageFile(args, packageFileDownloadPath);
                            break;
                    }
                };
            }
            catch (Exception ex)
            {
                this.RaiseAppUpdateProgress(new AppUpdateProgressArgs(packageInfo)
                {
                    Exception = new AppUpdateException($"App package {packageInfo.Name}.{packageInfo.Version} registration failed.", ex)
                });
            }
        }

        private Uri GetPackageFilePathUri(string packageFileDownloadPath)
        {
            Log.LogInformation("Package downloaded path: {PackageFileDownloadPath}", packageFileDownloadPath);
            string packageFilePathUri = new Uri(packageFileDownloadPath).AbsoluteUri;
            Log.LogInformation("AddPackageByUriAsync with uri: {PackageFilePathUri}", packageFilePathUri);

            return new Uri(packageFilePathUri);
        }

        /// <summary>
        /// Listeners are notified first, and the file is deleted only for Canceled or Error. A
        /// failed delete is logged, not thrown, so Downloaded or Registered never removes the
        /// package file.
        /// </summary>
        private void RaiseAppDownloadProgressAndDeletePackageFile(AppUpdateProgressArgs info, string packageFileDownloadPath)
        {
            this.RaiseAppUpdateProgress(info);
            if (info.Status == AppUpdateStatus.Canceled || info.Status == AppUpdateStatus.Error)
            {
                try
                {
                    if (File.Exists(packageFileDownloadPath))
                    {
                        File.Delete(packageFileDownloadPath);
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Failed to delete downloaded MSIX package file: {PackageFileDownloadPath}", packageFileDownloadPath);
                }
            }
        }

        private void RaiseAppUpdateProgress(AppUpdateProgressArgs info)
        {
            this.AppUpdateProgress?.Invoke(this, info);
        }

        /// <summary>
        /// Forwards the provider's percentage, cast to uint, as a Downloading event for the package
        /// mapped to the sending client.
        /// </summary>
        private void OnDownloadProgressChanged(object sender, ProgressChangedEvent e)
        {
            if (sender is HttpClientProvider httpClient &&
                this.httpClientToPackageMap.TryGetValue(httpClient, out IPackageInfo packageInfo))
            {
                AppUpdateProgressArgs appUpdateProgressArgs = new AppUpdateProgressArgs(packageInfo)
                {
                    Percentage = (uint)e.Percentage,
                    Status = AppUpdateStatus.Downloading
                };

                this.AppUpdateProgress?.Invoke(this, appUpdateProgressArgs);
            }
        }

        /// <summary>
        /// Reads the path from the path map, so it depends on Download having added the entry. It
        /// grants the current user full permission on any partial file before raising Canceled.
        /// </summary>
        private void OnDownloadCanceled(object sender, ProgressChangedEvent e)
        {
            if (sender is HttpClientProvider httpClient &&
                this.httpClientToPackageMap.TryGetValue(httpClient, out IPackageInfo packageInfo))
            {
                string packageFileDownloadPath = this.packageToRegisterAndDownloadPathMap[packageInfo.FullName].Item1;

                if (File.Exists(packageFileDownloadPath))
                {
                    FileManager.SetFullPermissionToCurrentUser(packageFileDownloadPath);
                }

                AppUpdateProgressArgs appUpdateProgressArgs = new AppUpdateProgressArgs(packageInfo)
                {
                    Status = AppUpdateStatus.Canceled
                };

                this.AppUpdateProgress?.Invoke(this, appUpdateProgressArgs);
            }
        }

        /// <summary>
        /// Widens the file's permissions as the cancel handler does. It then sets IsDownloaded, the
        /// flag PrepareForUpdate checks, before raising Downloaded, so listeners already see the
        /// package as downloaded.
        /// </summary>
        private void OnDownloadCompleted(object sender, ProgressChangedEvent e)
        {
            Log.LogInformation("Package download Completed");

            if (sender is HttpClientProvider httpClient &&
                             this.httpClientToPackageMap.TryGetValue(httpClient, out IPackageInfo packageInfo))
            {
                string packageFileDownloadPath = this.packageToRegisterAndDownloadPathMap[packageInfo.FullName].Item1;

                if (File.Exists(packageFileDownloadPath))
                {
                    FileManager.SetFullPermissionToCurrentUser(packageFileDownloadPath);
                }

                AppUpdateProgressArgs appUpdateProgressArgs = new AppUpdateProgressArgs(packageInfo)
                {
                    Status = AppUpdateStatus.Downloaded
                };

                packageInfo.IsDownloaded = true;

                this.AppUpdateProgress?.Invoke(this, appUpdateProgressArgs);
            }
        }
    }
}
