/*
 * Drives the dialog shown before a cloud upload when the project name may have changed. Each round
 * starts with a RenameOrCreateNewProject UI event, which subscribes to the project model view's
 * changes, records the current name as a baseline and picks the message from the event data. Name
 * edits go through ProjectName into the singleton ProjectModelView, and its Name notifications
 * copy the accepted name back here and into UploadMetaDataPreparationService. Both action buttons
 * stay disabled until the name is accepted and differs from the baseline. Create, rename, cancel
 * and dispose all detach the handler, and create and rename also clear the baseline.
 */
using System.Windows.Input;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.ProjectUploadToCloud
{
    /// <summary>
    /// ViewModel of the project name confirmation dialog, which lets the user rename the existing
    /// cloud project or create a new one.
    /// </summary>
    [BelridorLogging]
    public class ProjectNameConfirmationViewModel : ViewModelBase
    {
        private ProjectConfirmationMesssageType confirmationMessageType;
        private string confirmationMessageText;
        private string projectName;
        /// <summary>
        /// Becomes false when the model view rejects a name and true when it accepts one; together
        /// with the baseline comparison it gates both action commands.
        /// </summary>
        private bool allowRenameOrCreateNew;
        /// <summary>
        /// Name captured when the dialog opened; the commands compare against it and Cancel
        /// restores it. Create and rename reset it to empty.
        /// </summary>
        private string previousProjectName = string.Empty;

        /// <summary>
        /// ConfirmationMessageText
        /// </summary>
        public string ConfirmationMessageText
        {
            get
            {
                return confirmationMessageText;
            }

            internal set
            {
                // Notifies only on a real change, so assigning the same text again does not
                // refresh bindings.
                if (confirmationMessageText != value)
                {
                    confirmationMessageText = value;
                    RaisePropertyChangedEvent(nameof(ConfirmationMessageText));
                }
            }
        }

        /// <summary>
        /// ConfirmationMessageType
        /// </summary>
        public ProjectConfirmationMesssageType ConfirmationMessageType
        {
            get
            {
                return confirmationMessageType;
            }

            internal set
            {
                if (confirmationMessageType != value)
                {
                    confirmationMessageType = value;
                    RaisePropertyChangedEvent(nameof(ConfirmationMessageType));
                }
            }
        }

        /// <summary>
        /// ProjectName
        /// </summary>
        public string ProjectName
        {
            get
            {
                return projectName;
            }

            set
            {
                // The value is pushed into the model view rather than stored here; on success the
                // backing field is refreshed by ProjectModelView_PropertyChanged when the model
                // view reports its Name change.
                try
                {
                    ProjectModelView.GetInstance.Name = value;
                    allowRenameOrCreateNew = true;
                }
                catch (PreValidationException)
                {
                    // On a rejected name the typed text is still kept so the getter returns it,
                    // both commands become disabled, and the exception is rethrown to the caller.
                    allowRenameOrCreateNew = false;
                    projectName = value;
                    throw;
                }
                finally
                {
                    // Runs on success and failure alike so the buttons' enabled state always
                    // follows allowRenameOrCreateNew.
                    RaiseCanExecuteChanged(RenameProjectCommand);
                    RaiseCanExecuteChanged(CreateNewProjectCommand);
                }
            }
        }

        /// <summary>
        /// CreateNewProjectCommand
        /// </summary>
        public ICommand CreateNewProjectCommand { get; private set; }

        /// <summary>
        /// RenameProjectCommand
        /// </summary>
        public ICommand RenameProjectCommand { get; private set; }

        /// <summary>
        /// CancelCommand
        /// </summary>
        public ICommand CancelCommand { get; private set; }

        /// <inheritDoc/>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Both action commands share one predicate, so they are enabled or disabled together;
            // Cancel is given no predicate.
            CreateNewProjectCommand = new DelegateCommand<object>(CreateNewProject, CanExecuteCreateNewProject);
            RenameProjectCommand = new DelegateCommand<object>(OverwriteExistingProject, CanExecuteOverwriteExistingProject);
            CancelCommand = new DelegateCommand<object>(Cancel);
        }

        /// <inheritDoc/>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Each showing of the dialog is set up by this UI event rather than by the
            // constructor.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(RenameOrCreateNewProject, UICommunicationType.RenameOrCreateNewProject);
        }

        private void RenameOrCreateNewProject(UIEventArgs args)
        {
            // Attached for the life of one dialog round and detached by every exit path below.
            ProjectModelView.GetInstance.PropertyChanged += ProjectModelView_PropertyChanged;
            // The baseline is taken before any edit, so both commands start disabled: opened with
            // "Villa", they stay off until an accepted name other than "Villa" is entered.
            previousProjectName = ProjectModelView.GetInstance.Name;
            UploadMetaDataPreparationService.PreviousProjectName = previousProjectName;
            // Fields are written directly instead of through ProjectName, so opening the dialog
            // does not push the name back into the model view; RaiseEventOnProjectNameChanged then
            // refreshes the binding and both buttons.
            this.allowRenameOrCreateNew = true;
            this.projectName = ProjectModelView.GetInstance.Name;
            RaiseEventOnProjectNameChanged();

            // Event data that is neither of the two expected values leaves the message type and
            // text from the previous round unchanged.
            if (((UIEventArgs<object>)args).Data is ProjectConfirmationMesssageType && ((ProjectConfirmationMesssageType)((UIEventArgs<object>)args).Data) == ProjectConfirmationMesssageType.RenameProject)
            {
                ConfirmationMessageType = ProjectConfirmationMesssageType.RenameProject;
            }

            if (((UIEventArgs<object>)args).Data is ProjectConfirmationMesssageType && ((ProjectConfirmationMesssageType)((UIEventArgs<object>)args).Data) == ProjectConfirmationMesssageType.CreateNewProject)
            {
                ConfirmationMessageText = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.InfpCnPrjNamUUploadDialogPlstCld, null);

                // For standalone products the text chosen just above is replaced with a different
                // string.
                if (GulliverConfiguration.Instance.ProductType.IsStandAloneProduct())
                {
                    ConfirmationMessageText = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.InfpCnPrjNamUploadDialogPlstCldSttLinked, null);
                }

                ConfirmationMessageType = ProjectConfirmationMesssageType.CreateNewProject;
            }
        }

        private void ProjectModelView_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Keeps the field and the upload service's new name in step with the model view,
            // whoever changed the name.
            if (e.PropertyName == nameof(ProjectModelView.Name))
            {
                projectName = ProjectModelView.GetInstance.Name;
                UploadMetaDataPreparationService.NewProjectName = projectName;
                RaisePropertyChangedEvent(nameof(ProjectName));
            }
        }

        private void RaiseEventOnProjectNameChanged()
        {
            RaisePropertyChangedEvent(nameof(ProjectName));
            RaiseCanExecuteChanged(RenameProjectCommand);
            RaiseCanExecuteChanged(CreateNewProjectCommand);
        }

        private bool CanExecuteCreateNewProject(object sender)
        {
            return CanExecuteCreateNewOrRename();
        }

        private bool CanExecuteCreateNewOrRename()
        {
            // Example: opened with "Villa", an accepted "Villa 2" gives true; editing back to
            // "Villa" gives false; a rejected name gives false whatever it is.
            return allowRenameOrCreateNew && (previousProjectName != ProjectModelView.GetInstance.Name);
        }

        private void CreateNewProject(object parameter)
        {
            try
            {
                Log.LogInformation("Project-Name-confirmation | Creating new project via template");

                UtilityFunctions.SetWaitCursor();

                // The reset runs before SaveProject is published, so the save happens against the
                // reset data.
                PlaceIntegrationSyncHelper.Instance.ResetLocalAndCloudData(true);

                UtilityFunctions.SetDefaultCursor();

                UICommunicationEventArgs args = new UICommunicationEventArgs(UICommunicationType.SaveProject);
                EventMessenger.PublishUICommunicationEvent(args);

                // Reached only if no step above throws; on failure the error is logged and the
                // dialog stays open, while the handler is still detached below.
                ClosePopupView(nameof(ProjectNameConfirmationView));
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception occurred while creating new project.");
                UtilityFunctions.SetDefaultCursor();
            }
            finally
            {
                ProjectModelView.GetInstance.PropertyChanged -= ProjectModelView_PropertyChanged;
                previousProjectName = string.Empty;
            }
        }

        private bool CanExecuteOverwriteExistingProject(object sender)
        {
            return CanExecuteCreateNewOrRename();
        }

        private async void OverwriteExistingProject(object parameter)
        {
            try
            {
                // The cloud place is overwritten only when the project already has a place id and
                // may sync with the cloud; otherwise the method goes straight to saving.
                if (Project.Fetch().PlaceIntegrationDetails.PlaceId.HasValue && ProjectModelView.GetInstance.CanSyncWithCloud)
                {
                    Log.LogInformation("Project-Name-confirmation | Overwriting existing Cloud-Entity during Project Name confirmation.");

                    UtilityFunctions.SetWaitCursor();
                    await PlaceIntegrationSyncHelper.Instance.OverwriteExistingPlace();
                    UtilityFunctions.SetDefaultCursor();
                }
            }
            catch (TaskCanceledException) { }
            catch (Exception ex)
            {
                // Cancellation is ignored without logging, other failures are logged, and in both
                // cases the finally block still saves and closes.
                Log.LogError(ex, "Exception occurred while syncing the place integration details.");
            }
            finally
            {
                UtilityFunctions.SetDefaultCursor();

                // Unlike CreateNewProject, save and close run here on every path, and the save is
                // tagged with PlaceFirstProjectSave.
                var args = new UICommunicationEventArgs(UICommunicationType.SaveProject, VersionOperationTypes.Save);
                EventMessenger.PublishUICommunicationEvent(args);

                ClosePopupView(nameof(ProjectNameConfirmationView));

                ProjectModelView.GetInstance.PropertyChanged -= ProjectModelView_PropertyChanged;
                previousProjectName = string.Empty;
            }
        }

        private void Cancel(object parameter)
        {
            // Restores the name captured on opening, undoing any accepted edit; an empty or
            // whitespace baseline leaves the current name as it is.
            if (!string.IsNullOrWhiteSpace(previousProjectName))
            {
                ProjectModelView.GetInstance.Name = previousProjectName;
            }
            ClosePopupView(nameof(ProjectNameConfirmationView));

            // Detached after the restore, so if the model view reports the restored name the
            // handler still copies it into the field and the upload service.
            ProjectModelView.GetInstance.PropertyChanged -= ProjectModelView_PropertyChanged;
        }

        /// <summary>
        /// Unsubscribes from the project's property changes before disposing.
        /// </summary>
        protected override void OnDispose()
        {
            ProjectModelView.GetInstance.PropertyChanged -= ProjectModelView_PropertyChanged;
            base.OnDispose();
        }

        private static Microsoft.Extensions.Logging.ILogger<ProjectNameConfirmationViewModel> Log => BelridorLogging<ProjectNameConfirmationViewModel>.Log;
    }
}
