/*
 * Checks that a button record and a control station record take their values from the columns
 * named by their layout enums. It also checks that a provider whose first load threw retries on
 * the next access instead of keeping the failure.
 */
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.PCDesigner.DatabaseAccessServices.Sqlite;
using Microsoft.Data.Sqlite;
using Xunit;

namespace Belridor.Gulliver.DBDataProviders.Tests;

/// <summary>
/// A button's name and a control station's etag come from their rows, selected by 036's layout names as
/// 022's readers select them; a provider whose first load failed loads again on the next read.
/// </summary>
public sealed class RecordColumnAndReloadTests : IDisposable
{
    /// <summary>
    /// Each test instance gets its own empty in-memory database, which lasts as long as this
    /// connection.
    /// </summary>
    private readonly SqliteConnection connection = new("Data Source=:memory:");

    public RecordColumnAndReloadTests() => connection.Open();

    public void Dispose() => connection.Dispose();

    private void Execute(string sql)
    {
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = sql;
        command.ExecuteNonQuery();
    }

    /// <summary>One row in the layout's table: the given columns, the rest 0.</summary>
    private T ReadRow<T>(Type layout, Dictionary<string, object> values, Func<IBelridorDataReader, T> create)
    {
        string[] columns = Enum.GetNames(layout);
        using (SqliteCommand insert = connection.CreateCommand())
        {
            // The fixed table name Row is created without IF NOT EXISTS, so ReadRow can run only
            // once per test instance.
            insert.CommandText = $"CREATE TABLE Row ({string.Join(", ", columns)}); INSERT INTO Row VALUES ({string.Join(", ", columns.Select(c => "$" + c))});";
            foreach (string column in columns)
            {
                // Any column not named in values is stored as 0.
                insert.Parameters.AddWithValue("$" + column, values.TryGetValue(column, out object value) ? value : 0);
            }
            insert.ExecuteNonQuery();
        }
        SqliteCommand command = connection.CreateCommand();
        command.CommandText = $"SELECT {string.Join(",", columns)} FROM Row";
        using IBelridorDataReader reader = new SQLiteBelridorDataReader(command.ExecuteReader(), "Row");
        // The record is built from the first row only.
        Assert.True(reader.Read());
        return create(reader);
    }

    [Fact]
    public void ButtonRecordKeepsItsName()
    {
        ButtonDBData button = ReadRow(typeof(ButtonTableColumns), new() { ["Name"] = "Entry", ["ExtendedObjectID"] = "button-5" }, reader => new ButtonDBData(reader));

        Assert.Equal("Entry", button.Name);
    }

    [Fact]
    public void ControlStationRecordReadsItsEtagFromTheETagColumn()
    {
        // The key e_tag is the layout's name for the column that the Etag property is read from.
        ControlStationDBData station = ReadRow(typeof(ControlStationTableColumns), new() { ["e_tag"] = 9, ["Name"] = "Hall", ["ExtendedObjectID"] = "station-3" }, reader => new ControlStationDBData(reader));

        // The tuple checks the name and the etag in one comparison.
        Assert.Equal(("Hall", 9L), (station.Name, station.Etag));
    }

    private sealed class LeapDeviceTypeProvider(SqliteConnection connection) : DBDataProviderBase
    {
        protected override IBelridorDataReader GetBelridorDataReader()
        {
            SqliteCommand command = connection.CreateCommand();
            // Only the two columns the record reads are selected.
            command.CommandText = "SELECT LeapDeviceTypeID, LeapDeviceTypeValue FROM LeapDeviceType";
            return new SQLiteBelridorDataReader(command.ExecuteReader(), "LeapDeviceType");
        }

        protected override DBDataBase GetDBDataObject(IBelridorDataReader dataReader) => new LeapDeviceTypeDBData(dataReader);
    }

    [Fact]
    public void ProviderWhoseFirstLoadFailedLoadsAgain()
    {
        var provider = new LeapDeviceTypeProvider(connection);
        // The table does not exist yet, so the first access throws from the query.
        Assert.Throws<SqliteException>(() => provider.DBDataObjects);   // no table yet

        Execute("CREATE TABLE LeapDeviceType (LeapDeviceTypeID INTEGER, LeapDeviceTypeValue TEXT); INSERT INTO LeapDeviceType VALUES (1, 'Dimmer');");
        // The same provider instance queries again after the table is created, so nothing from the
        // failed load was cached.
        Assert.Equal("Dimmer", Assert.Single(provider.DBDataObjects.Cast<LeapDeviceTypeDBData>()).LeapDeviceTypeValue);
    }
}
