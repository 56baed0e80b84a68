/*
 * Sets up one temporary settings folder for the test classes in the Cloud collection. It writes
 * the app settings file and a services file that points every cloud address at the SignInService,
 * TokenCheck and Cloud base addresses. It also selects the mock feature flag service and registers
 * an authorization flow that needs no browser. SignInPage completes sign-in by requesting the
 * authorization address without following redirects and reading code and state from the redirect's
 * location. The constructor changes process-wide state: an environment variable, the current
 * directory and the configuration search order.
 */
using System.Net;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.myBelridorService.AuthenticationService;
using Belridor.Gulliver.Infrastructure.Services.myBelridorService.AuthenticationService;
using CloudServices;
using Xunit;

namespace Belridor.Gulliver.QuantumResi.Tests;

/// <summary>Plays the person at the sign-in page: follows the authorization address to its code.</summary>
internal sealed class SignInPage : IAuthorizationFlowService
{
    public async Task<OAuthResult> StartAuthorizationFlowAsync(string authorizationUrl)
    {
        // Redirects are not followed, so the redirect answer itself is kept and its Location
        // header can be read.
        using var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
        HttpResponseMessage answer = await client.GetAsync(authorizationUrl);
        // With no Location header the query is empty, so code and state come back null.
        var query = System.Web.HttpUtility.ParseQueryString(answer.Headers.Location?.Query ?? "");
        // Only a Redirect (302) status counts as success.
        return new OAuthResult { IsSuccess = answer.StatusCode == HttpStatusCode.Redirect, Code = query["code"], State = query["state"] };
    }

    /// <summary>
    /// Sign-out completes at once without any request.
    /// </summary>
    public Task StartSignOutFlowAsync(string logoutUrl) => Task.CompletedTask;
}

/// <summary>The program's settings in a folder of the test's own, every cloud API of 024 pointed at the design cloud stand-in.</summary>
public sealed class CloudServiceFolder : IDisposable
{
    /// <summary>
    /// These are static, so every fixture instance and test shares the same three services;
    /// TokenCheck and Cloud are both built on SignInService.
    /// </summary>
    public static SignInServiceStandIn SignInService { get; } = new("designer@example.test", "Commercial");
    public static TokenValidationStandIn TokenCheck { get; } = new(SignInService);
    public static DesignCloudStandIn Cloud { get; } = new(SignInService, new FileStorageStandIn(), new Dictionary<string, decimal>(), "support-key");

    public string Folder { get; } = Directory.CreateTempSubdirectory("quantumresi-cloud").FullName;

    public CloudServiceFolder()
    {
        // XDG_CONFIG_HOME sends per-user configuration into this folder.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Folder, "config"));
        File.WriteAllText(Path.Combine(Folder, ConfigAgent.MultipleInstanceConfigurationFileName),
            "<configuration><appSettings><add key=\"GulliverBinDirectory\" value=\"\" /><add key=\"ApplicationCulture\" value=\"en-US\" />" +
            "<add key=\"IsI18NFeatureBeingTested\" value=\"false\" /><add key=\"CrashOnMissingI18NStringKeys\" value=\"false\" /></appSettings></configuration>");
        // The trailing slash is trimmed so the path suffix appended below joins with a single
        // slash.
        string cloud = Cloud.BaseUrl.TrimEnd('/');
        File.WriteAllText(Path.Combine(Folder, "ServicesConfig.json"),
            $"{{\"EnvironmentKey\": \"Production\", \"InternetConnectivityURLList\": [\"{SignInService.BaseUrl}\"], \"MyBelridorLoginServiceURL\": \"{TokenCheck.BaseUrl}\", " +
            $"\"DTDTApiBaseUrl\": \"{cloud}\", \"BackendCloudBaseUrl\": \"{cloud}\", \"SalesforceBaseUrl\": \"{cloud}\", \"MuleSoftBaseUrl\": \"{cloud}/mulesoft\"}}");
        Environment.CurrentDirectory = Folder;
        // Configuration files are then looked up only in the current directory, just set to this
        // folder.
        ConfigAgent.SetConfigFileSearchOrder(new[] { ConfigFileSearchLocation.CurrentDirectory });
        GulliverCoreConfiguration.Instance.Reset();
        // The service type is switched to the mock before GetService is called, and the cast on
        // the next line relies on that order.
        FeatureFlagServiceConfiguration.Instance.CurrentServiceType = FeatureFlagServiceType.MockService;
        ((MockFeatureFlagService)FeatureFlagServiceFactory.GetService()).Setup("test-env");
        myBelridorServiceManager.RegisterAuthorizationService(new SignInPage());
    }

    public void Dispose()
    {
        // The current directory is moved off the folder before it is deleted, so it keeps pointing
        // at a folder that exists.
        Environment.CurrentDirectory = Path.GetTempPath();
        Directory.Delete(Folder, true);
    }
}

/// <summary>The test classes that reach the cloud stand-ins share one settings folder.</summary>
[CollectionDefinition("Cloud")]
public sealed class CloudCollection : ICollectionFixture<CloudServiceFolder>
{
}
