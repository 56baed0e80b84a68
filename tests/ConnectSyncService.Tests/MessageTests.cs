using Belridor.Gulliver.ConnectSyncService;
using Belridor.Gulliver.ConnectSyncService.GuiCommunication;
using Belridor.Gulliver.ConnectSyncService.MyRoomLocalExport;
using Belridor.Gulliver.ConnectSyncService.PlaceFirstCommunication;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.TelsaTra.Dto;
using Belridor.PCDesigner.DatabaseAccessServices.Sqlite;
using Newtonsoft.Json;
using Xunit;
using ServiceRequestFailureType = Belridor.Gulliver.CommonServices.ServiceRequestFailureType;

namespace ConnectSyncService.Tests;

/// <summary>
/// The desktop program's messages, each handled as the program's pipe server hands it on
/// (MessageProcessingService.ProcessReceivedMessage), against the design cloud and file storage stand-ins. Queued
/// saves wait for the upload run (the program's timer, UploadPendingFiles) as in test mode.
/// </summary>
public class MessageTests : IClassFixture<SignedInService>
{
    /// <summary>
    /// One fixture instance is shared by every test in the class; its Folder holds the package and
    /// project files written here.
    /// </summary>
    private readonly SignedInService service;

    /// <summary>
    /// xUnit builds a new instance of this class for each test, so the setup below runs before
    /// every test.
    /// </summary>
    public MessageTests(SignedInService service)
    {
        this.service = service;
        // The flag is static, so it stays on for later tests too; the export test switches it off
        // and restores it in finally.
        PlaceFirstUtilities.IsInTestMode = true;
        // Fails every test at once if the program does not report itself online, since the uploads
        // and downloads below depend on it.
        Assert.True(RemoteServiceUtilities.GetInternetStatus());
    }

    /// <summary>
    /// Returns the raw reply text, which is JSON for most requests but can be a bare string such as
    /// a path or "Error". The id defaults to "1"; tests that later look up a request, failure or
    /// notification by id pass their own.
    /// </summary>
    private static string Send(string type, IPlaceFirstMessagePayload payload, string id = "1") =>
        MessageProcessingService.ProcessReceivedMessage(JsonConvert.SerializeObject(new PlaceFirstMessageDto
        {
            ID = id, MessageType = type, Timestamp = DateTime.Now.ToString(PlaceFirstUtilities.TimestampFormat), Payload = payload,
        }));

    // The reply's payload as the class the program reads it as (an error reply too, which its own check refuses).
    private static T Answer<T>(string reply) where T : IPlaceFirstMessagePayload =>
        (T)JsonConvert.DeserializeObject<PlaceFirstMessageDto>(reply, new PlaceFirstMessageConverter(typeof(T)))!.Payload!;

    /// <summary>
    /// A null payload asks for everything cached or queued. Keys are artifact Guids as ToString
    /// gives them, so a missing key means nothing is left for that artifact.
    /// </summary>
    private static Dictionary<string, CacheContentsForArtifact> Survey() =>
        Answer<GetCacheContentsResponseDto>(Send("GetCacheContentsRequest", null)).CacheContents;

    /// <summary>
    /// Polls up to 300 times, 100 ms apart (about 30 seconds). It then asserts once more, so a
    /// condition met after the last poll still passes, while a timeout fails with no message.
    /// </summary>
    private static async Task Until(Func<bool> done)
    {
        for (int i = 0; i < 300 && !done(); i++)
        {
            await Task.Delay(100);
        }
        Assert.True(done());
    }

    /// <summary>A project file where the desktop program leaves one it saves: the place-first folder, the queue's id, Save, the time.</summary>
    private static string SavedFile(Guid queue, byte[] content)
    {
        // Each save gets a folder named after its queue id and the current time. Template and
        // system tests pass the artifact id as the queue id.
        string folder = Path.Combine(PlaceFirstUtilities.PlaceFirstDirectory, PlaceFirstUtilities.StripDelimiters(queue), "Save", DateTime.Now.ToString(PlaceFirstUtilities.TimestampFormat));
        Directory.CreateDirectory(folder);
        // The bytes are written exactly as given, so later reads can be compared byte for byte
        // with what was queued.
        File.WriteAllBytes(Path.Combine(folder, "project.db"), content);
        return Path.Combine(folder, "project.db");
    }

