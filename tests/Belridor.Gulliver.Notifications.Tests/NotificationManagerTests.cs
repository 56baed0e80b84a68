using System.Collections.Concurrent;
using System.Reflection;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.myBelridorService.AuthenticationService;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PlaceFirst.ConnectSyncCommunication;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Belridor.Gulliver.TelsaTra;
using Newtonsoft.Json;
using Xunit;

namespace Belridor.Gulliver.Notifications.Tests;

/// <summary>
/// The notification store as the program starts it (ApplicationInitializing: the cache, the login, the pollers, the
/// connectivity banner), fed by the cloud messages and by the connect-sync service's manifests over the pipe, and
/// the notices the program posts through GuiNotificationService.
/// </summary>
public partial class NotificationsTests
{
    private INotificationManager manager;
    private readonly ConcurrentQueue<string> displayed = new();

    /// <summary>
    /// A fresh manager, as at a program start: the container (whose project handler is bound to this manager), then
    /// the initialization. The program's shutdown disposes it (ApplicationClosing reaches WPF's WindowsBase here).
    /// </summary>
    private INotificationManager StartManager()
    {
        StopManager();
        NotificationManager.NotificationManagerResolver = new NotificationManagerResolver();
        NotificationServicesContainer.Init();
        manager = NotificationManager.Instance;
        manager.NotificationEvent += (_, ids) => { foreach (var id in ids ?? []) displayed.Enqueue(id); };
        manager.RemoveInvalidNotificationsEvent += (_, _) => { };
        manager.ApplicationInitializing();
        return manager;
    }

    private void StopManager()
    {
        (manager as IDisposable)?.Dispose();
        Singleton<InternetConnectivityNotificationService>.Cleanup();
    }

    private static async Task Until(Func<bool> condition, int seconds = 10)
    {
        for (int wait = 0; wait < seconds * 10 && !condition(); wait++) await Task.Delay(100);
        Assert.True(condition());
    }

    /// <summary>Plays the connect-sync service on the pipe: answers the notifications request with the given manifests.</summary>
    private static readonly ConcurrentBag<IPCCommunicationService> listeners = new();

    private static IPCCommunicationService ConnectSyncService(params NotificationManifestDto[] manifests) => ConnectSyncService(() => false, manifests);

    /// <summary>The same, answering "Error" (as the service answers a request it fails) while failing says so.</summary>
    private static IPCCommunicationService ConnectSyncService(Func<bool> failing, params NotificationManifestDto[] manifests)
    {
        var server = new IPCCommunicationService(request => failing() ? "Error" : JsonConvert.SerializeObject(new PlaceFirstMessageDto
        {
            ID = JsonConvert.DeserializeAnonymousType(request, new { id = "" }).id,
            MessageType = nameof(PlaceFirstMessageTypeEnum.GetNotificationsResponse),
            Payload = new NotificationsResponseDto { Notifications = manifests.ToList() },
        }), listeners);
        server.StartCommunicationServer(PlaceFirstUtilities.PipeName);
        return server;
    }

    private static NotificationManifestDto Manifest(string id, IPlaceFirstMessagePayload request, string code = null, StatusCode status = StatusCode.Error, List<EntityDetail> entities = null) => new()
    {
        Status = status,
        RequestMessage = new PlaceFirstMessageDto { ID = id, MessageType = request.GetType().GetCustomAttribute<PlaceFirstMessageTypeAttribute>().MessageType.ToString(), Payload = request },
        NotificationInformation = new NotificationInformation { Code = code, Operation = Operation.UploadArtifact, Timestamp = new DateTime(2026, 3, 4, 15, 6, 7), EntityDetails = entities },
    };

