/*
 * Sets up one test environment for the whole process and runs each cloud API client from
 * TelsaTraContainer against loopback servers over HTTP. ServiceFolder writes the settings file and
 * ServicesConfig.json, pointing the service addresses at the static servers. It also switches the
 * working directory and feature flags, and it registers SignInPage so that sign-in follows the
 * authorization redirect without a person. The TelsaTraTests constructor initializes the
 * containers and signs a user in before each test, and Dispose removes that user. The static
 * servers keep their data across tests, so each test works under fresh Guids or names. Parallel
 * runs are disabled for the assembly because the working directory, environment variables and
 * singletons are shared.
 */
using System.Net;
using System.Text.Json.Nodes;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.myBelridorService.AuthenticationService;
using Belridor.Gulliver.Infrastructure.Services.myBelridorService.AuthenticationService;
using Belridor.Gulliver.TelsaTra.Dto;
using Belridor.Gulliver.TelsaTra.Dto.Quote;
using Belridor.Gulliver.TelsaTra.Dto.UploadSupportFile;
using Belridor.Gulliver.TelsaTra.Services.UploadSupportFile;
using CloudServices;
using Xunit;
using ServiceRequestFailureException = Belridor.Gulliver.CommonServices.ServiceRequestFailureException;
using ServiceRequestFailureType = Belridor.Gulliver.CommonServices.ServiceRequestFailureType;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Belridor.Gulliver.TelsaTra.Tests;

/// <summary>Plays the person at the sign-in page: follows the authorization address to its code.</summary>
internal sealed class SignInPage : IAuthorizationFlowService
{
    /// <summary>
    /// Follows one authorization address without a browser and reads the code from the answer.
    /// </summary>
    public async Task<OAuthResult> StartAuthorizationFlowAsync(string authorizationUrl)
    {
        // Redirects must not be followed: the code and state travel in the Location header of the
        // 302, and following it would lose them.
        using var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
        HttpResponseMessage answer = await client.GetAsync(authorizationUrl);
        // A missing Location gives an empty query, so Code and State come back null.
        var query = System.Web.HttpUtility.ParseQueryString(answer.Headers.Location?.Query ?? "");
        // Only an exact 302 counts as success; any other status, a 303 or 200 included, is
        // reported as failure.
        return new OAuthResult { IsSuccess = answer.StatusCode == HttpStatusCode.Redirect, Code = query["code"], State = query["state"] };
    }

    /// <summary>
    /// Sign-out needs no page here, so its task completes at once.
    /// </summary>
    public Task StartSignOutFlowAsync(string logoutUrl) => Task.CompletedTask;
}

/// <summary>
/// The program's folder with its settings and the service addresses that ApiConstants reads once per
/// process: every cloud API of 024 points at the design cloud stand-in, the sign-in at its stand-in.
/// </summary>
public sealed class ServiceFolder : IDisposable
{
    /// <summary>
    /// The same key is given to Cloud and written into ServicesConfig.json as
    /// IoTSupportFileXApiKeyValue, so the client's key matches until a test revokes it.
    /// </summary>
    public const string SupportFileApiKey = "support-key";
    /// <summary>
    /// These static properties are built once per process and shared by every test class that uses
    /// the fixture; TokenCheck and Cloud are built on SignInService.
    /// </summary>
    public static SignInServiceStandIn SignInService { get; } = new("designer@example.test", "Commercial");
    public static TokenValidationStandIn TokenCheck { get; } = new(SignInService);
    public static FileStorageStandIn Storage { get; } = new();
    /// <summary>
    /// The price list has RRD-6ND-WH at 120.50 and HQP7-RF-2 at 899. Every other model is unpriced,
    /// and the quote tests use NOPE-1 for that case.
    /// </summary>
    public static DesignCloudStandIn Cloud { get; } = new(SignInService, Storage,
        new Dictionary<string, decimal> { ["RRD-6ND-WH"] = 120.50m, ["HQP7-RF-2"] = 899m }, SupportFileApiKey);

    /// <summary>
    /// CreateTempSubdirectory gives each fixture instance a folder of its own with a unique name.
    /// </summary>
    public string Folder { get; } = Directory.CreateTempSubdirectory("telsatra-tests").FullName;

    public ServiceFolder()
    {
        // The signed-in user's file lies under the per-user settings folder: this test run's own, as test projects run side by side.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Folder, "config"));
        // Written under the multiple-instance configuration file name, which ConfigAgent finds
        // here once its search is limited to the current directory below.
        File.WriteAllText(Path.Combine(Folder, ConfigAgent.MultipleInstanceConfigurationFileName),
            "<configuration><appSettings><add key=\"GulliverBinDirectory\" value=\"\" /><add key=\"ApplicationCulture\" value=\"en-US\" />" +
            "<add key=\"IsI18NFeatureBeingTested\" value=\"false\" /><add key=\"CrashOnMissingI18NStringKeys\" value=\"false\" /></appSettings></configuration>");
        // The trailing slash is removed so that suffixes such as "/deploy" join without a double
        // slash.
        string cloud = Cloud.BaseUrl.TrimEnd('/');
        // Every API base address goes to Cloud, some under a path prefix such as deploy, mulesoft
        // or logik, so one server answers all the API families; connectivity checks go to
        // SignInService and login to TokenCheck.
        File.WriteAllText(Path.Combine(Folder, "ServicesConfig.json"),
            $"{{\"EnvironmentKey\": \"Production\", \"InternetConnectivityURLList\": [\"{SignInService.BaseUrl}\"], \"MyBelridorLoginServiceURL\": \"{TokenCheck.BaseUrl}\", " +
            $"\"DTDTApiBaseUrl\": \"{cloud}\", \"BackendCloudBaseUrl\": \"{cloud}\", \"SystemDeployApiBaseUrl\": \"{cloud}/deploy\", \"SalesforceBaseUrl\": \"{cloud}\", " +
            $"\"MuleSoftBaseUrl\": \"{cloud}/mulesoft\", \"LogikIoBaseUrl\": \"{cloud}/logik\", \"PreferenceManagerApiBaseUrl\": \"{cloud}\", \"IoTSupportFileUploadApiBaseUrl\": \"{cloud}\", \"IoTSupportFileXApiKeyValue\": \"{SupportFileApiKey}\"}}");
        // The working directory is switched first because the next line limits the configuration
        // search to it, and Reset then rereads the configuration.
        Environment.CurrentDirectory = Folder;
        ConfigAgent.SetConfigFileSearchOrder(new[] { ConfigFileSearchLocation.CurrentDirectory });
        // Reset drops configuration cached in the process, so the files just written are the ones
        // read.
        GulliverCoreConfiguration.Instance.Reset();
        FeatureFlagServiceConfiguration.Instance.CurrentServiceType = FeatureFlagServiceType.MockService;
        ((MockFeatureFlagService)FeatureFlagServiceFactory.GetService()).Setup("test-env");
        // Registering SignInPage replaces the interactive authorization, so AuthenticateNewUser in
        // the test constructor completes unattended.
        myBelridorServiceManager.RegisterAuthorizationService(new SignInPage());
    }

