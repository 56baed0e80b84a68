/*
 * Decides what happens when the wizard is asked to close, whether by its close command or by a
 * modal or modeless close request naming the wizard view. Work still in progress blocks the close
 * and is cancelled, and the wizard closes itself once cancellation calls back. A mapped but
 * unsaved merge prompts Yes/No/Cancel and may save first; otherwise the request goes through.
 * Every path ends in OnCloseAsBuiltWizard, which cleans up the shared wizard data and merge
 * manager before publishing the close event.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi;

/// <summary>
/// A viewmodel for As Built wizard
/// </summary>
public class AsBuiltWizardViewModel : ViewModelBase
{
    /// <summary>
    /// Set once cancelling or saving has started toward a close; it keeps the unsaved-merge warning
    /// from appearing again on the close that follows.
    /// </summary>
    private bool isWizardClosing;
    public List<AsBuiltWizardStep> AsBuiltWizardSteps => Singleton<AsBuiltWizardViewCommonData>.Instance.AsBuiltWizardSteps;
    public ICommand OnCloseCommand { get; private set; }

    public override void Initialize()
    {
        base.Initialize();
    }

    protected override void ConfigureCommands()
    {
        base.ConfigureCommands();
        OnCloseCommand = new DelegateCommand<object>(OnCloseAsBuiltWizard);
    }

    protected override void ConfigureEventSubscriptions()
    {
        base.ConfigureEventSubscriptions();
        // Both close requests reach the handler only when their data names the wizard view, so
        // requests for other dialogs are ignored.
        SubscribeToUICommunicationEvent<ModalDialogOpenClose>(OnClosingAsBuiltWizardView, UICommunicationType.ClearModalDialog,
            args => args.Data != null && args.Data.ToString() == nameof(AsBuiltWizardView), false);
        SubscribeToUICommunicationEvent<UICommunicationEvent>(OnClosingAsBuiltWizardView, UICommunicationType.ClosingModelessDialog,
            args => args.Data != null && args.Data.ToString() == nameof(AsBuiltWizardView), false);
    }

    private void OnClosingAsBuiltWizardView(UICommunicationEventArgs obj)
    {
        if (AsBuiltWizardSteps.Any(step => step.AsBuiltStepStatus == ActionStatus.InProgress)) // When any step is in progress cancel closing the wizard
        {
            CancelClosingWizard();
            // If the busy indicator is already showing, a repeat close attempt is just refused, so
            // the cancel callbacks are not wired up twice.
            if (!Singleton<AsBuiltWizardViewCommonData>.Instance.IsBusyIndicatorVisible)
            {
                isWizardClosing = true;
                Singleton<AsBuiltWizardViewCommonData>.Instance.SetBusyIndicatorStatus(
                    true, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.InformationMessage_AsBuiltWizardClosing_CancellingTasks));
                Singleton<AsBuiltWizardViewCommonData>.Instance.StopListeningStepPropertyChange();
                // Either the floor-matching callback or the task cancellation callback closes the
                // wizard, whichever fires.
                Singleton<AsBuiltWizardViewCommonData>.Instance.OnAutoGenerateFloorMatching += () =>
                {
                    OnCloseAsBuiltWizard(null);
                };
                Singleton<AsBuiltMergeManager>.Instance.CancelAllTask(() =>
                {
                    OnCloseAsBuiltWizard(null);
                });
            }
        }
        else if (IsSaveWarningRequired())
        {
            // No and Yes both publish the cancel-closing event first; Yes then closes the wizard
            // only after the save completes, and if the save dialog is dismissed the wizard stays
            // open.
            CustomDialogResults results = MessageDialogService.ShowYesNoCancel(
                BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Text_AsBuiltWizard_MergedProjectNotSavedWarning), CustomDialogIcons.Information);
            if (results == CustomDialogResults.No)
            {
                CancelClosingWizard();
            }
            else if (results == CustomDialogResults.Yes) // Save the file before closing
            {
                CancelClosingWizard();
                if (!Singleton<AsBuiltWizardViewCommonData>.Instance.IsBusyIndicatorVisible)
                {
                    SaveFileService.Filter = ProjectDatabaseFileExtension.GetFilterForSaveDialog(
                        languageManager.GetString(I18NStringKey.Language_Projects));
                    SaveFileService.OverwritePrompt = true;
                    SaveFileService.DefaultExt = GulliverConfiguration.Instance.SaveFileExtension;
                    if (SaveFileService.ShowDialog(true, GulliverConfiguration.Instance.SaveFileExtension) == true)
                    {
                        Singleton<AsBuiltWizardViewCommonData>.Instance.SetBusyIndicatorStatus(
                        true, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.InformationMessage_AsBuiltWizardClosing_SavingMergedProject));
                        Singleton<AsBuiltMergeManager>.Instance.OnProjectFileActionCompleted += OnProjectFileActionCompleted;
                        // The merged project is written from the first loaded Q file's path to the
                        // chosen name, so QFileDisplayInfos must hold at least one entry here; the
                        // close happens in OnProjectFileActionCompleted.
                        Singleton<AsBuiltMergeManager>.Instance.SaveProjectFile(
                            Singleton<AsBuiltWizardViewCommonData>.Instance.QFileDisplayInfos[0].FilePath, SaveFileService.FileName);
                    }
                }
            }
            else // when results == cancel. Emitted by X button. Treat X button as cancel
            {
                // This branch publishes no cancel-closing event, only a request to clear the modal
                // dialog.
                EventMessenger.PublishUICommunicationEvent<ModalDialogOpenClose>(
                    new UICommunicationEventArgs(UICommunicationType.ClearModalDialog));
            }
        }
    }

    /// <summary>
    /// Example: MapFloors at Success, merge not yet saved and no close under way gives true; once
    /// isWizardClosing is set or the project is saved, closing proceeds without a prompt.
    /// </summary>
    private bool IsSaveWarningRequired()
    {
        return !isWizardClosing && !Singleton<AsBuiltWizardViewCommonData>.Instance.IsMergedProjectAlreadySaved &&
            AsBuiltWizardSteps.Any(step => step.AsBuiltStepType == AsBuiltStepType.MapFloors && step.AsBuiltStepStatus == ActionStatus.Successful);
    }

    private void CancelClosingWizard() // To cancel closing the wizard
    {
        UICommunicationEventArgs data = new UICommunicationEventArgs(UICommunicationType.CancelClosingDialog);
        EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(data);
    }

    private void OnProjectFileActionCompleted(ProjectFileActionResult result)
    {
        // Other project file actions are ignored; only a finished save marks the wizard as closing
        // and closes it.
        if (result.ProjectFileActionType == ProjectFileActionType.SaveFile)
        {
            isWizardClosing = true;
            OnCloseAsBuiltWizard(null);
        }
    }

    private void OnCloseAsBuiltWizard(object obj)
    {
        // Reached from every close path: the command, the cancellation callbacks and a completed
        // save.
        Singleton<AsBuiltWizardViewCommonData>.Cleanup();
        Singleton<AsBuiltMergeManager>.Cleanup();
        UICommunicationEventArgs data = new UICommunicationEventArgs(UIContext, UICommunicationType.CloseAsBuiltWizard);
        EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(data); // Close wizard view
    }
}