    /// <summary>A save of a place's project file, as the desktop program queues it beside the file.</summary>
    private static SaveArtifactRequestDto Save(Guid place, Guid artifact, SaveArtifactRequestAction action, byte[] content)
    {
        // A new queue id for each save gives each one its own folder, so two saves in one test do
        // not overwrite each other's project.db.
        Guid gui = Guid.NewGuid();
        return new SaveArtifactRequestDto
        {
            LocalFilePath = SavedFile(gui, content), GuiGuid = gui.ToString(), Action = action, ArtifactVersion = "v3",
            PlaceFirstIntegrationDetails = new PlaceFirstIntegrationDetails
            {
                Place = new PlaceDto { Id = place, Name = "Head office" },
                Artifact = new ArtifactDto { Id = artifact, Name = "Head office", ArtifactProjectType = "myRoomPRO" },
                SystemCluster = new SystemClusterDTO(),
                DesignOption = new DesignOptionDto { Name = "Option 1" },
            },
        };
    }

    [Fact]
    public async Task AQueuedPlaceIsUploadedByTheUploadRunAndOpensBackFromTheCloud()
    {
        Guid place = Guid.NewGuid(), artifact = Guid.NewGuid();
        byte[] content = [7, 8, 9, 10];
        // UploadOnly marks the save for upload. The test-mode flag keeps it queued until
        // UploadPendingFiles runs.
        Send("UploadPlaceFirst", Save(place, artifact, SaveArtifactRequestAction.UploadOnly, content));

        // Queued, not yet sent.
        CacheContentsForArtifact queued = Survey()[artifact.ToString()];
        // An UploadOnly save counts both toward the queue and toward uploads in progress, and it
        // carries the place id it was queued with.
        Assert.Equal((1, 1, place), (queued.TotalQueueSize, queued.UploadsInProgress, queued.PlaceId));
        // Nothing is in storage yet, which proves that receiving the message alone sends no file.
        Assert.Null(SignedInService.Storage.File($"place/{place}/artifact/{artifact}"));

        // The upload run creates the place's entities in the cloud and sends the file; the queue empties.
        PlaceFirstCommonUploadService.UploadPendingFiles();
        // The artifact leaves the survey only when its queue entry is gone, so the upload must
        // have finished before the storage check below.
        await Until(() => !Survey().ContainsKey(artifact.ToString()));
        Assert.Equal(content, SignedInService.Storage.File($"place/{place}/artifact/{artifact}"));

        // Opened from the cloud: the file downloaded to the place's open folder.
        var opened = Answer<ConnectSyncToGuiOpenArtifactResponseDto>(Send("OpenPlaceFirstFromCloudRequest",
            new OpenArtifactRequestDto { ArtifactID = artifact.ToString(), ArtifactHref = $"design/place/{place}/artifact/{artifact}", PlaceID = place.ToString() }, "2"));
        Assert.Equal(StatusCode.Success, opened.StatusCode);
        Assert.Equal(content, File.ReadAllBytes(opened.LocalFilePath!));

        // Refused: an artifact the cloud does not hold.
        Guid missing = Guid.NewGuid();
        var refused = Answer<ConnectSyncToGuiOpenArtifactResponseDto>(Send("OpenPlaceFirstFromCloudRequest",
            new OpenArtifactRequestDto { ArtifactID = missing.ToString(), ArtifactHref = $"design/place/{place}/artifact/{missing}", PlaceID = place.ToString() }, "3"));
        // A missing artifact comes back as an error reply with ResourceNotFound and no local path,
        // rather than as an exception.
        Assert.Equal((StatusCode.Error, ServiceRequestFailureType.ResourceNotFound, null), (refused.StatusCode, refused.ErrorType, refused.LocalFilePath));
    }

