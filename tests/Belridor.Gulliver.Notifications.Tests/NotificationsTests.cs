/*
 * Sets up the settings, sign-in, internet check, design cloud and notification services for the
 * notification tests, and checks how cloud messages are fetched for the configured product and
 * judged active. ServiceFolder is created once for the class. It writes the settings files, resets
 * the configuration, selects the mock feature-flag service, fills the service containers and gives
 * the pipe a name of this run's own. Each test instance then signs a user in and fills
 * TelsaTraContainer, and Dispose stops any started manager and signs the user out. Messages are
 * published under a product key and fetched through the FAD service.
 */
using System.Net;
using System.Text.Json.Nodes;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Container;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.myBelridorService.AuthenticationService;
using Belridor.Gulliver.Infrastructure.Services.myBelridorService.AuthenticationService;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PlaceFirst.ConnectSyncCommunication;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.TelsaTra;
using CloudServices;
using CommunityToolkit.Mvvm.Messaging;
using Unity;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Belridor.Gulliver.Notifications.Tests;

/// <summary>Plays the person at the sign-in page: follows the authorization address to its code.</summary>
internal sealed class SignInPage : IAuthorizationFlowService
{
    public async Task<OAuthResult> StartAuthorizationFlowAsync(string authorizationUrl)
    {
        // Redirects are not followed, so the 302 answer and its Location header stay readable; the
        // code and state come from that header's query and are null when there is none.
        using var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
        HttpResponseMessage answer = await client.GetAsync(authorizationUrl);
        var query = System.Web.HttpUtility.ParseQueryString(answer.Headers.Location?.Query ?? "");
        // Only a 302 counts as success.
        return new OAuthResult { IsSuccess = answer.StatusCode == HttpStatusCode.Redirect, Code = query["code"], State = query["state"] };
    }

    public Task StartSignOutFlowAsync(string logoutUrl) => Task.CompletedTask;
}

/// <summary>The address the internet check asks: answers while Up, refuses (503) otherwise.</summary>
public sealed class InternetProbe : LoopbackHttpService
{
    /// <summary>
    /// Marked volatile so that a change the test makes is seen by whichever thread answers the next
    /// check.
    /// </summary>
    public volatile bool Up = true;

    /// <summary>
    /// Up gives 200, otherwise 503; the offline-banner test relies on a 503 making the internet
    /// check fail.
    /// </summary>
    protected override void Answer(HttpListenerContext context) => context.Response.StatusCode = Up ? 200 : 503;
}

/// <summary>
/// The program's folder with its settings file and the service settings that ApiConstants reads once:
/// the sign-in service (which also answers the internet check) and the notification service. The user
/// file lives in a settings folder of this run's own.
/// </summary>
public sealed class ServiceFolder : IDisposable
{
    // With a user id, as the manager keys its cache and starts its pollers only for a user that has one.
    public static SignInServiceStandIn SignInService { get; } = new("designer@example.test", "LDAlpha") { UserGuid = Guid.NewGuid().ToString() };
    public static InternetProbe Internet { get; } = new();
    public static TokenValidationStandIn TokenCheck { get; } = new(SignInService);
    public static DesignCloudStandIn Cloud { get; } = new(SignInService, new FileStorageStandIn(), new Dictionary<string, decimal>(), "support-key");
    public static NotificationServiceStandIn Messages { get; } = new(SignInService);

    public string Folder { get; } = Directory.CreateTempSubdirectory("notifications-tests").FullName;

