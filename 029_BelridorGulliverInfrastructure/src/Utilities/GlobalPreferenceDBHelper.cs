/*
 * Makes sure the global preference database file exists in the given directory before it is used.
 * When the newer file is missing, the older reference database beside it is copied over if an
 * upgrade was requested; otherwise a blank template shipped with the application is copied in. An
 * existing newer file is never touched, so repeated calls leave it as it is.
 */
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using FM = Belridor.Gulliver.CoreInfrastructure.FileManager;
using Path = System.IO.Path;
using File = System.IO.File;

namespace Belridor.Gulliver.Infrastructure.Utilities;

/// <summary>
/// Global preference DB helper class
/// </summary>
public static class GlobalPreferenceDBHelper
{
    /// <summary>
    /// Name of the older database file. The newer file name is written inline in both methods and
    /// must stay identical in both.
    /// </summary>
    private const string SQLGlobalPreferenceDBFileName = "SqlGlobalReferenceData.mdf";

    /// <summary>
    /// Moves the global preference DB to APPDATA folder and copy old preference data
    /// </summary>
    /// <param name="globalReferenceDirectoryPath">The global reference directory path.</param>
    /// <param name="isUpgradeRequired">if set to <c>true</c> [is upgrade required].</param>
    public static void MoveGlobalPreferenceDBToAppDataAndCopyOldPreferenceData(string globalReferenceDirectoryPath,
        bool isUpgradeRequired)
    {
        var newGlobalPreferenceDBFilePath = Path.Combine(globalReferenceDirectoryPath, "SqlGlobalPreferenceInfoData.mdf");
        if (!File.Exists(newGlobalPreferenceDBFilePath))
        {
            var oldGlobalPreferenceDBFilePath =
                Path.Combine(globalReferenceDirectoryPath, SQLGlobalPreferenceDBFileName);
            // Both conditions are needed. If the old file exists but no upgrade is requested, the
            // blank template is used instead.
            if (File.Exists(oldGlobalPreferenceDBFilePath) && isUpgradeRequired)
            {
                FM.Copy(oldGlobalPreferenceDBFilePath, newGlobalPreferenceDBFilePath);
            }
            else
            {
                GetBlankGlobalDBSchema(newGlobalPreferenceDBFilePath);
            }
        }
    }

    /// <summary>
    /// Gets the blank global DB schema.
    /// </summary>
    /// <param name="globalDBFilePath">APPDATA global DB file path</param>
    private static void GetBlankGlobalDBSchema(string globalDBFilePath)
    {
        string blankGlobalPreferenceDB = Path.Combine(GulliverCoreConfiguration.Instance.ApplicationFolderPathForReadOnlyFiles, "SqlGlobalPreferenceInfoData.mdf");
        // If the template is absent, nothing is copied and no error is raised, so the target file
        // may still be missing afterwards.
        if (File.Exists(blankGlobalPreferenceDB))
        {
            FM.Copy(blankGlobalPreferenceDB, globalDBFilePath);
        }
    }
}
