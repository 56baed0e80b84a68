/*
 * Runs the application's cloud paths end to end against local services. A fixture writes
 * configuration files into a temporary folder, points every cloud address at a local design cloud,
 * signs a user in through an HTTP redirect and initializes the service containers. The tests then
 * provision processors for broker connection parameters, upload a programming file as a new
 * artifact version, download a processor's sync database and write the processor log metadata. The
 * fixture's services are static, so every test shares their state, and the Settings collection
 * runs these tests one at a time with the others in that collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.myBelridorService.AuthenticationService;
using Belridor.Gulliver.Infrastructure.Services.myBelridorService.AuthenticationService;
using Belridor.Gulliver.ModelViews.Utilities.ProcessorLogsDownload;
using Belridor.Gulliver.TelsaTra;
using Belridor.Services.Core.MQTTFramework;
using CloudServices;
using Xunit;

namespace Belridor.Gulliver.ModelViews.Tests
{
    /// <summary>Plays the person at the sign-in page: follows the authorization address to its code.</summary>
    internal sealed class SignInPage : IAuthorizationFlowService
    {
        /// <summary>
        /// Redirects are turned off so that the redirect reply itself comes back, and its Location
        /// query holds the code and state. Any other status gives IsSuccess false, and a missing
        /// Location parses as an empty query, which gives a null code and state.
        /// </summary>
        public async Task<OAuthResult> StartAuthorizationFlowAsync(string authorizationUrl)
        {
            using var client = new System.Net.Http.HttpClient(new System.Net.Http.HttpClientHandler { AllowAutoRedirect = false });
            var answer = await client.GetAsync(authorizationUrl);
            var query = System.Web.HttpUtility.ParseQueryString(answer.Headers.Location?.Query ?? "");
            return new OAuthResult { IsSuccess = answer.StatusCode == HttpStatusCode.Redirect, Code = query["code"], State = query["state"] };
        }

        /// <summary>
        /// Sign-out needs no page, so it completes at once.
        /// </summary>
        public Task StartSignOutFlowAsync(string logoutUrl) => Task.CompletedTask;
    }

    /// <summary>
    /// The program's folder with the service addresses ApiConstants reads once per process, every cloud API pointed at the
    /// design-cloud stand-in, and the designer signed in at the sign-in stand-in, as the application is when it talks to the cloud.
    /// </summary>
    public sealed class SignedInToTheCloud : IDisposable
    {
        /// <summary>
        /// These services are created once per process and shared by every fixture. The cloud is
        /// given the sign-in service and the storage so that uploaded files can be read back
        /// through Storage, and its key matches the IoTSupportFileXApiKeyValue written to
        /// ServicesConfig.json.
        /// </summary>
        public static SignInServiceStandIn SignInService { get; } = new("designer@example.test", "Commercial");
        public static TokenValidationStandIn TokenCheck { get; } = new(SignInService);
        public static FileStorageStandIn Storage { get; } = new();
        public static DesignCloudStandIn Cloud { get; } = new(SignInService, Storage, new Dictionary<string, decimal>(), "support-key");

        /// <summary>
        /// Each fixture gets its own temporary folder, which becomes the current directory and is
        /// deleted on Dispose.
        /// </summary>
        public string Folder { get; } = Directory.CreateTempSubdirectory("modelviews-cloud").FullName;

        public SignedInToTheCloud()
        {
            // The XDG configuration home is placed inside the temporary folder, so it is removed
            // along with the folder.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Folder, "config"));
            File.WriteAllText(Path.Combine(Folder, ConfigAgent.MultipleInstanceConfigurationFileName),
                "<configuration><appSettings><add key=\"GulliverBinDirectory\" value=\"\" /><add key=\"ApplicationCulture\" value=\"en-US\" />" +
                "<add key=\"IsI18NFeatureBeingTested\" value=\"false\" /><add key=\"CrashOnMissingI18NStringKeys\" value=\"false\" /></appSettings></configuration>");
            // The trailing slash is trimmed so that composed addresses such as {cloud}/deploy get
            // a single slash.
            string cloud = Cloud.BaseUrl.TrimEnd('/');
            // Every API base address points at the same local cloud, the connectivity check goes
            // to the sign-in service, and the login service address goes to the token check.
            File.WriteAllText(Path.Combine(Folder, "ServicesConfig.json"),
                $"{{\"EnvironmentKey\": \"Production\", \"InternetConnectivityURLList\": [\"{SignInService.BaseUrl}\"], \"MyBelridorLoginServiceURL\": \"{TokenCheck.BaseUrl}\", " +
                $"\"DTDTApiBaseUrl\": \"{cloud}\", \"BackendCloudBaseUrl\": \"{cloud}\", \"SystemDeployApiBaseUrl\": \"{cloud}/deploy\", \"IoTSupportFileUploadApiBaseUrl\": \"{cloud}\", \"IoTSupportFileXApiKeyValue\": \"support-key\"}}");
            Environment.CurrentDirectory = Folder;
            // Configuration files are looked up only in the current directory, and the core
            // configuration is reset so that values read earlier are dropped.
            ConfigAgent.SetConfigFileSearchOrder(new[] { ConfigFileSearchLocation.CurrentDirectory });
            GulliverCoreConfiguration.Instance.Reset();
            FeatureFlagServiceConfiguration.Instance.CurrentServiceType = FeatureFlagServiceType.MockService;
            ((MockFeatureFlagService)FeatureFlagServiceFactory.GetService()).Setup("test-env");
            // The sign-in page must be registered before AuthenticateNewUser, which runs the
            // authorization flow through it, and the assertion requires that sign-in to succeed.
            myBelridorServiceManager.RegisterAuthorizationService(new SignInPage());
            CommonServicesContainer.Init();
            Assert.Equal(AuthenticationResult.AuthenticationSuccess, UserManager.Instance.AuthenticateNewUser());
            // The TelsaTra container is initialized last, after the signed-in user exists, and the
            // tests take their API services from it.
            TelsaTraContainer.Init();
        }

        public void Dispose()
        {
            // The user is removed before the folder is deleted. The current directory is moved out
            // first, because a directory in use as the current directory can block deletion on
            // Windows.
            UserManager.Instance.RemoveUserDetail();
            Environment.CurrentDirectory = Path.GetTempPath();
            Directory.Delete(Folder, true);
        }
    }

    // Jobs 10 and 15: the cloud legs of the sync-database download and of provisioning and cloud storage, through 033's
    // BrokerProvisioningHelper, MqttConnectionParametersCacheManager and CloudFileTransferHelper, against the stand-ins.
    [Collection("Settings")]
    public class CloudAndSupportTests : IClassFixture<SignedInToTheCloud>
    {
        private readonly SignedInToTheCloud cloud;

        public CloudAndSupportTests(SignedInToTheCloud cloud) => this.cloud = cloud;

        // What BrokerProvisioningManager does for its activated processors: the thing names of their system components go to
        // the provisioning API in one request, and the reply device whose MAC address is the processor's gives the processor's
        // connection parameters, kept in the cache by processor id.
        private static async Task<MqttConnectionParameters> Provision(uint processorId, string thingName, string macAddress)
        {
            var components = new[] { new SystemComponentDto { ThingName = thingName } };
            ProvisioningRequestDto request = BrokerProvisioningHelper.GetProvisionBrokersRequest("machine-project-gui", BrokerProvisioningHelper.GetDevicesToProvision(components));
            ProvisioningResponseDto response = await TelsaTraContainer.GetBrokerProvisioningAPIService().ProvisionBrokersAsync(request, default);
            // MAC addresses are compared through IsMacAddressSame, so lower-case input still
            // matches the cloud's upper-case address. When no device matches, the device is null.
            ProvisioningDeviceDto device = response.Devices.FirstOrDefault(d => BrokerProvisioningHelper.IsMacAddressSame(macAddress, d.MacAddress));
            MqttConnectionParameters parameters = BrokerProvisioningHelper.GetConnectionParameters(device);
            // For processor 58 no device matches and no parameters come back, so nothing is cached
            // and a later lookup also returns null.
            if (parameters is not null)
            {
                Singleton<MqttConnectionParametersCacheManager>.Instance.AddOrUpdateCache(processorId, parameters);
            }
            return parameters;
        }

        // A templated system as the cloud holds it, with its system programming artifact.
        private static Guid TemplatedSystem()
        {
            // Put stores the system under system-cluster/{id}, and the artifact href nests the
            // place, system and artifact ids.
            Guid system = Guid.NewGuid(), place = Guid.NewGuid(), artifact = Guid.NewGuid();
            SignedInToTheCloud.Cloud.Put($"system-cluster/{system}", new JsonObject
            {
                ["id"] = system.ToString(), ["placeId"] = place.ToString(), ["templateId"] = Guid.NewGuid().ToString(),
                ["systemProgrammingArtifactReference"] = new JsonObject { ["id"] = artifact.ToString(), ["href"] = $"design/place/{place}/system/{system}/system-programming/artifact/{artifact}" },
            });
            return system;
        }

        private string FileOf(string name, params byte[] content)
        {
            // Files go into the fixture's folder, so Dispose removes them.
            string path = Path.Combine(cloud.Folder, name);
            File.WriteAllBytes(path, content);
            return path;
        }

        [Fact]
        public async Task ProvisionedProcessorsGetTheirBrokerAndTheProgrammingFileGoesUpAsANewVersion()
        {
            SignedInToTheCloud.Cloud.Put("thing/proc-51", new JsonObject { ["mac_address"] = "00:0F:E7:01:05:51", ["device_type"] = "Processor" });
            MqttConnectionParameters parameters = await Provision(51, "proc-51", "00:0f:e7:01:05:51");
            // Thing name and username are both the thing name, and the host is the loopback
            // address the local cloud answers from.
            Assert.Equal(("proc-51", "proc-51", "127.0.0.1"), (parameters.ThingName, parameters.Username, parameters.HostName));
            Assert.Same(parameters, Singleton<MqttConnectionParametersCacheManager>.Instance.GetMQTTConnectionParameters(51));

            string file = FileOf("programming.db", 7, 8, 9);
            (string versionHref, bool uploaded) = await Singleton<CloudFileTransferHelper>.Instance.GetTransferArtifactHrefForTemplatedSystemAndUpload(TemplatedSystem(), file);
            Assert.True(uploaded);
            // Storage keys lack the design/ prefix of the version href, so the prefix is stripped
            // before the uploaded bytes are read back.
            Assert.Equal([7, 8, 9], SignedInToTheCloud.Storage.File(versionHref.Replace("design/", "")));

            // A processor whose MAC address no reply device has gets no parameters; a thing the cloud holds nothing for is refused.
            Assert.Null(await Provision(58, "proc-51", "00:0F:E7:01:05:58"));
            // The failed provisioning left no cache entry for processor 58.
            Assert.Null(Singleton<MqttConnectionParametersCacheManager>.Instance.GetMQTTConnectionParameters(58));
            var unknown = BrokerProvisioningHelper.GetProvisionBrokersRequest("machine-project-gui", BrokerProvisioningHelper.GetDevicesToProvision([new SystemComponentDto { ThingName = "proc-59" }]));
            // Provisioning a thing the cloud holds no record of fails as a bad request rather than
            // returning an empty reply.
            var refused = await Assert.ThrowsAsync<ServiceRequestFailureException>(() => TelsaTraContainer.GetBrokerProvisioningAPIService().ProvisionBrokersAsync(unknown, default));
            Assert.Equal(ServiceRequestFailureType.BadRequest, refused.FailureType);
        }

        [Fact]
        public async Task TheSyncDatabaseOfAProvisionedProcessorIsDownloadedFromTheCloud()
        {
            SignedInToTheCloud.Cloud.Put("thing/proc-61", new JsonObject { ["mac_address"] = "00:0F:E7:01:06:61", ["device_type"] = "Processor" });
            await Provision(61, "proc-61", "00:0F:E7:01:06:61");
            (string versionHref, _) = await Singleton<CloudFileTransferHelper>.Instance.GetTransferArtifactHrefForTemplatedSystemAndUpload(TemplatedSystem(), FileOf("system.db", 1, 2, 3, 4));
            // The deployment database is prepared from the uploaded version before the download,
            // which then returns those same four bytes.
            await TelsaTraContainer.GetSystemDeployAPIService().PrepareDeploymentDatabaseAsync(Guid.NewGuid().ToString(), new PrepareDeploymentDatabaseRequestDto { ArtifactHref = versionHref }, default);

            string target = Path.Combine(cloud.Folder, "sync.db");
            // Download finds processor 61 through the connection parameters that Provision cached
            // under that id.
            Assert.True(await Singleton<CloudFileTransferHelper>.Instance.Download(61, target));
            Assert.Equal([1, 2, 3, 4], File.ReadAllBytes(target));

            // A processor never provisioned has no thing name to ask the cloud for: nothing is downloaded.
            string missing = Path.Combine(cloud.Folder, "missing.db");
            Assert.False(await Singleton<CloudFileTransferHelper>.Instance.Download(62, missing));
            // A failed download leaves no file at the target path.
            Assert.False(File.Exists(missing));
        }

        // Job 14: the metadata of the logs the processors uploaded through the cloud, written beside the support file's logs.
        [Fact]
        public void TheUploadedLogsMetadataIsWrittenOnceAndThenCleared()
        {
            // The manager is a shared singleton, so the metadata recorded here stays until
            // CreateJsonFile clears it.
            var details = Singleton<ProcessorLogsDetailManager>.Instance;
            details.AddProcessorMetaData(new ProcessorLogsMetaData { MACAddress = "00:0F:E7:01:07:71", TrackerCode = "T-71", Type = 1 });
            details.AddProcessorMetaData(new ProcessorLogsMetaData { MACAddress = "00:0F:E7:01:07:72", TrackerCode = "T-72", Type = 1 });
            string metadata = Path.Combine(cloud.Folder, "logs", "ProcessorMetaData.json");
            // The logs folder doesn't exist yet, so CreateJsonFile must create it before it
            // writes.
            details.CreateJsonFile(metadata);
            var written = JsonNode.Parse(File.ReadAllText(metadata)).AsArray();
            // Entries come out in the order they were added.
            Assert.Equal(["T-71", "T-72"], written.Select(r => (string)r["TrackerCode"]));

            // Nothing recorded since: no second file.
            string again = Path.Combine(cloud.Folder, "logs", "again.json");
            details.CreateJsonFile(again);
            Assert.False(File.Exists(again));
        }
    }
}
