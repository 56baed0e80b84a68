/*
 * Tests of the SQLite data readers against small files built during each test. Global readers open
 * the single global preference database. Processor readers open the data file named by a system
 * id. The change-log reader joins DatabaseModifications rows with each object's own table to fill
 * in parents and properties. Each test deletes its file, creates untyped tables from the column
 * enums, writes rows with DataFiles, and then reads them through the reader under test. The
 * fixture supplies the connection-string and WHERE formats and points the global and transfer
 * folders at its temporary folder, so every file lands there.
 */
using System.Data.SQLite;
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.SQLiteDataReaders.DataReader;
using Belridor.Gulliver.SQLiteDataReaders.DataReader.GlobalDatabaseReaders;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.PCDesigner.SystemSync;
using Belridor.PCDesigner.SystemSync.SyncingErrors;
using Belridor.PCDesigner.SystemSyncCommon;
using Xunit;

namespace Belridor.Gulliver.SQLiteDataReaders.Tests;

/// <summary>
/// The fixture is taken as a constructor parameter only so that the schema-version test can place a
/// file in its folder.
/// </summary>
public class SQLiteDataReaderTests(ConfiguredFolder fixture) : IClassFixture<ConfiguredFolder>
{
    /// <summary>
    /// The global readers take no file name, so they all open the same global file; this lock is
    /// held for as long as the test rebuilds and reads that file.
    /// </summary>
    private static readonly object GlobalFile = new();

    [Fact]
    public void GlobalReadersSelectFromTheGlobalPreferenceDatabase()
    {
        lock (GlobalFile)
        {
            // The file takes no argument, and its name resolves under the configured global
            // folder.
            using var file = new SQLiteGlobalDBDataFile();
            File.Delete(file.FileName);
            DataFiles.CreateTable(file, nameof(SQLiteTables.TblPreferences), Enum.GetNames<GlobalPreferenceColumns>());
            DataFiles.CreateTable(file, nameof(SQLiteTables.TblDatabaseVersion), Enum.GetNames<GlobalDatabaseVersionColumns>());
            DataFiles.CreateTable(file, nameof(SQLiteTables.TblDeviceToolbox), Enum.GetNames<DeviceToolboxColumns>());
            // Two preferences: 7 is Blue and 8 is 24h.
            DataFiles.Write(file, nameof(SQLiteTables.TblPreferences), new() { ["PreferenceId"] = 7L, ["PreferenceValue"] = "Blue" }, new() { ["PreferenceId"] = 8L, ["PreferenceValue"] = "24h" });
            DataFiles.Write(file, nameof(SQLiteTables.TblDatabaseVersion), new Dictionary<string, object> { ["MajorVersion"] = 2L, ["MinorVersion"] = 0L, ["ReleaseVersion"] = 8L });
            DataFiles.Write(file, nameof(SQLiteTables.TblDeviceToolbox), new() { ["GlobalDeviceToolBoxID"] = 1L, ["ProductTypeID"] = 3L },
                new() { ["GlobalDeviceToolBoxID"] = 2L, ["ProductTypeID"] = 4L }, new() { ["GlobalDeviceToolBoxID"] = 5L, ["ProductTypeID"] = 3L });

            using (var preferences = new PreferenceSQLiteDataReader())
            {
                // With an id, the reader filters to that preference; without one, it returns every
                // row in insertion order.
                Assert.Equal(["Blue"], Values(preferences.GetReader(7), "PreferenceValue"));
                Assert.Equal(["Blue", "24h"], Values(preferences.GetReader(), "PreferenceValue"));
            }
            using (var version = new VersionSQLiteDataReader())
            using (IBelridorDataReader row = version.GetReader())
            {
                Assert.True(row.Read());
                // Values written as longs come back typed as byte, byte and ushort?, so the tuple
                // compares both type and value.
                Assert.Equal(((byte)2, (byte)0, (ushort?)8), (row.GetByte("MajorVersion"), row.GetByte("MinorVersion"), row.GetUInt16("ReleaseVersion")));
            }
            using (var toolboxes = new DeviceToolboxSQLiteDataReader())
            {
                // Filtering on product type 3 matches toolboxes 1 and 5 but not 2, which has type
                // 4; Values turns the ids into strings.
                Assert.Equal(["1", "5"], Values(toolboxes.GetReader(DeviceToolboxColumns.ProductTypeID, 3), "GlobalDeviceToolBoxID"));
            }

            // The file has no city table: the failed query comes back as a BelridorSQLiteException, and the
            // same reader opens a new connection for its next query.
            using var cities = new LocationCitySQLiteDataReader();
            Assert.Throws<BelridorSQLiteException>(() => cities.GetReader(LocationCityColumns.LocationStateID, 5));
            DataFiles.CreateTable(file, nameof(SQLiteTables.TblLocationCity), Enum.GetNames<LocationCityColumns>());
            // A single city row whose state id 5 matches the filter used before the table existed.
            DataFiles.Write(file, nameof(SQLiteTables.TblLocationCity), new Dictionary<string, object> { ["LocationCityId"] = 40L, ["LocationStateID"] = 5L, ["Description"] = "Allentown" });
            Assert.Equal(["Allentown"], Values(cities.GetReader(LocationCityColumns.LocationStateID, 5), "Description"));
        }
    }

