/*
 * Saves a project in place-first mode, where the cloud copy is primary and a local file is
 * refreshed alongside it. SaveNewProject and SaveExistingProject run an optional live-edit
 * pre-step and then the inherited SaveProject. The overridden SaveProjectToFile takes one of two
 * routes. For support-file creation it exports straight to the given path. Otherwise it records
 * save metadata, asks older or local projects for consent on non-standalone products, then saves
 * to the cloud and rewrites the local file. State is shared through the flags on
 * ApplicationViewModel.Instance, which this class both reads and clears.
 */
using static Belridor.Gulliver.DomainObjects.Database.ProjectFileManagerDAO;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Notifications;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.PlaceIntegration;
using Belridor.Gulliver.TemplateProjectFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.BelteVan;

namespace Belridor.Gulliver.QuantumResi.Main
{
    [BelridorLogging]
    public class CloudConnectedProjectSaveService : ProjectSaveServiceBase
    {
        public CloudConnectedProjectSaveService(SaveProjectParameter saveParameter) : base(saveParameter)
        {

        }

        /// <summary>
        /// Numeric string keys, cast to I18NStringKey by GetLocalFileSaveMessageStringKey to choose
        /// the confirmation text.
        /// </summary>
        public const int NormalSaveMessage = 36115;
        public const int CcxChannelChangeWarning = 37230; //This is when ccx is on and we save, we are changing channel and this message also requires confirmation from ld+ users.

        public static I18NStringKey GetLocalFileSaveMessageStringKey(ProductType product)
        {
            // A product that supports CCX gets the channel-change warning text; every other
            // product gets the normal save message.
            if (product.SupportsCcx())
            {
                return (I18NStringKey)CcxChannelChangeWarning;
            }

            return (I18NStringKey)NormalSaveMessage;

        }

        public static bool IsCloudSaveConfirmationNeeded(ProductType product)
        {
            // Standalone products never ask for the cloud-save confirmation; every other product
            // type does.
            if (product.IsStandAloneProduct() == true)
            {
                return false;
            }
            return true;

        }

        public override bool SaveNewProject()
        {
            bool saveStatus = true;

            //if the project is a hydra-migrated project then show save dialog
            if (ApplicationViewModel.Instance.IsHydraMigrationRequired)
            {
                // The save dialog is seeded with the project's name, and SaveProject runs as its
                // action. Afterwards the dialog's file name becomes the new local path, and the
                // live-edit step below is skipped.
                saveStatus = SaveFileService.ShowSaveDialogAndExecuteAction(Project.Fetch().Name, SaveProject);
                ApplicationViewModel.Instance.LocalFilePath = SaveFileService.FileName; //update local file path when migrating to hydra
                return saveStatus;
            }

            // Other new projects are saved to the path in the parameter without showing a dialog.
            SaveFileService.FileName = saveParameter.FilePath;

            //Logic when user is trying to save project which are opened in live edit mode
            if (saveParameter.UploadLiveEditChangesToTemplate)
            {
                saveStatus = BelridorConnectTemplatedProjectSaveUIService.Instance.BeforeLiveEditSave();
            }

            // The && short-circuits, so when the live-edit pre-step returns false, SaveProject is
            // not called and the save reports failure.
            return saveStatus && SaveProject();
        }

        public override bool SaveExistingProject()
        {
            bool saveStatus = true;

            //Logic when user is trying to save project which are opened in live edit mode
            if (saveParameter.UploadLiveEditChangesToTemplate)
            {
                saveStatus = BelridorConnectTemplatedProjectSaveUIService.Instance.BeforeLiveEditSave();
            }

            // Same live-edit gate as for new projects, without touching the file name.
            return saveStatus && SaveProject();
        }

