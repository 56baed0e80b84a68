/*
 * Runs the updater's package lookup and download against a local package service. A class fixture
 * writes the settings files into a temporary folder, makes it the working directory, and resets
 * configuration and the shared service container, so MsixPackageService reads the service address
 * from there. Tests publish packages, ask for the newest package of a channel, and hand the
 * answer, wrapped with a full name, to AppUpdater.PrepareForUpdate. They then follow its
 * AppUpdateProgress reports and the files left in the update folder. Packages is static, so what
 * one test publishes is still there for the next.
 */
using Belridor.Gulliver.AppAutoUpdater;
using Belridor.Gulliver.AppAutoUpdater.Enum;
using Belridor.Gulliver.AppAutoUpdater.Service;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using CloudServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Belridor.Gulliver.AppAutoUpdater.Tests;

/// <summary>
/// The program's folder with its settings file and ServicesConfig.json naming the package service
/// stand-in under the key that ApiConstants reads once (MSIXPackageSeviceUrl).
/// </summary>
public sealed class ServiceFolder : IDisposable
{
    /// <summary>
    /// Static, so the service and its published packages live for the whole run and are shared by
    /// every fixture and test. Its BaseUrl ends in a slash, as the package address expected below
    /// shows.
    /// </summary>
    public static MsixPackageServiceStandIn Packages { get; } = new();

    /// <summary>
    /// A fresh temporary folder for each fixture instance; Dispose removes it along with its
    /// contents.
    /// </summary>
    public string Folder { get; } = Directory.CreateTempSubdirectory("app-auto-updater-tests").FullName;

    public ServiceFolder()
    {
        // The settings file the configuration agent looks for, with an empty bin directory and the
        // culture and I18N switches set.
        File.WriteAllText(Path.Combine(Folder, ConfigAgent.MultipleInstanceConfigurationFileName),
            "<configuration><appSettings><add key=\"GulliverBinDirectory\" value=\"\" /><add key=\"ApplicationCulture\" value=\"en-US\" />" +
            "<add key=\"IsI18NFeatureBeingTested\" value=\"false\" /><add key=\"CrashOnMissingI18NStringKeys\" value=\"false\" /></appSettings></configuration>");
        // The service address is written without its trailing slash under the key
        // MSIXPackageSeviceUrl, and BaseUrl is also listed as the address for the internet
        // connectivity check.
        File.WriteAllText(Path.Combine(Folder, "ServicesConfig.json"),
            $"{{\"EnvironmentKey\": \"Production\", \"InternetConnectivityURLList\": [\"{Packages.BaseUrl}\"], \"MSIXPackageSeviceUrl\": \"{Packages.BaseUrl.TrimEnd('/')}\"}}");
        // The order matters: the folder becomes the working directory, the agent is told to search
        // only there, and only then are configuration reset and the service container initialised,
        // so both read the files just written.
        Environment.CurrentDirectory = Folder;
        ConfigAgent.SetConfigFileSearchOrder(new[] { ConfigFileSearchLocation.CurrentDirectory });
        GulliverCoreConfiguration.Instance.Reset();
        CommonServicesContainer.Init();
    }

    public void Dispose()
    {
        // The working directory is moved to the system temp folder first, so the folder being
        // deleted is no longer the process's current directory.
        Environment.CurrentDirectory = Path.GetTempPath();
        Directory.Delete(Folder, true);
    }
}

/// <summary>
/// The package offered for the update as PrepareForUpdate receives it. The program hands on the
/// service's MsixPackageInfo, whose FullName is derived from the installed package (Package.Current),
/// which only a packaged process on Windows has; this one carries the service's answer and a full name.
/// </summary>
internal sealed class OfferedPackage(IPackageInfo answer) : IPackageInfo
{
    /// <summary>
    /// Name, version and address are copied from the service's answer once, at construction.
    /// </summary>
    public string Name { get; set; } = answer.Name;
    public Version Version { get; set; } = answer.Version;
    public Uri Uri { get; set; } = answer.Uri;
    public bool RequiresAdmin => false;
    public string RequiresAdminForVersions { get; set; }
    public string FullName => $"{Name}_{Version}_x64__test";
    public bool? IsLatest => true;
    public bool IsDownloaded { get; set; }
    public bool IsRegistered { get; set; }
    public string DisplayName => Name;
    /// <summary>
    /// The channel is derived from the name, so a name that UtilityMethods does not map would make
    /// this property throw NotSupportedException.
    /// </summary>
    public MSIXPackageType PackageType => UtilityMethods.GetPackageType(Name, Version.ToString());
    public bool IsValid() => true;
}

