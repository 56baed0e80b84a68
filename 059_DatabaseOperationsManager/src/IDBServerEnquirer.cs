/*
 * Contract for read-only queries about a server and its databases: existence, accessibility,
 * validity, table counts, server paths and names, and status. It also includes a connection check
 * that reports failure only by throwing.
 */
namespace DatabaseOperationsManager
{
    public interface IDBServerEnquirer
    {
        bool IsDatabasePresent(string connectionString, string databaseName);
        bool IsDatabaseAccessible(string connectionString, string databaseName);

        bool IsServerValid(string connectionString);
        bool IsDBValid(string connectionString, string databaseName);
        int GetTableCount(string connectionString, string databaseName);

        string GetSqlServerBackupDirectory(string connectionString);
        string GetNetBIOSName(string connectionString);
        string GetMasterDBPath(string connectionString);
        string GetPrimaryFilePath(string connectionString, string databaseName);
        string GetDBStatus(string connectionString, string databaseName);
        void CheckConnection(string connectionString);
    }
}
