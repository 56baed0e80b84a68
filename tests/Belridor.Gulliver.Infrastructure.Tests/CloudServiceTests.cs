/*
 * Tests the quoting, myProjects, shade validation and firmware download managers against local
 * HTTP services on loopback, with sign-in through the ServiceFolder fixture's sign-in service.
 * Each test first saves its service address into the connection settings and resets the manager's
 * static instance so that the next instance uses that address. It then signs in, and in finally it
 * clears the user and restores any static state it changed. The tests count the entries in
 * shownToUser to check that a failure was reported to the user exactly once.
 */
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Xml;
using Belridor.Common.DTO;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.FirmwareUpgrade;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.myBelridorService.AuthenticationService;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.Infrastructure.Services.myProjects;
using CloudServices;
using Xunit;

namespace Belridor.Gulliver.Infrastructure.Tests;

/// <summary>
/// The cloud services that need the signed-in user's token, each against its stand-in on loopback,
/// with the service address written into the service settings as a run would. Errors that the
/// managers report to the user reach the handler the application's shell subscribes, here a list.
/// </summary>
public class CloudServiceTests : IClassFixture<ServiceFolder>, IDisposable
{
    private readonly ServiceFolder folder;
    /// <summary>
    /// xUnit builds a new class instance for each test, so this list starts empty in every test.
    /// </summary>
    private readonly List<BelridorException> shownToUser = new();

    public CloudServiceTests(ServiceFolder folder)
    {
        this.folder = folder;
        // The event is static, so Dispose unsubscribes; otherwise handlers from earlier instances
        // would stay attached and keep adding to their own lists.
        ExceptionProcessor.ExceptionEventHandler += ShowToUser;
    }

    public void Dispose() => ExceptionProcessor.ExceptionEventHandler -= ShowToUser;

    private void ShowToUser(ExceptionEventArgs error) => shownToUser.Add(error.Exception);

    /// <summary>
    /// The login address must be saved before AuthenticateNewUser reaches the service. The result
    /// is the shared UserManager singleton, so the token changes a test makes last until
    /// RemoveUserDetail in its finally block.
    /// </summary>
    private static IUserManager SignIn()
    {
        BelridorServiceConnectionUrlProvider.SaveConfiguration(new() { ["MyBelridorLoginServiceURL"] = ServiceFolder.SignInService.BaseUrl });
        myBelridorServiceManager.RegisterAuthorizationService(new SignInPage());
        IUserManager users = UserManager.Instance;
        Assert.Equal(AuthenticationResult.AuthenticationSuccess, users.AuthenticateNewUser());
        return users;
    }

    [Fact]
    public void TheQuotingServicePricesEachRevisionAndASignInThatCannotBeRefreshedIsRefused()
    {
        // Unit prices are QSX at 250 and HQP7-2 at 40.5.
        using var service = new QuotingServiceStandIn(ServiceFolder.SignInService, new Dictionary<string, decimal> { ["QSX"] = 250m, ["HQP7-2"] = 40.5m });
        BelridorServiceConnectionUrlProvider.SaveConfiguration(new() { ["QTTServiceBaseURL"] = service.BaseUrl });
        // Clearing the singleton makes the next Instance a new manager built with the address just
        // saved.
        QTTServiceManager.Instance = null;
        IUserManager users = SignIn();
        try
        {
            var bom = new ProjectBOMDto
            {
                ProjectId = 7,
                QuoteNumber = 2,
                ProductList = [new ProductDto { ItemType = QTTItemType.Product, ItemName = "QSX", Quantity = 2 }, new ProductDto { ItemType = QTTItemType.Product, ItemName = "HQP7-2", Quantity = 4 }],
            };
            ProjectPriceDto first = QTTServiceManager.Instance.GenerateBOMRevision(bom);
            Assert.Equal(ServiceResponseCode.Success, first.ResponseCode);
            // 2 × 250 + 4 × 40.5 = 500 + 162 = 662.
            Assert.Equal(662m, first.TotalAmount);
            Assert.Equal(1, first.RevisionNumber);

            // A token the service refuses is refreshed once through the sign-in, and the call repeated.
            users.SecurityToken = "expired";
            // Only the security token is bad and the refresh token still works, so the single
            // retry succeeds and this second revision gets number 2.
            Assert.Equal(2, QTTServiceManager.Instance.GenerateBOMRevision(bom).RevisionNumber);
            Assert.Equal("quote-7", QTTServiceManager.Instance.HandShake("quote-7"));
            Assert.Equal(BelridorServiceConnectionStatus.Available, QTTServiceManager.Instance.TroubleShootService());

            // When the refresh fails too, the first refusal reaches the caller.
            users.SecurityToken = "expired";
            // With both tokens unusable, the Unauthorized failure comes out wrapped in an
            // AggregateException and is also passed once to the user handler.
            users.RefreshToken = "not issued";
            var refused = Assert.Throws<AggregateException>(() => QTTServiceManager.Instance.GenerateBOMRevision(bom));
            Assert.Equal(HttpStatusCode.Unauthorized, Assert.IsType<ServiceRequestFailureException>(refused.InnerException).StatusCode);
            Assert.Single(shownToUser);
        }
        finally
        {
            // Clearing the user and the singleton keeps the sign-in state from leaking into other
            // tests.
            users.RemoveUserDetail();
            QTTServiceManager.Instance = null;
        }
    }

