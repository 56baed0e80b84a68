/*
 * Runs the scope-of-work client and the myProjects request and import code against HTTP services
 * on loopback, signed in through an authorization flow that SignInPage answers. ServiceFolder
 * writes the settings files, points the current directory at them and resets the configuration
 * before the first MyProjectsTests instance is made. Each instance then signs a user in and builds
 * its client, and Dispose signs the user out. Tests submit a project, poll its status until it
 * leaves the queue, and read the project, its option, areas and line items back through each
 * client.
 */
using System.Net;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonServices.TokenRefresher;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.myBelridorService.AuthenticationService;
using Belridor.Gulliver.Infrastructure.Services.myBelridorService.AuthenticationService;
using Belridor.Gulliver.Infrastructure.Services.myProjects;
using Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher;
using Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO;
using Belridor.Gulliver.MyProjectsImport.MyProjectsImportManagement;
using Belridor.Gulliver.MyProjectsImportExport;
using CloudServices;
using AreaDto = Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO.AreaDto;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Belridor.Gulliver.MyProjectsImportExport.Tests;

/// <summary>Plays the person at the sign-in page: follows the authorization address to its code.</summary>
internal sealed class SignInPage : IAuthorizationFlowService
{
    /// <summary>
    /// Asks for the authorization address without following redirects, so the 302 answer's Location
    /// header can be read; its query carries the code and state that go into OAuthResult.
    /// </summary>
    public async Task<OAuthResult> StartAuthorizationFlowAsync(string authorizationUrl)
    {
        using var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
        HttpResponseMessage answer = await client.GetAsync(authorizationUrl);
        // With no Location header the query is empty, and Code and State come back null.
        var query = System.Web.HttpUtility.ParseQueryString(answer.Headers.Location?.Query ?? "");
        // Only a 302 (HttpStatusCode.Redirect) counts as success; any other status, including 301
        // or 303, is a failure.
        return new OAuthResult { IsSuccess = answer.StatusCode == HttpStatusCode.Redirect, Code = query["code"], State = query["state"] };
    }

    /// <summary>
    /// Sign-out needs no page here and completes at once.
    /// </summary>
    public Task StartSignOutFlowAsync(string logoutUrl) => Task.CompletedTask;
}

/// <summary>
/// The program's folder with its settings and the service addresses that ApiConstants reads once per
/// process: the scope-of-work API points at its stand-in, the sign-in at its stand-in.
/// </summary>
public sealed class ServiceFolder : IDisposable
{
    /// <summary>
    /// Static, so one set of services serves every test in the process, and the addresses written
    /// into ServicesConfig.json stay valid for the whole run.
    /// </summary>
    public static SignInServiceStandIn SignInService { get; } = new("designer@example.test", "Commercial");
    public static TokenValidationStandIn TokenCheck { get; } = new(SignInService);
    /// <summary>
    /// Maps each model number the service knows to its product family; the unknown-model test
    /// relies on a model outside this map failing its submission.
    /// </summary>
    public static ScopeOfWorkServiceStandIn ScopeOfWork { get; } = new(SignInService,
        new Dictionary<string, string> { ["RRD-6ND-WH"] = "Lighting", ["QSYC-J-RCVR"] = "Shades" });

    public string Folder { get; } = Directory.CreateTempSubdirectory("myprojects-tests").FullName;

