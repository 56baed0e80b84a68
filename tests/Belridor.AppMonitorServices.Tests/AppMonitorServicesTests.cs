using System.IO.Compression;
using System.Net;
using System.Text;
using Belridor.AnalyticsReporting;
using Belridor.AppMonitorServices;
using Belridor.AppMonitorServices.Cache;
using Belridor.AppMonitorServices.DataObjects;
using Belridor.AppMonitorServices.Utilities;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.myBelridorService.AuthenticationService;
using Belridor.Gulliver.Infrastructure.Services.myBelridorService.AuthenticationService;
using CloudServices;
using Sentry;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Belridor.AppMonitorServices.Tests;

/// <summary>Plays the person at the sign-in page: follows the authorization address to its code.</summary>
internal sealed class SignInPage : IAuthorizationFlowService
{
    public async Task<OAuthResult> StartAuthorizationFlowAsync(string authorizationUrl)
    {
        using var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
        HttpResponseMessage answer = await client.GetAsync(authorizationUrl);
        var query = System.Web.HttpUtility.ParseQueryString(answer.Headers.Location?.Query ?? "");
        return new OAuthResult { IsSuccess = answer.StatusCode == HttpStatusCode.Redirect, Code = query["code"], State = query["state"] };
    }

    public Task StartSignOutFlowAsync(string logoutUrl) => Task.CompletedTask;
}

/// <summary>The test's own crash-report listener: keeps each envelope that the Sentry SDK posts to it.</summary>
internal sealed class EnvelopeListener : LoopbackHttpService
{
    private readonly List<string> envelopes = new();

    public string Dsn => BaseUrl.Replace("http://", "http://public-key@") + "1";

    public string WaitFor(string text)
    {
        string found = null;
        SpinWait.SpinUntil(() => { lock (envelopes) return (found = envelopes.FirstOrDefault(e => e.Contains(text))) != null; }, 20000);
        return found;
    }

    protected override void Answer(HttpListenerContext context)
    {
        Stream body = context.Request.InputStream;
        if (context.Request.Headers["Content-Encoding"] == "gzip")
        {
            body = new GZipStream(body, CompressionMode.Decompress);
        }
        string envelope = new StreamReader(body, Encoding.UTF8).ReadToEnd();
        lock (envelopes)
        {
            envelopes.Add(envelope);
        }
        Write(context, 200, new System.Text.Json.Nodes.JsonObject());
    }
}

/// <summary>
/// The program's folder with its settings file and the service settings that ApiConstants reads once:
/// the sign-in service (which also answers the internet check) and the analytics service. The common
/// folder, where the user file and the analytics cache live, is a folder of the run's own.
/// </summary>
public sealed class ServiceFolder : IDisposable
{
    public static SignInServiceStandIn SignInService { get; } = new("designer@example.test", "Commercial");
    public static AnalyticsServiceStandIn Analytics { get; } = new(SignInService);

    public string Folder { get; } = Directory.CreateTempSubdirectory("app-monitor-tests").FullName;

    public ServiceFolder()
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Folder, "config"));
        File.WriteAllText(Path.Combine(Folder, ConfigAgent.MultipleInstanceConfigurationFileName),
            "<configuration><appSettings><add key=\"GulliverBinDirectory\" value=\"\" /><add key=\"ApplicationCulture\" value=\"en-US\" />" +
            "<add key=\"IsI18NFeatureBeingTested\" value=\"false\" /><add key=\"CrashOnMissingI18NStringKeys\" value=\"false\" /></appSettings></configuration>");
        File.WriteAllText(Path.Combine(Folder, "ServicesConfig.json"),
            $"{{\"EnvironmentKey\": \"Production\", \"InternetConnectivityURLList\": [\"{SignInService.BaseUrl}\"], " +
            $"\"MyBelridorLoginServiceURL\": \"{SignInService.BaseUrl}\", \"BelridorAnalyticServiceUrl\": \"{Analytics.BaseUrl}events\"}}");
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

