/*
 * Pairs each value's SQL literal text with the CLR value it came from, so callers can emit the
 * literal and still test, compare or print the raw value. Implicit conversions and FromObject
 * build literals from strings, numbers and bools, and TryGetFromJson maps JSON elements onto those
 * same conversions.
 */
using System;
using System.Text.Json;

namespace Belridor.CodeGen.ModelBridj.Sql;


public readonly record struct SqlValue(
    string SqlString, 
    object? RawValue
    ) : IComparable<SqlValue> {
    public static SqlValue Null => new(SqlString: "NULL", RawValue: null);
    public static SqlValue True => new(SqlString: "1", RawValue: true);
    public static SqlValue False => new(SqlString: "0", RawValue: false);

    public static SqlValue Unquoted(string sqlString) => new(sqlString, sqlString);

    /// <summary>
    /// Only integer types and strings are accepted; a bool, float, double or decimal passed as
    /// object throws InvalidCastException naming its type and value.
    /// </summary>
    public static SqlValue FromObject(object obj) => obj switch {
        null => Null,
        byte x => x,
        sbyte x => x,
        short x => x,
        ushort x => x,
        int x => x,
        uint x => x,
        long x => x,
        ulong x => x,
        string x => x,
        _ => throw new InvalidCastException($"{obj.GetType().Name}:{obj}"),
    };
    /// <summary>
    /// Single quotes are doubled inside the quoted literal, so it's becomes 'it''s', and a null
    /// string gives the NULL value.
    /// </summary>
    public static implicit operator SqlValue(string? str) => str == null ? Null : new($"'{str.Replace("'", "''")}'", str);
    public static implicit operator SqlValue(byte num) => new($"{num}", num);
    public static implicit operator SqlValue(sbyte num) => new($"{num}", num);
    public static implicit operator SqlValue(short num) => new($"{num}", num);
    public static implicit operator SqlValue(ushort num) => new($"{num}", num);
    public static implicit operator SqlValue(int num) => new($"{num}", num);
    public static implicit operator SqlValue(uint num) => new($"{num}", num);
    public static implicit operator SqlValue(long num) => new($"{num}", num);
    public static implicit operator SqlValue(ulong num) => new($"{num}", num);
    public static implicit operator SqlValue(float num) => new(FormattableString.Invariant($"{num}"), num);
    public static implicit operator SqlValue(double num) => new(FormattableString.Invariant($"{num}"), num);
    public static implicit operator SqlValue(decimal num) => new(FormattableString.Invariant($"{num}"), num);
    /// <summary>
    /// Bools are written as 1 and 0, with the bool itself kept as RawValue.
    /// </summary>
    public static implicit operator SqlValue(bool flag) => flag ? True : False;


    /// <summary>
    /// Arrays, objects and undefined elements return false with a default value; a number that fits
    /// Int64 becomes a long, so 3 yields 3 while 3.5 falls through to a double.
    /// </summary>
    public static bool TryGetFromJson(JsonElement value, out SqlValue result) {
        (bool Found, SqlValue Value) found = value.ValueKind switch {
            JsonValueKind.Null => new(true, Null),
            JsonValueKind.String => new(true, value.GetString()),
            JsonValueKind.True => new(true, true),
            JsonValueKind.False => new(true, false),
            JsonValueKind.Number when value.TryGetInt64(out var i) => new(true, i),
            JsonValueKind.Number => new(true, value.GetDouble()),
            _ => new(false, default)
        };
        result = found.Value;
        return found.Found;
    }

    public bool IsNull => RawValue == null;

    public string? ToRawString() => RawValue?.ToString();
    public override string ToString() => SqlString;

    /// <summary>
    /// When this raw value is null or not IComparable the result is 1, so such a value orders after
    /// the other.
    /// </summary>
    public int CompareTo(SqlValue other) => (RawValue as IComparable)?.CompareTo(other.RawValue) ?? 1;
}
