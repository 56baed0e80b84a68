/*
 * Exercises reference lazy loading, the engraving order writer, installer version ranking and the
 * start-up environment check. SeasonInfo stands in for a reference type. Its Fetch looks in a
 * shared static cache first, reads the Rows dictionary only on a miss, counts each read in Reads
 * and caches what it read. Tests must therefore reset Reads or clear the Cache before relying on
 * either. The environment tests lay out a data folder and a UTF-16 settings file in a temporary
 * folder. CheckIn then runs the checker from there and afterwards restores the working directory
 * and the configuration singletons.
 */
using System.Text;
using System.Xml;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.EnvironmentChecker;
using Belridor.Gulliver.Infrastructure.Installer;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities.EngravingManager;
using Xunit;

namespace Belridor.Gulliver.Infrastructure.Tests;

/// <summary>
/// The enumerated type used as a cache key; the processor test lists it among the enumeration types
/// to include.
/// </summary>
public enum ReferenceKind { Season, Currency }

/// <summary>
/// A reference object with a Fetch method as the info-object parts write one: the shared cache first,
/// then the stored rows (here a dictionary in place of the reference database), adding what it read.
/// </summary>
public class SeasonInfo : IObjectWithIdentifierAndEnumeratedType<uint, ReferenceKind>
{
    /// <summary>
    /// These static members are shared by every test in the run; Reads is a plain counter with no
    /// locking.
    /// </summary>
    public static readonly Dictionary<uint, string> Rows = new() { [1] = "Spring", [2] = "Summer", [3] = "Autumn" };
    public static readonly ThreadSafeInfoObjectCache<uint, ReferenceKind, SeasonInfo> Cache = new();
    public static int Reads;

    public uint Id { get; init; }
    /// <summary>
    /// Every instance, HolidaySeasonInfo included, reports Season, so cache entries are keyed by
    /// Season and the id.
    /// </summary>
    public ReferenceKind ObjectType => ReferenceKind.Season;
    public string Name { get; init; }

    public static SeasonInfo Fetch(uint id)
    {
        SeasonInfo info = Cache.Get(ReferenceKind.Season, id);
        // An id with no row returns null, caches nothing and leaves Reads unchanged, so a later
        // Fetch of that id looks again.
        if (info == null && Rows.TryGetValue(id, out string name))
        {
            Reads++;
            info = new SeasonInfo { Id = id, Name = name };
            Cache.Add(info);
        }
        return info;
    }
}

/// <summary>A reference type whose base the lazy-load processor is told to leave out.</summary>
public class HolidaySeasonInfo : SeasonInfo
{
    /// <summary>
    /// The new method hides the base Fetch and forwards to it. The delegate below therefore names a
    /// method declared on HolidaySeasonInfo, whose base type is the one the processor is told to
    /// exclude.
    /// </summary>
    public static new SeasonInfo Fetch(uint id) => SeasonInfo.Fetch(id);
}

public class DomainAndUtilityTests
{
    [Fact]
    public void AReferenceLoadsThroughItsFetchMethodOnceAndOnlyWhenRead()
    {
        SeasonInfo.Reads = 0;
        var spring = new ReferenceLazyLoad<uint, ReferenceKind, SeasonInfo>(1, SeasonInfo.Fetch);
        var sameSpring = new ReferenceLazyLoad<uint, ReferenceKind, SeasonInfo>(1, SeasonInfo.Fetch);
        // Creating a reference does not call Fetch: nothing is attempted and nothing is read until
        // Value is used.
        Assert.False(spring.LoadAttempted);
        Assert.Equal(0, SeasonInfo.Reads);

        Assert.Equal("Spring", spring.Value.Name);
        // The first Value read misses the cache and reads the row, making Reads 1. The second
        // reference finds the object in the cache, so Reads stays at 1.
        Assert.Same(spring.Value, sameSpring.Value);
        Assert.Equal(1, SeasonInfo.Reads);

        // A list of references hands out the loaded objects, also through its read-only view.
        var seasons = new ReferenceLazyLoadList<uint, ReferenceKind, SeasonInfo>();
        seasons.Add(2, SeasonInfo.Fetch);
        // A ready object is held as it is and never fetched; id 9 has no row, yet it is still
        // returned, and its ReferenceId is 9.
        seasons.Add(new SeasonInfo { Id = 9, Name = "Monsoon" });
        ReferenceLazyLoadReadOnlyCollection<uint, ReferenceKind, SeasonInfo> view = seasons.AsReadOnly();
        Assert.Equal(new[] { "Summer", "Monsoon" }, new[] { view[0].Name, view[1].Name });
        Assert.Equal(new uint?[] { 2, 9 }, seasons.ConvertAll(reference => reference.ReferenceId).ToArray());

        // No id, or an id with no row, gives no object.
        Assert.Null(new ReferenceLazyLoad<uint, ReferenceKind, SeasonInfo>(null, SeasonInfo.Fetch).Value);
        // Id 77 has no row in Rows, so Fetch returns null and Value is null.
        Assert.Null(new ReferenceLazyLoad<uint, ReferenceKind, SeasonInfo>(77, SeasonInfo.Fetch).Value);
    }

