/*
 * Builds a processor's SQLite system data file by hand, reads its change log back through
 * DatabaseModificationsSQLiteDataReader, and checks what the presync makes of the rows. Each test
 * deletes any earlier file for its own system id. It then creates tables whose columns are the
 * member names of the column enums, and fills them through Write, which derives its INSERT text
 * from the first row's keys. One test passes the rows to ProjectSyncManager.PopulateTweaks and
 * expects no tweaks. The other checks the property keys and values carried by an inserted preset
 * assignment's entry.
 */
using System.Data.SQLite;
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLite;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.SQLiteDataReaders;
using Belridor.Gulliver.SQLiteDataWriterService;
using Belridor.PCDesigner.DatabaseAccessServices.Sqlite;
using Xunit;

namespace Belridor.Gulliver.ProjectSyncManager.Tests
{
    // The presync: the processor's change log (its DatabaseModifications table, read through 022's reader, as
    // PopulateTweaksIfAvailable reads it) turned into mock objects and values to merge.
    [Collection("Sync")]
    public class PresyncTests
    {
        [Fact]
        public void AChangeLogWithNothingToMergeReportsNoTweaks()
        {
            const uint systemId = 21;
            using var file = new SQLiteProcessorSystemDataFile(systemId);
            // Deleting first means the tables below go into an empty file, whatever an earlier run
            // left; File.Delete does nothing if the file is absent.
            File.Delete(file.FileName);
            Execute(file, $"CREATE TABLE {nameof(SQLiteTables.DatabaseModifications)} ({string.Join(",", Enum.GetNames<DatabaseModificationsTableColumns>())})");
            // Two log entries: an update of zone 31 and a delete of area 61.
            Write(file, nameof(SQLiteTables.DatabaseModifications),
                Change(31, 1, ObjectType.Zone, DatabaseUpdateActions.Update), Change(61, 2, ObjectType.Area, DatabaseUpdateActions.Delete));
            Execute(file, $"CREATE TABLE {nameof(SQLiteTables.Zone)} ({string.Join(",", Enum.GetNames<ZoneTableColumns>())})");
            // The updated zone's row, its ObjectID 31 matching the update entry above.
            Write(file, nameof(SQLiteTables.Zone), new Dictionary<string, object>
            {
                ["ObjectID"] = 31L, ["ParentID"] = 5L, ["ParentType"] = (long)ObjectType.Area, ["Name"] = "Foyer", ["ZoneNumber"] = 2L, ["AddressOnLink"] = 9L, ["IsZoneExposed"] = 1L, ["ExtendedObjectID"] = "z31",
            });

            // The second argument is a Julian day number computed from a fixed time; both rows
            // written above must be read back after it.
            using var changeLog = new DatabaseModificationsSQLiteDataReader(systemId, new DateTime(2026, 12, 16, 1, 0, 0).GetJulianDayNumber());
            var rows = changeLog.ProcessorDBDataCollection.OfType<DatabaseModificationsDBData>().ToList();
            // Both log rows come back as DatabaseModificationsDBData, the delete included.
            Assert.Equal(2, rows.Count);

            // Cleanup runs before Instance is touched, so the count, collection and statuses
            // checked below come from this populate alone.
            ProjectSyncManager.Cleanup();
            var statuses = new List<ProjectSyncStatus>();
            // Statuses are gathered from the event, so the assertion compares the exact sequence
            // PopulateTweaks raised: here just NoTweaksFound.
            ProjectSyncManager.Instance.ProjectSyncStatusUpdate += (sender, status) => statuses.Add(status);
            ProjectSyncManager.Instance.PopulateTweaks(rows);

            // A zone has no mock object (its renames are value tweaks), and a removal carries no properties.
            Assert.Equal(1, ProjectSyncManager.Instance.UnsupportedObjectsCount);
            Assert.Empty(ProjectSyncManager.Instance.ProjectMockObjectsCollection);
            Assert.Equal([ProjectSyncStatus.NoTweaksFound], statuses);
        }