    [Fact]
    public void ProcessorReadersLoadEveryRowAndLookOneUpForTheChangeLog()
    {
        const uint systemId = 11;
        using var file = new SQLiteProcessorSystemDataFile(systemId);
        File.Delete(file.FileName);
        DataFiles.CreateTable(file, nameof(SQLiteTables.Preset), Enum.GetNames<PresetTableColumns>());
        // Presets 21 (Evening, type 3) and 22 (Away, type 4); the helper parents both to area 5.
        DataFiles.Write(file, nameof(SQLiteTables.Preset), Preset(21, "Evening", 3), Preset(22, "Away", 4));

        using (var presets = new PresetSQLiteDataReader(systemId))
        {
            // The collection is loaded when the reader is built and keeps row order.
            Assert.Equal(["Evening", "Away"], presets.ProcessorDBDataCollection.Cast<PresetDBData>().Select(preset => preset.Name));

            // An Edit carries the preset's fields; an object id with no row leaves the entry as it came.
            DatabaseModificationsDBData edit = DataFiles.Modification(file, 22, (int)ObjectType.Preset, (int)DatabaseUpdateActions.Update);
            // The parent comes from preset 22's row, area 5, and the properties are keyed by
            // PropertySelection numbers.
            presets.PopulatePropertyData(edit);
            Assert.Equal((5u, ObjectType.Area), (edit.ParentID.Value, edit.ParentType));
            Assert.Equal("Away", edit.PropertyData[(uint)PropertySelection.Name]);
            // PresetType keeps the long type it was stored with.
            Assert.Equal(4L, edit.PropertyData[(uint)PropertySelection.PresetType]);

            // Object 99 has no preset row.
            DatabaseModificationsDBData missing = DataFiles.Modification(file, 99, (int)ObjectType.Preset, (int)DatabaseUpdateActions.Update);
            presets.PopulatePropertyData(missing);
            Assert.Null(missing.ParentID);
            Assert.Empty(missing.PropertyData);
        }
    }

    [Fact]
    public void ZoneReaderKeysAnUpdateByColumnAndAnInsertByNameOnly()
    {
        const uint systemId = 12;
        using var file = new SQLiteProcessorSystemDataFile(systemId);
        File.Delete(file.FileName);
        DataFiles.CreateTable(file, nameof(SQLiteTables.Zone), Enum.GetNames<ZoneTableColumns>());
        DataFiles.Write(file, nameof(SQLiteTables.Zone), new Dictionary<string, object>
        {
            ["ObjectID"] = 31L, ["ParentID"] = 5L, ["ParentType"] = (long)ObjectType.Area, ["Name"] = "Foyer", ["ZoneNumber"] = 2L, ["AddressOnLink"] = 9L, ["IsZoneExposed"] = 1L, ["ExtendedObjectID"] = "z31",
        });

        using var zones = new ZoneSQLiteDataReader(systemId);
        // An Update entry for zone 31, whose row has parent area 5, zone number 2 and address 9.
        DatabaseModificationsDBData update = DataFiles.Modification(file, 31, (int)ObjectType.Zone, (int)DatabaseUpdateActions.Update);
        zones.PopulatePropertyData(update);
        Assert.Equal((5u, ObjectType.Area), (update.ParentID.Value, update.ParentType));
        // On an update, properties are keyed by the ZoneTableColumns numbers of their columns.
        Assert.Equal("Foyer", update.PropertyData[(uint)ZoneTableColumns.Name]);
        Assert.Equal(9L, update.PropertyData[(uint)ZoneTableColumns.AddressOnLink]);
        Assert.Equal(2L, update.PropertyData[(uint)ZoneTableColumns.ZoneNumber]);

        // A second change-log row for the same zone, this time an Insert.
        DatabaseModificationsDBData insert = DataFiles.Modification(file, 31, (int)ObjectType.Zone, (int)DatabaseUpdateActions.Insert);
        zones.PopulatePropertyData(insert);
        // Comparing the whole dictionary shows that an insert carries only the name, under the
        // ObjectSQLiteColumns number.
        Assert.Equal(new Dictionary<uint, object> { [(uint)ObjectSQLiteColumns.Name] = "Foyer" }, insert.PropertyData);
    }

