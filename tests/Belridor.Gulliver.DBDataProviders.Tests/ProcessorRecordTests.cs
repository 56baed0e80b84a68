/*
 * Checks that the record classes read their values correctly from one row of an in-memory SQLite
 * table. Each test creates a table whose columns are the member names of a column enum, in the
 * order Enum.GetNames returns them. It inserts one row with the given values and 0 in every other
 * column. It then selects those same columns by name and hands a reader positioned on the first
 * row to the record's constructor. All the helpers share the connection opened in the constructor,
 * so the tables last for one test instance only.
 */
using System.Data;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.PCDesigner.DatabaseAccessServices.Sqlite;
using Microsoft.Data.Sqlite;
using Xunit;

namespace Belridor.Gulliver.DBDataProviders.Tests;

/// <summary>
/// Records built from the rows of a processor table, laid out by 036's column enum and selected by its member names,
/// as the processor-database readers select them; the rows come from an in-memory SQLite database.
/// </summary>
public sealed class ProcessorRecordTests : IDisposable
{
    /// <summary>
    /// An in-memory database exists only while this connection is open, and no other connection can
    /// see it. Each new test instance therefore starts with no tables.
    /// </summary>
    private readonly SqliteConnection connection = new("Data Source=:memory:");

    /// <summary>
    /// The connection is opened before any helper runs, because every helper creates its commands
    /// on it.
    /// </summary>
    public ProcessorRecordTests() => connection.Open();

    public void Dispose() => connection.Dispose();

    /// <summary>Creates the table named by the layout and inserts one row; a column the row does not set holds 0.</summary>
    private void InsertRow(Type layout, string table, Dictionary<string, object> values)
    {
        string[] columns = Enum.GetNames(layout);
        using SqliteCommand command = connection.CreateCommand();
        // IF NOT EXISTS lets a second InsertRow into the same table add a row instead of failing.
        // The columns have no declared type, so SQLite stores each value with the storage class of
        // its parameter.
        command.CommandText = $"CREATE TABLE IF NOT EXISTS {table} ({string.Join(", ", columns)}); " +
                              $"INSERT INTO {table} VALUES ({string.Join(", ", columns.Select(column => "$" + column))});";
        foreach (string column in columns)
        {
            // A dictionary key is matched against the enum name case-sensitively. A key present
            // with null is stored as SQL NULL through DBNull.Value, and a missing key is stored as
            // 0. For example, ZoneDesc = null becomes NULL, while an unset column such as
            // ZoneNumber in the fixture test becomes 0.
            command.Parameters.AddWithValue("$" + column, values.TryGetValue(column, out object value) ? value ?? DBNull.Value : 0);
        }
        // Microsoft.Data.Sqlite runs both statements in the command text, so the create and the
        // insert happen in one call.
        command.ExecuteNonQuery();
    }

    private IBelridorDataReader Select(string columns, string table)
    {
        // The command stays undisposed: disposing it would close the reader it hands out.
        SqliteCommand command = connection.CreateCommand();
        command.CommandText = $"SELECT {columns} FROM {table}";
        return new SQLiteBelridorDataReader(command.ExecuteReader(), table);
    }

    /// <summary>
    /// The columns are listed in the same order InsertRow created them. The reader is disposed once
    /// create returns, so the assertions afterwards touch only the built record.
    /// </summary>
    private T ReadOne<T>(Type layout, string table, Func<IBelridorDataReader, T> create)
    {
        using IBelridorDataReader reader = Select(string.Join(",", Enum.GetNames(layout)), table);
        // An empty table fails here rather than inside a constructor. Only the first row is handed
        // on, and any later rows are ignored.
        Assert.True(reader.Read());
        return create(reader);
    }

    [Fact]
    public void ZoneRowBecomesAZoneRecord()
    {
        InsertRow(typeof(ZoneTableColumns), "Zone", new()
        {
            ["ObjectID"] = 41, ["ParentID"] = 7, ["ParentType"] = (int)ObjectType.Area, ["Etag"] = 3, ["SortOrder"] = 2,
            ["IntegrationID"] = 15, ["Name"] = "Lobby downlights", ["ZoneNumber"] = 4, ["ZoneMasterID"] = 40, ["BacNetID"] = 900,
            ["ZoneDesc"] = null, ["IsZoneExposed"] = 1, ["ExtendedObjectID"] = "zone-41",
        });

        ZoneDBData zone = ReadOne(typeof(ZoneTableColumns), "Zone", reader => new ZoneDBData(reader));

        // SQLite returns integers as 64-bit values. The record exposes ObjectID and ParentID as
        // uint and most other numeric columns as long.
        Assert.Equal(41u, zone.ObjectID);
        Assert.Equal(7u, zone.ParentID);
        // ParentType is stored as the integer of ObjectType.Area and read back as that enum
        // member.
        Assert.Equal(ObjectType.Area, zone.ParentType);
        Assert.Equal("zone-41", zone.ExtendedObjectID);
        Assert.Equal("Lobby downlights", zone.Name);
        Assert.Equal(3L, zone.Etag);
        Assert.Equal(15L, zone.IntegrationId);
        Assert.Equal(40L, zone.ZoneMasterId);
        Assert.Equal(900L, zone.BACNetId);
        // A NULL ZoneDesc stays null; it is not turned into an empty string.
        Assert.Null(zone.ZoneDesc);
        Assert.Equal(1L, zone.IsZoneExposed);
    }