    [Fact]
    public void AQuoteSubmissionReportsItsFailedLinesAndItsStatusIsReadBackByItsStageId()
    {
        // The service knows only the models RMJS-16R and QSYC-J, so a line item with any other
        // model fails.
        using var service = new MyProjectsServiceStandIn(ServiceFolder.SignInService, "RMJS-16R", "QSYC-J");
        BelridorServiceConnectionUrlProvider.SaveConfiguration(new() { ["myProjectsServiceHostAddress"] = service.BaseUrl });
        ImyProjectsServiceManager projects = new myProjectsService();
        // The second line item uses NOPE-1, a model the service does not know, so the submission
        // comes back Failed with only that model listed.
        var bom = new BOMDto
        {
            ProjectDetails = new ProjectDetailsDto { ProjectDisplayId = "P-100", Name = "Lobby" },
            LineItems = [new LineItemDto(1, "Dimmer", 2, "RMJS-16R", new AreaDto(["Building", "Floor 1"])), new LineItemDto(2, "Keypad", 1, "NOPE-1", new AreaDto("Lobby"))],
        };
        IUserManager users = SignIn();
        try
        {
            QuoteSubmissionResponseDto submitted = projects.GenerateQuote(bom);
            Assert.Equal("Failed", submitted.Data.Status);
            Assert.Equal(["NOPE-1"], submitted.Data.FailedLineItems);

            // The status is looked up by the id of the submission's single stage, and it must name
            // the same request and project.
            QuoteSubmissionResponseDto status = projects.CheckQuoteStatus(submitted.Stages.Single().Id);
            Assert.Equal(submitted.Data.RequestId, status.Data.RequestId);
            Assert.Equal("P-100", status.Data.ProjectDisplayId);
            // A submission the service does not hold gives an empty answer, not an exception.
            Assert.Null(projects.CheckQuoteStatus("unknown").Data);

            // The logged text is expected to arrive unchanged in the service's recorded analytics.
            projects.LogBomData("RMJS-16R x2");
            Assert.Equal(["RMJS-16R x2"], service.Analytics);

            // A token the service refuses fails the submission.
            users.SecurityToken = "expired";
            // The refresh token is still valid here, yet the submission throws instead of
            // recovering as the quoting call did.
            Assert.Throws<AggregateException>(() => projects.GenerateQuote(bom));
        }
        finally
        {
            users.RemoveUserDetail();
        }
    }

