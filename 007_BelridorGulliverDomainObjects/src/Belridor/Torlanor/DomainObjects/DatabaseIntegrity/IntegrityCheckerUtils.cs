/*
 * Runs SQL text against the project database through a provider built from the configured project
 * storage type. ExecuteNonQuery discards any results, and ExecuteQuery returns a reader. Both log
 * a SqlException together with the failing query text, then rethrow it unchanged.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Data.SqlClient;
using System.Data;


namespace Belridor.Gulliver.DomainObjects.DatabaseIntegrity
{
    [BelridorLogging]
    internal static class IntegrityCheckerUtils
    {
        private class LogT { }
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        /// <summary>
        /// Executes a non-query SQL command with the specified query text.
        /// </summary>
        /// <param name="queryText">The SQL query text to execute.</param>
        public static void ExecuteNonQuery(string queryText)
        {
            using IDBProvider dbProvider = DataAccessManager.NewProjectProvider(
                TorlanorConfiguration.Instance.ProjectDatabaseStorageType,
                CommandType.Text);
            // Only SqlException is logged here. Any other exception from the provider passes up
            // without a log entry.
            try
            {
                dbProvider.SetCommandText(queryText);
                // The using declaration disposes the provider when the method exits, whether it
                // succeeds or rethrows.
                dbProvider.ExecuteNonQuery();
            }
            catch (SqlException ex)
            {
                Log.LogError(ex, "{QueryText}", queryText);
                // Rethrow the exception to preserve its original stack trace for better debugging
                throw;
            }
        }

        /// <summary>
        /// Executes a SQL query and returns an IDataReader.
        /// </summary>
        /// <param name="sqlQuery">The SQL query to execute.</param>
        /// <returns>An IDataReader containing the results of the query.</returns>
        internal static IBelridorDataReader ExecuteQuery(string sqlQuery)
        {
            // Unlike ExecuteNonQuery, the provider is not wrapped in using, so the reader is
            // returned without this method disposing the provider.
            IDBProvider db = DataAccessManager.NewProjectProvider(
                TorlanorConfiguration.Instance.ProjectDatabaseStorageType,
                CommandType.Text);
            try
            {
                db.SetCommandText(sqlQuery);
                return db.ExecuteReader();
            }
            catch (SqlException ex)
            {
                // The query text is logged as a structured value, so the failing statement appears
                // beside the exception.
                Log.LogError(ex, "{SqlQuery}", sqlQuery);
                db.Dispose();
                // Rethrow the exception to preserve its original stack trace for better debugging
                throw;
            }
            catch
            {
                db.Dispose();
                throw;
            }
        }
    }
}
