using Belridor.Gulliver.BelteVan.Utilities;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.myBelridorService.AuthenticationService;
using Belridor.Gulliver.Infrastructure.Services.myBelridorService.AuthenticationService;
using Belridor.Gulliver.TelsaTra;
using CloudServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Belridor.Gulliver.BelteVan.Tests;

/// <summary>Plays the person at the sign-in page: follows the authorization address to its code.</summary>
internal sealed class SignInPage : IAuthorizationFlowService
{
    /// <summary>
    /// Redirects are not followed, so the 302 itself comes back and the code and state are read
    /// from its Location query. Any other status marks the result as failed. A missing Location
    /// leaves an empty query, so Code and State are null.
    /// </summary>
    public async Task<OAuthResult> StartAuthorizationFlowAsync(string authorizationUrl)
    {
        using var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
        HttpResponseMessage answer = await client.GetAsync(authorizationUrl);
        var query = System.Web.HttpUtility.ParseQueryString(answer.Headers.Location?.Query ?? "");
        return new OAuthResult { IsSuccess = answer.StatusCode == System.Net.HttpStatusCode.Redirect, Code = query["code"], State = query["state"] };
    }

    /// <summary>
    /// Signing out needs no page here and completes at once.
    /// </summary>
    public Task StartSignOutFlowAsync(string logoutUrl) => Task.CompletedTask;
}

/// <summary>The program's folder with its settings; the place API points at the design cloud stand-in on loopback.</summary>
public sealed class ServiceFolder : IDisposable
{
    public static SignInServiceStandIn SignInService { get; } = new("designer@example.test", "Commercial");
    public static TokenValidationStandIn TokenCheck { get; } = new(SignInService);
    public static DesignCloudStandIn Cloud { get; } = new(SignInService, new FileStorageStandIn(), new Dictionary<string, decimal>(), "support-key");

    public string Folder { get; } = Directory.CreateTempSubdirectory("beltevan-tests").FullName;

    public ServiceFolder()
    {
        // The signed-in user's file lies under the per-user settings folder: this test run's own, as test projects run side by side.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Folder, "config"));
        // The settings files are written before the working directory and search order change and
        // before Reset, so the configuration that Reset reloads finds them.
        File.WriteAllText(Path.Combine(Folder, ConfigAgent.MultipleInstanceConfigurationFileName),
            "<configuration><appSettings><add key=\"GulliverBinDirectory\" value=\"\" /><add key=\"ApplicationCulture\" value=\"en-US\" />" +
            "<add key=\"IsI18NFeatureBeingTested\" value=\"false\" /><add key=\"CrashOnMissingI18NStringKeys\" value=\"false\" /></appSettings></configuration>");
        // The cloud address loses its trailing slash, so the three cloud settings hold the bare
        // base address. The internet check is pointed at the sign-in service.
        string cloud = Cloud.BaseUrl.TrimEnd('/');
        File.WriteAllText(Path.Combine(Folder, "ServicesConfig.json"),
            $"{{\"EnvironmentKey\": \"Production\", \"InternetConnectivityURLList\": [\"{SignInService.BaseUrl}\"], \"MyBelridorLoginServiceURL\": \"{TokenCheck.BaseUrl}\", " +
            $"\"DTDTApiBaseUrl\": \"{cloud}\", \"BackendCloudBaseUrl\": \"{cloud}\", \"PreferenceManagerApiBaseUrl\": \"{cloud}\"}}");
        Environment.CurrentDirectory = Folder;
        ConfigAgent.SetConfigFileSearchOrder(new[] { ConfigFileSearchLocation.CurrentDirectory });
        GulliverCoreConfiguration.Instance.Reset();
        // The mock feature-flag service is chosen before GetService, because the cast that follows
        // throws unless the factory hands back the mock.
        FeatureFlagServiceConfiguration.Instance.CurrentServiceType = FeatureFlagServiceType.MockService;
        ((MockFeatureFlagService)FeatureFlagServiceFactory.GetService()).Setup("test-env");
        myBelridorServiceManager.RegisterAuthorizationService(new SignInPage());
    }

    public void Dispose()
    {
        // The working directory leaves the folder first, so the process's current directory is not
        // the folder being deleted.
        Environment.CurrentDirectory = Path.GetTempPath();
        Directory.Delete(Folder, true);
    }
}

public class BelteVanTests : IClassFixture<ServiceFolder>, IDisposable
{
    public BelteVanTests(ServiceFolder folder)
    {
        CommonServicesContainer.Init();
        Assert.Equal(AuthenticationResult.AuthenticationSuccess, UserManager.Instance.AuthenticateNewUser());
        TelsaTraContainer.Init();
        // PlaceApiHelper keeps fetched places between calls, as the tests below show, so it is
        // cleaned before each test.
        PlaceApiHelper.Cleanup();
    }

