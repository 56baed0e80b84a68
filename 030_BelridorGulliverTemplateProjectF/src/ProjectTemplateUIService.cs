/*
 * Drives the template workflows in the UI by publishing events through the event messenger and
 * passing database work to ProjectTemplateDBService from TemplatedProjectServicesContainer.
 * CreateTemplateProject opens a source template as a new project and hooks model view
 * initialization to rename it, set cloud sync, show the project wizard for skeleton templates and
 * then turn the project into a template. When the ProjectLoaded event arrives, a cloud-synced
 * template is saved. HandleProjectWizardFinishedForTemplate creates a place for cloud-synced
 * templates that are not skeletons and points the UI at that place's template page.
 */
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Utilities = Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.TemplateProjectFramework
{
    /// <summary>
    /// Visual logic specific to new template project workflow.
    /// </summary>
    [BelridorLoggingAttribute]
    public class ProjectTemplateUIService
    {
        #region Private Fields.

        /// <summary>
        /// Format for ConstructTemplateUiUrl: {0} takes the navigation base URL and {1} takes the
        /// place ID.
        /// </summary>
        private const string templateUiUrl = "{0}#/place/{1}/template-ui";

        #endregion Private Fields.

        #region CTOR

        internal ProjectTemplateUIService()
        { }

        #endregion CTOR

        #region Public Properties.

        /// <summary>
        /// Resolved from the container on every access; this class keeps no instance of its own.
        /// </summary>
        public static ProjectTemplateUIService Instance
        {
            get
            {
                return TemplatedProjectServicesContainer.GetProjectTemplateUIService();
            }
        }

        #endregion Public Properties.

        /// <summary>
        /// Fetches the reader instance anew on every access.
        /// </summary>
        private static Infrastructure.I18N.IBelridorI18NReaderInstance languageManager
        {
            get
            {
                return BelridorI18NReader.GetReader().GetInstance();
            }
        }

        /// <summary>
        /// Resolved from the service locator on every access, so subscribe and unsubscribe calls go
        /// to whatever messenger it returns.
        /// </summary>
        private UIFramework.WpfCore.Events.IUIEventMessenger EventMessenger
        {
            get
            {
                return CoreInfrastructure.Singleton<Utilities.ServiceLocator>.Instance.GetEventMessenger();
            }
        }

        private static ILogger<ProjectTemplateUIService> Log
        {
            get
            {
                return BelridorLogging<ProjectTemplateUIService>.Log;
            }
        }

        #region Public Methods.

        /// <summary>
        /// Returns false without checking the template record when attaching fails. Otherwise the
        /// result is IsTemplateDB of the database service.
        /// </summary>
        public bool IsValidTemplate(string templatePath)
        {
            bool isVaildTemplateDB = false;
            if (TemplatedProjectUtilities.AttachProjectDatabase(templatePath))
            {
                isVaildTemplateDB = TemplatedProjectServicesContainer.GetProjectTemplateDBService().IsTemplateDB;
            }
            return isVaildTemplateDB;
        }

        /// <summary>
        /// Creates new project from template and renames the template if required.
        ///
        /// It initiates project load for template project in provided path.
        /// </summary>
        /// <param name="newTemplateName">new template name</param>
        /// <param name="sourceTemplatePath">source template db path</param>
        /// <param name="placeId">place id of template place</param>
        /// <param name="isConnectedTemplate">determines cloud sync at the time of project creation.</param>
        public void CreateTemplateProject(string newTemplateName, string sourceTemplatePath, Guid? placeId, bool isConnectedTemplate)
        {
            // A missing file is only logged; the user sees no error.
            if (File.Exists(sourceTemplatePath))
            {
                //Hack: Removing busy animation indicator only text. The reason this busy indicator has this dirty hack is below :
                // 1) Project Model view has no notification to indicate that it has loaded.
                // 2) initial load of project has no callback or event raised when it finishes loading
                // 3) First subscribe to model view initialized event.
                // 4) once logic is done unsubscribe to the event
                // 5) hide busy animation
                BusyAnimationIndicator.BusyText = string.Empty;

                // Shared with the local functions below: a wizard reset cancels it, and
                // OnModelViewInit then skips turning the project into a template.
                var openCancellationToken = new CancellationTokenSource();

                //Fire and forget
                using (BusyAnimationIndicator.Instance)
                {
                    // Handlers are registered before the open request is published, so they are in
                    // place when loading raises these events.
                    DomainObjectModelViewBase.OnModelViewInitialized -= OnModelViewInit;
                    DomainObjectModelViewBase.OnModelViewInitialized += OnModelViewInit;
                    // OnTemplateCreated removes this subscription itself, so it handles a single
                    // project load.
                    EventMessenger.SubscribeToUICommunicationEvent(this, OnTemplateCreated, UICommunicationType.ProjectLoaded);

                    // OpenAsNewProject makes the source file the base of a new project instead of
                    // opening it in place.
                    OpenProjectEventArgs eventData = new OpenProjectEventArgs()
                    {
                        FilePath = sourceTemplatePath,
                        OpenAsNewProject = true,
                        CancellationTokenSource = openCancellationToken
                    };
                    UICommunicationEventArgs args = new UICommunicationEventArgs(UIContext.Application, UICommunicationType.OpenProject, eventData);
                    EventMessenger.PublishUICommunicationEvent(args);
                }

                // Any exception from Cancel is ignored.
                void OnProjectWizardReset(UICommunicationEventArgs eventArgs)
                {
                    try
                    {
                        openCancellationToken.Cancel();
                    }
                    catch
                    {
                    }
                }

                // Raised for every model view that initializes. It acts only on the
                // ProjectModelView and unsubscribes first, so its work runs once per call to
                // CreateTemplateProject.
                void OnModelViewInit(DomainObjectModelViewBase modelView, double percentComplete)
                {
                    if (modelView is ProjectModelView projectModelViewInstance)
                    {
                        DomainObjectModelViewBase.OnModelViewInitialized -= OnModelViewInit;

                        projectModelViewInstance.Name = newTemplateName;
                        projectModelViewInstance.EnableCloudSync = isConnectedTemplate;
                        Log.LogInformation("myRoomXC | Create template project: Set cloud syncing to {EnableCloudSync}.", projectModelViewInstance.EnableCloudSync);

                        TemplatedProjectUtilities.SetCurrentUserInfoInPrimaryInstaller();

                        // The reset subscription exists only while ShowProjectWizard runs, so only
                        // a reset during that call cancels the token.
                        if (TemplatedProjectServicesContainer.GetProjectTemplateDBService().IsSkeletonTemplateDB)
                        {
                            //Hack: Subscribe to event on which project wizard was resetted.
                            EventMessenger.SubscribeToUICommunicationEvent(this, OnProjectWizardReset, UICommunicationType.ProjectWizardReset);
                            ShowProjectWizard(newTemplateName);
                            EventMessenger.UnsubscribeToUICommunicationEvent(this, UICommunicationType.ProjectWizardReset);
                        }

                        // A wizard reset leaves the opened project as an ordinary project.
                        if (!openCancellationToken.IsCancellationRequested)
                        {
                            MakeCurrentProjectAsTemplateProject(placeId);
                        }
                    }
                }
            }
            else
            {
                Log.LogInformation("myRoomXC | Template File path is not correct : {SourceTemplatePath}", sourceTemplatePath);
            }
        }

        /// <summary>
        /// Unsubscribes first so only one load is handled. It saves only when cloud sync is on and
        /// the database has a template record. Save metadata is reset before the SaveProject event
        /// is handed to RunOnUIThreadAsync at Normal priority.
        /// </summary>
        private void OnTemplateCreated(UICommunicationEventArgs obj)
        {
            EventMessenger.UnsubscribeToUICommunicationEvent(this, UICommunicationType.ProjectLoaded);

            if (Project.Fetch().EnableCloudSync.GetValueOrDefault() && TemplatedProjectServicesContainer.GetProjectTemplateDBService().IsTemplateDB)
            {
                Log.LogInformation("myRoomXC | Template project created. Publishing Save Project event.");
                PlaceFirstServicesContainer.GetBelridorConnectSaveMetaDataService().ResetSaveMetaData();

                Utilities.UtilityFunctions.RunOnUIThreadAsync(Dispatcher.CurrentDispatcher, () =>
                {
                    UICommunicationEventArgs args = new UICommunicationEventArgs(UIContext.Application, UICommunicationType.SaveProject);
                    EventMessenger.PublishUICommunicationEvent(args);
                }, DispatcherPriority.Normal);
            }
        }

        /// <summary>
        /// Listeners get the Before event before the dialog is prepared and the Opened event before
        /// it is shown, and the dialog receives the new template name.
        /// </summary>
        private void ShowProjectWizard(string newTemplateName)
        {
            UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(UICommunicationType.BeforeProjectWizardOpenedForOldDB);
            EventMessenger.PublishUICommunicationEvent(eventArgs);

            var dialogService = CoreInfrastructure.Singleton<Utilities.ServiceLocator>.Instance.GetDialogService();
            UIFramework.WpfCore.Services.DialogHandle templateDialog = dialogService.PrepareDialog("ProjectWizard");
            eventArgs = new UICommunicationEventArgs(UICommunicationType.ProjectWizardOpenedForOldDB);
            EventMessenger.PublishUICommunicationEvent(eventArgs);
            dialogService.ShowDialog(templateDialog, BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)I18NStringKey.X16633XModalDialogTitle), true, newTemplateName);
        }

        /// <summary>
        /// Opens the file in place, not as a new project, and passes isLocal on as IsLocalProject.
        /// A missing file is only logged.
        /// </summary>
        public void OpenTemplateProject(string templateFilePath, bool isLocal)
        {
            if (File.Exists(templateFilePath))
            {
                OpenProjectEventArgs eventData = new OpenProjectEventArgs()
                {
                    FilePath = templateFilePath,
                    IsLocalProject = isLocal
                };
                UICommunicationEventArgs args = new UICommunicationEventArgs(UIContext.Application, UICommunicationType.OpenProject, eventData);
                EventMessenger.PublishUICommunicationEvent(args);
            }
            else
            {
                Log.LogInformation("myRoomXC | Template File path is not correct : {TemplateFilePath}", templateFilePath);
            }
        }

        /// <summary>
        /// Passes the error dialog to RunOnUIThreadAsync on the current dispatcher instead of
        /// showing it in the caller's context.
        /// </summary>
        public void ShowError(string error)
        {
            Utilities.UtilityFunctions.RunOnUIThreadAsync(Dispatcher.CurrentDispatcher, () =>
            {
                var messageDialogService = CoreInfrastructure.Singleton<Utilities.ServiceLocator>.Instance.GetMessageDialogService();
                messageDialogService.ShowError(error, false);
            }, DispatcherPriority.Normal);
        }

        /// <summary>
        /// The result tells the wizard whether to close. Place creation runs only for cloud-synced
        /// projects that are not being built from a skeleton. An empty place ID counts as failure:
        /// an error is shown and the wizard stays open. Otherwise the UI receives a SetSourceUrl
        /// event for the place's template page.
        /// </summary>
        public async Task<bool> HandleProjectWizardFinishedForTemplate(Action raiseEventToDisableProjectWizard, Action raiseEventToEnableProjectWizard)
        {
            bool shouldCloseProjectWizard = true;
            ProjectModelView instance = ProjectModelView.GetInstance;
            if (instance.EnableCloudSync.GetValueOrDefault() && !TemplatedProjectServicesContainer.GetProjectTemplateDBService().IsCreatingNewTemplateFromSkeleton())
            {
                var templatePlaceId = await CreatePlaceForTemplatedProduct(raiseEventToDisableProjectWizard, raiseEventToEnableProjectWizard);
                if (templatePlaceId == Guid.Empty)
                {
                    CoreInfrastructure.Singleton<Utilities.ServiceLocator>.Instance.GetMessageDialogService().ShowError(languageManager.GetString(I18NStringKey.X36320XStarterTemplateFailedCreatingPlaceAsTemplateProduct), false);
                    shouldCloseProjectWizard = false;
                }
                else
                {
                    UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(UIContext.Application, UICommunicationType.SetSourceUrl, ConstructTemplateUiUrl(templatePlaceId.ToString()));
                    EventMessenger.PublishUICommunicationEvent(eventArgs);
                }
            }

            return shouldCloseProjectWizard;
        }

        /// <summary>
        /// Reports a failed conversion to the user; ProjectTemplateDBService has already logged the
        /// cause.
        /// </summary>
        private void MakeCurrentProjectAsTemplateProject(Guid? placeId)
        {
            var status = TemplatedProjectServicesContainer.GetProjectTemplateDBService().MakeCurrentProjectAsTemplateProject(placeId);
            if (!status)
            {
                CoreInfrastructure.Singleton<Utilities.ServiceLocator>.Instance.GetMessageDialogService().ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.X36434XTemplateProjectMakeProjectAsTemplateFileFailed), false);
            }
        }

        /// <summary>
        /// The wizard is disabled while CreatePlace is awaited and enabled again after it returns.
        /// </summary>
        private async Task<Guid> CreatePlaceForTemplatedProduct(Action raiseEventToDisableProjectWizard, Action raiseEventToEnableProjectWizard)
        {
            raiseEventToDisableProjectWizard();
            var templatePlaceId = await TemplatedProjectService.CreatePlace();
            raiseEventToEnableProjectWizard();
            return templatePlaceId;
        }

        /// <summary>
        /// For place ID p the result is the navigation base URL followed by
        /// "#/place/p/template-ui".
        /// </summary>
        private string ConstructTemplateUiUrl(string placeId)
        {
            return string.Format(templateUiUrl, ApiConstants.PlaceFirstNavigationUrl, placeId);
        }

        #endregion Public Methods.
    }
}
