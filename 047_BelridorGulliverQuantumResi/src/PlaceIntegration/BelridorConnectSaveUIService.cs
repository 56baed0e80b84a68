/*
 * Saves a place-linked project to the cloud and handles what happens around that save.
 * SaveProjectOnCloud first runs the place mismatch check, which overwrites the cloud place data,
 * renames the local project to the place name, or opens the sync dialog. It then uploads through
 * the backend service and passes SyncPlaceIntegrationDetails to it as a callback. If the save
 * metadata carries the escalation milestone, the project is also exported to a local file. If the
 * upload fails and nothing was exported, the user is warned on the UI thread and, when there is no
 * local path yet, asked to pick a file to export to; the static ShouldShowSaveLocallyPopup flag
 * turns the warning off once a file has been chosen.
 */
using static Belridor.Gulliver.DomainObjects.Database.ProjectFileManagerDAO;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.BelteVan;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.TelsaTra;
using System.Threading.Tasks;
using System;
using System.Windows.Threading;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.PlaceFirst;
using System.Diagnostics.CodeAnalysis;
using Belridor.Gulliver.PrerequisiteInstallation;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.ProjectUploadToCloud;

namespace Belridor.Gulliver.QuantumResi.PlaceIntegration
{
    [BelridorLogging]
    public class BelridorConnectSaveUIService : IBelridorConnectSaveUIService 
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        /// <summary>
        /// The flag is static, so building the single instance sets it to true for the whole
        /// process.
        /// </summary>
        protected BelridorConnectSaveUIService()
        {
            Dispatcher = Application.Current?.Dispatcher;
            belridorConnectSaveBackendService = new BelridorConnectSaveBackendService();
            ShouldShowSaveLocallyPopup = true;
        }

        private readonly BelridorConnectSaveBackendService belridorConnectSaveBackendService;

        protected Dispatcher Dispatcher { get; private set; }

