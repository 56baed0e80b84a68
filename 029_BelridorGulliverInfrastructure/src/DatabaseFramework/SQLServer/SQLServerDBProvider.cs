/*
 * The SQL Server implementation of IDBProvider that DataAccessManager hands out; the first commit
 * names it there and in SQLServerDataReader but holds no declaration. One provider is one command:
 * a stored procedure (or SQL text) on one connection string, its parameters added by name, then run
 * for a reader, a scalar or nothing. A provider made with four procedure names is a DataSet provider
 * that fills and saves a DataTable through a SqlDataAdapter. While a GlobalTransaction is active on
 * the thread, the command runs on that transaction's connection for its connection string;
 * otherwise the provider opens its own connection and closes it on Dispose. When opening fails, a
 * provider made with repairInstance repairs the LocalDB instance once and retries, and one made with
 * an alternate-connection-string function retries once on the string it returns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Data.SqlClient;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer
{
    /// <summary>
    /// Each instance holds one SqlCommand and at most one connection of its own. Before every
    /// execution, Attach decides whether the command runs on a shared global-transaction connection
    /// or on that own connection. Callers build a provider with a factory, add parameters by name,
    /// execute, and then dispose it.
    /// </summary>
    public class SQLServerDBProvider : IDBProvider
    {
        /// <summary>
        /// Shared by every provider in the process and changed only through Interlocked. It counts
        /// only the connections that Attach opened for a provider, never those borrowed from a
        /// global transaction.
        /// </summary>
        private static int numberOfCurrentlyOpenConnections;

        /// <summary>
        /// Serves two purposes: it is the string the own connection is opened with, and it is the
        /// key under which GlobalTransaction.Enlist finds or creates a shared connection.
        /// </summary>
        private readonly string connectionString;
        /// <summary>
        /// Read only in the catch filter of Open, together with alternateConnectionString.
        /// </summary>
        private readonly bool repairInstance;
        private readonly Func<string, string> alternateConnectionString;
        /// <summary>
        /// The single command every Execute method runs; in a DataSet provider it is also the
        /// adapter's SelectCommand, so parameters added through Add reach the select procedure
        /// only.
        /// </summary>
        private readonly SqlCommand command;
        /// <summary>
        /// Null for single-command providers; Adapter then builds a temporary adapter around the
        /// command, and AddColumnParameter refuses to run.
        /// </summary>
        private readonly SqlDataAdapter dataAdapter;
        /// <summary>
        /// Opened lazily by the first Attach outside a global transaction, reused by every later
        /// execution, and released and counted down only by Dispose.
        /// </summary>
        private SqlConnection ownConnection;
        /// <summary>
        /// The last reader from ExecuteReaderInternal, kept so that CloseDataReader and Dispose can
        /// close it.
        /// </summary>
        private SqlDataReader openReader;

        /// <summary>
        /// The command gets no connection here, only its text and type. The text may be null, as in
        /// NewProjectProvider(CommandType), in which case SetCommandText must supply it before any
        /// execution.
        /// </summary>
        private SQLServerDBProvider(string commandText, string connectionString, CommandType commandType, bool repairInstance, Func<string, string> alternateConnectionString)
        {
            this.connectionString = connectionString;
            this.repairInstance = repairInstance;
            this.alternateConnectionString = alternateConnectionString;
            this.command = new SqlCommand(commandText) { CommandType = commandType };
        }

        /// <summary>
        /// The select procedure becomes this.command. A null delete, insert or update name leaves
        /// that adapter command null, and the alternate-connection-string function is always null
        /// for this kind of provider.
        /// </summary>
        private SQLServerDBProvider(string delete, string insert, string select, string update, string connectionString, bool repairInstance)
            : this(select, connectionString, CommandType.StoredProcedure, repairInstance, null)
        {
            this.dataAdapter = new SqlDataAdapter
            {
                SelectCommand = this.command,
                DeleteCommand = delete == null ? null : new SqlCommand(delete) { CommandType = CommandType.StoredProcedure },
                InsertCommand = insert == null ? null : new SqlCommand(insert) { CommandType = CommandType.StoredProcedure },
                UpdateCommand = update == null ? null : new SqlCommand(update) { CommandType = CommandType.StoredProcedure },
            };
        }

        #region Static members

        /// <summary>Gets the number of connections the providers hold open now.</summary>
        public static int NumberOfCurrentlyOpenConnections => numberOfCurrentlyOpenConnections;

        /// <summary>Gets a value indicating whether the project database server answers.</summary>
        public static bool IsServerAvailable => CheckConnectionWithoutDBName(GulliverConfiguration.Instance.CommonProjectConnectionString);

        /// <summary>
        /// Any SqlException, InvalidOperationException or ArgumentException, for example from a
        /// malformed string, yields false; every other exception type propagates to the caller.
        /// </summary>
        public static bool CheckConnectionWithoutDBName(string connectionString)
        {
            try
            {
                // The database and attached file are stripped first, so that only the server is
                // tested and a missing database file cannot turn a reachable server into false.
                using var connection = new SqlConnection(SQLServerHelper.GetDBConnectionStringWithoutDBName(connectionString));
                connection.Open();
                return true;
            }
            catch (Exception ex) when (ex is SqlException || ex is InvalidOperationException || ex is ArgumentException)
            {
                return false;
            }
        }

        public static IDBProvider NewGlobalReferenceDataProvider(string storedProcedure)
            => NewGlobalReferenceDataProvider(storedProcedure, CommandType.StoredProcedure);

        /// <summary>
        /// The global reference data string never triggers a LocalDB repair or an alternate-string
        /// retry, because both fallbacks are off.
        /// </summary>
        public static IDBProvider NewGlobalReferenceDataProvider(string commandText, CommandType commandType)
            => new SQLServerDBProvider(commandText, GulliverConfiguration.Instance.CommonGlobalReferenceDataSQLConnectionString, commandType, false, null);

        public static IDBProvider NewProjectProvider(string storedProcedure)
            => new SQLServerDBProvider(storedProcedure, GulliverCoreConfiguration.Instance.ActualProjectConnectionString, CommandType.StoredProcedure, false, null);

        /// <summary>
        /// Creates a provider with no command text, which SetCommandText has to fill in before the
        /// provider is executed.
        /// </summary>
        public static IDBProvider NewProjectProvider(CommandType commandType)
            => new SQLServerDBProvider(null, GulliverCoreConfiguration.Instance.ActualProjectConnectionString, commandType, false, null);

        public static IDBProvider NewRuntimeProjectProvider(string storedProcedure)
            => new SQLServerDBProvider(storedProcedure, GulliverConfiguration.Instance.RuntimeProjectConnectionString, CommandType.StoredProcedure, false, null);

        public static IDBProvider NewUserProvider(string storedProcedure)
            => new SQLServerDBProvider(storedProcedure, GulliverConfiguration.Instance.ActualUserConnectionString, CommandType.StoredProcedure, false, null);

        /// <summary>
        /// With repairInstance set, a SqlException on opening repairs the LocalDB instance named in
        /// the model info string once and then retries.
        /// </summary>
        public static IDBProvider NewModelInfoProvider(string storedProcedure, bool repairInstance)
            => new SQLServerDBProvider(storedProcedure, GulliverCoreConfiguration.Instance.CommonModelInfoConnectionString, CommandType.StoredProcedure, repairInstance, null);

        public static IDBProvider NewReferenceInfoProvider(string storedProcedure, bool repairInstance)
            => new SQLServerDBProvider(storedProcedure, GulliverCoreConfiguration.Instance.CommonReferenceInfoConnectionString, CommandType.StoredProcedure, repairInstance, null);

        /// <summary>
        /// Runs raw SQL text rather than a stored procedure; parameters are still added by name
        /// through the Add methods.
        /// </summary>
        public static IDBProvider NewReferenceInfoSQLTextProvider(string sqlText)
            => new SQLServerDBProvider(sqlText, GulliverCoreConfiguration.Instance.CommonReferenceInfoConnectionString, CommandType.Text, false, null);

        public static IDBProvider NewModelInfoSQlTextProvider(string sqlText)
            => new SQLServerDBProvider(sqlText, GulliverCoreConfiguration.Instance.CommonModelInfoConnectionString, CommandType.Text, false, null);

        public static IDBProvider NewProvider(string storedProcedure, string connectionString, bool repairInstance)
            => new SQLServerDBProvider(storedProcedure, connectionString, CommandType.StoredProcedure, repairInstance, null);

        /// <summary>
        /// The function receives the failed connection string and returns the one that the single
        /// retry uses.
        /// </summary>
        public static IDBProvider NewProvider(string storedProcedure, string connectionString, Func<string, string> alternateConnectionString)
            => new SQLServerDBProvider(storedProcedure, connectionString, CommandType.StoredProcedure, false, alternateConnectionString);

        /// <summary>
        /// When both fallbacks are given, Open uses only the alternate string and never repairs.
        /// </summary>
        public static IDBProvider NewProvider(string commandText, string connectionString, CommandType commandType, bool repairInstance, Func<string, string> alternateConnectionString)
            => new SQLServerDBProvider(commandText, connectionString, commandType, repairInstance, alternateConnectionString);

        public static IDBProvider NewProjectDataSetProvider(string delete, string insert, string select, string update)
            => new SQLServerDBProvider(delete, insert, select, update, GulliverCoreConfiguration.Instance.ActualProjectConnectionString, false);

        /// <summary>
        /// A project DataSet provider whose SaveDataTable runs in one transaction of its own when no
        /// global transaction is active.
        /// </summary>
        public static IDBProvider NewProjectDataSetProviderWithTransaction(string delete, string insert, string select, string update)
            => new SQLServerDBProvider(delete, insert, select, update, GulliverCoreConfiguration.Instance.ActualProjectConnectionString, false) { saveInTransaction = true };

        /// <summary>
        /// With only a select procedure, SaveDataTable has no delete, insert or update commands,
        /// and AddColumnToDataSetCommands can bind only to Select.
        /// </summary>
        public static IDBProvider NewModelInfoDataSetProvider(string select)
            => new SQLServerDBProvider(null, null, select, null, GulliverCoreConfiguration.Instance.CommonModelInfoConnectionString, false);

        public static IDBProvider NewDataSetProvider(string delete, string insert, string select, string update, string connectionString, bool repairInstance)
            => new SQLServerDBProvider(delete, insert, select, update, connectionString, repairInstance);

        #endregion

        /// <summary>
        /// Set only by NewProjectDataSetProviderWithTransaction through its object initializer, and
        /// read only by SaveDataTable.
        /// </summary>
        private bool saveInTransaction;

        /// <summary>
        /// Applies to the main command; Adapter copies it to the delete, insert and update
        /// commands, and ExecuteResourceScript copies it to each script piece.
        /// </summary>
        public int CommandTimeout
        {
            get => this.command.CommandTimeout;
            set => this.command.CommandTimeout = value;
        }

        /// <summary>
        /// Reuses the same command, so parameters added earlier stay attached unless
        /// ClearParameters is called.
        /// </summary>
        public void SetCommandText(string commandText) => this.command.CommandText = commandText;

        public void SetCommandType(CommandType commandType) => this.command.CommandType = commandType;

        #region Parameters

        private void AddValue(string name, SqlDbType type, object value)
            => this.command.Parameters.Add(new SqlParameter(name, type) { Value = value ?? DBNull.Value });

        public void Add(string storedProcedureParameterName, bool parameterValue) => this.AddValue(storedProcedureParameterName, SqlDbType.Bit, parameterValue);
        public void Add(string storedProcedureParameterName, bool? parameterValue) => this.AddValue(storedProcedureParameterName, SqlDbType.Bit, parameterValue);
        public void Add(string storedProcedureParameterName, byte parameterValue) => this.AddValue(storedProcedureParameterName, SqlDbType.TinyInt, parameterValue);
        // Unsigned values are stored through DBTypeConversion, which keeps their bits in the signed
        // column type that its GetUInt*FromDatabase readers turn back.
        public void Add(string storedProcedureParameterName, ushort? parameterValue) => this.AddValue(storedProcedureParameterName, SqlDbType.Int, DBTypeConversion.ConvertBusinessObjectDataTypeToDBDataType(parameterValue));
        /// <summary>
        /// As with ushort, the value goes through DBTypeConversion before it is sent, so it is not
        /// the raw uint.
        /// </summary>
        public void Add(string storedProcedureParameterName, uint? parameterValue) => this.AddValue(storedProcedureParameterName, SqlDbType.Int, DBTypeConversion.ConvertBusinessObjectDataTypeToDBDataType(parameterValue));
        public void Add(string storedProcedureParameterName, int? parameterValue) => this.AddValue(storedProcedureParameterName, SqlDbType.Int, parameterValue);
        public void Add(string storedProcedureParameterName, ulong? parameterValue) => this.AddValue(storedProcedureParameterName, SqlDbType.BigInt, DBTypeConversion.ConvertBusinessObjectDataTypeToDBDataType(parameterValue));
        public void Add(string storedProcedureParameterName, long? parameterValue) => this.AddValue(storedProcedureParameterName, SqlDbType.BigInt, parameterValue);
        public void Add(string storedProcedureParameterName, string parameterValue) => this.AddValue(storedProcedureParameterName, SqlDbType.NVarChar, parameterValue);
        public void Add(string storedProcedureParameterName, Guid parameterValue) => this.AddValue(storedProcedureParameterName, SqlDbType.UniqueIdentifier, parameterValue);
        public void Add(string storedProcedureParameterName, Guid? parameterValue) => this.AddValue(storedProcedureParameterName, SqlDbType.UniqueIdentifier, parameterValue);
        /// <summary>
        /// DateTime2 is used instead of DateTime so that the full range and precision of .NET
        /// DateTime reach the server unrounded.
        /// </summary>
        public void Add(string storedProcedureParameterName, DateTime parameterValue) => this.AddValue(storedProcedureParameterName, SqlDbType.DateTime2, parameterValue);
        public void Add(string storedProcedureParameterName, DateTime? parameterValue) => this.AddValue(storedProcedureParameterName, SqlDbType.DateTime2, parameterValue);
        public void Add(string storedProcedureParameterName, byte[] parameterValue) => this.AddValue(storedProcedureParameterName, SqlDbType.VarBinary, parameterValue);

        /// <summary>
        /// A non-null image is saved as PNG bytes, while a null image leaves bytes null, which
        /// AddValue sends as NULL.
        /// </summary>
        public void Add(string storedProcedureParameterName, Image parameterValue)
        {
            byte[] bytes = null;
            if (parameterValue != null)
            {
                using var stream = new MemoryStream();
                parameterValue.Save(stream, ImageFormat.Png);
                bytes = stream.ToArray();
            }

            this.AddValue(storedProcedureParameterName, SqlDbType.VarBinary, bytes);
        }

        /// <summary>
        /// A Structured parameter passes the table as a table-valued parameter; unlike AddValue,
        /// there is no DBNull substitution here.
        /// </summary>
        public void Add(string storedProcedureParameterName, DataTable table)
            => this.command.Parameters.Add(new SqlParameter(storedProcedureParameterName, SqlDbType.Structured) { Value = table });

        /// <summary>
        /// SqlDbType.Float is SQL Server's 8-byte float, which matches a .NET double.
        /// </summary>
        public void AddDouble(string storedProcedureParameterName, double parameterValue) => this.AddValue(storedProcedureParameterName, SqlDbType.Float, parameterValue);
        public void AddDouble(string storedProcedureParameterName, double? parameterValue) => this.AddValue(storedProcedureParameterName, SqlDbType.Float, parameterValue);

        /// <summary>
        /// The SQL type is inferred from the runtime type of the value, and null is sent as NULL.
        /// </summary>
        public void AddWithValue(string parameterName, object value) => this.command.Parameters.AddWithValue(parameterName, value ?? DBNull.Value);

        public void ClearParameters() => this.command.Parameters.Clear();

        /// <summary>
        /// The parameter must have been added earlier; the collection indexer throws for an unknown
        /// name.
        /// </summary>
        public object GetParameterValue(string storedProcedureParameterName) => this.command.Parameters[storedProcedureParameterName].Value;

        public void SetParameterValue(string storedProcedureParameterName, DateTime parameterValue) => this.command.Parameters[storedProcedureParameterName].Value = parameterValue;
        /// <summary>
        /// Converted the same way as the uint? overload of Add, so both paths store the same form.
        /// </summary>
        public void SetParameterValue(string storedProcedureParameterName, uint parameterValue) => this.command.Parameters[storedProcedureParameterName].Value = DBTypeConversion.ConvertBusinessObjectDataTypeToDBDataType(parameterValue);
        public void SetParameterValue(string storedProcedureParameterName, long parameterValue) => this.command.Parameters[storedProcedureParameterName].Value = parameterValue;

        #endregion

        #region Connections

        /// <summary>
        /// Returns a new connection that is not opened, not counted and not tracked by the
        /// provider; the caller owns it.
        /// </summary>
        public IDbConnection CreateConnection(string connectionString) => new SqlConnection(connectionString);

        /// <summary>
        /// Attach runs first so that the command has an open connection. If Attach already put a
        /// global transaction on the command, that transaction is returned instead of beginning a
        /// nested one.
        /// </summary>
        public IDbTransaction BeginTransaction()
        {
            this.Attach(this.command);
            return this.command.Transaction ?? (this.command.Transaction = this.command.Connection.BeginTransaction());
        }

        /// <summary>
        /// Puts the command on the global transaction's connection, or on this provider's own open
        /// connection.
        /// </summary>
        private void Attach(SqlCommand sqlCommand)
        {
            // Current is per thread, so a provider used on another thread does not join the
            // transaction.
            GlobalTransaction globalTransaction = GlobalTransaction.Current;
            if (globalTransaction != null)
            {
                // The global transaction owns this connection, so it is neither counted nor
                // disposed by this provider.
                var (connection, transaction) = globalTransaction.Enlist(this.connectionString);
                sqlCommand.Connection = connection;
                sqlCommand.Transaction = transaction;
                return;
            }

            // Only the first attach opens a connection. The counter goes up only after Open
            // succeeds, so an Open that throws leaves the count unchanged.
            if (this.ownConnection == null)
            {
                this.ownConnection = this.Open(this.connectionString);
                Interlocked.Increment(ref numberOfCurrentlyOpenConnections);
            }

            sqlCommand.Connection = this.ownConnection;
            // Secondary commands, such as adapter commands and script pieces, join whatever
            // transaction BeginTransaction started on the main command; the main command keeps its
            // own transaction.
            if (sqlCommand != this.command)
            {
                sqlCommand.Transaction = this.command.Transaction;
            }
        }

        /// <summary>
        /// Only a SqlException is caught, and only when a fallback is configured; otherwise the
        /// first failure propagates. The retry happens once, so a second failure propagates as
        /// well.
        /// </summary>
        private SqlConnection Open(string connectionString)
        {
            var connection = new SqlConnection(connectionString);
            try
            {
                connection.Open();
                return connection;
            }
            catch (SqlException) when (this.repairInstance || this.alternateConnectionString != null)
            {
                // The failed connection is disposed before a new one is built for the retry.
                connection.Dispose();
                string retryConnectionString = connectionString;
                if (this.alternateConnectionString != null)
                {
                    retryConnectionString = this.alternateConnectionString(connectionString);
                }
                else
                {
                    // The instance name is read from the connection string, and the retry then
                    // uses that same string unchanged.
                    DatabaseRepairer.RepairInstance(DatabaseRepairer.GetInstanceNameFromLocalDbConnectionString(connectionString));
                }

                connection = new SqlConnection(retryConnectionString);
                connection.Open();
                return connection;
            }
        }

        #endregion

        #region Execution

        /// <summary>
        /// The raw reader is wrapped together with the command text and this provider, so the
        /// wrapper can reach the provider again.
        /// </summary>
        public IBelridorDataReader ExecuteReader()
        {
            return new SQLServerDataReader(this.ExecuteReaderInternal(), this.command.CommandText, this);
        }

        public IBelridorDataReader ExecuteReader(int commandTimeOut)
        {
            // The timeout stays on the command, so later executions of this provider use it too.
            this.command.CommandTimeout = commandTimeOut;
            return this.ExecuteReader();
        }

        /// <summary>
        /// Runs the command for a reader; SQLServerDataReader calls it again to retry after a deadlock.
        /// </summary>
        internal IDataReader ExecuteReaderInternal()
        {
            this.Attach(this.command);
            // Recorded so that CloseDataReader and Dispose can close it later.
            this.openReader = this.command.ExecuteReader();
            return this.openReader;
        }

        public void CloseDataReader()
        {
            // When no reader is open this does nothing, and afterwards openReader is null again.
            this.openReader?.Close();
            this.openReader = null;
        }

        public void ExecuteNonQuery()
        {
            this.Attach(this.command);
            this.command.ExecuteNonQuery();
        }

        public void ExecuteNonQuery(int timeOutInSeconds)
        {
            // As with ExecuteReader(int), the new timeout remains for later calls.
            this.command.CommandTimeout = timeOutInSeconds;
            this.ExecuteNonQuery();
        }

        /// <summary>
        /// Runs an SQL script embedded in this assembly as SQL text on this provider's connection, one
        /// piece at a time between script delimiters, as the conversion scripts are cut.
        /// </summary>
        public void ExecuteResourceScript(string resourceName)
        {
            string script;
            // GetManifestResourceStream returns null for an unknown name, and the StreamReader
            // constructor rejects a null stream.
            using (var reader = new StreamReader(typeof(SQLServerDBProvider).Assembly.GetManifestResourceStream(resourceName)))
            {
                script = reader.ReadToEnd();
            }

            foreach (string piece in script.Split("/** Script Delimiter **/", StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                // Each piece is a new text command without the main command's parameters. Attach
                // gives it the same connection and transaction, and it is disposed after it runs.
                using var pieceCommand = new SqlCommand(piece) { CommandTimeout = this.command.CommandTimeout };
                this.Attach(pieceCommand);
                pieceCommand.ExecuteNonQuery();
            }
        }

        public object ExecuteScalar()
        {
            this.Attach(this.command);
            // ExecuteScalar returns the first column of the first row, null when there are no
            // rows, and DBNull.Value for a NULL cell.
            return this.command.ExecuteScalar();
        }

        /// <summary>
        /// Convert.ToInt32 turns a null result (no rows) into 0 but throws InvalidCastException for
        /// DBNull.Value; the Int64 and DateTime variants behave the same way.
        /// </summary>
        public int ExecuteInt32Scalar() => Convert.ToInt32(this.ExecuteScalar());

        public long ExecuteInt64Scalar() => Convert.ToInt64(this.ExecuteScalar());

        public DateTime ExecuteDateTimeScalar() => Convert.ToDateTime(this.ExecuteScalar());

        #endregion

        #region DataSet

        private SqlDataAdapter Adapter()
        {
            // A single-command provider gets a new adapter around its command on every call; that
            // adapter is neither stored nor disposed.
            SqlDataAdapter adapter = this.dataAdapter ?? new SqlDataAdapter(this.command);
            // The main command is attached first, so Attach can copy its transaction onto the
            // other adapter commands.
            this.Attach(this.command);
            foreach (SqlCommand other in new[] { adapter.DeleteCommand, adapter.InsertCommand, adapter.UpdateCommand })
            {
                if (other != null)
                {
                    this.Attach(other);
                    other.CommandTimeout = this.command.CommandTimeout;
                }
            }

            return adapter;
        }

        public DataSet GetDataSet()
        {
            var dataSet = new DataSet();
            // Fill finds the connection already open from Attach and leaves it open for later
            // calls.
            this.Adapter().Fill(dataSet);
            return dataSet;
        }

        public DataSet GetDataSet(string tableName)
        {
            var dataSet = new DataSet();
            this.Adapter().Fill(dataSet, tableName);
            return dataSet;
        }

        public DataTable LoadDataTable()
        {
            var dataTable = new DataTable();
            this.LoadDataTable(dataTable);
            return dataTable;
        }

        /// <summary>
        /// Fill adds rows to the table that is passed in without clearing it first.
        /// </summary>
        public void LoadDataTable(DataTable dataTable) => this.Adapter().Fill(dataTable);

        public void LoadDataTable(DataTable dataTable, int timeoutInSeconds)
        {
            this.command.CommandTimeout = timeoutInSeconds;
            this.LoadDataTable(dataTable);
        }

        /// <summary>
        /// The dictionary's entries are appended to the command's existing parameters and are not
        /// removed after the load.
        /// </summary>
        public void LoadDataTable(DataTable dataTable, Dictionary<string, object> parameters)
        {
            foreach (var parameter in parameters)
            {
                this.AddWithValue(parameter.Key, parameter.Value);
            }

            this.LoadDataTable(dataTable);
        }

        /// <summary>
        /// Update picks the delete, insert or update command by each row's state; a changed row
        /// whose command is null makes Update throw.
        /// </summary>
        public void SaveDataTable(DataTable dataTable)
        {
            SqlDataAdapter adapter = this.Adapter();
            // When a global transaction is current, Adapter has already put its transaction on
            // every command, so no separate transaction is begun here.
            if (this.saveInTransaction && GlobalTransaction.Current == null)
            {
                using SqlTransaction transaction = this.ownConnection.BeginTransaction();
                // SelectCommand is included because a command on the connection must carry the
                // connection's pending transaction to run.
                foreach (SqlCommand sqlCommand in new[] { adapter.SelectCommand, adapter.DeleteCommand, adapter.InsertCommand, adapter.UpdateCommand })
                {
                    if (sqlCommand != null)
                    {
                        sqlCommand.Transaction = transaction;
                    }
                }

                // If Update throws, Commit is never reached and disposing the transaction rolls
                // back every row already sent.
                adapter.Update(dataTable);
                transaction.Commit();
                return;
            }

            adapter.Update(dataTable);
        }

        /// <summary>
        /// With no DbType given, the type is inferred from each row's value.
        /// </summary>
        public void AddColumnToDataSetCommands(DataColumn dataColumn, string storedProcedureParameterName, DataSetCommandTypes dataSetCommandTypesToBeAddedTo)
        {
            // The parameter's type is taken from the column's values when the adapter runs.
            this.AddColumnParameter(() => new SqlParameter { ParameterName = storedProcedureParameterName, SourceColumn = dataColumn.ColumnName }, dataSetCommandTypesToBeAddedTo);
        }

        public void AddColumnToDataSetCommands(DataColumn dataColumn, DbType dataColumnDataType, string storedProcedureParameterName, DataSetCommandTypes dataSetCommandTypesToBeAddedTo)
        {
            this.AddColumnParameter(() => new SqlParameter { ParameterName = storedProcedureParameterName, DbType = dataColumnDataType, SourceColumn = dataColumn.ColumnName }, dataSetCommandTypesToBeAddedTo);
        }

        /// <summary>
        /// A factory is used because one SqlParameter can belong to only one collection, so each
        /// command needs its own new instance.
        /// </summary>
        private void AddColumnParameter(Func<SqlParameter> newParameter, DataSetCommandTypes dataSetCommandTypesToBeAddedTo)
        {
            SqlDataAdapter adapter = this.dataAdapter ?? throw new InvalidOperationException("Columns are bound only on a DataSet provider.");
            var commands = new (DataSetCommandTypes Type, SqlCommand Command)[]
            {
                (DataSetCommandTypes.Delete, adapter.DeleteCommand),
                (DataSetCommandTypes.Insert, adapter.InsertCommand),
                (DataSetCommandTypes.Select, adapter.SelectCommand),
                (DataSetCommandTypes.Update, adapter.UpdateCommand),
            };
            foreach (var (type, sqlCommand) in commands)
            {
                // The flags are tested one at a time. For example, Insert | Update adds two
                // separate parameters, one to the insert command and one to the update command.
                if (sqlCommand != null && dataSetCommandTypesToBeAddedTo.HasFlag(type))
                {
                    sqlCommand.Parameters.Add(newParameter());
                }
            }
        }

        #endregion

        /// <summary>
        /// The reader is closed before the connection. The counter goes down only when this
        /// provider opened its own connection, and since ownConnection is then set to null, a
        /// second Dispose cannot count it down again.
        /// </summary>
        public void Dispose()
        {
            this.CloseDataReader();
            this.command.Dispose();
            this.dataAdapter?.Dispose();
            if (this.ownConnection != null)
            {
                this.ownConnection.Dispose();
                this.ownConnection = null;
                Interlocked.Decrement(ref numberOfCurrentlyOpenConnections);
            }
        }
    }
}