/// <summary>
/// Analytics and crash reports as the program's start joins them (DaldeVoContainer.Init, then each
/// client's Init), with the user signed in at the sign-in stand-in and events posted to the analytics
/// stand-in on loopback.
/// </summary>
public class AppMonitorServicesTests : IClassFixture<ServiceFolder>, IDisposable
{
    private static readonly UserInfo Commercial = new() { Username = "designer@example.test", AccountNumber = "12", Channels = ["Commercial"] };
    private static readonly UserInfo LPro = new() { Username = "installer@example.test", AccountNumber = "34", Channels = ["Residential", "LPro"] };

    private readonly ServiceFolder folder;
    private readonly IUserManager users = UserManager.Instance;
    private readonly List<Exception> failures = new();

    public AppMonitorServicesTests(ServiceFolder folder)
    {
        this.folder = folder;
        Assert.Equal(AuthenticationResult.AuthenticationSuccess, users.AuthenticateNewUser());
    }

    public void Dispose() => users.RemoveUserDetail();

    /// <summary>What the program's start does: a new container, then the analytics client's Init.</summary>
    private IBelridorAnalytics Start()
    {
        DaldeVoContainer.Init();
        IBelridorAnalytics analytics = DaldeVoContainer.GetBelridorAnalytics();
        analytics.Init(null, (_, e) => failures.Add(e));
        return analytics;
    }

    private static List<string> SentEventNames() => ServiceFolder.Analytics.Events.Select(e => (string)e["EventName"]).ToList();

    private static async Task<List<CachedAnalyticEvent>> CachedEvents()
    {
        var cache = new BelridorAnalyticsCacheService(GulliverCoreConfiguration.Instance.ApplicationIndependentCommonFolderPathWRTApplicationData);
        cache.Init();
        return (await cache.GetAllCachedEventsAsync()).ToList();
    }

    [Fact]
    public async Task EventsAreSentOnlyWithTheUsersConsentOrFromAnEligibleChannel()
    {
        var analytics = Start();
        users.UpdateUserReferenceId("ref-42");
        int before = ServiceFolder.Analytics.Events.Count;

        // Without consent, usage events are dropped, and so is channel activity outside the eligible channels.
        analytics.SetEnableAsync(false, Commercial);
        DaldeVoUtilities.LogAppCenterEventAsync("Dropped");
        await analytics.LogChannelActivityAsync("DroppedToo", Commercial);
        // Channel activity of an LPro user is sent all the same.
        await analytics.LogChannelActivityAsync("ChannelActivity", LPro, new Dictionary<string, string> { ["Channel"] = "LPro" });

        // With consent, an event logged through the facade (and the adapter the views use) is sent in the background.
        analytics.SetEnableAsync(true, Commercial);
        DaldeVoUtilities.LogAppCenterEventAsync("ProjectOpened");
        new AppMonitorAdapter().LogAppCenterEvent("ReportPrinted");
        Assert.True(SpinWait.SpinUntil(() => ServiceFolder.Analytics.Events.Count >= before + 3, 10000));

        var sent = ServiceFolder.Analytics.Events.Skip(before).ToList();
        Assert.Equal(["ChannelActivity", "ProjectOpened", "ReportPrinted"], sent.Select(e => (string)e["EventName"]).Order());
        var activity = sent.Single(e => (string)e["EventName"] == "ChannelActivity");
        Assert.Equal("Belridor.PCDesigner", (string)activity["AppNamespace"]);
        Assert.Equal("ref-42", (string)activity["UserReferenceId"]);
        Assert.Equal("LPro", (string)activity["Properties"]["Channel"]);
        Assert.True(DateTime.UtcNow - DateTime.Parse((string)activity["Timestamp"]).ToUniversalTime() < TimeSpan.FromMinutes(1));
        Assert.Empty(await CachedEvents());
    }