    [Fact]
    public void FixtureReaderKeysAnInsertByTheLoadTypeAndPhaseControlPropertyNumbers()
    {
        const uint systemId = 15;
        using var file = new SQLiteProcessorSystemDataFile(systemId);
        File.Delete(file.FileName);
        DataFiles.CreateTable(file, nameof(SQLiteTables.Fixture), Enum.GetNames<FixtureTableColumns>());
        // Load type 4 and phase control 2; every other column is zero or a bound.
        DataFiles.Write(file, nameof(SQLiteTables.Fixture), new Dictionary<string, object>
        {
            ["ObjectID"] = 91L, ["ParentID"] = 31L, ["ParentType"] = (long)ObjectType.Zone, ["ExtendedObjectID"] = "f91", ["GuiLoadType"] = 4L, ["PhaseControl"] = 2L,
            ["HardStart"] = 0L, ["SoftStart"] = 0L, ["VoltageCompensationDisabled"] = 0L, ["LowEnd"] = 1L, ["HighEnd"] = 100L,
            ["MinCoolSetpointQ87DegF"] = 0L, ["MaxCoolSetpointQ87DegF"] = 0L, ["MinHeatSetpointQ87DegF"] = 0L, ["MaxHeatSetpointQ87DegF"] = 0L,
        });

        using var fixtures = new FixtureSQLiteDataReader(systemId);
        DatabaseModificationsDBData insert = DataFiles.Modification(file, 91, (int)ObjectType.Fixture, (int)DatabaseUpdateActions.Insert);
        fixtures.PopulatePropertyData(insert);
        // The expected values are boxed ints, so the dictionary comparison also requires the
        // reader to turn the stored longs 4 and 2 into int.
        Assert.Equal(new Dictionary<uint, object> { [(uint)ConfigurationPropertyNumberEnum.LoadType] = 4, [(uint)ConfigurationPropertyNumberEnum.PhaseControl] = 2 }, insert.PropertyData);
    }