    public ServiceFolder()
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Folder, "config"));
        File.WriteAllText(Path.Combine(Folder, ConfigAgent.MultipleInstanceConfigurationFileName),
            "<configuration><appSettings><add key=\"GulliverBinDirectory\" value=\"\" /><add key=\"ApplicationCulture\" value=\"en-US\" />" +
            "<add key=\"IsI18NFeatureBeingTested\" value=\"false\" /><add key=\"CrashOnMissingI18NStringKeys\" value=\"false\" /></appSettings></configuration>");
        // The internet check asks only Internet, so turning Up off fails every check; the cloud's
        // address loses its trailing slash here.
        File.WriteAllText(Path.Combine(Folder, "ServicesConfig.json"),
            $"{{\"EnvironmentKey\": \"Production\", \"InternetConnectivityURLList\": [\"{Internet.BaseUrl}\"], " +
            $"\"MyBelridorLoginServiceURL\": \"{TokenCheck.BaseUrl}\", \"NotificationsApiBaseUrl\": \"{Messages.BaseUrl}\", " +
            $"\"DTDTApiBaseUrl\": \"{Cloud.BaseUrl.TrimEnd('/')}\"}}");
        Environment.CurrentDirectory = Folder;
        ConfigAgent.SetConfigFileSearchOrder(new[] { ConfigFileSearchLocation.CurrentDirectory });
        // Reset runs after the directory and search order are set, so the configuration is read
        // again from this folder's file.
        GulliverCoreConfiguration.Instance.Reset();
        // The mock service type is selected before the service is fetched, so the cast to
        // MockFeatureFlagService holds.
        FeatureFlagServiceConfiguration.Instance.CurrentServiceType = FeatureFlagServiceType.MockService;
        ((MockFeatureFlagService)FeatureFlagServiceFactory.GetService()).Setup("test-env");
        myBelridorServiceManager.RegisterAuthorizationService(new SignInPage());
        // Filled once per class; StartManager runs NotificationServicesContainer.Init again for
        // each manager it starts.
        CoreServicesContainer.Instance.Init();
        CommonServicesContainer.Init();
        NotificationServicesContainer.Init();
        // The bootstrapper's event messenger, and the connect-sync service's pipe under a name of this run's own.
        var container = new UnityContainer();
        // A strong-reference messenger keeps its recipients referenced, so handlers registered
        // through it are not collected while the tests run.
        container.RegisterInstance<IUIEventMessenger>(new UIEventMessenger(new StrongReferenceMessenger(), null));
        Singleton<ServiceLocator>.Instance.Container = container;
        // A fresh pipe name keeps this run's pipe apart from any other process using the default
        // name; it is set before PlaceFirstServicesContainer.Init fills its services.
        PlaceFirstUtilities.PipeName = "notifications-" + Guid.NewGuid().ToString("N");
        PlaceFirstServicesContainer.Init();
        ((GuiToConnectSyncCommunicationService)PlaceFirstServicesContainer.GetService<IGuiToConnectSyncServiceCommunicationService>()).IsInTestMode = true;
    }

    public void Dispose()
    {
        // Leaves Folder before deleting it, because on Windows a current directory cannot be
        // removed.
        Environment.CurrentDirectory = Path.GetTempPath();
        Directory.Delete(Folder, true);
    }
}

/// <summary>
/// The cloud messages as the program fetches them (NotificationServicesContainer.Init, then the FAD
/// service the manager's poller calls), signed in at the sign-in stand-in, from the notification
/// stand-in on loopback.
/// </summary>
public partial class NotificationsTests : IClassFixture<ServiceFolder>, IDisposable
{
    private readonly IUserManager users = UserManager.Instance;

    public NotificationsTests(ServiceFolder folder)
    {
        // Each test starts signed in, and TelsaTraContainer is filled only after the sign-in.
        Assert.Equal(AuthenticationResult.AuthenticationSuccess, users.AuthenticateNewUser());
        TelsaTraContainer.Init();
    }

    public void Dispose()
    {
        // The manager is stopped before the user is removed.
        StopManager();
        users.RemoveUserDetail();
    }

    /// <summary>
    /// The running program's version, used to build release conditions that include it.
    /// </summary>
    private static string AppVersion => GulliverCoreConfiguration.Instance.GetEntryAssembly().GetName().Version.ToString();

    /// <summary>
    /// A pop-up active from yesterday to tomorrow; releaseNumber and a channel restriction are set
    /// only when given and are null otherwise.
    /// </summary>
    private static JsonObject Message(string id, string releaseNumber = null, string channel = null) => new()
    {
        ["messageID"] = id,
        ["displayType"] = "Popup",
        ["messageText"] = "Text of " + id,
        ["releaseNumber"] = releaseNumber,
        ["startDate"] = DateTime.Now.AddDays(-1),
        ["endDate"] = DateTime.Now.AddDays(1),
        ["restrictions"] = channel == null ? null : new JsonArray(new JsonObject { ["restrictionType"] = "Channel", ["keyValues"] = new JsonArray(channel) }),
    };

    [Fact]
    public async Task TheProductsMessagesAreFetchedAndASignedOutFetchGetsNone()
    {
        GulliverConfiguration.Instance.SetProductType(ProductType.RadioRA2);
        // Only the message under the configured product's key should come back; the other key's
        // message must not.
        ServiceFolder.Messages.Publish("RA3", Message("ra3-1"));
        ServiceFolder.Messages.Publish("LD", Message("ld-1"));

        IList<NotificationUIData> fetched = await NotificationServicesContainer.GetFadNotificationService().GetNotificationsAsync(CancellationToken.None);

        NotificationUIData message = Assert.Single(fetched);
        // The fetched id carries a FAD- prefix before the published one.
        Assert.Equal("FAD-ra3-1", message.MessageId);
        Assert.Equal("Text of ra3-1", message.MessageText);
        Assert.Equal(NotificationDisplayType.Popup, message.DisplayType);
        Assert.True(message.IsActive);

        // Signed out, there is no service to ask: it is made only with a user's token.
        users.RemoveUserDetail();
        // Signed out, getting the service throws rather than returning one.
        Assert.ThrowsAny<Exception>(() => NotificationServicesContainer.GetFadNotificationService());
    }

