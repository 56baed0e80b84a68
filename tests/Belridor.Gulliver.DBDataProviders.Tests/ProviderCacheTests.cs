using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.PCDesigner.DatabaseAccessServices.Sqlite;
using Microsoft.Data.Sqlite;
using Xunit;

namespace Belridor.Gulliver.DBDataProviders.Tests;

/// <summary>
/// The provider base's lazy load and cache. LeapDeviceTypeDBDataProvider reads the model-info database on SQL Server,
/// which is not on this machine; this provider does what it does with the rows of a SQLite table instead.
/// </summary>
public sealed class ProviderCacheTests
{
    private sealed class SQLiteLeapDeviceTypeProvider(SqliteConnection connection) : DBDataProviderBase
    {
        public int Queries { get; private set; }

        protected override IBelridorDataReader GetBelridorDataReader()
        {
            Queries++;
            SqliteCommand command = connection.CreateCommand();
            command.CommandText = $"SELECT {string.Join(",", Enum.GetNames(typeof(LeapDeviceTypeTableColumns)))} FROM LeapDeviceType ORDER BY LeapDeviceTypeID";
            return new SQLiteBelridorDataReader(command.ExecuteReader(), "LeapDeviceType");
        }

        protected override DBDataBase GetDBDataObject(IBelridorDataReader dataReader) => new LeapDeviceTypeDBData(dataReader);
    }

    [Fact]
    public void RecordsAreLoadedOnFirstUseOnlyAndKeptUntilDisposed()
    {
        using var connection = new SqliteConnection("Data Source=:memory:");
        connection.Open();
        using (SqliteCommand create = connection.CreateCommand())
        {
            create.CommandText = "CREATE TABLE LeapDeviceType (LeapDeviceTypeID INTEGER, LeapDeviceTypeValue TEXT); " +
                                 "INSERT INTO LeapDeviceType VALUES (2, 'Keypad'), (1, 'Dimmer');";
            create.ExecuteNonQuery();
        }

        var provider = new SQLiteLeapDeviceTypeProvider(connection);
        Assert.Equal(0, provider.Queries);

        List<LeapDeviceTypeDBData> types = provider.DBDataObjects.Cast<LeapDeviceTypeDBData>().ToList();
        Assert.Equal(new[] { 1L, 2L }, types.Select(type => type.LeapDeviceTypeID));
        Assert.Equal(new[] { "Dimmer", "Keypad" }, types.Select(type => type.LeapDeviceTypeValue));

        // A later row is not seen: the list read first is handed out again without a query.
        using (SqliteCommand insert = connection.CreateCommand())
        {
            insert.CommandText = "INSERT INTO LeapDeviceType VALUES (3, 'Sensor')";
            insert.ExecuteNonQuery();
        }
        Assert.Same(provider.DBDataObjects, provider.DBDataObjects);
        Assert.Equal(2, provider.DBDataObjects.Count());
        Assert.Equal(1, provider.Queries);

        provider.Dispose();
        provider.Dispose();
    }
}
