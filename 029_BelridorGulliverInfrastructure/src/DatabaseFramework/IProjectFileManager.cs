/*
 * Declares project-file operations: creating, importing, exporting, verifying, recovering and
 * backing up project databases, plus clearing connection pools and deleting working files.
 * Progress is reported through four events, with text updates carried in ProgressBarTextEventArgs.
 * Import comes with and without a cancellation token, and in a variant that skips cleanup.
 */
using System;
using System.Threading;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
    public interface IProjectFileManager
    {
        event EventHandler IncrementProgressBarChanged;
        event EventHandler CompleteProgressBarChanged;
        event EventHandler<ProgressBarTextEventArgs> ProgressBarTextChanged;

        event EventHandler QuicklyCompleteProgressBarChanged;

        string DefaultFilePath { get; }
        /// <summary>
        /// Read-only here; the only reset the interface offers is ClearCorruptionFallbackFlag.
        /// </summary>
        bool LastImportUsedCorruptionFallback { get; }

        bool CanRecoverProject(string fileName);

        bool CreateNewProject();

        bool ExportProject(string projectFileName);
        bool ExportProject(string projectFileName, string localPackagePath);

        bool ImportProject(string projectFileName);
        bool ImportProject(string projectFileName, CancellationToken token);

        bool ImportProjectWithoutCleanup(string projectFileName);

        void ClearConnectionPool();
        void ClearConnectionPool(string fileName);

        void DeleteBackupFile();

        void DropProjectDatabase(string projectDatabaseName);

        string[] GetProjectFiles();

        void RecoverProject(string fileToRecover);

        bool Verify(string filePath);

        void DeleteProjectDirectory();

        void CreateBackupOfProjectDatabase(string backupPath);

        void ClearCorruptionFallbackFlag();
    }
}
