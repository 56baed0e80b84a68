/*
 * Checks how the change-log reader folds several rows for one object. The test writes an update
 * and then a delete for the same area into a fresh processor data file, both after the last-sync
 * time. It then expects a single entry carrying the delete. The class's fixture changes the
 * process's current directory and configuration, which is why the collection definition turns off
 * parallel runs.
 */
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Xunit;

namespace Belridor.Gulliver.SQLiteDataReaders.Tests;

/// <summary>Runs alone, after the other classes, as its folder becomes the process's configured folder.</summary>
[CollectionDefinition(nameof(ChangeLogTests), DisableParallelization = true)]
public sealed class ChangeLogCollection;

/// <summary>The processor's change log as the sync reads it.</summary>
[Collection(nameof(ChangeLogTests))]
public class ChangeLogTests : IClassFixture<ConfiguredFolder>
{
    [Fact]
    public void AnObjectEditedAndThenDeletedSinceTheLastSyncIsSentAsADelete()
    {
        const uint systemId = 15;
        using var file = new SQLiteProcessorSystemDataFile(systemId);
        // Deleting first means that rows left from an earlier run cannot add entries.
        File.Delete(file.FileName);
        DataFiles.CreateTable(file, nameof(SQLiteTables.DatabaseModifications), Enum.GetNames<DatabaseModificationsTableColumns>());
        DataFiles.Write(file, nameof(SQLiteTables.DatabaseModifications),
            new() { ["ObjectID"] = 61L, ["DatabaseModificationsID"] = 1L, ["ObjectType"] = (long)ObjectType.Area, ["ModifiedTimestamp"] = "2026-12-16T02:00:00Z", ["DatabaseUpdateAction"] = (long)DatabaseUpdateActions.Update },
            new() { ["ObjectID"] = 61L, ["DatabaseModificationsID"] = 2L, ["ObjectType"] = (long)ObjectType.Area, ["ModifiedTimestamp"] = "2026-12-16T02:30:00Z", ["DatabaseUpdateAction"] = (long)DatabaseUpdateActions.Delete });

        // The last-sync value is the Julian day number of a time before both rows.
        using var changeLog = new DatabaseModificationsSQLiteDataReader(systemId, new DateTime(2026, 12, 16, 1, 0, 0).GetJulianDayNumber());
        // The two rows with modification ids 1 and 2 collapse into one entry with the later
        // action.
        Assert.Equal([(61u, DatabaseUpdateActions.Delete)],
            changeLog.ProcessorDBDataCollection.Cast<DatabaseModificationsDBData>().Select(entry => (entry.ObjectID, entry.DatabaseUpdateAction)));
    }
}
