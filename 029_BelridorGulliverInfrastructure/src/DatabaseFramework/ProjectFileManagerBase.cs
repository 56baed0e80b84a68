/*
 * Abstract base for project file managers that runs the shared steps around the project operations
 * subclasses implement. The public entry points ImportProject, CreateNewProject and RecoverProject
 * run in a fixed order: the optional cleanup callback (import and new only), then creation of the
 * project data directory, then the abstract or virtual *Internal step. Protected helpers copy
 * floor-plan images between the configured image directory and an "Images" folder, and zip or
 * unzip through the zip provider. Zip progress arrives as an absolute percentage and is turned
 * into single IncrementProgressBarChanged events using totalZipProgressReported, which Zip and
 * Unzip reset before each run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
    /// <summary>
    /// Base class for Project file manager
    /// </summary>
    [BelridorLogging]
    internal abstract class ProjectFileManagerBase : IProjectFileManager
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        /// <summary>
        /// Action to clean up when creating a new project or loading another project from file system
        /// </summary>
        private Action newAndImportProjectCleanup;

        /// <summary>
        /// The default file path
        /// </summary>
        private string defaultFilePath;

        /// <summary>
        /// Last whole percentage passed on to the progress bar; Zip and Unzip set it to 0 before
        /// starting, and ZipUnzipProgressHandler raises only the difference. Because one field
        /// serves both operations, two zip or unzip runs must not overlap on one instance.
        /// </summary>
        private int totalZipProgressReported;

        /// <summary>
        /// Progress bar increment changed event handler
        /// </summary>
        public event EventHandler IncrementProgressBarChanged;

        /// <summary>
        /// Progress bar complete changed event handler
        /// </summary>
        public event EventHandler CompleteProgressBarChanged;

        /// <summary>
        /// Progress bar text changed event handler
        /// </summary>
        public event EventHandler<ProgressBarTextEventArgs> ProgressBarTextChanged;

        /// <summary>
        /// Progress bar quick complete changed event handler
        /// </summary>
        public event EventHandler QuicklyCompleteProgressBarChanged;

        /// <summary>
        /// Lazily cached: GetDefaultFilePath is called on the first read and again on any later
        /// read while the cached value is null or empty.
        /// </summary>
        public string DefaultFilePath
        {
            get
            {
                if (String.IsNullOrEmpty(defaultFilePath))
                {
                    defaultFilePath = GetDefaultFilePath();
                }

                return defaultFilePath;
            }
        }

        /// <summary>
        /// Always false here; subclasses that have an import fallback override it, and
        /// ClearCorruptionFallbackFlag is its matching no-op.
        /// </summary>
        public virtual bool LastImportUsedCorruptionFallback => false;

        public abstract bool ExportProject(string projectFileName);

        public abstract bool ExportProject(string projectFileName, string localPackagePath);

        protected abstract bool ImportProjectInternal(string projectFileName);

        protected abstract bool CreateNewProjectInternal();

        public abstract bool CanRecoverProject(string fileName);

        /// <summary>
        /// The cleanup action may be null; it runs only from ImportProject(string,
        /// CancellationToken) and CreateNewProject.
        /// </summary>
        protected ProjectFileManagerBase(Action newAndImportProjectCleanup)
        {
            this.newAndImportProjectCleanup = newAndImportProjectCleanup;
        }

        /// <inheritdoc />
        public bool ImportProject(string projectFileName)
        {
            return this.ImportProject(projectFileName, CancellationToken.None);
        }

        /// <inheritdoc />
        public bool ImportProject(string projectFileName, CancellationToken importToken)
        {
            // The cleanup runs before the directory check, so the project data directory exists
            // again before ImportProjectInternal runs, whatever the callback removed.
            this.CleanUpWhenCreateNewProjectOrLoadAnotherProject();

            this.CreateDirectory();

            return this.ImportProjectInternal(projectFileName, importToken);
        }

        /// <summary>
        /// Same as ImportProject with no cancellation, except the cleanup callback is skipped, so
        /// the state of the current project is left as it is.
        /// </summary>
        public bool ImportProjectWithoutCleanup(string projectFileName)
        {
            this.CreateDirectory();

            return this.ImportProjectInternal(projectFileName, CancellationToken.None);
        }

        public bool CreateNewProject()
        {
            this.CleanUpWhenCreateNewProjectOrLoadAnotherProject();

            this.CreateDirectory();

            return this.CreateNewProjectInternal();
        }

        protected abstract string GetDefaultFilePath();

        /// <inheritdoc />
        public abstract void ClearConnectionPool();

        /// <inheritdoc />
        public abstract void ClearConnectionPool(string fileName);

        /// <inheritdoc />
        public abstract void DropProjectDatabase(string projectDatabaseName);

        public abstract string[] GetProjectFiles();

        /// <inheritdoc />
        public void RecoverProject(string fileToRecover)
        {
            // Recovery gets the same guarantee as import: the project data directory exists before
            // RecoverProjectInternal runs.
            this.CreateDirectory();
            this.RecoverProjectInternal(fileToRecover);
        }

        protected abstract void RecoverProjectInternal(string fileToRecover);

        public abstract void CreateBackupOfProjectDatabase(string backupPath);

        /// <summary>
        /// Reading DefaultFilePath may call GetDefaultFilePath; a missing file is not an error and
        /// leaves nothing to do.
        /// </summary>
        public void DeleteBackupFile()
        {
            if (File.Exists(this.DefaultFilePath))
            {
                File.Delete(this.DefaultFilePath);
            }
        }
        /// <summary>
        /// Deletes recursively through DeleteDirectory, which logs failures instead of throwing.
        /// </summary>
        public void DeleteProjectDirectory()
        {
            this.DeleteDirectory(GulliverCoreConfiguration.Instance.ProjectDataDirectory);
        }

        public virtual void ClearCorruptionFallbackFlag() { }

        public abstract bool Verify(string projectFileName);

        /// <summary>
        /// The default ignores the token and calls the token-less abstract overload, so
        /// cancellation takes effect only in subclasses that override this method.
        /// </summary>
        protected virtual bool ImportProjectInternal(string projectFileName, CancellationToken importToken)
        {
            return this.ImportProjectInternal(projectFileName);
        }

        /// <summary>
        /// Called when [increment progress bar changed].
        /// </summary>
        protected void OnIncrementProgressBarChanged()
        {
            if (this.IncrementProgressBarChanged != null)
            {
                this.IncrementProgressBarChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Called when [complete progress bar changed].
        /// </summary>
        protected void OnCompleteProgressBarChanged()
        {
            if (this.CompleteProgressBarChanged != null)
            {
                this.CompleteProgressBarChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Called when [progress bar text changed]
        /// </summary>
        protected void OnProgressBarTextChanged(ProgressBarTextEventArgs e)
        {
            if (this.ProgressBarTextChanged != null)
            {
                this.ProgressBarTextChanged(this, e);
            }
        }

        /// <summary>
        /// Called when [quick complete progress bar changed].
        /// </summary>
        protected void OnQuicklyCompleteProgressBarChanged()
        {
            if (this.QuicklyCompleteProgressBarChanged != null)
            {
                this.QuicklyCompleteProgressBarChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Copies only the top-level files of the image directory into "Images" under the temp
        /// directory, overwriting files of the same name. It returns false when no image directory
        /// exists and true otherwise. Any failure is logged and rethrown, and files copied before
        /// the failure stay in the temp directory.
        /// </summary>
        protected bool ExportFloorPlanImages(TempDirectory tempDirectory)
        {
            bool exportResult = false;
            try
            {
                var sourceDirectoryInfo = new DirectoryInfo(GulliverConfiguration.Instance.ImageDirectory);

                if (sourceDirectoryInfo.Exists)
                {
                    var targetDirectoryInfo = new DirectoryInfo(Path.Combine(tempDirectory.DirectoryName, "Images"));
                    targetDirectoryInfo.Create();
                    foreach (FileInfo file in (sourceDirectoryInfo.GetFiles()))
                    {

                        file.CopyTo(Path.Combine(targetDirectoryInfo.FullName,file.Name), true);
                    }
                    exportResult = true;
                }
            }
            catch (Exception e)
            {
                Log.LogError(e);
                throw;
            }
            return exportResult;
        }
        /// <summary>
        /// Removes the whole image directory recursively; a missing directory does nothing, and
        /// errors from Delete reach the caller.
        /// </summary>
        protected void ClearFloorPlanImagesFolder()
        {
            var directoryInfo = new DirectoryInfo(GulliverConfiguration.Instance.ImageDirectory);
            if (directoryInfo.Exists)
            {
                directoryInfo.Delete(true);
            }
        }

        /// <summary>
        /// The target's existing files are removed before the copy, so a null source leaves an
        /// empty image directory, or a newly created one.
        /// </summary>
        protected void ImportFloorPlanImages(DirectoryInfo imageDirectoryInfo)
        {
            this.ImportToDirectory(imageDirectoryInfo, GulliverConfiguration.Instance.ImageDirectory);
        }

        /// <summary>
        /// Unzip the content of the source zip file to target folder
        /// </summary>
        /// <param name="sourceZipFile"></param>
        /// <param name="targetFolder"></param>
        protected void Unzip(string sourceZipFile, string targetFolder)
        {
            var zipProvider = Singleton<ZipServiceProvider>.Instance.GetZipProvider();

            // Reset before the provider starts so that the first callback's percentage is counted
            // from zero.
            this.totalZipProgressReported = 0;
            zipProvider.UnZipWithProgressBar(sourceZipFile, targetFolder, this.ZipUnzipProgressHandler);
        }

        /// <summary>
        /// check and get directory with directory name in the directory path
        /// </summary>
        /// <param name="directoryPath"></param>
        /// <param name="directoryName"></param>
        /// <returns></returns>
        private DirectoryInfo CheckAndGetDirectory(string directoryPath, string directoryName)
        {
            // Returns null when directoryPath does not exist or has no direct child whose name
            // equals directoryName exactly (ordinal, case-sensitive); deeper levels are not
            // searched.
            DirectoryInfo result = null;
            if (Directory.Exists(directoryPath))
            {
                var directories = Directory.GetDirectories(directoryPath);
                string specificDirectoryExist = directories.FirstOrDefault(dir => new DirectoryInfo(dir).Name == directoryName);
                if (!String.IsNullOrEmpty(specificDirectoryExist))
                    result = new DirectoryInfo(specificDirectoryExist);
            }
            return result;
        }

        /// <summary>
        /// Import files from source directory to target directory
        /// </summary>
        /// <param name="sourceDirectoryInfo"></param>
        /// <param name="targetDirectory"></param>
        private void ImportToDirectory(DirectoryInfo sourceDirectoryInfo, string targetDirectory)
        {
            // An existing target loses its top-level files, while its subdirectories stay; a
            // missing target is created.
            if (new DirectoryInfo(targetDirectory).Exists)
            {
                CleanUpTargetDirectory(new DirectoryInfo(targetDirectory));
            }
            else
            {
                Directory.CreateDirectory(targetDirectory);
            }

            if (sourceDirectoryInfo != null)
            {
                // Copy errors are logged and swallowed, so the import goes on with whatever files
                // were copied before the failure.
                try
                {
                    foreach (FileInfo file in (sourceDirectoryInfo.GetFiles()))
                    {
                        file.CopyTo(Path.Combine(targetDirectory, file.Name), true);
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex);
                }
            }
        }
        /// <summary>
        /// Clears ReadOnly before each delete, since FileInfo.Delete fails on read-only files. The
        /// first failure ends the loop and is only logged, so the remaining files stay in place.
        /// </summary>
        protected static void CleanUpTargetDirectory(DirectoryInfo directoryInfo)
        {
            try
            {
                foreach (FileInfo file in (directoryInfo.GetFiles()))
                {
                    file.Attributes &= ~FileAttributes.ReadOnly;
                    file.Delete();
                }
            }
            catch(Exception e)
            {
                Log.LogError(e);
            }
        }
        /// <summary>
        /// check and get the image directory path
        /// </summary>
        /// <param name="directoryPath"></param>
        /// <returns></returns>
        protected DirectoryInfo CheckAndGetImageDirectory(string directoryPath)
        {
            // "Images" is the folder name ExportFloorPlanImages writes, so packages exported here
            // are found again on import and recovery.
            return this.CheckAndGetDirectory(directoryPath, "Images");
        }

        /// <summary>
        /// Zip file/directory for exporting
        /// </summary>
        /// <param name="filePath">File path or directory path</param>
        /// <param name="targetZipFile"></param>
        protected void Zip(string filePath, string targetZipFile)
        {
            var zipProvider = Singleton<ZipServiceProvider>.Instance.GetZipProvider();

            this.totalZipProgressReported = 0;

            // Up to two attempts. If the first archive is valid, the loop breaks with i = 2. If
            // only the second is valid, it breaks with i = 1. If both are invalid, the loop ends
            // with i = 0 and the exception is thrown. Progress is reset only once, so a retry's
            // percentages are compared with what the failed attempt left behind.
            int i = 2;
            for (; i > 0; i--)
            {
                // Any old archive is deleted first so that each attempt writes a fresh file and
                // IsZipValid checks only this attempt's output.
                if (File.Exists(targetZipFile))
                    File.Delete(targetZipFile);

                // File.GetAttributes throws for a path that does not exist, so filePath must exist
                // before Zip is called.
                if (this.IsDirectory(filePath))
                {
                    zipProvider.ZipWithProgressBar(filePath, targetZipFile, this.ZipUnzipProgressHandler);
                }
                else  // file
                {
                    zipProvider.ZipSingleFile(filePath, targetZipFile, this.ZipUnzipProgressHandler);
                }

                if (zipProvider.IsZipValid(targetZipFile))
                {
                    break;
                }
            }

            if (i == 0)
            {
                throw new BelridorException(I18NStringKey.ExportArchiveIncompleteErrorMessageTextStringKey);
            }
        }

        /// <summary>
        /// Recover Floor Plan images
        /// </summary>
        /// <param name="directoryPath"> 
        ///                "C:\Documents and Settings\<User Name>\Application Data"
        /// </param>
        protected void RecoverFloorPlanImages(string directoryPath)
        {
            var imageDirectoryInfo = this.CheckAndGetImageDirectory(directoryPath);

            // The import is skipped when the found folder is the live image directory itself,
            // because ImportToDirectory would delete the target's files, which here are also the
            // source, before copying them.
            if ((imageDirectoryInfo != null) && (imageDirectoryInfo.FullName != GulliverConfiguration.Instance.ImageDirectory))
            {
                this.ImportFloorPlanImages(imageDirectoryInfo);
            }
        }


        private void CleanUpWhenCreateNewProjectOrLoadAnotherProject()
        {
            // Does nothing when the constructor received no cleanup action.
            this.newAndImportProjectCleanup?.Invoke();
        }

        
        private bool IsDirectory(string path)
        {
            bool result = false;
            var attr = File.GetAttributes(path);
            if ((attr & FileAttributes.Directory) == FileAttributes.Directory)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Zip/Unzip progress handler
        /// </summary>
        /// <param name="zipProgressEventArgs"></param>
        private void ZipUnzipProgressHandler(ZipProgressEventArgs zipProgressEventArgs)
        {
            // Example: callbacks report 10, then 35, then 100, and the bar gets 10, then 25, then
            // 65 increments. A lower percentage gives a negative count, which raises nothing but
            // lowers the stored value.
            var incrementCount = (int)zipProgressEventArgs.PercentComplete - this.totalZipProgressReported;
            this.IncrementProgressBar(incrementCount);
            this.totalZipProgressReported = (int)zipProgressEventArgs.PercentComplete;
        }

        /// <summary>
        /// Increment progress bar
        /// </summary>
        /// <param name="count"></param>
        protected void IncrementProgressBar(int count)
        {
            // A zero or negative count raises no event.
            for (int i = 0; i < count; i++)
            {
                this.OnIncrementProgressBarChanged();
            }
        }
        
        /// <summary>
        /// Create project directory when it not exists
        /// </summary>
        private void CreateDirectory()
        {
            if (!Directory.Exists(GulliverCoreConfiguration.Instance.ProjectDataDirectory))
            {
                Directory.CreateDirectory(GulliverCoreConfiguration.Instance.ProjectDataDirectory);
            }
        }
        
        private void DeleteDirectory(string directoryPath)
        {
            try
            {
                // Recursive delete; a missing directory throws DirectoryNotFoundException, which
                // is logged like any other failure.
                Directory.Delete(directoryPath, true);
            }
            catch(Exception e)
            {
                Log.LogError(e);
            }
        }
    }
}
