/*
 * Backs the move-system dialog. Opening it loads the cloud's places into a filtered list. Choosing
 * a place or typing a name fetches that place's system clusters and checks the name against them.
 * Apply records backup details, saves the project, calls the cloud move, then updates and saves
 * the local project. Fetch, validation and move failures all end in SetErrroMessageAndStatus, and
 * a non-empty ErrorMessage disables Apply. The cluster list is cached per place and dropped
 * whenever SelectedPlace changes, and Places is cleared on logout or project close so the next
 * opening downloads it again.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.ProjectUploadToCloud;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.BelteVan.Utilities;
using System.Linq;
using Microsoft.Extensions.Logging;
using Microsoft.Practices.Composite;
using Belridor.Gulliver.Infrastructure.Utilities;
using Newtonsoft.Json;

namespace Belridor.Gulliver.QuantumResi.MoveSystemCluster
{
    [BelridorLogging]
    public class MoveSystemClusterViewModel : ViewModelBase
    {
        private List<SystemClusterDTO> systemClusters;
        private PlaceDto selectedPlace;
        private string systemClusterName;
        private string errorMessage;
        private string systemClusterNamesInAPlace;
        private CancellationTokenSource cancellationTokenSource;
        private FilteredCollection<PlaceDto> filteredPlaces;
        private string searchPlaceText = string.Empty;
        private ThreadSafeObservableCollection<PlaceDto> places;
        private CloudOperationStatus cloudOperationStatus;
        private static ILogger<MoveSystemClusterViewModel> Log => BelridorLogging<MoveSystemClusterViewModel>.Log;

      
        /// <summary>
        /// Lazily fetched and cached for the current place; the getter blocks until the fetch
        /// finishes. A failed fetch yields an empty, non-null list, which stays cached until
        /// SelectedPlace changes and resets the field.
        /// </summary>
        public List<SystemClusterDTO> SystemClusters
        {
            get
            {
                if (systemClusters == null)
                {
                   Task< List<SystemClusterDTO>> taskResult = Task.Run(() =>GetAllSystemClusters());
                    systemClusters = taskResult.Result;
                }
                return systemClusters;
            }
        }
        /// <summary>
        /// Needs SelectedPlace with an Id. Failures are logged and reported through ErrorMessage
        /// and status, never rethrown. Because validation clears ErrorMessage before reading
        /// SystemClusters, a fetch error set here survives an empty-list validation and keeps Apply
        /// disabled.
        /// </summary>
        private async Task<List<SystemClusterDTO>> GetAllSystemClusters()
        {
            List<SystemClusterDTO> systemClusters = new();
            try
            {
                systemClusters = await SystemClusterHelper.GetSystemClustersForAPlace(SelectedPlace.Id!.Value, CancellationToken.None);

            }
            catch (ServiceRequestFailureException e)
            {
                Log.LogError(e, "An error occured while fetching system clusters for the place {PlaceId}  with failure type {FailureType} ", SelectedPlace.Id!.Value, e.FailureType);
                SetErrroMessageAndStatus(CommonServicesUtilities.GetCommonServiceFailureErrorMessage(e), CloudOperationStatus.SystemClustersDownloadFailed);
			}
            catch (Exception e)
            {
                Log.LogError(e, "An error occured while fetching system clusters for the place {PlaceId}", SelectedPlace.Id!.Value);
                SetErrroMessageAndStatus("Failed to fetch system clusters for the selected place", CloudOperationStatus.SystemClustersDownloadFailed);

			}
            return systemClusters;
        }
        /// <summary>
        /// First throws when the fetched project has no processor systems.
        /// </summary>
        public ProcessorSystem ProcessorSystem => Project.Fetch().AllProcessorSystems.First();

        public string SystemClusterName

        {

            get

            {

                // A null name, as after CloseView, falls back to the processor system's name.
                if (systemClusterName == null)

                {

                    systemClusterName = ProcessorSystem.Name;

                }

                return systemClusterName;

            }

            set

            {

                // The value is trimmed before validation, so " Kitchen " is stored as "Kitchen". A
                // rejected name leaves the previous value in place, while ErrorMessage shows the
                // reason. A blank name, or any name with no place selected, skips validation and
                // is stored, but CanApply still refuses it.
                string sysName = value?.Trim();


                if (SetSystemClusterNamesInAPlaceAndValidateSystemName(sysName))

                {

                    systemClusterName = sysName;

                    RaisePropertyChangedEventAsync(nameof(SystemClusterName));

                    RaiseCanExecuteChanged(ApplyCommand);

                }

            }

        }

        public FilteredCollection<PlaceDto> FilteredPlaces { get => this.filteredPlaces; private set { if (this.filteredPlaces != value) { this.filteredPlaces = value; OnPropertyChanged(nameof(this.FilteredPlaces)); } } }

        public string ErrorMessage
        {

            get => errorMessage;

            private set

            {

                this.errorMessage = value;

                RaisePropertyChangedEventAsync(nameof(ErrorMessage));

                // CanApply requires an empty message, so every change here re-queries Apply.
                RaiseCanExecuteChanged(ApplyCommand);

            }

        }


        public string SearchPlaceText { get => this.searchPlaceText;
            set {
                if (this.searchPlaceText != value) {

                    this.searchPlaceText = value;

                    OnPropertyChanged(nameof(this.SearchPlaceText));

                    // Re-runs FilterPlaces over Places with the new search text.
                    this.FilteredPlaces.RefreshValues();
                }
            }
        }
        public ThreadSafeObservableCollection<PlaceDto> Places { get => this.places; private set { this.places = value; OnPropertyChanged(nameof(this.Places)); } }

        /// <summary>
        /// Names of the selected place's clusters joined by ", ", for example "Kitchen, Garage".
        /// </summary>
        public string SystemClusterNamesInAPlace
        {
            get => systemClusterNamesInAPlace;
            private set
            {
                if (systemClusterNamesInAPlace != value)
                {
                    systemClusterNamesInAPlace = value;
                    RaisePropertyChangedEventAsync(nameof(SystemClusterNamesInAPlace));

                }
            }

        }

        public PlaceDto SelectedPlace

        {

            get

            {

                return selectedPlace;

            }

            set

            {

                if (this.selectedPlace != value)

                {

                    this.selectedPlace = value;

                    // The order matters. Dropping the cache makes the next SystemClusters read
                    // fetch the new place. Clearing the names hides the old place's list. The
                    // current name is then revalidated against the new place. With a null place,
                    // validation is skipped and the existing ErrorMessage is left untouched.
                    systemClusters = null;

                    SystemClusterNamesInAPlace = null;

                    SetSystemClusterNamesInAPlaceAndValidateSystemName(SystemClusterName);

                    this.RaisePropertyChangedEvent("SelectedPlace");

                    this.RaiseCanExecuteChanged(ApplyCommand);

                }

            }

        }
        public CloudOperationStatus CloudOperationStatus 
        { 
            get => cloudOperationStatus; 
            internal set
            {
                if (this.cloudOperationStatus != value) {

                    this.cloudOperationStatus = value;

                    OnPropertyChanged(nameof(this.CloudOperationStatus));
                } 
            }
        }


        private CancellationTokenSource CancellationTokenSource

        {

            get

            {

                // Hands out a fresh source after CancelCurrentOperation nulls the field or after a
                // cancel, so each cloud call gets an uncancelled token.
                if (cancellationTokenSource == null || cancellationTokenSource.IsCancellationRequested)

                    cancellationTokenSource = new CancellationTokenSource();


                return cancellationTokenSource;

            }

        }

        protected override void ConfigureEventSubscriptions()

        {

            // The opening event shows the dialog, and both project close and logout drop the
            // cached places.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnOpeningMoveSystemClusterView, (UICommunicationType)QuantumResiUICommunicationType.MoveSystemClusterOpening);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(ClearPlacesOnLogOutAndCloseProject, UICommunicationType.CloseProject);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(ClearPlacesOnLogOutAndCloseProject, UICommunicationType.Logout);


        }
        public ICommand ApplyCommand { get; private set; }
        public ICommand CloseCommand { get; private set; }
        public ICommand RefreshListCommand { get; private set; }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            ApplyCommand = new DelegateCommand<object>(Apply, CanApply);

	        // Reloads places from the cloud, discarding the current selection.
	        RefreshListCommand = new DelegateCommand<object>(async (x) => await FetchAllPlaces());

            CloseCommand = new DelegateCommand<object>(CloseView);

        }

        private void CloseView( object obj)
        {
            // SystemClusterName = null passes the setter because blank names skip validation. The
            // field becomes null, so the next read restores the processor system's name.
            SystemClusterNamesInAPlace = null;
            SystemClusterName = null;
			SetErrroMessageAndStatus(string.Empty, CloudOperationStatus.Unknown);
            ClosePopupView("MoveSystemClusterView");
        }

        private bool CanApply(object arg)

        {

     	  // Apply needs a non-blank name, a chosen place and no pending validation or cloud error.
     	  return !string.IsNullOrWhiteSpace(SystemClusterName) && SelectedPlace != null && string.IsNullOrWhiteSpace(ErrorMessage);
        }
        /// <summary>
        /// The backup details are saved and the project is saved before the cloud call. After a
        /// success, the details are passed to UpdatePropertiesAfterSystemMoved and then cleared. A
        /// null result means MoveSystemClusterForPlace already reported the failure, so only the
        /// backup is cleared.
        /// </summary>
        private async void Apply(object commandArgs)

        {
            DaldeVoUtilities.LogAppCenterEvent("Multi-system | System is moved to a place");

            this.CloudOperationStatus = CloudOperationStatus.SystemMovementInProgress;

            Log.LogInformation("System movement is in progress.");

            try

			{

				// A client-side cluster id: random UUID bytes as base64url without padding. For 16
				// bytes that is 22 characters. The same id goes into the backup record and the
				// cloud request.
				string clientSystemClusterId = StringUtilities.ConvertToBase64UrlEncodeNoPadding(V4UUIDGenerator.GenerateGuidInByteArray());

				// Uses the field, which holds the trimmed, already validated name.
				MoveSystemBackupDetails moveBackupSystemDetails = MoveSystemBackupDetails.Create(SelectedPlace.Id!.Value, clientSystemClusterId, systemClusterName);

				moveBackupSystemDetails.Save();

				Log.LogInformation("System is moving to this place {PlaceId} with the system name {SystemClusterName} and xid {Xid}", SelectedPlace.Id!.Value, systemClusterName, clientSystemClusterId);

				Project.SaveProject(false, true);

				var movedSystemCluster = await MoveSystemClusterForPlace(clientSystemClusterId);

				if (movedSystemCluster != null)

				{

					var project = Project.Fetch();

					project.PlaceFirstSystemName = movedSystemCluster.Name;
					// The returned DTO must carry both DesignOptionId and Id, or Value throws into
					// the catch below.
					project.UpdatePropertiesAfterSystemMoved(SelectedPlace.Name, movedSystemCluster.DesignOptionId!.Value, movedSystemCluster.Id!.Value, moveBackupSystemDetails);
					MoveSystemBackupDetails.ClearData();                    
					// Asks the rest of the application to save the project, tagged as an
					// OnMoveSystem version.
					PublishSaveProjectEventOnMoveSystem();
					this.CloudOperationStatus = CloudOperationStatus.SystemMovedSuccessfully;
					Log.LogInformation("System is moved successfully.");
                    // FilterPlaces hides whichever place the project belongs to, so the list is
                    // refiltered after the move.
                    if (FilteredPlaces != null)
                        FilteredPlaces.RefreshValues();
                }
				else
				{
					MoveSystemBackupDetails.ClearData();                    
				}
			}

			catch (Exception e)

			{

				Log.LogError(e, "An error occured while moving system in the Cloud.");
				// Catches failures on either side of the cloud call, such as saving or updating
				// the project.
				SetErrroMessageAndStatus(languageManager.GetString(I18NStringKey.CommonFailedErrorMessage), CloudOperationStatus.SystemMovementFailed);
			}

        }



        private void PublishSaveProjectEventOnMoveSystem()

        {

            var eventArgs = new UICommunicationEventArgs(UICommunicationType.SaveProject, VersionOperationTypes.MoveSystemCluster);

            EventMessenger.PublishUICommunicationEvent(eventArgs);

        }

        /// <summary>
        /// ErrorMessage is set first so CanApply sees it. Any pending cloud call is then cancelled
        /// and its token source disposed, and the status is set last.
        /// </summary>
        private void SetErrroMessageAndStatus(string errorMessage, CloudOperationStatus status)

        {

            ErrorMessage = errorMessage;

            CancelCurrentOperation();

            CloudOperationStatus = status;

        }


        private async Task<SystemClusterDTO> MoveSystemClusterForPlace(string clientSystemClusterId)

        {

            // Stays null when the call fails; Apply treats null as failure.
            SystemClusterDTO returnSystemClusterDTO = null!;
            

            try

            {




                // The only call that uses the cancellable token, so a later CancelCurrentOperation
                // (from FetchAllPlaces or an error) can abort it.
                returnSystemClusterDTO = await SystemClusterDataService.Instance.MoveSystemClusterForPlace(
                    SelectedPlace.Id!.Value, clientSystemClusterId, SystemClusterName, CancellationTokenSource.Token);

            }

            catch (ServiceRequestFailureException e)

            {
				string errorMessageToDisplay = string.Empty;

                // A BadRequest whose message parses as JSON like
                // {"error_code":"MOVE_REMOVE_ACCESS"} gets the specific access-denied text. Every
                // other failure gets the generic message for its failure type.
                if (e.FailureType == ServiceRequestFailureType.BadRequest && TryParseErrorCode(e.Message, out ErrorCodeDto errorMessageDto) &&
                    errorMessageDto.ErrorCode.Equals("MOVE_REMOVE_ACCESS"))
                {
                    errorMessageToDisplay =  languageManager.GetString(I18NStringKey.MoveErrorKeyAccessDeniedForRemoveSystem);
                }
                else
                {
                    errorMessageToDisplay = CommonServicesUtilities.GetCommonServiceFailureErrorMessage(e);
                }
                Log.LogError(e, "Api call failed to move system in the Cloud and the failure type {FailureType}", e.FailureType);
				SetErrroMessageAndStatus(errorMessageToDisplay, CloudOperationStatus.SystemMovementFailed);



			}

			catch (Exception e)

			{
				Log.LogError(e, "Api call failed to move system in the Cloud.");

                SetErrroMessageAndStatus(languageManager.GetString(I18NStringKey.CommonFailedErrorMessage), CloudOperationStatus.SystemMovementFailed);

			}

			return returnSystemClusterDTO;

        }


        /// <summary>
        /// Returns true only when the message deserializes and has a non-blank error_code. Non-JSON
        /// text, or JSON that deserializes to null, throws inside the try and is logged, giving
        /// false.
        /// </summary>
        private static bool TryParseErrorCode(string message, out ErrorCodeDto dto)
        {

            bool success = false;

            dto = null;

            try
            {
                dto = JsonConvert.DeserializeObject<ErrorCodeDto>(message);

                success = !string.IsNullOrWhiteSpace(dto.ErrorCode);

            }
            catch (Exception ex)
            {

                Log.LogError(ex, "Could not deserialise, Error Message :{ErrorMessage}.", message);

            }
            return success;
        }


        /// <summary>
        /// Clears the error and cancels any pending call before downloading. The selection and both
        /// collections are replaced first, so the view shows an empty list while the download runs.
        /// </summary>
        internal async Task FetchAllPlaces()
        {

            ErrorMessage = null;

            CancelCurrentOperation();

            CloudOperationStatus = CloudOperationStatus.DownloadingPlaces;

            try
            {

                // Also drops the cached clusters through the SelectedPlace setter.
                SelectedPlace = null;
                Places = new ThreadSafeObservableCollection<PlaceDto>();
                // The filter is bound to the new Places instance, so each fetch rebuilds it.
                FilteredPlaces = new FilteredCollection<PlaceDto>(FilterPlaces, this.Places);
                var places = await ProjectUploadToCloudHelper.Instance.GetAllPlaces(CancellationToken.None);

                Places.AddRange(places);

                CloudOperationStatus = CloudOperationStatus.PlacesDownloaded;

            }

            catch (ServiceRequestFailureException ex)

            {

                Log.LogError(ex, "An error occured while fetching projects from Cloud with failure type {FailureType}.", ex.FailureType);

                SetErrroMessageAndStatus(CommonServicesUtilities.GetCommonServiceFailureErrorMessage(ex), CloudOperationStatus.PlacesDownloadFailed);

                // A null Places makes the next dialog opening try the download again.
                Places = null;

            }

            catch (Exception ex)

            {

                Log.LogError(ex, "An error occured while fetching projects from Cloud.");

                SetErrroMessageAndStatus("Failed to fetch the places from cloud", CloudOperationStatus.PlacesDownloadFailed);

                Places = null;

            }

        }

        private void OnOpeningMoveSystemClusterView(UICommunicationEventArgs obj)

        {


            // Downloads only when nothing is cached; otherwise it just clears the previous
            // selection. The download is not awaited, so the dialog opens at once and fills in as
            // places arrive.
            if (Places == null || !Places.Any())

            {

                Task.Run(async () => await FetchAllPlaces());

            }

            else

                SelectedPlace = null;
            
            
            DialogHandle handle = PrepareDialog("MoveSystemClusterView");

            ShowViewAsModalDialog(handle, languageManager.GetString(I18NStringKey.MoveToCloudMoveSystemTabHeader));

        }


        private void ClearPlacesOnLogOutAndCloseProject(UICommunicationEventArgs obj)

        {

            Places = null;

        }


        /// <summary>
        /// Returns true without checking when no place is selected or the name is blank. Otherwise
        /// it clears the error and status, then reads SystemClusters (fetching if needed). The
        /// names text is updated only when the place has named clusters. A place with none keeps
        /// whatever the SelectedPlace setter left, which is null.
        /// </summary>
        private bool SetSystemClusterNamesInAPlaceAndValidateSystemName(string systemClusterName)
        {
            bool valid = true;
            if (selectedPlace != null && !string.IsNullOrWhiteSpace(systemClusterName))
            {
                ErrorMessage = null;
                CloudOperationStatus = CloudOperationStatus.Unknown;
                var systemClusterNames = SystemClusters.Select(s => s.Name).Where(n => !string.IsNullOrWhiteSpace(n));

                if (systemClusterNames.Count() > 0)
                {

                    SystemClusterNamesInAPlace = string.Join(", ", systemClusterNames);

                }


                valid = ValidateNameRules(systemClusterName, systemClusterNames);
            }
            return valid;


        }


        /// <summary>
        /// Turns a PreValidationException into the SystemNameValidationFailed status and its
        /// message, returning false.
        /// </summary>
        private bool ValidateNameRules(string systemClusterName, IEnumerable<string> existingSystemClusterNames)
        {
            bool valid = false;

            try
            {
               ValidateSystemClusterName(systemClusterName, existingSystemClusterNames);
                valid = true;
            }
            catch (PreValidationException ex)
            {
                CloudOperationStatus = CloudOperationStatus.SystemNameValidationFailed;
                ErrorMessage = ex.Message;
            }
            return valid;
        }


        /// <summary>
        /// Checks run in order: duplicate, then invalid characters, then ValidateName, and the
        /// first failure throws. The duplicate test is an exact, case-sensitive string comparison:
        /// "kitchen" is not a duplicate of "Kitchen".
        /// </summary>
        private static void ValidateSystemClusterName(string systemClusterName, IEnumerable<string> existingSystemClusterNames)
        {
            // Check for duplicate names
            if (existingSystemClusterNames.Any(name => name == systemClusterName))
            {
                throw new PreValidationException(I18NStringKey.MoveErrorKeySystemNameAlreadyExistsInPlace);
            }

            if (!NameValidationHelper.ValidateNameForInvalidCharacters(systemClusterName))
            {
                throw new PreValidationException(I18NStringKey.RenameModel_Message_InvalidName);
            }

            // Validate name
            NameValidationHelper.ValidateName(systemClusterName);
        }

        /// <summary>
        /// Nulling the field after Dispose makes the CancellationTokenSource getter build a new
        /// source next time.
        /// </summary>
        private void CancelCurrentOperation()
        {
            if (this.cancellationTokenSource != null)
            {
                if (this.cancellationTokenSource.Token.CanBeCanceled)
                {
                    this.cancellationTokenSource.Cancel();
                }               
                
                this.cancellationTokenSource.Dispose();
                this.cancellationTokenSource = null;
            }
        }
        
        /// <summary>
        /// Hides the project's current place. Other places pass when the search is blank, or when
        /// their name contains the search text ignoring case: "ain" matches "Main Street". A place
        /// with a null name shows only when the search is blank.
        /// </summary>
        private bool FilterPlaces(PlaceDto place)
        {
            if (place.Id == Project.Fetch().PlaceIntegrationDetails.PlaceId.Value)
            {
                return false;
            }
            return string.IsNullOrWhiteSpace(searchPlaceText) || (place.Name != null && place.Name.ToUpper().Contains(this.searchPlaceText.ToUpper()));
        }

    }
}