        [Fact]
        public void ANewLevelReachesTheSyncUnderTheLevelFadeAndDelayProperties()
        {
            const uint systemId = 22;
            using var file = new SQLiteProcessorSystemDataFile(systemId);
            File.Delete(file.FileName);
            Execute(file, $"CREATE TABLE {nameof(SQLiteTables.DatabaseModifications)} ({string.Join(",", Enum.GetNames<DatabaseModificationsTableColumns>())})");
            // One insert entry, for preset assignment 51.
            Write(file, nameof(SQLiteTables.DatabaseModifications), Change(51, 1, ObjectType.PresetAssignment, DatabaseUpdateActions.Insert));
            Execute(file, $"CREATE TABLE {nameof(SQLiteTables.PresetAssignment)} ({string.Join(",", Enum.GetNames<PresetAssignmentTableColumns>())})");
            // The assignment uses the GotoLevel command; its level, fade and delay sit in the
            // parameter row written below, linked by ObjectID 51.
            Write(file, nameof(SQLiteTables.PresetAssignment), new Dictionary<string, object>
            {
                ["ObjectID"] = 51L, ["ParentID"] = 21L, ["ParentType"] = (long)ObjectType.Preset, ["RefAssignableObject"] = 31L, ["AssignableObjectType"] = (long)ObjectType.Zone,
                ["AssignmentCommandGroup"] = 1L, ["AssignmentCommand"] = (long)AssignmentCommandType.GotoLevel, ["ExtendedObjectID"] = "pa51",
            });
            Execute(file, $"CREATE TABLE {nameof(SQLiteTables.AssignmentCommandGoToLevelParameter)} ({string.Join(",", Enum.GetNames<GoToLevelParamTableColumns>())})");
            // Every column first gets 0L, so the insert supplies a value for each. Only ObjectID,
            // Level, Fade and Delay are then set.
            var level = Enum.GetNames<GoToLevelParamTableColumns>().ToDictionary(column => column, column => (object)0L);
            (level["ObjectID"], level["Level"], level["Fade"], level["Delay"]) = (51L, 75L, 2L, 1L);
            Write(file, nameof(SQLiteTables.AssignmentCommandGoToLevelParameter), level);

            using var changeLog = new DatabaseModificationsSQLiteDataReader(systemId, new DateTime(2026, 12, 16, 1, 0, 0).GetJulianDayNumber());
            // The single insert must yield exactly one change-log entry.
            var entry = Assert.Single(changeLog.ProcessorDBDataCollection.OfType<DatabaseModificationsDBData>());

            // PopulateTweaks reads each key of an inserted object's entry as a ConfigurationPropertyNumberEnum.
            var tweaks = entry.PropertyData.ToDictionary(property => (ConfigurationPropertyNumberEnum)property.Key, property => property.Value);
            // Dictionary equality means exactly these three keys are present, so the zeroed
            // columns add no properties. Values written as longs 75, 2 and 1 come back as uint.
            Assert.Equal(new Dictionary<ConfigurationPropertyNumberEnum, object>
            {
                [ConfigurationPropertyNumberEnum.Level] = 75u, [ConfigurationPropertyNumberEnum.Fade] = 2u, [ConfigurationPropertyNumberEnum.Delay] = 1u,
            }, tweaks);
        }

        /// <summary>
        /// Builds one change-log row. ObjectType and DatabaseUpdateAction are stored as their long
        /// values, and every row gets the same timestamp text.
        /// </summary>
        private static Dictionary<string, object> Change(long objectId, long id, ObjectType type, DatabaseUpdateActions action) =>
            new() { ["ObjectID"] = objectId, ["DatabaseModificationsID"] = id, ["ObjectType"] = (long)type, ["ModifiedTimestamp"] = "2026-12-16T02:00:00Z", ["DatabaseUpdateAction"] = (long)action };

        /// <summary>
        /// The INSERT text comes from rows[0].Keys, so at least one row is needed and every row
        /// must carry the same keys.
        /// </summary>
        private static void Write(ISQLiteDataFile file, string table, params Dictionary<string, object>[] rows)
        {
            using var writer = new SQLiteWriterService(file, SQLiteDatabaseUtilities.GetInsertCommandText(rows[0].Keys, table), rows.ToList());
            writer.Write();
        }

        /// <summary>
        /// Runs one statement, used here for CREATE TABLE, on its own connection opened from the
        /// file's connection string; the connection is disposed when the method returns.
        /// </summary>
        private static void Execute(ISQLiteDataFile file, string sql)
        {
            using var connection = new SQLiteConnection(file.ConnectionString);
            connection.Open();
            using var command = new SQLiteCommand(sql, connection);
            command.ExecuteNonQuery();
        }
    }
}