    public ServiceFolder()
    {
        // XDG_CONFIG_HOME is the per-user configuration location under the XDG convention;
        // pointing it inside Folder keeps anything written there within the folder Dispose
        // deletes.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Folder, "config"));
        File.WriteAllText(Path.Combine(Folder, ConfigAgent.MultipleInstanceConfigurationFileName),
            "<configuration><appSettings><add key=\"GulliverBinDirectory\" value=\"\" /><add key=\"ApplicationCulture\" value=\"en-US\" />" +
            "<add key=\"IsI18NFeatureBeingTested\" value=\"false\" /><add key=\"CrashOnMissingI18NStringKeys\" value=\"false\" /></appSettings></configuration>");
        // The internet check goes to the sign-in service's address, token validation to
        // TokenCheck, and the scope-of-work API to ScopeOfWork.
        File.WriteAllText(Path.Combine(Folder, "ServicesConfig.json"),
            $"{{\"EnvironmentKey\": \"Production\", \"InternetConnectivityURLList\": [\"{SignInService.BaseUrl}\"], \"MyBelridorLoginServiceURL\": \"{TokenCheck.BaseUrl}\", " +
            $"\"ScopeOfWorkApiBaseUrl\": \"{ScopeOfWork.BaseUrl}\", \"OcpApimSubscriptionToken\": \"subscription\"}}");
        // The settings file is looked up only in the current directory, so the directory is set
        // before the search order and before Reset reads the configuration again.
        Environment.CurrentDirectory = Folder;
        ConfigAgent.SetConfigFileSearchOrder(new[] { ConfigFileSearchLocation.CurrentDirectory });
        GulliverCoreConfiguration.Instance.Reset();
        // From here on SignInPage answers the authorization flow, in place of a person at a
        // browser.
        myBelridorServiceManager.RegisterAuthorizationService(new SignInPage());
    }

    public void Dispose()
    {
        // Leaves Folder before deleting it, because on Windows a directory that is the process's
        // current directory cannot be removed.
        Environment.CurrentDirectory = Path.GetTempPath();
        Directory.Delete(Folder, true);
    }
}

/// <summary>
/// The scope-of-work client built as MyProjectExportServicesContainer builds it, and the myProjects
/// requests as MyProjectsImportManager builds them, against the stand-in on loopback.
/// </summary>
public class MyProjectsTests : IClassFixture<ServiceFolder>, IDisposable
{
    private readonly IScopeOfWorkApiService scopeOfWork;

    public MyProjectsTests(ServiceFolder folder)
    {
        // Every test starts signed in, using the settings the fixture has already written.
        Assert.Equal(AuthenticationResult.AuthenticationSuccess, UserManager.Instance.AuthenticateNewUser());
        // The container resolves the client per call, once the user is signed in.
        scopeOfWork = new ScopeOfWorkApiService(new HttpClientProvider(new CompressionHelper()), new AccessTokenRefresher(UserManager.Instance));
    }

    /// <summary>
    /// Signs the user out after each test, so the next constructor's AuthenticateNewUser starts
    /// with no user.
    /// </summary>
    public void Dispose() => UserManager.Instance.RemoveUserDetail();

    /// <summary>
    /// Builds a project with one line item per model, numbered from 1, each in a Kitchen area under
    /// Home and with a fresh UID; two models give Item 1 and Item 2.
    /// </summary>
    private static ScopeOfWorkDto Kitchen(string projectName, params string[] models) => new()
    {
        ProjectDetails = new MyProjectExportProjectDetailsDto { Name = projectName, ProjectNumber = "P-1", RevisionName = "Revision 1" },
        LineItems = models.Select((model, index) => new MyProjectExportLineItemDto
        {
            Number = index + 1, Name = "Item " + (index + 1), Quantity = 1, ModelNumber = model, UID = Guid.NewGuid().ToString(),
            Area = new MyProjectExportRequestAreaDto { Name = "Home", ChildArea = new MyProjectExportRequestAreaDto { Name = "Kitchen" } },
        }).ToList(),
    };

    /// <summary>Polls the submission until it leaves the queue, as MyProjectExportManager does.</summary>
    private async Task<QuoteSubmissionResponseDto> SubmitAndPollAsync(ScopeOfWorkDto dto)
    {
        // A fresh submission must be InQueue. The loop asks at most five times and stops at the
        // first status other than InQueue or InProgress, so a submission still running after five
        // polls is returned as it stands.
        QuoteSubmissionResponseDto response = await scopeOfWork.SubmitProjectAsync(dto, default);
        Assert.Equal(BelridorCloudPushRequestStatus.InQueue, Enum.Parse<BelridorCloudPushRequestStatus>(response.Data.Status));
        for (int poll = 0; poll < 5; poll++)
        {
            response = await scopeOfWork.GetSubmissionStatusAsync(response.Data.RequestId, default);
            if (Enum.Parse<BelridorCloudPushRequestStatus>(response.Data.Status) is not (BelridorCloudPushRequestStatus.InQueue or BelridorCloudPushRequestStatus.InProgress))
            {
                break;
            }
        }

        return response;
    }

