/*
 * Contract for attaching database files by connection string, either as they are or with the log
 * rebuilt.
 */
using System.Collections.Specialized;

namespace DatabaseOperationsManager
{
    public interface IDBAttacher
    {
        void AttachDatabase(string connectionString, string databaseName, StringCollection strcoll);
        void AttachDatabaseAndRebuildLogs(string connectionString, string databaseName, StringCollection strcoll);
    }
}
