/*
 * Recreates or starts SQL Server LocalDB instances. A static flag, fixed once from configuration,
 * selects the route: either SqlLocalDb command lines fed to a hidden cmd.exe, or the SqlLocalDbApi
 * library. Repair deletes an instance before creating and starting it again, while CreateInstance
 * keeps an existing instance and only starts it. Errors are logged per instance rather than
 * thrown, and process output goes to the log through two event handlers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using MartinCostello.SqlLocalDb;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Microsoft.Data.SqlClient;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    [BelridorLogging]
    public class DatabaseRepairer
    {
        const string SqlLocalDbCommand = "SqlLocalDb";
        /// <summary>
        /// The version pinned for every created instance, except a repaired default instance.
        /// </summary>
        const string SqlLocalDbCurrentVersion = "16.0";
        const string DefaultInstanceName = "MSSQLLOCALDB";
        const string CommandSeparator = "&";

        /// <summary>
        /// Evaluated once, when the type is first used: a non-blank troubleshooting instance name
        /// switches every create and repair to the command-line route.
        /// </summary>
        readonly static bool shouldCreateLocalDBInstanceUsingCMD = !string.IsNullOrWhiteSpace(GulliverCoreConfiguration.Instance.LocalDbInstanceNameForTroubleshooting);

        /// <summary>
        /// Use this method to get instance name.
        /// </summary>
        public static string GetInstanceNameFromLocalDbConnectionString(string localDbConnectionString)
        {
            var connectionStringBuilder = new SqlConnectionStringBuilder(localDbConnectionString);
            // The instance name is the text after the last backslash of the data source, so
            // (localdb)\MSSQLLocalDB gives MSSQLLocalDB; with no backslash, the whole data source
            // is returned.
            return connectionStringBuilder.DataSource.Split('\\', StringSplitOptions.None).Last();
        }

        public static void RepairInstance(string instanceName)
        {
            RepairInstances(new[] { instanceName });
        }

        public static void RepairInstances(IEnumerable<string> instances)
        {
            // The sequence is enumerated twice, once for this message and once for the loop.
            Log.LogInformation("Repairing instances {Instances}", string.Join(",", instances));
            foreach (var instance in instances)
            {
                // Each instance has its own try block, so one failure is logged and the remaining
                // instances are still repaired.
                try
                {
                    // ToUpper makes the match case-insensitive, so mssqllocaldb also counts; the
                    // default instance is recreated without a version, and others with 16.0.
                    bool isDefaultInstance = instance.ToUpper().Equals(DefaultInstanceName);
                    if (shouldCreateLocalDBInstanceUsingCMD)
                    {
                        // Deleting first clears the old instance, so the create that follows
                        // starts from nothing.
                        DeleteLocalDBInstanceUsingCommand(instance);
                        CreateInstanceUsingCommand(instance, isDefaultInstance ? null : SqlLocalDbCurrentVersion);
                    }
                    else
                    {
                        using (var localDB = new SqlLocalDbApi())
                        {
                            DeleteLocalDBInstanceIfExists(localDB, instance);
                            RunLocalDBInstance(CreateLocalDBInstance(localDB, instance, isDefaultInstance ? null : SqlLocalDbCurrentVersion));
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.LogError(e, "Error while repairing corrupted instance {InstanceName}", instance);
                }
            }
        }

        public static void CreateInstance(string localDbInstance)
        {
            try
            {
                if (shouldCreateLocalDBInstanceUsingCMD)
                {
                    CreateInstanceUsingCommand(localDbInstance, SqlLocalDbCurrentVersion);
                }
                else
                {
                    using (var localDB = new SqlLocalDbApi())
                    {
                        // An existing instance is reused and only started if it is stopped; this
                        // method never deletes anything.
                        RunLocalDBInstance(localDB.InstanceExists(localDbInstance) ?
                            localDB.GetInstanceInfo(localDbInstance)
                            : CreateLocalDBInstance(localDB, localDbInstance, SqlLocalDbCurrentVersion));
                    }
                }
            }
            catch (Exception e)
            {
                Log.LogError(e, "Error while creating instance {LocalDbInstance} if not present already", localDbInstance);
            }
        }

        private static void CreateInstanceUsingCommand(string localDbInstance, string sqlLocalDbCurrentVersion = null)
        {
            // A null version passes the check, because null means the create line leaves out the
            // version.
            if (!IsSafeCommandArgument(localDbInstance) || !IsSafeCommandArgument(sqlLocalDbCurrentVersion))
            {
                Log.LogError("Invalid LocalDB instance name {LocalDbInstance}", localDbInstance);
                return;
            }

            string localDBCommand;
            if (sqlLocalDbCurrentVersion != null)
            {
                // For an instance named Foo this is: SqlLocalDb create Foo 16.0 & SqlLocalDb start
                // Foo & exit. The & runs each command after the previous one, and exit ends the
                // shell so the wait can return.
                localDBCommand = $"{SqlLocalDbCommand} create {localDbInstance} {sqlLocalDbCurrentVersion} {CommandSeparator} {SqlLocalDbCommand} start {localDbInstance} {CommandSeparator} exit";
            }
            else
            {
                localDBCommand = $"{SqlLocalDbCommand} create {localDbInstance} {CommandSeparator} {SqlLocalDbCommand} start {localDbInstance} {CommandSeparator} exit";
            }

            ExecuteSqlLocalDBCommand(localDBCommand, exitCode =>
                {
                    Log.LogInformation("LocalDB create Exit Code: {ExitCode}", exitCode);
                }
            );
        }

        private static void DeleteLocalDBInstanceUsingCommand(string localDbInstance)
        {
            if (!IsSafeCommandArgument(localDbInstance))
            {
                Log.LogError("Invalid LocalDB instance name {LocalDbInstance}", localDbInstance);
                return;
            }

            // The instance is stopped before it is deleted, and then the shell exits.
            string localDBCommand = $"{SqlLocalDbCommand} stop {localDbInstance} {CommandSeparator} {SqlLocalDbCommand} delete {localDbInstance} {CommandSeparator} exit";
            ExecuteSqlLocalDBCommand(localDBCommand, exitCode =>
                {
                    Log.LogInformation("LocalDB delete Exit Code: {ExitCode}", exitCode);
                }
            );
        }

        /// <summary>
        /// Allows only word characters, hyphens, dots and spaces, so characters such as &amp; or |
        /// fail the match and an argument cannot add a command to the chained line; an empty string
        /// matches.
        /// </summary>
        private static bool IsSafeCommandArgument(string argument)
        {
            return argument == null || Regex.IsMatch(argument, @"^[\w\-\. ]*$");
        }

        /// <summary>
        /// The command is written to the standard input of an interactive cmd.exe rather than
        /// passed as an argument, and its trailing exit is what ends the process.
        /// </summary>
        private static void ExecuteSqlLocalDBCommand(string sqlLocalDBCommand, Action<int> callback)
        {
            using (var process = new Process())
            {
                process.StartInfo.FileName = "cmd.exe";
                process.StartInfo.WorkingDirectory = Environment.SystemDirectory;
                process.StartInfo.RedirectStandardInput = true;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.RedirectStandardError = true;
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.CreateNoWindow = true;
                process.EnableRaisingEvents = true;
                process.ErrorDataReceived += new DataReceivedEventHandler(Process_ErrorDataReceived);
                process.OutputDataReceived += new DataReceivedEventHandler(Process_OutputDataReceived);
                process.Start();
                // Asynchronous reads send each output and error line to the handlers and keep the
                // redirected pipes from filling during the wait.
                process.BeginErrorReadLine();
                process.BeginOutputReadLine();
                process.StandardInput.WriteLine(sqlLocalDBCommand);
                // Waits at most 10 seconds; on timeout the callback is skipped, and the process is
                // closed without being killed.
                bool localDBCreationInProcess = process.WaitForExit(10000); //Wait for 10 secs to complete creation, then run next command
                if (localDBCreationInProcess && callback != null)
                {
                    callback(process.ExitCode);
                }
                // Removing a new delegate instance works because delegates compare equal when they
                // wrap the same static method.
                process.ErrorDataReceived -= new DataReceivedEventHandler(Process_ErrorDataReceived);
                process.OutputDataReceived -= new DataReceivedEventHandler(Process_OutputDataReceived);
                process.Close();
            }
        }

        private static void DeleteLocalDBInstanceIfExists(SqlLocalDbApi localDB, string localDBInstanceName)
        {
            // Nothing happens when the instance does not exist, and a running instance is stopped
            // before it is deleted.
            if (localDB.InstanceExists(localDBInstanceName))
            {
                ISqlLocalDbInstanceInfo instanceToBeDeleted = localDB.GetInstanceInfo(localDBInstanceName);
                if (instanceToBeDeleted.IsRunning)
                {
                    instanceToBeDeleted.Manage().Stop();
                }
                localDB.DeleteInstance(localDBInstanceName);
            }
        }

        private static ISqlLocalDbInstanceInfo CreateLocalDBInstance(SqlLocalDbApi localDB, string localDBInstanceName, string sqlLocalDbCurrentVersion = null)
        {
            // A null version lets the library create the instance without naming a version.
            if (sqlLocalDbCurrentVersion != null)
            {
                return localDB.CreateInstance(localDBInstanceName, sqlLocalDbCurrentVersion);
            }
            else
            {
                return localDB.CreateInstance(localDBInstanceName);
            }
        }

        private static void RunLocalDBInstance(ISqlLocalDbInstanceInfo sqlLocalDbInstanceInfo)
        {
            // Only a stopped instance is started, and an instance that is already running is left
            // untouched.
            if (!sqlLocalDbInstanceInfo.IsRunning)
            {
                sqlLocalDbInstanceInfo.Manage().Start();
            }
        }

        static void Process_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            // Null or empty lines are dropped; the reader reports null when the stream ends.
            if (sender is Process && !String.IsNullOrEmpty(e.Data))
            {
                Log.LogError("Error in LocalDB repair: {Args}", e.Data);
            }
        }

        static void Process_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (sender is Process && !String.IsNullOrEmpty(e.Data))
            {
                Log.LogInformation("Output received in LocalDB repair : {Data}", e.Data);
            }
        }

        private static ILogger<DatabaseRepairer> Log => BelridorLogging<DatabaseRepairer>.Log;
    }
}
