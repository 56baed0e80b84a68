/*
 * Keeps one in-memory table store per test class in a static dictionary keyed by the class's full
 * name, plus a static registry of stored-procedure handlers keyed by procedure name. It answers
 * the calls a data-access layer makes by sending the current command to the matching handler.
 * Tests register handlers with RegisterCommandInfo or RegisterCommandInfos and call
 * OnTestInitialize to create their store, which is seeded with a next-object-id table. They then
 * build an instance with the same class name, set command text and parameters, and execute;
 * OnTestCleanup drops the store. Each instance creates one MockDbCommand on first use and reuses
 * it for every parameter and execute call. An execute that finds no handler, or a handler of the
 * wrong kind, returns an empty reader or null, or does nothing, rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Collections.Concurrent;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using System.Diagnostics.CodeAnalysis;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DatabaseMockingFramework;

/// <summary>
/// The mocked database provider.
/// </summary>
/// <seealso cref="Belridor.Gulliver.DatabaseMockingFramework.IMockDBProvider" />
public class MockDBProvider : IMockDBProvider
{
    /// <summary>
    /// The next object identifier column name
    /// </summary>
    private const string nextObjectIdColumnName = "NEXTOBJECTID";
    /// <summary>
    /// The next object identifier table name
    /// </summary>
    private const string nextObjectIdTableName = "tblNextObjectId";
    /// <summary>
    /// The disposed value
    /// </summary>
    private bool disposedValue;

    /// <summary>
    /// Mock DB's command info.
    /// </summary>
    private static readonly ConcurrentDictionary<string, IMockDBCommandInfo> commandInfos;
    /// <summary>
    /// The database store
    /// </summary>
    private static readonly ConcurrentDictionary<string, ConcurrentDictionary<string, IMockDBTable>> databaseStore;
    /// <summary>
    /// The registered test classes
    /// </summary>
    public static readonly List<string> registeredTestClasses;
    /// <summary>
    /// The mock database command
    /// </summary>
    private MockDbCommand mockDbCommand;

    /// <summary>
    /// Gets the command infos.
    /// </summary>
    /// <value>
    /// The command infos.
    /// </value>
    public static IReadOnlyDictionary<string, IMockDBCommandInfo> CommandInfos
    {
        get
        {
            // This is the commandInfos dictionary itself, not a copy, so later registrations and
            // removals show through it.
            return commandInfos;
        }
    }

    /// <summary>
    /// Gets the table store.
    /// </summary>
    /// <param name="tableStoreName">Name of the table store.</param>
    /// <returns></returns>
    public static IReadOnlyDictionary<string, IMockDBTable> GetTableStore(string tableStoreName)
    {
        // The indexer throws KeyNotFoundException when OnTestInitialize has not run for this name,
        // or when OnTestCleanup has already removed it. The dictionary returned is the live store,
        // so tables added later appear in it.
        return databaseStore[tableStoreName];
    }

    /// <summary>
    /// Called when test is initializing.
    /// </summary>
    /// <param name="testClassFullName">The test class full name.</param>
    public static void OnTestInitialize(string testClassFullName)
    {
        // The ContainsKey check makes a second initialize for the same class do nothing, which
        // keeps the tables from earlier tests of that class. AddOrUpdate, with an update factory
        // that returns the existing store, also keeps a store that another thread added between
        // the check and the add.
        if (!databaseStore.ContainsKey(testClassFullName))
        {
            databaseStore.AddOrUpdate(testClassFullName, new ConcurrentDictionary<string, IMockDBTable>(),
                (_, existingTableStore) => { return existingTableStore; });
            // Seeds the counter table with a single field set to 1, so the first sel_NextObjectID
            // call on this store returns 1. If two threads both pass the check, the second call
            // reaches AddTable, which keeps the existing table, so the counter is not reset.
            CreateNextObjectIdTable(testClassFullName);
        }
    }

    /// <summary>
    /// Called when test is completed. This call removes the table store associated with the test.
    /// </summary>
    /// <param name="testClassFullName">The test class full name.</param>
    public static void OnTestCleanup(string testClassFullName)
    {
        // Removing a name that is not present does nothing. After removal, any provider still
        // using this name gets KeyNotFoundException from GetTableStore or from the store indexer
        // in ExecuteNonQuery.
        databaseStore.TryRemove(testClassFullName, out _);
    }

    /// <summary>
    /// Registers the command information.
    /// </summary>
    /// <param name="commandInfo">The command information.</param>
    public static void RegisterCommandInfo(IMockDBCommandInfo commandInfo)
    {
        // Dictionary.Add throws ArgumentException when a handler with the same procedure name is
        // already registered, so call RemoveCommandInfo first to replace one. The registry is
        // static and shared by every test class. Keys use the default ordinal, case-sensitive
        // comparison, matching the exact CommandText lookups in the execute methods.
        ((IDictionary<string, IMockDBCommandInfo>)commandInfos).Add(commandInfo.StoredProcedureName, commandInfo);
    }

    /// <summary>
    /// Removes the command information if already present.
    /// </summary>
    /// <param name="storedProcedureName">Name of the stored procedure.</param>
    public static void RemoveCommandInfo(string storedProcedureName)
    {
        // Removing a name that is not registered returns false and is ignored, so this can be
        // called unconditionally before re-registering.
        commandInfos.TryRemove(storedProcedureName, out _);
    }

    /// <summary>
    /// Finds all functions with <see cref="MockDBProviderRegistrationAttribute"/> and register them.
    /// </summary>
    /// <param name="assembly">The assembly.</param>
    /// <exception cref="ArgumentNullException">assembly</exception>
    public static void RegisterCommandInfos(Assembly assembly)
    {
        if (assembly == null)
        {
            throw new ArgumentNullException(nameof(assembly));
        }

        // Each selected method is invoked with no target and no arguments, and its return value is
        // discarded, so it registers handlers only through its own side effects, such as calling
        // RegisterCommandInfo. Running this twice over the same assembly re-runs every method, and
        // a repeated name makes Add throw. Exceptions thrown inside an invoked method reach the
        // caller wrapped in TargetInvocationException.
        foreach (var cb in GetMethodInfos())
        {
            cb.Invoke(null, BindingFlags.Default, null, null, System.Globalization.CultureInfo.InvariantCulture);
        }

        IEnumerable<MethodInfo> GetMethodInfos()
        {
            // Only the methods each defined type declares itself are scanned, so inherited methods
            // are not picked up a second time. A method qualifies when it carries the registration
            // attribute, has the Static flag bit set and takes no parameters. Any accessibility is
            // accepted, including private.
            return assembly.DefinedTypes
                .SelectMany(typeInfo => typeInfo.DeclaredMethods)
                .Where(methodInfo =>
                    methodInfo.GetCustomAttribute(typeof(MockDBProviderRegistrationAttribute)) != null &&
                    (methodInfo.Attributes & MethodAttributes.Static) > 0 &&
                    methodInfo.GetParameters().Length == 0
                );
        }
    }

    /// <summary>
    /// Registers the type of the test class.
    /// </summary>
    /// <param name="fullyQualifiedTestClassName">Full name of the test class.</param>
    public static void RegisterTestClass(string fullyQualifiedTestClassName)
    {
        // Duplicates are not checked, so registering the same name twice leaves two entries.
        registeredTestClasses.Add(fullyQualifiedTestClassName);
    }

    /// <summary>
    /// Adds the table.
    /// </summary>
    /// <param name="tableStoreName">Name of the table store.</param>
    /// <param name="table">The table.</param>
    private static void AddTable(string tableStoreName, IMockDBTable table)
    {
        // The update factory returns the existing table, so a table already stored under this name
        // wins and the new one is discarded. The outer indexer throws when the store does not
        // exist.
        databaseStore[tableStoreName].AddOrUpdate(
                        table.TableName,
                        addValue: table,
                        updateValueFactory: (_, existingTable) => existingTable);
    }

    /// <summary>
    /// Puts back the tables a store held: tables added since are dropped and dropped ones return.
    /// A transaction's rollback uses it; the tables' rows are the caller's to restore.
    /// </summary>
    /// <param name="tableStoreName">Name of the table store.</param>
    /// <param name="tables">The tables the store is to hold.</param>
    internal static void SetTables(string tableStoreName, IEnumerable<IMockDBTable> tables)
    {
        databaseStore[tableStoreName].Clear();
        foreach (var table in tables)
        {
            AddTable(tableStoreName, table);
        }
    }

    /// <summary>
    /// Creates the table reserved for next object ids.
    /// </summary>
    /// <param name="tableStoreName">Name of the table store.</param>
    private static void CreateNextObjectIdTable(string tableStoreName)
    {
        // MockDBTableField stores the column name in upper case, and the seed value 1 is boxed as
        // an int. The sel_NextObjectID handler relies on both: it looks the field up by the
        // upper-cased name and unboxes it with an int cast.
        AddTable(tableStoreName, new MockDBTable(
                        tableName: nextObjectIdTableName,
                        fieldName: nextObjectIdColumnName,
                        fieldValue: 1));
    }

    /// <summary>
    ///  Registers the del_ObjectByObject command information.
    /// </summary>
    private static void RegisterDelObjectByObjectCommandInfo()
    {
        RegisterCommandInfo(new MockDBFreeFormNoReturnCommandInfo("del_ObjectByObject",
                command =>
                {
                    // Wipes every table in the caller's store. A null or unknown store name makes
                    // the handler do nothing instead of throwing.
                    if (command.TableStoreName != null && databaseStore.ContainsKey(command.TableStoreName))
                    {
                        databaseStore[command.TableStoreName].Clear();
                        // Recreating the counter after Clear keeps sel_NextObjectID working and
                        // restarts ids at 1. Without it, that handler would find no counter table
                        // and return -1.
                        CreateNextObjectIdTable(command.TableStoreName);
                    }
                }));
    }

    /// <summary>
    ///  Registers the sel_NextObjectID command information.
    /// </summary>
    private static void RegisterNextObjectIdCommandInfo()
    {
        // Reserves a block of ids: it returns the current counter and advances the counter by
        // @NUMBEROFIDSTORESERVE. For example, with the counter at 1 and 5 requested, the call
        // returns 1 and leaves 6, so the caller owns ids 1 to 5 and the next call returns 6.
        // GetTableStore throws when the store is missing. First throws InvalidOperationException
        // when the counter table has no rows.
        RegisterCommandInfo(new MockDBFreeFormScalarCommandInfo("sel_NextObjectID")
        {
            ExecuteFunc = command =>
            {
                // Get next object id from table dynamically.
                if (command.Parameters.Contains("@NUMBEROFIDSTORESERVE") &&
                        GetTableStore(command.TableStoreName).TryGetValue(nextObjectIdTableName, out var nextObjectIdTable) &&
                        nextObjectIdTable.Rows.First().TryGetFieldByName(nextObjectIdColumnName.ToUpperInvariant(), out var field))
                {
                    // The cast unboxes, so it throws InvalidCastException when the field holds
                    // anything other than an int.
                    int returnedNextId = (int)field.FieldValue;

                    // Convert.ToInt32 accepts any convertible numeric or string value. A null
                    // value converts to 0, which returns the counter without advancing it.
                    // DBNull.Value throws InvalidCastException.
                    int numberOfIdsToReserve = Convert.ToInt32(((IDbDataParameter)command.Parameters["@NUMBEROFIDSTORESERVE"]).Value);
                    // The field object is changed in place, so the stored table holds the advanced
                    // value without being re-added.
                    field.SetValue(returnedNextId + numberOfIdsToReserve);
                    return returnedNextId;
                }
                // -1 means the parameter, the counter table or its field was missing. A caller
                // reading through ExecuteInt32Scalar receives it as an ordinary int.
                return -1;
            },
        });
    }

    /// <summary>
    /// Initializes the <see cref="MockDBProvider"/> class.
    /// </summary>
    static MockDBProvider()
    {
        commandInfos = new ConcurrentDictionary<string, IMockDBCommandInfo>();
        databaseStore = new ConcurrentDictionary<string, ConcurrentDictionary<string, IMockDBTable>>();
        registeredTestClasses = new List<string>();
        // The collections above must exist before these two registrations run, because both call
        // RegisterCommandInfo. These two names are therefore always present, and registering
        // either again throws unless RemoveCommandInfo runs first.
        RegisterNextObjectIdCommandInfo();
        RegisterDelObjectByObjectCommandInfo();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MockDBProvider" /> class.
    /// </summary>
    /// <param name="testClassFullName">The test class full name.</param>
    public MockDBProvider(string testClassFullName)
    {
        // Only the name is kept. The table store itself is created by OnTestInitialize, which must
        // run first for any handler that touches the store.
        TableStoreName = testClassFullName;
    }

    /// <summary>
    /// Gets or sets the command timeout.
    /// </summary>
    /// <value>
    /// The command timeout.
    /// </value>
    public int CommandTimeout { get; set; }

    /// <summary>
    /// Gets or sets the connection.
    /// </summary>
    /// <value>
    /// The connection.
    /// </value>
    public MockDbConnection Connection { get; set; }

    /// <summary>
    /// Gets the name of the table store.
    /// </summary>
    /// <value>
    /// The name of the table store.
    /// </value>
    public string TableStoreName { get; private set; }

    /// <summary>
    /// Gets or sets the mock database data adapater.
    /// </summary>
    /// <value>
    /// The mock database data adapater.
    /// </value>
    public MockDbDataAdapter DataAdapater { get; set; }

    /// <summary>
    /// Gets or sets the command.
    /// </summary>
    /// <value>
    /// The command.
    /// </value>
    private MockDbCommand Command 
    { 
        get 
        {
            // Created on first use and then reused for every Add, execute and fill call, so
            // parameters accumulate across calls until ClearParameters runs. The connection is
            // filled in first when none exists. A connection set earlier through CreateConnection
            // is kept.
            if (mockDbCommand == null)
            {
                if (Connection == null)
                {
                    Connection = new MockDbConnection(this);
                }

                mockDbCommand = new MockDbCommand(this);
            }

            return mockDbCommand;
        }
        set 
        {
            // Assigning null makes the next read build a fresh command with no parameters.
            mockDbCommand = value;
        }
    }

    /// <summary>
    /// Adds the specified stored procedure parameter name.
    /// </summary>
    /// <param name="storedProcedureParameterName">Name of the stored procedure parameter.</param>
    /// <param name="parameterValue">if set to <c>true</c> [parameter value].</param>
    public void Add(string storedProcedureParameterName, bool parameterValue)
    {
        // Every Add overload passes its value to AddParameter on the same shared command. The
        // overloads differ only in the static type of the value.
        Command.AddParameter(storedProcedureParameterName, parameterValue);
    }

    /// <summary>
    /// Adds the specified stored procedure parameter name.
    /// </summary>
    /// <param name="storedProcedureParameterName">Name of the stored procedure parameter.</param>
    /// <param name="parameterValue">if set to <c>true</c> [parameter value].</param>
    public void Add(string storedProcedureParameterName, bool? parameterValue)
    {
        Command.AddParameter(storedProcedureParameterName, parameterValue);
    }

    /// <summary>
    /// Adds the specified stored procedure parameter name.
    /// </summary>
    /// <param name="storedProcedureParameterName">Name of the stored procedure parameter.</param>
    /// <param name="parameterValue">if set to <c>true</c> [parameter value].</param>
    public void Add(string storedProcedureParameterName, byte parameterValue)
    {
        Command.AddParameter(storedProcedureParameterName, parameterValue);
    }

    /// <summary>
    /// Adds the specified stored procedure parameter name.
    /// </summary>
    /// <param name="storedProcedureParameterName">Name of the stored procedure parameter.</param>
    /// <param name="parameterValue">if set to <c>true</c> [parameter value].</param>
    public void Add(string storedProcedureParameterName, ushort? parameterValue)
    {
        Command.AddParameter(storedProcedureParameterName, parameterValue);
    }

    /// <summary>
    /// Adds the specified stored procedure parameter name.
    /// </summary>
    /// <param name="storedProcedureParameterName">Name of the stored procedure parameter.</param>
    /// <param name="parameterValue">if set to <c>true</c> [parameter value].</param>
    public void Add(string storedProcedureParameterName, uint? parameterValue)
    {
        Command.AddParameter(storedProcedureParameterName, parameterValue);
    }

    /// <summary>
    /// Adds the specified stored procedure parameter name.
    /// </summary>
    /// <param name="storedProcedureParameterName">Name of the stored procedure parameter.</param>
    /// <param name="parameterValue">if set to <c>true</c> [parameter value].</param>
    public void Add(string storedProcedureParameterName, int? parameterValue)
    {
        Command.AddParameter(storedProcedureParameterName, parameterValue);
    }

    /// <summary>
    /// Adds the specified stored procedure parameter name.
    /// </summary>
    /// <param name="storedProcedureParameterName">Name of the stored procedure parameter.</param>
    /// <param name="parameterValue">if set to <c>true</c> [parameter value].</param>
    public void Add(string storedProcedureParameterName, ulong? parameterValue)
    {
        Command.AddParameter(storedProcedureParameterName, parameterValue);
    }

    /// <summary>
    /// Adds the specified stored procedure parameter name.
    /// </summary>
    /// <param name="storedProcedureParameterName">Name of the stored procedure parameter.</param>
    /// <param name="parameterValue">if set to <c>true</c> [parameter value].</param>
    public void Add(string storedProcedureParameterName, long? parameterValue)
    {
        Command.AddParameter(storedProcedureParameterName, parameterValue);
    }

    /// <summary>
    /// Adds the specified stored procedure parameter name.
    /// </summary>
    /// <param name="storedProcedureParameterName">Name of the stored procedure parameter.</param>
    /// <param name="parameterValue">if set to <c>true</c> [parameter value].</param>
    public void Add(string storedProcedureParameterName, string parameterValue)
    {
        Command.AddParameter(storedProcedureParameterName, parameterValue);
    }

    /// <summary>
    /// Adds the specified stored procedure parameter name.
    /// </summary>
    /// <param name="storedProcedureParameterName">Name of the stored procedure parameter.</param>
    /// <param name="parameterValue">if set to <c>true</c> [parameter value].</param>
    public void Add(string storedProcedureParameterName, Guid parameterValue)
    {
        Command.AddParameter(storedProcedureParameterName, parameterValue);
    }

    /// <summary>
    /// Adds the specified stored procedure parameter name.
    /// </summary>
    /// <param name="storedProcedureParameterName">Name of the stored procedure parameter.</param>
    /// <param name="parameterValue">if set to <c>true</c> [parameter value].</param>
    public void Add(string storedProcedureParameterName, Guid? parameterValue)
    {
        Command.AddParameter(storedProcedureParameterName, parameterValue);
    }

    /// <summary>
    /// Adds the specified stored procedure parameter name.
    /// </summary>
    /// <param name="storedProcedureParameterName">Name of the stored procedure parameter.</param>
    /// <param name="parameterValue">if set to <c>true</c> [parameter value].</param>
    public void Add(string storedProcedureParameterName, DateTime parameterValue)
    {
        Command.AddParameter(storedProcedureParameterName, parameterValue);
    }

    /// <summary>
    /// Adds the specified stored procedure parameter name.
    /// </summary>
    /// <param name="storedProcedureParameterName">Name of the stored procedure parameter.</param>
    /// <param name="parameterValue">if set to <c>true</c> [parameter value].</param>
    public void Add(string storedProcedureParameterName, DateTime? parameterValue)
    {
        Command.AddParameter(storedProcedureParameterName, parameterValue);
    }

    /// <summary>
    /// Adds the specified stored procedure parameter name.
    /// </summary>
    /// <param name="storedProcedureParameterName">Name of the stored procedure parameter.</param>
    /// <param name="parameterValue">if set to <c>true</c> [parameter value].</param>
    public void Add(string storedProcedureParameterName, byte[] parameterValue)
    {
        Command.AddParameter(storedProcedureParameterName, parameterValue);
    }

    /// <summary>
    /// Adds the specified stored procedure parameter name.
    /// </summary>
    /// <param name="storedProcedureParameterName">Name of the stored procedure parameter.</param>
    /// <param name="parameterValue">if set to <c>true</c> [parameter value].</param>
    public void Add(string storedProcedureParameterName, Image parameterValue)
    {
        Command.AddParameter(storedProcedureParameterName, parameterValue);
    }

    /// <summary>
    /// Adds the specified stored procedure parameter name.
    /// </summary>
    /// <param name="storedProcedureParameterName">Name of the stored procedure parameter.</param>
    /// <param name="parameterValue">if set to <c>true</c> [parameter value].</param>
    public void Add(string storedProcedureParameterName, DataTable table)
    {
        // The DataTable object itself becomes the parameter value.
        Command.AddParameter(storedProcedureParameterName, table);
    }

    /// <summary>
    /// Adds the data column to the DataSetCommands.
    /// </summary>
    /// <param name="dataColumn">The data column.</param>
    /// <param name="storedProcedureParameterName">Name of the stored procedure parameter.</param>
    /// <param name="dataSetCommandTypesToBeAddedTo">The data set command types to be added to.</param>
    public void AddColumnToDataSetCommands(DataColumn dataColumn, string storedProcedureParameterName, DataSetCommandTypes dataSetCommandTypesToBeAddedTo)
    {
        // Int with size 0 is the default, so a column type not listed below, such as long or
        // DateTime, is sent as Int. Only string columns get a size, taken from MaxLength.
        // MaxLength is -1 for a column with no limit, and because -1 is nonzero it still takes the
        // sized parameter constructor in SetDataAdapterCommand.
        SqlDbType sqlDbParameterType = SqlDbType.Int;
        int sqlDbParameterSize = 0;

        if (dataColumn.DataType == typeof(bool))
        {
            sqlDbParameterType = SqlDbType.Bit;
        }
        else if (dataColumn.DataType == typeof(uint))
        {
            sqlDbParameterType = SqlDbType.Int;
        }
        else if (dataColumn.DataType == typeof(decimal))
        {
            sqlDbParameterType = SqlDbType.Decimal;
        }
        else if (dataColumn.DataType == typeof(string))
        {
            sqlDbParameterType = SqlDbType.NVarChar;
            sqlDbParameterSize = dataColumn.MaxLength;
        }

        SetDataAdapterCommand(dataColumn, storedProcedureParameterName, dataSetCommandTypesToBeAddedTo, sqlDbParameterType, sqlDbParameterSize);
    }

    /// <summary>
    /// Adds the data column to the DataSetCommands.
    /// </summary>
    /// <param name="dataColumn">The data column.</param>
    /// <param name="dataColumnDataType">Type of the data column data.</param>
    /// <param name="storedProcedureParameterName">Name of the stored procedure parameter.</param>
    /// <param name="dataSetCommandTypesToBeAddedTo">The data set command types to be added to.</param>
    public void AddColumnToDataSetCommands(DataColumn dataColumn, DbType dataColumnDataType, string storedProcedureParameterName, DataSetCommandTypes dataSetCommandTypesToBeAddedTo)
    {
        // Same mapping as the other overload, but chosen from the caller's DbType, so the column's
        // own DataType is ignored here. Any other DbType falls back to Int with size 0.
        SqlDbType sqlDbParameterType = SqlDbType.Int;
        int sqlDbParameterSize = 0;

        switch (dataColumnDataType)
        {
            case DbType.Boolean:
                sqlDbParameterType = SqlDbType.Bit;
                break;
            case DbType.UInt32:
                sqlDbParameterType = SqlDbType.Int;
                break;
            case DbType.Decimal:
                sqlDbParameterType = SqlDbType.Decimal;
                break;
            case DbType.String:
                sqlDbParameterType = SqlDbType.NVarChar;
                sqlDbParameterSize = dataColumn.MaxLength;
                break;
        }

        SetDataAdapterCommand(dataColumn, storedProcedureParameterName, dataSetCommandTypesToBeAddedTo, sqlDbParameterType, sqlDbParameterSize);
    }

    /// <summary>
    /// Adds the double.
    /// </summary>
    /// <param name="storedProcedureParameterName">Name of the stored procedure parameter.</param>
    /// <param name="parameterValue">The parameter value.</param>
    public void AddDouble(string storedProcedureParameterName, double parameterValue)
    {
        Command.AddParameter(storedProcedureParameterName, parameterValue);
    }

    /// <summary>
    /// Adds the double.
    /// </summary>
    /// <param name="storedProcedureParameterName">Name of the stored procedure parameter.</param>
    /// <param name="parameterValue">The parameter value.</param>
    public void AddDouble(string storedProcedureParameterName, double? parameterValue)
    {
        Command.AddParameter(storedProcedureParameterName, parameterValue);
    }

    /// <summary>
    /// Adds the with value.
    /// </summary>
    /// <param name="parameterName">Name of the parameter.</param>
    /// <param name="value">The value.</param>
    public void AddWithValue(string parameterName, object value)
    {
        // Values of any type go straight onto the shared command. Unlike LoadDataTable with a
        // dictionary, a null value is not replaced by DBNull.Value.
        Command.AddParameter(parameterName, value);
    }

    /// <summary>
    /// Starts a database transaction.
    /// </summary>
    /// <returns></returns>
    public IDbTransaction BeginTransaction()
    {
        // Requires Connection to exist. It is set by CreateConnection or by the first use of
        // Command.
        return Connection.BeginTransaction();
    }

    /// <summary>
    /// Clears the parameters.
    /// </summary>
    public void ClearParameters()
    {
        // Only the shared command's parameters are cleared. Parameters added to the DataAdapater
        // commands stay in place.
        Command.Parameters.Clear();
    }

    /// <summary>
    /// Creates the connection.
    /// </summary>
    /// <param name="connectionString">The connection string.</param>
    /// <returns></returns>
    public IDbConnection CreateConnection(string connectionString)
    {
        // Later reads of Command keep this connection, and Dispose disposes whichever connection
        // is current at that time.
        Connection = new MockDbConnection(this, connectionString);
        return Connection;
    }

    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Executes the date time scalar.
    /// </summary>
    /// <returns></returns>
    public DateTime ExecuteDateTimeScalar()
    {
        // This unboxing cast, and those in the two methods below, throws NullReferenceException
        // when ExecuteScalar returns null. That happens when no scalar handler matched. It throws
        // InvalidCastException when the boxed type differs, for example a boxed int read through
        // ExecuteInt64Scalar.
        return (DateTime)ExecuteScalar();
    }

    /// <summary>
    /// Executes the int32scalar.
    /// </summary>
    /// <returns></returns>
    public int ExecuteInt32Scalar()
    {
        return (int)ExecuteScalar();
    }

    /// <summary>
    /// Executes the int64scalar.
    /// </summary>
    /// <returns></returns>
    public long ExecuteInt64Scalar()
    {
        return (long)ExecuteScalar();
    }

    /// <summary>
    /// Executes the non query.
    /// </summary>
    public void ExecuteNonQuery()
    {
        ExecuteNonQuery(Command);
    }

    /// <summary>
    /// Executes the non query.
    /// </summary>
    /// <param name="command">The command.</param>
    public void ExecuteNonQuery(IMockDbCommand command)
    {
        // Only handlers that implement the return-nothing interface run. An unregistered name, or
        // a row-set or scalar handler, is skipped without error. The lookup uses CommandText
        // exactly as set, including its case.
        if (CommandInfos.TryGetValue(command.CommandText, out var registeredCommand))
        {
            if (registeredCommand is IMockDBReturnNothingCommandInfo mockDBReturnNothingCommandInfo)
            {
                // An insert handler gets every target table created empty in the store before it
                // executes, so it can add rows without checking that the table exists. Tables that
                // already exist are left as they are. The store indexer below throws when
                // OnTestInitialize has not run for this store.
                if (registeredCommand is IMockDBInsertCommandInfo insertCommand)
                {
                    var tableStore = databaseStore[command.TableStoreName];
                    foreach (var tableName in insertCommand.GetTableNames())
                    {
                        if (!tableStore.ContainsKey(tableName))
                        {
                            AddTable(command.TableStoreName, new MockDBTable(tableName));
                        }
                    }
                }

                mockDBReturnNothingCommandInfo.Execute(command);
            }
        }
    }

    /// <summary>
    /// Executes the non query.
    /// </summary>
    /// <param name="timeOutInSeconds">The time out in seconds.</param>
    public void ExecuteNonQuery(int timeOutInSeconds)
    {
        ExecuteNonQuery();
    }

    /// <summary>
    /// Executes an embedded script. The mock runs no SQL, so the script is not read: the resource
    /// name is the command text, and the return-nothing handler registered under it runs on a
    /// command of its own, which leaves this provider's command and parameters as they were.
    /// </summary>
    /// <param name="resourceName">Name of the embedded script resource.</param>
    public void ExecuteResourceScript(string resourceName)
    {
        using var scriptCommand = new MockDbCommand(this) { CommandText = resourceName };
        ExecuteNonQuery(scriptCommand);
    }

    /// <summary>
    /// Executes the reader.
    /// </summary>
    /// <returns></returns>
    public IBelridorDataReader ExecuteReader()
    {
        // A registered name whose handler is not a row-set kind also falls through to the empty
        // reader below.
        if (CommandInfos.TryGetValue(Command.CommandText, out var registeredCommand))
        {
            if (registeredCommand is IMockDBReturnRowSetCommandInfo mockDBReturnRowCommandInfo)
            {
                return new MockBelridorDataReader(mockDBReturnRowCommandInfo.Execute(Command));
            }
        }

        // No registered Command, returning empty reader instead of null.
        return new MockBelridorDataReader(null);
    }

    /// <summary>
    /// Executes the reader.
    /// </summary>
    /// <param name="timeOut">The time out.</param>
    /// <returns></returns>
    public IBelridorDataReader ExecuteReader(int timeOut)
    {
        return ExecuteReader();
    }

    /// <summary>
    /// Executes the scalar.
    /// </summary>
    /// <returns></returns>
    public object ExecuteScalar()
    {
        // Null comes back both when no handler is registered and when the handler is not a scalar
        // kind. A caller cannot tell these cases apart from a handler that returns null.
        if (CommandInfos.TryGetValue(Command.CommandText, out var registeredCommand))
        {
            if (registeredCommand is IMockDBReturnScalarCommandInfo mockDBReturnScalarCommandInfo)
            {
                return mockDBReturnScalarCommandInfo.ExecuteScalar(Command);
            }
        }

        return null;
    }
    /// <summary>
    /// Gets the data set.
    /// </summary>
    /// <param name="tableName">Name of the table.</param>
    /// <returns></returns>
    public DataSet GetDataSet(string tableName)
    {
        // A new adapter wraps the shared command for this call only and is disposed afterwards.
        // The DataAdapater property is not involved here, unlike in LoadDataTable(DataTable).
        using (MockDbDataAdapter adapter = new MockDbDataAdapter(Command))
        {
            DataSet dataSet = new DataSet();
            adapter.Fill(dataSet, tableName);
            return dataSet;
        }
    }

    /// <summary>
    /// Gets the data set.
    /// </summary>
    /// <returns></returns>
    public DataSet GetDataSet()
    {
        using (MockDbDataAdapter adapter = new MockDbDataAdapter(Command))
        {
            DataSet dataSet = new DataSet();
            adapter.Fill(dataSet);
            return dataSet;
        }
    }

    /// <summary>
    /// Gets the value of the parameter set to the stored procedure.
    /// </summary>
    /// <param name="storedProcedureParameterName">Name of the stored procedure parameter.</param>
    /// <returns></returns>
    public object GetParameterValue(string storedProcedureParameterName)
    {
        // Reads from the same shared command that Add wrote to. The result is the value set before
        // execution, or the value a handler changed during it.
        return (Command.Parameters[storedProcedureParameterName] as MockDbDataParameter).Value;
    }

    /// <summary>
    /// Loads the data table.
    /// </summary>
    /// <returns></returns>
    public DataTable LoadDataTable()
    {
        // Like GetDataSet, this fills through a throwaway adapter built on the shared command.
        using (MockDbDataAdapter adapter = new MockDbDataAdapter(Command))
        {
            DataTable dataTable = new DataTable();
            adapter.Fill(dataTable);
            return dataTable;
        }
    }

    /// <summary>
    /// Loads the data table.
    /// </summary>
    /// <param name="dataTable">The data table.</param>
    public void LoadDataTable(DataTable dataTable)
    {
        // Uses the DataAdapater property, which must be set beforehand. The adapter's own commands
        // are used here, not the shared Command.
        this.DataAdapater.Fill(dataTable);
    }

    /// <summary>
    /// Loads the data table.
    /// </summary>
    /// <param name="dataTable">The data table.</param>
    /// <param name="timeoutInSeconds">The timeout in seconds.</param>
    public void LoadDataTable(DataTable dataTable, int timeoutInSeconds)
    {
        this.DataAdapater.Fill(dataTable);
    }

    /// <summary>
    /// Loads the data table.
    /// </summary>
    /// <param name="dataTable">The data table.</param>
    /// <param name="parameters">The parameters.</param>
    public void LoadDataTable(DataTable dataTable, Dictionary<string, object> parameters)
    {
        foreach (var kvp in parameters)
        {
            MockDbDataParameter mockDbDataParameter;

            // A null dictionary value becomes DBNull.Value, the ADO.NET representation of a
            // database null. Each parameter is appended to the adapter's select command and stays
            // there after Fill, so later fills through DataAdapater see it too.
            if (kvp.Value == null)
            {
                mockDbDataParameter = new MockDbDataParameter(kvp.Key, DBNull.Value);
            }
            else
            {
                mockDbDataParameter = new MockDbDataParameter(kvp.Key, kvp.Value);
            }
            
            this.DataAdapater.SelectCommand.Parameters.Add(mockDbDataParameter);
        }

        this.DataAdapater.Fill(dataTable);
    }

    /// <summary>
    /// Saves the data table.
    /// </summary>
    /// <param name="dataTable">The data table.</param>
    public void SaveDataTable(DataTable dataTable)
    {
        // Update goes through the adapter's insert, update and delete commands.
        // SetDataAdapterCommand attaches column-bound parameters to those commands.
        this.DataAdapater.Update(dataTable);
    }

    /// <summary>
    /// Sets the command text.
    /// </summary>
    /// <param name="commandText">The command text.</param>
    public void SetCommandText(string commandText)
    {
        // This text is the key every execute method looks up in CommandInfos, so it must equal the
        // registered stored procedure name exactly.
        Command.CommandText = commandText;
    }

    /// <summary>
    /// Sets the type of the command.
    /// </summary>
    /// <param name="commandType">Type of the command.</param>
    public void SetCommandType(CommandType commandType)
    {
        Command.CommandType = commandType;
    }

    /// <summary>
    /// Sets the value of the parameter set to the stored procedure.
    /// </summary>
    /// <param name="storedProcedureParameterName">Name of the stored procedure parameter.</param>
    /// <param name="parameterValue">The parameter value.</param>
    public void SetParameterValue(string storedProcedureParameterName, DateTime parameterValue)
    {
        (Command.Parameters[storedProcedureParameterName] as MockDbDataParameter).Value = parameterValue;
    }

    /// <summary>
    /// Sets the value of the parameter set to the stored procedure.
    /// </summary>
    /// <param name="storedProcedureParameterName">Name of the stored procedure parameter.</param>
    /// <param name="parameterValue">The parameter value.</param>
    public void SetParameterValue(string storedProcedureParameterName, uint parameterValue)
    {
        (Command.Parameters[storedProcedureParameterName] as MockDbDataParameter).Value = parameterValue;
    }

    /// <summary>
    /// Sets the value of the parameter set to the stored procedure.
    /// </summary>
    /// <param name="storedProcedureParameterName">Name of the stored procedure parameter.</param>
    /// <param name="parameterValue">The parameter value.</param>
    public void SetParameterValue(string storedProcedureParameterName, long parameterValue)
    {
        (Command.Parameters[storedProcedureParameterName] as MockDbDataParameter).Value = parameterValue;
    }

    /// <summary>
    /// Disposes all the resources mantained by the storage.
    /// </summary>
    /// <param name="disposing">if set to <c>true</c> [disposing].</param>
    protected virtual void Dispose(bool disposing)
    {
        // disposedValue makes repeated calls do nothing. The static stores are not touched, so
        // this provider's tables remain until OnTestCleanup.
        if (!disposedValue)
        {
            if (disposing)
            {
                if (this.Connection != null)
                {
                    this.Connection.Dispose();
                }
                if (mockDbCommand != null)
                {
                    mockDbCommand.Dispose();
                }
            }

            disposedValue = true;
        }
    }

    /// <summary>
    /// Sets the data adapter command.
    /// </summary>
    /// <param name="dataColumn">The data column.</param>
    /// <param name="storedProcedureParameterName">Name of the stored procedure parameter.</param>
    /// <param name="dataSetCommandTypesToBeAddedTo">The data set command types to be added to.</param>
    /// <param name="dbType">Type of the database parameterSql parameter type</param>
    /// <param name="dbSize">The dbSize of the parameter.</param>
    private void SetDataAdapterCommand(DataColumn dataColumn, string storedProcedureParameterName, DataSetCommandTypes dataSetCommandTypesToBeAddedTo, SqlDbType dbType, int dbSize)
    {
        // DataSetCommandTypes is treated as flags. Every enum value that shares a bit with the
        // requested set gets its own new parameter object, so one column can be bound on several
        // adapter commands at once. For example, requesting Insert together with Update adds two
        // separate parameters. When the UpdateDeleteInsert value matches, its case adds nothing.
        foreach (DataSetCommandTypes commandType in Enum.GetValues(typeof(DataSetCommandTypes)))
        {
            if ((commandType & dataSetCommandTypesToBeAddedTo) > 0)
            {
                MockDbDataParameter parameter;
                // Size 0 means no size was chosen. Any other value, including -1 from an unlimited
                // string column, takes the sized constructor.
                if (dbSize == 0)
                {
                    parameter = new MockDbDataParameter(storedProcedureParameterName, dbType.ToDbType());
                }
                else
                {
                    parameter = new MockDbDataParameter(storedProcedureParameterName, dbType.ToDbType(), dbSize);
                }
                // SourceColumn names the DataRow column the parameter is bound to, as ADO.NET
                // adapters use it during Update.
                parameter.SourceColumn = dataColumn.ColumnName;

                switch (commandType)
                {
                    case DataSetCommandTypes.UpdateDeleteInsert:
                        break;
                    case DataSetCommandTypes.Delete:
                        // DataAdapater and the command chosen here must already exist. The
                        // parameter is added directly to that command's collection.
                        this.DataAdapater.DeleteCommand.Parameters.Add(parameter);
                        break;
                    case DataSetCommandTypes.Insert:
                        this.DataAdapater.InsertCommand.Parameters.Add(parameter);
                        break;
                    case DataSetCommandTypes.Select:
                        this.DataAdapater.SelectCommand.Parameters.Add(parameter);
                        break;
                    case DataSetCommandTypes.Update:
                        this.DataAdapater.UpdateCommand.Parameters.Add(parameter);
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
