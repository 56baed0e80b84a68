/*
 * Describes an update-style stored procedure. A filter function picks the rows to change, and each
 * command parameter mapped in ParameterInfos overwrites the matching field in every picked row.
 * Execute returns nothing. MockDBProvider.ExecuteNonQuery runs a handler only when it implements
 * the provider's return-nothing interface.
 */
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Belridor.Gulliver.DatabaseMockingFramework;

/// <summary>
/// Mocked database return nothing commands.
/// </summary>
/// <seealso cref="Belridor.Gulliver.DatabaseMockingFramework.MockDBCommandInfo" />
/// <seealso cref="Belridor.Gulliver.DatabaseMockingFramework.IMockDBUpdateCommandInfo" />
public class MockDBUpdateCommandInfo : MockDBCommandInfo, IMockDBUpdateCommandInfo
{
    /// <summary>
    /// Initializes a new instance of the <see cref="MockDBUpdateCommandInfo" /> class.
    /// </summary>
    public MockDBUpdateCommandInfo()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MockDBUpdateCommandInfo" /> class.
    /// </summary>
    /// <param name="storedProcedureName">Name of the stored procedure.</param>
    public MockDBUpdateCommandInfo(string storedProcedureName) : base(storedProcedureName)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MockDBUpdateCommandInfo" /> class.
    /// </summary>
    /// <param name="storedProcedureName">Name of the stored procedure.</param>
    /// <param name="tableName">Name of the table.</param>
    public MockDBUpdateCommandInfo(string storedProcedureName, string tableName) : base(storedProcedureName, tableName)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MockDBUpdateCommandInfo" /> class.
    /// </summary>
    /// <param name="storedProcedureName">Name of the stored procedure.</param>
    /// <param name="tableName">Name of the table.</param>
    /// <param name="filterFunc">The filter function, which receives command info and command as argument and returns matches rows from actual 
    /// table mocked using respective table name created for the test class on demand.</param>
    public MockDBUpdateCommandInfo(string storedProcedureName, string tableName, System.Func<IMockDBCommandInfo, IMockDbCommand, IEnumerable<IMockDBTableRow>> filterFunc)
        : base(storedProcedureName, tableName)
    {
        FilterFunc = filterFunc;
    }

    /// <summary>
    /// Gets or sets the filter function.
    /// </summary>
    /// <value>
    /// The filter function.
    /// </value>
    public System.Func<IMockDBCommandInfo, IMockDbCommand, IEnumerable<IMockDBTableRow>> FilterFunc { get; set; }

    /// <summary>
    /// Executes the command.
    /// </summary>
    /// <param name="command">The command.</param>
    public virtual void Execute(IMockDbCommand command)
    {
        // The filter result is enumerated once. A null FilterFunc, as the first three constructors
        // leave it, throws here.
        var fieldsChanged = FilterFunc(this, command);
        foreach (IMockDBTableRow row in fieldsChanged)
        {
            foreach (IDbDataParameter dataParameter in command.Parameters)
            {
                // A parameter is applied only when ParameterInfos maps its exact, case-sensitive
                // name to a column the row has. Unmapped parameters and missing columns are
                // skipped, so rows never gain fields. For example, with @Name mapped to NAME and a
                // row holding NAME, that field takes the parameter value, including DBNull.Value
                // if that was passed.
                var paramMapping = this.ParameterInfos.FirstOrDefault(pI => pI.ParameterName == dataParameter.ParameterName);
                if (paramMapping != null
                    && row.TryGetFieldByName(paramMapping.ColumnName, out var field))
                {
                    // When two parameters map to the same column, the later one in the collection
                    // wins.
                    field.SetValue(dataParameter.Value);
                }
            }
        }
    }
}
