/*
 * Base for rows of any data table, giving them an order by column values and an identity by
 * reference. CompareTo walks the primary-key columns and then the data columns of the table's
 * schema, so sorting groups rows by key first. Equals and the hash code ignore values entirely, so
 * two rows with equal columns stay distinct. Subclasses supply only GetColumnValue.
 */
using Belridor.CodeGen.ModelBridj.Sql;
using Belridor.CodeGen.ModelBridj.Schema;
using System.Linq;
using System.Collections.Generic;

namespace Belridor.CodeGen.ModelBridj.Integration;

/// <summary>
/// Managed rows from an InfoDataTable
/// </summary>
/// <param name="table"></param>
public abstract class InfoDataRowBase(InfoDataTableBase table) : IComparable<InfoDataRowBase>, IEquatable<InfoDataRowBase>
{
    /// <summary>
    /// The data table
    /// </summary>
    public InfoDataTableBase Table { get; } = table;

    /// <summary>
    /// Context
    /// </summary>
    public InfoDataContext Context => Table.Context;

    /// <summary>
    /// Get column value
    /// </summary>
    /// <param name="column"></param>
    /// <returns></returns>
    public abstract SqlValue GetColumnValue(SchemaColumn column);

    // utility
    /// <summary>
    /// Hack to get around an exception thrown comparing incompatible values
    /// </summary>
    /// <param name="otherRow"></param>
    /// <param name="col"></param>
    /// <returns></returns>
    private int CompareColumn(InfoDataRowBase otherRow, SchemaColumn col)
    {
        // Any exception while reading or comparing either value counts as equal for that column,
        // so the comparison moves on to the next column and the sort does not fail.
        try
        {
            SqlValue localValue = GetColumnValue(col);
            SqlValue otherValue = otherRow.GetColumnValue(col);
            return localValue.CompareTo(otherValue);
        }
        catch (Exception)
        {
            return 0;  // if they don't compare, claim they are equal
        }
    }

    /// <summary>
    /// Get column values
    /// </summary>
    /// <returns></returns>
    public virtual IEnumerable<SqlValue> GetColumnValues()
    {
        // Lazily yields one value per schema column in schema order, and each enumeration calls
        // GetColumnValue again.
        return from c in Table.SchemaTable.Columns select GetColumnValue(c);
    }

    /// <summary>
    /// Implement comparable. We don't store types in our rows 
    /// </summary>
    /// <param name="other"></param>
    /// <returns></returns>
    public int CompareTo(InfoDataRowBase? other)
    {
        if (other is null) return 1; // This is greater than null.

        // The column lists come from this row's table only. Example: keys (1, b) and (1, c) tie on
        // the first key column and are ordered by the second.
        foreach (SchemaColumn pkcol in Table.SchemaTable.PkeyColumns)
        {
            int c = CompareColumn(other, pkcol);
            if (c != 0)
            {
                return c;
            }
        }
        foreach (SchemaColumn dataCol in Table.SchemaTable.DataColumns)
        {
            int c = CompareColumn(other, dataCol);
            if (c != 0)
            {
                return c;
            }
        }
        // Returns zero only when every key and data column compares equal or fails to compare.
        return 0;
    }

    /// <summary>
    /// Typical comparison
    /// </summary>
    /// <param name="left"></param>
    /// <param name="right"></param>
    /// <returns></returns>
    public static bool operator <(InfoDataRowBase left, InfoDataRowBase right)
    {
        return left.CompareTo(right) < 0;
    }

    /// <summary>
    /// Typical comparison
    /// </summary>
    /// <param name="left"></param>
    /// <param name="right"></param>
    /// <returns></returns>
    public static bool operator <=(InfoDataRowBase left, InfoDataRowBase right)
    {
        return left.CompareTo(right) <= 0;
    }

    /// <summary>
    /// Typical comparison
    /// </summary>
    /// <param name="left"></param>
    /// <param name="right"></param>
    /// <returns></returns>
    public static bool operator >(InfoDataRowBase left, InfoDataRowBase right)
    {
        return left.CompareTo(right) > 0;
    }

    /// <summary>
    /// Typical comparison
    /// </summary>
    /// <param name="left"></param>
    /// <param name="right"></param>
    /// <returns></returns>
    public static bool operator >=(InfoDataRowBase left, InfoDataRowBase right)
    {
        return left.CompareTo(right) >= 0;
    }

    public bool Equals(InfoDataRowBase? other)
    {
        // Equality is by reference, so Equals can be false while CompareTo returns 0 for rows with
        // identical values.
        return ReferenceEquals(this, other);
    }

    public override int GetHashCode()
    {
        // A reference-based hash matches the reference equality above, so rows can go into sets
        // and dictionaries even if their values change.
        return System.Collections.Generic.ReferenceEqualityComparer.Instance.GetHashCode(this);
    }

    public override bool Equals(object? obj)
    {
        return obj is InfoDataRowBase other && Equals(other);
    }

    public static bool operator ==(InfoDataRowBase left, InfoDataRowBase right)
    {
        // A null left operand is handled without calling Equals, and two nulls count as equal.
        if (left is not null) return left.Equals(right);
        return right is null;
    }

    public static bool operator !=(InfoDataRowBase left, InfoDataRowBase right)
    {
        return !(left == right);
    }
}
