/*
 * Sets up a signed-in service environment once per test class, then checks template version
 * uploads, the place export cache, the export database and scheduled uploads against it.
 * SignedInService writes configuration files into a temporary folder and points the service
 * addresses at the local Cloud, SignInService and TokenCheck endpoints. It also switches feature
 * flags to the mock service, registers SignInPage for authorization and signs the user in before
 * the containers are used. SignInPage completes authorization by requesting the authorization
 * address and reading code and state from the redirect. Test parallelization is off for the
 * assembly because the fixture changes process-wide state such as the working directory and
 * environment variables.
 */
using System.Net;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.ConnectSyncService;
using Belridor.Gulliver.ConnectSyncService.ExportService;
using Belridor.Gulliver.ConnectSyncService.MyRoomLocalExport;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.myBelridorService.AuthenticationService;
using Belridor.Gulliver.Infrastructure.Services.myBelridorService.AuthenticationService;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.TelsaTra.Dto;
using Belridor.PCDesigner.DatabaseAccessServices.Sqlite;
using CloudServices;
using Xunit;
using ServiceRequestFailureException = Belridor.Gulliver.CommonServices.ServiceRequestFailureException;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ConnectSyncService.Tests;

/// <summary>Plays the person at the sign-in page: follows the authorization address to its code.</summary>
internal sealed class SignInPage : IAuthorizationFlowService
{
    /// <summary>
    /// Redirects are not followed, so the first response's Location header can be read, since its
    /// query carries code and state. Success means the answer was exactly 302 Found.
    /// </summary>
    public async Task<OAuthResult> StartAuthorizationFlowAsync(string authorizationUrl)
    {
        using var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
        HttpResponseMessage answer = await client.GetAsync(authorizationUrl);
        // With no Location header the query is empty, and Code and State come back null.
        var query = System.Web.HttpUtility.ParseQueryString(answer.Headers.Location?.Query ?? "");
        return new OAuthResult { IsSuccess = answer.StatusCode == HttpStatusCode.Redirect, Code = query["code"], State = query["state"] };
    }

    /// <summary>
    /// Sign-out needs no step here, so it completes at once.
    /// </summary>
    public Task StartSignOutFlowAsync(string logoutUrl) => Task.CompletedTask;
}

/// <summary>
/// The service's folder with its settings and the service addresses (ServicesConfig.json): the cloud
/// APIs at the design cloud stand-in, the sign-in at its stand-in; the user signed in there.
/// </summary>
public sealed class SignedInService : IDisposable
{
    /// <summary>
    /// Static, so every fixture instance and the configuration written below share one set of
    /// endpoints; TokenCheck and Cloud are built on this same SignInService.
    /// </summary>
    public static SignInServiceStandIn SignInService { get; } = new("designer@example.test", "Commercial");
    public static TokenValidationStandIn TokenCheck { get; } = new(SignInService);
    public static FileStorageStandIn Storage { get; } = new();
    public static DesignCloudStandIn Cloud { get; } = new(SignInService, Storage, new Dictionary<string, decimal>(), "support-key");

    /// <summary>
    /// A fresh temporary folder per fixture holds the configuration files and serves as the working
    /// directory during the tests.
    /// </summary>
    public string Folder { get; } = Directory.CreateTempSubdirectory("connect-sync-tests").FullName;

    public SignedInService()
    {
        // The signed-in user's file lies under the per-user settings folder: this test run's own, as test projects run side by side.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Folder, "config"));
        // The file name comes from ConfigAgent; only the bin directory and the culture settings
        // are given.
        File.WriteAllText(Path.Combine(Folder, ConfigAgent.MultipleInstanceConfigurationFileName),
            "<configuration><appSettings><add key=\"GulliverBinDirectory\" value=\"\" /><add key=\"ApplicationCulture\" value=\"en-US\" /></appSettings></configuration>");
        // The trailing slash is trimmed so each cloud base address is written without one.
        string cloud = Cloud.BaseUrl.TrimEnd('/');
        // The three cloud API base addresses all point at Cloud. The connectivity list points at
        // the sign-in service and the login address at TokenCheck.
        File.WriteAllText(Path.Combine(Folder, "ServicesConfig.json"),
            $"{{\"EnvironmentKey\": \"Production\", \"InternetConnectivityURLList\": [\"{SignInService.BaseUrl}\"], \"MyBelridorLoginServiceURL\": \"{TokenCheck.BaseUrl}\", " +
            $"\"DTDTApiBaseUrl\": \"{cloud}\", \"BackendCloudBaseUrl\": \"{cloud}\", \"PreferenceManagerApiBaseUrl\": \"{cloud}\"}}");
        // The working directory moves into the folder, and the search order below is limited to
        // it, so the files just written are the ones found.
        Environment.CurrentDirectory = Folder;
        // Only the current directory is searched for configuration files.
        ConfigAgent.SetConfigFileSearchOrder(new[] { ConfigFileSearchLocation.CurrentDirectory });
        GulliverCoreConfiguration.Instance.Reset();
        // Feature flags are taken from the mock service, which is set up for the test-env
        // environment.
        FeatureFlagServiceConfiguration.Instance.CurrentServiceType = FeatureFlagServiceType.MockService;
        ((MockFeatureFlagService)FeatureFlagServiceFactory.GetService()).Setup("test-env");
        // SignInPage is registered before the containers start and before sign-in, so the
        // authentication below goes through it.
        myBelridorServiceManager.RegisterAuthorizationService(new SignInPage());
        CommonServicesContainer.Init();
        // The fixture fails at once if sign-in does not succeed, so no test runs without a
        // signed-in user.
        Assert.Equal(AuthenticationResult.AuthenticationSuccess, UserManager.Instance.AuthenticateNewUser());
        // TelsaTraContainer is set up only after sign-in; the tests take their API services from
        // it.
        TelsaTraContainer.Init();
    }