    [Fact]
    public async Task AMessageIsActiveOnlyForTheTargetedVersionsChannelsAndDates()
    {
        GulliverConfiguration.Instance.SetProductType(ProductType.LiteDimmerPlus);
        // ">=" with the version and a range ending at the version both include the running
        // program; a list of older versions and text that is not a version include it in neither
        // case.
        ServiceFolder.Messages.Publish("LD+", Message("at-least", ">=" + AppVersion));
        ServiceFolder.Messages.Publish("LD+", Message("range", "0.0.0.1-" + AppVersion));
        ServiceFolder.Messages.Publish("LD+", Message("older", "<=0.0.0.1, 0.0.0.2"));
        ServiceFolder.Messages.Publish("LD+", Message("not-a-version", "=abc"));
        // The signed-in user's channel is LDAlpha (see ServiceFolder), so only the alpha message
        // passes its channel restriction.
        ServiceFolder.Messages.Publish("LD+", Message("alpha", channel: "LDAlpha"));
        ServiceFolder.Messages.Publish("LD+", Message("beta", channel: "LDBeta"));
        var ended = Message("ended");
        // Its end a minute in the past makes it inactive, yet it is still fetched.
        ended["endDate"] = DateTime.Now.AddMinutes(-1);
        ServiceFolder.Messages.Publish("LD+", ended);

        var fetched = (await NotificationServicesContainer.GetFadNotificationService().GetNotificationsAsync(CancellationToken.None))
            .ToDictionary(n => n.MessageId, n => n.IsActive);

        // All seven come back; inactive ones are kept with IsActive false rather than dropped.
        Assert.Equal(7, fetched.Count);
        Assert.True(fetched["FAD-at-least"]);
        Assert.True(fetched["FAD-range"]);
        Assert.True(fetched["FAD-alpha"]);
        Assert.False(fetched["FAD-older"]);
        Assert.False(fetched["FAD-not-a-version"]);
        Assert.False(fetched["FAD-beta"]);
        Assert.False(fetched["FAD-ended"]);
    }

    [Fact]
    public async Task ARefreshedMessageTakesTheNewTextAndKeepsTheLocalSnooze()
    {
        // Snoozed messages in the form the manager's cache file keeps them: status, its time stamp and the snooze length.
        GulliverConfiguration.Instance.SetProductType(ProductType.HomeWorksQSX);
        JsonObject Snoozed(string id, string text, TimeSpan snooze)
        {
            var message = Message(id);
            message["displayType"] = "NotificationCenter";
            message["messageText"] = text;
            message["Status"] = "Snoozed";
            message["LastStatusUpdateTime"] = DateTime.Now.AddHours(-2);
            message["SnoozeDuration"] = snooze.ToString();
            return message;
        }
        ServiceFolder.Messages.Publish("HWQSX", Snoozed("hour", "first text", TimeSpan.FromHours(1)));
        ServiceFolder.Messages.Publish("HWQSX", Snoozed("day", "first text", TimeSpan.FromDays(1)));
        var first = (await NotificationServicesContainer.GetFadNotificationService().GetNotificationsAsync(CancellationToken.None)).ToDictionary(n => n.MessageId);

        // The same text again is no update; a new text is taken, and the local snooze stays.
        var fresh = Snoozed("hour", "second text", TimeSpan.Zero);
        // The refreshed copy arrives Unseen with no snooze, yet UpdateDataPreserveStatus must keep
        // the local Snoozed status and the one-hour length.
        fresh["Status"] = "Unseen";
        ServiceFolder.Messages.Publish("HWQSX", fresh);
        var again = (await NotificationServicesContainer.GetFadNotificationService().GetNotificationsAsync(CancellationToken.None)).ToList();
        // UpdateDataPreserveStatus returns whether the data changed: false for day, whose text is
        // the same, and true for hour, whose republished copy is taken as the last in the list.
        Assert.False(first["FAD-day"].UpdateDataPreserveStatus(again.Single(n => n.MessageId == "FAD-day")));
        Assert.True(first["FAD-hour"].UpdateDataPreserveStatus(again.Last()));
        Assert.Equal("second text", first["FAD-hour"].MessageText);
        Assert.Equal(NotificationStatusType.Snoozed, first["FAD-hour"].Status);
        Assert.Equal(TimeSpan.FromHours(1), first["FAD-hour"].SnoozeDuration);

    }
}
