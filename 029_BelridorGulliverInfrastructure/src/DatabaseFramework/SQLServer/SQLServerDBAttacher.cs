/*
 * Static pass-throughs that create a new Dbo.SQLServerDBAttacher for each call and give it the
 * connection string, database name and file list unchanged.
 */
using System.Collections.Specialized;
using Dbo = DatabaseOperationsManager;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer
{
    public class SQLServerDBAttacher
    {
        public static void AttachDatabase(string connectionString, string databaseName, StringCollection strcoll)
        {
            Dbo.IDBAttacher sqlServerDBAttacher = new Dbo.SQLServerDBAttacher();
            sqlServerDBAttacher.AttachDatabase(connectionString, databaseName, strcoll);
        }

        /// <summary>
        /// Same inputs as AttachDatabase, but calls the instance's rebuild-logs variant.
        /// </summary>
        public static void AttachDatabaseAndRebuildLogs(string connectionString, string databaseName, StringCollection strcoll)
        {
            Dbo.IDBAttacher sqlServerDBAttacher = new Dbo.SQLServerDBAttacher();
            sqlServerDBAttacher.AttachDatabaseAndRebuildLogs(connectionString, databaseName, strcoll);
        }
    }
}
