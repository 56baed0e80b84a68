/*
 * Runs a page-based migration wizard whose navigation and finish rules read a shared
 * `AthenaMigrationCommonData` singleton. The import page needs a file path and both cloud choices,
 * the validate page needs a valid status, and Finish is offered only on the migration page. Any
 * property change on that singleton re-evaluates the Next, Back and Finish commands. Finishing
 * after a completed migration writes the migrated file if it is absent, closes the wizard and
 * publishes an open-project event. Closing the view cancels running work according to the status,
 * clears cached model data, resets the product configuration and releases the singleton.
 */
using System.ComponentModel;
using System.IO;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Database;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.QuantumResi.Common.Wizard;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi;

[BelridorLogging]
public class AthenaMigrationWizardViewModel : WizardViewModel
{
    public bool IsNextVisible
    {
        get
        {
            // `Pages?.Count - 1` is null when Pages is null, and comparing with null yields false.
            // With 3 pages, index 1 gives 1 < 2 (visible) and index 2 gives 2 < 2 (hidden).
            return CurrentPageIndex < (Pages?.Count - 1);
        }
    }
    public bool IsBackVisible
    {
        get
        {
            return CurrentPageIndex > 0;
        }
    }

    public override void Initialize()
    {
        base.Initialize();
        // This handler stays attached until `OnCloseAthenaMigrationWizard` detaches it, so command
        // states track the shared data for the wizard's whole life.
        Singleton<AthenaMigrationCommonData>.Instance.PropertyChanged += AthenaMigrationCommonData_PropertyChanged;
        if (Pages != null)
        {
            // Only the first page is marked as visited at start; `MoveToPreviousPage` later resets
            // pages the user backs out of.
            Pages[0].PageState = PageState.Visiting;
        }
    }

    protected override void ConfigureCommands()
    {
        base.ConfigureCommands();
    }

    protected override void ConfigureEventSubscriptions()
    {
        base.ConfigureEventSubscriptions();
        // Both the modal-clear and the modeless-closing routes are filtered to this wizard's view
        // name, compared through `ToString()` on the event data. Both routes lead to the same
        // shutdown handler.
        SubscribeToUICommunicationEvent<ModalDialogOpenClose>(OnClosingMigrationWizardView, UICommunicationType.ClearModalDialog,
            (UICommunicationEventArgs args) => args.Data != null && args.Data.ToString() == nameof(AthenaMigrationWizardView), false);
        SubscribeToUICommunicationEvent<UICommunicationEvent>(OnClosingMigrationWizardView, UICommunicationType.ClosingModelessDialog,
            (UICommunicationEventArgs args) => args.Data != null && args.Data.ToString() == nameof(AthenaMigrationWizardView), false);
    }

    protected override bool CanMoveToNextPage(object sender)
    {
        bool canExecute = base.CanMoveToNextPage(sender);
        if (canExecute)
        {
            // If Pages or the current page is null, viewName is null and no case matches. The base
            // result then stands unchanged.
            string? viewName = Pages?[CurrentPageIndex]?.ViewName;
            switch (viewName)
            {
                case QuantumResiConstants.AthenaMigrationImportProjectView:
                    // The two cloud options are nullable, and null means the user has not chosen
                    // yet. Both must be set, along with a non-empty path, before leaving the
                    // import page.
                    canExecute = !string.IsNullOrEmpty(Singleton<AthenaMigrationCommonData>.Instance.ProjectFilePath)
                        && Singleton<AthenaMigrationCommonData>.Instance.EnableCloudSync != null
                        && Singleton<AthenaMigrationCommonData>.Instance.EnableUsageTrackingFromPlaceAPI != null;
                    break;
                case QuantumResiConstants.AthenaMigrationValidateProjectView:
                    canExecute = Singleton<AthenaMigrationCommonData>.Instance.Status.IsValidStatus();
                    break;
            }
        }
        return canExecute;
    }

    protected override bool CanMoveToPreviousPage(object sender)
    {
        // Going back is blocked while any import, validation or conversion step is in progress.
        return base.CanMoveToPreviousPage(sender) && !Singleton<AthenaMigrationCommonData>.Instance.Status.InProgressStatus();
    }

    protected override void MoveToPreviousPage(object parameter)
    {
        if (Pages == null)
        {
            return;
        }

        // The page being left is reset to NotVisited before the index changes, so returning to it
        // later starts it fresh.
        Pages[CurrentPageIndex].PageState = PageState.NotVisited;
        base.MoveToPreviousPage(parameter);

        // `IsNextVisible` and `IsBackVisible` are computed from the index and have no setters, so
        // the change must be raised here by hand.
        OnPropertyChanged("IsNextVisible");
        OnPropertyChanged("IsBackVisible");
        RaiseCanExecuteChanged(FinishCommand);
    }

    protected override void MoveToNextPage(object parameter)
    {
        base.MoveToNextPage(parameter);

        OnPropertyChanged("IsNextVisible");
        OnPropertyChanged("IsBackVisible");
        RaiseCanExecuteChanged(FinishCommand);
    }

    protected override bool CanExecuteFinish(object parameter)
    {
        // Finish requires both the final migration page and a valid status. Pages being null makes
        // the comparison false.
        return Pages?[CurrentPageIndex].ViewName == QuantumResiConstants.AthenaMigrationView && Singleton<AthenaMigrationCommonData>.Instance.Status.IsValidStatus();
    }

