/*
 * Runs the bulk-transfer steps that call cloud services against the services held in
 * ServiceFolder's static properties, with a user signed in. ServiceFolder is shared by every test
 * in TransferStepTests through IClassFixture. It builds a temporary program folder holding config
 * XML, a skeleton database stamped with schema revisions 11 and 12, and a ServicesConfig.json that
 * points the service URLs at those services. It then resets configuration and registers SignInPage
 * to answer sign-in. Each test's constructor signs in and initializes the service containers, and
 * Dispose removes the user. Test parallelization is off for the assembly because the fixture
 * changes process-wide state: an environment variable, the current directory and static
 * configuration.
 */
using System.Net;
using System.Text.Json.Nodes;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.myBelridorService.AuthenticationService;
using Belridor.Gulliver.Infrastructure.Services.myBelridorService.AuthenticationService;
using Belridor.Gulliver.TelsaTra;
using Belridor.ProcessorTransfer.TransferSteps;
using CloudServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Belridor.ProcessorTransfer.Tests;

/// <summary>Plays the person at the sign-in page: follows the authorization address to its code.</summary>
internal sealed class SignInPage : IAuthorizationFlowService
{
    /// <summary>
    /// Fetches the authorization URL and reads code and state from the query of the Location
    /// header; success means a 302 answer. With no Location header the query is empty, and code and
    /// state come back null.
    /// </summary>
    public async Task<OAuthResult> StartAuthorizationFlowAsync(string authorizationUrl)
    {
        // Turning off automatic redirects keeps the redirect answer itself, whose Location header
        // carries the code.
        using var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
        HttpResponseMessage answer = await client.GetAsync(authorizationUrl);
        var query = System.Web.HttpUtility.ParseQueryString(answer.Headers.Location?.Query ?? "");
        return new OAuthResult { IsSuccess = answer.StatusCode == HttpStatusCode.Redirect, Code = query["code"], State = query["state"] };
    }

    /// <summary>
    /// Sign-out does nothing and completes at once.
    /// </summary>
    public Task StartSignOutFlowAsync(string logoutUrl) => Task.CompletedTask;
}

/// <summary>
/// The program's folder with its settings and the service addresses that ApiConstants reads once per process:
/// the design API and the backend cloud (the processors' status) point at the design cloud stand-in, the
/// sign-in at its stand-in.
/// </summary>
public sealed class ServiceFolder : IDisposable
{
    /// <summary>
    /// Static initializers run in textual order, so SignInService and Storage must stay declared
    /// before the properties built from them. Being static, one set serves every fixture in the
    /// process.
    /// </summary>
    public static SignInServiceStandIn SignInService { get; } = new("designer@example.test", "Commercial");
    public static TokenValidationStandIn TokenCheck { get; } = new(SignInService);
    public static FileStorageStandIn Storage { get; } = new();
    public static DesignCloudStandIn Cloud { get; } = new(SignInService, Storage, new Dictionary<string, decimal>(), "support-key");

    /// <summary>
    /// Each fixture instance gets its own new temporary folder, deleted again in Dispose.
    /// </summary>
    public string Folder { get; } = Directory.CreateTempSubdirectory("processor-transfer-tests").FullName;