    [Fact]
    public async Task AScopeOfWorkIsSubmittedPolledAndReadBack()
    {
        QuoteSubmissionResponseDto response = await SubmitAndPollAsync(Kitchen("Lake House", "RRD-6ND-WH", "QSYC-J-RCVR"));
        Assert.Equal(BelridorCloudPushRequestStatus.Completed, Enum.Parse<BelridorCloudPushRequestStatus>(response.Data.Status));

        // Single fails unless exactly one stage is named Design; that stage's link leads to the
        // solution options.
        StageDto design = response.Stages.Single(stage => stage.Stage == "Design");
        SolutionOptionDto option = Assert.Single(await scopeOfWork.GetSolutionOptionDetailsAsync(design.Link.Href, default));
        Assert.Equal("Revision 1", option.Name);

        List<MyProjectExportResponseAreaDto> areas = await scopeOfWork.GetAreasAsync(option.Areas.Href, default);
        Assert.Equal(new[] { "Home", "Kitchen" }, areas.Select(area => area.Name));
        // The second area, Kitchen, is the child of the first, Home, as Kitchen built them.
        Assert.Equal(areas[0].Uid, areas[1].ParentAreaUid);

        List<UnitItemInstanceDto> lineItems = await scopeOfWork.GetLineItemsAsync(option.UnitItemInstances.Href, default);
        Assert.Equal(new[] { "RRD-6ND-WH", "QSYC-J-RCVR" }, lineItems.Select(item => item.ModelNumber));
        // Every line item hangs under Kitchen, the innermost area.
        Assert.All(lineItems, item => Assert.Equal(areas[1].Uid, item.ParentUid));
        // The family comes from the model map given to ScopeOfWork in ServiceFolder.
        Assert.Equal("Shades", lineItems[1].Product.ProductFamily);
    }

    [Fact]
    public async Task AScopeOfWorkWithAnUnknownModelFailsAndAnUnknownRequestIsRefused()
    {
        QuoteSubmissionResponseDto response = await SubmitAndPollAsync(Kitchen("Boat House", "RRD-6ND-WH", "NO-SUCH-MODEL"));
        Assert.Equal(BelridorCloudPushRequestStatus.Failed, Enum.Parse<BelridorCloudPushRequestStatus>(response.Data.Status));
        // Only the model missing from that map is listed as failed.
        Assert.Equal(new[] { "NO-SUCH-MODEL" }, response.Data.FailedLineItems);
        Assert.NotEmpty(response.Data.ErrorMessage);

        // An unknown request id makes the client throw ServiceRequestFailureException with
        // ResourceNotFound rather than return a response.
        var refused = await Assert.ThrowsAsync<ServiceRequestFailureException>(() => scopeOfWork.GetSubmissionStatusAsync("unknown", default));
        Assert.Equal(ServiceRequestFailureType.ResourceNotFound, refused.FailureType);
    }