        private static readonly Lazy<IBelridorConnectSaveUIService> lazyIntance = new(() =>
        {
            return new BelridorConnectSaveUIService();
        });

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>
        /// Property returns the instance of the BelridorConnectSaveUIService class.
        /// </value>
        public static IBelridorConnectSaveUIService Instance
        {
            get { return lazyIntance.Value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user is prompted to save the project locally when the cloud save fails.
        /// </summary>
        public static bool ShouldShowSaveLocallyPopup { get; set; }

        /// <summary>
        /// Check whether a place data is different from project data.
        /// Show sync controls if place details are different from project details.
        /// </summary>
        /// <returns>True: if Sync controls are rendered, forces the user to take action with UI controls at the begining of project save.
        /// False: Sync Update not needed</returns>
        public bool ShowSyncDialogWhenPlaceDataMismatch()
        {
            // The place comparison runs on a thread-pool thread and the caller blocks on it, so
            // this method is synchronous and lasts as long as the cloud lookup.
            Task<Tuple<PlaceDto, bool>> placeDtoTask = null;

            bool syncShown = false;
            placeDtoTask = Task.Run(() => placeDtoTask = PlaceIntegrationSyncHelper.Instance.IsPlaceAndProjectDifferent());
            placeDtoTask.Wait();

            //ShowSync will be true if place data is different from project data
            syncShown = placeDtoTask?.Result?.Item2 ?? false;
            // Item1 is the place read from the cloud and Item2 tells whether it differs from the
            // project; a missing result counts as no difference.
            var PlaceDataFromCloud = placeDtoTask?.Result?.Item1;

            // There are three outcomes. For the product type checked first, the cloud place data
            // is overwritten from the project; for a local project, the sync dialog opens;
            // otherwise the local project is renamed to the place name. The method returns true
            // only for the dialog branch or when the overwrite or rename throws.
            if (syncShown)
            {
                if (GulliverConfiguration.Instance.ProductType == ProductType.LightwaveDesign)
                {
                    try
                    {
                        //Overwrite Place Data If Product is Lightwave Design
                        PlaceIntegrationSyncHelper.Instance.OverwriteExistingPlace().Wait();

                        // Reached only if the overwrite finished without throwing; on an exception
                        // the result stays true.
                        syncShown = false;
                    }
                    catch (Exception ex)
                    {
                        Log.LogError(ex, "Exception occurred while overwriting place details.");
                    }
                }
                else if (ApplicationViewModel.Instance.IsLocalProject)
                {
                    //Show Mismatch dialog when MyRoomXC project tries to update existing place data
                    var placeName = placeDtoTask?.Result?.Item1?.Name;
                    // The dialog runs on the UI thread through the dispatcher and receives the
                    // cloud place name and the local project name to show side by side.
                    UtilityFunctions.RunOnUIThread(Dispatcher, () =>
                    {
                        var dialogHandle = Singleton<ServiceLocator>.Instance.GetDialogService().PrepareDialog("PlaceIntegrationSyncView");
                        Singleton<ServiceLocator>.Instance.GetDialogService().ShowDialog(dialogHandle
                            , BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.IDS_MRXC_SYNC_EXISTING_PLACE), true,placeName, ProjectModelView.GetInstance.Name);
                    });
                }
                else
                {
                    // Overwrite Project name if product is MyRoomXC and account is multi place
                    try
                    {
                        // If pre-validation rejects the name, the local name stays unchanged and
                        // the result stays true.
                        ProjectModelView.GetInstance.Name = PlaceDataFromCloud.Name;
                        syncShown = false;
                        Log.LogInformation("Local Project name is updated from to {PlaceName}", PlaceDataFromCloud.Name);
                    }
                    catch (Infrastructure.BusinessRuleFramework.PreValidationException ex)
                    {
                        Log.LogError(ex, "Exception occurred while overwriting local project name from cloud place name.");
                    }
                }
            }
            return syncShown;
        }

        /// <summary>
        /// This method is used to save the selected project on the cloud.
        /// </summary>
        /// <param name="filePath">This parameter define the project file path.<see cref="string"/></param>
        /// <param name="syncStatusObserver">This parameter is used to show the status of project save. <see cref="ISyncStatusObserver"/></param>
        /// <returns>This method return the status of project save <see cref="bool"/></returns>
        public bool SaveProjectOnCloud(string filePath, ISyncStatusObserver syncStatusObserver)
        {
            //check if project has a mismatch with Place Data on Cloud. Controls will be displayed if mismatch is found
            ShowSyncDialogWhenPlaceDataMismatch();

            var isSavedToCloud = false;
            var metaData = PlaceFirstServicesContainer.GetBelridorConnectSaveMetaDataService().SaveMetadata;

            //Project Save
            isSavedToCloud = belridorConnectSaveBackendService.SaveProject(filePath, SyncPlaceIntegrationDetails, syncStatusObserver);

            bool isExportedToLocalPath = false;
            // The export runs whatever the upload result, and its success decides below whether
            // the save-locally prompt is needed.
            if (((UploadMetaData)metaData).HasMilestoneType(VersionOperationTypes.ExportToFile))
            {
                isExportedToLocalPath = PlaceFirstProjectExportHandler.Instance.ExportToFileInPlaceFirst(filePath, Dispatcher);
            }

            // The metadata is reset only after a successful upload. A failed upload with no local
            // export queues AskUserToSaveLocally on the UI thread, so this method returns false
            // before the user answers.
            if (isSavedToCloud)
            {
                PlaceFirstServicesContainer.GetBelridorConnectSaveMetaDataService().ResetSaveMetaData();
            }
            else if (!isExportedToLocalPath)
            {
                Dispatcher.BeginInvoke(AskUserToSaveLocally);
            }
            return isSavedToCloud;
        }

        /// <summary>
        /// Performs the Athena-Hydra migrated project save by uploading the project file to belridor connect server.
        /// </summary>
        /// <param name="filePath"> Filepath of the project to which the content is saved.</param>
        /// <returns>Returns True on successfully saving to cloud</returns>
        public bool SaveAthenaMigratedProjectOnCloud(string filePath)
        {
            // Uploads without the sync callback or observer, and resets the save metadata whether
            // or not the upload succeeded.
            var isSavedToCloud = belridorConnectSaveBackendService.SaveProject(filePath, null, null);
            PlaceFirstServicesContainer.GetBelridorConnectSaveMetaDataService().ResetSaveMetaData();
            return isSavedToCloud;
        }

        /// <summary>
        /// This method is used to Sync place integration details.
        /// </summary>
        /// <param name="filePath">This parameter define the local project file path.<see cref="string"/></param>
        /// <param name="syncArea">This parameter is used to sync the area. <see cref="bool"/></param>
        public void SyncPlaceIntegrationDetails(string filePath, bool syncArea)
        {
            // The async sync runs on a thread-pool thread and the caller blocks until it ends.
            // Because it runs on the pool, its continuations do not need the caller's
            // synchronization context while that thread waits.
            Task.Run(() => PlaceIntegrationSyncHelper.Instance.SyncPlaceIntegrationDetails(filePath, syncArea).Wait()).Wait();
        }

        /// <summary>
        /// Asks the user to save locally.
        /// </summary>
        private void AskUserToSaveLocally()
        {
            // The warning keeps appearing on every failure until the user has once picked a local
            // file.
            if (ShouldShowSaveLocallyPopup)
            {
                Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowWarning(BelridorI18NReader.GetReader().GetInstance().
                                                                                 GetString(I18NStringKey.IDS_MRXC_SYNCFAILED_PROMPT_MSG));
            }

            // The save dialog opens only when no local path exists; with an existing path, only
            // the warning above is shown.
            if (string.IsNullOrWhiteSpace(ApplicationViewModel.Instance.LocalFilePath))
            {
                var project = Project.Fetch();
                ISaveFileService saveFileDialog = Singleton<ServiceLocator>.Instance.GetSaveFileService();
                // The dialog offers the project file filter, defaults to the project name and the
                // configured extension, and asks before overwriting an existing file.
                saveFileDialog.Filter = ProjectDatabaseFileExtension.GetFilterForSaveDialog(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.IDS_PROJECT_FILE_ARG_GULLIVER));
                saveFileDialog.OverwritePrompt = true;
                saveFileDialog.DefaultExt = GulliverConfiguration.Instance.SaveFileExtension;
                saveFileDialog.FileName = project.Name;
                bool? result = saveFileDialog.ShowDialog();
                // On confirmation, the chosen path becomes the application's local file path and
                // the project is exported there. Cancelling leaves the path empty, so the dialog
                // appears again on the next failure.
                if (result.Value)
                {
                    ApplicationViewModel.Instance.LocalFilePath = saveFileDialog.FileName;
                    UpdateLocalFile();
                    // The flag is cleared even when the export fails, because UpdateLocalFile
                    // catches and reports its own errors.
                    ShouldShowSaveLocallyPopup = false;
                }
            }
        }

        /// <summary>
        /// Updates the local file.
        /// </summary>
        private static void UpdateLocalFile()
        {
            try
            {
                var fileName = ApplicationViewModel.Instance.LocalFilePath;
                // The migration flag is cleared only when the export reports success; a false
                // result leaves it set.
                bool projectExported = ProjectFileManager.ExportProject(fileName);

                if (ApplicationViewModel.Instance.IsHydraMigrationRequired && projectExported)
                {
                    ApplicationViewModel.Instance.IsHydraMigrationRequired = false;
                }

                Log.LogInformation("Place-First | File saved at {LocalFilePath}.", fileName);
            }
            catch (Exception e)
            {
                // Any export failure is logged and shown as a localized error, while the chosen
                // local path stays set.
                Log.LogError(e, "Place-First | An error occurred while saving the file locally.");
                Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(BelridorI18NReader.GetReader().GetInstance().
                                                                                 GetString(I18NStringKey.IDS_MRXC_UPLOAD_FAILED_SAVE_LOCAL_ERR));
            }
        }
    }
}