    public void Dispose()
    {
        // The process leaves the folder before deleting it, so the folder is not the working
        // directory when it is removed.
        Environment.CurrentDirectory = Path.GetTempPath();
        Directory.Delete(Folder, true);
    }
}

/// <summary>
/// Each cloud API family of 024 as the program joins it: the clients from TelsaTraContainer, the
/// addresses from ApiConstants, the signed-in user's token, against the stand-ins on loopback.
/// </summary>
public partial class TelsaTraTests : IClassFixture<ServiceFolder>, IDisposable
{
    /// <summary>
    /// Kept for the test folder, where uploaded and downloaded files are written.
    /// </summary>
    private readonly ServiceFolder folder;

    public TelsaTraTests(ServiceFolder folder)
    {
        this.folder = folder;
        CommonServicesContainer.Init();
        // AuthenticateNewUser runs the whole sign-in through SignInPage; the assert stops the test
        // at once if sign-in fails.
        Assert.Equal(AuthenticationResult.AuthenticationSuccess, UserManager.Instance.AuthenticateNewUser());
        TelsaTraContainer.Init();
    }

    /// <summary>
    /// Removing the user detail after each test makes the next constructor sign in afresh.
    /// </summary>
    public void Dispose() => UserManager.Instance.RemoveUserDetail();

    /// <summary>
    /// Builds a design option with one tree and one area, Lobby, holding one product instance per
    /// model number passed; duplicates are kept, so they count as quantities.
    /// </summary>
    private static DesignOptionDto Option(params string[] models) => new()
    {
        Name = "Option A",
        DesignAreaTrees = [new DesignAreaTreeDto { DesignAreas = [new DesignAreaDto { Name = "Lobby", PhysicalProductInstances =
            models.Select(m => new PhysicalProductInstanceDto { ProductDescription = new ProductDetailDto { ModelNumber = m } }).ToList() }] }],
    };

    /// <summary>
    /// Returns only the failure type so tests compare it with the expected one; any other exception
    /// type fails the assert.
    /// </summary>
    private static async Task<ServiceRequestFailureType> Refused(Func<Task> call) =>
        (await Assert.ThrowsAsync<ServiceRequestFailureException>(call)).FailureType;

    [Fact]
    public async Task APlaceIsCreatedWithAShareCodeAndReadBack()
    {
        IPlaceApiService places = TelsaTraContainer.GetPlaceApiService();
        ShareableDto<PlaceDto> created = await places.CreateNewPlaceAsync(new PlaceDto { Name = "Lobby", TimeZone = "Europe/London" }, default);
        Guid id = created.Dto.Id.Value;
        // The place's Href is design/place/ followed by its id.
        Assert.Equal($"design/place/{id}", created.Dto.Href);
        Assert.False(string.IsNullOrEmpty(created.PassCode.Passcode));

        var code = new ShareClaimCodeDTO { Passcode = created.PassCode.Passcode };
        // Passing the created code back returns that same code in the result's PassCode.
        ShareableDto<PlaceDto> read = await places.GetPlaceAsync(id, code, default);
        Assert.Equal(("Lobby", "Europe/London", code.Passcode), (read.Dto.Name, read.Dto.TimeZone, read.PassCode.Passcode));

        // Without a code the service generates one, and the share service knows which place it opens.
        ShareableDto<PlaceDto> generated = await places.GetPlaceAsync(id, null, default);
        var shares = TelsaTraContainer.GetApiService<IShareApiService>();
        // The generated code claims to the Href the place was created with, so the share service
        // resolves codes to places.
        Assert.Equal(created.Dto.Href, (await shares.ClaimCodeAsync(new ShareClaimCodeDTO { Passcode = generated.PassCode.Passcode }, default)).EntityHref);

        Assert.Equal(ServiceRequestFailureType.ResourceNotFound, await Refused(() => shares.ClaimCodeAsync(new ShareClaimCodeDTO { Passcode = "unknown" }, default)));
        Assert.Equal(ServiceRequestFailureType.ResourceNotFound, await Refused(() => places.GetPlaceAsync(Guid.NewGuid(), code, default)));
        // An empty Guid is refused with ArgumentException, while an unknown Guid comes back as
        // ResourceNotFound.
        await Assert.ThrowsAsync<ArgumentException>(() => places.GetPlaceAsync(Guid.Empty, code, default));
    }

    [Fact]
    public async Task AreasCreatedUnderTheirParentAreListedPageByPage()
    {
        IAreaAPIService areas = TelsaTraContainer.GetAreaService();
        Guid place = Guid.NewGuid();
        foreach (string name in new[] { "Floor 1", "Lobby", "Kitchen" })
        {
            AreaDTO created = await areas.CreateAreaUnderParentArea(place, new AreaDTO { Name = name, Parent = "root" }, default);
            Assert.Equal(name, (await areas.GetArea(place, created.AreaId, default)).Name);
        }

        var names = new List<string>();
        // A null token asks for the first page, and the loop ends on the first page without a
        // continuation token; the test assumes no particular number of pages.
        string token = null;
        do
        {
            PagedDTO<AreaSummaryDTO> page = await areas.GetAreaSummarysWithPagination(place, token, default);
            names.AddRange(page.Items.Select(a => a.Name));
            Assert.All(page.Items, a => Assert.Equal("root", a.Parent));
            token = page.ContinuationToken;
        }
        while (token != null);
        // Order() sorts the names, because the pages need not return areas in creation order.
        Assert.Equal(["Floor 1", "Kitchen", "Lobby"], names.Order());

        Assert.Equal(ServiceRequestFailureType.ResourceNotFound, await Refused(() => areas.GetArea(place, Guid.NewGuid().ToString(), default)));
    }

