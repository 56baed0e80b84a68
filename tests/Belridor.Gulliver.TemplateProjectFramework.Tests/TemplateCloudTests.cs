/*
 * Builds one program folder with settings, service addresses and a sign-in handler, then tests the
 * template save backend and the skeleton-template listing against it. xUnit creates ServiceFolder
 * once for the class. It writes the app settings and ServicesConfig.json, moves the current
 * directory and the config search into that folder, resets the configuration, selects the mock
 * feature-flag service and registers SignInPage as the authorization flow. Each test's constructor
 * then signs a new user in through that flow before it initialises the remaining service
 * containers, and its Dispose removes the user detail again. Parallel runs are off because the
 * folder changes process-wide state such as the current directory and an environment variable.
 */
using Belridor.Gulliver.BelteVan;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.myBelridorService.AuthenticationService;
using Belridor.Gulliver.Infrastructure.Services.myBelridorService.AuthenticationService;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Belridor.Gulliver.TelsaTra;
using CloudServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Belridor.Gulliver.TemplateProjectFramework.Tests
{
    /// <summary>Plays the person at the sign-in page: follows the authorization address to its code.</summary>
    internal sealed class SignInPage : IAuthorizationFlowService
    {
        /// <summary>
        /// Fetches the authorization address once and reads the code and state from the query of
        /// the Location header. Success means the reply was exactly 302 Redirect. With no Location,
        /// an empty query is parsed, so Code and State come back null.
        /// </summary>
        public async Task<OAuthResult> StartAuthorizationFlowAsync(string authorizationUrl)
        {
            // Redirects are off so the client returns the 302 itself rather than following it.
            using var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
            HttpResponseMessage answer = await client.GetAsync(authorizationUrl);
            var query = System.Web.HttpUtility.ParseQueryString(answer.Headers.Location?.Query ?? "");
            return new OAuthResult { IsSuccess = answer.StatusCode == System.Net.HttpStatusCode.Redirect, Code = query["code"], State = query["state"] };
        }

        /// <summary>
        /// Sign-out needs no page here, so it completes at once.
        /// </summary>
        public Task StartSignOutFlowAsync(string logoutUrl) => Task.CompletedTask;
    }

    /// <summary>
    /// The program's folder: its settings (the sample-projects folder that holds the shipped skeleton templates), the
    /// service settings pointing at the design-cloud stand-in on loopback, the user file in a settings folder of this run's own.
    /// </summary>
    public sealed class ServiceFolder : IDisposable
    {
        /// <summary>
        /// These are static, so every test in the run uses one set of services. Static initializers
        /// run in textual order, so SignInService exists before TokenCheck and Cloud are built from
        /// it.
        /// </summary>
        public static SignInServiceStandIn SignInService { get; } = new("designer@example.test", "Commercial");
        public static TokenValidationStandIn TokenCheck { get; } = new(SignInService);
        public static DesignCloudStandIn Cloud { get; } = new(SignInService, new FileStorageStandIn(), new Dictionary<string, decimal>(), "support-key");

        /// <summary>
        /// Each instance gets its own new folder under the system temp directory, and Dispose
        /// deletes it.
        /// </summary>
        public string Folder { get; } = Directory.CreateTempSubdirectory("template-tests").FullName;

        /// <summary>
        /// This sits under the samples folder that the SampleProjectsFileDirectory setting names.
        /// Nothing writes it until a test does.
        /// </summary>
        public string SkeletonTemplates => Path.Combine(Folder, "samples", "myRoomXCSkeletonTemplates", "SkeletonTemplates.json");

        public ServiceFolder()
        {
            // This is set before anything resolves user settings, so the user file is written
            // under this run's folder.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Folder, "config"));
            // The bin directory is empty, the culture is en-US, the samples folder is set, and
            // both I18N test switches are off.
            File.WriteAllText(Path.Combine(Folder, ConfigAgent.MultipleInstanceConfigurationFileName),
                "<configuration><appSettings><add key=\"GulliverBinDirectory\" value=\"\" /><add key=\"ApplicationCulture\" value=\"en-US\" />" +
                $"<add key=\"SampleProjectsFileDirectory\" value=\"{Path.Combine(Folder, "samples")}\" />" +
                "<add key=\"IsI18NFeatureBeingTested\" value=\"false\" /><add key=\"CrashOnMissingI18NStringKeys\" value=\"false\" /></appSettings></configuration>");
            // The trailing slash is trimmed so both cloud entries hold the same base address.
            string cloud = Cloud.BaseUrl.TrimEnd('/');
            // The connectivity list and the login address go to SignInService and TokenCheck, and
            // both cloud base addresses go to Cloud.
            File.WriteAllText(Path.Combine(Folder, "ServicesConfig.json"),
                $"{{\"EnvironmentKey\": \"Production\", \"InternetConnectivityURLList\": [\"{SignInService.BaseUrl}\"], \"MyBelridorLoginServiceURL\": \"{TokenCheck.BaseUrl}\", " +
                $"\"DTDTApiBaseUrl\": \"{cloud}\", \"BackendCloudBaseUrl\": \"{cloud}\"}}");
            // The current directory changes before the search order is limited to it and before
            // Reset, so the reset configuration reads the files just written.
            Environment.CurrentDirectory = Folder;
            ConfigAgent.SetConfigFileSearchOrder(new[] { ConfigFileSearchLocation.CurrentDirectory });
            GulliverCoreConfiguration.Instance.Reset();
            // The mock service type is chosen before GetService, so the cast on the next line
            // holds.
            FeatureFlagServiceConfiguration.Instance.CurrentServiceType = FeatureFlagServiceType.MockService;
            ((MockFeatureFlagService)FeatureFlagServiceFactory.GetService()).Setup("test-env");
            // Registering SignInPage lets AuthenticateNewUser in the test constructor complete
            // without a browser.
            myBelridorServiceManager.RegisterAuthorizationService(new SignInPage());
        }

        public void Dispose()
        {
            // The process leaves Folder first so the directory being deleted is not the current
            // one.
            Environment.CurrentDirectory = Path.GetTempPath();
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>What the program's save view model is to the save backend: the place its cloud sync status goes.</summary>
    internal sealed class SyncStatus : ISyncStatusObserver
    {
        /// <summary>
        /// The save backend writes this property; the tests read it after each call.
        /// </summary>
        public CloudSyncStatusEnum CloudSyncStatus { get; set; }
    }

    /// <summary>
    /// xUnit makes a new instance for each test but shares one ServiceFolder across the class.
    /// </summary>
    public class TemplateCloudTests : IClassFixture<ServiceFolder>, IDisposable
    {
        private readonly ServiceFolder folder;

        /// <summary>
        /// Common services come first. The sign-in is asserted before the other containers start,
        /// so a failed sign-in stops the test there.
        /// </summary>
        public TemplateCloudTests(ServiceFolder folder)
        {
            this.folder = folder;
            CommonServicesContainer.Init();
            Assert.Equal(AuthenticationResult.AuthenticationSuccess, UserManager.Instance.AuthenticateNewUser());
            TelsaTraContainer.Init();
            PlaceFirstServicesContainer.Init();
            TemplatedProjectServicesContainer.Init();
        }

        /// <summary>
        /// Removing the user lets the next test's constructor authenticate afresh.
        /// </summary>
        public void Dispose() => UserManager.Instance.RemoveUserDetail();

        [Fact]
        public async Task ASavedTemplateIsReadBackFromItsPlaceAndAnUnknownOneIsRefused()
        {
            // The template as the save backend makes it on a first save: named after the project, in the project's place.
            Guid place = (await TelsaTraContainer.GetPlaceApiService().CreateNewPlaceAsync(new PlaceDto { Name = "Office", TimeZone = "UTC" }, default)).Dto.Id.Value;
            // This creates the template in the place just made, as a first save does.
            CreateTemplateResponseDto created = await TelsaTraContainer.GetTemplateApiService().CreateNewTemplateAsync(place, new CreateTemplateRequestDto { Name = "Open office" });

            var status = new SyncStatus();
            // The read-back returns the stored name and reports Success to the observer.
            TemplateResponseDto template = await TemplatedProjectSaveBackendService.GetTemplateFromCloudAsync(place, created.Id, status);
            Assert.Equal(("Open office", CloudSyncStatusEnum.Success), (template.Name, status.CloudSyncStatus));

            var refused = new SyncStatus();
            // An id the cloud never issued fails with ResourceNotFound, and the observer is left
            // at Unknown.
            var failure = await Assert.ThrowsAsync<ServiceRequestFailureException>(() => TemplatedProjectSaveBackendService.GetTemplateFromCloudAsync(place, Guid.NewGuid(), refused));
            Assert.Equal((ServiceRequestFailureType.ResourceNotFound, CloudSyncStatusEnum.Unknown), (failure.FailureType, refused.CloudSyncStatus));

            // The escalation's missing cluster is told apart by the error code the cloud sends.
            Assert.True(TemplatedProjectSaveBackendService.IsSystemClusterNotFound("{\"error_code\":\"system_cluster_not_found\"}"));
            // Only the system_cluster_not_found error code counts. A body that is not JSON gives
            // false rather than an exception.
            Assert.False(TemplatedProjectSaveBackendService.IsSystemClusterNotFound("{\"error_code\":\"place_not_found\"}"));
            Assert.False(TemplatedProjectSaveBackendService.IsSystemClusterNotFound("Not Found"));
        }

        [Fact]
        public void TheShippedSkeletonTemplatesAreListedForThePageAndAnUnreadableListGivesNone()
        {
            // Fresh ids let the response be matched to what was written.
            Guid office = Guid.NewGuid(), lobby = Guid.NewGuid();
            Directory.CreateDirectory(Path.GetDirectoryName(folder.SkeletonTemplates)!);
            // The names carry a .db suffix, and the response strips it.
            File.WriteAllText(folder.SkeletonTemplates, $"[{{\"TemplateId\":\"{office}\",\"TemplateName\":\"Office.db\"}},{{\"TemplateId\":\"{lobby}\",\"TemplateName\":\"Lobby.db\"}}]");
            // The ID "7" must come back in the response unchanged.
            var request = new PlaceFirstMessageDto { ID = "7", MessageType = nameof(PlaceFirstMessageTypeEnum.GetSkeletonTemplatesMessage) };

            string answer = TemplatedProjectServicesContainer.GetTemplateMessageProcessingService().GetSkeletonTemplates(request);

            Assert.True(PlaceFirstMessageDto.TryParse(answer, out var message, typeof(SkeletonTemplatesResponsePayload)), answer);
            Assert.Equal(("7", nameof(PlaceFirstMessageTypeEnum.SkeletonTemplatesResponse)), (message!.ID, message.MessageType));
            // Templates come back in file order, as (id, name-without-.db) pairs.
            Assert.Equal([(office, "Office"), (lobby, "Lobby")], ((SkeletonTemplatesResponsePayload)message.Payload!).SkeletonTemplates!.Select(t => (t.TemplateId, t.TemplateName)));

            // A list that is not JSON (read afresh by a newly started program) gives an empty list, not a failure.
            File.WriteAllText(folder.SkeletonTemplates, "Office.db, Lobby.db");
            PlaceFirstServicesContainer.Init();
            Assert.True(PlaceFirstMessageDto.TryParse(TemplatedProjectServicesContainer.GetTemplateMessageProcessingService().GetSkeletonTemplates(request), out message, typeof(SkeletonTemplatesResponsePayload)));
            // An unreadable list still gives a valid response whose list is empty, not null.
            Assert.Empty(((SkeletonTemplatesResponsePayload)message!.Payload!).SkeletonTemplates!);
        }
    }
}
