/*
 * Returns a single value by running the inherited filter and reading one named column from the
 * first row it yields. MockDBProvider.ExecuteScalar calls it for scalar-kind handlers.
 */
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Linq;

namespace Belridor.Gulliver.DatabaseMockingFramework;

/// <summary>
/// Represents selection of scalar value from mocked database table.
/// </summary>
/// <seealso cref="Belridor.Gulliver.DatabaseMockingFramework.MockDBSelectCommandInfo" />
/// <seealso cref="Belridor.Gulliver.DatabaseMockingFramework.IMockDBSelectScalarCommandInfo" />
public class MockDBSelectScalarCommandInfo : MockDBSelectCommandInfo, IMockDBSelectScalarCommandInfo
{
    /// <summary>
    /// Initializes a new instance of the <see cref="MockDBSelectScalarCommandInfo"/> class.
    /// </summary>
    public MockDBSelectScalarCommandInfo()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MockDBSelectScalarCommandInfo"/> class.
    /// </summary>
    /// <param name="storedProcedureName">Name of the stored procedure.</param>
    public MockDBSelectScalarCommandInfo(string storedProcedureName) : base(storedProcedureName)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MockDBSelectScalarCommandInfo" /> class.
    /// </summary>
    /// <param name="storedProcedureName">Name of the stored procedure.</param>
    /// <param name="tableName">Name of the table.</param>
    public MockDBSelectScalarCommandInfo(string storedProcedureName, string tableName) : base(storedProcedureName, tableName)
    {
    }

    /// <summary>
    /// Gets or sets the name of the column whose value of the first matching row is returned as scalar.
    /// </summary>
    /// <value>
    /// The name of the column.
    /// </value>
    public string ColumnName { get; set; }

    /// <summary>
    /// Executes the scalar.
    /// </summary>
    /// <param name="command">The command.</param>
    /// <returns>
    /// The scalar value.
    /// </returns>
    public object ExecuteScalar(IMockDbCommand command)
    {
        // Null comes back when the filter yields no rows or when the first row lacks ColumnName.
        // Rows after the first are never read, and FirstOrDefault stops a lazily built sequence
        // after one element. ColumnName must be set, because TryGetFieldByName upper-cases it.
        // That upper-casing also makes the column match case-insensitive.
        object value = null;

        if (Execute(command).FirstOrDefault() is { } row && row.TryGetFieldByName(this.ColumnName, out var field))
        {
            value = field.FieldValue;
        }

        return value;
    }
}
