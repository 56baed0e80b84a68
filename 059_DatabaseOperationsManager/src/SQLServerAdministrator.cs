/*
 * Runs maintenance on one database at a time through SMO: backup, restore, detach, drop, bringing
 * it online, switching off auto close, shrinking or resizing the primary file, and ending
 * sessions. Each method opens its own connection from the connection string and disconnects when
 * it finishes. Backup and restore can forward SMO progress through the PercentChanged event. Every
 * instance shares one static last-percent value, and an event is raised only when that value
 * changes.
 */
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using System.IO;
using System.Data;

namespace DatabaseOperationsManager
{
    /// <summary>
    /// Receives a completion percentage taken from SMO progress notifications.
    /// </summary>
    public delegate void PercentHandler(int x);

    public class SQLServerAdministrator : IDatabaseAdministrator
    {
        /// <summary>
        /// Static, so every instance shares the last reported value, and it carries over from one
        /// operation to the next.
        /// </summary>
        static int percent = 0;

        public event PercentHandler PercentChanged;

        /// <summary>
        /// Write-only. Setting a value equal to the stored one raises nothing, so a repeated 5, 5
        /// from SMO produces a single event.
        /// </summary>
        int PercentComplete
        {
            set
            {
                if (value != percent)
                {
                    percent = value;
                    OnPercentChanged(percent);
                }
            }
        }
        private void OnPercentChanged(int percent)
        {
            if (PercentChanged != null)
            {
                PercentChanged(percent);
            }
        }

        static Server GetServer(string connectionString)
        {
            ServerConnection serverConnection = new ServerConnection();
            serverConnection.ConnectionString = connectionString;
            return new Server(serverConnection);
        }

        /// <summary>
        /// Writes a full backup of databaseName to one file. statementTimeout applies to this
        /// connection only.
        /// </summary>
        public void BackupDatabase(string connectionString, string databaseName, string backupTempFilePath, int statementTimeout, bool raiseProgressEvents)
        {
            Server server = GetServer(connectionString);
            server.ConnectionContext.StatementTimeout = statementTimeout;
            Backup backup = new Backup();
            // Initialize overwrites any backup sets already in the file instead of appending to
            // them.
            backup.Initialize = true;
            backup.Action = BackupActionType.Database;
            backup.Database = databaseName;

            BackupDeviceItem backupDevice = new BackupDeviceItem(backupTempFilePath, DeviceType.File);
            backup.Devices.Add(backupDevice);
            // Asks SMO for a notification at every 1 percent of progress.
            backup.PercentCompleteNotification = 1;

            // The handler is always attached, and raiseProgressEvents only decides whether each
            // notification reaches PercentChanged.
            Microsoft.SqlServer.Management.Smo.PercentCompleteEventHandler onPercentComplete = (sender, e) => {
                if (raiseProgressEvents)
                {
                    this.PercentComplete = e.Percent;
                }
            };
            backup.PercentComplete += onPercentComplete;
            try
            {
                // Blocks until the backup finishes. Progress events are raised on this call path while
                // it runs.
                backup.SqlBackup(server);
            }
            finally
            {
                backup.PercentComplete -= onPercentComplete;
                server.ConnectionContext.Disconnect();
            }
        }

        /// <summary>
        /// Restores a backup file over databaseName, moving its files to the given data and log
        /// paths. It returns false and fills errMsg when the backup fails verification. Failures
        /// during the restore itself are raised as exceptions.
        /// </summary>
        public bool RestoreDatabase(string connectionString, string databaseName, string filePath, string physicalDataPath, string physicalLogPath, bool raiseProgressEvents, bool removeOldFiles, out string errMsg)
        {
            errMsg = string.Empty;
            Restore restore = new Restore();
            ServerConnection connection = new ServerConnection();
            // MARS is enabled on this connection, which serves both ReadFileList and the later
            // verify and restore calls.
            connection.MultipleActiveResultSets = true;
            connection.ConnectionString = connectionString;
            Server server = new Server(connection);
            restore.Database = databaseName;
            restore.Action = RestoreActionType.Database;
            
            BackupDeviceItem backupdevice = new BackupDeviceItem(filePath, DeviceType.File);
            restore.Devices.Add(backupdevice);
            try
            {
                // Reads the file list stored in the backup. Its rows describe the database files it
                // contains.
                DataTable result = restore.ReadFileList(server);

                // The first column holds the logical file name. The first row is relocated to
                // physicalDataPath and the second to physicalLogPath, so only the first two files in
                // the backup are moved.
                string dataName = result.Rows[0][0].ToString();
                string logName = result.Rows[1][0].ToString();

                restore.RelocateFiles.Add(new RelocateFile(dataName, physicalDataPath));
                restore.RelocateFiles.Add(new RelocateFile(logName, physicalLogPath));
                // Allows the restore to overwrite a database that already exists under this name.
                restore.ReplaceDatabase = true;
                restore.PercentCompleteNotification = 1;
                // Verifies that the backup is readable before touching any files. On failure,
                // SqlVerify's message arrives through errMsg and is wrapped below.
                if (restore.SqlVerify(server, out errMsg))
                {
                    Microsoft.SqlServer.Management.Smo.PercentCompleteEventHandler onPercentComplete = (sender, e) =>
                    {
                        if (raiseProgressEvents)
                        {
                            this.PercentComplete = e.Percent;
                        }
                    };
                    restore.PercentComplete += onPercentComplete;
                    // Deletes existing files at the target paths so the restore can create them fresh.
                    // This happens only after verification has succeeded.
                    if (removeOldFiles)
                    {
                        if (File.Exists(physicalDataPath))
                        {
                            File.Delete(physicalDataPath);
                        }
                        if (File.Exists(physicalLogPath))
                        {
                            File.Delete(physicalLogPath);
                        }
                    }
                    restore.SqlRestore(server);
                    restore.PercentComplete -= onPercentComplete;

                    connection.Disconnect();
                    return true;
                }
                else
                {
                    connection.Disconnect();
                    // Example: filePath "a.bak" and databaseName "Db" give "Error in restoring
                    // database from a.bak to Db: " followed by the verify message.
                    errMsg = string.Format("Error in restoring database from {0} to {1}: {2}", filePath, databaseName, errMsg);
                    return false;
                }
            }
            catch
            {
                connection.Disconnect();
                throw;
            }
        }