    protected override void Finish(object parameter)
    {
        // Only a completed migration opens the result; any other status falls back to the base
        // finish behaviour.
        if (Singleton<AthenaMigrationCommonData>.Instance.Status == AthenaMigrationStatus.Completed)
        {
            string filePath = Singleton<AthenaMigrationCommonData>.Instance.MigratedFilePath;
            // The project is exported only when the target file is not already on disk, and its
            // parent directory is created first.
            if (!File.Exists(filePath))
            {
                Log.LogInformation("Place-first | Creating Athena Migration Directory");
                PlaceFirstUtilities.CreateParentDirectory(filePath);
                ProjectFileManagerDAO.ProjectFileManager.ExportProject(filePath);
            }

            // `CloseWizard` clears any loaded project, and the open-project request is published
            // only afterwards.
            CloseWizard();
            OpenProjectEventArgs projectEventArguments = new OpenProjectEventArgs
            {
                FilePath = filePath
            };
            UICommunicationEventArgs projectEventArgs = new(UIContext.Application, UICommunicationType.OpenProject, projectEventArguments);
            EventMessenger.PublishUICommunicationEvent(projectEventArgs);
        }
        else
        {
            base.Finish(parameter);
        }
    }

    protected override void Cancel(object parameter)
    {
        // `||` short-circuits, so a completed migration closes without asking. Otherwise only a
        // Yes answer in the warning dialog cancels.
        if (Singleton<AthenaMigrationCommonData>.Instance.Status == AthenaMigrationStatus.Completed ||
            MessageDialogService.ShowYesNo(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MigrationLoseChangesConfirmationMessage),
                                            CustomDialogIcons.Warning, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MigrationCancelButtonTooltip), true) == CustomDialogResults.Yes)
        {
            base.Cancel(parameter);
            CloseWizard();
        }
    }

    private void AthenaMigrationCommonData_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // The changed property is not inspected; every change re-evaluates all three commands.
        RaiseCanExecuteChanged(MoveNextCommand);
        RaiseCanExecuteChanged(MovePreviousCommand);
        RaiseCanExecuteChanged(FinishCommand);
    }

    private void CloseWizard()
    {
        if (!ProjectModelView.IsProjectNull)
        {
            ProjectModelView.GetInstance.ClearProject();
        }

        UICommunicationEventArgs eventArgument = new(UIContext.Application, UICommunicationType.CloseAthenaMigrationWizardDialog);
        EventMessenger.PublishUICommunicationEvent(eventArgument);
    }

    private void OnClosingMigrationWizardView(UICommunicationEventArgs obj)
    {
        // An empty path means no file was loaded, so only the configuration reset runs.
        if (!string.IsNullOrEmpty(Singleton<AthenaMigrationCommonData>.Instance.ProjectFilePath))
        {
            switch (Singleton<AthenaMigrationCommonData>.Instance.Status)
            {
                // Work in progress is cancelled before cached model data is cleared.
                case AthenaMigrationStatus.Validating:
                case AthenaMigrationStatus.Importing:
                case AthenaMigrationStatus.Converting:
                case AthenaMigrationStatus.Migrating:
                case AthenaMigrationStatus.Saving:
                    Singleton<AthenaMigrationCommonData>.Instance.CancelProcess();
                    CloseProjectFile();
                    OnCloseAthenaMigrationWizard();
                    break;
                // A file was loaded but nothing is running, so only the cached model data is
                // cleared.
                case AthenaMigrationStatus.Valid:
                case AthenaMigrationStatus.NonAthenaSystem:
                case AthenaMigrationStatus.Completed:
                case AthenaMigrationStatus.UnAssignedProcessor:
                case AthenaMigrationStatus.CrossConnection:
                case AthenaMigrationStatus.MultipleProcessorSystem:
                case AthenaMigrationStatus.UnAssignedTouchScreenDevice:
                    CloseProjectFile();
                    OnCloseAthenaMigrationWizard();
                    break;
                // These statuses skip clearing cached data and go straight to the reset.
                case AthenaMigrationStatus.None:
                case AthenaMigrationStatus.InValid:
                case AthenaMigrationStatus.Error:
                    OnCloseAthenaMigrationWizard();
                    break;
            }
        }
        else
        {
            OnCloseAthenaMigrationWizard();
        }
    }

    private void CloseProjectFile()
    {
        Project.ClearModelInfoCachedData();
    }

    private void OnCloseAthenaMigrationWizard()
    {
        // The product is reset first, so the name sent to the feature-flag service is read from
        // the reset configuration.
        GulliverConfiguration.Instance.ResetApplication(ProductType.Gulliver);
        var productName = NameOnFeatureFlagServerAttribute.GetName(GulliverConfiguration.Instance.ProductType);
        FeatureFlagServiceFactory.GetService().SetProperty(SystemPropertyType.Product, productName);
        Log.LogInformation("FeatureFlag property update- Product: {ProductName}", productName);
        // The handler is detached before `Cleanup` so that this view model no longer references
        // the released singleton instance.
        Singleton<AthenaMigrationCommonData>.Instance.PropertyChanged -= AthenaMigrationCommonData_PropertyChanged;
        Singleton<AthenaMigrationCommonData>.Cleanup();
    }

    /// <summary>
    /// The logger is fetched on each access from the shared `BelridorLogging` holder for this type.
    /// </summary>
    private static ILogger<AthenaMigrationWizardViewModel> Log => BelridorLogging<AthenaMigrationWizardViewModel>.Log;
}