    public ServiceFolder()
    {
        // Keeps lookups through XDG_CONFIG_HOME inside the temporary folder rather than the user's
        // real configuration.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Folder, "config"));
        // The connection string setting keeps a {0} slot for a database path.
        File.WriteAllText(Path.Combine(Folder, ConfigAgent.MultipleInstanceConfigurationFileName),
            "<configuration><appSettings><add key=\"GulliverBinDirectory\" value=\"\" /><add key=\"ApplicationCulture\" value=\"en-US\" />" +
            "<add key=\"IsI18NFeatureBeingTested\" value=\"false\" /><add key=\"CrashOnMissingI18NStringKeys\" value=\"false\" />" +
            "<add key=\"SQLiteDatabaseConnectionString\" value=\"Data Source={0}\" /></appSettings></configuration>");
        // The skeleton database, with the schema revision this build writes, in the read-only files folder.
        File.Copy(Path.Combine(AppContext.BaseDirectory, "belridor-athena-db-skeleton.sqlite"), Path.Combine(Folder, "belridor-athena-db-skeleton.sqlite"));
        // Pooling=False makes disposing the connection close the file, so the folder can later be
        // deleted.
        using (var skeleton = new Microsoft.Data.Sqlite.SqliteConnection($"Data Source={Path.Combine(Folder, "belridor-athena-db-skeleton.sqlite")};Pooling=False"))
        {
            skeleton.Open();
            using var insert = skeleton.CreateCommand();
            // Two VersionInfo rows chained by PreviousVersionInfoID put the skeleton at revision
            // 12 after 11. The firmware test treats DbSchemaRev "12" as current and "11" as
            // behind.
            insert.CommandText = "INSERT INTO VersionInfo (VersionInfoID, Version, PreviousVersionInfoID, PreviousVersion) VALUES (1, '11', 0, ''), (2, '12', 1, '11')";
            insert.ExecuteNonQuery();
        }
        // The resolver hands out a configuration whose read-only files folder is this folder,
        // where the skeleton was just copied.
        GulliverCoreConfiguration.GulliverConfigurationResolver = new Resolver(new ReadOnlyFiles(Folder));
        // The cloud URL goes into ServicesConfig.json without its trailing slash, under both the
        // design API key and the backend cloud key.
        string cloud = Cloud.BaseUrl.TrimEnd('/');
        File.WriteAllText(Path.Combine(Folder, "ServicesConfig.json"),
            $"{{\"EnvironmentKey\": \"Production\", \"InternetConnectivityURLList\": [\"{SignInService.BaseUrl}\"], \"MyBelridorLoginServiceURL\": \"{TokenCheck.BaseUrl}\", " +
            $"\"DTDTApiBaseUrl\": \"{cloud}\", \"BackendCloudBaseUrl\": \"{cloud}\"}}");
        // The config file and ServicesConfig.json sit in the folder, so the current directory must
        // point there before the search order is set and configuration is reset.
        Environment.CurrentDirectory = Folder;
        ConfigAgent.SetConfigFileSearchOrder(new[] { ConfigFileSearchLocation.CurrentDirectory });
        GulliverCoreConfiguration.Instance.Reset();
        // The cast on the next line depends on this setting, since the factory must hand out the
        // mock service.
        FeatureFlagServiceConfiguration.Instance.CurrentServiceType = FeatureFlagServiceType.MockService;
        ((MockFeatureFlagService)FeatureFlagServiceFactory.GetService()).Setup("test-env");
        // Sign-in requests are answered by SignInPage, which follows the authorization URL itself.
        myBelridorServiceManager.RegisterAuthorizationService(new SignInPage());
    }

    public void Dispose()
    {
        // The current directory is moved out of the folder first, since a folder in use as the
        // current directory cannot be deleted on Windows.
        Environment.CurrentDirectory = Path.GetTempPath();
        Directory.Delete(Folder, true);
    }

    private sealed class ReadOnlyFiles(string folder) : GulliverCoreConfiguration
    {
        public override string ApplicationFolderPathForReadOnlyFiles => folder;
    }

    private sealed class Resolver(IGulliverCoreConfiguration configuration) : IGulliverConfigurationResolver
    {
        public IGulliverCoreConfiguration ResolveGulliverConfiguration() => configuration;
    }
}

/// <summary>
/// The bulk-transfer steps that talk to the cloud, as SingleProcessorTransferForBulkTransfer runs them: the
/// clients from TelsaTraContainer and CommonServicesContainer, the signed-in user's token, against the stand-ins.
/// </summary>
public class TransferStepTests : IClassFixture<ServiceFolder>, IDisposable
{
    private readonly ServiceFolder folder;

