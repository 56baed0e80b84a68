using System.Net;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonServices.Helpers;
using Belridor.Gulliver.CommonServices.TokenRefresher;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.myBelridorService.AuthenticationService;
using Belridor.Gulliver.Infrastructure.Services.myBelridorService.AuthenticationService;
using CloudServices;
using Xunit;
using DownloadFileException = Belridor.Gulliver.Infrastructure.DownloadFileException;
using ServiceRequestFailureException = Belridor.Gulliver.CommonServices.ServiceRequestFailureException;
using ServiceRequestFailureType = Belridor.Gulliver.CommonServices.ServiceRequestFailureType;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Belridor.Gulliver.CommonServices.Tests;

/// <summary>Plays the person at the sign-in page: follows the authorization address to its code.</summary>
internal sealed class SignInPage : IAuthorizationFlowService
{
    /// <summary>
    /// This works as in the sign-in flow: the Location query of the unfollowed 302 gives the code
    /// and state.
    /// </summary>
    public async Task<OAuthResult> StartAuthorizationFlowAsync(string authorizationUrl)
    {
        using var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
        HttpResponseMessage answer = await client.GetAsync(authorizationUrl);
        var query = System.Web.HttpUtility.ParseQueryString(answer.Headers.Location?.Query ?? "");
        return new OAuthResult { IsSuccess = answer.StatusCode == HttpStatusCode.Redirect, Code = query["code"], State = query["state"] };
    }

    public Task StartSignOutFlowAsync(string logoutUrl) => Task.CompletedTask;
}

/// <summary>
/// The program's folder with its settings file and the service settings that ApiConstants reads once:
/// the sign-in service (which also answers the internet check), the design API's base address and the
/// MuleSoft address. The stand-ins serve the whole run because ApiConstants keeps the first addresses.
/// </summary>
public sealed class ServiceFolder : IDisposable
{
    public static SignInServiceStandIn SignInService { get; } = new("designer@example.test", "Commercial");
    /// <summary>
    /// Built with the model numbers RMJS-16R and QSYC-J. The push test below completes a request
    /// for exactly these two, and a request that adds NOPE-1 fails.
    /// </summary>
    public static CloudApiStandIn CloudApi { get; } = new(SignInService, "RMJS-16R", "QSYC-J");

    public string Folder { get; } = Directory.CreateTempSubdirectory("common-services-tests").FullName;

    public ServiceFolder()
    {
        // The signed-in user's file lies under the per-user settings folder: this test run's own, as test projects run side by side.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Folder, "config"));
        File.WriteAllText(Path.Combine(Folder, ConfigAgent.MultipleInstanceConfigurationFileName),
            "<configuration><appSettings><add key=\"GulliverBinDirectory\" value=\"\" /><add key=\"ApplicationCulture\" value=\"en-US\" />" +
            "<add key=\"IsI18NFeatureBeingTested\" value=\"false\" /><add key=\"CrashOnMissingI18NStringKeys\" value=\"false\" /></appSettings></configuration>");
        // CloudApi.BaseUrl ends in a slash, so appending api gives the design API's base. The
        // first test shows that ApiConstants turns this into the place base by adding /design, so
        // it asserts BaseUrl plus api/design.
        File.WriteAllText(Path.Combine(Folder, "ServicesConfig.json"),
            $"{{\"EnvironmentKey\": \"Production\", \"InternetConnectivityURLList\": [\"{SignInService.BaseUrl}\"], " +
            $"\"MyBelridorLoginServiceURL\": \"{SignInService.BaseUrl}\", \"DTDTApiBaseUrl\": \"{CloudApi.BaseUrl}api\", \"MuleSoftBaseUrl\": \"{CloudApi.BaseUrl}mulesoft\"}}");
        Environment.CurrentDirectory = Folder;
        ConfigAgent.SetConfigFileSearchOrder(new[] { ConfigFileSearchLocation.CurrentDirectory });
        GulliverCoreConfiguration.Instance.Reset();
        FeatureFlagServiceConfiguration.Instance.CurrentServiceType = FeatureFlagServiceType.MockService;
        ((MockFeatureFlagService)FeatureFlagServiceFactory.GetService()).Setup("test-env");
        myBelridorServiceManager.RegisterAuthorizationService(new SignInPage());
    }

    public void Dispose()
    {
        Environment.CurrentDirectory = Path.GetTempPath();
        Directory.Delete(Folder, true);
    }
}

public record Place(string Name, int Floors, string? Note, string? Id = null);

