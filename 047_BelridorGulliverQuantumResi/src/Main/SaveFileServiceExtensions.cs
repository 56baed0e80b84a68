/*
 * Runs a save action behind a save-file dialog and re-prompts until the user picks a usable
 * location or cancels. After the user confirms, the chosen path is checked first for write access
 * and then for whether the file may be opened. Either failure shows an error and reopens the
 * dialog with that path prefilled. Cancelling returns false; otherwise the action's result is
 * returned.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Main;

[BelridorLogging]
internal static partial class SaveFileServiceExtensions
{
    private class LogT { }
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;

    public static bool ShowSaveDialogAndExecuteAction(this ISaveFileService saveFileService, string filePath, Func<bool> action)
    {
        var saveProjectComplete = false;
        SetUpSaveFileDialog(saveFileService);
        saveFileService.FileName = filePath;
        // A false dialog result means the user cancelled, and the method returns false without
        // running the action.
        if (saveFileService.ShowDialog(true, GulliverConfiguration.Instance.SaveFileExtension)!.Value)
        {
            filePath = saveFileService.FileName;
            saveProjectComplete = true;
            try
            {
                var hasWriteAccessToSaveLocation = UtilityFunctions.HasWriteAccessToFolder(filePath, ApplicationViewModel.Instance.IsInPlaceFirstMode);
                if (!hasWriteAccessToSaveLocation.Result)
                {
                    ServiceLocator.Instance.GetMessageDialogService().ShowError(hasWriteAccessToSaveLocation.Message);
                    // Each retry is a recursive call, and its result becomes this call's result.
                    saveProjectComplete = saveFileService.ShowSaveDialogAndExecuteAction(filePath, action);
                    return saveProjectComplete;
                }

                if (CanAccessFile(saveFileService.FileName))
                {
                    saveProjectComplete = action();
                }
                else
                {
                    ServiceLocator.Instance.GetMessageDialogService().ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FileLockedWarningText));
                    saveProjectComplete = saveFileService.ShowSaveDialogAndExecuteAction(filePath, action);
                }
            }
            catch (ArgumentException ex)
            {
                // The try also covers action(), so an ArgumentException thrown by the save itself
                // is reported as an invalid file name and reopens the dialog.
                Log.LogError(ex, "File Path : {FilePath}", saveFileService.FileName);
                ServiceLocator.Instance.GetMessageDialogService().ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.INVALID_FILENAME_WARNING_MESSAGE));
                saveProjectComplete = saveFileService.ShowSaveDialogAndExecuteAction(filePath, action);
            }
        }

        return saveProjectComplete;
    }

    private static void SetUpSaveFileDialog(ISaveFileService saveFileService)
    {
        saveFileService.Filter = ProjectDatabaseFileExtension.GetFilterForSaveDialog(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FILESAVET_DLG_1));
        // With this set, the dialog asks before replacing an existing file.
        saveFileService.OverwritePrompt = true;
        saveFileService.DefaultExt = GulliverConfiguration.Instance.SaveFileExtension;
    }

    /// <summary>
    /// The path already open as the current project counts as accessible without asking
    /// ProjectFileAccessProvider, using exact string equality.
    /// </summary>
    private static bool CanAccessFile(string filePath)
    {
        var canAccessFile = false;
        if (ProjectModelView.IsInitialized)
        {
            canAccessFile = ProjectModelView.GetInstance.ProjectSavePath == filePath;
        }

        if (!canAccessFile)
        {
            canAccessFile = Singleton<ProjectFileAccessProvider>.Instance.CanAccessFile(filePath);
        }

        return canAccessFile;
    }
}