    [Fact]
    public async Task TheProjectsListAndAProjectsOptionAreasAndItemsAreFetched()
    {
        await SubmitAndPollAsync(Kitchen("Mill House", "RRD-6ND-WH"));
        // The provider builds each request from an href, and Fetch runs it and returns untyped
        // items that are cast to their DTO types.
        IMyProjectsRequestProvider requests = new MyProjectsRequestProvider();

        // The project is found by name, because the service keeps every test's submissions for the
        // whole process.
        MyProjectDto project = requests.BuildMyProjectsListRequest().Fetch().Cast<MyProjectDto>().Single(dto => dto.Name == "Mill House");
        Assert.Equal("P-1", project.ProjectNumber);

        SolutionOptionDto option = (SolutionOptionDto)Assert.Single(requests.BuildSolutionOptionsListRequest(project.SolutionOptions.Href).Fetch());
        Assert.Equal(project.UID, option.ParentUid);
        List<AreaDto> areas = requests.BuildAreaListRequest(option.Areas.Href).Fetch().Cast<AreaDto>().ToList();
        Assert.Equal(new[] { "Home", "Kitchen" }, areas.Select(area => area.Name));
        UnitItemInstanceDto item = (UnitItemInstanceDto)Assert.Single(requests.BuildUnitItemInstanceListRequest(option.UnitItemInstances.Href).Fetch());
        Assert.Equal((areas[1].UID, "RRD-6ND-WH"), (item.ParentUid, item.ModelNumber));

        // A project the service does not hold is refused, and no list comes back.
        Assert.ThrowsAny<Exception>(() => requests.BuildSolutionOptionsListRequest("api/scope-of-works/unknown/solution-options").Fetch());
    }

    [Fact]
    public async Task TheImportManagerListsTheProjectsFindsOneByItsUidAndReadsItsOption()
    {
        await SubmitAndPollAsync(Kitchen("Barn House", "RRD-6ND-WH"));
        var manager = new MyProjectsImportManager();

        // The manager's project, looked up by the listed UID, carries that UID parsed as its Guid.
        MyProject listed = manager.GetMyProjectsList().Single(project => project.MyProjectDto.Name == "Barn House");
        MyProject project = manager.GetMyProject(listed.MyProjectDto.UID);
        Assert.Equal(Guid.Parse(listed.MyProjectDto.UID), project.Guid);
        SolutionOption option = Assert.Single(project.GetSolutionOptions());
        Assert.Equal("Revision 1", project.GetSolutionOption(option.SolutionOptionDto.UID).SolutionOptionDto.Name);

        // A UID the account does not hold finds nothing; an option list the service refuses is rethrown.
        Assert.Null(manager.GetMyProject(Guid.NewGuid().ToString()));
        // With the option link pointing at an unknown project, the next GetSolutionOptions call
        // asks the service, which refuses.
        project.MyProjectDto.SolutionOptions.Href = "api/scope-of-works/unknown/solution-options";
        Assert.ThrowsAny<Exception>(() => project.GetSolutionOptions());
    }

    [Fact]
    public void LineItemNamesTakeTheirOwnersPrefixAndAccessoriesAreNumbered()
    {
        List<MyProjectExportLineItemDto> Items(params string[] names) => names.Select(name => new MyProjectExportLineItemDto { Name = name }).ToList();

        List<MyProjectExportLineItemDto> keypad = Items("Faceplate", "Accessory", "Accessory");
        LineItemNameFormatter.ModifyName(keypad, "K1");
        // The owner's prefix and a dash go in front of each name, and repeated Accessory names are
        // numbered 1 and 2 in order.
        Assert.Equal(new[] { "K1-Faceplate", "K1-Accessory 1", "K1-Accessory 2" }, keypad.Select(item => item.Name));

        List<MyProjectExportLineItemDto> lone = Items("Accessory");
        LineItemNameFormatter.ModifyName(lone, "K2");
        // A lone Accessory keeps its name without a number, and GetPrefixFromModifiedName gives
        // back K2.
        Assert.Equal("K2-Accessory", lone[0].Name);
        Assert.Equal("K2", LineItemNameFormatter.GetPrefixFromModifiedName(lone[0].Name));
    }

    [Fact]
    public void TheUploadProgressBarFillsByThirds()
    {
        // The four steps map to 0, 33, 67 and 100, which is thirds rounded to whole percent: 100/3
        // ≈ 33 and 200/3 ≈ 67.
        Assert.Equal(new uint[] { 0, 33, 67, 100 }, new[] { UploadToMyProjectProgressSteps.Unknown, UploadToMyProjectProgressSteps.DataPrepared,
            UploadToMyProjectProgressSteps.RequestSent, UploadToMyProjectProgressSteps.DatabaseUpdated }.Select(step => step.GetUploadToMyProjectsProgressBarValue()));
    }
}