    /// <summary>
    /// Signing out after each test lets the next constructor's AuthenticateNewUser start from no
    /// user.
    /// </summary>
    public void Dispose() => UserManager.Instance.RemoveUserDetail();

    [Fact]
    public async Task APlaceIsFetchedFromTheCloudOnceAndThenServedFromTheCache()
    {
        IPlaceApiService places = TelsaTraContainer.GetPlaceApiService();
        PlaceDto lobby = (await places.CreateNewPlaceAsync(new PlaceDto { Name = "Lobby", TimeZone = "Europe/London" }, default)).Dto;

        ShareableDto<PlaceDto> fetched = await PlaceApiHelper.GetPlaceDetailsFromCloud(lobby.Id.Value, default);
        Assert.Equal((lobby.Id, "Lobby"), (fetched.Dto.Id, fetched.Dto.Name));
        Assert.False(string.IsNullOrEmpty(fetched.PassCode.Passcode));

        // Renamed in the cloud: the cache still answers until a refresh is forced.
        lobby.Name = "Atrium";
        await places.UpdatePlaceAsync(lobby, default);
        // With forceRefresh: false, the very object fetched above comes back, still named Lobby.
        // The call without that argument goes to the cloud again and sees Atrium.
        Assert.Same(fetched, await PlaceApiHelper.GetPlaceDetailsFromCloud(lobby.Id.Value, default, forceRefresh: false));
        Assert.Equal("Atrium", (await PlaceApiHelper.GetPlaceDetailsFromCloud(lobby.Id.Value, default)).Dto.Name);
    }

    [Fact]
    public async Task AnUnknownPlaceIsRefusedAndTheCachedValueIsKept()
    {
        // With nothing cached, an unknown id gives null.
        Assert.Null(await PlaceApiHelper.GetPlaceDetailsFromCloud(Guid.NewGuid(), default));

        IPlaceApiService places = TelsaTraContainer.GetPlaceApiService();
        Guid hall = (await places.CreateNewPlaceAsync(new PlaceDto { Name = "Hall", TimeZone = "UTC" }, default)).Dto.Id.Value;
        ShareableDto<PlaceDto> cached = await PlaceApiHelper.GetPlaceDetailsFromCloud(hall, default);
        // Once the hall is cached, an unknown id returns that cached object rather than null.
        Assert.Same(cached, await PlaceApiHelper.GetPlaceDetailsFromCloud(Guid.NewGuid(), default));
    }

    [Fact]
    public async Task APlacesActiveSystemClustersAreGatheredPageByPageAndASignedOutAskGetsNone()
    {
        // Clusters made for a design option and moved to the place, as the program's move-system dialog lists them.
        ISystemClusterAPIService clusters = TelsaTraContainer.GetSystemClusterAPIService();
        Guid option = Guid.NewGuid(), place = Guid.NewGuid();
        foreach (var (name, status) in new[] { ("Hall_1", SystemClusterStatus.Active), ("Hall_2", SystemClusterStatus.InActive), ("Hall_3", SystemClusterStatus.Active), ("Annex", SystemClusterStatus.Active) })
        {
            // The move takes the cluster id from the last segment of the Href that the create
            // returned.
            SystemClusterDTO created = await clusters.CreateNewSystemClusterAsync(option, new SystemClusterDTO { Name = name, ClientSystemClusterId = name, Status = status }, default);
            await clusters.MoveAsync(Guid.Parse(created.Href.Split('/').Last()), new MoveSystemClusterDTO { PlaceId = place, Name = name, ClientSystemClusterId = name }, default);
        }

        List<SystemClusterDTO> active = await SystemClusterHelper.GetSystemClustersForAPlace(place, default);   // more than one page
        // Hall_2 is InActive and is left out. The names are sorted, so the order in which the
        // pages arrive is not tested.
        Assert.Equal(["Annex", "Hall_1", "Hall_3"], active.Select(c => c.Name).Order());

        // After sign-out the helper returns an empty list rather than throwing.
        UserManager.Instance.RemoveUserDetail();
        Assert.Empty(await SystemClusterHelper.GetSystemClustersForAPlace(place, default));
    }

    /// <summary>
    /// Assert.Equal compares in order, so the four failed statuses must also be declared in this
    /// order in the enum.
    /// </summary>
    [Fact]
    public void OnlyFourSyncStatusesCountAsFailed() =>
        Assert.Equal([CloudSyncStatusEnum.Failed, CloudSyncStatusEnum.AccessDenied, CloudSyncStatusEnum.ConflictingState, CloudSyncStatusEnum.SystemMovedToDifferentPlace],
            Enum.GetValues<CloudSyncStatusEnum>().Where(status => status.IsFailed()));
}