/// <summary>
/// RequestStatus, RequestStage and ErrorMessage, which the push test reads, come from
/// AsyncRequestBaseDto.
/// </summary>
public class PushRequest : AsyncRequestBaseDto
{
    public string Id { get; set; }
    public List<string> ModelNumbers { get; set; }
}

/// <summary>
/// The REST base as the program joins it: services from CommonServicesContainer.Init, addresses from
/// ApiConstants, the signed-in user's token through AccessTokenRefresher, against the cloud API and
/// file storage stand-ins on loopback.
/// </summary>
public class CommonServicesTests : IClassFixture<ServiceFolder>, IDisposable
{
    private readonly ServiceFolder folder;
    private readonly IUserManager users = UserManager.Instance;
    /// <summary>
    /// Built on the same UserManager singleton, so it reads and refreshes the token that the
    /// constructor's sign-in stored.
    /// </summary>
    private readonly AccessTokenRefresher refresher = new(UserManager.Instance);

    public CommonServicesTests(ServiceFolder folder)
    {
        this.folder = folder;
        CommonServicesContainer.Init();
        Assert.Equal(AuthenticationResult.AuthenticationSuccess, users.AuthenticateNewUser());
    }

    public void Dispose() => users.RemoveUserDetail();

    /// <summary>
    /// Built anew for each call, so a request made after a refresh carries the refreshed token and
    /// each request gets its own id.
    /// </summary>
    private IDictionary<string, string> Headers() => new Dictionary<string, string>
    {
        [ApiConstants.AuthorizationKey] = AuthorizationTokenHelper.FormatBearerToken(refresher.GetUserToken()),
        [ApiConstants.RequestIdKey] = Guid.NewGuid().ToString(),
    };

    [Fact]
    public async Task TheJsonVerbsReachTheDesignApiNamedInTheSettingsWithAndWithoutCompression()
    {
        IRestClientProvider client = CommonServicesContainer.GetRestClientProvider();
        // The container hands back one shared client.
        Assert.Same(client, CommonServicesContainer.GetRestClientProvider());
        Assert.Equal(ServiceFolder.CloudApi.BaseUrl + "api/design", ApiConstants.PlaceApiBaseUrl);
        string places = ApiConstants.PlaceApiBaseUrl + "/places";

        // The compressed POST travels as Base64 gzip text; the answer comes back gzip-compressed.
        Place created = await client.PostCompressedAsync<Place, Place>(places, new Place("Lobby", 2, "north wing"), Headers(), default);
        Assert.Equal(new Place("Lobby", 2, "north wing", created.Id), created);
        string href = $"{places}/{created.Id}";
        Assert.Equal(created, await client.GetAsync<Place>(href, Headers(), default));

        // The patch sends only Floors. The merge-patch sends Note as an explicit null, and the
        // answer comes back with Note cleared.
        Assert.Equal(3, (await client.PatchAsync<object, Place>(href, new { Floors = 3 }, Headers(), default)).Floors);
        Assert.Null((await client.MergePatchAsync<object, Place>(href, new Dictionary<string, object?> { ["Note"] = null }, Headers(), default)).Note);
        Assert.Equal("Atrium", (await client.PutCompressedAsync<Place, Place>(href, created with { Name = "Atrium" }, Headers(), default)).Name);
        // Delete answers with the removed place, and the read that follows fails with
        // ResourceNotFound.
        Assert.Equal("Atrium", (await client.DeleteAsync<Place>(href, Headers(), default)).Name);

        var gone = await Assert.ThrowsAsync<ServiceRequestFailureException>(() => client.GetAsync<Place>(href, Headers(), default));
        Assert.Equal(ServiceRequestFailureType.ResourceNotFound, gone.FailureType);
    }

