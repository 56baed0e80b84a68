/*
 * Tests SQLiteBelridorDataReader over two sources: a one-row in-memory SQLite table and a reader
 * made from a DataTable. ReadRow creates and fills the table on the caller's connection, then
 * wraps a SELECT in the reader and advances it onto the single row. Each test therefore starts
 * positioned on that row, and disposes the reader before the connection. The DataTable source
 * feeds negative signed values to check how they come back through the unsigned getters.
 */
using System.Data;
using Belridor.PCDesigner.DatabaseAccessServices.Sqlite;
using Microsoft.Data.Sqlite;
using Xunit;

namespace Belridor.PCDesigner.DatabaseAccessServices.Tests;

public class SQLiteBelridorDataReaderTests
{
    /// <summary>
    /// The value is stored as the 16 bytes from ToByteArray, and GetGuid must rebuild the same Guid
    /// from that blob.
    /// </summary>
    private static readonly Guid StoredGuid = Guid.NewGuid();

    private static IBelridorDataReader ReadRow(SqliteConnection connection)
    {
        // An in-memory database lasts only while its connection is open, so the table is visible
        // only through this connection.
        connection.Open();
        using (var create = connection.CreateCommand())
        {
            create.CommandText = "CREATE TABLE t (Id INTEGER, Flag INTEGER, Name TEXT, Ratio REAL, Code BLOB, Empty INTEGER);" +
                "INSERT INTO t VALUES (7, 1, 'Hall', 0.5, $code, NULL)";
            create.Parameters.AddWithValue("$code", StoredGuid.ToByteArray());
            create.ExecuteNonQuery();
        }
        var select = connection.CreateCommand();
        select.CommandText = "SELECT * FROM t";
        var reader = new SQLiteBelridorDataReader(select.ExecuteReader(), "t");
        Assert.True(reader.Read());
        return reader;
    }

    [Fact]
    public void RowIsReadAsTypedValues()
    {
        using var connection = new SqliteConnection("Data Source=:memory:");
        using IBelridorDataReader reader = ReadRow(connection);

        Assert.Equal(7u, reader.GetNotNullUInt32("Id"));
        Assert.Equal((ushort)7, reader.GetUInt16("Id"));
        Assert.True(reader.GetBool("Flag"));
        Assert.Equal("Hall", reader.GetNotNullString("Name"));
        Assert.Equal(0.5, reader.GetDouble("Ratio"));
        Assert.Equal(StoredGuid, reader.GetGuid("Code"));
        // The lowercase "name" matches the column Name, so column lookup ignores case.
        Assert.True(reader.ColumnExists("name"));
        Assert.Null(reader.GetStringIfFieldNameExists("Missing"));
        // The table holds one row, so a second Read finds nothing.
        Assert.False(reader.Read());
    }

    [Fact]
    public void NullFieldsGiveNullOrFail()
    {
        using var connection = new SqliteConnection("Data Source=:memory:");
        using IBelridorDataReader reader = ReadRow(connection);

        Assert.True(reader.IsNull("Empty"));
        Assert.Null(reader.GetUInt32("Empty"));
        Assert.Null(reader.GetNullableGuid("Empty"));
        // Passing true turns a null field into Guid.Empty instead of null.
        Assert.Equal(Guid.Empty, reader.GetNullableGuid("Empty", true));
        Assert.Throws<DataException>(() => reader.GetNotNullInt32("Empty"));
        Assert.Throws<DataException>(() => reader.GetBool("Empty"));
    }

    [Fact]
    public void UnsignedValuesStoredAsSignedComeBack()
    {
        var table = new DataTable();
        table.Columns.Add("Big", typeof(int));
        table.Columns.Add("Huge", typeof(long));
        table.Columns.Add("Short", typeof(int));
        // An int -1 has all bits set, so read as unsigned it comes back as uint.MaxValue, and the
        // long -1 as ulong.MaxValue. 70000 is above 65535, so GetUInt16 throws instead of
        // wrapping.
        table.Rows.Add(-1, -1L, 70000);
        using var reader = new SQLiteBelridorDataReader(table.CreateDataReader());
        Assert.True(reader.Read());

        Assert.Equal(uint.MaxValue, reader.GetNotNullUInt32("Big"));
        Assert.Equal(ulong.MaxValue, reader.GetNotNullUInt64("Huge"));
        Assert.Throws<OverflowException>(() => reader.GetUInt16("Short"));
    }
}