    /// <summary>
    /// Runs before every test; a failed sign-in fails construction and with it the test.
    /// </summary>
    public TransferStepTests(ServiceFolder folder)
    {
        this.folder = folder;
        CommonServicesContainer.Init();
        Assert.Equal(AuthenticationResult.AuthenticationSuccess, UserManager.Instance.AuthenticateNewUser());
        TelsaTraContainer.Init();
    }

    /// <summary>
    /// Removing the user after each test lets the next constructor sign in afresh.
    /// </summary>
    public void Dispose() => UserManager.Instance.RemoveUserDetail();

    /// <summary>
    /// Writes a fixed 3000-byte file named after the system; the upload test compares the
    /// downloaded copy with it byte for byte.
    /// </summary>
    private RemoteTransferViaBackgroundWorkerRequest Request(Guid place, Guid system, string session = "session-1")
    {
        string file = Path.Combine(folder.Folder, $"{system}.sqlite");
        File.WriteAllBytes(file, Enumerable.Range(0, 3000).Select(i => (byte)(i * 7)).ToArray());
        return new RemoteTransferViaBackgroundWorkerRequest(place, system, file, session);
    }

    [Fact]
    public async Task TheTransferDatabaseIsUploadedAsANewVersionOfTheSystemsProgrammingArtifact()
    {
        Guid place = Guid.NewGuid(), system = Guid.NewGuid(), artifact = Guid.NewGuid();
        // The system record links the system to its place and its programming artifact; the
        // version link checked below contains this artifact id.
        ServiceFolder.Cloud.Put($"system-cluster/{system}", new JsonObject
        {
            ["id"] = system.ToString(), ["placeId"] = place.ToString(), ["templateId"] = Guid.NewGuid().ToString(),
            ["systemProgrammingArtifactReference"] = new JsonObject { ["id"] = artifact.ToString() },
        });
        RemoteTransferViaBackgroundWorkerRequest request = Request(place, system);

        TransferStepResult result = await new TemplateProjectUploadProgramingArtifactTransferStep().Execute(request, new TransferResult());

        Assert.Equal(TransferStepStatus.Succeeded, result.Status);
        // Data is read through dynamic, so a missing property fails at run time with a binder
        // exception rather than at compile time.
        string versionHref = ((dynamic)result.Data).ArtifactVersionHRef;
        Assert.Contains($"/system/{system}/system-programming/artifact/{artifact}/version/", versionHref);
        // The version record behind the link gives a download URL, and the downloaded file must
        // equal the uploaded one byte for byte.
        var version = await TelsaTraContainer.GetTemplatedArtifactVersionAPIService().GetTemplatedArtifactVersionAsync(versionHref, default);
        string downloaded = Path.Combine(folder.Folder, "downloaded.sqlite");
        await CommonServicesContainer.GetFileDownloadService().DownloadFileAsync(version.DownloadUrl, downloaded, default);
        Assert.Equal(File.ReadAllBytes(request.TransferFilePath), File.ReadAllBytes(downloaded));

        // Without a session the step sends nothing and fails; a system the cloud does not hold fails with the refusal kept.
        Assert.Equal(TransferStepStatus.Failed, (await new TemplateProjectUploadProgramingArtifactTransferStep().Execute(Request(place, system, ""), new TransferResult())).Status);
        // A new GUID names a system the cloud holds no record of.
        TransferStepResult unknown = await new TemplateProjectUploadProgramingArtifactTransferStep().Execute(Request(place, Guid.NewGuid()), new TransferResult());
        Assert.Equal(TransferStepStatus.Failed, unknown.Status);
        Assert.IsType<ServiceRequestFailureException>(((dynamic)unknown.Data).Exception);
    }

