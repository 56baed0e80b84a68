/*
 * Puts one row into an in-memory SQLite table, wraps the reader of a SELECT over it in
 * StagedObjectDataReader and checks the typed getters. Each returns a DataResult: successful with
 * a converted value, successful with null from a nullable getter on NULL, or failed with a message
 * from a NotNull getter on NULL.
 */
using Microsoft.Data.Sqlite;
using Xunit;

namespace Belridor.PCDesigner.SourceGeneratorDataReader.Tests;

public class StagedObjectDataReaderTests
{
    /// <summary>
    /// Opens the caller's connection, which must stay open while the reader is used, since an
    /// in-memory database lasts only as long as its connection.
    /// </summary>
    private static IStagedObjectDataReader OpenStagedRow(SqliteConnection connection)
    {
        connection.Open();
        using (var create = connection.CreateCommand())
        {
            // The row holds 12, 'Lobby', 42.5, 0, and NULL in both Data and Missing.
            create.CommandText = "CREATE TABLE zone (Id INTEGER, Name TEXT, Level REAL, IsOn INTEGER, Data BLOB, Missing INTEGER);" +
                "INSERT INTO zone VALUES (12, 'Lobby', 42.5, 0, NULL, NULL)";
            create.ExecuteNonQuery();
        }
        var select = connection.CreateCommand();
        select.CommandText = "SELECT * FROM zone";
        return new StagedObjectDataReader(select.ExecuteReader());
    }

    [Fact]
    public void StagedRowIsReadAsTypedResults()
    {
        // Declared before the reader, so the using declarations dispose the reader first and the
        // connection last.
        using var connection = new SqliteConnection("Data Source=:memory:");
        using IStagedObjectDataReader reader = OpenStagedRow(connection);
        Assert.True(reader.Read());

        Assert.Equal(12u, reader.GetNotNullUintValue("Id").Value);
        Assert.Equal("Lobby", reader.GetNotNullStringValue("Name").Value);
        // 42.5 is exact as a float, so plain equality holds.
        Assert.Equal(42.5f, reader.GetNotNullFloatValue("Level").Value);
        // 0 in an INTEGER column reads as false.
        Assert.Equal(false, reader.GetBoolValue("IsOn").Value);

        DataResult<int?> missing = reader.GetIntValue("Missing");
        Assert.True(missing.Successful);
        Assert.Null(missing.Value);
        // Only one row exists.
        Assert.False(reader.Read());
    }

    [Fact]
    public void NullInNotNullReadIsAFailedResult()
    {
        using var connection = new SqliteConnection("Data Source=:memory:");
        using IStagedObjectDataReader reader = OpenStagedRow(connection);
        reader.Read();

        DataResult<long> number = reader.GetNotNullLongValue("Missing");
        Assert.False(number.Successful);
        // The message names the value type and the column.
        Assert.StartsWith("Unable to fetch valid long value for field Missing", number.ErrorMessage);

        DataResult<byte[]> bytes = reader.GetNotNullByteArrayValue("Data");
        Assert.False(bytes.Successful);
        Assert.EndsWith("field is null", bytes.ErrorMessage);
    }
}