/// <summary>
/// The updater as 015's NotificationServicesContainer joins it (AppUpdater over MsixPackageService over
/// the shared REST client of CommonServicesContainer), against the package service stand-in on loopback.
/// </summary>
public class AppUpdaterTests(ServiceFolder folder) : IClassFixture<ServiceFolder>
{
    /// <summary>
    /// These names map to the Beta, Dev and OnTeamAlpha package types. Each test publishes to and
    /// asks for these channels.
    /// </summary>
    private const string Beta = "BelridorElectronics.BelridorDesignerBeta";
    private const string Dev = "BelridorElectronics.BelridorDesignerDev";
    private const string Alpha = "BelridorElectronics.BelridorDesignerOnTeamAlpha";

    /// <summary>
    /// 10,000 bytes of i*7 cut to a byte; for example, i=40 gives 280, stored as 24. After download
    /// they are compared byte for byte.
    /// </summary>
    private static readonly byte[] PackageFile = Enumerable.Range(0, 10000).Select(i => (byte)(i * 7)).ToArray();

    /// <summary>
    /// xUnit creates a new class instance for each test, so each test gets its own
    /// MsixPackageService over the container's shared REST client, which the fixture has already
    /// initialised.
    /// </summary>
    private readonly IPackageService packageService = new MsixPackageService(CommonServicesContainer.GetRestClientProvider());

    /// <summary>
    /// Where PrepareForUpdate puts downloads: the AppUpdateFolderName folder under the configured
    /// application data path.
    /// </summary>
    private static string UpdateFolder =>
        Path.Combine(GulliverCoreConfiguration.Instance.ApplicationFolderPathWRTCommonApplicationData, AppUpdater.AppUpdateFolderName);

    [Fact]
    public async Task ThePackageServiceNamedInTheSettingsAnswersTheNewestPackageOfTheChannel()
    {
        ServiceFolder.Packages.Publish(Beta, "24.1.0.10");
        ServiceFolder.Packages.Publish(Beta, "24.2.0.3", requiresAdminForVersions: "24.0.0.0, 24.1.5.0");
        ServiceFolder.Packages.Publish(Dev, "25.0.0.1");

        IPackageInfo latest = await packageService.GetPackage(Beta);

        Assert.IsType<MsixPackageInfo>(latest);
        Assert.Equal(new Version(24, 2, 0, 3), latest.Version);
        Assert.Equal($"{ServiceFolder.Packages.BaseUrl}packages/{Beta}_24.2.0.3.msix", latest.Uri.AbsoluteUri);
        Assert.Equal("24.0.0.0, 24.1.5.0", latest.RequiresAdminForVersions);
        Assert.Equal(MSIXPackageType.Beta, latest.PackageType);

        // A channel with no package published is refused by the service.
        var refused = await Assert.ThrowsAsync<ServiceRequestFailureException>(() => packageService.GetPackage("BelridorElectronics.BelridorDesignerGamma"));
        // The service's not-found answer surfaces as ServiceRequestFailureException with
        // ResourceNotFound.
        Assert.Equal(ServiceRequestFailureType.ResourceNotFound, refused.FailureType);
    }

    [Fact]
    public void AnAnswerWithoutNameVersionOrAddressIsNotValid()
    {
        var address = new Uri(ServiceFolder.Packages.BaseUrl);
        // Each object lacks one thing in turn: a non-blank name, a version above 0.9, or an
        // address.
        Assert.False(new MsixPackageInfo { Name = " ", Version = new Version(24, 1), Uri = address }.IsValid());
        Assert.False(new MsixPackageInfo { Name = Beta, Version = new Version(0, 9), Uri = address }.IsValid());
        Assert.False(new MsixPackageInfo { Name = Beta, Version = new Version(24, 1) }.IsValid());
    }

