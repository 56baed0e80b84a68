/*
 * Checks the fixture catalogues and the two circuit calculations built on them: which cables join
 * two fixture types, and whether a circuit's fixtures and cables keep to their length limits.
 * AppDataFolder writes a settings file whose GulliverBinDirectory is an empty Data folder. It then
 * points the working directory and the configuration search at that file, resets the configuration
 * and sets the I18N folder and culture. The three test classes share that one AppDataFolder
 * through the app data collection.
 */
using System.Globalization;
using System.Reflection;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Xunit;

namespace Belridor.Gulliver.CyteMex.Tests;

/// <summary>
/// The program's settings file, naming an empty app-data folder of the test's own: the catalogues
/// are read once a process, so every test shares the copies made there.
/// </summary>
public sealed class AppDataFolder : IDisposable
{
    public string Folder { get; } = Directory.CreateTempSubdirectory("cytemex-tests").FullName;

    public string Data => Path.Combine(Folder, "Data");

    public AppDataFolder()
    {
        Directory.CreateDirectory(Data);
        File.WriteAllText(Path.Combine(Folder, ConfigAgent.MultipleInstanceConfigurationFileName), $"""
            <?xml version="1.0" encoding="utf-8"?>
            <configuration>
              <appSettings>
                <add key="GulliverBinDirectory" value="{Data}{Path.DirectorySeparatorChar}" />
                <add key="IsI18NFeatureBeingTested" value="false" />
                <add key="CrashOnMissingI18NStringKeys" value="false" />
              </appSettings>
            </configuration>
            """);
        Environment.CurrentDirectory = Folder;
        ConfigAgent.SetConfigFileSearchOrder(new[] { ConfigFileSearchLocation.CurrentDirectory });
        GulliverCoreConfiguration.Instance.Reset();
        // Strings come from the resource folder beside the test assembly and are read for en-US.
        I18NConfiguration.ResourceFolderPath = Path.Combine(AppContext.BaseDirectory, I18NConfiguration.resourceFolderName);
        I18NConfiguration.CurrentUICulture = new CultureInfo("en-US");
    }

    public void Dispose()
    {
        Environment.CurrentDirectory = Path.GetTempPath();
        Directory.Delete(Folder, true);
    }
}

/// <summary>
/// Tests in one collection share a single AppDataFolder and do not run side by side.
/// </summary>
[CollectionDefinition("app data")]
public class AppDataCollection : ICollectionFixture<AppDataFolder> { }

[Collection("app data")]
public class CatalogueTests
{
    private readonly AppDataFolder appData;

    public CatalogueTests(AppDataFolder appData) => this.appData = appData;

    [Fact]
    public void TheCataloguesAreCopiedFromTheAssemblyIntoTheAppDataFolderAndReadFromThere()
    {
        Assert.Equal(new[] { 24, 48, 96 }, SmartLampDataProvider.GetFixtureLengths(SmartLampFixtureType.GTwo));
        Assert.Equal(new uint[] { 25, 50 }, SmartLampDataProvider.GetFixtureWattages(SmartLampFixtureType.LThreeI));
        Assert.Equal(new[] { VoltageTypes.OneHundredTwentyVolts, VoltageTypes.TwoHundredSeventySevenVolts }, SmartLampDataProvider.GetFixtureVoltageTypes(SmartLampFixtureType.LFourR));
        // Three fixtures share 120 V and 277 V; each voltage comes once.
        Assert.Equal(4, SmartLampDataProvider.GetSmartLampSupportedVoltageTypes().Count());
        Assert.Contains(SmartLampFixtureType.LightBarSlim, SmartLampDataProvider.GetAllSmartLampFixtureTypes());
        Assert.True(SmartLampFixtureType.PFour.IsObsolete());
        Assert.False(SmartLampFixtureType.GTwo.IsObsolete());
        Assert.Equal(0.2f, SmartLampDataProvider.GetLensStyleToWattageMap(SmartLampFixtureType.LightBarSlim)[OblaniaLightBarLensStyle.HPool]);

        string name = "Belridor.Gulliver.CyteMex.DataProviders.SmartLampFixtureInfos.json";
        using var resource = typeof(SmartLampDataProvider).Assembly.GetManifestResourceStream(name)!;
        using var embedded = new StreamReader(resource);
        // The copy in Data must match the embedded resource character for character.
        Assert.Equal(embedded.ReadToEnd(), File.ReadAllText(Path.Combine(appData.Data, "SmartLampFixtureInfos.json")));
    }