    [Fact]
    public void TheProcessorLoadsTheReferencesItWasGivenAndLeavesOutExcludedTypes()
    {
        // These processor settings are static and affect every reference created later, which is
        // why the finally block restores them.
        SeasonInfo.Cache.Clear();
        ReferenceLazyLoadProcessor.ClearListOfReferenceLazyLoads();
        ReferenceLazyLoadProcessor.UseReferenceLazyLoadProcessor = true;
        ReferenceLazyLoadProcessor.BaseTypesToExcludeList = new List<Type> { typeof(SeasonInfo) };
        ReferenceLazyLoadProcessor.EnumerationTypesToIncludeList = new List<Type> { typeof(ReferenceKind) };
        try
        {
            var autumn = new ReferenceLazyLoad<uint, ReferenceKind, SeasonInfo>(3, SeasonInfo.Fetch);
            var holiday = new ReferenceLazyLoad<uint, ReferenceKind, SeasonInfo>(2, HolidaySeasonInfo.Fetch);

            // Only the reference whose Fetch is declared on a type derived from an excluded base
            // is skipped; autumn loads and id 3 is cached.
            ReferenceLazyLoadProcessor.ForceAllReferenceLazyLoadsToLoad();

            Assert.True(autumn.LoadAttempted);
            Assert.True(SeasonInfo.Cache.Contains(ReferenceKind.Season, 3));
            Assert.False(holiday.LoadAttempted);
            Assert.False(SeasonInfo.Cache.Contains(ReferenceKind.Season, 2));
        }
        finally
        {
            ReferenceLazyLoadProcessor.UseReferenceLazyLoadProcessor = false;
            ReferenceLazyLoadProcessor.BaseTypesToExcludeList = null;
            ReferenceLazyLoadProcessor.EnumerationTypesToIncludeList = null;
            ReferenceLazyLoadProcessor.ClearListOfReferenceLazyLoads();
        }
    }

