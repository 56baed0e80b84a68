/*
 * Saves, opens, creates and recovers projects whose data lives in a SQL Server database. Saving
 * backs up the project database to a timestamped .bak file through BackUpDatabase. That file is
 * then either copied to the default path or zipped with exported floor-plan images into an
 * archive, under a mutex when a package path is given. Opening picks a path by extension: XML .fpb
 * packages, raw .telneria or .bak backups, or zip archives with a sequential fallback extractor. Every
 * opening path ends in RestoreProjectDatabase, which drops the current database and restores from
 * BackUpFilePath. The backup path and project database name are cached per instance and shared by
 * every step, so a backup must precede each restore.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.AccessControl;
using System.Text;
using System.Xml;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DatabaseResources;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.NetworkFramework;

/// <summary>
/// Implements the IProjectFileManager for SQL Server
/// </summary>
[BelridorLogging]
internal class SQLServerProjectFileManager : ProjectFileManagerBase, IProjectFileManager
{
    /// <summary>
    /// Token in the embedded SQL scripts that ExecuteScriptAgainstDatabase replaces with the
    /// project data directory.
    /// </summary>
    private const string ProjectDatabasePathPlaceholder = "<<ProjectDatabasePath>>";
    /// <summary>
    /// Token in the embedded SQL scripts that is replaced with ProjectDatabaseName.
    /// </summary>
    private const string ProjectDatabaseNamePlaceFolder = "<<ProjectDatabaseName>>";
    /// <summary>
    /// Extension of legacy XML packages; ImportProjectInternal compares it case-insensitively.
    /// </summary>
    private const string FpbFileExtension = ".fpb";

    /// <summary>
    /// Search pattern for backups in an unpacked .fpb folder; GetTelneriaFiles filters the results again
    /// by exact extension.
    /// </summary>
    private const string FilterTelneria = "*.telneria";

    /// <summary>
    /// Extension of a raw database backup; also used for the temporary archive file written during
    /// export.
    /// </summary>
    private const string telneriaFileExtension = ".telneria";
    /// <summary>
    /// The constructor fills in a timestamp, and DeleteBackupFiles fills in "*" to match every
    /// earlier backup.
    /// </summary>
    private const string bakFileFormat = "project_{0}.bak";
    /// <summary>
    /// Cache for ProjectDatabaseName; null until the first read.
    /// </summary>
    private string projectDatabaseName;
    /// <summary>
    /// Fixed at construction, so every backup and restore made by this instance uses the same file
    /// name.
    /// </summary>
    private readonly string bakFileName;
    /// <summary>
    /// Cache behind BackUpFilePath; an empty string means the path has not been built yet.
    /// </summary>
    private string backupPath_DO_NOT_USE = "";

    /// <summary>
    /// Shared logger, resolved through the BelridorLogging helper on each access.
    /// </summary>
    private static ILogger<SQLServerProjectFileManager> Log => BelridorLogging<SQLServerProjectFileManager>.Log;

    /// <summary>
    /// Full path of the backup file: ProjectDataDirectory combined with bakFileName, built on first
    /// use and then cached. BackUpDatabase writes it, the export and restore paths read it, and
    /// restore or compression delete it afterwards.
    /// </summary>
    private string BackUpFilePath
    {
        get
        {
            if (!string.IsNullOrEmpty(this.backupPath_DO_NOT_USE))
            {
                return this.backupPath_DO_NOT_USE;
            }

            bool useCommonApplicationData = false;

            // If reading the configuration throws, the exception is swallowed and the same
            // combination is attempted once more below; a second failure propagates to the caller.
            try
            {
                this.backupPath_DO_NOT_USE = Path.Combine(
                    GulliverCoreConfiguration.Instance.ProjectDataDirectory,
                    this.bakFileName);
            }
            catch
            {
                useCommonApplicationData = true;
            }

            if (useCommonApplicationData)
            {
                this.backupPath_DO_NOT_USE = Path.Combine(
                    GulliverCoreConfiguration.Instance.ProjectDataDirectory,
                    this.bakFileName);
            }

            return this.backupPath_DO_NOT_USE;
        }
    }

    /// <summary>
    /// Name of the project database, taken from the database part of CommonProjectConnectionString
    /// on first access and cached for the life of the instance. Scripts, backup, restore and drop
    /// all target it.
    /// </summary>
    private string ProjectDatabaseName
    {
        get
        {
            if (this.projectDatabaseName == null)
            {
                string commonProjectConnString = GulliverConfiguration.Instance.CommonProjectConnectionString;
                this.projectDatabaseName = CoreInfrastructureUtilities.GetDatabaseFromConnectionString(commonProjectConnString);
            }

            return this.projectDatabaseName;
        }
    }

    /// <inheritdoc/>
    public override bool LastImportUsedCorruptionFallback => this.lastImportUsedCorruptionFallback;

    #region Constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="SQLServerProjectFileManager"/> class.
    /// </summary>
    /// <param name="newAndImportProjectCleanup">Function that must be executed
    /// when a project is created or imported</param>
    internal SQLServerProjectFileManager(Action newAndImportProjectCleanup) : base(newAndImportProjectCleanup)
    {
        // Fixes a name of the form project_<timestamp>.bak once. A new instance gets a new name,
        // and DeleteBackupFiles removes older files before each backup.
        this.bakFileName = string.Format(bakFileFormat, DateTimeHelper.CurrentTimestampFormat);
    }
    #endregion

    /// <summary>
    /// Determines whether the project can be recovered
    /// </summary>
    /// <param name="fileName">project file name</param>
    /// <returns>true if project recoverable, false otherwise</returns>
    public override bool CanRecoverProject(string fileName)
    {
        // The database name is the file name up to its first dot, so a leftover "Project_42.mdf"
        // is checked as database "Project_42".
        string databaseName = this.GetDatabaseNameFromFileName(fileName);
        return this.CanRecoverProjectPrivate(databaseName);
    }

    private bool CanRecoverProjectPrivate(string databaseName)
    {
        // Asks the server, over a connection string without a database name, whether the named
        // database is valid; the file itself is not opened.
        return SQLServerEnquirer.IsDBValid(
            SQLServerHelper.GetDBConnectionStringWithoutDBName(GulliverConfiguration.Instance.CommonProjectConnectionString),
            databaseName);
    }

    /// <inheritdoc/>
    public override bool ExportProject(string projectFileName)
    {
        // An empty package path means the export takes no cross-process lock.
        return this.ExportProject(projectFileName, string.Empty);
    }

    /// <inheritdoc/>
    public override bool ExportProject(string projectFileName, string localPackagePath)
    {
        // NeedsSave is read before the recovery flag is cleared, so a failed export can set
        // recovery back only when the project had unsaved changes.
        bool needsSave = Singleton<ProjectStatusFlags>.Instance.NeedsSave;
        try
        {
            Singleton<ProjectStatusFlags>.Instance.SetRecoveryNotNeeded();
            this.CreateBackupOfProjectDatabase(projectFileName, localPackagePath);
        }
        catch (Exception ex)
        {
            Log.LogError(ex);
            if (needsSave == true)
            {
                Singleton<ProjectStatusFlags>.Instance.SetRecoveryNeeded();
            }

            throw;
        }

        // Every failure rethrows, so the method only ever returns true.
        return true;
    }

    /// <inheritdoc/>
    public override void CreateBackupOfProjectDatabase(string backupPath)
    {
        this.CreateBackupOfProjectDatabase(backupPath, string.Empty);
    }

    /// <param name="localPackagePath"><see cref="string"/></param>
    private void CreateBackupOfProjectDatabase(string backupPath, string localPackagePath)
    {
        // The database is backed up first because both outputs below read the fresh .bak at
        // BackUpFilePath.
        try
        {
            this.BackUpDatabase(this.ProjectDatabaseName);
        }
        catch (Exception ex)
        {
            // A failed-operation error gets exactly one more backup attempt; any error from that
            // retry propagates without logging here.
            if (DBExceptionChecker.IsFailedOperationException(ex))
            {
                this.BackUpDatabase(this.ProjectDatabaseName);
            }
            else
            {
                Log.LogError(ex);
                throw;
            }
        }

        // The default template path is compared case-insensitively and receives a raw .bak copy.
        // Any other path gets a zip archive that also holds the floor-plan images.
        if (string.Compare(backupPath, this.GetDefaultFilePath(), true) == 0)
        {
            this.CompressProjectBackupIntoFile(backupPath);
        }
        else
        {
            this.CreateLutxFileFromBackupFile(backupPath, localPackagePath);
        }
    }

    /// <param name="projectFileName"><see cref="string"/></param>
    /// <param name="localPackagePath"><see cref="string"/></param>
    private void CreateLutxFileFromBackupFile(string projectFileName, string localPackagePath)
    {
        // Set only after the archive has been copied to its destination; together with Verify it
        // decides whether the export is reported as failed.
        bool success = false;

        string serverPackagePath = null;
        // A package path is locked only when localPackagePath is given. The lock key is the
        // grandparent folder of the project file with forward slashes, e.g. "C:\pkgs\p1\a.lutx"
        // gives "C:/pkgs".
        if (!string.IsNullOrWhiteSpace(localPackagePath))
        {
            serverPackagePath = Path.GetDirectoryName(Path.GetDirectoryName(projectFileName)).Replace('\\', '/');
        }

        try
        {
            // A null resource in a using statement is allowed and nothing is disposed, so without
            // a package path the export runs unlocked.
            using (serverPackagePath == null ? null : new MutexLock(serverPackagePath))
            {
                using (TempDirectory tempDirectory = new TempDirectory())
                {
                    // Images go into the temp folder first so that the zip below contains them
                    // next to the backup.
                    this.ExportFloorPlanImages(tempDirectory);
                    using (TempFile tempFile = new TempFile(telneriaFileExtension))
                    {
                        // The backup is copied into the temp folder under the temp file's own
                        // name. The archive therefore holds a single top-level .telneria file, which
                        // ImportTelneriaFileFromLutxFile later takes as the database backup.
                        string backUpFilePathToUse = Path.Combine(tempDirectory.DirectoryName, Path.GetFileName(tempFile.FileName));
                        FileManager.Copy(this.BackUpFilePath, backUpFilePathToUse, true);
                        // The folder is zipped into the temp file rather than into the
                        // destination, so the project file is overwritten only after the archive
                        // has been fully written.
                        Zip(tempDirectory.DirectoryName, tempFile.FileName);
                        FileManager.Copy(tempFile.FileName, projectFileName, true);
                        success = true;
                    }
                }
            }
        }
        catch (BelridorException ex)
        {
            Log.LogError(ex);
            // Only a BelridorException with this error code propagates unchanged; every other error
            // is logged and ends in the generic export failure below.
            if (ex.ErrorCode == unchecked((int)0x8007013D))
            {
                throw;
            }
        }
        catch (Exception ex)
        {
            Log.LogError(ex);
        }

        // Even a completed copy is rejected when the written archive fails Verify, so an export is
        // never reported as done without passing the zip check.
        if (!success || !this.Verify(projectFileName))
        {
            throw new BelridorException(I18NStringKey.StrFailProjectExport);
        }
    }

    /// <summary>
    /// Set by ImportTelneriaFileFromLutxFile when the fallback extractor had to be used; reset at the
    /// start of each archive import and by ClearCorruptionFallbackFlag.
    /// </summary>
    private bool lastImportUsedCorruptionFallback;

    /// <inheritdoc/>
    public override void ClearCorruptionFallbackFlag()
    {
        this.lastImportUsedCorruptionFallback = false;
    }

    /// <summary>
    /// Opens a zip project archive. It extracts to a temp folder, imports any floor-plan images,
    /// then restores the database from the first top-level file. If standard extraction throws, the
    /// sequential extractor runs instead and the fallback flag is set.
    /// </summary>
    private void ImportTelneriaFileFromLutxFile(string projectFileName)
    {
        using (TempDirectory tempDirectory = new TempDirectory())
        {
            // Reset before extraction so the flag reflects only this import.
            this.lastImportUsedCorruptionFallback = false;
            try
            {
                Log.LogInformation("Start Unzip Project File | fileName : {FileName} | DirectoryName : {DirectoryName}", projectFileName, tempDirectory.DirectoryName);
                this.Unzip(projectFileName, tempDirectory.DirectoryName);
                Log.LogInformation("Finish Unzip Project File | fileName : {FileName} | DirectoryName : {DirectoryName}", projectFileName, tempDirectory.DirectoryName);
            }
            catch (Exception ex)
            {
                Log.LogWarning(ex, "Standard extraction failed, using corruption-resilient fallback for: {FileName}", projectFileName);
                this.lastImportUsedCorruptionFallback = true;
                // The fallback writes into the same temp folder, and the rest of the import runs
                // the same way whichever extractor succeeded.
                ImportTelneriaFileFromLutxFile_ExtractWithCorruptionResilience(projectFileName, tempDirectory.DirectoryName);
            }

            // Images are optional here; without an image folder the import moves straight to the
            // database.
            DirectoryInfo exportedImageLocation = CheckAndGetImageDirectory(tempDirectory.DirectoryName);
            if (exportedImageLocation != null)
            {
                this.ImportFloorPlanImages(exportedImageLocation);
            }

            // Check if the Project*.telneria exist in the direcectory.
            // The project name may be different for older version.
            var files = Directory.GetFiles(tempDirectory.DirectoryName);
            // Directory.GetFiles lists only top-level files, so images in subfolders do not count.
            // An archive whose backup entry was lost to corruption fails here.
            if (files.Length == 0)
            {
                Log.LogWarning("No project database file found in extracted archive: {FileName}", projectFileName);
                throw new BelridorException(I18NStringKey.StrFailRestoreProjectDatabase);
            }

            // The first top-level file is taken as the backup whatever its name or extension.
            string sqlprojectFilename = files[0];
            Log.LogInformation("Starting Restoring Project Database whose sqlprojectFilename is: {SqlProjectFileName}", sqlprojectFilename);
            this.DecompressBackupAndRestoreProjectFile(sqlprojectFilename);
            Log.LogInformation("Finish Restoring Project Database whose sqlprojectFilename is: {SqlProjectFileName}", sqlprojectFilename);

            if (this.lastImportUsedCorruptionFallback)
            {
                Log.LogWarning("Project opened successfully using fallback extraction due to archive issues");
            }
        }
    }

    /// <summary>
    /// Fallback extraction using SharpCompress's Reader API, which is sequential and skips corrupted entries.
    /// This is more resilient to BadCrcException than the standard Extract method.
    /// </summary>
    /// <param name="sourceZipFile">Path to the corrupted zip file</param>
    /// <param name="targetFolder">Target directory for extraction</param>
    private static void ImportTelneriaFileFromLutxFile_ExtractWithCorruptionResilience(string sourceZipFile, string targetFolder)
    {
        Log.LogInformation("Using corruption-resilient extraction (SharpCompress Reader API)");

        int extractedCount = 0;
        int corruptedCount = 0;

        // Entries are read in stream order, and a failure on one entry is caught so the loop
        // continues with the next. Errors while opening the archive or moving between entries are
        // not caught and propagate to the import.
        using (var stream = File.OpenRead(sourceZipFile))
        using (var reader = SharpCompress.Readers.ReaderFactory.OpenReader(stream))
        {
            while (reader.MoveToNextEntry())
            {
                var entry = reader.Entry;
                if (!entry.IsDirectory)
                {
                    // Archive keys use forward slashes; they are converted to the local separator
                    // before being joined to the target folder.
                    string entryPath = Path.Combine(targetFolder, entry.Key.Replace('/', Path.DirectorySeparatorChar));
                    // An entry such as "../x.telneria" resolves outside the target folder; it is
                    // skipped and counted with the corrupted entries instead of being written.
                    if (!IsPathWithinFolder(targetFolder, entryPath))
                    {
                        corruptedCount++;
                        Log.LogWarning("Skipped archive entry outside the extraction folder: {FileName}", entry.Key);
                        continue;
                    }

                    string directory = Path.GetDirectoryName(entryPath);

                    try
                    {
                        if (!Directory.Exists(directory))
                        {
                            Directory.CreateDirectory(directory);
                        }

                        // A failure partway through the copy leaves a partial file, which the
                        // catch below deletes.
                        using (var entryStream = reader.OpenEntryStream())
                        using (var outputStream = File.Create(entryPath))
                        {
                            entryStream.CopyTo(outputStream);
                        }

                        extractedCount++;
                        Log.LogDebug("Extracted: {FileName}", entry.Key);
                    }
                    catch (Exception ex)
                    {
                        corruptedCount++;
                        Log.LogWarning(ex, "Failed to extract corrupted file: {FileName}", entry.Key);
                        // Clean up partial file
                        try
                        {
                            if (File.Exists(entryPath))
                            {
                                File.Delete(entryPath);
                            }
                        }
                        catch
                        {
                            // Best effort cleanup
                        }
                    }
                }
            }
        }

        // Both counts are only logged. A run with zero extracted files still returns normally, and
        // the import then fails when no backup file is found.
        Log.LogInformation("Fallback extraction complete: {ExtractedCount} files extracted, {CorruptedCount} corrupted",
            extractedCount, corruptedCount);
    }

    /// <summary>
    /// Compares full paths case-insensitively after trimming trailing separators from the folder.
    /// The separator appended before StartsWith keeps "C:\tmp\xy\f" from matching folder
    /// "C:\tmp\x"; the folder itself counts as inside.
    /// </summary>
    private static bool IsPathWithinFolder(string folder, string path)
    {
        string folderPath = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        string fullPath = Path.GetFullPath(path);
        return string.Equals(fullPath, folderPath, StringComparison.OrdinalIgnoreCase)
            || fullPath.StartsWith(folderPath + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
    }

    /// <inheritdoc/>
    public override bool Verify(string projectFileName)
    {
        // Checks the archive with the configured zip provider up to twice, stopping at the first
        // success. A false then true result returns true; two false results return false.
        bool success = false;
        const int attemptCount = 2;
        int attemptsRemaining = attemptCount;
        IZipService zipProvider = Singleton<ZipServiceProvider>.Instance.GetZipProvider();
        while (attemptsRemaining > 0 && success == false)
        {
            if (zipProvider.IsZipValid(projectFileName))
            {
                success = true;
            }

            attemptsRemaining--;
        }

        return success;
    }

    /// <inheritdoc/>
    public override void ClearConnectionPool()
    {
        // ClearPool identifies the pool by the connection's connection string, so the connection
        // is only constructed and never opened.
        using (SqlConnection connectionPooler = new SqlConnection(GulliverConfiguration.Instance.CommonProjectConnectionString))
        {
            SqlConnection.ClearPool(connectionPooler);
        }
    }

    /// <inheritdoc/>
    public override void ClearConnectionPool(string fileName)
    {
        // Builds the connection string from the file name and the common project connection
        // string, then clears that pool.
        using (SqlConnection connectionPooler = new SqlConnection(
            SQLServerHelper.CreateSQLConnectionString(fileName, GulliverConfiguration.Instance.CommonProjectConnectionString)))
        {
            SqlConnection.ClearPool(connectionPooler);
        }
    }

    /// <inheritdoc/>
    public override void DropProjectDatabase(string projectDatabaseName)
    {
        try
        {
            // The status flag is set to false before the existence check. Every error is logged
            // and swallowed, so callers such as recovery carry on.
            string connString = SQLServerHelper.GetDBConnectionStringWithoutDBName(GulliverConfiguration.Instance.CommonProjectConnectionString);
            this.SetDatabaseStatus(false);
            if (SQLServerEnquirer.IsDatabasePresent(connString, projectDatabaseName))
            {
                SQLServerAdministrator.DropDatabase(connString, projectDatabaseName, true);
            }
        }
        catch (Exception ex)
        {
            Log.LogError(ex);
        }
    }

    /// <inheritdoc/>
    public override string[] GetProjectFiles()
    {
        // Scans the per-user project database folder for leftover "Project*.mdf" files, then
        // removes those still held by a running copy of the designer. Any failure yields an empty
        // list.
        try
        {
            string[] files = this.GetFilesRecursive(GulliverCoreConfiguration.Instance.ProjectDatabasePathWRTCurrentUserName, @"Project*.mdf");
            return this.ExcludeFilesOwnedByLiveProcesses(files);
        }
        catch (Exception ex)
        {
            Log.LogError(ex);
            return new string[0];
        }
    }

    /// <summary>
    /// Excludes project database files (<c>ProjectX_&lt;processId&gt;.mdf</c>) that are still owned by a
    /// running process, e.g. another copy of the designer that is open concurrently. Without this the
    /// recovery scan wrongly offers the other copy's open project as recoverable, which bloats the
    /// "Recover Unsaved Projects" dialog and makes close/recover navigation appear to hang.
    /// </summary>
    private string[] ExcludeFilesOwnedByLiveProcesses(string[] projectFiles)
    {
        if (projectFiles.Length == 0)
        {
            return projectFiles;
        }

        string designerProcessName;
        // The current process name is the reference: only databases whose owning process has the
        // same name are treated as live.
        using (Process current = Process.GetCurrentProcess())
        {
            designerProcessName = current.ProcessName;
        }

        var ownedFiles = new System.Collections.Generic.List<string>();
        foreach (string file in projectFiles)
        {
            if (this.IsProjectDatabaseOwnedByLiveProcess(file, designerProcessName))
            {
                Log.LogInformation("Skipping project database {File} during recovery scan; it is still in use by a running process.", file);
                continue;
            }

            ownedFiles.Add(file);
        }

        return ownedFiles.ToArray();
    }

    /// <summary>
    /// Returns true when the project database's process suffix names a process that is still running
    /// and is named like this designer, meaning the database belongs to a live instance.
    /// </summary>
    private bool IsProjectDatabaseOwnedByLiveProcess(string mdfFilePath, string designerProcessName)
    {
        // The database name is the .mdf name without its extension; a name from which no process
        // id can be read is treated as a leftover.
        string databaseName = Path.GetFileNameWithoutExtension(mdfFilePath);
        int databaseProcessId;
        if (!SQLServerHelper.TryGetProcessIdFromUniqueName(databaseName, out databaseProcessId))
        {
            return false;
        }

        try
        {
            // GetProcessById throws ArgumentException when no process with that id is running,
            // which is handled below. Comparing names keeps an unrelated program that reused the
            // id from hiding a leftover database.
            using (Process owningProcess = Process.GetProcessById(databaseProcessId))
            {
                return string.Equals(owningProcess.ProcessName, designerProcessName, StringComparison.OrdinalIgnoreCase);
            }
        }
        catch (ArgumentException)
        {
            // The process has already exited, so the database files are genuinely left over.
            return false;
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "Could not determine the owning process for project database {DatabaseName}; treating it as a leftover.", databaseName);
            return false;
        }
    }

    /// <summary>
    /// Walks the tree depth-first, collecting subdirectory matches before the current directory's
    /// own. An error in one directory is logged, and that call returns what it has gathered so far,
    /// so one unreadable folder does not stop the scan of its siblings.
    /// </summary>
    private string[] GetFilesRecursive(string directoryPath, string searchPattern)
    {
        System.Collections.Generic.List<string> allFiles = new System.Collections.Generic.List<string>();
        try
        {
            if (Directory.Exists(directoryPath))
            {
                // Recursively get files from subdirectories
                string[] subDirs = Directory.GetDirectories(directoryPath);
                foreach (string subDir in subDirs)
                {
                    allFiles.AddRange(this.GetFilesRecursive(subDir, searchPattern));
                }

                // Get files from current directory
                string[] files = System.IO.Directory.GetFiles(directoryPath, searchPattern);

                // Add current directory files
                foreach (string file in files)
                {
                    // Skips paths already collected, so each file appears at most once in the
                    // result.
                    if (!allFiles.Contains(file))
                    {
                        allFiles.Add(file);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Log.LogError(ex);
        }

        return allFiles.ToArray();
    }

    /// <param name="fileToRecover"><see cref="string"/></param>
    protected override void RecoverProjectInternal(string fileToRecover)
    {
        // Recovery order matters. The leftover database is backed up to BackUpFilePath, that
        // backup is restored as the current project database, and images are taken from the
        // leftover's folder. Only then is the leftover database dropped.
        string databaseName = this.GetDatabaseNameFromFileName(fileToRecover);
        this.BackUpDatabase(databaseName);
        this.RestoreProjectDatabase();
        this.RecoverFloorPlanImages(Path.GetDirectoryName(fileToRecover));
        this.DropProjectDatabase(databaseName);
    }

    protected override string GetDefaultFilePath()
    {
        // Template backup under the application data folder; CreateBackupOfProjectDatabase writes
        // a raw .bak copy when asked to save to this path.
        return Path.Combine(GulliverCoreConfiguration.Instance.AppDataDirectory, "default.bak");
    }

    /// <param name="projectFileName"><see cref="string"/></param>
    protected override bool ImportProjectInternal(string projectFileName)
    {
        // Chooses the import path by extension. ".fpb" is matched case-insensitively, while ".telneria"
        // and ".bak" are matched exactly, so "a.TELNERIA" is treated as a zip archive. Every other
        // extension goes through ImportTelneriaFileFromLutxFile.
        string extension = System.IO.Path.GetExtension(projectFileName);

        if (string.Compare(extension, FpbFileExtension, true) == 0)
        {
            this.ImportProjectFromFpb(projectFileName);
        }
        else if (extension == telneriaFileExtension || extension == ".bak")
        {
            this.DecompressBackupAndRestoreProjectFile(projectFileName);
        }
        else
        {
            Log.LogInformation("Start Importing Telneria file from Lutx file");
            this.ImportTelneriaFileFromLutxFile(projectFileName);
            Log.LogInformation("End Importing Telneria file from Lutx file");
        }

        // Marks the server as holding the project database after any successful import; every
        // failure above throws instead.
        this.SetDatabaseStatus(true);

        return true;
    }

    /// <summary>
    /// Writes a flag on SQLServerEnquirer that is shared by the whole process.
    /// </summary>
    private void SetDatabaseStatus(bool value)
    {
        SQLServerEnquirer.DoesServerContainsDatabase = value;
    }

    /// <summary>
    /// Opens a legacy XML package. It unpacks the embedded gzip files into a temp folder, imports
    /// images and the project hierarchy, and restores exactly one .telneria backup. It then rejects the
    /// project if its versions fall outside the accepted range.
    /// </summary>
    private void ImportProjectFromFpb(string path)
    {
        using (TempDirectory tempDirectory = new TempDirectory())
        {
            using XmlTextReader xmlReader = new XmlTextReader(path);
            // With no resolver, external entities and DTDs referenced by the package are not
            // fetched.
            xmlReader.XmlResolver = null;
            this.DecompressArchiveDirectory(xmlReader, tempDirectory.DirectoryName);

            xmlReader.Close();

            DirectoryInfo exportedImageLocation = CheckAndGetImageDirectory(tempDirectory.DirectoryName);
            this.ImportFloorPlanImages(exportedImageLocation);

            //// Copy project hierarchy from archive file
            string fileName = "ProjectHierarchy.xml";
            string sourceProjectHierarchyXmlCompletePath = Path.Combine(tempDirectory.DirectoryName, fileName);
            string destProjectHierarchyXmlCompletePath = Path.Combine(
                GulliverConfiguration.Instance.ImageDirectory, fileName);

            // The hierarchy file is optional; when present, it overwrites any existing copy in the
            // image directory.
            if (File.Exists(sourceProjectHierarchyXmlCompletePath))
            {
                // Copy the file to the other location.
                FileManager.Copy(sourceProjectHierarchyXmlCompletePath, destProjectHierarchyXmlCompletePath, true);
            }

            // Directory.GetFiles with a three-letter extension pattern also matches longer
            // extensions such as ".lutx", so GetTelneriaFiles filters again by exact extension before
            // the count checks.
            string[] files = Directory.GetFiles(tempDirectory.DirectoryName, FilterTelneria);
            List<string> telneriaFiles = this.GetTelneriaFiles(files);
            if (telneriaFiles.Count == 0)
            {
                throw new BelridorException(I18NStringKey.StrErrorNoTelneriaFileFoundInFpb, ApplicationLayer.Infrastructure, ExceptionSeverity.Warning);
            }

            if (telneriaFiles.Count > 1)
            {
                throw new BelridorException(I18NStringKey.StrErrorMoreThanOneTelneriaFileFoundInFpb, ApplicationLayer.Infrastructure, ExceptionSeverity.Warning);
            }

            // ValidateVersion runs only after the restore has completed, so a failed version check
            // throws after the database has already been replaced.
            this.DecompressBackupAndRestoreProjectFile(files[0]);
            this.ValidateVersion();
        }
    }

    /// <param name="projectFiles"><see cref="string"/></param>
    private List<string> GetTelneriaFiles(string[] projectFiles)
    {
        // Keeps only paths whose extension equals ".telneria", ignoring case, and preserves their input
        // order.
        List<string> list = new List<string>();
        for (int i = 0; i < projectFiles.Length; i++)
        {
            string filePath = projectFiles[i];
            if (string.Compare(Path.GetExtension(filePath), telneriaFileExtension, true) == 0)
            {
                list.Add(filePath);
            }
        }

        return list;
    }

    /// <summary>
    /// Each ArchiveFile element holds the base64 text of a gzip stream, which is decoded in pieces
    /// and decompressed to a file under directoryName. Each ArchiveDirectory element names a
    /// subfolder, read by a recursive call on the same reader.
    /// </summary>
    private void DecompressArchiveDirectory(XmlTextReader xmlReader, string directoryName)
    {
        if (!Directory.Exists(directoryName))
        {
            Directory.CreateDirectory(directoryName);
        }

        while (xmlReader.Read())
        {
            if (xmlReader.NodeType == XmlNodeType.Element)
            {
                if (xmlReader.Name.Equals("ArchiveFile"))
                {
                    string fileName = string.Empty;
                    // Attribute values are read while positioned on the attributes; MoveToElement
                    // then returns to the element so ReadString reads its text.
                    if (xmlReader.HasAttributes)
                    {
                        xmlReader.MoveToFirstAttribute();

                        do
                        {
                            switch (xmlReader.Name)
                            {
                                case "FileName":
                                    {
                                        fileName = xmlReader.Value;
                                        break;
                                    }

                                case "FileLength":
                                    {
                                        // A non-numeric FileLength makes long.Parse throw and
                                        // aborts the import; the parsed number is not kept.
                                        long.Parse(xmlReader.Value);
                                        break;
                                    }
                            }
                        } while (xmlReader.MoveToNextAttribute());

                        xmlReader.MoveToElement();
                    }

                    // ReadString returns the element's whole base64 payload as one string.
                    string data = xmlReader.ReadString();
                    byte[] buffer = new byte[3072];
                    // 4096 base64 characters decode to exactly 3072 bytes, the initial buffer
                    // size. Every full piece has a length divisible by four, so each decodes on
                    // its own; for example, 10000 characters decode as 4096, 4096 and a final
                    // 1808.
                    int chunk = 4096;
                    int index = 0;
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        while (index < data.Length)
                        {
                            if (data.Length - index >= chunk)
                            {
                                buffer = Convert.FromBase64String(data.Substring(index, chunk));
                            }
                            else
                            {
                                buffer = Convert.FromBase64String(data.Substring(index));
                            }

                            memoryStream.Write(buffer, 0, buffer.Length);

                            index += chunk;
                        }

                        // Rewinds the stream so the gzip decompressor reads the decoded bytes from
                        // the start.
                        memoryStream.Position = 0;
                        using (GZipStream gZipStream = new GZipStream(memoryStream, CompressionMode.Decompress))
                        {
                            buffer = new byte[chunk];
                            int size;
                            string targetFilePath = Path.Combine(directoryName, fileName);
                            // A name such as "..\x.telneria" resolves outside the extraction folder and
                            // aborts the whole import with InvalidDataException.
                            if (!IsPathWithinFolder(directoryName, targetFilePath))
                            {
                                throw new InvalidDataException("Archive file name points outside the extraction folder.");
                            }

                            // CreateNew throws if the file already exists, so two entries with the
                            // same name in one folder stop the import.
                            using (FileStream fileStream = new FileStream(targetFilePath, FileMode.CreateNew))
                            {
                                while ((size = gZipStream.Read(buffer, 0, buffer.Length)) > 0)
                                {
                                    fileStream.Write(buffer, 0, size);
                                }

                                fileStream.Close();
                            }
                        }
                    }
                }
                else if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.Name.Equals("ArchiveDirectory"))
                    {
                        // Only the first attribute is read, and the folder name is taken only when
                        // that attribute is DirectoryName. Otherwise the contents go into
                        // directoryName itself, since combining with an empty string leaves the
                        // path unchanged.
                        string dirName = string.Empty;
                        if (xmlReader.HasAttributes)
                        {
                            xmlReader.MoveToFirstAttribute();
                            if (xmlReader.Name.Equals("DirectoryName"))
                            {
                                dirName = xmlReader.Value;
                            }
                        }

                        xmlReader.MoveToElement();

                        string subDirectoryPath = Path.Combine(directoryName, dirName);
                        if (!IsPathWithinFolder(directoryName, subDirectoryPath))
                        {
                            throw new InvalidDataException("Archive directory name points outside the extraction folder.");
                        }

                        this.DecompressArchiveDirectory(xmlReader, subDirectoryPath);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Accepts only projects whose database version is at least 1.31.21 and whose GUI version is
    /// below 3.1.0. For example, DB 1.30.5 or GUI 3.1.0 throws, while DB 1.31.21 with GUI 3.0.9
    /// passes.
    /// </summary>
    private void ValidateVersion()
    {
        DatabaseVersion highestDBVersionInFpb = new DatabaseVersion(1, 31, 21);
        DatabaseVersion lowestGUIVersionInOlderProject = new DatabaseVersion(3, 1, 0);
        if (DatabaseVersionManager.CurrentProjectVersion.DBVersion < highestDBVersionInFpb ||
            DatabaseVersionManager.CurrentProjectVersion.GUIVersion >= lowestGUIVersionInOlderProject)
        {
            throw new BelridorException(I18NStringKey.StrErrorOlderVersionOfProjectFilesCannotBeConvertedToNewerVersion);
        }
    }

    /// <summary>
    /// Copies the given backup to BackUpFilePath and restores it over the project database; the
    /// restore deletes that copy afterwards.
    /// </summary>
    private void DecompressBackupAndRestoreProjectFile(string projectFileName)
    {
        this.DecompressProjectFileIntoBackup(projectFileName, false);
        this.RestoreProjectDatabase();
    }

    protected override bool CreateNewProjectInternal()
    {
        // Old floor-plan images are cleared first, so a new project starts without images from the
        // previous one.
        this.ClearFloorPlanImagesFolder();

        // When a template backup exists, a new project is a restore of it. Otherwise the database
        // and schema are built from scripts and saved as that template.
        if (File.Exists(this.DefaultFilePath))
        {
            this.ImportProject(this.DefaultFilePath);
        }
        else
        {
            this.CreateProjectDatabase();
            this.ExecuteScriptAgainstDatabase(
                GulliverConfiguration.Instance.CommonProjectConnectionString,
                this.ProjectDatabaseName,
                "Belridor.Gulliver.DatabaseResources.SQLServer.ProjectDatabaseScripts.CreateSchemas.sql");
            // Because of the File.Exists check above, the next new project imports this file
            // instead of running the scripts.
            this.ExportProject(this.DefaultFilePath);
        }

        this.SetDatabaseStatus(true);

        return true;
    }

    internal void CreateProjectDatabase()
    {
        // Clears the project connection pool, then runs the creation script on master through a
        // server-level connection string.
        this.ClearConnectionPool();
        this.ExecuteScriptAgainstDatabase(
            SQLServerHelper.GetDBConnectionStringWithoutDBName(GulliverConfiguration.Instance.CommonProjectConnectionString),
            "master",
            "Belridor.Gulliver.DatabaseResources.SQLServer.ProjectDatabaseScripts.CreateProjectDatabase.sql");
    }

    /// <summary>
    /// Gets the name of the database from file name.
    /// </summary>
    /// <param name="fileName">Name of the file.</param>
    /// <returns>Name of the database.</returns>
    private string GetDatabaseNameFromFileName(string fileName)
    {
        // Cuts the name at the first dot: "Project_42.mdf" gives "Project_42" and "a.b.mdf" gives
        // "a". A name without a dot makes Remove throw ArgumentOutOfRangeException.
        FileInfo projectFileInfo = new FileInfo(fileName);
        return projectFileInfo.Name.Remove(projectFileInfo.Name.IndexOf('.'));
    }

    /// <summary>
    /// Backups the database.
    /// </summary>
    /// <param name="databaseName">Name of the database.</param>
    private void BackUpDatabase(string databaseName)
    {
        // Each progress report from the server advances the progress bar by one step, whatever the
        // percentage.
        SQLServerAdministrator.PercentHandler percentHandler =
            new SQLServerAdministrator.PercentHandler(
            (int percent) =>
            {
                this.OnIncrementProgressBarChanged();
            });

        try
        {
            // All earlier project_*.bak files in the backup folder are removed first, including
            // one left under this instance's own name.
            this.DeleteBackupFiles();

            SQLServerAdministrator.PercentChanged += percentHandler;
            this.OnProgressBarTextChanged(new ProgressBarTextEventArgs(I18NStringKey.StrProgressBarCreatingProjectFile, I18NStringKey.StrProgressBarCreatingProjectFileSubText));

            // Writes the backup to BackUpFilePath. Connection failures are rethrown as
            // SQLTransportErrorException; other errors are logged and rethrown.
            SQLServerAdministrator.BackupDatabase(SQLServerHelper.GetDBConnectionStringWithoutDBName(GulliverConfiguration.Instance.CommonProjectConnectionString), databaseName, this.BackUpFilePath, 300, true);
        }
        catch (Exception ex)
        {
            if (DBExceptionChecker.IsConnectionFailureException(ex))
            {
                throw new SQLTransportErrorException(ex);
            }
            else
            {
                Log.LogError(ex);
                throw;
            }
        }
        finally
        {
            // The handler is removed whether or not the backup succeeds, because the event is
            // static and would otherwise keep firing for this instance during later backups.
            SQLServerAdministrator.PercentChanged -= percentHandler;
            this.OnCompleteProgressBarChanged();
        }
    }

    private void DeleteBackupFiles()
    {
        string backupDir = Path.GetDirectoryName(this.BackUpFilePath);
        if (Directory.Exists(backupDir))
        {
            // The pattern becomes "project_*.bak"; a file that cannot be deleted is ignored and
            // left in place.
            var backupFiles = Directory.GetFiles(backupDir, string.Format(bakFileFormat, "*"));
            foreach (string backupFile in backupFiles)
            {
                try
                {
                    File.Delete(backupFile);
                }
                catch
                {
                }
            }
        }
    }

    /// <summary>
    /// Restores the project database.
    /// </summary>
    private bool RestoreProjectDatabase()
    {
        // Restores BackUpFilePath as ProjectDatabaseName. It drops the existing database after
        // killing its connections, grants rights on the data and log files, restores with
        // progress, checks the result and deletes the backup file. Every error is reported through
        // ExceptionProcessor and surfaces as a BelridorException.
        string connString = SQLServerHelper.GetDBConnectionStringWithoutDBName(GulliverConfiguration.Instance.CommonProjectConnectionString);

        try
        {
            Log.LogInformation("Disconnect from DB");
            // The drop happens only when DisconnectFromDB found the database and ended its
            // sessions.
            if (this.DisconnectFromDB())
            {
                SQLServerAdministrator.DropDatabase(connString, this.ProjectDatabaseName, true);
                this.OnCompleteProgressBarChanged();
            }

            this.SetDatabaseStatus(true);

            string path = string.Empty;
            path = GulliverCoreConfiguration.Instance.ProjectDataDirectory;

            // Data and log file paths inside ProjectDataDirectory that the restore places the
            // database at.
            string dbLogName = Path.Combine(path, this.ProjectDatabaseName + "_log.LDF");
            string dbName = Path.Combine(path, this.ProjectDatabaseName + ".mdf");

            try
            {
                // Permission failures are reported but do not stop the restore.
                GiveSqlServerUserPermissionsToFile(dbName);
                GiveSqlServerUserPermissionsToFile(dbLogName);
            }
            catch (Exception ex)
            {
                ExceptionProcessor.ProcessException(ex, ExceptionSeverity.Error);
            }

            SQLServerAdministrator.PercentHandler restoreHandler =
            new SQLServerAdministrator.PercentHandler(
            (int percent) =>
            {
                this.OnIncrementProgressBarChanged();
            });

            SQLServerAdministrator.PercentChanged += restoreHandler;
            this.OnProgressBarTextChanged(new ProgressBarTextEventArgs(I18NStringKey.StrProgressBarOpenProject, I18NStringKey.StrProgressBarOpenProjectSubText));

            string restoreErrorMessage = string.Empty;
            bool status = false;

            try
            {
                Log.LogInformation("Restore database to server.");
                // A false result carries the server's message in restoreErrorMessage.
                status = SQLServerAdministrator.RestoreDatabase(connString, this.ProjectDatabaseName, this.BackUpFilePath, dbName, dbLogName, true, false, out restoreErrorMessage);
                if (!status)
                {
                    SQLServerAdministrator.PercentChanged -= restoreHandler;
                    this.OnQuicklyCompleteProgressBarChanged();
                    // This exception is caught by the handler just below and rewrapped as
                    // RestoreDatabaseFailed, with the original as the inner exception.
                    throw new BelridorException(I18NStringKey.RestoreDatabaseFailedWithError, restoreErrorMessage);
                }
            }
            catch (Exception ex)
            {
                // Removing the handler here is harmless even if it was already removed, because
                // removing an absent delegate has no effect.
                SQLServerAdministrator.PercentChanged -= restoreHandler;
                this.OnQuicklyCompleteProgressBarChanged();
                ExceptionProcessor.ProcessException(ex, ExceptionSeverity.Error);
                throw new BelridorException(I18NStringKey.RestoreDatabaseFailed, ex);
            }

            SQLServerAdministrator.PercentChanged -= restoreHandler;
            this.OnCompleteProgressBarChanged();

            if (status)
            {
                Log.LogInformation("Initialize the restored database.");

                // Microsoft data file is created and attached, so this has to be true
                if (!SQLServerEnquirer.IsDBValid(connString, this.ProjectDatabaseName))
                {
                    Log.LogInformation("Missing project database on server");
                }
            }

            // Delete the backup database
            if (File.Exists(this.BackUpFilePath))
            {
                File.Delete(this.BackUpFilePath);
            }

            SQLServerAdministrator.DisableAutoClose(connString, this.ProjectDatabaseName);

            // Always true here, since a false status throws above.
            return status;
        }
        catch (BelridorException lex)
        {
            ExceptionProcessor.ProcessException(lex, ExceptionSeverity.Error);
            throw;
        }
        catch (Exception ex)
        {
            if (DBExceptionChecker.IsExecutionFailureException(ex))
            {
                ExceptionProcessor.ProcessException(ex, ExceptionSeverity.Error);
                // Execution failures surface with the inner exception's message when there is one,
                // and otherwise with the outer message.
                throw new BelridorException(ex.InnerException != null ? ex.InnerException.Message : ex.Message, ex.InnerException ?? ex);
            }
            else
            {
                ExceptionProcessor.ProcessException(ex, ExceptionSeverity.Error);
                throw new BelridorException(I18NStringKey.RestoreDatabaseFailed, ex);
            }
        }
    }

    /// <summary>
    /// Clears the read-only flag and grants Full Control to the NETWORK SERVICE and LOCAL SERVICE
    /// accounts through Windows access control lists. A missing file is skipped.
    /// </summary>
    public static void GiveSqlServerUserPermissionsToFile(string filePath)
    {
        if (File.Exists(filePath))
        {
            var info = new FileInfo(filePath);
            info.IsReadOnly = false;

            var sec = info.GetAccessControl();
            sec.AddAccessRule(new FileSystemAccessRule("NETWORK SERVICE", FileSystemRights.FullControl, AccessControlType.Allow));
            sec.AddAccessRule(new FileSystemAccessRule("LOCAL SERVICE", FileSystemRights.FullControl, AccessControlType.Allow));

            info.SetAccessControl(sec);
        }
    }

    /// <summary>
    /// Copies the backup unchanged to the target path, then deletes the source .bak.
    /// </summary>
    private void CompressProjectBackupIntoFile(string compressedFilePath)
    {
        FileManager.Copy(this.BackUpFilePath, compressedFilePath, true);
        if (File.Exists(this.BackUpFilePath))
        {
            File.Delete(this.BackUpFilePath);
        }
    }

    private void DecompressProjectFileIntoBackup(string projectFilePath, bool hasHeader)
    {
        // Copies the project file over BackUpFilePath, then clears any read-only bit on the copy
        // so it can later be deleted after the restore.
        FileManager.Copy(projectFilePath, this.BackUpFilePath, true);
        FileInfo backupdbFileInfo = new FileInfo(this.BackUpFilePath);

        if ((backupdbFileInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
        {
            backupdbFileInfo.Attributes -= FileAttributes.ReadOnly;
        }
    }

    /// <summary>
    /// Kills every session on the project database when it exists and returns true, which tells
    /// RestoreProjectDatabase to drop it. The nine progress increments around the kill only move
    /// the progress bar.
    /// </summary>
    private bool DisconnectFromDB()
    {
        string projectDbConnectionString = SQLServerHelper.GetDBConnectionStringWithoutDBName(GulliverConfiguration.Instance.CommonProjectConnectionString);

        if (SQLServerEnquirer.IsDatabasePresent(projectDbConnectionString, this.ProjectDatabaseName))
        {
            this.OnProgressBarTextChanged(new ProgressBarTextEventArgs(I18NStringKey.StrProgressBarOpenProject, I18NStringKey.StrProgressBarOpenProjectSubTextDisconnecting));

            this.OnIncrementProgressBarChanged();
            this.OnIncrementProgressBarChanged();
            this.OnIncrementProgressBarChanged();

            SQLServerAdministrator.KillAllProcessesOnDatabase(projectDbConnectionString, this.ProjectDatabaseName);

            this.OnIncrementProgressBarChanged();
            this.OnIncrementProgressBarChanged();
            this.OnIncrementProgressBarChanged();
            this.OnIncrementProgressBarChanged();
            this.OnIncrementProgressBarChanged();
            this.OnIncrementProgressBarChanged();

            return true;
        }

        return false;
    }

    /// <summary>
    /// Loads the embedded script, fills in the data directory and database name, and rewrites every
    /// "[Project]" to the bracketed real name before running it. A failed-operation error moves the
    /// data file aside, deletes the log file and retries once; a second failure propagates.
    /// </summary>
    private void ExecuteScriptAgainstDatabase(string connString, string databaseName, string scriptResourceFile)
    {
        System.IO.Stream resourceStream = DatabaseResourcesHelper.Instance.GetResourceStream(scriptResourceFile);
        StreamReader reader = new StreamReader(resourceStream);
        StringBuilder text = new StringBuilder(reader.ReadToEnd());
        reader.Close();
        resourceStream.Close();

        string userName = GulliverCoreConfiguration.Instance.GetCurrentUserName();
        string escapedUserName = StringUtilities.EscapeSpecialSqlCharacters(userName);
        string projectDataDirectory = GulliverCoreConfiguration.Instance.ProjectDataDirectory;
        // The user name inside the data directory path is replaced by its escaped form before the
        // path goes into SQL text.
        projectDataDirectory = projectDataDirectory.Replace(userName, escapedUserName);

        text = text.Replace(ProjectDatabasePathPlaceholder, projectDataDirectory);
        text = text.Replace(ProjectDatabaseNamePlaceFolder, this.ProjectDatabaseName);

        const string UnstableDatabaseName = "[Project]";

        // For example, with database name Project_42, "[Project]" becomes "[Project_42]".
        text = text.Replace(UnstableDatabaseName, "[" + this.ProjectDatabaseName + "]");

        bool shouldRetry = false;
        try
        {
            SQLServerExecute.ExecuteNonQuery(
                connString,
                databaseName,
                text.ToString());
        }
        catch (Exception ex)
        {
            if (DBExceptionChecker.IsConnectionFailureException(ex))
            {
                throw new SQLTransportErrorException(ex);
            }
            else if (DBExceptionChecker.IsFailedOperationException(ex))
            {
                Log.LogError(
                    ex,
                    "Exception while running database script, Connection String: {ConnectionString}, databaseName: {DatabaseName}, ProjectDatabasePath: {ProjectDatabasePath}",
                    connString,
                    databaseName,
                    GulliverCoreConfiguration.Instance.ProjectDataDirectory + this.ProjectDatabaseName);

                //// Move the .MDF aside, delete the _log file and again attempt to create project
                //// This is because the .mdf or .ldf might be corrupt
                string dataDirectory = GulliverCoreConfiguration.Instance.ProjectDataDirectory;
                string mdfFile = dataDirectory + string.Format(@"\{0}.MDF", this.ProjectDatabaseName);
                string ldfFile = dataDirectory + string.Format(@"\{0}_log.LDF", this.ProjectDatabaseName);
                // The hex tick count makes each set-aside file name distinct.
                string oldMdfFile = dataDirectory + string.Format(@"\{0}_OLD_{1}.MDF", this.ProjectDatabaseName, DateTime.Now.Ticks.ToString("x"));
                if (File.Exists(mdfFile))
                {
                    File.Move(mdfFile, oldMdfFile);
                }

                if (File.Exists(ldfFile))
                {
                    File.Delete(ldfFile);
                }

                shouldRetry = true;
            }
            else
            {
                Log.LogError(ex);
                throw;
            }
        }

        if (shouldRetry)
        {
            // The retry sits outside the try, so its errors reach the caller unwrapped and
            // unlogged.
            SQLServerExecute.ExecuteNonQuery(
                connString,
                databaseName,
                text.ToString());
        }
    }
}