    [Fact]
    public async Task FailedCallsAreMappedToTheirFailureTypes()
    {
        IRestClientProvider client = CommonServicesContainer.GetRestClientProvider();
        string places = ApiConstants.PlaceApiBaseUrl + "/places";

        var foreignToken = new Dictionary<string, string> { [ApiConstants.AuthorizationKey] = AuthorizationTokenHelper.FormatBearerToken("not issued") };
        var refused = await Assert.ThrowsAsync<ServiceRequestFailureException>(() => client.GetAsync<Place>(places, foreignToken, default));
        Assert.Equal(ServiceRequestFailureType.Unauthorized, refused.FailureType);
        Assert.Equal("\"The bearer token is not valid.\"", refused.Message);

        var notAnObject = await Assert.ThrowsAsync<ServiceRequestFailureException>(() => client.PostAsync<string, Place>(places, "Lobby", Headers(), default));
        Assert.Equal(ServiceRequestFailureType.BadRequest, notAnObject.FailureType);

        // A service that does not answer, while the internet check passes, is a transport failure.
        Assert.True(RemoteServiceUtilities.GetInternetStatus());
        // Port 0 takes a free loopback port. Stopping the listener right away leaves that port
        // closed, so the connection is refused.
        using var closed = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        closed.Start();
        string nowhere = $"http://127.0.0.1:{((IPEndPoint)closed.LocalEndpoint).Port}/places";
        closed.Stop();
        var unreachable = await Assert.ThrowsAsync<ServiceRequestFailureException>(() => client.GetAsync<Place>(nowhere, Headers(), default));
        Assert.Equal(ServiceRequestFailureType.HttpRequestException, unreachable.FailureType);
        Assert.IsType<HttpRequestException>(unreachable.InnerException);

        // An answer that is not the expected document reaches the caller as the parser's error.
        Place created = await client.PostAsync<Place, Place>(places, new Place("Lobby", 2, null), Headers(), default);
        // One place comes back where a list is expected. ThrowsAnyAsync accepts whichever
        // JsonException subclass the parser raises.
        await Assert.ThrowsAnyAsync<Newtonsoft.Json.JsonException>(() => client.GetAsync<List<Place>>($"{places}/{created.Id}", Headers(), default));
    }

    [Fact]
    public async Task AnExpiredTokenIsRefreshedOnceThroughTheSignInAndTheCallRepeated()
    {
        IRestClientProvider client = CommonServicesContainer.GetRestClientProvider();
        string places = ApiConstants.PlaceApiBaseUrl + "/places";
        // calls counts each attempt of the local Post, so the totals below show how often the
        // helper repeats it.
        int calls = 0;
        Task<Place> Post() { calls++; return client.PostAsync<Place, Place>(places, new Place("Lobby", 1, null), Headers(), default); }

        // The service never issued this token, so the first Post fails as unauthorized and the
        // helper refreshes. Attempt, refresh and attempt again give calls = 2.
        users.SecurityToken = "expired";
        Place created = await refresher.RefreshTokenHelperAsync(Post);
        Assert.Equal("Lobby", created.Name);
        Assert.Equal(2, calls);
        Assert.True(ServiceFolder.SignInService.HasIssued(refresher.GetUserToken()));

        // The refresh reads the refresh token from the user file, and the one there was used up by the
        // refresh above (it refreshes without rewriting the profile): the service's 401 reaches the caller.
        users.SecurityToken = "expired";
        var refused = await Assert.ThrowsAsync<ServiceRequestFailureException>(() => refresher.RefreshTokenHelperAsync(Post));
        Assert.Equal(ServiceRequestFailureType.Unauthorized, refused.FailureType);
        // Only one more attempt ran, because after a failed refresh the call is not repeated.
        Assert.Equal(3, calls);
    }

    [Fact]
    public async Task APushRequestIsPolledUntilItLeavesTheQueueAndAFailedOneComesBackWithItsError()
    {
        IRestClientProvider client = CommonServicesContainer.GetRestClientProvider();
        string requests = ApiConstants.PlaceApiBaseUrl + "/requests";
        var poller = new AsyncRequestPoller(10);
        // Posts the request, which must start InQueue, then leaves the GET of its address to the
        // poller.
        async Task<PushRequest> Poll(List<string> models)
        {
            PushRequest posted = await client.PostAsync<PushRequest, PushRequest>(requests, new PushRequest { ModelNumbers = models }, Headers(), default);
            Assert.Equal(BelridorCloudPushRequestStatus.InQueue, posted.RequestStatus);
            return await poller.PollRequestAsync(() => client.GetAsync<PushRequest>($"{requests}/{posted.Id}", Headers(), default), default);
        }

        PushRequest done = await Poll(["RMJS-16R", "QSYC-J"]);
        Assert.Equal(BelridorCloudPushRequestStatus.Completed, done.RequestStatus);
        Assert.True(done.RequestStage.IsQuoteReady());

        PushRequest failed = await Poll(["RMJS-16R", "NOPE-1"]);
        Assert.Equal(BelridorCloudPushRequestStatus.Failed, failed.RequestStatus);
        Assert.False(failed.RequestStage.IsQuoteReady());
        Assert.Equal("Unknown model numbers: NOPE-1", failed.ErrorMessage);

        // A fetch that fails ends the polling with its error.
        await Assert.ThrowsAsync<ServiceRequestFailureException>(() => poller.PollRequestAsync(() => client.GetAsync<PushRequest>($"{requests}/999", Headers(), default), default));

        // The background loop reports each answer, and each failure, until it is cancelled.
        using var stop = new CancellationTokenSource();
        // Both lists are guarded by the answers lock, since the callbacks may run on a thread
        // other than the test's.
        var answers = new List<string>();
        var failures = new List<object>();
        int round = 0;
        // Round 1 answers 1. Round 2 throws TimeoutException from the delegate itself. Round 3
        // answers 3. The throw is reported once as a failure, and the loop carries on.
        poller.RepeatedBackgroundRequest(_ => ++round == 2 ? throw new TimeoutException() : Task.FromResult(round.ToString()),
            answer => { lock (answers) answers.Add(answer); }, failure => { lock (answers) failures.Add(failure); }, stop.Token);
        // Waits up to five seconds for two answers. Take(2) ignores any further answers that
        // arrive before the cancellation is seen.
        Assert.True(SpinWait.SpinUntil(() => { lock (answers) return answers.Count >= 2; }, 5000));
        stop.Cancel();
        Assert.Equal(["1", "3"], answers.Take(2));
        Assert.IsType<TimeoutException>(Assert.Single(failures));
    }