    [Fact]
    public void FixtureRowBecomesAFixtureRecord()
    {
        // Columns left out of this dictionary, such as ZoneNumber-like counters of this layout,
        // hold 0.
        InsertRow(typeof(FixtureTableColumns), "Fixture", new()
        {
            ["ObjectID"] = 12, ["ExtendedObjectID"] = "fixture-12", ["Name"] = "Cove", ["GuiLoadType"] = 5, ["PhaseControl"] = null,
            ["LampWattage"] = 60, ["SoftwarePll"] = 1, ["MinHeatSetpointQ87DegF"] = 2688, ["MaxCoolSetpointQ87DegF"] = 11200,
        });

        FixtureDBData fixture = ReadOne(typeof(FixtureTableColumns), "Fixture", reader => new FixtureDBData(reader));

        Assert.Equal(12u, fixture.ObjectID);
        Assert.Equal("fixture-12", fixture.ExtendedObjectID);
        // LoadType is read from the GuiLoadType column, so the property name and the column name
        // differ.
        Assert.Equal(5, fixture.LoadType);
        Assert.Equal(0L, fixture.PhaseControl);           // a NULL phase control falls back to its default
        Assert.Equal(60L, fixture.LampWattage);
        Assert.Equal(1L, fixture.SoftwarePll);
        Assert.Equal(21.0, fixture.MinHeatSetpoint);      // Q8.7: 2688 / 128
        // 11200 / 128 = 87.5, the same Q8.7 scaling as the minimum heat setpoint.
        Assert.Equal(87.5, fixture.MaxCoolSetpoint);
    }

    [Fact]
    public void PresetAndItsAssignmentRowsBecomeRecords()
    {
        InsertRow(typeof(PresetTableColumns), "Preset", new()
        {
            ["ObjectID"] = 70, ["Name"] = "Evening", ["PresetType"] = 2, ["AffectedByGuestPresenceDetection"] = 1, ["ExtendedObjectID"] = "preset-70",
        });
        InsertRow(typeof(PresetAssignmentTableColumns), "PresetAssignment", new()
        {
            ["ObjectID"] = 71, ["ParentID"] = 70, ["RefAssignableObject"] = 41, ["AssignableObjectType"] = (int)ObjectType.Zone,
            ["AssignmentCommand"] = 3, ["AssignmentCommandGroup"] = 1, ["ExtendedObjectID"] = "assignment-71",
        });

        // The two ReadOne calls each select from their own table in the shared database.
        PresetDBData preset = ReadOne(typeof(PresetTableColumns), "Preset", reader => new PresetDBData(reader));
        PresetAssignmentDBData assignment = ReadOne(typeof(PresetAssignmentTableColumns), "PresetAssignment", reader => new PresetAssignmentDBData(reader));

        Assert.Equal("Evening", preset.Name);
        Assert.Equal(2L, preset.PresetType);
        Assert.Equal(70u, assignment.ParentID);
        // AssignableObjectId comes from the RefAssignableObject column and holds the zone's ID,
        // 41.
        Assert.Equal(41u, assignment.AssignableObjectId);
        Assert.Equal(ObjectType.Zone, assignment.AssignableObjectType);
        // The cast compares the stored number 3 without needing the enum member's name.
        Assert.Equal(3, (int)assignment.AssignmentCommandType);
    }

