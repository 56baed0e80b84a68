/*
 * One database command and its parameters: set the command text (a stored procedure name unless
 * SetCommandType says otherwise), add the parameters by name, then execute it for a reader, a
 * scalar or nothing. The DataSet members fill and save a DataTable through the delete, insert,
 * select and update commands a DataSet provider was made with; AddColumnToDataSetCommands binds a
 * column to a parameter of the commands named by the flags.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.PCDesigner.DatabaseAccessServices
{
    public interface IDBProvider : IDisposable
    {
        int CommandTimeout { get; set; }

        void SetCommandText(string commandText);
        void SetCommandType(CommandType commandType);

        void Add(string storedProcedureParameterName, bool parameterValue);
        void Add(string storedProcedureParameterName, bool? parameterValue);
        void Add(string storedProcedureParameterName, byte parameterValue);
        void Add(string storedProcedureParameterName, ushort? parameterValue);
        void Add(string storedProcedureParameterName, uint? parameterValue);
        void Add(string storedProcedureParameterName, int? parameterValue);
        void Add(string storedProcedureParameterName, ulong? parameterValue);
        void Add(string storedProcedureParameterName, long? parameterValue);
        void Add(string storedProcedureParameterName, string parameterValue);
        void Add(string storedProcedureParameterName, Guid parameterValue);
        void Add(string storedProcedureParameterName, Guid? parameterValue);
        void Add(string storedProcedureParameterName, DateTime parameterValue);
        void Add(string storedProcedureParameterName, DateTime? parameterValue);
        void Add(string storedProcedureParameterName, byte[] parameterValue);
        void Add(string storedProcedureParameterName, Image parameterValue);
        void Add(string storedProcedureParameterName, DataTable table);
        void AddDouble(string storedProcedureParameterName, double parameterValue);
        void AddDouble(string storedProcedureParameterName, double? parameterValue);
        void AddWithValue(string parameterName, object value);
        void ClearParameters();

        object GetParameterValue(string storedProcedureParameterName);
        void SetParameterValue(string storedProcedureParameterName, DateTime parameterValue);
        void SetParameterValue(string storedProcedureParameterName, uint parameterValue);
        void SetParameterValue(string storedProcedureParameterName, long parameterValue);

        IDbConnection CreateConnection(string connectionString);
        IDbTransaction BeginTransaction();

        IBelridorDataReader ExecuteReader();
        IBelridorDataReader ExecuteReader(int commandTimeOut);

        /// <summary>
        /// Closes the reader the last ExecuteReader opened, so that the command can run again; a
        /// provider that keeps no reader open has nothing to close.
        /// </summary>
        void CloseDataReader()
        {
        }

        void ExecuteNonQuery();
        void ExecuteNonQuery(int timeOutInSeconds);
        void ExecuteResourceScript(string resourceName);
        object ExecuteScalar();
        int ExecuteInt32Scalar();
        long ExecuteInt64Scalar();
        DateTime ExecuteDateTimeScalar();

        DataSet GetDataSet();
        DataSet GetDataSet(string tableName);
        DataTable LoadDataTable();
        void LoadDataTable(DataTable dataTable);
        void LoadDataTable(DataTable dataTable, int timeoutInSeconds);
        void LoadDataTable(DataTable dataTable, Dictionary<string, object> parameters);
        void SaveDataTable(DataTable dataTable);
        void AddColumnToDataSetCommands(DataColumn dataColumn, string storedProcedureParameterName, DataSetCommandTypes dataSetCommandTypesToBeAddedTo);
        void AddColumnToDataSetCommands(DataColumn dataColumn, DbType dataColumnDataType, string storedProcedureParameterName, DataSetCommandTypes dataSetCommandTypesToBeAddedTo);
    }
}