    [Fact]
    public void ChangeLogSinceTheLastSyncComesBackOnePerObjectWithItsBuilderProperties()
    {
        const uint systemId = 13;
        using var file = new SQLiteProcessorSystemDataFile(systemId);
        File.Delete(file.FileName);
        DataFiles.CreateTable(file, nameof(SQLiteTables.DatabaseModifications), Enum.GetNames<DatabaseModificationsTableColumns>());
        // Zone 31 has an update and then an insert. Date list 41, preset assignment 51, area 61
        // and processor 71 have one row each. Area 81's insert carries an earlier timestamp than
        // all the others.
        DataFiles.Write(file, nameof(SQLiteTables.DatabaseModifications),
            Change(31, 1, ObjectType.Zone, DatabaseUpdateActions.Update), Change(31, 2, ObjectType.Zone, DatabaseUpdateActions.Insert),
            Change(41, 3, ObjectType.DateList, DatabaseUpdateActions.Update), Change(51, 4, ObjectType.PresetAssignment, DatabaseUpdateActions.Insert),
            Change(61, 5, ObjectType.Area, DatabaseUpdateActions.Delete), Change(71, 6, ObjectType.Processor, DatabaseUpdateActions.Insert),
            Change(81, 7, ObjectType.Area, DatabaseUpdateActions.Insert, "2026-12-16T00:30:00Z"));
        DataFiles.CreateTable(file, nameof(SQLiteTables.Zone), Enum.GetNames<ZoneTableColumns>());
        DataFiles.Write(file, nameof(SQLiteTables.Zone), new Dictionary<string, object> { ["ObjectID"] = 31L, ["ParentID"] = 5L, ["ParentType"] = (long)ObjectType.Area, ["Name"] = "Foyer", ["ZoneNumber"] = 2L, ["AddressOnLink"] = 9L, ["IsZoneExposed"] = 1L, ["ExtendedObjectID"] = "z31" });
        DataFiles.CreateTable(file, nameof(SQLiteTables.DateList), Enum.GetNames<DateListTableColumns>());
        DataFiles.Write(file, nameof(SQLiteTables.DateList), new Dictionary<string, object>
        {
            ["ObjectId"] = 41L, ["ParentID"] = 8L, ["ParentType"] = (long)ObjectType.TimeClockEvent, ["RecurrenceOverrideSetting"] = (long)RecurrenceOverrideSettingType.RecurAnnually, ["DateListType"] = (long)DateListType.Dates,
        });
        // The enum's names are extended with ParentID, which links each fixed date to its date
        // list.
        DataFiles.CreateTable(file, nameof(SQLiteTables.DateListFixedDates), Enum.GetNames<DateListFixedDatesTableColumns>().Append("ParentID"));
        // Dates 42 (3/14) and 43 (12/25) belong to list 41; date 44 belongs to list 49 and must
        // not appear.
        DataFiles.Write(file, nameof(SQLiteTables.DateListFixedDates), FixedDate(42, 41, 3, 14), FixedDate(43, 41, 12, 25), FixedDate(44, 49, 1, 1));
        DataFiles.CreateTable(file, nameof(SQLiteTables.PresetAssignment), Enum.GetNames<PresetAssignmentTableColumns>());
        // Assignment 51 sits under preset 21, targets zone 31 and uses the GoToLoadState command.
        DataFiles.Write(file, nameof(SQLiteTables.PresetAssignment), new Dictionary<string, object>
        {
            ["ObjectID"] = 51L, ["ParentID"] = 21L, ["ParentType"] = (long)ObjectType.Preset, ["RefAssignableObject"] = 31L, ["AssignableObjectType"] = (long)ObjectType.Zone,
            ["AssignmentCommandGroup"] = 1L, ["AssignmentCommand"] = (long)AssignmentCommandType.GoToLoadState, ["ExtendedObjectID"] = "pa51",
        });
        DataFiles.CreateTable(file, nameof(SQLiteTables.AssignmentCommandGoToLoadStateParameter), Enum.GetNames<GoToLoadStateParameterTableColumns>());
        // The parameter row shares ObjectID 51 with its assignment.
        DataFiles.Write(file, nameof(SQLiteTables.AssignmentCommandGoToLoadStateParameter), new Dictionary<string, object>
        {
            ["ObjectID"] = 51L, ["Delay"] = 0L, ["Fade"] = 2L, ["Intensity"] = 75L, ["Vibrancy"] = 40L, ["CCT"] = 2700L, ["GUIAutoVibrancy"] = 1L,
        });

        // The last sync falls after area 81's row and before every other row.
        using var changeLog = new DatabaseModificationsSQLiteDataReader(systemId, new DateTime(2026, 12, 16, 1, 0, 0).GetJulianDayNumber());
        // Sorting by object id fixes the indices: 0 is the zone, 1 the date list, 2 the assignment
        // and 3 the area.
        var entries = changeLog.ProcessorDBDataCollection.Cast<DatabaseModificationsDBData>().OrderBy(entry => entry.ObjectID).ToList();

        // The processor object has no builder and the area's insert predates the sync: neither is read.
        Assert.Equal([(31u, DatabaseUpdateActions.Update), (41u, DatabaseUpdateActions.Update), (51u, DatabaseUpdateActions.Insert), (61u, DatabaseUpdateActions.Delete)],
            entries.Select(entry => (entry.ObjectID, entry.DatabaseUpdateAction)));
        // The zone's latest row is its insert; an update after the sync sends it as an update, keyed by column.
        Assert.Equal("Foyer", entries[0].PropertyData[(uint)ZoneTableColumns.Name]);
        // The date list's own dates, without their year (recurring annually), from FixedDateListUpdate on.
        Assert.Equal((8u, ObjectType.TimeClockEvent), (entries[1].ParentID.Value, entries[1].ParentType));
        // Each CustomDate prints as month,day, so the stored year 2027 does not appear.
        Assert.Equal(["3,14", "12,25"], ((IEnumerable<CustomDate>)entries[1].PropertyData[(uint)DateListTableColumns.FixedDateListUpdate]).Select(date => date.ToString()));
        // The load-state step of a new assignment: auto vibrancy recomputes the stored 40 from the CCT.
        Assert.Equal((21u, ObjectType.Preset), (entries[2].ParentID.Value, entries[2].ParentType));
        // Intensity comes back as uint 75 and CCT as int 2700.
        Assert.Equal((75u, 2700), (entries[2].PropertyData[(uint)PropertySelection.IntensityTKINT], entries[2].PropertyData[(uint)PropertySelection.ColorTK]));
        // The expected vibrancy comes from the same conversion with only the CCT known, not from
        // the stored 40.
        Assert.Equal(ColorConversion.GetOptimalVibrancy(int.MinValue, 2700, int.MinValue, int.MinValue), entries[2].PropertyData[(uint)PropertySelection.VibrancyTK]);
        // No CIE x is stored, so the entry holds int.MinValue.
        Assert.Equal(int.MinValue, entries[2].PropertyData[(uint)PropertySelection.CIExTK]);
        // A delete carries no properties.
        Assert.Empty(entries[3].PropertyData);
    }

