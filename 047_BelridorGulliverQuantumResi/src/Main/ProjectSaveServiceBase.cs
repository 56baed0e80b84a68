/*
 * Saves the open project through a fixed pipeline that derived classes customize. Validation and
 * the colour-tuning warning run first on the calling thread. The image cleanup, the database and
 * preference save, and the file export then run in a task under a process-wide lock, and
 * completion callbacks restore the UI. BeforeSaveOperation disables auto-save and locks the UI,
 * and UpdateGUIOnProjectSaveCompletion undoes both, so the two must stay paired. Subclasses supply
 * SaveNewProject, the file export and the post-save step, and they share saveParameter as state.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Logging;
using System.IO;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Main;

[BelridorLogging]
public abstract class ProjectSaveServiceBase : IProjectSaveService
{
    /// <summary>
    /// These are looked up once when the type initializes, so every instance shares the same
    /// strings.
    /// </summary>
    protected static readonly IBelridorI18NReaderInstance languageManager = BelridorI18NReader.GetReader().GetInstance();
    private static readonly string savingProjectMessage = languageManager.GetString(I18NStringKey.ProjectSaveWaitMessage);
    private static readonly string dbCouldNotBeSavedMessage = languageManager.GetString(I18NStringKey.DBCouldNotSaveMessage);
    /// <summary>
    /// The lock object is static, so saves are serialized across every instance in the process, not
    /// just calls on one instance.
    /// </summary>
    private static readonly object lockObject = new();

    protected SaveProjectParameter saveParameter;
    /// <summary>
    /// The progress bar is created on the UI thread in BeforeSaveOperation and read when the task's
    /// delegates run; it is null until then.
    /// </summary>
    private ProgressBar saveProgressBar;

    protected IMessageDialogService MessageDialogService => ServiceLocator.Instance.GetMessageDialogService();
    protected IUIEventMessenger EventMessenger => ServiceLocator.Instance.GetEventMessenger();
    protected IDialogService DialogService => ServiceLocator.Instance.GetDialogService();
    protected ISaveFileService SaveFileService => ServiceLocator.Instance.GetSaveFileService();

    private static ILogger<ProjectSaveServiceBase> Log => BelridorLogging<ProjectSaveServiceBase>.Log;

    protected ProjectSaveServiceBase(SaveProjectParameter saveParameter)
    {
        this.saveParameter = saveParameter;
    }

    public abstract bool SaveNewProject();

    public virtual bool SaveExistingProject()
    {
        return SaveProject();
    }

    /// <summary>
    /// Returns true when the save succeeded. In async or test mode it returns true as soon as the
    /// task is started, before the outcome is known, and AfterSaveProject then runs from the
    /// continuation instead. When BeforeSaveOperation refuses, nothing runs and false is returned.
    /// </summary>
    protected virtual bool SaveProject()
    {
        bool projectSaved = false;
        bool saveResult = false;
        Log.LogInformation("Saving Project file\r\nFile Path:{FilePath}", saveParameter.FilePath);
        if (BeforeSaveOperation())
        {
            // The lambda captures projectSaved, so the write made inside the save work is what the
            // continuation and the check below read.
            Task task=UtilityFunctions.RunCodeBlockOnAsyncAwaitThread(() 
                => SaveProjectAndUpdateProgessBar(saveProgressBar, ref projectSaved), 
                    () => UpdateGUIOnProjectSaveCompletion(saveProgressBar));
            // When the task faults, the first inner exception of the flattened aggregate is
            // rethrown from the awaiter's completion callback, which resumes on the captured
            // context because of ConfigureAwait(true).
            task.ConfigureAwait(true).GetAwaiter().OnCompleted(() =>
            {
                if (task.IsFaulted) {
                    throw task.Exception.Flatten().InnerException!;
                }
            });
            // This runs only when the task ran to completion. That includes a handled exception
            // that left projectSaved false, so AfterProjectSaveComplete sees both outcomes.
            task.ContinueWith(antecedent =>
            {
                AfterProjectSaveComplete(projectSaved);
                if (saveParameter.IsAsync)
                {
                    saveParameter.AfterSaveProject?.Invoke();
                }
            }, TaskContinuationOptions.OnlyOnRanToCompletion);

            if (!saveParameter.IsAsync && !UtilityFunctions.IsInTestMode)
            {
                // Blocks until the task ends while pumping messages, so the UI-thread work the
                // save posts, such as the progress bar and error dialogs, can still run.
                task.WaitWithPumping();
                saveResult = projectSaved;
            }
            else
            {
                saveResult = true;
            }
        }

        // Synchronous callers get AfterSaveProject only on success; the async case is covered by
        // the continuation above.
        if (!saveParameter.IsAsync & saveResult)
        {
            saveParameter.AfterSaveProject?.Invoke();
        }

        return saveResult;
    }

    /// <summary>
    /// The clipboard is cleared first, then preferences, project and application data are written
    /// in that order, all before SaveProjectToFile runs.
    /// </summary>
    private void SaveProjectDatabaseAndPreferences()
    {
        Singleton<Belridor.Gulliver.UIFramework.WpfCore.Clipboard>.Instance.ClearClipboard();
        PreferenceManagerModelView.GetInstance.SaveProjectAndGlobalPreferences();
        ProjectModelView.SaveProject(true);
        ApplicationDataModelView.SaveApplication();
        Log.LogInformation("Project and preferences saved successfully");
    }

    protected abstract bool SaveProjectToFile();

    protected virtual bool ValidateProjectForSave() => true;

    /// <summary>
    /// Exceptions go to HandleProjectOperationExceptions on the UI thread. A recognized exception
    /// leaves projectSaved false and lets the task complete normally. An unrecognized one is
    /// rethrown with its stack and faults the task.
    /// </summary>
    private void SaveProjectAndUpdateProgessBar(ProgressBar saveProgressBar, ref bool projectSaved)
    {
        try
        {
            lock (lockObject)
            {
                CleanupImageFiles();
                if (SaveProjectDatabaseAndExportToFile())
                {
                   // Progress reaches 100 only after the file export reports success.
                   saveProgressBar.Update(savingProjectMessage, 100);
                   projectSaved = true;
                }
            }
        }
        catch (Exception ex)
        {
            bool handled = true;
            // The handler shows dialogs, so it is marshalled to the UI dispatcher, and its result
            // comes back through the captured local.
            UtilityFunctions.RunOnUIThread(Application.Current?.Dispatcher, () =>
               handled = HandleProjectOperationExceptions(ex)
            );
            if (!handled) throw;
        }
    }

    private bool SaveProjectDatabaseAndExportToFile()
    {
        SaveProjectDatabaseAndPreferences();
        return SaveProjectToFile();
    }

    /// <summary>
    /// Returns false only when validation fails, before any UI or auto-save state is touched, so
    /// nothing needs undoing. On true, UpdateGUIOnProjectSaveCompletion must run later to dispose
    /// the progress bar, clear the modal state and re-enable auto-save.
    /// </summary>
    private bool BeforeSaveOperation()
    {
        if (!CanProceedSave()) return false;

        ShowInformationForCorruptedWhiteTuningFixtures();
        // Auto-save stays off for the whole save and is turned back on in
        // UpdateGUIOnProjectSaveCompletion.
        AutoSaveManager.Instance.Disable();

        // The progress bar is created and shown on the UI dispatcher, together with the installer
        // copy into global preferences.
        UtilityFunctions.RunOnUIThread(Application.Current?.Dispatcher, () => {
          saveProgressBar = new ProjectFileOperationsProgressBar();
          ShowProgressBar(saveProgressBar, savingProjectMessage );
          ProjectModelView.GetInstance.CopyPrimaryInstallerToGlobalPreferenceIfAvailable();
       });
       DisableUiForShowingModelessDialog();
       DisableUiWhenSavingProject();
       return true;
    }

    protected bool CanProceedSave() => ValidateProjectForSave();

    protected abstract void AfterProjectSaveComplete(bool projectSaved);

    /// <summary>
    /// This runs as the task's completion callback. Disposal and the ClearModalDialog event, which
    /// undoes the ShowingModalDialog event published before the save, are queued at ContextIdle
    /// priority so they run after pending UI work.
    /// </summary>
    private void UpdateGUIOnProjectSaveCompletion(ProgressBar saveProgressBar)
    {
        UtilityFunctions.RunOnSynchronizationContextThread(Application.Current?.Dispatcher,
        _ =>
        {
            DisposeProgressBar(saveProgressBar);

            var cleanModalDialogArgs = new UICommunicationEventArgs(UICommunicationType.ClearModalDialog);
            EventMessenger.PublishUICommunicationEvent<ModalDialogOpenClose>(cleanModalDialogArgs);
            },
            System.Windows.Threading.DispatcherPriority.ContextIdle);
        AutoSaveManager.Instance.Enable();
    }

    private void DisposeProgressBar(ProgressBar progressBar)
    {
        ApplicationViewModel.Instance.DisposeProgressBar(progressBar);
        UtilityFunctions.SetDefaultCursor();
    }

    private void DisableUiForShowingModelessDialog()
    {
        var e = new UICommunicationEventArgs(UICommunicationType.ShowingModalDialog);
        EventMessenger.PublishUICommunicationEvent<ModalDialogOpenClose>(e);
    }

    private void DisableUiWhenSavingProject()
    {
        var e = new UICommunicationEventArgs(UICommunicationType.ProjectSaving);
        EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(e);
    }

    private void ShowProgressBar(ProgressBar progressBar, string message)
    {
        ApplicationViewModel.Instance.InitializeProgressBar(progressBar);
        progressBar.Initialize(message);
        UtilityFunctions.SetWaitCursor();
    }

    /// <summary>
    /// This only warns; the save goes on whatever the user picks.
    /// </summary>
    private void ShowInformationForCorruptedWhiteTuningFixtures()
    {
        if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
        {
            List<string> potentiallyImpacteedFixtureGroups = new List<string>();
            foreach (FixtureGroup fixtureGroup in Project.Fetch().GetFixtureGroups().Where(fg => fg.IsWhiteTunableFixtureGroup))
            {
                // Each white-tunable group is expected to hold at least one fixture of each kind,
                // because First throws when none matches.
                Fixture colorTempFixture = fixtureGroup.GetAssignedFixtures().First(fix => fix.LoadType.IsColorTempLoad());
                Fixture intensityFixture = fixtureGroup.GetAssignedFixtures().First(fix => fix.LoadType.IsIntensityLoadTypeForWhiteTune());
                // Example: a group whose colour-temperature fixture has SortOrder 3 and whose
                // intensity fixture has SortOrder 1 is listed as "* " plus its name; equal or
                // lower orders are not flagged.
                if (colorTempFixture.SortOrder > intensityFixture.SortOrder)
                {
                    potentiallyImpacteedFixtureGroups.Add("* " + fixtureGroup.Name);
                }
            }
            if (potentiallyImpacteedFixtureGroups.Any())
            {
                string potentiallyImpacteedFixtureGroupsString =
                    string.Join(Environment.NewLine, potentiallyImpacteedFixtureGroups);
                // A Cancel result copies the bulleted list of flagged groups to the clipboard.
                if (MessageDialogService.ShowDualStateMessageBox(
                    $"{languageManager.GetString(I18NStringKey.PotentiallyImpactedFixtureGroupMessage)}{Environment.NewLine}{potentiallyImpacteedFixtureGroupsString}",
                           languageManager.GetString(I18NStringKey.Warning),
                           languageManager.GetString(I18NStringKey.PotentiallyImpactedFixturegroupLearnMore),
                           languageManager.GetString(I18NStringKey.OK),
                           CustomDialogIcons.Warning) == DualStateDialogResult.Close)
                {
                    Clipboard.SetText(potentiallyImpacteedFixtureGroupsString);
                }
            }
        }
    }

    /// <summary>
    /// Deletes every file in the image directory whose full path is not the AbsoluteImagePath of
    /// some floor-plan image, using exact case-sensitive string matching. Example: with a.png and
    /// b.png on disk and only a.png referenced, b.png is deleted.
    /// </summary>
    private void CleanupImageFiles()
    {
        if (GulliverConfiguration.Instance.ProductType.IsFloorPlanSupported())
        {
            if (Directory.Exists(GulliverConfiguration.Instance.ImageDirectory))
            {
                try
                {
                    DomainObjects.CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.FloorPlanImage);
                    var floorPlanImages = CacheManager.GetAll(ObjectType.FloorPlanImage).OfType<FloorPlanImage>().Where(image => !string.IsNullOrEmpty(image.AbsoluteImagePath)).ToList();

                    // When no image has a path, nothing is deleted, so an empty image list never
                    // clears the whole directory.
                    if (floorPlanImages.Any())
                    {
                        var filesinDirectory = Directory.GetFiles(GulliverConfiguration.Instance.ImageDirectory);
                        var filesInUse = floorPlanImages.Select(item => item.AbsoluteImagePath).ToList();
                        var filesToBeDeleted = filesinDirectory.Where(file => !filesInUse.Contains(file)).ToList();
                        filesToBeDeleted.ForEach(fileName => FileManager.TryDelete(fileName));
                    }
                }
                catch (Exception ex)
                {
                    // Failures are logged and swallowed, so image cleanup never stops the database
                    // save that follows.
                    Log.LogError(ex);
                }
            }
        }
    }

    /// <summary>
    /// Every non-null exception goes to ExceptionProcessor first. For database, BelridorException,
    /// IO and backup-failure errors it then shows a message and returns true. For anything else it
    /// returns false so the caller rethrows. A null exception counts as handled.
    /// </summary>
    private bool HandleProjectOperationExceptions(Exception ex)
    {
        bool handled = true;
        if (ex != null)
        {
            ExceptionProcessor.ProcessException(ex);

            if (ex is SqlException || DBExceptionChecker.IsFailedOperationException(ex))
            {
                // These database errors are usually encountered with a poor connection
                // or high server volume.  Here we send a specific user-facing warning to try
                // again without distracting them with icky error details.
                MessageDialogService.ShowError(dbCouldNotBeSavedMessage);
            }
            else if (ex is BelridorException)
            {
                MessageDialogService.ShowError(ex.Message);
            }
            else if (ex is IOException)
            {
                MessageDialogService.ShowError(ex.Message);
            }
            else if (ex.Message.Contains("Backup failed for Server"))
            {
                MessageDialogService.ShowError(ex.Message);
            }
            else
            {
                handled = false;
            }
        }
        return handled;
    }
}
