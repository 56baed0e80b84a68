/*
 * Finds LocalDB instances that fail to answer a probe. Each of two configured connection strings
 * is paired with a provider call, and the calls run in parallel tasks; a failure reports the
 * instance name that DatabaseRepairer parses from the connection string. With the corruption check
 * enabled, a failure counts only when its inner SqlException number is on a fixed list, and
 * otherwise every failure counts. The result holds each name once.
 */
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    [BelridorLogging]
    public static partial class DatabaseHealthChecker
    {
        private class LogT { }
        const int VersionMismatchErrorCode = 948; // LocalDB is corrupted
        const int DBOpenIssueErrorCode = 15350; // Exclusive lock is already acquired on the database or the database is in use, unable to acquire the lock
        const int AutoInstanceCreatedFailureErrorCode = 280; // Could not create Automatic Instance of SQlLocalDB due to an unknown error
        const int CannotAccessInstanceFolderErrorCode = 261;
        const int LDFFileCorruptedErrorCode = 1813;// exists database file or log file is corrupt
        const int DBNameAlreadyExistsErrorCode = 1801;// mdf file is corrupt
        const int InstanceConfigurationCorruptedErrorCode = 267; // instance.json or any file within instance folder corrupt
        const int RequiredVersionNotInstalledErrorCode = 273; // LocalDb instance version is not installed
        const int CannotCreateAutoInstanceErrorCode = 50; // local database is corrupt and hence unable to create new instance
        const int PipeNotConnectedErrorCode = 233; // local database version is outdated
        const int NetworkOrInstanceSpecific1ErrorCode = -1983577848;
        const int NetworkOrInstanceSpecific2ErrorCode = -1983577849;
        const int NetworkOrInstanceSpecific3ErrorCode = -1983577846;// Error Locating Server/Instance Specified

        /// <summary>
        /// Error numbers treated as signs of a broken LocalDB instance; IsLocalDbCorrupted tests
        /// SqlException.Number against this list.
        /// </summary>
        static List<int> blackListErrorCodes = new List<int>(){
            VersionMismatchErrorCode,
            AutoInstanceCreatedFailureErrorCode,
            CannotAccessInstanceFolderErrorCode,
            InstanceConfigurationCorruptedErrorCode,
            RequiredVersionNotInstalledErrorCode,
            LDFFileCorruptedErrorCode,
            CannotCreateAutoInstanceErrorCode,
            PipeNotConnectedErrorCode,
            DBNameAlreadyExistsErrorCode,
            NetworkOrInstanceSpecific1ErrorCode,
            NetworkOrInstanceSpecific2ErrorCode,
            NetworkOrInstanceSpecific3ErrorCode,
            DBOpenIssueErrorCode
        };

        const string ModelInfoVersionStoredProcedure = "SEL_VERSIONIFO";
        const string ReferenceInfoVersionStoredProcedure = "SEL_VERSIONINFO";
        const string ApplicationReferenceStoredProcedure = "SEL_APPPREFERENCEALL";
        const string GlobalPreferenceVersionStoredProcedure = "sel_Version";

        public static IEnumerable<string> GetAllCorruptedInstances(bool needToCheckLocalDbCorruption)
        {
            // A concurrent bag is used because both tasks may add names at the same time.
            var corruptedInstances = new ConcurrentBag<string>();
            try
            {
                // Each pair joins the connection string that names an instance with an action that
                // reaches that database, so a failure can be traced back to its instance.
                var localDbInstances = new List<(string LocalDbConnectionString, Action TryRunAction)>
                {
                    (LocalDbConnectionString: GulliverCoreConfiguration.Instance.CommonModelInfoConnectionString,
                        TryRunAction: ()=> DataAccessManager.NewModelInfoProvider(ModelInfoVersionStoredProcedure, false)),
                    (LocalDbConnectionString: GulliverCoreConfiguration.Instance.CommonReferenceInfoConnectionString,
                        TryRunAction: ()=> DataAccessManager.NewReferenceInfoProvider(ReferenceInfoVersionStoredProcedure, false))
                };

                List<Task> tasks = new List<Task>();
                foreach (var instance in localDbInstances)
                {
                    tasks.Add(Task.Run(() =>
                    {
                        try
                        {
                            instance.TryRunAction();
                        }
                        catch (Exception ex)
                        {
                            // If parsing the connection string throws here, the task faults and
                            // WaitAll throws; the outer handler then logs the error and returns
                            // the names collected so far.
                            var instanceName = DatabaseRepairer.GetInstanceNameFromLocalDbConnectionString(instance.LocalDbConnectionString);
                            // When this flag is false, any exception from the probe marks the
                            // instance, whatever its cause.
                            if (needToCheckLocalDbCorruption)
                            {
                                if (IsLocalDbCorrupted(ex))
                                {
                                    corruptedInstances.Add(instanceName);
                                }
                            }
                            else
                            {
                                corruptedInstances.Add(instanceName);
                            }
                        }
                    }));
                }
                // Blocks the calling thread until both probes finish.
                Task.WaitAll(tasks.ToArray());
            }
            catch (Exception e)
            {
                Log.LogError(e, "Error while verifying corrupted instances");
            }
            // Both connection strings can name the same instance, for example
            // (localdb)\MSSQLLocalDB, so duplicate names collapse to one entry.
            return corruptedInstances.Distinct();
        }

        private static bool IsLocalDbCorrupted(Exception exception)
        {
            // Every probe exception is logged, whether or not it turns out to be corruption.
            Log.LogError(exception);
            // Only the inner exception is examined, so an exception with no inner SqlException,
            // including a SqlException at the top level, returns false.
            return (exception.InnerException is SqlException sqlException) &&
                blackListErrorCodes.Contains(sqlException.Number);
        }

        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    }
}
