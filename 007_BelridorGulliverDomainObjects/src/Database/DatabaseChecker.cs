/*
 * Checks and repairs the local SQL Server databases before the application uses them.
 * CheckDatabase dispatches by database type. The model info check runs the update manager's
 * connection probe with a handler that, on the first reported failure, deletes stray log files and
 * the SQL Server user instance folder. The project check drops the project database and its log
 * file when it cannot be read, then tries once more. InactiveProcessorExists separately asks the
 * project database whether a stored procedure exists and, if it does, whether it reports inactive
 * processor systems. All state is static and shared by every caller.
 */
namespace Belridor.Gulliver.DomainObjects.Database;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Threading;
using System.Windows;

/// <summary>
/// This is used to check for any DB Updates before starting Designer
/// to check for any DB Corruption.
/// </summary>
[BelridorLogging]
public class DatabaseChecker
{
    #region Properties

    /// <summary>
    /// Gets the logger.
    /// </summary>
    /// <value>The logger.</value>
    private static ILogger<DatabaseChecker> Log
    {
        get { return BelridorLogging<DatabaseChecker>.Log; }
    }

    #endregion Properties

    #region Fields

    /// <summary>Log file name.</summary>
    private const string LogFileExtension = "*_log.ldf";

    /// <summary>Microsoft SQL Server Data</summary>
    private const string MicrosoftSQLServerData = @"Microsoft\Microsoft SQL Server Data";

    /// <summary>SQL command for dropping DB</summary>
    private const string DropDBCommand = "IF  EXISTS (SELECT name FROM sys.databases WHERE name = @databaseName) DROP DATABASE [{0}]";