    public void Dispose()
    {
        // The user's stored details are removed first. The working directory then moves out of
        // Folder before Folder is deleted.
        UserManager.Instance.RemoveUserDetail();
        Environment.CurrentDirectory = Path.GetTempPath();
        Directory.Delete(Folder, true);
    }
}

/// <summary>
/// Receives the shared fixture through a primary constructor; the tests use its Folder for project
/// files.
/// </summary>
public class ConnectSyncServiceTests(SignedInService service) : IClassFixture<SignedInService>
{
    /// <summary>
    /// Creates a new version of a template's artifact in the given place with an empty request; the
    /// response carries the FileUploadDetails used for uploading.
    /// </summary>
    private static async Task<CreateTemplateArtifactVersionResponseDto> NewVersion(Guid place, CreateTemplateResponseDto template) =>
        await TelsaTraContainer.GetTemplatedArtifactVersionAPIService().CreateTemplateArtifactVersionAsync(place, template.Id, template.ArtifactId,
            new CreateTemplateArtifactVersionRequestDto(), default);

    private string ProjectFile(string name)
    {
        string file = Path.Combine(service.Folder, name);
        // Four bytes are enough, since the tests check upload state, not file content.
        File.WriteAllBytes(file, [1, 2, 3, 4]);
        return file;
    }

    [Fact]
    public async Task AnUploadedTemplateVersionIsFoundUploadedAndAWrongAddressIsRetriedThenRefused()
    {
        // A new place id per test keeps templates made by other tests out of the results.
        Guid place = Guid.NewGuid();
        var templates = TelsaTraContainer.GetTemplateApiService();
        CreateTemplateResponseDto template = await templates.CreateNewTemplateAsync(place, new CreateTemplateRequestDto { Name = "Office" }, default);
        CreateTemplateArtifactVersionResponseDto version = await NewVersion(place, template);
        // The template API service also serves as the artifact parent passed to the upload check.
        var parent = (IArtifactParent)templates;

        // The version exists with no file yet (the cloud reads NoFile).
        Assert.False(TemplatedProjectCommonService.IsFileUploadedForExistingVersionId(place, template.Id, template.ArtifactId, version.Id, parent));

        await TemplatedProjectCommonService.UploadFile(version, ProjectFile("office.db"), 0, default);
        // After UploadFile the same version id reads as uploaded.
        Assert.True(TemplatedProjectCommonService.IsFileUploadedForExistingVersionId(place, template.Id, template.ArtifactId, version.Id, parent));

        // An upload address the storage does not know: four tries, then the failure reaches the caller.
        CreateTemplateArtifactVersionResponseDto other = await NewVersion(place, template);
        // Inserting x before the query changes the path, so the storage has no entry for that
        // address.
        other.FileUploadDetails.PreSignedURL = other.FileUploadDetails.PreSignedURL.Replace("?", "x?");
        await Assert.ThrowsAsync<ServiceRequestFailureException>(() => TemplatedProjectCommonService.UploadFile(other, ProjectFile("office2.db"), 0, default));
    }

