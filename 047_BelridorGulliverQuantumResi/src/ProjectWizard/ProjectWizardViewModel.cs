/*
 * Drives navigation and the finish step of the new-project wizard. It mirrors the shared project's
 * Name into PlaceNameForPlaceApi, and uses that name and the project's cloud-sync and
 * usage-tracking flags to enable or disable Next and Finish. Before moving on or finishing it can
 * stop the user with a warning about an unspecified location or an error about an unsaved My
 * Projects selection. Finishing publishes a restart event, refreshes model and faceplate data,
 * runs template handling for templated products and then announces that the wizard has finished.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Collections;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Common.Wizard;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.TemplateProjectFramework;

namespace Belridor.Gulliver.QuantumResi.ProjectWizard;

public class ProjectWizardViewModel : WizardViewModel, IParameterReceiver
{
    /// <summary>
    /// Set when a ProjectWizardOpenedForOldDB event arrives. It is sent with the restart and finish
    /// events and cleared after a successful finish.
    /// </summary>
    private bool isOpenForOldDB;

    private string placeNameForPlaceApi;
    internal bool IsCreatedFromMyProjects { get; set; }

    public string PlaceNameForPlaceApi
    {
        get
        {
            return placeNameForPlaceApi;
        }
        // The field is not written here. The new value goes to the project's Name, and the
        // resulting Name change returns through ProjectModelView_PropertyChanged into
        // UpdateProjectName, which stores the value and notifies.
        set
        {
            if (placeNameForPlaceApi != value)
            {
                ProjectModelView.GetInstance.Name = value;
            }
        }
    }

    public override void Initialize()
    {
        base.Initialize();
        // Paired with the removal in Finish. The listener keeps the name and the Next and Finish
        // states in step with the project.
        AddPropertyChangeListener(ProjectModelView.GetInstance, ProjectModelView_PropertyChanged);
    }

    public void SetParameter(params object[] parameters)
    {
        // Only the first parameter is used, converted to a string. A null or empty array leaves
        // the name unchanged.
        if (parameters != null && parameters.Length != 0)
        {
            placeNameForPlaceApi = Convert.ToString(parameters[0]);
            OnPropertyChanged("PlaceNameForPlaceApi");
        }        
    }
    /// <summary>
    /// Runs the same checks as Next. Restart is published before the filtering and colour updates,
    /// and WizardFinished only after template handling succeeds. If that handling fails, nothing
    /// further is published and the listener stays attached.
    /// </summary>
    protected override async void Finish(object parameter)
    {
        if (CanProceedOnNextOrFinish())
        {
            UICommunicationEventArgs args = new UICommunicationEventArgs(base.UIContext, (UICommunicationType)QuantumResiUICommunicationType.Restart, isOpenForOldDB);
            base.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);

            ProjectModelView.GetInstance.FilterModelInfosWithLocationRFFrequencyAndVoltage();

            Singleton<FamilyCategoryInfoModelViewCollectionCache>.Instance.UpdateFaceplateSystemGroupColors();
            bool isTemplatedProjectOperationSuccessful = true;
            // Stays false for products that are not templated. It becomes true only when the
            // template step is not creating a new template from a skeleton.
            bool isTemplateConfigurationCompletedSuccessfully = false;

            if (MyRoomXCProductTemplateTypeExtensionMethods.IsTemplatedProduct(ApplicationViewModel.Instance.MyRoomXCTemplateType))
            {
                // The two callbacks let the template service disable the wizard with a
                // modal-dialog event while it works and enable it again afterwards.
                isTemplatedProjectOperationSuccessful = await TemplatedProjectServicesContainer.GetProjectTemplateUIService().HandleProjectWizardFinishedForTemplate(RaiseEventToDisableProjectWizard, RaiseEventToEnableProjectWizard);
                isTemplateConfigurationCompletedSuccessfully = !TemplatedProjectServicesContainer.GetProjectTemplateDBService().IsCreatingNewTemplateFromSkeleton();
            }

            if (isTemplatedProjectOperationSuccessful)
            {
                args = new UICommunicationEventArgs(base.UIContext, (UICommunicationType)QuantumResiUICommunicationType.WizardFinished, [isOpenForOldDB, isTemplateConfigurationCompletedSuccessfully]);
                base.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
                isOpenForOldDB = false;
                if (!ProjectModelView.IsProjectNull)
                {
                    RemovePropertyChangeListener(ProjectModelView.GetInstance, ProjectModelView_PropertyChanged);
                }
            }
        }
    }

    private void RaiseEventToEnableProjectWizard()
    {
        UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUIContext.ProjectWizard, UICommunicationType.ClearModalDialog);
        EventMessenger.PublishUICommunicationEvent<ModalDialogOpenClose>(args);
    }
    
    private void RaiseEventToDisableProjectWizard()
    {
        UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUIContext.ProjectWizard, UICommunicationType.ShowingModalDialog);
        EventMessenger.PublishUICommunicationEvent<ModalDialogOpenClose>(args);
    }

    protected override void MoveToNextPage(object parameter)
    {
        if (CanProceedOnNextOrFinish())
        {
            base.MoveToNextPage(parameter);
        }
    }

    protected override void ConfigureEventSubscriptions()
    {
        base.ConfigureEventSubscriptions();
        SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProjectWizardOpenedForOldDB, UICommunicationType.ProjectWizardOpenedForOldDB);
    }

    private bool CanExecuteNextOrFinish()
    {
        bool result = true;
        if ((object)base.UIContext == QuantumResiUIContext.ProjectWizard)
        {
            // For example, in the project wizard context an empty project name, or usage tracking
            // left unset, disables both Next and Finish. Other contexts always pass.
            if (string.IsNullOrEmpty(PlaceNameForPlaceApi) || ProjectModelView.GetInstance.EnableUsageTrackingFromPlaceAPI == null)
            {
                result = false;
            }
            else if (ProjectModelView.GetInstance.EnableCloudSync != null && ProjectModelView.GetInstance.EnableCloudSync.Value)
            {
                result = ProjectModelView.GetInstance.EnableUsageTrackingFromPlaceAPI != null;
            }
        }
        return result;
    }
    protected override bool CanMoveToNextPage(object sender)
    {
        return base.CanMoveToNextPage(sender) && CanExecuteNextOrFinish();
    }

    protected override bool CanExecuteFinish(object parameter)
    {
        // Finish is never available on the first page (index 0), whatever the other checks say.
        return base.CurrentPageIndex != 0 && CanExecuteNextOrFinish();
    }

    private void OnProjectWizardOpenedForOldDB(UIEventArgs eventArgs)
    {
        isOpenForOldDB = true;
        ((DelegateCommand<object>)(object)CancelCommand).RaiseCanExecuteChanged();
    }

    private bool CurrentPageRequiresSpecifyLocationCheck()
    {
        if ((object)base.UIContext == QuantumResiUIContext.ProjectWizard)
        {
            // Finds the location page by its view name. First throws if Pages has no such entry,
            // so the name must match the one set by the composer.
            return CurrentPageIndex == Pages.IndexOf(System.Linq.Enumerable.First<PageInfo>(Pages, (PageInfo page) => page.ViewName == "ProjectLocationWizardView"));
        }
        return false;
    }

    private bool CurrentPageRequiresValidMyProjectSelection()
    {
        return (object)base.UIContext == QuantumResiUIContext.ProjectWizard && IsCreatedFromMyProjects && CurrentPageIndex == 0;
    }

    private bool CanProceedOnNextOrFinish()
    {
        bool result = true;
        PreferenceDomainObjectBase preferenceDomainObjectBase = PreferenceManagerModelView.GetInstance.GetProjectPreference(PreferenceInfoType.ProjectLocationSettings);
        // If the preference is missing, the location check is skipped entirely.
        if (preferenceDomainObjectBase != null)
        {
            ProjectLocationSettingsMode projectLocationSettingsMode = (ProjectLocationSettingsMode)(object)preferenceDomainObjectBase.PreferenceValue;
            // On the location page, with the location set to not be specified, any answer other
            // than Yes keeps the user on the page.
            if (CurrentPageRequiresSpecifyLocationCheck() && projectLocationSettingsMode == ProjectLocationSettingsMode.DoNotSpecifyProjectLocation && base.MessageDialogService.ShowYesNo(ViewModelBase.languageManager.GetString(I18NStringKey.SelectProjectNameViewXamlinfo_ProjectLocationSettingDoNotSpecifyLocationMessage), CustomDialogIcons.Warning, ViewModelBase.languageManager.GetString(I18NStringKey.Wizard_WarningCaption), true) != CustomDialogResults.Yes)
            {
               result = false;
            }
        }
        // This check is independent of the location check, so both can block the same step. On the
        // first page of a wizard opened from My Projects, a saved My Project is required.
        if (CurrentPageRequiresValidMyProjectSelection() && !MyProjectModelView.HasSavedMyProject())
        {
            base.MessageDialogService.ShowError(ViewModelBase.languageManager.GetString(I18NStringKey.ProjectWizard_ValidateSelectedMyProject));
            result = false;
        }
        return result;
    }

    private void ProjectModelView_PropertyChanged(PropertyChangeEventArgs e)
    {
        switch (e.Value.PropertyName)
        {
            case "Name":
                UpdateProjectName(ProjectModelView.GetInstance.Name);
                break;
            case "EnableCloudSync":
            case "EnableUsageTrackingFromPlaceAPI":
                // Changes to cloud sync and usage tracking only affect whether Next and Finish are
                // enabled, so those commands are asked again.
                base.RaiseCanExecuteChanged(FinishCommand);
                base.RaiseCanExecuteChanged(MoveNextCommand);
                break;
        }
    }

    private void UpdateProjectName(string projectName)
    {
        placeNameForPlaceApi = projectName;
        OnPropertyChanged("PlaceNameForPlaceApi");
        base.RaiseCanExecuteChanged(FinishCommand);
        base.RaiseCanExecuteChanged(MoveNextCommand);
    }
}