    [Fact]
    public async Task ACacheOnlySaveIsKeptByTheUploadRunUntilTheCacheIsCleared()
    {
        Guid place = Guid.NewGuid(), artifact = Guid.NewGuid();
        // RegisterInCache keeps the file locally without sending it. ArtifactVersion "v3" becomes
        // the survey's LatestCachedVersion.
        SaveArtifactRequestDto save = Save(place, artifact, SaveArtifactRequestAction.RegisterInCache, [1, 2]);
        Send("UploadPlaceFirst", save, "cache-1");

        CacheContentsForArtifact cached = Survey()[artifact.ToString()];
        // Cached but not uploading: the queue size is 1 while UploadsInProgress is 0, unlike the
        // UploadOnly case above.
        Assert.Equal((1, 0, "v3"), (cached.TotalQueueSize, cached.UploadsInProgress, cached.LatestCachedVersion));

        // The upload run keeps it (preserved, nothing sent).
        PlaceFirstCommonUploadService.UploadPendingFiles();
        // The upload run does not drop a cache-only save. Instead, the entry with id "cache-1" in
        // the "Save" request group reaches Preserved status.
        await Until(() => RequestGroupService.GetInstance("Save").GetAllQueueMembers().Any(r => r.PlaceFirstMessageDto.ID == "cache-1" && r.RequestStatus == RequestStatus.Preserved));
        Assert.True(Survey().ContainsKey(artifact.ToString()));
        Assert.Null(SignedInService.Storage.File($"place/{place}/artifact/{artifact}"));

        // Clearing the cache of that artifact cancels it; the cleanup removes it and its folder.
        Send("ClearCacheOrPendingUploadRequest", new ClearCacheOrPendingUploadRequestDto { ArtifactIds = [artifact.ToString()], ClearCache = true });
        await Until(() => !Survey().ContainsKey(artifact.ToString()));
        Assert.False(File.Exists(save.LocalFilePath));
    }

    [Fact]
    public async Task AnUploadTheStorageRefusesIsReportedAsAFailureAndANotification()
    {
        Guid place = Guid.NewGuid(), artifact = Guid.NewGuid();
        SignedInService.Storage.AnswerUnavailable(1000);
        try
        {
            Send("UploadPlaceFirst", Save(place, artifact, SaveArtifactRequestAction.UploadOnly, [5]), "failing-1");
            PlaceFirstCommonUploadService.UploadPendingFiles();
            // Failures are recorded in the background after the upload run, so the test polls
            // GetUploadFailures until this artifact appears.
            await Until(() => Answer<UploadFailuresResponseDto>(Send("GetUploadFailures", null)).UploadFailures!.Any(f => f.ArtifactId == artifact));
        }
        finally
        {
            SignedInService.Storage.AnswerUnavailable(0);
        }

        ErrorManifestDto failure = Answer<UploadFailuresResponseDto>(Send("GetUploadFailures", null)).UploadFailures!.Single(f => f.ArtifactId == artifact);
        // The failure manifest ties the refusal to its place, to the request id given in Send, and
        // to the UploadFile operation.
        Assert.Equal((place, "failing-1", Operation.UploadFile), (failure.PlaceId, failure.RequestId, failure.ErrorInformation!.Operation));
        NotificationManifestDto notice = Answer<NotificationsResponseDto>(Send("GetNotificationsRequest", null)).Notifications!.Single(n => n.RequestMessage.ID == "failing-1");
        // The notification for the same request id carries the same error code as the failure
        // manifest, so both views report one error.
        Assert.Equal(failure.ErrorInformation.Code, notice.NotificationInformation.Code);
    }

