/*
 * Drives a modal dialog for restoring a project from the cloud. When the open-window event
 * arrives, it fetches every place in parallel and keeps only places that have a completed
 * project-database artifact with a transferred version. The places are shown through a filtered,
 * newest-first view. Picking a place selects its first artifact and computes a free file name in
 * the chosen folder. Downloading resolves the transferred version, fetches its artifact record and
 * streams the blob to disk, with progress events wired only for the length of the download.
 * Fetching, downloading and closing all share one cancellation source, so cancelling any of them
 * stops whatever is running.
 */
using Belridor.Gulliver.CommonServices;
using ServiceRequestFailureException = Belridor.Gulliver.CommonServices.ServiceRequestFailureException;
using ServiceRequestFailureType = Belridor.Gulliver.CommonServices.ServiceRequestFailureType;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.ProjectUploadToCloud
{
    /// <summary>
    /// View model behind the restore dialog, opened through a UI communication event. It holds two
    /// separate status values: PlaceDownloadStatus tracks loading the list, and
    /// ProjectDownloadStatus tracks the file download. It also holds one shared cancellation source
    /// for both.
    /// </summary>
    [BelridorLogging]
    public class RestoreFromCloudViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing field for SearchPlaceText. It starts empty, so the filter matches every place
        /// until the user types.
        /// </summary>
        private string searchPlaceName = string.Empty;
        /// <summary>
        /// The three services are created on demand by InitializeServices when the window opens.
        /// Logout clears the artifact and place services, which forces new ones on the next open,
        /// but it leaves the download service in place.
        /// </summary>
        internal IFileDownloadService fileDownloadService;
        internal IArtifactApiService artifactApiService;
        internal IPlaceApiService placeApiService;
        /// <summary>
        /// Status of the file download, read by CanDownloadProject and CanBrowseLocation to block
        /// actions while a download is running.
        /// </summary>
        private ProjectDownloadStatus projectDownloadStatus;
        private ProjectDownloadData selectedProjectDownloadData;
        private double downloadProgress;
        private CancellationTokenSource cancellationTokenSource;
        private readonly object cancellationTokenSourceLock = new object();
        private string selectedFolderPath;
        private string errorString;
        /// <summary>
        /// View over places that applies FilterPlaces and SortArtifactsByDate. It is rebuilt each
        /// time FetchPlacesAsync runs.
        /// </summary>
        private FilteredCollection<ProjectDownloadData> filteredPlaces;
        /// <summary>
        /// Source list, filled from background tasks in FetchAllArtifactsOfPlace. It is null after
        /// logout or after a failed fetch, and that null makes the next window open fetch again.
        /// </summary>
        private ThreadSafeObservableCollection<ProjectDownloadData> places;
        private string fileNameToSaveProject;
        /// <summary>
        /// Status of loading the place list, kept apart from projectDownloadStatus so a list
        /// refresh and a file download report separately.
        /// </summary>
        private ProjectDownloadStatus placeDownloadStatus;
        private IList<ArtifactDto> artifacts;
        private ArtifactDto selectedArtifact;
        /// <summary>
        /// Static logger shared by every instance.
        /// </summary>
        private static ILogger<RestoreFromCloudViewModel> Log => BelridorLogging<RestoreFromCloudViewModel>.Log;

        /// <summary>
        /// Number of artifact versions requested per page when looking for the transferred version.
        /// </summary>
        const int pageSize = 10;

        #region Command Properties

        /// <summary>
        /// Name only, with no folder. GetCompleteFilePathToSaveProject joins it to
        /// SelectedFolderPath. It is null while no project is selected.
        /// </summary>
        public string FileNameToSaveProject
        {
            get
            {
                return fileNameToSaveProject;
            }
            internal set
            {
                fileNameToSaveProject = value;
                OnPropertyChanged(nameof(FileNameToSaveProject));
            }
        }

        /// <summary>
        /// Bound list of places after search filtering and newest-first sorting. It is replaced
        /// together with Places on every fetch.
        /// </summary>
        public FilteredCollection<ProjectDownloadData> FilteredPlaces
        {
            get
            {
                return filteredPlaces;
            }

            private set
            {
                if (filteredPlaces != value)
                {
                    filteredPlaces = value;
                    OnPropertyChanged(nameof(FilteredPlaces));
                }
            }
        }

        /// <summary>
        /// Search text typed by the user. Every change makes FilteredPlaces re-run FilterPlaces
        /// over all places.
        /// </summary>
        public string SearchPlaceText
        {
            get
            {
                return searchPlaceName;
            }

            set
            {
                if (searchPlaceName != value)
                {
                    searchPlaceName = value;
                    // The change notice is raised under the name of this property.
                    OnPropertyChanged(nameof(SearchPlaceText));

                    // Assumes FilteredPlaces has already been built by FetchPlacesAsync.
                    FilteredPlaces.RefreshValues();
                }
            }
        }

        public ThreadSafeObservableCollection<ProjectDownloadData> Places
        {
            get
            {
                return places;
            }
            private set
            {
                places = value;
                OnPropertyChanged(nameof(Places));
            }
        }

        /// <summary>
        /// Artifacts of the selected place. Setting a non-null list selects its first item, so a
        /// place always opens with an artifact chosen.
        /// </summary>
        public IList<ArtifactDto> Artifacts
        {
            get
            {
                return artifacts;
            }
            private set
            {
                if (artifacts != value)
                {
                    artifacts = value;

                    if (artifacts != null)
                    {
                        // Runs before the Artifacts notice, so SelectedArtifact and the file name
                        // are already up to date when the list change is announced.
                        SelectedArtifact = artifacts.FirstOrDefault();
                    }

                    OnPropertyChanged(nameof(Artifacts));
                    // ShowSystemName depends on the count, so it must be re-announced whenever the
                    // list changes. For example, one artifact hides the name and two show it.
                    OnPropertyChanged(nameof(ShowSystemName));
                }
            }
        }

        /// <summary>
        /// Chosen artifact within the selected place. It decides the default file name and whether
        /// a download is possible.
        /// </summary>
        public ArtifactDto SelectedArtifact
        {
            get
            {
                return selectedArtifact;
            }
            set
            {
                if (selectedArtifact != value)
                {
                    selectedArtifact = value;
                    OnPropertyChanged(nameof(SelectedArtifact));
                    // The file name is recomputed because it is based on the artifact's name.
                    SetFileNameToSaveProject();
                    RaiseCanExecuteChanged(DownloadProjectCommand);
                }
            }
        }

        /// <summary>
        /// Target folder for downloads. The setter keeps the folder browser's starting path in step
        /// and stores the value as the last used location.
        /// </summary>
        public string SelectedFolderPath
        {
            get
            {
                return selectedFolderPath;
            }
            internal set
            {
                if (selectedFolderPath != value)
                {
                    // Keeps the browse dialog opening at the folder already shown.
                    FolderBrowserService.SelectedPath = value;
                    selectedFolderPath = value;
                    OnPropertyChanged(nameof(SelectedFolderPath));
                    RaiseCanExecuteChanged(DownloadProjectCommand);
                    // Persists the folder so GetLastSavedLocation returns it the next time the
                    // dialog opens.
                    UtilityFunctions.UpdateOrSaveLastLocation(selectedFolderPath);
                }
            }
        }

        public ProjectDownloadStatus PlaceDownloadStatus
        {
            get
            {
                return placeDownloadStatus;
            }
            internal set
            {
                if (placeDownloadStatus != value)
                {
                    placeDownloadStatus = value;
                    OnPropertyChanged(nameof(PlaceDownloadStatus));
                }
            }
        }

        public ProjectDownloadStatus ProjectDownloadStatus
        {
            get
            {
                return projectDownloadStatus;
            }
            internal set
            {
                if (projectDownloadStatus != value)
                {
                    projectDownloadStatus = value;
                    OnPropertyChanged(nameof(ProjectDownloadStatus));
                }
            }
        }

        /// <summary>
        /// Place row chosen in the list. Changing it resets the download status, loads that place's
        /// artifacts and recomputes the file name.
        /// </summary>
        public ProjectDownloadData SelectedProjectDownloadData
        {
            get
            {
                return selectedProjectDownloadData;
            }

            set
            {
                if (selectedProjectDownloadData != value)
                {
                    selectedProjectDownloadData = value;
                    RaisePropertyChangedEvent(nameof(SelectedProjectDownloadData));

                    // Clears any earlier download result so that it is not shown against the newly
                    // chosen place.
                    ProjectDownloadStatus = ProjectDownloadStatus.Unknown;
                    // When the selection is cleared this sets Artifacts to null. The Artifacts
                    // setter then leaves SelectedArtifact unchanged, which is why callers also
                    // clear SelectedArtifact themselves.
                    Artifacts = selectedProjectDownloadData?.ArtifactsDto;

                    SetFileNameToSaveProject();
                    RaiseCanExecuteChanged(DownloadProjectCommand);
                }
            }
        }

        /// <summary>
        /// Percentage reported by the download service's progress event, reset to 0 at the start of
        /// each download.
        /// </summary>
        public double DownloadProgress
        {
            get
            {
                return downloadProgress;
            }
            private set
            {
                if (value != downloadProgress)
                {
                    downloadProgress = value;
                    OnPropertyChanged(nameof(DownloadProgress));
                }
            }
        }

        /// <summary>
        /// Text from GetCloudRestoreServiceErrorMessage after a service failure, cleared when a new
        /// download starts.
        /// </summary>
        public string ErrorString
        {
            get
            {
                return errorString;
            }
            set
            {
                if (errorString != value)
                {
                    errorString = value;
                    OnPropertyChanged(nameof(ErrorString));
                }
            }
        }

        /// <summary>
        /// Flag to determine if system name (artifact name) should be shown in restore screen.
        /// </summary>
        public bool ShowSystemName => Artifacts != null && artifacts.Count > 1;

        #endregion

        #region ICommand Properties

        public ICommand BrowseLocationCommand { get; private set; }

        public ICommand CloseWindowCommand { get; private set; }

        public ICommand DownloadProjectCommand { get; private set; }

        public ICommand RefreshListCommand { get; private set; }

        public ICommand OpenFileCommand { get; private set; }

        public ICommand ShowInFolderCommand { get; private set; }

        public ICommand CloseBannerCommand { get; private set; }

        public ICommand AbortCommand { get; private set; }

        #endregion              

        /// <summary>
        /// Returns the shared cancellation source and creates a new one when none exists or the
        /// current one was cancelled. After CancelCurrentOperation sets the field to null, the next
        /// access always gives a fresh, uncancelled source.
        /// </summary>
        private CancellationTokenSource CancellationTokenSource
        {
            get
            {
                lock (cancellationTokenSourceLock)
                {
                    // A source that has been cancelled cannot be reset, so it is replaced rather than
                    // reused.
                    if (cancellationTokenSource == null || cancellationTokenSource.IsCancellationRequested)
                    {
                        cancellationTokenSource = new CancellationTokenSource();
                    }
                    return cancellationTokenSource;
                }
            }
        }

        #region Initialization

        /// <summary>
        /// Connects the dialog's buttons to the private methods. Only Browse and Download have
        /// CanExecute checks, and both fail while a file download is running.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            CloseWindowCommand = new DelegateCommand<object>(x =>
            {
                CloseWindow();
            });

            BrowseLocationCommand = new DelegateCommand<object>(x =>
            {
                BrowseLocation();
            }, x => CanBrowseLocation());

            // The download runs through DownloadProject. Its CanExecute is refreshed from the
            // SelectedArtifact, SelectedFolderPath and SelectedProjectDownloadData setters.
            DownloadProjectCommand = new DelegateCommand<object>(async x =>
            {
                await DownloadProject();
            }, x => CanDownloadProject());

            OpenFileCommand = new DelegateCommand<object>(x =>
            {
                OpenProjectFile();
            });

            // Refresh reloads the whole list, and FetchPlacesAsync first cancels anything in
            // progress, including a running download.
            RefreshListCommand = new DelegateCommand<object>(async x =>
            {
                await FetchPlacesAsync();
            });

            ShowInFolderCommand = new DelegateCommand<object>(x =>
            {
                ShowInFolder();
            });

            CloseBannerCommand = new DelegateCommand<object>(x =>
            {
                CloseBanner();
            });

            AbortCommand = new DelegateCommand<object>(x =>
            {
                CancelCurrentOperation();
            });
        }

        /// <summary>
        /// Sets the starting folder from the last saved location and falls back to the configured
        /// documents-relative folder if reading it throws.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            try
            {
                SelectedFolderPath = UtilityFunctions.GetLastSavedLocation();
            }
            catch (Exception ex)
            {
                // This assignment also goes through the SelectedFolderPath setter, so the fallback
                // folder is saved as the last location.
                SelectedFolderPath = GulliverConfiguration.Instance.ApplicationVersionIndependentFolderPathWRTMyDocuments;
                Log.LogError(ex, "RestoreFromCloud | Initial folder path is set to MyDocuments\\product due to error.");
            }
        }

        /// <summary>
        /// The view is opened only through the OpenRestoreFromCloudWindow event. A logout clears
        /// the cached cloud data so the next user starts with a fresh list.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // Fetch places
            SubscribeToUICommunicationEvent<UICommunicationEvent>(x => OnOpeningRestoreFromCloudWindow(), UICommunicationType.OpenRestoreFromCloudWindow);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(ClearPlacesAndServicesOnLogOut, UICommunicationType.Logout);
        }

        /// <summary>
        /// Removes the download handlers, message subscriptions and the cancellation source. The
        /// handlers are normally removed already by the finally block in DownloadProject, so
        /// removing them again here has no effect.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();

            if (fileDownloadService != null)
            {
                fileDownloadService.DownloadProgressChanged -= FileDownloadService_DownloadProgressChanged;
                fileDownloadService.DownloadCancelled -= FileDownloadService_DownloadCancelled;
                fileDownloadService.DownloadCompleted -= FileDownloadService_DownloadCompleted;
            }

            EventMessenger.UnsubscribeAll(this);

            if (cancellationTokenSource != null)
            {
                cancellationTokenSource.Dispose();
                cancellationTokenSource = null;
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Download needs a selected place, a selected artifact and a non-blank folder, and no
        /// download may already be running.
        /// </summary>
        private bool CanDownloadProject()
        {
            return (ProjectDownloadStatus != ProjectDownloadStatus.DownloadingFile) &&
                    !string.IsNullOrWhiteSpace(SelectedFolderPath) &&
                    SelectedProjectDownloadData != null &&
                    SelectedArtifact != null;
        }

        /// <summary>
        /// Nulls the place and artifact services and the place list. InitializeServices then gets
        /// new services and OnOpeningRestoreFromCloudWindow fetches again the next time the dialog
        /// opens.
        /// </summary>
        private void ClearPlacesAndServicesOnLogOut(UICommunicationEventArgs obj)
        {
            artifactApiService = null;
            placeApiService = null;
            Places = null;
        }

        /// <summary>
        /// Opens Explorer with the downloaded file selected, or shows a not-present error if the
        /// file is no longer at the expected path.
        /// </summary>
        private void ShowInFolder()
        {
            if (!File.Exists(GetCompleteFilePathToSaveProject()))
            {
                MessageDialogService.ShowError(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.Message_File_NotPresent_2, FileNameToSaveProject));
                return;
            }

            // The path is wrapped in quotes so that spaces in the folder or file name stay inside
            // the /select argument.
            Process.Start(new ProcessStartInfo
            {
                FileName = "explorer.exe",
                Arguments = "/select, \"" + GetCompleteFilePathToSaveProject() + "\"",
                UseShellExecute = true,
            });
        }

        /// <summary>
        /// Moves the download status back to PlacesDownloaded, the same state a cancelled download
        /// ends in.
        /// </summary>
        private void CloseBanner()
        {
            ProjectDownloadStatus = ProjectDownloadStatus.PlacesDownloaded;
        }

        /// <summary>
        /// Closes the Browse Cloud window and opens project in quantum
        /// </summary>
        private void OpenProjectFile()
        {
            // Closing first cancels any running operation. The open request then carries the full
            // path built from the current folder and file name.
            CloseWindow();

            UICommunicationEventArgs openProjectArgs = new UICommunicationEventArgs(UIContext, UICommunicationType.OpenProject, GetCompleteFilePathToSaveProject());
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(openProjectArgs);
        }

        /// <summary>
        /// Invokes download and calls the api to download artifact blob.
        /// </summary>
        private async Task DownloadProject()
        {
            // Setting DownloadingFile makes CanDownloadProject and CanBrowseLocation return false
            // for the length of the download.
            ProjectDownloadStatus = ProjectDownloadStatus.DownloadingFile;
            DownloadProgress = 0;
            ErrorString = string.Empty;
            try
            {
                // GetLatestTransferredVersion returns null when no version matches or a non-service
                // error occurs, so either case leads to the latest-version path below.
                ArtifactVersionDto latestTransferredVersion = await GetLatestTransferredVersion(SelectedArtifact);
                ArtifactDto artifactToDownload;
                if (latestTransferredVersion != null)
                {
                    Log.LogInformation("Restore last transferred | Downloading last transferred version {VersionHref} for artifact {ArtifactId}", latestTransferredVersion.VersionHref, SelectedArtifact.Id);
                    // Fetches the artifact record of that exact version through its href.
                    artifactToDownload = await artifactApiService.GetArtifactAsync(latestTransferredVersion.VersionHref, CancellationTokenSource.Token);
                }
                else
                {
                    Log.LogInformation("Restore last transferred | Downloading latest version from cloud for artifact {ArtifactId}", SelectedArtifact.Id);
                    // Without a transferred version, the artifact is requested by place id and
                    // artifact id.
                    artifactToDownload = await artifactApiService.GetArtifactAsync(SelectedProjectDownloadData.PlaceDto.Id.Value, SelectedArtifact.Id.Value, CancellationTokenSource.Token);
                }

                // Handlers are attached only for the length of this call and removed in finally,
                // so repeated downloads never stack up duplicate handlers.
                fileDownloadService.DownloadProgressChanged += FileDownloadService_DownloadProgressChanged;
                fileDownloadService.DownloadCancelled += FileDownloadService_DownloadCancelled;
                fileDownloadService.DownloadCompleted += FileDownloadService_DownloadCompleted;

                // Completion and cancellation are reported through the DownloadCompleted and
                // DownloadCancelled handlers, which set the final status. The token is read from
                // the shared source, so Abort, Close or Refresh stop this download.
                await fileDownloadService.DownloadFileAsync(artifactToDownload.ArtifactBlobReference, GetCompleteFilePathToSaveProject(), CancellationTokenSource.Token);
            }
            catch (ServiceRequestFailureException ex)
            {
                // A cancelled request returns the dialog to the list state instead of the failed
                // state.
                SetDownloadStatusAndLog(ex, ex.FailureType == ServiceRequestFailureType.TaskCancelledException);
                // ErrorString is set even for a cancelled request. TaskCancelledException has no case
                // of its own in the mapping, so it gives the unexpected-error text.
                ErrorString = GetCloudRestoreServiceErrorMessage(ex.FailureType);
            }
            catch (Exception ex)
            {
                // Any other exception marks the download as failed and leaves ErrorString empty.
                SetDownloadStatusAndLog(ex);
            }
            finally
            {
                fileDownloadService.DownloadProgressChanged -= FileDownloadService_DownloadProgressChanged;
                fileDownloadService.DownloadCancelled -= FileDownloadService_DownloadCancelled;
                fileDownloadService.DownloadCompleted -= FileDownloadService_DownloadCompleted;
            }
        }

        /// <summary>
        /// Sets download status and exception in log.
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="isTaskCanceledException"></param>
        private void SetDownloadStatusAndLog(Exception ex, bool isTaskCanceledException = false)
        {
            // A cancelled operation counts as a return to the list, not as a failure. In both
            // cases the exception is logged.
            if (isTaskCanceledException)
            {
                ProjectDownloadStatus = ProjectDownloadStatus.PlacesDownloaded;
            }
            else
            {
                ProjectDownloadStatus = ProjectDownloadStatus.FileDownloadFailed;
            }

            Log.LogError(ex, "Restore last transferred | An error occured while downloading project file from Cloud.");
        }

        //Sets status as PlacesDownloaded.
        private void FileDownloadService_DownloadCancelled(object sender, ProgressChangedEvent e)
        {
            // Raised by the download service when the transfer is cancelled. It puts the dialog
            // back in the list state.
            ProjectDownloadStatus = ProjectDownloadStatus.PlacesDownloaded;
        }

        //Sets status as FileDownloaded.
        private void FileDownloadService_DownloadCompleted(object sender, ProgressChangedEvent e)
        {
            // Raised by the download service when the file has been written. It is the only place
            // that sets FileDownloaded.
            ProjectDownloadStatus = ProjectDownloadStatus.FileDownloaded;
        }

        /// <summary>
        /// Passes the service's percentage straight to the bound progress value.
        /// </summary>
        private void FileDownloadService_DownloadProgressChanged(object sender, ProgressChangedEvent e)
        {
            DownloadProgress = e.Percentage;
        }

        /// <summary>
        /// The folder cannot be changed during a download because the target path is built from it.
        /// </summary>
        private bool CanBrowseLocation()
        {
            return (ProjectDownloadStatus != ProjectDownloadStatus.DownloadingFile);
        }

        /// <summary>
        /// Method to browse and select location
        /// after clicking on Browse or Folder Icon
        /// </summary>
        private void BrowseLocation()
        {
            // A missing starting path, or one longer than the maximum path length, is replaced
            // with the last saved location before the dialog opens.
            if (string.IsNullOrEmpty(FolderBrowserService.SelectedPath) ||
                FolderBrowserService.SelectedPath.Length > UtilityFunctions.MaxPathLength)
            {
                FolderBrowserService.SelectedPath = UtilityFunctions.GetLastSavedLocation();
            }

            // Only a successful result changes the folder. Cancelling the dialog keeps the old
            // one.
            if (FolderBrowserService.ShowDialog() == FolderBrowserCustomDialogResults.OK)
            {
                SelectedFolderPath = FolderBrowserService.SelectedPath;
            }

            // Runs whatever the result, so a file name that was already taken in the folder is
            // checked again.
            SetFileNameToSaveProject();
        }

        /// <summary>
        /// Opens View
        /// </summary>
        private void OnOpeningRestoreFromCloudWindow()
        {
            // Each opening starts at the last saved folder, not at the one used during the
            // previous session of the dialog.
            SelectedFolderPath = UtilityFunctions.GetLastSavedLocation();
            if (string.IsNullOrEmpty(SelectedFolderPath))
            {
                FolderBrowserService.SelectedPath = SelectedFolderPath;
            }

            // Must come before the fetch because FetchPlacesAsync uses the place and artifact
            // services.
            InitializeServices();

            // The list is fetched only when nothing is cached, for example on first open, after
            // logout or after a failed fetch. Otherwise the cached places are kept and only the
            // selection is cleared.
            if (Places == null || !Places.Any())
            {
                // Not awaited, so the dialog is shown while places are still loading.
                // PlaceDownloadStatus reports the progress.
                Task.Run(async () =>
                {
                    await FetchPlacesAsync();

                });
            }
            else
            {
                //Reset SelectedProjectDownloadData to handle case when user closed dialog by clicking close button.
                SelectedProjectDownloadData = null;
                // Cleared separately because clearing the place sets Artifacts to null, and that
                // leaves SelectedArtifact unchanged.
                SelectedArtifact = null;
            }

            DialogHandle handle = PrepareDialog("RestoreFromCloudView");
            ShowViewAsModalDialog(handle, languageManager.GetString(I18NStringKey.Button_Upload_RestoreFromCloud), false);
        }

        /// <summary>
        /// Creates each service only if it is missing, so services survive while the dialog is
        /// reopened and are renewed only after logout clears them.
        /// </summary>
        private void InitializeServices()
        {
            if (fileDownloadService == null)
            {
                fileDownloadService = CommonServicesContainer.GetFileDownloadService();
            }

            if (artifactApiService == null)
            {
                artifactApiService = TelsaTraContainer.GetArtifactApiService();
            }

            if (placeApiService == null)
            {
                placeApiService = TelsaTraContainer.GetPlaceApiService();
            }
        }

        /// <summary>
        /// Fetches all places
        /// </summary>
        internal async Task FetchPlacesAsync()
        {
            // Cancels and discards any earlier fetch or download, so the source read below is
            // always a fresh one.
            CancelCurrentOperation();
            PlaceDownloadStatus = ProjectDownloadStatus.DownloadingPlaces;
            // A local copy lets every task of this fetch keep checking the same source even if the
            // shared field is later replaced.
            CancellationTokenSource tokenSource = CancellationTokenSource;
            try
            {
                SelectedProjectDownloadData = null;
                // Cleared separately because clearing the place does not clear the artifact.
                SelectedArtifact = null;

                // A new list and a new filtered view are made each time. Late results from an
                // earlier fetch could only land in the old list.
                Places = new ThreadSafeObservableCollection<ProjectDownloadData>();
                FilteredPlaces = new FilteredCollection<ProjectDownloadData>(FilterPlaces, SortArtifactsByDate, Places);

                // One task per place. They run in parallel and each adds its own row to Places
                // when it finishes.
                List<Task> allTask = new List<Task>();
                await Task.Run(async () =>
                {
                    // Runs on a thread-pool thread, so the place call and the start of the
                    // per-place tasks stay off the UI thread.
                    var placeDtos = await placeApiService.GetAllPlacesAsync(tokenSource.Token);
                    foreach (var place in placeDtos)
                    {
                        allTask.Add(Task.Run(async () =>
                        {
                            await FetchAllArtifactsOfPlace(place, tokenSource);
                        }
                        ));
                    }
                    // Waits for all per-place tasks through the project's WaitAll helper, which is
                    // given the token source.
                    await UtilityFunctions.WaitAll(allTask.ToArray(), tokenSource);
                });

                // Reports PlacesDownloaded only if this fetch was not cancelled while running. A
                // cancelled fetch leaves the status at DownloadingPlaces.
                if (tokenSource != null && !tokenSource.IsCancellationRequested)
                {
                    PlaceDownloadStatus = ProjectDownloadStatus.PlacesDownloaded;
                }
            }
            catch (ServiceRequestFailureException ex)
            {
                // Service failures set a user message, while other errors are only logged. Both
                // mark the fetch as failed and set Places to null, so the next open fetches again.
                ErrorString = GetCloudRestoreServiceErrorMessage(ex.FailureType);
                CancelCurrentOperation();
                PlaceDownloadStatus = ProjectDownloadStatus.PlacesDownloadFailed;
                Places = null;
            }
            catch (Exception ex)
            {
                CancelCurrentOperation();
                PlaceDownloadStatus = ProjectDownloadStatus.PlacesDownloadFailed;
                Places = null;
                Log.LogError(ex, "Restore last transferred | An error occured while fetching projects from Cloud.");
            }
        }

        /// <summary>
        /// Fetches artifacts of a place.
        /// Filters the artifacts to download and adds into places.
        /// </summary>
        /// <param name="place"></param>
        /// <returns></returns>
        private async Task FetchAllArtifactsOfPlace(PlaceDto place, CancellationTokenSource tokenSource)
        {
            // Loads one place's artifacts and adds a row only when at least one is usable. Any
            // exception is logged and swallowed, so one failing place does not stop the others.
            try
            {
                // Keeps artifacts that are project databases, have a completed upload, and have a
                // transferred version. The Where is deferred, so Any and ToList below each run
                // this test, including the version lookup.
                IEnumerable<ArtifactDto> artifacts = (await artifactApiService.GetAllArtifactsOfPlace(place.Id.Value, tokenSource.Token)).Where(artifact =>
                                                                                                                              artifact.ArtifactType == ArtifactType.ProjectDatabase.ToString() &&
                                                                                                                              artifact.FileUploadStatus == FileUploadStatus.FileUploaded
                                                                                                                              && GetLatestTransferredVersion(artifact).Result != null);
                // Places with no matching artifact are left out of the list. This also means
                // ArtifactsDto is never empty for any row in Places.
                if (!artifacts.Any())
                {
                    Log.LogInformation("Restore last transferred | No Project Database Artifact with transferred version found for Place {PlaceId} : {PlaceName}", place.Id.Value, place.Name);
                    return;
                }

                // Skips the add when logout has cleared the list or this fetch was cancelled, so
                // stale results are not shown.
                if (Places != null && !tokenSource.IsCancellationRequested)
                {
                    Places.Add(new ProjectDownloadData
                    {
                        PlaceDto = place,
                        ArtifactsDto = artifacts.ToList(),
                    });
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Restore last transferred | An error occured while fetching all artifacts of Place:{PlaceId}.",
                                         place.Id);
            }
        }

        /// <summary>
        /// Pages through the artifact's versions, 10 at a time, until it finds a match or the pages
        /// run out. Example: with 25 versions and the first match at the 14th, page one has no
        /// match, page two returns it, and page three is never requested.
        /// </summary>
        private async Task<ArtifactVersionDto> GetLatestTransferredVersion(ArtifactDto artifact)
        {
            ArtifactVersionDto lastTransferredVersion = null;
            try
            {
                // A null token asks for the first page. Each response gives the token for the next
                // page.
                string continuationToken = null;
                do
                {
                    ArtifactVersionParameters query = new ArtifactVersionParameters()
                    {
                        PlaceId = artifact.PlaceId,
                        ArtifactId = artifact.Id.Value,
                        ContinuationToken = continuationToken,
                        PageSize = pageSize
                    };

                    // Uses the shared cancellation source, not the token passed to the caller, so
                    // Abort, Close and Refresh also stop these lookups.
                    PagedDTO<ArtifactVersionDto> pagedDTO = await artifactApiService.GetAllArtifactVersions(query, CancellationTokenSource.Token);
                    continuationToken = pagedDTO.ContinuationToken;

                    List<ArtifactVersionDto> latestArtifactVersion = pagedDTO.Items;

                    // A version matches when it has no tags at all, or when its Milestone tag
                    // equals the description of VersionOperationTypes.Transferred. The first
                    // match on a page is taken.
                    lastTransferredVersion = latestArtifactVersion.FirstOrDefault(x => x.ArtifactTags == null || (x.ArtifactTags.ContainsKey("Milestone") && x.ArtifactTags["Milestone"] == VersionOperationTypes.Transferred.GetDescription()));
                } while (lastTransferredVersion == null && !string.IsNullOrWhiteSpace(continuationToken));
            }
            catch (ServiceRequestFailureException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Other errors are logged and the method returns whatever was found so far, which is
                // null when no page matched.
                Log.LogError(ex, "Restore last transferred | An error occurred while fetching artifact version for artifact {ArtifactName} due to exception : {ExceptionMessage} ", artifact.Name, ex.Message);
            }

            return lastTransferredVersion;
        }

        /// <summary>
        /// Sorts places newest first by the modified date of each place's first artifact.
        /// FetchAllArtifactsOfPlace makes sure every place has at least one artifact.
        /// </summary>
        private void SortArtifactsByDate(List<ProjectDownloadData> artifactsCollectionToSort)
        {
            artifactsCollectionToSort.Sort((x, y) =>
            {
                // The arguments are swapped (y before x) so the order is descending.
                // Nullable.Compare ranks null below any date, so places without a date end up
                // last.
                return Nullable.Compare(y.ArtifactsDto.FirstOrDefault().ModifiedDate, x.ArtifactsDto.FirstOrDefault().ModifiedDate);
            });
        }

        /// <summary>
        /// Stops any fetch or download before closing the popup.
        /// </summary>
        private void CloseWindow()
        {
            CancelCurrentOperation();

            //Close dialog
            ClosePopupView("RestoreFromCloudView");
        }

        /// <summary>
        /// Cancels, disposes and drops the shared source. Calling it again when nothing is running
        /// does nothing, and the next read of CancellationTokenSource creates a new one.
        /// </summary>
        private void CancelCurrentOperation()
        {
            lock (cancellationTokenSourceLock)
            {
                if (cancellationTokenSource != null)
                {
                    if (cancellationTokenSource.Token.CanBeCanceled)
                    {
                        cancellationTokenSource.Cancel();
                    }
                    cancellationTokenSource.Dispose();
                    // Setting the field to null lets the property create a fresh source for the next
                    // operation.
                    cancellationTokenSource = null;
                }
            }
        }

        /// <summary>
        /// Prepare file name to save project.
        /// </summary>
        private void SetFileNameToSaveProject()
        {
            // Cleared first so the name stays null when no place is selected.
            FileNameToSaveProject = null;
            if (SelectedProjectDownloadData != null)
            {
                // Uses the selected artifact's name as the base file name.
                string baseFileName = SelectedArtifact.Name;
                if (string.IsNullOrWhiteSpace(baseFileName))
                {
                    // A blank artifact name falls back to the place name followed by the
                    // configured save extension.
                    baseFileName = string.Format("{0}{1}", SelectedProjectDownloadData.PlaceDto.Name, GulliverConfiguration.Instance.SaveFileExtension);
                }
                // FileManager is asked for the next available name based on this one in the target
                // folder.
                FileNameToSaveProject = FileManager.GetNextAvailableFileName(baseFileName, SelectedFolderPath);
            }
        }

        /// <summary>
        /// Full target path used by the download, Open and Show in Folder, so all three act on the
        /// same file.
        /// </summary>
        private string GetCompleteFilePathToSaveProject()
        {
            return Path.Combine(SelectedFolderPath, FileNameToSaveProject);
        }

        /// <summary>
        /// Turns a service failure type into localised text for ErrorString. Any failure type not
        /// listed gets the unexpected-error text.
        /// </summary>
        private static string GetCloudRestoreServiceErrorMessage(ServiceRequestFailureType failureType)
        {
            string message = string.Empty;
            switch (failureType)
            {
                // No connection and gateway timeout both show the check-internet message.
                case ServiceRequestFailureType.InternetNotAvailable:
                case ServiceRequestFailureType.TimeOutException:
                    message = languageManager.GetString(I18NStringKey.Button_Upload_RestoreFromCloud_CheckInternet);
                    break;
                // Request timeout and server down share the timeout message.
                case ServiceRequestFailureType.RequestTimedOut:
                case ServiceRequestFailureType.NotResponding:
                    message = languageManager.GetString(I18NStringKey.Button_Upload_RestoreFromCloud_RequestTimeout);
                    break;
                case ServiceRequestFailureType.Unauthorized:
                    message = languageManager.GetString(I18NStringKey.Button_Upload_RestoreFromCloud_CheckCredentials);
                    break;
                default:
                    message = languageManager.GetString(I18NStringKey.Button_Upload_RestoreFromCloud_UnexpectedError);
                    break;
            }

            return message;
        }

        /// <summary>
        /// Filters places based on Search place name
        /// </summary>
        /// <param name="place"></param>
        /// <returns></returns>
        private bool FilterPlaces(ProjectDownloadData place)
        {
            // A blank search matches every place. Otherwise the match is a case-insensitive
            // substring test. For example, "ab" matches "Lab House".
            bool placeMatchFilter = true;

            if (!string.IsNullOrWhiteSpace(SearchPlaceText))
            {
                // Both sides are upper-cased before the Contains test. A place with a null name
                // never matches a non-blank search.
                placeMatchFilter = place.PlaceDto.Name != null && place.PlaceDto.Name.ToUpper().Contains(SearchPlaceText.ToUpper());
            }

            return placeMatchFilter;
        }
        #endregion
    }
}
