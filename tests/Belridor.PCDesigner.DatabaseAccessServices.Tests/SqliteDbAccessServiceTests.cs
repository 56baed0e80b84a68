/*
 * Exercises SqliteDbAccessService against a fresh SQLite file. The constructor creates the Fixture
 * and tblZone tables with plain SQL on its own connection and closes it. Only then does it build
 * the service from the path, and Dispose deletes the file. xUnit makes a new instance per test, so
 * every test starts from empty tables. Fixture reaches its table under its own class name, while
 * Zone goes through ZoneMapper to tblZone without its Note property. The tests cover insert,
 * select, update, delete, a rolled-back transaction, the integrity check, path checking and the
 * SQL that SqlQueryGenerator builds from the mapping.
 */
using System.Data;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.PCDesigner.DatabaseAccessServices.Sqlite;
using DapperExtensions.Mapper;
using Microsoft.Data.Sqlite;
using Xunit;

namespace Belridor.PCDesigner.DatabaseAccessServices.Tests;

/// <summary>
/// Rows of the Fixture table. DeviceGuid and the Tags list sit in TEXT columns, and the first test
/// shows both come back equal after a round trip.
/// </summary>
public class Fixture
{
    public int Id { get; set; }
    public string Name { get; set; } = "";
    public Guid? DeviceGuid { get; set; }
    public List<string> Tags { get; set; } = new();
}

/// <summary>
/// Rows of tblZone. Note has no column there and is left out by ZoneMapper, while Settings is kept
/// in a TEXT column.
/// </summary>
public class Zone
{
    public int ZoneId { get; set; }
    public int FixtureId { get; set; }
    public int Level { get; set; }
    public Dictionary<string, object> Settings { get; set; } = new();
    public string Note { get; set; } = "";
}

/// <summary>
/// Table sets the name tblZone, and Note is marked ignored before AutoMap, which maps only the
/// properties still unmapped. That is why the generated SQL later in the file lists ZoneId,
/// FixtureId, Level and Settings and no Note.
/// </summary>
public class ZoneMapper : ClassMapper<Zone>
{
    public ZoneMapper()
    {
        Table("tblZone");
        Map(z => z.Note).Ignore();
        AutoMap();
    }
}

public sealed class SqliteDbAccessServiceTests : IDisposable
{
    /// <summary>
    /// A GUID in "N" form, 32 hex digits, gives each test instance its own file in the temp folder.
    /// </summary>
    private readonly string dbPath = Path.Combine(Path.GetTempPath(), $"dbaccess-{Guid.NewGuid():N}.db");
    private readonly SqliteDbAccessService service;

    public SqliteDbAccessServiceTests()
    {
        // Pooling=false lets this connection release the file when disposed, before the service
        // opens it and before Dispose deletes it.
        using (var connection = new SqliteConnection($"Data Source={dbPath};Pooling=false"))
        {
            connection.Open();
            using var command = connection.CreateCommand();
            // Id INTEGER PRIMARY KEY makes Id the rowid alias, so SQLite assigns it on insert. The
            // REFERENCES on FixtureId is the link whose missing parents the integrity test expects
            // to see reported.
            command.CommandText =
                "CREATE TABLE Fixture (Id INTEGER PRIMARY KEY, Name TEXT NOT NULL, DeviceGuid TEXT, Tags TEXT);" +
                "CREATE TABLE tblZone (ZoneId INTEGER PRIMARY KEY, FixtureId INTEGER REFERENCES Fixture(Id), Level INTEGER, Settings TEXT);";
            command.ExecuteNonQuery();
        }
        service = new SqliteDbAccessService(dbPath);
    }

    /// <summary>
    /// Runs after each test, so no file outlives its test.
    /// </summary>
    public void Dispose() => File.Delete(dbPath);