    [Fact]
    public async Task AQueuedTemplateBlocksOpeningItsPlacesTemplatesUntilTheUploadRunSendsItAndOneTheCloudLacksIsRefused()
    {
        Guid place = Guid.NewGuid();
        CreateTemplateResponseDto template = await TelsaTraContainer.GetTemplateApiService().CreateNewTemplateAsync(place, new CreateTemplateRequestDto { Name = "Lobby" }, default);
        Send("UploadTemplateRequest", new SaveTemplateRequestDto
        {
            LocalFilePath = SavedFile(template.ArtifactId, [6, 2]), GuiGuid = Guid.NewGuid().ToString(), SaveMetadata = new PlaceFirstUploadMetaData { Comments = "first floor" },
            TemplateCloudInfo = new CloudTemplateInfo { PlaceId = place, TemplateId = template.Id, TemplatedArtifactId = template.ArtifactId, TemplateName = "Lobby" },
        });
        // A template upload shows up in the survey under its artifact id with project type
        // myRoomXC.
        Assert.Equal("myRoomXC", Survey()[template.ArtifactId.ToString()].ArtifactProjectType);

        // Refused while the place has a template upload pending.
        var blocked = Answer<ConnectSyncToGuiOpenTemplateResponse>(Send("DownloadTemplateRequest", new OpenTemplateRequestDto { PlaceId = place, TemplateId = template.Id }));
        // While this place has a template upload pending, the download is refused with code
        // "UploadInProgress" instead of serving stale content.
        Assert.Equal((StatusCode.Error, "UploadInProgress"), (blocked.StatusCode, blocked.ErrorInformation!.Code));

        PlaceFirstCommonUploadService.UploadPendingFiles();
        await Until(() => !Survey().ContainsKey(template.ArtifactId.ToString()));
        var downloaded = Answer<ConnectSyncToGuiOpenTemplateResponse>(Send("DownloadTemplateRequest", new OpenTemplateRequestDto { PlaceId = place, TemplateId = template.Id }));
        // Once the upload run has sent it, the same request returns the bytes [6, 2] that were
        // queued.
        Assert.Equal([6, 2], File.ReadAllBytes(downloaded.TemplatePath!));

        // Refused: a template the cloud does not hold.
        var refused = Answer<ConnectSyncToGuiOpenTemplateResponse>(Send("DownloadTemplateRequest", new OpenTemplateRequestDto { PlaceId = place, TemplateId = Guid.NewGuid() }));
        Assert.Equal((StatusCode.Error, ServiceRequestFailureType.ResourceNotFound, null), (refused.StatusCode, refused.ErrorType, refused.TemplatePath));
    }

