/*
 * Saves a project for cloud-sync-enabled standalone products using the legacy sync services. New
 * projects go through the save dialog, and the chosen name is written back into the parameter
 * before SaveProject runs. Before validation passes, an open RFI view triggers a prompt to delete
 * RFIs that have empty descriptions; cancelling stops the save. Writing the file first syncs place
 * integration data and resets cloud references for places the user can no longer access, then
 * exports, so the exported file carries the synced state. A successful save updates the
 * most-recently-used list on the UI thread.
 */
using static Belridor.Gulliver.DomainObjects.Database.ProjectFileManagerDAO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.BelteVan;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.PlaceIntegration;
using Belridor.Gulliver.QuantumResi.ProjectUploadToCloud;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Main
{
    [BelridorLogging]
    public class LDPlusCloudConnectedProjectSaveService : ProjectSaveServiceBase
    {
        public LDPlusCloudConnectedProjectSaveService(SaveProjectParameter saveParameter) : base(saveParameter)
        {
        }

        public override bool SaveNewProject()
        {
            return SaveFileService.ShowSaveDialogAndExecuteAction(saveParameter.FilePath, () =>
            {
                saveParameter.FilePath = SaveFileService.FileName;
                return SaveProject();
            });
        }

        protected override bool SaveProjectToFile()
        {
            Log.LogInformation("Syncing the cloud entitites using the legacy services");
            SyncProjectWithCloud();
            // The export runs after the sync, so any identifiers and place data changed by
            // SyncProjectWithCloud are included in the written file.
            return ProjectFileManager.ExportProject(saveParameter.FilePath);
        }

        protected override void AfterProjectSaveComplete(bool projectSaved)
        {
            if (projectSaved)
            {
                // Update the MRU File list...
                UtilityFunctions.RunOnUIThread(Application.Current?.Dispatcher, () =>
                {
                    if (!ProjectModelView.IsProjectNull &&
                        !string.IsNullOrEmpty(ProjectModelView.GetInstance.ProjectSavePath))
                        MRUManager.AddMRUItem(ProjectModelView.GetInstance.ProjectSavePath);
                });
            }
        }

        protected override bool ValidateProjectForSave()
        {
            return HandleEmptyRFIs();
        }

        private bool HandleEmptyRFIs()
        {
            var dialogService = ServiceLocator.Instance.GetDialogService();
            // RFIs are checked only while the RFI view dialog is open; otherwise validation always
            // passes.
            if (dialogService.IsDialogOpen("RFIView"))
            {
                // ToList takes a snapshot so that deleting RFIs below does not change the sequence
                // being enumerated.
                var emptyRFIList = Project.Fetch().ObservableRFIs.Where(rfi => rfi.HasEmptyDescriptions).ToList();
                if (emptyRFIList.Any())
                {
                    var dialogResult = MessageDialogService.ShowContinueCancel(
                        languageManager.GetString(I18NStringKey.RFIView_DeleteEmptyRFIs_Message),
                        dialogIcon: CustomDialogIcons.Warning);
                    // Continue deletes every empty RFI and lets the save proceed. Any other result
                    // returns false and stops the save, leaving the RFIs untouched.
                    if (dialogResult is CustomDialogResults.Continue)
                    {
                        foreach (var rfi in emptyRFIList)
                        {
                            rfi.Delete();
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private void SyncProjectWithCloud()
        {
            if (Project.Fetch().PlaceEntitesExists())
            {
                // Syncing runs only when ShowSyncDialogWhenPlaceDataMismatch returns false. Wait
                // blocks the calling thread until the background sync completes, so the second
                // project save below sees its results.
                if (!BelridorConnectSaveUIService.Instance.ShowSyncDialogWhenPlaceDataMismatch())
                {
                    Task.Run(() => PlaceIntegrationSyncHelper.Instance.SyncPlaceIntegrationDetails(saveParameter.FilePath)).Wait();

                    //Saving again to Sync IP Information in the project file after syncing place integration information..
                    Project.SaveProject(true);
                }
            }

            // If there is no place name for a project with deleted place, need to clear up place/instance guid 
            if (ProjectModelView.GetInstance.CloudSyncStatus == CloudSyncStatusEnum.NonAccessiblePlace)
            {
                Log.LogInformation("User does not have access to current place hence resetting the data so that new place could be created.");

                //We are removing reference ids once place is marked as deleted on url.
                Project.Fetch().ResetGUIDAndCloudDataForNonTemplatedProject();
            }
        }

        private static ILogger<LDPlusCloudConnectedProjectSaveService> Log
        {
            get { return BelridorLogging<LDPlusCloudConnectedProjectSaveService>.Log; }
        }
    }
}