    [Fact]
    public void ATypeWithoutARecordHasNoLengthsIsNotObsoleteAndDrawsNothingWithoutALens()
    {
        Assert.Empty(SmartLampDataProvider.GetFixtureLengths(SmartLampFixtureType.KitKat));
        Assert.False(SmartLampFixtureType.KitKat.IsObsolete());
        var map = SmartLampDataProvider.GetLensStyleToWattageMap(SmartLampFixtureType.KitKat);
        Assert.Equal(OblaniaLightBarLensStyle.None, Assert.Single(map).Key);
        Assert.Equal(0f, map[OblaniaLightBarLensStyle.None]);
    }
}

[Collection("app data")]
public class CableCalculatorTests
{
    public CableCalculatorTests(AppDataFolder appData) { }

    /// <summary>
    /// Keeps only the model numbers of the cables the calculator returns, in the order it returns
    /// them.
    /// </summary>
    private static string[] ModelNumbers(SmartLampFixtureType source, SmartLampFixtureType destination) =>
        OblaniaCableCalculator.GetOblaniaCableResult(source, destination).Select(cable => cable.ModelNumber).ToArray();

    [Fact]
    public void AnOfficeLinearFixtureFeedsAG2LinearFixtureThroughTheLongestOctopusCables()
    {
        Assert.Equal(new[] { "CM-OCT-48-WH", "CM-OCT-48-BL" }, ModelNumbers(SmartLampFixtureType.LThreeI, SmartLampFixtureType.GTwo));
    }

    [Fact]
    public void EachPairingTakesItsOwnCableAndPairingsTheRulesLeaveOutTakeNone()
    {
        // Between two G2 fixtures only the jumper of no length, though a longer one is listed.
        Assert.Equal(new[] { "CM-JMP-00-WH" }, ModelNumbers(SmartLampFixtureType.GTwo, SmartLampFixtureType.GTwo));
        Assert.Equal(new[] { "CM-OTR-60-WH" }, ModelNumbers(SmartLampFixtureType.GTwo, SmartLampFixtureType.PFour));
        // The first fixture of a circuit has no source.
        Assert.Equal(new[] { "CM-OCT-48-WH", "CM-OCT-48-BL" }, ModelNumbers(null, SmartLampFixtureType.GTwo));
        // No cable is returned in three cases: an LFourR that starts a circuit, a G2 with no
        // destination, and the LThreeI-to-LFourR pairing.
        Assert.Empty(ModelNumbers(null, SmartLampFixtureType.LFourR));
        Assert.Empty(ModelNumbers(SmartLampFixtureType.GTwo, null));
        Assert.Empty(ModelNumbers(SmartLampFixtureType.LThreeI, SmartLampFixtureType.LFourR));
    }
}

[Collection("app data")]
public class CircuitValidatorTests
{
    public CircuitValidatorTests(AppDataFolder appData) { }

    private static OblaniaCable Cable(OblaniaCableType type, uint length) => new() { CableType = type, CableLength = length };

    [Fact]
    public void ACircuitOverItsTightestLensLimitIsReportedWithThatLensAndItsLimitInFeet()
    {
        // Lengths are in inches. The fixtures total 96 + 96 = 192, which is over Aluminum's limit
        // of 15 feet, or 180. That is the smallest limit of the three lenses (HPool allows 288),
        // so Aluminum is named.
        var cables = new List<OblaniaCable> { Cable(OblaniaCableType.Octopus, 48), Cable(OblaniaCableType.JumperCable, 0) };
        var lenses = new[] { OblaniaLightBarLensStyle.HPool, OblaniaLightBarLensStyle.Aluminum, OblaniaLightBarLensStyle.AluminumCorner };

        var result = OblaniaCircuitValidator.Validate(new OblaniaCircuitValidationData(cables, new uint[] { 96, 96 }, lenses));

        Assert.False(result.IsValid);
        Assert.Equal(OblaniaErrorCode.CircuitFixtureLengthExceeded, result.ErrorCode);
        Assert.Equal(OblaniaLightBarLensStyle.Aluminum, result.SmallestMaxLengthLens);
        Assert.Equal(15u, result.MaxValidLengthInFeet);

        // 96 + 48 = 144 is within 180, so the circuit passes.
        var fits = OblaniaCircuitValidator.Validate(new OblaniaCircuitValidationData(cables, new uint[] { 96, 48 }, lenses));
        Assert.True(fits.IsValid);
        Assert.Equal(OblaniaErrorCode.None, fits.ErrorCode);
    }