    [Fact]
    public void ShadesAreValidatedAgainstTheProductModelAndAnUnknownModelDisablesTheService()
    {
        // The product type is global configuration, so it is saved here and restored in finally
        // for the other tests.
        var configuration = (GulliverConfiguration)GulliverConfiguration.Instance;
        ProductType product = configuration.ProductType;
        configuration.SetProductType(ProductType.StandaloneQS);
        // The fabric flagged true is the one expected later as the only popular fabric.
        using var service = new ShadeValidationServiceStandIn(ServiceFolder.SignInService,
            new ShadeProductModel("Roller2", 12, 120, 12, 144, new ShadeFabric("BA030030-0", "Avila Solid", "0%", "Charcoal", true), new ShadeFabric("S3005ET-W", "E Screen", "5%", "White", false)));
        BelridorServiceConnectionUrlProvider.SaveConfiguration(new() { ["ShadeValidationServiceHostAddress"] = service.BaseUrl });
        // CleanUp drops the cached manager, so the next Instance uses the address just saved.
        ShadeValidationServiceManager.CleanUp();
        IUserManager users = SignIn();
        // The manager hands results back on the caller's context, the UI thread in the program.
        SynchronizationContext previous = SynchronizationContext.Current;
        // A plain SynchronizationContext posts callbacks to the thread pool, so results arrive
        // without a UI message loop.
        SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
        try
        {
            IShadeValidationServiceManager shades = ShadeValidationServiceManager.Instance;
            users.SecurityToken = "expired";
            Assert.True(shades.IsServiceAvailable());

            // The first check also loads the fabrics of the default model; the popular ones come from it.
            var fabricsLoaded = new TaskCompletionSource();
            shades.PropertyChanged += (_, e) => { if (e.PropertyName == "FabricModelNumbers") fabricsLoaded.TrySetResult(); };
            var fits = new TaskCompletionSource<ShadeValidationResultDetail>();
            // The callback is SetResult, so the task the test waits on completes when the result
            // comes back.
            shades.Validate(1, Shade("[50,0,0,0,0,0]", "S3005ET-W"), fits.SetResult);
            // Waits up to 10 seconds for both the validation result and the fabric list, which
            // arrive separately.
            Assert.True(Task.WaitAll([fits.Task, fabricsLoaded.Task], 10000));
            var tooWide = new TaskCompletionSource<ShadeValidationResultDetail>();
            // A width of 130 is above the model's width limit, so this shade must fail with a
            // single Width error.
            shades.Validate(2, Shade("[130,0,0,0,0,0]", "BA030030-0"), tooWide.SetResult);
            Assert.True(tooWide.Task.Wait(10000));

            Assert.Equal(ShadeValidationState.Valid, fits.Task.Result.ValidationState);
            Assert.Equal(ShadeValidationState.Invalid, tooWide.Task.Result.ValidationState);
            Assert.Equal("Width", tooWide.Task.Result.Errors.Single().FeatureName);
            Assert.Equal(["BA030030-0"], shades.ObservablePopularFabrics.Select(f => f.ModelNumber));
            // The lookup ignores case: lower-case input finds S3005ET-W, and the description joins
            // name, openness and color with " - ", followed by the model number in brackets.
            Assert.Equal("E Screen - 5% - White (S3005ET-W)", shades.ValidateFabricModelNumber("s3005et-w").FabricDescription);

            // The service does not know this model: nothing comes back and the service is marked off.
            Assert.False(shades.GetDefaultProductModel("Venetian").IsResultValid());
            // This unknown-model failure is the only error that reaches shownToUser in this test.
            Assert.Equal(ServiceStatus.Disabled, shades.Status);
            Assert.Single(shownToUser);
        }
        finally
        {
            // The previous context is put back before the user and the manager are cleared.
            SynchronizationContext.SetSynchronizationContext(previous);
            users.RemoveUserDetail();
            ShadeValidationServiceManager.CleanUp();
            configuration.SetProductType(product);
        }
    }

    private static ShadeValidationInput Shade(string width, string fabric) => new()
    {
        Product = "Roller2",
        Selections = new Dictionary<string, string> { ["Width"] = width, ["Height"] = "110", ["Fabric"] = fabric, ["Currency"] = "USD" },
    };