    [Fact]
    public async Task AnArtifactVersionIsUploadedToItsAddressAndDownloadedAgain()
    {
        // The place's artifact, then a version of its file.
        IArtifactApiService artifacts = TelsaTraContainer.GetArtifactApiService();
        Guid place = Guid.NewGuid();
        ArtifactDto artifact = await artifacts.CreateNewArtifactAsync(new ArtifactDto { PlaceId = place, Name = "project.db", ArtifactType = "ProjectDatabase" }, default);
        // GetArtifactAsync takes the artifact's Href, not its id.
        Assert.Equal("project.db", (await artifacts.GetArtifactAsync(artifact.Href, default)).Name);
        Assert.Equal(artifact.Id, Assert.Single(await artifacts.GetAllArtifactsOfPlace(place, default)).Id);

        ITemplatedArtifactVersionApiService versions = TelsaTraContainer.GetTemplatedArtifactVersionAPIService();
        CreateTemplateArtifactVersionResponseDto created = await versions.CreateTemplateArtifactVersionAsync(place, Guid.NewGuid(), artifact.Id.Value,
            new CreateTemplateArtifactVersionRequestDto { Tags = new() { ["ARTIFACT_ID"] = artifact.Id.ToString() } }, default);
        // A new version reports FileUploadStatus.NoFile until bytes reach its pre-signed URL.
        Assert.Equal(FileUploadStatus.NoFile, (await versions.GetTemplatedArtifactVersionAsync(created.VersionHref, default)).FileUploadStatus);

        string file = Path.Combine(folder.Folder, "project.db");
        // There are 5000 bytes, each i*13 cut to a byte, so values wrap past 255; for example i =
        // 20 gives 260, stored as 4.
        byte[] content = Enumerable.Range(0, 5000).Select(i => (byte)(i * 13)).ToArray();
        File.WriteAllBytes(file, content);
        await CommonServicesContainer.GetFileUploadService().UploadFileAsync(created.FileUploadDetails.PreSignedURL, created.FileUploadDetails.Headers, file, default);

        // The second argument counts the retries left, and one is enough here because the upload
        // has already finished.
        Assert.True(await versions.IsVersionUploaded(created.VersionHref, 1));
        TemplateArtifactVersionResponseDto uploaded = await versions.GetTemplatedArtifactVersionAsync(created.VersionHref, default);
        string target = Path.Combine(folder.Folder, "downloaded.db");
        await CommonServicesContainer.GetFileDownloadService().DownloadFileAsync(uploaded.DownloadUrl, target, default);
        // The downloaded bytes must equal the uploaded ones exactly, so the round trip keeps
        // content and length.
        Assert.Equal(content, File.ReadAllBytes(target));

        // Appending "0" to the href names a version that does not exist.
        Assert.Equal(ServiceRequestFailureType.ResourceNotFound, await Refused(() => versions.GetTemplatedArtifactVersionAsync(created.VersionHref + "0", default)));
    }

    [Fact]
    public async Task AQuoteIsPricedFromThePriceListAndSaved()
    {
        var cpq = TelsaTraContainer.GetApiService<ISalesforceCpqApiService>();
        // RRD-6ND-WH appears twice and HQP7-RF-2 once, so the quote holds three line items.
        var products = new[] { "RRD-6ND-WH", "HQP7-RF-2", "RRD-6ND-WH" }
            .Select(model => new SalesforceCpqProductModelDto { Record = new SalesforceCpqProductModelContext { FullyQualifiedModelNumber = model } }).ToList();
        SalesforceCpqAddProductsResponse added = await cpq.AddProducts(new SalesforceCpqAddProductsRequestDto { Quote = new SalesforceCpqQuoteModelDto(), Products = products }, default);
        // Validation returns messages rather than throwing, and an empty list means the quote is
        // valid.
        Assert.Empty(await cpq.ValidateQuote(added, default));

        SalesforceCpqQuoteModelDto saved = await cpq.SaveQuote(added, default);
        SalesforceCpqQuoteModelDto read = await cpq.ReadQuote(saved.Record.Id, default);
        Assert.Equal(3, read.LineItems.Count);
        SalesforceCpqQuoteModelDto priced = await cpq.CalculateQuote(new SalesforceCpqCalculateQuoteRequestDto { Quote = read }, default);
        // Each line is priced on its own from the list: 120.50 + 899 + 120.50 = 1140.
        Assert.Equal(1140m, priced.NetTotal);
        Assert.Equal([120.50m, 899m, 120.50m], priced.LineItems.Select(l => l.TargetCustomerAmount));

        // A product without a price is reported by the validator and refused by the calculator.
        SalesforceCpqAddProductsResponse unpriced = await cpq.AddProducts(new SalesforceCpqAddProductsRequestDto { Quote = read,
            Products = [new SalesforceCpqProductModelDto { Record = new SalesforceCpqProductModelContext { FullyQualifiedModelNumber = "NOPE-1" } }] }, default);
        // The unpriced product is added to the quote already read, and validation names it in a
        // message.
        Assert.Equal(["No price for product NOPE-1."], await cpq.ValidateQuote(unpriced, default));
        Assert.Equal(ServiceRequestFailureType.ResourceNotFound, await Refused(() => cpq.ReadQuote("unknown", default)));
    }

    [Fact]
    public async Task ProcessorsAreProvisionedWithBrokerCredentials()
    {
        IBrokerProvisioningApiService provisioning = TelsaTraContainer.GetBrokerProvisioningAPIService();
        ProvisioningResponseDto provisioned = await provisioning.ProvisionBrokersAsync(new ProvisioningRequestDto
        {
            ClientAppIdentifier = "designer",
            Devices = [new ProvisioningDeviceDto { DeviceType = "Processor", ThingName = "proc-1", MacAddress = "00:0F:E7:01:02:03" }],
        }, default);
        ProvisioningDeviceDto device = Assert.Single(provisioned.Devices);
        Assert.True(device.IsValid());
        // The request topic is built from the thing name, so proc-1 gives leap/proc-1/request.
        Assert.Equal("leap/proc-1/request", device.ProvisionedBrokers[0].BrokerParameters.IoTCoreBrokerParameters.ClientTopics.Leap.RequestTopic);

        // The same kind of device without a MacAddress is refused as BadRequest.
        Assert.Equal(ServiceRequestFailureType.BadRequest, await Refused(() => provisioning.ProvisionBrokersAsync(new ProvisioningRequestDto
        {
            ClientAppIdentifier = "designer",
            Devices = [new ProvisioningDeviceDto { DeviceType = "Processor", ThingName = "proc-2" }],
        }, default)));
    }

    [Fact]
    public async Task ASupportFileGoesUpToTheAddressTheSupportApiHandsOut()
    {
        IIoTSupportFileUploadApiService support = TelsaTraContainer.GetIotSupportFileUploadApiService();
        // The metadata gives the upload address and a tracker code, and the file is then found in
        // Storage under support-files/ with the tracker code and .zip.
        IoTSupportFileUploadDto upload = await support.GetSupportFileUploadMetaData(default);
        string file = Path.Combine(folder.Folder, "support.zip");
        File.WriteAllBytes(file, [1, 2, 3, 4]);
        // This UploadFileAsync overload takes no headers, unlike the artifact version uploads.
        await CommonServicesContainer.GetFileUploadService().UploadFileAsync(upload.UploadUrl, file, default);
        Assert.Equal([1, 2, 3, 4], ServiceFolder.Storage.File($"support-files/{upload.TrackerCode}.zip"));

        // Revoking the key on the shared Cloud makes the key the client still sends out of date.
        // The revocation stays for the rest of the process, so support-file calls in any later
        // test are refused too.
        ServiceFolder.Cloud.RevokeSupportFileApiKey();
        Assert.Equal(ServiceRequestFailureType.Forbidden, await Refused(() => support.GetLegacySupportFileUploadMetaData()));
    }

