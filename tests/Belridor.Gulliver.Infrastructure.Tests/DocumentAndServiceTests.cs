using System.Net;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.CanvasAssistant;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.myBelridorService.AuthenticationService;
using Belridor.Gulliver.Infrastructure.Services.myBelridorService.AuthenticationService;
using CloudServices;
using WebSupergoo.ABCpdf13.Internal;
using Xunit;

namespace Belridor.Gulliver.Infrastructure.Tests;

/// <summary>
/// The person at the sign-in page, as the application's OAuth dialog hands it in: it opens the
/// authorization address and returns the code and state that the redirect carries.
/// </summary>
internal sealed class SignInPage : IAuthorizationFlowService
{
    public async Task<OAuthResult> StartAuthorizationFlowAsync(string authorizationUrl)
    {
        using var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
        HttpResponseMessage answer = await client.GetAsync(authorizationUrl);
        if (answer.StatusCode != HttpStatusCode.Redirect)
        {
            return new OAuthResult { IsSuccess = false, ErrorMessage = answer.StatusCode.ToString() };
        }

        var query = System.Web.HttpUtility.ParseQueryString(answer.Headers.Location.Query);
        return new OAuthResult { IsSuccess = true, Code = query["code"], State = query["state"] };
    }

    public Task StartSignOutFlowAsync(string logoutUrl) => Task.CompletedTask;
}

/// <summary>
/// The program's folder as an installation lays it out: the settings file, which names no app-data
/// folder so the program's own serves, and its ServicesConfig.json. The sign-in stand-in also answers
/// the internet check, whose address list the program reads once, so it serves the whole run.
/// </summary>
public sealed class ServiceFolder : IDisposable
{
    public static SignInServiceStandIn SignInService { get; } = new("designer@example.test", "Commercial");

    public string Folder { get; } = Directory.CreateTempSubdirectory("service-tests").FullName;

    public ServiceFolder()
    {
        // The signed-in user's file lies under the per-user settings folder: this test run's own, as test projects run side by side.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Folder, "config"));
        File.WriteAllText(Path.Combine(Folder, ConfigAgent.MultipleInstanceConfigurationFileName),
            "<configuration><appSettings><add key=\"GulliverBinDirectory\" value=\"\" /><add key=\"ApplicationCulture\" value=\"en-US\" />" +
            "<add key=\"IsI18NFeatureBeingTested\" value=\"false\" /><add key=\"CrashOnMissingI18NStringKeys\" value=\"false\" /></appSettings></configuration>");
        File.WriteAllText(Path.Combine(Folder, "ServicesConfig.json"),
            $"{{\"EnvironmentKey\": \"Production\", \"InternetConnectivityURLList\": [\"{SignInService.BaseUrl}\"]}}");
        Environment.CurrentDirectory = Folder;
        ConfigAgent.SetConfigFileSearchOrder(new[] { ConfigFileSearchLocation.CurrentDirectory });
        GulliverCoreConfiguration.Instance.Reset();
    }

    public void Dispose()
    {
        Environment.CurrentDirectory = Path.GetTempPath();
        Directory.Delete(Folder, true);
    }
}

public class DocumentAndServiceTests : IClassFixture<ServiceFolder>
{
    [Fact]
    public void APdfDocumentStartsBehindTheLicenceAndNamesComeOnlyFromOne()
    {
        // The placeholder key in ABCPDFDoc is refused, so no document opens without a licence.
        Assert.Throws<PDFException>(() => new ABCPDFDoc());

        var provider = new PDFNameDataProvider();
        Assert.Null(provider.GetNames("floor plan.pdf"));
        Assert.Equal(0, provider.GetNameCount("floor plan.pdf"));
    }

    [Fact]
    public void SigningInKeepsTheUserInAMachineBoundFileAndOnlyIssuedTokensRefresh()
    {
        BelridorServiceConnectionUrlProvider.SaveConfiguration(new() { ["MyBelridorLoginServiceURL"] = ServiceFolder.SignInService.BaseUrl });
        myBelridorServiceManager.RegisterAuthorizationService(new SignInPage());
        IUserManager users = UserManager.Instance;
        try
        {
            Assert.Equal(AuthenticationResult.AuthenticationSuccess, users.AuthenticateNewUser());
            Assert.Equal("designer@example.test", users.GetCurrentUserFromLocalFile().Username);

            Assert.Equal(AuthenticationResult.AuthenticationSuccess, users.AuthenticateCurrentUser(false));
            users.RefreshToken = "not issued";
            Assert.Equal(AuthenticationResult.UnAuthorize, users.AuthenticateCurrentUser(false));
        }
        finally
        {
            users.RemoveUserDetail();
        }
    }

    [Fact]
    public void TheSpecSheetServiceReportsInvalidModelNumbersInTheFormTheyWereGiven()
    {
        using var service = new SpecSubmittalServiceStandIn("QSX-1", "HQP7-2");
        BelridorServiceConnectionUrlProvider.SaveConfiguration(new() { ["SpecSubmittalServiceHostAddress"] = service.BaseUrl });

        // "bad-9" comes back as BAD-9 and is confirmed by a second, single check.
        FindInvalidModelNumberByPostResult result = SpecSheetServiceManager.Instance.GetInvalidModelNumbers(["QSX-1", "XYZ", "bad-9", "hqp7-2"]);

        Assert.False(result.HasError);
        Assert.Equal(["XYZ", "bad-9"], result.Data);
    }
}