    [Fact]
    public async Task AQueuedTemplatedSystemIsUploadedAndDownloadedBackAndOneTheCloudLacksIsRefused()
    {
        // The cloud holds the system (under its template too) with its project database artifact.
        Guid place = Guid.NewGuid(), template = Guid.NewGuid(), system = Guid.NewGuid(), artifact = Guid.NewGuid();
        var held = System.Text.Json.Nodes.JsonNode.Parse(JsonConvert.SerializeObject(new TemplatedSystemDTO
        {
            Id = system, PlaceId = place, TemplateId = template, Name = "Room 101",
            ProjectDatabaseArtifactReference = new TemplateProjectDatabaseArtifactResponseDto { Id = artifact, Href = $"design/place/{place}/system/{system}/project/artifact/{artifact}" },
        }))!;
        SignedInService.Cloud.Put($"system-cluster/{system}", held);
        // The second path gets a separate copy, so the two stored entries do not share one node
        // object.
        SignedInService.Cloud.Put($"place/{place}/template/{template}/system/{system}", held.DeepClone());

        Send("UploadTemplatedCssRequest", new SaveTemplatedSystemRequestDto
        {
            LocalFilePath = SavedFile(artifact, [1, 0, 1]), GuiGuid = Guid.NewGuid().ToString(), SaveMetadata = new PlaceFirstUploadMetaData(),
            TemplatedSystemCloudInfo = new CloudTemplatedSystemInfo
            {
                PlaceId = place, TemplateId = template, SystemId = system, TemplatedArtifactId = artifact, AssociatedTemplateVersionId = Guid.NewGuid().ToString(),
                TemplatedSystemName = "Room 101", IntendedCcxChannels = ["11", "25"],
            },
        });
        // The templated system is queued under its project database artifact id, not under the
        // system id.
        Assert.Equal(1, Survey()[artifact.ToString()].TotalQueueSize);

        // The upload run sets the system's channels in the cloud and sends its project database.
        PlaceFirstCommonUploadService.UploadPendingFiles();
        await Until(() => !Survey().ContainsKey(artifact.ToString()));
        // The upload run writes the intended channels to the template's system entry. Compact JSON
        // of the list gives ["11","25"].
        Assert.Equal("[\"11\",\"25\"]", SignedInService.Cloud.Get($"place/{place}/template/{template}/system/{system}")!["intendedCCXChannels"]!.ToJsonString());

        // The place id is sent as a string here, while the system id is a Guid.
        var downloaded = Answer<ConnectSyncToGuiOpenTemplatedSystemResponse>(Send("DownloadTemplatedCssRequest", new OpenTemplatedSystemRequestDto { PlaceId = place.ToString(), SystemId = system }));
        Assert.Equal(StatusCode.Success, downloaded.StatusCode);
        Assert.Equal([1, 0, 1], File.ReadAllBytes(downloaded.TemplatedSystemPath!));

        var refused = Answer<ConnectSyncToGuiOpenTemplatedSystemResponse>(Send("DownloadTemplatedCssRequest", new OpenTemplatedSystemRequestDto { PlaceId = place.ToString(), SystemId = Guid.NewGuid() }));
        // A system id the cloud lacks is refused with ResourceNotFound and a null path.
        Assert.Equal((StatusCode.Error, ServiceRequestFailureType.ResourceNotFound, null), (refused.StatusCode, refused.ErrorType, refused.TemplatedSystemPath));
    }

