/*
 * Saves a project that is linked to a cloud template, either as a template or as a templated
 * system, and shows an error dialog when the save fails. SaveTemplateProjectOnCloud runs in a
 * fixed order: for a live edit, it first points the local file path at the cached copy found by
 * artifact id. It then aligns the local project name with the cloud place name, and finally hands
 * the project to the backend save service that matches the active template database.
 * BeforeLiveEditSave and AfterLiveEditSave bracket a live-edit save by turning the templated
 * system into a template and back, so the save takes the template path. Shared state is the
 * application view model's local file path, the save metadata service and the project model view.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;
using System.Threading;
using System.Threading.Tasks;
using System;
using System.Windows.Threading;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.TemplateProjectFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.IO;

namespace Belridor.Gulliver.QuantumResi.PlaceIntegration
{
    [BelridorLogging]
    public class BelridorConnectTemplatedProjectSaveUIService : IBelridorConnectTemplatedProjectSaveUIService
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        /// <summary>
        /// Takes the application's dispatcher, which is null when no WPF application is running.
        /// The work sequencer is built from that dispatcher and later runs the name change as
        /// foreground work.
        /// </summary>
        protected BelridorConnectTemplatedProjectSaveUIService()
        {
            Dispatcher = Application.Current?.Dispatcher;
            defaultWorkSequencer = InstanceContainer.GetDefaultWorkSequencer(Dispatcher);
            templatedProjectSaveBackendService = new TemplatedProjectSaveBackendService();
        }
        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>
        /// Property returns the instance of the BelridorConnectTemplatedProjectSaveUIService class.
        /// </value>
        public static IBelridorConnectTemplatedProjectSaveUIService Instance
        {
            get { return lazyInstance.Value; }
        }
        /// <summary>
        /// The instance is created on first access to Instance; the default Lazy mode lets only one
        /// thread run the factory.
        /// </summary>
        private static readonly Lazy<IBelridorConnectTemplatedProjectSaveUIService> lazyInstance = new(() =>
        {
            return new BelridorConnectTemplatedProjectSaveUIService();
        });
        protected Dispatcher Dispatcher { get; private set; }
        readonly TemplatedProjectSaveBackendService templatedProjectSaveBackendService;
        private readonly IWorkSequencer defaultWorkSequencer;

        /// <summary>
        /// This method performs the desired action in case a  connected template project is saved
        /// </summary>
        /// <param name="uploadLiveEditChangesToTemplate">Whether the data is to be overwritten on saved templates</param>
        public async Task<bool> SaveTemplateProjectOnCloud(bool uploadLiveEditChangesToTemplate = false)
        {
            // The cached copy is looked up only for a live-edit save with a non-blank local path.
            // If that lookup fails, the method returns false before any name sync or upload, and
            // the lookup has already shown its own error.
            if(uploadLiveEditChangesToTemplate && !string.IsNullOrWhiteSpace(ApplicationViewModel.Instance.LocalFilePath))
            {
                var isLocalPathUpdated = UpdateLocalFilePathForLiveEdit();
                if (!isLocalPathUpdated)
                {
                    return false;
                }
            }

            // The name sync finishes before the backend save, so the project handed to it already
            // carries the cloud name.
            await SyncTemplatedProjectLocalNameWithCloudName();

            bool savedSuccessfully = false;
            string errorMessage = null;
            // The template database check comes first, and the templated-system path is tried only
            // when it fails. If neither database type applies, nothing is saved, the result stays
            // false and the failure dialog follows. The templated-system path saves only the first
            // processor system and can return its own error message.
            if (TemplatedProjectServicesContainer.GetProjectTemplateDBService().IsTemplateDB)
            {
                savedSuccessfully = await templatedProjectSaveBackendService.SaveTemplateAndSendUploadRequest(ProjectModelView.GetInstance, ApplicationViewModel.Instance.LocalFilePath);
            }
            else if (TemplatedProjectServicesContainer.GetTemplatedSystemDBService().IsTemplatedSystemDB)
            {
                (savedSuccessfully, errorMessage) = await templatedProjectSaveBackendService.SaveTemplateSystemAndSendUploadRequest(ProjectModelView.GetInstance, ProjectModelView.GetInstance.ProcessorSystemsCollection[0], CancellationToken.None, ApplicationViewModel.Instance.LocalFilePath);
            }

            // The local export depends only on the export milestone in the save metadata, not
            // on whether the upload succeeded, and it is checked before the reset below.
            if(PlaceFirstServicesContainer.GetBelridorConnectSaveMetaDataService().SaveMetadata.HasMilestoneType(VersionOperationTypes.ExportToFile))
            {
                PlaceFirstProjectExportHandler.Instance.ExportToFileInPlaceFirst(null, Dispatcher);
            }

            if (savedSuccessfully)
            {
                Log.LogInformation("myRoomXC | Saving successful for connected templated Project.");
                // The save metadata is reset only after a successful save; a failed save leaves it
                // untouched for the next attempt.
                PlaceFirstServicesContainer.GetBelridorConnectSaveMetaDataService().ResetSaveMetaData();
            }
            else
            {
                Log.LogInformation("myRoomXC | Saving failed for connected templated Project.");
                // With no dispatcher, the failure is only logged and returned, and no dialog is
                // shown.
                if (Dispatcher != null)
                {
                    // Awaiting the dispatcher operation means the method returns only after the
                    // error dialog call has run on the UI thread.
                    await Dispatcher.BeginInvoke(() =>
                    {
                        // A backend error message wins; the generic localized saving-failed text
                        // is used only when the backend returned none or a blank message.
                        errorMessage = string.IsNullOrWhiteSpace(errorMessage) ?
                            BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.IDS_MRXC_SAVING_FAILED_ERR) : errorMessage;
                        Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(errorMessage);
                    });
                }
            }
            return savedSuccessfully;
        }

        /// <summary>
        /// This function is basically called when Edit Template is done. This will basically convert the templated System to a Template so that it
        /// can go via the new save flow. 
        /// </summary>
        /// <returns>TRue /False on whether the operation was sucessful</returns>
        public bool BeforeLiveEditSave()
        {
            // The save comment is set to a localized template-update text formatted with the
            // current project name before the conversion.
            PlaceFirstServicesContainer.GetBelridorConnectSaveMetaDataService().SaveMetadata.Comments = VisualIdManager.GetManager().GetString(Infrastructure.I18N.I18NStringKey.IDS_MRXC_PLACE_FIRST_TEMPLATE_UPDATE_COMMENT,
                                                                                                                                                                        Project.Fetch().Name);
            // Returns the conversion result; AfterLiveEditSave turns the template back into a
            // templated system once the save is done.
            return templatedProjectSaveBackendService.ConvertTemplatedSystemToTemplate();
        }

        /// <summary>
        /// This function is basically called after the edit template save is over. This basically converts a Template back to a templated system.
        /// </summary>
        public void AfterLiveEditSave()
        {
            templatedProjectSaveBackendService.ConvertTemplateToTemplatedSystem();
        }

        /// <summary>
        /// Searches the local cache directory and all its subdirectories for files whose names
        /// start with the live-edit artifact id, and takes the first match. For example, an id
        /// rendered as abc matches both abc.db and abc_old.db, and whichever one GetFiles lists
        /// first is used.
        /// </summary>
        private static bool UpdateLocalFilePathForLiveEdit()
        {
            try
            {
                DirectoryInfo directory = new DirectoryInfo(PlaceFirstUtilities.GetMyRoomXCLocalCacheDirectory());
                FileInfo[] filelist = directory.GetFiles
                        (Singleton<TemplatedProjectLiveEditData>.Instance.ProjectTemplateArtifactId.ToString() + "*", SearchOption.AllDirectories);
                // If nothing matches, indexing the empty array throws, so the catch shows the
                // no-local-copy error and the method returns false. A missing cache directory ends
                // the same way.
                ApplicationViewModel.Instance.LocalFilePath = filelist[0].FullName;
                return true;
            }
            catch (Exception e)
            {
                Log.LogError(e, "myRoomXC LocalMode  | An error occurred while saving the file locally.");
                Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(BelridorI18NReader.GetReader().GetInstance().
                                                                                 GetString(I18NStringKey.IDS_MRXC_OFFLINE_EDIT_NO_LOCAL_COPY_ERR));
            }
            return false;
        }

        /// <summary>
        /// Syncs the MyRoomXC Local Project name with the Cloud Place Name.
        /// Retrieves Place name from Cloud using PlaceId stored in MyRoomXC Project.
        /// Cloud Place name may change at any stage during the project lifecycle.
        /// This check is required to ensure that both MyRoomXC Local and Cloud Place names are in sync when Edit template flow is initiated.
        /// </summary>
        /// <returns>Task.</returns>

		[SuppressMessage("Usage", "VSTHRD002:Avoid problematic synchronous waits", Justification = "Setting name is expected to be synchronous")]
        public async Task SyncTemplatedProjectLocalNameWithCloudName()
        {  
            // The cloud name is fetched only when the project has a place id; without one the
            // local name is left alone.
            var project = Project.Fetch();
            string cloudEntityName = null;
            if (project.PlaceIntegrationDetails?.PlaceId != null)
            {
                //Fetch name from cloud using Place Id.
                cloudEntityName = await templatedProjectSaveBackendService.GetCloudEntityName(project.PlaceIntegrationDetails.PlaceId.Value,ProjectModelView.GetInstance);
            }
            // The rename is skipped when the cloud name is blank, already equal under an ordinal
            // case-sensitive comparison, or the project is on-premises.
            if (!string.IsNullOrWhiteSpace(cloudEntityName) &&
                !cloudEntityName.Equals(project.Name) &&
                 !project.IsOnPremProject)
            {				
                // The assignment is handed to the work sequencer as foreground work and waited on.
                // A name that fails validation is logged, and the local name is kept.
                defaultWorkSequencer.WaitOnForegroundWork(() =>
                {
                    try
                    {
                        ProjectModelView.GetInstance.Name = cloudEntityName;
                    }
                    catch (PreValidationException ex)
                    {
                        Log.LogError(ex, "myRoomXC | name could not update due to error");
                    }
                });
            }
        }
    }
}