    [Fact]
    public async Task LocalProjectBackupsAreKeptPerUserInTheInventoryFile()
    {
        string file = Path.Combine(folder.Folder, "backup", "inventory.json");
        ILocalProjectsInventoryService inventory = TelsaTraContainer.GetLocalProjectsInventoryService(file);
        Guid project = Guid.NewGuid();
        // lobby is kept so its ProjectName can be changed and the entry sent again under the same
        // project id.
        var lobby = new BackupProjectDetails("Lobby", project, "/projects/lobby.hw", "designer", "UK", "England", "London");
        await inventory.AddOrUpdateAsync([lobby, new BackupProjectDetails("Atrium", Guid.NewGuid(), "/projects/atrium.hw", "other", "UK", "England", "York")], default);

        lobby.ProjectName = "Lobby 2";
        // AddOrUpdate with the same user and project id replaces the entry rather than adding one,
        // as the single entry below shows.
        await inventory.AddOrUpdateAsync(lobby, default);
        // A second service for the same file returns the rename.
        BackupProjectDetails read = await TelsaTraContainer.GetLocalProjectsInventoryService(file).GetAsync("designer", project, default);
        Assert.Equal("Lobby 2", read.ProjectName);
        Assert.Single(await inventory.GetAllAsync("designer", default));

        await inventory.DeleteAsync(read, default);
        Assert.Empty(await inventory.GetAllAsync("designer", default));
        // A user id of only whitespace is refused with ArgumentException.
        await Assert.ThrowsAsync<ArgumentException>(() => inventory.GetAllAsync(" ", default));
    }

    [Fact]
    public async Task ATemplateGivesTheAddressOfItsLatestUploadedProjectDatabase()
    {
        ITemplateApiService templates = TelsaTraContainer.GetTemplateApiService();
        Guid place = Guid.NewGuid();
        CreateTemplateResponseDto created = await templates.CreateNewTemplateAsync(place, new CreateTemplateRequestDto { Name = "Office" }, default);
        await templates.CreateNewTemplateAsync(place, new CreateTemplateRequestDto { Name = "Lobby" }, default);
        await templates.CreateNewTemplateAsync(place, new CreateTemplateRequestDto { Name = "Kitchen" }, default);
        PagedDTO<TemplateResponseDto> first = await templates.GetAllTemplates(place, null, default);
        // Only two pages are read, so all three names must arrive within them for the assert to
        // pass.
        PagedDTO<TemplateResponseDto> second = await templates.GetAllTemplates(place, first.ContinuationToken, default);
        Assert.Equal(["Kitchen", "Lobby", "Office"], first.Items.Concat(second.Items).Select(t => t.Name).Order());

        // No version of the project database is uploaded yet.
        var parent = (IArtifactParent)templates;
        var missing = Assert.Throws<ServiceRequestFailureException>(() => parent.GetTemplatedArtifactLatestVersionHref(place, created.Id, created.ArtifactId));
        // Before any upload the failure type is LatestArtifactVersionNotInCloud, not
        // ResourceNotFound.
        Assert.Equal(ServiceRequestFailureType.LatestArtifactVersionNotInCloud, missing.FailureType);

        ITemplatedArtifactVersionApiService versions = TelsaTraContainer.GetTemplatedArtifactVersionAPIService();
        CreateTemplateArtifactVersionResponseDto version = await versions.CreateTemplateArtifactVersionAsync(place, created.Id, created.ArtifactId, new CreateTemplateArtifactVersionRequestDto(), default);
        string file = Path.Combine(folder.Folder, "office.db");
        File.WriteAllBytes(file, [7, 7, 7]);
        await CommonServicesContainer.GetFileUploadService().UploadFileAsync(version.FileUploadDetails.PreSignedURL, file, default);
        // Once the version's bytes are uploaded, its href is the one the template gives as latest.
        Assert.Equal(version.VersionHref, parent.GetTemplatedArtifactLatestVersionHref(place, created.Id, created.ArtifactId));
        // An artifact id that does not belong to the template is refused with ArgumentException.
        Assert.Throws<ArgumentException>(() => parent.GetTemplatedArtifactLatestVersionHref(place, created.Id, Guid.NewGuid()));
    }

    [Fact]
    public async Task ASystemClusterIsCreatedForADesignOptionAndMovedToAPlace()
    {
        ISystemClusterAPIService clusters = TelsaTraContainer.GetSystemClusterAPIService();
        Guid option = Guid.NewGuid(), place = Guid.NewGuid();
        // ClientSystemClusterId is a string that the lookup below must match exactly, so "18"
        // finds nothing.
        SystemClusterDTO created = await clusters.CreateNewSystemClusterAsync(option, new SystemClusterDTO { Name = "North", ClientSystemClusterId = "17" }, default);
        Assert.Equal("North", Assert.Single(await clusters.GetSystemClusterForDesignOptionAsync(option, "17", default)).Name);
        Assert.Empty(await clusters.GetSystemClusterForDesignOptionAsync(option, "18", default));

        // The cluster's id is taken from the last segment of its Href.
        Guid id = Guid.Parse(created.Href.Split('/').Last());
        // The move changes both the place and the name, and the new name shows both in the place
        // listing and by id.
        await clusters.MoveAsync(id, new MoveSystemClusterDTO { PlaceId = place, Name = "North wing", ClientSystemClusterId = "17" }, default);
        Assert.Equal("North wing", Assert.Single((await clusters.GetSystemClustersForPlaceAsync(place, null, default)).Items).Name);
        Assert.Equal("North wing", (await clusters.GetSystemClusterAsync(id, default)).Name);
        Assert.Equal(ServiceRequestFailureType.ResourceNotFound, await Refused(() => clusters.GetSystemClusterAsync(Guid.NewGuid(), default)));
    }