        /// <summary>
        /// Implementation to save project in local file. Newer and older project both versions won't open locally if it's saved
        /// in coud mode. So when it's a new file or previous local file then we save only in a local file, but if its cloud project
        /// which is not a changed from KA to CCx then give confirmation to user to move teh changes to local file, for changes to CCx
        /// confirmation will be in the LD+ older project save confirmation dialog there panel chanage warning will also move.
        /// </summary>
        protected override bool SaveProjectToFile()
        {
            bool save = false;
            // Support-file creation skips the metadata, the confirmation and the cloud save, and
            // only exports to saveParameter.FilePath.
            if (!this.saveParameter.SaveFromSupportFileCreation)
            {
                bool showConfirmation = true;
                BelridorConnectSaveMetaDataService belridorConnectMetaDataService =
                    PlaceFirstServicesContainer.GetBelridorConnectSaveMetaDataService();

                if (belridorConnectMetaDataService != null)
                {
                    //setting save metadata if no op has been registered
                    bool isVersioningTriggered =
                        belridorConnectMetaDataService.SaveMetadata.MilestoneType.GetAllVersionOperationTypes().Any();
                    if (!isVersioningTriggered)
                    {
                        SetSaveMetaDataForPlaceFirst(VersionOperationTypes.Save);
                    }
                }

                //if the project is an older version project or local-saved project then give confirmation to user before saving changes in local file.
                if (ApplicationViewModel.Instance.IsOlderOrLocalProject && IsCloudSaveConfirmationNeeded(GulliverConfiguration.Instance.ProductType))
                {
                    showConfirmation = IsUserConfirmationGivenForSavingOlderLocalFile();
                }

                // Here showConfirmation holds the user's answer. When it is false, save stays
                // false and neither the cloud nor the local file is written.
                if (showConfirmation)
                {
                    save = SaveCloudAndLocal();
                }
            }
            else
            {
                var projectPathDirectory = Path.GetDirectoryName(this.saveParameter.FilePath);
                // Path.GetDirectoryName returns null for a root path, so the check avoids creating
                // a directory in that case.
                if (projectPathDirectory != null && !Directory.Exists(projectPathDirectory))
                {
                    Directory.CreateDirectory(projectPathDirectory);
                }
                save = ProjectFileManager.ExportProject(saveParameter.FilePath);
            }

            return save;
        }

        protected override void AfterProjectSaveComplete(bool projectSaved)
        {
            // The live-edit after-step runs whether or not the save succeeded. The project is then
            // saved again and the recovery flag is cleared only when live-edit instance data holds
            // at least one entry; a null collection counts as none.
            if (saveParameter.UploadLiveEditChangesToTemplate)
            {
                BelridorConnectTemplatedProjectSaveUIService.Instance.AfterLiveEditSave();
                if (Singleton<TemplatedProjectLiveEditData>.Instance.TemplatedSystemInstanceData?.Count > 0)
                {
                    Project.SaveProject();
                    Singleton<ProjectStatusFlags>.Instance.SetRecoveryNotNeeded();
                }
            }
        }

        private bool SaveCloudAndLocal()
        {
            // Save to the cloud
            var cloudsave = ApplicationViewModel.Instance.IsTemplatedProject
                ? BelridorConnectTemplatedProjectSaveUIService.Instance.SaveTemplateProjectOnCloud(this.saveParameter.UploadLiveEditChangesToTemplate).Result
                : BelridorConnectSaveUIService.Instance.SaveProjectOnCloud(saveParameter.FilePath, ProjectModelView.GetInstance);
            // The older and local flags are cleared only after a successful cloud save, so a
            // failed upload keeps the project treated as local and the confirmation will be shown
            // again on the next save.
            if (ApplicationViewModel.Instance.IsOlderOrLocalProject & cloudsave)
            {
                //Change flag to false after saving in cloud as it no longer a local/older project.
                ApplicationViewModel.Instance.IsLocalProject = false;
                ApplicationViewModel.Instance.IsOlderVersionProjectInPlaces = false;
                //Hide local mode notification provided by placeSDK if project is saved successfully
                Singleton<GuiNotificationService>.Instance.HideNotification(NotificationType.LocalModeNotification);
            }

            // The local copy is rewritten whenever a local path is set, even when the cloud save
            // failed. The return value reflects only the cloud result.
            if (!string.IsNullOrWhiteSpace(ApplicationViewModel.Instance.LocalFilePath))
            {
                UpdateLocalFile();
            }

            return cloudsave;
        }

