/*
 * Runs the merge step of the as-built wizard. It merges the file at QFileDisplayInfos[0] with the
 * designer files through the shared AsBuiltMergeManager, shows mapping progress in a progress bar,
 * lets the user cancel, and offers a save dialog once the merge succeeds. Initialize subscribes to
 * the manager's completion and progress events and to the step's status changes, and OnDispose
 * removes the same handlers. Which commands are available depends on the step status and on
 * whether matching providers are loaded. A successful merge opens the save dialog by itself unless
 * the user stopped the merge or the project was already saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi
{
    public class AsBuiltMergeProjectViewModel : AsBuiltWizardStepViewModelBase
    {
        /// <summary>
        /// Set to true only after the user confirms the save dialog, and cleared when the manager
        /// reports the save result.
        /// </summary>
        private bool isSaveInProgress;
        /// <summary>
        /// Reset to true at every merge start and cleared by OnStopMerge, so a merge result that
        /// arrives after a stop does not open the save dialog.
        /// </summary>
        private bool canSaveAfterMergeComplete = true;
        private ProgressBar progressBar;

        public override AsBuiltWizardStep AsBuiltWizardStep 
        { 
            get 
            {
                // The step is looked up once in the shared wizard data and then cached in the
                // field, so every later access returns the same object.
                if (asBuiltWizardStep == null)
                {
                    asBuiltWizardStep = Singleton<AsBuiltWizardViewCommonData>.Instance.GetAsBuiltStep(AsBuiltStepType.MergeFile);
                }
                return asBuiltWizardStep;
            }
        }

        public bool IsSaveInProgress
        {
            get => isSaveInProgress;
            set
            {
                isSaveInProgress = value;
                OnPropertyChanged(nameof(IsSaveInProgress));
            } 
        }

        public ICommand MergeCommand { get; private set; }
        public ICommand StopMergeCommand { get; private set; }
        public ICommand SaveAsCommand { get; private set; }
        public ICommand CloseCommand { get; private set; }

        public override void Initialize()
        {
            base.Initialize();
            // These subscriptions are on a singleton, so it holds a reference to this view model
            // until OnDispose removes them.
            Singleton<AsBuiltMergeManager>.Instance.OnProjectFileActionCompleted += OnProjectFileActionCompleted;
            Singleton<AsBuiltMergeManager>.Instance.OnProjectLoadingProgressChanged += OnMergeProgressChanged;
            // When the step status changes, both commands are re-evaluated, because both depend on
            // it.
            AsBuiltWizardStep.PropertyChanged += AsBuiltWizardStep_PropertyChanged;
            // The progress bar exists only after Initialize, so ProgressBar returns null before
            // that.
            progressBar = new ProgressBar();
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            MergeCommand = new DelegateCommand<object>(OnMergeAndCreate, CanExecuteMergeAndCreate);
            StopMergeCommand = new DelegateCommand<object>(OnStopMerge);
            SaveAsCommand = new DelegateCommand<object>(OnSaveAs, CanExecuteSaveAs);
            CloseCommand = new DelegateCommand<object>(OnCloseCommand);
        }

        protected override void OnDispose()
        {
            // Removes exactly the handlers added in Initialize, so a disposed view model no longer
            // reacts to manager events.
            AsBuiltWizardStep.PropertyChanged -= AsBuiltWizardStep_PropertyChanged;
            Singleton<AsBuiltMergeManager>.Instance.OnProjectFileActionCompleted -= OnProjectFileActionCompleted;
            Singleton<AsBuiltMergeManager>.Instance.OnProjectLoadingProgressChanged -= OnMergeProgressChanged;
            base.OnDispose();
        }

        private void AsBuiltWizardStep_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(AsBuiltWizardStep.AsBuiltStepStatus))
            {
                RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Returns false while the step is in progress, when no provider matches the first Q file,
        /// or when no designer file has a loaded provider.
        /// </summary>
        private bool CanPerformOperation(object arg)
        {
            return AsBuiltWizardStep.AsBuiltStepStatus != ActionStatus.InProgress &&
                    QDesignProvider != null && BelridorDesignerProviders.Any();
        }

        /// <summary>
        /// Merge stays available until the step reaches Success, and Save As only becomes available
        /// at Success. For example, a Failure status enables Merge again and leaves Save As
        /// disabled.
        /// </summary>
        private bool CanExecuteMergeAndCreate(object arg)
        {
            return AsBuiltWizardStep.AsBuiltStepStatus != ActionStatus.Successful &&
                    CanPerformOperation(arg);
        }

        private bool CanExecuteSaveAs(object arg)
        {
            return AsBuiltWizardStep.AsBuiltStepStatus == ActionStatus.Successful && 
                    CanPerformOperation(arg);
        }

        private void OnMergeAndCreate(object obj)
        {
            // Clears any earlier stop, so this run may open the save dialog automatically.
            canSaveAfterMergeComplete = true;
            // Status is set to InProgress before the merge starts, so CanPerformOperation returns
            // false for both commands during the run.
            AsBuiltWizardStep.AsBuiltStepStatus = ActionStatus.InProgress;
            Singleton<AsBuiltMergeManager>.Instance.MergeProjectFile(QDesignProvider.ProjectFilePath,
                Singleton<AsBuiltWizardViewCommonData>.Instance.BelridorDesignerFileInfos.Select(f => f.FilePath));

            // IsMergeInitiated is set only after MergeProjectFile returns, and AfterMergeStop
            // clears it again.
            Singleton<AsBuiltWizardViewCommonData>.Instance.IsMergeInitiated = true;
        }

        private void OnMergeProgressChanged(Infrastructure.ProgressNotifier.LoadingProgressEventArgs eventArgs)
        {
            // Only the MappingFiles stage moves this bar. The percent is rounded up and capped, so
            // 42.1 shows 43 and 150 shows 100.
            if (eventArgs.ProgressStage == Infrastructure.ProgressNotifier.ProgressStage.MappingFiles)
            {
                progressBar.Update(string.Empty, Math.Min(Math.Ceiling(eventArgs.PercentOfWorkDone), 100));
            }
        }

        private void OnStopMerge(object arg)
        {
            // The flag is cleared before cancelling, so a merge result reported during or after
            // cancellation skips the automatic save.
            canSaveAfterMergeComplete = false;
            // If a MapFloors step exists it is collapsed, and a missing step is ignored.
            var mapFloorWizard = Singleton<AsBuiltWizardViewCommonData>.Instance.AsBuiltWizardSteps
                                    .FirstOrDefault(step => step.AsBuiltStepType == AsBuiltStepType.MapFloors);
            if( mapFloorWizard != null)
            {
                mapFloorWizard.IsExpanded = false;
            }
            // AfterMergeStop is handed to CancelAllTask as its callback and does not run here
            // directly.
            Singleton<AsBuiltMergeManager>.Instance.CancelAllTask(() => AfterMergeStop(null));
        }

        private void AfterMergeStop(object obj)
        {
            // Reloads the Q file when the shared data decides it is needed, then marks the merge
            // as no longer started.
            Singleton<AsBuiltWizardViewCommonData>.Instance.ReloadQFileIfRequired();
            Singleton<AsBuiltWizardViewCommonData>.Instance.IsMergeInitiated = false;
        }

        private void OnSaveAs(object obj)
        {
            // Sets up the shared save dialog with the project filter, an overwrite prompt and the
            // configured extension.
            SaveFileService.Filter = ProjectDatabaseFileExtension.GetFilterForSaveDialog( 
                                                        languageManager.GetString(I18NStringKey.BuildProject));
            SaveFileService.OverwritePrompt = true;
            SaveFileService.DefaultExt = GulliverConfiguration.Instance.SaveFileExtension;
            // Only an explicit true result starts the save, so cancelling the dialog leaves
            // IsSaveInProgress unchanged.
            if (SaveFileService.ShowDialog(doCustomFileNameValidation: true, GulliverConfiguration.Instance.SaveFileExtension) == true)
            {
                IsSaveInProgress = true;
                // The path of the first Q file entry is the source, and the name the user chose is
                // the destination.
                Singleton<AsBuiltMergeManager>.Instance.SaveProjectFile(Singleton<AsBuiltWizardViewCommonData>.Instance.QFileDisplayInfos[0].FilePath, 
                                                                    SaveFileService.FileName);
            }
        }

        private void OnCloseCommand(object arg)
        {
            CloseDialog("AsBuiltWizardView");
        }

        private void OnProjectFileActionCompleted(ProjectFileActionResult result)
        {
            // Action types not listed here are ignored.
            switch (result.ProjectFileActionType)
            {
                case ProjectFileActionType.LoadFile:
                case ProjectFileActionType.ReloadFile:
                case ProjectFileActionType.LoadSelected:
                    OnProjectFilesChanged(result);
                    break;

                case ProjectFileActionType.MergeFile:
                    OnProjectFileMergeCompleted(result);
                    break;

                case ProjectFileActionType.SaveFile:
                    OnProjectFileSaveCompleted(result);
                    break;
            }
        }

        private void OnProjectFileSaveCompleted(ProjectFileActionResult result)
        {
            // Cleared before the failure check, so the busy state ends even when the save fails.
            IsSaveInProgress = false;
            if (result.Status == ActionStatus.Failed)
            {
                // A failure rethrows the result's exception, so neither the MRU entry nor the
                // saved flag is set.
                throw result.Exception;
            }


            MRUManager.AddMRUItem(result.ProjectFileName);
            Singleton<AsBuiltWizardViewCommonData>.Instance.IsMergedProjectAlreadySaved = true;
        }

        private void OnProjectFileMergeCompleted(ProjectFileActionResult result)
        {
            // The status comes from the result, which in turn triggers
            // AsBuiltWizardStep_PropertyChanged to re-evaluate the commands.
            AsBuiltWizardStep.AsBuiltStepStatus = result.Status;
            // The dialog opens automatically only when all three hold: the merge succeeded, the
            // project is not already saved, and the user did not stop the merge.
            if (AsBuiltWizardStep.AsBuiltStepStatus == ActionStatus.Successful && 
                !Singleton<AsBuiltWizardViewCommonData>.Instance.IsMergedProjectAlreadySaved && 
                canSaveAfterMergeComplete)
            {
                OnSaveAs(null);
            }
        }

        private void OnProjectFilesChanged(ProjectFileActionResult result)
        {
            // Any load or reload clears the saved flag, so the next successful merge prompts for a
            // save again. The commands are re-evaluated because the providers that
            // CanPerformOperation checks may have changed.
            Singleton<AsBuiltWizardViewCommonData>.Instance.IsMergedProjectAlreadySaved = false;
            RaiseCanExecuteChanged();
        }

        private void RaiseCanExecuteChanged()
        {
            RaiseCanExecuteChanged<object>(MergeCommand);
            RaiseCanExecuteChanged<object>(SaveAsCommand);
        }

        public ProgressBar ProgressBar
        {
            get => progressBar;
            internal set
            {
                if (progressBar != value)
                {
                    progressBar = value;
                    OnPropertyChanged(nameof(ProgressBar));
                }
            }
        }
    
        /// <summary>
        /// Returns null when QFileDisplayInfos is empty or when no provider path matches its first
        /// entry, ignoring case.
        /// </summary>
        private IDomainObjectProvider QDesignProvider
        {
            get
            {
                IDomainObjectProvider qdProvider = null;

                if (Singleton<AsBuiltWizardViewCommonData>.Instance.QFileDisplayInfos.Count > 0)
                {
                    qdProvider = Singleton <AsBuiltMergeManager>.Instance.DataProviders
                        .FirstOrDefault(provider => provider.ProjectFilePath.Equals(Singleton<AsBuiltWizardViewCommonData>.Instance.QFileDisplayInfos[0].FilePath,
                                                                        StringComparison.OrdinalIgnoreCase));
                }

                return qdProvider;
            }
        }

        private IEnumerable<IDomainObjectProvider> BelridorDesignerProviders
        {
            get
            {
                // Deferred query, so it is evaluated again on each call. It keeps the providers
                // whose path matches any designer file path, ignoring case.
                return Singleton<AsBuiltMergeManager>.Instance.DataProviders
                   .Where(provider => Singleton<AsBuiltWizardViewCommonData>.Instance.BelridorDesignerFileInfos.Any(
                   info => info.FilePath.Equals(provider.ProjectFilePath, StringComparison.OrdinalIgnoreCase)));
            }
        }
    }
}
