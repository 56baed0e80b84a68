/*
 * Exports the open place-first project to a user-chosen file through one shared handler.
 * ExportProject asks a Yes/No/Cancel question, shows the save dialog and records the chosen path
 * in ExportFilePath. It then either hands off to the saveProject callback or saves and exports
 * directly, and its finally block clears the path and always removes the ExportToFile
 * milestone. ExportToFileInPlaceFirst copies a prepared file to ExportFilePath, or exports the
 * project there, and reports the outcome in a dialog. All dialogs run on the UI thread through the
 * given dispatcher.
 */
using System;
using System.IO;
using System.Windows.Threading;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using static Belridor.Gulliver.DomainObjects.Database.ProjectFileManagerDAO;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.PlaceFirst
{
    /// <summary>
    /// Export place-first project handler
    /// </summary>
    [BelridorLogging]
    public class PlaceFirstProjectExportHandler
    {
        #region Variables
        /// <summary>
        /// Backing field for Instance; it is created on first access and shared afterwards.
        /// </summary>
        private static PlaceFirstProjectExportHandler placeFirstProjectExportHandler;
        #endregion

        #region Properties
        /// <summary>
        /// Set only after the save dialog is confirmed and reset to empty in ExportProject's
        /// finally block. ExportToFileInPlaceFirst therefore sees a path only while ExportProject
        /// is running, for example from inside the saveProject callback.
        /// </summary>
        public string ExportFilePath { get; private set; }
        /// <summary>
        /// Looked up through the service locator on every access.
        /// </summary>
        private ISaveFileService SaveFileService { get { return Singleton<ServiceLocator>.Instance.GetSaveFileService(); } }
        private static ILogger<PlaceFirstProjectExportHandler> Log => BelridorLogging<PlaceFirstProjectExportHandler>.Log;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        private PlaceFirstProjectExportHandler()
        {
        }

        /// <summary>
        /// Instance
        /// </summary>
        public static PlaceFirstProjectExportHandler Instance
        {
            get
            {
                if (placeFirstProjectExportHandler == null)
                {
                    placeFirstProjectExportHandler = new PlaceFirstProjectExportHandler();
                }

                return placeFirstProjectExportHandler;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// saveProject receives false when the user answers Yes. removeExportMilestone is called
        /// exactly once, even after Cancel, a dismissed save dialog or an exception.
        /// </summary>
        public void ExportProject(Dispatcher dispatcher, Func<bool, bool> saveProject, Action<VersionOperationTypes> removeExportMilestone)
        {
            try
            {


                // The question runs on the UI thread, and its answer picks the branch below;
                // Cancel skips the save dialog entirely.
                CustomDialogResults outVal = UtilityFunctions.RunOnUIThread(dispatcher, () =>
                {
                    return Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowYesNo(VisualIdManager.GetManager().GetString(VisualIdsI18N.UI_MVVM_LCS_DEVIATIONMESSAGE), CustomDialogIcons.Warning, VisualIdManager.GetManager().GetString(VisualIdsI18N.UI_MVVM_PLACEFIRST_EXPORTEXCEPTION));
                });

                if (outVal != CustomDialogResults.Cancel)
                {
                    SaveFileService.Filter = ProjectDatabaseFileExtension.GetFilterForSaveDialog(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKeys.UI_DATAMODEL_PROJECTFILEDIALOGTITLE));
                    SaveFileService.OverwritePrompt = true;
                    SaveFileService.DefaultExt = GulliverConfiguration.Instance.SaveFileExtension;
                    SaveFileService.FileName = Project.Instance.Name;
                    // The dialog result is cast to bool, and a false result ends the method
                    // without exporting.
                    if ((bool)SaveFileService.ShowDialog(true, GulliverConfiguration.Instance.SaveFileExtension, true, UtilityFunctions.GetLastSavedLocation()))
                    {
                        ExportFilePath = SaveFileService.FileName;
                        // Yes hands saving and exporting to the caller's saveProject, which runs
                        // while ExportFilePath is still set. No saves the project, exports
                        // straight to the path and shows the success message here.
                        if (outVal == CustomDialogResults.Yes)
                        {
                            saveProject(false);
                        }
                        else if (outVal == CustomDialogResults.No)
                        {
                            Project.SaveProject(false, true);
                            ProjectFileManager.ExportProject(ExportFilePath);
                            UtilityFunctions.RunOnUIThread(dispatcher, () =>
                            {
                                string message = VisualIdManager.GetManager().GetString(VisualIdsI18N.UI_MVVM_MSG_EXPORTSUCCESSFUL, ExportFilePath);
                                Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowInformation(message);
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Place-first | Failed to export the file due to exception: {ExceptionMessage}", ex.Message);
            }
            finally
            {
                // Runs on every path, so the chosen path never outlives this call.
                ExportFilePath = string.Empty;
                removeExportMilestone(VersionOperationTypes.ExportToFile);
            }
        }

        /// <summary>
        /// filePath is the source to copy and ExportFilePath the destination, so ExportFilePath
        /// must already be set. The result is true only when the copy or the direct export
        /// completes.
        /// </summary>
        public bool ExportToFileInPlaceFirst(string filePath, Dispatcher dispatcher)
        {
            bool isExportSuccess = false;
            try
            {
                Log.LogInformation("Place-first | Exporting to file at {ExportFilePath}", ExportFilePath);
                // An existing source is copied with overwrite. If the copy throws, the project is
                // exported to the destination instead.
                if ((File.Exists(filePath)))
                {
                    try
                    {
                        File.Copy(filePath, ExportFilePath, true);
                        isExportSuccess = true;
                    }
                    catch(Exception ex)
                    {
                        Log.LogError(ex, "Place-first | An error occurred while copying export file at {ExportFilePath}. {ExceptionMessage}", ExportFilePath, ex.Message);
                        ProjectFileManager.ExportProject(ExportFilePath);
                        isExportSuccess = true;
                    }
                }
                else
                {
                    // Without a source file the project is exported directly. If that throws, the
                    // outer catch shows the failure dialog and false is returned.
                    ProjectFileManager.ExportProject(ExportFilePath);
                    isExportSuccess = true;
                }
                
                // Reached whenever no exception escaped the branches above.
                UtilityFunctions.RunOnUIThread(dispatcher, () =>
                {
                    string message = VisualIdManager.GetManager().GetString(VisualIdsI18N.UI_MVVM_MSG_EXPORTSUCCESSFUL, ExportFilePath);
                    Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowInformation(message);
                });
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Place-first | An error occurred while exporting to file at {ExportFilePath}. {ExceptionMessage}", ExportFilePath, ex.Message);
                UtilityFunctions.RunOnUIThread(dispatcher, () =>
                {
                    string message = VisualIdManager.GetManager().GetString(VisualIdsI18N.UI_MVVM_MSG_EXPORTFAILED, ExportFilePath);
                    Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(message);
                });
            }

            return isExportSuccess;
        }
        #endregion
    }
}