    [Fact]
    public async Task APlanViewKeepsItsDrawnAreas()
    {
        IPlanViewAPIService planViews = TelsaTraContainer.GetPlanViewAPIService();
        Guid place = Guid.NewGuid();
        PlanViewDTO planView = await planViews.CreatePlanView(place, new PlanViewDTO { PlanType = PlanType.FloorPlan, ImageHash = "ab12" }, default);
        Assert.Equal("ab12", (await planViews.GetPlanView(place, planView.Id.Value, default)).ImageHash);

        var drawn = new List<string>();
        foreach (string area in new[] { "a1", "a2", "a3" })
        {
            // Every area gets the same two points and is told apart by its two strings; the
            // created area's GraphicalAreaId is what the delete takes.
            PlanViewAreaDTO created = await planViews.CreatePlanViewArea(place, planView.Id.Value, PlanViewAreaDTOBuilder.BuildPlanViewAreaDTO(new[] { new[] { 0, 0 }, new[] { 4, 3 } }, "x-" + area, area), default);
            drawn.Add(created.Properties.GraphicalAreaId);
        }
        // drawn[1] is the graphical id of a2, so a1 and a3 remain by AreaId.
        await planViews.DeletePlanViewArea(place, planView.Id.Value, drawn[1], default);
        PagedPlanViewArea page = await planViews.GetAllPlanViewAreas(place, planView.Id.Value, null, default);
        Assert.Equal(["a1", "a3"], page.Items.Select(a => a.Properties.AreaId).Order());
        // Both remaining areas fit on one page, so no continuation token is returned.
        Assert.Null(page.ContinuationToken);

        Assert.Equal(ServiceRequestFailureType.ResourceNotFound, await Refused(() => planViews.GetPlanView(place, Guid.NewGuid(), default)));
    }

    [Fact]
    public async Task AQuoteRequestForADesignOptionQuotesThePricedProducts()
    {
        ICloudQuotingApiService quoting = TelsaTraContainer.GetMuleSoftRlmApiService();

        // NOPE-1 has no price, so the quote covers the other two models, 120.50 + 899 = 1019.50.
        // NOPE-1 comes back as a message instead of failing the quote.
        CreateQuoteResponse quote = await quoting.CreateQuote(Option("RRD-6ND-WH", "HQP7-RF-2", "NOPE-1"), default);
        // The total is read from the quote Cloud stored, not from the response.
        Assert.Equal(1019.50m, (decimal)ServiceFolder.Cloud.Get($"quote/{quote.QuoteId}")["Total"]);
        var unsupported = Assert.Single(quote.Messages);
        Assert.Equal((MessageCode.UNSUPPORTED_MODEL_NUMBER, "NOPE-1"), (unsupported.MessageCode.Value, unsupported.Product.ModelNumber));

        CreateQuoteResponse empty = await quoting.CreateQuote(Option("NOPE-1"), default);
        // When no product is priced, no quote is made: QuoteId stays null and EMPTY_QUOTE is among
        // the messages.
        Assert.Null(empty.QuoteId);
        Assert.Contains(empty.Messages, m => m.MessageCode == MessageCode.EMPTY_QUOTE);
    }

    [Fact]
    public async Task TheProductMappingCacheLoadsTheTranslatorsMappingsOnceTheyArePublished()
    {
        // Nothing is published yet: the lookup is refused, and the failed load is not kept.
        IProductMappingCache cache = TelsaTraContainer.GetProductMappingCache();
        Assert.Equal(ServiceRequestFailureType.ResourceNotFound, await Refused(() => cache.GetSalesforceProductIdAsync(8)));

        ServiceFolder.Cloud.Put("product-configuration/v1/translate/designer/configurable-products", JsonNode.Parse(
            "[{\"designer_product_family_id\": 3, \"salesforce_product_id\": \"01t000000000AAA\"}, {\"designer_product_family_id\": 8, \"salesforce_product_id\": \"01t000000000BBB\"}]"));
        // After the Put the cache loads the published list, and family 8 maps to its product id.
        Assert.Equal("01t000000000BBB", await cache.GetSalesforceProductIdAsync(8));
        // A family missing from the published list gives null, not a failure.
        Assert.Null(await cache.GetSalesforceProductIdAsync(5));
    }

    [Fact]
    public async Task ATransferSessionTakesTheErrorAndArtifactReportsOfItsSystem()
    {
        IBulkTransferApiService transfers = TelsaTraContainer.GetBulkTranferApiService();
        Guid place = Guid.NewGuid(), system = Guid.NewGuid();
        // The session must exist on Cloud before reports go to it; session-2 is never put, which
        // gives the ResourceNotFound at the end.
        ServiceFolder.Cloud.Put($"deploy/place/{place}/session/session-1", new JsonObject { ["session_id"] = "session-1" });
        var error = new SystemSessionError<ISystemSessionError>
        {
            ErrorType = SystemSessionErrorTypeString.ProcessorRequiresFirmwareUpdate,
            ErrorDetails = new ProcessorRequiresFirmwareUpdateErrorDetails { Processors = [new ProcessorDescription { Name = "Proc 1", ThingName = "proc-1" }] },
        };
        await transfers.ReportTransferErrors(error, place, "session-1", system, default);
        var kept = Assert.Single(ServiceFolder.Cloud.Children($"deploy/place/{place}/session/session-1/system/{system}/error"));
        // The error type is stored as its string name, and the processors under error_details with
        // snake_case keys.
        Assert.Equal(("ProcessorRequiresFirmwareUpdate", "proc-1"), ((string)kept["error_type"], (string)kept["error_details"]["processors"][0]["thing_name"]));

        // The artifact report is answered 204, the status the transfer step counts as success.
        HttpResponseMessage reported = await transfers.UpdateSession(new UpdateTransferSystemSessionArtifactDto("v-3", 12, "transfer-1", "4", [new SystemConfigurationStateRevision("proc-1", "9")]),
            place, "session-1", system, default);
        Assert.Equal(HttpStatusCode.NoContent, reported.StatusCode);
        var artifact = Assert.Single(ServiceFolder.Cloud.Children($"deploy/place/{place}/session/session-1/system/{system}/artifact"));
        // The artifact report keeps the version id and each processor's configuration state
        // revision, here "9" for proc-1.
        Assert.Equal(("v-3", "9"), ((string)artifact["system_programming_artifact_version_id"], (string)artifact["system_reference_configuration_state_revisions"][0]["configuration_state_revision"]));
        Assert.Equal(ServiceRequestFailureType.ResourceNotFound, await Refused(() => transfers.ReportTransferErrors(error, place, "session-2", system, default)));
    }