    [Fact]
    public void ChangeLogActionsAreTheOnesTheSystemSyncReadsFromTheSameRows()
    {
        const uint systemId = 14;
        using var file = new SQLiteProcessorSystemDataFile(systemId);
        File.Delete(file.FileName);
        DataFiles.CreateTable(file, nameof(SQLiteTables.DatabaseModifications), Enum.GetNames<DatabaseModificationsTableColumns>());
        // The numbers as the processor stores them: 2 a new zone, 1 an edited zone, 3 a removed area.
        DataFiles.Write(file, nameof(SQLiteTables.DatabaseModifications), Stored(31, 1, ObjectType.Zone, 2), Stored(32, 2, ObjectType.Zone, 1), Stored(61, 3, ObjectType.Area, 3));
        DataFiles.CreateTable(file, nameof(SQLiteTables.Zone), Enum.GetNames<ZoneTableColumns>());
        DataFiles.Write(file, nameof(SQLiteTables.Zone), Zone(31, "Foyer"), Zone(32, "Porch"));
        // Both the data reader and the SystemSync source below read with this one last-sync value.
        uint lastSync = new DateTime(2026, 12, 16, 1, 0, 0).GetJulianDayNumber();

        using var changeLog = new DatabaseModificationsSQLiteDataReader(systemId, lastSync);
        var entries = changeLog.ProcessorDBDataCollection.Cast<DatabaseModificationsDBData>().OrderBy(entry => entry.ObjectID).ToList();
        Assert.Equal([(31u, DatabaseUpdateActions.Insert), (32u, DatabaseUpdateActions.Update), (61u, DatabaseUpdateActions.Delete)], entries.Select(entry => (entry.ObjectID, entry.DatabaseUpdateAction)));
        // A new zone carries its name alone, an edited one its columns.
        Assert.Equal([(uint)ObjectSQLiteColumns.Name], entries[0].PropertyData.Keys);
        Assert.Equal("Porch", entries[1].PropertyData[(uint)ZoneTableColumns.Name]);

        // The SystemSync data source reads the same file over its own connection, apart from the
        // data reader.
        using var connection = new SQLiteConnection(file.ConnectionString);
        connection.Open();
        // The DiagnosticCollector receives any errors the sync raises while reading.
        var modifications = new SQLiteProcessorDataSource(connection).GetProcessorModifications(new DiagnosticCollector(), lastSync);
        // Create, Update and Delete must line up object by object with the reader's Insert, Update
        // and Delete.
        Assert.Equal([(31u, EntityModificationType.Create), (32u, EntityModificationType.Update), (61u, EntityModificationType.Delete)],
            modifications.OrderBy(modification => modification.ObjectID).Select(modification => (modification.ObjectID, modification.ModificationType)));
    }

