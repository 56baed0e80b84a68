/*
 * Runs the on-prem support services, each resolved from OnPremSupportContainer, against a site
 * server listening on loopback. SiteServerFixture belongs to the "site server" collection, so
 * xUnit builds it once and runs these tests one after another. Its constructor points
 * configuration at a temporary folder, initialises common services and stores the server URL and
 * API key as global preferences. Only then does it initialise the container with that preference
 * manager. Because container and preferences are shared, a test that changes a preference puts the
 * original value back in finally.
 */
using System.IO.Compression;
using System.Net;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.NonProductSpecificGlobalPreferences;
using Belridor.PCDesigner.OnPremSupport;
using Belridor.PCDesigner.OnPremSupport.OnPremExports;
using Belridor.PCDesigner.OnPremSupport.UrlProvider;
using OnPremSiteServer;
using Xunit;

namespace Belridor.PCDesigner.OnPremSupport.Tests;

/// <summary>
/// A site server on loopback, and the container joined as the program's start joins it
/// (OnPremSupportContainer.Init with the global preference manager), pointed at that server.
/// </summary>
public sealed class SiteServerFixture : IDisposable
{
    /// <summary>
    /// The server is started with this key and the same value goes into the preferences, so
    /// requests are accepted until a test changes it.
    /// </summary>
    public const string ApiKey = "site-key-1";
    /// <summary>
    /// A new temporary folder holding the configuration, the config file and the packages the tests
    /// write.
    /// </summary>
    public string Folder { get; } = Directory.CreateTempSubdirectory("onprem-tests").FullName;
    public OnPremSiteServerStandIn Server { get; } = new(ApiKey);
    public NonProductSpecificGlobalPreferenceManager Preferences { get; }

    public SiteServerFixture()
    {
        // Points the XDG configuration home inside Folder, so per-user configuration following
        // that convention stays out of the real home.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Folder, "config"));
        // The file is written into Folder, Folder becomes the current directory, and the search
        // order is limited to the current directory. All of this happens before the core
        // configuration is reset and common services start, so this file is the one those lookups
        // can find.
        File.WriteAllText(Path.Combine(Folder, ConfigAgent.MultipleInstanceConfigurationFileName),
            "<configuration><appSettings><add key=\"GulliverBinDirectory\" value=\"\" /><add key=\"ApplicationCulture\" value=\"en-US\" /></appSettings></configuration>");
        Environment.CurrentDirectory = Folder;
        ConfigAgent.SetConfigFileSearchOrder(new[] { ConfigFileSearchLocation.CurrentDirectory });
        GulliverCoreConfiguration.Instance.Reset();
        CommonServicesContainer.Init();
        Preferences = new NonProductSpecificGlobalPreferenceManager();
        // Both preferences are set before OnPremSupportContainer.Init receives the manager.
        Preferences.SetPreferenceValue(NonProductSpecificGlobalPreferenceType.ServerModeServerUrl, Server.BaseUrl);
        Preferences.SetPreferenceValue(NonProductSpecificGlobalPreferenceType.ServerModeApiKey, ApiKey);
        OnPremSupportContainer.Init(Preferences);
    }

    public void Dispose() => Server.Dispose();
}

/// <summary>
/// Tests in one collection share a single SiteServerFixture and are not run in parallel with each
/// other.
/// </summary>
[CollectionDefinition("site server")]
public class SiteServerCollection : ICollectionFixture<SiteServerFixture> { }

/// <summary>
/// The shared fixture arrives through the primary constructor.
/// </summary>
[Collection("site server")]
public class OnPremSupportTests(SiteServerFixture fixture)
{
    [Fact]
    public void UrlProviderBuildsUrlsFromThePreferencesAndRefusesABlankToken()
    {
        var urls = OnPremSupportContainer.GetService<IOnPremUrlProvider>();

        // The place URL is the base URL followed by api/core/v1/design/place/ and the place id,
        // here P-9.
        Assert.Equal(fixture.Server.BaseUrl + "api/core/v1/design/place/P-9", urls.GetUrlForCurrentPlace("P-9"));
        Assert.Equal(SiteServerFixture.ApiKey, urls.GetApiKey());
        // A whitespace-only token is refused with ArgumentException.
        Assert.Throws<ArgumentException>(() => urls.GetUploadedFileStatusUrl(" "));
    }