    [Fact]
    public async Task AProvisionedProcessorDownloadsTheConfigurationDeployedToItsCluster()
    {
        // proc-7 is provisioned before the deployment, and the prepared deployment must list it.
        await TelsaTraContainer.GetBrokerProvisioningAPIService().ProvisionBrokersAsync(new ProvisioningRequestDto
        {
            ClientAppIdentifier = "designer",
            Devices = [new ProvisioningDeviceDto { DeviceType = "Processor", ThingName = "proc-7", MacAddress = "00:0F:E7:01:02:07" }],
        }, default);
        ITemplatedArtifactVersionApiService versions = TelsaTraContainer.GetTemplatedArtifactVersionAPIService();
        CreateTemplateArtifactVersionResponseDto config = await versions.CreateTemplatedSystemArtifactVersionAsync(Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(),
            new CreateTemplatedSystemProjectDatabaseArtifactVersionRequestDTO(), default);
        ISystemDeployApiService deploy = TelsaTraContainer.GetSystemDeployAPIService();
        string cluster = Guid.NewGuid().ToString();
        var request = new PrepareDeploymentDatabaseRequestDto { ArtifactHref = config.VersionHref };

        // Nothing is uploaded yet: there is nothing to deploy.
        Assert.Equal(ServiceRequestFailureType.ResourceNotFound, await Refused(() => deploy.PrepareDeploymentDatabaseAsync(cluster, request, default)));

        string file = Path.Combine(folder.Folder, "transfer.db");
        File.WriteAllBytes(file, [5, 4, 3, 2, 1]);
        await CommonServicesContainer.GetFileUploadService().UploadFileAsync(config.FileUploadDetails.PreSignedURL, file, default);
        PrepareDeploymentDatabaseResponseDto prepared = await deploy.PrepareDeploymentDatabaseAsync(cluster, request, default);
        Assert.Contains(prepared.SystemDeployments, d => d.ThingName == "proc-7");

        // The download address is asked for by thing name and leads to the bytes uploaded for the
        // deployed version.
        PresignedUrlDto address = await deploy.GetFileDownloadUrlAsync("proc-7", default);
        string target = Path.Combine(folder.Folder, "deployed.db");
        await CommonServicesContainer.GetFileDownloadService().DownloadFileAsync(address.DownloadBlobReference, target, default);
        Assert.Equal([5, 4, 3, 2, 1], File.ReadAllBytes(target));
        // A thing that was never provisioned or deployed gets ResourceNotFound.
        Assert.Equal(ServiceRequestFailureType.ResourceNotFound, await Refused(() => deploy.GetFileDownloadUrlAsync("proc-unknown", default)));
    }

    [Fact]
    public async Task AChangeOrderComparesADesignOptionWithAQuoteRevision()
    {
        var revisions = new RevisionsSearchResult
        {
            ProjectName = "Tower",
            Opportunities = [new OpportunityInfo { OpportunityId = "opp-1", Revisions = [new RevisionInfo { RevisionRID = 4, RevisionName = "Rev B", DesignOption = Option("RRD-6ND-WH", "RRD-6ND-WH", "HQP7-RF-2") }] }],
        };
        // The revisions are serialized with Newtonsoft.Json, leaving nulls out, then parsed into a
        // JsonNode for Put.
        ServiceFolder.Cloud.Put("change-order/revisions/opp-1", System.Text.Json.Nodes.JsonNode.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(revisions, new Newtonsoft.Json.JsonSerializerSettings { NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore })));
        IChangeOrderApiService changeOrders = TelsaTraContainer.GetChangeOrderApiService();
        // The revision is read back through the client, so the request below uses the RID and type
        // as the service returns them.
        RevisionInfo revision = Assert.Single(Assert.Single((await changeOrders.GetRevisionsByOpportunityIdAsync("opp-1", default)).Opportunities).Revisions);

        var request = new DifferenceRequestDto { OpportunityId = "opp-1", SourceDesignOption = Option("RRD-6ND-WH", "RRD-4S-WH"),
            TargetQuoteRevision = new TargetQuoteRevisionDto { RevisionRID = revision.RevisionRID, RevisionType = revision.RevisionType } };
        DifferenceRequestStatusDto created = await changeOrders.CreateDifferenceRequestAsync(request, default);
        Assert.Equal(BelridorCloudPushRequestStatus.InQueue, created.RequestStatus);
        // AsyncRequestPoller re-runs the status call, and done is the status it finally returns.
        DifferenceRequestStatusDto done = await new AsyncRequestPoller(10).PollRequestAsync(() => changeOrders.GetDifferenceRequestStatusAsync(created.Id, default), default);
        // The source has RRD-6ND-WH and RRD-4S-WH once each; the target revision has RRD-6ND-WH
        // twice and HQP7-RF-2 once. That gives (HQP7-RF-2, 0, 1), (RRD-4S-WH, 1, 0) and
        // (RRD-6ND-WH, 1, 2), in model-number order.
        Assert.Equal([("HQP7-RF-2", 0, 1), ("RRD-4S-WH", 1, 0), ("RRD-6ND-WH", 1, 2)], done.BOMDifferences.Select(d => (d.ModelNumber, d.SourceQuantity, d.TargetQuantity)));

