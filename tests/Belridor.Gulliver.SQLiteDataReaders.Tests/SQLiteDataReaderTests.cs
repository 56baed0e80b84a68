using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.SQLiteDataReaders.DataReader;
using Belridor.Gulliver.SQLiteDataReaders.DataReader.GlobalDatabaseReaders;
using Belridor.PCDesigner.DatabaseAccessServices;
using Xunit;

namespace Belridor.Gulliver.SQLiteDataReaders.Tests;

public class SQLiteDataReaderTests(ConfiguredFolder fixture) : IClassFixture<ConfiguredFolder>
{
    private static readonly object GlobalFile = new();

    [Fact]
    public void GlobalReadersSelectFromTheGlobalPreferenceDatabase()
    {
        lock (GlobalFile)
        {
            using var file = new SQLiteGlobalDBDataFile();
            File.Delete(file.FileName);
            DataFiles.CreateTable(file, nameof(SQLiteTables.TblPreferences), Enum.GetNames<GlobalPreferenceColumns>());
            DataFiles.CreateTable(file, nameof(SQLiteTables.TblDatabaseVersion), Enum.GetNames<GlobalDatabaseVersionColumns>());
            DataFiles.CreateTable(file, nameof(SQLiteTables.TblDeviceToolbox), Enum.GetNames<DeviceToolboxColumns>());
            DataFiles.Write(file, nameof(SQLiteTables.TblPreferences), new() { ["PreferenceId"] = 7L, ["PreferenceValue"] = "Blue" }, new() { ["PreferenceId"] = 8L, ["PreferenceValue"] = "24h" });
            DataFiles.Write(file, nameof(SQLiteTables.TblDatabaseVersion), new Dictionary<string, object> { ["MajorVersion"] = 2L, ["MinorVersion"] = 0L, ["ReleaseVersion"] = 8L });
            DataFiles.Write(file, nameof(SQLiteTables.TblDeviceToolbox), new() { ["GlobalDeviceToolBoxID"] = 1L, ["ProductTypeID"] = 3L },
                new() { ["GlobalDeviceToolBoxID"] = 2L, ["ProductTypeID"] = 4L }, new() { ["GlobalDeviceToolBoxID"] = 5L, ["ProductTypeID"] = 3L });

            using (var preferences = new PreferenceSQLiteDataReader())
            {
                Assert.Equal(["Blue"], Values(preferences.GetReader(7), "PreferenceValue"));
                Assert.Equal(["Blue", "24h"], Values(preferences.GetReader(), "PreferenceValue"));
            }
            using (var version = new VersionSQLiteDataReader())
            using (IBelridorDataReader row = version.GetReader())
            {
                Assert.True(row.Read());
                Assert.Equal(((byte)2, (byte)0, (ushort?)8), (row.GetByte("MajorVersion"), row.GetByte("MinorVersion"), row.GetUInt16("ReleaseVersion")));
            }
            using (var toolboxes = new DeviceToolboxSQLiteDataReader())
            {
                Assert.Equal(["1", "5"], Values(toolboxes.GetReader(DeviceToolboxColumns.ProductTypeID, 3), "GlobalDeviceToolBoxID"));
            }

            // The file has no city table: the failed query comes back as a BelridorSQLiteException, and the
            // same reader opens a new connection for its next query.
            using var cities = new LocationCitySQLiteDataReader();
            Assert.Throws<BelridorSQLiteException>(() => cities.GetReader(LocationCityColumns.LocationStateID, 5));
            DataFiles.CreateTable(file, nameof(SQLiteTables.TblLocationCity), Enum.GetNames<LocationCityColumns>());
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
        DataFiles.Write(file, nameof(SQLiteTables.Preset), Preset(21, "Evening", 3), Preset(22, "Away", 4));

        using (var presets = new PresetSQLiteDataReader(systemId))
        {
            Assert.Equal(["Evening", "Away"], presets.ProcessorDBDataCollection.Cast<PresetDBData>().Select(preset => preset.Name));

            // An Edit carries the preset's fields; an object id with no row leaves the entry as it came.
            DatabaseModificationsDBData edit = DataFiles.Modification(file, 22, (int)ObjectType.Preset, (int)DatabaseUpdateActions.Edit);
            presets.PopulatePropertyData(edit);
            Assert.Equal((5u, ObjectType.Area), (edit.ParentID.Value, edit.ParentType));
            Assert.Equal("Away", edit.PropertyData[(uint)PropertySelection.Name]);
            Assert.Equal(4L, edit.PropertyData[(uint)PropertySelection.PresetType]);

            DatabaseModificationsDBData missing = DataFiles.Modification(file, 99, (int)ObjectType.Preset, (int)DatabaseUpdateActions.Edit);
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
        DatabaseModificationsDBData update = DataFiles.Modification(file, 31, (int)ObjectType.Zone, (int)DatabaseUpdateActions.Update);
        zones.PopulatePropertyData(update);
        Assert.Equal((5u, ObjectType.Area), (update.ParentID.Value, update.ParentType));
        Assert.Equal("Foyer", update.PropertyData[(uint)ZoneTableColumns.Name]);
        Assert.Equal(9L, update.PropertyData[(uint)ZoneTableColumns.AddressOnLink]);
        Assert.Equal(2L, update.PropertyData[(uint)ZoneTableColumns.ZoneNumber]);

        DatabaseModificationsDBData insert = DataFiles.Modification(file, 31, (int)ObjectType.Zone, (int)DatabaseUpdateActions.Insert);
        zones.PopulatePropertyData(insert);
        Assert.Equal(new Dictionary<uint, object> { [(uint)ObjectSQLiteColumns.Name] = "Foyer" }, insert.PropertyData);
    }

    [Fact]
    public void SchemaVersionIsTheNumericallyHighestOfTheSkeletonDatabase()
    {
        var file = new PlainFile(Path.Combine(fixture.Folder, "belridor-athena-db-skeleton.sqlite"));
        DataFiles.CreateTable(file, nameof(SQLiteTables.VersionInfo), Enum.GetNames<VersionInfoTableColumns>());
        DataFiles.Write(file, nameof(SQLiteTables.VersionInfo), Version(1, "9"), Version(2, "10"), Version(3, "2"));

        using var reader = new VersionInfoSQLiteDataReader();
        Assert.Equal(10u, reader.LatestSchemaVersion);
    }

    private static Dictionary<string, object> Version(long id, string version) =>
        new() { ["VersionInfoID"] = id, ["Version"] = version, ["PreviousVersionInfoID"] = id - 1, ["PreviousVersion"] = null };

    private static Dictionary<string, object> Preset(long objectId, string name, long presetType) => new()
    {
        ["ObjectID"] = objectId, ["ParentID"] = 5L, ["ParentType"] = (long)ObjectType.Area, ["Etag"] = 1L, ["SortOrder"] = objectId,
        ["AffectedByGuestPresenceDetection"] = 0L, ["PresetType"] = presetType, ["Name"] = name, ["ExtendedObjectID"] = $"x{objectId}",
    };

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
