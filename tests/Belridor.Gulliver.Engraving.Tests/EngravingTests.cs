using System.Net;
using System.Text;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.myBelridorService.AuthenticationService;
using Belridor.Gulliver.Infrastructure.Services.myBelridorService.AuthenticationService;
using CloudServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Belridor.Gulliver.Engraving.Tests;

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

/// <summary>
/// The program's folder (its app-data folder too) with the settings file and the service settings that
/// the engraving part reads: the sign-in service (which also answers the internet check), and the
/// engraving store's address and subscription key. ApiConstants keeps the first address, so the
/// stand-ins serve the whole run.
/// </summary>
public sealed class ServiceFolder : IDisposable
{
    public const string SubscriptionKey = "engraving-subscription-7f3a";
    public static SignInServiceStandIn SignInService { get; } = new("designer@example.test", "Commercial");
    public static PStoreServiceStandIn PStore { get; } = new(SignInService, SubscriptionKey);

    public string Folder { get; } = Directory.CreateTempSubdirectory("engraving-tests").FullName;

    public ServiceFolder()
    {
        // The signed-in user's file lies under the per-user settings folder: this test run's own, as test projects run side by side.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Folder, "config"));
        File.WriteAllText(Path.Combine(Folder, ConfigAgent.MultipleInstanceConfigurationFileName),
            "<configuration><appSettings><add key=\"GulliverBinDirectory\" value=\"\" /><add key=\"ApplicationCulture\" value=\"en-US\" />" +
            "<add key=\"IsI18NFeatureBeingTested\" value=\"false\" /><add key=\"CrashOnMissingI18NStringKeys\" value=\"false\" /></appSettings></configuration>");
        File.WriteAllText(Path.Combine(Folder, "ServicesConfig.json"),
            $"{{\"EnvironmentKey\": \"Production\", \"InternetConnectivityURLList\": [\"{SignInService.BaseUrl}\"], " +
            $"\"MyBelridorLoginServiceURL\": \"{SignInService.BaseUrl}\", \"PStoreEngravingApimURLKey\": \"{PStore.BaseUrl}pstore\", " +
            $"\"PStoreOcpApimSubscriptionToken\": \"{SubscriptionKey}\"}}");
        Environment.CurrentDirectory = Folder;
        ConfigAgent.SetConfigFileSearchOrder(new[] { ConfigFileSearchLocation.CurrentDirectory });
        GulliverCoreConfiguration.Instance.Reset();
        myBelridorServiceManager.RegisterAuthorizationService(new SignInPage());
    }

    public void Dispose()
    {
        Environment.CurrentDirectory = Path.GetTempPath();
        Directory.Delete(Folder, true);
    }
}

/// <summary>The image downloads of the engraving part, from the engraving store's image host on loopback.</summary>
public class EngravingTests : IClassFixture<ServiceFolder>
{
    private static byte[] Image(string text) => Encoding.UTF8.GetBytes("PNG " + text);

    [Fact]
    public async Task TheDownloadManagerPutsEachRequestsImagesInItsFolderUnderTheAppDataFolder()
    {
        EngravingServicesContainer.Init();
        DownloadManager downloads = EngravingServicesContainer.GetDownloadManager();
        Guid id = Guid.NewGuid();
        ServiceFolder.PStore.AddImage($"{id}_button1.png", Image("button 1"));
        ServiceFolder.PStore.AddImage("button2.png", Image("button 2"));

        // The store prefixes a name with its id; the file on disk drops that prefix.
        IDictionary<string, string> paths = await downloads.GetDownloadedImagesAsync(id, ServiceFolder.PStore.ImageBaseUrl,
            [$"{id}_button1.png", "button2.png", "missing.png", "../outside.png"]);

        string requestFolder = Path.Combine(downloads.GetDownloadPath(), id.ToString());
        Assert.StartsWith(Path.Combine(Path.GetFullPath(GulliverCoreConfiguration.Instance.AppDataDirectory), "Engraving", "Download "), Path.GetFullPath(requestFolder));
        Assert.Equal(Path.Combine(requestFolder, "button1.png"), paths[$"{id}_button1.png"]);
        Assert.Equal(Image("button 1"), File.ReadAllBytes(paths[$"{id}_button1.png"]));
        Assert.Equal(Image("button 2"), File.ReadAllBytes(paths["button2.png"]));
        // A file the host does not have, and a name that leaves the request's folder, map to no path.
        Assert.Equal("", paths["missing.png"]);
        Assert.Equal("", paths["../outside.png"]);
        Assert.False(File.Exists(Path.Combine(downloads.GetDownloadPath(), "outside.png")));

        // Without an image address nothing is fetched; the clean-up removes the session's folders.
        await Assert.ThrowsAsync<BelridorException>(() => downloads.GetDownloadedImagesAsync(id, " ", ["button2.png"]));
        downloads.CleanUp();
        Assert.False(Directory.Exists(requestFolder));
        Assert.Equal("", downloads.GetDownloadPath());
    }
}