    [Fact]
    public void UrlProviderRefusesAMissingServerUrl()
    {
        // An empty server URL. The provider is resolved afterwards, and GetHealthCheckUrl throws
        // InvalidOperationException.
        fixture.Preferences.SetPreferenceValue(NonProductSpecificGlobalPreferenceType.ServerModeServerUrl, "");
        try
        {
            var urls = OnPremSupportContainer.GetService<IOnPremUrlProvider>();
            Assert.Throws<InvalidOperationException>(() => urls.GetHealthCheckUrl());
        }
        finally
        {
            // Restores the URL so the later tests still reach the server.
            fixture.Preferences.SetPreferenceValue(NonProductSpecificGlobalPreferenceType.ServerModeServerUrl, fixture.Server.BaseUrl);
        }
    }

    [Fact]
    public async Task PlaceApiPagesListsChecksHealthAndDeletes()
    {
        // Three places in insertion order. Only A-1 has systems, S-1 and S-2.
        fixture.Server.AddPlace("A-1", "Lobby", "S-1", "S-2");
        fixture.Server.AddPlace("A-2", "Tower");
        fixture.Server.AddPlace("A-3", "Annex");
        var api = OnPremSupportContainer.GetService<IOnPremPlaceApiService>();

        // The page size is passed as the string "2". The first page holds Lobby and Tower, and its
        // continuation token fetches the page holding Annex.
        var first = await api.GetAllPlaces(null, CancellationToken.None, "2");
        var second = await api.GetAllPlaces(first!.ContinuationToken, CancellationToken.None, "2");
        Assert.Equal(["Lobby", "Tower"], first.Places.Select(p => p.Name));
        Assert.Contains("Annex", second!.Places.Select(p => p.Name));
        Assert.True(await api.CheckServerHealthAsync(CancellationToken.None));
        Assert.Equal(["S-1", "S-2"], (await api.GetSystemsForPlace("A-1", CancellationToken.None)).Select(s => s.Xid));
        // The diagnostics result has exactly one check, reported as pass.
        Assert.Equal("pass", (await api.GetServerDiagnosticsResult(CancellationToken.None)).Checks.Single().Status);

        // Deleting A-1 returns the ids of its two system clusters.
        var deleted = await api.DeletePlace("A-1", CancellationToken.None);
        Assert.Equal(["S-1", "S-2"], deleted.DeletedSystemClusterIds);
        // A later lookup fails with ServiceRequestFailureException carrying HTTP 404.
        var missing = await Assert.ThrowsAsync<ServiceRequestFailureException>(() => api.GetPlace("A-1", CancellationToken.None));
        Assert.Equal(HttpStatusCode.NotFound, missing.StatusCode);
    }

    [Fact]
    public async Task PlaceApiCallWithAWrongApiKeyIsRefused()
    {
        // The service is resolved after the wrong key is stored, and the server answers 401.
        fixture.Preferences.SetPreferenceValue(NonProductSpecificGlobalPreferenceType.ServerModeApiKey, "wrong");
        try
        {
            var api = OnPremSupportContainer.GetService<IOnPremPlaceApiService>();
            var refused = await Assert.ThrowsAsync<ServiceRequestFailureException>(() => api.GetPlace("A-2", CancellationToken.None));
            Assert.Equal(HttpStatusCode.Unauthorized, refused.StatusCode);
        }
        finally
        {
            // Puts the right key back for the remaining tests.
            fixture.Preferences.SetPreferenceValue(NonProductSpecificGlobalPreferenceType.ServerModeApiKey, SiteServerFixture.ApiKey);
        }
    }