        /// <summary>
        /// Ends every session on the database before detaching, because the detach cannot proceed
        /// while other connections use it. updateStatistics is passed straight to SMO.
        /// </summary>
        public void DetachDatabase(string connectionString, string databaseName, bool updateStatistics)
        {
            Server server = GetServer(connectionString);
            server.KillAllProcesses(databaseName);
            server.DetachDatabase(databaseName, updateStatistics);
            server.ConnectionContext.Disconnect();
        }
        
        /// <summary>
        /// Sessions are ended only when clearConnections is true. Otherwise the drop is attempted
        /// with any open connections still in place.
        /// </summary>
        public void DropDatabase(string connectionString, string databaseName, bool clearConnections = false)
        {
            Server server = GetServer(connectionString);
            if (clearConnections)
            {
                server.KillAllProcesses(databaseName);
            }
            server.Databases[databaseName].Drop();
            server.ConnectionContext.Disconnect();
        }

        /// <summary>
        /// Brings the database online only when it exists and is in RecoveryPending. It returns
        /// true only in that case, and false for a missing database or any other status.
        /// </summary>
        public bool SetDatabaseOnline(string connectionString, string databaseName, int statementTimeout)
        {
            Server server = GetServer(connectionString);
            server.ConnectionContext.StatementTimeout = statementTimeout;
            if (server.Databases.Contains(databaseName) && server.Databases[databaseName].Status == DatabaseStatus.RecoveryPending)
            {
                server.Databases[databaseName].SetOnline();
                server.ConnectionContext.Disconnect();
                return true;
            }
            server.ConnectionContext.Disconnect();
            return false;
        }

        /// <summary>
        /// Switches off auto close on both master and the target database. Alter is sent only for a
        /// database whose option was on, so a database already set to false causes no change on the
        /// server.
        /// </summary>
        public void DisableAutoClose(string connectionString, string databaseName)
        {
            Server server = GetServer(connectionString);
            if (server.Databases["master"].DatabaseOptions.AutoClose)
            {
                server.Databases["master"].DatabaseOptions.AutoClose = false;
                server.Databases["master"].Alter();
            }
            if (server.Databases[databaseName].DatabaseOptions.AutoClose)
            {
                server.Databases[databaseName].DatabaseOptions.AutoClose = false;
                server.Databases[databaseName].Alter();
            }
            server.ConnectionContext.Disconnect();
        }

        /// <summary>
        /// Shrinks the first file of the Primary filegroup to newSizeInMB. Other files in the
        /// database are left as they are.
        /// </summary>
        public void ShrinkDB(string connectionString, string databaseName, int newSizeInMB)
        {
            Server server = GetServer(connectionString);

            Database db = server.Databases[databaseName];
            db.FileGroups["Primary"].Files[0].Shrink(newSizeInMB, ShrinkMethod.Default);
            // Refreshes the cached SMO objects after the shrink, before disconnecting.
            server.Refresh();
            db.Refresh();
            server.ConnectionContext.Disconnect();
        }

        /// <summary>
        /// Sets the size of the first file of the Primary filegroup. SMO data file sizes are in KB,
        /// so 1024 means 1 MB. db.Alter sends the change to the server.
        /// </summary>
        public void AlterSize(string connectionString, string databaseName, double newSizeinKB)
        {
            Server server = GetServer(connectionString);
            Database db = server.Databases[databaseName];
            db.FileGroups["Primary"].Files[0].Size = newSizeinKB;
            db.Alter();
            server.Refresh();
            db.Refresh();
            server.ConnectionContext.Disconnect();
        }

        /// <summary>
        /// Ends every session connected to databaseName and leaves the database in place.
        /// </summary>
        public void KillAllProcessesOnDatabase(string connectionString, string databaseName)
        {
            Server server = GetServer(connectionString);
            server.KillAllProcesses(databaseName);
            server.ConnectionContext.Disconnect();

        }
    }
}