    [Fact]
    public async Task APlaceIsExportedToAPackageThatImportsBackAndAnExportWithoutAPlaceIsRefused()
    {
        Guid place = Guid.NewGuid();
        // The place carries a location with an address, so the exported package has full place
        // details to read back.
        SignedInService.Cloud.Put($"place/{place}", System.Text.Json.Nodes.JsonNode.Parse(JsonConvert.SerializeObject(new PlaceDto
        {
            Id = place, Name = "Lakeside", Href = $"design/place/{place}", Location = new Location { Address = new AddressDetails { City = "Springfield", Country = "US" } },
        })));
        CreateTemplateResponseDto template = await TelsaTraContainer.GetTemplateApiService().CreateNewTemplateAsync(place, new CreateTemplateRequestDto { Name = "Office" }, default);
        CreateTemplateArtifactVersionResponseDto version = await TelsaTraContainer.GetTemplatedArtifactVersionAPIService()
            .CreateTemplateArtifactVersionAsync(place, template.Id, template.ArtifactId, new CreateTemplateArtifactVersionRequestDto(), default);
        string file = Path.Combine(service.Folder, "lakeside-office.db");
        File.WriteAllBytes(file, [4, 4]);
        // The template's current version gets the project file bytes [4, 4], which the local open
        // must return later.
        await TemplatedProjectCommonService.UploadFile(version, file, 0, default);
        Guid area = Guid.NewGuid(), system = Guid.NewGuid(), systemArtifact = Guid.NewGuid();
        SignedInService.Cloud.Put($"place/{place}/area/{area}", System.Text.Json.Nodes.JsonNode.Parse(JsonConvert.SerializeObject(new AreaSummaryDTO { Id = area.ToString(), Name = "Floor 1", PlaceId = place })));
        var systemJson = System.Text.Json.Nodes.JsonNode.Parse(JsonConvert.SerializeObject(new TemplatedSystemDTO
        {
            Id = system, PlaceId = place, TemplateId = template.Id, Name = "Room 101", AreaId = area,
            ProjectDatabaseArtifactReference = new TemplateProjectDatabaseArtifactResponseDto { Id = systemArtifact, Href = $"design/place/{place}/system/{system}/project/artifact/{systemArtifact}" },
        }))!;
        SignedInService.Cloud.Put($"system-cluster/{system}", systemJson);
        // The system is stored both at its cluster path and under the place's
        // templated-system-cluster path, and it is tied to the area "Floor 1" through AreaId.
        SignedInService.Cloud.Put($"place/{place}/templated-system-cluster/{system}", systemJson.DeepClone());
        string systemFile = Path.Combine(service.Folder, "room-101-export.db");
        File.WriteAllBytes(systemFile, [5, 5]);
        await TemplatedProjectCommonService.UploadFile(await TelsaTraContainer.GetTemplatedArtifactVersionAPIService()
            .CreateTemplatedSystemArtifactVersionAsync(place, system, systemArtifact, new CreateTemplatedSystemProjectDatabaseArtifactVersionRequestDTO(), default), systemFile, 0, default);

        // The export runs in the background outside test mode, as in the program; its notice tells when it is done.
        string package = Path.Combine(service.Folder, "Lakeside.pl");
        // With test mode off, the export runs in the background as it does in the program. The
        // reply only accepts the request, and the notification reports the end.
        PlaceFirstUtilities.IsInTestMode = false;
        try
        {
            var accepted = Answer<ExportPlaceResponseDto>(Send("ExportPlaces", new ExportPlaceRequestDto { PlaceID = place.ToString(), PlaceName = "Lakeside", ExportPath = package }, "export-1"));
            Assert.Equal(StatusCode.Success, accepted.RequestStatus);
            // The test polls until the notification for "export-1" leaves InProgress, then checks
            // below that it ended in Success rather than failure.
            await Until(() => Answer<NotificationsResponseDto>(Send("GetNotificationsRequest", null)).Notifications!.Any(n => n.RequestMessage.ID == "export-1" && n.Status != StatusCode.InProgress));
        }
        finally
        {
            PlaceFirstUtilities.IsInTestMode = true;
        }
        Assert.Equal(StatusCode.Success, Answer<NotificationsResponseDto>(Send("GetNotificationsRequest", null)).Notifications!.Single(n => n.RequestMessage.ID == "export-1").Status);

        // The package opens as a local place: its place, its template and the template's project database.
        try
        {
            // Each request reads the exported package directly by its path, so the package must
            // hold the place, template, area and system set up above.
            Assert.Equal("Lakeside", Answer<PlaceDto>(Send("ImportPlaceDetailsRequest", new ImportPlaceChildDetailsRequestDto { PackagePath = package, PlaceID = place })).Name);
            Assert.Equal("Office", Assert.Single(Answer<LocalPackageItemsPayload<List<TemplateResponseDto>>>(Send("ImportTemplateDetailsRequest", new ImportPlaceChildDetailsRequestDto { PackagePath = package })).Items).Name);
            var opened = Answer<ConnectSyncToGuiOpenTemplateResponse>(Send("DownloadTemplateRequest", new OpenTemplateRequestDto { PlaceId = place, TemplateId = template.Id, IsLocal = true, PackagePath = package }));
            Assert.Equal([4, 4], File.ReadAllBytes(opened.TemplatePath!));
            Assert.Equal("Floor 1", Assert.Single(Answer<LocalPackageItemsPayload<List<AreaSummaryDTO>>>(Send("ImportTemplatedAreasRequest", new ImportPlaceChildDetailsRequestDto { PackagePath = package })).Items).Name);
            var openedSystem = Answer<ConnectSyncToGuiOpenTemplatedSystemResponse>(Send("DownloadTemplatedCssRequest", new OpenTemplatedSystemRequestDto { PlaceId = place.ToString(), SystemId = system, IsLocal = true, PackagePath = package }));
            Assert.Equal([5, 5], File.ReadAllBytes(openedSystem.TemplatedSystemPath!));
        }
        finally
        {
            // Reloading discards the unzipped package contents so that they do not carry over into
            // the refusal check or into other tests.
            Send("ReloadPackageContents", null);
        }

        // Refused: a request without a place id.
        var refused = Answer<ExportPlaceResponseDto>(Send("ExportPlaces", new ExportPlaceRequestDto { PlaceID = "Lakeside", ExportPath = package }));
        Assert.Equal((StatusCode.Error, "InvalidRequest"), (refused.RequestStatus, refused.ErrorMessage));
    }

