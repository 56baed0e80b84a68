/*
 * Connection-string helpers for SQL Server and LocalDB that the project-file manager, the data
 * access manager and 047 call; the first commit names them but holds no declaration. A project
 * database is reached by attaching its file (AttachDBFileName) under a database name taken from
 * the file name; the server-level string is the same string without a database. Database names
 * made unique by CoreInfrastructureUtilities end in _processId_timestamp.
 */
using System;
using System.IO;
using Microsoft.Data.SqlClient;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer
{
    public static class SQLServerHelper
    {
        /// <summary>
        /// Builds the connection string that attaches the database file at filePath, on the server
        /// of the common project connection string.
        /// </summary>
        public static string CreateSQLConnectionString(string filePath, string commonProjectConnectionString)
        {
            var builder = new SqlConnectionStringBuilder(commonProjectConnectionString)
            {
                AttachDBFilename = filePath,
                InitialCatalog = Path.GetFileNameWithoutExtension(filePath),
            };
            return builder.ConnectionString;
        }

        /// <summary>
        /// Returns the connection string without its database and attached file, so that it reaches
        /// the server (master) itself.
        /// </summary>
        public static string GetDBConnectionStringWithoutDBName(string connectionString)
        {
            var builder = new SqlConnectionStringBuilder(connectionString);
            builder.Remove("Initial Catalog");
            builder.Remove("AttachDbFilename");
            return builder.ConnectionString;
        }

        /// <summary>
        /// Reads the process id out of a name made by GetUniqueNameAppendedWithProcessIdAndTimeStamp
        /// (name_processId_timestamp).
        /// </summary>
        public static bool TryGetProcessIdFromUniqueName(string uniqueName, out int processId)
        {
            processId = 0;
            string[] parts = (uniqueName ?? string.Empty).Split('_');
            return parts.Length >= 3 && int.TryParse(parts[parts.Length - 2], out processId);
        }

        /// <summary>
        /// Drops the database that the connection string attaches, from the server it names.
        /// </summary>
        /// <returns>true when the database was dropped</returns>
        public static bool DropDatabase(string connectionString)
        {
            var builder = new SqlConnectionStringBuilder(connectionString);
            string databaseName = string.IsNullOrEmpty(builder.InitialCatalog)
                ? Path.GetFileNameWithoutExtension(builder.AttachDBFilename)
                : builder.InitialCatalog;
            try
            {
                SQLServerAdministrator.DropDatabase(GetDBConnectionStringWithoutDBName(connectionString), databaseName, true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
