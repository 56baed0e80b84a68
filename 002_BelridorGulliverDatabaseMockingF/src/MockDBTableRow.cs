/*
 * Holds the fields of one mock row in insertion order and finds a field by name regardless of
 * case. SetTable records the owning table when MockDBTable adds the row.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DatabaseMockingFramework;

/// <summary>
/// Represents table row for the mocked database table.
/// </summary>
/// <seealso cref="Belridor.Gulliver.DatabaseMockingFramework.IMockDBTableRow" />
public class MockDBTableRow : IMockDBTableRow
{
    /// <summary>
    /// The fields
    /// </summary>
    private readonly List<IMockDBTableField> fields;

    /// <summary>
    /// Initializes a new instance of the <see cref="MockDBTableRow"/> class.
    /// </summary>
    public MockDBTableRow() : this((IEnumerable<IMockDBTableField>)null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MockDBTableRow"/> class.
    /// </summary>
    /// <param name="fieldName">Name of the field.</param>
    /// <param name="fieldValue">The field value.</param>
    public MockDBTableRow(string fieldName, object fieldValue) : this(new MockDBTableField(fieldName, fieldValue))
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MockDBTableRow"/> class.
    /// </summary>
    /// <param name="field">The field.</param>
    public MockDBTableRow(IMockDBTableField field) : this(new[] { field })
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MockDBTableRow"/> class.
    /// </summary>
    /// <param name="fields">The fields.</param>
    public MockDBTableRow(IEnumerable<IMockDBTableField> fields)
    {
        // The incoming fields are copied into a new list, so later changes to the caller's
        // collection do not affect the row. The field objects themselves are shared, not copied.
        this.fields = fields == null ? new List<IMockDBTableField>() : new List<IMockDBTableField>(fields);
    }

    /// <summary>
    /// Gets the fields.
    /// </summary>
    /// <value>
    /// The fields.
    /// </value>
    public System.Collections.Generic.IEnumerable<IMockDBTableField> Fields => this.fields;

    /// <summary>
    /// Gets the table.
    /// </summary>
    /// <value>
    /// The table.
    /// </value>
    public IMockDBTable Table { get; private set; }

    /// <summary>
    /// Adds the field.
    /// </summary>
    /// <param name="mockDBTableField">The field.</param>
    public void AddField(IMockDBTableField mockDBTableField)
    {
        // Names are not checked for duplicates, so two fields with the same name can coexist, and
        // TryGetFieldByName returns the first of them.
        fields.Add(mockDBTableField);
    }

    /// <summary>
    /// Adds the field.
    /// </summary>
    /// <param name="name">The name of the field.</param>
    /// <param name="value">The value.</param>
    public void AddField(string name, object value)
    {
        AddField(new MockDBTableField(name, value));
    }

    /// <summary>
    /// Adds the fields.
    /// </summary>
    /// <param name="fields">The fields.</param>
    public void AddFields(IEnumerable<IMockDBTableField> fields)
    {
        // AddRange throws ArgumentNullException when fields is null.
        this.fields.AddRange(fields);
    }

    /// <summary>
    /// Sets the table.
    /// </summary>
    /// <param name="table">The table.</param>
    public void SetTable(IMockDBTable table)
    {
        this.Table = table;
    }

    /// <summary>
    /// Tries the get field by name.
    /// </summary>
    /// <param name="fieldName">Name of the field.</param>
    /// <param name="field">The field.</param>
    /// <returns>
    ///   <c>true</c> if a field with the given name exists, <c>false</c> otherwise.
    /// </returns>
    public bool TryGetFieldByName(string fieldName, out IMockDBTableField field)
    {
        // Both sides are compared in upper case, so id, Id and ID all match a field created as id.
        // After normalizing, the comparison is ordinal string equality. A null name throws
        // NullReferenceException.
        string normalizedFieldName = fieldName.ToUpperInvariant();
        field = this.fields.FirstOrDefault(mdtf => mdtf.FieldName == normalizedFieldName);

        return field != null;
    }
}
