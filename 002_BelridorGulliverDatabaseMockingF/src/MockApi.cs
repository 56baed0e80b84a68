/*
 * Declares the contracts of the mock database: tables hold rows, rows hold named fields, and
 * command infos describe how a mock command is resolved against them. A command info carries a
 * stored procedure or table name plus parameter infos, each pairing a command parameter name with
 * a column. Each kind of info picks its outcome through one of three execution interfaces: nothing
 * for insert, update and delete, a row set, or a scalar. Select, update and delete infos choose
 * their rows through a FilterFunc that receives both the info and the command, while free-form
 * infos hand the whole job to an ExecuteFunc that receives only the command. The provider,
 * connection and command each expose a TableStoreName string.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using System.Collections.Concurrent;
using System.Data;
using System.Data.SqlTypes;
using System.Drawing.Imaging;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.PCDesigner.DatabaseAccessServices;


namespace Belridor.Gulliver.DatabaseMockingFramework
{
    #region IMockDBCommandInfo Interface
    /// <summary>
    /// This interface is used by the mock db tool to represent the information needed to execute an
    /// sql command or stored procedure.
    /// </summary>
    public interface IMockDBCommandInfo : ICloneable
    {
        /// <summary>
        /// Gets the parameters for the given command/proc
        /// </summary>
        IEnumerable<IMockDBCommandParameterInfo> ParameterInfos { get; }

        /// <summary>
        /// The associated proc name
        /// </summary>
        string StoredProcedureName { get; set; }

        /// <summary>
        /// The associated db table name for the command/proc
        /// </summary>
        string TableName { get; set; }

        /// <summary>
        /// Adds the parameter to the command parameter info colletion
        /// </summary>
        /// <param name="parameterInfo">The parameterInfo to add</param>
        /// <returns></returns>
        IMockDBCommandInfo Add(IMockDBCommandParameterInfo parameterInfo);

        /// <summary>
        /// Adds the parameter name match to the colleciton
        /// </summary>
        /// <param name="parameterName">The parameter name that will filter on this paramater name</param>
        /// <param name="columnName">The name of the column in the db/table/proc</param>
        /// <returns></returns>
        IMockDBCommandInfo Add(string parameterName, string columnName);

        /// <summary>
        /// Adds the given parameter infos to the collection of command parameter infos
        /// </summary>
        /// <param name="parameterInfos">the parameterInfos to add</param>
        /// <returns></returns>
        IMockDBCommandInfo Add(IEnumerable<IMockDBCommandParameterInfo> parameterInfos);

        /// <summary>
        /// Tries to get a parameter info by the given parameter name
        /// </summary>
        /// <param name="parameterName">The name of the parameter to get</param>
        /// <param name="parameterInfo">The parameterInfo returned</param>
        bool TryGetParameterInfoByName(string parameterName, out IMockDBCommandParameterInfo parameterInfo);

        /// <summary>
        /// Clears all parameters for the proc/command
        /// </summary>
        void ClearParameters();
    }

    /// <summary>
    /// This interface represents a delete command
    /// </summary>
    public interface IMockDBDeleteCommandInfo : IMockDBCommandInfo, ICloneable, IMockDBReturnNothingCommandInfo
    {
        /// <summary>
        /// The function to call to perform a 'filter'
        /// </summary>
        Func<IMockDBCommandInfo, IMockDbCommand, IEnumerable<IMockDBTableRow>> FilterFunc { get; set; }
        /// <summary>
        /// The action to call before performing the delete.  Giving the underlying test the ability to modify the data.
        /// Useful for adding foreign key constraints.
        /// </summary>
        Action<IMockDbCommand> BeforeDeleteAction { get; set; }
    }

    /// <summary>
    /// This interface represents a select command that returns a record set
    /// </summary>
    public interface IMockDBFreeFormRowSetCommandInfo : IMockDBCommandInfo, ICloneable, IMockDBReturnRowSetCommandInfo
    {
        /// <summary>
        /// The function to call to produce the row set
        /// </summary>
        Func<IMockDbCommand, IEnumerable<IMockDBTableRow>> ExecuteFunc { get; set; }
    }

    /// <summary>
    /// The scalar counterpart of the free-form row set info. Whatever ExecuteFunc returns for the
    /// command is the result, with no FilterFunc or ColumnName involved, unlike
    /// IMockDBSelectScalarCommandInfo. Because ExecuteFunc receives only the command, it must read
    /// any parameter values from the command itself. Both free-form interfaces declare a property
    /// named ExecuteFunc with different delegate types, so a class implementing both would need an
    /// explicit implementation for at least one of them.
    /// </summary>
    public interface IMockDBFreeFormScalarCommandInfo : IMockDBCommandInfo, ICloneable, IMockDBReturnScalarCommandInfo
    {
        /// <summary>
        /// The function to call to produce the scalar value
        /// </summary>
        Func<IMockDbCommand, object> ExecuteFunc { get; set; }
    }

    /// <summary>
    /// This interface represents an insert command
    /// </summary>
    public interface IMockDBInsertCommandInfo : IMockDBCommandInfo, ICloneable, IMockDBReturnNothingCommandInfo 
    {
        /// <summary>
        /// Other command infos name a single table through the inherited TableName property; an
        /// insert info also exposes a sequence of table names through this method.
        /// </summary>
        IEnumerable<string> GetTableNames();
    }

    /// <summary>
    /// This interface represents a select command that returns a single column value
    /// </summary>
    public interface IMockDBSelectScalarCommandInfo : IMockDBSelectCommandInfo, IMockDBCommandInfo, ICloneable, IMockDBReturnRowSetCommandInfo, IMockDBReturnScalarCommandInfo
    {
        /// <summary>
        /// The column name whose value will be returned
        /// </summary>
        string ColumnName { get; set; }
    }

    /// <summary>
    /// This interface represents a select command that returns a row set
    /// </summary>
    public interface IMockDBSelectCommandInfo : IMockDBCommandInfo, ICloneable, IMockDBReturnRowSetCommandInfo
    {
        /// <summary>
        /// The function to call to perform a 'filter'
        /// </summary>
        Func<IMockDBCommandInfo, IMockDbCommand, IEnumerable<IMockDBTableRow>> FilterFunc { get; set; }
    }

    /// <summary>
    /// This interface represents an update command
    /// </summary>
    public interface IMockDBUpdateCommandInfo : IMockDBCommandInfo, ICloneable, IMockDBReturnNothingCommandInfo
    {
        /// <summary>
        /// The function to call to perform a 'filter'
        /// </summary>
        Func<IMockDBCommandInfo, IMockDbCommand, IEnumerable<IMockDBTableRow>> FilterFunc { get; set; }
    }
    #endregion

    #region IMockDBCommandParameterInfo
    /// <summary>
    /// This interface represents a mock db connection's command's parameter info
    /// </summary>
    public interface IMockDBCommandParameterInfo : ICloneable
    {
        /// <summary>
        /// The column name to match or set
        /// </summary>
        string ColumnName { get; set; }

        /// <summary>
        /// The name of the parameter in the IDbCommand that we are filtering by.
        /// </summary>
        string ParameterName { get; set; }
    }
    #endregion

    #region IMockDBProvider Interface
    /// <summary>
    /// This interface is used to create mock db connection, commands, information and readers to mock the underlying
    /// database.  The IDBProvider provides the same methods as the ADO.NET interface for downstream user, however
    /// the connections etc are not really connections, they are objects to mimic the connection interface.
    /// </summary>
    public interface IMockDBProvider : IDBProvider
    {
        /// <summary>
        /// This is the key that relates a list of connection mocks to a particular IMockDBProvider object.
        /// </summary>
        string TableStoreName { get; }
    }
    #endregion

    #region IMockDbCommand Interface
    /// <summary>
    /// This interface Mocks an ADO.NET SqlCommand
    /// </summary>
    public interface IMockDbCommand : IDbCommand
    {
        /// <summary>
        /// The command repeats the TableStoreName of the connection and provider. FilterFunc and
        /// ExecuteFunc delegates receive the command, so from it they can reach this name and the
        /// parameter values added through AddParameter or the standard IDbCommand.Parameters
        /// collection.
        /// </summary>
        string TableStoreName { get; }
        /// <summary>
        /// Add a parameter to the command parameter list
        /// </summary>
        /// <param name="parameterName">Name of the parameter to use (e.g. - Mydb.@bstatus.uid)</param>
        /// <param name="value">The value to use for the parameter</param>
        void AddParameter(string parameterName, object value);
    }
    #endregion

    #region IMockDbConnection Interface
    /// <summary>
    /// This mocks the ADO.NET connection
    /// </summary>
    public interface IMockDbConnection : IDbConnection
    {
        /// <summary>
        /// TableStoreName is the only member added to IDbConnection. Everything else is the
        /// standard ADO.NET surface, so code that accepts an IDbConnection can be handed a mock
        /// connection without change.
        /// </summary>
        string TableStoreName { get; }
    }
    #endregion

    #region IMockDbDataAdapter Interface
    /// <summary>
    /// This mocks the ADO.NET data adapter
    /// </summary>
    public interface IMockDbDataAdapter : IDbDataAdapter
    {
    }
    #endregion

    #region IMockDBReturnNothingCommandInfo Interface
    /// <summary>
    /// This interface represents a command that returns nothing (i.e. - delete, insert and update)
    /// </summary>
    public interface IMockDBReturnNothingCommandInfo
    {
        /// <summary>
        /// Carries out the command
        /// </summary>
        void Execute(IMockDbCommand command);
    }
    #endregion

    #region IMockDBReturnRowSetCommandInfo Interface
    /// <summary>
    /// This interface defines the command info for a command that returns a row set
    /// </summary>
    public interface IMockDBReturnRowSetCommandInfo
    {
        /// <summary>
        /// Carries out the given command
        /// </summary>
        /// <returns>The row set presented by the command</returns>
        IEnumerable<IMockDBTableRow> Execute(IMockDbCommand command);
    }
    #endregion

    #region IMockDBReturnScalarCommandInfo Interface
    /// <summary>
    /// This interface defines the command info for a command that returns a scalar value
    /// </summary>
    public interface IMockDBReturnScalarCommandInfo
    {
        /// <summary>
        /// Executes the given command and returns the scalar value
        /// </summary>
        object ExecuteScalar(IMockDbCommand command);
    }
    #endregion

    #region IMockDBTable Interface
    /// <summary>
    /// This interface represents the underlying db table
    /// </summary>
    public interface IMockDBTable
    {
        /// <summary>
        /// Read-only as exposed here; rows change only through the AddRow, AddRows and RemoveRow
        /// methods. Its element type matches the sequence MockBelridorDataReader takes, so a table's
        /// Rows, or the rows a FilterFunc returns, can be passed straight to a reader. Each row
        /// points back to its table through IMockDBTableRow.Table, which is set through SetTable.
        /// </summary>
        IEnumerable<IMockDBTableRow> Rows { get; }
        /// <summary>
        /// Rows find their fields by name through TryGetFieldByName, and the table itself is
        /// identified by this name string, the same kind of value IMockDBCommandInfo.TableName
        /// holds.
        /// </summary>
        string TableName { get; }
        /// <summary>
        /// Adds a row to the underlying db
        /// </summary>
        /// <param name="fields">A list of fields to add to the row</param>
        void AddRow(IEnumerable<IMockDBTableField> fields);
        /// <summary>
        /// Adds a row to the underlying db
        /// </summary>
        /// <param name="field">The field to add</param>
        void AddRow(IMockDBTableField field);
        /// <summary>
        /// Adds a given row to the underlying
        /// </summary>
        /// <param name="row">The row to add</param>
        void AddRow(IMockDBTableRow row);
        /// <summary>
        /// Adds a list of rows to the underlying db
        /// </summary>
        /// <param name="rows">The row to add</param>
        void AddRows(IEnumerable<IMockDBTableRow> rows);
        /// <summary>
        /// A helper method that creates the given column if need be and adds the row
        /// </summary>
        /// <param name="fieldName">The name of the field to find/add</param>
        /// <param name="fieldValue">The value to for the field in the row</param>
        void AddRow(string fieldName, object fieldValue);
        /// <summary>
        /// Removes the given row from the row collection
        /// </summary>
        /// <param name="row">The row to remove</param>
        void RemoveRow(IMockDBTableRow row);
    }
    #endregion

    #region IMockDBTableField Interface
    /// <summary>
    /// This interface represents a field in the database table
    /// </summary>
    public interface IMockDBTableField
    {
        /// <summary>
        /// Gets the name of the field
        /// </summary>
        string FieldName { get; }

        /// <summary>
        /// Gets the value of the field
        /// </summary>
        object FieldValue { get; }

        /// <summary>
        /// Sets the value for this field
        /// </summary>
        void SetValue(object newValue);
    }
    #endregion

    #region IMockDBTableRow Interface
    /// <summary>
    /// This interface represents a row in the underlying db table
    /// </summary>
    public interface IMockDBTableRow
    {
        /// <summary>
        /// Gets all the fields of percifc database table
        /// </summary>
        IEnumerable<IMockDBTableField> Fields { get; }

        /// <summary>
        /// Gets the database table this row belongs to
        /// </summary>
        IMockDBTable Table { get; }

        /// <summary>
        /// Adds the given field to this row
        /// </summary>
        /// <param name="field">The field to add</param>
        void AddField(IMockDBTableField field);

        /// <summary>
        /// Adds a field to this row by the given value
        /// </summary>
        /// <param name="name">The name of the field to add</param>
        /// <param name="value">The value of the field to add</param>
        void AddField(string name, object value);

        /// <summary>
        /// Adds the given fields to this row
        /// </summary>
        /// <param name="fields">The fields to add</param>
        void AddFields(IEnumerable<IMockDBTableField> fields);

        /// <summary>
        /// Sets the underlying database table
        /// </summary>
        /// <param name="table">The database table to set this row to</param>
        void SetTable(IMockDBTable table);

        /// <summary>
        /// Attempts to get the given field based on the name of the field
        /// </summary>
        /// <param name="fieldName">The name of the field to get</param>
        /// <param name="field">The field if any</param>
        /// <returns>True if the named field was found, otherwise false</returns>
        bool TryGetFieldByName(string fieldName, out IMockDBTableField field);
    }
    #endregion

}