    [Fact]
    public void WithoutLensStylesTheFixturesAreHeldTo40FeetAndNoLensIsNamed()
    {
        var noCables = new List<OblaniaCable>();
        // With no lens list the fixtures may total 480 inches, or 40 feet. 240 + 240 passes, and
        // 240 + 241 = 481 fails.
        Assert.True(OblaniaCircuitValidator.Validate(new OblaniaCircuitValidationData(noCables, new uint[] { 240, 240 })).IsValid);

        var result = OblaniaCircuitValidator.Validate(new OblaniaCircuitValidationData(noCables, new uint[] { 240, 241 }));
        Assert.Equal(OblaniaErrorCode.CircuitFixtureLengthExceeded, result.ErrorCode);
        // No lens is named, so no limit in feet is given and it reads 0.
        Assert.Equal(0u, result.MaxValidLengthInFeet);

        // HPool allows 288 inches, or 24 feet. UniformLens allows 480, or 40 feet.
        Assert.Equal(288u, OblaniaCircuitValidator.GetMaximumValidFixtureLength(OblaniaLightBarLensStyle.HPool));
        Assert.Equal(480u, OblaniaCircuitValidator.GetMaximumValidFixtureLength(OblaniaLightBarLensStyle.UniformLens));
    }

    [Fact]
    public void ACableLongerThanTheLongestListedOfItsTypeFailsOnlyOnceTheFixturesFit()
    {
        var tooLong = new List<OblaniaCable> { Cable(OblaniaCableType.OcularTransition, 61) };
        // 96 inches of fixtures fit, so the cable check is reached and the OcularTransition cable
        // of 61 fails it.
        Assert.Equal(OblaniaErrorCode.OblaniaCableLengthExceeded,
            OblaniaCircuitValidator.Validate(new OblaniaCircuitValidationData(tooLong, new uint[] { 96 })).ErrorCode);
        // The fixture check comes first.
        Assert.Equal(OblaniaErrorCode.CircuitFixtureLengthExceeded,
            OblaniaCircuitValidator.Validate(new OblaniaCircuitValidationData(tooLong, new uint[] { 481 })).ErrorCode);
        // A cable of a type the catalogue does not limit is only counted in the total.
        var unlisted = new List<OblaniaCable> { Cable(OblaniaCableType.LeaderCable, 700) };
        // 700 + 480 = 1180 inches, which is within the 100-foot total of 1200.
        Assert.True(OblaniaCircuitValidator.Validate(new OblaniaCircuitValidationData(unlisted, new uint[] { 480 })).IsValid);
    }

    [Fact]
    public void FixturesAndCablesTogetherStayWithin100Feet()
    {
        var cables = new List<OblaniaCable> { Cable(OblaniaCableType.LeaderCable, 700), Cable(OblaniaCableType.Octopus, 48) };
        // 700 + 48 + 480 = 1228 is over 1200. The fixtures alone, at 480, are within the no-lens
        // limit.
        Assert.Equal(OblaniaErrorCode.CircuitTotalLengthExceeded,
            OblaniaCircuitValidator.Validate(new OblaniaCircuitValidationData(cables, new uint[] { 480 })).ErrorCode);
        // An empty lens list sets no fixture limit, so only the total holds the fixtures.
        var noCables = new List<OblaniaCable>();
        // 1200 passes and 1201 fails on the total. Without a lens list, 481 would already fail on
        // the fixture limit.
        Assert.True(OblaniaCircuitValidator.Validate(new OblaniaCircuitValidationData(noCables, new uint[] { 1200 }, Array.Empty<OblaniaLightBarLensStyle>())).IsValid);
        Assert.Equal(OblaniaErrorCode.CircuitTotalLengthExceeded,
            OblaniaCircuitValidator.Validate(new OblaniaCircuitValidationData(noCables, new uint[] { 1201 }, Array.Empty<OblaniaLightBarLensStyle>())).ErrorCode);
    }
}