    [Fact]
    public void SchemaVersionIsTheNumericallyHighestOfTheSkeletonDatabase()
    {
        // The fixture's folder is new for each fixture, so this file does not need deleting first.
        var file = new PlainFile(Path.Combine(fixture.Folder, "belridor-athena-db-skeleton.sqlite"));
        DataFiles.CreateTable(file, nameof(SQLiteTables.VersionInfo), Enum.GetNames<VersionInfoTableColumns>());
        // Versions are stored as text. Compared as text, "9" would be highest, but numerically 10
        // is.
        DataFiles.Write(file, nameof(SQLiteTables.VersionInfo), Version(1, "9"), Version(2, "10"), Version(3, "2"));

        using var reader = new VersionInfoSQLiteDataReader();
        // LatestSchemaVersion is 10, as the test name requires the numeric maximum.
        Assert.Equal(10u, reader.LatestSchemaVersion);
    }

    /// <summary>
    /// The default timestamp falls after the last sync that the change-log tests use.
    /// </summary>
    private static Dictionary<string, object> Change(long objectId, long id, ObjectType type, DatabaseUpdateActions action, string timestamp = "2026-12-16T02:00:00Z") =>
        new() { ["ObjectID"] = objectId, ["DatabaseModificationsID"] = id, ["ObjectType"] = (long)type, ["ModifiedTimestamp"] = timestamp, ["DatabaseUpdateAction"] = (long)action };

    /// <summary>
    /// Takes the action as a raw long rather than a DatabaseUpdateActions value.
    /// </summary>
    private static Dictionary<string, object> Stored(long objectId, long id, ObjectType type, long action) =>
        new() { ["ObjectID"] = objectId, ["DatabaseModificationsID"] = id, ["ObjectType"] = (long)type, ["ModifiedTimestamp"] = "2026-12-16T02:00:00Z", ["DatabaseUpdateAction"] = action };

    /// <summary>
    /// Every zone gets parent area 5, zone number 2, address 9 and an ExtendedObjectID built from
    /// its id.
    /// </summary>
    private static Dictionary<string, object> Zone(long objectId, string name) => new()
    {
        ["ObjectID"] = objectId, ["ParentID"] = 5L, ["ParentType"] = (long)ObjectType.Area, ["Name"] = name, ["ZoneNumber"] = 2L, ["AddressOnLink"] = 9L, ["IsZoneExposed"] = 1L, ["ExtendedObjectID"] = $"z{objectId}",
    };

    /// <summary>
    /// Every fixed date is stored with the year 2027.
    /// </summary>
    private static Dictionary<string, object> FixedDate(long objectId, long parentId, long month, long day) =>
        new() { ["ObjectID"] = objectId, ["ParentID"] = parentId, ["Month"] = month, ["DayOfMonth"] = day, ["Year"] = 2027L };

    /// <summary>
    /// Each version points back to id − 1 with a null previous version, so version 1 points to 0.
    /// </summary>
    private static Dictionary<string, object> Version(long id, string version) =>
        new() { ["VersionInfoID"] = id, ["Version"] = version, ["PreviousVersionInfoID"] = id - 1, ["PreviousVersion"] = null };

    /// <summary>
    /// SortOrder repeats the object id, and the parent is always area 5.
    /// </summary>
    private static Dictionary<string, object> Preset(long objectId, string name, long presetType) => new()
    {
        ["ObjectID"] = objectId, ["ParentID"] = 5L, ["ParentType"] = (long)ObjectType.Area, ["Etag"] = 1L, ["SortOrder"] = objectId,
        ["AffectedByGuestPresenceDetection"] = 0L, ["PresetType"] = presetType, ["Name"] = name, ["ExtendedObjectID"] = $"x{objectId}",
    };

    /// <summary>
    /// Reads every row, converts the column to a string so numbers compare as text, and disposes
    /// the reader once it is done.
    /// </summary>
    private static List<string> Values(IBelridorDataReader reader, string column)
    {
        using (reader)
        {
            var values = new List<string>();
            while (reader.Read())
            {
                values.Add(Convert.ToString(reader.GetActualValue(column)));
            }
            return values;
        }
    }
}