    [Fact]
    public void ChangeLogRowKeepsItsActionAndTheLastValueOfAProperty()
    {
        InsertRow(typeof(DatabaseModificationsTableColumns), "DatabaseModifications", new()
        {
            ["ObjectID"] = 41, ["DatabaseModificationsID"] = 9, ["ObjectType"] = (int)ObjectType.Zone,
            ["ModifiedTimestamp"] = "2026-12-16T02:00:00", ["DatabaseUpdateAction"] = (int)DatabaseUpdateActions.Delete,
        });

        DatabaseModificationsDBData change = ReadOne(typeof(DatabaseModificationsTableColumns), "DatabaseModifications", reader => new DatabaseModificationsDBData(reader));

        Assert.Equal(41u, change.ObjectID);
        Assert.Null(change.ParentID);                     // the change log has no ParentID column
        // With no ParentID column, ParentType reads as ObjectType.Unknown.
        Assert.Equal(ObjectType.Unknown, change.ParentType);
        Assert.Equal(ObjectType.Zone, change.ObjectType);
        Assert.Equal(DatabaseUpdateActions.Delete, change.DatabaseUpdateAction);
        // Adding the same property key twice keeps one entry, and the later value "b" replaces
        // "a".
        change.AddProperty(5, "a");
        change.AddProperty(5, "b");
        Assert.Equal("b", Assert.Single(change.PropertyData).Value);
    }

    [Fact]
    public void DateListStartsWithAnEmptyFixedDateListAndAFixedDateMayHaveNoYear()
    {
        // The key is ObjectId, with a lowercase d, because it has to equal the enum member name
        // exactly. Otherwise the column would get 0 and the ObjectID assertion below would fail.
        InsertRow(typeof(DateListTableColumns), "DateList", new() { ["ObjectId"] = 30, ["RecurrenceOverrideSetting"] = 1, ["DateListType"] = 2 });
        InsertRow(typeof(DateListFixedDatesTableColumns), "DateListFixedDates", new() { ["ObjectID"] = 31, ["Month"] = 12, ["DayOfMonth"] = 25, ["Year"] = null });

        DateListDBData dateList = ReadOne(typeof(DateListTableColumns), "DateList", reader => new DateListDBData(reader));
        DateListFixedDatesDBData fixedDate = ReadOne(typeof(DateListFixedDatesTableColumns), "DateListFixedDates", reader => new DateListFixedDatesDBData(reader));

        Assert.Equal(30u, dateList.ObjectID);
        Assert.Equal((DateListType)2, dateList.DateListType);
        // A new date list's fixed-date list is empty; fixed dates come from their own table.
        Assert.Empty(dateList.FixedDateList);
        Assert.Equal(12, fixedDate.Month);
        Assert.Equal(25, fixedDate.DayOfMonth);
        // A NULL Year reads as null, so a fixed date can recur every year.
        Assert.Null(fixedDate.Year);
    }

    [Fact]
    public void LedAndLinkNodeRecordsReadEachValueFromItsOwnColumn()
    {
        // SortOrder (3) and Etag (8) hold different values, so a record that read one from the
        // other's column would fail the assertion.
        InsertRow(typeof(LedTableColumns), "Led", new() { ["ObjectID"] = 50, ["Etag"] = 8, ["SortOrder"] = 3, ["ExtendedObjectID"] = "led-50" });
        // The byte arrays are bound as SQLite blobs.
        InsertRow(typeof(PegasusLinkNodeTableColumns), "PegasusLinkNode", new()
        {
            ["ObjectID"] = 60, ["ExtendedObjectID"] = "node-60", ["UnicastIPv6Address"] = new byte[] { 0xfd, 0, 1 }, ["EUI64"] = new byte[] { 0, 0x17, 0x88 },
        });

        LedDBData led = ReadOne(typeof(LedTableColumns), "Led", reader => new LedDBData(reader));
        PegasusLinkNodeDBData node = ReadOne(typeof(PegasusLinkNodeTableColumns), "PegasusLinkNode", reader => new PegasusLinkNodeDBData(reader));

        Assert.Equal(3L, led.SortOrder);
        // Assert.Equal compares the arrays element by element.
        Assert.Equal(new byte[] { 0xfd, 0, 1 }, node.UnicastIPv6Address);
        Assert.Equal(new byte[] { 0, 0x17, 0x88 }, node.EUI64);
    }

    [Fact]
    public void RowWithoutItsObjectIdOrExtendedObjectIdIsRefused()
    {
        InsertRow(typeof(ZoneTableColumns), "Zone", new() { ["ObjectID"] = null, ["ExtendedObjectID"] = "zone-x" });
        InsertRow(typeof(ControlStationDeviceTableColumns), "ControlStationDevice", new() { ["ObjectID"] = 80, ["ExtendedObjectID"] = null });

        // The row exists and Read succeeds, so the DataException comes from the record constructor
        // when it meets the NULL ObjectID.
        Assert.Throws<DataException>(() => ReadOne(typeof(ZoneTableColumns), "Zone", reader => new ZoneDBData(reader)));
        // Here the ObjectID is present but the ExtendedObjectID is NULL, and that alone is enough
        // to refuse the row.
        Assert.Throws<DataException>(() => ReadOne(typeof(ControlStationDeviceTableColumns), "ControlStationDevice", reader => new ControlStationDeviceDBData(reader)));
    }
}
