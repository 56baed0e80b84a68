/*
 * Holds a named in-memory table as an ordered list of rows and points each added row back to the
 * table through SetTable. The convenience constructors and AddRow overloads build rows from single
 * fields or name and value pairs. They all lead into the row-sequence constructor or
 * AddRow(IMockDBTableRow).
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.DatabaseMockingFramework;

/// <summary>
/// Represents mocked database table.
/// </summary>
/// <seealso cref="Belridor.Gulliver.DatabaseMockingFramework.IMockDBTable" />
public class MockDBTable : IMockDBTable
{
    /// <summary>
    /// The rows
    /// </summary>
    private readonly List<IMockDBTableRow> rows;

    /// <summary>
    /// Initializes a new instance of the <see cref="MockDBTable"/> class.
    /// </summary>
    /// <param name="tableName">Name of the table.</param>
    public MockDBTable(string tableName) : this(tableName, (IEnumerable<IMockDBTableRow>)null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MockDBTable"/> class.
    /// </summary>
    /// <param name="tableName">Name of the table.</param>
    /// <param name="fieldName">Name of the field.</param>
    /// <param name="fieldValue">The field value.</param>
    public MockDBTable(string tableName, string fieldName, object fieldValue) : this(tableName, new MockDBTableField(fieldName, fieldValue))
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MockDBTable"/> class.
    /// </summary>
    /// <param name="tableName">Name of the table.</param>
    /// <param name="field">The field.</param>
    public MockDBTable(string tableName, IMockDBTableField field) : this(tableName, new MockDBTableRow(field))
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MockDBTable"/> class.
    /// </summary>
    /// <param name="tableName">Name of the table.</param>
    /// <param name="row">The row.</param>
    public MockDBTable(string tableName, IMockDBTableRow row) : this(tableName, new[] { row })
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MockDBTable"/> class.
    /// </summary>
    /// <param name="tableName">Name of the table.</param>
    /// <param name="rows">The rows.</param>
    public MockDBTable(string tableName, IEnumerable<IMockDBTableRow> rows)
    {
        this.TableName = tableName;
        this.rows = new List<IMockDBTableRow>();
        // A null row sequence leaves the table empty, because AddRows ignores null.
        AddRows(rows);
    }

    /// <summary>
    /// Gets the rows.
    /// </summary>
    /// <value>
    /// The rows.
    /// </value>
    public IEnumerable<IMockDBTableRow> Rows => this.rows;

    /// <summary>
    /// Gets or sets the name of the table.
    /// </summary>
    /// <value>
    /// The name of the table.
    /// </value>
    public string TableName { get; set; }

    /// <summary>
    /// Adds the row with fields.
    /// </summary>
    /// <param name="fields">The fields.</param>
    public void AddRow(IEnumerable<IMockDBTableField> fields)
    {
        AddRow(new MockDBTableRow(fields));
    }

    /// <summary>
    /// Adds the row with field.
    /// </summary>
    /// <param name="field">The field.</param>
    public void AddRow(IMockDBTableField field)
    {
        AddRow(new MockDBTableRow(field));
    }

    /// <summary>
    /// Adds the row.
    /// </summary>
    /// <param name="row">The row.</param>
    public void AddRow(IMockDBTableRow row)
    {
        // SetTable runs before the row joins the list. A row added to a second table points at the
        // second table but also stays in the first table's list.
        row.SetTable(this);
        this.rows.Add(row);
    }

    /// <summary>
    /// Adds the rows.
    /// </summary>
    /// <param name="rows">The rows.</param>
    public void AddRows(IEnumerable<IMockDBTableRow> rows)
    {
        if (rows != null)
        {
            // Pass a materialized collection: the sequence is enumerated once to copy the rows and
            // once more to set each row's table.
            this.rows.AddRange(rows);
            foreach (var row in rows)
            {
                row.SetTable(this);
            }
        }
    }

    /// <summary>
    /// Adds the row with fieldName and field value.
    /// </summary>
    /// <param name="fieldName">Name of the field.</param>
    /// <param name="fieldValue">fieldValue.</param>
    public void AddRow(string fieldName, object fieldValue)
    {
        // The field name is upper-cased by MockDBTableField.
        this.AddRow(new MockDBTableRow(fieldName, fieldValue));
    }

    /// <summary>
    /// Removes the row.
    /// </summary>
    /// <param name="row">The row.</param>
    public void RemoveRow(IMockDBTableRow row)
    {
        // Removal uses the row's equality, which is reference equality for MockDBTableRow because
        // it does not override Equals. A row that is not present is ignored, and its Table
        // reference stays as it was.
        this.rows.Remove(row);
    }
}
