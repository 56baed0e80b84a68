/*
 * Exercises the sync pipeline piece by piece: cloud key parsing, squashing of processor
 * modifications, staging rows read from a throwaway SQLite processor file, ordering of cloud
 * areas, and a whole cloud sync over an empty download. Each test builds its input in memory or in
 * a temporary database and reads the outcome from a DiagnosticCollector. The collector's
 * recoverable errors, non-recoverable errors and warnings are checked separately.
 */
using System.Data.SQLite;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.StagedDomainObjects;
using Belridor.PCDesigner.SystemSync;
using Belridor.PCDesigner.SystemSync.CloudKey;
using Belridor.PCDesigner.SystemSync.OverallProcess;
using Belridor.PCDesigner.SystemSync.Preprocess;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSync.SyncFromCloud;
using Belridor.Gulliver.DomainObjects.SystemSyncUtils;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.TelsaTra.Dto;
using Belridor.PCDesigner.SystemSync.SyncingErrors;
using Belridor.PCDesigner.SystemSync.SyncingWarnings;
using Belridor.PCDesigner.SystemSyncCommon;
using Xunit;

namespace Belridor.PCDesigner.Tests;

public class SystemSyncTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so the I18N resource folder is set before every
    /// test runs.
    /// </summary>
    public SystemSyncTests()
    {
        I18NConfiguration.ResourceFolderPath = Path.Combine(AppContext.BaseDirectory, "res");
    }

    [Fact]
    public void CloudKeyParsesAndFormatsAUrlAndRefusesAnOddPath()
    {
        var key = CloudPrimaryKey.CreateFromUrl("/place/p1/design-option/d7/");

        Assert.Equal(CloudPrimaryKeyType.DesignOption, key.Type);
        Assert.Equal("d7", key.ID);
        Assert.Equal("p1", key.RootTenancy().ID);
        // The leading and trailing slashes of the parsed URL are not kept in the text form.
        Assert.Equal("place/p1/design-option/d7", key.ToString());
        // A path ending on a type segment with no ID after it is refused.
        Assert.Throws<ArgumentException>(() => CloudPrimaryKey.CreateFromUrl("place/p1/area"));
    }

    [Fact]
    public void SquasherDropsCreateThenDeleteAndReportsUpdateAfterDelete()
    {
        var collector = new DiagnosticCollector();
        // All eight entries share object type 2. Object 1 goes Create, Update, Delete and drops
        // out entirely. Object 2 ends on a Delete with an Update after it, and object 3 has two
        // Deletes. Between them objects 2 and 3 yield one recoverable error and one
        // SquashModificationWarning, and each survives as a single Delete.
        var edits = ModificationsSquasher.SquashModifications(new List<ProcessorModification>
        {
            new(1, 2, EntityModificationType.Create),
            new(1, 2, EntityModificationType.Update),
            new(2, 2, EntityModificationType.Update),
            new(1, 2, EntityModificationType.Delete),
            new(2, 2, EntityModificationType.Delete),
            new(2, 2, EntityModificationType.Update),
            new(3, 2, EntityModificationType.Delete),
            new(3, 2, EntityModificationType.Delete),
        }, collector);

        Assert.Equal(new uint[] { 2, 3 }, edits.Select(e => e.ObjectID));
        Assert.All(edits, e => Assert.Equal(EntityModificationType.Delete, e.ModificationType));
        Assert.Single(collector.RecoverableErrors);
        Assert.IsType<SquashModificationWarning<ProcessorModification, uint, ushort>>(Assert.Single(collector.Warnings));
    }

    [Fact]
    public void ProcessorFileIsStagedThroughTheRepositoryWithErrorsCollected()
    {
        // A GUID in "N" form (32 hex digits, no hyphens) gives each run its own file.
        string file = Path.Combine(Path.GetTempPath(), $"pcd-{Guid.NewGuid():N}.sqlite");
        using (var connection = new SQLiteConnection($"Data Source={file}"))
        {
            connection.Open();
            var zoneType = (ushort)ObjectType.Zone;
            // Zone 20 has two modification rows, so three edits remain after squashing, one each
            // for objects 10, 20 and 30. Zone 20's parent 99 has no area row and zone 30 has a
            // null extendedobjectid; these two rows drive the expected errors.
            Execute(connection,
                "create table DatabaseModifications (DatabaseModificationsID integer primary key, ObjectID integer, ObjectType integer, DatabaseUpdateAction integer, ModifiedTimestamp text)",
                $"insert into DatabaseModifications (ObjectID, ObjectType, DatabaseUpdateAction, ModifiedTimestamp) values (10, {zoneType}, 2, '2026-01-01T00:00:00'), (20, {zoneType}, 2, '2026-01-01T00:00:01'), (20, {zoneType}, 1, '2026-01-01T00:00:02'), (30, {zoneType}, 2, '2026-01-01T00:00:03')",
                "create table area (objectid integer, name text)",
                "insert into area values (5, 'Lobby')",
                "create table zone (objectid integer, extendedobjectid text, parentid integer, parenttype integer, zonemasterid integer, sortorder integer, integrationid integer, raiselowerconfiguration integer, name text, zonenumber integer, controltype integer, bacnetid integer, addressonlink integer, zonetype integer, zonedesc text, iszoneexposed integer)",
                "insert into zone values (10, 'z-10', 5, 2, null, 1, 7, null, 'Downlights', 1, 1, null, null, null, null, 1)",
                "insert into zone values (20, 'z-20', 99, 2, null, 2, null, null, 'Wall Wash', 2, 1, null, null, null, null, 0)",
                "insert into zone values (30, null, 5, 2, null, 3, null, null, 'Cove', 3, 1, null, null, null, null, 0)");

            var source = new SQLiteProcessorDataSource(connection);
            var collector = new DiagnosticCollector();
            var edits = ModificationsSquasher.SquashModifications(source.GetProcessorModifications(collector, 0), collector);
            Assert.Equal(new uint[] { 10, 20, 30 }, edits.Select(e => e.ObjectID));
            Assert.All(edits, e => Assert.Equal(ObjectType.Zone, e.ObjectType));

            var repository = new StagedObjectsRepository();
            // Problems found while staging go into the collector instead of being thrown, so the
            // call returns and the checks below can read them.
            repository.AddStagedObjects(edits, collector, source);

            var zone = repository.Get<StagedZone>(ObjectType.Zone, 10)!;
            // Comparing one tuple checks six fields at once: controltype 1 is read as Dimmed,
            // iszoneexposed 1 as true, and the zone counts as new.
            Assert.Equal(("z-10", 5u, "Downlights", StagedEnums.ControlType.Dimmed, true, true), (zone.ExtendedObjectId, zone.ParentId, zone.Name, zone.ControlType, zone.IsZoneExposed, zone.IsNewObject));
            // Zone 20 is still staged despite its unknown parent, while zone 30, which lacks an
            // ExtendedObjectId, is not.
            Assert.NotNull(repository.Get<StagedZone>(ObjectType.Zone, 20));
            Assert.Null(repository.Get<StagedZone>(ObjectType.Zone, 30));
            var errors = collector.NonRecoverableErrors.ToList();
            Assert.Equal(2, errors.Count);
            Assert.Equal(99u, Assert.IsType<InvalidRelationshipError>(errors[0]).RelationshipId);
            Assert.Contains("ExtendedObjectId", Assert.IsType<StagedObjectCreationError>(errors[1]).Message);
        }
        // Clearing the pools closes the pooled connection's file handle; without it, deleting the
        // file can fail on Windows.
        SQLiteConnection.ClearAllPools();
        File.Delete(file);
    }

    /// <summary>
    /// Runs each statement in order as its own non-query command; a failing statement throws and
    /// the rest are not run.
    /// </summary>
    private static void Execute(SQLiteConnection connection, params string[] statements)
    {
        foreach (var statement in statements)
        {
            using var command = connection.CreateCommand();
            command.CommandText = statement;
            command.ExecuteNonQuery();
        }
    }

    [Fact]
    public void CloudAreasAreOrderedParentsFirstAndAnAreaWithoutParentIsReported()
    {
        // The null-forgiving operator lets a null parent reference through, so area d can be built
        // without one.
        static NdtAreaDto Area(string id, string? parent) => new() { Self = $"/place/p1/area/{id}", ParentReference = parent! };
        // Listed children first so the test shows the reordering: a sits under a logical system, b
        // under a, c under b, and d has no parent.
        var areas = new List<NdtAreaDto>
        {
            Area("c", "/place/p1/area/b"),
            Area("b", "/place/p1/area/a"),
            Area("a", "/place/p1/logical-system/s1"),
            Area("d", null),
        };
        var collector = new DiagnosticCollector();

        var modifications = new AreaDataSource(areas).GetModifications(collector);

        // Parents come before children, and d, whose parent reference is missing, is still
        // returned, last.
        Assert.Equal(new[] { "a", "b", "c", "d" }, modifications.Select(m => m.ObjectID));
        Assert.All(modifications, m => Assert.Equal(EntityModificationType.Update, m.ModificationType));
        // The error is read from the keys of RecoverableErrors, so the single key is the error
        // object itself.
        var error = Assert.Single(collector.RecoverableErrors.Keys);
        Assert.Equal("d", Assert.IsType<AreaParentRefMissingInDataSourceError>(error).AreaWithMissingParentRef);
    }

    [Fact]
    public void CloudSyncRunsThroughItsContainerAndReportsAnEmptyDownload()
    {
        // As 047 joins it: the container gives the collector and the syncer over a CloudDataSource.
        CloudSyncContainer.Instance.Init();
        var collector = CloudSyncContainer.Instance.GetDiagnosticCollector()!;
        var builder = GenesisData.GetBuilder().AddAreas([]);
        // The builder refuses devices at this point; once a matcher and a translator are added,
        // the same empty device list is accepted.
        Assert.Throws<ArgumentException>(() => builder.AddDevices([]));
        var genesis = builder.AddMatcher(new ModelInfoMatcher(new ModelInfoSelector()))
            .AddPolarisProductTranslatorApiService(new NoTranslator())
            .AddDevices([]).Build();

        // An empty download yields no staged objects, no errors and exactly one
        // NoModificationFoundWarning.
        var result = CloudSyncContainer.Instance.GetSystemSyncer(collector, new CloudDataSource(genesis), new DomainObjectLoader())!.Sync();

        Assert.IsType<NoModificationFoundWarning>(Assert.Single(result.Warnings));
        Assert.Empty(result.GetSyncedStagedObjects());
        Assert.Empty(result.NonRecoverableErrors);
    }

    /// <summary>The cloud's product translator (it needs a signed-in user); with no devices nothing asks it.</summary>
    private sealed class NoTranslator : IPolarisProductTranslatorApiService
    {
        /// <summary>
        /// Every member throws NotSupportedException, so the sync passing shows none of them was
        /// called.
        /// </summary>
        public Task<List<Belridor.Gulliver.TelsaTra.Dto.PolarisProductTranslator.GetDesignerConfigurableProductsResponse>> GetDesignerConfigurableProducts(CancellationToken cancellationToken) => throw new NotSupportedException();
        public Task<Belridor.Gulliver.TelsaTra.Dto.PolarisProductTranslator.DesignerConfigureResponse?> CreateDesignerConfiguredProducts(Belridor.Gulliver.TelsaTra.Dto.PolarisProductTranslator.DesignerConfigureRequest request, CancellationToken cancellationToken) => throw new NotSupportedException();
        public Task<Belridor.Gulliver.TelsaTra.Dto.PolarisProductTranslator.TranslateToDesignerResponse> TranslateConfiguredProductToDesigner(string productReferenceKey, CancellationToken cancellationToken) => throw new NotSupportedException();
    }
}