    [Fact]
    public async Task PrepareForUpdateDownloadsThePackageReportingItsProgressThenHandsItToThePackageManager()
    {
        ServiceFolder.Packages.Publish(Dev, "25.1.0.0", PackageFile);
        var package = new OfferedPackage(await packageService.GetPackage(Dev));
        var updater = new AppUpdater(packageService);
        var reports = new List<AppUpdateProgressArgs>();
        updater.AppUpdateProgress += (_, e) => reports.Add(e);

        await updater.PrepareForUpdate(package);

        // The download reports come first, as a run of Downloading. Their percentages must never
        // fall and must end at 100, and the report right after them is Downloaded.
        List<uint> percentages = reports.TakeWhile(r => r.Status == AppUpdateStatus.Downloading).Select(r => r.Percentage).ToList();
        Assert.NotEmpty(percentages);
        Assert.Equal(percentages.Order(), percentages);
        Assert.Equal(100u, percentages[^1]);
        Assert.Equal(AppUpdateStatus.Downloaded, reports[percentages.Count].Status);
        Assert.True(package.IsDownloaded);
        // The update folder holds exactly one file, with the published bytes.
        Assert.Equal(PackageFile, File.ReadAllBytes(Assert.Single(Directory.GetFiles(UpdateFolder))));

        // Registration is Windows' package manager, which is not on this machine: it is reported as an
        // error, and the downloaded file stays.
        AppUpdateProgressArgs registration = Assert.Single(reports.Skip(percentages.Count + 1));
        Assert.Equal(AppUpdateStatus.Error, registration.Status);
        // The failure message names the package as Name.Version.
        Assert.Equal($"App package {Dev}.25.1.0.0 registration failed.", registration.Exception.Message);
        Assert.Single(Directory.GetFiles(UpdateFolder));

        // The package is downloaded already: a second call does nothing.
        reports.Clear();
        await updater.PrepareForUpdate(package);
        Assert.Empty(reports);
    }

    [Fact]
    public async Task AMissingPackageFileIsReportedAsAnErrorAndTheNextCallDownloadsItAgain()
    {
        // Published with no package file, so GetPackage answers but the download from its address
        // fails.
        ServiceFolder.Packages.Publish(Alpha, "26.0.0.0");
        var package = new OfferedPackage(await packageService.GetPackage(Alpha));
        var updater = new AppUpdater(packageService);
        var reports = new List<AppUpdateProgressArgs>();
        updater.AppUpdateProgress += (_, e) => reports.Add(e);

        await updater.PrepareForUpdate(package);

        // One Error report and nothing else: no Downloading report comes before the failure,
        // IsDownloaded stays false, and no partial file is left in the update folder.
        AppUpdateProgressArgs failed = Assert.Single(reports);
        Assert.Equal(AppUpdateStatus.Error, failed.Status);
        Assert.Contains("NotFound", failed.Exception.Message);
        Assert.False(package.IsDownloaded);
        Assert.Empty(Directory.GetFiles(UpdateFolder));

        // IsDownloaded was left false, so once the file exists the same package object is
        // downloaded on the next call.
        ServiceFolder.Packages.AddFile(Alpha, "26.0.0.0", PackageFile);
        reports.Clear();
        await updater.PrepareForUpdate(package);

        Assert.Contains(reports, r => r.Status == AppUpdateStatus.Downloaded);
        Assert.True(package.IsDownloaded);
    }

    [Fact]
    public void PackageNamesMapToTheirChannels()
    {
        Assert.Equal(MSIXPackageType.OnTeamAlpha, UtilityMethods.GetPackageType(Alpha, "24.1.0.0"));
        Assert.Equal(MSIXPackageType.Quantum, UtilityMethods.GetPackageType("BelridorElectronics.BelridorDesignerQuantum", "24.1.0.0"));
        // A fixed-version package carries its version in its name.
        Assert.Equal(MSIXPackageType.FixedVersion, UtilityMethods.GetPackageType("BelridorElectronics.BelridorDesigner23.4.1.7", "23.4.1.7"));
        // Names are compared exactly.
        Assert.Throws<NotSupportedException>(() => UtilityMethods.GetPackageType("BelridorElectronics.BelridorDesignerbeta", "24.1.0.0"));

        // The four parts of a PackageVersion are joined with dots.
        Assert.Equal("24.1.0.12", UtilityMethods.GetVersionString(new Windows.ApplicationModel.PackageVersion { Major = 24, Minor = 1, Build = 0, Revision = 12 }));
    }
}