    private static string Text(int key, params object[] values) => BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)key, values);

    [Fact]
    public async Task TheStartedManagerPollsBothFeedsKeepsItsStoreForTheSameUserAndClearsItForAnother()
    {
        GulliverConfiguration.Instance.SetProductType(ProductType.MyRoomXC);
        ServiceFolder.Messages.Publish("myRoomXC", Message("welcome"));
        var service = ConnectSyncService(Manifest("export-1", new ExportPlaceRequestDto { PlaceID = "p-1", PlaceName = "Hall" }, status: StatusCode.Success));
        try
        {
            StartManager();
            await Until(() => manager.Notifications.ContainsKey("FAD-welcome") && manager.Notifications.ContainsKey("Place First Upload Failure - export-1"));
            await Until(() => displayed.Contains("FAD-welcome"));  // an unseen pop-up without triggers is shown at once
            Assert.Equal("Hall", manager.Notifications["Place First Upload Failure - export-1"].ModalTitle);
            await Singleton<GuiNotificationService>.Instance.ShowNotification(NotificationType.ProjectSpecific, "Project#1#Firmware", "Update the firmware");

            // The program's shutdown writes the cache; the same user's next start has it back and shows the unseen pop-up again.
            StopManager();
            displayed.Clear();
            var restarted = StartManager();
            Assert.Equal("Update the firmware", restarted.Notifications["Project#1#Firmware"].MessageText);
            Assert.Contains("FAD-welcome", displayed);

            // Another user signs in on this machine: the first user's notifications go; the feeds fill the store again.
            ServiceFolder.SignInService.UserGuid = Guid.NewGuid().ToString();
            Assert.Equal(AuthenticationResult.AuthenticationSuccess, users.AuthenticateNewUser());
            restarted.ApplicationLogin();
            Assert.False(restarted.Notifications.ContainsKey("Project#1#Firmware"));
            await Until(() => restarted.Notifications.ContainsKey("FAD-welcome") && restarted.Notifications.ContainsKey("Place First Upload Failure - export-1"));
        }
        finally
        {
            StopService(service);
        }
    }

    /// <summary>Stops the service and the listeners it started beside itself for further clients.</summary>
    private static void StopService(IPCCommunicationService service)
    {
        service.StopCommunicationServer(PlaceFirstUtilities.PipeName);
        while (listeners.TryTake(out var sibling)) sibling.StopCommunicationServer(PlaceFirstUtilities.PipeName);
    }

    [Fact]
    public async Task ManifestsBecomeNoticesWithTheTextOfTheirFailureAndAFailedAnswerGivesNone()
    {
        var placeFirst = NotificationServicesContainer.GetPlaceFirstNotificationService();
        bool failing = true;

        var project = new SaveArtifactRequestDto { LocalFilePath = "/nowhere/office.db", PlaceFirstIntegrationDetails = new PlaceFirstIntegrationDetails { Place = new PlaceDto { Name = "Office" } } };
        PlaceDto lobby = (await TelsaTraContainer.GetPlaceApiService().CreateNewPlaceAsync(new PlaceDto { Name = "Lobby", TimeZone = "UTC" }, default)).Dto;
        var template = new SaveTemplateRequestDto { TemplateCloudInfo = new CloudTemplateInfo { PlaceId = lobby.Id, TemplateName = "Desk" } };
        var rooms = new List<EntityDetail> { new() { Name = "Lobby", Code = "TemplateReassignedForRoom" }, new() { Name = "Annex", Code = "Other" }, new() { Name = "Den", Code = "TemplateReassignedForRoom" } };
        var service = ConnectSyncService(() => failing,
            Manifest("1", project, nameof(ServiceRequestFailureType.ConflictingState)),
            Manifest("2", project, nameof(ServiceRequestFailureType.InternetNotAvailable)),
            Manifest("3", project, "NoSuchCode"),
            Manifest("4", template, nameof(ServiceRequestFailureType.ResourceNotFound)),
            Manifest("5", new ExportPlaceRequestDto { PlaceID = "p", PlaceName = "Hall" }, entities: rooms));
        try
        {
            Assert.Empty(await placeFirst.GetNotificationsAsync(default));   // an answer not in the message form gives none
            failing = false;
            var notices = (await placeFirst.GetNotificationsAsync(default)).ToDictionary(n => n.MessageId[^1..]);

            Assert.Equal([Text(36120), Text(36122), Text(36877), Text(36874), Text(36863, "Lobby, Den")], notices.Values.Select(n => n.MessageText));
            Assert.All(notices.Values, n => Assert.Equal((NotificationType.PlaceFirst, NotificationDisplayType.NotificationCenter, false), (n.Type, n.DisplayType, n.DoesSupportExport)));
            Assert.Equal("Office", notices["1"].ModalTitle);
            Assert.NotNull(notices["1"].ActionToPerform);                  // a project can be opened from its notice
            Assert.Null(notices["4"].ActionToPerform);
            Assert.Equal("Lobby - Desk", notices["4"].ModalTitle);         // the place's name is asked of the cloud
            Assert.Equal("Mar 04, 2026 03:06:07 PM", notices["5"].TimestampString);
            Assert.NotEqual(Text(36122), Text(36875));
        }
        finally
        {
            StopService(service);
        }
    }

    [Fact]
    public async Task TheProgramsNoticesReachTheStoreAndTheOldDesignBannerGoesWhenHidden()
    {
        var started = StartManager();
        var gui = Singleton<GuiNotificationService>.Instance;

        await gui.ShowNotification(NotificationType.ReportGeneration, "report-1", "Report ready", "Lighting schedule");
        await gui.ShowNotification(NotificationType.OlderDesignOpened, "ignored", "ignored");
        await gui.ShowNotification(NotificationType.ProjectSpecific, "Project#1#Firmware", "Update the firmware");
        await gui.ShowNotification(NotificationType.ProjectSpecific, "Project#1#Empty", "");

        Assert.Equal(("Lighting schedule", NotificationDisplayType.NotificationCenter), (started.Notifications["report-1"].ModalTitle, started.Notifications["report-1"].DisplayType));
        Assert.Equal(NotificationDisplayType.Banner, started.Notifications["OldVersion"].DisplayType);
        Assert.Equal(NotificationDisplayType.Popup, started.Notifications["Project#1#Firmware"].DisplayType);
        Assert.False(started.Notifications.ContainsKey("Project#1#Empty"));

        gui.HideNotification(NotificationType.OlderDesignOpened);
        Assert.False(started.Notifications.ContainsKey("OldVersion"));

        // The same warning again with the same text changes nothing. (A changed text moves it to the centre as unseen:
        // a status change stamps its time through 046's UtilityFunctions, which needs WPF's WindowsBase; followed through the code.)
        await gui.ShowNotification(NotificationType.ProjectSpecific, "Project#1#Firmware", "Update the firmware");
        Assert.Equal(NotificationDisplayType.Popup, started.Notifications["Project#1#Firmware"].DisplayType);
    }

    [Fact]
    public async Task TheOfflineBannerComesWhenTheInternetCheckFailsAndGoesWhenItAnswersAgain()
    {
        var started = StartManager();
        try
        {
            ServiceFolder.Internet.Up = false;
            await Until(() => started.Notifications.ContainsKey("Internet-Connection"), 25);
            Assert.Equal(NotificationDisplayType.Banner, started.Notifications["Internet-Connection"].DisplayType);
        }
        finally
        {
            ServiceFolder.Internet.Up = true;
        }
        await Until(() => !started.Notifications.ContainsKey("Internet-Connection"), 25);
    }
}