    [Fact]
    public void AnEngravingOrderIsWrittenAreaByAreaWithItsStationsDevicesAndButtonKits()
    {
        // The mock service lets the test switch the PStore flag itself; with the flag off, Vierti
        // kits are written with their personalization.
        FeatureFlagServiceConfiguration.Instance.CurrentServiceType = FeatureFlagServiceType.MockService;
        var flags = (MockFeatureFlagService)FeatureFlagServiceFactory.GetService();
        flags.Setup("test-env");
        flags.SetFeatureFlagStatus(FeatureFlagType.SupportPStoreEngravingDeprecation, false);

        // The calls EGRManager.CreateEGRFile makes, for one room with a keypad station, an enclosure and a sensor.
        ProjectNode.Clear();
        ProjectNode.Name = "Residence";
        ProjectNode.AccountNumber = "A-100";
        // The flag is given as text; "False" makes the order carry the shipping company, and
        // "True" further down removes Shipping_Information entirely.
        ProjectNode.DefaultShipTO = bool.FalseString;
        ProjectNode.ClientCompanyName = "Site Office";
        AreaNode.Create("Floor 1", 12, false);
        RoomNode.Create("Lobby", "Floor 1");
        // Station id 40 is the Control_Station_ID that the XPath below selects.
        ControlStationNode station = ControlStationNode.Create("Entry", "1", "2", "Floor 1", "Lobby", 40, 1);
        WallplateNode.Create(station, "1", "WP-2", false, true, true);
        DeviceNode keypad = DeviceNode.Create("Entry keypad", "KP-1", 1, "KP-1", false, "Floor 1", "Lobby", "Entry", 41, true, true, true);
        ButtonKitNode.Create(keypad, "1", "BK-1", false, true, true, DeviceClass.PalladiomKeypad, null);
        // The id is random on each run and is compared in upper case against the written
        // Personalization_ID.
        Guid personalization = Guid.NewGuid();
        DeviceNode vierti = DeviceNode.Create("Hall keypad", "VK-1", 2, "VK-1", false, "Floor 1", "Lobby", "Entry", 42, true, true, true);
        ButtonKitNode.Create(vierti, "2", "VK-BK", false, true, true, DeviceClass.ViertiKeypad, personalization);
        NonControlStationNode.Create("Panel", "Floor 1", "Lobby", 50);
        DeviceNode.Create("Dimmer module", "DM-1", 1, "DM-1", true, "Floor 1", "Lobby", "Panel", 51, false, false, false);
        SensorNode.Create("Ceiling sensor", "Floor 1", "Lobby", 60);
        // The sensor and its device share id 60, so the room ends with two Non_Control_Station
        // entries, the panel and the sensor.
        DeviceNode.Create("Ceiling sensor", "OS-1", 1, "OS-1", true, "Floor 1", "Lobby", "Ceiling sensor", 60, false, false, false, true);

        XmlDocument order = ProjectNode.Save();

        Assert.Equal("Residence", order.SelectSingleNode("/Export_File/General_Information/Project_Name").InnerText);
        Assert.Equal("Site Office", order.SelectSingleNode("/Export_File/Order_Information/Shipping_Information/Company").InnerText);
        XmlNode room = order.SelectSingleNode("/Export_File/Engraving_Information/Areas/Area[Area_ID='12']/Rooms/Room[Name='Lobby']");
        XmlNode entry = room.SelectSingleNode("Control_Station[Control_Station_ID='40']");
        Assert.Equal("WP-2", entry.SelectSingleNode("Wallplate/Model_Number").InnerText);
        XmlNodeList kits = entry.SelectNodes("Control_Station_Devices/Control_Station_Device/Button_Kit");
        // Kits are listed in the order they were created: the Palladiom kit, then the Vierti kit.
        Assert.Equal(new[] { "BK-1", "VK-BK" }, kits.Cast<XmlNode>().Select(kit => kit.SelectSingleNode("Model_Number").InnerText));
        // A Vierti kit refers to its stored personalization; a Palladiom kit carries its engraved positions.
        Assert.NotNull(kits[0].SelectSingleNode("Engraving_Details"));
        Assert.Equal(personalization.ToString().ToUpper(), kits[1].SelectSingleNode("Personalization/Personalization_ID").InnerText);
        Assert.Equal("DM-1", room.SelectSingleNode("Non_Control_Station/Device[Device_ID='51']/Model_Number").InnerText);
        Assert.Equal(2, room.SelectNodes("Non_Control_Station").Count);

        // While PStore engraving is being retired, a Vierti kit is engraved in the program like any other.
        flags.SetFeatureFlagStatus(FeatureFlagType.SupportPStoreEngravingDeprecation, true);
        // With the flag on, Create returns a program-engraved kit even for a Vierti keypad.
        Assert.IsType<GUIEngravedButtonKitNode>(ButtonKitNode.Create(vierti, "3", "VK-BK", false, true, true, DeviceClass.ViertiKeypad, personalization));
        // With the default address the order names no shipping address.
        ProjectNode.DefaultShipTO = bool.TrueString;
        Assert.Null(ProjectNode.Save().SelectSingleNode("//Shipping_Information"));
    }

    [Fact]
    public void AnInstallerVersionIsRankedAgainstAnother()
    {
        InstallerVersion installed = InstallerVersion.Create(ProductType.Quantum, "12.4.0.113", "Quantum 12.4");
        Assert.Equal(InstallerVersionComparisonResult.LowerVersion, InstallerVersionHelper.CompareVersions(installed, InstallerVersion.Create(ProductType.Quantum, "12.10", "Quantum 12.10")));
        // The installer names differ, but the versions are equal, so the name plays no part in the
        // ranking.
        Assert.Equal(InstallerVersionComparisonResult.SameVersion, InstallerVersionHelper.CompareVersions(installed, InstallerVersion.Create(ProductType.Quantum, "12.4.0.113", "MIQuantum 12.4")));
        Assert.Equal(InstallerVersionComparisonResult.HigherVersion, InstallerVersionHelper.CompareVersions(installed, InstallerVersion.Create(ProductType.Quantum, "9.0", "Quantum 9")));

        // Text that is no version, and a product without an installer name, are refused.
        Assert.Throws<ArgumentException>(() => InstallerVersion.Create(ProductType.Quantum, "12", "Quantum"));
        Assert.Throws<MissingCaseException>(() => InstallerVersionHelper.GetInstallationVersions(ProductType.MyRoom));
    }