    [Fact]
    public async Task AFileGoesUpAndComesBackThroughPreSignedAddressesAndDownloadsAreTriedThreeTimes()
    {
        using var storage = new FileStorageStandIn();
        string file = Path.Combine(folder.Folder, "project.zip");
        // 20000 bytes of i * 7 wrapped into a byte, so the content is not uniform and a wrong
        // offset would show.
        byte[] content = Enumerable.Range(0, 20000).Select(i => (byte)(i * 7)).ToArray();
        File.WriteAllBytes(file, content);

        IFileUploadService upload = CommonServicesContainer.GetFileUploadService();
        // The storage keeps the header's value without its prefix: x-amz-meta-project is read back
        // as project.
        await upload.UploadFileAsync(storage.PreSign("PUT", "projects/project.zip"), new Dictionary<string, string> { ["x-amz-meta-project"] = "Lobby" }, file, default);
        Assert.Equal(content, storage.File("projects/project.zip"));
        Assert.Equal("Lobby", storage.Metadata("projects/project.zip")["project"]);

        // An address signed for reading the file does not allow writing it.
        var forbidden = await Assert.ThrowsAsync<ServiceRequestFailureException>(() => upload.UploadFileAsync(storage.PreSign("GET", "projects/project.zip"), file, default));
        Assert.Equal(ServiceRequestFailureType.Forbidden, forbidden.FailureType);

        IFileDownloadService download = CommonServicesContainer.GetFileDownloadService();
        string address = storage.PreSign("GET", "projects/project.zip");
        string target = Path.Combine(folder.Folder, "downloaded.zip");
        var completed = new List<DownloadingStatus>();
        download.DownloadCompleted += (_, e) => completed.Add(e.Status);
        // Completion is reported only to a caller that follows the progress too.
        download.DownloadProgressChanged += (_, e) => { };
        await download.DownloadFileAsync(address, target, default);
        Assert.Equal(content, File.ReadAllBytes(target));
        // The download reports exactly one completion, with the status Downloaded.
        Assert.Equal([DownloadingStatus.Downloaded], completed);

        // Busy storage is tried again: the third try succeeds, and three failures reach the caller.
        File.Delete(target);
        int before = storage.RequestCount;
        // The storage refuses the next two requests as unavailable, so the retrying download
        // succeeds on its third request.
        storage.AnswerUnavailable(2);
        await download.DownloadFileAsyncWithRetries(address, target, default);
        Assert.Equal(content, File.ReadAllBytes(target));
        Assert.Equal(3, storage.RequestCount - before);

        before = storage.RequestCount;
        // Three refusals use up every try: three requests are made, and the last failure reaches
        // the caller as DownloadFileException.
        storage.AnswerUnavailable(3);
        await Assert.ThrowsAsync<DownloadFileException>(() => download.DownloadFileAsyncWithRetries(address, target, default));
        Assert.Equal(3, storage.RequestCount - before);

        // A file the storage does not hold is not downloaded.
        await Assert.ThrowsAsync<DownloadFileException>(() => download.DownloadFileAsync(storage.PreSign("GET", "projects/missing.zip"), target, default));
    }

    [Fact]
    public void TheMuleSoftAddressComesFromItsFeatureFlagBeforeTheSettings()
    {
        var flags = (MockFeatureFlagService)FeatureFlagServiceFactory.GetService();
        // The flag's value wins over the MuleSoftBaseUrl setting that ServiceFolder wrote.
        flags.SetFeatureFlagValue(FeatureFlagType.MuleSoftBaseUrlOverride, "http://127.0.0.1:1/override");
        Assert.Equal("http://127.0.0.1:1/override", ApiConstants.MuleSoftBaseUrl);
    }
}