    /// <summary>SQL Command for checking if the inactive SP exists.</summary>
    private const string checkForSPCommand = @"SELECT (
                        CASE WHEN EXISTS(SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[sel_InactiveProcessorSystem]')
                        AND type in (N'P', N'PC')) 
                            THEN 1
                            ELSE 0
                        END
                    ) as inactiveExists";

    private const string UnsupportedDBMessage = "Unsupported Database Type";

    /// <summary>
    /// The database name is taken from the project connection string once, when the type is first
    /// used; projectLog appends the log suffix, so a name Proj gives Proj_log.ldf.
    /// </summary>
    private static string projectDB = CoreInfrastructureUtilities.GetDatabaseFromConnectionString(GulliverConfiguration.Instance.CommonProjectConnectionString);
    private static string projectLog = projectDB + "_log.ldf";

    /// <summary>
    /// Milliseconds that CheckProjectDatabase pauses after dropping the database and deleting its
    /// log, before checking again.
    /// </summary>
    private const int WAIT_TIME_FOR_DELETING_LOGS = 3000;

    /// <summary>Indicates whether the correction of a database connection failure was attempted.</summary>
    private static bool DatabaseFailureCorrectionAttempted = false;

    #endregion Fields

    #region Methods

    /// <summary>
    /// This method call when the database needs to be checked for corruption.
    /// </summary>
    /// <param name="dbType">Type of the database.</param>
    public static void CheckDatabase(DatabaseType dbType)
    {
        switch (dbType)
        {
            case DatabaseType.ModelInfo:
                CheckModelInfoDatabase();
                break;
            case DatabaseType.ReferenceInfo:
                CheckReferenceInfoDatabase();
                break;
            case DatabaseType.Project:
                CheckProjectDatabase();
                break;
            default:
                // Unknown types are only logged; callers get no exception for them.
                Log.LogInformation("{UnsupportedDBMessage}", UnsupportedDBMessage);
                break;
        }
    }

    /// <summary>
    /// Checks if inactive processor exists.
    /// </summary>
    /// <returns>True/False.</returns>
    public static bool InactiveProcessorExists()
    {
        // The first query returns one row whose inactiveExists column is 1 when the procedure is
        // present and 0 otherwise, so the procedure is called only when it exists.
        using (IDBProvider provider = DataAccessManager.NewSQLTextProvider(checkForSPCommand,
            GulliverConfiguration.Instance.CommonProjectConnectionString, DataStorageType.Database))
        {
            IBelridorDataReader reader = provider.ExecuteReader();
            reader.Read();
            if (reader.GetByte("inactiveExists") == 1)    // Check if we have this Stored procedure in the Database
            {
                using (IDBProvider dbProvider =
                    DataAccessManager.NewProjectProvider("sel_InactiveProcessorSystem"))
                {
                    IBelridorDataReader dataReader = dbProvider.ExecuteReader();
                    // Starts at 0, so an empty result from the procedure reads as false.
                    Byte validationNeeded = 0;
                    if (dataReader.Read())
                    {
                        validationNeeded = dataReader.GetByte("inactiveProcessorSystems");
                    }

                    // Only the value 1 counts; any other byte, or an absent row, makes the method
                    // return false.
                    if (validationNeeded == 1)
                    {
                        return true;
                    }
                }

                return false;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Verifies if the reference are corrupted.
    /// </summary>
    private static void CheckReferenceInfoDatabase()
    {
        // Subscribed before the try and removed in finally, so the static handler stays attached
        // only while this check runs.
        PreferenceInfo.OnConnectionFailure += Database_OnConnectionFailure;
        try
        {
            // Reset at the start of each check, so cleanup can run once per check rather than once
            // per process.
            DatabaseFailureCorrectionAttempted = false;
        }
        catch (Exception ex)
        {
            // If a BelridorException sits anywhere in the inner-exception chain, it is rethrown in
            // place of the outer exception; otherwise the error is wrapped with the
            // CheckServerAccess message key.
            var le = GetBelridorException(ex);
            if (le != null)
            {
                Log.LogError(ex);
                throw le;
            }
            else
            {
                Log.LogError(ex);
                throw new NonBelridorException(I18NStringKey.CheckServerAccess, ex);
            }
        }
        finally
        {
            PreferenceInfo.OnConnectionFailure -= Database_OnConnectionFailure;
        }
    }

    /// <summary>
    /// Databases the on connection failure.
    /// </summary>
    private static void Database_OnConnectionFailure()
    {
        // The guard makes cleanup run only on the first failure of a check, although the model
        // info probe can raise this event several times while it retries.
        if (!DatabaseFailureCorrectionAttempted)
        {
            DatabaseFailureCorrectionAttempted = true;
            CleanUPLDFFiles();
            CleanUpUserInstanceFiles();
        }
    }

    /// <summary>
    /// Gets the belridor exception, which is present in the stack of the exception passed.
    /// </summary>
    /// <param name="ex">execption param</param>
    /// <returns></returns>
    private static BelridorException GetBelridorException(Exception ex)
    {
        // Walks InnerException links starting from the given exception itself. Returns the first
        // BelridorException found, or null when the argument is null or the chain ends without one.
        Exception tempException = ex;
        while (tempException != null && !(tempException is BelridorException))
        {
            tempException = tempException.InnerException;
        }

        return tempException as BelridorException;
    }

    /// <summary>
    /// Cleans up our extraneous ldf files that SQL express doesn't necessarily clean up for us
    /// Will, at leas try, to develop a little hygene on $machine
    /// </summary>
    private static void CleanUPLDFFiles()
    {
        // Searches only the top level of the project data directory for files ending in _log.ldf.
        string[] files = Directory.GetFiles(GulliverCoreConfiguration.Instance.ProjectDataDirectory, LogFileExtension, System.IO.SearchOption.TopDirectoryOnly);
        foreach (string file in files)
        {
            try
            {
                // Keeps the project database's own log; the comparison ignores case, so
                // PROJ_LOG.LDF matches Proj_log.ldf.
                if (!Path.GetFileName(file).Equals(projectLog, System.StringComparison.CurrentCultureIgnoreCase))
                {
                    File.Delete(file);
                }
            }
            catch (Exception ex)
            {
                // A file that cannot be deleted is logged, and the loop continues with the rest.
                Log.LogError(ex);
            }
        }
    }

    /// <summary>
    /// Cleans the up user instance files.
    /// </summary>
    private static void CleanUpUserInstanceFiles()
    {
        // Builds LocalApplicationData\Microsoft\Microsoft SQL Server Data\<instance name> and
        // deletes that folder and everything in it. A failure is logged, not thrown.
        string appPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
        appPath = Path.Combine(appPath, MicrosoftSQLServerData);
        appPath = Path.Combine(appPath, GetSQLServerInstanceName());
        if (Directory.Exists(appPath))
        {
            try
            {
                Directory.Delete(appPath, true);
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
            }
        }
    }

    /// <summary>
    /// Gets the name of the SQL server instance.
    /// </summary>
    /// <returns>SQL server instance name.</returns>
    private static string GetSQLServerInstanceName()
    {
        string dataSource = string.Empty;
        using (SqlConnection connection = new SqlConnection(GulliverCoreConfiguration.Instance.NonDatabaseSpecificConnectionString))
        {
            // The connection is only constructed to parse the connection string and is never
            // opened. Path.GetFileName keeps the text after the last separator, so a data source
            // of (localdb)\Inst yields Inst, and one without a separator is returned whole.
            dataSource = connection.DataSource;

            // Get the file name which is same as the instance name.
            dataSource = Path.GetFileName(dataSource);
        }

        return dataSource;
    }

    /// <summary>
    /// Checks the model info database.
    /// </summary>
    private static void CheckModelInfoDatabase()
    {
        // Same subscribe, try, finally shape as the reference info check; here the update manager
        // raises the event on each failed connection attempt.
        DatabaseUpdateManager.OnConnectionFailure += Database_OnConnectionFailure;
        try
        {
            DatabaseFailureCorrectionAttempted = false;
            // Any exception from the probe is logged, then rethrown either as the BelridorException
            // found inside it or wrapped with the CheckServerAccess key.
            DatabaseUpdateManager.CheckIfModelInfoIsCorrupted();
        }
        catch (Exception ex)
        {
            BelridorException le = GetBelridorException(ex);
            if (le != null)
            {
                Log.LogError(ex);
                throw le;
            }
            else
            {
                Log.LogError(ex);
                throw new NonBelridorException(I18NStringKey.CheckServerAccess, ex);
            }
        }
        finally
        {
            DatabaseUpdateManager.OnConnectionFailure -= Database_OnConnectionFailure;
        }
    }

    /// <summary>
    /// Checks the project database.
    /// </summary>
    public static void CheckProjectDatabase()
    {
        // Holds the exception from the most recent availability check; it is set only when a check
        // returns false.
        Exception exceptionOccured = null;
        if (!IsProjectDatabaseAvailable(ref exceptionOccured))
        {
            // Recovery on the first failure drops the database from the server and deletes its log
            // file from the project data directory. It then waits before checking again.
            DropUserDatabase(projectDB);
            DeleteFile(Path.Combine(GulliverCoreConfiguration.Instance.ProjectDataDirectory, projectLog));
            // Blocks the calling thread for WAIT_TIME_FOR_DELETING_LOGS, 3000 ms, before the
            // second check.
            Thread.Sleep(WAIT_TIME_FOR_DELETING_LOGS);
            // A second failure is final. The inner BelridorException is rethrown if there is one;
            // otherwise the error is wrapped with the AttachDBFailed key and its message.
            if (!IsProjectDatabaseAvailable(ref exceptionOccured)) // Try again
            {
                BelridorException le = GetBelridorException(exceptionOccured);
                if (le != null)
                {
                    Log.LogError(exceptionOccured);
                    throw le;
                }
                else
                {
                    Log.LogError(exceptionOccured);
                    throw new NonBelridorException(I18NStringKey.AttachDBFailed, exceptionOccured, exceptionOccured.Message);
                }
            }
        }
    }

    /// <summary>
    /// Checks if the project database is available. If project database is detached because of log file issue,
    /// then try to recover it.
    /// </summary>
    /// <param name="exceptionOccured">Parameter to get the exception if any.</param>
    /// <returns>True/False.</returns>
    private static bool IsProjectDatabaseAvailable(ref Exception exceptionOccured)
    {
        // Starts true, so a database the server does not list counts as available and triggers no
        // recovery.
        bool dbAvailable = true;
        if (SQLServerEnquirer.IsDatabasePresent(GulliverCoreConfiguration.Instance.NonDatabaseSpecificConnectionString,
            projectDB))
        {
            // Only a BelridorException thrown while reading the recovery status of the .MDF file
            // marks the database unavailable; other exceptions propagate to the caller.
            try
            {
                // This is done to remove the log file, if any since, the it is not enforced now.
                Belridor.Gulliver.Infrastructure.ProjectRecoveryState needsRecovery = ProjectStatusFlags.NeedsRecovery(Path.Combine(GulliverCoreConfiguration.Instance.ProjectDataDirectory, projectDB + ".MDF"));
            }
            catch (BelridorException le)
            {
                dbAvailable = false;
                exceptionOccured = le;
                Log.LogError(le);
            }
        }

        return dbAvailable;
    }

    /// <summary>
    /// Drops the user database.
    /// </summary>
    /// <param name="databaseName">Name of the database.</param>
    private static void DropUserDatabase(string databaseName)
    {
        // Connects with the connection string that names no database, so the connection is not
        // tied to the database being dropped.
        using (SqlConnection connObj = new SqlConnection(GulliverCoreConfiguration.Instance.NonDatabaseSpecificConnectionString))
        {
            // Pools are cleared before opening so that idle pooled connections held by this
            // process are closed first, because the server will not drop a database that is in
            // use.
            SqlConnection.ClearAllPools();
            try
            {
                connObj.Open();
                // Null becomes an empty name. The name is used as a parameter in the EXISTS test
                // and is also formatted into the bracketed identifier with each ] doubled, so a]b
                // becomes [a]]b].
                string name = databaseName ?? string.Empty;
                using (SqlCommand command = new SqlCommand(String.Format(I18NManager.InvariantCulture, DropDBCommand, name.Replace("]", "]]")), connObj))
                {
                    command.Parameters.AddWithValue("@databaseName", name);
                    command.ExecuteNonQuery();
                }
            }
            catch (SqlException ex)
            {
                // Only SqlException is caught and logged; CheckProjectDatabase then goes on to
                // delete the log file and check again either way.
                Log.LogError(ex);
            }
        }
    }

    /// <summary>
    /// Deletes the file.
    /// </summary>
    /// <param name="fileName">Name of the file.</param>
    private static void DeleteFile(string fileName)
    {
        try
        {
            // A missing file is skipped, and a failed delete is logged rather than thrown.
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
        }
        catch (Exception ex)
        {
            Log.LogError(ex);
        }
    }

    #endregion Methods
}