    [Fact]
    public async Task UploaderSendsThePackageAndWaitsForTheServerToProcessIt()
    {
        string package = Path.Combine(fixture.Folder, "site.ltp");
        // A zip with one empty Data.json entry.
        using (var zip = ZipFile.Open(package, ZipArchiveMode.Create))
            zip.CreateEntry("Data.json");
        var uploader = OnPremSupportContainer.GetService<IOnPremPackageUploader>();

        // Returns true once the server has processed the package. The last argument is the name
        // the server stores it under.
        bool done = await uploader.UploadPackage(package, OnPremSupportContainer.GetService<IOnPremUrlProvider>().GetOnPremSupportUrl(), "site.ltp");

        Assert.True(done);
        // The server keeps the exact bytes under designer-data/site.ltp.
        Assert.Equal(File.ReadAllBytes(package), fixture.Server.Files["designer-data/site.ltp"]);
    }

    [Fact]
    public async Task UploaderReportsFailureWhenTheServerRejectsThePackage()
    {
        string package = Path.Combine(fixture.Folder, "broken.ltp");
        // Plain text with a .ltp name, so the server cannot open it as a zip.
        File.WriteAllText(package, "not a zip");
        var uploader = OnPremSupportContainer.GetService<IOnPremPackageUploader>();

        // A rejected package makes UploadPackage return false rather than throw, while a file that
        // does not exist throws FileNotFoundException.
        Assert.False(await uploader.UploadPackage(package, OnPremSupportContainer.GetService<IOnPremUrlProvider>().GetOnPremSupportUrl()));
        await Assert.ThrowsAsync<FileNotFoundException>(() => uploader.UploadPackage(Path.Combine(fixture.Folder, "none.ltp"), "x"));
    }

    [Fact]
    public void ProjectDatabaseStepMakesItsFolderAndRefusesABlankPath()
    {
        // As OnPremPackageCreator joins it: with the container's logger, into the package's folder.
        var logger = OnPremSupportContainer.GetService<IOnPremSupportLogger>();
        // Errors go to the logger's OnException callback, which collects them here.
        var errors = new List<Exception>();
        logger.OnException = (_, exception) => errors.Add(exception);
        var exporter = new OnPremProjectFileExporter(logger);

        // An empty path returns false and hands exactly one ArgumentException to the logger
        // instead of throwing.
        Assert.False(exporter.ExportProjectDB(""));
        Assert.IsType<ArgumentException>(Assert.Single(errors));

        // The database export itself goes through SQL Server, which is not on this machine.
        string package = Directory.CreateTempSubdirectory("onprem-package").FullName;
        // The return value is ignored, and only the ProjectDB folder inside the package folder is
        // checked.
        exporter.ExportProjectDB(package);
        Assert.True(Directory.Exists(Path.Combine(package, "ProjectDB")));
    }
    [Fact]
    public async Task PackageCreatorFetchesTheUrlThenStopsAtTheExportWithoutAProject()
    {
        // As the program resolves it from the container. The JSON export (OnPremExportService over
        // Project.Fetch) needs a project and 007's WPF-shaped model, which Linux can't load, so that
        // step fails here and the package folder is removed.
        var creator = OnPremSupportContainer.GetService<IOnPremPackageCreator>();
        string package = Directory.CreateTempSubdirectory("onprem-package").FullName;
        // Collects the step passed to each progress callback; the other two callback arguments are
        // unused.
        var steps = new List<OnPremPackageCreationStep>();

        OnPremPackageCreateResult result = await creator.CreatePackage(package, "P-9",
            OnPremSupportContainer.GetService<IOnPremPackageUploader>(), (step, _, _) => steps.Add(step));

        // The result names the step that failed instead of throwing.
        Assert.False(result.IsSuccess);
        Assert.Equal(OnPremPackageCreationStep.ExportJsonData, result.FailedStep);
        // FetchApiUrl is reported twice before ExportJsonData.
        Assert.Equal(new[] { OnPremPackageCreationStep.FetchApiUrl, OnPremPackageCreationStep.FetchApiUrl, OnPremPackageCreationStep.ExportJsonData }, steps);
        Assert.False(Directory.Exists(package));
    }
}