    [Fact]
    public async Task AnEventTheServiceRefusesIsCachedAndTheNextStartSendsIt()
    {
        var analytics = Start();
        analytics.SetEnableAsync(false, LPro);

        // A stale token is refreshed once through the sign-in, and the event is sent.
        users.SecurityToken = "stale";
        await analytics.LogChannelActivityAsync("SentAfterRefresh", LPro);
        Assert.Contains("SentAfterRefresh", SentEventNames());

        // The refresh token in the user file is used up now: the service's 401 stands, and the event is cached.
        users.SecurityToken = "stale";
        await analytics.LogChannelActivityAsync("Refused", LPro);
        Assert.DoesNotContain("Refused", SentEventNames());
        CachedAnalyticEvent cached = Assert.Single(await CachedEvents());
        Assert.Equal("Refused", cached.AnalyticEvent.EventName);

        // At the next start, signed in again, the poller sends the cached event and removes it from the cache.
        users.RemoveUserDetail();
        Assert.Equal(AuthenticationResult.AuthenticationSuccess, users.AuthenticateNewUser());
        Start();
        Assert.True(SpinWait.SpinUntil(() => SentEventNames().Contains("Refused"), 10000));
        Assert.True(SpinWait.SpinUntil(() => CachedEvents().Result.Count == 0, 10000));
    }

    [Fact]
    public async Task CrashReportsGoToTheSentryDsnOfTheConfigFileAndWithoutADsnSentryIsNotStarted()
    {
        DaldeVoContainer.Init();
        var crashReporting = DaldeVoContainer.GetBelridorCrashReporting();
        string configFile = Path.Combine(folder.Folder, "Sentry.Secret");

        // No config file: the handler hears of it, and Sentry is not started.
        crashReporting.Init(configFile, (_, e) => failures.Add(e));
        Assert.False(SentrySdk.IsEnabled);
        Assert.IsType<FileNotFoundException>(failures[0]);
        Assert.IsType<InvalidOperationException>(failures[1]);

        using var listener = new EnvelopeListener();
        File.WriteAllText(configFile, $"{{\"Dsn\": \"{listener.Dsn}\"}}");
        ((MockFeatureFlagService)FeatureFlagServiceFactory.GetService()).SetFeatureFlagValue(FeatureFlagType.BuildType, "Alpha");
        crashReporting.Init(configFile, (_, e) => failures.Add(e));
        Assert.True(SentrySdk.IsEnabled);

        crashReporting.SetEnableAsync(true);
        await Task.Delay(500);
        DaldeVoUtilities.ReportCrashAsync(new InvalidOperationException("The floor plan could not be drawn."), new Dictionary<string, string> { ["Project"] = "Lobby" });
        string crash = listener.WaitFor("The floor plan could not be drawn.");
        Assert.NotNull(crash);
        Assert.Contains("\"environment\":\"QA\"", crash);
        Assert.Contains("\"Project\":\"Lobby\"", crash);

        // The adapter that the views hold reports a non-critical crash as a warning.
        IAppMonitor appMonitor = new AppMonitorAdapter();
        appMonitor.ReportNonCriticalCrashAsWarning(new TimeoutException("The processor did not answer."));
        string warning = listener.WaitFor("The processor did not answer.");
        Assert.NotNull(warning);
        Assert.Contains("\"level\":\"warning\"", warning);
        Assert.Equal(2, failures.Count);
        await SentrySdk.FlushAsync(TimeSpan.FromSeconds(5));
        SentrySdk.Close();
    }

    [Theory]
    [InlineData("Dev", "Dev")]
    [InlineData("QA", "QA")]
    [InlineData("Staging", "Prod")]
    [InlineData(null, "Prod")]
    public void TheBuildTypeFlagGivesOneOfThreeSentryEnvironments(string buildType, string environment)
    {
        ((MockFeatureFlagService)FeatureFlagServiceFactory.GetService()).SetFeatureFlagValue(FeatureFlagType.BuildType, buildType);
        Assert.Equal(environment, Utility.GetEnvironment());
    }
}