    /// <summary>
    /// A data folder as the installer lays it out, and a settings file naming it; the settings file is
    /// written in the UTF-16 form in which the configuration agent writes it back.
    /// </summary>
    private static string LayOutDataFolder(string folder, bool withReferenceDatabase, bool withResources)
    {
        string data = Path.Combine(folder, "Data");
        Directory.CreateDirectory(Path.Combine(data, "Res", "en"));
        // The database files are empty; the start-up check passes with them, so their presence is
        // what counts here.
        File.WriteAllText(Path.Combine(data, "SqlModelInfo.mdf"), "");
        if (withReferenceDatabase)
        {
            File.WriteAllText(Path.Combine(data, "SqlReferenceInfo.mdf"), "");
        }
        if (withResources)
        {
            File.WriteAllText(Path.Combine(data, "Res", "en", "Strings.resources"), "");
        }
        string settings = Path.Combine(folder, ConfigAgent.MultipleInstanceConfigurationFileName);
        // Encoding.Unicode writes UTF-16 with a byte order mark, matching the declaration. The bin
        // directory value ends in a separator, and the 99 and True values are there for the check
        // to repair.
        File.WriteAllText(settings, $"""
            <?xml version="1.0" encoding="utf-16"?>
            <configuration>
              <appSettings>
                <add key="GulliverBinDirectory" value="{data}{Path.DirectorySeparatorChar}" />
                <add key="MaxMRUItems" value="99" />
                <add key="RuntimeRemoting" value="True" />
                <add key="CommunicationMode" value="Offline" />
              </appSettings>
            </configuration>
            """, Encoding.Unicode);
        return settings;
    }

    /// <summary>Runs the start-up check as the bootstrapper does, with the settings file in <paramref name="folder"/>.</summary>
    private static EnvironmentCheckStatus CheckIn(string folder)
    {
        Environment.CurrentDirectory = folder;
        // The directory, the search order and the Reset below must run in this order, so the reset
        // configuration reads only this folder's file.
        ConfigAgent.SetConfigFileSearchOrder(new[] { ConfigFileSearchLocation.CurrentDirectory });
        // As at the program's start: nothing read from an earlier settings file is kept.
        var configuration = (GulliverConfiguration)GulliverConfiguration.Instance;
        configuration.UseTestXmlDocument = false;
        configuration.Reset();
        try
        {
            ICheckSystem checker = new EnvironmentChecker.EnvironmentChecker();
            return checker.Check();
        }
        finally
        {
            // The check moves to the program's folder; leave a folder that outlives this test.
            Environment.CurrentDirectory = AppContext.BaseDirectory;
            // Both configuration singletons are reset, so no later test reads the settings of a
            // folder that is about to be deleted.
            GulliverConfiguration.Instance.ConfigAgent.Reset();
            GulliverCoreConfiguration.Instance.Reset();
        }
    }

    [Fact]
    public void TheStartUpCheckPassesAFullDataFolderAndRepairsTheSettings()
    {
        string folder = Directory.CreateTempSubdirectory("environment-check").FullName;
        try
        {
            string settings = LayOutDataFolder(folder, withReferenceDatabase: true, withResources: true);

            Assert.Equal(EnvironmentCheckStatus.Success, CheckIn(folder));

            var repaired = new XmlDocument();
            repaired.Load(settings);
            string Setting(string key) => repaired.SelectSingleNode($"/configuration/appSettings/add[@key='{key}']/@value")?.Value;
            // The check rewrites the file: MaxMRUItems goes from 99 to 15, RuntimeRemoting from
            // True to False, and the absent MessageQueueScaleFactor is added as 16.
            Assert.Equal("15", Setting("MaxMRUItems"));
            Assert.Equal(bool.FalseString, Setting("RuntimeRemoting"));
            Assert.Equal("16", Setting("MessageQueueScaleFactor"));
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void TheStartUpCheckRefusesADataFolderWithoutItsReferenceDatabaseOrResources()
    {
        string folder = Directory.CreateTempSubdirectory("environment-check").FullName;
        try
        {
            string settings = LayOutDataFolder(folder, withReferenceDatabase: false, withResources: true);
            var missingDatabase = Assert.Throws<EnvironmentCheckerException>(() => CheckIn(folder));
            // The message names the missing reference database but not the model database, which
            // is present.
            Assert.Contains("SqlReferenceInfo.mdf cannot be found", missingDatabase.Message);
            Assert.DoesNotContain("SqlModelInfo.mdf", missingDatabase.Message);
            // Nothing is repaired while a vital error stands.
            Assert.Contains("\"99\"", File.ReadAllText(settings, Encoding.Unicode));

            Directory.Delete(folder, true);
            // The folder is recreated empty, so the second layout starts with no file from the
            // first.
            Directory.CreateDirectory(folder);
            LayOutDataFolder(folder, withReferenceDatabase: true, withResources: false);
            var missingResources = Assert.Throws<EnvironmentCheckerException>(() => CheckIn(folder));
            // With the reference database present, the missing resource file alone makes the check
            // fail.
            Assert.Contains("Resource files are missing", missingResources.Message);
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }
}
