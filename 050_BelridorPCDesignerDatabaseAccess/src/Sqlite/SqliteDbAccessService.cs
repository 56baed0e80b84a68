/*
 * Wraps a SQLite database file behind async create, read, update and delete calls built on Dapper
 * and DapperExtensions. Each method opens its own unpooled connection from the connection string
 * built in the constructor, so no connection or transaction is shared between calls. The
 * constructor also registers Dapper type handlers, which must be in place before any query maps
 * those column types. SelectAsync loads the whole table through SelectAllAsync and filters in
 * memory, and DeleteAsync reuses SelectAsync to find the row before deleting it. Failures are
 * logged with the database path and a JSON rendering of the input from GetSerializedValue, then
 * rethrown to the caller.
 */
using Dapper;
using DapperExtensions;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.PCDesigner.DatabaseAccessServices.TypeHandlers;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System.Data;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Belridor.PCDesigner.DatabaseAccessServices.Sqlite
{
    /// <summary>
    /// Manages the database file access using various queries.
    /// </summary>
    [BelridorLogging]
    public class SqliteDbAccessService : IDbAccessService
    {
        /// <summary>
        /// Connection string that requires database file path
        /// </summary>
        private const string SqliteConnectionString = "Data Source={0};Pooling=false;foreign keys=false;";

        /// <summary>
        /// Query to perform select all
        /// </summary>
        private const string SelectAllQuery = "Select * from {0}";

        /// <summary>
        /// Raw file path, kept apart from the connection string so that log messages show only the
        /// path.
        /// </summary>
        private readonly string dbPath;

        /// <summary>
        /// Static, so every instance writes through the same logger taken from BelridorLogging.
        /// </summary>
        private static ILogger<SqliteDbAccessService> Log => BelridorLogging<SqliteDbAccessService>.Log;
        /// <summary>
        /// Mapping SqliteDbAccessService class to accept db path as sql connection string
        /// </summary>
        /// <param name="dbPath">db path used as sql connection string</param>
        /// <exception cref="ArgumentException">throw argument exception when db path is null or empty</exception>
        public SqliteDbAccessService(string dbPath)
        {
            // Whitespace-only paths such as "  " are rejected as well as null and empty ones.
            if (string.IsNullOrWhiteSpace(dbPath))
            {
                throw new ArgumentException("DB path can't be null or empty.");
            }

            this.dbPath = dbPath;
            // The path is inserted as is. Pooling=false means disposing a connection really closes
            // the file. foreign keys=false means these connections do not enforce foreign keys on
            // writes, so broken links can be stored and are only reported later by
            // CheckDatabaseIntegrity.
            ConnectionString = string.Format(SqliteConnectionString, dbPath);

            // adding type handlers to DB access service
            SqlMapper.AddTypeHandler(typeof(Guid), new GuidTypeHandler());
            // SqlMapper handlers are process-wide static state, so each new instance re-registers
            // them and replaces any earlier handler for the same type.
            SqlMapper.AddTypeHandler(typeof(List<string>), new CollectionToStringTypeHandler<List<string>>());
            SqlMapper.AddTypeHandler(typeof(Dictionary<string, string>), new CollectionToStringTypeHandler<Dictionary<string, string>>());
            // Dictionary<string, object> gets a different handler from Dictionary<string, string>,
            // because handlers are matched on the exact type.
            SqlMapper.AddTypeHandler(typeof(Dictionary<string, object>), new ObjectToStringTypeHandler());
        }

        /// <summary>
        /// Get or sets the conneciton string that contains database file path
        /// </summary>
        private string ConnectionString { get; set; }

        /// <summary>
        /// Method to select all entities of same type from DB
        /// </summary>
        /// <typeparam name="T">type of entity to be queried from db</typeparam>
        /// <returns>collection of entity as given as type parameter T</returns>
        public async Task<IEnumerable<T>> SelectAllAsync<T>() where T : class
        {
             try
            {
                using IDbConnection connection = new SqliteConnection(ConnectionString);
                // The table name comes from the DapperExtensions class map for T. Dapper opens the
                // closed connection itself and buffers the rows, so the results stay usable after
                // the connection is disposed.
                return await connection.QueryAsync<T>(string.Format(SelectAllQuery, DapperExtensions.DapperExtensions.GetMap(typeof(T)).TableName));
            }
            catch (Exception exp)
            {
                // log exceptions which are required to debug (DEBUG LOGS)
                Log.LogError(exp, "DB-CRUD | {DbPath} | An error occurred while retrieving data from {EntityType} using SelectAll query", dbPath, typeof(T));

                // rethrow the exception
                throw;
            }
        }

        /// <summary>
        /// Method to select entity on the basis of specific column name and column value
        /// </summary>
        /// <typeparam name="T">type of entity to be queried from DB</typeparam>
        /// <param name="columnName">column name in string</param>
        /// <param name="columnValue">column value to be compared</param>
        /// <returns>entity of type T that can be null</returns>
        public Task<T> SelectAsync<T>(string columnName, object columnValue) where T : class
        {
            try
            {
                // Blocks on .Result and compares each row's property through reflection, keeping
                // the first match. An unknown columnName gives null, so no row matches. Equals
                // compares boxed types strictly, so an int property of 5 does not match a
                // columnValue of 5L. A failure inside SelectAllAsync is logged there, then wrapped
                // in an AggregateException and logged again here.
                var enitity = SelectAllAsync<T>().Result.FirstOrDefault(obj => typeof(T).GetProperty(columnName)?.GetValue(obj)?.Equals(columnValue) ?? false);
                // The work above has already run synchronously, so this returns an already
                // completed task.
                return Task.FromResult(enitity);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "DB-CRUD | {DbPath} | An error occurred while retrieving data from {EntityType}", dbPath, typeof(T));
                throw;
            }
        }
        /// <summary>
        /// Method to update entity to DB
        /// </summary>
        /// <typeparam name="T">type of entity to be updated</typeparam>
        /// <param name="entityToUpdate">entity to be updated</param>
        /// <returns>true for success or false for failure</returns>
        public async Task<bool> UpdateAsync<T>(T entityToUpdate) where T : class
        {

            try
            {
                using IDbConnection connection = new SqliteConnection(ConnectionString);
                // DapperExtensions matches the row by the mapped key of the entity and returns its
                // own success flag.
                return await connection.UpdateAsync(entityToUpdate);
            }
            catch (Exception exp)
            {
                // log exceptions which are required to debug (DEBUG LOGS)
                Log.LogError(exp, "DB-CRUD | {DbPath} | An error occurred while updating data for {EntityType} {EntityData}", dbPath, typeof(T), GetSerializedValue(entityToUpdate));

                // rethrow the exception
                throw;
            }
        }

        /// <summary>
        /// Method to insert entity to DB
        /// </summary>
        /// <typeparam name="T">type of entity to be inserted</typeparam>
        /// <param name="entityToInsert">entity to be inserted</param>
        /// <returns>true for success or false for failure</returns>
        public async Task<bool> InsertAsync<T>(T entityToInsert) where T : class
        {
            // The method either returns true or rethrows, because any failure skips the assignment
            // below.
            bool result = false;
            try
            {
                using IDbConnection connection = new SqliteConnection(ConnectionString);
                // The key value returned by the insert is discarded.
                await connection.InsertAsync(entityToInsert);
                result = true;
            }
            catch (Exception exp)
            {
                // log exceptions which are required to debug (DEBUG LOGS)
                Log.LogError(exp, "DB-CRUD | {DbPath} | An error occurred while inserting data {EntityData}", dbPath, GetSerializedValue(entityToInsert));

                // rethrow the exception
                throw;
            }
            return result;
        }

        /// <summary>
        /// Method to execute sql statements
        /// </summary>
        /// <typeparam name="T">type of entity to be executed on</typeparam>
        /// <param name="queryToExecute">query to be executed</param>
        /// <param name="entity">entity to be executed on</param>
        /// <returns>true for success or false for failure</returns>
        public async Task<bool> ExecuteAsync<T>(string queryToExecute, T entity) where T : class
        {
            bool result = false;
            try
            {
                using IDbConnection connection = new SqliteConnection(ConnectionString);
                // Properties of entity bind to the query parameters by name. The count of affected
                // rows is ignored.
                await connection.ExecuteAsync(queryToExecute, entity);
                result = true;
            }
            catch (Exception exp)
            {
                // log exceptions which are required to debug (DEBUG LOGS)
                Log.LogError(exp, "DB-CRUD | {DbPath} | An error occurred while executing query for {Query}", dbPath, GetSerializedValue(queryToExecute));

                // rethrow the exception
                throw;
            }
            return result;
        }

        /// <summary>
        /// Method to execute sql statements within a transaction
        /// </summary>
        /// <param name="queryAndEntityCollection">collection of queries and entities to be executed on</param>
        /// <returns>true for success or false for failure</returns>

        public async Task<bool> ExecuteWithinTransactionAsync(List<(string query, object entity)> queryAndEntityCollection)
        {
            bool result = false;
            try
            {
                using IDbConnection connection = new SqliteConnection(ConnectionString);
                // BeginTransaction needs an open connection, so the connection is opened
                // explicitly here instead of being left to Dapper.
                connection.Open();
                using IDbTransaction transaction = connection.BeginTransaction();

                // Statements run in list order. An empty list commits an empty transaction and
                // returns true.
                foreach ((string queryToExecute, object entity) in queryAndEntityCollection)
                {
                    // Every command must be given the transaction, because Microsoft.Data.Sqlite
                    // rejects commands on a connection that has a pending transaction unless they
                    // use it.
                    int rowsAffected = await connection.ExecuteAsync(queryToExecute, entity, transaction);
                    Log.LogInformation("DB-CRUD | {DbPath} | Executed {Query} on {EntityData}.  {RowsAffected} rows affected", dbPath, queryToExecute, GetSerializedValue(entity), rowsAffected);
                }

                // If any statement throws, Commit is skipped and disposing the transaction rolls
                // back every earlier statement in the list.
                transaction.Commit();
                result = true;
            }
            catch (Exception exp)
            {
                // log exceptions which are required to debug (DEBUG LOGS)
                Log.LogError(exp, "DB-CRUD | {DbPath} | An error occurred while executing query for {QueryCollection}", dbPath, GetSerializedValue(queryAndEntityCollection));

                // rethrow the exception
                throw;
            }
            return result;
        }

        /// <summary>
        /// Method to delete by column name and value
        /// </summary>
        /// <typeparam name="T">type of entity</typeparam>
        /// <param name="columnName">coumn to be matched</param>
        /// <param name="columnValue">value to e matched</param>
        /// <returns>true on success other false.</returns>

        public async Task<bool> DeleteAsync< T> (string columnName, object columnValue) where T : class
        {
            try
            {
                using IDbConnection connection = new SqliteConnection(ConnectionString);

                // SelectAsync reads through its own connection, so the connection above is used
                // only for the delete.
                T? entity = await SelectAsync<T>(columnName, columnValue);
                if (entity != null)
                {
                    // GetSerializedValue wraps strings in quotes, so the value "A1" is logged as
                    // "\"A1\"".
                    Log.LogInformation("DB-CRUD | {DbPath} | Found entity {EntityTypeName} to delete where {ColumnName} is {ColumnValue}.", dbPath, typeof(T).Name, columnName, (string)GetSerializedValue(columnValue)!);
                    // The delete matches on the key of the entity that was found, so only the
                    // first match is removed even when several rows share the column value.
                    return await connection.DeleteAsync(entity);
                }
                else
                {
                    Log.LogInformation("DB-CRUD | {DbPath} | No entity {EntityTypeName} found to delete where {ColumnName} is {ColumnValue}.", dbPath, typeof(T).Name, columnName, (string)GetSerializedValue(columnValue)!);
                }
                // Finding nothing to delete still counts as success.
                return true;
            }
            catch (Exception exp)
            {
                // log exceptions which are required to debug (DEBUG LOGS)
                Log.LogError(exp, "DB-CRUD | {DbPath} | An error occurred while deleting data for {EntityTypeName} where {ColumnName} is {ColumnValue}.", dbPath, typeof(T).Name, columnName, (string)GetSerializedValue(columnValue)!);

                // rethrow the exception
                throw;
            }
        }

        /// <summary>
        /// Method to serialize object to string
        /// </summary>
        /// <param name="obj">object to be serialized</param>
        /// <returns>serialized string if successful</returns>
        private string? GetSerializedValue(object obj)
        {
            // Stays null when serialization throws, so a value that can't be serialized never
            // turns a logging call into a second failure.
            string? result = null;
            try
            {
                // An int 5 becomes "5", and a tuple list becomes a JSON array of objects with
                // Item1 and Item2 fields.
                result = JsonConvert.SerializeObject(obj);
            }
            catch (Exception exp)
            {
                // log exception on serialization
                Log.LogError(exp, "DB-CRUD | {DbPath} | Cannnot serialize object {Object}", dbPath, obj);
            }
            return result;
        }

        /// <summary>
        /// this method check entire database for foreign key integrity based on primary and forign keys declared during creation of table schema
        /// </summary>
        public Dictionary<string, List<string>> CheckDatabaseIntegrity()
        {
            // Maps each table name to the row ids of its rows whose foreign keys point to missing
            // parent rows.
            Dictionary<string, List<string>> invalidTableForeignKeys = [];

            using IDbConnection connection = new SqliteConnection(ConnectionString);
            connection.Open();
            using IDbCommand foreignKeyCommand = connection.CreateCommand();
            // A timeout of zero means no limit, because the check scans every table and may take a
            // long time on a large file.
            foreignKeyCommand.CommandTimeout = 0;
            foreignKeyCommand.CommandText = "pragma foreign_key_check";
            using (IDataReader fkReader = foreignKeyCommand.ExecuteReader())
            {
                while (fkReader.Read())
                {
                    string tableName = fkReader.GetString(0);
                    // The rowid is NULL for WITHOUT ROWID tables, and DBNull.ToString() gives an
                    // empty string, so the check below skips those rows.
                    string rId = fkReader.GetValue(1).ToString()!;
                    if (!string.IsNullOrWhiteSpace(rId))
                    {
                        if (!invalidTableForeignKeys.ContainsKey(tableName))
                        {
                            invalidTableForeignKeys.Add(tableName, new List<string>());
                        }
                        // A row that breaks two foreign keys is reported twice, so the same id can
                        // appear twice in a table's list.
                        invalidTableForeignKeys[tableName].Add(rId);
                    }
                }
            }
            // An empty dictionary means that no violations were found.
            return invalidTableForeignKeys;
        }
    }
}