    [Fact]
    public async Task AProcessorThatDoesNotAnswerFailsTheConnectivityStep()
    {
        Guid place = Guid.NewGuid(), silent = Guid.NewGuid(), unknown = Guid.NewGuid();
        // The cloud has heard from no processor of this system: its status lists none.
        ServiceFolder.Cloud.Put($"api/v1/system/{silent}/processor-db-status", new JsonObject { ["logical_system_id"] = silent.ToString(), ["processors"] = new JsonArray() });

        // With no processors listed, the step fails and groups the problem under the single key
        // CommunicationError.
        TransferStepResult result = await new BulkTransferCheckProcConnectivityStep().Execute(Request(place, silent), new TransferResult());
        Assert.Equal(TransferStepStatus.Failed, result.Status);
        Assert.Equal(["CommunicationError"], ((IDictionary<string, List<ProcessorDescription>>)((dynamic)result.Data).ProcessorConnectivityErrors).Keys);

        // A system the cloud knows nothing of: the refused request is kept with the failed step.
        TransferStepResult missing = await new BulkTransferCheckProcConnectivityStep().Execute(Request(place, unknown), new TransferResult());
        Assert.Equal(TransferStepStatus.Failed, missing.Status);
        Assert.IsType<ServiceRequestFailureException>(((dynamic)missing.Data).Exception);
    }

    /// <summary>
    /// Builds a TransferResult as if the connectivity step had already run. The step's status
    /// follows success, and an ExpandoObject whose Processors property holds the given processors
    /// is stored as Data; this result is what the firmware step is handed.
    /// </summary>
    private static TransferResult Connected(bool success, params ProcessorDto[] processors)
    {
        dynamic status = new System.Dynamic.ExpandoObject();
        status.Processors = processors;
        var result = new TransferResult();
        result.TransferStepResults[TransferStepType.CheckProcessorConnectionStatus] = new TransferStepResult(TransferStepType.CheckProcessorConnectionStatus)
        {
            Status = success ? TransferStepStatus.Succeeded : TransferStepStatus.Failed, Data = status,
        };
        return result;
    }

    [Fact]
    public async Task AProcessorBelowTheSkeletonsSchemaRevisionNeedsAFirmwareUpgrade()
    {
        // Against the skeleton's revision 12: proc-1 is current, proc-2 is one revision behind,
        // and proc-3 has an empty ConfigStateRevision.
        var current = new ProcessorDto { Name = "proc-1", MacAdddress = "00:0F:E7:00:00:01", DbSchemaRev = "12", ConfigStateRevision = "7" };
        var behind = new ProcessorDto { Name = "proc-2", MacAdddress = "00:0F:E7:00:00:02", DbSchemaRev = "11", ConfigStateRevision = "7" };
        var neverProgrammed = new ProcessorDto { Name = "proc-3", MacAdddress = "00:0F:E7:00:00:03", DbSchemaRev = "12", ConfigStateRevision = "" };

        Assert.Equal(TransferStepStatus.Succeeded, (await new BulkTransferCheckProcFirmwareStep().Execute(Request(Guid.NewGuid(), Guid.NewGuid()), Connected(true, current))).Status);

        // Both proc-2 and proc-3 land under ProcessorRequiresFirmwareUpdate, in input order, while
        // proc-1 does not.
        TransferStepResult upgrade = await new BulkTransferCheckProcFirmwareStep().Execute(Request(Guid.NewGuid(), Guid.NewGuid()), Connected(true, current, behind, neverProgrammed));
        Assert.Equal(TransferStepStatus.Failed, upgrade.Status);
        var errors = (Dictionary<string, List<ProcessorDescription>>)((dynamic)upgrade.Data).ProcessorConnectivityErrors;
        Assert.Equal(["00:0F:E7:00:00:02", "00:0F:E7:00:00:03"], errors["ProcessorRequiresFirmwareUpdate"].Select(processor => processor.MacAddress));

        // After a failed connectivity check nothing is checked.
        Assert.Equal(TransferStepStatus.Failed, (await new BulkTransferCheckProcFirmwareStep().Execute(Request(Guid.NewGuid(), Guid.NewGuid()), Connected(false, current))).Status);
    }
}
