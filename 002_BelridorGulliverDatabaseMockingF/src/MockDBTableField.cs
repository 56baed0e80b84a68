/*
 * Represents one named value in a mock row. The name is stored in upper case so that
 * MockDBTableRow.TryGetFieldByName can find it regardless of case.
 */
using System;

namespace Belridor.Gulliver.DatabaseMockingFramework;

/// <summary>
/// Represents table field for the mocked database table.
/// </summary>
/// <seealso cref="Belridor.Gulliver.DatabaseMockingFramework.IMockDBTableField" />
public class MockDBTableField : IMockDBTableField
{
    /// <summary>
    /// Initializes a new instance of the <see cref="MockDBTableField"/> class.
    /// </summary>
    public MockDBTableField() : this(null, null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MockDBTableField"/> class.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="value">The value.</param>
    public MockDBTableField(string name, object value)
    {
        // Upper-casing uses the invariant culture and happens only here. A null name stays null,
        // and such a field can never be found by name.
        FieldName = name?.ToUpperInvariant();
        FieldValue = value;
    }

    /// <summary>
    /// Gets the name of the field.
    /// </summary>
    /// <value>
    /// The name of the field.
    /// </value>
    public string FieldName { get; private set; }

    /// <summary>
    /// Gets the field value.
    /// </summary>
    /// <value>
    /// The field value.
    /// </value>
    public object FieldValue { get; private set; }

    /// <summary>
    /// Sets the value.
    /// </summary>
    /// <param name="newValue">The new value.</param>
    public void SetValue(object newValue)
    {
        // The value is replaced in place. This is how the update and next-id handlers change
        // stored data without rebuilding rows.
        FieldValue = newValue;
    }

    /// <summary>
    /// Returns a <see cref="System.String" /> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String" /> that represents this instance.
    /// </returns>
    public override string ToString()
    {
        // For example, a field named id holding 5 prints as ID:5, and a null value prints the
        // <<null>> marker.
        return $"{FieldName}:{FieldValue?? "<<null>>"}";
    }
}
