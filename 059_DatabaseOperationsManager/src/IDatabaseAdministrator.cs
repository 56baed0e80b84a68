/*
 * Contract for database maintenance operations: backup and restore with optional progress, detach,
 * drop, bringing a database online, auto close, shrinking and resizing, and ending sessions.
 * PercentChanged carries progress values from backup and restore when the caller requests them.
 * Restore reports a failed verification through its return value and errMsg.
 */
namespace DatabaseOperationsManager
{
    public interface IDatabaseAdministrator
    {
        public event PercentHandler PercentChanged;
        
        void BackupDatabase(string connectionString, string databaseName, string backupTempFilePath, int statementTimeout, bool raiseProgressEvents);
        bool RestoreDatabase(string connectionString, string databaseName, string filePath, string physicalDataPath, string physicalLogPath, bool raiseProgressEvents, bool removeOldFiles, out string errMsg);

        void DetachDatabase(string connectionString, string databaseName, bool updateStatistics);
        void DropDatabase(string connectionString, string databaseName, bool clearConnections = false);

        bool SetDatabaseOnline(string connectionString, string databaseName, int statementTimeout);
        void DisableAutoClose(string connectionString, string databaseName);
        void ShrinkDB(string connectionString, string databaseName, int newSizeInMB);
        void AlterSize(string connectionString, string databaseName, double newSizeinKB);

        void KillAllProcessesOnDatabase(string connectionString, string databaseName);
    }
}