    [Fact]
    public async Task RowsOfTwoTypesAreInsertedReadUpdatedAndDeleted()
    {
        Guid deviceGuid = Guid.NewGuid();
        var fixture = new Fixture { Name = "Downlight", DeviceGuid = deviceGuid, Tags = ["lobby", "dimmable"] };
        Assert.True(await service.InsertAsync(fixture));
        // Insert writes the generated key back into the object, so fixture.Id can be given to the
        // zone.
        Assert.True(fixture.Id > 0);
        Assert.True(await service.InsertAsync(new Zone { FixtureId = fixture.Id, Level = 40, Settings = new() { ["fade"] = 2 } }));

        Fixture read = await service.SelectAsync<Fixture>(nameof(Fixture.Name), "Downlight");
        Assert.Equal(deviceGuid, read.DeviceGuid);
        Assert.Equal(["lobby", "dimmable"], read.Tags);
        Zone zone = Assert.Single(await service.SelectAllAsync<Zone>());
        // The int 2 put into Settings comes back as a long, hence 2L.
        Assert.Equal(2L, zone.Settings["fade"]);

        zone.Level = 75;
        Assert.True(await service.UpdateAsync(zone));
        Assert.Equal(75, (await service.SelectAsync<Zone>(nameof(Zone.ZoneId), zone.ZoneId)).Level);

        Assert.True(await service.DeleteAsync<Zone>(nameof(Zone.FixtureId), fixture.Id));
        Assert.Empty(await service.SelectAllAsync<Zone>());
        // DeleteAsync returns true here even though no zone matches any more.
        Assert.True(await service.DeleteAsync<Zone>(nameof(Zone.FixtureId), fixture.Id));
        // Deleting by FixtureId on tblZone leaves the Fixture row in place.
        Assert.Single(await service.SelectAllAsync<Fixture>());
    }

    [Fact]
    public async Task TransactionThatFailsHalfWayLeavesNothing()
    {
        const string insert = "INSERT INTO Fixture (Id, Name) VALUES (@Id, @Name)";
        // Both statements use Id 10, so the second breaks the primary key and the SqliteException
        // propagates. The empty table afterwards shows the first insert was rolled back too.
        await Assert.ThrowsAsync<SqliteException>(() => service.ExecuteWithinTransactionAsync(
            [(insert, new { Id = 10, Name = "first" }), (insert, new { Id = 10, Name = "same key" })]));
        Assert.Empty(await service.SelectAllAsync<Fixture>());

        // With distinct keys 10 and 11, the same batch commits both rows.
        Assert.True(await service.ExecuteWithinTransactionAsync([(insert, new { Id = 10, Name = "first" }), (insert, new { Id = 11, Name = "second" })]));
        Assert.Equal(2, (await service.SelectAllAsync<Fixture>()).Count());
    }

    [Fact]
    public async Task IntegrityCheckReportsRowsWhoseParentIsMissing()
    {
        await service.InsertAsync(new Fixture { Name = "Pendant" });
        // A fixture without zones is not reported.
        Assert.Empty(service.CheckDatabaseIntegrity());

        // FixtureId 999 points at no fixture, yet the insert succeeds.
        await service.InsertAsync(new Zone { FixtureId = 999, Level = 1 });
        var broken = service.CheckDatabaseIntegrity();
        // Results are keyed by table name and list row ids as text. This zone is the first row in
        // an empty tblZone, so its ZoneId is 1.
        Assert.Equal(["1"], broken["tblZone"]);
    }

    [Fact]
    public void BlankPathIsRefused()
    {
        Assert.Throws<ArgumentException>(() => new SqliteDbAccessService("  "));
    }

    [Fact]
    public async Task GeneratedQueriesRunAgainstTheMappedTable()
    {
        // Insert lists every mapped column. Update sets every column, the key included, and
        // filters on the named column, as delete does.
        Assert.Equal("INSERT INTO tblZone (ZoneId, FixtureId, Level, Settings) VALUES (@ZoneId, @FixtureId, @Level, @Settings)",
            SqlQueryGenerator.PrepareInsertQuery(typeof(Zone)));
        Assert.Equal("UPDATE tblZone SET ZoneId=@ZoneId, FixtureId=@FixtureId, Level=@Level, Settings=@Settings WHERE ZoneId = @ZoneId",
            SqlQueryGenerator.PrepareUpdateQuery(typeof(Zone), "ZoneId"));
        Assert.Equal("DELETE FROM tblZone WHERE FixtureId = @FixtureId", SqlQueryGenerator.PrepareDeleteQuery(typeof(Zone), "FixtureId"));

        // ZoneId 5 is supplied by the caller because the generated insert writes ZoneId itself.
        var zone = new Zone { ZoneId = 5, Level = 20 };
        Assert.True(await service.ExecuteAsync(SqlQueryGenerator.PrepareInsertQuery(typeof(Zone)), zone));
        zone.Level = 30;
        await service.ExecuteAsync(SqlQueryGenerator.PrepareUpdateQuery(typeof(Zone), "ZoneId"), zone);
        Assert.Equal(30, (await service.SelectAsync<Zone>(nameof(Zone.ZoneId), 5)).Level);
        // FixtureId was never set, so the delete matches FixtureId = 0, which is this zone.
        await service.ExecuteAsync(SqlQueryGenerator.PrepareDeleteQuery(typeof(Zone), "FixtureId"), zone);
        Assert.Empty(await service.SelectAllAsync<Zone>());
    }
}