        // Changing the RID on the same request object points at a revision the opportunity does
        // not have.
        request.TargetQuoteRevision.RevisionRID = 9;
        Assert.Equal(ServiceRequestFailureType.ResourceNotFound, await Refused(() => changeOrders.CreateDifferenceRequestAsync(request, default)));
    }

    [Fact]
    public async Task AProductConfigurationIsStartedUpdatedAndSaved()
    {
        var configurator = TelsaTraContainer.GetApiService<ILogikIoApiService>();
        LogikIoConfigResponseV2Dto started = await configurator.StartConfiguration(new LogikIoStartConfigV2RequestDto { ProductId = "01t000000000AAA" }, default);
        LogikIoConfigResponseV2Dto updated = await configurator.UpdateConfiguration(started.Uuid, new LogikIoUpdateOrSaveConfigRequestDto
        {
            Fields = [new LogikIoV2FieldPayload { VariableName = "finish", Value = "WH" }, new LogikIoV2FieldPayload { VariableName = "gangs", Value = null }],
        }, default);
        // The revision counts changes, so it is 2 after one update; gangs left null keeps the
        // configuration invalid.
        Assert.Equal((2f, false), (updated.Revision, updated.Valid));

        await configurator.SaveConfiguration(started.Uuid, new LogikIoUpdateOrSaveConfigRequestDto { Fields = [new LogikIoV2FieldPayload { VariableName = "gangs", Value = 2 }] }, default);
        LogikIoConfigResponseV2Dto read = await configurator.GetConfiguration(started.Uuid, default);
        // Saving with gangs set to 2 raises the revision to 3 and makes it valid, while finish
        // from the update is kept.
        Assert.Equal((3f, true), (read.Revision, read.Valid));
        Assert.Equal(["finish=WH", "gangs=2"], read.Fields.Select(f => $"{f.VariableName}={f.Value}"));
        Assert.Equal(ServiceRequestFailureType.ResourceNotFound, await Refused(() => configurator.GetConfiguration("unknown", default)));
    }

    [Fact]
    public async Task ADesignOptionIsCreatedDirectlyOrThroughARequest()
    {
        IDesignOptionApiService options = TelsaTraContainer.GetDesignOptionApiService();
        Guid place = Guid.NewGuid();
        DesignOptionDto created = await options.CreateNewDesignOptionAsync(new DesignOptionDto { Name = "Base", Place = place }, default);
        created.Label = "Rev A";
        // The label set here shows up in the listing below as Base/Rev A.
        await options.UpdateDesignOptionAsync(created, default);

        DesignOptionRequestStatusDto requested = await TelsaTraContainer.GetDesignOptionRequestApiService().CreateNewDesignOptionRequestAsync(new DesignOptionDto { Name = "Alternate", Place = place }, default);
        DesignOptionRequestStatusDto done = await new AsyncRequestPoller(10).PollRequestAsync(
            () => TelsaTraContainer.GetDesignOptionRequestApiService().GetDesignOptionRequestAsync(requested.RequestId, default), default);
        // The request-based option is complete, and its DesignOptionId leads to an option with the
        // requested name.
        Assert.Equal(BelridorCloudPushRequestStatus.Completed, done.RequestStatus);
        Assert.Equal("Alternate", (await options.GetDesignOptionAsync(done.DesignOptionId.Value, default)).Name);

        // An option without a Label is shown by its Name alone.
        Assert.Equal(["Alternate", "Base/Rev A"], (await options.GetAllDesignOptionsOfPlace(place, default)).Select(o => o.Label == null ? o.Name : $"{o.Name}/{o.Label}").Order());
        // A place with no options gives an empty list, not a failure.
        Assert.Empty(await options.GetAllDesignOptionsOfPlace(Guid.NewGuid(), default));
        Assert.Equal(ServiceRequestFailureType.ResourceNotFound, await Refused(() => options.GetDesignOptionAsync(Guid.NewGuid(), default)));
    }

    [Fact]
    public async Task APlaceFirstProjectRequestCreatesThePlaceWithItsOptionClusterAndArtifact()
    {
        IPlaceFirstOrchestratorApiService orchestrator = TelsaTraContainer.GetPlaceFirstOrchestratorApiService();
        PlaceFirstOrchestratorResponseDto created = await orchestrator.CreateUpdatePlaceFirstEntitiesAsync(new PlaceFirstIntegrationDetails
        {
            Place = new PlaceDto { Name = "Harbour" },
            DesignOption = new DesignOptionDto { Name = "Base" },
            SystemCluster = new SystemClusterDTO { Name = "Main", ClientSystemClusterId = "1" },
            Artifact = new ArtifactDto { Name = "harbour.hw" },
        }, default);

        // The pass code from the orchestrator's response opens the created place.
        ShareableDto<PlaceDto> place = await TelsaTraContainer.GetPlaceApiService().GetPlaceAsync(created.Place.Id, new ShareClaimCodeDTO { Passcode = created.Passcode });
        Assert.Equal("Harbour", place.Dto.Name);
        // The cluster hangs under the created design option and is found by its client id "1".
        Assert.Equal("Main", Assert.Single(await TelsaTraContainer.GetSystemClusterAPIService().GetSystemClusterForDesignOptionAsync(created.Place.DesignOption.Id, "1", default)).Name);
        Assert.Equal("harbour.hw", (await TelsaTraContainer.GetArtifactApiService().GetArtifactAsync(created.Place.ArtifactHref, default)).Name);

        // A request with only an empty system cluster is refused as BadRequest.
        Assert.Equal(ServiceRequestFailureType.BadRequest, await Refused(() => orchestrator.CreateUpdatePlaceFirstEntitiesAsync(new PlaceFirstIntegrationDetails { SystemCluster = new SystemClusterDTO() }, default)));
    }

    [Fact]
    public async Task TheSignedInUserHasOneAnonymousReference()
    {
        IPreferenceManagerApiService preferences = TelsaTraContainer.GetPreferenceManagerApiService();
        AnonymizeUserDto first = await preferences.GetUserReferenceAsync();
        Assert.False(string.IsNullOrEmpty(first.UserReference));
        // The reference stays the same across calls for the same signed-in user.
        Assert.Equal(first.UserReference, (await preferences.GetUserReferenceAsync()).UserReference);

        // A token the service refuses is refreshed once through the sign-in and the call repeated; once the
        // account's sign-ins are revoked, the refusal reaches the caller.
        UserManager.Instance.SecurityToken = "expired";
        Assert.Equal(first.UserReference, (await preferences.GetUserReferenceAsync()).UserReference);
        ServiceFolder.SignInService.RevokeSignIns();
        Assert.Equal(ServiceRequestFailureType.Unauthorized, await Refused(() => preferences.GetUserReferenceAsync()));
    }

    [Fact]
    public async Task AProcessorIsCreatedAsALogicalDeviceOfItsSystemCluster()
    {
        SystemClusterDTO cluster = await TelsaTraContainer.GetSystemClusterAPIService().CreateNewSystemClusterAsync(Guid.NewGuid(), new SystemClusterDTO { Name = "East", ClientSystemClusterId = "5" }, default);
        // The cluster id is again the last segment of the cluster's Href.
        Guid clusterId = Guid.Parse(cluster.Href.Split('/').Last());
        IProcessorSyncApiService processors = TelsaTraContainer.GetProcessorSyncApiService();
        var request = new LogicalProcessorDto { LogicalDevice = new LogicalDeviceDto { Name = "Proc 1", Xid = "x-1", Area = new AreaHyperReferenceDTO { AreaId = "a1" } } };
        LogicalProcessorDto created = await processors.CreateLogicalDevice(request, clusterId, default);
        string id = created.LogicalDevice.LogicalDeviceId;
        Assert.False(string.IsNullOrEmpty(id));
        // The stored processor keeps the device name under logical_device with the key "Name", and
        // the response keeps the area id from the request.
        Assert.Equal(("Proc 1", "a1"), ((string)ServiceFolder.Cloud.Get($"system/{clusterId}/processor/{id}")["logical_device"]["Name"], created.LogicalDevice.Area.AreaId));
        // An unknown cluster id gives ResourceNotFound.
        Assert.Equal(ServiceRequestFailureType.ResourceNotFound, await Refused(() => processors.CreateLogicalDevice(request, Guid.NewGuid(), default)));
    }

    [Fact]
    public async Task TheWorkspaceReadsTheAreasOfADesignOptionPageByPageAndTheDevicesOfAnArea()
    {
        // The domain API's design option and devices, as the cloud holds them.
        string option = Guid.NewGuid().ToString(), design = Guid.NewGuid().ToString();
        foreach (string area in new[] { "Lobby", "Kitchen", "Hall" })
        {
            // Each area's self link is the path it is stored under, below the design option's
            // areas.
            string self = $"domain/v1/place/p1/workspace/w1/design-option/{option}/logical-system/ls1/areas/{area}";
            ServiceFolder.Cloud.Put(self, new JsonObject { ["self"] = self, ["name"] = area });
        }
        foreach (string device in new[] { "Keypad", "Dimmer", "Sensor" })
        {
            ServiceFolder.Cloud.Put($"domain/v1/project/p1/design/{design}/logical-system/ls1/area/Lobby/logical-device/{device}",
                new JsonObject { ["name"] = device, ["product_reference"] = new JsonObject { ["model_number"] = $"{device}-1" } });
        }
        IWorkspaceApiService workspace = TelsaTraContainer.GetWorkspaceApiService();

        var names = new List<string>();
        // The loop starts from an empty token, unlike the null used elsewhere, and ends on a null,
        // empty or whitespace token.
        string token = string.Empty;
        do
        {
            PagedDTO<NdtAreaDto> page = await workspace.GetAreaTreeFromDesignOption("p1", "w1", option, "ls1", token, default);
            names.AddRange(page.Items.Select(a => a.Name));
            token = page.ContinuationToken;
        }
        while (!string.IsNullOrWhiteSpace(token));
        Assert.Equal(["Hall", "Kitchen", "Lobby"], names.Order());

        // The devices' address carries the product expansion; the second page's token is added to it.
        PagedDTO<NdtLogicalDeviceDto> first = await workspace.GetLogicalDevicesFromArea("p1", design, "ls1", "Lobby", null, default);
        PagedDTO<NdtLogicalDeviceDto> second = await workspace.GetLogicalDevicesFromArea("p1", design, "ls1", "Lobby", first.ContinuationToken, default);
        Assert.Null(second.ContinuationToken);
        // The names and model numbers come from the name and product_reference.model_number fields
        // that were put.
        Assert.Equal(["Dimmer/Dimmer-1", "Keypad/Keypad-1", "Sensor/Sensor-1"], first.Items.Concat(second.Items).Select(d => $"{d.Name}/{d.ProductReference.ModelNumber}").Order());
        Assert.Equal(ServiceRequestFailureType.ResourceNotFound, await Refused(() => workspace.GetAreaTreeFromDesignOption("p1", "w1", Guid.NewGuid().ToString(), "ls1", null, default)));
    }

    [Fact]
    public async Task ADeployedClusterListsTheProcessorsItWentTo()
    {
        string[] things = ["proc-21", "proc-22", "proc-23"];
        await TelsaTraContainer.GetBrokerProvisioningAPIService().ProvisionBrokersAsync(new ProvisioningRequestDto
        {
            ClientAppIdentifier = "designer",
            Devices = things.Select((t, i) => new ProvisioningDeviceDto { DeviceType = "Processor", ThingName = t, MacAddress = $"00:0F:E7:01:02:2{i}" }).ToList(),
        }, default);
        CreateTemplateArtifactVersionResponseDto config = await TelsaTraContainer.GetTemplatedArtifactVersionAPIService().CreateTemplatedSystemArtifactVersionAsync(Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(),
            new CreateTemplatedSystemProjectDatabaseArtifactVersionRequestDTO(), default);
        string file = Path.Combine(folder.Folder, "cluster.db");
        File.WriteAllBytes(file, [1, 2, 3]);
        await CommonServicesContainer.GetFileUploadService().UploadFileAsync(config.FileUploadDetails.PreSignedURL, file, default);
        string cluster = Guid.NewGuid().ToString();
        await TelsaTraContainer.GetSystemDeployAPIService().PrepareDeploymentDatabaseAsync(cluster, new PrepareDeploymentDatabaseRequestDto { ArtifactHref = config.VersionHref }, default);

        ISystemComponentApiService components = TelsaTraContainer.GetSystemComponentAPIService();
        // The cluster id has exactly one deployed cluster, and its ClusterID is what the systems
        // listing takes.
        string deployed = Assert.Single((await components.GetDeployedClustersAsync(cluster, null, default)).Components).ClusterID;
        var systems = new List<string>();
        string token = null;
        do
        {
            SystemComponentResponseDto page = await components.GetSystemsAsync(deployed, token, default);
            systems.AddRange(page.Components.Select(c => c.ThingName));
            token = page.ContinuationToken;
        }
        while (!string.IsNullOrEmpty(token));
        // Every listed thing must be one of the three provisioned; the test does not require all
        // three to appear.
        Assert.Superset(things.ToHashSet(), systems.ToHashSet());
        // No thing may be listed twice across the pages.
        Assert.Equal(systems.Count, systems.Distinct().Count());
        Assert.Equal(ServiceRequestFailureType.ResourceNotFound, await Refused(() => components.GetSystemsAsync(Guid.NewGuid().ToString(), null, default)));
    }

    [Fact]
    public async Task APlaceHasOneAreaTreeListingItsAreas()
    {
        IAreaTreeAPIService trees = TelsaTraContainer.GetAreaTreeService();
        Guid place = Guid.NewGuid();
        // Before any tree exists, GetAreaTree returns null rather than failing.
        Assert.Null(await trees.GetAreaTree(place, default));
        AreaTreeDTO created = await trees.CreateNewAreaTree(place, default);
        // The area's Parent is the tree's id as a string.
        await TelsaTraContainer.GetAreaService().CreateAreaUnderParentArea(place, new AreaDTO { Name = "Lobby", Parent = created.Id.ToString() }, default);

        AreaTreeDTO read = await trees.GetAreaTree(place, default);
        Assert.Equal((created.Id, place), (read.Id, read.PlaceId));
        Assert.Equal(("Lobby", created.Id.ToString()), (Assert.Single(read.Areas).Name, read.Areas[0].Parent));
        // A second tree for the same place is refused as ConflictingState.
        Assert.Equal(ServiceRequestFailureType.ConflictingState, await Refused(() => trees.CreateNewAreaTree(place, default)));
    }

    [Fact]
    public async Task TheFirstQuoteApiQuotesADesignOption()
    {
        // This quoting client comes from a different container method than the one in the
        // design-option quote test, but it has the same interface.
        ICloudQuotingApiService quoting = TelsaTraContainer.GetMuleSoftApiService();
        CreateQuoteResponse quote = await quoting.CreateQuote(Option("HQP7-RF-2", "HQP7-RF-2"), default);
        Assert.Empty(quote.Messages);
        // HQP7-RF-2 twice gives 2 × 899 = 1798, with no messages because both lines are priced.
        Assert.Equal(1798m, (decimal)ServiceFolder.Cloud.Get($"quote/{quote.QuoteId}")["Total"]);
        // A null design option is refused as BadRequest.
        Assert.Equal(ServiceRequestFailureType.BadRequest, await Refused(() => quoting.CreateQuote(null, default)));
    }
}
