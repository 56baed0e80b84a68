/*
 * Builds a support copy of the open project by first clearing sensitive values. The cleanup step
 * sets the support-project preference, turns off customer cloud sync, nulls the first processor
 * system's private keys and backs up the cloud access code, recording every prior value in a
 * SupportProjectChangedValues. The project is then saved and exported to the support folder, the
 * recorded values are written back, and the project is saved again. The order is fixed: cleanup
 * must come before export, and the revert and final save must follow even if the export fails,
 * which is why export errors are caught rather than rethrown.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Database;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Utilities;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Linq;

namespace Belridor.Gulliver.ModelViews
{
    [BelridorLogging]
    internal static class SupportFileGenerator
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// The error report is written next to the exported file in the support folder.
        /// </summary>
        internal const string ErrorTextFileName = "Support file helper.txt";

        internal static void CreateSupportProjectFile(string supportProjectFolderPath, string projectFileName)
        {
            Log.LogInformation("Cleanup data for generating support file.");
            // The returned values are the only record of the originals and are passed unchanged to
            // RevertChangedValues.
            var changedValues = CleanupUserDataForSupportProject();

            Log.LogInformation("Saving dead support file.");
            // Failures here are caught and logged inside the method, so the revert below always
            // runs.
            SaveSupportProjectFile(supportProjectFolderPath, projectFileName);

            Log.LogInformation("Starting reverting changes.");
            RevertChangedValues(changedValues);

            Log.LogInformation("Saving Project after reverting values.");
            // This save writes the restored values back into the live project.
            ProjectModelView.SaveProject(true);
        }

        private static SupportProjectChangedValues CleanupUserDataForSupportProject()
        {
            var project = Project.Fetch();
            // Holds previous value of changing parameters
            var changedValues = new SupportProjectChangedValues { SubSystemPrivateKey = null, SubSystemPrivateKeyV2 = null };

            // Preferences are changed and recorded only if they exist. Otherwise the recorded
            // field keeps its default, and the revert skips it under the same check.
            if (PreferenceManager.Instance.DoesPreferenceExist(PreferenceInfoType.IsSupportProject))
            {
                changedValues.isSupportFile = ProjectModelView.GetInstance.IsSupportProject;
                PreferenceManager.Instance.SetPreferenceValue(PreferenceInfoType.IsSupportProject, PreferenceTypes.Boolean, true);
            }

            if (PreferenceManager.Instance.DoesPreferenceExist(PreferenceInfoType.IsCloudSyncEnabled))
            {
                changedValues.isCloudSyncEnabled = ProjectModelView.GetInstance.EnableCloudSync;
                PreferenceManager.Instance.SetPreferenceValue(PreferenceInfoType.IsCloudSyncEnabled, PreferenceTypes.Boolean, false);
            }
            // Only the first processor system's keys are cleared and later restored.
            var processSystem = project.AllProcessorSystems.FirstOrDefault();
            if (processSystem is not null)
            {
                changedValues.SubSystemPrivateKey = processSystem.SubSystemPrivateKey;
                changedValues.SubSystemPrivateKeyV2 = processSystem.SubSystemPrivateKeyV2;
                processSystem.SubSystemPrivateKey = null;
                processSystem.SubSystemPrivateKeyV2 = null;
            }

            // The value returned here is kept and later passed to RestoreAccessCode.
            changedValues.ProjectAccessCode = project.GetCloudSyncableObjectDetails().BackupAccessCode();

            return changedValues;
        }

        private static void RevertChangedValues(SupportProjectChangedValues changedValues)
        {
            // Each step mirrors one cleanup step and uses the same existence checks, so only
            // values that were captured are written back.
            if (PreferenceManager.Instance.DoesPreferenceExist(PreferenceInfoType.IsSupportProject))
                PreferenceManager.Instance.SetPreferenceValue(PreferenceInfoType.IsSupportProject, PreferenceTypes.Boolean, changedValues.isSupportFile);

            if (PreferenceManager.Instance.DoesPreferenceExist(PreferenceInfoType.IsCloudSyncEnabled))
                PreferenceManager.Instance.SetPreferenceValue(PreferenceInfoType.IsCloudSyncEnabled, PreferenceTypes.Boolean, changedValues.isCloudSyncEnabled);

            var project = Project.Fetch();
            var processSystem = project.AllProcessorSystems.FirstOrDefault();
            if (processSystem is not null)
            {
                processSystem.SubSystemPrivateKey = changedValues.SubSystemPrivateKey;
                processSystem.SubSystemPrivateKeyV2 = changedValues.SubSystemPrivateKeyV2;
            }

            project.GetCloudSyncableObjectDetails().RestoreAccessCode(changedValues.ProjectAccessCode);
        }

        private static void SaveSupportProjectFile(string supportProjectFolderPath, string projectFileName)
        {
            // Autosave stays disabled until the using block ends, including when an exception is
            // caught.
            using (AutoSaveManager.Instance.DisableBlock())
            {
                try
                {
                    // Preferences are saved before the project, so the export contains the cleaned
                    // preference values.
                    PreferenceManagerModelView.GetInstance.SaveProjectPreferences();
                    ProjectModelView.SaveProject(false);
                    ProjectFileManagerDAO.ProjectFileManager.ExportProject(Path.Combine(supportProjectFolderPath, projectFileName));
                }
                catch (Exception ex)
                {
                    var errorTextFile = Path.Combine(supportProjectFolderPath, ErrorTextFileName);
                    // An existing helper file is never overwritten, so only the first failure's
                    // details are kept.
                    if (!File.Exists(errorTextFile))
                    {
                        using (StreamWriter sw = File.CreateText(errorTextFile))
                        {
                            sw.WriteLine("Could not create support database.\n");
                            sw.WriteLine(ex.Message);
                            sw.WriteLine(ex.StackTrace);
                            sw.WriteLine("\nPlease set SubSystemPrivateKey & SubSystemPrivateKeyV2 as NULL in table tblProcessorSystem and update preference IsSupportProject (Preference Id: 923) as True in table tblPreferences on customer live database.");
                        }
                    }

                    // The exception is logged and swallowed, so the caller goes on to revert.
                    Log.LogError(ex, "Error while saving support project file.");
                }
            }
        }
    }
}