    [Fact]
    public void TheProcessorFirmwareIsDownloadedOnlyFromTheAddressTheServiceGivesForTheDeviceClass()
    {
        // The firmware folder sits inside the fixture folder, and the provider learns its path
        // from the settings written below.
        string firmwareFolder = Directory.CreateDirectory(Path.Combine(folder.Folder, "firmware")).FullName;
        // The service serves firmware only for device class 08110101. Its package is a zip that
        // holds a versionInfo text and a manifest listing one device firmware.
        using var service = new FirmwareServiceStandIn("08110101", "10.11.2a003", FirmwareFile(
            ("versionInfo", "Firmware version 10.11.2a003 (build 41)\n"),
            ("device-firmware-manifest.json", "{\"FirmwarePackageVersion\": \"10.11.2a003\", \"DeviceFirmwareList\": [{\"DeviceClass\": \"04630101\", \"App\": {\"DisplayRevision\": \"3.1\"}}]}")));
        // The settings file names the firmware folder and the firmware service.
        string settingsFile = Path.Combine(folder.Folder, ConfigAgent.MultipleInstanceConfigurationFileName);
        var document = new XmlDocument();
        document.Load(settingsFile);
        // Each setting is appended under appSettings as an add element with key and value
        // attributes, the same form as the existing entries.
        foreach (var (key, value) in new[] { ("ProcessorFirmwareFolderPath", firmwareFolder), ("FirmwareUpgradeServerUrl", service.BaseUrl) })
        {
            XmlElement add = document.CreateElement("add");
            add.SetAttribute("key", key);
            add.SetAttribute("value", value);
            document.SelectSingleNode("/configuration/appSettings").AppendChild(add);
        }
        document.Save(settingsFile);
        // Besides resetting the core configuration, the edited document is handed to
        // GulliverConfiguration as its test document; the previous document and flag are put back
        // in finally.
        GulliverCoreConfiguration.Instance.Reset();
        var configuration = (GulliverConfiguration)GulliverConfiguration.Instance;
        (XmlDocument settings, bool useSettings) = (configuration.TestXmlDocument, configuration.UseTestXmlDocument);
        configuration.TestXmlDocument = document;
        configuration.UseTestXmlDocument = true;
        try
        {
            FirmwareFileProvider provider = FirmwareFileProvider.Instance;
            Download(provider);
            Assert.Equal(DownloadStatus.Completed, provider.DownloadStatus);
            Assert.Equal("10.11.2a003", provider.FirmwarePackageInformation.Version);
            // The version and the device firmware list come from the versionInfo and manifest
            // entries inside the downloaded zip.
            Assert.Equal("3.1", provider.FirmwarePackageInformation.DeviceFirmwarePackageInformation.DeviceFirmwareList.Single().App.DisplayRevision);
            Assert.True(File.Exists(Path.Combine(firmwareFolder, FirmwareFileProvider.FirmwareFileName)));

            // A device class the service holds no firmware for gets no address.
            provider.FirmwareFileUrlRequestParameters["deviceclass"] = "01010101";
            // Only the device class parameter changes, and the service has no address for
            // 01010101, so the download fails with the server-access message.
            Download(provider);
            Assert.Equal(DownloadStatus.Failed, provider.DownloadStatus);
            Assert.Equal(new BelridorException(BelridorStrings.UnableAccessFirmwareUpdateServer).MessageWithoutStringKey, provider.ErrorMessage);

            // A service that does not answer is told apart from a missing internet connection.
            provider.FirmwareFileUrlRequestParameters["deviceclass"] = "08110101";
            // With the service stopped and the provider's state reset, the retry fails with the
            // same server-access message as the unknown class.
            service.Dispose();
            provider.ResetProperties();
            Download(provider);
            Assert.Equal(DownloadStatus.Failed, provider.DownloadStatus);
            Assert.Equal(new BelridorException(BelridorStrings.UnableAccessFirmwareUpdateServer).MessageWithoutStringKey, provider.ErrorMessage);
        }
        finally
        {
            (configuration.TestXmlDocument, configuration.UseTestXmlDocument) = (settings, useSettings);
        }
    }

    /// <summary>
    /// DownloadFirmwareFile returns before the download ends, so this waits up to 20 seconds for
    /// the status to leave InProgress; the asserts that follow check where it ended.
    /// </summary>
    private static void Download(FirmwareFileProvider provider)
    {
        provider.DownloadFirmwareFile();
        SpinWait.SpinUntil(() => provider.DownloadStatus != DownloadStatus.InProgress, 20000);
    }

    /// <summary>
    /// Builds an in-memory zip of UTF-8 text entries. The archive is disposed before ToArray so
    /// that its central directory is written into the stream.
    /// </summary>
    private static byte[] FirmwareFile(params (string Name, string Text)[] entries)
    {
        using var zip = new MemoryStream();
        using (var archive = new ZipArchive(zip, ZipArchiveMode.Create))
        {
            foreach (var (name, text) in entries)
            {
                using Stream entry = archive.CreateEntry(name).Open();
                entry.Write(Encoding.UTF8.GetBytes(text));
            }
        }
        return zip.ToArray();
    }
}