    /// <summary>
    /// A place package as an export writes it: the cache database (a floor, a template and a system made from its
    /// template's current version) and the project files beside it, zipped into the given folder.
    /// </summary>
    internal static async Task<string> Package(string into, Guid place, Guid template, Guid artifact, Guid version, Guid system)
    {
        // The package is built in its own temporary folder and only the zip goes into the given
        // folder; the staging folder is left where it is.
        string folder = Directory.CreateTempSubdirectory("package").FullName;
        Assert.True(MyRoomPlaceExportHelper.CreateCacheDb(folder, "PlaceCache.sqlite"));
        var db = new SqliteDbAccessService(Path.Combine(folder, "PlaceCache.sqlite"));
        // The version row records the export format the cache database claims (1.0.1).
        await db.InsertAsync(new PlaceExportVersionDto { MajorVersion = 1, MinorVersion = 0, ReleaseVersion = 1, Description = "Convert to 1.0.1" });
        await db.InsertAsync(new PlaceDto { Id = place, Name = "Lakeside" });
        await db.InsertAsync(new AreaSummaryDTO { Id = Guid.NewGuid().ToString(), Name = "Floor 1", PlaceId = place });
        await db.InsertAsync(new TemplateResponseDto { Id = template, Name = "Office", ProjectDatabaseArtifactId = artifact });
        // The system's TemplateVersion equals the artifact's CurrentVersionId set below. This is
        // what lets it open as is, without an update workflow.
        await db.InsertAsync(new TemplatedSystemDTO { Id = system, PlaceId = place, TemplateId = template, TemplateVersion = version, Name = "Room 101", ProjectDatabaseArtifactId = artifact });
        await db.InsertAsync(new TemplatedArtifactDto { Id = artifact, CurrentVersionId = version });
        await db.InsertAsync(new TemplateArtifactVersionResponseDto { Id = version });
        Directory.CreateDirectory(Path.Combine(folder, "Templates"));
        // The project file is named by the artifact id under Templates, the path that both
        // OpenLocalRequest and DownloadTemplateRequest resolve to.
        File.WriteAllBytes(Path.Combine(folder, "Templates", artifact.ToString()), [2, 7]);
        string package = Path.Combine(into, $"{place}.zip");
        // The two-argument overload zips the folder's contents without the folder itself, so
        // PlaceCache.sqlite and Templates sit at the root of the zip.
        System.IO.Compression.ZipFile.CreateFromDirectory(folder, package);
        return package;
    }

