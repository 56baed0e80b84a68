/*
 * Resolves a mismatch between the open project and its cloud record with two popup commands, each
 * of which ends by closing "PlaceIntegrationSyncView" whether or not it succeeded. SetParameter
 * must run first to supply the cloud entity name and the project name. Renaming copies the cloud
 * name onto the project and records the old and new names in UploadMetaDataPreparationService.
 * Creating a new entity resets the project data and clears the older-version and local flags. In
 * place-first mode, both commands then record a save milestone.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.BelteVan;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Notifications;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.ProjectUploadToCloud;
using Belridor.Gulliver.TemplateProjectFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.PlaceIntegration
{
    [BelridorLogging]
    public class PlaceIntegrationSyncViewModel : ViewModelBase, IParameterReceiver
    {
        public string CloudEntityName {
            get
            {
                return cloudEntityName;
            } 
            private set
            {
                // The change notification fires only on a real change, so assigning the same name
                // twice leaves bindings alone.
                if (cloudEntityName != value)
                {
                    cloudEntityName = value;
                    OnPropertyChanged(nameof(CloudEntityName));
                }
            }
        }

        public string ProjectName
        {
            get
            {
                return projectName;
            }
            private set
            {
                if (projectName != value)
                {
                    projectName = value;
                    OnPropertyChanged(nameof(ProjectName));
                }
            }
        }
        public ICommand CreateNewCloudEntityCommand { get; private set; }

        public ICommand RenameProjectCommand { get; private set; }
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            CreateNewCloudEntityCommand = new DelegateCommand<object>(x => CreateNewCloudEntity());
            RenameProjectCommand = new DelegateCommand<object>(RenameProject);
        }

        private string cloudEntityName = string.Empty;
        private string projectName = string.Empty;
        private static ILogger<PlaceIntegrationSyncViewModel> Log => BelridorLogging<PlaceIntegrationSyncViewModel>.Log;

        /// <summary>
        /// Expects at least two parameters: index 0 is the cloud name and index 1 the project name;
        /// fewer throws. A null entry becomes an empty string through Convert.ToString.
        /// </summary>
        public void SetParameter(params object[] parameters)
        {
            CloudEntityName = Convert.ToString(parameters[0]);
            ProjectName = Convert.ToString(parameters[1]);
        }

        private void RenameProject(object a)
        {
            try {
                // The previous name must be captured before Name is overwritten on the next line.
                UploadMetaDataPreparationService.PreviousProjectName = ProjectModelView.GetInstance.Name;
                ProjectModelView.GetInstance.Name = CloudEntityName;
                // Reads the name back from the model rather than reusing CloudEntityName, so it
                // records whatever the Name setter kept.
                UploadMetaDataPreparationService.NewProjectName = ProjectModelView.GetInstance.Name;
                SetPlaceFirstSaveMetaDataIfInPlaceFirstMode(Infrastructure.DatabaseFramework.VersionOperationTypes.RenamedProject);
            } catch (Exception ex) {
                // Clears both names so a failed rename leaves no half-set pair behind; the logged
                // current name may already be the cloud name if the failure came after the
                // assignment.
                UploadMetaDataPreparationService.PreviousProjectName = string.Empty;
                UploadMetaDataPreparationService.NewProjectName = string.Empty;
                Log.LogError(ex, "PlaceDataMismatch: Failed to rename project from {CurrentProjectName} to {CloudEntityName}.",
                    ProjectModelView.GetInstance.Name,
                    CloudEntityName);
                MessageDialogService.ShowError(ex.Message);
            }

            ClosePopupView("PlaceIntegrationSyncView");
        }

        private void CreateNewCloudEntity() {
            UtilityFunctions.SetWaitCursor();
            try {
                // Template databases reset only their own project details; other projects reset
                // both local and cloud data through the helper.
                if (TemplatedProjectServicesContainer.GetProjectTemplateDBService().IsTemplateDB) {
                    TemplatedProjectServicesContainer.GetProjectTemplateDBService().ResetProjectDetailsForTemplatedProject();
                } else {
                    PlaceIntegrationSyncHelper.Instance.ResetLocalAndCloudData(false);
                }
                // The flags are cleared before the milestone is recorded, so SetSaveMetaData reads
                // IsOlderOrLocalProject after the reset.
                ApplicationViewModel.Instance.IsOlderVersionProjectInPlaces = false;
                ApplicationViewModel.Instance.IsLocalProject = false;
                Singleton<GuiNotificationService>.Instance.HideNotification(NotificationType.ProjectNotOfflineCompatible);
                SetPlaceFirstSaveMetaDataIfInPlaceFirstMode(Infrastructure.DatabaseFramework.VersionOperationTypes.Save);
            } catch (Exception ex) {
                // Failures are logged and shown in an error dialog, and the cursor is still
                // restored below.
                Log.LogError(ex, "PlaceDataMismatch: Failed to reset GUID and cloud for project : {ProjectName}.", ProjectModelView.GetInstance.Name);
                MessageDialogService.ShowError(ex.Message);
            }

            UtilityFunctions.SetDefaultCursor();
            ClosePopupView("PlaceIntegrationSyncView");
        }

        private void SetPlaceFirstSaveMetaDataIfInPlaceFirstMode(Infrastructure.DatabaseFramework.VersionOperationTypes milestoneType)
        {
            if (ApplicationViewModel.Instance.IsInPlaceFirstMode)
            {
                PlaceFirst.PlaceFirstServicesContainer.GetBelridorConnectSaveMetaDataService() 
                    .SetSaveMetaData(milestoneType, ApplicationViewModel.Instance.IsOlderOrLocalProject);
            }
        }
    }
}