        private void SetSaveMetaDataForPlaceFirst(object data)
        {

            // Outside place-first mode, or when the metadata service is null, nothing is recorded.
            if (ApplicationViewModel.Instance.IsInPlaceFirstMode)
            {
                var belridorConnectMetaDataService =
                    PlaceFirstServicesContainer.GetBelridorConnectSaveMetaDataService();
                if (belridorConnectMetaDataService != null)
                {
                    // Any value that is not a VersionOperationTypes, or that is Invalid, falls
                    // through to ManualSave. For example, passing VersionOperationTypes.Invalid
                    // logs and records ManualSave.
                    if (data is VersionOperationTypes operationType)
                    {
                        if (operationType != VersionOperationTypes.Invalid)
                        {
                            Log.LogInformation("Place-first | Setting Save Meta data to {OperationType}", operationType);
                            belridorConnectMetaDataService.SetSaveMetaData(operationType, ApplicationViewModel.Instance.IsOlderOrLocalProject);
                            return;
                        }
                    }

                    Log.LogInformation("Place-first | Setting Save Meta data to Manual Save.");
                    belridorConnectMetaDataService.SetSaveMetaData(VersionOperationTypes.Save, ApplicationViewModel.Instance.IsOlderOrLocalProject);
                }
            }
        }

        private bool IsUserConfirmationGivenForSavingOlderLocalFile()
        {
            var save = false;
            string messageForLocalFileSave = string.Empty;

            // Older-version projects get the product-specific message from
            // GetLocalFileSaveMessageStringKey. Local projects get an online or an offline
            // variant, depending on the internet check.
            if (ApplicationViewModel.Instance.IsOlderVersionProjectInPlaces)
            {
                //user has opened an older version project coming from places and then saved it so display the confirmation message of type 36115
                messageForLocalFileSave = VisualIdManager.GetManager()
                    .GetString(GetLocalFileSaveMessageStringKey(GulliverConfiguration.Instance.ProductType));
            }

            else if (ApplicationViewModel.Instance.IsLocalProject)
            {
                //user has opened a project loaded locally or one that is yet not saved in cloud and has saved using control+s, so display the confirmation message of type 36662 or 36663
                if (RemoteServiceUtilities.IsconnectedToInternet)
                {
                    messageForLocalFileSave = VisualIdManager.GetManager().GetString(I18NStringKey.OnlyLocallySaved_DisplayErrorMessage);
                }
                else
                {
                    messageForLocalFileSave =
                        VisualIdManager.GetManager().GetString(I18NStringKey.OnlyLocallySaved_DisplayErrorMessageIfOffline);
                }
            }

            // The dialog is shown through the application dispatcher via RunOnUIThread, and only
            // the Primary button counts as consent; any other result leaves save false.
            if (UtilityFunctions.RunOnUIThread(Application.Current?.Dispatcher, () =>
              ServiceLocator.Instance.GetMessageDialogService().ShowDualStateMessageBox(
                                messageForLocalFileSave,
                                VisualIdManager.GetManager().GetString(I18NStringKey.Save),
                                VisualIdManager.GetManager().GetString(I18NStringKey.SaveChangesButtonText),
                                VisualIdManager.GetManager()
                                    .GetString(I18NStringKey.BA_ProjectMapper_CancelButtonText),
                                CustomDialogIcons.Warning,
                                true) is DualStateDialogResult.Button1))
            {
                save = true;
            }

            return save;
        }

        private static void UpdateLocalFile()
        {
            try
            {
                string localFilePath = ApplicationViewModel.Instance.LocalFilePath;

                // Exports to the current local path, passing the place package path or an empty
                // string when it is null. The hydra-migration flag is cleared only when the export
                // succeeds.
                bool exportStatus = ProjectFileManager.ExportProject(localFilePath, PlaceImportUIService.LocalPlacePackagePath??string.Empty);
                if (ApplicationViewModel.Instance.IsHydraMigrationRequired && exportStatus)
                {
                    ApplicationViewModel.Instance.IsHydraMigrationRequired = false;
                }

                Log.LogInformation("myRoomXC LocalMode | File saved at {LocalFilePath}.", localFilePath);
            }
            catch (System.Exception e)
            {

                // Failures are logged and reported in an error dialog on the UI thread, and are
                // not rethrown. SaveCloudAndLocal therefore still returns the cloud result.
                Log.LogError(e, "myRoomXC LocalMode  | An error occurred while saving the file locally.");

                UtilityFunctions.RunOnUIThread(Application.Current.Dispatcher,
                    () =>
                    {
                        ServiceLocator.Instance.GetMessageDialogService().ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.UploadFailedDialog_Message));
                    });
            }
        }

        private static ILogger<CloudConnectedProjectSaveService> Log
        {
            get { return BelridorLogging<CloudConnectedProjectSaveService>.Log; }
        }

    }
}
