/*
 * Runs several infrastructure parts through the program's own entry points: the settings document
 * from the fixture's folder extended in memory, the application flag enum, the domain-object cache
 * fed with a minimal domain object, the protocol writer and reader for a shade level, and the
 * debouncer pipeline driven by a recording executor. The configuration, the cache and the
 * feature-flag service are shared singletons. Tests that switch the configuration or the flag
 * service put them back at the end. The cache tests use id ranges of their own, 7000s and 6900s,
 * since entries stay in the shared cache. The debounce test runs on real time: a 150 ms debounce,
 * checked at 50 ms and again after a further second.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Debouncer;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.NetworkFramework;
using Xunit;

namespace Belridor.Gulliver.Infrastructure.Tests;

/// <summary>A domain object as the domain-object parts hand one to the cache.</summary>
internal sealed class Area : IDomainObject
{
    /// <summary>
    /// Set only by Rename and never cleared here, so once renamed the object stays among the
    /// cache's dirty items for the rest of the run.
    /// </summary>
    private bool isDirty;

    /// <summary>
    /// parentId is what the cache groups children by; an id of 0 makes HasValidId false, which the
    /// cache refuses with NullIdException.
    /// </summary>
    public Area(uint id, uint? parentId) { Id = id; ParentAsIDomainObjectId = parentId; }

    public uint Id { get; }
    public ObjectType ObjectType => ObjectType.Area;
    public bool IsDirty => isDirty;
    public bool HasValidId => Id != 0;
    public ValidationStateBase ValidationState => null;
    public bool IsDeleted => false;
    public IRuntimeDomainObject RuntimeDomainObject => null;
    public bool NeedsTransfer => false;
    public uint? ParentAsIDomainObjectId { get; }
    public ReadOnlyCollection<uint> ProcessorsToTransferToIds => new(new List<uint>());
    /// <summary>
    /// Each Area gets its own Project, whose id and scope are fixed.
    /// </summary>
    public IWhereUsable WhereUsed { get; } = new Project();
    public string Name => "Area " + Id;
    public event PropertyChangedEventHandler PropertyChanged;
    public event PropertyChangingEventHandler PropertyChanging;
    public event BelridorListChangedEventHandler BelridorListChanged;
    /// <summary>
    /// Stores nothing and returns the value it was given.
    /// </summary>
    public object SetPropertyInternal(string propertyName, object propertyValue) => propertyValue;
    public void CompileProcessorsToTransferTo() { }

    /// <summary>
    /// Changing is raised before the dirty flag flips and Changed after it; the cache test sees the
    /// object among dirty items only after this call, although the name itself does not change.
    /// </summary>
    public void Rename()
    {
        PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(nameof(Name)));
        isDirty = true;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Name)));
    }
}

/// <summary>The project an object is used in.</summary>
internal sealed class Project : IWhereUsable
{
    /// <summary>
    /// Always 1, whatever object uses it.
    /// </summary>
    public uint Id => 1;
    public WhereUsedScopeType ScopeType => WhereUsedScopeType.None;
}

/// <summary>
/// Empty request and response types that only fill the debouncer's type arguments.
/// </summary>
internal sealed class Configure : IRequest { }

internal sealed class Configured : IResponse { }

/// <summary>Sends each key to the cloud as the program's executor does, here by recording it.</summary>
internal sealed class RecordingExecutor : IRequestExecutor<Configure, Configured>
{
    /// <summary>
    /// Both lists are filled from the debouncer's worker tasks, so each Add locks the list itself;
    /// the test reads them only after waiting.
    /// </summary>
    public readonly List<DebouncerKey> Sent = new();
    public readonly List<DebouncerKey> Processed = new();

    /// <summary>
    /// Records the key and completes at once, so nothing here slows the debouncer.
    /// </summary>
    public Task<Configured> SendRequestAsync(DebouncerKey key, CancellationToken cancellationToken)
    {
        lock (Sent) { Sent.Add(key); }
        return Task.FromResult(new Configured());
    }

    public void ProcessResponse(Configured response, DebouncerKey key)
    {
        lock (Processed) { Processed.Add(key); }
    }
}

/// <summary>
/// The fixture supplies the folder holding the settings file that the program reads.
/// </summary>
public class DomainModelTests : IClassFixture<ConfiguredFolder>
{
    private readonly ConfiguredFolder configured;

    public DomainModelTests(ConfiguredFolder configured) => this.configured = configured;

    [Fact]
    public void TheConfigurationGivesStorageTypePortsExtensionsAndTheConnectionOfTheCurrentApplication()
    {
        // Cast to the concrete class to reach the TestXmlDocument switches.
        var configuration = (GulliverConfiguration)GulliverConfiguration.Instance;
        // The settings file as the program reads it, with the settings of this run added.
        var document = new XmlDocument();
        document.Load(Path.Combine(configured.Folder, ConfigAgent.MultipleInstanceConfigurationFileName));
        XmlNode appSettings = document.SelectSingleNode("/configuration/appSettings");
        // The three settings the assertions below read back: storage type and the two application
        // connection strings.
        foreach (var (key, value) in new[] { ("ProjectDatabaseStorageType", "SQLite"), ("RuntimeProjectConnectionString", "Data Source=runtime.sqlite"), ("UserConnectionString", "Data Source=user.sqlite") })
        {
            XmlElement add = document.CreateElement("add");
            add.SetAttribute("key", key);
            add.SetAttribute("value", value);
            appSettings.AppendChild(add);
        }
        // Port numbers live in their own section under the root element, not in appSettings.
        XmlElement ports = document.CreateElement("portNumbers");
        ports.InnerXml = "<add key=\"LAPConnectionPort\" value=\"9083\" />";
        document.DocumentElement.AppendChild(ports);
        configuration.TestXmlDocument = document;
        // From here the configuration reads this in-memory document instead of the file.
        configuration.UseTestXmlDocument = true;

        Assert.Equal(DataStorageType.SQLite, configuration.ProjectDatabaseStorageType);
        Assert.Equal(9083, configuration.LAPConnectionPort);

        // The save extension follows the product type: MyRoom gives .mrm, Quantum gives .q.
        configuration.SetProductType(ProductType.MyRoom);
        Assert.Equal(".mrm", configuration.SaveFileExtension);
        configuration.SetProductType(ProductType.Quantum);
        Assert.Equal(".q", configuration.SaveFileExtension);

        // The connection string depends on the current application: ControlAndMonitoring reads
        // RuntimeProjectConnectionString and UserGateway reads UserConnectionString.
        configuration.CurrentApplicationId = GulliverApplicationId.ControlAndMonitoring;
        Assert.Equal("Data Source=runtime.sqlite", configuration.CommonProjectConnectionString);
        configuration.CurrentApplicationId = GulliverApplicationId.UserGateway;
        Assert.Equal("Data Source=user.sqlite", configuration.CommonProjectConnectionString);

        // An application that names no database has no connection string.
        configuration.CurrentApplicationId = GulliverApplicationId.TakeOffTool;
        Assert.Throws<BelridorException>(() => configuration.CommonProjectConnectionString);
        // Resetting the shared singleton keeps later tests from inheriting this application or the
        // test document.
        configuration.CurrentApplicationId = GulliverApplicationId.None;
        configuration.UseTestXmlDocument = false;
    }

    [Fact]
    public void ASetOfApplicationsPrintsAsTheApplicationsItHoldsAndGrantsNoOther()
    {
        // A user's rights are such a set; the log-in test (007) needs every bit of the application.
        GulliverApplicationId rights = GulliverApplicationId.AlertServer | GulliverApplicationId.DesignAndSetup;
        // The flags print as comma-separated names of the set members.
        Assert.Equal("DesignAndSetup, AlertServer", rights.ToString());
        // Masking with a flag outside the set does not give back that flag, so that right is not
        // granted.
        Assert.NotEqual(GulliverApplicationId.CompositeServiceManagerUI, rights & GulliverApplicationId.CompositeServiceManagerUI);
    }

    [Fact]
    public void TheCacheHoldsObjectsByTypeAndParentAndKeepsChangedOnesStrongly()
    {
        // The same cache instance the program uses, so ids here stay clear of other tests'
        // entries.
        ICache cache = Cache.GetCache();
        var lobby = new Area(7001, 7000);
        var hall = new Area(7002, 7000);
        cache.Add(lobby);
        cache.Add(hall);

        Assert.Same(lobby, cache.Get(ObjectType.Area, 7001));
        Assert.Null(cache.Get(ObjectType.Area, 7003));
        // Filtered to ids above 7000 because the shared cache can hold other Areas.
        Assert.Equal(new uint[] { 7001, 7002 }, cache.GetAll(ObjectType.Area).Where(a => a.Id > 7000).Select(a => a.Id).Order());
        // A freshly added object that has not raised a change is not dirty.
        Assert.DoesNotContain(cache.GetAllDirtyItems(ObjectType.Area).Keys, id => id == 7001);

        lobby.Rename();
        Assert.Contains(cache.GetAllDirtyItems(ObjectType.Area).Keys, id => id == 7001);

        // An object without an id is refused.
        Assert.Throws<NullIdException>(() => cache.Add(new Area(0, 7000)));
    }

    [Fact]
    public void AParentsChildrenAreReadFromAFullyLoadedCacheEachTimeTheyAreAskedFor()
    {
        ICache cache = Cache.GetCache();
        var stage = new Area(6901, 6900);
        var foyer = new Area(6902, 6900);
        cache.Add(stage);
        cache.Add(foyer);
        // Marking the type fully loaded lets GetAllChildren answer from the cache and report
        // AllObjectsLoaded.
        cache.SetAllObjectsLoaded(ObjectType.Area, true);

        // Two reads show that asking does not consume or change the children.
        for (int read = 0; read < 2; read++)
        {
            CacheGetAllChildrenResult children = cache.GetAllChildren(6900, ObjectType.Area);
            Assert.Equal(ObjectTypeLoadStatus.AllObjectsLoaded, children.ChildrenCacheStatus);
            Assert.Equal(new uint[] { 6901, 6902 }, children.ChildIdCollection.Order());
        }
        // Reset so other tests do not see Area as fully loaded.
        cache.SetAllObjectsLoaded(ObjectType.Area, false);
    }

    [Fact]
    public void AShadeLevelWrittenForTheProcessorIsReadBackAndATruncatedOneIsRefused()
    {
        // RuntimePropertyConverter hands FutureShadeLevel to ShadeLevel both ways; the converter
        // itself names WPF's Point and so runs only on Windows.
        var stream = new MemoryStream();
        using var writer = new GulliverProtocolWriter(stream);
        new ShadeLevel(0x1234, true).WriteTo(writer);
        writer.Flush();
        // 0x1234 is written big-endian as 0x12, 0x34, followed by the flag as one byte, 1 for
        // true.
        Assert.Equal(new byte[] { 0x12, 0x34, 1 }, stream.ToArray());

        // Reading the same three bytes gives a value equal to the one written; equality also
        // compares the flag.
        var level = new ShadeLevel(GulliverProtocolReader.CreateReader(new CLBuffer(stream.ToArray())));
        Assert.Equal(new ShadeLevel(0x1234, true), level);
        Assert.NotEqual(new ShadeLevel(0x1234, false), level);

        // Two bytes lack the flag byte, so reading ends the stream early.
        Assert.Throws<EndOfStreamException>(() => new ShadeLevel(GulliverProtocolReader.CreateReader(new CLBuffer(new byte[] { 0x12, 0x34 }))));
    }

    [Fact]
    public async Task RepeatedChangesToOneObjectAreSentOnceAfterTheDebounceTime()
    {
        string folder = Directory.CreateTempSubdirectory("debounce").FullName;
        // The flag file sets the debounce time to 150 ms.
        File.WriteAllText(Path.Combine(folder, "test-env.json"), """{ "flags": { "BelridorDesigner.ItemDebouncerDebounceTimeInMilliseconds": { "value": "150" } } }""");
        // Points the flag library at this folder, where it finds test-env.json.
        Environment.SetEnvironmentVariable(Io.Braledex.Rox.Core.Core.ConfigurationFolderVariable, folder);
        FeatureFlagServiceConfiguration.Instance.CurrentServiceType = FeatureFlagServiceType.CloudBeesService;
        // Disposing first makes GetService build a fresh service that reads the new file.
        FeatureFlagServiceFactory.DisposeService();
        var service = FeatureFlagServiceFactory.GetService();
        service.Register(FeatureFlagEnumExtensions.GetAllFeatureFlagTypes());
        // The environment name matches the file name test-env.
        service.Setup("test-env", "26.5.0", folder);
        try
        {
            var queue = new RequestProcessingQueue<Configure>();
            var executor = new RecordingExecutor();
            // At most two requests run at once; the breaker threshold is 3.
            using var processor = new DebouncerRequestProcessor<Configure, Configured>(queue, executor, new SystemDateTimeProvider(), new SystemDelayProvider(),
                new DebouncerServiceMonitor<Configure, Configured>(), new DebouncerConfig(MaxConcurrentRequests: 2, CircuitBreakerThreshold: 3));
            var manager = new DebouncerManager<Configure, Configured>(queue, processor, new ItemDebouncerFactory());
            var lobby = new DebouncerKey { ObjectId = 5, ObjectType = ObjectType.Area };
            var hall = new DebouncerKey { ObjectId = 6, ObjectType = ObjectType.Area };

            // lobby is debounced at 0 ms and again at 50 ms, hall once at low priority.
            manager.Debounce(lobby);
            manager.Debounce(hall, DebouncePriority.Low);
            await Task.Delay(50);
            manager.Debounce(lobby);
            // At 50 ms the 150 ms debounce has not elapsed, so nothing has been sent.
            Assert.Empty(executor.Sent);

            await Task.Delay(1000);
            // Three Debounce calls give two sends, one per key; both sides are sorted by id
            // because the requests run concurrently.
            Assert.Equal(new[] { lobby, hall }.OrderBy(k => k.ObjectId), executor.Sent.OrderBy(k => k.ObjectId));
            // Each sent request had its response processed.
            Assert.Equal(executor.Sent.Count, executor.Processed.Count);

            // A debouncer that was disposed refuses to start again.
            var item = new ItemDebouncerFactory().Create(() => { });
            ((IDisposable)item).Dispose();
            Assert.Throws<ObjectDisposedException>(() => item.StartDebounce());
        }
        finally
        {
            // Runs even on failure, so later tests get a fresh flag service and the temp folder is
            // removed.
            FeatureFlagServiceFactory.DisposeService();
            Directory.Delete(folder, true);
        }
    }
}
