/*
 * Drives a modal dialog that builds a package from the open project and uploads it to the
 * configured on-premises server, linking the project to a place on that server. Each opening
 * resets the dialog, checks the configuration URLs and whether the server can be reached, then
 * restores the project's place link from local-package or cloud metadata. The create command runs
 * CreateAndUploadPackageAsync through the work sequencer on a background thread. Creator step
 * callbacks and uploader events move their updates onto the UI thread. PackageCreationProgress is
 * the one state behind command enablement, the retry button and the completion flags, and every
 * run ends by publishing an upload-completed event, deleting the temporary folder whose path came
 * back, and re-enabling the UI.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Common.Utility;
using Belridor.Gulliver.QuantumResi.Main.OnPrem;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.PCDesigner.OnPremSupport;
using Belridor.PCDesigner.OnPremSupport.OnPremExports.OnPremServerDTOs;
using Microsoft.Extensions.Logging;
using System.Windows.Input;
using System.Windows.Threading;

namespace Belridor.Gulliver.QuantumResi.Main
{
    [BelridorLogging]
    public class OnPremPackageUploadViewModel : OnPremViewModelBase
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        /// <summary>
        /// Used only to push CreateAndUploadPackageAsync off the UI thread; injected once and never
        /// replaced.
        /// </summary>
        private IWorkSequencer workSequencer;
        /// <summary>
        /// Backing field for the dialog's state machine; write it through the property so the
        /// dependent flags and commands are re-evaluated.
        /// </summary>
        private OnPremPackageModalProgress packageCreationProgress;
        private string packageCreationStatusMessage;
        private string uploadStatusMessage;
        /// <summary>
        /// Recreated for each run in PrepareForPackageCreation and disposed and nulled in
        /// CleanupAfterPackageCreation, so it is null between runs.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        private OnPremPlaceDto selectedPlace;
        private ObservableCollection<OnPremPlaceDto> places;
        private bool useExistingPlace;
        private bool isServerReachable;
        /// <summary>
        /// While true, CanCreatePackage returns false, so packaging cannot start before place
        /// linking has finished.
        /// </summary>
        private bool isInitializingPlaceSelection;

        public OnPremPackageUploadViewModel(IWorkSequencer workSequencer)
        {
            this.workSequencer = workSequencer;
            // Starts true, as ResetDialogState also sets it, so unreachable-server content appears
            // only after CheckIsServerReachableAsync has returned false.
            isServerReachable = true;
        }

        #region Properties

        /// <summary>
        /// The package creation progress.
        /// </summary>
        public OnPremPackageModalProgress PackageCreationProgress
        {
            get { return packageCreationProgress; }
            set
            {
                packageCreationProgress = value;
                // ProcessComplete, IsPackageCreationComplete, ShowRetryButton and both commands
                // all derive from this value, so each change re-raises them together; dropping one
                // of these lines would leave that button or flag stale.
                RaisePropertyChangedEventAsync(nameof(PackageCreationProgress), DispatcherPriority.Send);
                RaiseCanExecuteChanged(CreatePackageCommand);
                RaiseCanExecuteChanged(RetryCommand);
                RaisePropertyChangedEventAsync(nameof(ProcessComplete), DispatcherPriority.Send);
                RaisePropertyChangedEventAsync(nameof(IsPackageCreationComplete), DispatcherPriority.Send);
                RaisePropertyChangedEventAsync(nameof(ShowRetryButton), DispatcherPriority.Send);
            }
        }

        /// <summary>
        /// The package creation status message.
        /// </summary>
        public string PackageCreationStatusMessage
        {
            get { return packageCreationStatusMessage; }
            set
            {
                packageCreationStatusMessage = value;
                RaisePropertyChangedEventAsync(nameof(PackageCreationStatusMessage), DispatcherPriority.Send);
            }
        }

        /// <summary>
        /// The upload status message.
        /// </summary>
        public string UploadStatusMessage
        {
            get { return uploadStatusMessage; }
            set
            {
                uploadStatusMessage = value;
                RaisePropertyChangedEventAsync(nameof(UploadStatusMessage), DispatcherPriority.Send);
            }
        }

        /// <summary>
        /// Flag to control visibility of Places ComboBox when creating a new Place or using existing one
        /// </summary>
        public bool UseExistingPlace
        {
            get { return useExistingPlace; }
            set
            {
                useExistingPlace = value;
                RaisePropertyChangedEventAsync(nameof(UseExistingPlace), DispatcherPriority.Send);
                // True starts a fire-and-forget load of the server's places, whose exceptions
                // LoadPlacesAsync catches itself. False empties the list and clears the selection,
                // which makes PlaceExistsOnServer false.
                if (value)
                {
                    // Not awaited, so the setter returns before the list fills; callers that need
                    // the list first await LoadPlacesAsync themselves, as
                    // InitializePlaceSelectionAsync does.
                    _ = LoadPlacesAsync();
                    return;
                }
                Places.Clear();
                SelectedPlace = null;
            }
        }

        /// <summary>
        /// Check whether the place is synchronized with the server
        /// </summary>
        public bool PlaceExistsOnServer
        {
            get
            {
                // A place counts as existing when its Xid is in the loaded list, or once an upload
                // has finished, because a newly generated place is created by that upload before
                // any reload can list it. For example, a generated Xid after a successful upload
                // gives true even while Places lacks it.
                var placeId = SelectedPlace?.Xid;
                return !string.IsNullOrEmpty(placeId) &&
                       (Places.Any(p => p.Xid == placeId) || PackageCreationProgress == OnPremPackageModalProgress.FinishedCreatingAndUploading);
            }
        }

        public OnPremPlaceDto SelectedPlace
        {
            get { return selectedPlace; }
            set
            {
                selectedPlace = value;
                RaisePropertyChangedEventAsync(nameof(SelectedPlace), DispatcherPriority.Send);
            }
        }

        public ObservableCollection<OnPremPlaceDto> Places
        {
            // Created on first access so callers can Clear or Add without null checks; Clear and
            // Add notify through the collection itself, while the setter raises a change only when
            // the whole collection is replaced.
            get { return places ?? (places = new ObservableCollection<OnPremPlaceDto>()); }
            set
            {
                places = value;
                RaisePropertyChangedEventAsync(nameof(Places), DispatcherPriority.Send);
            }
        }

        /// <summary>
        /// Check if the upload process is complete.
        /// Enables or disables buttons in the UI.
        /// </summary>
        public bool ProcessComplete
        {
            get
            {
                // True only for the three end states, success and either error, so the UI treats a
                // failed run as finished too; any unlisted value falls to false.
                switch (PackageCreationProgress)
                {
                    case OnPremPackageModalProgress.NotStarted:
                        return false;
                    case OnPremPackageModalProgress.CreatingPackage:
                        return false;
                    case OnPremPackageModalProgress.ErrorCreatingPackage:
                        return true;
                    case OnPremPackageModalProgress.UploadingPackage:
                        return false;
                    case OnPremPackageModalProgress.ErrorUploadingPackage:
                        return true;
                    case OnPremPackageModalProgress.FinishedCreatingAndUploading:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Flags to check if package creation is complete and to show the retry button.
        /// </summary>
        public bool IsPackageCreationComplete =>
            PackageCreationProgress == OnPremPackageModalProgress.UploadingPackage ||
            PackageCreationProgress == OnPremPackageModalProgress.FinishedCreatingAndUploading;

        /// <summary>
        /// Matches CanRetry exactly, so the retry button is visible precisely when its command can
        /// run.
        /// </summary>
        public bool ShowRetryButton =>
            PackageCreationProgress == OnPremPackageModalProgress.ErrorCreatingPackage ||
            PackageCreationProgress == OnPremPackageModalProgress.ErrorUploadingPackage;

        public bool IsServerReachable
        {
            get => isServerReachable;
            set
            {
                isServerReachable = value;
                RaisePropertyChangedEventAsync(nameof(IsServerReachable), DispatcherPriority.Send);
            }
        }

        /// <summary>
        /// The private setter raises no change for itself; it only makes CreatePackageCommand
        /// re-query CanCreatePackage.
        /// </summary>
        public bool IsInitializingPlaceSelection
        {
            get => isInitializingPlaceSelection;
            private set
            {
                isInitializingPlaceSelection = value;
                RaiseCanExecuteChanged(CreatePackageCommand);
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Command to create the on-premises package.
        /// </summary>
        public ICommand CreatePackageCommand { get; private set; }

        /// <summary>
        /// Command to retry the package creation process.
        /// </summary>
        public ICommand RetryCommand { get; private set; }

        /// <summary>
        /// Command to navigate to the configure on-prem server screen in settings.
        /// </summary>
        public ICommand ConfigureCommand { get; private set; }

        #endregion

        #region Methods for commands

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            // The setters call RaiseCanExecuteChanged to re-evaluate these predicates;
            // ConfigureCommand has none and is always enabled.
            CreatePackageCommand = new DelegateCommand<object>(CreatePackage, CanCreatePackage);
            RetryCommand = new DelegateCommand<object>(Retry, CanRetry);
            ConfigureCommand = new DelegateCommand<object>(ConfigureServer);
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // OnOpenDialog runs on every open event, so the dialog state is reset for each opening
            // rather than once per view model.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnOpenDialog, UICommunicationType.OpenOnPremPackageDialog);

            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnCloseProject, UICommunicationType.CloseProject);
        }

        private void OnCloseProject(UICommunicationEventArgs args)
        {
            // Closing a project drops only the in-memory selection; stored integration details are
            // left as they are.
            SelectedPlace = null;
        }

        public void ResetPlaceDetails()
        {
            // The stored link is deleted first, so the next upload without a selection generates a
            // fresh place XID in EnsureIntegrationDetailsAndPlace.
            OnPremIntegrationDetails.Delete();
            UseExistingPlace = false;
            Places.Clear();
            SelectedPlace = null;
        }
        /// <summary>
        /// Navigates to the configure on-prem server screen in settings.
        /// </summary>
        private void ConfigureServer(object parameter)
        {
            try
            {
                // The package popup closes before the configuration dialog opens, so the two are
                // not shown together; any failure is logged and not rethrown.
                ClosePopupView("OnPremPackageDialog");
                var validator = InstanceContainer.Get<IOnPremConfigurationValidator>();
                validator.OpenConfigureOnPremDialog();
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Error opening Configure OnPrem Server dialog");
            }
        }

        /// <summary>
        /// Async void handler, so its steps run in a fixed order: reset, URL validation,
        /// reachability, then place linking. Invalid URLs return before
        /// IsInitializingPlaceSelection is set.
        /// </summary>
        private async void OnOpenDialog(UICommunicationEventArgs args)
        {
            ResetDialogState();

            if (!ValidateConfigurationURLs())
            {
                return;
            }
            // Set before the first await so creation stays blocked during the network calls; the
            // finally clears it when the server is unreachable or linking throws.
            IsInitializingPlaceSelection = true;
            try
            {
                IsServerReachable = await CheckIsServerReachableAsync();
                if (!IsServerReachable) return;
                
                await InitializePlaceSelectionAsync();
            }
            finally
            {
                IsInitializingPlaceSelection = false;
            }
        }

        private void ResetDialogState()
        {
            PackageCreationProgress = OnPremPackageModalProgress.NotStarted;
            // Both status lines start with the same ready text until a run replaces them.
            PackageCreationStatusMessage = languageManager.GetString(I18NStringKey.ReadyToCreatePackage);
            UploadStatusMessage = languageManager.GetString(I18NStringKey.ReadyToCreatePackage);
            ErrorMessage = string.Empty;
            IsServerReachable = true;
        }

        private async Task InitializePlaceSelectionAsync()
        {
            try
            {
                // Local or cloud metadata is written into the integration details first, so the
                // Fetch below reads the freshest place XID.
                await LoadAndUpdatePlaceXidMetadata();

                string placeXidFromDb = OnPremIntegrationDetails.Fetch()?.PlaceXID;

                // A null result means the stored XID, which may itself be null, names no valid
                // target place; the link is then reset.
                var matchingPlaceOnServer = await OnPremUtility.GetLinkedOnPremPlace(placeXidFromDb);
                if (matchingPlaceOnServer != null)
                {
                    // The list is filled before selecting so the matching place is present when
                    // UseExistingPlace is switched on below.
                    if (!Places.Any())
                    {
                        await LoadPlacesAsync();
                    }
                    Log.LogInformation("Place found on server: {PlaceName} ({PlaceXID})", matchingPlaceOnServer.Name, matchingPlaceOnServer.Xid);
                    SelectedPlace = matchingPlaceOnServer;
                    UseExistingPlace = true;
                }
                else
                {
                    Log.LogWarning("Place with XID {PlaceXID} is not a valid target for this project any more - resetting", placeXidFromDb);
                    ResetPlaceDetails();
                }
                // PlaceExistsOnServer is computed and never raises its own change, so it is
                // re-raised once selection and list have settled.
                RaisePropertyChangedEventAsync(nameof(PlaceExistsOnServer), DispatcherPriority.Send);

            }
            catch (ServiceRequestFailureException ex) when (ex.StatusCode == HttpStatusCode.Unauthorized)
            {
                Log.LogError(ex, "Unauthorized: invalid API key when initializing place selection.");
                ErrorMessage = languageManager.GetString(I18NStringKey.InvalidAPIKeyMessage);
                ShowConfigureButton = true;
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Error when initializing place selection: {Message}", ex.Message);
                ErrorMessage = languageManager.GetString(I18NStringKey.GenericError);
            }
        }
        /// <summary>
        /// An open local package is preferred over the cloud lookup; with neither a package path
        /// nor a place id, or an empty result, the stored details are left unchanged.
        /// </summary>
        private static async Task LoadAndUpdatePlaceXidMetadata()
        {
            string placeXidMetadata;

            string openLocalPackagePath = PlaceXidHelper.GetOpenLocalPlacePackagePath();
            if (openLocalPackagePath != null)
            {
                placeXidMetadata = PlaceXidHelper.TryGetFromLocalPackage(openLocalPackagePath);
            }
            else
            {
                var placeId = Project.Fetch().PlaceIntegrationDetails?.PlaceId;
                // A null place id skips the cloud call entirely.
                placeXidMetadata = placeId.HasValue
                    ? await PlaceXidHelper.TryGetFromCloudAsync(placeId.Value, true)
                    : null;
            }

            if (!string.IsNullOrEmpty(placeXidMetadata))
            {
                UpdateOnPremIntegrationDetails(placeXidMetadata);
            }
        }

        private static void UpdateOnPremIntegrationDetails(string placeXidMetadata)
        {
            // An existing record is reused so its other fields carry over; only PlaceXID is
            // replaced.
            var onPremDetails = OnPremIntegrationDetails.Fetch() ?? new OnPremIntegrationDetails();
            onPremDetails.PlaceXID = placeXidMetadata;

            // The stored record is deleted before the modified copy is written.
            OnPremIntegrationDetails.Delete();
            onPremDetails.Write();

            Log.LogInformation("OnPrem | Updated OnPremIntegrationDetails with PlaceXid: {PlaceXid}", placeXidMetadata);
        }

        /// <summary>
        /// Validates whether the package creation can be initiated based on the current state of the package creation process.
        /// </summary>
        /// <param name="arg">An argument that is not used in this method.</param>
        /// <returns>
        /// Returns <c>true</c> if the package creation is not in progress and not completed; otherwise, returns <c>false</c>.
        /// </returns>
        private bool CanCreatePackage(object arg)
        {
            // Creation is allowed in NotStarted and both error states, and blocked while
            // initializing, while running and after success.
            return !IsInitializingPlaceSelection &&
                   PackageCreationProgress != OnPremPackageModalProgress.CreatingPackage && 
                   PackageCreationProgress != OnPremPackageModalProgress.UploadingPackage && 
                   PackageCreationProgress != OnPremPackageModalProgress.FinishedCreatingAndUploading;
        }

        /// <summary>
        /// Retry creating and uploading package
        /// </summary>
        private bool CanRetry(object arg)
        {
            return PackageCreationProgress == OnPremPackageModalProgress.ErrorCreatingPackage ||
                   PackageCreationProgress == OnPremPackageModalProgress.ErrorUploadingPackage;
        }

        /// <summary>
        /// Handles the Retry command from the UI to retry creation and upload.
        /// Resets progress and re-invokes package creation without reinitializing dialog state.
        /// </summary>
        /// <param name="parameter">Command parameter (unused).</param>
        private void Retry(object parameter)
        {
            // Retry does not rerun the reachability check or place linking; it clears the previous
            // outcome and starts a new run with the current selection.
            PackageCreationProgress = OnPremPackageModalProgress.NotStarted;
            PackageCreationStatusMessage = languageManager.GetString(I18NStringKey.ReadyToCreatePackage);
            UploadStatusMessage = languageManager.GetString(I18NStringKey.ReadyToCreatePackage);
            
            ErrorMessage = string.Empty;
            CreatePackage(parameter);
        }

        /// <summary>
        /// Creates an on-premises package and uploads it to a designated directory.
        /// This method handles the complete lifecycle of package creation including preparation,
        /// execution, error handling, and cleanup operations.
        /// </summary>
        /// <param name="parameter">Optional parameter passed from the UI command.</param>
        /// <remarks>
        /// This method performs the following operations:
        /// 1. Prepares the UI state and progress tracking
        /// 2. Creates the package in a background thread
        /// 3. Handles unauthorized access and general exceptions
        /// 4. Updates the UI with progress and results
        /// 5. Performs cleanup operations regardless of success or failure
        /// </remarks>
        private async void CreatePackage(object parameter)
        {
            Log.LogInformation("Starting package creation and upload");

            PrepareForPackageCreation();

            // Assigned inside the background lambda and stays empty unless
            // CreateAndUploadPackageAsync returns.
            string packagePath = string.Empty;
            try
            {
                // A chosen place's Xid and name are synced first; with no selection, a new place is
                // generated later in EnsureIntegrationDetailsAndPlace.
                if (SelectedPlace != null)
                {
                    await OnPremUtility.SyncDetailsOnUploadAsync(SelectedPlace.Xid, SelectedPlace.Name);
                }

                // Use work sequencer for background execution
                await workSequencer.ScheduleBackgroundWork(async () =>
                {
                    packagePath = await CreateAndUploadPackageAsync();
                });
            }            
            catch (Exception ex)
            {
                // Catches whatever CreateAndUploadPackageAsync does not handle itself, and
                // HandleUnexpectedError reports it as a creation error whatever stage it came
                // from.
                await HandleUnexpectedError(ex);
            }
            finally
            {
                // Runs after success and after errors alike, so the UI is re-enabled either way.
                CleanupAfterPackageCreation(packagePath);
            }

            Log.LogInformation("Package creation and upload completed");
        }

        /// <summary>
        /// Prepares the application state for package creation by disabling UI elements and
        /// initializing progress tracking with status messages.
        /// </summary>
        private void PrepareForPackageCreation()
        {
            DisableUI();
            // CreatingPackage makes CanCreatePackage and CanRetry false, so neither command can
            // start a second run meanwhile.
            PackageCreationProgress = OnPremPackageModalProgress.CreatingPackage;
            PackageCreationStatusMessage = languageManager.GetString(I18NStringKey.PackageCreationStatusProgress);
            UploadStatusMessage = languageManager.GetString(I18NStringKey.ReadyToCreatePackage);
            ErrorMessage = string.Empty;
            ShowConfigureButton = false;

            // Initialize cancellation token source
            cancellationTokenSource?.Dispose();
            cancellationTokenSource = new CancellationTokenSource();
        }

        /// <summary>
        /// Creates and uploads the on-premises package by orchestrating the entire package creation process.
        /// This method prepares folders, integration details, invokes package creator, and
        /// handles various error scenarios including unauthorized access.
        /// </summary>
        /// <returns>The path to the created package folder or empty string if creation failed.</returns>
        private async Task<string> CreateAndUploadPackageAsync()
        {
            // The folder is made before any server work; its path is returned even after a handled
            // 401, so the caller's cleanup can delete it.
            var packagePath = PreparePackageFolder();
            Log.LogInformation("Package folder prepared: {PackagePath}", packagePath);

            var packageCreator = new OnPremPackageCreator(OnPremSupportContainer.GetService<IOnPremSupportLogger>());
            var uploader = OnPremSupportContainer.GetService<IOnPremPackageUploader>();
            // Subscribed before the creator runs so no upload event is missed; the finally
            // detaches the handlers even when an exception escapes.
            SubscribeToUploaderEvents(uploader);

            try
            {
                // Runs on the background thread; writes the integration details and requests a
                // project save before the package is built.
                string placeXidMetadata = EnsureIntegrationDetailsAndPlace();
                Log.LogInformation("Using place XID: {PlaceXID}", placeXidMetadata);

                // Create package
                var result = await packageCreator.CreatePackage(
                    packagePath,
                    placeXidMetadata,
                    uploader,
                    OnPremPackageCreationProgress);

                await UpdateUIWithPackageResult(result);
            }
            catch (ServiceRequestFailureException ex) when (ex.StatusCode == HttpStatusCode.Unauthorized)
            {
                Log.LogError(ex, "Unauthorized: invalid API key when initializing place selection.");
                // A rejected API key is shown as an upload error, which enables retry, and the
                // configure button lets the user fix the key.
                PackageCreationProgress = OnPremPackageModalProgress.ErrorUploadingPackage;
                ErrorMessage = languageManager.GetString(I18NStringKey.InvalidAPIKeyMessage);
                ShowConfigureButton = true;
                PublishUploadCompletionEvent(false);
            }
            finally
            {
                UnsubscribeFromUploaderEvents(uploader);
                // Re-raised after every run because a successful upload changes the result of
                // PlaceExistsOnServer.
                RaisePropertyChangedEvent(nameof(PlaceExistsOnServer));
            }

            return packagePath;
        }

        /// <summary>
        /// Ensures integration details are properly configured before package creation.
        /// Creates a new place XID if needed or uses the selected place XID.
        /// </summary>
        private string EnsureIntegrationDetailsAndPlace()
        {
            Log.LogInformation("Creating or updating integration details and selected place");

            // Get or create integration details
            var integrationDetails = OnPremIntegrationDetails.Fetch();
            // With no stored record, a new one is created and written below.
            if (integrationDetails == null)
            {
                integrationDetails = new OnPremIntegrationDetails();
            }

            // If no place is selected, generate new XID
            if (SelectedPlace == null)
            {
                Log.LogInformation("No place selected, generating new place XID");
                // A new place XID is generated, and SelectedPlace becomes a DTO carrying it and
                // the project name, so later checks and retries use this place.
                integrationDetails.GeneratePlaceXID();
                SelectedPlace = new OnPremPlaceDto
                {
                    Xid = integrationDetails.PlaceXID,
                    Name = Project.Fetch().Name
                };
            }
            else
            {
                Log.LogInformation("Using existing selected place with XID: {PlaceXID}", SelectedPlace.Xid);
                integrationDetails.PlaceXID = SelectedPlace.Xid;
            }

            // Written before the package is created, so the XID handed to the creator matches the
            // stored link.
            integrationDetails.Write();

            // The save request is published on the UI thread and not awaited; packaging continues
            // without waiting for it.
            RunOnUIThread(() =>
            {
                var projectSaveArgs = new UICommunicationEventArgs(UICommunicationType.SaveProject, VersionOperationTypes.Save);
                EventMessenger.PublishUICommunicationEvent(projectSaveArgs);
            });

            // Returns the stored XID, either newly generated or taken from the selection.
            return integrationDetails.PlaceXID;
        }

        /// <summary>
        /// Updates the UI based on package creation result.
        /// </summary>
        private async Task UpdateUIWithPackageResult(OnPremPackageCreateResult result)
        {
            await RunOnUIThreadAsync(() =>
            {
                if (result.IsSuccess)
                {
                    Log.LogInformation("Package created and uploaded successfully");
                    PackageCreationProgress = OnPremPackageModalProgress.FinishedCreatingAndUploading;
                    PackageCreationStatusMessage = languageManager.GetString(I18NStringKey.SuccessfulUploadStatusProgress);
                    UploadStatusMessage = languageManager.GetString(I18NStringKey.PackageCreationSuccessStatusMessage);
                    
                    // After success, switching to existing-place mode reloads the server list so
                    // the new place can appear; the check avoids a reload when already in that
                    // mode.
                    if (!UseExistingPlace)
                    {
                        UseExistingPlace = true;
                    }
                    
                    PublishUploadCompletionEvent(true);
                }
                else
                {
                    Log.LogError("Package creation failed at {FailedStep}: {ErrorMessage}",
                        result.FailedStep, result.ErrorMessage);

                    // Only UploadPackage maps to ErrorUploadingPackage; every other failed
                    // step maps to ErrorCreatingPackage, and both show the retry button.
                    PackageCreationProgress = result.FailedStep == OnPremPackageCreationStep.UploadPackage
                        ? OnPremPackageModalProgress.ErrorUploadingPackage
                        : OnPremPackageModalProgress.ErrorCreatingPackage;

                    // Falls back to fixed text when the result carries no message.
                    ErrorMessage = result.ErrorMessage ?? "Package creation failed";
                    PublishUploadCompletionEvent(false);
                }
            });
        }

        /// <summary>
        /// Handle any unexpected errors that occur during the package creation process.
        /// </summary>
        private async Task HandleUnexpectedError(Exception ex)
        {
            Log.LogError(ex, "Unexpected error during package creation: {Message}", ex.Message);
            await RunOnUIThreadAsync(() =>
            {
                // Unexpected errors are always reported as creation errors, showing the
                // exception's own message.
                PackageCreationProgress = OnPremPackageModalProgress.ErrorCreatingPackage;
                ErrorMessage = ex.Message;
                PublishUploadCompletionEvent(false);
            });
        }

        /// <summary>
        /// Performs cleanup operations after package creation completes or fails.
        /// </summary>
        private void CleanupAfterPackageCreation(string packagePath)
        {
            Log.LogInformation("Cleaning up after package creation");

            // Final cleanup of temp folder if not already cleaned up
            if (!string.IsNullOrEmpty(packagePath))
            {
                // An empty path means no folder path came back, so nothing is deleted.
                TryCleanupPackageFolder(packagePath);
            }

            // Dispose cancellation token source
            cancellationTokenSource?.Dispose();
            cancellationTokenSource = null;

            // The UI is re-enabled last, after the folder and token source are released.
            EnableUI();
        }

        /// <summary>
        /// Subscribes to file uploader events to track upload progress and completion.
        /// </summary>
        /// <param name="uploader">The file uploader instance to subscribe to.</param>
        private void SubscribeToUploaderEvents(IOnPremPackageUploader uploader)
        {
            uploader.UploadProgressChanged += OnFileUploadProgressChanged;
            uploader.UploadCompleted += OnFileUploadCompleted;
            uploader.UploadCancelled += OnFileUploadCancelled;
        }

        /// <summary>
        /// Unsubscribes from file uploader events to prevent memory leaks and unwanted event handling.
        /// </summary>
        /// <param name="uploader">The file uploader instance to unsubscribe from.</param>
        private void UnsubscribeFromUploaderEvents(IOnPremPackageUploader uploader)
        {
            uploader.UploadProgressChanged -= OnFileUploadProgressChanged;
            uploader.UploadCompleted -= OnFileUploadCompleted;
            uploader.UploadCancelled -= OnFileUploadCancelled;
        }

        /// <summary>
        /// Publishes an event indicating the completion status of the package upload.
        /// This event notifies subscribers about whether the upload succeeded or failed.
        /// </summary>
        /// <param name="success">True if the upload was successful, false if it failed.</param>
        private void PublishUploadCompletionEvent(bool success)
        {
            // Builds a new result rather than forwarding the creator's: a failure is always
            // reported as UploadPackage with the generic error text, whatever step
            // actually failed.
            var result = success
                ? OnPremPackageCreateResult.Success()
                : OnPremPackageCreateResult.Failure(
                    OnPremPackageCreationStep.UploadPackage,
                    languageManager.GetString(I18NStringKey.GenericError));

            // The module's own event type is cast to the shared UICommunicationType so it can
            // travel on the common messenger.
            var eventArgs = new UICommunicationEventArgs(
                (UICommunicationType)QuantumResiUICommunicationType.OnPremPackageUploadCompleted,
                result);

            EventMessenger.PublishUICommunicationEvent(eventArgs);
        }

        /// <summary>
        /// Prepares or recreates the package folder in the temporary directory for package creation.
        /// If a package folder already exists:
        /// - Will attempt to delete and recreate the folder
        /// - If deletion fails, falls back to creating a uniquely timestamped folder
        /// </summary>
        /// <returns>Full path to the prepared package folder.</returns>
        private string PreparePackageFolder()
        {
            // A fixed folder name under the temp path means each run normally reuses the same
            // location.
            string packageFolderName = "designer_data";
            string tempPath = Path.GetTempPath();
            string numberedDir = Path.Combine(tempPath, packageFolderName);

            if (Directory.Exists(numberedDir))
            {
                try
                {
                    // Try to delete and recreate the folder
                    Directory.Delete(numberedDir, true);
                    Log.LogInformation("Deleted existing package folder: {PackagePath}", numberedDir);
                }
                catch (Exception ex)
                {
                    // If that fails, create a timestamped folder instead
                    Log.LogWarning(ex, "Failed to delete package folder: {PackagePath}. Creating a new timestamped folder.", numberedDir);

                    // Only when deletion fails is a separate folder used, named with an underscore
                    // and a local yyyyMMddHHmmss stamp; two such fallbacks in the same second get
                    // the same name.
                    numberedDir = Path.Combine(tempPath, $"{packageFolderName}_{DateTime.Now:yyyyMMddHHmmss}");
                }
            }
            // Directory.CreateDirectory succeeds when the directory already exists, so the
            // timestamp fallback name can be reused.
            Directory.CreateDirectory(numberedDir);
            Log.LogInformation("Using package folder: {PackagePath}", numberedDir);
            return numberedDir;
        }

        /// <summary>
        /// Attempts to clean up the package folder if it exists.
        /// This method safely handles deletion with proper error handling.
        /// </summary>
        /// <param name="packagePath">Path to the package folder to be cleaned up.</param>
        private void TryCleanupPackageFolder(string packagePath)
        {
            try
            {
                // A missing folder is skipped, and a failed deletion is only logged as a warning,
                // so cleanup never throws into the caller's finally.
                if (Directory.Exists(packagePath))
                {
                    Directory.Delete(packagePath, true);
                    Log.LogInformation("Cleaned up package folder: {PackagePath}", packagePath);
                }
            }
            catch (Exception ex)
            {
                Log.LogWarning(ex, "Final cleanup failed for package folder: {PackagePath}", packagePath);
            }
        }

        /// <summary>
        /// Handles the event triggered when the progress of a file upload changes.
        /// </summary>
        /// <param name="sender">The source of the event, typically the object initiating the upload.</param>
        /// <param name="e">The event data containing information about the progress of the upload.</param>
        private void OnFileUploadProgressChanged(object sender, ProgressChangedEvent e)
        {
            RunOnUIThread(() =>
            {
                // The first progress event moves the state from CreatingPackage to
                // UploadingPackage, which makes IsPackageCreationComplete true and shows creation
                // as done; later events only refresh the upload text.
                if (PackageCreationProgress != OnPremPackageModalProgress.UploadingPackage)
                {
                    PackageCreationProgress = OnPremPackageModalProgress.UploadingPackage;
                    PackageCreationStatusMessage = languageManager.GetString(I18NStringKey.SuccessfulUploadStatusProgress);
                }
                UploadStatusMessage = languageManager.GetString(I18NStringKey.UploadStatusProgress);
            });
        }

        private void OnFileUploadCompleted(object sender, ProgressChangedEvent e)
        {
            RunOnUIThread(() =>
            {
                // Completion only changes the text; the final state is set by
                // UpdateUIWithPackageResult.
                UploadStatusMessage = languageManager.GetString(I18NStringKey.PackageCreationSuccessStatusMessage);
            });
        }

        private void OnFileUploadCancelled(object sender, ProgressChangedEvent e)
        {
            RunOnUIThread(() =>
            {
                // A cancelled upload becomes an upload error with the generic message;
                // UpdateUIWithPackageResult may still replace this once the creator returns its
                // result.
                PackageCreationProgress = OnPremPackageModalProgress.ErrorUploadingPackage;
                ErrorMessage = languageManager.GetString(I18NStringKey.GenericError);
            });
        }

        /// <summary>
        /// The flag routes the message: reboot-stage messages go to the upload line, all others to
        /// the creation line.
        /// </summary>
        private void OnPremPackageCreationProgress(OnPremPackageCreationStep step, string message, bool isProcRebootStarted)
        {
            RunOnUIThread(() =>
            {
                if (isProcRebootStarted)
                {
                    UploadStatusMessage = message;
                    return;
                }
                PackageCreationStatusMessage = message;
            });
        }

        /// <summary>
        /// Loads the places from the server and restores the current selection
        /// </summary>
        private async Task LoadPlacesAsync()
        {
            // The Xid is captured before the await so the selection can be restored onto the
            // freshly loaded objects.
            var selectedPlaceXid = SelectedPlace?.Xid;

            try
            {
                // Called with CancellationToken.None, so the load cannot be cancelled from here.
                var onPremPlacesonServer = await OnPremViewModelBase.GetAllPlacesAsync(OnPremSupportContainer.GetService<IOnPremPlaceApiService>(), CancellationToken.None, "50");

                await RunOnUIThreadAsync(() =>
                {
                    // The bound collection is cleared and refilled on the UI thread, and the
                    // selection is re-resolved by Xid to the new list's instance, or null when
                    // that place is no longer listed.
                    this.Places.Clear();
                    foreach (var place in onPremPlacesonServer)
                    {
                        this.Places.Add(place);
                    }

                    // Restore selection if we have a selected place
                    if (!string.IsNullOrEmpty(selectedPlaceXid))
                    {
                        SelectedPlace = Places.FirstOrDefault(p => p.Xid == selectedPlaceXid);
                        if (SelectedPlace == null)
                        {
                            Log.LogWarning("Selected place {selectedPlaceXid} not found in loaded places", selectedPlaceXid);
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                // Failures are only logged, and if the fetch itself failed, Places keeps its
                // previous contents.
                Log.LogError(ex, "Failed to load places: {Message}", ex.Message);
            }
        }
        #endregion
    }
}