    [Fact]
    public async Task ALocalPackageIsReadForImportAndOpenedLocallyUntilItIsReloaded()
    {
        // A package as an export writes it: the cache database and the project files beside it, zipped.
        Guid place = Guid.NewGuid(), template = Guid.NewGuid(), artifact = Guid.NewGuid(), version = Guid.NewGuid(), system = Guid.NewGuid();
        string package = await Package(service.Folder, place, template, artifact, version, system);

        try
        {
            var placeDetails = Answer<PlaceDto>(Send("ImportPlaceDetailsRequest", new ImportPlaceChildDetailsRequestDto { PackagePath = package, PlaceID = place }));
            Assert.Equal("Lakeside", placeDetails.Name);
            Assert.Equal("Floor 1", Assert.Single(Answer<LocalPackageItemsPayload<List<AreaSummaryDTO>>>(Send("ImportTemplatedAreasRequest", new ImportPlaceChildDetailsRequestDto { PackagePath = package })).Items).Name);
            Assert.Equal("Office", Assert.Single(Answer<LocalPackageItemsPayload<List<TemplateResponseDto>>>(Send("ImportTemplateDetailsRequest", new ImportPlaceChildDetailsRequestDto { PackagePath = package })).Items).Name);
            Assert.Equal("Room 101", Answer<TemplatedSystemDTO>(Send("ImportTemplatedSystemDetailsRequest", new ImportTemplatedSystemDetailsRequestDto { PackagePath = package, SystemID = system })).Name);
            Assert.Equal("Office", Answer<TemplateResponseDto>(Send("ImportTemplateParentRequest", new ImportTemplateDetailsRequestDto { PackagePath = package, TemplateID = template })).Name);
            // Opening the package locally replies with the place it holds.
            Assert.Equal("Lakeside", Answer<PlaceDto>(Send("OpenCxfCssLocalRequest", new OpenLocalRequestDto { PackagePath = package })).Name);
            // The system was made from its template's current version: it opens as it is.
            var workflow = Answer<TemplatedSystemWorkflowResponse>(Send("OpenTemplatedSystemCssRequest", new OpenTemplatedSystemRequestDto { PlaceId = place.ToString(), SystemId = system, IsLocal = true, PackagePath = package }));
            // The workflow is the plain open, and it reports the template artifact version the
            // system was made from.
            Assert.Equal((OpenTemplatedSystemWorkflowType.OpenTemplatedSystem, version), (workflow.WorkflowType, workflow.AssociatedTemplateArtifactVersionId));

            // Opened locally: the project file inside the unzipped package.
            var opened = Answer<ConnectSyncToGuiOpenArtifactResponseDto>(Send("OpenLocalRequest", new OpenArtifactRequestDto { ArtifactID = artifact.ToString(), IsLocal = true, PackagePath = package }));
            Assert.Equal([2, 7], File.ReadAllBytes(opened.LocalFilePath!));
            var localTemplate = Answer<ConnectSyncToGuiOpenTemplateResponse>(Send("DownloadTemplateRequest", new OpenTemplateRequestDto { PlaceId = place, TemplateId = template, IsLocal = true, PackagePath = package }));
            // The template and the artifact share one project database id, so both requests
            // resolve to the same unzipped file.
            Assert.Equal(opened.LocalFilePath, localTemplate.TemplatePath);

            // The package's contents are the unzipped folder; reloading zips what was written there back into the package.
            string contents = Send("GetMyRoomXCLocalCachePath", null);
            Assert.Equal(opened.LocalFilePath, Path.Combine(contents, "Templates", artifact.ToString()));
            // This edit is made in the unzipped copy and only reaches the zip through the reload
            // below.
            File.WriteAllBytes(opened.LocalFilePath!, [9, 9, 9]);
            Send("ReloadPackageContents", null);
            // Reloading zips the folder back into the package and deletes it, after which the path
            // request answers "Error" because nothing is unzipped.
            Assert.False(Directory.Exists(contents));
            Assert.Equal("Error", Send("GetMyRoomXCLocalCachePath", null));
            var reopened = Answer<ConnectSyncToGuiOpenArtifactResponseDto>(Send("OpenLocalRequest", new OpenArtifactRequestDto { ArtifactID = artifact.ToString(), IsLocal = true, PackagePath = package }));
            // Reopening unzips the package again and shows the edited bytes, which proves the
            // reload wrote them back.
            Assert.Equal([9, 9, 9], File.ReadAllBytes(reopened.LocalFilePath!));
            Send("ReloadPackageContents", null);

            // Refused: a package that is no zip.
            string broken = Path.Combine(service.Folder, "broken.zip");
            File.WriteAllText(broken, "not a zip");
            // A file that is not a zip gets the bare reply "Error" instead of a place payload.
            Assert.Equal("Error", Send("ImportPlaceDetailsRequest", new ImportPlaceChildDetailsRequestDto { PackagePath = broken, PlaceID = place }));
        }
        finally
        {
            // Runs even if an assert fails, so no unzipped package stays open for the next test.
            Send("ReloadPackageContents", null);
        }
    }
}