    [Fact]
    public async Task TheExportCacheListsAPlacesTemplatesAndKnowsWhichHaveAnUploadedProjectDatabase()
    {
        Guid place = Guid.NewGuid();
        var templates = TelsaTraContainer.GetTemplateApiService();
        CreateTemplateResponseDto office = await templates.CreateNewTemplateAsync(place, new CreateTemplateRequestDto { Name = "Office" }, default);
        CreateTemplateResponseDto lobby = await templates.CreateNewTemplateAsync(place, new CreateTemplateRequestDto { Name = "Lobby" }, default);
        CreateTemplateResponseDto kitchen = await templates.CreateNewTemplateAsync(place, new CreateTemplateRequestDto { Name = "Kitchen" }, default);
        // Only Office gets an uploaded version; Lobby and Kitchen have none at this point.
        await TemplatedProjectCommonService.UploadFile(await NewVersion(place, office), ProjectFile("office.db"), 0, default);

        var cache = new PlaceExportCache();
        // Order() sorts the names, so only the set of templates is checked, not the order the
        // cache returns them in.
        Assert.Equal(["Kitchen", "Lobby", "Office"], (await cache.GetAllTemplates(place)).Select(t => t.Name).Order());
        Assert.True(await cache.IsValidTemplate(office.Id, place));
        Assert.False(await cache.IsValidTemplate(lobby.Id, place));
        // Guid.Empty matches no template and reads as not valid.
        Assert.False(await cache.IsValidTemplate(Guid.Empty, place));

        // "No version" is remembered for the export; a new cache asks the cloud again.
        await TemplatedProjectCommonService.UploadFile(await NewVersion(place, lobby), ProjectFile("lobby.db"), 0, default);
        // Lobby now has an upload, but this cache has already answered for it, so it still reads
        // false.
        Assert.False(await cache.IsValidTemplate(lobby.Id, place));
        // Clear drops the remembered answers, so Lobby is looked up again.
        cache.Clear();
        Assert.True(await cache.IsValidTemplate(lobby.Id, place));
        // Kitchen never got a version, so it stays false even after clearing.
        Assert.False(await cache.IsValidTemplate(kitchen.Id, place));
    }

    [Fact]
    public async Task AnExportCacheIsMadeFromTheEmbeddedDatabaseAndHoldsWhatTheExportWrites()
    {
        string folder = Path.Combine(service.Folder, "export", "Lobby");
        // CreateCacheDb creates the nested export folder's database under the given name and
        // reports success.
        Assert.True(MyRoomPlaceExportHelper.CreateCacheDb(folder, "PlaceCache.sqlite"));
        // The database is opened by path after creation, so the inserts and reads below use the
        // file just made.
        var cacheDb = new SqliteDbAccessService(Path.Combine(folder, "PlaceCache.sqlite"));

        var template = new TemplateResponseDto { Id = Guid.NewGuid(), Name = "Office", ProjectDatabaseArtifactId = Guid.NewGuid() };
        var system = new TemplatedSystemDTO { Id = Guid.NewGuid(), PlaceId = Guid.NewGuid(), TemplateId = template.Id, Name = "Room 101" };
        Assert.True(await cacheDb.InsertAsync(template));
        Assert.True(await cacheDb.InsertAsync(system));
        // An export version row for 1.0.1 is stored beside the template and the system.
        Assert.True(await cacheDb.InsertAsync(new PlaceExportVersionDto { MajorVersion = 1, MinorVersion = 0, ReleaseVersion = 1, Description = "Convert to 1.0.1" }));

        // Rows are looked up by their Id column; the template's name and artifact id must come
        // back unchanged.
        TemplateResponseDto stored = await cacheDb.SelectAsync<TemplateResponseDto>("Id", template.Id);
        Assert.Equal(("Office", template.ProjectDatabaseArtifactId), (stored.Name, stored.ProjectDatabaseArtifactId));
        Assert.Equal(template.Id, (await cacheDb.SelectAsync<TemplatedSystemDTO>("Id", system.Id)).TemplateId);
        Assert.Equal(1, Assert.Single(await cacheDb.SelectAllAsync<PlaceExportVersionDto>()).ReleaseVersion);

        // A second export into the same folder starts from the empty database again; a database name it does not ship is refused.
        Assert.True(MyRoomPlaceExportHelper.CreateCacheDb(folder, "PlaceCache.sqlite"));
        // The same cacheDb instance now finds no templates, so recreating replaced the file's
        // contents.
        Assert.Empty(await cacheDb.SelectAllAsync<TemplateResponseDto>());
        Assert.False(MyRoomPlaceExportHelper.CreateCacheDb(folder, "Other.sqlite"));
    }

    [Fact]
    public async Task PendingUploadsRunOnTheTimerAndWhenTheInternetComesBack()
    {
        int runs = 0;
        // An interval of 3600 keeps the timer out of this part of the test, so only going online
        // can trigger a run.
        new PlaceFirstContinuousUploadService().StartUploadWhenScheduledOrOnline(3600, () => Interlocked.Increment(ref runs));
        // Going offline does not start a run.
        RemoteServiceUtilities.NotifyClient(false);
        Assert.Equal(0, runs);
        // Coming back online runs the upload once, already finished when the count is read right
        // after the call.
        RemoteServiceUtilities.NotifyClient(true);
        Assert.Equal(1, runs);

        int timed = 0;
        // With an interval of 1, the timer alone must trigger the upload at least twice.
        new PlaceFirstContinuousUploadService().StartUploadWhenScheduledOrOnline(1, () => Interlocked.Increment(ref timed));
        // Polls every 100 ms for up to 50 rounds, about five seconds, and stops as soon as two
        // runs are seen.
        for (int i = 0; i < 50 && timed < 2; i++)
        {
            await Task.Delay(100);
        }
        // The test checks for at least two runs rather than exactly two, since the timer may fire
        // again between the last poll and this assert.
        Assert.True(timed >= 2);
    }
}
